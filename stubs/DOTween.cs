// Stand-in for DOTween (DG.Tweening): real tweens kept in a list and advanced by the engine once per
// frame (DOTween.Tick, after coroutines), in scaled or unscaled time. Supports delay, ease, loops
// (-1 for ever, Restart or Yoyo), OnStart (when the delay ends), OnComplete, kill/pause/play by target,
// DOTween.To and the shortcut extensions the game calls. As in DOTween, a tween reads its start value
// when it starts (after its delay); shakes and punches end exactly where they began. A tween whose
// target object has been destroyed is dropped silently.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these five eases exist in this stub; DOTween offers many more.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, OutQuad, OutBack }

    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// Only two of DOTween's rotate modes exist in this stub.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool independentUpdate, started, paused, killed;
        internal TweenCallback onStart, onComplete;
        // Reads the start value and returns what sets the tweened value at position p (0 = start, 1 = end).
        internal Func<Action<float>> begin;
        Action<float> apply;

        internal void Advance(float deltaTime)
        {
            elapsed += deltaTime;
            if (elapsed < delay) return;
            if (!started)
            {
                Start();
                if (killed) return;
            }
            float time = elapsed - delay;
            float position = duration > 0 ? time / duration : float.PositiveInfinity; // in loops
            if (loops >= 0 && position >= loops)
            {
                Finish();
                return;
            }
            int loop = (int)position;
            float t = position - loop;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
            apply(Evaluate(ease, t));
        }

        // Jumps to the end (Kill with complete).
        internal void Complete()
        {
            if (!started) Start();
            if (!killed) Finish();
        }

        void Start()
        {
            started = true;
            apply = begin();
            onStart?.Invoke();
        }

        void Finish()
        {
            apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f);
            killed = true;
            onComplete?.Invoke();
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - MathF.Cos(t * MathF.PI / 2);
                case Ease.OutBack: const float s = 1.70158f; t -= 1; return t * t * ((s + 1) * t + s) + 1;
                default: return -t * (t - 2); // OutQuad, DOTween's default (also for Unset)
            }
        }
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Add(null, duration, () =>
            {
                float from = getter();
                return p => setter(from + (endValue - from) * p);
            });
        }

        public static int Kill(object target, bool complete = false)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed || tween.target != target) continue;
                if (complete) tween.Complete();
                tween.killed = true;
                count++;
            }
            return count;
        }

        internal static int SetPaused(object target, bool paused)
        {
            int count = 0;
            foreach (Tween tween in tweens)
            {
                if (tween.killed || tween.target != target || tween.paused == paused) continue;
                tween.paused = paused;
                count++;
            }
            return count;
        }

        internal static Tweener Add(object target, float duration, Func<Action<float>> begin)
        {
            Tweener tween = new Tweener { target = target, duration = duration, begin = begin };
            tweens.Add(tween);
            return tween;
        }

        // Called by the engine once per frame; tweens created meanwhile (e.g. in OnComplete) start next frame.
        internal static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed) continue;
                if (tween.target is UnityEngine.Object obj && obj == null)
                {
                    tween.killed = true;
                    continue;
                }
                if (tween.paused) continue;
                tween.Advance(tween.independentUpdate ? unscaledDeltaTime : deltaTime);
            }
            tweens.RemoveAll(tween => tween.killed);
        }

        internal static void ResetAll()
        {
            tweens.Clear();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T tween, float delay) where T : Tween { tween.delay = delay; return tween; }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween { tween.ease = ease; return tween; }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            // A loops value of 0 is kept as it is in this stub, so the tween completes on its
            // first advance after the delay; DOTween turns 0 into a single loop.
            tween.loops = loops;
            tween.loopType = loopType;
            return tween;
        }

        public static T SetUpdate<T>(this T tween, bool isIndependentUpdate) where T : Tween
        {
            tween.independentUpdate = isIndependentUpdate;
            return tween;
        }

        public static T OnStart<T>(this T tween, TweenCallback action) where T : Tween { tween.onStart = action; return tween; }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween { tween.onComplete = action; return tween; }
    }

    public static class ShortcutExtensions
    {
        static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration)
        {
            return DOTween.Add(target, duration, () =>
            {
                float from = get();
                return p => set(from + (end - from) * p);
            });
        }

        static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            return DOTween.Add(target, duration, () =>
            {
                Vector3 from = get();
                return p => set(Vector3.LerpUnclamped(from, end, p));
            });
        }

        static Tweener Rotation(object target, Func<Quaternion> get, Action<Quaternion> set, Quaternion end, float duration)
        {
            return DOTween.Add(target, duration, () =>
            {
                Quaternion from = get();
                return p => set(Quaternion.SlerpUnclamped(from, end, p));
            });
        }

        // Transform

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Vector(target, () => target.position, v => target.position = v, endValue, duration);

        /// <summary>
        /// The snapping argument is ignored in this stub, whereas DOTween rounds the tweened values
        /// to whole numbers when it is true; the same holds for the other shortcuts that take
        /// snapping.
        /// </summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => Float(target, () => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z), endValue, duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => Float(target, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration);

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
            => Float(target, () => target.position.z, z => target.position = new Vector3(target.position.x, target.position.y, z), endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => Float(target, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration);

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
            => Float(target, () => target.localPosition.z, z => target.localPosition = new Vector3(target.localPosition.x, target.localPosition.y, z), endValue, duration);

        // Fast turns the shortest way; FastBeyond360 runs through the euler angles, so it can turn past 360.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => mode == RotateMode.Fast
                ? Rotation(target, () => target.rotation, q => target.rotation = q, Quaternion.Euler(endValue), duration)
                : Vector(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => mode == RotateMode.Fast
                ? Rotation(target, () => target.localRotation, q => target.localRotation = q, Quaternion.Euler(endValue), duration)
                : Vector(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration);

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
            => Rotation(target, () => target.localRotation, q => target.localRotation = q, endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
            => Float(target, () => target.localScale.x, x => target.localScale = new Vector3(x, target.localScale.y, target.localScale.z), endValue, duration);

        // Swings the scale by punch and back, vibrato swings a second, shrinking to the start scale.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            int swings = Math.Max(2, (int)(vibrato * duration));
            return DOTween.Add(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return p =>
                {
                    float wave = MathF.Sin(p * MathF.PI * swings);
                    if (wave < 0) wave *= elasticity;
                    target.localScale = p >= 1 ? from : from + punch * (wave * (1 - p));
                };
            });
        }

        // Moves the local position to a new random offset vibrato times a second, back to the start at the end.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            // The randomness and snapping arguments are ignored in this stub; DOTween uses
            // randomness to limit how far each new shake direction strays from the last one.
            int shakes = Math.Max(2, (int)(vibrato * duration));
            return DOTween.Add(target, duration, () =>
            {
                Vector3 from = target.localPosition, offset = Vector3.zero;
                int shake = -1;
                return p =>
                {
                    if ((int)(p * shakes) != shake)
                    {
                        shake = (int)(p * shakes);
                        offset = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f),
                            UnityEngine.Random.Range(-1f, 1f)) * strength;
                    }
                    target.localPosition = p >= 1 ? from : from + offset * (fadeOut ? 1 - p : 1);
                };
            });
        }

        // Other targets

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            // The snapping argument is ignored in this stub, whereas DOTween rounds the anchored
            // position to whole numbers when it is true.
            return DOTween.Add(target, duration, () =>
            {
                Vector2 from = target.anchoredPosition;
                return p => target.anchoredPosition = from + (endValue - from) * p;
            });
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
            => Float(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
            => Float(target, () => target.volume, v => target.volume = v, endValue, duration);

        public static Tweener DOFieldOfView(this Camera target, float endValue, float duration)
            => Float(target, () => target.fieldOfView, f => target.fieldOfView = f, endValue, duration);

        // Kill, pause and play by target

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static int DOPause(this Component target) => DOTween.SetPaused(target, true);

        public static int DOPlay(this Component target) => DOTween.SetPaused(target, false);
    }
}
