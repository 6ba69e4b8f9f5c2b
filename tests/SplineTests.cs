/*
 * Exercises the spline path inspectors through EditorRun's inspect command. That command creates
 * the component from JSON, runs its inspector and scene GUI, and prints handles, gizmos and undo
 * names. Afterwards each test takes the component it just created as the last one
 * FindObjectsOfType returns, and checks the point data written back. Mouse, handle, dialog and
 * Action steps set up the hover, drag and prompt cases.
 */
using System;
using System.Linq;
using NorreTor.RalneviaComponent;
using RalneviaLibrary.Runtime.RalneviaComponent;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SplineTests
{
    /// <summary>
    /// Three world-space points for the plain path. RectPoints gives two points by PointAnchor
    /// instead.
    /// </summary>
    const string ThreePoints = "{\"ralneviaSpline\":{\"Points\":[{\"Point\":{\"x\":0,\"y\":0,\"z\":0}},{\"Point\":{\"x\":1,\"y\":0,\"z\":0}},{\"Point\":{\"x\":2,\"y\":1,\"z\":0}}]}}";
    const string RectPoints = "{\"ralneviaSpline\":{\"Points\":[{\"PointAnchor\":{\"x\":0.25,\"y\":0.5}},{\"PointAnchor\":{\"x\":0.75,\"y\":0.5}}]}}";

    [Fact]
    public void LastAndNextWrapAndAHandleMoveWritesBackTheSelectedPoint()
    {
        // Last Point from the first point wraps to point 2, which puts the handle at (2, 1, 0);
        // Next Point then wraps back to point 0. The handle move writes (5, 5, 0) into point 0 and
        // leaves point 2 untouched.
        var output = EditorRun.Run("inspect RalneviaSplinePath " + ThreePoints, "click Last Point", "gui", "click Next Point", "handle 5,5,0", "gui");
        Assert.Contains("handles position (2.00, 1.00, 0.00)\n", output.Replace("\r", ""));
        var path = Object.FindObjectsOfType<RalneviaSplinePath>().Last();
        Assert.Equal(new Vector3(5, 5, 0), path.ralneviaSpline[0].Point);
        Assert.Equal(new Vector3(2, 1, 0), path.ralneviaSpline[2].Point);
        // The unselected point 1 is drawn as a sphere.
        Assert.Contains("handles sphere (1.00, 0.00, 0.00)", output);
        Assert.Contains("undo: Move Spline Point", output);
    }

    [Fact]
    public void ALocalPathOffTheOriginKeepsAHiddenHandleOnItsPoint()
    {
        const string onePoint = "{\"ralneviaSpline\":{\"Points\":[{\"Point\":{\"x\":0,\"y\":0,\"z\":0}}]}}";
        // The Action moves the path's transform to (1, 0, 0) after it is created and before the
        // next click. The point's StartHandle must still equal its Point afterwards.
        EditorRun.Run("inspect RalneviaSplinePath " + onePoint, (Action)(() => Object.FindObjectsOfType<RalneviaSplinePath>().Last().transform.position = new Vector3(1, 0, 0)), "click Next Point", "gui");
        var point = Object.FindObjectsOfType<RalneviaSplinePath>().Last().ralneviaSpline[0];
        Assert.Equal(point.Point, point.StartHandle);
    }

    [Fact]
    public void OctreeStatisticsCountTheBakedPointsAndAnEmptyPathWarns()
    {
        // Two points are appended to make five. The steps enable octree debugging, turn on
        // drawing, rebake, wait 0.2 and run gui passes so that the statistics and gizmos are
        // printed.
        var output = EditorRun.Run("inspect RalneviaSplinePath " + ThreePoints.Replace("]}}", ",{\"Point\":{\"x\":3,\"y\":1,\"z\":0}},{\"Point\":{\"x\":4,\"y\":2,\"z\":1}}]}}"),
            "click 启用八叉树调试", "gui", "click 启用绘制", "click 重新烘焙八叉树调试", "gui", "wait 0.2", "gui", "gui");
        // Only the text after the last gui command is searched, so the wire cube has to be drawn
        // in that final pass.
        Assert.Contains("gizmo wirecube", output.Substring(output.LastIndexOf("> gui")));
        // Five baked points give nine octree nodes in total.
        Assert.Contains("总节点数: 9", output);
        Assert.Contains("总对象数: 5", output);
        // A path created without JSON has nothing baked, so its inspector shows the prompt to run
        // BakePoint.
        Assert.Contains("请先执行BakePoint以生成八叉树", EditorRun.Run("inspect RalneviaSplinePath"));
    }

    [Fact]
    public void RectPathSelectsByHoverMovesToAnAnchorAndSyncsAttachValue()
    {
        // The hover, leave and return steps decide which point is selected. The handle move then
        // has to land on point 1, as anchor (0.6, 0.7), and leave point 0 where it was.
        var output = EditorRun.Run("inspect RalneviaRectSplinePath " + RectPoints, "mouse 25,0", "gui 10", "mouse 1000,1000", "gui 200", "mouse 25,0", "gui 80", "handle 10,20,0", "gui");
        Assert.Contains("undo: Move Spline Point", output);
        var path = Object.FindObjectsOfType<RalneviaRectSplinePath>().Last();
        Assert.Equal(new Vector2(0.6f, 0.7f), path.ralneviaSpline[1].PointAnchor);
        Assert.Equal(new Vector2(0.25f, 0.5f), path.ralneviaSpline[0].PointAnchor);

        // On a second path, the current sync sets 2 on that path only. The global sync with 7 is
        // answered no in the dialog, so the earlier path keeps AttachValue 0.
        output = EditorRun.Run("inspect RalneviaRectSplinePath " + RectPoints, "mouse 1000,1000", "click 辅助参数", "gui",
            "type 同步当前AttachValue 2", "click 同步#2", "gui", "type 同步全局AttachValue 7", "click 同步", "dialog no", "gui");
        Assert.Contains("undo: Sync AttachValue", output);
        var other = Object.FindObjectsOfType<RalneviaRectSplinePath>().Last();
        Assert.All(other.ralneviaSpline.Points, p => Assert.Equal(2, p.AttachValue));
        Assert.Equal(0, path.ralneviaSpline[0].AttachValue);
        // Answering yes applies the global value of 7 to every point of every path.
        EditorRun.Run("inspect RalneviaRectSplinePath " + RectPoints, "click 同步", "dialog yes", "gui");
        Assert.All(Object.FindObjectsOfType<RalneviaRectSplinePath>().SelectMany(p => p.ralneviaSpline.Points), p => Assert.Equal(7, p.AttachValue));
    }

    [Fact]
    public void RectPathSceneDrawsBeforeItsInspectorHasFoundACamera()
    {
        EditorRun.Run("inspect RalneviaRectSplinePath " + RectPoints);
        // Open runs only OnEnable, so OnSceneGUI is called before any inspector pass, and it must
        // not throw.
        var editor = EditorRun.Open(Object.FindObjectsOfType<RalneviaRectSplinePath>().Last());
        Assert.Null(Record.Exception(() => EditorRun.Call(editor, "OnSceneGUI")));
    }
}
