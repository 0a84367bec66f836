/*
 * Data-free start-load-scene event argument keyed by its Type's hash code.
 */
using UnityEngine;

namespace TorroNia
{
    public class StartLoadSceneArgs : BaseEventArgs
    {
        public StartLoadSceneArgs() : base()
        {
        }
        // 本派生类静态字段
        public static int EventId = typeof(StartLoadSceneArgs).GetHashCode();
    }
}
