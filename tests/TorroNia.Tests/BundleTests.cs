using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using TorroNia;
using UnityEngine;
using Xunit;

namespace TorroNia.Tests
{
    public class BundleTests : WorldTest
    {
        /// <summary>A bundle file as the stand-in reads it: a zip whose entries are text assets.</summary>
        static byte[] Bundle(params string[] names)
        {
            // leaveOpen is true so the stream outlives the archive. The archive must be disposed
            // first, because that writes the zip's central directory, and only then does ToArray
            // copy the bytes.
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                foreach (var name in names)
                    using (var w = new StreamWriter(zip.CreateEntry(name + ".txt").Open())) w.Write("text of " + name);
            return ms.ToArray();
        }

        static void TestABConfig()
        {
            // loadType is set during the scene build, before GameConfig wakes. Afterward ui holds
            // hello and bye, and fx holds spark.
            UnityHost.BuildScene("config", root => root.AddComponent<GameConfig>().loadType = TorroNia.PD.ELoadType.TestAB);
            Directory.CreateDirectory(ResourcesMa.TestABPath);
            File.WriteAllBytes(ResourcesMa.TestABPath + "ui", Bundle("hello", "bye"));
            File.WriteAllBytes(ResourcesMa.TestABPath + "fx", Bundle("spark"));
        }

        [Fact]
        public void B1_Bundles_LoadStoreDeleteAndTestABMode()
        {
            TestABConfig();
            var hello = (TextAsset)ResourcesMa.LoadAB("ui", "hello");
            Assert.Equal("text of hello", hello.text);
            Assert.Equal("text of bye", ((TextAsset)ResourcesMa.LoadAB("ui", "bye")).text);
            // Loading by name alone is expected to return the very instance LoadAB stored.
            Assert.Same(hello, ResourcesMa.Load<TextAsset>("hello"));

            // Mapping the path to fx lets Load find spark by path. The callback is expected to get
            // the same asset, and fx to be recorded in abDic.
            ResourcesMa.globalPathABDic["Data/spark.txt"] = "fx";
            TextAsset called = null;
            var spark = ResourcesMa.Load<TextAsset>("Data/spark.txt", t => called = t);
            Assert.Equal("text of spark", spark.text);
            Assert.Same(spark, called);
            Assert.True(ResourcesMa.abDic.ContainsKey("fx"));
            Assert.Null(ResourcesMa.Load<TextAsset>("Data/none.txt"));

            // Deleting ui is expected to destroy hello (it now equals null under Unity's
            // destroyed-object equality) and to empty allObjectDic. The bundle can still be loaded
            // again afterward.
            ResourcesMa.DeleteMemoryAB("ui");
            Assert.True(hello == null);
            Assert.Empty(ResourcesMa.allObjectDic);
            Assert.Equal("text of hello", ((TextAsset)ResourcesMa.LoadAB("ui", "hello")).text);
        }

        [Fact]
        public void B1_GameConfigLoadAB_NotifiesAfterEveryAssetIsStored()
        {
            TestABConfig();
            string[] storedAtEvent = null;
            // The handler snapshots the stored keys at the moment the event fires, so the
            // assertion shows every asset was stored before notification, even with missing
            // failing in between.
            EventMa.Register(ABLoadCompleteArgs.EventId, () => storedAtEvent = ResourcesMa.allObjectDic.Keys.OrderBy(k => k).ToArray());
            GameConfig.I.LoadAB(new[] { "ui", "missing", "fx" });
            Assert.True(UnityHost.RunUntil(() => storedAtEvent != null, 100));
            // The failing bundle is expected to log an error with its full path without stopping
            // the others.
            Assert.Contains(logs, l => l.type == LogType.Error && l.text == "加载出错: " + ResourcesMa.TestABPath + "missing");
            Assert.Equal(new[] { "bye.txt", "hello.txt", "spark.txt" }, storedAtEvent);
            Assert.Equal(new[] { "bye.txt", "hello.txt" }, ResourcesMa.memoryABNameDic["ui"].pathList.OrderBy(p => p));
        }

        static string Line(string root, string name)
        {
            // A version line is name, lower-case MD5 hex and byte length joined by colons, the
            // format BuildVersion is expected to write.
            byte[] bytes = File.ReadAllBytes(root + name);
            return name + ":" + string.Concat(MD5.HashData(bytes).Select(b => b.ToString("x2"))) + ":" + bytes.Length;
        }

