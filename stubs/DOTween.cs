// Stand-in for DOTween (DG.Tweening): tweens that run on the engine stand-in's frame loop with
// scaled time, with eases, completion callbacks and pause/play by target.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// This stub has only two eases, while DOTween's Ease enum has many more, such as Linear.
    /// </summary>
    public enum Ease
    {
        InQuad,
        OutQuad
    }

    public delegate void TweenCallback();

    public class Tween
    {
        internal object Target;
        internal float Duration;
        internal float Elapsed;
        internal bool Paused;
        internal bool Started;
        internal Ease EaseType = Ease.OutQuad;
        internal Action Begin;
        internal Action<float> Apply;
        internal TweenCallback Complete;
    }

    public sealed class Tweener : Tween
    {
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.EaseType = ease;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.Complete = action;
            return tween;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        internal static Tweener To(object target, float duration, Func<float> getter, Action<float> setter, float endValue)
        {
            float start = 0f;
            var tween = new Tweener { Target = target, Duration = duration };
            tween.Begin = () => start = getter();
            tween.Apply = t => setter(start + (endValue - start) * t);
            _tweens.Add(tween);
            return tween;
        }

        internal static int SetPaused(object target, bool paused)
        {
            var matching = _tweens.Where(t => ReferenceEquals(t.Target, target)).ToList();
            matching.ForEach(t => t.Paused = paused);
            return matching.Count;
        }

        internal static int Kill(object target)
        {
            return _tweens.RemoveAll(t => ReferenceEquals(t.Target, target));
        }

        internal static void Clear()
        {
            _tweens.Clear();
        }

        /// <summary>
        /// Advances every running tween; a tween whose target was destroyed is dropped, one killed
        /// earlier in this frame is skipped.
        /// </summary>
        internal static void Tick(float deltaTime)
        {
            foreach (var tween in _tweens.ToList())
            {
                if (!_tweens.Contains(tween))
                {
                    continue;
                }
                if (tween.Target is UnityEngine.Object o && o == null)
                {
                    _tweens.Remove(tween);
                    continue;
                }
                if (tween.Paused)
                {
                    continue;
                }
                if (!tween.Started)
                {
                    tween.Started = true;
                    tween.Begin();
                }
                tween.Elapsed += deltaTime;
                float t = tween.Duration <= 0f ? 1f : Math.Min(1f, tween.Elapsed / tween.Duration);
                tween.Apply(Eased(tween.EaseType, t));
                if (t >= 1f)
                {
                    _tweens.Remove(tween);
                    if (null != tween.Complete)
                    {
                        try
                        {
                            tween.Complete();
                        }
                        catch (Exception e)
                        {
                            UnityEngine.Debug.LogException(e);
                        }
                    }
                }
            }
        }

        private static float Eased(Ease ease, float t)
        {
            return Ease.InQuad == ease ? t * t : 1 - (1 - t) * (1 - t);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, duration, () => target.localPosition.x, v => target.localPosition = new Vector3(v, target.localPosition.y, target.localPosition.z), endValue);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, duration, () => target.localPosition.y, v => target.localPosition = new Vector3(target.localPosition.x, v, target.localPosition.z), endValue);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return DOTween.To(target, duration, () => { start = target.localScale; return 0f; }, t => target.localScale = start + (endValue - start) * t, 1f);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.To(target, duration, () => target.color.a, v => target.color = new Color(target.color.r, target.color.g, target.color.b, v), endValue);
        }

        public static int DOPause(this Component target)
        {
            return DOTween.SetPaused(target, true);
        }

        public static int DOPause(this Material target)
        {
            return DOTween.SetPaused(target, true);
        }

        /// <summary>
        /// Killing only removes the tweens here; DOTween's DOKill also takes an optional complete
        /// flag, which this stub does not have.
        /// </summary>
        public static int DOKill(this Component target)
        {
            return DOTween.Kill(target);
        }

        public static int DOPlay(this Component target)
        {
            return DOTween.SetPaused(target, false);
        }
    }
}
