/*
 * Data-free argument for the game-object-death event; EventId is the hash code of its Type, set
 * once at class initialization.
 */
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// BaseEventArgs 派生类
    /// 本事件为游戏物体死亡时发布的参数事件
    /// </summary>
    public class DeadGameObjArgs : BaseEventArgs
    {
        public DeadGameObjArgs() : base()
        {
        }
        // 本派生类静态字段
        public static int EventId = typeof(DeadGameObjArgs).GetHashCode();
    }
}
