// Stand-in for the Unity engine's PlayerPrefs (kept in a file, as on a phone) and WWW (a real HTTP
// GET, with its host replaceable by a setting so that the game reaches a server on this machine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>The setting that names the prefs file.</summary>
        public const string FileSetting = "UNITY_PLAYERPREFS";
        internal static Dictionary<string, object> values;

        static string FilePath => Environment.GetEnvironmentVariable(FileSetting) ?? "playerprefs.json";

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null)
                    return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)))
                        values[pair.Key] = pair.Value.ValueKind == JsonValueKind.Number ? pair.Value.GetInt32() : pair.Value.GetString();
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);

        public static void SetString(string key, string value) => Set(key, value);

        static void Set(string key, object value)
        {
            if (Values.TryGetValue(key, out var old) && Equals(old, value))
                return;
            Values[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public class WWW : IDisposable
    {
        /// <summary>The setting naming a base address (scheme, host and port) that replaces those of every request.</summary>
        public const string BaseSetting = "WWW_BASE_URL";
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly byte[] bytes = Array.Empty<byte>();
        readonly string url;

        public bool isDone { get; }
        public string error { get; }
        public string text => Encoding.UTF8.GetString(bytes);

        /// <summary>The request is made at once; the game's coroutine sees it done from the next frame on.</summary>
        public WWW(string url)
        {
            this.url = url;
            try
            {
                var response = client.GetAsync(Rebase(url)).GetAwaiter().GetResult();
                bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            isDone = true;
        }

        static string Rebase(string url)
        {
            var baseUrl = Environment.GetEnvironmentVariable(BaseSetting);
            return string.IsNullOrEmpty(baseUrl) ? url : baseUrl.TrimEnd('/') + new Uri(url).PathAndQuery;
        }

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(0, 0);
                LoadImageIntoTexture(t);
                return t;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex) => tex.LoadPng(bytes, url);

        public void Dispose() { }

        /// <summary>Spaces become '+', as in Unity.</summary>
        public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");
    }
}
