/*
 * Declares the "BatchCalculate" model parameter type, which carries three string parameters: a
 * task group, a task id and a formula scheme.
 */
namespace CaltaFen.ROL.FmlRun.CalCulate
{
    using CaltaFen.ROL.Authority;
    using CaltaFen.ROL.FmlRun.Check;
    using global::Portal.API.Para;
    using System;

    public class BatchCalModuleParam : ModelParamType
    {
        /// <summary>
        /// Must stay equal to the names given to the matching defines in the constructor below.
        /// </summary>
        public const string ParamName_FormulaScheme = "FormulaScheme";
        public const string ParamName_TaskId = "TaskId";

        public BatchCalModuleParam() : base("BatchCalculate", new ParaDefine[] { new TaskGroupParaDefine("TaskGroup", ParaDataType.String), new TaskParaDefine("TaskId", ParaDataType.String), new FormulaSchemeParaDefine("FormulaScheme", ParaDataType.String, "公式方案") })
        {
        }
    }
}
