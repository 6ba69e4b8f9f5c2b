/*
 * Draws editor debug outlines: squares around a Transform's position, rectangle outlines, and
 * corner-to-corner links between two rectangles. A rectangle becomes four corner points through
 * GetVertexPoint, and DrawPolygonLineByPointArray turns any point list into a closed outline. The
 * link methods join matching corners of two such lists. The Gizmos-based methods draw with
 * whatever Gizmos.color and Gizmos.matrix the caller has set.
 */
using UnityEditor;
using UnityEngine;

namespace NorreTor.Debug
{
    public static class MacroGizmosDraw
    {
        public static void DrawHandlePlane(this Transform transform)
        {
            Gizmos.color = Color.red;

            // Corners lie one unit along world forward and right from the position, so the
            // transform's rotation and scale are ignored.
            Handles.DrawAAPolyLine(
                transform.position + Vector3.forward * 1 + Vector3.right * 1,
                transform.position + Vector3.forward * 1 - Vector3.right * 1,
                transform.position - Vector3.forward * 1 - Vector3.right * 1,
                transform.position - Vector3.forward * 1 + Vector3.right * 1

                );

        }

        public static void DrawGizmosPlane(this Transform transform)
        {
            // Draws the same 2×2 square on the world XZ plane as DrawHandlePlane, but closed and
            // with Gizmos lines in the current Gizmos.color.
            DrawPolygonLineByPointArray(
                transform.position + Vector3.forward * 1 + Vector3.right * 1,
                transform.position + Vector3.forward * 1 - Vector3.right * 1,
                transform.position - Vector3.forward * 1 - Vector3.right * 1,
                transform.position - Vector3.forward * 1 + Vector3.right * 1
                );
        }

        /// <summary>
        /// 绘制一个自适应的目标面
        /// </summary>
        /// <param name="transform"></param>
        public static void DrawGizmosRectPlane(this RectTransform transform)
        {
          // The rect is in the RectTransform's local space and is drawn as given at z = 0. No
          // world transform is applied here, so where it appears depends on Gizmos.matrix.
          DrawGizmosRectLine(transform.rect);
        }
        
        public static void DrawGizmosRectLine(this Rect rect)
        {
            DrawPolygonLineByPointArray(GetVertexPoint(rect));
        }

        /// <summary>
        /// 绘制两个矩形面的链接线框
        /// </summary>
        public static void DrawGizmosRectLinkLine(Rect rect,Rect rect2,bool alsoDrawRect=false)
        {
            Vector3[] points = GetVertexPoint(rect);

            Vector3[] points2 = GetVertexPoint(rect2);

            DrawGizmosRectLinkLine(points, points2,alsoDrawRect);
        }
        public static void DrawGizmosRectLinkLine(Vector3[] points1,Vector3[] points2, bool alsoDrawRect=false)
        {

            // Corners are joined by index, so both arrays need at least four points and must list
            // corners in the same order; GetVertexPoint's order satisfies this.
            Gizmos.DrawLine(points1[0], points2[0]);

            Gizmos.DrawLine(points1[1], points2[1]);

            Gizmos.DrawLine(points1[2], points2[2]);
                
            Gizmos.DrawLine(points1[3], points2[3]);

            if (alsoDrawRect)
            {

                DrawPolygonLineByPointArray(points1);
                DrawPolygonLineByPointArray(points2);
            }
        }

        public static void DrawGizmosRectLinkLine( Vector3[] points1, Vector3[] points2,Color color1,Color color2,bool alsoDrawRect=false)
        {


            Gizmos.DrawLine(points1[0], points2[0]);

            Gizmos.DrawLine(points1[1], points2[1]);

            Gizmos.DrawLine(points1[2], points2[2]);

            Gizmos.DrawLine(points1[3], points2[3]);

            if (alsoDrawRect)
            {
                // The connecting lines above use the colour that was current on entry. color1 and
                // color2 apply only when alsoDrawRect is true, and Gizmos.color is left as color2
                // afterwards.
                Gizmos.color = color1;
                DrawPolygonLineByPointArray(points1);

                Gizmos.color = color2;
                DrawPolygonLineByPointArray(points2);
            }
        }


        public static void DrawPolygonLineByPointArray(params Vector3[] points)
        {
            for (int i = 0; i < points.Length; i++)
            {
                // The modulo wraps the last index to 0, which closes the loop: with 4 points the
                // segments are 0-1, 1-2, 2-3, 3-0. An empty array draws nothing, and a single
                // point draws one zero-length line.
                int nextIndex = (i + 1) % points.Length;
                Gizmos.DrawLine(points[i], points[nextIndex]);
            }
        }
        /// <summary>
        /// 获取矩形框的4个顶点
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        public static Vector3[] GetVertexPoint(Rect rect)
        {
            // Corners go around the rect in order, all at z = 0: for example, Rect(0, 0, 2, 1)
            // gives (0,0), (0,1), (2,1), (2,0).
            return new Vector3[]
                {
                    rect.min,
                    new Vector3(rect.xMin, rect.yMax, 0),
                    rect.max,
                    new Vector3(rect.xMax, rect.yMin, 0)

                  };
        }

    }
}
