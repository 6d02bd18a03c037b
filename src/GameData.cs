/*
 * Holds the player's saved progress together with the read-only game tables, behind one lazily
 * created instance. On creation it loads eight data assets from Resources and indexes seven of
 * them by their key column. It then restores the save record from PlayerPrefs or starts a new one.
 * Each change to saved state writes the whole record back as JSON at once. The touch, UI and ad
 * flags kept in plain fields last only for the session. Most lookups by key fall back to an empty
 * string, false, zero or null when the key is null or unknown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

/*
* Class: GameData
* Desc:  ゲームの状態(セーブデータ)とデータアセットを持つシングルトン
*        セーブデータは変更のたびに PlayerPrefs へ JSON で保存し、最初の GetInstance() で読み込む
*/
public class GameData {

	// PlayerPrefs の保存キー
	private const string SAVE_KEY = "save_data";
	// データアセットの場所
	private const string DATA_PATH = "Xml/Data/";
	// 新しいゲームのシーン
	private const string START_SCENE = "SCENE_OP";
	// 新しいゲームの無料勾玉
	private const int START_FREE_MAGATAMA = 0;

	private static GameData instance;

	// セーブデータ
	private SaveData save;

	// データアセット
	private ItemData item_data;
	private PlaceData place_data;
	private SceneData scene_data;
	private EventData event_data;
	private EventNameData event_name_data;
	private HintData hint_data;
	private ArchiveData archive_data;
	private AchievementData achievement_data;

	// キー引きの辞書(データの並び順のまま)
	private Dictionary<string, ItemData.Param> item_dic = new Dictionary<string, ItemData.Param>();
	private Dictionary<string, PlaceData.Param> place_dic = new Dictionary<string, PlaceData.Param>();
	private Dictionary<string, SceneData.Param> scene_dic = new Dictionary<string, SceneData.Param>();
	private Dictionary<string, EventNameData.Param> event_name_dic = new Dictionary<string, EventNameData.Param>();
	private Dictionary<string, HintData.Param> hint_dic = new Dictionary<string, HintData.Param>();
	private Dictionary<string, ArchiveData.Param> archive_dic = new Dictionary<string, ArchiveData.Param>();
	private Dictionary<string, AchievementData.Param> achievement_dic = new Dictionary<string, AchievementData.Param>();

	// ------- 保存しない状態 ----------
	// 3D側のタッチができるか
	private bool can_touch_flg = true;
	// UIボタンが押せるか
	private bool can_push_ui_flg = true;
	// 報酬付き広告を見たか
	private bool is_ads = false;
	// 広告ポップアップを出してよいか
	private bool is_display_ads_pop = false;

	/// <summary>
	/// The first call runs the constructor, which loads the data assets and the save record. Later
	/// calls return the same object.
	/// </summary>
	public static GameData GetInstance() {
		if (instance == null) {
			instance = new GameData();
		}
		return instance;
	}

	private GameData() {
		LoadDataAssets();
		Load();
	}

	// ---------------------------------------------
	// 読み込み・保存
	// ---------------------------------------------

