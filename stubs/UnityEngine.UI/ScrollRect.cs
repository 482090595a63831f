// Stand-in for Unity's UnityEngine.UI.ScrollRect: whether it scrolls vertically.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public bool vertical { get; set; } = true;
    }
}
