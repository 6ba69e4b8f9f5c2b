/*
 * Custom scene and inspector editor for RalneviaSplinePath. OnSceneGUI draws a clickable sphere
 * for every spline point. For the point whose index is in selectSplineIndex, it also draws
 * position and rotation handles plus two tangent handles, and writes edits back into the list with
 * undo recorded. The inspector adds buttons that step the selection with wraparound, and a foldout
 * of static settings shared by every instance of this editor. The Get/SetAuto helpers convert
 * between world space and the spline's stored space, depending on SplineWorldSpace, and must stay
 * inverses of each other.
 */
using System;
using UnityEditor;
using UnityEngine;
using RalneviaLibrary.Runtime.MacroLibrary;


using RalneviaLibrary.Runtime.RalneviaComponent;
using RalneviaLibrary.Runtime.Type.Base;
using NorreTor.MacroLibrary;
using UnityEditor.EditorTools;
using SplinePoint = RalneviaLibrary.Runtime.Type.Base.RalneviaSpline.SplinePoint;

namespace NorreTor.RalneviaComponent
{
    [CustomEditor(typeof(RalneviaSplinePath))]
    public class RalneviaSplineEditor : Editor
    {
        private RalneviaSplinePath script;
        private Camera camera;
        /// <summary>
        /// -1 means no point is selected; any value outside the list range makes the scene view
        /// skip the selected-point handles.
        /// </summary>
        private int selectSplineIndex = -1;

        static Color xAxisColor = new Color(0.99f, 0.5f, 0.35f); // 设置X轴颜色
        static Color yAxisColor = new Color(0.85f, 0.95f, 0.3f); // 设置Y轴颜色
        static Color zAxisColor = new Color(0.3f, 0.85f, 0.99f); // 设置Z轴颜色

        /// <summary>
        /// Static settings, shared by every open instance of this editor rather than stored on the
        /// component.
        /// </summary>
        static float HandleLineThickness = 4;
        static bool HandleUseWorldRotation = false;

        static bool AutoFixColor = true;
        /// <summary>
        /// Blend weight for Color.Lerp between a point's own color and selectColor or
        /// deselectColor: 0 keeps the point color, 1 uses the fixed tint.
        /// </summary>
        static float HandleColorMix = .5f;
        static bool EnableMouseSelected = true;

        Color selectColor = new Color(1, 1, 1, .6f);
        Color deselectColor = new Color(.5f, .5f, .5f, .6f);

        static bool enableFoldout;


        /// <summary>
        /// Forwards to the component, so the sphere size lives on the inspected object, not on the
        /// editor.
        /// </summary>
        private float pointSphereSize
        {
            get => script.GizmosPointSize;
            set { script.GizmosPointSize = value; }
        }

        private bool SplineWorldSpace
        {
            get => script.SplineWorldSpace;
            set { script.SplineWorldSpace = value; }
        }


        /// <summary>
        /// Clearing the selection here means no point starts selected when the editor is enabled
        /// again.
        /// </summary>
        private void OnEnable()
        {
            script = (RalneviaSplinePath)target;
            selectSplineIndex = -1;
        }

        private void OnSceneGUI()
        {
            // An empty spline draws nothing, not even the label or handles.
            if (script.ralneviaSpline.Count <= 0)
                return;

            {
                // Cached for DrawSelectSplinePointSceneGUI, which reads the camera position to
                // scale handle hiding.
                camera = Camera.current;
                Vector2 c = Event.current.mousePosition;

                Handles.Label(script.transform.position, script.name ?? "");

                // Selected-point handles are drawn before the spheres, with a hide factor of 0.1
                // instead of the default 0.5.
                DrawSelectSplinePointSceneGUI(HandleLineThickness, 0.1f);

                for (int i = 0; i < script.ralneviaSpline.Count; i++)
                {

                    SplinePoint sp = script.ralneviaSpline[i];

                    Vector3 spPoint3D = GetAutoPoint(sp.Point);
                    // Screen position of the point, compared against the mouse position, which is
                    // also in GUI space.
                    Vector2 spPoint2D = HandleUtility.WorldToGUIPoint(spPoint3D);

                    // A point whose color equals Color.clear is given a random hue when
                    // AutoFixColor is on.
                    if (AutoFixColor && sp.Color == Color.clear)
                        sp.Color = MacroColor.RandomHueColor();

                    // Pick radius for mouse hits, derived by the helper from the point's position
                    // and sphere size.
                    float dis = MacroHandlesUtility.PlottingScale(spPoint3D, pointSphereSize);
                    
                    if (EnableMouseSelected && Vector2.Distance(c, spPoint2D) < dis)
                    {

                        // Clicking a hovered point selects it and consumes the event, so other
                        // handlers in the same pass see it as used.
                        if (MacroKey.GetMouseDown(0))
                        {
                            HandlesSetDeselectColor();
                            selectSplineIndex = i;
                            Event.current.Use();
                        }
                        else
                            HandlesSetHighlightColor();
                    }
                    else
                    {
                        // Not hovered: blend the point color with the select or deselect tint,
                        // depending on whether this is the selected index.
                        HandlesSetSelectColor(sp, i);
                    }
                    // Passing EventType.Repaint only draws the sphere; selection comes from the
                    // mouse test above, not from the cap.
                    Handles.SphereHandleCap(0, spPoint3D, Quaternion.identity, pointSphereSize, EventType.Repaint);
                }
            }
        }

