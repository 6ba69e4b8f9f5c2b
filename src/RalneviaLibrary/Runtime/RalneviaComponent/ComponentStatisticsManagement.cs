using UnityEngine;
namespace RalneviaLibrary.Runtime.RalneviaComponent
{
    // 组件统计管理
    public class ComponentStatisticsManagement : MonoBehaviour { }
}
