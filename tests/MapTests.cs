/*
 * Tests for the map popup. OpenMap sets FLG_GET_MAP and continues a save, so the map button is
 * present, and opens the map. Choosing a place sets SceneString, fades through BLACK_IN, plays a
 * sound and, for most places, an interstitial, then shows the new room's name. Prev and Next step
 * through the floors in a ring, and the current place is listed only on its own floor and cannot
 * be chosen.
 */
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
    const string Pop = "Canvas/MapPop/";


    /// <summary>Continues with the map found and opens it.</summary>
    void OpenMap(string scene, params string[] flags)
    {
        // The flag is set before Continue, which adds the caller's flags on top of it.
        GameData.GetInstance().SetEventFlg("FLG_GET_MAP");
        Continue(scene, flags);
        Run("tap Canvas/Header/MapButton", "wait 1");
    }

    [Fact]
    public void ChoosingAPlaceShowsTheAdAndReloadsGameThere()
    {
        OpenMap("SCENE_LOBBY_1");
        string screen = Screen();
        Assert.Contains(Pop + "MAP_F1/Floor \"1F\"", screen);
        Assert.Contains(Pop + "MAP_F1/Lobby \"ロビー\"\n", screen);
        Assert.Contains(Pop + "MAP_F1/WC \"トイレ\" (tap)", screen);
        // While the map is open, touch in the scene is off.
        Assert.False(GameData.GetInstance().CanTouchFlg);

        Clear();
        Run("tap " + Pop + "MAP_F1/WC");
        Assert.Equal("SCENE_WC_1", GameData.GetInstance().SceneString);
        // The interstitial line comes before the sound line, with any number of lines in between.
        Assert.Matches(@"\[ad\] interstitial 1\n(.*\n)*\[audio\] oneshot 28 vol 1", Output);
        // BLACK_IN exists right after the tap and is gone one second later, when the new room is
        // shown and touch is back on.
        Assert.NotNull(GameObject.Find("BLACK_IN"));

        Run("wait 1");
        screen = Screen();
        Assert.Contains("Canvas/RoomName(Clone)/Text \"トイレ\"", screen);
        Assert.DoesNotContain("MapPop", screen);
        Assert.Null(GameObject.Find("BLACK_IN"));
        Assert.True(GameData.GetInstance().CanTouchFlg);
    }

    [Fact]
    public void TheMapButtonStaysHiddenUntilTheMapIsFoundThenBlinks()
    {
        Continue("SCENE_GARDEN_FIRST");
        Assert.DoesNotContain("MapButton", Screen());

        Run("tap View/Garden(Clone)/EVENT_GET_MAP", "wait 1");
        Assert.True(GameData.GetInstance().GetEventFlg("FLG_GET_MAP"));
        GameObject button = GameObject.Find("Canvas/Header/MapButton");
        Assert.NotNull(button.GetComponent<Blinker>());
        // Getting the map makes the button appear with a Blinker on it and its Animator disabled.
        Assert.False(button.GetComponent<Animator>().enabled);
    }

    [Theory]
    [InlineData("SCENE_LOBBY_1", false, "Next", "F2 B1 F1 F2")]
    [InlineData("SCENE_LOBBY_1", false, "Prev", "B1 F2 F1 B1")]
    [InlineData("SCENE_LOBBY_1", true, "Next", "F2 OUTSIDE B1 F1")]
    public void PrevAndNextWrapOverTheFloorsWithOutsideAfterTheLobbyDoor(string scene, bool lobbyDoor, string button, string floors)
    {
        // From the lobby on F1, Next goes F2, B1, F1, F2 and Prev goes B1, F2, F1, B1; once the
        // lobby door is open, OUTSIDE comes between F2 and B1.
        OpenMap(scene, lobbyDoor ? new[] { "FLG_LOBBY_OPEN_DOOR" } : new string[0]);
        string place = GameData.GetInstance().GetNowPlaceKey();
        string home = GameData.GetInstance().GetNowMapFloor();
        foreach (string floor in floors.Split(' '))
        {
            Run("tap " + Pop + button);
            string[] lines = Screen().Split('\n');
            Assert.Contains(lines, l => l.StartsWith(Pop + "MAP_" + floor + "/Floor "));
            // Only one floor's places are on screen at a time.
            Assert.DoesNotContain(lines, l => l.Contains("/MAP_") && !l.StartsWith(Pop + "MAP_" + floor + "/"));
            // The current place shows on its own floor only, and there it cannot be chosen.
            string own = System.Array.Find(lines, l => l.StartsWith(Pop + "MAP_" + floor + "/" + place + " "));
            Assert.Equal(floor == home, own != null);
            if (own != null) Assert.DoesNotContain("(tap)", own);
        }

        Run("tap " + Pop + "Close", "wait 1");
        Assert.DoesNotContain("MapPop", Screen());
        Assert.True(GameData.GetInstance().CanTouchFlg);
    }

    [Theory]
    [InlineData("SCENE_WC_1", "", "MAP_F1/Lobby", "SCENE_LOBBY_1", "ロビー")]
    [InlineData("SCENE_WC_1", "FLG_LOBBY_OPEN_DOOR", "MAP_F1/Lobby", "SCENE_LOBBY_2", "ロビー")]
    [InlineData("SCENE_ENTRANCE", "FLG_OPEN_HOUSE_DOOR", "MAP_OUTSIDE/Living", "SCENE_LIVING_1", "居間")]
    [InlineData("SCENE_ENTRANCE", "", "MAP_OUTSIDE/Living", "SCENE_ENTRANCE", "玄関")]
    public void APlaceTakesItsLatestAllowedSceneAndTheHouseWaitsForItsDoor(string from, string flags, string place, string scene, string room)
    {
        OpenMap(from, flags.Split(' '));
        Clear();
        Run("tap " + Pop + place, "wait 1");
        // The lobby leads to SCENE_LOBBY_2 once its door is open and to SCENE_LOBBY_1 before;
        // Living leads to SCENE_LIVING_1 only with FLG_OPEN_HOUSE_DOOR, and otherwise to
        // SCENE_ENTRANCE.
        Assert.Equal(scene, GameData.GetInstance().SceneString);
        Assert.Contains("Canvas/RoomName(Clone)/Text \"" + room + "\"", Screen());
        Assert.Contains("[audio] oneshot 28 vol 1", Output);
        // Into the house before its door opens there is no ad, only the fade to the entrance.
        Assert.Equal(scene != "SCENE_ENTRANCE", Output.Contains("[ad] interstitial 1"));
    }

    [Fact]
    public void InTheOperatingRoomFootstepsComeInsteadOfTheMapFromTheBedUntilTheGhost()
    {
        // FLG_GET_MAP goes in as a Continue key and becomes an event flag, since it has neither
        // the item_ nor the archive_ prefix.
        Continue("SCENE_OPEROOM_1", "FLG_GET_MAP");
        // After the bed event, the map button shows a footsteps message instead of the map and
        // blocks the UI.
        Run("tap View/OpeRoom1(Clone)/EVENT_OPE_ROOM_BED", "wait 4", "tap Canvas/Header/MapButton", "wait 1");
        Assert.DoesNotContain(Pop, Screen());
        Assert.Contains("Canvas/Message/Text \"足音が近づいてくる", Screen());
        Assert.False(GameData.GetInstance().CanPushUIFlg);

        // Waiting one second more than the message's display time removes it and turns UI input
        // back on.
        Run("wait " + (define.SHOW_TEXT_SECOND + 1));
        Assert.DoesNotContain("Canvas/Message", Screen());
        Assert.True(GameData.GetInstance().CanPushUIFlg);
        Run("drag 72", "wait 3", "tap Canvas/Header/MapButton", "wait 1"); // the bed's ghost comes into view
        Assert.Contains(Pop + "MAP_B1/Floor", Screen());
    }
}
