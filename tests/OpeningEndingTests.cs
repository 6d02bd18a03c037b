/*
 * Tests for the opening and the endings. NewGame goes through the title's new game confirmation.
 * This class's Continue hides GameTest's: it also sets PlayTime, treats every key as a flag and
 * waits one second after Start. Endings are played to their record screen, where Shown reads the
 * Text of the percentage and hint; the tests check those values, the clear count, analytics lines,
 * sharing, and the return to the title that resets progress.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OpeningEndingTests : GameTest
{
    /// <summary>
    /// Paths of the opening and ending objects, with their children named as in the scenes.
    /// </summary>
    const string Op = "FullImgCanvas/OP(Clone)/", Ed = "FullImgCanvas/ED(Clone)/";

    void NewGame() { Start(); Run("wait 5", "tap TitleMain/NewGame", "tap TitleMain/NewGamePop/Yes", "wait 1"); }

    /// <summary>A saved game at that scene, with that play time and those flags, continued from the title.</summary>
    void Continue(string scene, int minutes = 0, params string[] flags)
    {
        var data = GameData.GetInstance();
        data.SceneString = scene;
        // Play time in minutes, which ending 4 compares for achievement 20.
        data.PlayTime = minutes;
        foreach (var flg in flags) data.SetEventFlg(flg);
        Start();
        Run("wait 5", "tap TitleMain/Start", "wait 1");
    }

    /// <summary>ED_1 from its first row to the record.</summary>
    void PlayEd1(params string[] flags)
    {
        Continue("SCENE_ED_1", 0, flags);
        // One tap on next and three seconds bring ED_1 to its record.
        Run("tap " + Ed + "MessgaeNext", "wait 3");
    }

    string Shown(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

    [Fact]
    public void NewGamePlaysTheOpeningWithUIAndTouchOffThenGoesToTheGarden()
    {
        NewGame();
        Assert.False(GameData.GetInstance().CanTouchFlg);
        Assert.False(GameData.GetInstance().CanPushUIFlg);
        Assert.Null(GameObject.Find("Canvas/Header"));
        // During the opening, touch and UI are off and the header is absent.
        Assert.Contains(Op + "Text \"――その病院には", Screen());

        Run("tap " + Op + "MessgaeNext", "wait 1");
        Assert.Contains("FullImgCanvas/Image [op_1]", Screen());
        Assert.Contains("[audio] play 84 vol 1 loop", Output);
        // The second next, with five seconds of waiting, ends the opening in the garden with a
        // vibration, and touch comes back on.
        Run("tap " + Op + "MessgaeNext", "wait 5");
        Assert.Contains("[vibrate]", Output);
        Assert.Equal("SCENE_GARDEN_FIRST", GameData.GetInstance().SceneString);
        Assert.Contains("Canvas/RoomName(Clone)/Text \"中庭\"", Screen());
        Assert.True(GameData.GetInstance().CanTouchFlg);
    }

    [Fact]
    public void NextWithinHalfASecondOfTheFirstLineStillShowsThatLine()
    {
        Start();
        // The debug list loads SCENE_OP; the next tap comes 0.3 seconds later, and 0.2 seconds
        // after that both the first line and the following one are on screen.
        Run("wait 5", "tap TitleMain/Start", "wait 2", "tap Dbg/List", "tap " + Row("SCENE_OP"), "wait 0.3");
        Run("tap " + Op + "MessgaeNext", "wait 0.2");
        Assert.Contains(Op + "Text \"――その病院には", Screen());
        Assert.Contains(Op + "sText/Text \"……ここが、あの病院か。\"", Screen());
    }

    [Fact]
    public void SkipLeavesTheOpeningForTheGarden()
    {
        NewGame();
        Run("tap " + Op + "Skip", "wait 1");
        Assert.Equal("SCENE_GARDEN_FIRST", GameData.GetInstance().SceneString);
        Assert.DoesNotContain("OP(Clone)", Screen());
    }

    [Fact]
    public void TheGardenGateLoadsEnding1WhoseTopResetsProgressButNotTheRecordOfTheNextPlaysEnding()
    {
        Continue("SCENE_GARDEN_FIRST");
        // The map is taken first, so FLG_GET_MAP is set when the gate loads ED_1.
        Run("tap View/Garden(Clone)/EVENT_GET_MAP", "wait 1", "tap Canvas/Message", "wait 1", "tap View/Garden(Clone)/EVENT_EXIT_GATE", "wait 1");
        Assert.Equal("SCENE_ED_1", GameData.GetInstance().SceneString);
        Assert.False(GameData.GetInstance().CanTouchFlg);
        Run("tap " + Ed + "MessgaeNext", "wait 3");
        Assert.Contains(Ed + "End \"END\"", Screen());
        Assert.Equal("55%", Shown(Ed + "Recode/Point"));
        Assert.Equal(1, GameData.GetInstance().ClearCount);
        Assert.Contains("label=No:13", Output);
        Assert.Contains("category=GameClear action=ClearCount label=1", Output);
        Assert.Contains("category=AchievementRate action=Rate label=55%", Output);

        // Top with No to sharing returns to the title with the scene reset to SCENE_OP and the map
        // flag cleared, but ClearCount stays 1.
        Run("tap " + Ed + "Recode/Top", "tap " + Ed + "ShareEDPop/No", "wait 2");
        Assert.Contains("TitleMain/Start", Screen());
        Assert.Equal("SCENE_OP", GameData.GetInstance().SceneString);
        Assert.False(GameData.GetInstance().GetEventFlg("FLG_GET_MAP"));
        Assert.Equal(1, GameData.GetInstance().ClearCount);

        // ED_4, reached from the debug list after that reset, records 70%.
        Run("tap TitleMain/Start", "wait 2", "tap Dbg/List", "tap " + Row("SCENE_ED_4"), "wait 2", "tap " + Ed + "MessgaeNext", "tap " + Ed + "MessgaeNext", "wait 1");
        Assert.Equal("70%", Shown(Ed + "Recode/Point"));
    }

    [Fact]
    public void ShareFromTheTitlePostsTheTitleTextAndWritesTheImage()
    {
        Start();
        Run("wait 5", "tap TitleMain/Share");
        // The share image is written into DataPath, the folder that GAME_DATA_PATH points the game
        // to.
        Assert.True(File.Exists(Path.Combine(DataPath, "image.jpg")));
        Run("tap TitleMain/SharePop/Twitter", "tap TitleMain/SharePop/Line", "tap TitleMain/SharePop/Facebook");
        Assert.Contains("[share] Twitter: 【本格ホラゲ】廃病院から脱出！", Output);
        // Only the start of the URL is checked; the title text follows it percent-encoded.
        Assert.Contains("[url] http://twitter.com/intent/tweet?text=%e3%80%90", Output);
        Assert.Contains("[share] Line: 【本格ホラゲ】廃病院から脱出！", Output);
        Assert.Contains("[share] Facebook: https://", Output);
        foreach (var sns in new[] { "Twitter", "Line", "Facebook" })
            Assert.Contains("category=SNS action=Share label=" + sns, Output);

        Run("tap TitleMain/SharePop/Title", "wait 2");
        Assert.Contains("TitleMain/Start", Screen());
        Assert.Equal("SCENE_OP", GameData.GetInstance().SceneString);
    }

    [Fact]
    public void ShareFromAnEndingPostsThePercentage()
    {
        PlayEd1();
        Run("tap " + Ed + "Recode/Top", "tap " + Ed + "ShareEDPop/Yes");
        Run("tap FullImgCanvas/SharePop/Twitter", "tap FullImgCanvas/SharePop/Line");
        // ED_1 with no flags set records 25%, and that percentage goes into the shared text.
        Assert.Contains("[share] Twitter: 【本格ホラゲ】達成率 25% で脱出！", Output);
        Assert.Contains("[share] Line: 【本格ホラゲ】達成率 25% で脱出！", Output);
    }

    [Fact]
    public void TheRecordCountsSetAchievementsAndHintsAtAMissingOne()
    {
        PlayEd1();
        Assert.Equal("25%", Shown(Ed + "Recode/Point"));
        // Removing the title's prefix leaves the achievement key, whose row must be unset and
        // whose hint is shown.
        string key = Shown(Ed + "Recode/HintTitle").Replace("達成への道 その", "");
        var row = GameData.GetInstance().GetAchievementDic()[key];
        Assert.False(GameData.GetInstance().GetEventFlg(row.flgName));
        Assert.Equal(row.hint, Shown(Ed + "Recode/Hint"));
    }

    [Fact]
    public void EveryAchievementGivesAHundredAndTheMasterText()
    {
        // Every achievement's flag set gives 100% and an empty hint title, and achievement 21 is
        // logged and unlocked through its Android ID.
        PlayEd1(GameData.GetInstance().GetAchievementDic().Values.Select(a => a.flgName).ToArray());
        Assert.Equal("100%", Shown(Ed + "Recode/Point"));
        Assert.Equal("", Shown(Ed + "Recode/HintTitle"));
        Assert.Contains("label=No:21", Output);
        Assert.Contains("[gp] unlock " + GameData.GetInstance().GetAndroidAchievementID("21"), Output);
    }

    [Theory]
    [InlineData(15, true)]
    [InlineData(16, false)]
    public void Ending4UnderSixteenMinutesEarnsAchievement20(int minutes, bool earned)
    {
        Continue("SCENE_ED_4", minutes);
        // Loading ED_4 sets FLG_ED4 by itself.
        Assert.True(GameData.GetInstance().GetEventFlg("FLG_ED4"));
        Run("tap " + Ed + "MessgaeNext", "tap " + Ed + "MessgaeNext", "wait 1");
        Assert.Contains("label=No:16", Output);
        // 15 minutes earns achievement 20 and 16 does not, while achievement 16 is logged either
        // way.
        Assert.Equal(earned, Output.Contains("label=No:20"));
    }
}
