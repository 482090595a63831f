// Stand-in for Unity's UnityEngine.ColorUtility: a colour written as hex digits for rich text.
namespace UnityEngine
{
    public static class ColorUtility
    {
        public static string ToHtmlStringRGBA(Color color) =>
            Channel(color.r) + Channel(color.g) + Channel(color.b) + Channel(color.a);

        private static string Channel(float value) => ((int)System.Math.Round(Mathf.Clamp01(value) * 255f)).ToString("X2");
    }
}
