// Stand-in for DOTween: the DO* shortcuts on Transform, RectTransform, Camera and Component, and the DOTweenPath component.
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static Tweener Make<T>(object target, ValuePlugin<T> plugin, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration)
            => DOTween.To(plugin, getter, setter, endValue, duration).SetTarget(target);

        /// <summary>Tweens the x (or else y) of a vector property.</summary>
        private static Tweener Axis(object target, bool x, DOGetter<Vector3> get, DOSetter<Vector3> set, float endValue, float duration, bool snapping)
            => Make(target, ValuePlugin.Floats(snapping), () => x ? get().x : get().y, v =>
            {
                Vector3 p = get();
                if (x)
                {
                    p.x = v;
                }
                else
                {
                    p.y = v;
                }
                set(p);
            }, endValue, duration);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Make(target, ValuePlugin.Vector3s(snapping), () => target.position, x => target.position = x, endValue, duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => Axis(target, false, () => target.position, p => target.position = p, endValue, duration, snapping);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => Axis(target, true, () => target.localPosition, p => target.localPosition = p, endValue, duration, snapping);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => Axis(target, false, () => target.localPosition, p => target.localPosition = p, endValue, duration, snapping);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => Make(target, ValuePlugin.Vector3s(false), () => target.localScale, x => target.localScale = x, endValue, duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Make(target, ValuePlugin.Euler, () => target.eulerAngles, x => target.eulerAngles = x, endValue, duration);

        /// <summary>Moves through the waypoints, starting from the current position, at constant speed along the path.</summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // The gizmoColor passed to Path is ignored in this stub and nothing is drawn; DOTween
            // uses it to draw the path as a gizmo while the tween runs.
            TweenerCore<Vector3, Path, PathOptions> t = DOTween.To(PathPlugin.Get(), () => target.position, x => target.position = x,
                new Path(pathType, path, resolution, gizmoColor), duration).SetTarget(target);
            t.plugOptions.mode = pathMode;
            return t;
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
            => Axis(target, true, () => target.anchoredPosition, p => target.anchoredPosition = p, endValue, duration, snapping);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
            => Axis(target, false, () => target.anchoredPosition, p => target.anchoredPosition = p, endValue, duration, snapping);

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
            => Make(target, ValuePlugin.Float, () => target.orthographicSize, x => target.orthographicSize = x, endValue, duration);

        /// <summary>Kills (completing them first if asked) the running tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }

    /// <summary>Editor path component; the scripts only hold a reference to it.</summary>
    public class DOTweenPath : MonoBehaviour
    {
    }
}
