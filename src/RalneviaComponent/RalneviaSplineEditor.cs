/*
 * Provides the inspector and Scene view editing for RalneviaSplinePath. OnSceneGUI draws a sphere for
 * each spline point and picks a point when the user clicks near it. For the picked point it draws
 * position, rotation and start/end control handles, and writes their results back into
 * ralneviaSpline. The picked index is shared between the Scene view and the inspector's Last/Next
 * buttons and index field. GetAutoPoint and GetAutoRotate map stored values into world space for
 * drawing; SetAutoPoint and SetAutoRotate map edited values back, depending on SplineWorldSpace.
 * The inspector also starts and stops OctreeDebugger on the path's BakeTree and shows its
 * statistics.
 */
using System;
using UnityEditor;
using UnityEngine;
using RalneviaLibrary.Runtime.MacroLibrary;
using RalneviaLibrary.Runtime.RalneviaComponent;
using RalneviaLibrary.Runtime.Type.Base;
using NorreTor.Type.SpatialAlgorithm;
using NorreTor.MacroLibrary;

namespace NorreTor.RalneviaComponent
{
    /// <summary>
    /// 编辑器定制
    /// </summary>
    [CustomEditor(typeof(RalneviaSplinePath))]
    public class RalneviaSplineEditor : Editor
    {
        /// <summary>
        /// Set once in OnEnable; every other method dereferences it without a null check.
        /// </summary>
        private RalneviaSplinePath script;
        /// <summary>
        /// Refreshed from Camera.current at the start of OnSceneGUI, before
        /// DrawSelectSplinePointSceneGUI reads it for the hide threshold.
        /// </summary>
        private Camera camera;

        private static Color xAxisColor = new Color(0.99f, 0.5f, 0.35f);
        private static Color yAxisColor = new Color(0.85f, 0.95f, 0.3f);
        private static Color zAxisColor = new Color(0.3f, 0.85f, 0.99f);

        /// <summary>
        /// These static settings are shared by every instance of this editor and keep their values
        /// when another spline is selected.
        /// </summary>
        private static float HandleLineThickness = 4f;
        private static bool HandleUseWorldRotation = false;
        private static bool AutoFixColor = true;
        /// <summary>
        /// Weight toward the select/deselect colour: with 0.5, a red point (1,0,0,1) that is
        /// selected against (1,1,1,0.6) is drawn as (1,0.5,0.5,0.8).
        /// </summary>
        private static float HandleColorMix = 0.5f;
        private static bool EnableMouseSelected = true;
        private static bool enableFoldout = false;

        /// <summary>
        /// -1 means nothing is picked; any index outside 0..Count-1 makes
        /// DrawSelectSplinePointSceneGUI draw nothing.
        /// </summary>
        private int selectSplineIndex = -1;
        private Color selectColor = new Color(1, 1, 1, 0.6f);
        private Color deselectColor = new Color(0.5f, 0.5f, 0.5f, 0.6f);

        /// <summary>
        /// Stored on the component, and the same size also sets the click-picking radius in
        /// OnSceneGUI.
        /// </summary>
        private float pointSphereSize
        {
            get { return script.GizmosPointSize; }
            set { script.GizmosPointSize = value; }
        }

        /// <summary>
        /// When true, ralneviaSpline holds world positions and rotations; when false, they are
        /// relative to the object's transform and pass through the Get/SetAuto methods.
        /// </summary>
        private bool SplineWorldSpace
        {
            get { return script.SplineWorldSpace; }
            set { script.SplineWorldSpace = value; }
        }
        /// <summary>
        /// Static, so the toggle is shared by all spline inspectors; StartDebug and StopDebug run
        /// only when the toggle flips in OnInspectorGUI.
        /// </summary>
        private static bool enableOctreeDebug = false;
        // 八叉树调试设置
        private static OctreeDebugger.DebugSettings octreeDebugSettings = new OctreeDebugger.DebugSettings();

        /// <summary>
        /// Unity calls this for RalneviaSplinePath objects that are selected or active; it only reads
        /// BakeTree and discards the value, so any work comes from that getter.
        /// </summary>
        [DrawGizmo(GizmoType.Selected | GizmoType.Active)]
        private static void DrawOctreeGizmos(RalneviaSplinePath spline, GizmoType gizmoType)
        {
            if (spline is not null)
            {
                _ = spline.BakeTree;
            }
        }

