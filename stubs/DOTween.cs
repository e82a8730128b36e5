// Stand-in for the DOTween tweening library (namespace DG.Tweening): the tweens src/ starts
// (DOTween.To on an int, Transform.DOLocalMove/DOScale/DOLocalRotate/DOLocalPath) with delay,
// ease, loops and OnComplete, advanced every frame by one hidden runner on the engine's loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Only the Penner eases are here; DOTween also has the Flash eases and SetEase with an
    /// AnimationCurve, and this stub has neither.
    /// </summary>
    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }
    public enum LoopType { Restart, Yoyo }
    public enum PathType { Linear, CatmullRom }
    /// <summary>
    /// DOTween also has TopDown2D and Sideways2D. DOLocalPath here ignores the mode it is given,
    /// whereas DOTween uses it to orient the target along the path.
    /// </summary>
    public enum PathMode { Ignore, Full3D }
    /// <summary>
    /// DOTween also has the WorldAxisAdd and LocalAxisAdd modes, which this stub does not have.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        internal float duration, delayLeft, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal UnityEngine.Object target; // the tween dies silently with its target
        internal bool hasTarget, started;
        internal Action begin;              // reads the start values once the delay is over
        internal Action<float> apply;       // applies the eased 0..1 progress

        // Advances by dt seconds; returns false once the tween is over (finished or its target gone).
        internal bool Step(float dt, out bool completed)
        {
            completed = false;
            if (hasTarget && target == null) return false;
            if (delayLeft > 0f)
            {
                delayLeft -= dt;
                if (delayLeft > 0f) return true;
                dt = -delayLeft; delayLeft = 0f;
            }
            if (!started) { started = true; begin?.Invoke(); }
            position += dt;
            if (duration <= 0f || (loops >= 0 && position >= duration * loops))
            {
                int last = Math.Max(loops, 1) - 1;
                apply(EaseMath.Evaluate(ease, loopType == LoopType.Yoyo && last % 2 == 1 ? 0f : 1f));
                completed = true;
                return false;
            }
            int cycle = (int)(position / duration);
            float t = (position - cycle * duration) / duration;
            if (loopType == LoopType.Yoyo && cycle % 2 == 1) t = 1f - t;
            apply(EaseMath.Evaluate(ease, t));
            return true;
        }
    }

    public sealed class Tweener : Tween { }

    public static class DOTween
    {
        /// <summary>
        /// This Init takes no settings and returns nothing. DOTween's Init takes recycling,
        /// safe-mode and logging options and returns its init settings object.
        /// </summary>
        public static void Init() { TweenRunner.Ensure(); }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int start = 0;
            return TweenRunner.Add(new Tweener(), null, duration,
                () => start = getter(),
                v => setter((int)Math.Round(start + (endValue - start) * (double)v)));
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return TweenRunner.Add(new Tweener(), target, duration, () => start = target.localPosition, v =>
            {
                Vector3 p = start + (endValue - start) * v;
                target.localPosition = snapping ? new Vector3((float)Math.Round(p.x), (float)Math.Round(p.y), (float)Math.Round(p.z)) : p;
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return TweenRunner.Add(new Tweener(), target, duration, () => start = target.localScale,
                v => target.localScale = start + (endValue - start) * v);
        }

        // Fast turns each axis the short way round (0 to 270 is -90); FastBeyond360 goes the whole way.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero, end = endValue;
            return TweenRunner.Add(new Tweener(), target, duration, () =>
            {
                start = target.localEulerAngles;
                if (mode == RotateMode.Fast)
                    end = new Vector3(start.x + DeltaAngle(start.x, endValue.x), start.y + DeltaAngle(start.y, endValue.y), start.z + DeltaAngle(start.z, endValue.z));
            }, v => target.localEulerAngles = start + (end - start) * v);
        }

        // Moves from the current local position through the waypoints at an even speed
        // (straight lines, or a Catmull-Rom curve through them).
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
        {
            List<Vector3> pts = new List<Vector3>();
            float[] cum = null;
            return TweenRunner.Add(new Tweener(), target, duration, () =>
            {
                pts.Add(target.localPosition);
                if (path != null) pts.AddRange(path);
                cum = new float[pts.Count];
                for (int i = 1; i < pts.Count; i++)
                {
                    float len = 0f; Vector3 prev = pts[i - 1];
                    int steps = pathType == PathType.CatmullRom ? 10 : 1;
                    for (int s = 1; s <= steps; s++) { Vector3 q = PathPoint(pts, pathType, i - 1, s / (float)steps); len += (q - prev).magnitude; prev = q; }
                    cum[i] = cum[i - 1] + len;
                }
            }, v =>
            {
                float total = cum[cum.Length - 1];
                if (pts.Count < 2 || total <= 0f) { target.localPosition = pts[0]; return; }
                float d = v * total;
                int seg = 0;
                while (seg < pts.Count - 2 && d > cum[seg + 1]) seg++;
                float segLen = cum[seg + 1] - cum[seg];
                target.localPosition = PathPoint(pts, pathType, seg, segLen > 0f ? (d - cum[seg]) / segLen : 0f);
            });
        }

        static Vector3 PathPoint(List<Vector3> p, PathType type, int i, float u)
        {
            Vector3 a = p[i], b = p[i + 1];
            if (type == PathType.Linear) return a + (b - a) * u;
            Vector3 p0 = i > 0 ? p[i - 1] : a, p3 = i + 2 < p.Count ? p[i + 2] : b;
            float u2 = u * u, u3 = u2 * u;
            return ((a * 2f) + (b - p0) * u + (p0 * 2f - a * 5f + b * 4f - p3) * u2 + (a * 3f - p0 - b * 3f + p3) * u3) * 0.5f;
        }

        static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delayLeft = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : (loops < 0 ? -1 : loops);
            t.loopType = loopType;
            return t;
        }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    // Penner's easing equations: each In form, with Out and InOut made from it.
    static class EaseMath
    {
        internal static float Evaluate(Ease ease, float x)
        {
            if (ease == Ease.Unset) ease = Ease.OutQuad;
            if (ease == Ease.Linear) return x;
            int idx = ease - Ease.InSine, family = idx / 3, kind = idx % 3;
            if (kind == 0) return In(family, x);
            if (kind == 1) return 1f - In(family, 1f - x);
            return x < 0.5f ? In(family, 2f * x) * 0.5f : 1f - In(family, 2f - 2f * x) * 0.5f;
        }

        static float In(int family, float x)
        {
            switch (family)
            {
                case 0: return 1f - (float)Math.Cos(x * Math.PI / 2);
                case 1: return x * x;
                case 2: return x * x * x;
                case 3: return x * x * x * x;
                case 4: return x * x * x * x * x;
                case 5: return x <= 0f ? 0f : (float)Math.Pow(2, 10 * x - 10);
                case 6: return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - x * x));
                case 7: return x <= 0f ? 0f : x >= 1f ? 1f : -(float)(Math.Pow(2, 10 * x - 10) * Math.Sin((x * 10 - 10.75) * (2 * Math.PI / 3)));
                case 8: return 2.70158f * x * x * x - 1.70158f * x * x;
                default: return 1f - OutBounce(1f - x);
            }
        }

        static float OutBounce(float x)
        {
            const float n = 7.5625f, d = 2.75f;
            if (x < 1f / d) return n * x * x;
            if (x < 2f / d) { x -= 1.5f / d; return n * x * x + 0.75f; }
            if (x < 2.5f / d) { x -= 2.25f / d; return n * x * x + 0.9375f; }
            x -= 2.625f / d; return n * x * x + 0.984375f;
        }
    }

    // The one hidden runner: its Update advances every live tween by Time.deltaTime.
    sealed class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Ensure()
        {
            if (instance != null) return;
            GameObject go = new GameObject("[DOTween]");
            go.hideFlags = HideFlags.HideInHierarchy;
            UnityEngine.Object.DontDestroyOnLoad(go);
            instance = go.AddComponent<TweenRunner>();
        }

        internal static Tweener Add(Tweener t, UnityEngine.Object target, float duration, Action begin, Action<float> apply)
        {
            Ensure();
            t.target = target; t.hasTarget = target != null;
            t.duration = duration; t.begin = begin; t.apply = apply;
            tweens.Add(t);
            return t;
        }

        // Like destroying DOTween's own object, this kills every tween.
        void OnDestroy() { tweens.Clear(); }

        void Update()
        {
            float dt = Time.deltaTime;
            List<Tween> done = null;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.Step(dt, out bool completed)) continue;
                tweens.Remove(t);
                if (completed && t.onComplete != null) (done ??= new List<Tween>()).Add(t);
            }
            if (done != null) foreach (Tween t in done) t.onComplete();
        }
    }
}
