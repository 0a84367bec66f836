/*
 * Tests the screen managers, pointer and toggle listeners, list and text helpers, pop-up texts,
 * localised text, red-dot receivers, click-through masks and the automatic UI tester. RecordingUI
 * and ShopUI count what their manager passes them, so each test can assert the order of show,
 * refresh, close and destroy calls. Screens come from prefabs registered with UnityHost.Provide
 * under a "UI/" path, and tests that use UIMa call StartFramework first. Destruction is deferred,
 * so tests call UnityHost.Step before checking, through Unity's overloaded ==, that an object has
 * gone.
 */
using System.Collections.Generic;
using System.Linq;
using TorroNia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace TorroNia.Tests
{
    /// <summary>A screen that records what the managers hand it.</summary>
    public class RecordingUI : BaseUI
    {
        /// <summary>
        /// Event id the screen subscribes to in OnInit; U1 notifies it to show that a re-created
        /// screen registers again.
        /// </summary>
        public const int HeardEventId = 500;
        /// <summary>
        /// Returned from OnInit; false lets U1 exercise the failed-init path.
        /// </summary>
        public bool initResult = true;
        public List<object> refreshed = new List<object>();
        public int closed, heard;
        public override bool OnInit(object arg)
        {
            eventc.RegisterEvent(HeardEventId, () => heard++);
            return initResult;
        }
        public override void OnRefreshUI(object arg) => refreshed.Add(arg);
        public override void OnCloseUI() => closed++;

        /// <summary>Provides a prefab with this screen under "UI/name" and registers it in UIMa.</summary>
        public static RecordingUI Provide(int id, string name, System.Action<RecordingUI> setup = null)
        {
            // setup runs on the prefab before it is registered, so screens shown from it start
            // with the changed fields, as U1's mask and U9's layer show.
            var prefab = UnityHost.Prefab(name);
            prefab.AddComponent<RectTransform>();
            var ui = prefab.AddComponent<RecordingUI>();
            setup?.Invoke(ui);
            UnityHost.Provide("UI/" + name, prefab);
            UIMa.AddUIInfo(id, "UI/" + name);
            return ui;
        }
    }

    /// <summary>
    /// Basic-manager screen that logs refresh arguments and counts closes.
    /// </summary>
    public class ShopUI : BaseBasicsUI
    {
        public List<object> refreshed = new List<object>();
        public int closed;
        public override void OnUIRefresh(object arg) => refreshed.Add(arg);
        public override void OnUIClose() => closed++;
    }

    public class UITests : WorldTest
    {
        /// <summary>
        /// Transform already exists on every GameObject and cannot be added again, so GetComponent
        /// is tried first; types such as Text are added.
        /// </summary>
        static T Child<T>(Transform parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        [Fact]
        public void U1_Screens_ShowRefreshCloseDestroy()
        {
            StartFramework();
            // isMask on the prefab gives the shown screen an Image as its first child.
            RecordingUI.Provide(1, "Bag", ui => ui.isMask = true);
            var bag = UIMa.ShowUI<RecordingUI>(1, "a");
            // A default-layer screen goes under the Default node with sorting order 1000; a Popup
            // screen in the next test gets 2000.
            Assert.Equal("Default", bag.transform.parent.name);
            Assert.Equal(1000, bag.GetComponent<Canvas>().sortingOrder);
            Assert.NotNull(bag.transform.GetChild(0).GetComponent<Image>());
            // Showing by name returns the same live instance and passes its argument to
            // OnRefreshUI, as the id lookup does.
            Assert.Same(bag, UIMa.ShowUI("Bag", "b"));
            UIMa.RefreshUI(1, "c");
            Assert.Equal(new object[] { "a", "b", "c" }, bag.refreshed);

            // Closing hides without destroying: the manager reports it hidden, OnCloseUI runs
            // once, and showing again reuses the instance.
            bag.CloseUI();
            Assert.False(UIMa.IsShowUI(1));
            Assert.Equal(1, bag.closed);
            Assert.Same(bag, UIMa.ShowUI(1));
            Assert.True(UIMa.IsShowUI(1));

            int clicks = 0;
            // AddEventTrigger puts an EventTrigger on the object, and its callback runs when that
            // trigger receives a click.
            BaseUI.AddEventTrigger(bag.gameObject, EventTriggerType.PointerClick, e => clicks++);
            bag.GetComponent<EventTrigger>().OnPointerClick(new PointerEventData(null));
            Assert.Equal(1, clicks);

            // DestroyUI drops the screen from the manager at once, but the object goes only after
            // the next Step, when the old reference compares equal to null.
            bag.DestroyUI();
            Assert.Null(UIMa.GetUIBase<RecordingUI>(1));
            var again = UIMa.ShowUI<RecordingUI>(1);
            UnityHost.Step();
            Assert.True(bag == null);
            Assert.NotSame(bag, again);
            // Only the new instance's OnInit registration counts, so one notify leaves heard at 1.
            EventMa.Notify(RecordingUI.HeardEventId);
            Assert.Equal(1, again.heard);
        }

        [Fact]
        public void U1_Screens_UnknownFailedAndLayers()
        {
            StartFramework();
            // An id that was never registered returns null.
            Assert.Null(UIMa.ShowUI(99));
            RecordingUI.Provide(2, "Broken", ui => ui.initResult = false);
            // A screen whose OnInit returns false is not returned, its object is gone after Step,
            // and an error naming the id is logged.
            Assert.Null(UIMa.ShowUI(2));
            UnityHost.Step();
            Assert.Empty(Object.FindObjectsOfType<RecordingUI>());
            Assert.Contains(logs, l => l.type == LogType.Error && l.text.StartsWith("UI init failed : 2"));

            RecordingUI.Provide(10, "PopupScreen", ui => ui.uiLayer = UILayer.Popup);
            var popup = UIMa.ShowUI(10);
            Assert.Equal(2000, popup.GetComponent<Canvas>().sortingOrder);
            Assert.Equal("Popup", popup.transform.parent.name);
        }

        [Fact]
        public void U2_BasicScreens_ShowCloseDestroy()
        {
            // UIBasicsMa is set up through its static root and path fields; the prefab is provided
            // under path plus the screen name.
            UIBasicsMa.mUIRoot = new GameObject("root");
            UIBasicsMa.path = "UI/";
            var prefab = UnityHost.Prefab("Shop");
            prefab.AddComponent<ShopUI>();
            UnityHost.Provide("UI/Shop", prefab);

            var shop = (ShopUI)UIBasicsMa.ShowUI("Shop", 1);
            Assert.Same(UIBasicsMa.mUIRoot.transform, shop.transform.parent);
            Assert.Equal("Shop", shop.uiName);
            // UIClose only deactivates; the next ShowUI reactivates the same object and refreshes
            // it with the new argument.
            shop.UIClose();
            Assert.False(shop.gameObject.activeSelf);
            Assert.Same(shop, UIBasicsMa.ShowUI("Shop", 2));
            Assert.Equal(new object[] { 1, 2 }, shop.refreshed);

            // Destroying also runs OnUIClose, so with the earlier close the count reaches 2.
            shop.UIDestroy();
            Assert.Equal(2, shop.closed);
            // A fresh screen is built; after Step the old one is gone and only this one remains
            // under the root.
            var again = UIBasicsMa.ShowUI("Shop");
            UnityHost.Step();
            Assert.True(shop == null);
            Assert.Single(UIBasicsMa.mUIRoot.GetComponentsInChildren<ShopUI>());
            Assert.True(again != null);
        }

        [Fact]
        public void U3_PointerListener_PressLongPressAndRepeat()
        {
            var go = new GameObject("button");
            var listener = UIEventListener.Get(go);
            // Get returns the listener already on the object rather than adding a second.
            Assert.Same(listener, UIEventListener.Get(go));
            int press = 0, longPress = 0, repeat = 0;
            var seen = new List<string>();
            listener.onPress.AddListener(() => press++);
            listener.onLongPress.AddListener(() => longPress++);
            listener.onLongDurPress.AddListener(() => repeat++);
            listener.OnClick = (g, e) => seen.Add("click");
            listener.OnEnter = (g, e) => seen.Add("enter");
            listener.OnUp = (g, e) => seen.Add("up");

            listener.OnPointerEnter(null);
            listener.OnPointerDown(null);
            // While held, onPress fires every frame: 59 frames give no long press, and after 120
            // frames in all there are 120 presses, one long press and three repeat presses.
            UnityHost.Step(59);
            Assert.Equal(0, longPress);
            UnityHost.Step(61);
            Assert.Equal(120, press);
            Assert.Equal(1, longPress);
            Assert.Equal(3, repeat);
            // Releasing stops the per-frame presses, so 60 more frames leave the count at 120; the
            // delegates record enter, up and click in call order.
            listener.OnPointerUp(null);
            listener.OnPointerClick(null);
            UnityHost.Step(60);
            Assert.Equal(120, press);
            Assert.Equal(new[] { "enter", "up", "click" }, seen);

            // The setup callback configures UIToggleChange before the test reads it, and it starts
            // showing the off object for the Toggle's initial off state.
            var toggleGo = UnityHost.BuildScene("toggle", root =>
            {
                root.AddComponent<Toggle>();
                var change = root.AddComponent<UIToggleChange>();
                change.isOn = new GameObject("on");
                change.isNotOn = new GameObject("off");
            });
            var change = toggleGo.GetComponent<UIToggleChange>();
            Assert.False(change.isOn.activeSelf);
            Assert.True(change.isNotOn.activeSelf);
            var states = new List<bool>();
            // A click turns the toggle on, swaps the two objects and reports true once to the
            // callback.
            UIEventListener.ToggleListener(toggleGo, (g, on) => states.Add(on));
            toggleGo.GetComponent<Toggle>().OnPointerClick(null);
            Assert.True(change.isOn.activeSelf);
            Assert.False(change.isNotOn.activeSelf);
            Assert.Equal(new[] { true }, states);
            // An object with no Toggle gets a logged message naming it rather than an exception.
            UIEventListener.ToggleListener(go, (g, on) => { });
            Assert.Contains(logs, l => l.text == "button hasn't found component 'Toggle'");
        }

        [Fact]
        public void U4_ListAndPropertyHelpers()
        {
            var list = new GameObject("list").transform;
            var row = Child<RectTransform>(list, "row");
            row.sizeDelta = new Vector2(100, 30);
            int rowClicks = 0;
            row.gameObject.AddComponent<Button>().onClick.AddListener(() => rowClicks++);
            var rows = new List<int>();
            // The existing row is the template: the list grows to three children and the callback
            // gets each index.
            UITool.RefreshChild(3, list, (g, i) => rows.Add(i));
            Assert.Equal(3, list.childCount);
            // Clicking the third row leaves rowClicks at 0, so the listener added to the template
            // at run time does not reach the clones.
            list.GetChild(2).GetComponent<Button>().OnPointerClick(null);
            Assert.Equal(0, rowClicks);
            // Shrinking to one still calls the callback for all three children but leaves only the
            // first active.
            UITool.RefreshChild(1, list, (g, i) => rows.Add(i));
            Assert.Equal(new[] { 0, 1, 2, 0, 1, 2 }, rows);
            Assert.Equal(new[] { true, false, false }, Enumerable.Range(0, 3).Select(i => list.GetChild(i).gameObject.activeSelf));

            var prop = new GameObject("prop").transform;
            var origin = Child<Text>(prop, "Origin");
            var up = Child<Text>(prop, "Up");
            var arrowUp = Child<Transform>(prop, "ArrowImgUp").gameObject;
            var arrowDown = Child<Transform>(prop, "ArrowImgDown").gameObject;
            var props = new List<GameObject> { prop.gameObject };
            // The base value 0.5 prints as a percentage after the name; the next value 0.25 is
            // lower, so only the down arrow shows.
            UITool.RefreshProperty(props, 0, "atk", 0.5f, 0.25f, false);
            Assert.Equal("atk50%", origin.text);
            Assert.Equal("25%", up.text);
            Assert.True(arrowDown.activeSelf && !arrowUp.activeSelf);
            // With the last flag set, the next-value text becomes a fixed string and both arrows
            // hide.
            UITool.RefreshProperty(props, 0, "atk", 0.5f, 0.75f, true);
            Assert.Equal("满级", up.text);
            Assert.False(arrowUp.activeSelf || arrowDown.activeSelf);

            var holder = new GameObject("holder");
            holder.transform.position = new Vector3(5, 0, 0);
            var item = new GameObject("item");
            // AddChild parents item to holder, and the test expects it at the holder's world
            // position, (5, 0, 0).
            UITool.AddChild(holder, item);
            Assert.Equal(new Vector3(5, 0, 0), item.transform.position);

            var panel = new GameObject("panel").AddComponent<RectTransform>();
            var size = panel.gameObject.AddComponent<CalRectTranformSize>();
            Child<RectTransform>(panel, "a").sizeDelta = new Vector2(100, 20);
            Child<RectTransform>(panel, "b").sizeDelta = new Vector2(80, 30);
            size.isSizeWidth = true;
            // Width mode sums the child widths, 100 + 80 = 180, and the test expects a height of
            // 100.
            size.CalSize();
            Assert.Equal(new Vector2(180, 100), panel.sizeDelta);

            var deep = Child<Transform>(Child<Transform>(panel, "c"), "deep");
            deep.gameObject.SetActive(false);
            // Both searches reach a grandchild that is inactive.
            Assert.Same(deep, panel.RecursionSearch("deep"));
            Assert.Same(deep, panel.FindEnd("deep"));
            holder.transform.AddChild(deep);
            Assert.Equal(new Vector3(5, 0, 0), deep.position);
            // Children are destroyed, so the count reads 0 only after Step.
            panel.RemoveAllChildren();
            UnityHost.Step();
            Assert.Equal(0, panel.childCount);
        }

        [Fact]
        public void U5_PopTexts_ShowReuseAndSystemPop()
        {
            StartFramework();
            // The pop node is created under UIMa.UIRoot; after 30 frames it has risen to y = 50
            // and after 61 it is inactive.
            UIPopTool.ShowPop("hello");
            var node = UIMa.UIRoot.GetComponentInChildren<UIPopText>();
            Assert.Equal("hello", node.mText.text);
            UnityHost.Step(30);
            Assert.Equal(50f, node.mTransform.anchoredPosition.y, 0);
            UnityHost.Step(31);
            Assert.False(node.gameObject.activeSelf);

            // The bullet pop reuses the same inactive node rather than creating another and starts
            // it at x = 1920; it hides again after 482 frames.
            UIPopTool.ShowBulletPop("bullet");
            Assert.Single(UIMa.UIRoot.GetComponentsInChildren<UIPopText>(true));
            Assert.Equal("bullet", node.mText.text);
            Assert.Equal(1920f, node.mTransform.anchoredPosition.x);
            UnityHost.Step(60 * 8 + 2);
            Assert.False(node.gameObject.activeSelf);

            // The system pop is a separate object under UIRoot that destroys itself within 91
            // frames.
            UIPopTool.SystemPop("system");
            var pop = Object.FindObjectOfType<USystemPop>();
            Assert.Equal("system", pop.GetComponent<Text>().text);
            Assert.Same(UIMa.UIRoot.transform, pop.transform.parent);
            UnityHost.Step(91);
            Assert.True(pop == null);
        }

        [Fact]
        public void U6_U7_LocalisedTextAndRedDots()
        {
            // LanguageText with ID 2 fills the Text with its localised string once the scene is
            // built.
            var texts = UnityHost.BuildScene("texts", root =>
            {
                root.AddComponent<Text>();
                root.AddComponent<LanguageText>().ID = 2;
            });
            Assert.Equal("取消", texts.GetComponent<Text>().text);

            var mgr = Singleton<SysMsgMgr>.I;
            // Set before any receiver exists, so each new dot shows the state already stored.
            mgr.SetMsg(ESysRedType.BagStarLv3, "", true);
            // Each dot lists only BagLv1; its private mGuid is written by reflection inside the
            // setup callback.
            Image Dot(string guid) => UnityHost.BuildScene("dot", root =>
            {
                root.AddComponent<Image>();
                var reciever = root.AddComponent<SysMsgReciever>();
                reciever.ListType.Add(ESysRedType.BagLv1);
                typeof(SysMsgReciever).GetField("mGuid", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(reciever, guid);
            }).GetComponent<Image>();
            var dot = Dot("");
            var heroDot = Dot("hero7");
            // A BagStarLv3 message under the empty guid lights the empty-guid dot but not the one
            // keyed hero7.
            Assert.True(dot.enabled);
            Assert.False(heroDot.enabled);
            mgr.SetMsg(ESysRedType.BagForgeLv3, "", true);
            Assert.False(heroDot.enabled);
            // Clearing BagStarLv3 keeps the dot lit because BagForgeLv3 is still set; clearing
            // that as well turns it off.
            mgr.SetMsg(ESysRedType.BagStarLv3, "", false);
            Assert.True(dot.enabled);
            // HasNew is expected true for BagForgeLv2 while BagForgeLv3 is set, and false for
            // BagStarLv2 once BagStarLv3 is cleared and for a different guid.
            Assert.True(mgr.HasNew(ESysRedType.BagForgeLv2, ""));
            Assert.False(mgr.HasNew(ESysRedType.BagStarLv2, ""));
            Assert.False(mgr.HasNew(ESysRedType.BagLv1, "other"));
            Assert.False(mgr.IsParent(ESysRedType.BagStarLv2, ESysRedType.BagForgeLv3));
            mgr.SetMsg(ESysRedType.BagForgeLv3, "", false);
            Assert.False(dot.enabled);
        }

        [Fact]
        public void U8_Penetrate_HoleLetsClicksThrough()
        {
            var penetrate = new GameObject("mask").AddComponent<UIPenetrate>();
            // With no target image, every point blocks raycasts.
            Assert.True(penetrate.IsRaycastLocationValid(new Vector2(100, 100), null));
            var hole = new GameObject("hole").AddComponent<Image>();
            hole.transform.position = new Vector3(100, 100, 0);
            hole.rectTransform.sizeDelta = new Vector2(50, 50);
            // The 50 by 50 hole centred at (100, 100) spans 75 to 125 on each axis: (120, 80)
            // falls inside and passes through, while (130, 100) lies outside and is blocked.
            penetrate.SetTargetImage(hole);
            Assert.False(penetrate.IsRaycastLocationValid(new Vector2(120, 80), null));
            Assert.True(penetrate.IsRaycastLocationValid(new Vector2(130, 100), null));
        }

        [Fact]
        public void U9_AutoTest_FindsTopScreenAndOperatesIt()
        {
            StartFramework();
            // The Low screen on the default layer sits under the Popup-layer Top screen, so FindUI
            // should pick Top.
            RecordingUI.Provide(1, "Low");
            RecordingUI.Provide(2, "Top", ui => ui.uiLayer = UILayer.Popup);
            UIMa.ShowUI(1);
            var top = UIMa.ShowUI(2);
            var button = Child<RectTransform>(top.transform, "ok").gameObject.AddComponent<Button>();
            int clicks = 0;
            button.onClick.AddListener(() => clicks++);

            var auto = Singleton<AutoTestUI>.I;
            auto.uiType = typeof(RecordingUI);
            auto.FindUI();
            Assert.Same(top.gameObject, auto.currentUI);
            // The screen's only control is the added button, and TestCurrentUI clicks it once
            // without logging the failure message.
            Assert.Same(button, auto.GetUIControl().controlList.Single());
            auto.TestCurrentUI();
            Assert.Equal(1, clicks);
            Assert.DoesNotContain(logs, l => l.text.Contains("无法执行"));

            // A template input given only the button's world position is resolved to that button.
            var input = new AutoTestInputJson { position = button.transform.position };
            auto.uiTestTemplate = new UITestGroupJson { inputList = { input } };
            auto.RunTemplateTest();
            Assert.Same(button, input.control);

            // After the top screen is destroyed and a Step has run, the tester holds no screen or
            // controls, and running the template with no screen is expected not to throw.
            top.DestroyUI();
            UnityHost.Step();
            Assert.Null(auto.GetUIControl());
            Assert.Null(auto.currentUI);
            auto.RunTemplateTest();
        }
    }
}
