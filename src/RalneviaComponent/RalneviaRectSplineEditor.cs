/*
 * A custom Unity inspector and scene-view tool for RalneviaRectSplinePath components. OnSceneGUI
 * draws a sphere at every spline point and runs a hover timer: while the mouse stays over a point,
 * a cube grows around it until the timer reaches its maximum, and that index then becomes the
 * selected one. DrawSelectSplinePointSceneGUI gives the selected point a position handle and two
 * handle controls, and converts the dragged world positions back into anchors through the
 * component. The inspector steps through points, edits the tool settings, and writes one
 * AttachValue to every point of this path or of every path found. The selected index and most
 * settings are static, so every instance of this editor shares them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RalneviaLibrary.Runtime.MacroLibrary;
using RalneviaLibrary.Runtime.Type.Base;
using RalneviaLibrary.Runtime.RalneviaComponent;
using UnityEditor;
using UnityEngine;
using UnityEngine.UIElements;
using NorreTor.MacroLibrary;
using Box = UnityEngine.UIElements.Box;
using Color = UnityEngine.Color;
using Debug = UnityEngine.Debug;
using Event = UnityEngine.Event;
using EventType = UnityEngine.EventType;
using GUI = UnityEngine.GUI;
using GUILayout = UnityEngine.GUILayout;
using GUILayoutOption = UnityEngine.GUILayoutOption;
using Handles = UnityEditor.Handles;
using Mathf = UnityEngine.Mathf;
using Object = System.Object;
using Quaternion = UnityEngine.Quaternion;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
using RectSplinePoint = RalneviaLibrary.Runtime.Type.Base.RalneviaRectSpline.RectSplinePoint;

namespace NorreTor.RalneviaComponent
{
    [CustomEditor(typeof(RalneviaRectSplinePath))]
    public class RalneviaRectSplineEditor : UnityEditor.Editor
    {
        static float HandleLineThickness = 4;
        static bool HandleUseWorldRotation = false;
        static bool AutoFixColor = true;
        static float HandleColorMix = 0.5f;
        static bool EnableMouseSelected = true;

        /// <summary>
        /// Index of the selected point, or -1 for none. DrawSelectSplinePointSceneGUI ignores any
        /// value outside the list bounds.
        /// </summary>
        static int selectSplineIndex = -1;
        float selectAnimationTimeMax = 1.5f;
        /// <summary>
        /// Index whose hover timer is currently running, or -1. Kept apart from selectSplineIndex
        /// so the timer can restart when the hovered point changes.
        /// </summary>
        int selectAnimationIndex = -1;
        static Color selectColor = new Color(1, 1, 1, 0.6f);
        static Color deselectColor = new Color(0.5f, 0.5f, 0.5f, 0.6f);
        static float pointCubeSize = 0.1f;

        /// <summary>
        /// Reads and writes the component's GizmosPointSize, so the sphere size is stored on the
        /// component rather than in the editor.
        /// </summary>
        float pointSphereSize
        {
            get => script.GizmosPointSize;
            set => script.GizmosPointSize = value;
        }

        SerializedProperty controlPointsProp;
        RalneviaRectSplinePath script;
        Camera camera;
        float selectAnimationTime;

        /// <summary>
        /// Caches the target and a camera. OnInspectorGUI replaces a null camera with the last
        /// scene view camera or the main camera, and OnSceneGUI with the scene view's camera.
        /// </summary>
        void OnEnable()
        {
            script = (RalneviaRectSplinePath)target;
            camera = Camera.current;
            // The `as` cast leaves the field null when the transform is not a RectTransform.
            if (script.rectTransform == null)
            {
                script.rectTransform = script.transform as RectTransform;
            }

            serializedObject.Update();
            controlPointsProp = serializedObject.FindProperty(nameof(script.ControlPoint));
            // Starts each newly inspected object with no point selected.
            selectSplineIndex = -1;
        }

        void EditorUpdate()
        {
        }

        //整体变换场景GUI
        void OnSceneGUI()
        {
            if (script.rectTransform == null)
            {
                script.rectTransform = script.transform as RectTransform;
            }

            if (script.ralneviaSpline.Count <= 0)
            {
                return;
            }

            // Camera.current is the scene view's camera while the scene view draws.
            if (camera == null)
            {
                camera = Camera.current;
            }

            // Called before any point, handle or anchor conversion is queried in this pass.
            script.UpdateRectDepend();
            Vector2 mousePos = Event.current.mousePosition;

            Handles.Label(script.transform.position, script.name ?? "");
            DrawSelectSplinePointSceneGUI(HandleLineThickness, 0.01f);

            // Scales with the camera's z distance. For example, camera z = -10 and GizmosPointSize
            // 0.1 give 1. The same value is the sphere size in world units and the hover radius
            // compared against GUI mouse distance.
            float cameraSize = Mathf.Abs(camera.transform.position.z * pointSphereSize); //到相机越远尺寸越大
            //绘制点和指针
            for (int i = 0; i < script.ralneviaSpline.Count; i++)
            {
                RectSplinePoint point = script.ralneviaSpline[i];
                Vector3 pointPos = script.GetPointPosition(i);
                HandlesSetSelectColor(point, i);

                Vector2 guiPos = HandleUtility.WorldToGUIPoint(pointPos);

                // Replaces a fully clear colour with a random hue and writes the point back into
                // the list.
                if (AutoFixColor && point.Color == Color.clear)
                {
                    point.Color = MacroColor.RandomHueColor();
                    script.ralneviaSpline[i] = point;
                }
                
                // 检查鼠标是否在该点上
                if (EnableMouseSelected && Vector2.Distance(mousePos, guiPos) < cameraSize)
                {
                    // Hovering the point that is already selected keeps resetting its timer, so
                    // the cube stays small and selection does not re-trigger.
                    if (selectSplineIndex == selectAnimationIndex)
                    {
                        selectAnimationTime = 0;
                        selectAnimationIndex = -1;
                    }

                    // Moving onto a different point restarts the timer. Returning to the same
                    // point resumes from the remaining time.
                    if (selectAnimationIndex != i)
                    {
                        selectAnimationTime = 0;
                        selectAnimationIndex = i;
                    }

                    selectAnimationTime += 0.04f;
                    // Fraction of the hold completed, used as the cube's alpha and growth. At 0.75
                    // of 1.5 the fraction is 0.5, and with pointCubeSize 0.1 the cube is
                    // cameraSize + 0.05.
                    var holdProgress = selectAnimationTime / selectAnimationTimeMax;
                    var newColor = Handles.color;
                    newColor.a = holdProgress;
                    Handles.color = newColor;
                    Handles.CubeHandleCap(
                        0,
                        pointPos,
                        Quaternion.identity,
                        cameraSize + holdProgress * pointCubeSize,
                        EventType.Repaint);
                    // Sets the colour for the sphere drawn below, so the hovered point stands out.
                    HandlesSetHighlightColor();
                    // Once the hold completes, the point becomes the selection and its sphere is
                    // drawn in the deselect grey for this call.
                    if (selectAnimationTime >= selectAnimationTimeMax)
                    {
                        HandlesSetDeselectColor();
                        selectSplineIndex = i;
                    }
                }

                // Drawn for every point in whatever Handles.color holds at this step. Repaint
                // makes it drawing only, with no interaction.
                Handles.SphereHandleCap(
                    0,
                    pointPos,
                    Quaternion.identity,
                    cameraSize,
                    EventType.Repaint);
            }

            // Decays the timer once per call after the loop, down to zero while nothing is hovered.
            selectAnimationTime = Mathf.Clamp(selectAnimationTime - 0.02f, 0, selectAnimationTimeMax);
        }

        public override void OnInspectorGUI()
        {
            base.OnInspectorGUI();
            EditorGUILayout.LabelField("编辑器功能");
            // Each guard below returns early and leaves all later controls undrawn.
            if (camera == null)
            {
                var view = SceneView.lastActiveSceneView;
                camera = view?.camera ?? Camera.main;
                if (camera == null)
                {
                    EditorGUILayout.HelpBox("未找到可用相机，跳过 GUI 绘制", MessageType.Info);
                    return;
                }
            }

            if (script == null)
            {
                EditorGUILayout.HelpBox("脚本目标为空", MessageType.Info);
                return;
            }

            if (script.ralneviaSpline == null)
            {
                EditorGUILayout.HelpBox("点列表为空", MessageType.Info);
                return;
            }

            if (script.rectTransform == null)
            {
                EditorGUILayout.HelpBox("容器为空", MessageType.Info);
                return;
            }

            MacroGUILayout.HorizontalArea(() =>
            {
                if (GUILayout.Button("Last Point"))
                {
                    // Wraps around. From 0 or -1 this goes to Count - 1. "Next Point" wraps from
                    // Count - 1 to 0, and from -1 goes to 0.
                    if ((--selectSplineIndex) < 0) selectSplineIndex = script.ralneviaSpline.Count - 1;
                }

                if (GUILayout.Button("Next Point"))
                {
                    if ((++selectSplineIndex) >= script.ralneviaSpline.Count) selectSplineIndex = 0;
                }
            });
            GUILayout.Label("鼠标移动到点上后保持一段时间，直至选中");
            //编辑器界面绘制
            enableFoldout = EditorGUILayout.BeginFoldoutHeaderGroup(enableFoldout, "编辑器功能设置");
            if (enableFoldout)
            {
                // No range check here. Out-of-range values simply select nothing in the scene
                // view.
                selectSplineIndex = EditorGUILayout.IntField("当前选中的项目", selectSplineIndex);
                selectAnimationTimeMax = EditorGUILayout.FloatField("选中项目所需的时间", selectAnimationTimeMax);
                pointCubeSize = EditorGUILayout.FloatField("选中保持指示器尺寸", pointCubeSize);
                EnableMouseSelected = EditorGUILayout.Toggle("启用鼠标选定(防误触)", EnableMouseSelected);
                disablePointOutRange = EditorGUILayout.Toggle("不允许顶点超出范围", disablePointOutRange);
                HandleUseWorldRotation = EditorGUILayout.Toggle("手柄使用世界空间旋转", HandleUseWorldRotation);
                AutoFixColor = EditorGUILayout.Toggle("自动颜色", AutoFixColor);
            }

            EditorGUILayout.EndFoldoutHeaderGroup();
            //辅助工具
            enableHelperFuncFoldout = EditorGUILayout.BeginFoldoutHeaderGroup(enableHelperFuncFoldout, "辅助参数");
            if (enableHelperFuncFoldout)
            {
                MacroGUILayout.HorizontalArea(() =>
                {
                    globalTotalAttachValue = EditorGUILayout.FloatField("同步全局AttachValue", globalTotalAttachValue);
                    // The predicate is true only when b is true and the user confirms the dialog.
                    // It guards an overwrite of every point of every path found.
                    MacroGUILayout.Button("同步", () => { SetAllSplineValue(GetAllSpline(), globalTotalAttachValue); },
                        b => b && EditorUtility.DisplayDialog("要同步全局吗", "同步全局将直接覆盖已有的所有项目，不论其是否有效。",
                            "确定", "取消"));
                });
                MacroGUILayout.HorizontalArea(() =>
                {
                    thisTotalAttachValue = EditorGUILayout.FloatField("同步当前AttachValue", thisTotalAttachValue);
                    MacroGUILayout.Button("同步", () => { SetSplineValue(script, thisTotalAttachValue); });
                });
            }

            EditorGUILayout.EndFoldoutHeaderGroup();
        }

        /// <summary>
        /// Static, so these values are shared by all open instances of this editor.
        /// </summary>
        static bool enableFoldout = false;
        static bool disablePointOutRange = true;
        static bool enableHelperFuncFoldout = false;
        static GUILayoutOption BigSizeHeight = GUILayout.Height(120);
        static GUILayoutOption BigSizeWidth = GUILayout.Width(40);

        static float globalTotalAttachValue = 0;
        static float thisTotalAttachValue = 0;

        /// <summary>
        /// Chooses the selected or deselected tint for a point by comparing its index with the
        /// shared selection.
        /// </summary>
        void HandlesSetSelectColor(RectSplinePoint point, int index)
        {
            if (selectSplineIndex == index)
            {
                HandlesSetSelectColor(point);
                return;
            }

            HandlesSetDeselectColor(point);
        }

        void HandlesSetHighlightColor()
        {
            Handles.color = selectColor;
        }
        
        void HandlesSetDeselectColor()
        {
            Handles.color = deselectColor;
        }

        /// <summary>
        /// Blends the point's colour with the selection colour. With HandleColorMix 0.5, a red
        /// point (1,0,0,1) and selectColor (1,1,1,0.6) give (1,0.5,0.5,0.8).
        /// </summary>
        void HandlesSetSelectColor(RectSplinePoint point)
        {
            Handles.color = Color.Lerp(point.Color, selectColor, HandleColorMix);
        }

        void HandlesSetDeselectColor(RectSplinePoint point)
        {
            Handles.color = Color.Lerp(point.Color, deselectColor, HandleColorMix);
        }

        void DrawSelectSplinePointSceneGUI(float handleLineThickness = 4, float hideHandleDistance = 0.5f)
        {
            // Nothing is drawn for -1 or for an index beyond the list, including an index left
            // over from a longer list.
            if (selectSplineIndex < 0 || selectSplineIndex >= script.ralneviaSpline.Count)
            {
                return;
            }

            Transform transform = script.transform;

            RectSplinePoint localRectPoint = script.ralneviaSpline[selectSplineIndex];
            Vector3 originPosition = script.GetPointPosition(selectSplineIndex);
            Quaternion originRotation = script.GetPointRotation(selectSplineIndex);
            // Returns the point's position after any drag in this event, or the same position if
            // untouched.
            Vector3 newOriginPosition = Handles.PositionHandle(originPosition, originRotation);
            // Handle positions are read before the point's anchor changes, so they can be shifted
            // by the point's movement below.
            Vector3 wStartHandle = script.GetStartHandlePosition(selectSplineIndex);
            Vector3 wEndHandle = script.GetEndHandlePosition(selectSplineIndex);

            Vector2 anchor = script.TransformWorldToAnchor(newOriginPosition);
            // Keeps the point inside the rectangle. For example, an anchor of (1.3, -0.2) becomes
            // (1, 0).
            if (disablePointOutRange)
            {
                anchor.x = Mathf.Clamp01(anchor.x);
                anchor.y = Mathf.Clamp01(anchor.y);
            }

            localRectPoint.PointAnchor = anchor;
            // Converts back to world space so the delta below reflects the clamped position, not
            // the raw drag.
            newOriginPosition = script.TransformPointToWorld(anchor);

            // Applied to both handles so they move together with the point.
            Vector3 originDelta = newOriginPosition - originPosition;

            float distanceToCamera = Vector3.Distance(camera.transform.position, transform.position);
            // Handles nearer to the point than this get no control and only follow the delta.
            // OnSceneGUI passes 0.01, so an object 20 units from the camera hides handles within
            // 0.2 units.
            float hidePointThreshold = distanceToCamera * hideHandleDistance;
            Vector3 DrawHandleAtPointWithLOD(Vector3 handlePos)
            {
                Vector3 worldPos = handlePos + originDelta;
                if (Vector3.Distance(handlePos, originPosition) < hidePointThreshold)
                {
                    return worldPos;
                }

                return Handles.PositionHandle(
                    worldPos,
                    HandleUseWorldRotation ? Quaternion.identity : originRotation);
            }

            Vector3 newStartHandle = DrawHandleAtPointWithLOD(wStartHandle);
            Vector3 newEndHandle = DrawHandleAtPointWithLOD(wEndHandle);
            HandlesSetSelectColor(localRectPoint);
            // Lines start from the point's position at the start of this call, not from the
            // clamped new one.
            Handles.DrawLine(
                originPosition,
                newStartHandle,
                handleLineThickness);
            Handles.DrawLine(
                originPosition,
                newEndHandle,
                handleLineThickness);

            // Handles are stored as anchors without clamping, so they can lie outside the
            // rectangle even when the point may not.
            localRectPoint.StartHandle = script.TransformWorldToAnchor(newStartHandle);
            localRectPoint.EndHandle = script.TransformWorldToAnchor(newEndHandle);


            // Writes the edited point back into the component's list; Unity keeps an undo step
            // only when the point changed.
            Undo.RecordObject(script, "Move Spline Point");
            script.ralneviaSpline[selectSplineIndex] = localRectPoint;
        }

        /// <summary>
        /// Returns identity for an all-zero quaternion, such as a default-initialised one, and any
        /// other value unchanged.
        /// </summary>
        Quaternion GetSafeRotation(Quaternion q)
        {
            if (q.w == 0 && q.x == 0 && q.y == 0 && q.z == 0)
            {
                return Quaternion.identity;
            }

            return q;
        }

        IEnumerable<RalneviaRectSplinePath> GetAllSpline()
        {
            // Uses FindObjectsOfType's default behaviour, which returns only active loaded
            // objects.
            return UnityEngine.Component.FindObjectsOfType<RalneviaRectSplinePath>();
        }

        void SetAllSplineValue(IEnumerable<RalneviaRectSplinePath> splines, float value)
        {
            splines.ForEachDo(spline => { SetSplineValue(spline, value); });
        }

        /// <summary>
        /// Overwrites AttachValue on every point of the given path and writes each point back into
        /// its list.
        /// </summary>
        void SetSplineValue(RalneviaRectSplinePath spline, float value)
        {
            Undo.RecordObject(spline, "Sync AttachValue");
            for (int i = 0; i < spline.ralneviaSpline.Count; i++)
            {
                RectSplinePoint point = spline.ralneviaSpline[i];
                point.AttachValue = value;
                spline.ralneviaSpline[i] = point;
            }
        }
    }
}
