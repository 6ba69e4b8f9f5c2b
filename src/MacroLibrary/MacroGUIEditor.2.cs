/*
 * Shared IMGUI helpers for editor inspectors: factories and static instances of coloured text
 * styles, a separator style, text size measuring, character-count text wrapping, and button grids
 * laid out in rows of a fixed count. The wrapping and grid helpers derive widths from
 * EditorGUIUtility.currentViewWidth minus LayoutLineBreaksLength, so they follow the current
 * inspector width on each repaint. The static style fields are single shared instances, so
 * changing one changes it for every user, including the Bool2 and Bool3 drawers that take the axis
 * styles. Helpers that open horizontal groups close them before returning.
 */
using UnityEngine;
using UnityEditor;
using System;
using System.Runtime.CompilerServices;
using System.Text;
using RalneviaLibrary.Runtime.MacroLibrary;
using RalneviaLibrary.Runtime.GameReflection;

namespace NorreTor.MacroLibrary
{
    /// <summary>
    /// 醉话静态函数和变量声明；尤其是自定GUI的快速更新
    /// </summary>
    public static class MacroGUIEditor
    {
        ///<summary>
        ///换行符占据一些距离；在一些自动的换行长度底色距离判断中用到
        ///</summary>
        private static float LayoutLineBreaksLength = 30;




        ///<summary>
        ///正常的错误展示模式
        ///</summary>
        public static GUIStyle ErrorTextNormalStyle = ErrorTextStyle(12);



        ///<summary>
        ///正常的警告展示模式
        ///</summary>
        public static GUIStyle WarningTextNormalStyle = WarningTextStyle(12);



        ///<summary>
        ///白色文本显示风格
        ///</summary>
        public static GUIStyle WhiteTextNormalStyle = WhiteTextStyle(12);



        ///<summary>
        ///默认文本风格
        ///</summary>
        public static GUIStyle DefaultTextNormalStyle = new GUIStyle();


        /// <summary>
        /// 红色报错警告文本
        /// </summary>
        /// <returns></returns>
        public static GUIStyle ErrorTextStyle(int fontSize = 12)
        {
            // Each call returns a new style, so a caller may change it without touching
            // ErrorTextNormalStyle or other callers' styles.
            GUIStyle style = new GUIStyle();
            style.fontSize = fontSize;
            style.normal.textColor = Color.red;
            return style;
        }


        public static GUIStyle WarningTextStyle(int fontSize = 12)
        {
            GUIStyle style = new GUIStyle();
            style.fontSize = fontSize;
            // (1, 0.5, 0) is full red with half green, an orange that sets warnings apart from the
            // red error style.
            style.normal.textColor = new Color(1f, 0.5f, 0f);
            return style;
        }

        public static GUIStyle WhiteTextStyle(int fontSize = 12)
        {
            GUIStyle style = new GUIStyle();
            style.fontSize = fontSize;
            // Equal channels at about 0.77 give a light grey rather than pure white.
            style.normal.textColor = new Color(0.768f, 0.768f, 0.768f);
            return style;
        }

        public static GUIStyle ColorfulTextStyle(int fontSize = 12,float colorRing =1f)
        {
            GUIStyle style = new GUIStyle();
            style.fontSize = fontSize;
            // Only the fractional part of colorRing is used as hue, at full saturation and value.
            // So 1.25 and 0.25 give the same colour, and the default of 1 wraps to 0, which is
            // red.
            style.normal.textColor = Color.HSVToRGB(colorRing%1, 1f,1f);
            return style;
        }

        


        /// <summary>
        /// 分割线
        /// </summary>
        public static GUIStyle SeparatorStyle = new GUIStyle()
        {
            normal = new GUIStyleState()
            {
                background = EditorGUIUtility.whiteTexture
            },
            margin = new RectOffset(0, 0, 4, 4),
            fixedHeight = 1
        };


        
        /// <summary>
        /// Returns a 1×1 texture filled with color, for use as a stretched background. Each call
        /// allocates a new texture that the caller owns.
        /// </summary>
        public static Texture2D CreateSolidTexture(Color color)
        {
            Texture2D texture = new Texture2D(1, 1);
            texture.SetPixel(0, 0, color);
            // Apply uploads the SetPixel change to the GPU; without it the new pixel would not be
            // used when drawing.
            texture.Apply();
            return texture;
        }

