using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using LitJson;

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
* 通信できなかったときは {"status":"ERROR","message":"..."} を渡す
* 通信は非同期で行い、コールバックはメインループ(Player.Schedule)で呼ぶ(次のフレームは返信を待つ: Player.Await)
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

	private HttpClient http_client;
	private string server_url;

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
		http_client = new HttpClient();
		http_client.Timeout = TimeSpan.FromSeconds(10);
	}

	// ---------------------------------------------
	// アカウント
	// ---------------------------------------------

	/// <summary>
	/// アカウントを作る
	/// </summary>
	public void CreateAccount(ResponseCallback callback) {
		Post("/accounts", new Dictionary<string, object>(), callback);
	}

	/// <summary>
	/// アカウント作成の返信: 新しいユーザーIDを保存する
	/// </summary>
	public void CreateAccountSuccess(IDictionary response) {
		if (STATUS_OK == (string)response["status"] && null != response["user_id"]) {
			PlayerPrefs.SetString(USER_ID_KEY, (string)response["user_id"]);
			PlayerPrefs.Save();
			Debug.Log("user_id:" + (string)response["user_id"]);
		} else {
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
		string url = server_url + path;
		string json = JsonMapper.ToJson(body);
		StringContent content = new StringContent(json, Encoding.UTF8, "application/json");

		System.Threading.Tasks.Task<HttpResponseMessage> request;
		try {
			request = http_client.PostAsync(url, content);
		} catch (Exception e) {
			CallBack(callback, ErrorDictionary(e.Message));
			return;
		}

		Player.Await(request.ContinueWith(task => {
			IDictionary answer;
			try {
				HttpResponseMessage message = task.Result;
				string text = message.Content.ReadAsStringAsync().Result;
				if (message.IsSuccessStatusCode) {
					answer = ToDictionary(text);
				} else {
					answer = ToDictionary(text, ((int)message.StatusCode).ToString());
				}
			} catch (Exception e) {
				Exception inner = (e is AggregateException && null != e.InnerException) ? e.InnerException : e;
				answer = ErrorDictionary(inner.Message);
			}
			CallBack(callback, answer);
		}));
	}

	/// <summary>
	/// コールバックはメインループで呼ぶ
	/// </summary>
	private static void CallBack(ResponseCallback callback, IDictionary answer) {
		Player.Schedule(0, () => {
			if (null != callback) {
				callback(answer);
			}
		});
	}

	/// <summary>
	/// 返信の JSON を文字列の値の辞書にする
	/// </summary>
	private static IDictionary ToDictionary(string text, string error_code = null) {
		JsonData data;
		try {
			data = JsonMapper.ToObject(text);
		} catch (Exception) {
			return ErrorDictionary((null == error_code ? string.Empty : error_code + " ") + text);
		}
		if (!data.IsObject) {
			return ErrorDictionary((null == error_code ? string.Empty : error_code + " ") + text);
		}

		Dictionary<string, object> dic = new Dictionary<string, object>();
		foreach (string key in data.Keys) {
			JsonData value = data[key];
			if (null == value) {
				dic[key] = null;
			} else if (value.IsString) {
				dic[key] = (string)value;
			} else if (value.IsObject || value.IsArray) {
				dic[key] = value.ToJson();
			} else {
				dic[key] = value.ToString();
			}
		}
		if (null != error_code) {
			dic["status"] = STATUS_ERROR;
			if (!dic.ContainsKey("message")) {
				dic["message"] = error_code;
			}
		} else if (!dic.ContainsKey("status")) {
			dic["status"] = STATUS_ERROR;
		}
		return dic;
	}

	private static IDictionary ErrorDictionary(string message) {
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic["status"] = STATUS_ERROR;
		dic["message"] = message;
		return dic;
	}
}
