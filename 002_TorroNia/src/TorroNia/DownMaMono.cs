/*
 * Keeps downloaded asset bundles in step with a server, where each side lists its files as
 * "name:value" lines and any file whose value differs locally, or is missing locally, is fetched.
 * Awake reads the local version from a Resources text asset. CheckVersion fills localAssetMap from
 * the persisted map file or the streaming-assets copy, then raises OnCheckLocalVersion. Down reads
 * the server version, fetches the server map, builds downFileList and downloads each entry. The
 * maps are static and shared, so if CheckVersion has not finished before Down, localAssetMap is
 * empty and every server entry is downloaded.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace TorroNia
{
    public class DownMaMono : MaMono<DownMaMono>
    {
        /// <summary>
        /// Parsed from ':'-separated text by RefLineToObjectTool.AnalyzeTxt; Version also names the
        /// server folder that holds a release's map and files.
        /// </summary>
        public class ServerVersion
        {
            public float Version = 0.0f;
            public string AssetPath = string.Empty;
        }
    
        public static string serverUrl = "http://192.168.31.228:80/unity/server.txt";
        /// 服务器Asset目录
        public static string serverUnityUrl = "http://192.168.31.228:80/unity/";
        public static string versionFile = "server.txt";
        public static string mapAssetFile = "mapAsset.txt";
        /// 本地文件的映射
        public static Dictionary<string, string> localAssetMap = new Dictionary<string, string>();
        /// 服务器的文件映射
        public static Dictionary<string, string> serverAssetMap = new Dictionary<string, string>();
        /// 需要下载的文件列表
        public static Dictionary<string, string> downFileList = new Dictionary<string, string>();

        /// <summary>
        /// Filled in Awake from the Resources text asset named "version".
        /// </summary>
        public static ServerVersion localVersion;

        /// <summary>
        /// Raised at the end of CheckVersion, once localAssetMap holds the local entries.
        /// </summary>
        public static event System.Action OnCheckLocalVersion;

        /// <summary>
        /// Raised once for each file that downloaded without error, with the file's map key and the
        /// bundle loaded from its saved copy.
        /// </summary>
        public static event System.Action<string, AssetBundle> OnFileComplete;

        protected void Awake()
        {
            base.Awake();
            // Resources.Load returns null when the asset is missing, and reading .text on null
            // throws, so a "version" text asset must be present.
            localVersion = RefLineToObjectTool.AnalyzeTxt<ServerVersion>(
                Resources.Load<TextAsset>("version").text,':');
        }

        public static IEnumerator Down()
        {
            // Down is an iterator, so nothing runs until a MonoBehaviour starts it as a coroutine.
            var request = UnityWebRequest.Get(serverUrl);
            yield return request.SendWebRequest();
            // 下载完毕
            var serverVersion =
                    RefLineToObjectTool.AnalyzeTxt<ServerVersion>(request.downloadHandler.text,':');
            // The release folder is the server folder plus the version number, so a version of 2
            // gives the folder segment "2".
            var serverAssetPath = serverUnityUrl + "/" + serverVersion.Version.ToString();

            // 现在就去请求文件
            var mapUrl = serverAssetPath + "/" + mapAssetFile;
            request = UnityWebRequest.Get(mapUrl);
            yield return request.SendWebRequest();
            // AnalyzeMapTxt adds or overwrites entries, so serverAssetMap also keeps keys from
            // earlier calls.
            AnalyzeMapTxt(request.downloadHandler.text, serverAssetMap);

            // Fills downFileList with every server entry that is missing locally or has a
            // different value.
            CheckAssetVersion();

            foreach (var item in downFileList)
            {
                var filePath = serverAssetPath + "/" + item.Key;
                request = UnityWebRequest.Get(filePath); 
                yield return request.SendWebRequest();
                // A failed file is skipped without touching localAssetMap, so its old value stays
                // and the next comparison lists the file again.
                if(request.isNetworkError || request.error != null)
                {
                    Debug.LogError("文件下载出错:" + filePath + request.error);
                }
                else
                {
                    SaveFile(request.downloadHandler.data,item.Key);
                    // The map is rewritten after every file rather than once at the end, so files
                    // already saved stay recorded if the loop stops partway.
                    localAssetMap[item.Key] = item.Value;

                    SaveMapFile(localAssetMap);
                    // The request's handler is a plain buffer, so the bundle is loaded from the file just saved.
                    OnFileComplete?.Invoke(item.Key, AssetBundle.LoadFromFile(Application.persistentDataPath + "/" + item.Key));
                }
                // Waits a frame between files, so each download and bundle load falls on a
                // separate frame.
                yield return new WaitForEndOfFrame();
            }

            Debug.Log("下载完毕 " + Application.persistentDataPath + "/" + mapAssetFile);
        }

        /// <summary>
        /// 检查asset 版本 有没有更新
        /// </summary>
        /// <returns></returns>
        public static IEnumerator CheckVersion()
        {
            // 检测本地的server是否存在
            var serverPath = Application.persistentDataPath + "/" + versionFile;
            var mapAssetPath = Application.persistentDataPath + "/" + mapAssetFile;
            string text = string.Empty;

            // The text read in this branch is always replaced by the map text below, so only the
            // map content reaches AnalyzeMapTxt.
            if(File.Exists(serverPath))
            {
                text = File.ReadAllText(serverPath);
                Debug.Log("读取本地: " + text);
            }
            else
            {
                // 读取stream asset内的
                var serverUrl = Application.streamingAssetsPath + "/" + versionFile;
                var request = UnityWebRequest.Get(serverUrl);
                yield return request.SendWebRequest();
            }

            // The map persisted by SaveMapFile after earlier downloads takes precedence over the
            // copy shipped in streaming assets.
            if(File.Exists(mapAssetPath))
            {
                text = File.ReadAllText(mapAssetPath);
                Debug.Log("读取本地Map: " + text);
            }
            else
            {
                var assetUrl = Application.streamingAssetsPath + "/" + mapAssetFile;
                var request = UnityWebRequest.Get(assetUrl);
                yield return request.SendWebRequest();
                text = request.downloadHandler.text;
                // 读取 StreamAsset内的asset文件
            }
            AnalyzeMapTxt(text, localAssetMap);
            // Yields one frame before raising OnCheckLocalVersion.
            yield return 0;
            OnCheckLocalVersion?.Invoke();
        }

        public static void SaveFile(byte[] data,string fileName)
        {
            // File.Create truncates an existing file of the same name, so a new download replaces
            // the old copy.
            var stream = File.Create(Application.persistentDataPath + "/" + fileName);
            stream.Write(data, 0, data.Length);
            stream.Close();
        }

        public static void SaveMapFile(Dictionary<string,string> map)
        {
            var sb = new StringBuilder();
            // Writes every entry of the map, not just the changed ones, so the file matches the
            // whole dictionary.
            foreach (var item in map)
            {
                // CRLF; AnalyzeMapTxt also reads a bare LF.
                sb.Append($"{item.Key}:{item.Value}\r\n");
            }
            string text = sb.ToString();
            using (FileStream fs = File.Create(Application.persistentDataPath + "/" + mapAssetFile))
            {
                // ASCII encoding turns any non-ASCII character in a key or value into '?', so
                // names must be ASCII to read back unchanged.
                StreamWriter streamWriter = new StreamWriter(fs,System.Text.Encoding.ASCII);
                try
                {
                    streamWriter.Write(text);
                    streamWriter.Close();
                    fs.Close();
                    fs.Dispose();
                }
                catch(IOException e)
                {
                    Debug.LogError(e.Message);
                }
            }
        }

        private static void AnalyzeMapTxt(string text, Dictionary<string, string> map)
        {
            if (string.IsNullOrEmpty(text)) return;
            // Example: "a.ab:12\r\nb.ab:7\r\n" gives a.ab→12 and b.ab→7; the empty piece after the
            // last line break has an empty key and is skipped.
            var lines = text.Split(new string[] {"\r\n", "\n"}, System.StringSplitOptions.None);
            foreach (var item in lines)
            {
                // The key is the text before the first ':' and the value is the text up to any
                // second ':'. A non-empty line with no ':' has no second part, and info[1] throws
                // IndexOutOfRangeException.
                var info = item.Split(':');
                if(!string.IsNullOrEmpty(info[0]))
                {
                    map[info[0]] = info[1];
                }
            }
        }

        private static void CheckAssetVersion()
        {
            var isExist = false;
            // Example: server {a:1, b:2, c:3} against local {a:1, b:9} lists b because its value
            // differs and c because it is missing locally, but not a.
            foreach (var item in serverAssetMap)
            {
                isExist = false;
                foreach (var child in localAssetMap)
                {
                    if(child.Key == item.Key && child.Value != item.Value)
                    {
                        isExist = true;
                        // Dictionary.Add throws on a key already in downFileList, and downFileList
                        // is never cleared here, so comparing the same server keys twice raises an
                        // exception.
                        downFileList.Add(item.Key, item.Value);
                        break;
                    }
                    else if(child.Key == item.Key && child.Value == item.Value)
                    {
                        isExist = true;
                    }
                }

                if(!isExist)
                {
                    downFileList.Add(item.Key, item.Value);
                }
            }
        }
    }
}
