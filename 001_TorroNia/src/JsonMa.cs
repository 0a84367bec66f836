/*
 * Wraps Unity's JsonUtility so objects go to JSON text and back through one static class.
 */
using UnityEngine;

namespace TorroNia
{
  public static class JsonMa
  {
    public static string ToJson(object o)
    {
      return JsonUtility.ToJson(o);
    }

    public static T JsonToObject<T>(string json) where T : class
    {
      return JsonUtility.FromJson<T>(json);
    }

  }
}
