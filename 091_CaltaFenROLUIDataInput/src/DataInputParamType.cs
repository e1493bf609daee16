/*
 * Defines the parameter set of the "DataInput" model by passing eleven parameter definitions to
 * the ModelParamType base constructor. Each definition pairs a name with a ParaDataType.
 * EntityFilterExp is an expression, the two switch flags are booleans, and the rest are strings.
 */
using CaltaFen.ROL.Authority;
using Portal.API.Para;

namespace CaltaFen.ROL.UI.DataInput
{
    public class DataInputParamType : ModelParamType
    {
        /// <summary>
        /// These values must stay identical to the names passed in the constructor below. Renaming
        /// only one side breaks any lookup done through the constant.
        /// </summary>
        public const string ParamName_CanSwitchForm = "CanSwitchForm";
        public const string ParamName_TaskShowType = "TaskShowType";
        public const string ParamName_EntityFilterExp = "EntityFilterExp";
        public const string ParamName_DefaultEntityGroup = "DefaultEntityGroup";
        public const string ParamName_DefaultEntityView = "DefaultEntityView";
        public const string ParamName_CanSwitchEntityGrpOrView = "CanSwitchEntityGrpOrView";

        /// <summary>
        /// The first five parameters use typed definitions with no display title. The constants
        /// cover only the later ones.
        /// </summary>
        public DataInputParamType()
            : base("DataInput", new[] { new TaskGroupParaDefine("TaskGroup",ParaDataType.STRING),
                                        new TaskParaDefine ("TaskId",ParaDataType.STRING),
                                        new PeriodParaDefine("Period",ParaDataType.STRING),
                                        new DataAreaParaDefine ("DataArea",ParaDataType.STRING),
                                        new FormParaDefine ("Form",ParaDataType.STRING),
                                        new ParaDefine ("CanSwitchForm",ParaDataType.BOOL,"允许切换表单"),
                                        new TaskShowTypeParam("TaskShowType",ParaDataType.STRING,"任务类型"),
                                        new ParaDefine ("EntityFilterExp",ParaDataType.EXPRESSION,"单位过滤公式"),
                                        new DefaultEntityGroupParam("DefaultEntityGroup",ParaDataType.STRING,"默认实体分组"),
                                        new DefaultEntityViewParam("DefaultEntityView",ParaDataType.STRING,"默认实体视图"),
                                        new ParaDefine ("CanSwitchEntityGrpOrView",ParaDataType.BOOL, "允许切换视图")
                                        })
        {
        }
    }
}
