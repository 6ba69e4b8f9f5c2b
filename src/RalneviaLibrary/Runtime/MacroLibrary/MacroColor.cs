/*
 * Picks a random hue at full saturation and brightness; hue 0 and hue 1 both give red.
 */
using UnityEngine;

namespace RalneviaLibrary.Runtime.MacroLibrary
{
    public static class MacroColor
    {
        /// <summary>
        /// 随机色相的饱和颜色
        /// </summary>
        public static Color RandomHueColor() => Color.HSVToRGB(Random.value, 1f, 1f);
    }
}
