// Stand-in for Unity's UnityEngine.Input: the host presses a key for one frame (the Android back
// key is Escape) and sets the pointer position.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None, Escape }

    public static class Input
    {
        private static readonly Dictionary<KeyCode, int> pressedFrame = new Dictionary<KeyCode, int>();
        public static Vector3 mousePosition { get; set; }

        // Host API: the key counts as pressed down during the next frame.
        public static void PressKey(KeyCode key) => pressedFrame[key] = Time.frameCount + 1;

        public static bool GetKeyDown(KeyCode key) => pressedFrame.TryGetValue(key, out var frame) && frame == Time.frameCount;
    }
}
