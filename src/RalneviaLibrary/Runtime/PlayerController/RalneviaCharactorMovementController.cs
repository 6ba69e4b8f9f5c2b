using UnityEngine;
namespace RalneviaLibrary.Runtime.PlayerController
{
    // 角色控制器：行动模式由编辑器选择
    public class RalneviaCharactorMovementController : MonoBehaviour
    {
        public MovementMode Movement;
        public bool IgnoreTimeScale;
    }
}
