/*
 * A serializable holder of one formula variable's settings; it has no behaviour of its own.
 */
using System;
using CaltaFen.ROL.Definitions.Formula.Variable;

namespace CaltaFen.ROL.Query.QueryModal
{
    /// <summary>
    /// 查询条件中用到的公式变量：取自 FormulaVarDefine 的代码、标题、类型、初值与枚举，
    /// 条件对话框据此请用户给出变量的值。
    /// </summary>
    [Serializable]
    public class QueryFormularVarDefine
    {
        public int ID { get; set; }

        public string VarCode { get; set; }

        public string Title { get; set; }

        public VariableType VarType { get; set; }

        public string InitVal { get; set; }

        public int EnumIdNumber { get; set; }
    }
}
