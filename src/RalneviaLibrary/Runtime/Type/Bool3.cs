using UnityEngine;
namespace RalneviaLibrary.Runtime.Type
{
    /// <summary>
    /// 位压缩布尔：第 i 位对应第 i 轴
    /// </summary>
    [System.Serializable]
    public struct Bool1
    {
        [SerializeField]
        int axis;

        public Bool1(bool x)
        {
            axis = x ? 1 : 0;
        }

        public static implicit operator int(Bool1 b) => b.axis;
    }

    /// <summary>
    /// 位压缩布尔：第 i 位对应第 i 轴
    /// </summary>
    [System.Serializable]
    public struct Bool2
    {
        [SerializeField]
        int axis;

        public Bool2(bool x, bool y)
        {
            axis = (x ? 1 : 0) | (y ? 2 : 0);
        }

        public static implicit operator int(Bool2 b) => b.axis;
    }

    /// <summary>
    /// 位压缩布尔：第 i 位对应第 i 轴
    /// </summary>
    [System.Serializable]
    public struct Bool3
    {
        [SerializeField]
        int axis;

        public Bool3(bool x, bool y, bool z)
        {
            axis = (x ? 1 : 0) | (y ? 2 : 0) | (z ? 4 : 0);
        }

        public static implicit operator int(Bool3 b) => b.axis;
    }
}
