/*
 * Data-free collision event argument; its EventId comes from the hash code of its own Type.
 */
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 碰撞事件如碰撞产生时，立即发布该类数据
    /// </summary>
    public class Collision2DArgs : BaseEventArgs
    {
        public Collision2DArgs() : base()
        {
        }
        // 本派生类静态字段
        public static readonly int EventId = typeof(Collision2DArgs).GetHashCode();
    }
}
