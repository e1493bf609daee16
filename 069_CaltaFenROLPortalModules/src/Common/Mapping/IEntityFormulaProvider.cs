/*
 * Provider contract for the formula form: task id, formula text, period, period info, alert
 * message, overwrite flag and a close signal. Assigning CloseWindow on the server calls the client
 * CloseWindow function with the value.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.Definitions;
using System.Web;

namespace CaltaFen.ROL.Portal.Modules.Common.Mapping
{
    /// <summary>
    /// 树型列表编辑控件－总公式
    /// </summary>
    [ModelProvider(typeof(EntityFormulaProvider))]
    public interface IEntityFormulaProvider : IWebFormProvider
    {
        /// <summary>
        /// 任务定义ID
        /// </summary>
        int TaskId
        {
            get;
            set;
        }

        /// <summary>
        /// 总公式
        /// </summary>
        string TaltalixSchemeFormula
        {
            get;
            set;
        }

        /// <summary>
        /// 当前期间
        /// </summary>
        string Period
        {
            get;
            set;
        }

        /// <summary>
        /// 当前期间信息
        /// </summary>
        string PeriodInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 警示信息
        /// </summary>
        string AlertMessage
        {
            get;
            set;
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        [ModelScriptSetter("CloseWindow(value)")]
        string CloseWindow
        {
            get;
            set;
        }

        bool IsOverWrite
        {
            get;
            set;
        }

    }

}
