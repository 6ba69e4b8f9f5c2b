/*
 * Custom inspector for ComponentStatisticsManagement. It only caches the target, and
 * OnInspectorGUI neither calls the base method nor draws anything, so the component shows no
 * fields.
 */
using UnityEditor;
using UnityEngine;
using RalneviaLibrary.Runtime.RalneviaComponent;

namespace NorreTor.RalneviaComponent
{
    /// <summary>
    /// 组件统计管理器的编辑器扩展
    /// </summary>
    [CustomEditor(typeof(ComponentStatisticsManagement))]
    public class ComponentStatisticsManagementEditor : Editor
    {
        /// <summary>
        /// 类对象
        /// </summary>
        private ComponentStatisticsManagement script;

        /// <summary>
        /// 启动方法
        /// </summary>
        private void OnEnable()
        {
            script = (ComponentStatisticsManagement)target;
        }

        /// <summary>
        /// 检查器窗口的绘制
        /// </summary>
        public override void OnInspectorGUI()
        {
            // Recast on each inspector repaint so script follows the current target.
            script = (ComponentStatisticsManagement)target;
        }
    }
}
