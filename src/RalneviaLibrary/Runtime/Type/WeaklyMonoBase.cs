/*
 * Base MonoBehaviour with a private check that a validation singleton exists and reports itself
 * validated.
 */
using UnityEngine;
using RalneviaLibrary.Runtime.MachineID.Restrictedly;
namespace RalneviaLibrary.Runtime.Type
{
    public class WeaklyMonoBase : MonoBehaviour
    {
        /// <summary>
        /// 用户是否已授权
        /// </summary>
        static bool IsFilteringRuleObject() => RalneviaValidation.Instance != null && RalneviaValidation.Instance.IsValidated;
    }
}
