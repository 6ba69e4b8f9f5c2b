/*
 * Custom inspector for ComponentStatisticsManagement that caches the inspected target on enable
 * and on each inspector pass; OnInspectorGUI draws nothing and skips the base call, so no default
 * fields appear.
 */
using UnityEditor;
using UnityEngine;
using RalneviaLibrary.Runtime.RalneviaComponent;
using RalneviaLibrary.Runtime.RalneviaObject;


namespace NorreTor.RalneviaComponent
{
    [CustomEditor(typeof(ComponentStatisticsManagement))]
    public class ComponentStatisticsManagementEditor : Editor
    {

        private ComponentStatisticsManagement script;

        private void OnEnable()
        {
            script = (ComponentStatisticsManagement)target;
        }


        public override void OnInspectorGUI()
        {
            script = (ComponentStatisticsManagement)target;
        }
    }
}
