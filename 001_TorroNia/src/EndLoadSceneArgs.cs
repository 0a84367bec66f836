/*
 * Two data-free event argument types, each keyed by the hash code of its own Type.
 */
using UnityEngine;

namespace TorroNia
{
    public class EndLoadEndSceneArgs : BaseEventArgs
    {
        public EndLoadEndSceneArgs() : base()
        {
        }
        // 本派生类静态字段
        public static int EventId = typeof(EndLoadEndSceneArgs).GetHashCode();
    }
    /// <summary>
    /// Has its own EventId, taken from this Type rather than the one above.
    /// </summary>
    public class ABLoadCompleteArgs : BaseEventArgs
    {
        public ABLoadCompleteArgs() : base()
        {
        }
        // 本派生类静态字段
        public static int EventId = typeof(ABLoadCompleteArgs).GetHashCode();
    }
}
