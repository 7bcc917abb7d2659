// Small working replacement for DOTween: the tweens the game's scripts call, advanced every frame by one
// hidden engine object that it makes itself.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only seven of DOTween's eases. The library has many more, and its Ease enum starts with
    /// Unset, so the numeric values differ.
    /// </summary>
    public enum Ease { Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad }

    /// <summary>
    /// Only FastBeyond360 exists here. DOTween also has Fast, its shortest-path default, and the
    /// axis-add modes.
    /// </summary>
    public enum RotateMode { FastBeyond360 }

    public class Tweener
    {
        readonly Transform target;
        readonly Vector3 from, to;
        readonly float duration;
        readonly Action<Vector3> apply;
        float elapsed;
        int loops = 1, done;
        Ease ease = Ease.OutQuad;

        internal Tweener(Transform target, Vector3 from, Vector3 to, float duration, Action<Vector3> apply)
        {
            this.target = target;
            this.from = from;
            this.to = to;
            this.duration = duration;
            this.apply = apply;
            TweenRunner.Add(this);
        }

        // -1 loops endlessly; each loop restarts from the start value.
        public Tweener SetLoops(int loops)
        {
            this.loops = loops;
            return this;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        internal bool Tick(float dt)
        {
            if (target == null) return false;
            elapsed += dt;
            if (elapsed >= duration && loops != -1 && ++done >= loops)
            {
                apply(to);
                return false;
            }
            elapsed %= duration;
            apply(from + (to - from) * Evaluate(elapsed / duration));
            return true;
        }

        float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return (1 - (float)Math.Cos(t * Math.PI)) / 2;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2 - t);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                default: return t;
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            var p = target.position;
            return new Tweener(target, p, new Vector3(endValue, p.y, p.z), duration, v => target.position = new Vector3(v.x, target.position.y, target.position.z));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            var p = target.position;
            return new Tweener(target, p, new Vector3(p.x, endValue, p.z), duration, v => target.position = new Vector3(target.position.x, v.y, target.position.z));
        }

        // FastBeyond360: each angle goes by the full difference, so 0 to -360 is one whole turn.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return new Tweener(target, target.rotation.eulerAngles, endValue, duration, v => target.rotation = Quaternion.Euler(v.x, v.y, v.z));
        }
    }

    class TweenRunner : MonoBehaviour
    {
        static TweenRunner runner;
        static readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Add(Tweener tween)
        {
            if (runner == null)
            {
                tweens.Clear();
                runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            }
            tweens.Add(tween);
        }

        void Update()
        {
            foreach (var tween in tweens.ToArray())
                if (!tween.Tick(Time.deltaTime)) tweens.Remove(tween);
        }
    }
}
