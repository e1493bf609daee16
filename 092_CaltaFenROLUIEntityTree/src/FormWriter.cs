/*
 * Declares an empty writer type with only a parameterless constructor.
 */
namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 把生成表单数据文件
    /// </summary>
    public class FormWriter
    {
        public FormWriter()
        {
        }
    }
}
