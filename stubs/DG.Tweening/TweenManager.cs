// Stand-in for DOTween's update loop: advances every live tween once a frame on UnityEngine.Engine.FrameUpdate.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager() { Engine.FrameUpdate += Update; }

        internal static void Add(Tween t) => tweens.Add(t);
        internal static void Remove(Tween t) => tweens.Remove(t);
        internal static Tween[] All => tweens.ToArray();

        private static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.killed) continue;
                // A tween whose target object was destroyed dies with it.
                if (t.target is UnityEngine.Object o && o == null) { t.Kill(); continue; }
                try { t.Update(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e) { Debug.LogException(e); t.Kill(); }
            }
        }
    }
}
