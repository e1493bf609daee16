/*
 * Declares the parameters of the BatchCheck module and the formula-scheme parameter that lists its
 * choices. The module takes a task group, a task id and a formula scheme, all as integers. When
 * choices for the scheme are requested, the scheme definitions of the given task become flat tree
 * items, followed by a success marker.
 */
using Portal.API.Para;
using CaltaFen.ROL.Authority;

namespace CaltaFen.ROL.FmlRun.Check
{
    /// <summary>
    /// 批量审核模块参数
    /// </summary>
    public class BatchCheckModuleParam : ModelParamType
    {
        /// <summary>
        /// 参数名称：任务标识
        /// </summary>
        public const string ParamName_TaskId = "TaskId";

        /// <summary>
        /// 参数名称：公式方案
        /// </summary>
        public const string ParamName_FormulaScheme = "FormulaScheme";

        /// <summary>
        /// Definitions are passed in this order: task group, task, formula scheme. The scheme
        /// choices are fetched using the task argument given to GetScriptObjects.
        /// </summary>
        public BatchCheckModuleParam()
            : base("BatchCheck",
                   new ParaDefine[]
                       {
                           new TaskGroupParaDefine(ModuleParamConst.ParamName_TaskGrp, ParaDataType.INTEGER),
                           new TaskParaDefine(ParamName_TaskId, ParaDataType.INTEGER),
                           new FormulaSchemeParaDefine(ParamName_FormulaScheme, ParaDataType.INTEGER, "公式方案"),
                       })
        {
        }
    }

    /// <summary>
    /// 公式方案参数定义
    /// </summary>
    public class FormulaSchemeParaDefine : ParaDefine
    {
        public FormulaSchemeParaDefine()
        {
        }

        public FormulaSchemeParaDefine(string paramName, ParaDataType paramType, string paramTitle)
        {
            ParamName = paramName;
            ParamType = paramType;
            ParamTitle = paramTitle;
            // The definition type is set to the parameter name, so the module's scheme parameter
            // gets the type key "FormulaScheme".
            ParaDefineType = paramName;
        }

        /// <summary>
        /// 获取公式方案
        /// </summary>
        public override System.Collections.Generic.IEnumerable<UI.Model.ResultData> GetScriptObjects(
            string taskGrp,
            int task,
            string period,
            CaltaFen.Nep.IContext rolContext)
        {
            // This runs lazily: the lookup only happens once the caller starts enumerating. It
            // goes through the authority-aware runtime view for the given task.
            var fmlScheDefs = DataAccess.DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext).
                GetAllFormulaSchemeDefines(task);
            foreach (var fmlScheDef in fmlScheDefs)
            {
                // Each scheme becomes a leaf item with no children, keyed by its ID as a string.
                var item = new UI.Controls.TreeItem();
                item.Key = fmlScheDef.ID.ToString();
                item.HasChildren = false;
                item.Title = fmlScheDef.Title;
                item.ImgClassName = "";
                item.ToolTip = string.Format("公式方案{0}", fmlScheDef.Title);
                yield return item;
            }
            // The success marker is yielded after the items even when the task has no schemes,
            // giving an empty list plus success.
            yield return UI.Controls.Data.DataItem.ON_SUCCESS;
        }
    }
}
