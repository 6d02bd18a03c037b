/*
 * Holds the string names of event commands, scene names and a few shared values as static fields.
 * The EVE_ values are command names matched against event data, so the strings must match exactly.
 * The scene name and option are passed together to GlobalObject.LoadLevelWithString, as
 * AdfrikunScript does. The fields are static but neither const nor readonly, so any code can
 * reassign them at run time and every reader sees the change.
 */
using UnityEngine;

public class define:MonoBehaviour {


    //------------------------
    //命令名
    //------------------------

    //シーンの会話を出す
	public static string EVE_CONTENT_MESSAGE = "MESSAGE";
	/// <summary>
	/// Values do not always match their field names. This one is "CONTENT_FULL_IMAG", and
	/// EVE_CONTENT_MESSAGE holds just "MESSAGE", so event data must use the values, not the field
	/// names.
	/// </summary>
	public static string EVE_CONTENT_FULL_IMAGE = "CONTENT_FULL_IMAG";
	public static string EVE_GET_ITEM = "GET_ITEM";
	public static string EVE_DELAY = "DELAY";
	public static string EVE_CREATE_PREFAB="CREATE_PREFAB";

	public static string EVE_END_EVENT = "END_EVENT";
	public static string EVE_VIEW_CHANGE = "VIEW_CHANGE";

	public static string EVE_ACTIVE_EVENT_FLG = "ACTIVE_EVENT_FLG";
	public static string EVE_NONACTIVE_EVENT_FLG = "NONACTIVE_EVENT_FLG";

	public static string EVE_CHANGE_CAMERA_Y = "CHANGE_CAMERA_Y";

	public static string EVE_FADE_IN = "FADE_IN";	
	public static string EVE_FADE_OUT = "FADE_OUT";

	public static string EVE_ZOOM_CAMERA ="ZOOM_CAMERA";
	public static string EVE_ROTATE_CAMERA_X ="ROTATE_CAMERA_X";
    public static string EVE_ROTATE_CAMERA_Y = "ROTATE_CAMERA_Y";
    public static string EVE_CAMERA_ROTATE_ANIM_Y = "CAMERA_ROTATE_ANIM_Y";

    public static string EVE_VIBRATE = "VIBRATE";

    //イベントへのジャンプ
    public static string EVE_JUMP_EVENT = "JUMP_EVENT";
    /// <summary>
    /// The "_NO_WHEN_" commands share the "JUMP_EVENT" prefix with EVE_JUMP_EVENT, but each value
    /// is a distinct full string, and matching is by the whole value.
    /// </summary>
    public static string EVE_JUMP_EVENT_NO_WHEN_HAS_EVENT_FLG = "JUMP_EVENT_NO_WHEN_HAS_EVENT_FLG";

	//シーンを移動できるようにする
	public static string EVE_CHANGE_SCENE_VALUE = "CHANGE_SCENE_VALUE";
	public static string EVE_EVENT_END_AND_BACKBTN ="EVENT_END_AND_BACKBTN";

	//アイテムを使用している場合に使用するENV
	public static string EVE_JUMP_EVENT_NO_WHEN_USE_ITEM="JUMP_EVENT_NO_WHEN_USE_ITEM";
	public static string EVE_JUMP_EVENT_NO_WHEN_SPECIFIED_FULL_IMG = "JUMP_EVENT_NO_WHEN_SPECIFIED_FULL_IMG";
	public static string EVE_CHECK_FLG ="CHECK_FLG";
	public static string EVE_DESTROY_PREFAB ="DESTROY_PREFAB";
	public static string EVE_SET_UI_FLG_FALSE ="SET_UI_FLG_FALSE";
	public static string EVE_SET_UI_FLG_TRUE ="SET_UI_FLG_TRUE";
	public static string EVE_LOAD_SCENE ="LOAD_SCENE";
	public static string EVE_INVISIBLE_FULL_IMG ="INVISIBLE_FULL_IMG";
	public static string EVE_VISIBLE_FULL_IMG ="VISIBLE_FULL_IMG";
	public static string EVE_DELETE_ITEM ="DELETE_ITEM";
	public static string EVE_SET_OBJECT_TEXTURE ="SET_OBJECT_TEXTURE";

	//ランダムイベント
	public static string EVE_RANDUM_EVENT = "RANDUM_EVENT";
	/// <summary>
	/// EVE_RANDUM_EVENT and EVE_RANDUM_OCCUR are two separate commands with different values.
	/// </summary>
	public static string EVE_CAMERA_SHAKE = "CAMERA_SHAKE";

	public static string EVE_UPDATE_UI ="UPDATE_UI";
	public static string EVE_IMPOSSIBLE_MAP ="IMPOSSIBLE_MAP";
    public static string EVE_PLAY_SE ="PLAY_SE";
	public static string EVE_PLAY_SE_REPEAT ="PLAY_SE_REPEAT";
	public static string EVE_PLAY_LOOPING_SE ="PLAY_LOOPING_SE";
	public static string EVE_STOP_SE ="STOP_SE";
	public static string EVE_RANDUM_OCCUR="RANDUM_OCCUR";
	/// <summary>
	/// The values keep the spelling "ENVIROMENT"; data must use that exact spelling.
	/// </summary>
	public static string EVE_PLAY_SE_ENVIROMENT="PLAY_SE_ENVIROMENT";
	public static string EVE_STOP_SE_ENVIROMENT="STOP_SE_ENVIROMENT";
    public static string EVE_GET_ACHIEVEMENT = "GET_ACHIEVEMENT";
    public static string EVE_REDUCE_MAGATAMA = "REDUCE_MAGATAMA";
    public static string EVE_SUBMIT_ACHIEVEMENT = "SUBMIT_ACHIEVEMENT";
    public static string EVE_CHANGE_360VIEW_IMMEDIATE = "CHANGE_360VIEW_IMMEDIATE";
    public static string EVE_CHANGE_360VIEW_FADE = "CHANGE_360VIEW_FADE";
    public static string EVE_DISPLAY_AD = "DISPLAY_AD";
    public static string EVE_UNUSE_ITEM = "UNUSE_ITEM";
    public static string EVE_UPDATE_IN_SPHERE = "UPDATE_IN_SPHERE";


    //会話何秒表示するか
	public static int SHOW_TEXT_SECOND = 3;

    //------------------------
    //シーン名
    //------------------------
    public static string SCENE_NAME_GAME = "Game";
    /// <summary>
    /// Used as a pair with SCENE_NAME_GAME. AdfrikunScript passes both when an ad with index 1
    /// closes or fails to show.
    /// </summary>
    public static string SCENE_OPT_GAME = "game";

    //------------------------
    //アイテムを取ったときに再生する音
    //------------------------
    //渡す側
    public static string GET_ITEM_SOUND_NO = "113";
}
