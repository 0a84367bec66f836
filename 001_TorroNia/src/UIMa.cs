/*
 * Static UI manager. Init finds or creates one stretched node for each UILayer under a root.
 * AddUIInfo registers each screen's id, name and prefab path, and ShowUI loads, initialises and
 * parents a screen under its layer's node. One live instance is kept per id in mUIDic, and later
 * ShowUI, DisplyUI, RefreshUI and DestroyUI calls act on that instance. Init must run before the
 * first new screen is shown, because ShowUI reads the layer table that Init fills, and each screen
 * must be registered before it can be shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TorroNia
{
    public static class UIMa
    {

        private static GameObject mUIRoot;
        /// <summary>
        /// Setting the root directly neither rebuilds the layer nodes nor marks the manager as
        /// initialised.
        /// </summary>
        public static GameObject UIRoot
        {
            get
            {
                return mUIRoot;
            }

            set
            {
                mUIRoot = value;
            }
        }


        /// <summary>
        /// Later calls return at once, so the first root given is the one used. A null root is
        /// replaced by a new GameObject named UI that survives scene loads; a root passed in is
        /// left as it is.
        /// </summary>
        public static void Init(GameObject uiRoot)
        {
			if (isInit)
				return;
            mUIRoot = uiRoot;
            if (mUIRoot == null)
            {
                mUIRoot = new GameObject("UI");
                Object.DontDestroyOnLoad(mUIRoot);
            }
            isInit = true;
            // Each screen's Canvas later takes its layer's value, so for example a Popup screen
            // (2000) draws above a Default screen (1000).
            mUILayerDic.Add(UILayer.Background, new UILayerData() { sortingOrder = 0 });
            mUILayerDic.Add(UILayer.Default, new UILayerData() { sortingOrder = 1000 });
            mUILayerDic.Add(UILayer.Popup, new UILayerData() { sortingOrder = 2000 });
            mUILayerDic.Add(UILayer.Top, new UILayerData() { sortingOrder = 3000 });

            Transform trans = null;
            foreach (var item in mUILayerDic)
            {
                // Each layer node is named after its enum member, for example "Popup", and
                // Transform.Find looks for a direct child with that name, so nodes that already
                // exist under the root are reused.
                string nodeName = item.Key.ToString();
                trans = mUIRoot.transform.Find(nodeName);
                RectTransform rectTransform = null;
                if (trans == null)
                {
                    GameObject obj = new GameObject();
                    obj.name = nodeName;
                    trans = obj.transform;
                    trans.SetParent(mUIRoot.transform);
                    trans.position = Vector3.zero;
                    trans.rotation = Quaternion.identity;
                    // Anchors spanning 0 to 1 with zero offsets stretch the node over the whole
                    // root.
                    rectTransform = obj.AddComponent<RectTransform>();
                    rectTransform.anchorMax = Vector2.one;
                    rectTransform.anchorMin = Vector2.zero;
                    rectTransform.offsetMax = Vector2.zero;
                    rectTransform.offsetMin = Vector2.zero;
                }
                else
                {
                    rectTransform = trans as RectTransform;
                }
                // The layer data keeps this RectTransform as the parent that ShowUI attaches
                // screens to.
                item.Value.rt = rectTransform;
            }
        }

        /// <summary>
        /// Registered screen definitions keyed by name; the next dictionary holds the same entries
        /// keyed by id.
        /// </summary>
        private static Dictionary<string, UIDefineData> mUIInfoDicStr = new Dictionary<string, UIDefineData>();
        private static Dictionary<int, UIDefineData> mUIInfoDic = new Dictionary<int, UIDefineData>();
        /// <summary>
        /// Live screen instances keyed by id; an entry exists only after a successful ShowUI and
        /// until DestroyUI removes it.
        /// </summary>
        private static Dictionary<int, BaseUI> mUIDic = new Dictionary<int, BaseUI>();

        /// <summary>
        /// Sub-screens grouped by the id passed to AddSubUI; each list is created on first use.
        /// </summary>
        private static Dictionary<int, List<BaseUI>> mSubUIDic = new Dictionary<int, List<BaseUI>>();

        /// <summary>
        /// A repeated name or id makes Dictionary.Add throw. Because the name is inserted first, a
        /// duplicate id can fail after the name entry has already been added.
        /// </summary>
        public static void AddUIInfo(int id, string path)
        {
            //增加后缀
            if (!path.EndsWith(".prefab"))
            {
                path += ".prefab";
            }
            var info = new UIDefineData();
            // The name is the text after the last slash, minus the extension: "UI/Login" becomes
            // the path "UI/Login.prefab" and the name "Login". If there is no slash, LastIndexOf
            // gives -1 and the whole file name is used.
            int startIndex = path.LastIndexOf("/");
            string name = path.Substring(startIndex + 1);
            name = name.Substring(0, name.Length - ".prefab".Length);
            info.name = name;
            info.id = id;
            info.path = path;
            mUIInfoDicStr.Add(info.name, info);
            mUIInfoDic.Add(info.id, info);
        }
        /// <summary>
        /// 展示界面
        /// </summary>
        public static BaseUI ShowUI(int type, object arg = null)
        {
            // Shows the screen by id without narrowing its script type.
            return ShowUI<BaseUI>(type, arg);
        }
        /// <summary>
        /// Resolves a registered name to its id; an unknown name returns null and creates nothing.
        /// </summary>
        public static BaseUI ShowUI(string uiName, object arg = null)
        {
            if (mUIInfoDicStr.ContainsKey(uiName))
            {
                return ShowUI(mUIInfoDicStr[uiName].id, arg);
            }
            return null;
        }
        /// <summary>
        /// An unregistered id returns null. An existing instance is refreshed with arg and
        /// reactivated if hidden, instead of being rebuilt. A new one goes through OnBaseInit,
        /// OnInit and OnRefreshUI in that order. The result is cast with as, so a T that does not
        /// match the screen's script gives null even though the screen was shown and registered.
        /// </summary>
        public static T ShowUI<T>(int type, object arg = null) where T : BaseUI
        {
            if (!mUIInfoDic.ContainsKey(type))
            {
                return default(T);
            }

            if (mUIDic.ContainsKey(type))
            {
                mUIDic[type].OnRefreshUI(arg);
                if (!mUIDic[type].gameObject.activeInHierarchy)
                {
                    mUIDic[type].gameObject.SetActive(true);
                }
                return mUIDic[type] as T;
            }
            BaseUI ui = CreateUI(type, arg);

            if (null == ui)
            {
                return default(T);
            }
            ui.uiType = type;
            ui.OnBaseInit();
            // A failed OnInit destroys the new object and leaves nothing registered, so the next
            // ShowUI tries a fresh load.
            if (!ui.OnInit(arg))
            {
                Debug.LogError("UI init failed : " + type + "  " + ui.GetType().Name);
                Object.Destroy(ui.gameObject);
                return default(T);
            }

            // From this point on, the instance can be found by the other methods.
            mUIDic.Add(type, ui);
            ui.OnRefreshUI(arg);


            // A GraphicRaycaster lets the screen's own Canvas receive pointer events.
            if (ui.GetComponent<GraphicRaycaster>() == null)
            {
                ui.gameObject.AddComponent<GraphicRaycaster>();
            }

            Canvas canvas = ui.GetComponent<Canvas>();
            if (canvas == null) canvas = ui.gameObject.AddComponent<Canvas>();
            // If Init has not run, this lookup throws KeyNotFoundException.
            UILayerData uiLayerData = mUILayerDic[ui.uiLayer];
            // overrideSorting makes the screen's Canvas use its layer's sortingOrder instead of
            // inheriting the parent canvas order.
            canvas.overrideSorting = true;
            canvas.sortingOrder = uiLayerData.sortingOrder;
            canvas.transform.SetAsLastSibling();

            // Passing false for worldPositionStays keeps the prefab's local layout values under
            // the layer node.
            ui.transform.SetParent(uiLayerData.rt, false);

            return ui as T;
        }

        /// <summary>
        /// 创建界面
        /// </summary>
        /// <param name="arg">参数</param>
        private static BaseUI CreateUI(int type, object arg)
        {
            // CreateUI is reached only from ShowUI after the id has been found, so the path lookup
            // in the error branch below has an entry to read.
            Object prefab = null;
            //加载实例
            if (mUIInfoDic.ContainsKey(type))
            {
                prefab = ResourcesMa.Load<Object>(mUIInfoDic[type].path);
            }

            //加载根实例失败
            if (null == prefab)
            {
                Debug.LogError(mUIInfoDic[type].path + " is not exit");
                return null;
            }

            //实例化一个UI实例
            GameObject go = Object.Instantiate(prefab) as GameObject;

            // Activated explicitly so that a prefab saved inactive still appears.
            go.SetActive(true);

            BaseUI script = go.GetComponent<BaseUI>();
            //销毁失败了实例并且释放资源
            if (null == script)
            {
                // A prefab without a BaseUI script yields null, and its instance is destroyed so
                // that no stray object is left behind.
                Debug.LogError("没有UI_Base " + mUIInfoDic[type].path);
                Object.Destroy(go);
                // UnloadAsset refuses a GameObject; the prefab is freed once nothing uses it.
                Resources.UnloadUnusedAssets();
                return null;
            }

            return script;
        }

        /// <summary>
        /// 销毁某个类型的界面
        /// </summary>
        public static void DestroyUI(int type)
        {
            // OnDestroyUI runs while the object is still intact. The entry is removed at once, so
            // a following ShowUI builds a new instance even though Unity finishes the destruction
            // at the end of the frame.
            if (mUIDic.ContainsKey(type))
            {
                mUIDic[type].OnDestroyUI();
                Object.Destroy(mUIDic[type].gameObject);
                mUIDic.Remove(type);
            }
        }

        /// <summary>
        /// 显示或隐藏界面.
        /// </summary>
        /// <param name="type">界面ID.</param>
        /// <param name="isDisplay">isDisplay为ture时显示</param>
        public static void DisplyUI(int type, bool isDisplay)
        {
            // Acts only when the hierarchy state differs from the request, so OnCloseUI runs once
            // per hide. Showing a screen here does not call OnRefreshUI, and unknown ids are
            // ignored.
            if (mUIDic.ContainsKey(type) && mUIDic[type].gameObject.activeInHierarchy != isDisplay)
            {
                mUIDic[type].gameObject.SetActive(isDisplay);
                if (!isDisplay) mUIDic[type].OnCloseUI();
            }
        }

        /// <summary>
        /// 得到ui脚本实例.
        /// </summary>
        /// <returns>The UIBase.</returns>
        public static T GetUIBase<T>(int type) where T : BaseUI
        {
            // Returns null when no instance exists or when the instance is not a T.
            if (mUIDic.ContainsKey(type))
                return mUIDic[type] as T;
            return default(T);
        }

        //是否显示
        public static bool IsShowUI(int type)
        {
            // activeInHierarchy also reports false when a parent, such as the layer node, is
            // inactive.
            return mUIDic.ContainsKey(type) && mUIDic[type].gameObject.activeInHierarchy;
        }

        /// <summary>
        /// 主动刷新界面.
        /// </summary>
        public static void RefreshUI(int type, object args)
        {
            // Refreshes only an instance that already exists; it neither creates nor activates
            // one.
            if (mUIDic.ContainsKey(type))
            {
                mUIDic[type].OnRefreshUI(args);
            }
        }

        /// <summary>
        /// The same sub-screen can be added more than once, because no duplicate check is made.
        /// </summary>
        public static void AddSubUI(int subId, BaseUI subUI)
        {
            if (!mSubUIDic.ContainsKey(subId))
            {
                mSubUIDic[subId] = new List<BaseUI>();
            }
            mSubUIDic[subId].Add(subUI);
        }

        /// <summary>
        /// Filled by Init with one entry per UILayer; ShowUI indexes it by each screen's uiLayer.
        /// </summary>
        private static Dictionary<UILayer, UILayerData> mUILayerDic = new Dictionary<UILayer, UILayerData>();
        /// <summary>
        /// 已经初始化
        /// </summary>
        private static bool isInit = false;
    }
}
