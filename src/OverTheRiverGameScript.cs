/*
 * Runs a river-crossing puzzle with six characters and a raft. position_list holds each
 * character's bank (false is left, true is right), and ikada_list holds the one or two characters
 * currently aboard. CheckChara counts characters 1 to 3 and 4 to 6 as two groups per bank.
 * Clicking characters boards them through OnClickChara and SetIkada; OnIkadaGoClick flips their
 * banks and plays the raft animation. After 0.3 seconds, AnimIkadaEnd returns them to the banks
 * and checks for a loss or a clear. A loss rebuilds the whole prefab, while a clear sets a flag
 * and starts an event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public class OverTheRiverGameScript : MonoBehaviour
{
    // いかだに乗っているキャラを記録
    List<int> ikada_list = new List<int>();

    // true : 右岸 false : 左岸
    Dictionary<int, bool> position_list = new Dictionary<int, bool>();

    /// <summary>
    /// Character images 1 to 6, matched to position_list keys by SetIkada and UpdatePosition.
    /// </summary>
    [SerializeField]
    private GameObject Chara1;
    [SerializeField]
    private GameObject Chara2;
    [SerializeField]
    private GameObject Chara3;
    [SerializeField]
    private GameObject Chara4;
    [SerializeField]
    private GameObject Chara5;
    [SerializeField]
    private GameObject Chara6;

    [SerializeField]
    private GameObject Ikada;

    [SerializeField]
    private GameObject ExplanationObj;
    [SerializeField]
    private GameObject GameObj;

    [SerializeField]
    private GameObject GameClear;
    [SerializeField]
    private GameObject GameOver;

    /// <summary>
    /// Set on a clear. It blocks the retry, OK and explanation buttons so they cannot interrupt the
    /// clear sequence.
    /// </summary>
    private bool isClear = false;

    // ゲーム画面が表示されている状態かどうか
    private bool isGameDisplay = false;

    // いかだが移動中かどうか
    private bool isIkadaMove = false;

	// Use this for initialization
	void Start () {
        SoundController.GetInstance().PlayBGMWithVolume("213", 0.7f);

        // All six characters start on the left bank (false).
        for (int i = 1; i < 7; i++)
        {
            position_list.Add(i, false);
        }

        // The explanation is shown first, and isGameDisplay stays false until OK is pressed.
        ExplanationObj.SetActive(true);
        GameObj.SetActive(false);

        UpdatePosition();
	}

    /// <summary>
    /// Restarts by replacement: a fresh prefab is placed under FullImgCanvas and this one is
    /// destroyed, so every list and flag starts over from Start.
    /// </summary>
    private void ReCreateObject()
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/HospitalRoom/PREFAB_OVER_RIVER_GAME"), Vector3.zero, Quaternion.identity);
        obj.name = "PREFAB_OVER_RIVER_GAME";
        obj.transform.SetParent(GameObject.Find("FullImgCanvas").transform, false);
        isGameDisplay = false;
        Destroy(this.gameObject);
    }
    private void CheckChara() {
        int file_count = 0;
        int sea_count = 0;

        int file_count_moved = 0;
        int sea_count_moved = 0;
        // Counts characters per bank. Keys below 4 belong to the first group and the rest to the
        // second.
        foreach (int index in position_list.Keys) {
            if (position_list[index])
            {
                if (index < 4)
                {
                    file_count_moved++;
                }
                else {
                    sea_count_moved++;
                }
            }
            else {
                if (index < 4)
                {
                    file_count++;
                }
                else {
                    sea_count++;
                }
            }
        }

        // A bank that holds some of the second group, but fewer of them than of the first, loses.
        // A left bank with 1, 2 and 4 gives 1 < 2 and 1 > 0. The left bank is checked first, then
        // the right.
        if (sea_count < file_count && 0 < sea_count)
        {
            SoundController.GetInstance().StopBGM();
            SoundController.GetInstance().PlaySEWithVolume("206", 1.0f);

            GameObj.SetActive(false);
            GameOver.SetActive(true);

            Observable.Timer(TimeSpan.FromSeconds(3)).Subscribe(_ =>
            {
                ReCreateObject();
            }
            );
        }
        else if (sea_count_moved < file_count_moved && 0 < sea_count_moved)
        {
            SoundController.GetInstance().StopBGM();
            SoundController.GetInstance().PlaySEWithVolume("206", 1.0f);

            GameObj.SetActive(false);
            GameOver.SetActive(true);

            Observable.Timer(TimeSpan.FromSeconds(3)).Subscribe(_ =>
            {
                ReCreateObject();
            }
            );

        }
        else if (sea_count_moved == file_count_moved && file_count_moved == 3)
        {
            SoundController.GetInstance().StopBGM();
            SoundController.GetInstance().PlaySEWithVolume("205", 1.0f);
            GameObj.SetActive(false);
            GameClear.SetActive(true);
            isClear = true;

            Observable.Timer(TimeSpan.FromSeconds(3)).Subscribe(_ =>
            {
                ClearGame();
            }
            );
        }
    }

    public void OnIkadaGoClick()
    {

        // Ignored while the explanation is shown, while the raft is moving, or when nobody is
        // aboard.
        if (!isGameDisplay || isIkadaMove)
        {
            return;
        }

        if(ikada_list.Count < 1){
            Debug.Log("移動できない");
            return;
        }

        isIkadaMove = true;

        // false→true true→false
        foreach (int index in ikada_list)
        {
            // Riders' banks are flipped now, before the animation, so CheckChara later sees the
            // arrival state.
            position_list[index] = !position_list[index];
        }

        // 以下アニメーション

        Animator anim = Ikada.GetComponent<Animator>();

        // The raft's current side picks the animation: a negative x means the raft is on the left
        // and crosses to the right.
        if (0 > Ikada.GetComponent<RectTransform>().localPosition.x)
        {
            anim.Play("Anim_toRight");
        }
        else
        {
            anim.Play("Anim_toLeft");
        }


        // Waits 0.3 seconds before treating the raft as arrived. isIkadaMove blocks further
        // crossings until then.
        Observable.Timer(TimeSpan.FromSeconds(0.3f)).Subscribe(_ =>
                {
                    AnimIkadaEnd();
                }
        );

    }

    /// <summary>
    /// Unloads the raft. Clearing ikada_list first lets UpdatePosition put the riders on their new
    /// banks before the rules are checked.
    /// </summary>
    private void AnimIkadaEnd()
    {
        isIkadaMove = false;
        ikada_list.Clear();

        UpdatePosition();

        // ゲームクリアかどうか
        CheckChara();
    }

    public void OnClickChara(int no)
    {

        SoundController.GetInstance().PlaySEWithVolume("55", 1.0f);
        
        // Clicking a rider again takes it off the raft, and UpdatePosition returns it to its bank.
        if (ikada_list.Contains(no))
        {
            // もう一度クリックするとリストから外され、いかだから降りた状態になる→戻す
            ikada_list.Remove(no);

            UpdatePosition();
            return;
        }
        else
        {
            // そうでないなら、キャラクターリストに加える
            // 2つ以上になる場合リストに追加しない
            if (1 < ikada_list.Count)
            {
                return;
            }

            // 現在いかだが左側に存在する場合、いかだの左側にいるキャラを選択する
            if (0 > Ikada.GetComponent<RectTransform>().localPosition.x)
            {
                // Only characters on the raft's bank may board: with the raft on the left their
                // position must be false, on the right it must be true.
                if (position_list[no])
                {
                    // クリックしたキャラが移動するべきキャラではないなら、選択数を増やさない
                    return;
                }
            }
            else
            {
                // 現在いかだが右側に存在する場合、いかだの右側にいるキャラを選択する
                if (!position_list[no])
                {
                    return;
                }
            }

            // 選択したキャラのlocalposition.x(左岸or右岸 -257/257)
            // 選択したキャラのlocalposition.y 326(Chara1) -112*(Chara(n) - 1)(隙間を均等に)
            ikada_list.Add(no);

            // SetIkada lays out every rider again, not just the new one.
            SetIkada();
        }
    }

    /// <summary>
    /// Places riders on the raft in boarding order and reparents them to it so they move with its
    /// animation. On the left side the slots are x = -37, then 33; on the right they are 37, then
    /// -33; all are at y 50.
    /// </summary>
    private void SetIkada()
    {

        int count = 0;

        foreach (int index in ikada_list)
        {
            GameObject chara_obj = null;
            if (1 == index)
            {
                chara_obj = Chara1;
            }
            else if (2 == index)
            {
                chara_obj = Chara2;
            }
            else if (3 == index)
            {
                chara_obj = Chara3;
            }
            else if (4 == index)
            {
                chara_obj = Chara4;
            }
            else if (5 == index)
            {
                chara_obj = Chara5;
            }
            else if (6 == index)
            {
                chara_obj = Chara6;
            }

            // 現在視点がIkadaの左側の場合
            if (0 > Ikada.GetComponent<RectTransform>().localPosition.x)
            {
                chara_obj.GetComponent<RectTransform>().SetParent(Ikada.transform);
                chara_obj.GetComponent<RectTransform>().SetLocalPosition(-37 + (count * 70), 50);
            }
            else
            {
                chara_obj.GetComponent<RectTransform>().SetParent(Ikada.transform);
                chara_obj.GetComponent<RectTransform>().SetLocalPosition(37 - (count * 70), 50);
            }

            count++;
        }
    }

    /// <summary>
    /// Puts every character not on the raft back on its bank under GameObj. x is 257 on the right
    /// bank or -257 on the left, and y = 326 - 112*(index-1), so character 6 sits at y -234.
    /// </summary>
    private void UpdatePosition()
    {

        foreach (int index in position_list.Keys)
        {
            // いかだに乗っている場合
            if (ikada_list.Contains(index))
            {
                continue;
            }

            int x = 257;
            if (!position_list[index])
            {
                x = (x * -1);
            }

            int y = 326 + ((-112) * (index - 1));
            GameObject chara_obj = null;
            if (1 == index)
            {
                chara_obj = Chara1;
            }
            else if (2 == index)
            {
                chara_obj = Chara2;
            }
            else if (3 == index)
            {
                chara_obj = Chara3;
            }
            else if (4 == index)
            {
                chara_obj = Chara4;
            }
            else if (5 == index)
            {
                chara_obj = Chara5;
            }
            else if (6 == index)
            {
                chara_obj = Chara6;
            }

            if (!ikada_list.Contains(index))
            {
                chara_obj.GetComponent<RectTransform>().SetParent(GameObj.transform);
                chara_obj.GetComponent<RectTransform>().SetLocalPosition(x, y);
            }
        }
    }

    /// <summary>
    /// Retry rebuilds the game through ReCreateObject and is refused after a clear.
    /// </summary>
    public void OnclickRetryButton()
    {
        if (isClear)
        {
            return;
        }

        isGameDisplay = false;

        ReCreateObject();

    }

    /// <summary>
    /// Switches from the explanation to the board and allows raft crossings.
    /// </summary>
    public void OnclickOKBtn()
    {
        if (isClear)
        {
            return;
        }

        isGameDisplay = true;

        ExplanationObj.SetActive(false);
        GameObj.SetActive(true);
    }

    /// <summary>
    /// Returns to the explanation and blocks crossings until OK is pressed again.
    /// </summary>
    public void OnclickExplanationDisplay()
    {
        if (isClear)
        {
            return;
    }

        isGameDisplay = false;

        ExplanationObj.SetActive(true);
        GameObj.SetActive(false);
    }
    /// <summary>
    /// Runs 3 seconds after a clear: records the clear flag and starts the clear event.
    /// </summary>
    private void ClearGame()
    {
        isGameDisplay = false;
        GameData.GetInstance().SetEventFlg("FLG_OVER_RIVER_GAME_CLEAR");

        GameObject.Find("Manager").GetComponent<EventController>().SetEvent("EVENT_OVER_RIVER_GAME_CLEAR", false);
        GameObject.Find("Manager").GetComponent<EventController>().StartEvent();

    }
}
