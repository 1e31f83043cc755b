// Stand-in for DOTween's DG.Tweening transform shortcuts (not the plug-in): linear tweens in scaled time, run by Engine's frame loop.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public enum RotateMode
    {
        Fast
    }

    public class Tweener
    {
    }

    public static class ShortcutExtensions
    {
        // The start value is read on the first step; each step sets start + (end - start) * elapsed / duration,
        // the last one the end value itself. turn (rotation) gives the end to head for from the start.
        static Tweener Run(Transform t, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue,
            bool snapping = false, Func<Vector3, Vector3> turn = null)
        {
            bool started = false;
            Vector3 from = Vector3.zero, to = endValue;
            float elapsed = 0;
            Engine.AddTween(t.gameObject, dt =>
            {
                if (!started)
                {
                    started = true;
                    from = get();
                    to = turn == null ? endValue : turn(from);
                }
                elapsed += dt;
                float k = duration <= 0 ? 1 : Math.Min(1f, elapsed / duration);
                Vector3 v = k >= 1 ? endValue : from + (to - from) * k;
                if (snapping)
                {
                    v = new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z));
                }
                set(v);
                return k >= 1;
            });
            return new Tweener();
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return Run(t, duration, () => t.localPosition, v => t.localPosition = v, endValue, snapping);
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return Run(t, duration, () => t.position, v => t.position = v, endValue, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Run(t, duration, () => t.localPosition, v => t.localPosition = new Vector3(t.localPosition.x, v.y, t.localPosition.z),
                new Vector3(0, endValue, 0), snapping);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return Run(t, duration, () => t.localScale, v => t.localScale = v, endValue);
        }

        // Fast: each angle turns the shortest way (at most 180 degrees) to the end angle.
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Run(t, duration, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, false,
                f => f + new Vector3(Shortest(endValue.x - f.x), Shortest(endValue.y - f.y), Shortest(endValue.z - f.z)));
        }

        static float Shortest(float d)
        {
            d %= 360;
            return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
        }
    }
}
