/*
 * Tests drive each puzzle end to end through scripted commands. Open puts a scene in the save,
 * starts the game, continues from the title and taps the event object, and the tests then tap,
 * drag or wait. Each test checks event flags in GameData, the text of Screen() and the audio lines
 * logged in Output. Cross and AssertCleared bundle the steps the river and clear checks repeat.
 */
using UnityEngine;
using Xunit;

public class PuzzleTests : GameTest
{
    /// <summary>Continues a saved game in the scene and taps the touch object that opens the puzzle.</summary>
    void Open(string scene, string touch)
    {
        // SceneString is set before Start, so the title's continue tap resumes in this scene; the
        // waits give the title and then the scene time to appear before the next tap.
        GameData.GetInstance().SceneString = scene;
        Start();
        Run("wait 5", "tap TitleMain/Start", "wait 3", "tap " + touch);
    }

    /// <summary>
    /// Each tap is its own Run call; a times of zero or less taps nothing.
    /// </summary>
    void Taps(string path, int times) { for (int i = 0; i < times; i++) Run("tap " + path); }

    /// <summary>Boards the characters and sends the raft across.</summary>
    void Cross(params int[] charas)
    {
        // Tapping a character boards it. The half-second wait after Go lets one crossing end
        // before the next Cross begins.
        foreach (int c in charas) Run("tap Chara" + c);
        Run("tap Go", "wait 0.5");
    }

    /// <summary>
    /// A clear needs both the flag in GameData and its message on screen.
    /// </summary>
    void AssertCleared(string flg, string message)
    {
        Assert.True(GameData.GetInstance().GetEventFlg(flg));
        Assert.Contains(message, Screen());
    }

    [Fact]
    public void RiverCrossingClears()
    {
        Open("SCENE_HOSPITALROOM_1", "EVENT_OVER_RIVER_GAME");
        // Opening the puzzle is enough to log a play of audio 213.
        Assert.Contains("[audio] play 213", Output);
        Run("tap OK");
        // The eleven crossings alternate banks, so the first and the last both leave the start
        // bank and all six characters end across.
        Cross(1, 2); Cross(1); Cross(1, 3); Cross(1); Cross(4, 5); Cross(2, 4);
        Cross(4, 6); Cross(3); Cross(1, 2); Cross(1); Cross(1, 3);
        // GameClear shows as soon as the last crossing lands, but the flag and message are only
        // checked after three more seconds.
        Assert.Contains("GameClear \"CLEAR\"", Screen());
        Assert.Contains("[audio] oneshot 205", Output);
        Run("wait 3");
        AssertCleared("FLG_OVER_RIVER_GAME_CLEAR", "全員が向こう岸へ渡った");
    }

    [Fact]
    public void StudyDoorOpensAtZeroSevenSevenAndLocks()
    {
        Open("SCENE_STUDY_1", "EVENT_STUDY_DOOR");
        // Nine taps on the first dial and six on each of the others bring the code to the 0-7-7 of
        // the test's name.
        Taps("Dial1", 9); Taps("Dial2", 6); Taps("Dial3", 6);
        Assert.Contains("[audio] oneshot 85", Output);
        AssertCleared("FLG_OPEN_STUDY_DOOR", "カチリと鍵が開いた");
        // Once open, the dials are locked: another tap leaves the third digit at 7.
        Run("tap Dial3");
        Assert.Contains("Num3 [number_7]", Screen());
    }

    [Fact]
    public void CalendarFallsAfterSixRightTouches()
    {
        Open("SCENE_STAFFROOM_1", "EVENT_CALENDER");
        Run("tap RightUp", "tap RightDown", "tap LeftUp", "tap RightUp", "tap LeftDown", "tap RightUp");
        AssertCleared("FLG_CLEAR_CALENDER", "カレンダーが落ちた");
    }

    [Fact]
    public void CircuitBoardClearsWhenEveryPieceIsInPlace()
    {
        Open("SCENE_LIVING_1", "EVENT_PUZZLE");
        // The main camera object is gone while the board is open; it comes back once the puzzle
        // clears.
        Assert.Null(GameObject.Find("CameraObject"));
        Transform piece1 = GameObject.Find("Piece1").transform;
        // Onto Piece2's cell: refused, back where it was.
        Run("move Piece1 575 467");
        // A refused move puts the piece back at its starting cell, (-1.5, -1.5), with z kept at
        // 0.5.
        Assert.Equal(new Vector3(-1.5f, -1.5f, 0.5f), piece1.localPosition);
        Run("move Piece1 308 734");
        // A move onto a free cell snaps the piece to that cell's centre, here (-0.5, 0.5).
        Assert.Equal(new Vector3(-0.5f, 0.5f, 0.5f), piece1.localPosition);
        // One piece in place is not enough to clear the board.
        Assert.False(GameData.GetInstance().GetEventFlg("FLG_PUZZLE_CLEAR"));
        Run("move Piece2 442 734");
        AssertCleared("FLG_PUZZLE_CLEAR", "回路がつながった");
        Assert.Null(GameObject.Find("PREFAB_PUZZLE"));
        Assert.NotNull(GameObject.Find("CameraObject/Main Camera"));
    }

