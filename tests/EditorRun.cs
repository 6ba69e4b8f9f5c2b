// Runs the start's commands in one temporary project directory and returns what they print.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEditor;
using UnityEngine;

static class EditorRun
{
    public static readonly string Project = Directory.CreateTempSubdirectory("ralnevia").FullName;
    public static readonly string LoadOutput;

    static EditorRun()
    {
        Environment.CurrentDirectory = Project;
        var w = new StringWriter();
        new Session(w);
        LoadOutput = w.ToString();
    }

    /// <summary>
    /// Each step is a command line, or an action run between commands.
    /// </summary>
    public static string Run(params object[] commands)
    {
        foreach (var window in EditorWindow.OpenWindows.ToList())
        {
            window.Close();
        }
        HostInput.Clear();
        var w = new StringWriter();
        var session = new Session(w);
        foreach (var c in commands)
        {
            if (c is Action step)
            {
                step();
            }
            else
            {
                session.Execute((string)c);
            }
        }
        return w.ToString();
    }

    /// <summary>
    /// Opens the target's editor as the host does, without drawing it.
    /// </summary>
    public static Editor Open(Component target)
    {
        var editor = Editor.CreateEditor(target, Editor.FindEditorType(target.GetType()));
        Call(editor, "OnEnable");
        return editor;
    }

    /// <summary>
    /// Calls one of the editor's Unity messages, with the scene view's camera current for OnSceneGUI.
    /// </summary>
    public static void Call(Editor editor, string message)
    {
        Camera.current = message == "OnSceneGUI" ? SceneView.lastActiveSceneView.camera : null;
        editor.GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, null);
        Camera.current = null;
    }
}
