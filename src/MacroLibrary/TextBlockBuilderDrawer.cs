/*
 * Draws a `TextBlockBuilder` field in the inspector in one of two modes. Collapsed, it shows the
 * builder as one editable text box and rebuilds the builder when the edited text parses. Expanded,
 * it lists the serialized `contents` array with Add and Delete buttons. The current builder is
 * read by reflection from the drawer's field on the target object, while list edits go through
 * `SerializedProperty`. `GetPropertyHeight` and `OnGUI` share the property's `isExpanded` flag,
 * so the reserved height matches the chosen mode, and each drawn field keeps its own mode.
 */
using System.Runtime.CompilerServices;
using static RalneviaLibrary.Runtime.MacroLibrary.MacroMath;
using UnityEditor;
using UnityEngine;

namespace NorreTor.MacroLibrary
{
    [CustomPropertyDrawer(typeof(TextBlockBuilder))]
    public class TextBlockBuilderDrawer : PropertyDrawer
    {
        private const float lineHeight = 18f;
        private const float padding = 2f;

        public override float GetPropertyHeight(SerializedProperty property, GUIContent label)
        {
            // Collapsed height is one line plus padding above and below: 18 + 2 × 2 = 22.
            if (!property.isExpanded) return lineHeight + padding * 2;

            // Expanded height for a builder with 3 elements is 20 for the Add row, plus 3 × 20 for
            // the elements, plus 2 of trailing padding, which comes to 82.
            float totalHeight = lineHeight + padding; // Foldout and 'Add' button
            if (GetAsTextBlockBuilder(property, out var builder))
            {
                totalHeight += builder.Count * (lineHeight + padding);
                if (builder.Count > 0) totalHeight += padding; // Additional padding after the list
            }

            return totalHeight;
        }

        public override void OnGUI(Rect position, SerializedProperty property, GUIContent label)
        {
            EditorGUI.BeginProperty(position, label, property);

            // Print Foldout with label
            Rect labelPosition = new Rect(position.x, position.y, EditorGUIUtility.labelWidth, lineHeight);
            // The foldout occupies the label column, and clicking the label also toggles it.
            property.isExpanded = EditorGUI.Foldout(labelPosition, property.isExpanded, label, true);

            GetAsTextBlockBuilder(property, out var builder);

            if (!property.isExpanded)
            {
                // 当构建器折叠时，绘制多行文本框
                Rect collapsedPosition = new Rect(position.x + EditorGUIUtility.labelWidth, position.y + padding, position.width - EditorGUIUtility.labelWidth, lineHeight);

                string beforeText = builder?.ToString() ?? string.Empty;
                string afterText = EditorGUI.TextArea(collapsedPosition, beforeText);

                // The builder is rebuilt only when the text changed and parses. Its contents are
                // then replaced in place through `Clear` and `Add` (a null field takes the new
                // builder), writing to the object directly, recorded for undo, instead of through
                // `SerializedProperty`.
                if (!string.Equals(beforeText, afterText) && TextBlockBuilder.TryParse(afterText, out var newBuilder))
                {
                    Undo.RecordObject(property.serializedObject.targetObject, "Edit TextBlockBuilder");
                    if (builder == null)
                    {
                        fieldInfo.SetValue(property.serializedObject.targetObject, newBuilder);
                    }
                    else
                    {
                        builder.Clear();
                        builder.Add(newBuilder);
                    }
                }
            }
            else
            {
                // The Add row sits one line plus padding below the foldout. The Add button takes
                // the rightmost 60 pixels, and the caption leaves a 5-pixel gap before it.
                Rect rect = new Rect(position.x, position.y + lineHeight + padding, position.width, lineHeight);

                // 添加构建器的名称字段，占位置
                if (GUI.Button(new Rect(rect.xMax - 60, rect.y, 60, lineHeight), "Add")) AddNewElement(property);
                EditorGUI.LabelField(new Rect(rect.x, rect.y, rect.width - 65, lineHeight), "Rich Text Elements");
                rect.y += lineHeight + padding;

                SerializedProperty elementsProp = GetElementsProperty(property);
                if (elementsProp != null)
                {
                    EditorGUI.indentLevel++;

                    for (int i = 0; i < elementsProp.arraySize; i++)
                    {
                        SerializedProperty element = elementsProp.GetArrayElementAtIndex(i);
                        if (GUI.Button(new Rect(rect.xMax - 60, rect.y, 60, lineHeight), "Delete"))
                        {
                            // Deleting shifts the later elements down and changes `arraySize`, so
                            // the loop stops for this event instead of drawing with stale indices.
                            elementsProp.DeleteArrayElementAtIndex(i);
                            break;
                        }
                        EditorGUI.ObjectField(new Rect(rect.x, rect.y, rect.width - 65, lineHeight), element, new GUIContent($"Element {i}"));
                        rect.y += lineHeight + padding;
                    }

                    EditorGUI.indentLevel--;
                }
            }

            EditorGUI.EndProperty();
        }

        private void AddNewElement(SerializedProperty property)
        {
            // Locate the 'contents' field and add a new element
            SerializedProperty elementsProp = GetElementsProperty(property);
            if (elementsProp != null)
            {
                // Inserting at `arraySize` appends a new element. `ApplyModifiedProperties` writes
                // the change back to the target object.
                elementsProp.InsertArrayElementAtIndex(elementsProp.arraySize);
                property.serializedObject.ApplyModifiedProperties();
            }
        }

        #region 辅助方法

        private SerializedProperty GetElementsProperty(SerializedProperty property)
        {
            // 找到存储文本块的 'contents' 字段
            return property.FindPropertyRelative("contents");
        }

        /// <summary>
        /// 获取序列化属性对应的富文本构建器
        /// </summary>
        /// <param name="property">序列化属性</param>
        /// <param name="builder">富文本构建器</param>
        /// <returns>是否成功获取到富文本构建器</returns>
        private bool GetAsTextBlockBuilder(SerializedProperty property, out TextBlockBuilder builder)
        {
            // `fieldInfo` is the field this drawer is drawing. Reading it from `targetObject`
            // requires that field to be declared on the target's own class. The method returns
            // false when the value is null or is not a `TextBlockBuilder`.
            builder = fieldInfo.GetValue(property.serializedObject.targetObject) as TextBlockBuilder;
            return builder != null;
        }
        #endregion
    }
}
