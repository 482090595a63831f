// Stand-in for Unity's UnityEngine.Camera: main is the live camera tagged MainCamera; it maps screen points to the
// world as an orthographic camera; nothing renders.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        // An orthographic view of a 1920x1080 screen centred on the camera, 2 * orthographicSize world units high.
        public float orthographicSize { get; set; } = 5f;
        public int pixelWidth => 1920;
        public int pixelHeight => 1080;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2f * orthographicSize / pixelHeight;
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - pixelWidth / 2f) * unit, c.y + (position.y - pixelHeight / 2f) * unit, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float unit = 2f * orthographicSize / pixelHeight;
            Vector3 c = transform.position;
            return new Vector3((position.x - c.x) / unit + pixelWidth / 2f, (position.y - c.y) / unit + pixelHeight / 2f, position.z - c.z);
        }
    }
}
