using TorroNia.ECS;
using UnityEngine;
using UnityEngine.UI;

namespace TorroNia
{
    /// <summary>
    /// UI层级
    /// </summary>
    public enum UILayer
    {
        /// <summary>
        /// UIMa.Init gives each layer a sorting order 1000 apart and names its node after the
        /// member.
        /// </summary>
        Background = 0,//背景层
        Default = 1,//默认层
        Popup = 2,//弹窗层
        Top = 3,//置顶层
    }
}
