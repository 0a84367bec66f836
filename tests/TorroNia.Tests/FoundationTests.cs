/*
 * Covers framework startup and the services it brings up: child objects, manager init and the
 * events fired after it, system managers in queued and plain modes with a timeout, startup-asset
 * reading, singletons, the event hub, recorded and reported logs, and resource loading. The small
 * fixture types stand in for managers, singletons and event listeners. Most tests build the
 * framework with `StartFramework` from `WorldTest` and advance frames with `UnityHost` until the
 * framework's callbacks fire. Error reporting goes to a local HTTP endpoint, so its checks poll
 * with short sleeps.
 */
using System;
using System.Linq;
using TorroNia;
using TorroNia.Example;
using UnityEngine;
using Xunit;

namespace TorroNia.Tests
{
    /// <summary>An IMa that reports ready in Start (plain mode) or when Init is called (queued mode).</summary>
    public class ReadyMa : MonoBehaviour, IMa
    {
        /// <summary>
        /// When set before the first frame, `Start` marks the manager ready by itself, so the
        /// framework never needs to call `Init`.
        /// </summary>
        public bool readyInStart;
        /// <summary>
        /// Counts `Init` calls so tests can tell whether the framework called it once or not at
        /// all.
        /// </summary>
        public int initCount;
        bool isInit;
        public bool IsInit => isInit;
        public void Init() { initCount++; isInit = true; }
        public void Release() { }
        void Start() { if (readyInStart) isInit = true; }
    }

    /// <summary>
    /// `made` counts constructor runs, so F4 can check that repeated `I` lookups build only one
    /// instance.
    /// </summary>
    public class PlainSingleton : Singleton<PlainSingleton>
    {
        public static int made;
        private PlainSingleton() { made++; }
    }

    /// <summary>
    /// A `Ma` with a private constructor, used in F4 to show that `IsInit` stays false until `Init`
    /// is called.
    /// </summary>
    public class CountMa : Ma<CountMa>
    {
        private CountMa() { }
    }

    /// <summary>
    /// `Hear` serves as an event handler on a destroyable object; the inherited `eventc` ties
    /// handlers to the listener in F5.
    /// </summary>
    public class Listener : BaseMono
    {
        public int heard;
        public void Hear() => heard++;
    }

    public class FoundationTests : WorldTest
    {
        [Fact]
        public void F1_StartUp_AssignsChildren_InitsMas_ThenFiresEvents()
        {
            var order = new System.Collections.Generic.List<string>();
            // Registered before startup so the list records the order in which the two startup
            // events fire. The second handler also records whether `EffectMa` was already on the
            // effect child at that moment.
            EventMa.Register(GameInitArgs.EventId, () => order.Add("game"));
            EventMa.Register(TorroNiaInitArgs.EventId, () => order.Add("torronia:" + (GameFrameWorkMa.I.effect.GetComponent<EffectMa>() != null)));
            ReadyMa extra = null;
            var frame = StartFramework(root =>
            {
                extra = root.AddComponent<ReadyMa>();
                // Runs during setup, before the framework starts, so the extra `ReadyMa` gets its
                // `Init` from the framework. The load type set here must show up afterwards on
                // `ResourcesMa`.
                root.GetComponent<GameConfig>().loadType = TorroNia.PD.ELoadType.TestAB;
            });

            Assert.Equal(new[] { "effect", "entity", "main" }, new[] { frame.effect.name, frame.entity.name, frame.main.name });
            Assert.Same(frame.transform, frame.effect.parent);
            Assert.Equal(1, extra.initCount);
            Assert.Contains(frame.maList, m => m is GameConfig);
            Assert.Equal(new[] { "game", "torronia:True" }, order);
            Assert.Equal(TorroNia.PD.ELoadType.TestAB, ResourcesMa.loadType);
            Assert.NotNull(frame.effect.GetComponent<EffectMa>());
            Assert.NotNull(frame.main.GetComponent<GameSpeedMB>());
        }

