// Stand-in for the Unity engine: not part of Unity's API. The host's queued input
// (clicks, typed text, handle moves, dialog answers) and the trace of each GUI control.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class HostInput
    {
        /// <summary>Where control trace lines go (one line per control).</summary>
        public static Action<string> Trace = Console.WriteLine;

        static readonly List<string> clicks = new List<string>();
        static readonly List<KeyValuePair<string, string>> typed = new List<KeyValuePair<string, string>>();
        static readonly Queue<Vector3> handles = new Queue<Vector3>();
        static readonly Queue<bool> dialogs = new Queue<bool>();
        static readonly Dictionary<string, int> seen = new Dictionary<string, int>();
        static int unlabelled;

        /// <summary>Mouse position the host reports in GUI/Scene space.</summary>
        public static Vector2 MousePosition;

        public static void QueueClick(string label) => clicks.Add(label);
        public static void QueueType(string label, string text) => typed.Add(new KeyValuePair<string, string>(label, text));
        public static void QueueHandle(Vector3 position) => handles.Enqueue(position);
        public static void QueueDialog(bool yes) => dialogs.Enqueue(yes);

        /// <summary>Starts one GUI pass: label occurrence counters start again.</summary>
        public static void BeginPass() { seen.Clear(); unlabelled = 0; }

        /// <summary>Names this control: "label" for the first with that label, "label#2" for the second, "#N" for the Nth unlabelled.</summary>
        public static string Name(string label)
        {
            if (string.IsNullOrEmpty(label)) return "#" + (++unlabelled);
            seen.TryGetValue(label, out int n);
            seen[label] = ++n;
            return n == 1 ? label : label + "#" + n;
        }

        /// <summary>True once when a click queued for this control name (or plain label for the first occurrence) is consumed.</summary>
        public static bool Clicked(string name)
        {
            int i = clicks.IndexOf(name);
            if (i < 0) return false;
            clicks.RemoveAt(i);
            return true;
        }

        /// <summary>Text queued for this control name, consumed once.</summary>
        public static bool Typed(string name, out string text)
        {
            int i = typed.FindIndex(p => p.Key == name);
            text = i < 0 ? null : typed[i].Value;
            if (i >= 0) typed.RemoveAt(i);
            return i >= 0;
        }

        public static bool NextHandle(out Vector3 position)
        {
            bool any = handles.Count > 0;
            position = any ? handles.Dequeue() : default;
            return any;
        }

        /// <summary>The next queued dialog answer; false (cancel) when none is queued.</summary>
        public static bool NextDialog() => dialogs.Count > 0 && dialogs.Dequeue();

        public static void Clear() { clicks.Clear(); typed.Clear(); handles.Clear(); dialogs.Clear(); BeginPass(); }
    }
}
