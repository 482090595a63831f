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

    public enum TextureFormat { DXT5Crunched }

    public class Texture2D : Texture
    {
        private int sizeX = 1, sizeY = 1;
        public Texture2D() { }
        public Texture2D(int width, int height) { sizeX = width; sizeY = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public override int width => sizeX;
        public override int height => sizeY;

        // Takes a PNG's size from its header; the pixels are not kept, as nothing is drawn.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            sizeX = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            sizeY = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }

        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; } = new Texture2D();
        public Rect rect => new Rect(0, 0, 1, 1);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture?.name };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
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