        [Fact]
        public void F2_SystemManagers_QueuedAndPlain_BothComplete()
        {
            var frame = StartFramework();

            // In queued mode, two `AddMB` calls with the same name share one holder GameObject,
            // and the framework calls `Init` on each component once.
            frame.PrepareSystem(true);
            frame.AddMB<ReadyMa>("sys");
            frame.AddMB<ReadyMa>("sys");
            bool queuedDone = false;
            frame.CheckSystemInit(() => queuedDone = true);
            // `RunUntil` advances up to 600 frames and returns false if the flag never flips.
            Assert.True(UnityHost.RunUntil(() => queuedDone, 600));
            var holder = frame.systemMaList.Cast<ReadyMa>().Select(m => m.gameObject).Distinct().Single();
            Assert.Equal(2, holder.GetComponents<ReadyMa>().Length);
            Assert.All(frame.systemMaList.Cast<ReadyMa>(), m => Assert.Equal(1, m.initCount));

            // Switching to plain mode empties `systemMaList`. The manager then reports ready from
            // `Start`, and `initCount` stays 0.
            frame.PrepareSystem(false);
            Assert.Empty(frame.systemMaList);
            frame.AddMB<ReadyMa>("plain");
            ((ReadyMa)frame.systemMaList[0]).readyInStart = true;
            bool plainDone = false;
            frame.CheckSystemInit(() => plainDone = true);
            Assert.True(UnityHost.RunUntil(() => plainDone, 600));
            Assert.Equal(0, ((ReadyMa)frame.systemMaList[0]).initCount);

            var plainHolder = ((ReadyMa)frame.systemMaList[0]).gameObject;
            // The removal is deferred, so one more frame is needed before the component is gone.
            // The queued holder keeps both of its components.
            frame.RemoveMB<ReadyMa>("plain");
            UnityHost.Step();
            Assert.Null(plainHolder.GetComponent<ReadyMa>());
            Assert.Equal(2, holder.GetComponents<ReadyMa>().Length);
        }

        [Fact]
        public void F2_PlainCheck_GivesUpAfterTimeout_EachRunWithItsOwnBudget()
        {
            var frame = StartFramework();
            frame.PrepareSystem(false);
            frame.AddMB<ReadyMa>("late");
            bool lateDone = false;
            frame.CheckSystemInit(() => lateDone = true);
            // Readiness arrives only after 120 frames, and the check must still be polling then,
            // finishing within 60 more frames.
            UnityHost.Step(120);
            ((ReadyMa)frame.systemMaList[0]).Init();
            Assert.True(UnityHost.RunUntil(() => lateDone, 60));

            frame.PrepareSystem(false);
            frame.AddMB<ReadyMa>("never");
            bool done = false;
            // A manager that never gets ready still ends the check: the callback fires after about
            // 6 s and an error is logged. The timer starts fresh for this second run even though
            // the first run used up time.
            float start = Time.time;
            frame.CheckSystemInit(() => done = true);
            Assert.True(UnityHost.RunUntil(() => done, 2000));
            Assert.InRange(Time.time - start, 5.9f, 7f);
            Assert.Contains(logs, l => l.type == LogType.Error && l.text.StartsWith("not init Ma"));
        }

        [Fact]
        public void F2_AddComponentOne_AddsOnce()
        {
            var frame = StartFramework();
            var go = new GameObject("holder");
            // Calling twice leaves a single component, so `AddComponentOne` adds only when none is
            // present.
            frame.AddComponentOne<ReadyMa>(go);
            frame.AddComponentOne<ReadyMa>(go);
            Assert.Single(go.GetComponents<ReadyMa>());
        }

        [Fact]
        public void F3_StartupAsset_IsReadBeforeTheScene()
        {
            // Runs the assembly's startup-hooked methods by hand, as the engine would before the
            // first scene, and expects the asset-reading log line.
            UnityHost.RunStartupMethods(typeof(InitTorroNia).Assembly);
            Assert.Contains(logs, l => l.text == "InitTorroNiaAsset");
        }

