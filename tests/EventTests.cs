/*
 * Drives the event script engine in the garden and a few other scenes. Tests either tap touch
 * objects or inject rows of their own into the loaded EventData list and start them through the
 * Manager's EventController. They check messages, the full-image canvas, the back button, the
 * touch and UI locks, flags, items and logged errors. Rows(...) adds a script under a new key, and
 * Play(...) adds rows if any are given, then starts the key and runs one frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EventTests : GameTest
{
    const string G = "View/Garden(Clone)/", W = "FullImgCanvas/WareHouse2(Clone)/", Garden = "SCENE_GARDEN_FIRST";
    /// <summary>
    /// Note is a row that shows the full image named note. Has, Use and Img are the conditional
    /// jump commands tested through Branch.
    /// </summary>
    const string Note = "CONTENT_FULL_IMAG|note|GardenEvent", Has = "JUMP_EVENT_NO_WHEN_HAS_EVENT_FLG", Use = "JUMP_EVENT_NO_WHEN_USE_ITEM", Img = "JUMP_EVENT_NO_WHEN_SPECIFIED_FULL_IMG";
    static EventController Events => GameObject.Find("Manager").GetComponent<EventController>();
    static Image Full => GameObject.Find("FullImgCanvas/Image").GetComponent<Image>();
    /// <summary>
    /// This gives null while no message object is on screen, which the tests use to mean that no
    /// text was started.
    /// </summary>
    static string Message => GameObject.Find("Canvas/Message/Text")?.GetComponent<Text>().text;
    static bool BackBtn => GameObject.Find("Manager/FullImageBackBtn") != null;
    /// <summary>
    /// A path counts as tappable when the screen dump lists it with the " (tap)" mark.
    /// </summary>
    bool Tappable(string path) => Screen().Contains(path + " (tap)");

    /// <summary>
    /// This hides the base Continue in this class to wait 2 s after loading and then call Clear,
    /// before the test acts.
    /// </summary>
    new void Continue(string scene, params string[] flags)
    {
        base.Continue(scene, flags);
        Run("wait 2");
        Clear();
    }

    // Rows "COMMAND|content|other" under a key of the test's own, numbered from 1.
    static void Rows(string key, params string[] rows)
    {
        var list = Resources.Load<EventData>("Xml/Data/EventData").list;
        for (int i = 0; i < rows.Length; i++)
        {
            // Appending "||" guarantees at least three fields. For example, "END_EVENT" gives
            // event_content END_EVENT with empty content and other, and "MESSAGE|no" gives content
            // "no".
            var p = (rows[i] + "||").Split('|');
            list.Add(new EventData.Param { event_key = key, no = i + 1, event_content = p[0], content = p[1], other = p[2] });
        }
    }

    // Starts a script as a touch object's handler does, then runs a frame.
    void Play(string key, params string[] rows)
    {
        // With no rows given, the key must already have rows, or be one the engine handles without
        // any, such as a TEXT_ key.
        if (rows.Length > 0) Rows(key, rows);
        Events.SetEvent(key);
        Events.StartEvent();
        Run("wait 0");
    }

    [Fact]
    public void TapOnATouchObjectRunsItsScript()
    {
        Continue(Garden);
        Run("tap " + G + "EVENT_GARDEN_LANTERN");
        Assert.Equal("灯籠の中に何か入っている。", Message);
        // While the lantern's script runs, both taps and header UI are locked. They come back once
        // the full image and back button are up.
        Assert.False(Data.CanTouchFlg || Data.CanPushUIFlg);
        Run("wait 7");
        Assert.Equal("note", Full.sprite.name);
        Assert.True(Data.GetArchive("archive_diary_1") && Data.GetEventFlg("FLG_GARDEN_LANTERN"));
        Assert.True(BackBtn && Data.CanTouchFlg);
        Run("tap Manager/FullImageBackBtn", "wait 1");
        Assert.False(Full.enabled || BackBtn);
        // The lantern's script unlocks the path and disables the lantern itself.
        Assert.True(Tappable(G + "EVENT_GARDEN_PATH") && !Tappable(G + "EVENT_GARDEN_LANTERN"));
    }

    [Fact]
    public void SceneListFlagsTouchCountFullImageAndUIDecideWhatATapStarts()
    {
        Continue(Garden);
        Assert.False(Tappable(G + "EVENT_GARDEN_PATH") || Tappable(G + "EVENT_GARDEN_WELL")); // flag unset; other scene
        // Setting the lantern flag from a script has the same effect on tappability as the
        // lantern's own script.
        Play("T_FLG", "ACTIVE_EVENT_FLG|FLG_GARDEN_LANTERN", "END_EVENT");
        Assert.True(Tappable(G + "EVENT_GARDEN_PATH") && !Tappable(G + "EVENT_GARDEN_LANTERN"));
        Run("tap " + G + "EVENT_GARDEN_PATH");
        Assert.True(Output.Contains("[vibrate]") && Data.CanTouchFlg); // one tap short of its count
        // The second tap reaches the path's count and moves to SCENE_GARDEN_2, where the well
        // becomes tappable.
        Run("tap " + G + "EVENT_GARDEN_PATH", "wait 2");
        Assert.Equal("SCENE_GARDEN_2", Data.SceneString);
        Assert.True(Tappable(G + "EVENT_GARDEN_WELL") && !Tappable(G + "EVENT_GARDEN_PATH"));
        Data.SetItemGet("item_garden_rope"); // its item_ flag stops the tap
        Run("tap " + G + "EVENT_GARDEN_WELL");
        Assert.True(Data.CanTouchFlg);
        // A tap starts nothing while a full image is kept up by isDspImg, and likewise after an
        // END_EVENT with isNotUI.
        Play("T_IMG", Note, "END_EVENT|isDspImg");
        Run("tap " + G + "TEXT_GARDEN_TREE");
        Assert.Null(Message);
        Play("T_UI", "END_EVENT|isNotUI");
        Run("tap " + G + "TEXT_GARDEN_TREE");
        Assert.Null(Message);
    }

    [Fact]
    public void TextAndMagatamaKeysNeedNoScript()
    {
        Continue(Garden);
        Run("tap " + G + "TEXT_GARDEN_TREE");
        Assert.Equal("大きな木だ。", Message);
        // A TEXT_ key shows its message without locking touch or UI, and the message is gone after
        // 4 s.
        Assert.True(Data.CanTouchFlg && Data.CanPushUIFlg);
        Run("wait 4");
        Assert.Null(Message);
        Run("tap " + G + "MAGATAMA_GARDEN", "tap " + G + "MAGATAMA_GARDEN");
        // Two taps on the magatama give only one, because the first tap sets the flag named after
        // the key.
        Assert.True(Data.GetAllMagatama() == 1 && Data.GetEventFlg("MAGATAMA_GARDEN"));
        Assert.DoesNotContain("[error]", Output);
        Play("TEXT_NOWHERE");
        // A TEXT_ key that no scene object owns still runs when started with no rows, printing the
        // text checked here.
        Assert.Contains("テキストメッセージ", Output);
    }

    string Branch(string jump, string arg)
    {
        // Row 1 jumps to row 4 when its condition holds, which yields "yes". Otherwise row 2 shows
        // "no" and row 3 ends the script before row 4.
        Play("T_" + jump + arg, jump + "|" + arg + "|4", "MESSAGE|no", "END_EVENT", "MESSAGE|yes");
        return Message;
    }

    [Fact]
    public void JumpsGoToTheirNumberOnlyWhenTheirConditionHolds()
    {
        Continue(Garden);
        Rows("T_TARGET", "MESSAGE|one", "MESSAGE|two");
        Play("T_JUMP", "JUMP_EVENT|T_TARGET|2");
        Assert.Equal("two", Message);
        // Has needs the flag set, and Use needs SetItem equal to the argument. Img with an empty
        // argument needs any full image shown. With a name, it needs that image, so "ghost" fails
        // while note is up.
        Assert.Equal("no", Branch(Has, "FLG_T"));
        Data.SetEventFlg("FLG_T");
        Assert.Equal("yes", Branch(Has, "FLG_T"));
        Assert.Equal("no", Branch(Use, "item_t"));
        Data.SetItem = "item_t";
        Assert.Equal("yes", Branch(Use, "item_t"));
        Assert.Equal("no", Branch(Img, ""));
        Assert.Equal("no", Branch(Img, "note"));
        Play("T_SHOW", Note);
        Assert.Equal("yes", Branch(Img, ""));
        Assert.Equal("yes", Branch(Img, "note"));
        Assert.Equal("no", Branch(Img, "ghost"));
    }

    [Fact]
    public void EndEventGivesBackWhatItsOptionsSay()
    {
        Continue(Garden, "FLG_GET_MAP");
        var cam = GameObject.Find("CameraObject/Main Camera").GetComponent<Camera>();
        Play("T_PREFAB", "CREATE_PREFAB|PREFAB_GARDEN_SHED");
        // isNotEndPrefab and isNotCamera keep the shed prefab and the 40° zoom. Without options,
        // END_EVENT hides the full image and no back button appears.
        Play("T_PLAIN", "ZOOM_CAMERA|40", Note, "DELAY|1", "END_EVENT|isNotEndPrefab,isNotCamera");
        Run("wait 2");
        Assert.NotNull(GameObject.Find("FullImgCanvas/PREFAB_GARDEN_SHED"));
        Assert.Equal(40, cam.fieldOfView);
        Assert.False(Full.enabled || BackBtn);
        // isDspBackBtn keeps the image with a back button and unlocks input, while the prefab and
        // camera are reset to 60°. isNotMap hides the map button.
        Play("T_BACK", Note, "END_EVENT|isDspBackBtn,isNotMap");
        Assert.True(Full.enabled && BackBtn && Data.CanTouchFlg && Data.CanPushUIFlg);
        Assert.Null(GameObject.Find("FullImgCanvas/PREFAB_GARDEN_SHED"));
        Assert.Equal(60, cam.fieldOfView);
        Assert.Null(GameObject.Find("Canvas/Header/MapButton"));
        // isNotTouch and isNotUI leave both locks on, isMap restores the map button, and isNext
        // continues to the next row.
        Play("T_OFF", "END_EVENT|isNotTouch,isNotUI,isMap,isNext", "MESSAGE|next");
        Assert.False(Data.CanTouchFlg || Data.CanPushUIFlg || BackBtn);
        Assert.Equal("next", Message);
        Assert.NotNull(GameObject.Find("Canvas/Header/MapButton"));
        Rows("T_CHAINED", "MESSAGE|chained");
        // isNotEndFullImg keeps the image up, and the key in the third field is started next.
        Play("T_CHAIN", Note, "END_EVENT|isNotEndFullImg|T_CHAINED");
        Assert.True(Full.enabled && Message == "chained");
    }

    [Fact]
    public void FixedSceneKeepsItsBackgroundAndShowsBackOnlyWhenHidden()
    {
        Continue("SCENE_GARDEN_2", "FLG_GET_MAP");
        Run("tap " + G + "EVENT_GARDEN_WAREHOUSE", "wait 2", "tap " + W + "EVENT_WAREHOUSE_BOX");
        // While the warehouse's entry message is shown, a tap on the box does nothing. After
        // SHOW_TEXT_SECOND plus 1 s, the tap opens the box.
        Assert.True(Message == "薄暗い倉庫だ。" && !BackBtn); // the entry message holds the screen
        Run("wait " + (define.SHOW_TEXT_SECOND + 1), "tap " + W + "EVENT_WAREHOUSE_BOX");
        // In a fixed scene the background image is hidden behind the box prefab and the back
        // button appears. Back removes the prefab and shows the background again.
        Assert.True(BackBtn && !Full.enabled);
        Assert.Equal("box_open", GameObject.Find("Lid").GetComponent<Image>().sprite.name);
        Run("tap Manager/FullImageBackBtn", "wait 1");
        Assert.True(Full.enabled && !BackBtn);
        Assert.Null(GameObject.Find("FullImgCanvas/PREFAB_WAREHOUSE_BOX"));
        Play("T_FIXED", "END_EVENT|isDspBackBtn");
        // With the background already visible, isDspBackBtn adds no back button.
        Assert.True(Full.enabled && !BackBtn);
    }

    [Fact]
    public void MissingPrefabsAndBadNumbersAreReported()
    {
        Continue(Garden);
        // A missing prefab or a non-number delay is logged and the script goes on. A bad vibrate
        // count stops it, so no message follows. A jump to a row number the key lacks is logged.
        Play("T_NOPREFAB", "CREATE_PREFAB|PREFAB_NOWHERE", "MESSAGE|went on");
        Assert.Equal("went on", Message);
        Play("T_PARENT", "CREATE_PREFAB|PREFAB_GARDEN_GHOST|Nowhere");
        Play("T_DELAY", "DELAY|soon", "MESSAGE|delay went on");
        Assert.Equal("delay went on", Message);
        Play("T_VIBRATE", "VIBRATE|long", "MESSAGE|vibrate went on");
        Assert.Null(Message);
        Play("T_GAP", "JUMP_EVENT|T_GAP|9");
        foreach (var e in new[] { "作成するプレハブがありません:Prefab/Garden/PREFAB_NOWHERE", "prefabの親オブジェクト名がおかしい:Nowhere",
            "ディレイの時間がfloatにできません", "StartVibrate の値が変", "イベントキー飛んでる？:9" })
            Assert.Contains("[error] " + e, Output);
    }

    [Fact]
    public void TheLobbyAndHouseDoorsOpenTheOutsideFloorAndTheStudy()
    {
        Continue("SCENE_LOBBY_1", "FLG_GET_MAP");
        Run("tap View/Lobby1(Clone)/EVENT_LOBBY_DOOR", "wait 3", "tap Canvas/Header/MapButton", "tap Canvas/MapPop/Next", "tap Canvas/MapPop/Next",
            "tap Canvas/MapPop/MAP_OUTSIDE/Entrance", "wait 2", "tap View/Entrance1(Clone)/EVENT_ENTRANCE_DOOR", "wait 4",
            "tap Canvas/Header/MapButton", "tap Canvas/MapPop/MAP_OUTSIDE/Study", "wait 2");
        Assert.Equal("SCENE_STUDY_1", Data.SceneString);
    }

    [Theory]
    [InlineData("SCENE_GARDEN_2", "item_garden_rope", "tap Canvas/Header/ItemButton|tap Canvas/ItemPop/ItemListBack/item_garden_rope|tap Canvas/ItemPop/ItemBtn/Use|wait 3", "2")]
    [InlineData("SCENE_MORTUARY_1", "FLG_DOLL_GHOST", "tap View/Mortuary1(Clone)/EVENT_MORTUARY_DARK|wait 4", "3")]
    [InlineData("SCENE_STUDY_1", "FLG_OPEN_STUDY_DOOR", "tap View/Study1(Clone)/EVENT_STUDY_INNER_ROOM|wait 1|tap FullImgCanvas/PREFAB_STUDY_RECORD|wait 4", "4")]
    public void EndingsTwoToFourLoadInPlayWithTheirAchievementFlag(string scene, string key, string taps, string ed)
    {
        Continue(scene, key);
        // Each InlineData packs its commands into one '|'-separated string. For example, "tap
        // X|wait 4" becomes the two commands "tap X" and "wait 4".
        Run(taps.Split('|'));
        Assert.Equal("SCENE_ED_" + ed, Data.SceneString);
        // Reaching each ending also sets its FLG_ED flag.
        Assert.True(Data.GetEventFlg("FLG_ED" + ed));
    }

    [Fact]
    public void TheRiverHintPopupGoesToTheStoreOrPaysThreeMagatamaToClear()
    {
        const string R = "FullImgCanvas/PREFAB_OVER_RIVER_", Game = "tap View/HospitalRoom1(Clone)/EVENT_OVER_RIVER_GAME";
        Continue("SCENE_HOSPITALROOM_1");
        // With no magatama, the hint popup's shop button opens the shop.
        Run(Game, "tap " + R + "GAME/Hint", "tap " + R + "POP/ShopBtn", "wait 1");
        Assert.Contains("Canvas/HintPop/Shop", Screen());
        Data.AddFreeMagatama(3);
        // With 3 free magatama, paying yes spends all 3, clears the game, sends achievement 42 and
        // shows the crossing message.
        Run("tap Canvas/HintPop/Close", "wait 1", Game, "tap " + R + "GAME/Hint", "tap " + R + "POP/MagatamaSelect/Yes", "wait 1");
        Assert.True(Data.GetEventFlg("FLG_OVER_RIVER_GAME_CLEAR") && Data.GetAllMagatama() == 0 && Output.Contains("label=No:42"));
        Assert.Equal("全員が向こう岸へ渡った", Message);
    }
}
