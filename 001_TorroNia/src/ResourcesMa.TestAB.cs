using System;
using System.IO;
using UnityEngine;

namespace TorroNia
{
  public partial class ResourcesMa
  {
    /// <summary>
    /// TestAB mode: an asset already stored by GameConfig.LoadAB or LoadAB, else the asset of the
    /// same file name in the bundle that globalPathABDic names for the path (bundles under
    /// TestABPath, each loaded once and kept in abDic). Load calls loadComplete afterwards.
    /// </summary>
    private static T TestABLoad<T>(string path, Action<T> loadComplete = null) where T : UnityEngine.Object
    {
      UnityEngine.Object o;
      string fileName = Path.GetFileName(path);
      if (allObjectDic.TryGetValue(path, out o) || allObjectDic.TryGetValue(fileName, out o))
      {
        return o as T;
      }
      string abName;
      if (!globalPathABDic.TryGetValue(path, out abName))
      {
        return null;
      }
      AssetBundle ab;
      if (!abDic.TryGetValue(abName, out ab) || ab == null)
      {
        ab = AssetBundle.LoadFromFile(TestABPath + abName);
        if (ab == null) return null;
        abDic[abName] = ab;
      }
      return ab.LoadAsset<T>(fileName);
    }
  }
}
