/*
 * Player key-press event argument listing the pressed keys.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// BaseEventArgs 派生类
    /// 本事件为玩家按键事件
    /// </summary>
    public class PlayerInputEventArgs : BaseEventArgs
    {
        /// <summary>
        /// Created per instance and starts empty, so it is never null after construction.
        /// </summary>
        public List<KeyCode> KeyCode = new List<KeyCode>();
        public PlayerInputEventArgs() : base()
        {
        }
        // 本派生类静态字段
        public static readonly int EventId = typeof(PlayerInputEventArgs).GetHashCode();
    }
}
