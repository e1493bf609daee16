/*
 * Declares the model contract for the check wizard's manager form. Its members read and set step
 * information, the selected entities and the entity and form counts, dialog titles, URLs and
 * closing, and most of them call named functions in the page script. Step data moves as strings: a
 * single step goes through SaveStepInfo and AfterGetStepInfo, and all steps go as arrays through
 * AllStepInfo and AllStepInfoStr. IsChanged reports from the page whether the step status has
 * changed.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.FormulaBuild;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Common.Grid;
using CaltaFen.ROL.Profile;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.TaskSetting.Interface;
using CaltaFen.ROL.UI2;
using CaltaFen.ROL.UI2.DataEntry;
using CaltaFen.Framework.Common;
using CaltaFen.Framework.Exceptions;
using CaltaFen.Framework.Common.DataBase;
using CaltaFen.ROL.SystemOption.CheckCal;
using CaltaFen.ROL.TaskSetting;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Common.Interface;
using CaltaFen.Nep.opSession;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.UI.Model.Common.Export_Import;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.UI.Domains.CheckHistory;

namespace CaltaFen.ROL.ModelDefine.CheckCal.Check.Model
{
    /// <summary>
    /// ModelProvider names ManagerFormProvider as the implementing type. Members without a script
    /// attribute name no page function here: CloseWithMsg, AfterGetStepInfo, EntityViewId,
    /// EntityViewUrl, InitArgument, DefaultFmlId and IsModuleParamSetTaskId.
    /// </summary>
    [ModelProvider(typeof(ManagerFormProvider))]
    public interface IManagerFormProvider : IWebFormProvider
    {
        /// <summary>
        /// 默认执行
        /// </summary>
        [ModelScriptSetter("if(value) this._isDefaultExec = value;")]
        [ModelScriptGetter("return this._isDefaultExec;")]
        int IsDefaultExec
        {
            // The setter script assigns _isDefaultExec only for a nonzero value. Setting 1 stores
            // 1, but setting 0 makes no assignment, so the getter still returns the earlier value.
            set;
            // Unlike the other getters, this one reads the page field _isDefaultExec directly
            // instead of calling a function.
            get;
        }
        /// <summary>
        /// 获取许可添加步骤
        /// </summary>
        [ModelScriptGetter("return this.onGetStep();")]
        int Step
        {
            get;
        }
        /// <summary>
        /// 警告信息处理
        /// </summary>
        [ModelScriptSetter("if(value) this.onWarning(value);")]
        string Warning
        {
            // The getter has no script, so only writes go through onWarning, and empty or null
            // text never reaches it.
            get;
            set;
        }
        /// <summary>
        /// 带信息关闭
        /// </summary>
        string CloseWithMsg
        {
            set;
        }
        /// <summary>
        /// 保存信息
        /// </summary>
        [ModelScriptSetter("if(value) this.onSaveStepInfo(value);")]
        string SaveStepInfo
        {
            set;
        }
        /// <summary>
        /// 判断信息是否发生变化
        /// </summary>
        [ModelScriptGetter("return this.onIsStepStatusChanged();")]
        bool IsChanged
        {
            get;
        }
        /// <summary>
        /// 处理取到信息
        /// </summary>
        string AfterGetStepInfo
        {
            set;
        }
        /// <summary>
        /// 获取所有步骤信息
        /// </summary>
        [ModelScriptGetter("return this.onGetAllStepInfo();")]
        string[] AllStepInfo
        {
            get;
        }
        /// <summary>
        /// 设置所有步骤信息
        /// </summary>
        [ModelScriptSetter("if(value) this.onSetAllStepInfoStr(value);")]
        string[] AllStepInfoStr
        {
            // Step arrays are read through AllStepInfo and written through this separate member. A
            // null array skips onSetAllStepInfoStr.
            set;
        }
        /// <summary>
        /// 获取选择的实体树中的实体列表
        /// </summary>
        [ModelScriptGetter("return this.onGetEntitySelected();")]
        string[] SelectEntity
        {
            get;
        }
        /// <summary>
        /// 实体机构树ID
        /// </summary>
        int EntityViewId
        {
            get;
        }
        /// <summary>
        /// 组织机构树URL
        /// </summary>
        string EntityViewUrl
        {
            set;
        }
        /// <summary>
        /// 当前URL
        /// </summary>
        [ModelScriptSetter("if(value) this.onSetCurrentUrl(value);")]
        string CurrentUrl
        {
            set;
        }
        /// <summary>
        /// 设置窗体的标题
        /// </summary>
        [ModelScriptSetter("if(value) this.onSetDialogTitle(value);")]
        string[] TitleArray
        {
            set;
        }
        /// <summary>
        /// 关闭对话框
        /// </summary>
        [ModelScriptSetter("if(value) this.onCloseWindow(value);")]
        string CloseWindow
        {
            // CloseWindow passes its value on to onCloseWindow. Close below uses its value only as
            // a guard and calls onClose with no argument.
            set;
        }
        /// <summary>
        /// 关闭对话框或界面
        /// </summary>
        [ModelScriptSetter("if(value) this.onClose();")]
        string Close
        {
            set;
        }
        /// <summary>
        /// 实体个数
        /// </summary>
        [ModelScriptGetter("return this.onGetEntityCount();")]
        int TotalEntityCount
        {
            get;
        }
        /// <summary>
        /// 窗体个数
        /// </summary>
        [ModelScriptGetter("return this.onGetFormCount();")]
        int TotalFormCount
        {
            get;
        }
        /// <summary>
        /// 界面跳转或默认执行
        /// </summary>
        [ModelScriptSetter("if(value) this.GoOnDefaultExec(value);")]
        string GoOnDefault
        {
            // The page function here is GoOnDefaultExec, named without the on prefix that most
            // other scripts in this interface use.
            set;
        }
        /// <summary>
        /// 补充的参数
        /// </summary>
        string[] InitArgument
        {
            set;
        }
        /// <summary>
        /// 公式id
        /// </summary>
        int DefaultFmlId
        {
            set;
        }
        /// <summary>
        /// 设置是否设置了taskId
        /// </summary>
        bool IsModuleParamSetTaskId { set; }
    }
}
