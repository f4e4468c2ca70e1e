// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): the camera follows its targets plus a vertical offset; shake does nothing; numeric boundaries hold their values.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class CameraTarget
    {
        public Transform TargetTransform;
        public Vector2 TargetOffset;
    }

    public class ProCamera2D : MonoBehaviour
    {
        public List<CameraTarget> CameraTargets = new List<CameraTarget>();
        /// <summary>Vertical offset from the targets' centre, as a fraction of the camera's half height.</summary>
        public float OffsetY;
        private Camera gameCamera;

        public Camera GameCamera => gameCamera != null ? gameCamera : gameCamera = GetComponent<Camera>();

        /// <summary>
        /// Influences and duration are ignored, so every target weighs the same at once;
        /// ProCamera2D weights targets by influence and eases new ones in over duration.
        /// </summary>
        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default)
        {
            CameraTarget target = new CameraTarget { TargetTransform = targetTransform, TargetOffset = targetOffset };
            CameraTargets.Add(target);
            return target;
        }

        private void LateUpdate()
        {
            CameraTargets.RemoveAll(t => t.TargetTransform == null);
            if (CameraTargets.Count == 0)
            {
                return;
            }
            Vector3 centre = Vector3.zero;
            foreach (CameraTarget t in CameraTargets)
            {
                centre += t.TargetTransform.position + (Vector3)t.TargetOffset;
            }
            centre /= CameraTargets.Count;
            float half = GameCamera != null ? GameCamera.orthographicSize : 1f;
            // The camera jumps here each frame, with none of ProCamera2D's follow smoothing.
            transform.position = new Vector3(centre.x, centre.y + OffsetY * half, transform.position.z);
        }
    }

    public class ProCamera2DShake : MonoBehaviour
    {
        public void Shake(float duration, Vector2 strength, int vibrato = 10, float randomness = 0.1f, float initialAngle = -1f, Vector3 rotation = default, float smoothness = 0.1f, bool ignoreTimeScale = false) { }
    }

    public class ProCamera2DNumericBoundaries : MonoBehaviour
    {
        public float LeftBoundary, RightBoundary, TopBoundary, BottomBoundary;
    }
}
