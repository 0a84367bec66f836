/*
 * Data-free argument for the entity move-collision event; EventId is readonly, so it cannot be
 * reassigned after class initialization.
 */
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// BaseEventArgs 派生类
    /// 本事件为（Entity）移动碰撞事件
    /// </summary>
    public class EntityMoveCollision2DArgs : BaseEventArgs
    {
        public EntityMoveCollision2DArgs() : base()
        {
        }
        // 本派生类静态字段
        public static readonly int EventId = typeof(EntityMoveCollision2DArgs).GetHashCode();
    }
}
