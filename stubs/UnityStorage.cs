// Stand-in for the game engine's PlayerPrefs, WWW and WWWForm (UnityEngine). PlayerPrefs are kept in
// a file: the path that PLAYERPREFS_PATH names, else PlayerPrefs.txt in the working folder; read at
// first use (and again when that path changes), written at each change. WWW reads file:// URLs
// (file://localhost/PATH is PATH) under the folder that WWW_ROOT names, default /; a form posted to a
// file URL ends in error, and there is no network.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string loadedPath;
        static Dictionary<string, string> prefs = new Dictionary<string, string>();

        static Dictionary<string, string> Data
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.txt");
                if (path != loadedPath)
                {
                    loadedPath = path;
                    prefs = File.Exists(path)
                        ? File.ReadAllLines(path).Select(l => l.Split('\t', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        static void Set(string key, string value)
        {
            Data[key] = value;
            Save();
        }

        static void Save()
        {
            File.WriteAllLines(loadedPath, prefs.Select(p => p.Key + "\t" + p.Value));
        }

        public static bool HasKey(string key) { return Data.ContainsKey(key); }

        public static int GetInt(string key) { return Data.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0; }

        public static string GetString(string key) { return Data.TryGetValue(key, out string v) ? v : string.Empty; }

        public static void SetInt(string key, int value) { Set(key, value.ToString()); }

        public static void SetString(string key, string value) { Set(key, value); }

        public static void DeleteKey(string key)
        {
            if (Data.Remove(key)) Save();
        }
    }

    public class WWWForm
    {
        readonly List<string> fields = new List<string>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value));
        }

        public Hashtable headers
        {
            get { return new Hashtable { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); }
        }
    }

    public class WWW
    {
        public string text = string.Empty;
        public string error;
        /// <summary>
        /// isDone starts true and the constructor reads the file before it returns, unlike Unity,
        /// whose WWW loads asynchronously and must be polled or yielded on.
        /// </summary>
        public bool isDone = true;

        public WWW(string url)
        {
            string path = FilePath(url);
            if (path == null) error = "No network here: " + url;
            else if (!File.Exists(path)) error = "Couldn't open file " + path;
            else text = File.ReadAllText(path);
        }

        /// <summary>
        /// The form is ignored and nothing is sent, so error is always set, unlike Unity, which
        /// sends the form as a POST request.
        /// </summary>
        public WWW(string url, WWWForm form)
        {
            error = FilePath(url) == null ? "No network here: " + url : "Cannot post a form to a file URL: " + url;
        }

        static string FilePath(string url)
        {
            if (!url.StartsWith("file://")) return null;
            string path = url.Substring("file://".Length);
            if (path.StartsWith("localhost/")) path = path.Substring("localhost".Length);
            string root = Environment.GetEnvironmentVariable("WWW_ROOT");
            return Path.Combine(string.IsNullOrEmpty(root) ? "/" : root, path.TrimStart('/'));
        }
    }
}
