/*
 * Converts a UI rect spline's anchor-space points and handles into world positions for a UI
 * element, and converts world positions back. An anchor is scaled across the RectTransform's rect,
 * offset from its corner, then passed through the transform; the reverse undoes each step. The
 * conversions read rectTransform directly, so it must be set, in the inspector or by
 * UpdateRectDepend, before any of them runs.
 */
using UnityEngine;
using RalneviaLibrary.Runtime.Type.Base;

namespace RalneviaLibrary.Runtime.RalneviaComponent
{
    /// <summary>
    /// UI 矩形样条路径：点以 rectTransform 内的锚点存储
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class RalneviaRectSplinePath : MonoBehaviour
    {
        public RectTransform rectTransform;
        public RalneviaRectSpline ralneviaSpline = new RalneviaRectSpline();
        public float GizmosPointSize = 0.1f;
        [SerializeField]
        public bool ControlPoint = true;

        public void UpdateRectDepend()
        {
            if (rectTransform == null)
            {
                rectTransform = GetComponent<RectTransform>();
            }
        }

        /// <summary>
        /// 锚点 → 世界坐标
        /// </summary>
        public Vector3 TransformPointToWorld(Vector2 anchor)
        {
            Rect r = rectTransform.rect;
            // Example: a rect at x -50, y -25, sized 100 by 50, with anchor (0.5, 1), gives local
            // (0, 25), the top centre.
            return rectTransform.TransformPoint(new Vector3(r.x + anchor.x * r.width, r.y + anchor.y * r.height, 0));
        }

        /// <summary>
        /// 世界坐标 → 锚点
        /// </summary>
        public Vector2 TransformWorldToAnchor(Vector3 world)
        {
            Rect r = rectTransform.rect;
            Vector3 l = rectTransform.InverseTransformPoint(world);
            // A zero-width or zero-height rect divides by zero here, which for floats gives
            // infinity or NaN instead of throwing.
            return new Vector2((l.x - r.x) / r.width, (l.y - r.y) / r.height);
        }

        public Vector3 GetPointPosition(int i) => TransformPointToWorld(ralneviaSpline[i].PointAnchor);

        /// <summary>
        /// Anchors carry no rotation, so every point takes the rect's own rotation.
        /// </summary>
        public Quaternion GetPointRotation(int i) => rectTransform.rotation;

        public Vector3 GetStartHandlePosition(int i) => TransformPointToWorld(ralneviaSpline[i].StartHandle);

        public Vector3 GetEndHandlePosition(int i) => TransformPointToWorld(ralneviaSpline[i].EndHandle);
    }
}