	private void LoadDataAssets() {
		item_data = LoadData<ItemData>("ItemData");
		place_data = LoadData<PlaceData>("PlaceData");
		scene_data = LoadData<SceneData>("SceneData");
		event_data = LoadData<EventData>("EventData");
		event_name_data = LoadData<EventNameData>("EventNameData");
		hint_data = LoadData<HintData>("HintData");
		archive_data = LoadData<ArchiveData>("ArchiveData");
		achievement_data = LoadData<AchievementData>("AchievementData");

		// Only the first row for each key is kept. Later rows with the same key are skipped
		// instead of making Add throw, so every lookup through these dictionaries sees the first
		// row.
		foreach (ItemData.Param p in item_data.list) {
			if (!item_dic.ContainsKey(p.item_key)) {
				item_dic.Add(p.item_key, p);
			}
		}
		foreach (PlaceData.Param p in place_data.list) {
			if (!place_dic.ContainsKey(p.place_key)) {
				place_dic.Add(p.place_key, p);
			}
		}
		foreach (SceneData.Param p in scene_data.list) {
			if (!scene_dic.ContainsKey(p.scene_key)) {
				scene_dic.Add(p.scene_key, p);
			}
		}
		foreach (EventNameData.Param p in event_name_data.list) {
			if (!event_name_dic.ContainsKey(p.event_name)) {
				event_name_dic.Add(p.event_name, p);
			}
		}
		foreach (HintData.Param p in hint_data.list) {
			// Hints are keyed by hint_no as text. GetHintParam and the release flags in used_hint
			// use that same text.
			if (!hint_dic.ContainsKey(p.hint_no)) {
				hint_dic.Add(p.hint_no, p);
			}
		}
		foreach (ArchiveData.Param p in archive_data.list) {
			if (!archive_dic.ContainsKey(p.archive_key)) {
				archive_dic.Add(p.archive_key, p);
			}
		}
		foreach (AchievementData.Param p in achievement_data.list) {
			if (!achievement_dic.ContainsKey(p.achievement_key)) {
				achievement_dic.Add(p.achievement_key, p);
			}
		}
	}

	private static T LoadData<T>(string name) where T : ScriptableObject {
		// Paths resolve under a Resources folder, for example "Xml/Data/ItemData".
		return Resources.Load<T>(DATA_PATH + name);
	}

	private void Load() {
		// With no stored record, as on a first launch, a new SaveData is used. Nothing is written
		// until the first change.
		if (PlayerPrefs.HasKey(SAVE_KEY)) {
			save = JsonMapper.ToObject<SaveData>(PlayerPrefs.GetString(SAVE_KEY));
		} else {
			save = new SaveData();
		}
	}

	private void Save() {
		// The whole record is serialized on every change. PlayerPrefs.Save writes it to storage at
		// once instead of waiting for the application to quit.
		PlayerPrefs.SetString(SAVE_KEY, JsonMapper.ToJson(save));
		PlayerPrefs.Save();
	}

	private static bool GetDicFlg(Dictionary<string, bool> dic, string key) {
		// A null or empty key reads as false, as does a key never set. A flag stored as false
		// reads the same, so "never set" and "cleared" cannot be told apart.
		if (string.IsNullOrEmpty(key)) {
			return false;
		}
		bool flg;
		if (dic.TryGetValue(key, out flg)) {
			return flg;
		}
		return false;
	}

	private void SetDicFlg(Dictionary<string, bool> dic, string key, bool flg) {
		// A null or empty key is ignored without saving. Any other key is set and the record
		// saved, even if the value did not change.
		if (string.IsNullOrEmpty(key)) {
			return;
		}
		dic[key] = flg;
		Save();
	}

	// ---------------------------------------------
	// シーン・場所
	// ---------------------------------------------

	// 現在のシーンキー
	public string SceneString {
		get { return save.scene; }
		set {
			// Null is stored as an empty string, so this setter never leaves a null scene key for
			// the scene lookups below.
			save.scene = (null == value) ? string.Empty : value;
			Save();
		}
	}

	public Dictionary<string, SceneData.Param> GetSceneDic() {
		// Returns a copy, so a caller can change it without affecting the index.
		return new Dictionary<string, SceneData.Param>(scene_dic);
	}

	// 現在のシーンの部屋内NO
	public string GetSceneNoPerRoom() {
		SceneData.Param p;
		// An unknown scene key gives an empty string instead of a number.
		if (!scene_dic.TryGetValue(save.scene, out p)) {
			return string.Empty;
		}
		return p.scene_no.ToString();
	}

	// 現在の場所キー(texture_info から scene_no を除いたもの)
	public string GetNowPlaceKey() {
		SceneData.Param p;
		if (!scene_dic.TryGetValue(save.scene, out p)) {
			return string.Empty;
		}
		return GetPlaceKey(p);
	}

