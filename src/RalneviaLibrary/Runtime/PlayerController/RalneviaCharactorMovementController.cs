/*
 * Holds a movement mode asset and a time-scale flag for a character; it adds no behaviour of its
 * own.
 */
using UnityEngine;
namespace RalneviaLibrary.Runtime.PlayerController
{
    /// <summary>
    /// 角色控制器：行动模式由编辑器选择
    /// </summary>
    public class RalneviaCharactorMovementController : MonoBehaviour
    {
        public MovementMode Movement;
        public bool IgnoreTimeScale;
    }
}
