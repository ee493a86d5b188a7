// Stand-in for uGUI (UnityEngine.UI, UnityEngine.EventSystems) and the rendering components the game
// touches. They hold their values and raise their events; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour { public int sortingOrder; public bool overrideSorting; public Camera worldCamera; }
    public sealed class CanvasGroup : Behaviour { public float alpha = 1f; public bool interactable = true; public bool blocksRaycasts = true; public bool ignoreParentGroups; }
    public sealed class CanvasRenderer : Component { }
    public class Camera : Behaviour
    {
        /// <summary>
        /// The first enabled camera found counts as main here, whatever its tag; Unity returns only
        /// an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public int cullingMask = -1;
        public float depth;
        public Color backgroundColor;
        /// <summary>
        /// Both conversions return the point unchanged, with none of the projection by position,
        /// size or field of view that Unity's camera applies.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(transform.position, p - transform.position); }
    }
    /// <summary>Screen and rect positions through the cameras (world and screen coincide here).</summary>
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint); }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
            // The local point is only the offset from the rect's position, ignoring its rotation
            // and scale, and the result is always true; Unity works in the rect's own plane and
            // returns false when the point can't be projected onto it.
            localPoint = world - rect.position;
            return true;
        }
    }
    public class Renderer : Component { public Material material; public bool enabled = true; public int sortingOrder; }
    public sealed class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }

    public struct AnimatorStateInfo
    {
        internal int hash;
        public float normalizedTime { get; internal set; }
        public float length { get { return Animator.StateLength; } }
        public int shortNameHash { get { return hash; } }
        public bool IsName(string name) { return hash == Animator.StringToHash(name); }
    }

    /// <summary>Plays named states, each lasting StateLength seconds of game time; parameters are kept.
    /// The clips' animation events are listed in clipEvents: the i-th of n is sent to the object's
    /// components at (i+1)/n of each played state.</summary>
    public class Animator : Behaviour
    {
        public const float StateLength = 1f;
        public float speed = 1f;
        public string[] clipEvents;
        int state;
        float startedAt;
        int eventsSent = -1;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        /// <summary>
        /// string.GetHashCode can differ between processes on .NET Core and later, so a hash should
        /// not be stored; Unity's hash of a name is the same in every run.
        /// </summary>
        public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }
        public void Play(string stateName) { Play(StringToHash(stateName)); }
        public void Play(string stateName, int layer) { Play(StringToHash(stateName)); }
        public void Play(int stateNameHash) { state = stateNameHash; startedAt = Time.time; eventsSent = 0; }
        public void Play(int stateNameHash, int layer, float normalizedTime) { Play(stateNameHash); startedAt -= normalizedTime * StateLength; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            return new AnimatorStateInfo { hash = state, normalizedTime = (Time.time - startedAt) * speed / StateLength };
        }
        /// <summary>
        /// Always false, because states switch at once here with no blending between them.
        /// </summary>
        public bool IsInTransition(int layer) { return false; }
        /// <summary>
        /// Stands in for the controller asset's trigger transitions and clip events: "Trigger=Method;...". Such a
        /// trigger plays the state of its name, and at the state's end the method is sent to the GameObject.
        /// </summary>
        public string triggerEvents;
        string pendingEvent;
        public void SetTrigger(string name)
        {
            parameters[name] = true;
            foreach (var e in (triggerEvents ?? "").Split(';'))
            {
                var kv = e.Split('=');
                if (kv.Length == 2 && kv[0].Trim() == name) { Play(name); pendingEvent = kv[1].Trim(); }
            }
        }
        void Update()
        {
            if (clipEvents != null && eventsSent >= 0)
            {
                float t = GetCurrentAnimatorStateInfo(0).normalizedTime;
                while (eventsSent < clipEvents.Length && t >= (eventsSent + 1f) / clipEvents.Length)
                    gameObject.SendMessage(clipEvents[eventsSent++]);
            }
            if (pendingEvent == null || (Time.time - startedAt) * speed < StateLength) return;
            var method = pendingEvent;
            pendingEvent = null;
            gameObject.SendMessage(method);
        }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        public void SetBool(string name, bool v) { parameters[name] = v; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && (bool)v; }
        public void SetInteger(string name, int v) { parameters[name] = v; }
        public void SetFloat(string name, float v) { parameters[name] = v; }
        public void Rebind() { }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData { public GameObject selectedObject; }
    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
        public int pointerId;
        public bool dragging;
        public GameObject pointerPress;
        public GameObject pointerEnter;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public class UIBehaviour : MonoBehaviour { }
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get { return Object.FindObjectOfType<EventSystem>(); } }
        /// <summary>
        /// Both overloads always give false, since no pointer is ever over an object here; in Unity
        /// the answer depends on where the pointer is.
        /// </summary>
        public bool IsPointerOverGameObject() { return false; }
        public bool IsPointerOverGameObject(int pointerId) { return false; }
        public GameObject currentSelectedGameObject;
        public void SetSelectedGameObject(GameObject go) { currentSelectedGameObject = go; }
    }
    public class EventTrigger : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color _color = Color.white;
        public virtual Color color { get { return _color; } set { _color = value; } }
        public bool raycastTarget = true;
        public Material material;
        /// <summary>The alpha a CrossFadeAlpha reaches (at once: nothing is drawn between).</summary>
        public float crossFadeAlpha = 1f;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { crossFadeAlpha = alpha; }
        public void CrossFadeColor(Color c, float duration, bool ignoreTimeScale, bool useAlpha) { }
        public virtual void SetAllDirty() { }
        public virtual void SetNativeSize() { }
    }
    public abstract class MaskableGraphic : Graphic { public bool maskable = true; }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
        public Font font;
        public TextAnchor alignment;
        public bool resizeTextForBestFit;
        /// <summary>
        /// Estimated as the character count times fontSize, so "Hi" at size 14 gives 28; height is
        /// the line count times fontSize; Unity measures the font's glyphs.
        /// </summary>
        public float preferredWidth { get { return text.Length * fontSize; } }
        public float preferredHeight { get { return (text.Split('\n').Length) * fontSize; } }
    }
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public Sprite sprite;
        public Sprite overrideSprite { get { return sprite; } set { sprite = value; } }
        public Type type;
        public FillMethod fillMethod;
        public float fillAmount = 1f;
        public bool fillClockwise = true;
        public int fillOrigin;
        public bool preserveAspect;
    }
    public class RawImage : MaskableGraphic { public Texture texture; public Rect uvRect = new Rect(0, 0, 1, 1); }
    public class Mask : UIBehaviour { public bool showMaskGraphic = true; }
    public class RectMask2D : UIBehaviour { }
    public class Outline : UIBehaviour { public Color effectColor; }
    public class Shadow : UIBehaviour { public Color effectColor; }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        public bool IsInteractable()
        {
            return interactable && GetComponentsInParent<CanvasGroup>().All(g => g.interactable);
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
        bool IsActive() { return isActiveAndEnabled; }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        internal readonly List<Toggle> toggles = new List<Toggle>();
        public IEnumerable<Toggle> ActiveToggles() { return toggles.Where(t => t != null && t.isOn); }
        public void SetAllTogglesOff() { foreach (var t in toggles.ToList()) t.isOn = false; }
    }
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public Graphic graphic;
        ToggleGroup _group;
        bool _isOn;
        public ToggleGroup group
        {
            get { return _group; }
            set { if (_group != null) _group.toggles.Remove(this); _group = value; if (value != null) value.toggles.Add(this); }
        }
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                if (value && _group != null) foreach (var t in _group.toggles.Where(t => t != this && t.isOn).ToList()) t.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
        void Awake() { if (_group != null && !_group.toggles.Contains(this)) _group.toggles.Add(this); }
        public void OnPointerClick(PointerEventData eventData)
        {
            if (!isActiveAndEnabled || !IsInteractable()) return;
            if (_isOn && _group != null && !_group.allowSwitchOff) return;
            isOn = !isOn;
        }
    }

    /// <summary>A drag moves the value left to right by the drag's share of the slider's width, as a drag of uGUI's handle does.</summary>
    public class Slider : Selectable, IDragHandler
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue = 0f;
        public float maxValue = 1f;
        public bool wholeNumbers;
        float _value;
        public float value
        {
            get { return _value; }
            set
            {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (_value == v) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
        public float normalizedValue { get { return Mathf.InverseLerp(minValue, maxValue, _value); } set { this.value = Mathf.Lerp(minValue, maxValue, value); } }
        public void OnDrag(PointerEventData eventData) { if (IsInteractable()) normalizedValue += eventData.delta.x / ((RectTransform)transform).rect.width; }
    }

    public class Scrollbar : Selectable { public float value; public float size; }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public int characterLimit;
        public ContentType contentType;
        public bool readOnly;
        public Text textComponent;
        public Graphic placeholder;
        string _text = "";
        public string text
        {
            get { return _text; }
            set
            {
                var v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (_text == v) return;
                _text = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
        /// <summary>
        /// Never focused, and ActivateInputField does nothing, so the text only changes when code
        /// sets it; Unity focuses the field for typing.
        /// </summary>
        public bool isFocused { get { return false; } }
        public void ActivateInputField() { }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public List<OptionData> options = new List<OptionData>();
        public Text captionText;
        int _value;
        public int value
        {
            get { return _value; }
            set
            {
                var v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (_value == v) return;
                _value = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }
        public void ClearOptions() { options.Clear(); _value = 0; RefreshShownValue(); }
        public void AddOptions(List<OptionData> list) { options.AddRange(list); RefreshShownValue(); }
        public void AddOptions(List<string> list) { options.AddRange(list.Select(s => new OptionData(s))); RefreshShownValue(); }
        public void RefreshShownValue() { if (captionText != null) captionText.text = options.Count > _value ? options[_value].text : ""; }
    }

    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public RectTransform content;
        public RectTransform viewport;
        public Scrollbar verticalScrollbar;
        public bool horizontal = true;
        public bool vertical = true;
        public bool inertia = true;
        public MovementType movementType = MovementType.Elastic;
        public Vector2 velocity;
        Vector2 normalized = new Vector2(0, 1);
        /// <summary>
        /// Setting this raises onValueChanged but moves no content; Unity scrolls the content to
        /// match.
        /// </summary>
        public Vector2 normalizedPosition { get { return normalized; } set { normalized = value; onValueChanged.Invoke(value); } }
        public float horizontalNormalizedPosition { get { return normalized.x; } set { normalizedPosition = new Vector2(value, normalized.y); } }
        public float verticalNormalizedPosition { get { return normalized.y; } set { normalizedPosition = new Vector2(normalized.x, value); } }
        public void StopMovement() { velocity = Vector2.zero; }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData)
        {
            // Moves content by the raw delta with no clamping, elasticity or inertia, and leaves
            // normalizedPosition and onValueChanged untouched; in Unity a drag updates the
            // normalized position and raises the event.
            if (content != null) content.anchoredPosition += new Vector2(horizontal ? eventData.delta.x : 0, vertical ? eventData.delta.y : 0);
        }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout;
        public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1, flexibleWidth = -1, flexibleHeight = -1;
    }
    public class LayoutGroup : UIBehaviour { }
    public class HorizontalLayoutGroup : LayoutGroup { public float spacing; }
    public class VerticalLayoutGroup : LayoutGroup { public float spacing; }
    public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize; public Vector2 spacing; }
    public class ContentSizeFitter : UIBehaviour { }
    public class CanvasScaler : UIBehaviour { }
    public class GraphicRaycaster : UIBehaviour { }
    public static class LayoutRebuilder { public static void ForceRebuildLayoutImmediate(RectTransform rect) { } }
}
