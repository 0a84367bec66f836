/*
 * Component singleton that copies its inspector load mode into ResourcesMa on Awake and can load a
 * set of asset bundles and all their assets in a coroutine. Bundles load one after another, and
 * each asset is then recorded through ResourcesMa.AddObject under its bundle's name. The bundles
 * are then unloaded with their assets kept, and the ABLoadCompleteArgs event fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{

  /// <summary>
  /// 游戏逻辑入口
  /// </summary>
  public sealed class GameConfig : MaMono<GameConfig>
  {
    public PD.ELoadType loadType = PD.ELoadType.Editor;
    private GameConfig()
    {
    }

    protected new void Awake()
    {
      base.Awake();
      // ResourcesMa.Load reads its own static copy of the mode, so it follows this field only from
      // here on.
      ResourcesMa.loadType = loadType;
      isInit = true;
    }


    public void LoadAB(string[] abNameAry)
    {
      StartCoroutine(CorLoadAB(abNameAry));
    }
    IEnumerator CorLoadAB(string[] abNameAry)
    {
      List<AssetBundle> abList = new List<AssetBundle>();
      foreach (var abName in abNameAry)
      {
        AssetBundleCreateRequest aq = ResourcesMa.LoadABAsync(abName);
        yield return aq;
        abList.Add(aq.assetBundle);
      }

      foreach (var ab in abList)
      {
        if (ab == null) continue;
        //加载单个资源
        string[] nameAry = ab.GetAllAssetNames();
        List<AssetBundleRequest> aqList = new List<AssetBundleRequest>();
        foreach (var name in nameAry)
        {
          var abr = ab.LoadAssetAsync(name);
          aqList.Add(abr);
        }
        for (int i = 0; i < aqList.Count; i++)
        {
          // Requests are awaited in list order by polling once per fixed update. nameAry[i] and
          // aqList[i] stay paired because both were filled in the same order.
          while (!aqList[i].isDone)
          {
            yield return new WaitForFixedUpdate();
          }
          ResourcesMa.AddObject(ab.name, nameAry[i], aqList[i].asset);

        }
      }


      foreach (var ab in abList)
      {
        // Unload(false) frees each bundle but keeps the assets already stored in ResourcesMa.
        if (ab != null)
          ab.Unload(false);
      }


      EventMa.Notify(ABLoadCompleteArgs.EventId);
    }
  }
}
