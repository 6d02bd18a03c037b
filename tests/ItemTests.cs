/*
 * Tests for the item popup: its icon list, selecting an item, putting it in hand, combining two
 * items with Match, and the events that using an item starts. Items are seeded through
 * GameTest.Continue's item_ keys or picked up by play. Selection is read through Shade, where 0.5
 * marks the selected icon and 1 an unselected one. The hand is read from SetItem and the
 * SetItemIcon on screen, and CanTouchFlg shows whether the scene still takes touches while an
 * event runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ItemTests : GameTest
{
    const string Pop = "Canvas/ItemPop/";


    /// <summary>
    /// Returns the red channel of the icon's Image colour, the value the tests use to tell selected
    /// from unselected.
    /// </summary>
    static float Shade(string item) { return GameObject.Find(Pop + "ItemListBack/" + item).GetComponent<Image>().color.r; }

    [Fact]
    public void ItemListSelectsUsesAndCloses()
    {
        Continue("SCENE_GARDEN_FIRST");
        // After the bench event and 16 seconds of play the list holds exactly the five items
        // asserted next, in child order.
        Run("tap View/Garden(Clone)/EVENT_GARDEN_BENCH", "wait 16", "tap Canvas/Header/ItemButton");
        var icons = GameObject.Find(Pop + "ItemListBack").transform.Cast<Transform>().Select(t => t.name);
        Assert.Equal(new[] { "item_penlight", "item_battery", "item_pencil", "item_memo", "item_key_gate" }, icons);
        string list = Screen();
        Assert.Contains(Pop + "ItemListBack/item_penlight [icon_item_penlight] (tap)", list);
        Assert.DoesNotContain("ItemDetail", list);

        // A first tap selects the item and shows its detail; tapping the same icon again deselects
        // it and hides the detail.
        Run("tap " + Pop + "ItemListBack/item_battery");
        Assert.Equal(0.5f, Shade("item_battery"));
        Assert.Contains(Pop + "ItemDetail/Name \"電池\"", Screen());
        Assert.Contains(Pop + "ItemDetail/Text \"単四の電池\"", Screen());
        Run("tap " + Pop + "ItemListBack/item_battery");
        Assert.Equal(1f, Shade("item_battery"));
        Assert.DoesNotContain("ItemDetail", Screen());

        // Use closes the popup and puts the pencil in hand; in the garden nothing happens, so
        // touch stays on.
        Run("tap " + Pop + "ItemListBack/item_pencil", "tap " + Pop + "ItemBtn/Use", "wait 1");
        Assert.Null(GameObject.Find("Canvas/ItemPop"));
        Assert.Contains("Canvas/SetItemIcon/Item [icon_item_pencil]", Screen());
        Assert.True(GameData.GetInstance().CanTouchFlg);

        // When the popup is reopened, the item in hand is already selected and its detail shown.
        Run("tap Canvas/Header/ItemButton");
        Assert.Equal(0.5f, Shade("item_pencil"));
        Assert.Contains(Pop + "ItemDetail/Name \"鉛筆\"", Screen());
        // The header's item button also closes the popup, with touch still on.
        Run("tap Canvas/Header/ItemButton", "wait 1");
        Assert.Null(GameObject.Find("Canvas/ItemPop"));
        Assert.True(GameData.GetInstance().CanTouchFlg);
    }

    [Fact]
    public void RightPartnerMakesTheNewItemDeletingBothAndRunsTheMatchEvent()
    {
        Continue("SCENE_GARDEN_FIRST", "item_penlight", "item_battery", "item_pencil");
        // The first Match enters match mode: the chosen item becomes Before, and the Use button
        // turns into a back button.
        Run("tap Canvas/Header/ItemButton", "tap " + Pop + "ItemListBack/item_penlight", "tap " + Pop + "ItemBtn/Match");
        Assert.Contains(Pop + "MatchDetail/Before/Text \"ペンライト\"", Screen());
        Assert.Contains(Pop + "ItemBtn/Use [item_back]", Screen());
        // In match mode, tapping another icon only fills After.
        Run("tap " + Pop + "ItemListBack/item_battery");
        Assert.Contains(Pop + "MatchDetail/After/Text \"電池\"", Screen());
        // The second Match combines them: the penlight and battery are deleted, item_penlight_on
        // is added and selected, and the pencil is untouched.
        Run("tap " + Pop + "ItemBtn/Match");

        var data = GameData.GetInstance();
        Assert.True(data.GetItem("item_penlight_on"));
        Assert.False(data.GetItem("item_penlight"));
        Assert.False(data.GetItem("item_battery"));
        string screen = Screen();
        Assert.Contains(Pop + "ItemListBack/item_penlight_on [icon_item_penlight_on]", screen);
        Assert.Contains(Pop + "ItemListBack/item_pencil", screen);
        Assert.DoesNotContain("ItemListBack/item_battery", screen);
        Assert.Contains(Pop + "ItemDetail/Name \"点いたペンライト\"", screen);
        Assert.Equal(0.5f, Shade("item_penlight_on"));
        Assert.Contains(Pop + "MatchEnd/Text \"点いたペンライトができた\"", screen);
        Assert.Contains("[audio] oneshot 113", Output);
        Assert.Contains("Canvas/Message/Text \"カチッと明かりがついた\"", screen);
        // Combining clears the item in hand.
        Assert.Equal("", data.SetItem);
    }

    [Fact]
    public void PartnerIsReadFromTheFirstItemAndOnlyItemsMarkedAreDeleted()
    {
        Continue("SCENE_GARDEN_FIRST", "item_pencil", "item_memo", "item_battery");
        // memo first with pencil as partner fails, because the partner is looked up from the first
        // item chosen.
        Run("tap Canvas/Header/ItemButton", "tap " + Pop + "ItemListBack/item_memo", "tap " + Pop + "ItemBtn/Match",
            "tap " + Pop + "ItemListBack/item_pencil", "tap " + Pop + "ItemBtn/Match");
        Assert.Contains(Pop + "MatchDetail/Text \"その組み合わせはできないようだ\"", Screen());
        Assert.False(GameData.GetInstance().GetItem("item_memo_rubbed"));

        // In match mode Use acts as back: it leaves match mode, hides detail and buttons, and
        // deselects the memo.
        Run("tap " + Pop + "ItemBtn/Use");
        Assert.DoesNotContain("Detail", Screen());
        Assert.DoesNotContain("ItemBtn", Screen());
        Assert.Equal(1f, Shade("item_memo"));

        // pencil with battery also fails, but pencil stays as the first item.
        Run("tap " + Pop + "ItemListBack/item_pencil", "tap " + Pop + "ItemBtn/Match",
            "tap " + Pop + "ItemListBack/item_battery", "tap " + Pop + "ItemBtn/Match");
        Assert.Contains(Pop + "MatchDetail/Text \"その組み合わせはできないようだ\"", Screen());
        // memo chosen as the partner of pencil succeeds; only the memo is deleted and
        // item_memo_rubbed added, and the pencil stays.
        Run("tap " + Pop + "ItemListBack/item_memo", "tap " + Pop + "ItemBtn/Match");
        var data = GameData.GetInstance();
        Assert.True(data.GetItem("item_memo_rubbed"));
        Assert.True(data.GetItem("item_pencil"));
        Assert.False(data.GetItem("item_memo"));
        Assert.Contains(Pop + "ItemDetail/Text \"「077」と読める\"", Screen());
    }

    [Fact]
    public void UseRunsTheEventThatFitsThePlaceAndDeleteItemClearsTheHand()
    {
        Continue("SCENE_GARDEN_FIRST", "item_key_gate");
        // In the garden the gate key starts its event: a message appears, the key shows in hand
        // and touch is off while it runs.
        Run("tap Canvas/Header/ItemButton", "tap " + Pop + "ItemListBack/item_key_gate", "tap " + Pop + "ItemBtn/Use", "wait 1");
        Assert.Contains("Canvas/Message/Text \"門の鍵が開いた\"", Screen());
        Assert.Contains("Canvas/SetItemIcon/Item [icon_item_key_gate]", Screen());
        Assert.False(GameData.GetInstance().CanTouchFlg);

        // After 4 seconds the event has deleted the key and emptied the hand, touch is back on,
        // and the item list is empty.
        Run("wait 4");
        Assert.False(GameData.GetInstance().GetItem("item_key_gate"));
        Assert.Equal("", GameData.GetInstance().SetItem);
        Assert.DoesNotContain("SetItemIcon", Screen());
        Assert.True(GameData.GetInstance().CanTouchFlg);
        Run("tap Canvas/Header/ItemButton");
        Assert.DoesNotContain("ItemListBack/", Screen());
    }

    [Fact]
    public void UnuseItemEmptiesTheHandAndMortuaryKeepsTouchOffWithoutTheLitPenlight()
    {
        Continue("SCENE_GARDEN_FIRST", "item_penlight_on");
        // The lit penlight starts a different event in the garden, which empties the hand but
        // keeps the item.
        Run("tap Canvas/Header/ItemButton", "tap " + Pop + "ItemListBack/item_penlight_on", "tap " + Pop + "ItemBtn/Use", "wait 1");
        Assert.Contains("Canvas/Message/Text \"外は明るい。ペンライトはしまっておこう\"", Screen());
        Run("wait 4");
        Assert.Equal("", GameData.GetInstance().SetItem);
        Assert.DoesNotContain("SetItemIcon", Screen());
        Assert.True(GameData.GetInstance().GetItem("item_penlight_on"));
        Assert.True(GameData.GetInstance().CanTouchFlg);

        Restart();
        // In the mortuary, holding the pencil turns touch off, and it stays off until the lit
        // penlight is used.
        Continue("SCENE_MORTUARY_1", "item_pencil");
        Run("tap Canvas/Header/ItemButton", "tap " + Pop + "ItemListBack/item_pencil", "tap " + Pop + "ItemBtn/Use", "wait 1");
        Assert.Contains("Canvas/SetItemIcon/Item [icon_item_pencil]", Screen());
        Assert.False(GameData.GetInstance().CanTouchFlg);
        Run("tap Canvas/Header/ItemButton", "tap " + Pop + "ItemListBack/item_penlight_on", "tap " + Pop + "ItemBtn/Use", "wait 1");
        Assert.Contains("Canvas/Message/Text \"足元が照らされた\"", Screen());
        Run("wait 4");
        // Using the lit penlight shows its message, and 4 seconds later touch comes back.
        Assert.True(GameData.GetInstance().CanTouchFlg);
    }
}
