// Stand-in for Unity's UI, events and analytics (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems, UnityEngine.Analytics).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        List<UnityAction> listenerList = new List<UnityAction>();
        public void AddListener(UnityAction call) { listenerList.Add(call); }
        public void RemoveAllListeners() { listenerList.Clear(); }
        public void Invoke() { foreach (UnityAction listener in listenerList.ToArray()) listener(); }
    }

    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> listenerList = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listenerList.Add(call); }
        public void RemoveAllListeners() { listenerList.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> listener in listenerList.ToArray()) listener(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 14;
        // Each line ('\n') is one fontSize tall.
        public float preferredHeight { get { return (text ?? string.Empty).Split('\n').Length * fontSize; } }
    }

    public class Button : Behaviour, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;
        /// <summary>
        /// Only interactable is checked here, while Unity's Button also ignores a tap when it is
        /// disabled or its object is inactive.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { if (interactable) onClick.Invoke(); }
    }

    public class InputField : Behaviour
    {
        string textString = string.Empty;
        public UnityEvent<string> onValueChanged = new UnityEvent<string>(), onEndEdit = new UnityEvent<string>();

        // A change raises onValueChanged, as Unity's does.
        public string text
        {
            get { return textString; }
            set
            {
                if (textString == (value ?? string.Empty)) return;
                textString = value ?? string.Empty;
                onValueChanged.Invoke(textString);
            }
        }

        // No keyboard or caret here.
        public void ActivateInputField() { }
        public void DeactivateInputField() { }
        public void MoveTextEnd(bool shift) { }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics " + customEventName + ": " + string.Join(", ", eventData));
        }
    }
}