        private void OnEnable()
        {
            script = (RalneviaSplinePath)target;
            // Each newly opened inspector starts with no point picked.
            selectSplineIndex = -1; // 初始时不选择任何点

            // 清理可能存在的旧调试对象
            if (script.BakeTree != null)
            {
                // Stops debug drawing for the current tree, and turns the toggle off to match, so
                // a fresh inspector does not carry over earlier debug state.
                OctreeDebugger.StopDebug(script.BakeTree);
                enableOctreeDebug = false;
            }
        }
        private void OnSceneGUI()
        {
            // A spline with no points draws nothing, not even its label.
            if (script.ralneviaSpline.Count <= 0) return;
            camera = Camera.current;
            var mousePosition = Event.current.mousePosition;

            Handles.Label(script.transform.position, script.name);
            // Runs before the sphere loop; 0.1 hides control handles closer to the point than a
            // tenth of the camera-to-object distance.
            DrawSelectSplinePointSceneGUI(HandleLineThickness, 0.1f);

            // 绘制所有样条点
            for (int i = 0; i < script.ralneviaSpline.Count; i++)
            {
                var point = script.ralneviaSpline[i];
                Vector3 AutoPoint = GetAutoPoint(point.Point);
                var pointGuiPos = HandleUtility.WorldToGUIPoint(AutoPoint);

                // Points whose colour was never set (Color.clear) get a random hue when
                // AutoFixColor is on.
                if (AutoFixColor && point.Color == Color.clear)
                {
                    point.Color = MacroColor.RandomHueColor();
                }

                // The pick radius is compared with the GUI-space distance between the mouse and
                // the point; it comes from the point's position and the sphere size.
                float worldToScreen = MacroHandlesUtility.PlottingScale(AutoPoint, pointSphereSize);
                if (EnableMouseSelected && Vector2.Distance(mousePosition, pointGuiPos) < worldToScreen)
                {
                    // A click picks this point and uses the event so no other control reacts to
                    // it; hovering without a click only highlights.
                    if (MacroKey.GetMouseDown(0))
                    {
                        HandlesSetDeselectColor();
                        selectSplineIndex = i;
                        Event.current.Use();
                    }
                    else
                    {
                        HandlesSetHighlightColor();
                    }
                }
                else
                {
                    // When the point is not under the mouse, its colour is its own colour mixed
                    // toward the select colour or the deselect grey, depending on whether i is
                    // picked.
                    HandlesSetSelectColor(point, i);
                }

                // The Repaint event type only draws the sphere and makes no interactive handle, so
                // picking relies on the distance test above.
                Handles.SphereHandleCap(0, AutoPoint, Quaternion.identity, pointSphereSize, EventType.Repaint);
            }

            // 绘制八叉树调试
            if (enableOctreeDebug && script.BakeTree != null)
            {
                // 强制更新调试绘制
                OctreeDebugger.UpdateAllDebug();
            }
        }

