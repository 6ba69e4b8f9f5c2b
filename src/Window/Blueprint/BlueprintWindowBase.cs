/*
 * Placeholder class holding no state, with only an empty constructor.
 */
using UnityEditor;
using UnityEngine;
using UnityEngine.UIElements;

namespace NorreTor.Window.Blueprint
{
    class BlueprintWindowBase
    {
        public BlueprintWindowBase()
        {

        }
    }
}
