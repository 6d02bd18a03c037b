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