        public override void OnInspectorGUI()
        {
            base.OnInspectorGUI();

            EditorGUILayout.LabelField("编辑器功能");
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Last Point"))
            {
                // Steps back with wraparound: with 3 points, index 0 becomes -1 and then 2; from
                // no selection (-1) it goes to -2 and also lands on 2.
                if (--selectSplineIndex < 0)
                {
                    selectSplineIndex = script.ralneviaSpline.Count - 1;
                }
            }
            if (GUILayout.Button("Next Point"))
            {
                // Steps forward with wraparound: with 3 points, index 2 becomes 0; from no
                // selection (-1) it becomes 0.
                if (++selectSplineIndex >= script.ralneviaSpline.Count)
                {
                    selectSplineIndex = 0;
                }
            }
            GUILayout.EndHorizontal();

            enableFoldout = EditorGUILayout.BeginFoldoutHeaderGroup(enableFoldout, "编辑器功能设置");

            if (enableFoldout)
            {
                // Accepts any integer; an out-of-range value just hides the selected-point
                // handles.
                selectSplineIndex = EditorGUILayout.IntField("当前选中的项目", selectSplineIndex);
                EnableMouseSelected = EditorGUILayout.Toggle("启用鼠标选定(防误触功能)", EnableMouseSelected);

                HandleUseWorldRotation = EditorGUILayout.Toggle("手柄使用世界空间旋转", HandleUseWorldRotation);

                AutoFixColor = EditorGUILayout.Toggle("自动颜色", AutoFixColor);
            }
            EditorGUILayout.EndFoldoutHeaderGroup();
        }

        private void HandlesSetSelectColor(SplinePoint point, int index)
        {
            if (selectSplineIndex == index)
                HandlesSetSelectColor(point);
            else
                HandlesSetDeselectColor(point);
        }

        private void HandlesSetHighlightColor()
        {
            Handles.color = selectColor;
        }
        private void HandlesSetDeselectColor()
        {
            Handles.color = deselectColor;
        }

        private void HandlesSetSelectColor(SplinePoint point)
        {
            // With HandleColorMix 0.5, a red point (1,0,0,1) blended with selectColor (1,1,1,0.6)
            // gives (1,0.5,0.5,0.8).
            Handles.color = Color.Lerp(point.Color, selectColor, HandleColorMix);
        }
        private void HandlesSetDeselectColor(SplinePoint point)
        {
            Handles.color = Color.Lerp(point.Color, deselectColor, HandleColorMix);
        }

