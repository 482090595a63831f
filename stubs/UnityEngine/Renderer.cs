// Stand-in for Unity's renderers (Renderer, SpriteRenderer, LineRenderer): they hold what they would draw; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        private readonly List<Vector3> positions = new List<Vector3>();

        public void SetPosition(int index, Vector3 position)
        {
            while (positions.Count <= index) positions.Add(Vector3.zero);
            positions[index] = position;
        }
    }
}
