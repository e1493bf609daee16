/*
 * Declares the model of the formula-building form: values the server pushes to the page and values
 * it reads back. Setters marked ModelScriptSetter run page code only for a truthy value, so an
 * empty string or 0 triggers nothing. Getters marked ModelScriptGetter call a page function to
 * collect data. For example, FormulaExprArray calls GetAllFormula and FormulaErrorMsg calls
 * GetAllErrMsg. The array getters collect every formula with its error text, substitute data, task
 * id and type, while CurrentFormulaExpr, CurrentFmlIndex and GetCurrentExprType describe only the
 * formula in focus.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model {
    /// <summary>
    /// _WebFormEditor的Model接口
    /// </summary>
    [ModelProvider(typeof(FormulaBuildProvider))]
    public interface IFormulaBuildProvider : IWebFormProvider {
        //////////////前台向后台的参数
        /// <summary>
        /// 提示
        /// </summary>
        [ModelScriptSetter("if(value) jAlert(value,\"错误\",function(){});")]
        string alertWarning {
            // Shown through jAlert in a dialog titled 错误. An empty string shows nothing because of
            // the if(value) guard.
            set;
        }
        /// <summary>
        /// tab页切换
        /// </summary>
        [ModelScriptSetter("if(value) this.onModifyFormSel(value);")]
        string modifyFormTabSelect {
            // Passed to onModifyFormSel only when truthy, so setting an empty string leaves the
            // selected tab alone.
            set;
        }
        /// <summary>
        /// 任务标识
        /// </summary>
        [ModelScriptSetter("if(value) this.onSetIdentifyFlag(value);")]
        [ModelScriptGetter("return this.onGetIdentifyFlag();")]
        string identifyFlag {
            // Both directions go through page functions: writing calls onSetIdentifyFlag and
            // reading calls onGetIdentifyFlag, so the value lives on the page, not in the model.
            get;
            set;
        }
        /// <summary>
        /// 任务ID
        /// </summary>
        [ModelScriptSetter("if(value) this.onSetTaskId(value);")]
        int taskId {
            // Because of the if(value) guard, a task id of 0 never reaches onSetTaskId, and the
            // page keeps its previous task.
            set;
        }
        /// <summary>
        /// 所有公式
        /// </summary>
        [ModelScriptGetter("return this.GetAllFormula();")]
        string[] FormulaExprArray {
            get;
        }
        /// <summary>
        /// 是否验证正确
        /// </summary>
        bool cbVerifyRight {
            // No script is attached, so this flag is read and written as a plain model value.
            get;
            set;
        }
        /// <summary>
        /// 错误提示信息
        /// </summary>
        [ModelScriptGetter("return this.GetAllErrMsg();")]
        string[] FormulaErrorMsg {
            // Collected by GetAllErrMsg, separate from txtErrorMsg, which reads a single message
            // through GetErrorMsg.
            get;
        }
        /// <summary>
        /// 替代值
        /// </summary>
        [ModelScriptGetter("return this.GetAllFieldData();")]
        string[] FormulaSceneDataMsg {
            get;
        }
        /// <summary>
        /// 任务ID
        /// </summary>
        [ModelScriptGetter("return this.GetAllTaskId();")]
        string[] FormulaTaskId {
            get;
        }
        /// <summary>
        /// 当前公式
        /// </summary>
        [ModelScriptGetter("return this.GetCurrentFormula();")]
        string CurrentFormulaExpr {
            get;
        }
        /// <summary>
        /// 当前公式所在界面的序号
        /// </summary>
        [ModelScriptGetter("return this.OnGetCurrentFormulaIndex();")]
        int CurrentFmlIndex {
            // An int index read from the page through OnGetCurrentFormulaIndex, paired with
            // CurrentFormulaExpr for the same formula.
            get;
        }
        /// <summary>
        /// 公式类型
        /// </summary>
        [ModelScriptGetter("return this.GetGroupExprType();")]
        int CurrentGroupExprType {
            // Returns the formula group's type as an int, whereas GetCurrentExprType below returns
            // the current formula's type as a string.
            get;
        }
        /// <summary>
        /// 当前公式类型
        /// </summary>
        [ModelScriptGetter("return this.OnGetCurrentExprType();")]
        string GetCurrentExprType {
            get;
        }
        /// <summary>
        /// 所有公式类型
        /// </summary>
        [ModelScriptGetter("return this.OnGetAllExprType();")]
        string[] GetAllExprType {
            get;
        }
        /// <summary>
        /// 关闭公式编辑界面
        /// </summary>
        /// <value></value>
        bool CloseFormulaWindow {
            // Write-only with no script snippet, so only the model receives the flag.
            set;
        }
        /// <summary>
        /// 错误提示
        /// </summary>
        [ModelScriptGetter("return this.GetErrorMsg();")]
        string txtErrorMsg {
            get;
        }
        /// <summary>
        /// 替代值
        /// </summary>
        [ModelScriptGetter("return this.GetFieldData();")]
        string txtFieldData {
            // Single-formula counterpart of FormulaSceneDataMsg, read through GetFieldData.
            get;
        }
        /// <summary>
        /// 当前选择tab页
        /// </summary>
        [ModelScriptSetter("if(value) this.setFormTabSelectIndex(value)")]
        string setFormTabIndex {
            // Passed to setFormTabSelectIndex only for a truthy value.
            set;
        }

        /// <summary>
        /// 指标树显示状态 1-显示；0-隐藏
        /// </summary>
        int hideOrShowFieldTree {
            // Takes 1 to show the field tree and 0 to hide it. There is no script, so the value
            // only reaches the model.
            set;
        }

        [ModelScriptGetter("return this.options['IsRunTime'];")]
        bool IsRunTime {
            // Read straight from the page object's options under the IsRunTime key, not through a
            // page function.
            get;
        }
    }
}
