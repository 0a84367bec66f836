/*
 * Static registry of feature switches, each a type number with an open flag, searched linearly.
 */
using System.Collections.Generic;
using UnityEngine;


namespace TorroNia
{
  public class OpenFunctionPOD
  {
    public int type;
    public bool isOpen;
  }
  public static class OpenFunctionMa 
  {

    public static List<OpenFunctionPOD> dataList = new List<OpenFunctionPOD>();

    public static bool IsOpen(int type)
    {
      // The first entry with a matching type wins, and an unknown type counts as closed.
      foreach (var data in dataList)
      {
        if (data.type == type)
          return data.isOpen;
      }

      return false;
    }

    public static void SetFunctionState(int type ,bool isOpen)
    {
      foreach (var data in dataList)
      {
        if (data.type == type)
        {
          data.isOpen = isOpen;
          return;
        }

      }

      Debug.LogError("没有找到功能类型");
    }

    public static void Add(OpenFunctionPOD data)
    {
      // There is no duplicate check, so a second entry with the same type is never reached by
      // IsOpen or SetFunctionState.
      dataList.Add(data);
    }

    public static void Clear()
    {
      dataList.Clear();
    }
  }
}
