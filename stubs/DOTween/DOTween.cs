// Stand-in for DOTween (a Unity plug-in; not here, no registry serves it). Tweens really
// interpolate their target over the engine stand-in's simulated time, with delays, eases, loops,
// sequences and OnComplete callbacks. Only the members that the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    /// <summary>
    /// Every tween adds itself to one static list; if Update is not yet in EngineLoop.Updaters,
    /// that first add clears the list and hooks Update in. Each frame Update adds Time.deltaTime to
    /// every live tween's elapsed time, waits out its delay, then calls Goto and drops the tween
    /// once it has completed. Goto splits a position into completed loops and a 0-to-1 fraction,
    /// applies the ease, and fires OnComplete once at the end. A Tweener builds its setter at its
    /// first Goto, so it reads start values when it starts rather than when it is made. Append
    /// takes a tween out of the list, and the Sequence then drives it from Render, offset by where
    /// it was appended plus its own delay.
    /// </summary>
    public abstract class ABSSequentiable
    {
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad,
        InQuint,
        InOutQuint,
        InBack,
        OutBack,
        InOutBack,
        OutBounce
    }

    public enum RotateMode
    {
        Fast
    }

    public enum ScrambleMode
    {
        None
    }

    public abstract class Tween : ABSSequentiable
    {
        internal object mTarget;
        internal float mDelay;
        internal float mDuration;
        internal int mLoops = 1;
        internal int mCompletedLoops;
        internal Ease mEase = Ease.OutQuad;
        internal TweenCallback mOnComplete;
        internal bool mKilled;
        internal bool mCompleted;
        internal bool mStarted;
        internal Sequence mParent;
        internal float mElapsed;

        internal float Full { get { return mLoops < 0 ? float.PositiveInfinity : mDuration * mLoops; } }

        // Puts the tween at this time after its delay; fires OnComplete once at the end.
        internal void Goto(float position)
        {
            if (mKilled)
            {
                return;
            }
            if (!mStarted)
            {
                mStarted = true;
                OnStart();
            }
            float full = Full;
            bool end = position >= full;
            int loop = mDuration <= 0f ? 0 : (int)Math.Floor(Math.Min(position, full) / mDuration);
            if (end)
            {
                loop = mLoops;
            }
            float local = end ? mDuration : position - loop * mDuration;
            if (loop > mCompletedLoops && !end)
            {
                OnLoop();
            }
            mCompletedLoops = loop;
            Render(mDuration <= 0f ? 1f : Mathf.Clamp01(local / mDuration));
            if (end && !mCompleted)
            {
                mCompleted = true;
                if (mOnComplete != null)
                {
                    mOnComplete();
                }
            }
        }

        internal virtual void OnStart() { }
        internal virtual void OnLoop() { }
        internal abstract void Render(float t);

        internal bool TargetGone { get { return mTarget is UnityEngine.Object && !((UnityEngine.Object)mTarget); } }
    }

    public sealed class Tweener : Tween
    {
        readonly Func<Action<float>> mSetup;
        Action<float> mApply;

        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            mTarget = target;
            mDuration = duration;
            mSetup = setup;
            DOTween.Add(this);
        }

        internal override void OnStart() { mApply = mSetup(); }
        internal override void Render(float t) { mApply(Eases.Evaluate(mEase, t)); }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<KeyValuePair<float, Tween>> mItems = new List<KeyValuePair<float, Tween>>();
        internal readonly List<KeyValuePair<float, TweenCallback>> mCallbacks = new List<KeyValuePair<float, TweenCallback>>();
        float mLast = -1f;

        internal Sequence()
        {
            mEase = Ease.Linear;
            DOTween.Add(this);
        }

        internal override void OnLoop()
        {
            mLast = -1f;
            foreach (KeyValuePair<float, Tween> item in mItems)
            {
                item.Value.mCompleted = false;
                item.Value.mCompletedLoops = 0;
            }
        }

        internal override void Render(float t)
        {
            float time = Eases.Evaluate(mEase, t) * mDuration;
            foreach (KeyValuePair<float, Tween> item in mItems)
            {
                float local = time - item.Key - item.Value.mDelay;
                if (local >= 0f && !item.Value.mCompleted && !item.Value.TargetGone)
                {
                    item.Value.Goto(local);
                }
            }
            foreach (KeyValuePair<float, TweenCallback> cb in mCallbacks)
            {
                if (cb.Key > mLast && cb.Key <= time)
                {
                    cb.Value();
                }
            }
            mLast = time;
        }
    }

    static class Eases
    {
        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuint:
                    return t * t * t * t * t;
                case Ease.InOutQuint:
                    return t < 0.5f ? 16f * t * t * t * t * t : 1f + 16f * (float)Math.Pow(t - 1f, 5);
                case Ease.InBack:
                    return t * t * ((s + 1f) * t - s);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.InOutBack:
                    float s2 = s * 1.525f;
                    if (t < 0.5f)
                    {
                        float u = t * 2f;
                        return 0.5f * (u * u * ((s2 + 1f) * u - s2));
                    }
                    float v = t * 2f - 2f;
                    return 0.5f * (v * v * ((s2 + 1f) * v + s2) + 2f);
                case Ease.OutBounce:
                    if (t < 1f / 2.75f)
                    {
                        return 7.5625f * t * t;
                    }
                    if (t < 2f / 2.75f)
                    {
                        t -= 1.5f / 2.75f;
                        return 7.5625f * t * t + 0.75f;
                    }
                    if (t < 2.5f / 2.75f)
                    {
                        t -= 2.25f / 2.75f;
                        return 7.5625f * t * t + 0.9375f;
                    }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default:
                    return -t * (t - 2f);
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> sTweens = new List<Tween>();
        static readonly Action sUpdater = Update;

        internal static void Add(Tween t)
        {
            if (!EngineLoop.Updaters.Contains(sUpdater))
            {
                sTweens.Clear();
                EngineLoop.Updaters.Add(sUpdater);
            }
            sTweens.Add(t);
        }

        internal static void Remove(Tween t) { sTweens.Remove(t); }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in sTweens.ToArray())
            {
                if (t.mKilled || t.TargetGone)
                {
                    sTweens.Remove(t);
                    continue;
                }
                t.mElapsed += dt;
                if (t.mElapsed < t.mDelay)
                {
                    continue;
                }
                t.Goto(t.mElapsed - t.mDelay);
                if (t.mCompleted)
                {
                    t.mKilled = true;
                    sTweens.Remove(t);
                }
            }
        }

        public static Sequence Sequence() { return new Sequence(); }

        static bool Has(Tween t, object target)
        {
            if (Equals(t.mTarget, target))
            {
                return true;
            }
            Sequence s = t as Sequence;
            return s != null && s.mItems.Exists(i => Has(i.Value, target));
        }

        /// <summary>
        /// alsoCheckIfIsPlaying is ignored in this stub, unlike DOTween, where true also requires
        /// the tween to be playing; this stub has no pause, so every live tween counts.
        /// </summary>
        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            return sTweens.Exists(t => !t.mKilled && Has(t, targetOrId));
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            List<Tween> found = sTweens.FindAll(t => !t.mKilled && Equals(t.mTarget, targetOrId));
            foreach (Tween t in found)
            {
                t.Kill(complete);
            }
            return found.Count;
        }

        public static int CompleteAll(bool withCallbacks = false)
        {
            List<Tween> all = sTweens.FindAll(t => !t.mKilled && t.mLoops >= 0);
            foreach (Tween t in all)
            {
                TweenCallback cb = t.mOnComplete;
                if (!withCallbacks)
                {
                    t.mOnComplete = null;
                }
                t.Goto(t.Full);
                t.mOnComplete = cb;
                t.mKilled = true;
            }
            sTweens.RemoveAll(t => t.mKilled);
            return all.Count;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t.mKilled)
            {
                return;
            }
            if (complete && t.mLoops >= 0)
            {
                t.Goto(t.Full);
            }
            t.mKilled = true;
            DOTween.Remove(t);
        }

        public static int CompletedLoops(this Tween t) { return t.mCompletedLoops; }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.mDelay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.mEase = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.mLoops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.mOnComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            DOTween.Remove(t);
            t.mParent = s;
            s.mItems.Add(new KeyValuePair<float, Tween>(s.mDuration, t));
            s.mDuration += t.mDelay + (t.mLoops < 0 ? t.mDuration : t.Full);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.mCallbacks.Add(new KeyValuePair<float, TweenCallback>(s.mDuration, callback));
            return s;
        }
    }

    static class Tweens
    {
        // A tween of one float from its value at the start to an end value.
        internal static Tweener Float(object target, float duration, Func<float> get, Action<float> set, float end)
        {
            return new Tweener(target, duration, () =>
            {
                float from = get();
                return t => set(from + (end - from) * t);
            });
        }

        internal static Tweener Vector(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = get();
                return t => set(from + (end - from) * t);
            });
        }

        internal static Tweener Color(object target, float duration, Func<Color> get, Action<Color> set, Color end)
        {
            return new Tweener(target, duration, () =>
            {
                Color from = get();
                return t => set(new Color(from.r + (end.r - from.r) * t, from.g + (end.g - from.g) * t, from.b + (end.b - from.b) * t, from.a + (end.a - from.a) * t));
            });
        }

        internal static Color Alpha(Color c, float a)
        {
            c.a = a;
            return c;
        }

        // Random offsets that fade towards the end, back at the start value at the end.
        internal static Tweener Shake(Transform target, float duration, float strength, int vibrato, bool fadeOut, Func<Vector3> get, Action<Vector3> set)
        {
            // The generator is seeded with the target's instance ID, so the same target gets the
            // same offsets each time, unlike DOTween's random shake; vibrato is unused here, and
            // DOShakePosition and DOShakeScale also drop randomness and snapping.
            System.Random random = new System.Random(target.GetInstanceID());
            Tweener tw = new Tweener(target, duration, () =>
            {
                Vector3 from = get();
                return t =>
                {
                    if (t >= 1f)
                    {
                        set(from);
                        return;
                    }
                    float power = strength * (fadeOut ? 1f - t : 1f);
                    set(from + new Vector3((float)(random.NextDouble() * 2 - 1) * power, (float)(random.NextDouble() * 2 - 1) * power, 0f));
                };
            });
            tw.mEase = Ease.Linear;
            return tw;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored here and in the other moves below, unlike DOTween, where true rounds
        /// the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweens.Vector(target, duration, () => target.position, v => target.position = v, endValue);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweens.Vector(target, duration, () => target.localPosition, v => target.localPosition = v, endValue);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.Float(target, duration, () => target.localPosition.x, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.Float(target, duration, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweens.Vector(target, duration, () => target.localScale, v => target.localScale = v, endValue);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Tweens.Float(target, duration, () => target.localScale.x, x => target.localScale = new Vector3(x, target.localScale.y, target.localScale.z), endValue);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Tweens.Float(target, duration, () => target.localScale.y, y => target.localScale = new Vector3(target.localScale.x, y, target.localScale.z), endValue);
        }

        // The shortest way round for each angle.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localEulerAngles;
                Vector3 delta = new Vector3(Delta(from.x, endValue.x), Delta(from.y, endValue.y), Delta(from.z, endValue.z));
                return t => target.localEulerAngles = from + delta * t;
            });
        }

        static float Delta(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            if (d < -180f)
            {
                d += 360f;
            }
            return d;
        }

        public static Tweener DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(target, duration, () =>
            {
                float done = 0f;
                return t =>
                {
                    target.Rotate(byValue * (t - done));
                    done = t;
                };
            });
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return Tweens.Shake(target, duration, strength, vibrato, fadeOut, () => target.localPosition, v => target.localPosition = v);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return Tweens.Shake(target, duration, strength, vibrato, fadeOut, () => target.localScale, v => target.localScale = v);
        }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Tweens.Float(target, duration, () => target.color.a, a => target.color = Tweens.Alpha(target.color, a), endValue);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return Tweens.Float(target, duration, () => target.color.a, a => target.color = Tweens.Alpha(target.color, a), endValue);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return Tweens.Color(target, duration, () => target.color, c => target.color = c, endValue);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return Tweens.Float(target, duration, () => target.fillAmount, f => target.fillAmount = f, endValue);
        }

        // Writes the new text a character at a time.
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            // richTextEnabled, scrambleMode and scrambleChars are ignored in this stub, so rich
            // text tags are also revealed one character at a time, unlike DOTween, which by
            // default reads rich text correctly while animating.
            Tweener tw = new Tweener(target, duration, () => t => target.text = endValue.Substring(0, (int)Math.Round(endValue.Length * t)));
            tw.mEase = Ease.Linear;
            return tw;
        }
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Tweens.Float(target, duration, () => target.color.a, a => target.color = Tweens.Alpha(target.color, a), endValue);
        }
    }
}
