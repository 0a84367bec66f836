/*
 * Loads from Resources by path, logs the path when nothing is found, and returns null in that
 * case.
 */
using UnityEngine;

namespace TorroNia
{
  public class RBasicMa
  {
    public static T Load<T>(string path) where T : Object
    {
      T o = Resources.Load<T>(path);
      if (o == null) Debug.Log("不存在: " + path);
      return o;
    }
  }
}
