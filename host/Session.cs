// One editor session: load-time init, then commands (menu, select, inspect, drawer, click, type, handle, dialog, gui, play, stop, update, wait).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEditor;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Holds what stays open between commands: every inspected editor and every property drawer is
    /// kept and redrawn on each GUI pass. The load-time setup is guarded by a static flag, so a
    /// second Session in the same process only rebinds its output.
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Binding flags for reflection lookups that must also reach private and static members,
        /// such as OnEnable, OnGUI, OnSceneGUI, and menu or gizmo methods.
        /// </summary>
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
        /// <summary>
        /// Static, so the scene camera and load-time hooks are set up once per process, not once
        /// per Session.
        /// </summary>
        static bool initialised;
        static readonly Assembly Project = Assembly.Load("RalneviaLibrary");
        /// <summary>
        /// Expression-bodied, so each access calls GetTypes again; the type list is never cached.
        /// </summary>
        static Type[] Types => SafeTypes(Project);
        TextWriter output;
        /// <summary>
        /// Grows with each inspect command and is never cleared, so later GUI passes include every
        /// editor opened so far.
        /// </summary>
        readonly List<(UnityEditor.Editor editor, Component target)> editors = new List<(UnityEditor.Editor, Component)>();
        readonly List<(PropertyDrawer drawer, DrawerHolder holder)> drawers = new List<(PropertyDrawer, DrawerHolder)>();

        /// <summary>
        /// Holder object a drawn field lives on.
        /// </summary>
        public class DrawerHolder : ScriptableObject
        {
            /// <summary>
            /// Typed as object so one holder can carry a value of any drawn type; the drawer's
            /// field info points at this field.
            /// </summary>
            public object value;
        }

        public Session(TextWriter output)
        {
            this.output = output;
            // Routing Console here makes Console.WriteLine calls in project code appear in the
            // same stream as the echoed commands.
            Console.SetOut(output);
            // Binds Trace to this writer instance, so Quiet has to swap Trace as well as output;
            // replacing output alone would not silence it.
            HostInput.Trace = output.WriteLine;
            if (initialised)
            {
                return;
            }
            initialised = true;
            // the Scene view's camera, 10 units in front of the origin, looking down +z
            var sceneCamera = new GameObject("SceneCamera").AddComponent<Camera>();
            sceneCamera.transform.position = new Vector3(0, 0, -10);
            SceneView.lastActiveSceneView = new SceneView { camera = sceneCamera };
            // Runs the static constructor of each [InitializeOnLoad] type, as the editor does on
            // load; the runtime runs a static constructor at most once, so a type already
            // initialised is not run again.
            foreach (var t in Types.Where(t => t.IsDefined(typeof(InitializeOnLoadAttribute), false)))
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            }
            // [InitializeOnLoadMethod] methods run after all those static constructors and are
            // invoked with no arguments, so each must be static and parameterless.
            var loadMethods = Types.SelectMany(t => t.GetMethods(All))
                .Where(m => m.IsStatic && m.IsDefined(typeof(InitializeOnLoadMethodAttribute), false));
            foreach (var m in loadMethods)
            {
                m.Invoke(null, null);
            }
        }

        /// <summary>
        /// When some types in the assembly fail to load, returns the ones that did instead of
        /// throwing.
        /// </summary>
        static Type[] SafeTypes(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }

        /// <summary>
        /// Splits on whitespace but keeps a double-quoted run as one word without its quotes: type
        /// Name "a b" gives the three words type, Name and a b. A quote with no closing partner
        /// stays inside its word.
        /// </summary>
        static List<string> Split(string line)
        {
            return Regex.Matches(line, "\"([^\"]*)\"|(\\S+)")
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value)
                .ToList();
        }

        /// <summary>
        /// An exact full name wins over a simple name; if several types share a simple name, the
        /// first in reflection order is taken. A name that matches nothing throws, and Execute
        /// prints that as an error.
        /// </summary>
        Type FindType(string name)
        {
            return Types.FirstOrDefault(t => t.FullName == name)
                ?? Types.FirstOrDefault(t => t.Name == name)
                ?? throw new ArgumentException("no type " + name);
        }

        /// <summary>
        /// Parses with the invariant culture, so "1,2.5,-3" gives 1, 2.5 and -3 in any locale; the
        /// comma is the separator, so values cannot use comma decimals.
        /// </summary>
        static float[] Numbers(string commaSeparated)
        {
            return commaSeparated.Split(',').Select(s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>
        /// Echoes each line, runs it, and prints any exception as a single error line, so a bad
        /// command never stops the session.
        /// </summary>
        public void Execute(string commandLine)
        {
            var words = Split(commandLine);
            // Blank lines and lines whose first word starts with # are skipped without being
            // echoed.
            if (words.Count == 0 || words[0].StartsWith("#"))
            {
                return;
            }
            // rest is everything after the command word: for menu "Tools/Build All", rest is the
            // quoted path, which Menu receives with its quotes trimmed.
            string rest = commandLine.Trim().Substring(words[0].Length).Trim();
            output.WriteLine("> " + commandLine.Trim());
            try
            {
                switch (words[0])
                {
                    case "menu":
                        Menu(rest.Trim('"'));
                        break;
                    case "select":
                        Select(words.Skip(1));
                        break;
                    case "inspect":
                        // The text after the type name is the optional JSON; with none it is empty
                        // and SetMembers does nothing. A missing type name makes words[1] throw,
                        // and that is reported as an error.
                        Inspect(FindType(words[1]), rest.Substring(words[1].Length).Trim());
                        break;
                    case "drawer":
                        Drawer(words[1], rest.Substring(words[1].Length).Trim());
                        break;
                    case "click":
                        HostInput.QueueClick(rest.Trim('"'));
                        break;
                    case "type":
                        // The first word names the target; the remaining words are rejoined with
                        // single spaces, so quotes around them are dropped.
                        HostInput.QueueType(words[1], string.Join(" ", words.Skip(2)));
                        break;
                    case "handle":
                        // Expects x,y,z as one word with no spaces; fewer than three numbers
                        // throws on indexing and is reported as an error.
                        var xyz = Numbers(words[1]);
                        HostInput.QueueHandle(new Vector3(xyz[0], xyz[1], xyz[2]));
                        break;
                    case "dialog":
                        // Only the exact word yes answers true; any other word answers false.
                        HostInput.QueueDialog(words[1] == "yes");
                        break;
                    case "gui":
                        // gui N: N passes (the scene view repainting while the mouse rests), only the last one printed
                        for (int i = words.Count > 1 ? int.Parse(words[1]) : 1; i > 1; i--)
                        {
                            Quiet(Gui);
                        }
                        Gui();
                        break;
                    case "mouse":
                        var xy = Numbers(words[1]);
                        HostInput.MousePosition = new Vector2(xy[0], xy[1]);
                        break;
                    case "play":
                        EditorApplication.SetPlaying(true);
                        break;
                    case "stop":
                        EditorApplication.SetPlaying(false);
                        break;
                    case "update":
                        EditorApplication.RaiseUpdate();
                        break;
                    case "wait":
                        // The do-while raises at least one update even for wait 0; wait 0.2 raises
                        // about four, one every 50 ms, until the deadline passes.
                        var end = DateTime.Now.AddSeconds(double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                        do
                        {
                            EditorApplication.RaiseUpdate();
                            System.Threading.Thread.Sleep(50);
                        }
                        while (DateTime.Now < end);
                        break;
                    default:
                        output.WriteLine("unknown command: " + words[0]);
                        break;
                }
            }
            catch (Exception e)
            {
                // Reflection Invoke wraps exceptions thrown by project code; unwrapping shows the
                // project's own exception type and message.
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                output.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
            }
        }

        void Menu(string path)
        {
            // [MenuItem] paths may end with a shortcut (" %g", " _F5"): compare without it
            static string Bare(string p) => Regex.Replace(p, @"\s+[%#&_]\S*$", "");
            // Collects every [MenuItem] on a static method whose path, with any shortcut removed,
            // equals the request: "Tools/Build %g" compares as "Tools/Build".
            var items = Types.SelectMany(t => t.GetMethods(All))
                .Where(m => m.IsStatic)
                .SelectMany(m => m.GetCustomAttributes<UnityEditor.MenuItem>().Select(a => (m, a)))
                .Where(x => Bare(x.a.menuItem) == path)
                .ToList();
            // The first non-validate item runs, and the first validate item with the same path
            // gates it; with no validator the item always runs. If no runnable item exists, this
            // throws.
            var run = items.FirstOrDefault(x => !x.a.validate).m ?? throw new ArgumentException("no menu " + path);
            var check = items.FirstOrDefault(x => x.a.validate).m;
            // A validator that returns false prints the disabled notice and skips the run, as a
            // greyed-out editor menu would.
            if (check != null && !(bool)check.Invoke(null, null))
            {
                output.WriteLine("menu disabled: " + path);
                return;
            }
            run.Invoke(null, null);
        }

        void Select(IEnumerable<string> files)
        {
            var objects = new List<UnityEngine.Object>();
            foreach (var f in files)
            {
                // Image extensions load as Texture2D and everything else as the main asset at that
                // path; the extension test ignores case.
                var ext = Path.GetExtension(f).ToLowerInvariant();
                UnityEngine.Object o = ext == ".png" || ext == ".jpg" || ext == ".jpeg"
                    ? AssetDatabase.LoadAssetAtPath<Texture2D>(f)
                    : AssetDatabase.LoadMainAssetAtPath(f);
                if (o == null)
                {
                    output.WriteLine("not found: " + f);
                    continue;
                }
                objects.Add(o);
                output.WriteLine("selected: " + f + " (" + o.GetType().Name + ")");
            }
            // Selection.objects holds only what loaded, while assetGUIDs receives every given
            // string as typed; RaiseChanged fires only after both are set, so listeners see the
            // whole selection.
            Selection.objects = objects.ToArray();
            Selection.assetGUIDs = files.ToArray();
            Selection.RaiseChanged();
        }

        /// <summary>
        /// Opens the component's editor; an optional JSON object sets its serialized members first.
        /// </summary>
        void Inspect(Type type, string json)
        {
            // The component lives on a fresh GameObject named after its type; SetMembers runs
            // before the editor exists, so OnEnable already sees the given values.
            var go = new GameObject(type.Name);
            var target = go.AddComponent(type);
            SetMembers(target, json);
            // Registered and selected before the editor is created, so editor code that reads
            // Selection.activeObject finds this object.
            EditorUtility.Register(go);
            Selection.activeObject = go;
            var editorType = UnityEditor.Editor.FindEditorType(type) ?? throw new ArgumentException("no [CustomEditor] for " + type.Name);
            var editor = UnityEditor.Editor.CreateEditor(target, editorType);
            output.WriteLine("editor: " + editorType.Name + " for " + type.Name);
            // OnEnable is looked up by reflection because it may be private; an editor without a
            // parameterless OnEnable simply skips this step.
            editor.GetType().GetMethod("OnEnable", All, null, Type.EmptyTypes, null)?.Invoke(editor, null);
            editors.Add((editor, target));
            // This first GUI pass prints at once and covers every editor and drawer opened so far,
            // not just this one.
            Gui();
        }

        /// <summary>
        /// Draws the field's drawer; an optional JSON object sets the field's serialized members first.
        /// </summary>
        void Drawer(string typeName, string json)
        {
            // Matches the type named in [CustomPropertyDrawer] by either its simple or its full
            // name.
            bool Draws(CustomPropertyDrawer a) => a.type.Name == typeName || a.type.FullName == typeName;
            var drawerType = Types.FirstOrDefault(t => t.GetCustomAttributes<CustomPropertyDrawer>().Any(Draws))
                ?? throw new ArgumentException("no [CustomPropertyDrawer] for " + typeName);
            // The field type comes from the same matching attribute, so a drawer registered for
            // several types draws the one that was asked for.
            var fieldType = drawerType.GetCustomAttributes<CustomPropertyDrawer>().First(Draws).type;
            var holder = ScriptableObject.CreateInstance<DrawerHolder>();
            // string has no parameterless constructor, so it starts as ""; other types are built
            // with Activator, and a type lacking a parameterless constructor throws and is
            // reported as an error.
            holder.value = fieldType == typeof(string) ? "" : Activator.CreateInstance(fieldType);
            SetMembers(holder.value, json);
            var drawer = (PropertyDrawer)Activator.CreateInstance(drawerType);
            // Pointing the drawer's field info at DrawerHolder.value lets drawer code that reads
            // fieldInfo find a real field: the holder's value.
            drawer.m_FieldInfo = typeof(DrawerHolder).GetField("value");
            output.WriteLine("drawer: " + drawerType.Name + " for " + fieldType.Name);
            drawers.Add((drawer, holder));
            Gui();
        }

        /// <summary>
        /// Runs a pass with output and Trace both discarded, then restores them in finally, even if
        /// the pass throws. Console is not redirected here, so Console writes from project code
        /// still print.
        /// </summary>
        void Quiet(Action pass)
        {
            var (keep, trace) = (output, HostInput.Trace);
            (output, HostInput.Trace) = (TextWriter.Null, _ => { });
            try
            {
                pass();
            }
            finally
            {
                (output, HostInput.Trace) = (keep, trace);
            }
        }

        /// <summary>
        /// Each top-level JSON key must name a field listed by SerializedObject.Fields; an unknown
        /// key throws from First. The value is deserialized into that field's declared type:
        /// {"speed": 2.5} sets a float field speed to 2.5.
        /// </summary>
        static void SetMembers(object target, string json)
        {
            if (json == "")
            {
                return;
            }
            var options = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };
            foreach (var p in System.Text.Json.JsonDocument.Parse(json).RootElement.EnumerateObject())
            {
                var f = SerializedObject.Fields(target.GetType()).First(x => x.Name == p.Name);
                f.SetValue(target, System.Text.Json.JsonSerializer.Deserialize(p.Value.GetRawText(), f.FieldType, options));
            }
        }

        /// <summary>
        /// One GUI pass of everything open: windows, editors (inspector, scene GUI, gizmos), drawers; then the edited values.
        /// </summary>
        void Gui()
        {
            HostInput.BeginPass();
            // ToList copies the open windows first, so a window opened or closed during OnGUI does
            // not disturb the loop.
            foreach (var w in EditorWindow.OpenWindows.ToList())
            {
                output.WriteLine("[window " + w.titleContent.text + "]");
                w.GetType().GetMethod("OnGUI", All, null, Type.EmptyTypes, null)?.Invoke(w, null);
            }
            foreach (var (editor, target) in editors)
            {
                output.WriteLine("[inspector " + target.GetType().Name + "]");
                editor.OnInspectorGUI();
                output.WriteLine("[scene " + target.GetType().Name + "]");
                // Camera.current is the scene camera only while OnSceneGUI runs and is cleared
                // right after it.
                Camera.current = SceneView.lastActiveSceneView.camera;
                editor.GetType().GetMethod("OnSceneGUI", All, null, Type.EmptyTypes, null)?.Invoke(editor, null);
                Camera.current = null;
                // Each static [DrawGizmo] method with two parameters whose first parameter accepts
                // this target is called with the Selected and Active flags, as for a selected
                // object. The list is rebuilt for each editor on each pass.
                var gizmoMethods = Types.SelectMany(t => t.GetMethods(All))
                    .Where(m => m.IsStatic && m.IsDefined(typeof(DrawGizmo), false));
                foreach (var m in gizmoMethods)
                {
                    var ps = m.GetParameters();
                    if (ps.Length == 2 && ps[0].ParameterType.IsInstanceOfType(target))
                    {
                        m.Invoke(null, new object[] { target, GizmoType.Selected | GizmoType.Active });
                    }
                }
                // After all drawing, every serialized field of the target is printed, showing what
                // the inspector, scene GUI and gizmos changed.
                foreach (var f in SerializedObject.Fields(target.GetType()))
                {
                    output.WriteLine(target.GetType().Name + "." + f.Name + " = " + Show(f.GetValue(target)));
                }
            }
            foreach (var (drawer, holder) in drawers)
            {
                // A new SerializedObject wraps the holder on each pass; ApplyModifiedProperties
                // writes the drawer's edits back before the value is printed.
                var so = new SerializedObject(holder);
                var prop = so.FindProperty("value");
                var label = new GUIContent(holder.value.GetType().Name);
                // The rect is 300 wide and as tall as the drawer reports for this property.
                drawer.OnGUI(new Rect(0, 0, 300, drawer.GetPropertyHeight(prop, label)), prop, label);
                so.ApplyModifiedProperties();
                output.WriteLine("value = " + Show(holder.value));
            }
        }

        /// <summary>
        /// Renders a value for the log: null, scalars and Unity objects by ToString; collections as
        /// [a, b]; other objects as {name=value} over their serialized fields.
        /// </summary>
        static string Show(object v)
        {
            if (v == null)
            {
                return "null";
            }
            // string is tested before IEnumerable because a string is also a sequence of chars and
            // would otherwise print as [h, i].
            if (v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v is UnityEngine.Object)
            {
                return v.ToString();
            }
            if (v is System.Collections.IEnumerable e)
            {
                // Elements are shown recursively: a List<int> holding 1 and 2 prints [1, 2].
                return "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]";
            }
            var fs = SerializedObject.Fields(v.GetType()).ToList();
            // An object with no listed serialized fields falls back to its own ToString.
            return fs.Count == 0 ? v.ToString() : "{" + string.Join(", ", fs.Select(f => f.Name + "=" + Show(f.GetValue(v)))) + "}";
        }
    }
}
