using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Click hook for any object: EventTriggerListener.Get(go).onClick = handler. The base class is
/// named in full because the game's own global EventTrigger (analytics) hides Unity's.
/// </summary>
public class EventTriggerListener : UnityEngine.EventSystems.EventTrigger {

    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    /// <summary>
    /// Returns the listener on go, adding one the first time.
    /// </summary>
    public static EventTriggerListener Get(GameObject go) {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null) {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public override void OnPointerClick(PointerEventData eventData) {
        if (onClick != null) {
            onClick(gameObject);
        }
    }
}
