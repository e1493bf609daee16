/*
 * Declares the "SubSysAndSubjectManager" model parameter type with two radio parameters, manage
 * mode and default task. Their names are kept as constants so other code can look the values up by
 * name.
 */
using CaltaFen.ROL.Authority;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    public class ModelParam : ModelParamType
    {
        public const string ParamName_ManageMode = "ManageMode";
        public const string ParamName_DefaultTask = "DefaultTask";

        public ModelParam()
            : base("SubSysAndSubjectManager", new ParaDefine[]
                    {
                        new ManageModeDefine(ParamName_ManageMode, ParaDataType.Radio, "管理模式"),
                        new DefaultTaskDefine(ParamName_DefaultTask, ParaDataType.Radio, "默认任务")
                    })
        {
        }
    }
}
