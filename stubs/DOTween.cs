// Stand-in for DOTween (DG.Tweening): only the tween that the game's scripts call, run in game time.
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Moves localScale to endValue, evenly over duration seconds of game time.
        public static void DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Engine.Run(Scale(target, target.localScale, endValue, duration), null);
        }

        private static IEnumerator Scale(Transform target, Vector3 from, Vector3 to, float duration)
        {
            for (float t = 0; t < duration; t += Time.deltaTime)
            {
                target.localScale = from + (to - from) * (t / duration);
                yield return null;
            }
            target.localScale = to;
        }
    }
}
