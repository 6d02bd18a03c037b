// Stand-in for Unity's device side: Application (the data folder, opening a URL prints [url]), PlayerPrefs
// (kept in a JSON file in the data folder so that a restarted program finds them), Input (the player's
// touch), Handheld (the vibrator prints [vibrate]) and WWW.EscapeURL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The folder named by the GAME_DATA_PATH environment variable, else ~/.local/share/game;
        /// made if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url) { Player.Print("url", url); }
    }

    /// <summary>String keys in PlayerPrefs.json under Application.persistentDataPath: read on first use,
    /// written on each change.</summary>
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static readonly JsonSerializerOptions json = new JsonSerializerOptions
        {
            WriteIndented = true,
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };
        static Dictionary<string, string> store;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        /// <summary>Forgets what was read, so the next use reads the file again (after the data folder changed).</summary>
        public static void Reload() { lock (gate) store = null; }

        static Dictionary<string, string> Data
        {
            get
            {
                if (store != null) return store;
                store = new Dictionary<string, string>();
                string file = FilePath;
                if (File.Exists(file))
                {
                    try { store = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file), json) ?? store; }
                    catch (JsonException e) { Debug.LogError("PlayerPrefs: " + file + " unreadable: " + e.Message); }
                }
                return store;
            }
        }

        static void Write()
        {
            string file = FilePath;
            string tmp = file + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(store, json));
            File.Move(tmp, file, true);
        }

        public static void SetString(string key, string value)
        {
            lock (gate)
            {
                Data[key] = value ?? "";
                Write();
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            lock (gate) return Data.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            lock (gate) return Data.ContainsKey(key);
        }

        /// <summary>Each change is already on disk; this writes the file once more.</summary>
        public static void Save()
        {
            lock (gate)
            {
                if (store == null) return;
                Write();
            }
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Player.MousePosition; } }

        /// <summary>True in the frame a touch was released (button 0 only).</summary>
        public static bool GetMouseButtonUp(int button) { return button == 0 && Player.MouseUpThisFrame; }
    }

    public static class Handheld
    {
        public static void Vibrate() { Player.Print("vibrate", "handheld"); }
    }

    public class WWW
    {
        const string Forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";

        /// <summary>URL-escapes the UTF-8 bytes of s: a space becomes '+', a reserved, control or non-ASCII
        /// byte becomes %xx in lower-case hex.</summary>
        public static string EscapeURL(string s)
        {
            if (s == null) return null;
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                if (b == (byte)' ') sb.Append('+');
                else if (b < 32 || b > 126 || Forbidden.IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("x2"));
                else sb.Append((char)b);
            }
            return sb.ToString();
        }
    }
}
