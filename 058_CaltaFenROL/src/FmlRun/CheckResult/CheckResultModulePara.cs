/*
 * Declares the CheckResult module's only parameter: the task group, as an integer, under the
 * shared task-group parameter name.
 */
using Portal.API.Para;
using CaltaFen.ROL.Authority;

namespace CaltaFen.ROL.FmlRun.CheckResult
{
    /// <summary>
    /// 结果反查模块参数
    /// </summary>
    public class CheckResultModulePara : ModelParamType
    {
        public CheckResultModulePara()
            : base(
                "CheckResult",
                new ParaDefine[]
                {
                    new TaskGroupParaDefine(
                        ModuleParamConst.ParamName_TaskGrp,
                        ParaDataType.INTEGER
                        ),
                })
        {
        }
    }
}