        /// <summary> 自定义Inspector GUI </summary>
        public override void OnInspectorGUI()
        {
            // Default fields come first, then the editor-only controls.
            base.OnInspectorGUI();
            EditorGUILayout.LabelField("编辑器功能");

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Last Point"))
            {
                // Steps back with wrap: from 0, or from -1 (nothing picked), on a 5-point spline
                // it lands on 4.
                selectSplineIndex -= 1;
                if (selectSplineIndex < 0) selectSplineIndex = script.ralneviaSpline.Count - 1;
            }
            if (GUILayout.Button("Next Point"))
            {
                // Steps forward with wrap: from 4 on 5 points, or from -1, it lands on 0.
                selectSplineIndex += 1;
                if (selectSplineIndex >= script.ralneviaSpline.Count) selectSplineIndex = 0;
            }
            GUILayout.EndHorizontal();

            enableFoldout = EditorGUILayout.BeginFoldoutHeaderGroup(enableFoldout, "编辑器功能设置");
            if (enableFoldout)
            {
                // Not clamped; an out-of-range value simply draws no handles.
                selectSplineIndex = EditorGUILayout.IntField("当前选中的项目", selectSplineIndex);
                EnableMouseSelected = EditorGUILayout.Toggle("启用鼠标选定(防误触功能)", EnableMouseSelected);
                HandleUseWorldRotation = EditorGUILayout.Toggle("手柄使用世界空间旋转", HandleUseWorldRotation);
                AutoFixColor = EditorGUILayout.Toggle("自动颜色", AutoFixColor);
            }
            EditorGUILayout.EndFoldoutHeaderGroup();

            EditorGUILayout.Space();
            // 八叉树调试控制
            EditorGUILayout.LabelField("八叉树调试", EditorStyles.boldLabel);

            // The previous value is kept so StartDebug and StopDebug run only on the frame the
            // toggle flips, not on every repaint.
            bool previousEnableDebug = enableOctreeDebug;
            enableOctreeDebug = EditorGUILayout.Toggle("启用八叉树调试", enableOctreeDebug);

            // 启用/禁用八叉树调试绘制
            if (enableOctreeDebug != previousEnableDebug)
            {
                // Without a baked tree neither call runs, so turning the toggle on before baking
                // starts nothing.
                if (enableOctreeDebug && script.BakeTree != null)
                {
                    OctreeDebugger.StartDebug(script.BakeTree, octreeDebugSettings);
                }
                else if (script.BakeTree != null)
                {
                    OctreeDebugger.StopDebug(script.BakeTree);
                }
            }

            if (enableOctreeDebug)
            {
                EditorGUI.indentLevel++;

                // 绘制开关
                octreeDebugSettings.enableDebugDrawing = EditorGUILayout.Toggle("启用绘制", octreeDebugSettings.enableDebugDrawing);
                octreeDebugSettings.drawBounds = EditorGUILayout.Toggle("绘制边界", octreeDebugSettings.drawBounds);
                octreeDebugSettings.drawLeafNodesOnly = EditorGUILayout.Toggle("只绘制叶节点", octreeDebugSettings.drawLeafNodesOnly);
                octreeDebugSettings.drawNodeLabels = EditorGUILayout.Toggle("绘制节点标签", octreeDebugSettings.drawNodeLabels);
                octreeDebugSettings.drawObjectCount = EditorGUILayout.Toggle("显示对象数量", octreeDebugSettings.drawObjectCount);
                octreeDebugSettings.drawObjects = EditorGUILayout.Toggle("绘制对象", octreeDebugSettings.drawObjects);

                EditorGUILayout.Space();

                // 重新烘焙按钮
                if (GUILayout.Button("重新烘焙八叉树调试"))
                {
                    // Stopping and then starting rebuilds the debug state for this tree with the
                    // current settings.
                    if (script.BakeTree != null)
                    {
                        OctreeDebugger.StopDebug(script.BakeTree);
                        OctreeDebugger.StartDebug(script.BakeTree, octreeDebugSettings);
                    }
                }

                // 显示统计信息
                if (script.BakeTree != null)
                {
                    // Statistics come from OctreeDebugger for this tree; without a tree, a warning
                    // asks for BakePoint.
                    EditorGUILayout.HelpBox(OctreeDebugger.GetDebugStats(script.BakeTree), MessageType.Info);
                }
                else
                {
                    EditorGUILayout.HelpBox("请先执行BakePoint以生成八叉树", MessageType.Warning);
                }

                EditorGUI.indentLevel--;
            }
        }

        /// <summary>
        /// 设置手柄颜色
        /// </summary>
        /// <param name="point"></param>
        /// <param name="index"> 用于检查特定索引是否已选中</param>
        private void HandlesSetSelectColor(RalneviaSpline.SplinePoint point, int index)
        {
            // Gives the picked index the point-tinted select colour and every other point the
            // point-tinted grey.
            if (selectSplineIndex == index)
            {
                HandlesSetSelectColor(point);
            }
            else
            {
                HandlesSetDeselectColor(point);
            }
        }

        /// <summary>
        /// 手柄设置为高亮颜色
        /// </summary>
        private void HandlesSetHighlightColor()
        {
            // Flat highlight with no point tint, used while hovering.
            Handles.color = selectColor;
        }

