/*
 * Turns Unity's editor Selection into enumerations of the selected objects and their paths.
 * Relative paths come from the selected asset GUIDs through AssetDatabase, and absolute paths are
 * built lazily on top of them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEditor;
using UnityEngine;

namespace NorreTor.MacroLibrary
{
    static class MacroEditorSelect
    {
        public static object GetSelectedAsset()
        {
            // Returns null for an empty selection instead of failing on index 0.
            if(Selection.objects == null|| Selection.objects.Length==0)
                return null;
            return Selection.objects[0];
        }

        public static IEnumerable<object> GetAllSelectedAssets()
        {
            foreach (var item in Selection.objects)
            {
               yield return item;
            }                
        }

        public static IEnumerable<object> GetAllSelectedAssetsWithoutFile()
        {
          // DeepAssets filtering also includes assets nested inside selected folders.
          return Selection.GetFiltered(typeof(object), SelectionMode.DeepAssets); 
        }
        public static IEnumerable<string> GetSelectedRelativePaths()
        {
            foreach (var item in Selection.assetGUIDs)
            {
                var path= AssetDatabase.GUIDToAssetPath(item);
                yield return path;
            }
        }

        public static IEnumerable<string> GetSelectedAbsolutePaths()
        {
            foreach (var item in GetSelectedRelativePaths())
            {
                // GetFullPath resolves the project-relative path against the process's current
                // directory.
                yield return System.IO.Path.GetFullPath(item);
            }
        }
        
    }
}
