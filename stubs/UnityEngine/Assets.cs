// Stand-ins for Unity's asset types: TextAsset holds a data file's text, ScriptableObject is filled
// from a JSON data file, and Sprite/Texture are blank placeholders for missing art.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Texture : Object
    {
        public virtual int width => 1;
        public virtual int height => 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; } = new Texture2D();
        public Rect rect => new Rect(0, 0, 1, 1);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture?.name };
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public class AudioClip : Object
    {
        public float length => 0f;
    }
}
