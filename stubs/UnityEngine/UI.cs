// Stand-in for Unity's uGUI (UnityEngine.UI): components keep their state (text, sprite, fill, colour, toggles, input, scroll) and fire their events; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        /// <summary>
        /// Unlike Unity, which fades the CanvasRenderer's alpha over the duration and leaves color
        /// alone, this sets the alpha of color at once and ignores duration and ignoreTimeScale.
        /// </summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = color; c.a = alpha; color = c; }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Filled }

        public Sprite sprite;
        public Type type;
        float fill = 1f;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public virtual bool IsInteractable() => m_Interactable;
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [NonSerialized] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public Graphic graphic;
        [SerializeField] ToggleGroup m_Group;
        [NonSerialized] public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public bool isOn { get => m_IsOn; set => Set(value, true); }

        void Set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            if (m_Group != null && m_Group.isActiveAndEnabled && m_IsOn && !m_Group.allowSwitchOff && !m_Group.AnyOtherOn(this)) return;
            m_IsOn = value;
            if (value) m_Group?.NotifyToggleOn(this);
            if (graphic != null) graphic.CrossFadeAlpha(value ? 1f : 0f, 0f, true);
            if (notify) onValueChanged.Invoke(value);
        }
        protected override void OnEnable() { base.OnEnable(); m_Group?.Register(this); }
        protected override void OnDisable() { m_Group?.Unregister(this); base.OnDisable(); }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        [NonSerialized] readonly List<Toggle> toggles = new List<Toggle>();
        internal void Register(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
        internal void Unregister(Toggle t) => toggles.Remove(t);
        internal bool AnyOtherOn(Toggle t) => toggles.Any(x => x != t && x.isOn);
        internal void NotifyToggleOn(Toggle t) { foreach (var x in toggles.ToList()) if (x != t && x.isOn) x.isOn = false; }
    }

    public class InputField : Selectable, IPointerClickHandler
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        public Text textComponent;
        public int characterLimit;
        [NonSerialized] public OnChangeEvent onValueChanged = new OnChangeEvent();
        [NonSerialized] public SubmitEvent onEndEdit = new SubmitEvent();
        [NonSerialized] public SubmitEvent onSubmit = new SubmitEvent();
        public bool isFocused { get; private set; }

        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
                if (m_Text == value) return;
                m_Text = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) isFocused = true; }
        internal void TypeText(string value)
        {
            isFocused = true;
            text = value;
            isFocused = false;
            onEndEdit.Invoke(m_Text);
            onSubmit.Invoke(m_Text);
        }
    }

    public class Scrollbar : Selectable, IDragHandler
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        [SerializeField] float m_Value;
        [NonSerialized] public ScrollEvent onValueChanged = new ScrollEvent();
        public float value { get => m_Value; set { value = Mathf.Clamp01(value); if (m_Value == value) return; m_Value = value; onValueChanged.Invoke(value); } }
        /// <summary>
        /// Dragging the scrollbar does nothing here; its value changes only when set.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData) { }
    }

    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public Scrollbar horizontalScrollbar;
        public Scrollbar verticalScrollbar;
        public Vector2 velocity;
        [NonSerialized] public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        [SerializeField] Vector2 m_Normalized = new Vector2(0, 1);

        public Vector2 normalizedPosition
        {
            get => m_Normalized;
            set
            {
                var v = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (v == m_Normalized) return;
                m_Normalized = v;
                if (horizontalScrollbar != null) horizontalScrollbar.value = v.x;
                if (verticalScrollbar != null) verticalScrollbar.value = v.y;
                onValueChanged.Invoke(v);
            }
        }
        // As in Unity, the scrollbars show the position every frame, from the first one on.
        protected virtual void LateUpdate()
        {
            if (horizontalScrollbar != null) horizontalScrollbar.value = m_Normalized.x;
            if (verticalScrollbar != null) verticalScrollbar.value = m_Normalized.y;
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { velocity = Vector2.zero; }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        /// <summary>
        /// Only the normalized position moves; content is never shifted. Each axis moves by the
        /// drag delta divided by Extent. With content 1200 tall and a viewport 200 tall, a delta.y
        /// of 100 lowers y by 100/1000 = 0.1, clamped to 0..1.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive()) return;
            float w = Extent(0), h = Extent(1);
            normalizedPosition = new Vector2(
                horizontal ? m_Normalized.x - eventData.delta.x / w : m_Normalized.x,
                vertical ? m_Normalized.y - eventData.delta.y / h : m_Normalized.y);
        }
        public virtual void OnEndDrag(PointerEventData eventData) { }

        float Extent(int axis)
        {
            float c = content != null ? content.sizeDelta[axis] : 0f;
            float v = ((RectTransform)(viewport != null ? viewport : transform)).sizeDelta[axis];
            float d = c - v;
            // When content is not more than one unit larger than the viewport, 1000 is used, so a
            // drag still changes the position a little.
            return d > 1f ? d : 1000f;
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>Holds vertices and triangle indices; with no renderer it usually stays empty.</summary>
    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();
        public int currentVertCount => verts.Count;
        public int currentIndexCount => indices.Count;
        public void SetUIVertex(UIVertex vertex, int i) { verts[i] = vertex; }
        public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); foreach (var i in indices) stream.Add(verts[i]); }
        public void Dispose() { }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, PreferredSize }
        public FitMode verticalFit;
    }
}
