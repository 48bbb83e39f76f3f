// Stand-in for DOTween's extension methods: the Transform shortcuts (move, scale, rotate, punch, shake,
// path), DOKill/DOComplete on a component's tweens, and the chained settings (SetEase, SetLoops,
// OnComplete, OnUpdate, OnWaypointChange, SetTarget). A shortcut's target is the transform it tweens.
using System;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping argument is ignored in this stub; DOTween rounds the tweened values to
        /// whole numbers when it is true. The same holds for the other shortcuts that take
        /// snapping.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            To(target, duration, () => target.position, v => target.position = v, endValue);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            ToAxis(target, duration, () => target.position, v => target.position = v, 0, endValue);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            ToAxis(target, duration, () => target.position, v => target.position = v, 1, endValue);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            ToAxis(target, duration, () => target.localPosition, v => target.localPosition = v, 0, endValue);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            To(target, duration, () => target.localScale, v => target.localScale = v, endValue);

        /// <summary>Turns the shortest way to the end angles.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Make(new Tweener(), target, duration, () =>
            {
                Vector3 start = target.eulerAngles;
                Vector3 delta = endValue - start;
                for (int i = 0; i < 3; i++) delta[i] = Mathf.Repeat(delta[i] + 180f, 360f) - 180f;
                return p => target.rotation = Quaternion.Euler(start + delta * p);
            });

        /// <summary>Swings the scale out by `punch` and back `vibrato` times, fading to the start scale.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            Punch(target, duration, () => target.localScale, v => target.localScale = v, punch, vibrato, elasticity);

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false) =>
            Punch(target, duration, () => target.localPosition, v => target.localPosition = v, punch, vibrato, elasticity);

        /// <summary>Jolts the local position in x and y, `vibrato` times a second, fading out to the start.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false)
        {
            // The randomness argument is ignored here: each shake picks a fresh direction from the
            // seeded generator. DOTween uses randomness to limit how far a new direction strays
            // from the previous one.
            Tweener t = DOTween.Make(new Tweener(), target, duration, () =>
            {
                Vector3 start = target.localPosition, offset = Vector3.zero;
                int shake = -1;
                return p =>
                {
                    int k = (int)(p * duration * vibrato);
                    if (k != shake)
                    {
                        shake = k;
                        double a = TweenManager.s_random.NextDouble() * Math.PI * 2;
                        offset = new Vector3((float)Math.Cos(a), (float)Math.Sin(a), 0f) * strength;
                    }
                    target.localPosition = p >= 1f ? start : start + offset * (1f - p);
                };
            });
            t.m_ease = Ease.Linear;
            return t;
        }

        /// <summary>
        /// In this stub, pathMode and resolution are ignored. A Catmull-Rom path is paced by the
        /// straight distances between waypoints, whereas DOTween uses resolution to measure the
        /// curve itself.
        /// </summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration,
            PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10) =>
            PathTo(target, duration, () => target.position, v => target.position = v, path, pathType);

        public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration,
            PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10) =>
            PathTo(target, duration, () => target.localPosition, v => target.localPosition = v, path, pathType);

        /// <summary>Kills the tweens whose target is this component (completing them first if asked).</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in TweenManager.Running(target)) { t.Kill(complete); n++; }
            return n;
        }

        /// <summary>Sends the tweens whose target is this component to their end, firing OnComplete.</summary>
        public static int DOComplete(this Component target)
        {
            int n = 0;
            foreach (Tween t in TweenManager.Running(target)) { t.Complete(); n++; }
            return n;
        }

        static Tweener To(Transform target, float duration, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end) =>
            DOTween.Make(new Tweener(), target, duration, () =>
            {
                Vector3 start = get();
                return p => set(Vector3.LerpUnclamped(start, end, p));
            });

        static Tweener ToAxis(Transform target, float duration, DOGetter<Vector3> get, DOSetter<Vector3> set, int axis, float end) =>
            DOTween.Make(new Tweener(), target, duration, () =>
            {
                float start = get()[axis];
                return p =>
                {
                    Vector3 v = get();
                    v[axis] = start + (end - start) * p;
                    set(v);
                };
            });

        static Tweener Punch(Transform target, float duration, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 punch, int vibrato, float elasticity)
        {
            Tweener t = DOTween.Make(new Tweener(), target, duration, () =>
            {
                Vector3 start = get();
                return p =>
                {
                    float s = (float)Math.Sin(Math.PI * (vibrato + 1) * p) * (1f - p);
                    set(start + punch * (s < 0f ? s * elasticity : s));
                };
            });
            t.m_ease = Ease.Linear;
            return t;
        }

        static TweenerCore<Vector3, Path, PathOptions> PathTo(Transform target, float duration, DOGetter<Vector3> get, DOSetter<Vector3> set,
            Vector3[] waypoints, PathType type)
        {
            TweenerCore<Vector3, Path, PathOptions> t = new TweenerCore<Vector3, Path, PathOptions>();
            return DOTween.Make(t, target, duration, () =>
            {
                Path path = new Path(type, get(), waypoints);
                int reached = -1;
                return p =>
                {
                    set(path.Evaluate(p, out int waypoint));
                    if (waypoint < reached) reached = -1;
                    while (reached < waypoint)
                    {
                        reached++;
                        t.m_onWaypointChange?.Invoke(reached);
                    }
                };
            });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_ease = ease;
            t.m_curve = null;
            return t;
        }

        /// <summary>Eases along the curve (progress 0..1 in, eased progress out).</summary>
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween
        {
            t.m_curve = curve.Evaluate;
            return t;
        }

        /// <summary>-1 loops forever; Yoyo plays every second loop backwards.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.m_loops = loops < 0 ? -1 : Math.Max(loops, 1);
            t.m_loopType = loopType;
            return t;
        }

        /// <summary>Ties the tween to an object, for DOKill/DOComplete and for the kill on destroy.</summary>
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.m_target = target;
            return t;
        }

        /// <summary>Fires once, after the last loop.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onComplete = action;
            return t;
        }

        /// <summary>Fires on every tick.</summary>
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onUpdate = action;
            return t;
        }

        /// <summary>Path tweens: fires with each waypoint's index as it is reached (0 is the start).</summary>
        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween
        {
            t.m_onWaypointChange = action;
            return t;
        }
    }
}