	private static string GetPlaceKey(SceneData.Param p) {
		// Example: texture_info "hall3" with scene_no 3 gives "hall". A text that does not end in
		// the number is returned whole, and a null texture_info gives an empty string.
		string info = (null == p.texture_info) ? string.Empty : p.texture_info;
		string no = p.scene_no.ToString();
		if (info.EndsWith(no, StringComparison.Ordinal)) {
			return info.Substring(0, info.Length - no.Length);
		}
		return info;
	}

	// 現在の場所の階層
	public string GetNowMapFloor() {
		PlaceData.Param p;
		// Goes from scene key to SceneData row, to place key, to PlaceData row. A miss at either
		// lookup gives an empty string.
		if (!place_dic.TryGetValue(GetNowPlaceKey(), out p)) {
			return string.Empty;
		}
		return p.place_floor;
	}

	// 場所のシーン一覧(scene_no → scene_key)
	public Dictionary<int, string> GetPlaceSceneArray(string place) {
		Dictionary<int, string> dic = new Dictionary<int, string>();
		// Scans the list itself, not scene_dic, so rows left out of the index as duplicate scene
		// keys still count here. When two rows in one place share a scene_no, the first row wins.
		foreach (SceneData.Param p in scene_data.list) {
			if (GetPlaceKey(p).Equals(place) && !dic.ContainsKey(p.scene_no)) {
				dic.Add(p.scene_no, p.scene_key);
			}
		}
		return dic;
	}

	// シーンに行けるか(行先判定フラグがないか、立っている)
	public bool IsSceneDecisionFlg(string scene) {
		SceneData.Param p;
		if (null == scene || !scene_dic.TryGetValue(scene, out p)) {
			return false;
		}
		// A scene with no decision flag is always reachable. Otherwise it is reachable only while
		// that event flag is set to true.
		if (string.IsNullOrEmpty(p.scene_decisioin_flg)) {
			return true;
		}
		return GetEventFlg(p.scene_decisioin_flg);
	}

	// ---------------------------------------------
	// タッチ
	// ---------------------------------------------

	public bool CanTouchFlg {
		get { return can_touch_flg; }
		set { can_touch_flg = value; }
	}

	public bool CanPushUIFlg {
		get { return can_push_ui_flg; }
		set { can_push_ui_flg = value; }
	}

	// タッチできるシーン(行がないかシーン指定がなければ null)
	public string[] GetEventScene(string name) {
		EventNameData.Param p;
		if (null == name || !event_name_dic.TryGetValue(name, out p)) {
			return null;
		}
		// An empty scene_array is reported as null, the same as an unknown name, so callers only
		// need to check for null.
		if (null == p.scene_array || 0 == p.scene_array.Length) {
			return null;
		}
		return p.scene_array;
	}

	// タッチできるようになるフラグ
	public string GetStartEventFlg(string name) {
		EventNameData.Param p;
		if (null == name || !event_name_dic.TryGetValue(name, out p) || null == p.start_flg) {
			return string.Empty;
		}
		return p.start_flg;
	}

	// タッチできなくなるフラグ
	public string GetStartEventNotFlg(string name) {
		EventNameData.Param p;
		if (null == name || !event_name_dic.TryGetValue(name, out p) || null == p.start_not_flg) {
			return string.Empty;
		}
		return p.start_not_flg;
	}

	// イベント発生に必要なタッチ回数
	public int GetEventTouchCount(string name) {
		EventNameData.Param p;
		if (null == name || !event_name_dic.TryGetValue(name, out p)) {
			return 0;
		}
		return p.touch_count;
	}

	// テキストイベントの文言(そのキーの最初の行の content)
	public string GetTextEventContext(string key) {
		EventData.Param text = null;
		foreach (EventData.Param p in event_data.list) {
			// Picks the row with the lowest no among rows with this event_key, and a tie keeps the
			// earlier row. Rows numbered 2 and 1 give the content of row 1. A null key matches
			// nothing.
			if (p.event_key.Equals(key) && (null == text || p.no < text.no)) {
				text = p;
			}
		}
		if (null == text || null == text.content) {
			return string.Empty;
		}
		return text.content;
	}

	// ---------------------------------------------
	// イベントフラグ
	// ---------------------------------------------

