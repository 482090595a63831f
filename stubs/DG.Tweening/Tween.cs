// Stand-in for DOTween's Tween and Tweener: a timed change of a value that the frame loop advances, with ease, delay, loops and callbacks.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        public object target;
        public object id;
        internal float duration, delay;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool unscaled, autoKill = true, killed;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete;
        private readonly Func<Action<float>> setup;
        private Action<float> apply;
        private float waited, elapsed;
        private int completedLoops;
        private bool playing = true, started, completed;

        // setup runs when the tween starts (after its delay): it reads the start value and returns what sets the value at an eased progress.
        internal Tween(object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
            TweenManager.Add(this);
        }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete) Finish();
            killed = true;
            TweenManager.Remove(this);
        }

        public void Complete()
        {
            if (killed || completed) return;
            Finish();
            if (autoKill) Kill();
        }

        /// <summary>
        /// Pause and Play return nothing here; DOTween's versions return the tween for chaining.
        /// </summary>
        public void Pause() => playing = false;
        public void Play() => playing = true;

        internal void Update(float dt)
        {
            if (!playing || killed || completed) return;
            if (waited < delay)
            {
                waited += dt;
                if (waited < delay) return;
                dt = waited - delay;
            }
            if (!started)
            {
                Startup();
                if (killed || !playing) return;
            }
            elapsed += dt;
            while (true)
            {
                if (elapsed < duration)
                {
                    apply(Progress(elapsed / duration, completedLoops));
                    onUpdate?.Invoke();
                    return;
                }
                elapsed = duration > 0f ? elapsed - duration : 0f;
                apply(Progress(1f, completedLoops));
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    onUpdate?.Invoke();
                    onStepComplete?.Invoke();
                    completed = true;
                    onComplete?.Invoke();
                    if (autoKill) Kill();
                    return;
                }
                onStepComplete?.Invoke();
                if (killed || !playing || duration <= 0f) return;
            }
        }

        private void Startup()
        {
            started = true;
            apply = setup();
            onStart?.Invoke();
        }

        private void Finish()
        {
            if (completed) return;
            if (!started) Startup();
            apply(Progress(1f, loops > 0 ? loops - 1 : 0));
            completed = true;
            onComplete?.Invoke();
        }

        // A Yoyo loop with an odd index runs backwards.
        private float Progress(float t, int loop) =>
            Evaluate(ease, loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - t : t);

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            float u = t - 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - MathF.Cos(t * MathF.PI / 2f);
                case Ease.InQuad: return t * t;
                case Ease.OutCubic: return u * u * u + 1f;
                case Ease.OutQuart: return 1f - u * u * u * u;
                default: return t * (2f - t);
            }
        }

        // Linear interpolation that lands exactly on b at p == 1.
        internal static float Lerp(float a, float b, float p) => p == 1f ? b : a + (b - a) * p;
        internal static Vector2 Lerp(Vector2 a, Vector2 b, float p) => new Vector2(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p));
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float p) => new Vector3(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p), Lerp(a.z, b.z, p));
        internal static Color Lerp(Color a, Color b, float p) => new Color(Lerp(a.r, b.r, p), Lerp(a.g, b.g, p), Lerp(a.b, b.b, p), Lerp(a.a, b.a, p));
    }

    public class Tweener : Tween
    {
        internal Tweener(object target, float duration, Func<Action<float>> setup) : base(target, duration, setup) { }
    }
}
