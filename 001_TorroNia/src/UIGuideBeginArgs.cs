/*
 * UI guide start event argument carrying an int id that defaults to 0; EventId is its Type's hash
 * code.
 */
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// BaseEventArgs 派生类
    /// 本事件为UI引导开始事件
    /// </summary>
    public class UIGuideBeginArgs : BaseEventArgs
    {
        public int id;
        public UIGuideBeginArgs() : base()
        {
        }
        // 本派生类静态字段
        public static int EventId = typeof(UIGuideBeginArgs).GetHashCode();
    }
}
