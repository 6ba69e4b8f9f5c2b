// Runs the start's commands in one temporary project directory and returns what they print.
using System;
using System.IO;
using System.Linq;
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

    public static string Run(params string[] commands)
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
            session.Execute(c);
        }
        return w.ToString();
    }
}
