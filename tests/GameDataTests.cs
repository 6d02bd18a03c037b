using UnityEngine;
using Xunit;

public class GameDataTests : GameTest
{
    [Fact]
    public void SceneGivesItsPlaceNumberAndFloor()
    {
        Data.SceneString = "SCENE_LOBBY_2";
        Assert.Equal("Lobby", Data.GetNowPlaceKey());
        Assert.Equal("2", Data.GetSceneNoPerRoom());
        Assert.Equal("F1", Data.GetNowMapFloor());
        Data.SceneString = "SCENE_ED_4";
        Assert.Equal("ED_4", Data.GetNowPlaceKey());
        Data.SceneString = "SCENE_NONE";
        Assert.Equal(string.Empty, Data.GetNowPlaceKey());
        Assert.Equal(string.Empty, Data.GetNowMapFloor());
    }

    [Fact]
    public void PlaceScenesAreChosenByTheirDecisionFlag()
    {
        var scenes = Data.GetPlaceSceneArray("Lobby");
        Assert.Equal("SCENE_LOBBY_1", scenes[1]);
        Assert.Equal("SCENE_LOBBY_2", scenes[2]);
        Assert.True(Data.IsSceneDecisionFlg("SCENE_LOBBY_1"));
        Assert.False(Data.IsSceneDecisionFlg("SCENE_LOBBY_2"));
        Data.SetEventFlg("FLG_LOBBY_OPEN_DOOR");
        Assert.True(Data.IsSceneDecisionFlg("SCENE_LOBBY_2"));
        Assert.False(Data.IsSceneDecisionFlg("SCENE_NONE"));
    }

    [Fact]
    public void TouchRulesDefaultToOpenWhereThereIsNoRow()
    {
        Assert.Null(Data.GetEventScene("NO_SUCH_OBJECT"));
        Assert.Equal(string.Empty, Data.GetStartEventFlg("NO_SUCH_OBJECT"));
        Assert.Equal(string.Empty, Data.GetStartEventNotFlg("NO_SUCH_OBJECT"));
        Assert.Equal(0, Data.GetEventTouchCount("NO_SUCH_OBJECT"));
        Assert.Equal("大きな木だ。", Data.GetTextEventContext("TEXT_GARDEN_TREE"));
        Assert.Equal(string.Empty, Data.GetTextEventContext("TEXT_NONE"));
    }

    [Fact]
    public void MagatamaSpendsFreeFirstAndNeverGoesBelowZero()
    {
        Data.AddFreeMagatama(2);
        Data.AddPayMagatama(3);
        Assert.Equal(5, Data.GetAllMagatama());
        Data.ReduceMagatama(3);
        Assert.Equal(2, Data.GetAllMagatama());
        Assert.Equal(2, Data.GetPayMagatama());
        Data.ReduceMagatama(9);
        Assert.Equal(0, Data.GetAllMagatama());
        Data.AddFreeMagatama(4);
        Data.InitFreeMagatamaData();
        Assert.Equal(0, Data.GetAllMagatama());
    }

    [Fact]
    public void ItemColumnsComeFromItemData()
    {
        Assert.Equal("ペンライト", Data.GetItemDetailName("item_penlight"));
        Assert.Equal("電池が入っていない", Data.GetItemDetailContext("item_penlight"));
        Assert.Equal("item_battery", Data.GetMatchItemKey("item_penlight"));
        Assert.Equal("item_penlight_on", Data.GetMatchedItemName("item_penlight"));
        Assert.True(Data.isDeleteMatchedItem("item_penlight"));
        Assert.False(Data.isDeleteMatchedItem("item_pencil"));
        Assert.Equal("EVENT_MATCH_PENLIGHT", Data.GetMatchItemEvent("item_penlight"));
        Assert.Equal(new[] { "EVENT_USE_KEY_GATE+Garden" }, Data.GetItemUseEvent("item_key_gate"));
        Assert.Null(Data.GetItemUseEvent("item_none"));
    }

    [Fact]
    public void StateIsSavedToPlayerPrefsAndAllInitKeepsSettings()
    {
        Data.SceneString = "SCENE_GARDEN_2";
        Data.SetEventFlg("FLG_GET_MAP");
        Data.SetItemGet("item_pencil");
        Data.SetItem = "item_pencil";
        Data.AddFreeMagatama(3);
        Data.IsSE = false;
        Data.ClearCount = 2;
        Assert.True(PlayerPrefs.HasKey("save_data"));

        Restart();
        Assert.Equal("SCENE_GARDEN_2", Data.SceneString);
        Assert.True(Data.GetEventFlg("FLG_GET_MAP"));
        Assert.True(Data.GetItem("item_pencil"));
        Assert.Equal(3, Data.GetAllMagatama());

        Data.AllInit();
        Restart();
        Assert.Equal("SCENE_OP", Data.SceneString);
        Assert.False(Data.GetEventFlg("FLG_GET_MAP"));
        Assert.False(Data.GetItem("item_pencil"));
        Assert.Equal(string.Empty, Data.SetItem);
        Assert.False(Data.IsSE);
        Assert.Equal(2, Data.ClearCount);
    }
}
