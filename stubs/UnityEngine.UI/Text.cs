// Stand-in for Unity's UnityEngine.UI.Text: holds its text and colour.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
    }
}
