// Stand-in for DOTween's ShortcutExtensions (DG.Tweening): the Transform tweens the game starts and kills.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 end_value, float duration, bool snapping = false)
        {
            return new Tweener(target, () => target.localPosition, v => target.localPosition = v, end_value, duration, snapping);
        }

        public static Tweener DOScale(this Transform target, Vector3 end_value, float duration)
        {
            return new Tweener(target, () => target.localScale, v => target.localScale = v, end_value, duration, false);
        }

        /// <summary>Stops the target's tweens where they are, without calling OnComplete; returns how many.</summary>
        public static int DOKill(this Component target)
        {
            return TweenRunner.Kill(target);
        }
    }
}
