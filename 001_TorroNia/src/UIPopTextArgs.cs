/*
 * UI pop-up text event argument carrying the text and an isBulletPop flag that defaults to false;
 * EventId is its Type's hash code.
 */
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// BaseEventArgs 派生类
    /// 本事件为UI弹出文本事件
    /// </summary>
    public class UIPopTextArgs : BaseEventArgs
    {
        public bool isBulletPop;

        public string text;

        public UIPopTextArgs() : base()
        {
        }
        // 本派生类静态字段
        public static int EventId = typeof(UIPopTextArgs).GetHashCode();
    }
}
