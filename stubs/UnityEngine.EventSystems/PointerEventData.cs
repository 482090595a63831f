// Stand-in for Unity's UnityEngine.EventSystems.PointerEventData: where the pointer is and how far it moved this frame.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }
}
