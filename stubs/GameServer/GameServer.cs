// Stand-in for the game's account and purchase server: an HttpListener on 127.0.0.1 at the address in
// GAME_SERVER_URL (else http://127.0.0.1:8765), answering the requests of src/Client.cs (POST /accounts,
// /purchases/google, /purchases/app; JSON both ways). Accounts and purchases are kept in memory only.
// A Google purchase is recorded when its signature is the digest of its purchase data (as the store
// stand-in signs it) and that data names the same order and product; an order or receipt counts once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

public sealed class GameServer : IDisposable
{
    // Magatama given by each product; the no-ads product gives none.
    static readonly Dictionary<string, int> ProductMagatama = new Dictionary<string, int>
    {
        { "mueitou2_magatama_5", 5 }, { "mueitou2_magatama_11", 11 }, { "mueitou2_magatama_18", 18 },
        { "mueitou2_magatama_28", 28 }, { "mueitou2_magatama_40", 40 }, { "mueitou2_not_ad", 0 },
    };

    readonly HttpListener listener = new HttpListener();
    readonly object gate = new object();
    readonly System.Random random = new System.Random();
    // user_id → paid magatama; order ids and receipts already recorded.
    readonly Dictionary<string, int> accounts = new Dictionary<string, int>();
    readonly HashSet<string> orders = new HashSet<string>();

    /// <summary>Starts listening at GAME_SERVER_URL; null (and an [error] line) when that address is taken.</summary>
    public static GameServer Start()
    {
        string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        if (string.IsNullOrEmpty(url)) url = "http://127.0.0.1:8765";
        GameServer server = new GameServer();
        server.listener.Prefixes.Add(url.TrimEnd('/') + "/");
        try { server.listener.Start(); }
        catch (HttpListenerException e)
        {
            Debug.LogError("GameServer: cannot listen on " + url + ": " + e.Message);
            return null;
        }
        Task.Run(server.Serve);
        return server;
    }

    public void Dispose()
    {
        listener.Close();
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            int code = 200;
            Dictionary<string, object> answer;
            try
            {
                string text = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                answer = Handle(context.Request.HttpMethod, context.Request.Url.AbsolutePath, text);
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is KeyNotFoundException)
            {
                answer = Error("bad request: " + e.Message);
            }
            if ((string)answer["status"] != "OK") code = 400;
            byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
            try
            {
                context.Response.StatusCode = code;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception) { }
        }
    }

    Dictionary<string, object> Handle(string method, string path, string text)
    {
        if (method != "POST") return Error("POST only");
        JsonElement body = JsonDocument.Parse(text).RootElement;
        lock (gate)
        {
            switch (path)
            {
                case "/accounts":
                    string id;
                    do { id = random.Next(10000000, 100000000).ToString(); } while (accounts.ContainsKey(id));
                    accounts[id] = 0;
                    return new Dictionary<string, object> { { "status", "OK" }, { "user_id", id } };
                case "/purchases/google":
                    {
                        string user = Field(body, "user_id"), sku = Field(body, "sku"), order = Field(body, "order_id");
                        string json = Field(body, "original_json");
                        string digest = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(json)));
                        if (digest != Field(body, "signature")) return Error("bad signature");
                        JsonElement data = JsonDocument.Parse(json).RootElement;
                        if (data.GetProperty("orderId").GetString() != order || data.GetProperty("productId").GetString() != sku)
                            return Error("purchase data does not match");
                        return Record(user, sku, "google:" + order);
                    }
                case "/purchases/app":
                    {
                        string receipt = Field(body, "receipt");
                        if (receipt.Length == 0) return Error("no receipt");
                        return Record(Field(body, "user_id"), Field(body, "product"), "app:" + receipt);
                    }
                default:
                    return Error("unknown request " + path);
            }
        }
    }

    Dictionary<string, object> Record(string user, string product, string order)
    {
        int magatama;
        if (!accounts.ContainsKey(user)) return Error("unknown user " + user);
        if (!ProductMagatama.TryGetValue(product, out magatama)) return Error("unknown product " + product);
        if (!orders.Add(order)) return Error("already recorded " + order);
        accounts[user] += magatama;
        return new Dictionary<string, object> { { "status", "OK" }, { "item_type", product }, { "magatama", accounts[user] } };
    }

    static string Field(JsonElement body, string name)
    {
        JsonElement value;
        return body.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : string.Empty;
    }

    static Dictionary<string, object> Error(string message)
    {
        return new Dictionary<string, object> { { "status", "ERROR" }, { "message", message } };
    }
}
