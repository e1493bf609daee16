/*
 * Defines an attribute that carries a title and, through its two-argument constructor, also a
 * name. Both values can still be changed later through the public properties.
 */
namespace CaltaFen.ROL.ScriptBase
{
    /// <summary>
    /// 属性类定义
    /// </summary>
    public class ScriptAttr : System.Attribute
    {
        /// <summary>
        /// This form leaves Name null, because only the two-argument constructor sets it.
        /// </summary>
        public ScriptAttr(string title)
        {
            Title = title;
        }

        public ScriptAttr(string paraname, string paratitle)
        {
            Name = paraname;
            Title = paratitle;
        }

        /// <summary>
        /// 参数名称
        /// </summary>
        public string Name
        {
            get; set;
        }

        /// <summary>
        /// 参数描述
        /// </summary>
        public string Title
        {
            get; set;
        }
    }
}
