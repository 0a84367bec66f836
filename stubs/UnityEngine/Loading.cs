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
        public bool isLoaded => name != null;
        public int buildIndex { get; internal set; }
        public bool IsValid() => name != null;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene sActive = new Scene { name = "Start" };
        public static int sceneCount => 1;
        public static Scene GetActiveScene() => sActive;
        public static Scene GetSceneAt(int index) => sActive;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset() => sActive = new Scene { name = "Start" };

        static void Load(string name)
        {
            foreach (var go in World.sObjects.ToList())
                if (go.transform.parent == null && !go.transform.mDontDestroy && !go.transform.IsAsset) World.DestroyNow(go);
            sActive = new Scene { name = name };
            if (UnityHost.sScenes.TryGetValue(name, out var build)) build();
            sceneLoaded?.Invoke(sActive, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName) => Load(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = null;
            op = new AsyncOperation(() => { if (!op.allowSceneActivation) return false; Load(sceneName); return true; });
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex.ToString());
    }
}

namespace UnityEngine
{
    /// <summary>A bundle file is a zip archive whose entries are its assets (text, or .wav audio).</summary>
    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> mEntries = new Dictionary<string, byte[]>();
        static readonly List<AssetBundle> sLoaded = new List<AssetBundle>();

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
                if (sLoaded.Any(b => b.name == name && b != null)) { Debug.LogError("The AssetBundle '" + name + "' can't be loaded because another AssetBundle with the same files is already loaded."); return null; }
                sLoaded.Add(ab);
                return ab;
            }
            catch (InvalidDataException) { Debug.LogError("Unable to read header from archive file: " + name); return null; }
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return FromBytes(File.ReadAllBytes(path), Path.GetFileName(path));
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest(() => LoadFromFile(path));

        public string[] GetAllAssetNames() => mEntries.Keys.ToArray();
        public bool Contains(string name) => Key(name) != null;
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
            sLoaded.Remove(this);
            mDestroyed = true;
        }
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { foreach (var b in sLoaded.ToList()) b.Unload(unloadAllObjects); }
        internal static void Reset() => sLoaded.Clear();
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
    public class UploadHandler { internal byte[] mData; public byte[] data => mData; public string contentType { get; set; } }
    public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { mData = data; } }

    public class DownloadHandler
    {
        internal byte[] mData;
        public byte[] data => mData;
        public string text => mData == null ? null : System.Text.Encoding.UTF8.GetString(mData);
        public bool isDone { get; internal set; }
    }
    public class DownloadHandlerBuffer : DownloadHandler { }
    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        public DownloadHandlerAssetBundle(string url, uint crc) { }
        public AssetBundle assetBundle => AssetBundle.FromBytes(mData, "download");
        public static AssetBundle GetContent(UnityWebRequest www) => AssetBundle.FromBytes(www.downloadHandler?.data, Path.GetFileName(new Uri(www.url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(www.url).LocalPath : www.url));
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        internal UnityWebRequestAsyncOperation(Func<bool> work) : base(work) { }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        static readonly HttpClient sClient = new HttpClient();
        readonly Dictionary<string, string> mHeaders = new Dictionary<string, string>();
        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        public int timeout { get; set; }

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method) { this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        public void SetRequestHeader(string name, string value) => mHeaders[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            Task task = Task.Run(Send);
            return new UnityWebRequestAsyncOperation(() => task.IsCompleted) { webRequest = this };
        }

        async Task Send()
        {
            try
            {
                bool web = url.StartsWith("http://") || url.StartsWith("https://");
                if (!web)
                {
                    string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
                    if (!File.Exists(path)) { Fail(Result.ConnectionError, "Cannot connect to destination host"); return; }
                    if (downloadHandler != null) downloadHandler.mData = File.ReadAllBytes(path);
                    responseCode = 200; result = Result.Success;
                    return;
                }
                var msg = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null)
                {
                    msg.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                    if (mHeaders.TryGetValue("Content-Type", out var ct)) msg.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
                }
                foreach (var h in mHeaders) if (h.Key != "Content-Type") msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
                var resp = await sClient.SendAsync(msg);
                responseCode = (long)resp.StatusCode;
                byte[] body = await resp.Content.ReadAsByteArrayAsync();
                if (downloadHandler != null) downloadHandler.mData = body;
                if ((int)resp.StatusCode >= 400) Fail(Result.ProtocolError, "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase);
                else result = Result.Success;
            }
            catch (Exception e) { Fail(Result.ConnectionError, e.Message); }
            finally { isDone = true; if (downloadHandler != null) downloadHandler.isDone = true; }
        }

        void Fail(Result r, string message) { result = r; error = message; }
        public void Dispose() { }
    }
}
