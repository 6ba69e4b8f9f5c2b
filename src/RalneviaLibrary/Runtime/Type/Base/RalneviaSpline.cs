/*
 * Keeps a serializable list of 3D spline points, each a position, rotation, colour and two handle
 * positions, behind a count and an indexer that pass through to the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalneviaLibrary.Runtime.Type.Base
{
    /// <summary>
    /// 样条线：点列表
    /// </summary>
    [Serializable]
    public class RalneviaSpline
    {
        [Serializable]
        public struct SplinePoint
        {
            public Vector3 Point;
            public Quaternion Rotation;
            public Color Color;
            public Vector3 StartHandle;
            public Vector3 EndHandle;

            /// <summary>
            /// Handles are stored as absolute positions and the local forms subtract Point, so
            /// handle (3,1,0) on point (1,1,0) gives (2,0,0).
            /// </summary>
            public Vector3 StartHandleLocal => StartHandle - Point;

            public Vector3 EndHandleLocal => EndHandle - Point;
        }

        public List<SplinePoint> Points = new List<SplinePoint>();

        public int Count => Points.Count;

        public SplinePoint this[int i]
        {
            get => Points[i];
            set => Points[i] = value;
        }
    }
}
