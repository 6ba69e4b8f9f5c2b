/*
 * Checks that rich-text tags in a string open and close in nested order, then splits the string
 * into one ScriptableObject block per line. TextBlockBuilder keeps the blocks as a serialized
 * array, can append another builder's blocks, and joins the texts back with newlines.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
namespace RalneviaLibrary.Runtime.MacroLibrary
{
    public static partial class MacroMath
    {
        /// <summary>
        /// 一段富文本
        /// </summary>
        public class TextBlock : ScriptableObject
        {
            public string text = "";
        }

        /// <summary>
        /// 富文本构建器：按行分块，每块一段富文本，标签须成对闭合
        /// </summary>
        [System.Serializable]
        public class TextBlockBuilder
        {
            [SerializeField]
            TextBlock[] contents = new TextBlock[0];

            public int Count => contents.Length;

            public void Clear() => contents = new TextBlock[0];

            /// <summary>
            /// Shares the other builder's block objects rather than copying them.
            /// </summary>
            public void Add(TextBlockBuilder other) => contents = contents.Concat(other.contents).ToArray();

            /// <summary>
            /// Null entries, including destroyed blocks that Unity compares as null, are skipped.
            /// </summary>
            public override string ToString() => string.Join("\n", contents.Where(c => c != null).Select(c => c.text));

            public static bool TryParse(string text, out TextBlockBuilder builder)
            {
                builder = null;
                var open = new Stack<string>();
                // Tags are matched on the word after <, so <color=red> closes with </color>.
                // <b>x</b> passes, while <b>x</i> and a lone <b> fail.
                foreach (Match m in Regex.Matches(text ?? "", @"<(/?)(\w+)[^>]*>"))
                {
                    if (m.Groups[1].Value == "")
                    {
                        open.Push(m.Groups[2].Value);
                    }
                    else if (open.Count == 0 || open.Pop() != m.Groups[2].Value)
                    {
                        return false;
                    }
                }
                if (open.Count > 0)
                {
                    return false;
                }
                // Tags are checked over the whole text before splitting, so a tag may close on a
                // later line. Each line, including an empty one, becomes its own block: text with
                // one newline gives two blocks.
                builder = new TextBlockBuilder { contents = text.Split('\n').Select(NewBlock).ToArray() };
                return true;
            }

            static TextBlock NewBlock(string line)
            {
                var block = ScriptableObject.CreateInstance<TextBlock>();
                block.text = line;
                return block;
            }
        }
    }
}
