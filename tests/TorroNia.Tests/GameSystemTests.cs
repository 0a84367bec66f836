/*
 * Checks game systems on top of the framework: scene loading with its start and end events and
 * level objects, scene-name lookups, object pools, item filters, function switches, branching
 * dialogs, the guide panel and ECS lookups. Scene tests register fake scenes with `UnityHost`,
 * each building a `LevelMaMono`, then drive the loader's coroutine frame by frame. The fixture
 * types give pools, systems and data holders something concrete to find.
 */
using System.Collections.Generic;
using System.Linq;
using TorroNia;
using TorroNia.ECS;
using UnityEngine;
using Xunit;

namespace TorroNia.Tests
{
    /// <summary>
    /// Counts the pool's init and release callbacks so G2 can check each one runs once per round.
    /// </summary>
    public class PooledThing : MonoBehaviour, IPoolObjectBase
    {
        public int inits, uninits;
        public void PoolInitObject() => inits++;
        public void PoolUnInitObject() => uninits++;
    }
    public class HpSystem : USystemMono { }
    /// <summary>
    /// `hp` starts at 5 so G7 can tell a found `HpData` from a default.
    /// </summary>
    public class HpData : BaseDataPOD { public int hp = 5; }

    public class GameSystemTests : WorldTest
    {
        [Fact]
        public void G1_LoadScene_FiresEndAndLevelStarts()
        {
            int start = 0, end = 0;
            EventMa.Register(StartLoadSceneArgs.EventId, () => start++);
            EventMa.Register(EndLoadEndSceneArgs.EventId, () => end++);
            foreach (var scene in new[] { "scenes_02", "scenes_03" })
                UnityHost.RegisterScene(scene, () => new GameObject("level").AddComponent<LevelMaMono>());
            var frame = StartFramework();
            var old = new GameObject("old");

            // Loading a scene destroys the plain `old` object but keeps the framework, fires the
            // start and end events once each, and sets the current level to 1.
            frame.StartCoroutine(Singleton<SceneMa>.I.LoadScene("scenes_02"));
            Assert.True(UnityHost.RunUntil(() => end == 1, 10));
            Assert.Equal(1, start);
            Assert.True(old == null);
            Assert.True(frame != null);
            Assert.Equal(1, Singleton<SceneMa>.I.GetCurLevel());
            Assert.True(SceneMa.HasScene("scenes_02"));

            // Reloading the current scene finishes inside `StartCoroutine` itself, so `end` is
            // already 2 without stepping any frames.
            frame.StartCoroutine(Singleton<SceneMa>.I.LoadScene("scenes_02"));
            Assert.Equal(2, end);

            UnityHost.Step();
            var firstLevel = LevelMaMono.I;
            frame.StartCoroutine(Singleton<SceneMa>.I.LoadScene("scenes_03"));
            // Switching to another scene destroys the first level object and leaves an initialised
            // new one, with nothing logged above plain messages.
            Assert.True(UnityHost.RunUntil(() => end == 3, 10));
            UnityHost.Step();
            Assert.True(firstLevel == null);
            Assert.True(LevelMaMono.I.IsInit);
            Assert.DoesNotContain(logs, l => l.type != LogType.Log);
            var spawned = LevelMaMono.I.InstanceObj(new GameObject("enemy"));
            // Objects made through the level are parented under the framework's entity root.
            Assert.Same(frame.entity, spawned.transform.parent);
        }

        [Fact]
        public void G1_LevelNamesAndNumbers()
        {
            var sm = Singleton<SceneMa>.I;
            Assert.Equal("System", sm.GetSceneName(sm.GetLevel("System")));
            // An unknown name gives level 0 and an unknown level gives an empty name; each miss
            // logs one error, two in all.
            Assert.Equal(0, sm.GetLevel("nowhere"));
            Assert.Equal(string.Empty, sm.GetSceneName(9));
            Assert.Equal(2, logs.Count(l => l.type == LogType.Error));
        }

        [Fact]
        public void G2_Pools_ReuseAndRecycleAfterClear()
        {
            var plain = new Pool<string>();
            // Recycling the same item twice stores it once. `Spawn` on an empty pool gives null.
            plain.Recycle("a");
            plain.Recycle("a");
            Assert.Equal(1, plain.HasCount());
            Assert.Equal("a", plain.Spawn());
            Assert.Null(plain.Spawn());

            var pool = new GameObjectPool<PooledThing> { duplicate = new GameObject("thing").AddComponent<PooledThing>() };
            var one = pool.Spawn();
            // A recycled object is deactivated and parented under `pool.root`, and the next
            // `Spawn` returns the same object. After one create, one recycle and one reuse, each
            // callback has run once.
            pool.Recycle(one);
            Assert.False(one.gameObject.activeSelf);
            Assert.Same(pool.root.transform, one.transform.parent);
            Assert.Same(one, pool.Spawn());
            Assert.Equal(1, one.inits);
            Assert.Equal(1, one.uninits);

            pool.Clear();
            UnityHost.Step();
            // After `Clear`, recycling no longer keeps the object: it is destroyed by the
            // following frame.
            pool.Recycle(one);
            UnityHost.Step();
            Assert.True(one.gameObject == null);
        }

