/*
 * Keeps one panel instance per UI name under a shared root. The first ShowUI for a name builds the
 * panel from a Resources prefab and runs OnInit, then OnUIRefresh. Later calls just reactivate and
 * refresh the cached panel. CloseUI hides a panel but keeps it, while DestroyUI also destroys it
 * and drops it from the cache, so the next ShowUI builds it again. path and mUIRoot must be set
 * before the first ShowUI.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// UI基础管理器
    /// </summary>
    public static class UIBasicsMa{

        static Dictionary<string, BaseBasicsUI> mUIDic = new Dictionary<string, BaseBasicsUI>();
        public static GameObject mUIRoot;
        public static string path;

        /// <summary>
        /// 显示UI
        /// </summary>
        /// <param name="uiName"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static BaseBasicsUI ShowUI(string uiName,object arg=null)
        {
      // The prefab path is path plus uiName, so "UI/" and "Bag" give "UI/Bag". The cache key is
      // uiName alone.
      string p = path + uiName;
            BaseBasicsUI result = null;
            if (mUIDic.ContainsKey(uiName))
            {
                result = mUIDic[uiName];
                result.gameObject.SetActive(true);
                result.OnUIRefresh(arg);
            }
            else
            {

                GameObject uiPanel = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(p));
        // Passing false keeps the prefab's own local layout under the root.
        uiPanel.transform.SetParent (mUIRoot.transform, false);
                // The prefab's root must carry a BaseBasicsUI component.
                result = uiPanel.GetComponent<BaseBasicsUI>();
                mUIDic.Add(uiName, result);
                uiPanel.gameObject.SetActive(true);
                result.uiName = uiName;
                result.OnInit(arg);
                result.OnUIRefresh(arg);
            }
            return result;
        }

        /// <summary>
        /// 关闭UI
        /// </summary>
        /// <param name="uiName"></param>
        /// <returns></returns>
        public static BaseBasicsUI CloseUI(string uiName)
        {
            // Unknown names return null and do nothing.
            BaseBasicsUI result = null;
            if (mUIDic.ContainsKey(uiName))
            {
                result = mUIDic[uiName];
                result.gameObject.SetActive(false);
                result.OnUIClose();
            }
            return result;
        }

        /// <summary>
        /// 销毁UI
        /// </summary>
        /// <param name="uiName"></param>
        /// <returns></returns>
        public static BaseBasicsUI DestroyUI(string uiName)
        {
            BaseBasicsUI result = null;
            if (mUIDic.ContainsKey(uiName))
            {
                result = mUIDic[uiName];
                result.gameObject.SetActive(false);
                result.OnUIClose();
                Object.Destroy(result.gameObject);
                mUIDic.Remove(uiName);
            }
            return result;
        }
    }

public class UILayerData
  {
    public int sortingOrder;
    public string rtName;
    public RectTransform rt;
  }

  public class UIDefineData
  {
    public string path;
    public string name;
    public int id;
  }
}
