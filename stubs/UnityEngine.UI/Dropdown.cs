// Stand-in for Unity's UnityEngine.UI.Dropdown: the chosen index, raising onValueChanged when it changes.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int> { }

        private int index;
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public int value
        {
            get => index;
            set
            {
                if (index == value) return;
                index = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
