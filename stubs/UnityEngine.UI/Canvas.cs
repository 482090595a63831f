// Stand-in for Unity's UnityEngine.Canvas: its render mode and sorting order (nothing is drawn); worldCamera is in Canvas.Camera.cs.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera }

    public partial class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
    }
}
