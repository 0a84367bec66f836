/*
 * Base for UI panels that UIMa identifies by the integer uiType. OnBaseInit adds a dimming
 * backdrop when isMask is set. OnInit, OnRefreshUI, OnCloseUI and OnDestroyUI are virtual hooks
 * for subclasses to override. CloseUI and DestroyUI hand the request back to UIMa with this
 * panel's uiType. Events registered on eventc are unregistered in OnDestroyUI and again by the
 * inherited OnDestroy. The static AddEventTrigger attaches pointer and event callbacks to any
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using TorroNia;
using UnityEngine.EventSystems;

namespace TorroNia
{
    /// <summary>
    /// UI基础类
    /// </summary>
    public abstract class BaseUI : BaseMono
    {
        /// <summary>
        /// 是否层级类
        /// </summary>
        public bool isMask;

        /// <summary>
        /// UI图层
        /// </summary>
        public UILayer uiLayer = UILayer.Default;
        /// <summary>
        /// 初始化事件
        /// </summary>
        public bool InitValue
        {
            get;
            set;
        }

        /// <summary>
        /// UI类型
        /// </summary>
        public int uiType
        {
            get;
            set;
        }

        /// <summary>
        /// 基础初始化
        /// </summary>
        public void OnBaseInit()
        {
            // The mask is created only here, so isMask must be set before OnBaseInit runs; each
            // further call adds another mask.
            if (isMask)
                AddMask();
        }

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
        /// UI初始化
        /// </summary>
        /// <param name="arg"></param>
        public virtual void OnRefreshUI(System.Object arg)
        {

        }

        /// <summary>
        /// 关闭
        /// </summary>
        public virtual void OnCloseUI()
        {
        }
        /// <summary>
        /// 销毁
        /// </summary>
        public virtual void OnDestroyUI()
        {
            eventc.UnRegisterEvent();
        }
        /// <summary>
        /// 销毁
        /// </summary>
        public void DestroyUI()
        {
            // UIMa identifies the panel only by uiType, so uiType must be assigned before
            // DestroyUI or CloseUI is called.
            UIMa.DestroyUI(uiType);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void CloseUI()
        {
            UIMa.DisplyUI(uiType, false);
        }

        /// <summary>
        /// 添加遮罩
        /// </summary>
        private void AddMask()
        {
            // Creates a child that stretches over the whole panel: anchors run from 0 to 1, with
            // zero sizeDelta and zero position.
            var pan = new GameObject().AddComponent<RectTransform>();
            pan.SetParent(this.transform);
            pan.localScale = Vector3.one;
            pan.anchorMin = Vector2.zero;
            pan.anchorMax = Vector2.one;
            pan.sizeDelta = Vector2.zero;
            pan.anchoredPosition = Vector2.zero;
            // Black at alpha 36 of 255, about 14% opacity, lightly dims whatever is behind the
            // panel.
            pan.gameObject.AddComponent<Image>().color = new Color32(0, 0, 0, 36);
            // As the first sibling the mask draws beneath every other child, so it darkens the
            // background without covering the panel's own content.
            pan.SetAsFirstSibling();
        }
        /// <summary>
        /// 添加按钮事件
        /// </summary>
        /// <param name="go"></param>
        /// <param name="type"></param>
        /// <param name="eventAcion"></param>
        public static void AddEventTrigger(GameObject go, EventTriggerType type, UnityEngine.Events.UnityAction<BaseEventData> eventAcion)
        {
            // An existing EventTrigger is reused. Each call appends a new entry, so adding the
            // same type and listener twice makes it fire twice.
            EventTrigger trigger = go.GetComponent<EventTrigger>();
            if (trigger == null)
                trigger = go.AddComponent<EventTrigger>();
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = type;
            entry.callback.AddListener(eventAcion);
            trigger.triggers.Add(entry);
        }
    }
}