	public bool GetEventFlg(string flg_name) {
		return GetDicFlg(save.event_flg_data, flg_name);
	}

	public void SetEventFlg(string flg_name) {
		SetDicFlg(save.event_flg_data, flg_name, true);
	}

	public void SetNonActiveEventFlg(string flg_name) {
		SetDicFlg(save.event_flg_data, flg_name, false);
	}

	// アチーブメントのフラグ(AchievementData の flgName)は残す
	public void InitFlgData() {
		// The keys are copied to a list first because removing from a Dictionary while enumerating
		// its Keys throws. A flag survives if any AchievementData row names it in flgName,
		// whatever its value.
		foreach (string flg in new List<string>(save.event_flg_data.Keys)) {
			if (!achievement_data.list.Exists(p => p.flgName == flg)) {
				save.event_flg_data.Remove(flg);
			}
		}
		Save();
	}

	// ---------------------------------------------
	// アイテム
	// ---------------------------------------------

	// セット(使用)中のアイテム
	public string SetItem {
		get { return save.set_item; }
		set {
			save.set_item = (null == value) ? string.Empty : value;
			Save();
		}
	}

	public bool GetItem(string item_key) {
		return GetDicFlg(save.has_item_data, item_key);
	}

	// 全アイテムと持っているか(ItemData の並び順)
	public Dictionary<string, bool> GetItemDic() {
		Dictionary<string, bool> dic = new Dictionary<string, bool>();
		// Walks item_dic, so table items never obtained appear as false. Keys in the save that are
		// not in the table are left out.
		foreach (string key in item_dic.Keys) {
			dic.Add(key, GetItem(key));
		}
		return dic;
	}

	public void SetItemGet(string item_key) {
		SetDicFlg(save.has_item_data, item_key, true);
	}

	public void DeleteItem(string item_key) {
		SetDicFlg(save.has_item_data, item_key, false);
	}

	public void InitItemData() {
		// Clears ownership only; the item currently set through SetItem is left as it is.
		save.has_item_data.Clear();
		Save();
	}

	private ItemData.Param GetItemParam(string item_key) {
		ItemData.Param p;
		if (null == item_key || !item_dic.TryGetValue(item_key, out p)) {
			return null;
		}
		return p;
	}

	// アイテム使用時のイベント("イベントキー+場所キー")
	public string[] GetItemUseEvent(string item_key) {
		ItemData.Param p = GetItemParam(item_key);
		// Returns null both for an unknown key and for a row whose use_event_array is null.
		return (null == p) ? null : p.use_event_array;
	}

	public string GetItemDetailName(string item_key) {
		ItemData.Param p = GetItemParam(item_key);
		return (null == p) ? string.Empty : p.item_name;
	}

	public string GetItemDetailContext(string item_key) {
		ItemData.Param p = GetItemParam(item_key);
		return (null == p) ? string.Empty : p.item_content;
	}

	// 合成相手のアイテムキー
	public string GetMatchItemKey(string item_key) {
		ItemData.Param p = GetItemParam(item_key);
		return (null == p) ? string.Empty : p.match_item;
	}

	// 合成後のアイテムキー
	public string GetMatchedItemName(string item_key) {
		ItemData.Param p = GetItemParam(item_key);
		return (null == p) ? string.Empty : p.matched_item_name;
	}

	// 合成時に消えるか
	public bool isDeleteMatchedItem(string item_key) {
		ItemData.Param p = GetItemParam(item_key);
		return (null == p) ? false : p.isDeleteInMatch;
	}

	// 合成時のイベント
	public string GetMatchItemEvent(string item_key) {
		ItemData.Param p = GetItemParam(item_key);
		return (null == p) ? string.Empty : p.match_event;
	}

	// ---------------------------------------------
	// アーカイブ
	// ---------------------------------------------

	public bool GetArchive(string archive_key) {
		return GetDicFlg(save.has_archive_data, archive_key);
	}

	public void SetArchiveGet(string archive_key) {
		SetDicFlg(save.has_archive_data, archive_key, true);
	}

