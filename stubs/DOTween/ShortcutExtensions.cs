// Stand-in for DOTween's Transform shortcuts (DG.Tweening.ShortcutExtensions): the DO* methods the game calls.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            var t = new ValueTweener<Vector3>(() => target.position, s => endValue, Lerp, v => target.position = v);
            return DOTween.Add(t, duration, target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            var t = new ValueTweener<Vector3>(() => target.localPosition, s => endValue, Lerp, v => target.localPosition = v);
            return DOTween.Add(t, duration, target);
        }

        /// <summary>Moves only the local y; x and z stay whatever they are each frame.</summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            var t = new ValueTweener<float>(() => target.localPosition.y, s => endValue, (a, b, e) => a + (b - a) * e, v =>
            {
                Vector3 p = target.localPosition;
                p.y = v;
                target.localPosition = p;
            });
            return DOTween.Add(t, duration, target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var t = new ValueTweener<Vector3>(() => target.localScale, s => endValue, Lerp, v => target.localScale = v);
            return DOTween.Add(t, duration, target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// Rotates (world rotation) through Euler angles from the current ones to endValue, turning by the
        /// whole difference: FastBeyond360, the one mode the game passes.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            var t = new ValueTweener<Vector3>(() => target.eulerAngles, s => endValue, Lerp, v => target.rotation = Quaternion.Euler(v));
            return DOTween.Add(t, duration, target);
        }

        /// <summary>Kills the target's tweens without completing them: their OnComplete is not called.</summary>
        public static void DOKill(this Component target)
        {
            DOTween.Kill(target);
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float e)
        {
            return a + (b - a) * e;
        }
    }
}
