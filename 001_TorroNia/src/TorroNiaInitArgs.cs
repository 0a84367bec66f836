/*
 * Data-free initialization event argument whose readonly EventId is the hash code of its Type.
 */
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// BaseEventArgs 派生类
    /// 本事件为初始化事件
    /// </summary>
    public class TorroNiaInitArgs : BaseEventArgs
    {
        public TorroNiaInitArgs() : base()
        {
        }
        // 本派生类静态字段
        public static readonly int EventId = typeof(TorroNiaInitArgs).GetHashCode();
    }
}
