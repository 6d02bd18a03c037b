/*
 * Checks the archive popup from a continued garden save. The tests cover which titles the list
 * reveals and which are "????", the New badge cleared once an entry is viewed, text archives paged
 * with Prev and Next, image archives with a caption, and the magazine clip advancing on each
 * opening. They also cover the album paging through pictures one to five and the analytics
 * achievement sent when the last archive is got. Each test opens the list through the header's
 * archive button and acts by tapping object paths.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ArchiveTests : GameTest
{
    /// <summary>
    /// List is the content object whose children are the archive rows. The detail prefabs appear as
    /// clones under the popup.
    /// </summary>
    const string Pop = "Canvas/ArchivePop/", List = Pop + "ArchiveList/Content/";
    const string TextDetail = Pop + "ArchiveTextDetail(Clone)/", ImageDetail = Pop + "ArchiveImageDetail(Clone)/", Album = Pop + "ALBUM(Clone)/";

    /// <summary>Continues a saved game in the garden holding these archives (its post gives five more).</summary>
    void Continue(params string[] archives) { Continue("SCENE_GARDEN_FIRST", archives); }

    void OpenList(params string[] archives) { Continue(archives); Run("tap Canvas/Header/ArchiveButton"); }

    [Fact]
    public void ArchiveListShowsHeldTitlesAndPagesATextArchive()
    {
        Continue();
        // The 16 s wait lets the post's script finish and award its archives, which includes
        // archive_picture_2 and sound 25.
        Run("tap View/Garden(Clone)/EVENT_GARDEN_POST", "wait 16");
        Assert.True(GameData.GetInstance().GetArchive("archive_picture_2"));
        Assert.Contains("[audio] oneshot 25", Output);
        Run("tap Canvas/Header/ArchiveButton");
        var rows = GameObject.Find(Pop + "ArchiveList/Content").transform.Cast<Transform>().ToList();
        // There are ten rows in fixed order. Held archives show their titles and the rest show
        // "????".
        Assert.Equal(new[] { "看護師のメモ", "????", "????", "日記2", "????", "????", "????", "????", "雑誌の切り抜き", "アルバム" },
            rows.Select(r => r.GetComponentInChildren<Text>().text));
        string screen = Screen();
        Assert.Contains(List + "archive_diary_2 (tap)", screen);
        Assert.Contains(List + "archive_diary_2/Text \"日記2\"", screen);
        Assert.Contains(List + "archive_diary_2/New [archive_new]", screen);
        // The newline after "????" makes sure the placeholder's text is exactly that. Placeholder
        // rows get no New badge and no tap handler.
        Assert.Contains(List + "ArchiveName(Clone)/Text \"????\"\n", screen);
        Assert.DoesNotContain("ArchiveName(Clone)/New", screen);
        Assert.DoesNotContain("ArchiveName(Clone) (tap)", screen);

        Run("tap " + List + "archive_diary_2");
        screen = Screen();
        Assert.DoesNotContain("ArchiveList", screen);
        // The title is wrapped in 【】 and ends in a newline. The page counter reads 1/2, and only
        // the buttons that can move are shown.
        Assert.Contains(TextDetail + "ArchiveTextTitle \"【日記2】\\n\"", screen);
        Assert.Contains(TextDetail + "Text \"夜、廊下で足音がした。\"", screen);
        Assert.Contains(TextDetail + "PageBtn \"1/2\"", screen);
        Assert.DoesNotContain("PrevBtn", screen);
        Run("tap " + TextDetail + "NextBtn");
        screen = Screen();
        Assert.Contains(TextDetail + "Text \"看護師は誰もいないと言う。\"", screen);
        Assert.Contains(TextDetail + "PageBtn \"2/2\"", screen);
        Assert.Contains(TextDetail + "PrevBtn", screen);
        Assert.DoesNotContain("NextBtn", screen);

        Run("tap " + TextDetail + "CloseBtn");
        Assert.DoesNotContain("ArchiveTextDetail", Screen());
        // Viewing an entry clears only its own New badge, so the album's badge stays. The cleared
        // badge is still gone after the popup is closed and the list reopened.
        Assert.DoesNotContain("archive_diary_2/New", Screen());
        Assert.Contains(List + "archive_album/New", Screen());
        // The 1 s wait covers the popup closing, after which touch is allowed again.
        Run("tap " + Pop + "CloseBtn", "wait 1");
        Assert.Null(GameObject.Find("Canvas/ArchivePop"));
        Assert.True(GameData.GetInstance().CanTouchFlg);
        Run("tap Canvas/Header/ArchiveButton");
        Assert.DoesNotContain("archive_diary_2/New", Screen());
    }

    [Fact]
    public void TextPagesStepBothWaysAndOnePageOrImageArchivesHaveNoPages()
    {
        // diary_4 has three pages, so the middle page shows both Prev and Next. Two Prev taps from
        // page 3 return to 1/3.
        OpenList("archive_diary_4", "archive_nurse_memo", "archive_newspaper");
        Run("tap " + List + "archive_diary_4", "tap " + TextDetail + "NextBtn");
        Assert.Contains(TextDetail + "PageBtn \"2/3\"", Screen());
        Assert.Contains(TextDetail + "PrevBtn", Screen());
        Assert.Contains(TextDetail + "NextBtn", Screen());
        Run("tap " + TextDetail + "NextBtn");
        Assert.Contains(TextDetail + "Text \"何かがいた。\"", Screen());
        Assert.DoesNotContain("NextBtn", Screen());
        Run("tap " + TextDetail + "PrevBtn", "tap " + TextDetail + "PrevBtn");
        Assert.Contains(TextDetail + "PageBtn \"1/3\"", Screen());
        Assert.DoesNotContain("PrevBtn", Screen());

        Run("tap " + TextDetail + "CloseBtn", "tap " + List + "archive_nurse_memo");
        Assert.Contains(TextDetail + "Text \"消灯は九時。\"", Screen());
        Assert.Contains("ArchiveTextDetail(Clone) [archive_nurse_memo]", Screen());
        // A one-page text archive shows no page counter at all, and its detail clone is named
        // after its key.
        Assert.DoesNotContain("PageBtn", Screen());

        Run("tap " + TextDetail + "CloseBtn", "tap " + List + "archive_newspaper");
        // An image archive opens the image detail instead, with its picture, its bracketed title
        // and a caption text.
        Assert.Contains(ImageDetail + "Image [archive_newspaper]", Screen());
        Assert.Contains(ImageDetail + "ArchiveTextTitle \"【古い新聞】\\n\"", Screen());
        Assert.Contains(ImageDetail + "Text \"病院の閉鎖を伝える記事\"", Screen());

        // A comma with no line break after it: one page, and no Next past it.
        GameData.GetInstance().GetArchiveDic()["archive_nurse_memo"].archive_content = "消灯は九時, 巡回は二時。";
        Run("tap " + ImageDetail + "CloseBtn", "tap " + List + "archive_nurse_memo");
        // The plain memo above showed no page counter, while the comma version shows 1/1.
        Assert.Contains(TextDetail + "PageBtn \"1/1\"", Screen());
        Assert.DoesNotContain("NextBtn", Screen());
    }

    [Fact]
    public void EachOpeningOfTheMagazineClipShowsTheNextUntilTheThirdStaysScaled()
    {
        OpenList("archive_magazine_clip_1");
        for (int opening = 1; opening <= 4; opening++)
        {
            // Openings 1, 2 and 3 show clips 1, 2 and 3. Opening 4 gives Min(4, 3) = 3, so the
            // third clip stays, still scaled ×2 and with the end flag set.
            int clip = System.Math.Min(opening, 3);
            Run("tap " + List + "archive_magazine_clip_1");
            Assert.Contains(ImageDetail + "Image [archive_magazine_clip_" + clip + "]", Screen());
            Assert.Equal(clip == 3, GameData.GetInstance().GetEventFlg("FLG_MAGAZINE_END_COUNT"));
            Assert.Equal(clip == 3 ? 2f : 1f, GameObject.Find(ImageDetail + "Image").transform.localScale.x);
            Run("tap " + ImageDetail + "CloseBtn");
        }
        Assert.DoesNotContain("[error]", Output);
    }

    [Fact]
    public void AlbumPagesPicturesOneToFiveWithMissingOnesUnknown()
    {
        OpenList("archive_album", "archive_picture_2", "archive_picture_5");
        Run("tap " + List + "archive_album");
        string screen = Screen();
        // A picture that is not held still gets a page, with "?????", the not-yet-taken text and
        // picture_00. There is no Prev on page 1.
        Assert.Contains(Album + "PictureNo \"写真No：1\"", screen);
        Assert.Contains(Album + "ArchiveTextTitle \"?????\"", screen);
        Assert.Contains(Album + "Text \"まだ撮影していないようだ\"", screen);
        Assert.Contains(Album + "Image [picture_00]", screen);
        Assert.DoesNotContain("Prev", screen);
        Run("tap " + Album + "Next");
        Assert.Contains(Album + "ArchiveTextTitle \"写真2\"", Screen());
        Assert.Contains(Album + "Text \"病室\"", Screen());
        Assert.Contains(Album + "Image [archive_picture_2]", Screen());
        // Three Nexts from page 2 reach page 5, the last one, which has no Next. Prev then lands
        // on page 4, which is not held.
        Run("tap " + Album + "Next", "tap " + Album + "Next", "tap " + Album + "Next");
        Assert.Contains(Album + "Image [archive_picture_5]", Screen());
        Assert.DoesNotContain("Next", Screen());
        Run("tap " + Album + "Prev");
        Assert.Contains(Album + "PictureNo \"写真No：4\"", Screen());
        Assert.Contains(Album + "ArchiveTextTitle \"?????\"", Screen());
        Run("tap " + Album + "Close");
        Assert.DoesNotContain("ALBUM", Screen());
        Assert.Contains(List + "archive_album/Text", Screen());
    }

    [Fact]
    public void GettingTheLastArchiveSubmitsAchievement18WithoutClipsTwoAndThree()
    {
        // This takes every archive key except clips 2 and 3: for example, archive_magazine_clip_2
        // has the prefix but does not end in "_1".
        var all = GameData.GetInstance().GetArchiveDic().Keys.Where(k => !k.StartsWith("archive_magazine_clip_") || k.EndsWith("_1"));
        // The five keys left out are the ones the garden post gives, so the post completes the
        // set.
        Continue(all.Except(new[] { "archive_nurse_memo", "archive_diary_2", "archive_magazine_clip_1", "archive_album", "archive_picture_2" }).ToArray());
        Run("tap View/Garden(Clone)/EVENT_GARDEN_POST", "wait 11");
        // After 11 s the post has not yet awarded its last archive. By 16 s, exactly one analytics
        // line reports achievement 18.
        Assert.DoesNotContain("No:18", Output);
        Run("wait 5");
        Assert.Single(Output.Split('\n'), l => l.StartsWith("[ga]") && l.Contains("No:18"));
    }
}
