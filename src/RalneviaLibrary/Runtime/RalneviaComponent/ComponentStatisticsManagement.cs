using UnityEngine;
namespace RalneviaLibrary.Runtime.RalneviaComponent
{
    /// <summary>
    /// 组件统计管理
    /// </summary>
    public class ComponentStatisticsManagement : MonoBehaviour
    {
    }
}
