/*
 * Internal editor window type deriving from SearchableEditorWindow; it adds only an empty
 * constructor that calls the base one.
 */
using UnityEditor.Experimental.GraphView;
using UnityEditor;
using UnityEngine;
using UnityEngine.UIElements;

namespace NorreTor.UnityDiagramGraphEditor.GraphWindow
{
    ///<summary>
    ///UnityEditor Diagram implementation
    ///</summary>

    internal class UnityDiagramGraphWindowBase : SearchableEditorWindow
    {
        public UnityDiagramGraphWindowBase() : base()
        {
        }
    }
}