        /// <summary>
        /// 计算Label长短
        /// </summary>
        public static Vector2 CalcSize(string label)
        {
            GUIContent content = new GUIContent(label);
            // Measures with the active skin's label style, so the size matches a plain
            // GUILayout.Label of the same text.
            GUIStyle labelStyle = GUI.skin.label; // 文本框的默认样式

            return CalcSize(content, labelStyle);

        }

        /// <summary>
        /// 计算gui长短
        /// </summary>
        /// <param name="content"></param>
        /// <param name="labelStyle"></param>
        /// <returns></returns>
        public static Vector2 CalcSize(GUIContent content, GUIStyle labelStyle)
        {
            Vector2 contentSize = labelStyle.CalcSize(content);
            return contentSize;
        }


        /// <summary>
        /// 获得自适应的字体大小，根据当前Inspector面板长度来自动换行绘制
        /// </summary>
        /// <param name="charSize"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetAutoFontSize(int charSize)
        {
            // The cast applies to the width difference before the division, so this is integer
            // division: a 330-pixel view with charSize 12 gives (330 - 30) / 12 = 25. A charSize
            // of 0 throws DivideByZeroException.
            return (int)(EditorGUIUtility.currentViewWidth - LayoutLineBreaksLength) / charSize;
        }

        public static void AutoWrapTextArea(string text, GUIStyle style)
        {

            StringBuilder lineBuilder = new StringBuilder();
            // The chunk length in characters is the usable width divided by the font size,
            // treating each character as about fontSize pixels wide: 330 pixels at size 12 gives
            // floor(300 / 12) = 25. With fontSize 0 the float division yields infinity, so chunks
            // break only at newlines.
            float lineCount = Mathf.Floor((EditorGUIUtility.currentViewWidth - LayoutLineBreaksLength) / style.fontSize);

            foreach (char ch in text)
            {
                lineBuilder.Append(ch);
                // A chunk ends after the character that fills it or after a newline, which stays
                // at the end of that chunk. Each chunk becomes its own TextArea, and the text that
                // TextArea returns is not kept.
                if (lineBuilder.Length >= lineCount || ch == '\n')
                {
                    EditorGUILayout.TextArea(lineBuilder.ToString(), style);
                    lineBuilder.Clear();
                }
            }

            // Emits the remainder that is shorter than a full chunk; an empty string draws
            // nothing.
            if (lineBuilder.Length > 0)
            {
                EditorGUILayout.TextArea(lineBuilder.ToString(), style);
            }
        }


        
        /// <summary>
        /// 参数栅格化绘制button
        /// </summary>
        /// <param name="count"></param>
        /// <param name="result"></param>
        /// <param name="GetName"></param>
        /// <returns></returns>
        public static bool ButtonEnumGrid<T>(int count, out T result,Func<T,string> GetName = null)where T:Enum
        {
            // Without a name function, buttons show the enum member names through ToString.
            if(GetName==null)
            {
                GetName = (type) =>
                {
                    return type.ToString();
                };
            }

            int rowCount = 0;

            // GetEnumValues returns the values sorted by the unsigned magnitude of their
            // underlying values, and the buttons follow that order.
            Array enumValue = typeof(T).GetEnumValues();
            // Every button gets an equal share of the usable width, for example (330 - 30) / 3 =
            // 100 pixels for three columns. A count of 0 gives infinite width, and if the enum has
            // members the modulo below then throws DivideByZeroException.
            float labelWidth = (EditorGUIUtility.currentViewWidth - LayoutLineBreaksLength) / (float)count;

            T res;
            bool pressed = false;
            // result stays default when no button is pressed, so the return value, not result,
            // tells whether anything was chosen.
            result= default;

            for (int i = 0; i < enumValue.Length; i++)
            {
                res = (T)enumValue.GetValue(i);
                if (rowCount == 0)
                {
                    EditorGUILayout.BeginHorizontal();
                }

                // If more than one button reports a press in the same pass, the later one in the
                // loop wins.
                if (GUILayout.Button(GetName(res), GUILayout.Width(labelWidth)))
                {
                    pressed = true;
                    result = res;
                }

                // 自动换行逻辑
                rowCount = (rowCount + 1) % count; // 增加列数

                // rowCount wraps to 0 after count buttons, which closes the row; the next button
                // opens a new one.
                if (rowCount == 0)
                {
                    EditorGUILayout.EndHorizontal();
                }
            }

            // Closes a last row that holds fewer than count buttons: five values with count 3
            // leave rowCount at 2, so this EndHorizontal pairs with the second BeginHorizontal.
            // When the total is a multiple of count, or there are no values, rowCount is 0 and
            // nothing is closed here.
            if (rowCount % count != 0)
            {
                EditorGUILayout.EndHorizontal();
            }

            return pressed;
        }

