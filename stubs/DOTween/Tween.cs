// Stand-in for the tweening library: tweens and sequences stepped on the engine's frames.
// Values move linearly (eases are not applied) and loops play once.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        InCubic,
        OutBack,
        InOutBounce,
        OutElastic
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal TweenCallback onComplete;

        bool _complete;

        public bool IsComplete()
        {
            return _complete;
        }

        /// <summary>
        /// Advances the tween; true when it has ended.
        /// </summary>
        internal abstract bool Step(float deltaTime);

        internal void End()
        {
            _complete = true;
            onComplete?.Invoke();
        }
    }

    public class Tweener : Tween
    {
        readonly Object _target;
        readonly float _duration;
        readonly System.Func<System.Action<float>> _begin;
        System.Action<float> _apply;
        float _elapsed;

        /// <summary>
        /// begin reads the start value when the tween starts and gives the setter for a 0..1 progress.
        /// </summary>
        internal Tweener(Object target, float duration, System.Func<System.Action<float>> begin)
        {
            _target = target;
            _duration = duration;
            _begin = begin;
        }

        internal Object target { get { return _target; } }

        internal override bool Step(float deltaTime)
        {
            if (IsComplete())
                return true;
            if (_target == null)
                return true;
            if (_apply == null)
                _apply = _begin();
            _elapsed += deltaTime;
            float progress = _duration <= 0 ? 1 : Mathf.Clamp01(_elapsed / _duration);
            _apply(progress);
            if (progress < 1)
                return false;
            End();
            return true;
        }

        internal void Complete()
        {
            Step(float.MaxValue);
        }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> _tweens = new List<Tween>();
        int _current;

        public Sequence Append(Tween tween)
        {
            TweenRunner.Detach(tween);
            _tweens.Add(tween);
            return this;
        }

        internal override bool Step(float deltaTime)
        {
            if (IsComplete())
                return true;
            while (_current < _tweens.Count)
            {
                if (!_tweens[_current].Step(deltaTime))
                    return false;
                _current++;
                deltaTime = 0;
            }
            End();
            return true;
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return TweenRunner.Attach(new Sequence());
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        public static T Play<T>(this T tween) where T : Tween
        {
            return tween;
        }
    }

    /// <summary>
    /// Hidden object stepping the running tweens once a frame; made again if a reset destroyed it.
    /// </summary>
    class TweenRunner : MonoBehaviour
    {
        static TweenRunner runner;
        readonly List<Tween> _tweens = new List<Tween>();

        static TweenRunner Instance
        {
            get
            {
                if (runner == null)
                {
                    GameObject go = new GameObject("[Tweens]");
                    DontDestroyOnLoad(go);
                    runner = go.AddComponent<TweenRunner>();
                }
                return runner;
            }
        }

        internal static T Attach<T>(T tween) where T : Tween
        {
            Instance._tweens.Add(tween);
            return tween;
        }

        internal static void Detach(Tween tween)
        {
            Instance._tweens.Remove(tween);
        }

        internal static int CompleteAll(Object target)
        {
            int completed = 0;
            foreach (Tween tween in Instance._tweens.ToArray())
            {
                Tweener tweener = tween as Tweener;
                if (tweener != null && ReferenceEquals(tweener.target, target))
                {
                    Instance._tweens.Remove(tweener);
                    tweener.Complete();
                    completed++;
                }
            }
            return completed;
        }

        void Update()
        {
            foreach (Tween tween in _tweens.ToArray())
            {
                if (_tweens.Contains(tween) && tween.Step(Time.deltaTime))
                    _tweens.Remove(tween);
            }
        }
    }
}
