// Stand-in for Unity's services (UnityEngine: Debug, Application, GUIUtility, Resources,
// JsonUtility, WWW, audio). Settings: UNITY_PERSISTENT_DATA_PATH, SERVER_URL (see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Debug
    {
        public static void Log(object message) { Application.logFunction(message, LogType.Log); }
        public static void LogError(object message) { Application.logFunction(message, LogType.Error); }
    }

    public static class Application
    {
        public static event LogCallback logMessageReceived;
        // Unity's is read-only; here a host or a test can take the device off the network.
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "bottle-letters") : path;
            }
        }

        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        internal static void logFunction(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(text);
            // The stack trace is always empty here, while Unity passes one to logMessageReceived.
            logMessageReceived?.Invoke(text, string.Empty, type);
        }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer = string.Empty;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { Debug.Log("PlayOneShot: " + (clip == null ? "null" : clip.name)); }
    }

    public class AudioListener : Behaviour { }

    public static class Resources
    {
        // The file under Resources beside the build: .prefab a blank GameObject, .svg an SVGAsset,
        // .wav an AudioClip; none gives null.
        public static Object Load(string path)
        {
            string filePath = Path.Combine(AppContext.BaseDirectory, "Resources", path), fileName = Path.GetFileName(path);
            if (File.Exists(filePath + ".prefab"))
            {
                GameObject prefab = new GameObject(fileName);
                GameObject.liveList.Remove(prefab);
                return prefab;
            }
            if (File.Exists(filePath + ".svg")) return new SVGImporter.SVGAsset { name = fileName };
            if (File.Exists(filePath + ".wav")) return new AudioClip { name = fileName };
            return null;
        }
    }

    public static class JsonUtility
    {
        static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
        /// <summary>
        /// Public properties are written too here, while Unity's JsonUtility writes only
        /// serializable fields.
        /// </summary>
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
    }

    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fieldList = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fieldList.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    // Posts the form at once. SERVER_URL, when set, replaces the URL's scheme, host and port.
    public class WWW : IDisposable
    {
        public string text = string.Empty, error;
        /// <summary>
        /// Already true because the constructor blocks for the whole post, up to 10 seconds;
        /// Unity's WWW sends in the background, and isDone stays false until the request ends.
        /// </summary>
        public bool isDone = true;

        public WWW(string url, WWWForm form)
        {
            string serverUrl = Environment.GetEnvironmentVariable("SERVER_URL");
            if (!string.IsNullOrEmpty(serverUrl))
            {
                Uri server = new Uri(serverUrl);
                url = new UriBuilder(url) { Scheme = server.Scheme, Host = server.Host, Port = server.Port }.ToString();
            }
            try
            {
                using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                {
                    HttpResponseMessage response = client.PostAsync(url, new FormUrlEncodedContent(form.fieldList)).GetAwaiter().GetResult();
                    text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public void Dispose() { }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }
}
