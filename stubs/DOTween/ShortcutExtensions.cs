// Stand-in for DOTween's DO* shortcuts: each tween moves the real Unity value it names.
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform t, Vector3 to, float duration)
        {
            return V3(t, duration, () => t.position, v => t.position = v, to);
        }

        public static Tween DOLocalMoveY(this Transform t, float to, float duration)
        {
            return F(t, duration, () => t.localPosition.y, y => { Vector3 p = t.localPosition; p.y = y; t.localPosition = p; }, to);
        }

        public static Tween DOScale(this Transform t, Vector3 to, float duration)
        {
            return V3(t, duration, () => t.localScale, v => t.localScale = v, to);
        }

        public static Tween DOScale(this Transform t, float to, float duration)
        {
            return t.DOScale(new Vector3(to, to, to), duration);
        }

        public static Tween DOScaleX(this Transform t, float to, float duration)
        {
            return F(t, duration, () => t.localScale.x, x => { Vector3 s = t.localScale; s.x = x; t.localScale = s; }, to);
        }

        public static Tween DORotate(this Transform t, Vector3 to, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(t, duration, false, from => to, mode);
        }

        public static Tween DOLocalRotate(this Transform t, Vector3 to, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(t, duration, true, from => to, mode);
        }

        /// <summary>Turns to face towards (read when the tween starts), keeping world up.</summary>
        public static Tween DOLookAt(this Transform t, Vector3 towards, float duration)
        {
            return Rotate(t, duration, false, from =>
            {
                Vector3 d = towards - t.position;
                return d == Vector3.zero ? from : Quaternion.LookRotation(d).eulerAngles;
            }, RotateMode.Fast);
        }

        public static Tween DOColor(this Material m, Color to, float duration)
        {
            return C(m, duration, () => m.color, c => m.color = c, to);
        }

        public static Tween DOColor(this Image image, Color to, float duration)
        {
            return C(image, duration, () => image.color, c => image.color = c, to);
        }

        public static Tween DOFade(this Material m, float to, float duration)
        {
            return F(m, duration, () => m.color.a, a => { Color c = m.color; c.a = a; m.color = c; }, to);
        }

        public static Tween DOFade(this CanvasGroup group, float to, float duration)
        {
            return F(group, duration, () => group.alpha, a => group.alpha = a, to);
        }

        public static Tween DOFillAmount(this Image image, float to, float duration)
        {
            return F(image, duration, () => image.fillAmount, f => image.fillAmount = f, Math.Clamp(to, 0f, 1f));
        }

        public static Tween DOAnchorPos(this RectTransform rt, Vector2 to, float duration)
        {
            Vector2 from = default;
            return new Tween(rt, duration, () => from = rt.anchoredPosition,
                s => rt.anchoredPosition = new Vector2(L(from.x, to.x, s), L(from.y, to.y, s)));
        }

        public static Tween DOAnchorPosY(this RectTransform rt, float to, float duration)
        {
            return F(rt, duration, () => rt.anchoredPosition.y, y => rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, y), to);
        }

        public static Tween DOOrthoSize(this Camera cam, float to, float duration)
        {
            return F(cam, duration, () => cam.orthographicSize, v => cam.orthographicSize = v, to);
        }

        /// <summary>
        /// Shakes the camera's position through vibrato-per-second random offsets of up to strength
        /// (shrinking to nothing when fadeOut) and ends where it started. randomness (0..180) is how
        /// far each offset may turn away from the opposite of the previous one.
        /// </summary>
        public static Tween DOShakePosition(this Camera cam, float duration, float strength = 3f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Transform t = cam.transform;
            Vector3 start = default;
            Vector3[] points = null;
            return new Tween(cam, duration, () =>
            {
                start = t.position;
                int n = Math.Max(2, (int)(vibrato * duration));
                points = new Vector3[n + 1];
                Vector3 dir = RandomDirection();
                for (int i = 1; i < n; i++)
                {
                    dir = Normalize(dir * -1f + RandomDirection() * (randomness / 90f));
                    points[i] = dir * (strength * (fadeOut ? 1f - (float)i / n : 1f));
                }
            }, s =>
            {
                int n = points.Length - 1;
                float p = Math.Clamp(s, 0f, 1f) * n;
                int i = Math.Min((int)p, n - 1);
                // Sets the world position, so under a parent the shake runs in world space;
                // DOTween's camera shake moves transform.localPosition instead, and the two match
                // only for a camera without a parent.
                t.position = start + points[i] + (points[i + 1] - points[i]) * (p - i);
            });
        }

        /// <summary>Kills the tweens of this target; complete = true first jumps them to their end.</summary>
        public static int DOKill(this Object target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        static float L(float a, float b, float s)
        {
            return a + (b - a) * s;
        }

        static Tween F(Object target, float duration, Func<float> get, Action<float> set, float to)
        {
            float from = 0f;
            return new Tween(target, duration, () => from = get(), s => set(L(from, to, s)));
        }

        static Tween V3(Object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 to)
        {
            Vector3 from = default;
            return new Tween(target, duration, () => from = get(), s => set(from + (to - from) * s));
        }

        static Tween C(Object target, float duration, Func<Color> get, Action<Color> set, Color to)
        {
            Color from = default;
            return new Tween(target, duration, () => from = get(),
                s => set(new Color(L(from.r, to.r, s), L(from.g, to.g, s), L(from.b, to.b, s), L(from.a, to.a, s))));
        }

        /// <summary>
        /// Euler angles from the start rotation to the target's: Fast takes each axis the short way,
        /// FastBeyond360 the whole difference (so (0,90,0) with incremental loops keeps spinning).
        /// </summary>
        static Tween Rotate(Transform t, float duration, bool local, Func<Vector3, Vector3> target, RotateMode mode)
        {
            Vector3 from = default, delta = default;
            return new Tween(t, duration, () =>
            {
                from = (local ? t.localRotation : t.rotation).eulerAngles;
                Vector3 to = target(from);
                delta = new Vector3(Turn(from.x, to.x, mode), Turn(from.y, to.y, mode), Turn(from.z, to.z, mode));
            }, s =>
            {
                Quaternion q = Quaternion.Euler(from + delta * s);
                if (local)
                {
                    t.localRotation = q;
                }
                else
                {
                    t.rotation = q;
                }
            });
        }

        static float Turn(float from, float to, RotateMode mode)
        {
            float d = to - from;
            if (mode == RotateMode.Fast)
            {
                d = ((d % 360f) + 540f) % 360f - 180f;
            }
            return d;
        }

        static Vector3 RandomDirection()
        {
            return Normalize(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)));
        }

        static Vector3 Normalize(Vector3 v)
        {
            float m = (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
            return m < 1e-6f ? new Vector3(0f, 1f, 0f) : v * (1f / m);
        }
    }
}
