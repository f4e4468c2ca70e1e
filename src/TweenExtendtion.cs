/*
 * Adds a DOTween path tween for transforms that follows the given points but keeps the transform's
 * own z on every step, so a 2D object stays on its depth plane.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;


public static class TweenExtendtion
{
    public static TweenerCore<Vector3, Path, PathOptions> DOPath2D(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
                                                                  PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
    {
        // Resolution below 1 is raised to 1.
        if (resolution < 1) resolution = 1;
        float _cache = 0;
        // The getter reads the current position; the setter copies the target's current z into
        // each new point before applying it, and logs the time since the previous step and the
        // distance moved, with _cache holding the time of that previous step.
        TweenerCore<Vector3, Path, PathOptions> t =  DOTween.To(PathPlugin.Get(),
                                                        () => target.position,
                                                        (x) => { Debug.Log(Time.time - _cache + "_dis_" + Vector3.Distance(target.position,x));
                                                            _cache = Time.time ;
                                                            x.z = target.position.z; target.position = x;},
                                                        new Path(pathType, path, resolution,gizmoColor),duration)
                                                        .SetTarget(target);
        // Path mode is set on the plugin options after creation; it defaults to Full3D.
        t.plugOptions.mode = pathMode;
        return t;

    }

}
