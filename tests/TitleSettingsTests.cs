/*
 * Tests cover the title screen's new game, continue, the config pop-up and the return to the
 * title. Title starts the game and waits for the title screen. JumpToWarehouse reaches a set-up
 * warehouse through the debug scene list. Restart followed by Title stands in for a relaunch, so
 * progress and settings are checked across it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleSettingsTests : GameTest
{
    /// <summary>
    /// Pop and Warehouse are path prefixes for the title's config pop-up and for the warehouse view
    /// objects.
    /// </summary>
    const string Pop = "TitleMain/ConfigPop/", Warehouse = "FullImgCanvas/WareHouse2(Clone)/";

    void Title() { Start(); Run("wait 5"); }

    /// <summary>The debug jump to the warehouse (its DBGData flags and items), the entry message closed.</summary>
    void JumpToWarehouse()
    {
        Title();
        // The debug list buttons are addressed by a one-based [n]. The row is the scene's place in
        // GetSceneDic's key order plus one, so a missing key would give IndexOf -1 and row 0.
        int row = GameData.GetInstance().GetSceneDic().Keys.ToList().IndexOf("SCENE_WAREHOUSE_2") + 1;
        Run("tap TitleMain/Start", "wait 2", "tap Dbg/List", "tap Dbg/Scroll/Content/DbgListBtn(Clone)[" + row + "]", "wait 2", "tap Canvas/Message", "wait 1");
    }

    [Fact]
    public void NewGameResetsProgressAndSetsTheOpeningUp_NoKeepsIt()
    {
        // This progress is set before the title shows, so the test can tell whether No kept it and
        // Yes cleared it.
        var data = GameData.GetInstance();
        data.SceneString = "SCENE_WAREHOUSE_2";
        data.SetEventFlg("FLG_GET_MAP");
        data.SetItemGet("item_penlight");
        data.AddFreeMagatama(3);
        Title();
        Run("tap TitleMain/NewGame");
        Assert.Contains("TitleMain/NewGamePop/Yes \"はい\" (tap)", Screen());
        // No only closes the pop-up and leaves the saved scene as it was.
        Run("tap TitleMain/NewGamePop/No");
        Assert.DoesNotContain("NewGamePop", Screen());
        Assert.Equal("SCENE_WAREHOUSE_2", data.SceneString);

        Run("tap TitleMain/NewGame", "tap TitleMain/NewGamePop/Yes", "wait 1");
        Assert.Equal("SCENE_OP", data.SceneString);
        Assert.False(data.GetEventFlg("FLG_GET_MAP"));
        Assert.False(data.GetItem("item_penlight"));
        Assert.Equal(0, data.GetAllMagatama());
        string screen = Screen();
        // After Yes, the title is gone and the opening image shows without the header. The title
        // music, 83, is stopped.
        Assert.DoesNotContain("TitleMain", screen);
        Assert.Contains("FullImgCanvas/Image [OP0]", screen);
        Assert.DoesNotContain("Canvas/Header", screen);
        Assert.Contains("[audio] stop 83", Output);
    }

    [Fact]
    public void ContinueResumesTheSavedSceneFlagsItemsAndMagatamaAfterARestart()
    {
        JumpToWarehouse();
        // Picking up the warehouse magatama gives the count that must survive the restart.
        Run("tap " + Warehouse + "MAGATAMA_WAREHOUSE", "wait 3");
        Restart();
        Title();
        Run("tap TitleMain/Start", "wait 1");
        string screen = Screen();
        Assert.DoesNotContain("TitleMain", screen);
        Assert.Contains("Canvas/RoomName(Clone)/Text \"倉庫\"", screen);
        // One magatama, and the warehouse's own one is no longer in the scene.
        Assert.Contains("Canvas/Header/Magatama/Text \"1\"", screen);
        Assert.DoesNotContain("MAGATAMA_WAREHOUSE", screen);
        Assert.True(GameData.GetInstance().GetEventFlg("FLG_WAREHOUSE_KEY"));
        Assert.True(GameData.GetInstance().GetItem("item_penlight"));
        Assert.Contains("[audio] play 203 vol 0.3 loop", Output);
    }

    [Fact]
    public void SettingsOffSilenceMusicEffectsAndVibration()
    {
        Title();
        // Turning music off stops 83 at once, and the button still plays its own effect, 140.
        Run("tap TitleMain/Config", "tap " + Pop + "BGM/OFF");
        Assert.Contains("[audio] stop 83", Output);
        Assert.Contains("[audio] oneshot 140", Output);
        Run("tap " + Pop + "SE/OFF", "tap " + Pop + "VIBRATE/OFF", "tap " + Pop + "Close");
        // Output is cleared here so the checks below see only sounds from the new game onward,
        // with all three settings off.
        Clear();
        Run("tap TitleMain/NewGame", "tap TitleMain/NewGamePop/Yes", "wait 1");
        // The two MessgaeNext taps move the opening on to the garden scene.
        Run("tap FullImgCanvas/OP(Clone)/MessgaeNext", "wait 1", "tap FullImgCanvas/OP(Clone)/MessgaeNext", "wait 5");
        Assert.Equal("SCENE_GARDEN_FIRST", GameData.GetInstance().SceneString);
        Assert.DoesNotContain("[audio] play", Output);
        Assert.DoesNotContain("[audio] oneshot", Output);
        Assert.DoesNotContain("[vibrate]", Output);

        // Turning music back on in the scene starts its loop, 84 at 0.5, and turning effects back
        // on plays the button sound again.
        Run("tap Canvas/Header/ConfigButton", "tap Canvas/ConfigPop/BGM/ON", "tap Canvas/ConfigPop/SE/ON");
        Assert.Contains("[audio] play 84 vol 0.5 loop", Output);
        Assert.Contains("[audio] oneshot 140", Output);
    }

    [Fact]
    public void SettingsAreKeptAcrossARestart()
    {
        Title();
        Run("tap TitleMain/Config", "tap " + Pop + "BGM/OFF", "tap " + Pop + "VIBRATE/OFF", "tap " + Pop + "Close");
        Restart();
        // Output is cleared after the restart, so the check below covers only the title that the
        // relaunch shows.
        Clear();
        Title();
        Assert.DoesNotContain("[audio] play 83", Output);
        Clear();
        Run("tap TitleMain/Config");
        string screen = Screen();
        // The check image shows only on the kept choice of each pair.
        foreach (var shown in new[] { "BGM/OFF", "SE/ON", "VIBRATE/OFF" })
            Assert.Contains(Pop + shown + "/Check [config_check]", screen);
        foreach (var hidden in new[] { "BGM/ON", "SE/OFF", "VIBRATE/ON" })
            Assert.DoesNotContain(Pop + hidden + "/Check", screen);
        // Only the button's own sound: showing the kept settings plays no SE 140.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(Output, "oneshot 140"));
        // The same choices are read back from GameData itself.
        var data = GameData.GetInstance();
        Assert.False(data.IsBGM);
        Assert.True(data.IsSE);
        Assert.False(data.IsVIBRATE);
    }

    [Fact]
    public void TopFromTheHeaderAsksThenReturnsToTheTitleThroughBlack()
    {
        JumpToWarehouse();
        Run("tap Canvas/Header/ConfigButton", "tap Canvas/ConfigPop/TopBtn");
        Assert.Contains("Canvas/ConfigPop/TopPopup/Text \"タイトルに戻りますか？\"", Screen());
        // No removes only the confirmation pop-up.
        Run("tap Canvas/ConfigPop/TopPopup/No");
        Assert.DoesNotContain("TopPopup", Screen());
        // Yes returns to the title with StringParam set to "title" and leaves the saved scene at
        // the warehouse.
        Run("tap Canvas/ConfigPop/TopBtn", "tap Canvas/ConfigPop/TopPopup/Yes", "wait 1");
        Assert.Contains("TitleMain/Start \"つづきから\" (tap)", Screen());
        Assert.DoesNotContain("Canvas/Header", Screen());
        Assert.Equal("title", GlobalObject.getInstance().StringParam);
        Assert.Equal("SCENE_WAREHOUSE_2", GameData.GetInstance().SceneString);
    }

    [Fact]
    public void FromTheTitleTopIsCoveredAndCloseOnlyDestroysThePop()
    {
        Title();
        Run("tap TitleMain/Config");
        // From the title, TopBtn is not listed as tappable, and a tap on it reaches nothing.
        Assert.DoesNotContain(Pop + "TopBtn (tap)", Screen());
        Run("tap " + Pop + "TopBtn");
        Assert.Contains("the touch on " + Pop + "TopBtn reaches nothing", Output);
        // Close removes the pop-up and leaves the title usable underneath.
        Run("tap " + Pop + "Close", "wait 1");
        string screen = Screen();
        Assert.DoesNotContain("ConfigPop", screen);
        Assert.Contains("TitleMain/Start \"つづきから\" (tap)", screen);
    }
}