        /// <summary>
        /// 手柄设置为未选中颜色
        /// </summary>
        private void HandlesSetDeselectColor()
        {
            // Flat grey with no point tint, set on the frame of the click.
            Handles.color = deselectColor;
        }

        /// <summary>
        /// 根据样条点的颜色设置选中颜色
        /// </summary>
        private void HandlesSetSelectColor(RalneviaSpline.SplinePoint point)
        {
            Handles.color = Color.Lerp(point.Color, selectColor, HandleColorMix);
        }

        /// <summary>
        /// 根据样条点的颜色设置未选中颜色
        /// </summary>
        private void HandlesSetDeselectColor(RalneviaSpline.SplinePoint point)
        {
            Handles.color = Color.Lerp(point.Color, deselectColor, HandleColorMix);
        }


        /// <summary>
        /// 绘制当前选定样条点的位置手柄、旋转手柄以及起止控制手柄，
        /// 并在点与控制手柄之间绘制尺寸标注，最后记录更改。
        /// </summary>
        /// <param name="handleLineThickness">标注线宽</param>
        /// <param name="hideHandleDistance">控制手柄隐藏阈值相对相机距离的比例</param>
        private void DrawSelectSplinePointSceneGUI(float handleLineThickness = 4, float hideHandleDistance = 0.5f)
        {
            // Returns when nothing is picked or the index no longer fits the point list.
            if (selectSplineIndex < 0 || selectSplineIndex >= script.ralneviaSpline.Count)
                return;

            Transform splineObject = script.transform;
            RalneviaSpline.SplinePoint selectPoint = script.ralneviaSpline[selectSplineIndex];
            Vector3 originPosition = GetAutoPoint(selectPoint.Point);
            Quaternion originRotation = GetAutoRotate(selectPoint);

            // Both handles start from this frame's original values, and their results are applied
            // together when the point is written back.
            Vector3 newOriginPosition = Handles.PositionHandle(originPosition, originRotation);
            Quaternion newOriginRotation = Handles.RotationHandle(originRotation, originPosition);

            // LOD 逻辑：手柄过小时隐藏它们
            float cameraDistanceToObject = Vector3.Distance(camera.transform.position, splineObject.position);
            // Example: a camera 20 units from the object and the 0.1 passed by OnSceneGUI give a
            // threshold of 2, so control handles within 2 units of the point are hidden.
            float hidePointThreshold = cameraDistanceToObject * hideHandleDistance; // 设置隐藏阈值

            // 检查手柄是否离原点过近，决定是否绘制
            Vector3 DrawHandleAtPointWithLOD(Vector3 handlePos, Vector3 handleDir)
            {
                // Rotates the stored local handle offset by the change the rotation handle made
                // this frame, adds it to the stored point, then shifts it by how far the position
                // handle moved, so control handles follow the point.
                Vector3 followedHandle = newOriginRotation * (Quaternion.Inverse(originRotation) * handleDir) + selectPoint.Point;
                followedHandle += newOriginPosition - originPosition;

                // 距离判断，手柄与选定点的距离
                if (Vector3.Distance(handlePos, originPosition) < hidePointThreshold)
                {
                    // A hidden handle returns its followed position without drawing, so it still
                    // moves with the point; like a drawn one, it is returned in world space.
                    return GetAutoPoint(followedHandle);
                }
                // The drawn handle is oriented by the point's rotation unless
                // HandleUseWorldRotation is set.
                return Handles.PositionHandle(GetAutoPoint(followedHandle), HandleUseWorldRotation ? Quaternion.identity : originRotation);
            }

            Vector3 StartHandle = GetAutoPoint(selectPoint.StartHandle);
            Vector3 newStartHandle = DrawHandleAtPointWithLOD(StartHandle, selectPoint.StartHandleLocal);
            Vector3 EndHandle = GetAutoPoint(selectPoint.EndHandle);
            Vector3 newEndHandle = DrawHandleAtPointWithLOD(EndHandle, selectPoint.EndHandleLocal);


            // 设置并绘制手柄及辅助线
            HandlesSetSelectColor(selectPoint);
            // Size markings run from the point to each control handle, labelled with two decimals.
            MacroHandlesUtility.DrawSizeMarking(originPosition, newStartHandle, "F2", handleLineThickness);
            MacroHandlesUtility.DrawSizeMarking(originPosition, newEndHandle, "F2", handleLineThickness);

            // 记录更改
            RalneviaSpline.SplinePoint setPoint = script.ralneviaSpline[selectSplineIndex];
            // Values go back through SetAutoPoint and SetAutoRotate into the stored space; the
            // element is read, changed and assigned through the indexer so the edit lands in
            // ralneviaSpline.
            setPoint.Point = SetAutoPoint(newOriginPosition);
            setPoint.Rotation = SetAutoRotate(newOriginRotation);
            setPoint.StartHandle = SetAutoPoint(newStartHandle);
            setPoint.EndHandle = SetAutoPoint(newEndHandle);
            // Unity keeps an undo step only when the point changed.
            Undo.RecordObject(script, "Move Spline Point");
            script.ralneviaSpline[selectSplineIndex] = setPoint;
        }

