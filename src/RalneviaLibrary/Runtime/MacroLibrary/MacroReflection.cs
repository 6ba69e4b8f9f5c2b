/*
 * Finds every type in the assembly holding this code that T is assignable from, including abstract
 * and interface types, and T itself when it is declared there.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace RalneviaLibrary.Runtime.MacroLibrary
{
    public static class MacroReflection
    {
        /// <summary>
        /// 本程序集中可赋值给 T 的全部类型
        /// </summary>
        public static IEnumerable<System.Type> GetAllAssignableTypeInExecuteAssembly<T>()
        {
            return Assembly.GetExecutingAssembly().GetTypes().Where(t => typeof(T).IsAssignableFrom(t));
        }
    }
}
