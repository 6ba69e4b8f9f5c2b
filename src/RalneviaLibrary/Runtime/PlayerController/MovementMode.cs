using UnityEngine;
namespace RalneviaLibrary.Runtime.PlayerController
{
    /// <summary>
    /// 行动模式基类
    /// </summary>
    public abstract class MovementMode : ScriptableObject
    {
    }

    /// <summary>
    /// 行走
    /// </summary>
    public class WalkMovement : MovementMode
    {
    }
}
