// Stand-in for the Unity engine, written for this project: scenes, asset bundles (zip files of assets) and web requests over HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene sActive = new Scene { name = "Start" };
        public static int sceneCount => 1;
        public static Scene GetActiveScene() => sActive;
        /// <summary>
        /// The index is ignored and the single active scene comes back, whereas Unity throws for an
        /// index outside the loaded scenes.
        /// </summary>
        public static Scene GetSceneAt(int index) => sActive;

        internal static void Reset() => sActive = new Scene { name = "Start" };

        static void Load(string name)
        {
            foreach (var go in World.sObjects.ToList())
                if (go.transform.parent == null && !go.transform.mDontDestroy && !go.transform.IsAsset) World.DestroyNow(go);
            sActive = new Scene { name = name };
            // A name with no registered builder still becomes the active, empty scene here,
            // whereas Unity logs an error and gives null from LoadSceneAsync for a scene that is
            // not in the build.
            if (UnityHost.sScenes.TryGetValue(name, out var build)) build();
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = null;
            op = new AsyncOperation(() => { if (!op.allowSceneActivation) return false; Load(sceneName); return true; });
            return op;
        }
    }
}

namespace UnityEngine
{
    /// <summary>A bundle file is a zip archive whose entries are its assets (text, or .wav audio).</summary>
    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> mEntries = new Dictionary<string, byte[]>();
        /// <summary>Names of the bundles loaded and not unloaded: Unity refuses to load one of them again.</summary>
        internal static readonly HashSet<string> sLoadedNames = new HashSet<string>();

        internal static AssetBundle FromBytes(byte[] data, string name)
        {
            if (data == null) return null;
            try
            {
                var ab = new AssetBundle { name = name };
                using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                    foreach (var e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        using var s = e.Open();
                        var ms = new MemoryStream();
                        s.CopyTo(ms);
                        ab.mEntries[e.FullName] = ms.ToArray();
                    }
                return ab;
            }
            catch (InvalidDataException) { Debug.LogError("Unable to read header from archive file: " + name); return null; }
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            string name = Path.GetFileName(path);
            if (sLoadedNames.Contains(name)) { Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded."); return null; }
            AssetBundle ab = FromBytes(File.ReadAllBytes(path), name);
            if (ab != null) sLoadedNames.Add(name);
            return ab;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest(() => LoadFromFile(path));

        public string[] GetAllAssetNames() => mEntries.Keys.ToArray();
        string Key(string name) => mEntries.Keys.FirstOrDefault(k => k == name || Path.GetFileName(k) == name || Path.GetFileNameWithoutExtension(k) == name);

        public Object LoadAsset(string name)
        {
            string key = Key(name);
            if (key == null) return null;
            Object o = key.EndsWith(".wav", StringComparison.OrdinalIgnoreCase) ? AudioClip.FromWavBytes(mEntries[key]) : new TextAsset(mEntries[key]);
            o.name = Path.GetFileNameWithoutExtension(key);
            return o;
        }
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name) as T;
        public AssetBundleRequest LoadAssetAsync(string name) => new AssetBundleRequest(LoadAsset(name));

        public void Unload(bool unloadAllLoadedObjects)
        {
            // unloadAllLoadedObjects is ignored, so assets already taken from the bundle stay
            // usable, whereas Unity destroys them when it is true.
            mDestroyed = true;
            sLoadedNames.Remove(name);
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; private set; }
        internal AssetBundleCreateRequest(Func<AssetBundle> load) : base() { mWork = () => { assetBundle = load(); return true; }; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; }
        internal AssetBundleRequest(Object asset) { this.asset = asset; }
    }
}

namespace UnityEngine.Networking
{
    public class UploadHandler { internal byte[] mData; }
    public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { mData = data; } }

    public class DownloadHandler
    {
        internal byte[] mData;
        public byte[] data => mData;
        public string text => mData == null ? null : System.Text.Encoding.UTF8.GetString(mData);
    }
    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequest
    {
        static readonly HttpClient sClient = new HttpClient();
        readonly Dictionary<string, string> mHeaders = new Dictionary<string, string>();
        public string url { get; }
        public string method { get; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        public void SetRequestHeader(string name, string value) => mHeaders[name] = value;

        public AsyncOperation SendWebRequest()
        {
            Task task = Task.Run(Send);
            return new AsyncOperation(() => task.IsCompleted);
        }

        async Task Send()
        {
            try
            {
                bool web = url.StartsWith("http://") || url.StartsWith("https://");
                if (!web)
                {
                    string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
                    if (!File.Exists(path)) { Fail(true, "Cannot connect to destination host"); return; }
                    if (downloadHandler != null) downloadHandler.mData = File.ReadAllBytes(path);
                    return;
                }
                var msg = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null)
                {
                    msg.Content = new ByteArrayContent(uploadHandler.mData ?? new byte[0]);
                    if (mHeaders.TryGetValue("Content-Type", out var ct)) msg.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
                }
                foreach (var h in mHeaders) if (h.Key != "Content-Type") msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
                var resp = await sClient.SendAsync(msg);
                byte[] body = await resp.Content.ReadAsByteArrayAsync();
                if (downloadHandler != null) downloadHandler.mData = body;
                if ((int)resp.StatusCode >= 400) Fail(false, "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase);
            }
            catch (Exception e) { Fail(true, e.Message); }
        }

        void Fail(bool network, string message) { isNetworkError = network; error = message; }
    }
}
