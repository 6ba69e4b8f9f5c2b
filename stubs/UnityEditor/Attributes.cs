// Stand-in for the Unity editor: the attributes the host finds editors, drawers, menus and load-time code by.
using System;

namespace UnityEditor
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class MenuItem : Attribute
    {
        public string menuItem;
        public bool validate;
        public int priority;
        public MenuItem(string itemName) : this(itemName, false)
        {
        }
        public MenuItem(string itemName, bool isValidateFunction) : this(itemName, isValidateFunction, 1000)
        {
        }
        public MenuItem(string itemName, bool isValidateFunction, int priority)
        {
            menuItem = itemName;
            validate = isValidateFunction;
            this.priority = priority;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class CustomEditor : Attribute
    {
        public Type inspectedType;
        public bool editorForChildClasses;
        public CustomEditor(Type inspectedType)
        {
            this.inspectedType = inspectedType;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class CustomPropertyDrawer : Attribute
    {
        public Type type;
        public CustomPropertyDrawer(Type type)
        {
            this.type = type;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class InitializeOnLoadAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class InitializeOnLoadMethodAttribute : Attribute
    {
    }

    /// <summary>
    /// Only Selected and Active exist here, with Unity's values; Unity also defines Pickable,
    /// NonSelected and the selection-hierarchy flags.
    /// </summary>
    [Flags]
    public enum GizmoType
    {
        Selected = 4,
        Active = 8,
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class DrawGizmo : Attribute
    {
        public GizmoType drawOptions;
        public DrawGizmo(GizmoType gizmo)
        {
            drawOptions = gizmo;
        }
    }
}
