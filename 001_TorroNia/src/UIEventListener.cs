/*
 * Forwards pointer events on a UI object to optional Action callbacks, and adds press, long-press
 * and repeat events driven from Update. OnPointerDown starts a press and stamps the time, Update
 * fires events while the pointer stays down, and OnPointerUp or OnPointerExit ends the press. Get
 * reuses an existing listener or adds one, and ToggleListener wires a Toggle's value changes to a
 * callback.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System;
using UnityEngine.UI;

namespace TorroNia
{
    /// <summary>
    /// UI事件监听器
    /// </summary>
    public class UIEventListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
    {
        /// <summary>
        /// Seconds the pointer must stay down before onLongPress fires.
        /// </summary>
        public float durThreshold = 1.0f;

        /// <summary>
        /// 用于长按
        /// </summary>
        public float durFrequency = 0.3f;

        public UnityEvent onLongPress = new UnityEvent();

        /// <summary>
        /// onPress fires on every frame while the pointer is down, not once per press.
        /// </summary>
        public UnityEvent onPress = new UnityEvent();
        public UnityEvent onLongDurPress = new UnityEvent();
        #region Event class

        /// <summary>
        /// 游戏objectting的监听器
        /// </summary>
        /// <param name="go"></param>
        /// <returns></returns>
        public static UIEventListener Get(GameObject go)
        {
            UIEventListener listener = go.GetComponent<UIEventListener>();
            // Adds a listener only when the object has none, so repeated Get calls share one
            // listener.
            if (listener == null)
            {
                listener = go.AddComponent<UIEventListener>();
            }

            return listener;
        }
        #endregion

        private bool isPointerDown = false;
        private bool isLongPress = false;

        /// <summary>
        /// 长按开始时表示
        /// </summary>
        private float timePressStart = 0;

        /// <summary>
        /// 长按
        /// </summary>
        void Update()
        {
            // With the defaults, a press starts at 0.0 and onLongPress fires at the first frame
            // past 1.0 s, say 1.02, which restamps the time. onLongDurPress then fires at the
            // first frame past 1.32, again past about 1.62, and so on until release or exit.
            if (isPointerDown)
            {
                onPress.Invoke();
                if (!isLongPress)
                {
                    if (Time.time - timePressStart > durThreshold)
                    {
                        isLongPress = true;
                        onLongPress.Invoke();
                        // Restamping makes the first repeat wait durFrequency after the long press
                        // instead of firing on the next frame.
                        timePressStart = Time.time;
                    }
                }
                else
                {
                    if (Time.time - timePressStart > durFrequency)
                    {
                        onLongDurPress.Invoke();
                        timePressStart = Time.time;
                    }
                }
            }
        }

        /// <summary>
        /// Plain Action fields, so assigning with = replaces an earlier callback; each callback
        /// receives this GameObject and the event data.
        /// </summary>
        public Action<GameObject, PointerEventData> OnClick;
        public Action<GameObject, PointerEventData> OnDown;
        public Action<GameObject, PointerEventData> OnEnter;
        public Action<GameObject, PointerEventData> OnExit;
        public Action<GameObject, PointerEventData> OnUp;


        /// <summary>
        /// 介入时间回调
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (null != OnClick)
            {
                OnClick(gameObject, eventData);
            }
        }

        /// <summary>
        /// 按下物体时不动
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerDown(PointerEventData eventData)
        {
            isPointerDown = true;
            timePressStart = Time.time;
            // Cleared on each press, so a new hold must reach durThreshold again.
            isLongPress = false;
            if (null != OnDown)
            {
                OnDown(gameObject, eventData);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (null != OnEnter)
            {
                OnEnter(gameObject, eventData);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Leaving the object ends the hold, so dragging off stops long-press events even while
            // the button is still held.
            isPointerDown = false;
            if (null != OnExit)
            {
                OnExit(gameObject, eventData);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isPointerDown = false;
            if (null != OnUp)
            {
                OnUp(gameObject, eventData);
            }
        }

        /// <summary>
        /// 两个状态的反馈
        /// 监听某一常块是否反馈
        /// </summary>
        /// <param name="go"></param>
        /// <param name="call"></param>
        public static void ToggleListener(GameObject go, Action<GameObject, bool> call)
        {
            Toggle toggle = go.GetComponent<Toggle>();
            if (null == toggle)
            {
                // Without a Toggle, the call only logs and returns.
                Debug.LogError(string.Format("{0} hasn't found component 'Toggle'", go.name));
                return;
            }

            // Each call adds a new listener, so calling twice for the same object runs call twice
            // per change; go is captured and passed back.
            toggle.onValueChanged.AddListener(delegate(bool r)
            {
                call(go, r);
            });
        }
    }
}
