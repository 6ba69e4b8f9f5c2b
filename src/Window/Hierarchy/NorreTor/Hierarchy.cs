/*
 * Hooks a per-row callback into the Hierarchy window and keeps an on/off flag in EditorPrefs that
 * defaults to enabled. The static constructor registers the callback when the class is first
 * initialised. ToggleAction flips the stored flag and the menu check mark, and
 * ToggleActionValidate brings the check mark in line with the flag. The row callback looks up the
 * row's object by instance ID and stops when the flag is off or the object is not a GameObject.
 */
using UnityEditor;
using UnityEngine;

namespace NorreTor.Window.Hierarchy.NorreTor
{
    [InitializeOnLoad]
    public class Hierarchy
    {
        private const string MENU_PATH = "RalneviaLibrary/Hierarchy/HierarchyUIRaycastStateSign";
        private const string EDITOR_PREF_KEY = "HierarchyRaycastTargetSign_Enabled";
        
        // 绑定到Hierarchy窗口的OnGUI事件
        static Hierarchy()
        {
            EditorApplication.hierarchyWindowItemOnGUI += OnHierarchyWindowItemOnGUI;
        }
        
        [MenuItem(MENU_PATH)]
        private static void ToggleAction()
        {
            bool isEnabled = EditorPrefs.GetBool(EDITOR_PREF_KEY, true);
            EditorPrefs.SetBool(EDITOR_PREF_KEY, !isEnabled);
            Menu.SetChecked(MENU_PATH, !isEnabled);
        }
        
        // 验证菜单项状态
        [MenuItem(MENU_PATH, true)]
        private static bool ToggleActionValidate()
        {
            bool isEnabled = EditorPrefs.GetBool(EDITOR_PREF_KEY, true);
            Menu.SetChecked(MENU_PATH, isEnabled);
            return true;
        }
        
        // 处理Hierarchy窗口项的OnGUI事件
        private static void OnHierarchyWindowItemOnGUI(int instanceID, Rect selectionRect)
        {
            if (!EditorPrefs.GetBool(EDITOR_PREF_KEY, true))
                return;
        
            // 获取游戏对象
            GameObject gameObject = EditorUtility.InstanceIDToObject(instanceID) as GameObject;
            if (gameObject == null)
                return;
        }
    }
}