        [Fact]
        public void B2_BuildVersion_FullThenUpdate()
        {
            string root = ABPath.GetPath();
            if (Directory.Exists(root)) Directory.Delete(root, true);
            Directory.CreateDirectory(root);
            File.WriteAllText(root + "ui", "abc");
            File.WriteAllText(root + "fx", "fx bytes");
            ABVersion.BuildVersion();
            // A second full build is expected to rewrite the list, not add duplicate lines.
            ABVersion.BuildVersion();
            Assert.Equal(new[] { Line(root, "fx"), Line(root, "ui") }, File.ReadAllLines(ABVersion.versionFilePath).OrderBy(l => l));

            string oldFx = Line(root, "fx");
            File.WriteAllText(root + "ui", "changed");
            File.WriteAllText(root + "fx", "changed but not listed");
            File.WriteAllText(root + "new", "n");
            // Only listed files are rehashed. UI in upper case is expected to match the ui file,
            // fx keeps its old line though its bytes changed, and new is appended as the third
            // line.
            ABVersion.BuildVersion(new List<string> { "UI", "new" });
            var lines = File.ReadAllLines(ABVersion.versionFilePath);
            Assert.Equal(3, lines.Length);
            Assert.Contains(oldFx, lines);
            Assert.Contains(Line(root, "ui"), lines);
            Assert.Equal(Line(root, "new"), lines[2]);
        }

        [Fact]
        public void B3_CheckVersionAndDown_FetchOnlyChangedFiles()
        {
            var version = new GameObject("down").AddComponent<DownMaMono>();
            // Before any check the local version is expected at its defaults, 1 and unity.
            Assert.Equal(1f, DownMaMono.localVersion.Version);
            Assert.Equal("unity", DownMaMono.localVersion.AssetPath);

            string persistent = Application.persistentDataPath + "/";
            foreach (var f in new[] { "server.txt", "mapAsset.txt", "fx", "new" }) File.Delete(persistent + f);
            File.WriteAllText(persistent + "mapAsset.txt", "ui:aaa\nfx:bbb\n");
            bool checkedLocal = false;
            DownMaMono.OnCheckLocalVersion += () => checkedLocal = true;
            version.StartCoroutine(DownMaMono.CheckVersion());
            // Each frame sleeps 2 ms, giving real time to work that the simulated clock does not
            // drive.
            Assert.True(UnityHost.RunUntil(() => { System.Threading.Thread.Sleep(2); return checkedLocal; }, 1000));
            Assert.Equal(new Dictionary<string, string> { { "ui", "aaa" }, { "fx", "bbb" } }, DownMaMono.localAssetMap);

            // The server reports version 2, so the map and bundles are served under /2/. ui's hash
            // is unchanged, fx's goes from bbb to ccc, and new is absent locally.
            var served = new Dictionary<string, byte[]>
            {
                { "/unity/server.txt", Encoding.UTF8.GetBytes("Version:2\r\nAssetPath:unity") },
                { "/2/mapAsset.txt", Encoding.UTF8.GetBytes("ui:aaa\r\nfx:ccc\r\nnew:ddd\r\n") },
                { "/2/fx", Bundle("spark") }, { "/2/new", Bundle("fresh") }, { "/2/ui", Bundle("hello") },
            };
            var requested = new List<string>();
            using var http = Serve((path, body) =>
            {
                lock (requested) requested.Add(path);
                // Bodies are matched by path suffix; an unknown path gets null.
                return served.FirstOrDefault(s => path.EndsWith(s.Key)).Value;
            }, out string url);
            DownMaMono.serverUrl = url + "unity/server.txt";
            DownMaMono.serverUnityUrl = url + "unity/";
            var bundles = new Dictionary<string, AssetBundle>();
            DownMaMono.OnFileComplete += (name, ab) => bundles[name] = ab;

            version.StartCoroutine(DownMaMono.Down());
            Assert.True(UnityHost.RunUntil(() => { System.Threading.Thread.Sleep(2); return logs.Any(l => l.text.StartsWith("下载完毕")); }, 3000));
            // Only fx and new are expected to be fetched, since ui's hash matches. The local map
            // is then rewritten with the server's entries, CRLF-separated and ending in a line
            // break.
            Assert.Equal(new[] { "fx", "new" }, requested.Where(p => !p.EndsWith(".txt")).Select(Path.GetFileName).OrderBy(p => p));
            Assert.Equal("fx", bundles["fx"].name);
            Assert.Equal("spark.txt", bundles["fx"].GetAllAssetNames().Single());
            Assert.True(File.Exists(persistent + "new"));
            Assert.Equal(new[] { "ui:aaa", "fx:ccc", "new:ddd", "" }, File.ReadAllText(persistent + "mapAsset.txt").Split("\r\n"));
        }
    }
}