        /// <summary>
        /// Uses the same row layout as ButtonEnumGrid, but over plain names; index is the position
        /// in names of the pressed button.
        /// </summary>
        public static bool ButtonGrid(int count, out int index,params string[] names)
        {
            int rowCount = 0;

            float labelWidth = (EditorGUIUtility.currentViewWidth - LayoutLineBreaksLength) / (float)count;
            bool pressed = false;
            // Index 0 is also the first button's index, so a caller must check the returned bool
            // before using index.
            index = 0;
            for (int i = 0; i < names.Length; i++)
            {
              
                string res = names[i];
                if (rowCount == 0)
                {
                    EditorGUILayout.BeginHorizontal();
                }

                if (GUILayout.Button(res, GUILayout.Width(labelWidth)))
                {
                    pressed = true;
                    index = i;
                }

                // 自动换行逻辑
                rowCount = (rowCount + 1) % count; // 增加列数

                if (rowCount == 0)
                {
                    EditorGUILayout.EndHorizontal();
                }
            }

            if (rowCount % count != 0)
            {
                EditorGUILayout.EndHorizontal();
            }

            return pressed;

        }

        /// <summary>
        /// 绘制分割线
        /// </summary>
        /// <param name="height"></param>
        public static void DrawSeparator(float height = 1f)
        {

            // An empty Box drawn with SeparatorStyle: the white texture background fills the rect,
            // forming a full-width line with 4 pixels of margin above and below.
            GUILayout.Box("", SeparatorStyle, GUILayout.ExpandWidth(true), GUILayout.Height(height));
        }

        /// <summary>
        /// Orange-red, light green and light blue text for X, Y and Z labels. These instances are
        /// shared through the Bool2 and Bool3 drawers' style arrays.
        /// </summary>
        public static GUIStyle XAxisStyle = new GUIStyle()
        {
            fontSize = 12,
            normal = new GUIStyleState()
            {
                textColor = new Color(252 / 255f, 110 / 255f, 64 / 255f)
            }
        };


        public static GUIStyle YAxisStyle = new GUIStyle()
        {
            fontSize = 12,
            normal = new GUIStyleState()
            {
                textColor = new Color(177 / 255f, 252 / 255f, 89 / 255f)
            }
        };
        
        public static GUIStyle ZAxisStyle = new GUIStyle()
        {
            fontSize = 12,
            normal = new GUIStyleState()
            {
                textColor = new Color(64/ 255f, 214 / 255f, 252 / 255f)
            }
        };

        /// <summary>
        /// 判断是否处于运行状态
        ///及时获得当前是否处于播放状态
        /// </summary>
        public static bool IsPlaying
        {
            get
            {
                // Read on every access, so it reflects entering or leaving Play mode at once.
                return Application.isPlaying;
            }
        }

        /// <summary>
        /// 判断序列化对象是否为空
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsNull(this SerializedObject obj)
        {
            // True when the serialized object has no target object, not when obj itself is null.
            return obj.targetObject == null;
        }
    }
}
