// Stand-in for Unity's UI, event system and UnityEvent: the controls keep their state, and
// StandIn.Engine delivers the pointer, drag, click, toggle and typing that the player does.
// Not Unity: nothing is laid out or drawn.
using System.Collections.Generic;
using StandIn;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    /// <summary>
    /// Controls keep their state in plain properties, and Toggle.isOn is the only setter that fires
    /// an event. UnityEvent runs a snapshot of its listeners, so a listener added during a call
    /// waits for the next one.
    /// </summary>
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }

        /// <summary>Each listener runs as script code does: an exception is printed and the next one runs.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray()) Engine.Guard(() => call());
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public abstract class AbstractEventData { }
    public class BaseEventData : AbstractEventData { }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        internal PointerEventData() { }
        public Vector2 position { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
    }

    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        internal GameObject selected;
        public static EventSystem current { get; set; }
        public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }
        void OnEnable() { current = this; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = string.Empty;
    }

    public class Image : MaskableGraphic
    {
        float fill = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        bool on = true;
        public Events.UnityEvent onValueChanged = new Events.UnityEvent();

        public bool isOn
        {
            get { return on; }
            set
            {
                // Unlike Unity, whose onValueChanged passes the new bool, listeners here get no
                // argument.
                if (on == value) return;
                on = value;
                onValueChanged.Invoke();
            }
        }
    }

    public class Slider : Selectable
    {
        float current, min, max = 1f;
        /// <summary>
        /// Setting value fires no event, unlike Unity's Slider, which raises onValueChanged.
        /// </summary>
        public float value { get { return current; } set { current = Mathf.Clamp(value, min, max); } }
        public float minValue { get { return min; } set { min = value; this.value = current; } }
        public float maxValue { get { return max; } set { max = value; this.value = current; } }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = string.Empty;
        public Events.UnityEvent onEndEdit = new Events.UnityEvent();
    }

    public class BaseMeshEffect : UIBehaviour { }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = Color.black;
    }

    public class Outline : Shadow { }
}
