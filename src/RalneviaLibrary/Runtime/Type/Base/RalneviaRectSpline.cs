/*
 * Keeps a serializable list of UI spline points, each an anchor and two handle anchors with a
 * colour and an attached float, behind a count and an indexer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalneviaLibrary.Runtime.Type.Base
{
    /// <summary>
    /// UI 矩形样条线：点以锚点(0..1)表示
    /// </summary>
    [Serializable]
    public class RalneviaRectSpline
    {
        [Serializable]
        public struct RectSplinePoint
        {
            public Color Color;
            public Vector2 PointAnchor;
            public Vector2 StartHandle;
            public Vector2 EndHandle;
            public float AttachValue;
        }

        public List<RectSplinePoint> Points = new List<RectSplinePoint>();

        public int Count => Points.Count;

        public RectSplinePoint this[int i]
        {
            get => Points[i];
            // The points are structs, so changing one field means reading this[i], editing the
            // copy and assigning it back.
            set => Points[i] = value;
        }
    }
}
