/*
 * Provides shared text styles and immediate-mode editor helpers for sizing text, wrapping long
 * text into chunks, and laying out buttons in fixed-width grids. The style fields are built once
 * by static initializers, and every caller gets the same instances. The width-based helpers read
 * `EditorGUIUtility.currentViewWidth` and subtract a fixed reserve, so their results follow the
 * width of the inspector or window that is drawing at the time of the call. The grid methods must
 * run inside a GUI pass, because they open and close horizontal layout groups that have to balance
 * within the same event.
 */
using System;
using System.Text;
using UnityEditor;
using UnityEngine;

namespace NorreTor.MacroLibrary
{
    public static class MacroGUIEditor
    {
        #region --- Private Fields ---

        /// <summary>
        /// Width subtracted from the current view width before it is divided into characters or
        /// button widths. This private copy is separate from the same-named field in
        /// `MacroGUILayout`.
        /// </summary>
        private static float LayoutLineBreaksLength = 30;                               //GUI布局换行符长度

        #endregion

        #region --- Static Info ---

        /// <summary>
        /// Built by the factory methods below with the default size of 12, so each field is one
        /// shared instance. Changing a property on it changes it for every caller, while the
        /// factory methods return a fresh style each time.
        /// </summary>
        public static GUIStyle ErrorTextNormalStyle = ErrorTextStyle();                 //错误文字样式
        public static GUIStyle WarningTextNormalStyle = WarningTextStyle();             //警告文字样式
        public static GUIStyle WhiteTextNormalStyle = WhiteTextStyle();                 //白色文字样式
        public static GUIStyle DefaultTextNormalStyle = new GUIStyle();                 //默认的文字样式

        /// <summary>
        /// A one-pixel-high bar filled with the white texture, with 4 pixels of margin above and
        /// below. `DrawSeparator` uses it for horizontal rules.
        /// </summary>
        public static GUIStyle SeparatorStyle = new GUIStyle()
        {
            normal = new GUIStyleState { background = EditorGUIUtility.whiteTexture },
            margin = new RectOffset(0, 0, 4, 4),
            fixedHeight = 1
        };

        /// <summary>
        /// The axis styles differ only in text colour, so labels for X, Y and Z can be told apart.
        /// </summary>
        public static GUIStyle XAxisStyle = new GUIStyle()                              //X轴文本样式
        {
            fontSize = 12,
            normal = new GUIStyleState()
            {
                textColor = new Color(252f / 255, 110f / 255, 64f / 255f)
            }
        };

        public static GUIStyle YAxisStyle = new GUIStyle()                              //Y轴文本样式
        {
            fontSize = 12,
            normal = new GUIStyleState()
            {
                textColor = new Color(177f / 255, 252f / 255, 89f / 255f)
            }
        };

        public static GUIStyle ZAxisStyle = new GUIStyle()                              //Z轴文本样式
        {
            fontSize = 12,
            normal = new GUIStyleState()
            {
                textColor = new Color(64f / 255, 214f / 255, 252f / 255f)
            }
        };

        #endregion

        #region --- Public Method ---


        /// <summary>
        /// 创建一个错误样式的文字样式。
        /// </summary>
        /// <param name="fontSize">字体大小，默认为12。</param>
        /// <returns>返回一个用于错误提示的GUIStyle对象。</returns>
        public static GUIStyle ErrorTextStyle(int fontSize = 12)
            => new GUIStyle { fontSize = fontSize, normal = new GUIStyleState() { textColor = Color.red } };

        /// <summary>
        /// 创建一个警告样式的文字样式。
        /// </summary>
        /// <param name="fontSize">字体大小，默认为12。</param>
        /// <returns>返回一个用于警告提示的GUIStyle对象。</returns>
        public static GUIStyle WarningTextStyle(int fontSize = 12)
            => new GUIStyle { fontSize = fontSize, normal = new GUIStyleState() { textColor = new Color(1f, 0.5f, 0f) } };

        /// <summary>
        /// 创建一个白色样式的文字样式。
        /// </summary>
        /// <param name="fontSize">字体大小，默认为12。</param>
        /// <returns>返回一个用于白色提示的GUIStyle对象。</returns>
        public static GUIStyle WhiteTextStyle(int fontSize = 12)
            => new GUIStyle { fontSize = fontSize, normal = new GUIStyleState() { textColor = new Color(0.768f, 0.768f, 0.768f) } };

        /// <summary>
        /// 通过比率生成不同颜色的文本
        /// </summary>
        /// <param name="fontSize">字体大小，默认为12。</param>
        /// <param name="colorRing">颜色环范围（0-1）</param>
        /// <returns>返回一个用于颜色提示的GUIStyle对象。</returns>
        public static GUIStyle ColorfulTextStyle(int fontSize = 12, float colorRing = 1)
            => new GUIStyle { fontSize = fontSize, normal = new GUIStyleState() { textColor = Color.HSVToRGB(colorRing % 1, 1f, 1f) } };

        /// <summary>
        /// 使用指定的颜色创建一个纯色纹理。
        /// </summary>
        /// <param name="color">要创建的纹理的颜色。</param>
        /// <returns>返回一个Texture2D对象，该对象的所有像素都被设置为指定的颜色。</returns>
        public static Texture2D CreateSolidTexture(Color color)
        {
            // Allocates a new 1x1 texture on every call, and the caller owns it. `Apply` uploads
            // the pixel, and the texture shows the colour only after that upload.
            Texture2D texture = new Texture2D(1, 1);
            texture.SetPixel(0, 0, color);
            texture.Apply();
            return texture;
        }

