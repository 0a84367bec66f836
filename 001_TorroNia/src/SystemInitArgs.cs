/*
 * System-initialization event argument; isQueueInit defaults to false and EventId is the readonly
 * hash code of its Type.
 */
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// BaseEventArgs 派生类
    /// 本事件为系统初始化事件
    /// </summary>
    public class SystemInitArgs : BaseEventArgs
    {
        // 是否为队列初始化
        public bool isQueueInit = false;

        public SystemInitArgs() : base()
        {
        }
        // 本派生类静态字段
        public static readonly int EventId = typeof(SystemInitArgs).GetHashCode();

    }
}
