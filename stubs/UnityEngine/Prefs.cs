// Stand-in for the engine's PlayerPrefs (a JSON file in the data folder), Application and WWW
// (real http(s) and file requests).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                    _values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return _values;
            }
        }

        internal static void Reload() { _values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static string GetString(string key) { return Values.TryGetValue(key, out var v) ? v : string.Empty; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static int GetInt(string key) { return int.TryParse(GetString(key), out var v) ? v : 0; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static void DeleteKey(string key) { Values.Remove(key); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            // Only Save writes the file in this stub, while Unity also writes preferences to disk
            // when the application quits.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public static class Application
    {
        /// <summary>Set by the host.</summary>
        public static string persistentDataPath { get; set; } = "data";
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Nothing is opened: the address is printed.</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public class WWW : IDisposable
    {
        private static readonly HttpClient Client = new HttpClient();
        private readonly Task<string> _request;

        public WWW(string url)
        {
            _request = url.StartsWith("file://") ? File.ReadAllTextAsync(new Uri(url).LocalPath) : Client.GetStringAsync(url);
        }

        public bool isDone { get { return _request.IsCompleted; } }
        public string error { get { return _request.IsFaulted ? _request.Exception.InnerException.Message : null; } }
        public string text { get { return _request.IsCompletedSuccessfully ? _request.Result : string.Empty; } }
        public void Dispose() { }
    }
}
