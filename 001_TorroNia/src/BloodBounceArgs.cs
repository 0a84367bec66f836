using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// EventArgs 的派生类
    /// 回血时的参数事件
    /// </summary>
    public class BloodBounceArgs : BaseEventArgs
    {
        public BloodBounceArgs() : base()
        {
        }
        // 本派生类静态字段
        public static int EventId = typeof(BloodBounceArgs).GetHashCode();
        // 持有的游戏物体
        public GameObject go;
        // 需要UI反弹的文本
        public string text;
    }
}