        private void DrawSelectSplinePointSceneGUI(float handleLineThickness = 4, float hideHandleDistance = .5f)
        {
            if (selectSplineIndex < 0 || selectSplineIndex >= script.ralneviaSpline.Count)
                return;

            Transform t = script.transform;

            SplinePoint selectPoint = script.ralneviaSpline[selectSplineIndex];

            Vector3 originPosition = GetAutoPoint(selectPoint.Point);
            Quaternion originRotation = GetAutoRotate(selectPoint);

            // Both handles start from the unmodified pose, and their results are applied together
            // as a position delta and a rotation delta.
            Vector3 newOriginPosition = Handles.PositionHandle(originPosition, originRotation);
            Quaternion newOriginRotation = Handles.RotationHandle(originRotation, originPosition);

            // 距离观察点的距离
            float distanceToObserver = Vector3.Distance(camera.transform.position, t.position);
            // 设置隐藏的评分阈值
            float hidePointThreshold = distanceToObserver * hideHandleDistance;

            // Places a tangent handle after the point moved or turned: its local offset is rotated
            // by the change in rotation (new times inverse of old), then added to the stored point
            // and to the position delta, and the sum is mapped to world space.
            Vector3 DrawHandleAtPointWithLOD(Vector3 handlePos, Vector3 handleDir)
            {
                Vector3 local = newOriginRotation * (Quaternion.Inverse(originRotation) * handleDir)
                    + selectPoint.Point
                    + (newOriginPosition - originPosition);

                // A handle nearer the point than the threshold draws no gizmo, so the points stay
                // clickable, but it still returns the carried-over position so the write-back
                // below keeps it in step; like a drawn one, it is returned in world space.
                if (Vector3.Distance(handlePos, originPosition) < hidePointThreshold)
                    return GetAutoPoint(local);


                return Handles.PositionHandle(
                    GetAutoPoint(local),
                    HandleUseWorldRotation ? Quaternion.identity : originRotation);
            }

            // World positions of the stored tangent handles, used only to decide whether each one
            // is near enough to hide.
            Vector3 gsh = GetAutoPoint(selectPoint.StartHandle);
            Vector3 esh = GetAutoPoint(selectPoint.EndHandle);

            Vector3 nsh = DrawHandleAtPointWithLOD(gsh, selectPoint.StartHandleLocal); ;
            Vector3 neh = DrawHandleAtPointWithLOD(esh, selectPoint.EndHandleLocal);


            HandlesSetSelectColor(selectPoint);

            // Lines from the point to each tangent handle, labelled with the F2 numeric format
            // (two decimals).
            MacroHandlesUtility.DrawSizeMarking(originPosition, nsh, "F2", handleLineThickness);
            MacroHandlesUtility.DrawSizeMarking(originPosition, neh, "F2", handleLineThickness);



            // Re-reads the entry, updates a copy and assigns it back below; SetAuto converts the
            // world-space handle results into the spline's storage space.
            SplinePoint tempSP = script.ralneviaSpline[selectSplineIndex];
            tempSP.Point = SetAutoPoint(newOriginPosition);
            tempSP.Rotation = SetAutoRotate(newOriginRotation);

            tempSP.StartHandle = SetAutoPoint(nsh);
            tempSP.EndHandle = SetAutoPoint(neh);

            // Unity keeps an undo step only when the point changed.
            Undo.RecordObject(script, "Move Spline Point");
            script.ralneviaSpline[selectSplineIndex] = tempSP;
        }

        /// <summary>
        /// In local mode, maps a stored point to world space through the component's transform; in
        /// world mode, stored points are already world positions.
        /// </summary>
        private Vector3 GetAutoPoint(Vector3 point)
        {
            if (SplineWorldSpace)
                return point;
            return MacroTransferAxes.TransformVectorLocalToWorld(script.transform, point);
        }
        private Quaternion GetAutoRotate(SplinePoint point)
        {
            if (SplineWorldSpace)
                return GetSafeRotation(point.Rotation);
            // Local rotations are composed after the transform's rotation; SetAutoRotate undoes
            // this with the inverse.
            return script.transform.rotation * GetSafeRotation(point.Rotation);
        }
        private Vector3 SetAutoPoint(Vector3 point)
        {
            if (SplineWorldSpace)
                return point;
            return MacroTransferAxes.TransformVectorWorldToLocal(script.transform, point);
        }
        private Quaternion SetAutoRotate(Quaternion rotation)
        {
            if (SplineWorldSpace)
                return GetSafeRotation(rotation);
            return Quaternion.Inverse(script.transform.rotation) * GetSafeRotation(rotation);
        }
        /// <summary>
        /// A default Quaternion has all four components zero, which is not a valid rotation, so it
        /// is replaced by identity before use in handles and multiplication.
        /// </summary>
        private static Quaternion GetSafeRotation(Quaternion q)
        {
            if (q.w == 0 && q.x == 0 && q.y == 0 && q.z == 0)
                return Quaternion.identity;
            return q;
        }
    }
}
