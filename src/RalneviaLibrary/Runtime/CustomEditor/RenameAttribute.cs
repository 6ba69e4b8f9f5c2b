/*
 * Marks a field with label text that a property drawer can show in place of the field's own name.
 */
using UnityEngine;
namespace RalneviaLibrary.Runtime.CustomEditor
{
    /// <summary>
    /// 在检视面板中以另一个名字显示字段
    /// </summary>
    public class RenameAttribute : PropertyAttribute
    {
        public string name;

        public RenameAttribute(string name)
        {
            this.name = name;
        }
    }
}
