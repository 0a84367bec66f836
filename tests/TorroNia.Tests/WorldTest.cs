using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using TorroNia;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TorroNia.Tests
{
    /// <summary>Each test starts from a reset world, an empty event hub and emptied static managers (UI, pop text, audio, resources, download), and can read the log.</summary>
    public abstract class WorldTest : IDisposable
    {
        protected readonly List<(string text, LogType type)> logs = new List<(string, LogType)>();

        protected WorldTest()
        {
            UnityHost.Reset();
            EventMa.Clear();
            Application.logMessageReceived += OnLog;
            ResourcesMa.loadType = TorroNia.PD.ELoadType.Resource;
            foreach (var type in new[] { typeof(UIMa), typeof(UIBasicsMa), typeof(UIPop), typeof(AudioMa), typeof(ResourcesMa), typeof(DownMaMono) })
                foreach (var f in type.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static))
                    if (f.GetValue(null) is System.Collections.IEnumerable && f.FieldType != typeof(string)) f.FieldType.GetMethod("Clear").Invoke(f.GetValue(null), null);
                    else if (f.FieldType == typeof(bool) || typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) f.SetValue(null, f.FieldType == typeof(bool) ? false : null);
        }

        void OnLog(string condition, string stackTrace, LogType type) => logs.Add((condition, type));

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
        }

        /// <summary>A small HTTP server on 127.0.0.1, on a port found free: answer gets each request's path and body and gives the reply's body, or null for 404.</summary>
        protected static HttpListener Serve(Func<string, string, byte[]> answer, out string url)
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            var http = new HttpListener();
            http.Prefixes.Add(url);
            http.Start();
            Task.Run(() =>
            {
                while (http.IsListening)
                {
                    var ctx = http.GetContext();
                    var body = answer(ctx.Request.Url.AbsolutePath, new StreamReader(ctx.Request.InputStream).ReadToEnd());
                    ctx.Response.StatusCode = body == null ? 404 : 200;
                    if (body != null) ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            });
            return http;
        }

        /// <summary>Builds the start scene as the example does and runs it until the framework is initialised.</summary>
        protected static TorroNia.Example.ExampleFrameWork StartFramework(Action<GameObject> addMore = null)
        {
            bool done = false;
            EventMa.Register(TorroNiaInitArgs.EventId, () => done = true);
            TorroNia.Example.ExampleFrameWork frame = null;
            UnityHost.BuildScene("GameRoot", root =>
            {
                root.AddComponent<GameConfig>().loadType = TorroNia.PD.ELoadType.Resource;
                frame = root.AddComponent<TorroNia.Example.ExampleFrameWork>();
                root.AddComponent<GameMain>();
                addMore?.Invoke(root);
            });
            Assert.True(UnityHost.RunUntil(() => done, 2000));
            return frame;
        }
    }
}