    [Fact]
    public void MailClosesIntoTouchOrIntoTheNextEvent()
    {
        Open("SCENE_STUDY_1", "EVENT_MAIL");
        // The first mail closes into free play: its sound is logged, the prefab is destroyed, and
        // both touch and UI are enabled again.
        Run("wait 0.5", "tap PREFAB_MAIL", "wait 0.5");
        Assert.Contains("[audio] oneshot 252", Output);
        Assert.Null(GameObject.Find("PREFAB_MAIL"));
        Assert.True(GameData.GetInstance().CanTouchFlg && GameData.GetInstance().CanPushUIFlg);

        // The exorcism mail closes into the next event instead: two sounds and the crack image
        // come first, and the flag follows half a second later.
        Run("tap EVENT_MAIL_EXORCISM", "wait 0.5", "tap PREFAB_MAIL_EXORCISM");
        Assert.Contains("[audio] oneshot 253", Output);
        Assert.Contains("[audio] oneshot 88", Output);
        Assert.Contains("PREFAB_MAIL_EXORCISM/Crack [mail_crack]", Screen());
        Run("wait 0.5");
        AssertCleared("FLG_MAIL_EXORCISM", "画面にひびが入った");
    }

    [Fact]
    public void RaftTakesAtMostTwoFromItsOwnBank()
    {
        Open("SCENE_HOSPITALROOM_1", "EVENT_OVER_RIVER_GAME");
        // Only Chara1 and Chara2 fit on the raft; the third tap leaves Chara3 on the bank.
        Run("tap OK", "tap Chara1", "tap Chara2", "tap Chara3");
        Assert.Contains("Ikada/Chara2", Screen());
        Assert.DoesNotContain("Ikada/Chara3", Screen());
        // After the crossing Chara3, still on the start bank, cannot board, while Chara1, now on
        // the raft's bank, can.
        Run("tap Go", "tap Go", "wait 0.5", "tap Chara3", "tap Chara1");
        Assert.DoesNotContain("Ikada/Chara3", Screen());
        Assert.Contains("Ikada/Chara1", Screen());
    }

    [Fact]
    public void OutnumberedBankLosesOnEitherSideAndRestartsAfterThreeSeconds()
    {
        Open("SCENE_HOSPITALROOM_1", "EVENT_OVER_RIVER_GAME");
        Run("tap OK");
        Cross(1, 4); // equal numbers on both banks
        Assert.DoesNotContain("GameOver", Screen());
        Cross(1); // the left bank: 2 of 4..6 against 3 of 1..3
        Assert.Contains("GameOver \"GAME OVER\"", Screen());
        Assert.Contains("[audio] oneshot 206", Output);
        // The game-over banner is still shown at 2.6 s and gone by 2.9 s, when the explanation
        // with its OK button is back.
        Run("wait 2.6");
        Assert.Contains("GameOver", Screen());
        Run("wait 0.3");
        Assert.DoesNotContain("GameOver", Screen());
        Assert.Contains("ExplanationObj/OK", Screen());

        Run("tap OK");
        Cross(1, 2); Cross(1); Cross(1, 4); // the right bank: 1 of 4..6 against 2 of 1..3
        Assert.Contains("GameOver", Screen());
    }

    [Fact]
    public void WrongCornerStartsTheOrderAgain()
    {
        Open("SCENE_STAFFROOM_1", "EVENT_CALENDER");
        // LeftDown as the third touch breaks the order RightUp, RightDown, LeftUp, RightUp,
        // LeftDown, RightUp.
        Run("tap RightUp", "tap RightDown", "tap LeftDown");
        // After the reset, LeftUp does not start the order, and the LeftDown that follows RightUp
        // breaks it again.
        Run("tap LeftUp", "tap RightUp", "tap LeftDown", "tap RightUp");
        Assert.False(GameData.GetInstance().GetEventFlg("FLG_CLEAR_CALENDER"));
        // The last RightUp was the order's first touch.
        Run("tap RightDown", "tap LeftUp", "tap RightUp", "tap LeftDown", "tap RightUp");
        Assert.True(GameData.GetInstance().GetEventFlg("FLG_CLEAR_CALENDER"));
    }
}
