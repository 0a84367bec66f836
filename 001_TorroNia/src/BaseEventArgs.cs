using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 事件参数基类
    /// 所有事件参数均从本类派生
    /// </summary>
    public class BaseEventArgs
    {
        /// <summary>
        /// No payload; derived types add their own fields and a static EventId.
        /// </summary>
        public BaseEventArgs()
        {
        }
    }
}
