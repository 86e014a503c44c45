// Stand-in for DOTween: the shortcuts the client calls, tweening real transform values over the
// player loop's frames, with OnComplete, SetEase and SetDelay. Not DOTween's code.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Linear, InQuad, OutQuad }

    public class Tween
    {
        internal Transform target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Action begin;
        internal Action<float> apply;
        internal bool started, killed;

        internal void Tick(float dt)
        {
            if (killed) return;
            if (target == null) { killed = true; return; }
            elapsed += dt;
            if (elapsed < delay) return;
            if (!started) { started = true; begin?.Invoke(); }
            float t = duration <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / duration);
            apply(Eased(t));
            if (t < 1) return;
            killed = true;
            onComplete?.Invoke();
        }
        float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }
    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener Make(Transform target, float duration, Func<Action<float>> setup)
        {
            var tw = new Tweener { target = target, duration = duration };
            tw.begin = () => tw.apply = setup();
            tw.apply = f => { };
            Action<float> tick = null;
            tick = dt => { tw.Tick(dt); if (tw.killed) EngineLoop.tickers.Remove(tick); };
            EngineLoop.tickers.Add(tick);
            return tw;
        }
        static Tweener Move(Transform t, float d, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end)
        {
            return Make(t, d, () => { Vector3 a = get(), b = end(a); return f => set(Vector3.LerpUnclamped(a, b, f)); });
        }
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return Move(t, duration, () => t.position, v => t.position = v, a => endValue);
        }
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Move(t, duration, () => t.localPosition, v => t.localPosition = v, a => new Vector3(endValue, a.y, a.z));
        }
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Move(t, duration, () => t.localPosition, v => t.localPosition = v, a => new Vector3(a.x, endValue, a.z));
        }
        public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Move(t, duration, () => t.localPosition, v => t.localPosition = v, a => new Vector3(a.x, a.y, endValue));
        }
        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return Move(t, duration, () => t.localScale, v => t.localScale = v, a => endValue);
        }
        /// <summary>Shakes the scale around its start and comes back to it.</summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Make(t, duration, () =>
            {
                Vector3 start = t.localScale;
                return f => t.localScale = f >= 1 ? start : start + punch * (Mathf.Sin(f * vibrato * Mathf.PI) * (1 - f));
            });
        }
    }
}
