/*
 * Covers the editor tools: creating and merging texture arrays, the hierarchy toggle menu,
 * ExternalFile's resource lookup, the movement controller inspector, the component statistics
 * editor and MacroGUILayout.DrawCustomProperties. Most tests go through EditorRun's menu, select
 * and inspect commands, while the others call static APIs directly against the project directory
 * that EditorRun makes current. The tests share files such as ArrayPath and the Render folder.
 * They depend on the assembly-wide setting that turns off parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using NorreTor.EditorForm;
using NorreTor.MacroLibrary;
using RalneviaLibrary.Runtime.Hierarchy;
using RalneviaLibrary.Runtime.PlayerController;
using UnityEditor;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ToolsTests
{
    /// <summary>
    /// Both texture array menu items save to this asset path, so each test reads its result from
    /// here.
    /// </summary>
    const string ArrayPath = "Assets/Example2DTextureArray.asset";

    [Fact]
    public void CreateTextureArraySavesThreeOpaqueSlicesOf32By32()
    {
        EditorRun.Run("menu Tools/2DTextureHelp/Create2DTextureArray");
        var array = AssetDatabase.LoadAssetAtPath<Texture2DArray>(ArrayPath);
        Assert.Equal((32, 32, 3), (array.width, array.height, array.depth));
        for (int i = 0; i < 3; i++)
        {
            // Each slice holds one distinct colour, and that colour has alpha 1.
            Assert.Single(array.GetPixels(i).Distinct(), c => c.a == 1);
        }
    }

    [Fact]
    public void ConvertBytesToColorsReadsTheTopLevelOfMipmappedAndFloatTextures()
    {
        // The third colour has alpha 0, so a conversion that dropped alpha would fail. new
        // Texture2D(2, 2) builds a mip chain, so this checks that only the top level is read.
        var colors = new[] { new Color(1, 0, 0, 1), new Color(0, 1, 0, 1), new Color(0, 0, 1, 0), new Color(1, 1, 1, 1) };
        var mipmapped = new Texture2D(2, 2);
        mipmapped.SetPixels(colors);
        Assert.Equal(colors, Macro2DTextureArray.ConvertBytesToColors(mipmapped));
        var floats = new Texture2D(2, 2, TextureFormat.RGBAFloat, false);
        floats.SetPixels(colors);
        Assert.Equal(colors, Macro2DTextureArray.ConvertBytesToColors(floats));
    }

    [Fact]
    public void MergeSavesTheSelectedImagesAsAppliedSlicesAndNeedsASelection()
    {
        // An empty select clears the selection. The existing asset is deleted so that the absence
        // check below means the merge saved nothing.
        var output = EditorRun.Run("select");
        if (File.Exists(ArrayPath))
        {
            File.Delete(ArrayPath);
        }
        output = EditorRun.Run("menu Tools/2DTextureHelp/MergeSelect2DTextureToArray");
        Assert.Contains("[Error] 没有选中纹理目标", output);
        Assert.False(File.Exists(ArrayPath));

        // Each image's top row is its own colour and its bottom row is blue.
        WritePng("a.png", 255, 0, 0);
        WritePng("b.png", 0, 255, 0);
        EditorRun.Run("select a.png b.png", "menu Tools/2DTextureHelp/MergeSelect2DTextureToArray");
        var array = AssetDatabase.LoadAssetAtPath<Texture2DArray>(ArrayPath);
        Assert.Equal(2, array.depth);
        Assert.Equal(AssetDatabase.LoadAssetAtPath<Texture2D>("a.png").GetPixels(), array.GetPixels(0));
        // Unity's GetPixels starts at the bottom-left, so index 3 of a 2×2 slice is the top-right
        // pixel, which is green in b.png.
        Assert.Equal(new Color(0, 1, 0, 1), array.GetPixels(1)[3]);
    }

    static void WritePng(string path, byte r, byte g, byte b)
    {
        using var file = File.Create(path);
        // Rows are written top first: two pixels in the given colour, then two blue pixels, each
        // as RGBA bytes.
        new StbImageWriteSharp.ImageWriter().WritePng(new byte[] { r, g, b, 255, r, g, b, 255, 0, 0, 255, 255, 0, 0, 255, 255 }, 2, 2, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, file);
    }

    [Fact]
    public void HierarchyMenuFlipsTheFlagAndCheckMarkAndTheRowCallbackIsRegistered()
    {
        const string menu = "menu RalneviaLibrary/Hierarchy/HierarchyUIRaycastStateSign";
        const string checkMark = "menu checked: RalneviaLibrary/Hierarchy/HierarchyUIRaycastStateSign = ";
        var output = EditorRun.Run(menu);
        // A callback declared by a type named Hierarchy must be on the hierarchy row event once
        // the menu has run.
        Assert.Contains(EditorApplication.hierarchyWindowItemOnGUI.GetInvocationList(), d => d.Method.DeclaringType.Name == "Hierarchy");
        // The flag is read with the same default of true, so the printed check mark can be
        // compared with it; the second run must flip both.
        bool flag = EditorPrefs.GetBool("HierarchyRaycastTargetSign_Enabled", true);
        Assert.EndsWith(checkMark + flag + "\n", output.Replace("\r", ""));
        output = EditorRun.Run(menu);
        Assert.Equal(!flag, EditorPrefs.GetBool("HierarchyRaycastTargetSign_Enabled", true));
        Assert.EndsWith(checkMark + !flag + "\n", output.Replace("\r", ""));
    }

    [Fact]
    public void ExternalFileFindsAssetsBySuffixAndReportsEachMissingCase()
    {
        // The suffix matches with or without a leading dot and in either case.
        Assert.True(ExternalFile.GetFileType("png", out var type) && type == typeof(Texture));
        Assert.True(ExternalFile.GetFileType(".PNG", out type) && type == typeof(Texture));
        Assert.False(ExternalFile.GetFileType(".txt", out type));

        // The lookup is run once for each failure in turn: the folder missing, the file missing,
        // the name not matching and the type not matching.
        var render = Path.Combine(EditorRun.Project, ExternalFile.ThisMaterial);
        Assert.Contains("目录不存在", ExternalFile.ReadFileInResources<Material>("Render", "Point", out var obj).message);
        Directory.CreateDirectory(render);
        Assert.Contains("文件不存在", ExternalFile.ReadFileInResources<Material>("Render", "Point", out obj).message);
        File.WriteAllText(Path.Combine(render, "Point.mat"), "%YAML 1.1");
        Assert.Contains("没有匹配的文件项目", ExternalFile.ReadFileInResources<Material>("Render", "Line", out obj).message);
        // Asking for a Texture2D where only a .mat file exists gives the no-match message.
        Assert.Equal("读取文件失败，没有匹配的文件项目", ExternalFile.ReadFileInResources<Texture2D>("Render", "Point", out obj).message);
        ExternalFile.ReadFileInResources<Material>("Render", "Point", out obj);
        Assert.IsType<Material>(obj);

        // The bulk read returns one entry per matching file, and its object is the same instance
        // that the single read loaded.
        var all = ExternalFile.ReadFilesInResources<Material>("Render").ToList();
        Assert.Single(all);
        Assert.Equal("读取成功", all[0].log.message);
        Assert.Same(obj, all[0].loadObj);
    }

    [Fact]
    public void MovementInspectorCreatesTheChosenModeAndWritesIgnoreTimeScale()
    {
        // The default mode is WalkMovement at index 0. Clicking the toggle writes IgnoreTimeScale
        // under its own undo name.
        var output = EditorRun.Run("inspect RalneviaLibrary.Runtime.PlayerController.RalneviaCharactorMovementController", "click 忽略时间伸缩", "gui");
        Assert.Contains("popup 角色控制器模式 = 0 [WalkMovement]", output);
        Assert.Contains("RalneviaCharactorMovementController.Movement =  (WalkMovement)", output);
        Assert.Contains("RalneviaCharactorMovementController.IgnoreTimeScale = True", output);
        Assert.Contains("undo: 忽略时间伸缩", output);
    }

    /// <summary>
    /// A MovementMode subclass from the test assembly, used to check that the inspector lists modes
    /// from other assemblies.
    /// </summary>
    public class RunMovement : MovementMode
    {
    }

    [Fact]
    public void MovementInspectorKeepsAModeFromAnotherAssembly()
    {
        var controller = new GameObject("runner").AddComponent<RalneviaCharactorMovementController>();
        controller.Movement = ScriptableObject.CreateInstance<RunMovement>();
        // The Action opens the editor and draws its inspector directly. The popup must then list
        // RunMovement at index 1, and the controller must keep its existing mode.
        var output = EditorRun.Run((Action)(() => EditorRun.Open(controller).OnInspectorGUI()));
        Assert.Contains("popup 角色控制器模式 = 1 [WalkMovement, RunMovement]", output);
        Assert.IsType<RunMovement>(controller.Movement);
    }

    [Fact]
    public void ComponentStatisticsOpensItsOwnInspector()
    {
        var output = EditorRun.Run("inspect ComponentStatisticsManagement");
        Assert.Contains("editor: ComponentStatisticsManagementEditor for ComponentStatisticsManagement", output);
    }

    public class Settings
    {
        public float speed = 1;
        public string title = "a";
        public bool on;
        /// <summary>
        /// A LayerMask of 1 starts with only layer 0 set.
        /// </summary>
        public LayerMask layers = 1;
    }

    [Fact]
    public void DrawCustomPropertiesWritesBackEachPublicFieldAndMarksTheObjectDirty()
    {
        var settings = new Settings();
        var owner = ScriptableObject.CreateInstance<ScriptableObject>();
        owner.name = "owner";
        // Input is queued by field label, and the console is redirected so that the dirty trace
        // written during drawing can be captured.
        HostInput.Clear();
        HostInput.QueueType("speed", "2.5");
        HostInput.QueueType("title", "b");
        HostInput.QueueClick("on");
        HostInput.QueueType("layers", "9");
        var trace = new StringWriter();
        var console = System.Console.Out;
        System.Console.SetOut(trace);
        // GUI.changed is reset first, so any dirty mark has to come from the queued edits.
        GUI.changed = false;
        try
        {
            MacroGUILayout.DrawCustomProperties(settings, owner);
        }
        finally
        {
            System.Console.SetOut(console);
        }
        Assert.Equal((2.5f, "b", true, 17), (settings.speed, settings.title, settings.on, settings.layers.value));
        Assert.Contains("dirty: owner", trace.ToString());
    }
}
