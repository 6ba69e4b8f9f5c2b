/*
 * Runs an action on each item of a sequence in order, enumerating it once; an exception from the
 * action stops the loop.
 */
using System;
using System.Collections.Generic;

namespace RalneviaLibrary.Runtime.MacroLibrary
{
    public static class ForEachDoExtension
    {
        public static void ForEachDo<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }
    }
}
