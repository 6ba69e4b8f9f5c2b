using UnityEngine;
namespace RalneviaLibrary.Runtime.PlayerController
{
    // 行动模式基类
    public abstract class MovementMode : ScriptableObject { }

    // 行走
    public class WalkMovement : MovementMode { }
}
