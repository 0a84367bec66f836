/*
 * Event argument with no data, for events that need only an id; EventId is its Type's hash code.
 */
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// BaseEventArgs 派生类
    /// 本事件为空事件
    /// </summary>
    public class NullEventArgs : BaseEventArgs
    {
        public NullEventArgs() : base()
        {

        }

        public static readonly int EventId = typeof(NullEventArgs).GetHashCode();

    }
}
