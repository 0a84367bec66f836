using System;
using System.Collections.Generic;
using System.Reflection;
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
            ((System.Collections.IDictionary)typeof(EventMa).GetField("eventMap", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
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
