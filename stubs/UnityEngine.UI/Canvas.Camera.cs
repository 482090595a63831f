// Stand-in for Unity's UnityEngine.Canvas.worldCamera: the camera a ScreenSpaceCamera canvas uses.
namespace UnityEngine
{
    public partial class Canvas
    {
        public Camera worldCamera { get; set; }
    }
}
