/*
 * Plain record of one player's progress and settings. It holds the current scene key (starting at
 * "SCENE_OP"), two currency counts, the equipped item, sound and vibration switches, ad state and
 * play counters. It also holds string-keyed bool maps for event flags, owned items, archives, used
 * hints, read files and achievements.
 */
using UnityEngine;
using System.Collections.Generic;

public class SaveData
{

    // ------- システム ----------
    // 現在のシーンキー
    public string scene = "SCENE_OP";
    // 無料分かが珠
    public int free_magatama;
    // 有料分かが珠
    public int pay_magatama;
    // セットアイテム
    public string set_item = string.Empty;
    // 元メール番号
    public int mail_no;

    // BOOL関連

    public System.DateTime ads_time;
    public int magazineLookCount;
    /// <summary>
    /// All three switches are on for a new save.
    /// </summary>
    public bool isBGM = true, isSE = true, isVIBRATE = true;


    // ------- データ ----------
    // イベントフラグ
    public Dictionary<string, bool> event_flg_data = new Dictionary<string, bool>();
    // 持ってるアイテム
    public Dictionary<string, bool> has_item_data = new Dictionary<string, bool>();
    // 持ってるアーカイブ
    public Dictionary<string, bool> has_archive_data = new Dictionary<string, bool>();
    // 使用したヒント
    public Dictionary<string, bool> used_hint = new Dictionary<string, bool>();

    public Dictionary<string, bool> read_file = new Dictionary<string, bool>();
    public Dictionary<string, bool> is_achievement = new Dictionary<string, bool>();

    public int playTime;
    public int clear_count;
    public bool isDisplayAds = true;
    public bool isPurchaseAds = true;
}
