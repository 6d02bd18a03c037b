/*
 * Tests for launching: the Game scene opens on Attention with touch off and moves after five
 * seconds to the title, with its buttons, music and an interstitial. The Black scene goes straight
 * to the title. A separate test checks that the opening underneath the title cannot be touched.
 */
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void LaunchShowsAttentionThenTheTitleWithSoundAndInterstitial()
    {
        Start();
        Assert.Contains("Attention", Screen());
        // While Attention is shown, touch is off.
        Assert.False(GameData.GetInstance().CanTouchFlg);

        Run("wait 5");
        string screen = Screen();
        Assert.DoesNotContain("Attention", screen);
        foreach (var button in new[] { "Start", "NewGame", "Config", "Portal", "Achievement", "Share", "Link" })
            Assert.Contains("TitleMain/" + button + " ", screen);
        Assert.Contains("(tap)", screen);
        Assert.Contains("[audio] play 83 vol 0.5", Output);
        Assert.Contains("[ad] interstitial 0", Output);
        Assert.Null(GameObject.Find("AdsBack"));
    }

    [Fact]
    public void BlackSceneGoesStraightToTheTitle()
    {
        Start("Black");
        Run("wait 1");
        Assert.Contains("TitleMain/Start", Screen());
        Assert.DoesNotContain("Attention", Screen());
        // Loading Black passes "title" through GlobalObject's StringParam.
        Assert.Equal("title", GlobalObject.getInstance().StringParam);
    }

    [Fact]
    public void AttentionAndTheTitleCoverTheOpeningBehindThem()
    {
        Start();
        // The opening exists under Attention and the title, but the player logs that taps on it
        // reach nothing, and none of its lines are tappable.
        Run("tap FullImgCanvas/OP(Clone)/MessgaeNext", "wait 5");
        Assert.Contains("the touch on FullImgCanvas/OP(Clone)/MessgaeNext reaches nothing", Output);
        Assert.DoesNotContain(Screen().Split('\n'), l => l.StartsWith("FullImgCanvas/OP(Clone)/") && l.EndsWith(" (tap)"));
        Run("tap FullImgCanvas/OP(Clone)/Skip");
        Assert.Contains("the touch on FullImgCanvas/OP(Clone)/Skip reaches nothing", Output);
        Assert.Contains("TitleMain/Start \"つづきから\" (tap)", Screen());
    }
}
