// Stand-in for Unity's UnityEngine.UI.InputField: holds the entered text.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }
}
