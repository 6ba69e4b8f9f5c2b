/*
 * Reads the editor's current selection as objects or asset paths. The path methods start from the
 * selected asset GUIDs and resolve them in turn. Each enumerator reads the selection when it is
 * iterated, not when it is created.
 */
using System.Collections.Generic;
using System.IO;
using UnityEditor;
using UnityEngine;
namespace NorreTor.MacroLibrary
{
    internal static class MacroEditorSelect
    {
        public static object GetSelectedAsset()
        {
            // Selection.activeObject 只返回第一个选定的对象
            // 如果没有选定对象，则返回 null
            if (Selection.objects != null && Selection.objects.Length > 0)
                return Selection.objects[0];
            return null;
        }

        // 获取所有选定的资产
        public static IEnumerable<object> GetAllSelectedAssets()
        {
            foreach (Object o in Selection.objects)
                yield return o;
        }

        /// <summary>
        /// `DeepAssets` also returns assets inside selected folders, so the result can contain more
        /// items than were selected.
        /// </summary>
        public static IEnumerable<object> GetAllSelectedAssetsWithoutFile() => Selection.GetFiltered(typeof(object), SelectionMode.DeepAssets);

        // 获取所有选中资源的相对路径
        public static IEnumerable<string> GetSelectedRelativePaths()
        {
            // 获取选中资源的 GUID
            foreach (string guid in Selection.assetGUIDs)
            {
                // 根据 GUID 获取资源路径
                // Paths are relative to the project root. A GUID that maps to no asset gives an
                // empty string.
                yield return AssetDatabase.GUIDToAssetPath(guid);
            }
        }

        // 获取所有选中资源的绝对路径
        public static IEnumerable<string> GetSelectedAbsolutePaths()
        {
            foreach (string path in GetSelectedRelativePaths())
            {
                // Resolves each relative path against the process's current working directory.
                yield return Path.GetFullPath(path);
            }
        }
    }
}
