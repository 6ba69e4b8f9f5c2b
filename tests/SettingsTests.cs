/*
 * Checks the registration settings window and the play-mode state trackers. The first test reads
 * the output EditorRun captured when its static constructor loaded the project, and the others
 * open the settings window or run play and stop. Both the NorreTor and the RalneviaLibrary
 * play-mode classes are checked for the same resulting state.
 */
using System.IO;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void AtLoadTheRecordIsCreatedBothClassesWarnAndTheWindowShowsUnverified()
    {
        Assert.True(File.Exists(Path.Combine(EditorRun.Project, "RalneviaConfig.bin")));
        // Splitting on the text and subtracting one counts how often it appears: exactly two
        // warnings, one from each class.
        Assert.Equal(2, EditorRun.LoadOutput.Split("[Warning] 当前用户未授权").Length - 1);
        var output = EditorRun.Run("menu RalneviaLibrary/Ralnevia Setting", "gui");
        Assert.Contains("label Ralnevia<size=22>未验证</size>", output);
        Assert.Contains("button 验证注册码", output);
    }

    [Fact]
    public void TheStoredCodeIsExpiredAndAnEmptyCodeIsInvalid()
    {
        var output = EditorRun.Run("menu RalneviaLibrary/Ralnevia Setting", "click 生成注册码", "gui", "click 验证注册码", "gui");
        // The generated code appears in the text area exactly as the stored record file holds it.
        Assert.Contains("textarea #1 = " + File.ReadAllText(Path.Combine(EditorRun.Project, "RalneviaConfig.bin")), output);
        Assert.Contains("[Error] 给定的注册码已经失效！", output);

        // This types a literal pair of quote marks into the field, and that code must be rejected
        // as invalid.
        output = EditorRun.Run("menu RalneviaLibrary/Ralnevia Setting", "type #1 \"\"", "gui", "click 验证注册码", "gui");
        Assert.Contains("[Error] 无效的注册码！", output);
    }

    [Fact]
    public void PlayAndStopLogEachStateFromBothClassesAndSetTheirFlags()
    {
        var output = EditorRun.Run("play", "stop");
        Assert.Equal(2, output.Split("[Log] >>>>>>> EnteredPlayMode <<<<<<<").Length - 1);
        Assert.Equal(2, output.Split("[Log] >>>>>>> EnteredEditMode <<<<<<<").Length - 1);
#pragma warning disable CS0618
        Assert.Equal(UnityEditor.PlayModeStateChange.EnteredEditMode, NorreTor.EditorPlayMode.PlayModeState);
        Assert.True(!NorreTor.EditorPlayMode.IsPlayMode && NorreTor.EditorPlayMode.IsEditorMode);
#pragma warning restore CS0618
        Assert.Equal(UnityEditor.PlayModeStateChange.EnteredEditMode, RalneviaLibrary.Runtime.Type.EditorPlayMode.PlayModeState);
        Assert.True(!RalneviaLibrary.Runtime.Type.EditorPlayMode.IsPlayMode && RalneviaLibrary.Runtime.Type.EditorPlayMode.IsEditorMode);
    }
}
