/*
 * Wraps registration with EventMa so an owner can later remove every handler it added in one call.
 * Each RegisterEvent overload funnels into RegisterEventMain, which records the id and delegate
 * and then registers them with EventMa; UnRegisterEvent replays that record through
 * EventMa.UnregisterMain and empties it.
 */
using System.Collections.Generic;
using System;

namespace TorroNia
{
    /// <summary>
    /// One registration record; handler is stored as Delegate so all overload signatures fit one
    /// list.
    /// </summary>
    public class EventData
    {
        public int id;
        public Delegate handler;
    }

    /// <summary>
    /// 该类用于管理类对全局事件的绑定与解绑
    /// 保证业务类销毁时保证正确进行了解绑
    /// </summary>
    public class EventControl
    {
        /// <summary>
        /// Keeps duplicates: registering the same pair twice adds two entries and two EventMa
        /// registrations.
        /// </summary>
        List<EventData> eventDataList = new List<EventData>();

        /// <summary>
        /// 监听事件，传入对应委托与事件Id
        /// </summary>
        /// <param name="id"></param>
        /// <param name="eventHandle"></param>
        public void RegisterEvent(int id, Action eventHandle)
        {
            RegisterEventMain(id, eventHandle);
        }
        public void RegisterEvent<T>(int id, Action<T> eventHandle)
        {
            RegisterEventMain(id, eventHandle);
        }
        public void RegisterEvent<T, T2>(int id, System.Action<T, T2> eventHandle)
        {
            RegisterEventMain(id, eventHandle);
        }
        public void RegisterEvent<T, T2, T3>(int id, System.Action<T, T2, T3> eventHandle)
        {
            RegisterEventMain(id, eventHandle);
        }
        public void RegisterEvent<T, T2, T3, T4>(int id, System.Action<T, T2, T3, T4> eventHandle)
        {
            RegisterEventMain(id, eventHandle);
        }
        protected void RegisterEventMain(int id, Delegate handler)
        {
            eventDataList.Add(new EventData()
            {
                id = id,
                handler = handler
            });
            EventMa.Register(id, handler);
        }

        /// <summary>
        /// 取消监听
        /// </summary>
        public void UnRegisterEvent()
        {
            if (eventDataList.Count>0)
            {
                foreach (var eventData in eventDataList)
                {
                    // A null handler passed at registration is skipped here.
                    if (eventData.handler!=null)
                    {
                        EventMa.UnregisterMain(eventData.id, eventData.handler);
                    }
                }
                // Clearing makes repeated calls no-ops and lets the instance register again
                // afterward.
                eventDataList.Clear();
            }
        }
    }
}
