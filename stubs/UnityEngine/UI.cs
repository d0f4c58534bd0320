// Stand-in for the Unity engine's UI, events and event system (UnityEngine.UI,
// UnityEngine.Events, UnityEngine.EventSystems): components that keep their state, with
// listeners. The host delivers taps and pointer events.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private UnityAction _listeners;

        public void AddListener(UnityAction call)
        {
            _listeners += call;
        }

        public void Invoke()
        {
            if (_listeners != null)
                _listeners();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        private float _fillAmount = 1;
        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp(value, 0, 1); } }
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 delta;
    }

    // Pointer events reach its entries only while it is enabled: the host checks before it
    // delivers one.
    public class EventTrigger : MonoBehaviour { }
}
