// Stand-in for the Unity editor: SerializedObject / SerializedProperty over the target's serialized fields, by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityEditor
{
    public enum SerializedPropertyType
    {
        Generic = -1,
        Integer = 0,
        Boolean,
        Float,
        String,
        Color,
        ObjectReference,
        /// <summary>
        /// Unity has LayerMask between ObjectReference and Enum, so Enum and the members after it
        /// carry other numbers in Unity. Unity also has members this stub lacks, such as ArraySize,
        /// AnimationCurve, Bounds and Gradient.
        /// </summary>
        Enum,
        Vector2,
        Vector3,
        Vector4,
        Rect,
        Character,
        Quaternion,
        Vector2Int,
        Vector3Int,
    }

    public class SerializedObject
    {
        public UnityEngine.Object targetObject { get; }
        public SerializedObject(UnityEngine.Object obj)
        {
            targetObject = obj;
        }

        /// <summary>
        /// Serialized fields as Unity sees them: public or [SerializeField], not static/readonly/[NonSerialized].
        /// </summary>
        public static IEnumerable<FieldInfo> Fields(Type t)
        {
            var list = new List<FieldInfo>();
            for (; t != null && t != typeof(object) && t != typeof(UnityEngine.Object); t = t.BaseType)
            {
                list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
            }
            return list;
        }

        public SerializedProperty FindProperty(string propertyPath)
        {
            SerializedProperty p = null;
            // The path is split only on dots and each part must be a field name, so Unity's array
            // paths such as "list.Array.data[0]" give null here, where Unity resolves them.
            foreach (var name in propertyPath.Split('.'))
            {
                p = p == null ? SerializedProperty.Field(this, null, targetObject, name, name) : p.FindPropertyRelative(name);
                if (p == null)
                {
                    return null;
                }
            }
            return p;
        }
        /// <summary>
        /// Does nothing here: properties read the target's fields live by reflection, whereas Unity
        /// copies the target's current values into the serialized object.
        /// </summary>
        public void Update()
        {
        }
        /// <summary>
        /// Values are written through at once; true when something changed since the last call.
        /// </summary>
        public bool ApplyModifiedProperties()
        {
            bool c = changed;
            changed = false;
            return c;
        }
        internal bool changed;
    }

    public class SerializedProperty
    {
        public SerializedObject serializedObject { get; }
        public string name { get; }
        public string propertyPath { get; }
        readonly Func<object> get;
        readonly Action<object> set;
        readonly Type type;
        public FieldInfo fieldInfo { get; }
        static readonly Dictionary<(UnityEngine.Object, string), bool> expanded = new Dictionary<(UnityEngine.Object, string), bool>();

        /// <summary>
        /// Whether the property is unfolded, kept per object and path from one pass to the next.
        /// </summary>
        public bool isExpanded
        {
            get => expanded.TryGetValue((serializedObject.targetObject, propertyPath), out var e) && e;
            set => expanded[(serializedObject.targetObject, propertyPath)] = value;
        }

        SerializedProperty(SerializedObject so, string name, string path, Type type, Func<object> get, Action<object> set, FieldInfo fi)
        {
            serializedObject = so;
            this.name = name;
            propertyPath = path;
            this.type = type;
            this.get = get;
            this.set = set;
            fieldInfo = fi;
        }

        internal static SerializedProperty Field(SerializedObject so, SerializedProperty parent, object owner, string name, string path)
        {
            var f = SerializedObject.Fields(owner.GetType()).FirstOrDefault(x => x.Name == name);
            if (f == null)
            {
                return null;
            }
            Action<object> set = v =>
            {
                // struct owners are copies: write the field then write the owner back up the chain
                var o = parent == null ? owner : parent.get();
                f.SetValue(o, v);
                if (parent != null && o.GetType().IsValueType)
                {
                    parent.set(o);
                }
            };
            Func<object> get = () => f.GetValue(parent == null ? owner : parent.get());
            var v0 = get();
            return new SerializedProperty(so, name, path, f.FieldType == typeof(object) && v0 != null ? v0.GetType() : f.FieldType, get, set, f);
        }

        public object boxedValue
        {
            get => get();
            set
            {
                set(value);
                serializedObject.changed = true;
            }
        }
        T Get<T>()
        {
            var v = get();
            return v == null ? default : (T)Convert.ChangeType(v, typeof(T));
        }
        void Set(object v)
        {
            boxedValue = type.IsEnum ? Enum.ToObject(type, v) : Convert.ChangeType(v, type);
        }

        public int intValue
        {
            get => type.IsEnum ? Convert.ToInt32(get()) : Get<int>();
            set => Set(value);
        }
        public float floatValue
        {
            get => Get<float>();
            set => Set(value);
        }
        public Color colorValue
        {
            get => get() is Color c ? c : default;
            set => boxedValue = value;
        }
        public UnityEngine.Object objectReferenceValue
        {
            get => get() as UnityEngine.Object;
            set => boxedValue = value;
        }

        public SerializedPropertyType propertyType =>
            type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte) || type == typeof(uint) ? SerializedPropertyType.Integer :
            type == typeof(bool) ? SerializedPropertyType.Boolean :
            type == typeof(float) || type == typeof(double) ? SerializedPropertyType.Float :
            type == typeof(string) ? SerializedPropertyType.String :
            type == typeof(char) ? SerializedPropertyType.Character :
            type == typeof(Color) ? SerializedPropertyType.Color :
            type.IsEnum ? SerializedPropertyType.Enum :
            type == typeof(Vector2) ? SerializedPropertyType.Vector2 :
            type == typeof(Vector3) ? SerializedPropertyType.Vector3 :
            type == typeof(Vector4) ? SerializedPropertyType.Vector4 :
            type == typeof(Rect) ? SerializedPropertyType.Rect :
            type == typeof(Quaternion) ? SerializedPropertyType.Quaternion :
            type == typeof(Vector2Int) ? SerializedPropertyType.Vector2Int :
            type == typeof(Vector3Int) ? SerializedPropertyType.Vector3Int :
            typeof(UnityEngine.Object).IsAssignableFrom(type) ? SerializedPropertyType.ObjectReference :
            SerializedPropertyType.Generic;

        Type ElementType => type.IsArray ? type.GetElementType() : type.GetGenericArguments().FirstOrDefault();

        public int arraySize
        {
            get => (get() as IList)?.Count ?? 0;
            set
            {
                var old = get() as IList;
                int n = old?.Count ?? 0;
                if (type.IsArray)
                {
                    var a = Array.CreateInstance(ElementType, value);
                    for (int i = 0; i < Math.Min(n, value); i++)
                    {
                        a.SetValue(old[i], i);
                    }
                    for (int i = n; i < value; i++)
                    {
                        a.SetValue(n > 0 ? old[n - 1] : NewElement(), i);
                    }
                    boxedValue = a;
                }
                else
                {
                    var l = old ?? (IList)Activator.CreateInstance(type);
                    while (l.Count > value)
                    {
                        l.RemoveAt(l.Count - 1);
                    }
                    while (l.Count < value)
                    {
                        l.Add(l.Count > 0 ? l[l.Count - 1] : NewElement());
                    }
                    boxedValue = l;
                }
            }
        }
        object NewElement() =>
            ElementType == typeof(string)
                ? ""
                : ElementType.IsValueType || ElementType.GetConstructor(Type.EmptyTypes) != null && !typeof(UnityEngine.Object).IsAssignableFrom(ElementType)
                    ? Activator.CreateInstance(ElementType)
                    : null;

        public SerializedProperty GetArrayElementAtIndex(int index)
        {
            var et = ElementType;
            return new SerializedProperty(
                serializedObject,
                "data",
                propertyPath + ".Array.data[" + index + "]",
                et,
                () => ((IList)get())[index],
                v =>
                {
                    var l = (IList)get();
                    l[index] = v;
                    if (type.IsValueType)
                    {
                        set(l);
                    }
                    serializedObject.changed = true;
                },
                fieldInfo);
        }

        /// <summary>
        /// Like Unity: inserts a copy of the element at index (or a new one when empty) at that index.
        /// </summary>
        public void InsertArrayElementAtIndex(int index)
        {
            var items = ((get() as IList)?.Cast<object>() ?? Enumerable.Empty<object>()).ToList();
            items.Insert(index, index < items.Count ? items[index] : items.Count > 0 ? items[items.Count - 1] : NewElement());
            SetItems(items);
        }
        public void DeleteArrayElementAtIndex(int index)
        {
            var items = ((IList)get()).Cast<object>().ToList();
            items.RemoveAt(index);
            SetItems(items);
        }
        void SetItems(List<object> items)
        {
            if (type.IsArray)
            {
                var a = Array.CreateInstance(ElementType, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    a.SetValue(items[i], i);
                }
                boxedValue = a;
            }
            else
            {
                var l = (IList)Activator.CreateInstance(type);
                foreach (var o in items)
                {
                    l.Add(o);
                }
                boxedValue = l;
            }
        }

        public SerializedProperty FindPropertyRelative(string relativePropertyName)
        {
            var v = get();
            if (v == null && !type.IsValueType && type.GetConstructor(Type.EmptyTypes) != null)
            {
                v = Activator.CreateInstance(type);
                set(v);
            }
            if (v == null)
            {
                return null;
            }
            var self = this;
            return Field(serializedObject, self, v, relativePropertyName, propertyPath + "." + relativePropertyName);
        }

        public override string ToString() => propertyPath + " = " + get();
    }
}
