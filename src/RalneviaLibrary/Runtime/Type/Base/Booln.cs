/*
 * Declares a bit-packed bool store; GetBoolIndexAt32BitArray splits a bit number into its int slot
 * and bit offset, so 37 gives slot 1, offset 5.
 */
using UnityEngine;
namespace RalneviaLibrary.Runtime.Type.Base
{
    /// <summary>
    /// 任意长度的位压缩布尔，每个 int 存 32 位
    /// </summary>
    [System.Serializable]
    public class Booln
    {
        [SerializeField]
        int[] boolean;
        [SerializeField]
        int length;

        public static int GetBoolIndexAt32BitArray(int i, out int offset)
        {
            offset = i % 32;
            return i / 32;
        }
    }
}
