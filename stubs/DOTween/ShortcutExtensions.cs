// Stand-in for DG.Tweening.ShortcutExtensions and DOTweenModuleUI (DOTween): the Transform and RectTransform shortcuts.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return Vector3.LerpUnclamped(a, b, t);
        }

        private static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        private static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenManager.Add(new ValueTweener<Vector3>(target, () => target.position, v => target.position = Snap(v, snapping), endValue, duration, Lerp));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenManager.Add(new ValueTweener<Vector3>(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration, Lerp));
        }

        /// <summary>
        /// Only y moves; x and z stay whatever they are at each update.
        /// </summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return TweenManager.Add(new ValueTweener<float>(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = snapping ? Mathf.Round(y) : y;
                target.localPosition = p;
            }, endValue, duration, Lerp));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration, Lerp));
        }
    }

    public static class DOTweenModuleUI
    {
        private static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return Vector3.LerpUnclamped(a, b, t);
        }

        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenManager.Add(new ValueTweener<Vector3>(target, () => target.anchoredPosition3D, v =>
            {
                target.anchoredPosition3D = snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
            }, endValue, duration, Lerp));
        }

        /// <summary>
        /// Only the anchored y moves.
        /// </summary>
        public static Tweener DOAnchorPos3DY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return TweenManager.Add(new ValueTweener<float>(target, () => target.anchoredPosition3D.y, y =>
            {
                Vector3 p = target.anchoredPosition3D;
                p.y = snapping ? Mathf.Round(y) : y;
                target.anchoredPosition3D = p;
            }, endValue, duration, (a, b, t) => a + (b - a) * t));
        }
    }
}
