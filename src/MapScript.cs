/*
 * Shows a floor map inside a popup, lets the player page between floors, and moves the player to a
 * chosen place. Start and CreateFloorPrefab load a MAP_ prefab for a floor as a child of this
 * object. now_floor_num tracks the floor on screen, and GetFloorString turns it back into the name
 * used both to load a map and to find the child to destroy. On each map the button for the
 * player's current place is disabled. MovePlace picks a scene for a place from GameData, then
 * either sends the player to the entrance or hands off to the interstitial ad component.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MapScript : MonoBehaviour
{
    /// <summary>
    /// Floor numbers in paging order: B1 keeps the default 0, then F1 is 1, F2 is 2 and OUTSIDE is
    /// 3. Prev and Next wrap around within this range.
    /// </summary>
    private int B1;
    private int now_floor_num = 1;
    private int F1 = 1;
    private int F2 = 2;
    private int OUTSIDE = 3;

    void Start()
    {
        // 現在の場所のマップを表示する
        string floor_name = GameData.GetInstance().GetNowMapFloor();
        GameObject map_obj = Instantiate(Resources.Load<GameObject>("Prefab/UI/MAP_" + floor_name), Vector3.zero, Quaternion.identity);
        map_obj.transform.SetParent(this.transform, false);
        map_obj.name = "MAP_" + floor_name;

        // 押せないようにしておく
        this.transform.FindChild("MAP_" + floor_name + "/" + GameData.GetInstance().GetNowPlaceKey()).GetComponent<Button>().interactable = false;

        // Syncs now_floor_num to the map just shown so paging starts from it. A name matching none
        // of the four leaves the initial value of 1.
        if (floor_name.Equals("F1")) {
            now_floor_num = F1;
        } else if(floor_name.Equals("F2")) {
            now_floor_num = F2;
        } else if (floor_name.Equals("B1")){
            now_floor_num = B1;
        } else if (floor_name.Equals("OUTSIDE"))
        {
            now_floor_num = OUTSIDE;
        }
    }

    public void PushPrevButton() {
        // 現在の場所のマップを削除
        Destroy(this.transform.FindChild("MAP_" + GetFloorString()).gameObject);

        // Going back from B1 (0) drops below B1 and wraps to the top floor. That is OUTSIDE when
        // the lobby door flag is set, otherwise F2, so OUTSIDE is reachable only once that flag is
        // on.
        --now_floor_num;
        if (now_floor_num < B1) {
            if (GameData.GetInstance().GetEventFlg("FLG_LOBBY_OPEN_DOOR"))
            {
                now_floor_num = OUTSIDE;
            }
            else
            {
                now_floor_num = F2;
            }
        }

        // 生成
        CreateFloorPrefab();
    }

    public void PushNextButton() {
        // 現在の場所のマップを削除
        Destroy(this.transform.FindChild("MAP_" + GetFloorString()).gameObject);

        // With the lobby door flag set, the cycle is B1, F1, F2, OUTSIDE. Without it, stepping
        // past F2 returns to B1: from F2 (2) the value becomes 3, which exceeds F2 and is reset to
        // 0.
        ++now_floor_num;
        if (GameData.GetInstance().GetEventFlg("FLG_LOBBY_OPEN_DOOR"))
        {
            if (OUTSIDE < now_floor_num)
            {
                now_floor_num = B1;
            }
        }
        else {
            if (F2 < now_floor_num)
            {
                now_floor_num = B1;
            }
        }

        // 生成
        CreateFloorPrefab();
    }

    /// <summary>
    /// Inverse of the mapping in Start. Any value outside 0 to 3 yields an empty string.
    /// </summary>
    private string GetFloorString() {
        if (F1 == now_floor_num)
        {
            return "F1";
        }
        else if (F2 == now_floor_num)
        {
            return "F2";
        }
        else if (B1 == now_floor_num)
        {
            return "B1";
        }
        else if (OUTSIDE == now_floor_num)
        {
            return "OUTSIDE";
        }
        else {
            return string.Empty;
        }
    }
    private void CreateFloorPrefab() {
        // 表示されるマップをF1→F2→B1→F1の順で表示させる
        string floor_name = GetFloorString();

        GameObject map_floor_obj = Instantiate(Resources.Load<GameObject>("Prefab/UI/MAP_" + floor_name), Vector3.zero, Quaternion.identity);
        map_floor_obj.transform.SetParent(this.transform, false);
        map_floor_obj.name = "MAP_" + floor_name;

        // The current place exists only on its own floor, so the lookup is null-checked here when
        // paging to other floors.
        if (null != this.transform.FindChild("MAP_" + floor_name + "/" + GameData.GetInstance().GetNowPlaceKey()))
        {
            this.transform.FindChild("MAP_" + floor_name + "/" + GameData.GetInstance().GetNowPlaceKey()).GetComponent<Button>().interactable = false;
        }

    }

    /// <summary>
    /// Gets the candidate scenes for a place, keyed by order. Keys are sorted in descending order,
    /// so the highest order whose decision flag is set wins: keys 1, 3, 2 are tried as 3, 2, 1. If
    /// no flag is set, nothing happens.
    /// </summary>
    public void MovePlace(string place_name) {

        Dictionary<int, string> place_scene_dic = GameData.GetInstance().GetPlaceSceneArray(place_name);
        List<int> key_list = new List<int>(place_scene_dic.Keys);
        key_list.Sort();
        key_list.Reverse();

        foreach (int order in key_list)
        {
            if (GameData.GetInstance().IsSceneDecisionFlg(place_scene_dic[order]))
            {
                GameData.GetInstance().SceneString = place_scene_dic[order];

                // Living and Study are gated by the house door flag. Until it is set, the screen
                // fades out and after 0.5 seconds the player is sent to the entrance scene
                // instead.
                if (place_name.Equals("Living") || place_name.Equals("Study"))
                {
                    if (!GameData.GetInstance().GetEventFlg("FLG_OPEN_HOUSE_DOOR"))
                    {
                        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/Common/FADE_OUT_NOT_DELETE"), Vector3.zero, Quaternion.identity);
                        obj.name = "BLACK_IN";

                        Observable.Timer(TimeSpan.FromSeconds(0.5f)).Subscribe(
                            _ =>
                            {
                                MoveScene("SCENE_ENTRANCE");
                            }
                        );

                        return;

                    }
                }

                GameData.GetInstance().SceneString = place_scene_dic[order];
                // Otherwise the chosen scene stays in SceneString, and control passes to the
                // interstitial ad component, called with argument 1.
                GameObject.Find("AdfurikunUtility").GetComponent<AdfrikunScript>().ShowAdfurikunIntersAd(1);
                return;
            }
        }
    }

    /// <summary>
    /// Plays a sound effect, records the target scene in GameData, then loads the game scene.
    /// </summary>
    private void MoveScene(string scene_name)
    {

        SoundController.GetInstance().PlaySEWithVolume("28", 1.0f);

        GameData.GetInstance().SceneString = scene_name;
        GlobalObject.LoadLevelWithString(define.SCENE_NAME_GAME, define.SCENE_OPT_GAME);
    }

    public void CloseMapPopup() {

        GameObject.Find("Canvas").GetComponent<UIController>().ClosePopup(true);
    }



    /// <summary>
    /// Button hook that plays the named sound effect at full volume.
    /// </summary>
    public void PlaySE(string se_name)
    {
        SoundController.GetInstance().PlaySEWithVolume(se_name, 1.0f);
    }
}
