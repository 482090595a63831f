// Stand-in for Unity's UnityEngine.UI.Button: an onClick event that a press raises.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // Host API: a tap on the button; it clicks only when active, enabled and interactable.
        public void Press()
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }
}
