/*
 * Drives property drawers through EditorRun's drawer command, which takes a type name and an
 * optional JSON value and prints the drawn controls, then a value line. Most tests click or type,
 * run one more gui pass and read the final value line to see what the drawer wrote back. The last
 * test calls TextBlockBuilderDrawer.OnGUI directly, with input queued in HostInput, to cover a
 * field that holds null.
 */
using System.Linq;
using Host;
using NorreTor.MacroLibrary;
using UnityEditor;
using UnityEngine;
using Xunit;

public class DrawerTests
{
    [Fact]
    public void Bool3ShowsItsBitsAndATogglePacksItsBit()
    {
        // axis 5 is binary 101, so the X and Z toggles start on and Y starts off; clicking toggle
        // #2 sets the Y bit, and 5 | 2 = 7.
        var output = EditorRun.Run("drawer Bool3 {\"axis\":5}", "click #2", "gui");
        Assert.Contains("label X\ntoggle #1 = True\nlabel Y\ntoggle #2 = False\nlabel Z\ntoggle #3 = True\nvalue = {axis=5}", output);
        Assert.EndsWith("value = {axis=7}\n", output.Replace("\r", ""));
    }

    [Fact]
    public void BoolnShowsOneToggleAFlagAndSetsOnlyItsBit()
    {
        // With length 40 the last toggle is #40 and there is no #41. Toggle #34 is bit 33, which
        // lands in the second element as 1 << 1 = 2, while the first element keeps its 1.
        var output = EditorRun.Run("drawer Booln {\"length\":40,\"boolean\":[1,0]}", "click #34", "gui");
        Assert.Contains("toggle #40 = False", output);
        Assert.DoesNotContain("toggle #41", output);
        Assert.EndsWith("value = {boolean=[1, 2], length=40}\n", output.Replace("\r", ""));
    }

    [Fact]
    public void ColorPairWritesBackItsPositionAndColour()
    {
        // The position goes into #1 as a number, and the colour goes into #2 as comma-separated
        // r,g,b,a.
        var output = EditorRun.Run("drawer ColorPair", "type #1 0.25", "type #2 1,0.5,0,1", "gui");
        Assert.EndsWith("value = {x=0.25, color={r=1, g=0.5, b=0, a=1}}\n", output.Replace("\r", ""));
    }

    [Fact]
    public void GradientDrawsWithThreePairsAndLeavesThemAsTheyAre()
    {
        // Only the first pair has a colour, so the expected value shows the other two with
        // all-zero colours that the drawer leaves as they are.
        const string three = "{\"colorGradient\":[{\"x\":0,\"color\":{\"r\":1,\"g\":0,\"b\":0,\"a\":1}},{\"x\":0.5},{\"x\":1}]}";
        var output = EditorRun.Run("drawer LinearColorGradient " + three, "gui");
        Assert.DoesNotContain("error:", output);
        Assert.Contains("button Select Color", output);
        Assert.EndsWith("value = {colorGradient=[{x=0, color={r=1, g=0, b=0, a=1}}, {x=0.5, color={r=0, g=0, b=0, a=0}}, {x=1, color={r=0, g=0, b=0, a=0}}]}\n", output.Replace("\r", ""));
        // Counts the 32×2 textures before the click, so that the check below can show Select Color
        // creates exactly one more.
        int sliders = Object.FindObjectsOfType<Texture2D>().Count(t => t.width == 32 && t.height == 2);
        // The single pair has no colour, and Select Color writes red into it; two gui passes let
        // that write show up in the value.
        output = EditorRun.Run("drawer LinearColorGradient {\"colorGradient\":[{\"x\":0.5}]}", "click Select Color", "gui", "gui");
        Assert.EndsWith("value = {colorGradient=[{x=0.5, color={r=1, g=0, b=0, a=1}}]}\n", output.Replace("\r", ""));
        Assert.Equal(sliders + 1, Object.FindObjectsOfType<Texture2D>().Count(t => t.width == 32 && t.height == 2));
    }

    [Fact]
    public void TextBlockBuilderTypesWhenCollapsedKeepsOnBadTextAndAddsAndDeletesWhenExpanded()
    {
        // Well-formed rich text is stored. The unbalanced "<b>bad" is typed next, but the field
        // still shows the earlier text and the value still holds one TextBlock.
        var output = EditorRun.Run("drawer TextBlockBuilder", "type #1 <b>hi</b>", "gui", "type #1 <b>bad", "gui", "gui");
        Assert.EndsWith("textarea #1 = <b>hi</b>\nvalue = {contents=[ (TextBlock)]}\n", output.Replace("\r", ""));
        Assert.Contains("undo: Edit TextBlockBuilder", output);
        // Clicking the TextBlockBuilder label expands the drawer, and that is where the Add and
        // Delete buttons appear.
        output = EditorRun.Run("drawer TextBlockBuilder", "type #1 hi", "gui", "click TextBlockBuilder", "gui", "click Add", "gui", "gui");
        Assert.Contains("object Element 1", output);
        output = EditorRun.Run("drawer TextBlockBuilder", "type #1 hi", "gui", "click TextBlockBuilder", "gui", "click Delete", "gui", "gui");
        Assert.EndsWith("value = {contents=[]}\n", output.Replace("\r", ""));
    }

    [Fact]
    public void TextBlockBuilderTypedIntoANullFieldGetsANewBuilder()
    {
        // The holder's value field starts null. m_FieldInfo is set by hand because this drawer is
        // built outside the host.
        var holder = ScriptableObject.CreateInstance<Session.DrawerHolder>();
        var drawer = new TextBlockBuilderDrawer { m_FieldInfo = typeof(Session.DrawerHolder).GetField("value") };
        // The typing is queued for field #1 inside a new pass before OnGUI runs, so that the
        // drawer reads it during that call.
        HostInput.BeginPass();
        HostInput.QueueType("#1", "hi");
        drawer.OnGUI(new Rect(0, 0, 300, 22), new SerializedObject(holder).FindProperty("value"), new GUIContent("text"));
        Assert.Equal("hi", holder.value.ToString());
    }
}
