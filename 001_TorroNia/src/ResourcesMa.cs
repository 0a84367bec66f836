/*
 * Loads assets by path through a switchable mode and tracks what came from asset bundles. Load
 * picks Resources or the test-bundle path by loadType, can clone the result, and reports it to a
 * callback. Bundle loading registers an ABInfo per bundle in memoryABNameDic. AddObject records
 * each asset by path in allObjectDic and in that bundle's path list, and DeleteMemoryAB walks that
 * list to unload the assets and drop the entries. GetPath turns a bundle name into a file path
 * from GameConfig's load mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
  public class PLResourceRequest
  {
    public EResourceType type;
    public Action<UnityEngine.Object> onComplete;
    public ResourceRequest request;
  }

  public class ABInfo
  {
    public List<string> pathList = new List<string>();
    public string name;
  }

  /// <summary>
  /// 动态资源管理
  /// 不管普通方式还是AB方式， 加载资源都用path方式 path中path.substr(path.indexOf("Resources")+10);
  /// 句括后缀 substr(path.lastindexOf("."));  找资源的关键传入路径，为了区分目录，所以AB用文件名而不带目录，适应加载策略。 
  /// </summary>
  public partial class ResourcesMa
  {

    /// <summary>
    /// Bundles opened by the synchronous LoadAB, keyed by the name passed in.
    /// </summary>
    public static Dictionary<string, AssetBundle> abDic = new Dictionary<string, AssetBundle>();

    /// <summary>
    /// Per-bundle list of asset paths recorded by AddObject. An entry must exist before AddObject
    /// is called for that bundle.
    /// </summary>
    public static Dictionary<string, ABInfo> memoryABNameDic = new Dictionary<string, ABInfo>();

    public static Dictionary<string, UnityEngine.Object> allObjectDic = new Dictionary<string, UnityEngine.Object>();

    public static Dictionary<string, string> globalPathABDic = new Dictionary<string, string>();

    public static string TestABPath = Application.dataPath + "/../AssetBundles/StandaloneWindows/";

    public static string EditorPath = Application.dataPath + "/bawAsset/";

    public static PD.ELoadType loadType = PD.ELoadType.Editor;

    /// <summary>
    /// When set, Resource-mode loads go out as requests and Load returns null at once.
    /// </summary>
    public static bool isResourcesAsync = false;

    #region 私有实现
    private static T InstanceObj<T>(T go) where T : UnityEngine.Object
    {
      T result = GameObject.Instantiate(go);
      // Only GameObject clones are moved to the world origin.
      if (result is GameObject)
      {
        (result as GameObject).transform.position = Vector3.zero;
      }
      return result;
    }


    private static T ResourceLoad<T>(string path, Action<T> loadComplete = null) where T : UnityEngine.Object
    {

      T result = null;
      if (isResourcesAsync)
      {
        ResourceRequest rq = Resources.LoadAsync(path);
        PLResourceRequest prq = new PLResourceRequest();
        rq.completed += x => { };
        prq.request = rq;
        // The callback receives the loaded object cast to T and is handed on with the request to
        // CoroutineTool.
        prq.onComplete = o => { loadComplete?.Invoke((T)o); };
        CoroutineTool.I.AddPLResourceRequest(prq);
      }
      else
      {
        result = Resources.Load<T>(path);
      }

      return result;
    }




    #endregion

    #region 公开接口
    /// <summary>
    /// 加载资源方法
    /// </summary>
    /// <typeparam name="T">资源类型</typeparam>
    /// <param name="path">资源路径</param>
    /// <param name="loadComplete">加载完成回调</param>
    /// <returns></returns>
    public static T Load<T>(string path,Action<T> loadComplete=null) where T : UnityEngine.Object
    {

      return Load< T>(path, false, loadComplete);
    }

    public static T Load<T>(string path, bool isInstantiate, Action<T> loadComplete = null) where T : UnityEngine.Object
    {

      T result = null;
      switch (loadType)
      {
        case PD.ELoadType.AB:
          throw new NotImplementedException("没有实现AB包加载方式");

        case PD.ELoadType.Resource:

          // Strips the extension, since Resources paths are given without one: "Props/Box.prefab"
          // becomes "Props/Box". A dot at index 0 is left alone.
          if (path.LastIndexOf(".") > 0)
          {
            path = path.Substring(0, path.LastIndexOf("."));
          }
          result = ResourceLoad<T>(path, loadComplete);
          break;

        case PD.ELoadType.TestAB:

          result = TestABLoad<T>(path, loadComplete);

          break;
        case PD.ELoadType.Editor:
          // Editor mode loads nothing here, so result stays null and the error below is logged.
          break;

        default:
          Debug.LogError(loadType);
          break;
      }
      // In async mode nothing below runs: no error log, no cloning and no loadComplete call from
      // here.
      if (isResourcesAsync)
        return null;

      if (result == null)
      {
        Debug.LogError("资源没有找到:" + path + " " + loadType);
      }
      else if (isInstantiate)
      {
        result = InstanceObj<T>(result);
      }

      if (loadComplete != null)
      {
        loadComplete(result);
      }
      return result;
    }

    public static void AddObject(string abName, string path, UnityEngine.Object o)
    {
      // Add throws if the path is already recorded, and the indexer throws if abName has no ABInfo
      // yet.
      allObjectDic.Add(path, o);
      memoryABNameDic[abName].pathList.Add(path);
    }

    /// <summary>
    /// 根据Name删除资源
    /// </summary>
    /// <param name="abName"></param>
    public static void DeleteMemoryAB(string abName)
    {

      // Unknown bundle names are ignored.
      if (!memoryABNameDic.ContainsKey(abName)) return;
      ABInfo info = memoryABNameDic[abName];
      foreach (var path in info.pathList)
      {
        UnityEngine.Object o = allObjectDic[path];
        // UnloadAsset refuses a GameObject, and a loaded asset is destroyed only with
        // allowDestroyingAssets, after it is unloaded.
        if (!(o is GameObject)) Resources.UnloadAsset(o);
        GameObject.DestroyImmediate(o, true);
        allObjectDic.Remove(path);
      }
      memoryABNameDic.Remove(abName);
      // The bundle that LoadAB kept is unloaded too, so it can be loaded again.
      if (abDic.ContainsKey(abName))
      {
        abDic[abName].Unload(false);
        abDic.Remove(abName);
      }
    }



    public static AssetBundle LoadAB(string abName)
    {
      // A bundle still loaded is handed back and kept in abDic until DeleteMemoryAB unloads it.
      if (abDic.ContainsKey(abName) && memoryABNameDic.ContainsKey(abName)) return abDic[abName];
      string path = GetPath(abName);
      if (path == null) return null;
      AssetBundle ab = AssetBundle.LoadFromFile(path);
      if (ab != null) abDic[abName] = ab;
      // The name must not already be in memoryABNameDic, for example from LoadABAsync, or Add
      // throws. A bundle that failed to load still gets an entry here.
      ABInfo info = new ABInfo();

      info.name = abName;

      memoryABNameDic.Add(abName, info);
      return ab;
    }

    public static UnityEngine.Object LoadAB(string abName, string resName)
    {

      // resName doubles as the allObjectDic key, so loading the same resName twice throws in
      // AddObject.
      UnityEngine.Object result = LoadAB(abName).LoadAsset(resName);
      ResourcesMa.AddObject(abName, resName, result);
      return result;
    }

    public static AssetBundleCreateRequest LoadABAsync(string abName)
    {

      string path = GetPath(abName);
      if (path == null) return null;
      AssetBundleCreateRequest abq = AssetBundle.LoadFromFileAsync(path);
      abq.completed += operation =>
      {
        // The request is always done here; a file that did not load leaves assetBundle null.
        if (abq.assetBundle != null)
        {
          ABInfo info = new ABInfo();
          // The entry is keyed by the bundle's own name, which GameConfig's CorLoadAB later passes
          // to AddObject. This path does not add the bundle to abDic.
          info.name = abq.assetBundle.name;
          memoryABNameDic.Add(info.name, info);
        }
        else
        {
          Debug.LogError("加载出错: " + path);
        }
      };
      return abq;
    }

    /// <summary>
    /// 根据当前运行环境
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static string GetPath(string name)
    {
      // Reads GameConfig's field, not loadType here; GameConfig.Awake copies one into the other.
      // In TestAB mode "ui" becomes TestABPath + "ui", while AB and Resource modes return the name
      // unchanged.
      switch (GameConfig.I.loadType)
      {
        case PD.ELoadType.AB:
          return name;
        case PD.ELoadType.Editor:
          return EditorPath + name;
        case PD.ELoadType.Resource:
          return name;
        case PD.ELoadType.TestAB:
          return TestABPath + name;
      }
      return name;
    }
    #endregion

  }
}
