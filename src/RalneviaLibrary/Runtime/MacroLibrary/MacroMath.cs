/*
 * Reads and sets single bits of an int used as a flag set, and pools StringBuilder instances under
 * a lock.
 */
using System.Collections.Generic;
using System.Text;
namespace RalneviaLibrary.Runtime.MacroLibrary
{
    public static partial class MacroMath
    {
        /// <summary>
        /// 位操作：第 i 位是否为 1
        /// </summary>
        public static bool GetEnumIndex(this int value, int i) => (value & (1 << i)) != 0;

        /// <summary>
        /// 位操作：设置第 i 位
        /// </summary>
        public static void SetEnumIndex(ref int value, int i, bool on)
        {
            // With i = 2, setting on 1 ORs in bit value 4, giving 5. C# uses only the low five
            // bits of a shift count, so i = 32 acts on bit 0.
            if (on)
            {
                value |= 1 << i;
            }
            else
            {
                // Clearing bit 0 of 5 gives 4.
                value &= ~(1 << i);
            }
        }

        /// <summary>
        /// StringBuilder 复用池（可多线程取用）
        /// </summary>
        public static class StringBuilderPool
        {
            static readonly Stack<StringBuilder> pool = new Stack<StringBuilder>();

            public static StringBuilder Get()
            {
                lock (pool)
                {
                    // Reuses the most recently released builder, or makes a new one when the pool
                    // is empty.
                    return pool.Count > 0 ? pool.Pop() : new StringBuilder();
                }
            }

            public static void Release(StringBuilder sb)
            {
                // Cleared before pooling so Get always returns an empty builder; the caller must
                // not use sb after releasing it.
                sb.Clear();
                lock (pool)
                {
                    pool.Push(sb);
                }
            }
        }
    }
}
