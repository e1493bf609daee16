/*
 * ExpObject pairs one {expression} with its evaluated text for substitution into label XML.
 * PrintBaseParam carries the task, entity keys, data area, context and module name that
 * ExpressionInterpreter's print methods read.
 */
using com.miletra.expression.common;

namespace CaltaFen.ROL.UI.DataInput
{
    public class ExpObject
    {
        /// <summary>
        /// 表达式
        /// </summary>
        public string Expression { get; set; }

        /// <summary>
        /// 解析后的值
        /// </summary>
        public string Value { get; set; }
    }
   
    /// <summary>数据标签解释器需要的基本信息</summary>
    public class PrintBaseParam
    {
        /// <summary>任务ID</summary>
        public int TaskId { get; set; }

        /// <summary>实体键</summary>
        public NameValueSet Entitys { get; set; }

        /// <summary>数据区(兼容数据库没有数据区概念)</summary>
        public string DataArea { get; set;}
    
        /// <summary>Context</summary>
        public CaltaFen.Nep.IContext Context { get; set; }

        /// <summary>
        /// Used as the module name when FormulaGridData logs labels that failed the syntax check.
        /// </summary>
        public string ModuleName { get; set; }
    }
}
