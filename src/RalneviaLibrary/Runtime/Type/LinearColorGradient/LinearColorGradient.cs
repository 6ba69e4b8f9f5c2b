using UnityEngine;
namespace RalneviaLibrary.Runtime.Type.LinearColorGradient
{
    [System.Serializable] public class ColorPair { public float x; public Color color; }
    // 线性颜色渐变
    [System.Serializable] public class LinearColorGradient { public ColorPair[] colorGradient; }
}
