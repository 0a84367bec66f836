using System;
using UnityEngine;
using UnityEngine.UI;

namespace TorroNia
{
    /// <summary>
    /// UI基础类
    /// </summary>
    public class BaseBasicsUI : MonoBehaviour
    {
        /// <summary>
        /// Events registered through this control are never unregistered here, since this class
        /// derives from MonoBehaviour rather than BaseMono.
        /// </summary>
        public EventControl eventc = new EventControl();
        /// <summary>
        /// 初始化事件
        /// </summary>
        public bool InitValue
        {
            get;
            set;
        }

        /// <summary>
        /// UI名字
        /// </summary>
        public string uiName { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public virtual bool OnInit(System.Object arg)
        {
            return true;
        }

        /// <summary>
        /// UI显示
        /// </summary>
        /// <param name="arg"></param>
        public virtual void OnUIRefresh(System.Object arg)
        {

        }

        /// <summary>
        /// 关闭
        /// </summary>
        public virtual void OnUIClose()
        {

        }
        /// <summary>
        /// 销毁
        /// </summary>
        public void UIDestroy()
        {
            UIBasicsMa.DestroyUI(uiName);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void UIClose()
        {
            UIBasicsMa.CloseUI(uiName);
        }

    }
}
