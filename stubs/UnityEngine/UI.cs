// Stand-in for the Unity engine, written for this project: UGUI, the event system, UnityEvent and TextMeshPro (values only, no drawing).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> mCalls = new List<UnityAction>();
        /// <summary>
        /// Unlike Unity, this stub has no RemoveListener or RemoveAllListeners, so a listener stays
        /// for the event's lifetime.
        /// </summary>
        public void AddListener(UnityAction call) => mCalls.Add(call);
        public void Invoke() { foreach (var c in mCalls.ToList()) c(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> mCalls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => mCalls.Add(call);
        public void Invoke(T0 arg0) { foreach (var c in mCalls.ToList()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored and nothing is stored. Unity keeps it for the
        /// data's selection and input module properties.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// Unlike Unity's PointerEventData, this one carries no pointer position, button or press
        /// data.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }

    public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4 }

    public class EventTrigger : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers { get; set; } = new List<Entry>();

        void Execute(EventTriggerType id, BaseEventData data) { foreach (var e in triggers.ToList()) if (e.eventID == id) e.callback.Invoke(data); }
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        /// <summary>Which object the pointer is over, as the host or a test sets it.</summary>
        public GameObject pointerOverGameObject { get; set; }
        /// <summary>
        /// Unity asks the current input module whether the pointer is over a raycast target. Here
        /// only the object set by the host or a test decides.
        /// </summary>
        public bool IsPointerOverGameObject() => pointerOverGameObject != null;
        protected void OnEnable() { current = this; }
    }
}

namespace UnityEngine
{
    public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
    }

    public class Font : Object { }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public static class RectTransformUtility
    {
        /// <summary>Whether a screen point lies in the rectangle, for an overlay canvas (screen space equals world space).</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null)
        {
            if (rect == null) return false;
            // The camera argument is ignored here. Unity projects the point through it when one is
            // given.
            Vector3 local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            Rect r = rect.rect;
            return local.x >= r.xMin && local.x <= r.xMax && local.y >= r.yMin && local.y <= r.yMax;
        }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}

namespace UnityEngine.UI
{
    /// <summary>The vertices and triangles of a UI graphic, as a mesh effect sees them.</summary>
    public class VertexHelper
    {
        readonly List<UIVertex> mVerts = new List<UIVertex>();
        readonly List<int> mIndices = new List<int>();
        public int currentVertCount => mVerts.Count;
        public void Clear() { mVerts.Clear(); mIndices.Clear(); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = mVerts[i];
        public void SetUIVertex(UIVertex vertex, int i) => mVerts[i] = vertex;
        public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); foreach (var i in mIndices) stream.Add(mVerts[i]); }
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            int start = mVerts.Count;
            mVerts.AddRange(verts);
            for (int i = 0; i < verts.Count; i++) mIndices.Add(start + i);
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
    }

    public class Button : UIBehaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Only isActiveAndEnabled is checked. Unity also requires the button to be
            // interactable and the click to be a left click, and this stub has neither.
            if (isActiveAndEnabled) onClick.Invoke();
        }
    }

    public class Toggle : UIBehaviour, IPointerClickHandler
    {
        public class ToggleEvent : Events.UnityEvent<bool> { }
        bool mIsOn;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn
        {
            get => mIsOn;
            set { if (mIsOn == value) return; mIsOn = value; onValueChanged.Invoke(value); }
        }
        /// <summary>
        /// Unlike Unity's Toggle, this one has no interactable flag and no toggle group, so any
        /// active click flips it.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled) isOn = !isOn; }
    }

    public class InputField : UIBehaviour
    {
        public string text { get; set; } = "";
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
    }

    public class GraphicRaycaster : UIBehaviour { }
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.UI;

    public enum TextAlignmentOptions { TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516, BottomLeft = 1025, Bottom = 1026, BottomRight = 1028 }

    public struct VertexGradient
    {
        public Color topLeft, topRight, bottomLeft, bottomRight;
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMeshPro : MaskableGraphic
    {
        public string text { get; set; } = "";
        public float fontSize { get; set; } = 36f;
        public bool autoSizeTextContainer { get; set; }
        public bool enableVertexGradient { get; set; }
        public VertexGradient colorGradient { get; set; }
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
    }
}
