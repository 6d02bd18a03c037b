/*
 * Tests check the turning 360-degree view, the sphere's textures, timed and turn-triggered ghost
 * events, and SoundController's calls made directly. Each test continues into a scene, drags or
 * waits, and reads camera angles, materials, flags and the audio log in Output. The static helpers
 * look objects up by path on every use, so Has turns false once an object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ViewSoundTests : GameTest
{
    static SoundController Sound => SoundController.GetInstance();
    static Transform Cam => GameObject.Find("CameraObject").transform;
    static float Fov => GameObject.Find("CameraObject/Main Camera").GetComponent<Camera>().fieldOfView;
    static Material[] Poly(string n) => GameObject.Find("View/Sphere/polygon_" + n).GetComponent<Renderer>().materials;
    static string Tex(string n) => Poly(n)[0].mainTexture.name;
    static bool Has(string path) => GameObject.Find(path) != null;


    /// <summary>
    /// Each drag is followed by three seconds so its momentum has died out before the next one.
    /// </summary>
    void Turn(float dx, int times = 1) { for (int i = 0; i < times; i++) Run("drag " + dx, "wait 3"); }

    [Fact]
    public void DragTurnsTheViewWithMomentum()
    {
        Continue("SCENE_LOBBY_1");
        Assert.Contains("CameraObject/Main Camera heading 0 pitch 0 fov 60 (tap)", Screen());
        // A 40-pixel drag turns the heading by 10 degrees at once, and momentum carries it to
        // between 90 and 101 degrees within two seconds.
        Run("drag 40");
        Assert.Contains("CameraObject/Main Camera heading 10 pitch 0 fov 60 (tap)", Screen());
        Run("wait 2");
        Assert.InRange(Cam.eulerAngles.y, 90f, 101f);
        Run("tap CameraObject/Main Camera");
        Assert.True(Has("TOUCH_EFFECT(Clone)"));

        Data.CanTouchFlg = false;
        // A drag is ignored with touch off, and also while FullImgCanvas/Image is enabled, so the
        // heading stays in the same range.
        Run("drag 40", "wait 1");
        Data.CanTouchFlg = true;
        GameObject.Find("FullImgCanvas/Image").GetComponent<Image>().enabled = true;
        Run("drag 40", "wait 1");
        Assert.InRange(Cam.eulerAngles.y, 90f, 101f);
    }

    [Fact]
    public void SceneAmbientAndTheDollEventAreHeard()
    {
        Continue("SCENE_MORTUARY_1");
        Assert.Contains("[audio] play 233 vol 0.4 loop", Output);
        // Tapping the doll plays nothing by itself; its sound, 229, comes on a later drag.
        Run("tap View/Mortuary1(Clone)/EVENT_MORTUARY_DOLL", "wait 4");
        Assert.DoesNotContain("oneshot 229", Output);
        Run("drag 60");
        Assert.Contains("[audio] oneshot 229 vol 1", Output);
        Assert.True(Data.GetEventFlg("FLG_DOLL_GHOST"));
    }

    [Fact]
    public void SphereTexturesFallBackByScene_ChangeAtOnceOrFade_ElseTheText()
    {
        Continue("SCENE_LOBBY_2");
        // In SCENE_LOBBY_2, polygon_05 uses its _2 texture while polygon_01 keeps _1.
        Assert.Equal(new[] { "05_2", "01_1" }, new[] { Tex("05"), Tex("01") });
        Restart();
        Continue("SCENE_LOBBY_1");
        Assert.Equal("05_1", Tex("05"));
        Run("tap View/Lobby1(Clone)/EVENT_LOBBY_LIGHT");
        // The light event fades polygon_05's new texture in over the old one. Just after the tap
        // the alpha is 0.9, and polygon_13's second material is partway faded too.
        Assert.Contains("View/Sphere/polygon_05 [05_2] fading in under [05_1] alpha 0.9\n", Screen());
        Assert.InRange(Poly("13")[1].color.a, 0.5f, 0.95f);
        Run("wait 2");
        Assert.Contains("View/Sphere/polygon_05 [05_2]\n", Screen());
        Run("wait 2", "tap View/Lobby1(Clone)/EVENT_LOBBY_LIGHT");
        // Once the light is on, tapping it again only shows the text.
        Assert.Contains("Canvas/Message/Text \"明かりはもう点いている\"", Screen());

        Run("wait 4", "tap View/Lobby1(Clone)/EVENT_LOBBY_DOOR", "wait 1");
        // The door event puts back texture 05_1. Partway through it, the field of view is 40 and
        // the heading 90; two seconds later they are 60 and pitch 0.
        Assert.Equal("05_1", Tex("05"));
        Assert.Equal(new[] { 40f, 90f }, new[] { Fov, Mathf.Round(Cam.eulerAngles.y) });
        Run("wait 2");
        Assert.Equal(new[] { 60f, 0f }, new[] { Fov, Cam.eulerAngles.x });
    }

    [Fact]
    public void EventSoundsPlayLoopAndStop_AndTheCameraShakes()
    {
        Continue("SCENE_LOBBY_1");
        Run("drag 40", "wait 3", "tap View/Lobby1(Clone)/EVENT_LOBBY_RADIO");
        // The radio event first turns the camera back to heading 0 from the earlier drag.
        Assert.Equal(0f, Cam.eulerAngles.y, 1);
        Assert.Contains("[audio] play 14 vol 0.3 loop\n[audio] play 37 vol 1 loop\n[audio] play 24 vol 1 loop", Output);
        Run("wait 2.2");
        // After 2.2 s, loops 37 and 14 stop in that order and effect 153 plays as the camera shake
        // starts.
        Assert.Contains("[audio] stop 37\n[audio] stop 14\n[audio] oneshot 153 vol 0.8", Output);
        Assert.True(GameObject.Find("FullImgCanvas/Image").GetComponent<CameraScript>().shake_intensity > 0);
        Assert.NotNull(GameObject.Find("CameraObject/Main Camera").GetComponent<iTween>());
        // The shake holds its event for its second, then the event ends.
        Run("tap View/Lobby1(Clone)/EVENT_LOBBY_LIGHT");
        Assert.DoesNotContain("非常灯が点いた", Screen());
        Run("wait 1", "tap View/Lobby1(Clone)/EVENT_LOBBY_LIGHT", "wait 1");
        Assert.Contains("Canvas/Message/Text \"非常灯が点いた\"", Screen());
    }

    [Fact]
    public void PeopleShadowAfterAMinuteAtRestInTheMortuaryOnly()
    {
        Continue("SCENE_LOBBY_1");
        // Sixty-two seconds at rest in the lobby brings no shadow. In the mortuary the flag is
        // still unset at 55 s and set by 60 s.
        Run("wait 62");
        Assert.False(Has("PREFAB_PEOPLE_SHADOW"));
        Restart();
        Continue("SCENE_MORTUARY_1");
        Run("wait 55");
        Assert.False(Data.GetEventFlg("FLG_PEOPLE_SHADOW"));
        Run("wait 5");
        Assert.True(Data.GetEventFlg("FLG_PEOPLE_SHADOW"));
        Run("tap PREFAB_PEOPLE_SHADOW/Image", "wait 1");
        Assert.False(Has("PREFAB_PEOPLE_SHADOW"));
    }

    [Fact]
    public void GhostOnlyWhenTurningFastInTheWCEitherWay()
    {
        Continue("SCENE_LOBBY_1");
        Turn(-40, 10);
        Assert.False(Data.GetEventFlg("FLG_ROTATE_GHOST"));
        Restart();
        Continue("SCENE_WC_1");
        // Slow drags, each followed by three seconds, never raise the ghost. Drags of -40 every
        // 0.2 s bring GHOST_RIGHT, which is gone 1.5 s later.
        Turn(-16, 10);
        Assert.False(Data.GetEventFlg("FLG_ROTATE_GHOST"));
        for (int i = 0; i < 10 && !Has("GHOST_RIGHT"); i++) Run("drag -40", "wait 0.2");
        Assert.True(Has("GHOST_RIGHT") && Data.GetEventFlg("FLG_ROTATE_GHOST"));
        Run("wait 1.5");
        Assert.False(Has("GHOST_RIGHT"));
        Restart();
        Continue("SCENE_WC_1");
        // Turning fast the other way, with positive drags, brings GHOST_LEFT instead.
        for (int i = 0; i < 10 && !Has("GHOST_LEFT"); i++) Run("drag 30", "wait 0.2");
        Assert.True(Has("GHOST_LEFT"));
    }

    [Fact]
    public void BlindfoldInTheLobbyAfterOneToThreeMinutes()
    {
        Continue("SCENE_GARDEN_FIRST");
        // The garden never brings the blindfold. In the lobby it is unset at 52 s and set by 182
        // s, then removed with touch and UI enabled again.
        Run("wait 185");
        Assert.False(Data.GetEventFlg("FLG_BLIND_SHADOW"));
        Restart();
        Continue("SCENE_LOBBY_1");
        Run("wait 52");
        Assert.False(Data.GetEventFlg("FLG_BLIND_SHADOW"));
        Run("wait 130");
        Assert.True(Data.GetEventFlg("FLG_BLIND_SHADOW"));
        Assert.Contains("[audio] oneshot 217 vol 1", Output);
        Assert.True(!Has("PREFAB_BLIND_FOLD") && Data.CanTouchFlg && Data.CanPushUIFlg);
    }

    [Fact]
    public void BedGhostWhenItComesIntoViewAfterTheBedWasSeen()
    {
        Continue("SCENE_OPEROOM_1");
        // Turning toward the bed before it has been tapped brings no ghost. After the tap, the
        // same turn plays 234, sets the flag and removes the lamp and the ghost object.
        Turn(72);
        Assert.False(Data.GetEventFlg("FLG_OPE_ROOM_BED_GHOST_END"));
        Turn(-72);
        Run("tap View/OpeRoom1(Clone)/EVENT_OPE_ROOM_BED", "wait 4");
        Turn(72);
        Assert.Contains("[audio] oneshot 234 vol 1", Output);
        Assert.True(Data.GetEventFlg("FLG_OPE_ROOM_BED_GHOST_END"));
        Assert.False(Has("View/Lamp") || Has("View/OpeRoom1(Clone)/EVENT_OPE_ROOM_BED_GHOST"));
    }

    [Fact]
    public void InSphereTakesThePlacesInTexturesAndMotion()
    {
        // The flag is set before Continue, so the exorcism scene loads with the inner sphere in
        // place.
        Data.SetEventFlg("FLG_MAIL_EXORCISM");
        Continue("SCENE_STUDY_EXORCISM");
        Assert.Equal("07", GameObject.Find("View/InSphere/polygon_07").GetComponent<Renderer>().materials[0].mainTexture.name);
        Assert.StartsWith("AnimC_study_sphere_in", GameObject.Find("View/InSphere").GetComponent<Animator>().runtimeAnimatorController.name);
    }

    [Fact]
    public void RandomPlaceSoundsWhileTouchIsOn()
    {
        Continue("SCENE_GARDEN_FIRST");
        Run("wait 30");
        // "oneshot 20" matches any three-digit effect from 200 to 209. None plays in the first 30
        // s, one of 200 or 203 plays by 55 s, and none plays in 65 s with touch off.
        Assert.DoesNotContain("oneshot 20", Output);
        Run("wait 25");
        Assert.Matches(@"oneshot (200 vol 1|203 vol 0\.3)", Output);
        Clear();
        Data.CanTouchFlg = false;
        Run("wait 65");
        Assert.DoesNotContain("oneshot 20", Output);
    }

    [Fact]
    public void SoundControllerDropsWhatSettingsAndSourcesSay()
    {
        Continue("SCENE_GARDEN_FIRST");
        Clear();
        // With effects off, or with the effect source switched off, none of these calls logs any
        // audio.
        Data.IsSE = false;
        Sound.PlaySEWithVolume("200", 1f);
        Sound.PlaySE("200");
        Sound.PlayRandumSEWithVolume("203", 1f);
        Sound.PlayEnvironmentalBGM("84", 0f);
        Sound.SwitchSEAudioSource(false);
        Sound.PlayBGMWithVolume("203", 1f);
        Run("wait 1");
        Assert.DoesNotContain("[audio]", Output);
        Data.IsSE = true;
        Sound.SwitchSEAudioSource(true);
        Sound.PlayBGMWithVolume("203", 0.7f);
        Sound.PlayBGMWithVolume("203", 0.7f);
        Sound.PlaySE("200", 0.5f);
        // Splitting on the line gives two parts, so two identical BGM calls log a single play.
        Assert.Equal(2, Output.Split("[audio] play 203 vol 0.7 loop").Length);
        Run("wait 0.3");
        // PlaySE's second argument delays the effect: it is absent at 0.3 s and logged at volume 1
        // by 0.6 s.
        Assert.DoesNotContain("oneshot 200", Output);
        Run("wait 0.3");
        Assert.Contains("[audio] oneshot 200 vol 1", Output);
        Sound.PlayBGM("37", 0.5f);
        Run("wait 1");
        // The switch from 203 to 37 is logged between 1 and 1.5 s after the call, with the stop
        // before the play.
        Assert.DoesNotContain("stop 203", Output);
        Run("wait 0.5");
        Assert.Contains("[audio] stop 203\n[audio] play 37 vol 1 loop", Output);
        Sound.PlaySEWithVolume("999", 1f);
        // An unknown effect name logs this message and plays nothing.
        Assert.Contains("999という名前のSEがありません", Output);
    }
}
