/*
 * Provides the Unity inspector and scene-view tools for editing a RalneviaRectSplinePath. Every
 * point is drawn as a sphere. Holding the mouse over one fills a timer, and when it is full that
 * point becomes the selected point. The inspector's Last Point and Next Point buttons also change
 * the selection. The selected point gets position handles for itself and its start and end
 * handles, and the results are written back as anchor values under Undo. The inspector also shows
 * the editor settings and can set every point's AttachValue on this path or on all loaded paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEditor;
using UnityEngine;
using RalneviaLibrary.Runtime.Type.Base;
using RalneviaLibrary.Runtime.RalneviaComponent;
using RalneviaLibrary.Runtime.MacroLibrary;
using NorreTor.MacroLibrary;
using RectSplinePoint = RalneviaLibrary.Runtime.Type.Base.RalneviaRectSpline.RectSplinePoint;

namespace NorreTor.RalneviaComponent
{
    [CustomEditor(typeof(RalneviaRectSplinePath))]
    public class RalneviaRectSplineEditor : UnityEditor.Editor
    {
        /// <summary>
        /// Set from target in OnEnable; every drawing and editing method reads and writes the
        /// spline through it.
        /// </summary>
        private RalneviaRectSplinePath script;

        private static float HandleLineThickness = 4f; // Handle线的粗细
        private static bool HandleUseWorldRotation = false;
        private static bool AutoFixColor = true; // 自动修复红色
        private static float HandleColorMix = 0.5f; // 混合颜色
        private static bool EnableMouseSelected = true; // 启用鼠标选择

        /// <summary>
        /// Static, so all instances of this editor share it. The value -1 means nothing is
        /// selected, and DrawSelectSplinePointSceneGUI ignores it like any other out-of-range
        /// index.
        /// </summary>
        private static int selectSplineIndex = -1; // 选中的点索引
        private static Color selectColor = new Color(1, 1, 1, 0.6f); // 选中的颜色
        private static Color deselectColor = new Color(0.5f, 0.5f, 0.5f, 0.6f); // 未选中的颜色

        /// <summary>
        /// An instance field, unlike the static settings, so an edited value goes back to 1.5
        /// whenever a new editor instance is created.
        /// </summary>
        private float selectAnimationTimeMax = 1.5f; // 选中动画所需的时间
        private static float pointCubeSize = 0.1f; // 点立方体的大小
        private int selectAnimationIndex = -1; // 当前选中的动画索引
        /// <summary>
        /// Counted in fixed steps per OnSceneGUI call, not in seconds, so the real hover time
        /// depends on how many scene events arrive.
        /// </summary>
        private float selectAnimationTime = 0f; // 选中动画所需的时间

        // 组件设置
        // 一些在inspector面板显示的设置参数
        private static bool enableFoldout = false; // 辅助设置
        private static bool disablePointOutRange = true; // 不允许顶点超出范围

        private static bool enableHelperFuncFoldout = false;
        private static float globalTotalAttachValue = 0f;
        private static float thisTotalAttachValue = 0f;

        /// <summary>
        /// Camera.current can be null when OnEnable runs, so OnSceneGUI fetches it again if needed.
        /// </summary>
        private Camera camera;

        /// <summary>
        /// Forwards to the component's GizmosPointSize, so the sphere size is saved with the
        /// component rather than with the editor.
        /// </summary>
        private float pointSphereSize
        {
            get => script.GizmosPointSize;
            set => script.GizmosPointSize = value;
        }

        private void OnEnable()
        {
            script = (RalneviaRectSplinePath)target;
            camera = Camera.current;
            // The as cast gives null when the object has a plain Transform instead of a
            // RectTransform.
            script.rectTransform = (script.transform as RectTransform);

            // 清空索引
            selectSplineIndex = -1;
        }

        private void EditorUpdate()
        {
        }

        private void OnSceneGUI()
        {
            // 如果点数量为0，那么不执行后续的所有处理
            if (script.ralneviaSpline.Count <= 0)
            {
                return;
            }

            // Camera.current is the scene view's camera while the scene view draws.
            if (camera == null)
            {
                camera = Camera.current;
            }

            // 强制刷新UI
            script.UpdateRectDepend();

            Vector2 mousePosition = Event.current.mousePosition;

            Handles.Label(script.transform.position, $"{script.name}");

            // 绘制选中的顶点的SceneGUById
            DrawSelectSplinePointSceneGUI(HandleLineThickness, 0.01f);

            // The same value serves as the hover radius in GUI pixels and as the world size of
            // each sphere. For example, a camera at z = -10 with GizmosPointSize 0.1 gives 1.
            float pointThreshold =
                Mathf.Abs(camera.transform.position.z * pointSphereSize); //判断一个点是否被鼠标选取的最小距离

            // 迭代所有点以绘制 Handle 操作手柄
            for (int i = 0; i < script.ralneviaSpline.Count; i++)
            {
                RectSplinePoint originPoint = script.ralneviaSpline[i];
                Vector3 originPosition = script.GetPointPosition(i);
                Vector2 originPosition2D = HandleUtility.WorldToGUIPoint(originPosition);

                // 设置点的颜色
                HandlesSetSelectColor(originPoint, i);

                // 修复颜色
                if (AutoFixColor && originPoint.Color == Color.clear)
                {
                    originPoint.Color = MacroColor.RandomHueColor(0);
                }

                // 检测鼠标是否选中了点
                if (EnableMouseSelected && Vector2.Distance(mousePosition, originPosition2D) < pointThreshold)
                {
                    // 如果当前的选中索引和动画索引相同，那么重置动画时间
                    if (selectSplineIndex == selectAnimationIndex)
                    {
                        selectAnimationTime = 0;
                        selectAnimationIndex = -1;
                    }

                    if (selectAnimationIndex != i) // 鼠标指向了新的点
                    {
                        selectAnimationTime = 0;
                        selectAnimationIndex = i;
                    }


                    // Together with the 0.02 taken off at the end of the method, the timer rises
                    // by a net 0.02 per call. With a maximum of 1.5 it fills after about 74 calls
                    // of steady hovering.
                    selectAnimationTime += 0.04f;

                    // Runs from 0 to 1 as the timer fills, e.g. 0.75 / 1.5 = 0.5. It is used as
                    // the cube's alpha and scales how much pointCubeSize is added to the cube's
                    // size.
                    float animationWeight = selectAnimationTime / selectAnimationTimeMax;

                    // 保存当前的Handles Color
                    Color oldColor = Handles.color;
                    oldColor.a = animationWeight;
                    Handles.color = oldColor;

                    // 绘制立方体
                    Handles.CubeHandleCap(0, originPosition, Quaternion.identity,
                        pointThreshold + animationWeight * pointCubeSize, EventType.Repaint);

                    // The sphere drawn below for the hovered point uses this color, unless this
                    // call completes the selection and the gray deselect color replaces it.
                    HandlesSetHighlightColor();

                    // 鼠标按住的点
                    if (selectAnimationTime >= selectAnimationTimeMax)
                    {
                        // 可以修改点
                        HandlesSetDeselectColor();


                        selectSplineIndex = i;
                    }
                }

                // 绘制Handles-球体
                Handles.SphereHandleCap(0, originPosition, Quaternion.identity, pointThreshold,
                    EventType.Repaint);
            }

            // 动画时间衰减
            selectAnimationTime = Mathf.Clamp(selectAnimationTime - 0.02f, 0, selectAnimationTimeMax);
        }

        public override void OnInspectorGUI()
        {
            base.OnInspectorGUI();

            EditorGUILayout.LabelField("编辑器功能");

            MacroGUILayout.HorizontalArea(() =>
            {
                //上一个按钮
                if (GUILayout.Button("Last Point"))
                {
                    // Wraps backwards, so from 0 or from -1 (nothing selected) it jumps to the
                    // last point.
                    if (--selectSplineIndex < 0)
                    {
                        selectSplineIndex = script.ralneviaSpline.Count - 1;
                    }
                }

                if (GUILayout.Button("Next Point"))
                {
                    // From -1 this selects the first point. With an empty spline it sets 0, which
                    // the range check in DrawSelectSplinePointSceneGUI then ignores.
                    if (++selectSplineIndex >= script.ralneviaSpline.Count)
                    {
                        selectSplineIndex = 0; //超出循环，选到开始
                    }
                }
            });

            GUILayout.Label("鼠标移动到点上后保持一段时间，直至选中");


            enableFoldout = EditorGUILayout.BeginFoldoutHeaderGroup(enableFoldout, "编辑器功能设置");
            if (enableFoldout)
            {
                // Any integer is accepted here; an out-of-range value just leaves no point with
                // handles.
                selectSplineIndex = EditorGUILayout.IntField("当前选中的项目", selectSplineIndex);
                selectAnimationTimeMax = EditorGUILayout.FloatField("选中项目所需的时间", selectAnimationTimeMax);

                // 编辑器专用属性
                pointCubeSize = EditorGUILayout.FloatField("选中保持指示器尺寸", pointCubeSize);
                EnableMouseSelected = EditorGUILayout.Toggle("启用鼠标选定(防误触)", EnableMouseSelected);
                disablePointOutRange = EditorGUILayout.Toggle("不允许顶点超出范围", disablePointOutRange);
                HandleUseWorldRotation = EditorGUILayout.Toggle("手柄使用世界空间旋转", HandleUseWorldRotation);
                AutoFixColor = EditorGUILayout.Toggle("自动颜色", AutoFixColor);
            }

            EditorGUILayout.EndFoldoutHeaderGroup();

            enableHelperFuncFoldout =
                EditorGUILayout.BeginFoldoutHeaderGroup(enableHelperFuncFoldout, "辅助参数");
            if (enableHelperFuncFoldout)
            {
                MacroGUILayout.HorizontalArea(() =>
                {
                    globalTotalAttachValue =
                        EditorGUILayout.FloatField("同步全局AttachValue", globalTotalAttachValue);
                    MacroGUILayout.Button("同步",
                        () => { SetAllSplineValue(GetAllSpline(), globalTotalAttachValue); },
                        b =>
                        {
                            // Returns b combined with the dialog's result, so the confirmation
                            // dialog is only shown when b is true.
                            return b && EditorUtility.DisplayDialog("要同步全局吗",
                                "同步全局将直接覆盖已有的所有项目，不论其是否有效。",
                                "确定", "取消");
                        });
                });

                MacroGUILayout.HorizontalArea(() =>
                {
                    thisTotalAttachValue = EditorGUILayout.FloatField("同步当前AttachValue", thisTotalAttachValue);
                    // Unlike the global sync, this one passes no confirmation lambda and only
                    // changes the path being inspected.
                    MacroGUILayout.Button("同步",
                        () => { SetSplineValue(script, thisTotalAttachValue); });
                });
            }

            EditorGUILayout.EndFoldoutHeaderGroup();
        }

        /// <summary>
        /// 设置Handles的颜色
        /// </summary>
        private void HandlesSetSelectColor(RectSplinePoint point, int index)
        {
            if (selectSplineIndex == index)
            {
                HandlesSetSelectColor(point);
            }
            else
            {
                HandlesSetDeselectColor(point);
            }
        }

        private void HandlesSetHighlightColor()
        {
            Handles.color = selectColor;
        }

        private void HandlesSetDeselectColor()
        {
            Handles.color = deselectColor;
        }

        private void HandlesSetSelectColor(RectSplinePoint point)
        {
            // HandleColorMix 0.5 stops halfway between the two colors. For example, red (1,0,0,1)
            // becomes (1,0.5,0.5,0.8).
            Handles.color = Color.Lerp(point.Color, selectColor, HandleColorMix);
        }

        private void HandlesSetDeselectColor(RectSplinePoint point)
        {
            Handles.color = Color.Lerp(point.Color, deselectColor, HandleColorMix);
        }

        /// <summary>
        /// 绘制选中的顶点的SceneGUI
        /// </summary>
        private void DrawSelectSplinePointSceneGUI(float handleLineThickness = 4f, float hideHandleDistance = 0.5f)
        {
            // Guards the list index against -1, stale values after points are removed, and values
            // typed into the inspector field.
            if (selectSplineIndex < 0 || selectSplineIndex >= script.ralneviaSpline.Count)
            {
                return;
            }


            var transform = script.transform;

            // 选择的顶点
            RectSplinePoint point = script.ralneviaSpline[selectSplineIndex];

            // 选择的点的世界位置
            Vector3 originPosition = script.GetPointPosition(selectSplineIndex);
            Quaternion originRotation = script.GetPointRotation(selectSplineIndex);

            // Returns the dragged position, or the same position when nothing moved.
            Vector3 newOriginPosition = Handles.PositionHandle(originPosition, originRotation);

            // 控制点的世界空间坐标
            Vector3 startHandlePosition = script.GetStartHandlePosition(selectSplineIndex);
            Vector3 endHandlePosition = script.GetEndHandlePosition(selectSplineIndex);

            Vector2 newPointAnchor = script.TransformWorldToAnchor(newOriginPosition);

            // Clamping each anchor axis to 0..1 turns, for example, (1.3, -0.2) into (1, 0). The
            // world position is then rebuilt from the clamped anchor, so the handles follow the
            // limited point.
            if (disablePointOutRange)
            {
                newPointAnchor.x = Mathf.Clamp01(newPointAnchor.x);
                newPointAnchor.y = Mathf.Clamp01(newPointAnchor.y);
            }

            newOriginPosition = script.TransformPointToWorld(newPointAnchor);

            // 保存当前可修改的点的锚点
            point.PointAnchor = newPointAnchor;

            float zDistance = Vector3.Distance(camera.transform.position, transform.position);

            // With the 0.01 passed from OnSceneGUI and a camera 10 units away, handles closer than
            // 0.1 to the point get no gizmo.
            float hidePointThreshold = zDistance * hideHandleDistance;

            // Shifts a control handle by the point's own movement, so dragging the point carries
            // both handles along. The handle then gets a gizmo only if it is far enough from the
            // point to be grabbed separately.
            Vector3 DrawHandleAtPointWithLOD(Vector3 handlePos)
            {
                // 如果控制点离原点太近，取消渲染
                Vector3 newHandlePos = handlePos + (newOriginPosition - originPosition);
                // A hidden handle still follows the point's move, so its offset from the point
                // stays the same.
                if (Vector3.Distance(handlePos, originPosition) < hidePointThreshold)
                {
                    // 获取新位置
                    return newHandlePos;
                }

                // 否则正常渲染
                return Handles.PositionHandle(newHandlePos,
                    HandleUseWorldRotation ? Quaternion.identity : originRotation);
            }

            Vector3 newStartHandlePosition = DrawHandleAtPointWithLOD(startHandlePosition);
            Vector3 newEndHandlePosition = DrawHandleAtPointWithLOD(endHandlePosition);
            HandlesSetSelectColor(point);

            // 绘制Handle线条
            Handles.DrawLine(originPosition, newStartHandlePosition, handleLineThickness);
            Handles.DrawLine(originPosition, newEndHandlePosition, handleLineThickness);

            // 计算操作后新控制点的世界空间位置
            point.StartHandle = script.TransformWorldToAnchor(newStartHandlePosition);
            point.EndHandle = script.TransformWorldToAnchor(newEndHandlePosition);

            // 应用脚本中的点
            Undo.RecordObject(script, "Move Spline Point");
            script.ralneviaSpline[selectSplineIndex] = point;
        }

        private Quaternion GetSafeRotation(Quaternion q)
        {
            // A quaternion with all four parts zero is no valid rotation, so identity is returned
            // in its place.
            if (q.w == 0 && q.x == 0 && q.y == 0 && q.z == 0) return Quaternion.identity;
            return q;
        }

        private IEnumerable<RalneviaRectSplinePath> GetAllSpline()
        {
            // FindObjectsByType skips inactive objects by default, so paths on disabled objects
            // are not synced.
            return GameObject.FindObjectsByType<RalneviaRectSplinePath>(FindObjectsSortMode.InstanceID);
        }

        private void SetAllSplineValue(IEnumerable<RalneviaRectSplinePath> splines, float value)
        {
            splines.ForEachDo(spline => { SetSplineValue(spline, value); });
        }

        private void SetSplineValue(RalneviaRectSplinePath spline, float value)
        {
            // One Undo record covers every point changed below. Each point is read, changed, and
            // assigned back to its index.
            Undo.RecordObject(spline, "Sync AttachValue");
            // 读取该项目的所有点
            for (int i = 0; i < spline.ralneviaSpline.Count; i++)
            {
                // 保存这个点
                var point = spline.ralneviaSpline[i];
                // 修改这个点
                point.AttachValue = value;
                // 写入
                spline.ralneviaSpline[i] = point;
            }
        }
    }
}
