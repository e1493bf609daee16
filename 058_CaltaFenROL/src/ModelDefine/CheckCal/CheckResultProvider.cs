/*
 * Holds, as plain auto-properties with no logic of their own, the state exchanged by the check
 * result page. This covers level visibility switches, initial task, period, data area, scheme and
 * entity filters, history and deletion controls, export data and pass/unpass results. The class
 * implements ICheckResultProvider and IModulePara, so any property one of them declares cannot be
 * renamed or removed here alone.
 */
#region

using System;
using System.Web;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Impl;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FmlCheck.CheckBusiness;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.UI;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Utils;
using CaltaFen.ROL.Workflow.Report;

#endregion

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    //成为模块的提供者

    public class CheckResultProvider : WebFromProvider, ICheckResultProvider, IModulePara
    {
        public string ModuleRef { get; set; }
        public string TabRef { get; set; }

        public string CheckListOption { get; set; }
        public string ShowCheckListDiv { get; set; }
        public string selCheckHistory { get; set; }
        public string[] warningMsg { get; set; }
        public string FlagConflictWarning { get; set; }
        public string GoToPrintPage { get; set; }
        public string currentCheckTitle { get; set; }

        public string delOptionValue { get; set; }
        public string DelAllCheck { get; set; }
        public bool cbShowFml { get; set; }

        public string changeCheckName { get; set; }
        public string lblErrorName { get; set; }
        public string lblWarningName { get; set; }
        public string lblPromptName { get; set; }

        public string hideAllUI { get; set; }
        public string Close { get; set; }

        public string[] ExportOutInfo { get; set; }
        public string JudgeDeleteCheckId { get; set; }

        /// <summary>
        /// InitTaskId and InitFmlSchemeId are ints and read 0 when never set; the other Init and
        /// filter values are strings and read null.
        /// </summary>
        public int InitTaskId { get; set; }
        public string InitPeriod { get; set; }
        public string FunctionName { get; set; }

        public string InitDataAreaCode { get; set; }
        public string EntityKeys { get; set; }
        public string CheckUsers { get; set; }

        public string IsQuery { get; set; }
        public int InitFmlSchemeId { get; set; }
        public string CheckUserCode { get; set; }
        public bool IsAllCheckErrorExplainShow { get; set; }

        /// <summary>
        /// An int, unlike the other Is* switches in this class, which are bools.
        /// </summary>
        public int IsShowQueryUi { get; set; }

        /// <summary>
        /// Task, period, data area and scheme each have a sel and a setSel string. Nothing here
        /// links the two, so any relation between them is kept by the code that reads and writes
        /// them.
        /// </summary>
        public string selTask { get; set; }
        public string setSelTask { get; set; }

        public string selPeriod { get; set; }
        public string setSelPeriod { get; set; }

        public string selDataArea { get; set; }
        public string setSelDataArea { get; set; }

        public string selFmlScheme { get; set; }
        public string setSelFmlScheme { get; set; }

        public string Guid { get; set; }


        public string txtDw { get; set; }

        public string txtCheckUser { get; set; }

        /// <summary>
        /// 是否显示审核历史记录界面
        /// </summary>
        public bool IsShowCheckHistory { get; set; }

        /// <summary>
        /// 是否允许通过
        /// </summary>
        public bool SetIsChooseFlag { get; set; }

        /// <summary>
        /// 旗标审核标识是否显示
        /// </summary>
        public string FlagTitle { get; set; }

        public string CheckIdInUrlParam { get; set; }

        public string IsClose { get; set; }


        /// <summary>
        /// 是否显示链接按钮
        /// </summary>
        public bool IsShowLink { get; set; }

        /// <summary>
        ///是否影响报表
        /// </summary>
        public bool IsInfluenceReport { get; set; }

        /// <summary>
        /// 是否显示错误类型
        /// </summary>
        public bool IsShowErrorType { get; set; }

        /// <summary>
        /// 是否显示警告类型
        /// </summary>
        public bool IsShowWarningType { get; set; }

        /// <summary>
        /// 是否显示提示类型
        /// </summary>
        public bool IsShowPromptType { get; set; }

        /// <summary>
        /// Null until assigned; it is the only JSON-typed value the provider carries.
        /// </summary>
        public JsonArray CheckResultForPassUnpass { get; set; }

        public bool IsEnablePassUnpass { get; set; }
    }
}
