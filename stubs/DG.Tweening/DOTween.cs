// Stand-in for DOTween's DOTween class: generic value tweens and killing tweens by target or id.
using System;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new Tweener(null, duration, () => { float from = getter(); return p => setter(Tween.Lerp(from, endValue, p)); });

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            new Tweener(null, duration, () => { int from = getter(); return p => setter((int)Math.Round(Tween.Lerp(from, endValue, p))); });

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in TweenManager.All)
            {
                if (targetOrId == null || !ReferenceEquals(t.target, targetOrId) && !Equals(t.id, targetOrId)) continue;
                t.Kill(complete);
                n++;
            }
            return n;
        }
    }
}
