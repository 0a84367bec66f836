/*
 * Keeps a static map from integer event ids to combined delegate chains, so code can register
 * handlers of zero to four parameters under an id and fire them later with matching arguments. The
 * typed Register, Notify and Unregister overloads each pass through to one Delegate-based method,
 * so all handlers for one id must share a single delegate type. Notify runs each handler by
 * reflection with the boxed arguments. It removes, with a warning, any handler whose target's
 * ToString() returns "null". Clear empties every id at once.
 */
using System.Collections.Generic;

namespace TorroNia
{
  public sealed class EventMa
  {
    /// <summary>
    /// Private constructor: every member is static, so no instance is ever needed.
    /// </summary>
    private EventMa()
    {
    }

    /// <summary>
    /// One combined delegate per id. After the last handler is unregistered the value becomes null
    /// while the key stays.
    /// </summary>
    private static Dictionary<int, System.Delegate> eventMap = new Dictionary<int, System.Delegate>();



    /// <summary>
    /// 注册 不带参数的回调方法
    /// </summary>
    /// <param name="id"></param>
    /// <param name="eventHandle"></param>
    public static void Register(int id, System.Action eventHandle)
    {
      // The cast selects the Delegate overload. Without it the call would bind back to this same
      // overload and recurse; the other typed overloads rely on the same cast.
      Register(id, (System.Delegate)eventHandle);
    }

    /// <summary>
    /// 注册 一个参数的回调方法
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="id"></param>
    /// <param name="eventHandle"></param>
    public static void Register<T>(int id, System.Action<T> eventHandle)
    {
      Register(id, (System.Delegate)eventHandle);
    }

    /// <summary>
    /// 注册 两个参数的回调方法
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="T2"></typeparam>
    /// <param name="id"></param>
    /// <param name="eventHandle"></param>
    public static void Register<T, T2>(int id, System.Action<T, T2> eventHandle)
    {
      Register(id, (System.Delegate)eventHandle);
    }

    /// <summary>
    /// 注册 三个参数的回调方法
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="T2"></typeparam>
    /// <typeparam name="T3"></typeparam>
    /// <param name="id"></param>
    /// <param name="eventHandle"></param>
    public static void Register<T, T2, T3>(int id, System.Action<T, T2, T3> eventHandle)
    {
      Register(id, (System.Delegate)eventHandle);
    }

    /// <summary>
    /// 注册 四个参数的回调方法
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="T2"></typeparam>
    /// <typeparam name="T3"></typeparam>
    /// <typeparam name="T4"></typeparam>
    /// <param name="id"></param>
    /// <param name="eventHandle"></param>
    public static void Register<T, T2, T3, T4>(int id, System.Action<T, T2, T3, T4> eventHandle)
    {
      Register(id, (System.Delegate)eventHandle);
    }




   

    public static void Register(int id, System.Delegate eventHandle)
    {
      // The first handler for an id is stored as is and later ones are appended with Combine, so
      // registering the same handler twice makes it run twice per Notify.
      if (!eventMap.ContainsKey(id))
      {
        eventMap[id] = eventHandle;
      }
      else
      {
        try
        {
          // Combine needs both delegates to have the same type. Mixing, say, Action and
          // Action<int> under one id throws, is logged here, and leaves the existing chain as it
          // was. Combining onto a stored null just yields the new handler.
          eventMap[id] = System.Delegate.Combine(eventMap[id], eventHandle);
        }
        catch
        {
          UnityEngine.Debug.LogError("AddEvent == null, id is " + id);
        }
      }
    }

    private static void NotifyMain(int id, params object[] args)
    {
      if (eventMap.ContainsKey(id))
      {
        System.Delegate @delegate = eventMap[id];

        if (@delegate == null) return;
        // The invocation list is a snapshot, so removing an entry below does not disturb this loop
        // and the remaining handlers still run in registration order.
        System.Delegate[] gateList = @delegate.GetInvocationList();
        int length = gateList.Length;
        for (int i = 0; i < length; i++)
        {
          if (gateList[i].Target != null && "null" == gateList[i].Target.ToString())
          {
            eventMap[id] = @delegate = System.Delegate.Remove(@delegate, gateList[i]);
            UnityEngine.Debug.LogWarning("gateList[i].Target == null, id is " + id);
          }
          else
          {
            // DynamicInvoke checks args against the handler's parameters at run time, so a count
            // or type mismatch throws here.
            gateList[i].DynamicInvoke(args);
          }

        }
      }
    }

    public static void Notify(int id)
    {
      EventMa.NotifyMain(id);
    }

    public static void Notify<T>(int id, T arg1)
    {
      EventMa.NotifyMain(id, arg1);
    }

    public static void Notify<T, U>(int id, T arg1, U arg2)
    {
      EventMa.NotifyMain(id, arg1, arg2);
    }

    public static void Notify<T, U, V>(int id, T arg1, U arg2, V arg3)
    {
      EventMa.NotifyMain(id, arg1, arg2, arg3);
    }

    public static void Notify<T, U, V, W>(int id, T arg1, U arg2, V arg3, W arg4)
    {
      EventMa.NotifyMain(id, arg1, arg2, arg3, arg4);
    }

    public static void UnregisterMain(int id, System.Delegate eventHandle)
    {
      System.Delegate inMap = null;
      // An id never registered is ignored, removing a handler not in the chain changes nothing,
      // and removing the last one stores null.
      if (eventMap.TryGetValue(id, out inMap))
        eventMap[id] = System.Delegate.Remove(inMap, eventHandle);
    }


    public static void Unregister(int id, System.Action eventHandle)
    {
      UnregisterMain(id, eventHandle);
    }

    public static void Unregister<T>(int id, System.Action<T> eventHandle)
    {
      EventMa.UnregisterMain(id, eventHandle);
    }

    public static void Unregister<T, U>(int id, System.Action<T, U> eventHandle)
    {
      EventMa.UnregisterMain(id, eventHandle);
    }

    public static void Unregister<T, U, V>(int id, System.Action<T, U, V> eventHandle)
    {
      EventMa.UnregisterMain(id, eventHandle);
    }

    public static void Unregister<T, U, V, W>(int id, System.Action<T, U, V, W> eventHandle)
    {
      EventMa.UnregisterMain(id, eventHandle);
    }

    /// <summary>
    /// 清空所有回调
    /// </summary>
    public static void Clear()
    {
      eventMap.Clear();
    }
  }
}
