/*
 * Data-free game-initialization event argument; EventId is the hash code of its Type.
 */
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// BaseEventArgs 派生类
    /// 本事件为初始化游戏事件
    /// </summary>
    public class GameInitArgs : BaseEventArgs
    {
        public GameInitArgs() : base()
        {
        }
        // 本派生类静态字段
        public static int EventId = typeof(GameInitArgs).GetHashCode();
    }
}
