// Stand-in for the Unity engine: not part of Unity's API. The host's queued input
// (clicks, typed text, handle moves, dialog answers) and the trace of each GUI control.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class HostInput
    {
        /// <summary>
        /// Where control trace lines go (one line per control).
        /// </summary>
        public static Action<string> Trace = Console.WriteLine;

        static readonly List<string> clicks = new List<string>();
        static readonly List<KeyValuePair<string, string>> typed = new List<KeyValuePair<string, string>>();
        static readonly Queue<Vector3> handles = new Queue<Vector3>();
        static readonly Queue<bool> dialogs = new Queue<bool>();
        static readonly Dictionary<string, int> seen = new Dictionary<string, int>();
        static int unlabelled;

        /// <summary>
        /// Mouse position the host reports in GUI/Scene space.
        /// </summary>
        public static Vector2 MousePosition;

        public static void QueueClick(string label) => clicks.Add(label);
        public static void QueueType(string label, string text) => typed.Add(new KeyValuePair<string, string>(label, text));
        public static void QueueHandle(Vector3 position) => handles.Enqueue(position);
        public static void QueueDialog(bool yes) => dialogs.Enqueue(yes);

        /// <summary>
        /// Starts one GUI pass: label occurrence counters start again.
        /// </summary>
        public static void BeginPass()
        {
            seen.Clear();
            unlabelled = 0;
        }

        /// <summary>
        /// Names this control: "label" for the first with that label, "label#2" for the second, "#N" for the Nth unlabelled.
        /// </summary>
        public static string Name(string label)
        {
            if (string.IsNullOrEmpty(label))
            {
                return "#" + (++unlabelled);
            }
            seen.TryGetValue(label, out int n);
            seen[label] = ++n;
            return n == 1 ? label : label + "#" + n;
        }

        /// <summary>
        /// True once when a click queued for this control name (or plain label for the first occurrence) is consumed.
        /// </summary>
        public static bool Clicked(string name)
        {
            int i = clicks.IndexOf(name);
            if (i < 0)
            {
                return false;
            }
            clicks.RemoveAt(i);
            return true;
        }

        /// <summary>
        /// Text queued for this control name, consumed once.
        /// </summary>
        public static bool Typed(string name, out string text)
        {
            int i = typed.FindIndex(p => p.Key == name);
            text = i < 0 ? null : typed[i].Value;
            if (i >= 0)
            {
                typed.RemoveAt(i);
            }
            return i >= 0;
        }

        public static bool NextHandle(out Vector3 position)
        {
            bool any = handles.Count > 0;
            position = any ? handles.Dequeue() : default;
            return any;
        }

        /// <summary>
        /// The next queued dialog answer; false (cancel) when none is queued.
        /// </summary>
        public static bool NextDialog() => dialogs.Count > 0 && dialogs.Dequeue();

        /// <summary>
        /// A button: traces "button NAME", true when clicked.
        /// </summary>
        public static bool Button(string label)
        {
            var name = Name(label);
            Trace("button " + name);
            return Clicked(name);
        }

        /// <summary>
        /// A toggle: a queued click flips it; traces the value shown after.
        /// </summary>
        public static bool Toggle(string label, bool value)
        {
            var name = Name(label);
            if (Clicked(name))
            {
                value = !value;
                GUI.changed = true;
            }
            Trace("toggle " + name + " = " + value);
            return value;
        }

        /// <summary>
        /// An edit field: queued text replaces the value (parsed as T; "x,y,z" for vectors and colours).
        /// </summary>
        public static T Field<T>(string kind, string label, T value)
        {
            var name = Name(label);
            if (Typed(name, out var text))
            {
                value = (T)Parse(typeof(T), text, value);
                GUI.changed = true;
            }
            Trace(kind + " " + name + " = " + value);
            return value;
        }

        static object Parse(Type t, string text, object old)
        {
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            if (t == typeof(string))
            {
                return text;
            }
            if (t.IsEnum)
            {
                return Enum.Parse(t, text);
            }
            if (t.IsPrimitive)
            {
                return Convert.ChangeType(text, t, inv);
            }
            var parts = text.Split(',');
            object boxed = old ?? Activator.CreateInstance(t);
            var fields = t.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            for (int i = 0; i < parts.Length && i < fields.Length; i++)
            {
                fields[i].SetValue(boxed, Convert.ChangeType(parts[i].Trim(), fields[i].FieldType, inv));
            }
            return boxed;
        }

        public static void Clear()
        {
            clicks.Clear();
            typed.Clear();
            handles.Clear();
            dialogs.Clear();
            BeginPass();
        }
    }
}
