// Stand-in for DOTween's camera shortcut DOShakePosition: shakes the camera about its place, fading out, then puts it back.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        // vibrato: new offsets per second; randomness (degrees) is not modelled, each offset is random within strength.
        public static Tweener DOShakePosition(this Camera target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                var home = target.transform.localPosition;
                int shown = -1;
                var offset = Vector3.zero;
                return p =>
                {
                    if (p >= 1f) { target.transform.localPosition = home; return; }
                    int step = (int)(p * duration * vibrato);
                    if (step != shown)
                    {
                        shown = step;
                        offset = new Vector3(UnityEngine.Random.Range(-1f, 1f) * strength.x, UnityEngine.Random.Range(-1f, 1f) * strength.y, UnityEngine.Random.Range(-1f, 1f) * strength.z) * (1f - p);
                    }
                    var v = home + offset;
                    if (snapping) v = new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z));
                    target.transform.localPosition = v;
                };
            }).SetEase(Ease.Linear);
        }
    }
}
