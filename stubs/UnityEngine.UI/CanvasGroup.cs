// Stand-in for Unity's UnityEngine.CanvasGroup: the alpha of a group of UI elements.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
