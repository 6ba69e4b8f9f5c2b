/*
 * Declares an empty Editor subclass with no members or target type.
 */
using UnityEditor;
using UnityEngine;

namespace NorreTor.RalneviaComponent
{
    public class RalneviaCharactorControllerEditor : Editor
    {
    }
}
