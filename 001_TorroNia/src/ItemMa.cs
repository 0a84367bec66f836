/*
 * Defines item filters, each deciding through IsSuit whether one ItemBase matches an argument,
 * plus a singleton that holds an item list and a search collection. TestInit fills the list with
 * four sample items and registers each filter under an EItemSearch id. Get then passes a condition
 * map and the whole list to that collection. The filters that use args cast it to a fixed type, so
 * each filter needs its argument boxed as an int, a bool or a TimelimitEnum.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
  //条件表达式
  public class ItemExpConfigId : ItemFun<ItemBase>//物品模板id
  {
    public override bool IsSuit(ItemBase item, object args)
    {
      // args must be a boxed int; any other type, or null, throws InvalidCastException. With 101
      // the first three sample items match and the fourth (102) does not.
      int id = (int)args;
      return item.ConfigId == id;
    }
  }

  public class ItemExpBind : ItemFun<ItemBase>//是否绑定
  {
    public override bool IsSuit(ItemBase item, object args)
    {
      bool a = (bool)args;
      // With true, the first, third and fourth sample items match; with false only the second
      // does.
      return item.Bind == a;
    }
  }
  public class ItemExpTimeType : ItemFun<ItemBase>//物品的时限类型
  {
    public override bool IsSuit(ItemBase item, object args)
    {
      TimelimitEnum timeType = (TimelimitEnum)args;
      return item.TimeType == timeType;
    }
  }

  public class ItemExpIsEquip : ItemFun<ItemBase>//是否是装备
  {
    public override bool IsSuit(ItemBase item, object args)
    {
      // args is ignored and only BigType 0 counts, so none of the sample items (all BigType 1)
      // match.
      return item.BigType == 0;
    }
  }

  public class ItemExpIsMaterial : ItemFun<ItemBase>// 材料
  {
    public override bool IsSuit(ItemBase item, object args)
    {
      switch (item.BigType)
      {
        case 2:
        case 4:
        case 6:
          return true;
      }
      return false;
    }
  }

  public class ItemExpIsSpecial : ItemFun<ItemBase>//道具
  {
    public override bool IsSuit(ItemBase item, object args)
    {
      // BigType 1, 5, 7 or 8 matches, so all four sample items count here.
      switch (item.BigType)
      {
        case 1:
        case 5:
        case 7:
        case 8:
          return true;

      }
      return false;
    }
  }
  /// <summary>
  /// 物品管理
  /// </summary>
  public sealed class ItemMa : Singleton<ItemMa>
  {

    private ItemMa()
    {
    }

    private List<ItemBase> mItemList = new List<ItemBase>();
    private SearchCollection<ItemBase> mSC = new SearchCollection<ItemBase>();
    /// <summary>
    /// Appends items on every call, so calling it a second time doubles the list.
    /// </summary>
    public void TestInit()
    {
      mItemList.Add(
         new ItemBase()
         {
           Name = "幽梦之刃",
           ConfigId = 101,
           BigType = 1,
           SubType=1,
           Bind= true,
           TimeType = TimelimitEnum.None
         });
      mItemList.Add(
        new ItemBase()
        {
          Name = "幽梦之刃",
          ConfigId = 101,
          BigType = 1,
          SubType = 1,
          Bind = false,
          TimeType = TimelimitEnum.None
        });
      mItemList.Add(
        new ItemBase()
        {
          Name = "幽梦之刃",
          ConfigId = 101,
          BigType = 1,
          SubType = 1,
          Bind = true,
          TimeType = TimelimitEnum.None
        });
      mItemList.Add(
        new ItemBase()
        {
          Name = "无尽之刃",
          ConfigId = 102,
          BigType = 1,
          SubType = 1,
          Bind = true,
          TimeType = TimelimitEnum.PastDue
        });

      mSC.Init();
      mSC.AddFilter(EItemSearch.ConfigId, new ItemExpConfigId());
      mSC.AddFilter(EItemSearch.Bind, new ItemExpBind());
      mSC.AddFilter(EItemSearch.IsEquip, new ItemExpIsEquip());

      mSC.AddFilter(EItemSearch.IsMaterial, new ItemExpIsMaterial());
      mSC.AddFilter(EItemSearch.IsSpecial, new ItemExpIsSpecial());

      mSC.AddFilter(EItemSearch.TimeType, new ItemExpTimeType());
    }

    public List<ItemBase> Get(Dictionary<int,object> condition)
    {
     return mSC.Get(condition,mItemList);
    }

  }

  public class ItemBase
  {
    public string Name;
    public int Pos;//物品在背包的位置
    public int ConfigId;
    public bool Bind;
    public int BigType;
    public int SubType;
    public TimelimitEnum TimeType;
  }


  public class EItemSearch
  {
    public const int ConfigId = 1;
    public const int Bind = 2;
    public const int TimeType = 3;
    public const int IsEquip = 4;
    public const int IsMaterial = 5;
    public const int IsSpecial = 6;

  }
}