        /// <summary>
        /// 计算文本在GUI中的所需尺寸大小。
        /// </summary>
        /// <param name="label">要计算尺寸的文本。</param>
        /// <returns>返回文本所需的尺寸（宽度和高度）。</returns>
        public static Vector2 CalcSize(string label)
        {
            // Measures the label with the current skin's label style and forwards to the overload
            // below.
            return CalcSize(new GUIContent(label), GUI.skin.label);
        }

        /// <summary>
        /// 计算GUIContent在指定GUIStyle下的所需尺寸大小。
        /// </summary>
        /// <param name="content">包含要计算尺寸的文本或图像的GUIContent对象。</param>
        /// <param name="labelStyle">用于计算尺寸的GUIStyle样式。</param>
        /// <returns>返回内容所需的尺寸（宽度和高度）。</returns>
        public static Vector2 CalcSize(GUIContent content, GUIStyle labelStyle)
            => labelStyle.CalcSize(content);

        /// <summary>
        /// Estimates how many characters of width `charSize` fit on a line. The cast to int happens
        /// before the division, so this is integer division: a 430-pixel view with charSize 16
        /// gives (430 - 30) = 400, and 400 / 16 = 25. A charSize of 0 throws DivideByZeroException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static int GetAutoFontSize(int charSize)
            => (int)(EditorGUIUtility.currentViewWidth - LayoutLineBreaksLength) / charSize;

        /// <summary>
        /// 自动换行
        /// </summary>
        /// <param name="text"></param>
        public static void AutoWrapTextArea(string text, GUIStyle style)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // Assumes each character is about `fontSize` pixels wide. A 430-pixel view at size 12
            // gives floor(400 / 12) = 33 characters per chunk. A style with fontSize 0 makes the
            // limit infinite, so the text breaks only at newlines.
            float charLimit = Mathf.Floor((EditorGUIUtility.currentViewWidth - LayoutLineBreaksLength) / style.fontSize);

            foreach (char c in text)
            {
                stringBuilder.Append(c);
                // A chunk ends when it reaches the limit or just after a newline. The newline
                // stays at the end of that chunk, and each chunk becomes its own TextArea.
                if (stringBuilder.Length >= charLimit || c == '\n')
                {
                    EditorGUILayout.TextArea(stringBuilder.ToString(), style);
                    stringBuilder.Clear();
                }
            }
            // Draws the leftover tail that did not fill a chunk. Empty text draws nothing.
            if (stringBuilder.Length > 0)
                EditorGUILayout.TextArea(stringBuilder.ToString(), style);
        }

        /// <summary>
        /// Lays the enum's values out in rows of `count` buttons, each a fixed fraction of the
        /// usable width. It returns whether any button was clicked during this GUI event, and
        /// `result` holds the clicked value or `default(T)` otherwise. `count` must be positive: 0
        /// makes `% count` throw.
        /// </summary>
        public static bool ButtonEnumGrid<T>(int count, out T result, Func<T, string> GetName = null) where T : Enum
        {
            if (GetName == null) GetName = value => value.ToString();
            int currentIndex = 0;
            Array enumValues = typeof(T).GetEnumValues();
            float size = (EditorGUIUtility.currentViewWidth - LayoutLineBreaksLength) / count;
            bool isPressed = false;
            result = default;
            for (int i = 0; i < enumValues.Length; i++)
            {
                T item = (T)enumValues.GetValue(i);

                // `currentIndex` is the position within the current row. A row opens before the
                // first button and closes once the index wraps back to 0. With 5 values and count
                // 3, the index runs 1, 2, 0 (close), 1, 2, which leaves one row open.
                if (currentIndex == 0) EditorGUILayout.BeginHorizontal();

                if (GUILayout.Button(GetName(item), GUILayout.Width(size)))
                {
                    isPressed = true;
                    result = item;
                }

                currentIndex = (currentIndex + 1) % count;
                if (currentIndex == 0) EditorGUILayout.EndHorizontal();
            }
            // Closes a partly filled last row, such as the open row from the 5-value example.
            // `currentIndex` is already below `count`, so the modulo does not change it.
            if (currentIndex % count != 0) EditorGUILayout.EndHorizontal();
            return isPressed;
        }

        /// <summary>
        /// Uses the same row layout as `ButtonEnumGrid`, but over plain labels. `index` stays 0
        /// when nothing is clicked, so only the return value tells "no click" apart from a click on
        /// the first button.
        /// </summary>
        public static bool ButtonGrid(int count, out int index, params string[] names)
        {
            int currentIndex = 0;
            float size = (EditorGUIUtility.currentViewWidth - LayoutLineBreaksLength) / count;
            bool isPressed = false;
            index = 0;
            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i];

                if (currentIndex == 0) EditorGUILayout.BeginHorizontal();

                if (GUILayout.Button(name, GUILayout.Width(size)))
                {
                    isPressed = true;
                    index = i;
                }

                currentIndex = (currentIndex + 1) % count;
                if (currentIndex == 0) EditorGUILayout.EndHorizontal();
            }
            if (currentIndex % count != 0) EditorGUILayout.EndHorizontal();
            return isPressed;
        }

        /// <summary>
        /// Draws an empty box in `SeparatorStyle` that stretches to the full layout width.
        /// </summary>
        public static void DrawSeparator(float height = 1) => GUILayout.Box("", SeparatorStyle, GUILayout.ExpandWidth(true), GUILayout.Height(height));

        #endregion

        #region --- Static Properties ---

        /// <summary>
        /// 当前场景是否处于游戏启动状态
        /// </summary>
        public static bool IsPlaying => Application.isPlaying;

        #endregion

        #region --- Extend ---

        /// <summary>
        /// `targetObject` is a `UnityEngine.Object`, so `==` uses Unity's overloaded equality, which
        /// also reports destroyed objects as null. A null `obj` throws rather than returning true.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static bool IsNull(this SerializedObject obj) => obj.targetObject == null;

        #endregion
    }
}
