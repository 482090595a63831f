// Stand-in for Unity's UnityEngine.UI.Image: holds its sprite, colour and fill amount (kept within 0..1).
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        private float fill = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }
}
