/*
 * Scene view helpers built on Handles: an arrow slider whose on-screen size stays constant, a
 * measure of how many GUI points a world length covers at a position, and a dimension line between
 * two points with end ticks and a distance label. The latter two read Camera.current, so they need
 * a current camera, as during Scene view drawing.
 */
using UnityEditor;
using UnityEngine;

namespace NorreTor.MacroLibrary
{
    /// <summary>
    /// Handles指的是编辑器集合工具：比如三维手柄编辑器
    /// </summary>
    public static class MacroHandlesUtility
    {
        //绘制一个固定大小和方向的三维编辑器
        public static Vector3 SingleAxisArrowHandle(Vector3 position, Vector3 axis, float size)
        {
            // Scaling by GetHandleSize keeps the arrow the same on-screen size at any distance.
            float marker = HandleUtility.GetHandleSize(position)*size;
            // Returns the point as dragged along axis only; the final 1f is the snap step used
            // when snapping is active.
            return Handles.Slider(position, axis, marker, Handles.ArrowHandleCap, 1f);
        }
        
        /// <summary>
        /// 计算一个值在当前UI 显示框之下所占的比例
        /// </summary>
        /// <param name="position">世界坐标系的位置</param>
        /// <param name="value"> 用于得到屏幕的位置</param>
        /// <returns></returns>
        public static float PlottingScale(Vector3 position, float value)
        {
            // 根据视角的方向，计算垂直于视角方向的向量
            Camera camera = Camera.current;
            // 将世界坐标转换为屏幕坐标
            Vector2 worldPosition = HandleUtility.WorldToGUIPoint(position);
            // Offsets by value world units along the camera's up, so the result is the on-screen
            // length, in GUI points, of a vertical span of that size at position.
            Vector2 worldTop = HandleUtility.WorldToGUIPoint(position +camera.transform.rotation* Vector3.up* value);
                      
            return Vector2.Distance(worldPosition,worldTop);
        }

        /// <summary>
        /// 绘制一个显示两点之间距离的数据
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="format"></param>
        public static void DrawSizeMarking( Vector3 a, Vector3 b, string format= "F2", float thickness = 1f, float size = 0.1f)
        {
            Camera cam = Camera.current;
            Vector3 cameraForward = cam.transform.forward;

            // thickness is the line width passed to Handles.DrawLine.
            Handles.DrawLine(a, b,thickness);
            Vector3 lineDir = (b - a).normalized;
            // 计算垂直向量（叉乘）
            Vector3 perpVector = Vector3.Cross(lineDir, cam.transform.forward);

            // 确保垂直向量有效（避免特殊情况下叉乘结果为零）
            if (perpVector.sqrMagnitude < Mathf.Epsilon)
            {
                // 如果垂直向量无效，尝试使用相机的右向量
                perpVector = Vector3.Cross(lineDir, cam.transform.right);
            }
            // If a equals b, lineDir is zero, both cross products are zero, and the ticks collapse
            // to points.
            Vector3 direction = perpVector.normalized;

            //Size局部缩放
            Vector3 size1 = direction * size;
            // The tick half-length is size × size × camera distance, growing linearly with
            // distance from the camera: size 0.1 at 10 units away gives 0.1 × 10 × 0.1 = 0.1 units
            // on each side.
            Vector3 width = size1*Vector3.Distance(cam.transform.position, a)*size;
            Handles.DrawLine(a, a + width, thickness);
            Handles.DrawLine(a, a - width, thickness);

            Vector3 size2 = direction * size;
            // The tick at b is scaled by its own camera distance, so the two ticks differ in
            // length when the ends are at different depths.
            Vector3 width2 = size2 * Vector3.Distance(cam.transform.position, b) * size;
            Handles.DrawLine(b, b + width2, thickness);
            Handles.DrawLine(b, b - width2, thickness);

            // 计算两点之间的距离
            float distance = Vector3.Distance(a, b);
            // 显示文本
            Handles.Label((a + b) / 2, distance.ToString(format));
        }
    }
}
