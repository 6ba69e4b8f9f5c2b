using System.Linq;
using RalneviaLibrary.Runtime.RalneviaComponent;
using UnityEngine;
using Xunit;

public class SplineTests
{
    const string ThreePoints = "{\"ralneviaSpline\":{\"Points\":[{\"Point\":{\"x\":0,\"y\":0,\"z\":0}},{\"Point\":{\"x\":1,\"y\":0,\"z\":0}},{\"Point\":{\"x\":2,\"y\":1,\"z\":0}}]}}";
    const string RectPoints = "{\"ralneviaSpline\":{\"Points\":[{\"PointAnchor\":{\"x\":0.25,\"y\":0.5}},{\"PointAnchor\":{\"x\":0.75,\"y\":0.5}}]}}";

    [Fact]
    public void LastAndNextWrapAndAHandleMoveWritesBackTheSelectedPoint()
    {
        var output = EditorRun.Run("inspect RalneviaSplinePath " + ThreePoints, "click Last Point", "gui", "click Next Point", "handle 5,5,0", "gui");
        Assert.Contains("handles position (2.00, 1.00, 0.00)\n", output.Replace("\r", ""));
        var path = Object.FindObjectsOfType<RalneviaSplinePath>().Last();
        Assert.Equal(new Vector3(5, 5, 0), path.ralneviaSpline[0].Point);
        Assert.Equal(new Vector3(2, 1, 0), path.ralneviaSpline[2].Point);
        Assert.Contains("handles sphere (1.00, 0.00, 0.00)", output);
    }

    [Fact]
    public void OctreeStatisticsCountTheBakedPointsAndAnEmptyPathWarns()
    {
        var output = EditorRun.Run("inspect RalneviaSplinePath " + ThreePoints.Replace("]}}", ",{\"Point\":{\"x\":3,\"y\":1,\"z\":0}},{\"Point\":{\"x\":4,\"y\":2,\"z\":1}}]}}"),
            "click 启用八叉树调试", "gui", "click 重新烘焙八叉树调试", "gui");
        Assert.Contains("总节点数: 9", output);
        Assert.Contains("总对象数: 5", output);
        Assert.Contains("请先执行BakePoint以生成八叉树", EditorRun.Run("inspect RalneviaSplinePath"));
    }

    [Fact]
    public void RectPathSelectsByHoverMovesToAnAnchorAndSyncsAttachValue()
    {
        var output = EditorRun.Run("inspect RalneviaRectSplinePath " + RectPoints, "mouse 25,0", "gui 80", "handle 10,20,0", "gui");
        var path = Object.FindObjectsOfType<RalneviaRectSplinePath>().Last();
        Assert.Equal(new Vector2(0.6f, 0.7f), path.ralneviaSpline[1].PointAnchor);
        Assert.Equal(new Vector2(0.25f, 0.5f), path.ralneviaSpline[0].PointAnchor);

        EditorRun.Run("inspect RalneviaRectSplinePath " + RectPoints, "mouse 1000,1000", "click 辅助参数", "gui",
            "type 同步当前AttachValue 2", "click 同步#2", "gui", "type 同步全局AttachValue 7", "click 同步", "dialog no", "gui");
        var other = Object.FindObjectsOfType<RalneviaRectSplinePath>().Last();
        Assert.All(other.ralneviaSpline.Points, p => Assert.Equal(2, p.AttachValue));
        Assert.Equal(0, path.ralneviaSpline[0].AttachValue);
        EditorRun.Run("inspect RalneviaRectSplinePath " + RectPoints, "click 同步", "dialog yes", "gui");
        Assert.All(Object.FindObjectsOfType<RalneviaRectSplinePath>().SelectMany(p => p.ralneviaSpline.Points), p => Assert.Equal(7, p.AttachValue));
    }
}