        [Fact]
        public void G3_Items_FiltersCombine()
        {
            var items = Singleton<ItemMa>.I;
            items.TestInit();
            // Filters combine, so only items with config 101 that are also bound count. An empty
            // filter returns all four items from `TestInit`.
            Assert.Equal(2, items.Get(new Dictionary<int, object> { { EItemSearch.ConfigId, 101 }, { EItemSearch.Bind, true } }).Count);
            Assert.Single(items.Get(new Dictionary<int, object> { { EItemSearch.TimeType, TimelimitEnum.PastDue } }));
            Assert.Equal(4, items.Get(new Dictionary<int, object>()).Count);
        }

        [Fact]
        public void G4_OpenFunctions()
        {
            OpenFunctionMa.Clear();
            OpenFunctionMa.Add(new OpenFunctionPOD { type = 1, isOpen = false });
            // Only known types change state: type 2 stays closed after `SetFunctionState` and the
            // not-found message is logged.
            OpenFunctionMa.SetFunctionState(1, true);
            Assert.True(OpenFunctionMa.IsOpen(1));
            Assert.False(OpenFunctionMa.IsOpen(2));
            OpenFunctionMa.SetFunctionState(2, true);
            Assert.False(OpenFunctionMa.IsOpen(2));
            Assert.Contains(logs, l => l.text == "没有找到功能类型");
        }

        [Fact]
        public void G5_Dialog_BranchesByChoiceAndEnds()
        {
            var dm = new DialogMa();
            dm.Init(new List<DialogMeta>
            {
                new DialogMeta { Id = 1, GroupId = 9, Text = "hi", NextId = 2 },
                new DialogMeta { Id = 1, GroupId = 9, Text = "bye", NextId = 3 },
                new DialogMeta { Id = 2, GroupId = 9, Text = "two", NextId = 0 },
                new DialogMeta { Id = 3, GroupId = 9, Text = "three", NextId = 7 },
            });
            // Two entries share Id 1 in group 9. `GetAll` counts three, and the starting dialog
            // offers those two entries as choices.
            Assert.Equal(3, dm.GetAll(9).Count);
            Assert.Equal(2, dm.StartDialog(9).DialogList.Count);
            // Choice 1 follows the second Id-1 entry to Id 3. Its `NextId` 7 matches nothing, so
            // the next call returns null.
            Assert.Equal(3, dm.NextDialog(1).Id);
            Assert.Null(dm.NextDialog());
            dm.StartDialog(9);
            // Choice 0 follows the first entry to Id 2, whose `NextId` 0 ends the dialog. An
            // unknown group gives null.
            Assert.Equal(2, dm.NextDialog(0).Id);
            Assert.Null(dm.NextDialog());
            Assert.Null(dm.GetAll(5));
        }

        [Fact]
        public void G6_Guide_ShowsPanelThenWaitsForEvent()
        {
            StartFramework();
            var prefab = UnityHost.Prefab("UIGuide");
            var guidePrefab = prefab.AddComponent<UIGuide>();
            guidePrefab.backgroundMask = new GameObject("mask");
            guidePrefab.backgroundMask.transform.SetParent(prefab.transform);
            UnityHost.Provide("UI/UIGuide", prefab);
            UIMa.AddUIInfo(1, "UI/UIGuide");
            // Registers a recording UI for id 2 named `Bag`, so the address below can reach it.
            RecordingUI.Provide(2, "Bag");
            var guide = UIMa.ShowUI<UIGuide>(1);
            // Showing the guide panel hides its background mask.
            Assert.False(guide.backgroundMask.activeSelf);

            Singleton<GuideMa>.I.curGuide = new GuideItem { eventId = 7 };
            // The text after the comma in the address is passed to the found UI as its refresh
            // argument.
            guide.FindTransformByAddress("Main/Bag,open", null);
            Assert.Equal("open", UIMa.GetUIBase<RecordingUI>(2).refreshed.Single());
            // `waitEvent` is private, so reflection reads it. Right after the event it is true,
            // and one frame later it has cleared.
            var waitEvent = typeof(UIGuide).GetField("waitEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            UnityHost.Step(3);
            EventMa.Notify(StartLoadSceneArgs.EventId);
            Assert.True((bool)waitEvent.GetValue(guide));
            UnityHost.Step();
            Assert.False((bool)waitEvent.GetValue(guide));

            Singleton<GuideMa>.I.curGroup = new GuideItemGroup(new List<GuideItem> { Singleton<GuideMa>.I.curGuide });
            // `GetCur(0)` returns the first guide in the current group.
            Assert.Same(Singleton<GuideMa>.I.curGuide, Singleton<GuideMa>.I.GetCur(0));
        }

        [Fact]
        public void G7_G8_EcsLookupsAndData()
        {
            var e = new UEntity();
            e.components.Add(new UHPComponent());
            e.systemList.Add(new USystem());
            var go = new GameObject("e");
            e.monoList.Add(go.AddComponent<HpSystem>());
            // Each lookup searches its own list on the entity: components, plain systems and
            // MonoBehaviour systems.
            Assert.NotNull(e.GetComponent<UHPComponent>());
            Assert.NotNull(e.GetUSystem<USystem>());
            Assert.NotNull(e.GetUSystemMono<HpSystem>());

            var holder = go.AddComponent<BaseDataMB>();
            holder.data = new HpData();
            Assert.Equal(5, holder.GetData<HpData>().hp);
            holder.data = new BaseDataPOD();
            // `GetData<T>` returns null when the stored data is not of the requested type.
            Assert.Null(holder.GetData<HpData>());
        }
    }
}