        [Fact]
        public void F4_Singletons_OneInstanceEach()
        {
            Assert.Same(Singleton<PlainSingleton>.I, Singleton<PlainSingleton>.I);
            Assert.Equal(1, PlainSingleton.made);
            Assert.False(CountMa.I.IsInit);
            CountMa.I.Init();
            Assert.True(CountMa.I.IsInit);

            var frame = StartFramework();
            Assert.Same(frame, GameFrameWorkMa.I);
            Assert.True(GameConfig.I.IsInit);
            // `DestroyImmediate` removes the frame at once, after which `GameConfig.I` reads as
            // null.
            GameObject.DestroyImmediate(frame.gameObject);
            Assert.Null(GameConfig.I);
        }

        [Fact]
        public void F5_EventHub_PassesArguments()
        {
            string got = null;
            // The four-argument form passes each value through; the float and bool print as `2.5`
            // and `True`.
            EventMa.Register<int, string, float, bool>(7, (a, b, c, d) => got = $"{a}{b}{c}{d}");
            EventMa.Notify(7, 1, "x", 2.5f, true);
            Assert.Equal("1x2.5True", got);

            int count = 0;
            Action one = () => count++;
            EventMa.Register(8, one);
            // The same delegate registered twice fires twice. `Unregister` removes one copy, so
            // the counts are 2 + 1 = 3.
            EventMa.Register(8, one);
            EventMa.Notify(8);
            EventMa.Unregister(8, one);
            EventMa.Notify(8);
            Assert.Equal(3, count);
        }

        [Fact]
        public void F5_MismatchedHandlerIsDropped_DestroyedTargetPruned()
        {
            int heard = 0;
            EventMa.Register(9, () => heard++);
            // A handler whose signature differs from what id 9 already holds is refused with an
            // error log, so `Notify` adds 1, not 101.
            EventMa.Register<int>(9, x => heard += 100);
            Assert.Contains(logs, l => l.type == LogType.Error && l.text == "AddEvent == null, id is 9");

            var listener = new GameObject("l").AddComponent<Listener>();
            EventMa.Register(9, listener.Hear);
            // The listener is destroyed immediately, so its handler's target reads as null.
            // `Notify` skips it with a warning instead of calling it.
            GameObject.DestroyImmediate(listener.gameObject);
            EventMa.Notify(9);
            Assert.Equal(1, heard);
            Assert.Contains(logs, l => l.type == LogType.Warning && l.text.StartsWith("gateList[i].Target == null"));
        }

        [Fact]
        public void F5_OwnerHandlersGoWhenDestroyed()
        {
            var listener = new GameObject("l").AddComponent<Listener>();
            // `RegisterEvent` on the component's own event holder ties the handler to the
            // listener. After `Destroy` and one frame, only the newly added handler runs.
            listener.eventc.RegisterEvent(10, listener.Hear);
            EventMa.Notify(10);
            GameObject.Destroy(listener.gameObject);
            UnityHost.Step();
            int other = 0;
            EventMa.Register(10, () => other++);
            EventMa.Notify(10);
            Assert.Equal(1, listener.heard);
            Assert.Equal(1, other);
        }

