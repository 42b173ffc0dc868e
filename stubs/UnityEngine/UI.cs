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
        public Material material;
        public virtual Texture mainTexture => null;
        public RectTransform rectTransform => (RectTransform)transform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
        public static Material defaultGraphicMaterial => new Material((Shader)null);
        public virtual Material materialForRendering => material;
        public virtual void SetAllDirty() { }
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }
        public virtual void Rebuild(CanvasUpdate update) { }
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { color = targetColor; }
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = color; c.a = alpha; color = c; }
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) => raycastTarget;
        protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
    }

    public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender }

    public interface IMaskable { void RecalculateMasking(); }
    public interface IMaterialModifier { Material GetModifiedMaterial(Material baseMaterial); }
    public interface IMeshModifier { void ModifyMesh(VertexHelper verts); }
    public interface ILayoutElement { }
    public interface ILayoutController { void SetLayoutHorizontal(); void SetLayoutVertical(); }
    public interface ILayoutSelfController : ILayoutController { }
    public interface ILayoutGroup : ILayoutController { }
    public interface ICanvasElement { }

    public abstract class MaskableGraphic : Graphic, IMaskable, IMaterialModifier
    {
        public bool maskable = true;
        public virtual void RecalculateMasking() { }
        public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public enum OriginHorizontal { Left, Right }
        public enum OriginVertical { Bottom, Top }
        public enum Origin360 { Bottom, Right, Top, Left }

        public Sprite sprite;
        public Sprite overrideSprite;
        public Type type;
        public FillMethod fillMethod = FillMethod.Radial360;
        public int fillOrigin;
        public bool fillClockwise = true;
        public bool fillCenter = true;
        public bool preserveAspect;
        public float alphaHitTestMinimumThreshold;
        float fill = 1f;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public override Texture mainTexture => sprite?.texture;
    }

    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool supportRichText = true;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize = 10;
        public int resizeTextMaxSize = 40;
        public bool alignByGeometry;
        public float lineSpacing = 1f;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
        public virtual float preferredWidth => (m_Text?.Length ?? 0) * fontSize * 0.6f;
        public virtual float preferredHeight => ((m_Text ?? "").Split('\n').Length) * fontSize * lineSpacing;
        public TextGenerator cachedTextGenerator => new TextGenerator();
    }

    public class TextGenerator
    {
        public int characterCount => 0;
        public int lineCount => 1;
    }

    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
        public float colorMultiplier, fadeDuration;
        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.gray, selectedColor = Color.white,
            disabledColor = Color.gray, colorMultiplier = 1, fadeDuration = 0.1f
        };
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite, pressedSprite, selectedSprite, disabledSprite;
    }

    [Serializable]
    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode;
        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Graphic targetGraphic;
        public Transition transition = Transition.ColorTint;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
        public SpriteState spriteState;
        public Navigation navigation = Navigation.defaultNavigation;
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
        public Animator animator => GetComponent<Animator>();
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.gameObject.GetComponents<CanvasGroup>())
                {
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }
        public virtual void Select() => EventSystem.current.SetSelectedGameObject(gameObject);
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [NonSerialized] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
        public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable()) m_OnClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ToggleTransition { None, Fade }
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleTransition toggleTransition = ToggleTransition.Fade;
        public Graphic graphic;
        [SerializeField] ToggleGroup m_Group;
        [NonSerialized] public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public ToggleGroup group
        {
            get => m_Group;
            set { m_Group?.Unregister(this); m_Group = value; m_Group?.Register(this); if (m_IsOn) m_Group?.NotifyToggleOn(this); }
        }
        public bool isOn { get => m_IsOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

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
        public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        [NonSerialized] readonly List<Toggle> toggles = new List<Toggle>();
        internal void Register(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
        internal void Unregister(Toggle t) => toggles.Remove(t);
        internal bool AnyOtherOn(Toggle t) => toggles.Any(x => x != t && x.isOn);
        internal void NotifyToggleOn(Toggle t) { foreach (var x in toggles.ToList()) if (x != t && x.isOn) x.isOn = false; }
        public bool AnyTogglesOn() => toggles.Any(t => t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => toggles.Where(t => t.isOn);
        public void SetAllTogglesOff() { foreach (var t in toggles.ToList()) t.isOn = false; }
        public void RegisterToggle(Toggle t) => Register(t);
        public void UnregisterToggle(Toggle t) => Unregister(t);
    }

    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [SerializeField] string m_Text = "";
        public Text textComponent;
        public Graphic placeholder;
        public int characterLimit;
        public ContentType contentType;
        public InputType inputType;
        public LineType lineType;
        public CharacterValidation characterValidation;
        public TouchScreenKeyboardType keyboardType;
        public bool readOnly;
        public bool shouldHideMobileInput;
        public int caretPosition;
        public Color selectionColor;
        [NonSerialized] public OnChangeEvent onValueChanged = new OnChangeEvent();
        [NonSerialized] public SubmitEvent onEndEdit = new SubmitEvent();
        [NonSerialized] public SubmitEvent onSubmit = new SubmitEvent();
        [NonSerialized] public OnValidateInput onValidateInput;
        public bool isFocused { get; private set; }
        public bool multiLine => lineType != LineType.SingleLine;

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
        public void SetTextWithoutNotify(string value) { m_Text = value ?? ""; if (textComponent != null) textComponent.text = m_Text; }
        public void ActivateInputField() { isFocused = true; }
        public void DeactivateInputField() { isFocused = false; }
        public void ForceLabelUpdate() { }
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) isFocused = true; }
        public virtual void OnSubmit(BaseEventData eventData) { onEndEdit.Invoke(m_Text); }
        internal void TypeText(string value)
        {
            isFocused = true;
            text = value;
            isFocused = false;
            onEndEdit.Invoke(m_Text);
            onSubmit.Invoke(m_Text);
        }
    }

    public class Slider : Selectable, IDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public RectTransform fillRect, handleRect;
        public Direction direction;
        public float minValue;
        public float maxValue = 1f;
        public bool wholeNumbers;
        [SerializeField] float m_Value;
        [NonSerialized] public SliderEvent onValueChanged = new SliderEvent();
        public float value { get => m_Value; set => Set(value, true); }
        public float normalizedValue { get => Mathf.Approximately(minValue, maxValue) ? 0 : Mathf.InverseLerp(minValue, maxValue, m_Value); set => this.value = Mathf.Lerp(minValue, maxValue, value); }
        public void SetValueWithoutNotify(float v) => Set(v, false);
        void Set(float v, bool notify)
        {
            v = Mathf.Clamp(v, minValue, maxValue);
            if (wholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            if (notify) onValueChanged.Invoke(v);
        }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsInteractable()) return;
            float size = ((RectTransform)transform).sizeDelta.x;
            normalizedValue += eventData.delta.x / (size > 0 ? size : 100f);
        }
    }

    public class Scrollbar : Selectable, IDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        public RectTransform handleRect;
        public Direction direction;
        public float size = 0.2f;
        public int numberOfSteps;
        [SerializeField] float m_Value;
        [NonSerialized] public ScrollEvent onValueChanged = new ScrollEvent();
        public float value { get => m_Value; set { value = Mathf.Clamp01(value); if (m_Value == value) return; m_Value = value; onValueChanged.Invoke(value); } }
        public void SetValueWithoutNotify(float v) => m_Value = Mathf.Clamp01(v);
        public virtual void OnDrag(PointerEventData eventData) { }
    }

    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public float elasticity = 0.1f;
        public bool inertia = true;
        public float decelerationRate = 0.135f;
        public float scrollSensitivity = 1f;
        public Scrollbar horizontalScrollbar;
        public Scrollbar verticalScrollbar;
        public ScrollbarVisibility horizontalScrollbarVisibility, verticalScrollbarVisibility;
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
        public float horizontalNormalizedPosition { get => m_Normalized.x; set => normalizedPosition = new Vector2(value, m_Normalized.y); }
        public float verticalNormalizedPosition { get => m_Normalized.y; set => normalizedPosition = new Vector2(m_Normalized.x, value); }
        public void StopMovement() { velocity = Vector2.zero; }
        // As in Unity, the scrollbars show the position every frame, from the first one on.
        protected virtual void LateUpdate()
        {
            if (horizontalScrollbar != null) horizontalScrollbar.value = m_Normalized.x;
            if (verticalScrollbar != null) verticalScrollbar.value = m_Normalized.y;
        }
        public virtual void Rebuild(CanvasUpdate executing) { }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { velocity = Vector2.zero; }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive()) return;
            float w = Extent(0), h = Extent(1);
            normalizedPosition = new Vector2(
                horizontal ? m_Normalized.x - eventData.delta.x / w : m_Normalized.x,
                vertical ? m_Normalized.y - eventData.delta.y / h : m_Normalized.y);
        }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnScroll(PointerEventData data) { }

        float Extent(int axis)
        {
            float c = content != null ? content.sizeDelta[axis] : 0f;
            float v = ((RectTransform)(viewport != null ? viewport : transform)).sizeDelta[axis];
            float d = c - v;
            return d > 1f ? d : 1000f;
        }
    }

    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic = true;
        public RectTransform rectTransform => (RectTransform)transform;
        public Graphic graphic => GetComponent<Graphic>();
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        protected Graphic graphic => GetComponent<Graphic>();
        public abstract void ModifyMesh(VertexHelper vh);
        public virtual void ModifyMesh(Mesh mesh) { }
    }

    /// <summary>Holds vertices and triangle indices; with no renderer it usually stays empty.</summary>
    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();
        public int currentVertCount => verts.Count;
        public int currentIndexCount => indices.Count;
        public void Clear() { verts.Clear(); indices.Clear(); }
        public void AddVert(UIVertex v) => verts.Add(v);
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) => verts.Add(new UIVertex { position = position, color = color, uv0 = uv0 });
        public void AddTriangle(int a, int b, int c) { indices.Add(a); indices.Add(b); indices.Add(c); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { verts[i] = vertex; }
        public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); foreach (var i in indices) stream.Add(verts[i]); }
        public void AddUIVertexTriangleStream(List<UIVertex> stream)
        {
            foreach (var v in stream) { indices.Add(verts.Count); verts.Add(v); }
        }
        public void Dispose() { }
    }

    public abstract class LayoutGroup : UIBehaviour, ILayoutGroup, ILayoutElement
    {
        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment;
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        public bool childForceExpandWidth = true, childForceExpandHeight = true;
        public bool childControlWidth, childControlHeight;
        public bool childScaleWidth, childScaleHeight;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
        public enum Axis { Horizontal, Vertical }
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Corner startCorner;
        public Axis startAxis;
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public Constraint constraint;
        public int constraintCount = 2;
    }

    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit;
        public FitMode verticalFit;
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }

    public class LayoutElement : UIBehaviour, ILayoutElement
    {
        public bool ignoreLayout;
        public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1, flexibleWidth = -1, flexibleHeight = -1;
        public int layoutPriority = 1;
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution = new Vector2(720, 1280);
        public ScreenMatchMode screenMatchMode;
        public float matchWidthOrHeight;
        public float scaleFactor = 1;
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        public bool ignoreReversedGraphics = true;
    }
}
