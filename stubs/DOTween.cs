// Stand-in for DOTween (DG.Tweening), the tweening library, which can't be had here: a small
// working replacement. The tweens that the scripts start run over game time, stepped each frame by
// one hidden updater object kept across scenes, with the eases named, OnUpdate each step and
// OnComplete once after the end value is set. A tween whose target is destroyed is dropped.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only six eases exist in this stub, while DOTween's Ease offers many more.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad, OutCubic, OutBack, OutElastic }

    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal Action<float> apply;
        internal TweenCallback onComplete, onUpdate;
        internal bool paused, killed;

        public Tween SetEase(Ease e) { ease = e; return this; }
        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }
        public Tween OnUpdate(TweenCallback action) { onUpdate = action; return this; }

        internal static float Eased(Ease e, float t)
        {
            const float s = 1.70158f;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.OutBack: return (t - 1) * (t - 1) * ((s + 1) * (t - 1) + s) + 1;
                case Ease.OutElastic: return t >= 1 ? 1 : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * 2 * Math.PI / 3) + 1);
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    class TweenUpdater : MonoBehaviour
    {
        void Update() => DOTween.Step(Time.deltaTime);
    }

    public static class DOTween
    {
        static List<Tween> tweens = new List<Tween>();
        static TweenUpdater updater;

        public static Tween To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int start = getter();
            return Add(null, duration, p => setter((int)Math.Round(start + (endValue - start) * p)));
        }

        internal static Tween Add(object target, float duration, Action<float> apply)
        {
            if (updater == null)
            {
                GameObject g = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(g);
                updater = g.AddComponent<TweenUpdater>();
            }
            Tween t = new Tween { target = target, duration = duration, apply = apply };
            tweens.Add(t);
            return t;
        }

        internal static int Kill(object target)
        {
            List<Tween> found = tweens.Where(t => t.target == target).ToList();
            foreach (Tween t in found) { t.killed = true; tweens.Remove(t); }
            return found.Count;
        }
        internal static void Pause(object target, bool paused) { foreach (Tween t in tweens) if (t.target == target) t.paused = paused; }

        internal static void Reset() { tweens.Clear(); updater = null; }

        internal static void Step(float dt)
        {
            foreach (Tween t in tweens.ToList())
            {
                if (t.killed || t.paused) continue;
                if (t.target is UnityEngine.Object o && o == null) { tweens.Remove(t); continue; }
                t.elapsed += dt;
                if (t.elapsed < t.duration)
                {
                    t.apply(Tween.Eased(t.ease, t.elapsed / t.duration));
                    t.onUpdate?.Invoke();
                    continue;
                }
                tweens.Remove(t);
                t.apply(1);
                t.onUpdate?.Invoke();
                t.onComplete?.Invoke();
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform t, float endValue, float duration) => t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tween DOScale(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 s = t.localScale;
            return DOTween.Add(t, duration, p => t.localScale = Vector3.LerpUnclamped(s, endValue, p));
        }
        /// <summary>
        /// The snapping flag is ignored here and in the next two moves. In DOTween, true snaps the
        /// tweened values to whole numbers.
        /// </summary>
        public static Tween DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 s = t.localPosition;
            return DOTween.Add(t, duration, p => t.localPosition = Vector3.LerpUnclamped(s, endValue, p));
        }
        public static Tween DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            float s = t.localPosition.x;
            return DOTween.Add(t, duration, p => t.localPosition.x = s + (endValue - s) * p);
        }
        public static Tween DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            float s = t.localPosition.y;
            return DOTween.Add(t, duration, p => t.localPosition.y = s + (endValue - s) * p);
        }
        public static Tween DOLocalRotateQuaternion(this Transform t, Quaternion endValue, float duration)
        {
            Quaternion s = t.localRotation;
            return DOTween.Add(t, duration, p => t.localRotation = new Quaternion(s.x + (endValue.x - s.x) * p, s.y + (endValue.y - s.y) * p, s.z + (endValue.z - s.z) * p, s.w + (endValue.w - s.w) * p));
        }
        // Shakes about z, fading out when asked, and ends on the rotation it started from.
        public static Tween DOShakeRotation(this Transform t, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            Quaternion s = t.localRotation;
            return DOTween.Add(t, duration, p =>
            {
                float z = p >= 1 ? 0 : (float)Math.Sin(p * vibrato * 2 * Math.PI) * strength / 360 * (fadeOut ? 1 - p : 1);
                t.localRotation = new Quaternion(s.x, s.y, s.z + z, s.w);
            });
        }
        public static Tween DOFade(this Image image, float endValue, float duration)
        {
            float s = image.color.a;
            return DOTween.Add(image, duration, p => image.color.a = s + (endValue - s) * p);
        }
        public static int DOKill(this Component target) => DOTween.Kill(target);
        public static void DOPause(this Component target) => DOTween.Pause(target, true);
        public static void DOPlay(this Component target) => DOTween.Pause(target, false);
    }
}
