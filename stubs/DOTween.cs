// Replacement for DOTween (DG.Tweening), written from the game's calls: the shortcuts it uses and
// the settings it chains. Tweens really animate: a DOTweenComponent in the engine stand-in's scene
// advances them each frame. The start value is taken when the delay ends; without SetEase the
// tween is linear.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        InSine,
        OutBack,
    }

    public class Tween
    {
        internal object target;
        private float _duration, _delay, _elapsed;
        private bool _unscaled, _eased;
        private Ease _ease;
        // Reads the start value and answers the setter for a progress from 0 to 1.
        private Func<Action<float>> _begin;
        private Action<float> _set;

        internal Tween(object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            _duration = duration;
            _begin = begin;
        }

        public Tween SetEase(Ease ease)
        {
            _ease = ease;
            _eased = true;
            return this;
        }

        public Tween SetDelay(float delay)
        {
            _delay = delay;
            return this;
        }

        // true: unscaled time, so the tween runs while Time.timeScale is 0.
        public Tween SetUpdate(bool isIndependentUpdate)
        {
            _unscaled = isIndependentUpdate;
            return this;
        }

        // Answers whether the tween goes on.
        internal bool Advance()
        {
            float deltaTime = _unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            if (_delay > 0)
            {
                _delay -= deltaTime;
                return true;
            }
            if (_set == null)
                _set = _begin();
            _elapsed += deltaTime;
            float t = _duration <= 0 ? 1 : Math.Min(1, _elapsed / _duration);
            _set(Eased(t));
            return t < 1;
        }

        private float Eased(float t)
        {
            // Without SetEase the progress is used as is, whereas DOTween's own default ease is
            // OutQuad.
            if (!_eased)
                return t;
            if (_ease == Ease.InSine)
                return 1 - (float)Math.Cos(t * Math.PI / 2);
            const float overshoot = 1.70158f;
            t -= 1;
            return t * t * ((overshoot + 1) * t + overshoot) + 1;
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent _instance = null;
        private List<Tween> _tweens = new List<Tween>();

        private void Awake()
        {
            _instance = this;
        }

        private void OnDestroy()
        {
            _instance = null;
        }

        internal static Tween Add(Tween tween)
        {
            if (_instance == null)
                new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            _instance._tweens.Add(tween);
            return tween;
        }

        internal static int Kill(object target)
        {
            return _instance == null ? 0 : _instance._tweens.RemoveAll(tween => tween.target == target);
        }

        private void Update()
        {
            _tweens.RemoveAll(tween => !tween.Advance());
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOFade(this Text target, float endValue, float duration)
        {
            return DOTweenComponent.Add(new Tween(target, duration, () =>
            {
                float start = target.color.a;
                return t =>
                {
                    Color color = target.color;
                    color.a = start + (endValue - start) * t;
                    target.color = color;
                };
            }));
        }

        public static Tween DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTweenComponent.Add(new Tween(target, duration, () =>
            {
                float start = target.anchoredPosition.y;
                return t => target.anchoredPosition = new Vector2(target.anchoredPosition.x, start + (endValue - start) * t);
            }));
        }

        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            return DOTweenComponent.Add(new Tween(target, duration, () =>
            {
                Vector3 start = target.localScale;
                Vector3 end = new Vector3(endValue, endValue, endValue);
                return t => target.localScale = start + (end - start) * t;
            }));
        }

        // Stops the target's tweens where they stand.
        public static int DOKill(this Component target)
        {
            return DOTweenComponent.Kill(target);
        }
    }
}
