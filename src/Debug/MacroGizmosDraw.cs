/*
 * Extension helpers that draw outlines in the scene view. The plane helpers use four points one
 * unit along ±X and ±Z from a transform's position, which make a 2-by-2 square on the XZ plane.
 * The rect helpers turn a Rect into four corners at z = 0 and draw them as a closed loop of Gizmos
 * lines. The link helpers join matching corners of two quads. Lines use the current Gizmos.color
 * except where a helper sets it.
 */
using UnityEngine;
using UnityEditor;
using RalneviaLibrary.Runtime.MacroLibrary;

namespace NorreTor.Debug {
	public static class MacroGizmosDraw
	{
		public static void DrawHandlePlane(this Transform transform)
		{
			Gizmos.color = Color.red;
			// A polyline joins only consecutive points, so these four corners give three edges.
			Handles.DrawAAPolyLine(new Vector3[]
			{
				transform.position + Vector3.forward + Vector3.right,
				transform.position + Vector3.forward - Vector3.right,
				transform.position - Vector3.forward - Vector3.right,
				 transform.position - Vector3.forward + Vector3.right,
			});
		}
		public static void DrawGizmosPlane(this Transform transform)
		{
			DrawPolygonLineByPointArray(new Vector3[]
			{
				transform.position + Vector3.forward + Vector3.right,
				transform.position + Vector3.forward - Vector3.right,
				transform.position - Vector3.forward - Vector3.right,
				 transform.position - Vector3.forward + Vector3.right,
			});
		}
		public static void DrawGizmosRectPlane(this RectTransform transform)
		{
			// The rect is in the RectTransform's local space and is drawn without its transform,
			// so it lands at world coordinates unless Gizmos.matrix is set.
			DrawGizmosRectLine(transform.rect);
		}
		public static void DrawGizmosRectLine(this Rect rect)
		{
			DrawPolygonLineByPointArray(GetVertexPoint(rect));
		}
		public static void DrawGizmosRectLinkLine(Rect rect, Rect rect2, bool alsoDrawRect = false)
		{
			DrawGizmosRectLinkLine(GetVertexPoint(rect), GetVertexPoint(rect2), alsoDrawRect);
		}
		public static void DrawGizmosRectLinkLine(Vector3[] points1, Vector3[] points2, bool alsoDrawRect = false)
		{
			// Corner i of the first array joins corner i of the second, so both need at least four
			// points in the same winding, as GetVertexPoint returns them.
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
		public static void DrawGizmosRectLinkLine(Vector3[] points1, Vector3[] points2,Color color1,Color color2, bool alsoDrawRect = false)
		{
			// The link lines use whatever Gizmos.color is current. color1 and color2 tint only the
			// outlines, and Gizmos.color stays at color2 afterwards.
			Gizmos.DrawLine(points1[0], points2[0]);
			Gizmos.DrawLine(points1[1], points2[1]);
			Gizmos.DrawLine(points1[2], points2[2]);
			Gizmos.DrawLine(points1[3], points2[3]);
			if (alsoDrawRect)
			{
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
				// The modulo wraps the last point back to the first, so four points give edges
				// 0-1, 1-2, 2-3 and 3-0; one point gives a zero-length line, and none draws
				// nothing.
				int next = (i + 1) % points.Length;
				Gizmos.DrawLine(points[i], points[next]);
			}
		}
		public static Vector3[] GetVertexPoint(Rect rect)
		{
			// The corners run around the rect: the rect (0, 0, 2, 1) gives (0,0), (0,1), (2,1),
			// (2,0), all at z = 0.
			return new Vector3[]
				{
				 rect.min,
				 new Vector3(rect.xMin,rect.yMax),
				 rect.max,
				 new Vector3(rect.xMax,rect.yMin),
				};
		}
	}
}
