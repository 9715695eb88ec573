// Stand-in for Unity's UI and events (UnityEngine.UI: Graphic, Text, Image, Selectable, Button, Slider,
// HorizontalLayoutGroup; UnityEngine.Events: UnityEvent, UnityEvent<T>; UnityEngine.EventSystems: EventTrigger,
// PointerEventData). Nothing is drawn; a click reaches a button through OnPointerClick.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (var call in listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (var call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public class EventTrigger : MonoBehaviour
    {
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;

        public bool IsActive() => isActiveAndEnabled;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : Graphic
    {
        public float fillAmount { get; set; } = 1;
        public Sprite overrideSprite { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();

        /// <summary>
        /// The event data is ignored, so any call counts as a click; Unity's Button reacts only to
        /// the left mouse button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable)
            {
                onClick.Invoke();
            }
        }
    }

    public class Slider : Selectable
    {
        float current;

        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        public float value
        {
            get => current;
            set
            {
                // Any float is stored as given; Unity's Slider clamps to its minimum and maximum
                // (0 to 1 by default) and rounds when set to whole numbers.
                if (current != value)
                {
                    current = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class HorizontalLayoutGroup : MonoBehaviour
    {
        public bool childControlWidth { get; set; }
    }
}
