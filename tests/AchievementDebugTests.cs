/*
 * Plays the game through Run commands, each either "tap" on a scene path or "wait" for some
 * seconds, then checks the printed Output and GameData. The tests cover achievement taps reaching
 * Google Play and analytics, the archive-count achievement checks, and the debug list that jumps
 * straight to a scene with that scene's prerequisites set. They also check play time, counted in
 * whole minutes and kept across a restart.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AchievementDebugTests : GameTest
{
    /// <summary>
    /// Path prefix of the warehouse scene's touch objects, which sit under the full-image canvas
    /// rather than under View.
    /// </summary>
    const string Warehouse = "FullImgCanvas/WareHouse2(Clone)/";

    [Fact]
    public void AchievementsReachGooglePlay_AnalyticsHitsAndArchiveChecks()
    {
        Start();
        Run("wait 5", "tap TitleMain/Achievement");
        // The "Connected!" log is expected before the achievements screen is shown, so the sign-in
        // has completed during the 5 s wait.
        Assert.Contains("[log] Connected!", Output);
        Assert.Contains("[gp] show achievements", Output);
        // Each debug jump opens Dbg/List first and then taps the row for the wanted scene.
        Run("tap TitleMain/Start", "wait 2", "tap Dbg/List", "tap " + Row("SCENE_GARDEN_FIRST"), "wait 2", "tap View/Garden(Clone)/EVENT_GET_MAP", "wait 4");
        // The trailing newline pins the end of the ID. Without it, an unlock line for a longer ID
        // that begins with this one would also pass.
        Assert.Contains("[gp] unlock " + GameData.GetInstance().GetAndroidAchievementID("1") + "\n", Output);
        Run("tap Dbg/List", "tap " + Row("SCENE_WAREHOUSE_2"), "wait 2");
        Assert.Contains("[ga] screen WareHouse", Output);
        // Tapping the radio, switching the noise prefab Off and tapping the radio again is the
        // sequence that earns achievement 2.
        Run("tap Canvas/Message", "wait 1", "tap " + Warehouse + "EVENT_WAREHOUSE_RADIO", "wait 2",
            "tap FullImgCanvas/PREFAB_WAREHOUSE_NOISE/Off", "wait 2", "tap " + Warehouse + "EVENT_WAREHOUSE_RADIO", "wait 1");
        Assert.True(GameData.GetInstance().GetEventFlg("FLG_ACHIEVEMENT_RADIO"));
        Assert.Contains("[ga] event category=GameCenterAchievement action=Unlocked label=No:2 value=1", Output);
        Assert.Contains("[gp] unlock " + GameData.GetInstance().GetAndroidAchievementID("2") + "\n", Output);
        Run("tap Canvas/Header/Ads");
        Assert.Contains("[ga] event category=MovieAds action=PlayAds label=Header Ads value=1", Output);

        // Achievement 12 turns on only once SCENE_STUDY_1 has been reached. Achievement 14 turns
        // on only after every archive key has been marked as got.
        var archives = new ArchiveController();
        Assert.False(archives.IsGameCenterAchievementEnabled(12));
        Run("tap Dbg/List", "tap " + Row("SCENE_STUDY_1"), "wait 2");
        Assert.True(archives.IsGameCenterAchievementEnabled(12));
        // The door is still listed as tappable, so the jump leaves the study playable instead of
        // solving its dials.
        Assert.Contains("View/Study1(Clone)/EVENT_STUDY_DOOR (tap)", Screen()); // the dials are left to play
        Assert.False(archives.IsGameCenterAchievementEnabled(14));
        foreach (var key in GameData.GetInstance().GetArchiveDic().Keys) GameData.GetInstance().SetArchiveGet(key);
        Assert.True(archives.IsGameCenterAchievementEnabled(14));
    }

    [Fact]
    public void DebugJumpListsTheScenesAndLoadsTheChoiceWithItsFlagsAndItems()
    {
        var data = GameData.GetInstance();
        // This flag, item and held item are set before the jump, so that the asserts below can
        // show the jump wipes them.
        data.SetEventFlg("FLG_GARDEN_LANTERN");
        data.SetItemGet("item_battery");
        data.SetItem = "item_battery";
        Continue("SCENE_GARDEN_FIRST");
        Run("tap Dbg/List");
        var rows = Screen().Split('\n').Where(l => l.StartsWith(List + "/Text")).ToList();
        // There is one row per scene dictionary entry, in the dictionary's order, labelled with
        // its scene_content.
        Assert.Equal(data.GetSceneDic().Values.Select(p => List + "/Text \"" + p.scene_content + "\""), rows);
        Assert.Contains("Dbg/Scroll \"skill name: ", Screen());

        Run("tap Dbg/Scroll/Texture2");
        // The Texture2 button swaps the debug sphere's texture to the one named 02_1.
        Assert.Equal("02_1", GameObject.Find("Dbg").GetComponent<TextureChangeTest>().sphere.GetComponent<MeshRenderer>().material.mainTexture.name);

        Run("tap " + Row("SCENE_WAREHOUSE_2"), "wait 2");
        Assert.Equal("SCENE_WAREHOUSE_2", data.SceneString);
        Assert.Equal("game", GlobalObject.getInstance().StringParam);
        Assert.Contains("FullImgCanvas/Image [WareHouse2]", Screen());
        Assert.DoesNotContain("Dbg/Scroll", Screen());
        // After the jump, earlier progress is cleared and only what the target scene needs is
        // granted. archive_nurse_memo counts as an archive there, not as an item.
        Assert.False(data.GetEventFlg("FLG_GARDEN_LANTERN"));
        Assert.False(data.GetItem("item_battery"));
        Assert.Equal("", data.SetItem);
        Assert.True(data.GetEventFlg("FLG_GET_MAP") && data.GetEventFlg("FLG_WAREHOUSE_KEY"));
        Assert.True(data.GetItem("item_penlight"));
        Assert.True(data.GetArchive("archive_nurse_memo"));
        Assert.False(data.GetItem("archive_nurse_memo"));

        Run("tap Dbg/List", "tap " + Row("SCENE_STUDY_EXORCISM"), "wait 2");
        // Jumping to the exorcism scene also runs that scene's init flag, and the item button
        // stays usable.
        Assert.True(data.GetEventFlg("FLG_STUDY_EXORCISM_INIT"));
        Assert.Contains("Canvas/Header/ItemButton [header_item] (tap)", Screen());
        Assert.DoesNotContain("[error]", Output);
    }

    [Fact]
    public void PlayTimeGainsAMinuteEverySixtySecondsOfPlay()
    {
        Continue("SCENE_GARDEN_FIRST");
        Run("tap Dbg/List", "tap " + Row("SCENE_GARDEN_FIRST"), "wait 2");
        Assert.Equal(0, GameData.GetInstance().PlayTime);
        // Play time is counted in whole minutes. With the 2 s after the jump, 57 s more makes 59
        // s, which is 0 minutes; 62 s more makes 121 s, which is 2 minutes.
        Run("wait 57");
        Assert.Equal(0, GameData.GetInstance().PlayTime);
        Run("wait 62");
        Assert.Equal(2, GameData.GetInstance().PlayTime);
        // The minutes survive a restart, so play time is saved with the game data.
        Restart();
        Assert.Equal(2, GameData.GetInstance().PlayTime);
    }
}
