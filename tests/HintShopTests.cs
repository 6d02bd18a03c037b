/*
 * Tests for the hint list, the magatama price of each hint and the shop behind it, played through
 * the player on a continued save. OpenHints writes scene, free magatama, item in hand and flags
 * into GameData before Start, as GameTest.Continue does, then goes from the title into the hint
 * list. OpenShop gets to the shop through a locked hint the player cannot afford. StartServer
 * publishes a free loopback port in GAME_SERVER_URL before GameServer.Start. Each test checks
 * Screen lines for what is shown and tappable, and Output lines for analytics, billing and ad
 * events.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class HintShopTests : GameTest
{
    const string Pop = "Canvas/HintPop/";
    /// <summary>
    /// List and Row hide GameTest's List constant and Row method inside this class; List is the
    /// hint list content, whose children are named by hint number, and Row is the shop content,
    /// whose rows are addressed as Row + "1", Row + "2" and so on.
    /// </summary>
    const string List = Pop + "List/HintList/Content/";
    const string Row = Pop + "Shop/Scroll/Viewport/Content/";

    /// <summary>Continues a saved game in that scene, reads the scene's entry message if any, opens the hint list.</summary>
    void OpenHints(string scene, int magatama = 0, string item = "", params string[] flags)
    {
        var data = GameData.GetInstance();
        data.SceneString = scene;
        // The magatama added here are free ones; tests that need paid ones add them to GameData
        // before calling.
        data.AddFreeMagatama(magatama);
        // The item in hand; an empty string means none, and the hint list depends on it as well as
        // on the scene and flags.
        data.SetItem = item;
        foreach (var flag in flags) data.SetEventFlg(flag);
        Start();
        Run("wait 5", "tap TitleMain/Start", "wait 2");
        // Only some scenes open with a message, so it is dismissed only when present, before the
        // hint button is tapped.
        if (GameObject.Find("Canvas/Message") != null) Run("tap Canvas/Message", "wait 1");
        // After this the hint list is open, and List paths resolve.
        Run("tap Canvas/Header/HintButton", "wait 1");
    }

    /// <summary>The shop under the hint list, through a locked hint and too few magatama.</summary>
    void OpenShop() { Run("tap " + List + "HINT_02", "tap " + Pop + "MagatamaPop/Shop/Go"); }

    /// <summary>
    /// GameObject.Find is given the content path without its trailing slash; the names come back in
    /// child order, which the list theory compares as one space-joined string.
    /// </summary>
    string[] Hints() { return GameObject.Find(List.TrimEnd('/')).transform.Cast<Transform>().Select(t => t.name).ToArray(); }

    /// <summary>The server stand-in on a free port, where Client will look for it.</summary>
    static GameServer StartServer()
    {
        // Port 0 makes the OS choose a free port; the listener is stopped straight away so
        // GameServer can bind that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // The URL is set before GameServer.Start and before any shop tap, so the game reads this
        // port.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
        return GameServer.Start();
    }

    [Fact]
    public void LockedHintIsPaidForShownAndAllReleasedEarnsAchievement17()
    {
        // Two paid plus the one free added by OpenHints makes three, enough for HINT_02's price of
        // two.
        GameData.GetInstance().AddPayMagatama(2);
        OpenHints("SCENE_GARDEN_FIRST", 1);
        Assert.Contains(List + "HINT_02/Magatama \"×2\"", Screen());
        Assert.Contains(List + "HINT_02/Back [hint_thinking]", Screen());

        // Yes is shown here because three is at least two.
        Run("tap " + List + "HINT_02", "tap " + Pop + "MagatamaPop/Select/Yes");
        Assert.Contains("[ga] event category=Hint action=Release label=No:HINT_02", Output);
        Assert.Contains(Pop + "Content/Text \"門には鍵がかかっている。中庭のどこかに鍵があるはずだ。\"", Screen());
        Assert.Contains("Canvas/Header/Magatama/Text \"1\"", Screen());
        // Of the three, the free one goes first and then one paid, which leaves one paid, matching
        // the header's 1.
        Assert.Equal(1, GameData.GetInstance().GetPayMagatama()); // the free one is spent first
        Assert.Contains(Pop + "Magatama/Text \"1\"", Screen());
        Assert.DoesNotContain("No:17", Output);

        Run("tap " + Pop + "Content/Back");
        Assert.Contains(List + "HINT_02/Magatama \"済\"", Screen());
        Assert.Contains(List + "HINT_02/Back [hint_cleared]", Screen());
        // Opening a hint that is already released shows its text again without charging, so the
        // total stays at 1.
        Run("tap " + List + "HINT_02");
        Assert.Contains(Pop + "Content/Text", Screen());
        Assert.Equal(1, GameData.GetInstance().GetAllMagatama());

        // HINT_03 to HINT_06 are released directly in GameData, so HINT_01 is the last hint
        // released through the popup and is the one that unlocks achievement 17.
        foreach (var no in new[] { "HINT_03", "HINT_04", "HINT_05", "HINT_06" }) GameData.GetInstance().SetHintRelease(no);
        Run("tap " + Pop + "Content/Back", "tap " + List + "HINT_01", "tap " + Pop + "MagatamaPop/Select/Yes");
        Assert.Contains("category=GameCenterAchievement action=Unlocked label=No:17", Output);
        // HINT_01 costs the one remaining magatama, which leaves 0.
        Assert.Equal(0, GameData.GetInstance().GetAllMagatama());
    }

    [Theory]
    [InlineData("SCENE_GARDEN_FIRST", "", "", "HINT_01 HINT_02 HINT_04")]
    [InlineData("SCENE_GARDEN_FIRST", "item_penlight", "FLG_GET_GARDEN_BENCH FLG_GARDEN_LANTERN", "HINT_01 HINT_02 HINT_05 HINT_06")]
    [InlineData("SCENE_GARDEN_2", "item_battery", "FLG_GET_GARDEN_BENCH", "HINT_01 HINT_02 HINT_03")]
    [InlineData("SCENE_LOBBY_1", "item_penlight", "FLG_GARDEN_LANTERN", "HINT_01")]
    public void ListHoldsTheHintsOfPlaceSceneFlagsAndItemInHand(string scene, string item, string flags, string expected)
    {
        // RemoveEmptyEntries turns an empty flags string into no flags rather than one empty flag.
        OpenHints(scene, 0, item, flags.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        Assert.Equal(expected, string.Join(" ", Hints()));
    }

    [Theory]
    [InlineData(1, false)]
    [InlineData(2, true)]
    public void TooFewMagatamaOfferTheShopInsteadOfYes(int magatama, bool enough)
    {
        // HINT_02 costs two: with 1 magatama the popup offers the shop, and with 2 it offers Yes.
        OpenHints("SCENE_GARDEN_FIRST", magatama);
        Run("tap " + List + "HINT_02");
        Assert.Contains(Pop + "MagatamaPop/Count \"×2\"", Screen());
        Assert.Equal(enough, Screen().Contains(Pop + "MagatamaPop/Select/Yes"));
        Assert.Equal(!enough, Screen().Contains(Pop + "MagatamaPop/Shop/Go"));
        Run(enough ? "tap " + Pop + "MagatamaPop/Select/No" : "tap " + Pop + "MagatamaPop/Shop/Go");
        // Neither No nor the shop's Go spends anything or releases the hint.
        Assert.Equal(magatama, GameData.GetInstance().GetAllMagatama());
        Assert.False(GameData.GetInstance().IsHintRelease("HINT_02"));
        // After No the hint list is still on screen, while Go leaves it for the shop.
        Assert.Equal(enough, Screen().Contains(List + "HINT_02"));
    }

    [Fact]
    public void ShopShowsPricesMakesAnAccountThenTheStoreAnswersUnpaid()
    {
        using var server = StartServer();
        OpenHints("SCENE_GARDEN_FIRST");
        // The prices are already on screen before the shop is entered, but row 1 only takes taps
        // once OpenShop has been run.
        Assert.Contains(Row + "1/Price \"¥ 120\"", Screen());
        Assert.Contains(Row + "5/Price \"¥ 600\"", Screen());
        Assert.DoesNotContain(Row + "1 \"勾玉×5\" (tap)", Screen());

        OpenShop();
        // The first tap on a row creates the account: user_id becomes a string of digits, and no
        // billing line is logged yet.
        Run("tap " + Row + "1");
        string id = PlayerPrefs.GetString("user_id");
        Assert.Matches("^[0-9]+$", id);
        Assert.DoesNotContain("[billing]", Output);

        // The second tap makes the purchase; the store answers unpaid, so nothing is credited and
        // the hint popup stays open.
        Run("tap " + Row + "1", "wait 1");
        Assert.Contains("[billing] purchase mueitou2_magatama_5: UNPAID", Output);
        Assert.Equal(0, GameData.GetInstance().GetAllMagatama());
        Assert.NotNull(GameObject.Find("Canvas/HintPop"));

        Run("tap Canvas/Header/ConfigButton");
        // The config popup shows the same user id that the shop's first tap stored.
        Assert.Contains("Canvas/ConfigPop/UserIDText \"No:" + id + "\"", Screen());
    }

    [Fact]
    public void PaidPurchaseIsRecordedByTheServerAndCredited()
    {
        using var server = StartServer();
        OpenHints("SCENE_GARDEN_FIRST");
        // Set after OpenHints and before any shop tap, so every purchase in this test is answered
        // as paid.
        AndroidInAppPurchaseManager.TestPaid = true;
        OpenShop();
        // Row 6 is tapped twice: the first tap creates the account, as in the unpaid test, and the
        // second buys.
        Run("tap " + Row + "6", "tap " + Row + "6", "wait 1");
        Assert.False(GameData.GetInstance().IsPurchaseAds);
        Assert.Contains("[ad] banner hide 0", Output);
        // Row 6 credits no magatama; its only sign here is the banner hide line.
        Assert.Equal(0, GameData.GetInstance().GetPayMagatama());

        // The hint list is opened again and the shop reached again before buying row 2.
        Run("tap Canvas/Header/HintButton", "wait 1");
        OpenShop();
        Run("tap " + Row + "2", "wait 1");
        Assert.Contains("[billing] purchase mueitou2_magatama_11: PAID", Output);
        // Row 2's product credits 11 paid magatama, and the hint popup closes on success.
        Assert.Equal(11, GameData.GetInstance().GetPayMagatama());
        Assert.Null(GameObject.Find("Canvas/HintPop"));
        Assert.Contains("Canvas/Header/Magatama/Text \"11\"", Screen());

        Clear();
        // Restart keeps the save folder, so the relaunch after Start checks that the banner stays
        // hidden and is never shown.
        Restart();
        Start();
        Assert.Contains("[ad] banner hide 0", Output);
        Assert.DoesNotContain("[ad] banner show", Output);
    }

    [Fact]
    public void RewardVideoGivesOneMagatamaAndHidesTheAdButtonsFor15Minutes()
    {
        // With this flag set, an ads popup is already on screen when the hint list opens, and its
        // Yes plays the reward video.
        OpenHints("SCENE_GARDEN_FIRST", 0, "", "FLG_HOSPITALROOM_OPEN_DOOR");
        Run("tap Canvas/AdsPop(Clone)/Yes", "wait 1");
        Assert.Contains("[ad] video rewardedVideoZone", Output);
        Assert.Contains("label=Popup Ads", Output);
        Assert.Equal(1, GameData.GetInstance().GetAllMagatama());
        // Once the video has rewarded, both the header and the hint-list ad buttons are gone.
        Assert.DoesNotContain("Canvas/Header/Ads", Screen());
        Assert.DoesNotContain(Pop + "List/Ads", Screen());

        // About 1 + 898 = 899 seconds after the video, just under 15 minutes, the popup and
        // buttons are still hidden; 3 more seconds make 902 and they return.
        Run("tap " + Pop + "Close", "tap Canvas/Header/HintButton", "wait 898");
        Assert.Null(GameObject.Find("Canvas/AdsPop(Clone)"));
        Assert.DoesNotContain(Pop + "List/Ads", Screen());
        Run("wait 3");
        Assert.Contains(Pop + "List/Ads [header_ads] (tap)", Screen());
        Assert.Contains("Canvas/Header/Ads [header_ads] (tap)", Screen());

        // The header's ad button plays a video, credits one more magatama and is logged with its
        // own label.
        Run("tap Canvas/Header/Ads", "wait 1");
        Assert.Contains("label=Header Ads", Output);
        Assert.Equal(2, GameData.GetInstance().GetAllMagatama());
        Run("tap " + Pop + "Close", "tap Canvas/Header/HintButton");
        Assert.Null(GameObject.Find("Canvas/AdsPop(Clone)"));

        // Started again 14 minutes after that video: the buttons come back a minute later.
        Data.ADsTime = System.DateTime.Now.AddMinutes(-14);
        // Statics are reset but the save folder stays; the continued game starts 14 minutes after
        // the last video, so it takes 60 more seconds to pass 15 minutes.
        Restart();
        Continue("SCENE_GARDEN_FIRST");
        Assert.DoesNotContain("Canvas/Header/Ads", Screen());
        Run("wait 60");
        Assert.Contains("Canvas/Header/Ads [header_ads] (tap)", Screen());
    }
}
