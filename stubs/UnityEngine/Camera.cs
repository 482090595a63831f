// Stand-in for Unity's UnityEngine.Camera: main is the live camera tagged MainCamera; nothing renders.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
    }
}
