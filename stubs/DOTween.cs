// Stand-in for DOTween (DG.Tweening), not DOTween itself: the Transform tweens and delayed calls the
// scripts use, advanced by the stand-in engine's loop with the frame's scaled time.
// A tween takes its start value when it first runs and dies with its target, if it has one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { OutQuad, Linear }
    public enum RotateMode { FastBeyond360 }
    public delegate void TweenCallback();

    public class Tween
    {
        static readonly List<Tween> running = new List<Tween>();
        readonly Transform target;
        readonly float duration;
        readonly Func<Action<float>> start;
        Action<float> apply;
        float elapsed;
        int loops = 1;
        Ease ease = Ease.OutQuad;
        AnimationCurve curve;
        TweenCallback onComplete;
        bool killed;

        internal Tween(Transform target, float duration, Func<Action<float>> start)
        {
            this.target = target;
            this.duration = duration;
            this.start = start;
            running.Add(this);
        }

        public Tween SetEase(Ease ease) { this.ease = ease; curve = null; return this; }
        public Tween SetEase(AnimationCurve curve) { this.curve = curve; return this; }
        // Loops for ever when loops is -1, the only count the scripts use.
        public Tween SetLoops(int loops) { this.loops = loops; return this; }
        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }
        public void Kill() => killed = true;

        // Resumes the awaiting script at the first frame after the tween has completed or died.
        public async Task AsyncWaitForCompletion()
        {
            while (running.Contains(this)) await Task.Yield();
        }

        internal static void Advance(float deltaTime)
        {
            foreach (var tween in running.ToList())
            {
                if (tween.killed || (tween.target is object && tween.target == null)) running.Remove(tween);
                else
                {
                    try { tween.Run(deltaTime); }
                    catch (Exception e) { Debug.Log(e); }
                }
            }
        }

        void Run(float deltaTime)
        {
            apply ??= start();
            elapsed += deltaTime;
            if (loops < 0) elapsed %= duration;
            float progress = Math.Min(elapsed / duration, 1);
            apply(curve != null ? curve.Evaluate(progress) : ease == Ease.Linear ? progress : progress * (2 - progress));
            if (progress < 1) return;
            running.Remove(this);
            onComplete?.Invoke();
        }
    }

    public static class DOVirtual
    {
        // A tween of nothing that calls back after delay seconds; the scripts pass ignoreTimeScale false,
        // so the delay halts while the time scale is 0.
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale) =>
            new Tween(null, delay, () => p => { }).OnComplete(callback);
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            new Tween(t, duration, () => { var from = t.position; return p => t.position = from + (endValue - from) * p; });

        public static Tween DOMoveZ(this Transform t, float endValue, float duration, bool snapping) =>
            new Tween(t, duration, () =>
            {
                float from = t.position.z;
                return p => t.position = new Vector3(t.position.x, t.position.y, from + (endValue - from) * p);
            });

        // Moves to endValue while rising jumpPower above the straight path and falling back, numJumps times.
        public static Tween DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping) =>
            new Tween(t, duration, () =>
            {
                var from = t.position;
                return p => t.position = from + (endValue - from) * p + Vector3.up * (jumpPower * Math.Abs(MathF.Sin(p * MathF.PI * numJumps)));
            });

        public static Tween DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode) =>
            new Tween(t, duration, () =>
            {
                float from = t.rotation.eulerAngles.z;
                return p => t.rotation = Quaternion.Euler(0, 0, from + (endValue.z - from) * p);
            });

        public static Tween DOScale(this Transform t, Vector3 endValue, float duration) =>
            new Tween(t, duration, () => { var from = t.localScale; return p => t.localScale = from + (endValue - from) * p; });

        // Adds a random offset of up to strength each frame, fading out, on top of any other movement.
        public static Tween DOShakePosition(this Transform t, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut) =>
            new Tween(t, duration, () =>
            {
                var offset = Vector3.zero;
                return p =>
                {
                    float radius = strength * (fadeOut ? 1 - p : 1) * UnityEngine.Random.Range(0f, 1f), angle = UnityEngine.Random.Range(0f, 2 * MathF.PI);
                    var next = new Vector3(radius * MathF.Cos(angle), radius * MathF.Sin(angle), 0);
                    t.position = t.position + next - offset;
                    offset = next;
                };
            });
    }
}
