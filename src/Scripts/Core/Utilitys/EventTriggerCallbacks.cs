/*
 * Reports pointer down and pointer up to Pressed as true and false. It passes itself as the
 * sender, so one handler can serve several buttons. Each override first runs the base EventTrigger
 * entries configured on the object.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace VallaTra.Utils
{
    public class EventTriggerCallbacks : EventTrigger
    {
        Button button;

        private void Awake()
        {
            button = GetComponent<Button>();
        }
        public event Action<EventTriggerCallbacks, bool> Pressed;

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            Pressed?.Invoke(this, true);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            Pressed?.Invoke(this, false);
        }
    }
}
