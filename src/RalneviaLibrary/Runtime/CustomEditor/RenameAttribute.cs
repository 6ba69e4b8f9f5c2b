using UnityEngine;
namespace RalneviaLibrary.Runtime.CustomEditor
{
    // 在检视面板中以另一个名字显示字段
    public class RenameAttribute : PropertyAttribute
    {
        public string name;
        public RenameAttribute(string name) { this.name = name; }
    }
}
