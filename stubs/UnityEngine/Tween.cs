// Stand-in for DOTween (DG.Tweening), its UI module and DOTween Pro's DOTweenPath, driven by the stand-in player loop (DOTween is not available here).
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Plugins.Options
{
    public enum OrientType { None, ToPath }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc, InBack, OutBack, InOutBack
    }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360 }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public abstract class Tween
    {
        internal float duration, delay, elapsed;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, playing = true, killed, started, complete, relative;
        internal object target;
        public TweenCallback onComplete;

        internal Tween() { DOTween.tweens.Add(this); }
        internal abstract void Startup();
        internal abstract void Apply(float eased, int loop);
        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        // Puts the tween at time t (delay excluded); true when it has reached its end
        internal bool Render(float t)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            bool done = loops >= 0 && t >= duration * loops;
            int loop = done ? Math.Max(loops - 1, 0) : duration > 0 ? (int)(t / duration) : 0;
            float p = done || duration <= 0 ? 1f : t / duration - loop;
            if (!done && loop > completedLoops) Apply(Easing.Evaluate(ease, loopType == LoopType.Yoyo && loop % 2 == 0 ? 0f : 1f), loop - 1);
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            Apply(Easing.Evaluate(ease, p), loop);
            completedLoops = Math.Max(completedLoops, done ? loops : loop);
            return done;
        }

        internal void Update(float dt)
        {
            if (killed || !playing || complete) return;
            if (target is UnityEngine.Object o && !o)
            {
                DoKill(false);
                return;
            }
            elapsed += dt;
            if (elapsed >= delay && Render(elapsed - delay)) Finish();
        }

        internal void Finish()
        {
            complete = true;
            playing = false;
            onComplete?.Invoke();
            if (autoKill && complete) DoKill(false);
        }

        internal void DoKill(bool andComplete)
        {
            if (killed) return;
            if (andComplete && !complete && loops >= 0)
            {
                Render(FullDuration);
                complete = true;
                onComplete?.Invoke();
            }
            killed = true;
            playing = false;
        }

        internal void DoRestart(bool includeDelay)
        {
            if (killed) return;
            if (started) Apply(Easing.Evaluate(ease, 0f), 0);
            elapsed = includeDelay ? 0f : delay;
            complete = false;
            completedLoops = 0;
            playing = true;
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Vector4> getter;
        readonly Action<Vector4> setter;
        readonly Vector4 endValue;
        Vector4 start, change;
        internal bool fixedStart, wrapAngles;
        internal Func<float, Vector4> shake;

        internal Tweener() { }
        internal Tweener(object target, Func<Vector4> getter, Action<Vector4> setter, Vector4 endValue, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
        }
        internal Tweener(Action<Vector4> setter, Vector4 startValue, Vector4 endValue, float duration) : this(null, null, setter, endValue, duration)
        {
            start = startValue;
            fixedStart = true;
        }

        internal override void Startup()
        {
            if (!fixedStart) start = getter();
            change = (relative ? start + endValue : endValue) - start;
            if (wrapAngles) change = new Vector4(Mathf.DeltaAngle(0, change.x), Mathf.DeltaAngle(0, change.y), Mathf.DeltaAngle(0, change.z), 0);
        }

        internal override void Apply(float p, int loop)
        {
            if (shake != null) setter(start + (p >= 1f ? Vector4.zero : shake(p)));
            else setter(start + change * p + (loopType == LoopType.Incremental ? change * loop : Vector4.zero));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        internal float lastStart;

        internal Sequence() { ease = Ease.Linear; }

        internal Sequence Add(float at, Tween t)
        {
            DOTween.tweens.Remove(t);
            items.Add((at, t));
            lastStart = at;
            duration = Math.Max(duration, at + t.delay + t.FullDuration);
            return this;
        }

        internal override void Startup() { }

        internal override void Apply(float p, int loop)
        {
            float time = p * duration;
            foreach ((float at, Tween t) in items)
            {
                float local = time - at - t.delay;
                if (local < 0)
                {
                    if (t.started) t.Render(0);
                    t.complete = false;
                    continue;
                }
                if (t.Render(Math.Min(local, t.FullDuration)) && !t.complete)
                {
                    t.complete = true;
                    t.onComplete?.Invoke();
                }
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// The arguments are ignored, with no pooling and no log level. Failing callbacks are
        /// always caught by Step.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new Tweener(null, () => new Vector4(getter(), 0, 0, 0), v => setter(v.x), new Vector4(endValue, 0, 0, 0), duration);
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            new Tweener(null, () => getter(), v => setter(v), endValue, duration);
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            new Tweener(v => setter(v.x), new Vector4(startValue, 0, 0, 0), new Vector4(endValue, 0, 0, 0), duration);
        public static Sequence Sequence() => new Sequence();

        static int ForEach(object target, Action<Tween> action)
        {
            Tween[] found = tweens.Where(t => !t.killed && Equals(t.target, target)).ToArray();
            foreach (Tween t in found) action(t);
            return found.Length;
        }
        /// <summary>
        /// Tweens are matched only by their target, compared with Equals. Unlike DOTween, there is
        /// no id to match against.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false) => ForEach(targetOrId, t => t.DoKill(complete));
        public static int Play(object targetOrId) => ForEach(targetOrId, t => t.Play());
        public static int Restart(object targetOrId, bool includeDelay = true) => ForEach(targetOrId, t => t.DoRestart(includeDelay));

        // Safe mode: a failing callback is reported and the other tweens go on
        internal static void Step(float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                try
                {
                    t.Update(deltaTime);
                }
                catch (Exception e)
                {
                    UnityEngine.StandIn.Engine.Report(e);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static Sequence Append(this Sequence s, Tween t) => s.Add(s.duration, t);
        public static Sequence Join(this Sequence s, Tween t) => s.Add(s.lastStart, t);
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s.Add(atPosition, t);
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t?.DoKill(complete); // DOTween ignores a null tween
        public static T Play<T>(this T t) where T : Tween
        {
            if (!t.killed && !t.complete) t.playing = true;
            return t;
        }
        public static T Pause<T>(this T t) where T : Tween
        {
            t.playing = false;
            return t;
        }
        public static void Restart(this Tween t, bool includeDelay = true) => t.DoRestart(includeDelay);
        public static bool IsPlaying(this Tween t) => !t.killed && t.playing;
        public static float Duration(this Tween t, bool includeLoops = true) => includeLoops ? t.FullDuration : t.duration;
    }

    public static class ShortcutExtensions
    {
        static Tweener Axis(Transform t, Func<Vector3> get, Action<Vector3> set, int axis, float end, float duration) =>
            new Tweener(t, () => new Vector4(get()[axis], 0, 0, 0), v => { Vector3 p = get(); p[axis] = v.x; set(p); }, new Vector4(end, 0, 0, 0), duration);

        /// <summary>
        /// The snapping flag is ignored here and in the axis shortcuts below. DOTween rounds values
        /// to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            new Tweener(t, () => t.position, v => t.position = v, endValue, duration);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) => Axis(t, () => t.position, p => t.position = p, 0, endValue, duration);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) => Axis(t, () => t.position, p => t.position = p, 1, endValue, duration);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Axis(t, () => t.localPosition, p => t.localPosition = p, 1, endValue, duration);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => new Tweener(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration) => Axis(t, () => t.localScale, s => t.localScale = s, 1, endValue, duration);
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            new Tweener(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration) { wrapAngles = mode == RotateMode.Fast };
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            new Tweener(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration) { wrapAngles = mode == RotateMode.Fast };
        /// <summary>
        /// Shakes along one random direction picked up front. The size follows a sine with vibrato
        /// half-periods over the tween and fades linearly when fadeOut is set. The randomness
        /// argument is ignored here, unlike DOTween.
        /// </summary>
        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Vector3 dir = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)).normalized;
            return new Tweener(t, () => t.localScale, v => t.localScale = v, Vector4.zero, duration)
            {
                shake = p => dir * (strength * (fadeOut ? 1f - p : 1f) * Mathf.Sin(p * vibrato * Mathf.PI)), ease = Ease.Linear
            };
        }
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DOPlay(this Component target) => DOTween.Play(target);
        public static int DORestart(this Component target, bool includeDelay = true) => DOTween.Restart(target, includeDelay);
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            new Tweener(target, () => new Vector4(target.color.a, 0, 0, 0), v => { Color c = target.color; c.a = v.x; target.color = c; }, new Vector4(endValue, 0, 0, 0), duration);
    }

    static class Easing
    {
        const float C1 = 1.70158f, C2 = C1 * 1.525f, C3 = C1 + 1f;

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            float pi = Mathf.PI;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - Mathf.Cos(t * pi / 2f);
                case Ease.OutSine: return Mathf.Sin(t * pi / 2f);
                case Ease.InOutSine: return -(Mathf.Cos(pi * t) - 1f) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - Mathf.Pow(-2f * t + 2f, 2f) / 2f;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - Mathf.Pow(1f - t, 3f);
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f;
                case Ease.InExpo: return Mathf.Pow(2f, 10f * t - 10f);
                case Ease.OutExpo: return 1f - Mathf.Pow(2f, -10f * t);
                case Ease.InOutExpo: return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
                case Ease.InCirc: return 1f - Mathf.Sqrt(1f - t * t);
                case Ease.OutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc: return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (Mathf.Sqrt(1f - Mathf.Pow(-2f * t + 2f, 2f)) + 1f) / 2f;
                case Ease.InBack: return C3 * t * t * t - C1 * t * t;
                case Ease.OutBack: return 1f + C3 * Mathf.Pow(t - 1f, 3f) + C1 * Mathf.Pow(t - 1f, 2f);
                case Ease.InOutBack:
                    return t < 0.5f ? Mathf.Pow(2f * t, 2f) * ((C2 + 1f) * 2f * t - C2) / 2f
                        : (Mathf.Pow(2f * t - 2f, 2f) * ((C2 + 1f) * (t * 2f - 2f) + C2) + 2f) / 2f;
                default: return t * (2f - t);
            }
        }
    }

    public class DOTweenPath : MonoBehaviour
    {
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public OrientType orientType;
        public List<Vector3> wps = new List<Vector3>();
        public Tween tween;

        void Start() => Build();

        Tween Build()
        {
            if (tween != null || wps.Count == 0) return tween;
            return tween = new PathTween(this) { duration = duration, ease = easeType }.SetLoops(loops);
        }

        public void DOPlay() => Build()?.Play();
        public void DOPause() => Build()?.Pause();
        public void DORestart() => Build()?.Restart();
        public void DOKill() => tween?.Kill();

        sealed class PathTween : Tweener
        {
            readonly DOTweenPath path;
            Vector3[] points;
            float[] distances;

            internal PathTween(DOTweenPath path) { this.path = path; target = path; }

            internal override void Startup()
            {
                points = new[] { path.transform.position }.Concat(path.wps).ToArray();
                distances = new float[points.Length];
                for (int i = 1; i < points.Length; i++) distances[i] = distances[i - 1] + Vector3.Distance(points[i - 1], points[i]);
            }

            internal override void Apply(float p, int loop)
            {
                float d = p * distances[distances.Length - 1];
                int i = 1;
                while (i < points.Length - 1 && distances[i] < d) i++;
                float span = distances[i] - distances[i - 1];
                Vector3 pos = Vector3.Lerp(points[i - 1], points[i], span > 0 ? (d - distances[i - 1]) / span : 1f);
                Transform t = path.transform;
                t.position = pos;
                Vector3 dir = points[i] - points[i - 1];
                if (path.orientType == OrientType.ToPath && dir != Vector3.zero) t.rotation = Quaternion.LookRotation(dir);
            }
        }
    }
}
