/*
 * Sends account and purchase requests to the game server as JSON posts and hands each reply to a
 * callback as a dictionary of strings. One lazily created instance holds the server address, which
 * is read once from the environment. A CreateAccount reply is meant to go to CreateAccountSuccess,
 * which stores the new user ID in PlayerPrefs. The two purchase calls read that stored ID back
 * into their request bodies, so an account has to exist before a purchase is registered. Every
 * request goes through Post, which gives server replies and failed requests the same shape for the
 * callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UniRx;

/*
* Class: Client
* Desc:  アカウント・課金サーバーのクライアント
*
* サーバーのアドレス: 環境変数 GAME_SERVER_URL (なければ http://127.0.0.1:8765)
* 送受信はどちらも JSON (Content-Type: application/json)
*
*   POST /accounts
*        送信 {}
*        返信 {"status":"OK","user_id":"<新しいユーザーID>"}
*
*   POST /purchases/google      (GooglePlay の購入を登録)
*        送信 {"user_id":"...","sku":"...","order_id":"...","signature":"...","original_json":"..."}
*        返信 {"status":"OK","item_type":"<購入した商品ID(sku)>","magatama":<そのユーザーの有料勾玉の合計>}
*
*   POST /purchases/app         (AppStore の購入を登録)
*        送信 {"user_id":"...","product":"...","receipt":"..."}
*        返信 {"status":"OK","item_type":"<購入した商品ID(product)>","magatama":<そのユーザーの有料勾玉の合計>}
*
*   受け付けない要求には {"status":"ERROR","message":"..."} を返す
*
* コールバックには返信を IDictionary で渡す(値はすべて文字列: "magatama" も "5" のように)
* 通信できなかったとき・エラーの返信のときは {"status":"ERROR","message":"..."} を渡す
* 通信は UniRx の ObservableWWW で行い、コールバックはメインループで呼ぶ
*/
public class Client {

	public delegate void ResponseCallback(IDictionary response);

	// サーバーのアドレスを指定する環境変数
	private const string SERVER_URL_ENV = "GAME_SERVER_URL";
	private const string DEFAULT_SERVER_URL = "http://127.0.0.1:8765";
	// ユーザーIDの保存キー
	private const string USER_ID_KEY = "user_id";

	private const string STATUS_OK = "OK";
	private const string STATUS_ERROR = "ERROR";

	private static Client instance;

	private string server_url;

	/// <summary>
	/// The instance is created on the first call, with no locking. The environment variable is read
	/// only then, so a later change to it has no effect.
	/// </summary>
	public static Client GetInstance() {
		if (instance == null) {
			instance = new Client();
		}
		return instance;
	}

	private Client() {
		string url = Environment.GetEnvironmentVariable(SERVER_URL_ENV);
		if (string.IsNullOrEmpty(url)) {
			url = DEFAULT_SERVER_URL;
		}
		server_url = url.TrimEnd('/');
	}

	// ---------------------------------------------
	// アカウント
	// ---------------------------------------------

	/// <summary>
	/// アカウントを作る
	/// </summary>
	public void CreateAccount(ResponseCallback callback) {
		// The empty dictionary serializes to {}, which is the body this endpoint takes.
		Post("/accounts", new Dictionary<string, object>(), callback);
	}

	/// <summary>
	/// アカウント作成の返信: 新しいユーザーIDを保存する
	/// </summary>
	public void CreateAccountSuccess(IDictionary response) {
		// A missing key read through the non-generic IDictionary indexer gives null. So a reply
		// without user_id, or with no status, takes the error branch instead of throwing.
		if (STATUS_OK == (string)response["status"] && null != response["user_id"]) {
			PlayerPrefs.SetString(USER_ID_KEY, (string)response["user_id"]);
			PlayerPrefs.Save();
			Debug.Log("user_id:" + (string)response["user_id"]);
		} else {
			// The message comes either from the server's error reply or from ErrorDictionary when
			// the post itself failed.
			Debug.Log("CreateAccount ERROR:" + (string)response["message"]);
		}
	}

	// ---------------------------------------------
	// 課金
	// ---------------------------------------------

	/// <summary>
	/// AppStore の購入を登録する
	/// </summary>
	public void CreateAppPurchaseData(string product, string receipt, ResponseCallback callback) {
		Dictionary<string, object> body = new Dictionary<string, object>();
		// The user ID is whatever CreateAccountSuccess last saved under the same key.
		body.Add("user_id", PlayerPrefs.GetString(USER_ID_KEY));
		body.Add("product", product);
		body.Add("receipt", receipt);
		Post("/purchases/app", body, callback);
	}

	/// <summary>
	/// GooglePlay の購入を登録する
	/// </summary>
	public void CreateGooglePurchaseData(string sku, string orderId, string signature, string originalJson, ResponseCallback callback) {
		Dictionary<string, object> body = new Dictionary<string, object>();
		body.Add("user_id", PlayerPrefs.GetString(USER_ID_KEY));
		body.Add("sku", sku);
		body.Add("order_id", orderId);
		body.Add("signature", signature);
		body.Add("original_json", originalJson);
		Post("/purchases/google", body, callback);
	}

	// ---------------------------------------------
	// 通信
	// ---------------------------------------------

	private void Post(string path, Dictionary<string, object> body, ResponseCallback callback) {
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/json");
		byte[] data = Encoding.UTF8.GetBytes(JsonMapper.ToJson(body));
		// The first handler turns the reply text into a dictionary, and the second turns a failed
		// request into an ERROR dictionary. The callback therefore sees the same status/message
		// shape either way.
		ObservableWWW.Post(server_url + path, data, headers)
			.Subscribe(text => callback(ToDictionary(text)), error => callback(ErrorDictionary(error.Message)));
	}

	/// <summary>
	/// 返信の JSON を文字列の値の辞書にする
	/// </summary>
	private static IDictionary ToDictionary(string text) {
		JsonData data = JsonMapper.ToObject(text);
		Dictionary<string, object> dic = new Dictionary<string, object>();
		foreach (string key in data.Keys) {
			// Each top-level value is turned into text with ToString, so a number such as magatama
			// 5 arrives as "5" and must be parsed by the receiver.
			dic[key] = data[key].ToString();
		}
		return dic;
	}

	/// <summary>
	/// Builds the same status/message shape that the server uses for requests it rejects.
	/// </summary>
	private static IDictionary ErrorDictionary(string message) {
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic["status"] = STATUS_ERROR;
		dic["message"] = message;
		return dic;
	}
}