	// 全アーカイブと持っているか(ArchiveData の並び順)
	public Dictionary<string, bool> GetHasArchiveDic() {
		Dictionary<string, bool> dic = new Dictionary<string, bool>();
		foreach (string key in archive_dic.Keys) {
			dic.Add(key, GetArchive(key));
		}
		return dic;
	}

	public Dictionary<string, ArchiveData.Param> GetArchiveDic() {
		return new Dictionary<string, ArchiveData.Param>(archive_dic);
	}

	// 開いたことがあるか
	public bool ReadFile(string archive_key) {
		return GetDicFlg(save.read_file, archive_key);
	}

	public void SetReadFile(string archive_key) {
		SetDicFlg(save.read_file, archive_key, true);
	}

	// 雑誌の切り抜きを見た回数 (切り抜きは3枚、最後の1枚で止まる)
	private const int MAGAZINE_CLIP_COUNT = 3;
	public int MagazineLookCount {
		// Both the getter and the setter cap the count at 3, so a fourth look stays at 3 and a
		// stored value above 3 also reads as 3.
		get { return Math.Min(save.magazineLookCount, MAGAZINE_CLIP_COUNT); }
		set {
			save.magazineLookCount = Math.Min(value, MAGAZINE_CLIP_COUNT);
			Save();
		}
	}

	// ---------------------------------------------
	// 勾玉
	// ---------------------------------------------

	public void AddFreeMagatama(int num) {
		save.free_magatama += num;
		Save();
	}

	// 無料分から先に使う
	public void ReduceMagatama(int num) {
		// A negative amount counts as zero, and free magatama are spent first. Example: with free
		// 3, pay 10 and num 5, 3 come from free and 2 from pay, leaving 0 and 8. With num 20, 3
		// and 10 are taken, leaving 0 and 0, and the rest is dropped.
		int from_free = Math.Min(Math.Max(num, 0), save.free_magatama);
		save.free_magatama -= from_free;
		int from_pay = Math.Min(Math.Max(num, 0) - from_free, save.pay_magatama);
		save.pay_magatama -= from_pay;
		Save();
	}

	public int GetAllMagatama() {
		return save.free_magatama + save.pay_magatama;
	}

	public void AddPayMagatama(int num) {
		save.pay_magatama += num;
		Save();
	}

	public int GetPayMagatama() {
		return save.pay_magatama;
	}

	// サーバーの有料勾玉数に合わせる
	public void SetPayMagatama(int num) {
		// Replaces the paid count instead of adding to it. Free magatama are left as they are.
		save.pay_magatama = num;
		Save();
	}

	// 無料勾玉を最初の数に戻す(新しいゲーム)
	public void InitFreeMagatamaData() {
		save.free_magatama = START_FREE_MAGATAMA;
		Save();
	}

	// ---------------------------------------------
	// ヒント
	// ---------------------------------------------

	public Dictionary<string, HintData.Param> GetHintDic() {
		return new Dictionary<string, HintData.Param>(hint_dic);
	}

	private HintData.Param GetHintParam(string no) {
		HintData.Param p;
		if (null == no || !hint_dic.TryGetValue(no, out p)) {
			return null;
		}
		return p;
	}

	public string GetHintTitle(string no) {
		HintData.Param p = GetHintParam(no);
		return (null == p) ? string.Empty : p.hint_title;
	}

	public string GetHintContent(string no) {
		HintData.Param p = GetHintParam(no);
		return (null == p) ? string.Empty : p.hint_content;
	}

	// 解放に必要な勾玉数
	public string GetHintMagatama(string no) {
		HintData.Param p = GetHintParam(no);
		// Returned as the row's text, not as a number.
		return (null == p) ? string.Empty : p.magatama;
	}

	public bool IsHintRelease(string no) {
		return GetDicFlg(save.used_hint, no);
	}

	public void SetHintRelease(string no) {
		SetDicFlg(save.used_hint, no, true);
	}

