// Stand-in for Unity's UnityEngine.TextEditor and GUIUtility.systemCopyBuffer: a text whose selection is copied to the clipboard, which is kept in process.
namespace UnityEngine
{
    public class TextEditor
    {
        public string text = "";
        private int selectStart, selectEnd;

        public void SelectAll()
        {
            selectStart = 0;
            selectEnd = text.Length;
        }

        public void Copy()
        {
            if (selectEnd > selectStart) GUIUtility.systemCopyBuffer = text.Substring(selectStart, selectEnd - selectStart);
        }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }
}