        /// <summary>
        /// 获取世界空间或局部空间中的自动校正点。
        /// </summary>
        /// <param name="point">原始点坐标，可位于局部或世界坐标系中</param>
        /// <returns>转换后的坐标点，根据 `SplineWorldSpace` 返回局部或世界坐标系中的点</returns>
        private Vector3 GetAutoPoint(Vector3 point)
        {
            // World-space splines are returned as stored; otherwise MacroTransferAxes maps the
            // point from the object's local space.
            if (SplineWorldSpace)
            {
                return point;
            }
            else
            {
                return MacroTransferAxes.TransformVectorLocalToWorld(script.transform, point);
            }
        }

        /// <summary>
        /// 获取自动旋转坐标。
        /// </summary>
        /// <param name="point">样条点信息，包含点的旋转数据（世界空间或局部空间旋转）</param>
        /// <returns>转换后的旋转，作为世界空间或局部空间的旋转</returns>
        private Quaternion GetAutoRotate(RalneviaSpline.SplinePoint point)
        {
            if (SplineWorldSpace)
            {
                return GetSafeRotation(point.Rotation);
            }
            else
            {
                // Applying the object rotation after the point's own rotation gives the point's
                // world rotation.
                return script.transform.rotation * GetSafeRotation(point.Rotation);
            }
        }

        /// <summary>
        /// 设置样条点的坐标。
        /// </summary>
        /// <param name="point">目标点坐标，可位于局部或世界坐标系中</param>
        /// <returns>转换后的坐标点，根据 `SplineWorldSpace` 返回局部或世界坐标系中的点</returns>
        private Vector3 SetAutoPoint(Vector3 point)
        {
            if (SplineWorldSpace)
            {
                return point;
            }
            else
            {
                // Inverse of GetAutoPoint, turning an edited world position back into the stored
                // space.
                return MacroTransferAxes.TransformVectorWorldToLocal(script.transform, point);
            }
        }

        /// <summary>
        /// 设置自动旋转坐标。
        /// </summary>
        /// <param name="rotation">样条参数旋转值</param>
        /// <returns>转换后的旋转，将根据世界坐标或局部坐标反推样条旋转</returns>
        private Quaternion SetAutoRotate(Quaternion rotation)
        {
            if (SplineWorldSpace)
            {
                return GetSafeRotation(rotation);
            }
            else
            {
                // Inverse of GetAutoRotate: removing the object rotation on the left restores the
                // local rotation.
                return Quaternion.Inverse(script.transform.rotation) * GetSafeRotation(rotation);
            }
        }

        /// <summary>
        /// 防止无效旋转值，确保合法旋转值的转换
        /// </summary>
        /// <param name="q">要检查的旋转值</param>
        /// <returns>如果是无效旋转值（四元数元素全为 0），返回单位旋转（`Quaternion.identity`）；否则返回原始旋转值</returns>
        private Quaternion GetSafeRotation(Quaternion q)
        {
            // An all-zero quaternion, which is the default Quaternion value, cannot represent a
            // rotation, so identity is used instead.
            if (q.w == 0f && q.x == 0f && q.y == 0f && q.z == 0f)
            {
                return Quaternion.identity;
            }
            return q;
        }
    }
}
