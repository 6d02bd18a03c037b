using UnityEngine;
using System;
using System.Collections.Generic;

/*
* Class: ItemData
* Desc: アイテムデータ
*/
public class ItemData : ScriptableObject {
    /// <summary>
    /// One Param per item row. The list starts empty rather than null, so loops over it are safe
    /// before rows are added.
    /// </summary>
    public List<ItemData.Param> list = new List<ItemData.Param>();
    /// <summary>
    /// Serializable lets Unity save the nested Param fields inside the asset. Without it the rows
    /// would not be stored.
    /// </summary>
    [System.Serializable]
    public class Param {
        public string item_key;      //アイテムキー
        public string item_content;  //アイテム説明
        public string item_name;     //アイテム名
        public string[] use_event_array; //アイテム使用時のイベントキー
        public string match_item;        // 一致したイベントで使用するアイテムのアイテムKEY
        public string matched_item_name; // 一致後のアイテム名
        public bool isDeleteInMatch;    // 一致時に自身を消す
        public string match_event;       // 一致したイベントが表示するイベント
    }
}

/*
* Class: PlaceData
* Desc: 場所のデータ
*/
public class PlaceData : ScriptableObject {
    public List<PlaceData.Param> list = new List<PlaceData.Param>();
    [System.Serializable]
    public class Param {
        public string place_key;             //場所キー
        public string place_name;    	     //場所名称
        public string place_floor;           //階層
    }
}

/*
* Class: SceneData
* Desc:  シーンデータ
*/
public class SceneData : ScriptableObject {
    public List<SceneData.Param> list = new List<SceneData.Param>();
    [System.Serializable]
    public class Param {
        public string scene_key;     	 //シーンIndexKEY
        /// <summary>
        /// texture_info is built from the place name plus this number, so the two must change
        /// together.
        /// </summary>
        public int scene_no;             //シーンNO
        public int camera_fov;           //カメラ角度(fov):60-90
        public string texture_info;      //使用するテクスチャ(場所名 + scene_no)
        public int camera_rotate;        //カメラ回転値(0-360)
        public string scene_content;	 //シーン説明文
        public string touch_prefab;      //タッチして表示するprefabファイル
        public string prefab_pass;       //prefabまでのパス
        public string room_name;         //タイトルに表示する部屋名
        public string event_key;         //シーン移動時のイベントキー
        public string scene_decisioin_flg; //シーン行先の可不可を分ける
        public string bgm_name;   //BGM
        public float bgm_vol;     //サウンドボリューム
        public bool isTitleEvent; //シーン移動時にタイトル表示するか
    }
}

/*
* Class: EventData
* Desc:  イベントデータ(イベントキーごとに no 順で実行するコマンド)
*/
public class EventData : ScriptableObject {
    public List<EventData.Param> list = new List<EventData.Param>();
    [System.Serializable]
    public class Param {
        public string event_key;     //イベントキー
        public int no;               //イベント内の実行順(1から)
        public string event_content; //コマンド(define.EVE_～)
        public string content;       //コマンドの値
        public string other;         //コマンドの補足値
    }
}

/*
* Class: EventNameData
* Desc:  タッチオブジェクトごとのタッチ条件データ
*/
public class EventNameData : ScriptableObject {
    public List<EventNameData.Param> list = new List<EventNameData.Param>();
    [System.Serializable]
    public class Param {
        public string event_name;        //タッチオブジェクト名(イベントキー)
        public string[] scene_array;     //タッチできるシーンキー(空ならどのシーンでも)
        public string start_flg;         //このフラグがあるとタッチできる
        public string start_not_flg;     //このフラグ(またはアイテム)があるとタッチできない
        public int touch_count;          //イベント発生に必要なタッチ回数(0なら1回目で発生)
    }
}

/*
* Class: HintData
* Desc:  ヒントデータ
*/
public class HintData : ScriptableObject {
    public List<HintData.Param> list = new List<HintData.Param>();
    [System.Serializable]
    public class Param {
        public string hint_no;           //ヒントNO(キー)
        public string place_name;        //表示する場所キー(空ならどこでも)
        public string[] scene_name;      //表示するシーンキー(空文字を含めばどのシーンでも)
        public string no_flg_name;       //このフラグがあると表示しない
        public string exist_flg_name;    //このフラグ(またはセット中のアイテム)があると表示する
        public string hint_title;        //ヒントタイトル
        public string hint_content;      //ヒント本文
        public string magatama;          //解放に必要な勾玉の数
    }
}

/*
* Class: ArchiveData
* Desc:  アーカイブデータ
*/
public class ArchiveData : ScriptableObject {
    public List<ArchiveData.Param> list = new List<ArchiveData.Param>();
    [System.Serializable]
    public class Param {
        public string archive_key;       //アーカイブキー
        public string archive_title;     //アーカイブタイトル
        public string archive_format;    //表示形式(TEXT / IMAGE)
        public string archive_content;   //アーカイブ本文(",\n"でページ送り)
    }
}

/*
* Class: AchievementData
* Desc:  アチーブメントデータ
*/
public class AchievementData : ScriptableObject {
    public List<AchievementData.Param> list = new List<AchievementData.Param>();
    [System.Serializable]
    public class Param {
        public string achievement_key;   //アチーブメントNO(キー)
        public string flgName;           //達成を判定するイベントフラグ
        public string point;             //達成率に加算するポイント
        public string hint;              //未達成時に表示するヒント
        public string android_id;        //GooglePlayのアチーブメントID
    }
}

/*
* Class: DBGData
* Desc:  デバッグジャンプ用データ(シーンごとに立てるフラグと持たせるアイテム)
*/
public class DBGData : ScriptableObject {
    public List<DBGData.Param> list = new List<DBGData.Param>();
    [System.Serializable]
    public class Param {
        public string event_key;         //シーンキー
        public string[] flg_array;       //立てるイベントフラグ
        public string[] item_flg_array;  //持たせるアイテム・アーカイブ
    }
}