        [Fact]
        public void F6_Logging_RecordsAsSwitched_AndReportsEachDistinctErrorOnce()
        {
            UnityHost.RunStartupMethods(typeof(PLDebug).Assembly);
            PLDebug.mLogList.Clear();
            // With logs recorded and warnings not, only `kept` reaches `mLogList`; each entry
            // starts with the message text.
            PLDebug.recordLog = true;
            PLDebug.recordWarning = false;
            PLDebug.Log("kept");
            PLDebug.LogWarning("skipped");
            PLDebug.recordLog = false;
            Assert.Single(PLDebug.mLogList);
            Assert.StartsWith("kept", PLDebug.mLogList[0]);

            var reports = new System.Collections.Generic.List<string>();
            // Serves a local endpoint and writes its address into `PLDebug.url`. The handler runs
            // off the main thread, so every access to `reports` is locked. A report with no stack
            // trace is recorded as `no stack`, so the final list shows none arrived without one.
            using var http = Serve((path, body) =>
            {
                var report = JsonUtility.FromJson<DebugDataEx>(body);
                lock (reports) reports.Add(string.IsNullOrEmpty(report.stackTrace) ? "no stack" : report.context);
                return new byte[0];
            }, out PLDebug.url);
            // `report A` is logged twice but must arrive once, as the final sorted comparison
            // shows.
            foreach (var text in new[] { "report A", "report A", "report B" }) PLDebug.LogError(text);
            // Sleeps a little each frame so the server thread has time to receive the posts.
            Assert.True(UnityHost.RunUntil(() => { System.Threading.Thread.Sleep(5); lock (reports) return reports.Contains("report B") && reports.Contains("report A"); }, 500));
            PLDebug.LogError("last report");
            Assert.True(UnityHost.RunUntil(() => { System.Threading.Thread.Sleep(5); lock (reports) return reports.Contains("last report"); }, 500));
            // Cleared so later tests send no reports to the closed endpoint.
            PLDebug.url = null;
            Assert.Equal(new[] { "last report", "report A", "report B" }, reports.OrderBy(r => r));
        }

        [Fact]
        public void F7_ResourceMode_StripsExtension_InstantiatesAndCallsBack()
        {
            ResourcesMa.loadType = TorroNia.PD.ELoadType.Resource;
            ResourcesMa.isResourcesAsync = false;
            TextAsset called = null;
            // In Resource mode with synchronous loading the extension is dropped from the path.
            // The callback receives the same object the call returns.
            var text = ResourcesMa.Load<TextAsset>("TorroNiaAsset.txt", t => called = t);
            Assert.Contains("UIDefineClass=", text.text);
            Assert.Same(text, called);

            var prefab = UnityHost.Prefab("Cube");
            prefab.transform.position = new Vector3(5, 0, 0);
            UnityHost.Provide("Prefabs/Cube", prefab);
            // Passing `true` returns an instance rather than the prefab. The test expects the
            // instance at the origin, not at the prefab's x = 5.
            var clone = ResourcesMa.Load<GameObject>("Prefabs/Cube.prefab", true);
            Assert.NotSame(prefab, clone);
            Assert.Equal(Vector3.zero, clone.transform.position);

            // A missing asset returns null and logs an error. `RBasicMa.Load` takes the path
            // without an extension.
            Assert.Null(ResourcesMa.Load<TextAsset>("nothing.txt"));
            Assert.Contains(logs, l => l.type == LogType.Error && l.text.StartsWith("资源没有找到:nothing"));
            Assert.Null(RBasicMa.Load<TextAsset>("nothing"));
            Assert.NotNull(RBasicMa.Load<TextAsset>("TorroNiaAsset"));
        }

        [Fact]
        public void F7_AsyncLoad_ReachesCallbackThroughCoroutineTool()
        {
            ResourcesMa.loadType = TorroNia.PD.ELoadType.Resource;
            ResourcesMa.isResourcesAsync = true;
            try
            {
                TextAsset got = null;
                // With async loading the call returns null at once, and the asset arrives through
                // the callback within 10 frames. The static flag is reset in `finally` so later
                // tests load synchronously.
                Assert.Null(ResourcesMa.Load<TextAsset>("TorroNiaAsset.txt", t => got = t));
                Assert.True(UnityHost.RunUntil(() => got != null, 10));
                Assert.Contains("UIDefineClass=", got.text);
            }
            finally { ResourcesMa.isResourcesAsync = false; }
        }
    }
}
