/*
 * Scene-view drawing helpers: an arrow handle that moves a point along one axis, a conversion from
 * a world length to on-screen pixels, and a ruler drawn between two points. The helpers read
 * `Camera.current`, so they work only while a scene view is drawing, when that camera is set.
 */
using UnityEditor;
using UnityEngine;

namespace NorreTor.MacroLibrary
{
    public static class MacroHandlesUtility
    {
        #region 生成手柄函数

        /// <summary>
        /// 单轴箭头手柄，可以沿指定方向移动物体
        /// </summary>
        /// <param name="position">手柄的位置</param>
        /// <param name="axis">手柄的朝向</param>
        /// <param name="size">手柄的大小</param>
        /// <returns>生成的新位置</returns>
        public static Vector3 SingleAxisArrowHandle(Vector3 position, Vector3 axis, float size)
        {
            // `GetHandleSize` returns a world size that looks constant on screen at this position,
            // and `size` scales it.
            float handleSize = HandleUtility.GetHandleSize(position) * size;
            // Returns the position moved along `axis` by dragging, with a snap step of 1.
            return Handles.Slider(position, axis, handleSize, Handles.ArrowHandleCap, 1);
        }

        #endregion

        #region 缩放长度缩放

        /// <summary>
        /// 针对某一个数值进行缩放其绘制大小
        /// </summary>
        /// <param name="position"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static float PlottingScale(Vector3 position, float value)
        {
            Camera camera = Camera.current;
            Vector2 guiPosition = HandleUtility.WorldToGUIPoint(position);
            // Projects the point and a second point `value` units along the camera's up direction,
            // then measures their distance in GUI pixels. If the view shows 100 pixels per unit at
            // this depth, a value of 1 returns about 100.
            Vector2 guiUpPosition = HandleUtility.WorldToGUIPoint(position + camera.transform.rotation * Vector3.up * value);
            return Vector2.Distance(guiPosition, guiUpPosition);
        }

        /// <summary>
        /// 绘制标尺
        /// </summary>
        /// <param name="a">起始点</param>
        /// <param name="b">终点</param>
        /// <param name="format">数值格式</param>
        /// <param name="thickness">标尺线的粗细</param>
        /// <param name="size">标尺大小比例</param>
        public static void DrawSizeMarking(Vector3 a, Vector3 b, string format = "F2", float thickness = 1f, float size = 0.1f)
        {
            Camera cam = Camera.current;
            Handles.DrawLine(a, b, thickness);

            Vector3 direction = (b - a).normalized;
            // The tick direction is perpendicular to both the line and the view direction, so the
            // ticks face the camera. When the line points along the view direction the cross
            // product is zero, and the camera's right axis is used instead.
            Vector3 perpendicular = Vector3.Cross(direction, cam.transform.forward);

            if (perpendicular.sqrMagnitude < float.Epsilon)
            {
                perpendicular = Vector3.Cross(direction, cam.transform.right);
            }

            Vector3 tickDirection = perpendicular.normalized * size;

            // `size` is applied twice. With size 0.1 and the camera 10 units away, each tick
            // reaches 0.1 × 10 × 0.1 = 0.1 units to each side, growing with distance so it stays
            // readable.
            Vector3 scaledPerpendicular = tickDirection * Vector3.Distance(cam.transform.position, a) * size;
            Handles.DrawLine(a, a + scaledPerpendicular, thickness);
            Handles.DrawLine(a, a - scaledPerpendicular, thickness);

            scaledPerpendicular = tickDirection * Vector3.Distance(cam.transform.position, b) * size;
            Handles.DrawLine(b, b + scaledPerpendicular, thickness);
            Handles.DrawLine(b, b - scaledPerpendicular, thickness);

            // The world-space length, formatted with `format`, is drawn at the midpoint.
            Handles.Label((a + b) / 2, Vector3.Distance(a, b).ToString(format));
        }
        #endregion
    }
}