	// 全ヒントと解放済みか
	public Dictionary<string, bool> GetHintReleaseDic() {
		Dictionary<string, bool> dic = new Dictionary<string, bool>();
		foreach (string key in hint_dic.Keys) {
			// Walks hint_dic, so every table hint appears, with false until SetHintRelease stores
			// its number.
			dic.Add(key, IsHintRelease(key));
		}
		return dic;
	}

	// ---------------------------------------------
	// アチーブメント
	// ---------------------------------------------

	// 達成率で数えるフラグを立てる
	public void SetAchievement(string key) {
		if (string.IsNullOrEmpty(key)) {
			return;
		}
		AchievementData.Param p;
		// Sets the event flag named by the row's flgName directly in event_flg_data, the
		// dictionary GetEventFlg reads, so InitFlgData keeps it. An unknown key or a row with an
		// empty flgName changes nothing, but the record is still saved.
		if (achievement_dic.TryGetValue(key, out p) && !string.IsNullOrEmpty(p.flgName)) {
			save.event_flg_data[p.flgName] = true;
		}
		Save();
	}

	// 達成率で数える行 (flgName が空の行は Google Play だけの実績)
	public Dictionary<string, AchievementData.Param> GetAchievementDic() {
		// Builds a new dictionary on each call, holding only rows with a flgName.
		return achievement_dic.Where(p => !string.IsNullOrEmpty(p.Value.flgName)).ToDictionary(p => p.Key, p => p.Value);
	}

	public string GetAndroidAchievementID(string key) {
		AchievementData.Param p;
		if (null == key || !achievement_dic.TryGetValue(key, out p)) {
			return string.Empty;
		}
		// An unknown or null key gives an empty string; otherwise android_id is returned as
		// stored.
		return p.android_id;
	}

	// ---------------------------------------------
	// 設定・カウンター
	// ---------------------------------------------

	public bool IsBGM {
		get { return save.isBGM; }
		set {
			save.isBGM = value;
			Save();
		}
	}

	public bool IsSE {
		get { return save.isSE; }
		set {
			save.isSE = value;
			Save();
		}
	}

	public bool IsVIBRATE {
		get { return save.isVIBRATE; }
		set {
			save.isVIBRATE = value;
			Save();
		}
	}

	// プレイ時間(分)
	public int PlayTime {
		get { return save.playTime; }
		set {
			save.playTime = value;
			Save();
		}
	}

	// クリア回数
	public int ClearCount {
		get { return save.clear_count; }
		set {
			save.clear_count = value;
			Save();
		}
	}

	// 報酬付き広告を見たか(保存しない)
	public bool IsAds {
		get { return is_ads; }
		set { is_ads = value; }
	}

	// 報酬付き広告ボタンを出すか(回復時間が過ぎたら true)
	public bool IsDisplayAds {
		get { return save.isDisplayAds; }
		set {
			save.isDisplayAds = value;
			Save();
		}
	}

	// 広告ポップアップを出すか(保存しない)
	public bool IsDisplayAdsPop {
		get { return is_display_ads_pop; }
		set { is_display_ads_pop = value; }
	}

	// 広告を出すか(広告削除を購入したら false)
	public bool IsPurchaseAds {
		get { return save.isPurchaseAds; }
		set {
			save.isPurchaseAds = value;
			Save();
		}
	}

	// 報酬付き広告を見た時刻
	public DateTime ADsTime {
		get { return save.ads_time; }
		set {
			save.ads_time = value;
			Save();
		}
	}

	// ---------------------------------------------
	// 新しいゲーム
	// ---------------------------------------------

	/// <summary>
	/// 進行状況を最初に戻す。設定・クリア回数・アチーブメント・購入(勾玉・広告削除)は残す
	/// </summary>
	public void AllInit() {
		// InitFlgData saves once on its own before the clears below. The final Save writes the
		// fields reset after it. Unlike InitItemData, this also empties set_item.
		save.scene = START_SCENE;
		InitFlgData();
		save.has_item_data.Clear();
		save.set_item = string.Empty;
		save.has_archive_data.Clear();
		save.read_file.Clear();
		save.magazineLookCount = 0;
		save.used_hint.Clear();
		save.playTime = 0;
		Save();
	}
}
