/*
 * Converts points between a transform's local and world space, applying position, rotation and
 * scale in both directions.
 */
using UnityEngine;

namespace RalneviaLibrary.Runtime.MacroLibrary
{
    public static class MacroTransferAxes
    {
        public static Vector3 TransformVectorLocalToWorld(Transform t, Vector3 p) => t.TransformPoint(p);

        public static Vector3 TransformVectorWorldToLocal(Transform t, Vector3 p) => t.InverseTransformPoint(p);
    }
}
