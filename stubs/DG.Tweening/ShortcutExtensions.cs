// Stand-in for DOTween's shortcut extensions: DO... tweens on Transform, RectTransform, UI graphics and CanvasGroup, and DOKill/DOPlay by target.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only LocalAxisAdd exists in this stub, and DORotate ignores its mode argument; DOTween also
    /// has Fast, FastBeyond360 and WorldAxisAdd.
    /// </summary>
    public enum RotateMode { LocalAxisAdd }
    /// <summary>
    /// DOPath draws a Catmull-Rom curve whatever type it is given; DOTween also offers Linear
    /// paths.
    /// </summary>
    public enum PathType { CatmullRom }
    // Path modes only steer orientation, which no caller asks for; the position follows the path either way.
    public enum PathMode { TopDown2D, Sidescroller2D }

    public static partial class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, () => { var from = target.position; return p => target.position = Tween.Lerp(from, endValue, p); });

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                float from = target.position.x;
                return p => { var v = target.position; v.x = Tween.Lerp(from, endValue, p); target.position = v; };
            });

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, () => { var from = target.localPosition; return p => target.localPosition = Tween.Lerp(from, endValue, p); });

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                float from = target.localPosition.y;
                return p => { var v = target.localPosition; v.y = Tween.Lerp(from, endValue, p); target.localPosition = v; };
            });

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            new Tweener(target, duration, () => { var from = target.localScale; return p => target.localScale = Tween.Lerp(from, Vector3.one * endValue, p); });

        // LocalAxisAdd turns the object by endValue (Euler degrees) about its own axes.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode) =>
            new Tweener(target, duration, () => { var from = target.localRotation; return p => target.localRotation = from * Quaternion.Euler(endValue * p); });

        // numJumps arcs of height jumpPower on the way to endValue; the whole jump runs linearly unless eased.
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) =>
            new Tweener(target, duration, () =>
            {
                var from = target.position;
                int jumps = Math.Max(1, numJumps);
                return p =>
                {
                    var v = Tween.Lerp(from, endValue, p);
                    if (p < 1f)
                    {
                        float f = p * jumps % 1f;
                        v.y += jumpPower * 4f * f * (1f - f);
                    }
                    if (snapping) v = new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z));
                    target.position = v;
                };
            }).SetEase(Ease.Linear);

        // A Catmull-Rom curve from the current position through the waypoints, timed by the length of each leg.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode) =>
            new Tweener(target, duration, () =>
            {
                var pts = new List<Vector3> { target.position };
                pts.AddRange(path);
                var ends = new float[pts.Count];
                for (int i = 1; i < pts.Count; i++) ends[i] = ends[i - 1] + (pts[i] - pts[i - 1]).magnitude;
                float total = ends[pts.Count - 1];
                return p =>
                {
                    if (p >= 1f || total <= 0f) { target.position = pts[pts.Count - 1]; return; }
                    float d = Math.Max(0f, p) * total;
                    int i = 1;
                    while (i < pts.Count - 1 && ends[i] < d) i++;
                    float leg = ends[i] - ends[i - 1];
                    float u = leg > 0f ? (d - ends[i - 1]) / leg : 1f;
                    target.position = CatmullRom(pts[Math.Max(i - 2, 0)], pts[i - 1], pts[i], pts[Math.Min(i + 1, pts.Count - 1)], u);
                };
            });

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float u)
        {
            float u2 = u * u, u3 = u2 * u;
            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            new Tweener(target, duration, () => { var from = target.anchoredPosition; return p => target.anchoredPosition = Tween.Lerp(from, endValue, p); });

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            new Tweener(target, duration, () =>
            {
                float from = target.anchoredPosition.y;
                return p =>
                {
                    var v = target.anchoredPosition;
                    v.y = Tween.Lerp(from, endValue, p);
                    if (snapping) v.y = MathF.Round(v.y);
                    target.anchoredPosition = v;
                };
            });

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            new Tweener(target, duration, () => { var from = target.color; return p => target.color = Tween.Lerp(from, endValue, p); });

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                float from = target.color.a;
                return p => { var c = target.color; c.a = Tween.Lerp(from, endValue, p); target.color = c; };
            });

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            new Tweener(target, duration, () => { float from = target.alpha; return p => target.alpha = Tween.Lerp(from, endValue, p); });

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = Mathf.Clamp01(endValue);
            return new Tweener(target, duration, () => { float from = target.fillAmount; return p => target.fillAmount = Tween.Lerp(from, endValue, p); });
        }

        // Kills the tweens of this target (completing them first if asked); returns how many.
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        // Resumes the paused tweens of this target; returns how many.
        public static int DOPlay(this Component target)
        {
            int n = 0;
            foreach (var t in TweenManager.All)
                if (ReferenceEquals(t.target, target)) { t.Play(); n++; }
            return n;
        }
    }
}
