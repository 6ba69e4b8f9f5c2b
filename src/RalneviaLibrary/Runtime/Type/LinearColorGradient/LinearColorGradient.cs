/*
 * Describes a colour gradient as an array of stops, each a position x paired with a colour;
 * nothing here samples it.
 */
using UnityEngine;
namespace RalneviaLibrary.Runtime.Type.LinearColorGradient
{
    [System.Serializable]
    public class ColorPair
    {
        public float x;
        public Color color;
    }

    /// <summary>
    /// 线性颜色渐变
    /// </summary>
    [System.Serializable]
    public class LinearColorGradient
    {
        public ColorPair[] colorGradient;
    }
}
