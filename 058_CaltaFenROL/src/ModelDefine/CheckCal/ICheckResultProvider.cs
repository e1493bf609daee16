/*
 * Declares the model contract for the check result page, combining IWebFormProvider with
 * IModulePara. Its members cover several areas: check history records (add, show, select, delete
 * and validate ids); the current check title with its error, warning and prompt labels; initial
 * parameters read from the page (task, period, data area, formula scheme, entity keys, users and
 * the query flag); and the selected task, period, data area and scheme. It also holds a cached
 * Guid and flags for showing error, warning and prompt formulas. Most setters are scripts that
 * call a named page function only when the value is truthy.
 */
using System;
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

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// ModelProvider names CheckResultProvider as the implementing type. Each selection is split
    /// between a plain getter and a scripted setter: selPeriod is read directly, while setSelPeriod
    /// calls onSetSelPeriod, so reading and writing one selection use two different members.
    /// DelAllCheck, hideAllUI and Close use their value only as a guard and call their function
    /// without it. IsAllCheckErrorExplainShow reaches onSetIsAllUserShow only when true.
    /// </summary>
    [ModelProvider(typeof(CheckResultProvider))]
    public interface ICheckResultProvider : IWebFormProvider, IModulePara
    {
        /// <summary>
        /// 历史检查记录选项
        /// </summary>
        [ModelScriptSetter("if(value) this.onAddCheckHistory(value);")]
        string CheckListOption { set; }
        /// <summary>
        /// 是否显示历史检查记录选项
        /// </summary>
        [ModelScriptSetter("if(value) this.onShowCheckListDiv(value);")]
        string ShowCheckListDiv { set; }
        /// <summary>
        /// 选择的历史检查记录
        /// </summary>
        string selCheckHistory { get; set; }
        /// <summary>
        /// 是否显示警告
        /// </summary>
        [ModelScriptSetter("if(value) this.onPopWarning(value);")]
        string[] warningMsg { set; }
        /// <summary>
        /// 提示顺序错误
        /// </summary>
        [ModelScriptSetter("if(value) this.onPromptConflictWarning(value);")]
        string FlagConflictWarning { set; }
        /// <summary>
        /// 获取当前检查公式名称
        /// </summary>
        [ModelScriptGetter("return this.getCurrentCheckTitle();")]
        string currentCheckTitle { get; }

        /// <summary>
        /// 删除当前检查公式名称
        /// </summary>
        [ModelScriptSetter("if(value) this.delCurrentCheckTitle(value);")]
        string delOptionValue { set; }
        /// <summary>
        /// 清空所有检查公式名称
        /// </summary>
        [ModelScriptSetter("if(value) this.OnDelAllCheck();")]
        string DelAllCheck { set; }
        /// <summary>
        /// 是否显示公式
        /// </summary>
        bool cbShowFml { get; set; }
        /// <summary>
        /// 改变检查名称
        /// </summary>
        [ModelScriptSetter("if(value) this.onChangeCheckTitle(value);")]
        string changeCheckName { set; }
        /// <summary>
        /// 改变检查错误名称
        /// </summary>
        [ModelScriptSetter("if(value) this.onChangeErrorName(value);")]
        string lblErrorName { set; }
        /// <summary>
        /// 改变检查警告名称
        /// </summary>
        [ModelScriptSetter("if(value) this.onChangeWarningName(value);")]
        string lblWarningName { set; }
        /// <summary>
        /// 改变检查提示名称
        /// </summary>
        [ModelScriptSetter("if(value) this.onChangePromptName(value);")]
        string lblPromptName { set; }
        /// <summary>
        /// 隐藏检查过程的UI
        /// </summary>
        [ModelScriptSetter("if(value) this.onHideAllUI();")]
        string hideAllUI { set; }
        /// <summary>
        /// 关闭
        /// </summary>
        [ModelScriptSetter("if(value) this.onClose();")]
        string Close { set; }
        /// <summary>
        /// 导出路径
        /// </summary>
        [ModelScriptSetter("if(value) this.onExportOut(value);")]
        string[] ExportOutInfo
        {
            // This setter forwards the export array to onExportOut and skips null.
            set;
        }
        /// <summary>
        /// 判断删除的历史记录ID是否正确
        /// </summary>
        [ModelScriptSetter("if(value) this.JudgeDeleteCheckId(value)")]
        string JudgeDeleteCheckId
        {
            // The setter calls a page function with the same name, JudgeDeleteCheckId, passing the
            // value when it is truthy. The getters that follow read initial parameters through
            // page functions with no guard, so they return whatever those functions give,
            // including 0 or an empty string.
            set;
        }

       /// <summary>
        /// 任务ID
        /// </summary>
        [ModelScriptGetter("return this.onGetInitTaskId();")]
        int InitTaskId { get; }

        /// <summary>
        /// 时期
        /// </summary>
        [ModelScriptGetter("return this.onGetInitPeriod();")]
        string InitPeriod { get; }

        /// <summary>
        /// 功能模块名称
        /// </summary>
        [ModelScriptGetter("return this.onGetFunctionName();")]
        string FunctionName { get; }

        /// <summary>
        /// 数据域
        /// </summary>
        [ModelScriptGetter("return this.onGetInitDataAreaCode();")]
        string InitDataAreaCode { get; }

        /// <summary>
        /// 来自其它模块的实体键(以逗号分开)
        /// </summary>
        [ModelScriptGetter("return this.onGetEntityKeys();")]
        string EntityKeys { get; }

        /// <summary>
        /// 检查门户用户列表
        /// </summary>
        [ModelScriptGetter("return this.onGetCheckUsers();")]
        string CheckUsers { get; }

        /// <summary>
        /// 是否即席查询
        /// </summary>
        [ModelScriptGetter("return this.onGetIsQuery();")]
        string IsQuery { get; }
        /// <summary>
        /// 方案ID
        /// </summary>
        [ModelScriptGetter("return this.onGetInitFmlSchemeId();")]
        int InitFmlSchemeId { get; }

        /// <summary>
        /// 设置底部校验人
        /// </summary>
        [ModelScriptSetter("if(value) this.onSetUserCode(value);")]
        string CheckUserCode { set; }

        /// <summary>
        /// 是否显示公式错误说明中的全部用户
        /// </summary>
        [ModelScriptSetter("if(value) this.onSetIsAllUserShow(value);")]
        bool IsAllCheckErrorExplainShow { set; }

        /// <summary>
        /// 平台是否显示查询界面
        /// </summary>
        [ModelScriptGetter("return this.OnGetIsShowQueryUI();")]
        int IsShowQueryUi { get; }
        /// <summary>
        /// 当前任务组ID
        /// </summary>
        string selTask { get; }
        /// <summary>
        /// 设置选择的组织机构
        /// </summary>
        [ModelScriptSetter("if(value) this.onSetSelTask(value);")]
        string setSelTask { set; }

        /// <summary>
        /// 跳转到打印界面
        /// </summary>
        [ModelScriptSetter("if(value) this.onGotoPrintPage(value);")]
        string GoToPrintPage { set; }

        /// <summary>
        /// 当前时期
        /// </summary>
        string selPeriod { get; }
        /// <summary>
        /// 设置选择的时期
        /// </summary>
        [ModelScriptSetter("if(value) this.onSetSelPeriod(value);")]
        string setSelPeriod { set; }

        /// <summary>
        /// 当前数据域
        /// </summary>
        string selDataArea { get; }
        /// <summary>
        /// 设置选择的数据域
        /// </summary>
        [ModelScriptSetter("if(value) this.onSetSelDataArea(value);")]
        string setSelDataArea { set; }

        /// <summary>
        /// 当前方案
        /// </summary>
        string selFmlScheme { get; }
        /// <summary>
        /// 设置选择的方案
        /// </summary>
        [ModelScriptSetter("if(value) this.onSetSelFmlScheme(value);")]
        string setSelFmlScheme { set; }


        /// <summary>
        /// 获取和设置缓存的Guid
        /// </summary>
        [ModelScriptSetter("if(value) this.onSetCachGuid(value);")]
        [ModelScriptGetter(" return this.onGetCachGuid();")]
        string Guid { get; set; }
        /// <summary>
        /// The Guid above reads and writes the cached key through onGetCachGuid and onSetCachGuid,
        /// and an empty or null Guid never reaches the setter. txtDw is write-only and carries no
        /// script attribute.
        /// </summary>
        string txtDw { set; }
        /// <summary>
        /// Write-only and unscripted, like txtDw. CheckUserCode is the member that calls
        /// onSetUserCode.
        /// </summary>
        string txtCheckUser { set; }

        /// <summary>
        /// 是否显示校验历史
        /// </summary>
        [ModelScriptGetter("return this.OnGetIsShowCheckHistory();")]
        bool IsShowCheckHistory { get; }
        /// <summary>
        /// 设置是否选择的检查类型
        /// </summary>
        bool SetIsChooseFlag { set; }
        /// <summary>
        /// 检查类型(E/W)
        /// </summary>
        string FlagTitle { get; }
        /// <summary>
        /// 公式ID(从前台传递过来)
        /// </summary>
        string CheckIdInUrlParam { get; }

        /// <summary>
        /// 是否因为关闭按钮而跳转
        /// </summary>
        string IsClose { set; }

        #region 检查类型控制
        /// <summary>
        /// 获取或设置是否显示审核公式设置链接List
        /// </summary>
        bool IsShowLink { get; }
        /// <summary>
        /// 是否效验并返回公式的可保存项。
        /// </summary>
        bool IsInfluenceReport { get;}
        /// <summary>
        /// 是否显示错误类型的审核公式
        /// </summary>
        bool IsShowErrorType { get;}
        /// <summary>
        /// 是否显示警告类型的审核公式
        /// </summary>
        bool IsShowWarningType { get;}
        /// <summary>
        /// 是否显示提示类型的审核公式
        /// </summary>
        bool IsShowPromptType { get;}
        /// <summary>
        /// Holds check results as a JsonArray with both a getter and a setter and no script
        /// attribute. It is the only member here whose type is not a string, number, bool or string
        /// array.
        /// </summary>
        JsonArray CheckResultForPassUnpass { get; set; }
        #endregion

        /// <summary>
        /// Sits outside the region and, like CheckResultForPassUnpass, is read and written without
        /// a script attribute.
        /// </summary>
        bool IsEnablePassUnpass { get; set; }
    }
}
