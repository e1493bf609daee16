/*
 * Backs the dialog that adds or edits one subsystem. On first load only, OnLoad reads the
 * operation, province, task and subsystem code that the opener left in Domain.UserState, fills the
 * provider, and queues script that sets the dialog's initial state. Command handles
 * OperateConfirm: it validates the entered code and title and builds the full code
 * prov-task-form-NNN. It then saves through SubSystemManager, reloads the current tab's data set,
 * clears the operation keys and closes the window; after a successful add it opens the
 * ApplyToPeriod window. Errors reach the user as jAlert calls appended to Domain.AfterScript.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;

using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    /// <summary>
    /// Plain auto-properties carrying the dialog's values; the interface links GetBusinessModel to
    /// the page's onGetBusinessModel script.
    /// </summary>
    public class SubSystemProvider : WebFromProvider, ISubSystemProvider
    {
        public string OwnProvince { get; set; }

        public string OwnForm { get; set; }

        public string SubSysCode { get; set; }

        public string SubSysTitle { get; set; }

        public int GetBusinessModel { get; set; }
    }

    [Model]
    public class SubSystemModel : WebForm<ISubSystemProvider>
    {
        /// <summary>
        /// Created once per model instance and used for every task and form lookup in this class.
        /// </summary>
        private readonly IRunTimeViewController _runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

        public SubSystemModel(string name, CaltaFen.ROL.UI.Model.Model.ScopeCode scope)
            : base(name, scope)
        { }

        public override void OnLoad(HttpContext context)
        {
            // Only the first request fills the dialog, so postbacks keep what the user typed.
            if (!IsPostBack)
            {
                try
                {
                    // The opener must set OperateType; without it the dialog shows an error and
                    // stays empty.
                    if (!Domain.UserState.ContainsKey("OperateType"))
                    {
                        Domain.AfterScript += "jAlert('获取当前操作类型出错！', '系统提示', null);";
                        return;
                    }

                    // Keeps the whole ProvinceInfo string; elsewhere only the part before the
                    // first '|' is used as the province code.
                    this.Provider.OwnProvince = Domain.UserState["ProvinceInfo"].ToString();

                    // The task code is the part of TaskInfo before the first '|'.
                    var taskCode = Domain.UserState["TaskInfo"].ToString().Split('|')[0];
                    TaskDefine taskDefine = _runTimeViewController.QueryTaskDefineByCode(taskCode);

                    // Maps a task code to a comma-separated list of the form codes whose
                    // subsystems carry a business mode.
                    var businessForms = new ConfigureManager().GetBusinessModeForms();

                    bool enableBusiness = false;

                    ISubSystemManager subSystemManager = new SubSystemManager(Context);
                    var operateType = Domain.UserState["OperateType"].ToString();
                    if (operateType.Equals("AddSubSystem"))//新增子系统
                    {
                        var optionItem = Domain.FindModel<FormTreeModel>().Provider.SelectedItem;
                        if (optionItem == null)
                        {
                            Domain.AfterScript += "jAlert('获取树形选择节点出错！', '系统提示', null);";
                            return;
                        }
                        // The node key's second '_'-separated part is the form id, e.g. a key
                        // "f_12" gives QueryFormById(12); a non-numeric part throws and lands in
                        // the catch.
                        var formDefine = _runTimeViewController.QueryFormById(int.Parse(optionItem.Key.Split('_')[1]));
                        this.Provider.OwnForm = formDefine.Code + "|" + formDefine.Title;
                        // Pre-fills the code field with a suggestion for this province and form.
                        this.Provider.SubSysCode = subSystemManager.GetCodeOrder(Domain.UserState["ProvinceInfo"].ToString().Split('|')[0], formDefine.Code);
                        // The selector shows only if the form code is in the task's list, e.g.
                        // FormCodes "A01,B02" with form B02 gives true; a task absent from the
                        // settings makes the indexer throw KeyNotFoundException, which the catch
                        // reports.
                        enableBusiness = businessForms[taskCode].Split(',').Contains(formDefine.Code);
                        // ToLower turns True/False into JavaScript true/false literals.
                        Domain.AfterScript += "$.m('SubSystemModel').onInitState({EnableSubSysCode:true, VisibleBusinessMode:" + enableBusiness.ToString().ToLower() + ", CanEditTitle:true});";
                    }
                    else if (operateType.Equals("EditSubSystem"))//编辑子系统
                    {
                        var subSystemCode = Domain.UserState["SubSystemCode"].ToString();
                        // The apply checks below run against the default period for the period
                        // type of the task's FromPeriod.
                        var period = CommonMethod.GetDefaultPeriod(new com.miletra.period.PeriodWrapper(taskDefine.FromPeriod).Type);
                        IApplyStateManager applyStateManager = new ApplyStateManager();
                        bool isSubsysEditable = true;
                        string msg = string.Empty;
                        // The title stays editable unless apply records exist and either one lies
                        // in a history period, or the subsystem is applied in the current period
                        // and its form is uploaded.
                        if (applyStateManager.IsApplyStateExist(subSystemCode, ApplyKind.SubSystem))
                        {
                            if (applyStateManager.IsApplyInHistory(subSystemCode, ApplyKind.SubSystem, period))
                            {
                                isSubsysEditable = false;
                                msg = "子系统在历史时期中已被应用，不允许修改子系统名称！";
                            }
                            // If both checks hit, this message replaces the history one.
                            if (applyStateManager.IsApplyStateExist(subSystemCode, ApplyKind.SubSystem, period))
                            {
                                bool isFormUploaded = new CommonMethod().IsFormUploaded(Context, subSystemCode, period);
                                if (isFormUploaded)
                                {
                                    isSubsysEditable = false;
                                    msg = "子系统在当前期已被应用且表单已" + StaticNames.StaticName.Upload + "，不允许修改子系统名称！";
                                }
                            }
                        }

                        // Full codes have the form prov-task-form-NNN, so part 2 is the form code
                        // and part 3 is the three digits shown in the code field.
                        var formDefine = _runTimeViewController.QueryFormByCodeInTask(taskDefine.ID, subSystemCode.Split('-')[2]);
                        this.Provider.OwnForm = formDefine.Code + "|" + formDefine.Title;
                        enableBusiness = businessForms[taskCode].Split(',').Contains(formDefine.Code);

                        var subSysDefine = subSystemManager.QuerySubSystem(subSystemCode);
                        this.Provider.SubSysCode = subSysDefine.Code.Split('-')[3];
                        this.Provider.SubSysTitle = subSysDefine.Title;

                        Domain.AfterScript += "$.m('SubSystemModel').onInitState({EnableSubSysCode:true, VisibleBusinessMode:" + enableBusiness.ToString().ToLower() + ", CanEditTitle:" + isSubsysEditable.ToString().ToLower() + "});";
                        if (enableBusiness)
                        {
                            // Appended after onInitState, which is the call that makes the
                            // business-mode selector visible.
                            Domain.AfterScript += "$.m('SubSystemModel').onSetBusinessMode('" + subSysDefine.BusinessMode + "');";
                        }

                        if (!isSubsysEditable)
                        {
                            Domain.AfterScript += "jAlert('" + msg + "', '系统提示', null);";
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, such as a missing UserState key or form, is shown as a jAlert
                    // instead of failing the request.
                    Domain.AfterScript += "jAlert('" + ex.Message + "', '系统提示', null);";
                }
            }
        }

        public override void Command()
        {
            // Only OperateConfirm is handled; other command names do nothing.
            if (this.Provider.CommandName == "OperateConfirm")
            {
                try
                {
                    // Validation failures return before UserState is cleared, so the window stays
                    // open for correction.
                    if (String.IsNullOrEmpty(this.Provider.SubSysCode))
                    {
                        Domain.AfterScript += "jAlert('子系统编码不能为空！', '系统提示', null);";
                        return;
                    }
                    if (String.IsNullOrEmpty(this.Provider.SubSysTitle))
                    {
                        Domain.AfterScript += "jAlert('子系统名称不能为空！', '系统提示', null);";
                        return;
                    }
                    // Exactly three digits: "007" passes, while "07" and "0a7" fail.
                    Regex r = new Regex("^[0-9]{3}$");
                    if (!r.IsMatch(this.Provider.SubSysCode))
                    {
                        Domain.AfterScript += "jAlert('子系统编码必须为3位数字的组合！', '系统提示', null);";
                        return;
                    }
                    // Rejects a '<' directly followed by a letter, e.g. "a<b" fails while "1<2"
                    // and "a < b" pass.
                    Regex r1 = new Regex("^.*\\<[a-zA-Z]+\\>?.*$");
                    if (r1.IsMatch(this.Provider.SubSysTitle))
                    {
                        Domain.AfterScript += "jAlert('子系统名称包含特殊字符,【<】号后不能有字母字符，否则会被作为Html元素处理！', '系统提示', null);";
                        return;
                    }

                    if (!Domain.UserState.ContainsKey("OperateType"))
                    {
                        Domain.AfterScript += "jAlert('获取当前操作类型出错！', '系统提示', null);";
                        return;
                    }

                    ISubSystemManager subSystemManager = new SubSystemManager(Context);
                    var provCode = Domain.UserState["ProvinceInfo"].ToString().Split('|')[0];
                    var taskCode = Domain.UserState["TaskInfo"].ToString().Split('|')[0];
                    TaskDefine taskDefine = _runTimeViewController.QueryTaskDefineByCode(taskCode);

                    var businessForms = new ConfigureManager().GetBusinessModeForms();

                    var subSysCode = String.Empty;
                    bool isAddSubSystem = false;
                    var operateType = Domain.UserState["OperateType"].ToString();
                    if (operateType.Equals("AddSubSystem"))//新增子系统
                    {
                        var optionItem = Domain.FindModel<FormTreeModel>().Provider.SelectedItem;
                        var formDefine = _runTimeViewController.QueryFormById(int.Parse(optionItem.Key.Split('_')[1]));
                        // E.g. province P, task T, form F and entered digits 001 give "P-T-F-001".
                        subSysCode = provCode + '-' + taskCode + '-' + formDefine.Code + '-' + this.Provider.SubSysCode;

                        //验证SubSysCode是否已存在
                        var isExist = subSystemManager.IsSubSystemExist(subSysCode);
                        // An existing full code blocks the add; nothing is overwritten.
                        if (isExist)
                        {
                            Domain.AfterScript += "jAlert('该子系统编码已存在，请重新输入！', '系统提示', null);";
                            return;
                        }

                        //验证SubSysTitle是否已存在
                        var exCode = String.Empty;
                        // Titles must be unique per province and form, compared after trimming
                        // spaces only; exCode receives the code that already holds the title.
                        if (subSystemManager.IsSubSysTitleExist(provCode, formDefine.Code, this.Provider.SubSysTitle.Trim(' '), ref exCode))
                        {
                            // A title match conflicts only when it belongs to a different code.
                            if (!subSysCode.Equals(exCode))
                            {
                                Domain.AfterScript += "jAlert('该表单下已存在相同的子系统名称，请重新输入！', '系统提示', null);";
                                return;
                            }
                        }

                        var subSysDefine = new SubSystemDefine();
                        subSysDefine.Code = subSysCode;
                        subSysDefine.Title = this.Provider.SubSysTitle.Trim(' ');
                        // A business mode is stored only for forms listed for the task; otherwise
                        // SubSystemDefine keeps its own value.
                        if (businessForms[taskCode].Split(',').Contains(formDefine.Code))
                        {
                            subSysDefine.BusinessMode = this.Provider.GetBusinessModel;
                        }

                        // There is no success alert for an add; the apply window opened below
                        // follows instead.
                        var result = subSystemManager.AddSubSystem(subSysDefine);
                        if (result)
                        {
                            isAddSubSystem = true;
                            Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.CreateSubSystem, "新建子系统", "子系统编码：" + subSysCode, CaltaFen.Nep.Context.GetRolContext(Context).UserID, "子系统及科目管理"));
                        }
                    }
                    else if (operateType.Equals("EditSubSystem"))//编辑子系统
                    {
                        // The code of the subsystem opened for editing, set by the opener.
                        subSysCode = Domain.UserState["SubSystemCode"].ToString();

                        var formDefine = _runTimeViewController.QueryFormByCodeInTask(taskDefine.ID, subSysCode.Split('-')[2]);
                        // The code is rebuilt from the three digits of the code opened, so an edit
                        // always targets the subsystem that was opened.
                        subSysCode = provCode + '-' + taskCode + '-' + formDefine.Code + '-' + subSysCode.Split('-')[3];

                        var exCode = String.Empty;
                        // A subsystem keeping its own title passes, because exCode then equals
                        // subSysCode.
                        if (subSystemManager.IsSubSysTitleExist(provCode, formDefine.Code, this.Provider.SubSysTitle.Trim(' '), ref exCode))
                        {
                            if (!subSysCode.Equals(exCode))
                            {
                                Domain.AfterScript += "jAlert('该表单下已存在相同的子系统名称，请重新输入！', '系统提示', null);";
                                return;
                            }
                        }

                        var subSysDefine = new SubSystemDefine();
                        subSysDefine.Code = subSysCode;
                        subSysDefine.Title = this.Provider.SubSysTitle.Trim(' ');
                        if (businessForms[taskCode].Split(',').Contains(formDefine.Code))
                        {
                            subSysDefine.BusinessMode = this.Provider.GetBusinessModel;
                        }

                        var result = subSystemManager.UpdateSubSystem(subSysDefine);
                        if (result)
                        {
                            Domain.AfterScript += "jAlert('编辑子系统成功！', '系统提示', null);";
                            Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.CreateSubSystem, "编辑子系统", "子系统编码：" + subSysCode, CaltaFen.Nep.Context.GetRolContext(Context).UserID, "子系统及科目管理"));
                        }
                    }

                    // Reached after either branch, even when Add or Update returned false or
                    // OperateType matched neither value.
                    int tabIndex = Domain.FindModel<ManagerTabModel>().Provider.SelectedIndex;
                    CommonMethod com = new CommonMethod();
                    string itemName = com.GetTabItemModel(tabIndex);
                    //刷新当前Tab
                    var dataSetName = itemName + "DataSet";
                    WebDataSet dataSet = Domain.GetModel<WebDataSet>(dataSetName);
                    (dataSet.Provider as IResultScriptModelProvider).EvalScript = new WebDataSet.Reload();

                    // Clearing these keys ends the operation, so the next opening of the dialog
                    // must set them again.
                    Domain.UserState.Remove("OperateType");
                    Domain.UserState.Remove("SubSystemCode");
                    Domain.AfterScript += "$.ui.window.close('SubSystem');";

                    //显示应用该子系统到当前年份的可用时期 弹出框
                    if (isAddSubSystem)
                    {
                        // Hands the new code and the prompt text to the ApplyToPeriod window
                        // through UserState.
                        Domain.UserState["ApplyCode"] = subSysCode;
                        Domain.UserState["ApplyInfo"] = "应用该子系统到当前年份的可用时期？";
                        // The current period comes from the default period of the task's period
                        // type and is passed to ApplyToPeriod.ascx as the CurrentPeriod query
                        // value.
                        var defaultPeriod = CommonMethod.GetDefaultPeriod(new global::com.miletra.period.PeriodWrapper(taskDefine.FromPeriod).Type);
                        var period = new global::com.miletra.period.PeriodWrapper(defaultPeriod).Period;
                        WebWindowDefine WindowDefine = new WebWindowDefine("子系统应用",
                            ResolveControlUrl(string.Format("~/Modules/SubSysAndSubjectManager/ApplyToPeriod.ascx?CurrentPeriod={0}", period)), true);
                        WindowDefine.Name = "ApplyToPeriod";
                        WindowDefine.Width = 300;
                        WindowDefine.Height = 200;
                        WindowDefine.Buttons = "close";
                        base.SendMessage(new MSGWindowOpen(WindowDefine));
                    }
                }
                catch (Exception ex)
                {
                    // Reports any failure during save, refresh or window setup as a jAlert.
                    Domain.AfterScript += "jAlert('" + ex.Message + "', '系统提示', null);";
                }
            }
        }
    }
}
