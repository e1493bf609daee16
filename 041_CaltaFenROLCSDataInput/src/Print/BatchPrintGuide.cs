/*
 * Runs a three-step batch-print wizard inside a SelectGuide: step 1 picks the task, period and
 * data area on a PrintTaskSelect, step 2 picks entities on an EntitySelectGuide, and step 3 picks
 * forms on a ReportSelector. Each step change goes through selectGuide_GuideSelectStep, which
 * copies the selections from the page being left into the public properties. Those properties are
 * bound through providerBatchPrintGuide to the ModelNBatchPrintGuide model. Submit is enabled on
 * steps 2 and 3. It validates the current page, runs the model's Submit action and then replays
 * formPrint.Actions through the DraviLio report or bill printer while a progress job tracks each
 * action.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.ROL.Client.GuideCommon;
using CaltaFen.ROL.UI.Window;
using CaltaFen.CommonControl;
using CaltaFen.CommonControl.Control.SelectGuide;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.ROL.FmlRun.CS;
using CaltaFen.ROL.Definitions;
using DraviLio;
using CaltaFen.ROL.UI.Window.Registory;


// 主界面"批量打印"菜单(BatchPrint)打开的窗口
[assembly: Window("BatchPrintCtrl", typeof(CaltaFen.ROL.CS.DataInput.Print.BatchPrintGuide))]

namespace CaltaFen.ROL.CS.DataInput.Print
{
    /// <summary>
    /// 批量打印流程管理控件.
    /// </summary>
    public class BatchPrintGuide : UIControl
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 向导控件.
        /// </summary>
        private CaltaFen.CommonControl.Control.SelectGuide.SelectGuide selectGuide;

        /// <summary>
        /// 批量打印数据提供源.
        /// </summary>
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerBatchPrintGuide;

        /// <summary>
        /// 表单打印控件.
        /// </summary>
        private FormPrint formPrint;

        /// <summary>
        /// 任务Id.
        /// </summary>
        public int TaskId { get; set; }
                
        /// <summary>
        ///  任务时点标识.
        /// </summary>
        public string PeriodKeyData{ get; set; }

        /// <summary>
        /// 录入区域代码.
        /// </summary>
        public string DataAreaCode{ get; set; }
        
        /// <summary>
        /// 选中输出的实体.
        /// </summary>
        public List<string> EntitySelectKeyDatas{ get; set; }

        /// <summary>
        /// 表单选择的实体.
        /// </summary>
        public List<int> FormSelectResult{ get; set; }

        /// <summary>
        /// 当前打印模板Id.
        /// </summary>
        public int CurrentPrintTempletId { get; set; }

        /// <summary>
        /// 当前所处步骤.
        /// </summary>
        public int CurStep { get; set; }

        /// <summary>
        /// 提示信息.
        /// </summary>        
        public string AlertMessage { get; set; }

        /// <summary>
        /// 是否打印空表.
        /// </summary>
        public bool IsPrintEmptyForm { get; set; }
        
        /// <summary>
        /// Set to a new value on each PrintForms call; its string form is the key that ties the
        /// MemJobState, JobStateManager and ProgressDlg together for that run.
        /// </summary>
        private Guid JobGuid { get; set; }
        
        /// <summary>
        /// The three wizard pages are created once and reused, so a page keeps its selections when
        /// the user steps back and forth.
        /// </summary>
        private CaltaFen.ROL.Client.GuideCommon.PrintTaskSelect printTaskSelect = new PrintTaskSelect();

        private CaltaFen.ROL.Client.GuideCommon.EntitySelectGuide entitySelectGuide = new CaltaFen.ROL.Client.GuideCommon.EntitySelectGuide();

        private CaltaFen.ROL.Client.GuideCommon.ReportSelector reportSelector = new ReportSelector();

        /// <summary>
        /// 初始化BatchPrintGuide控件。
        /// </summary>
        public BatchPrintGuide()
        {
            // Besides building the layout, this registers the property bindings and hooks up the
            // GuideSelectStep and Load handlers that drive the wizard.
            InitializeComponent();
        }

        /// <summary>
        /// 批量打印管理控件加载.
        /// </summary>
        /// <param name="sender">事件源.</param>
        /// <param name="e">系统事件对象.</param>
        private void BatchPrintGuide_Load(object sender, EventArgs e)
        {
            // ParentForm is null when the control is not hosted in a form, so every access to the
            // host window is guarded.
            if (ParentForm != null)
            {
                ParentForm.MaximizeBox = ParentForm.MinimizeBox = false;
                ParentForm.FormBorderStyle = FormBorderStyle.FixedSingle;
            }

            // A TaskId of 0 marks a selector as never loaded; steps 2 and 3 rely on this to set
            // values without calling Reload on their first visit.
            entitySelectGuide.TaskId = 0;
            entitySelectGuide.PeriodStr = string.Empty;

            reportSelector.TaskId = 0;
            // Starts at step 1, where SetBtnState enables only Next and Cancel.
            selectGuide.TotalStep = 3;
            selectGuide.CurStep = 1;
            this.SetBtnState(selectGuide.CurStep);

            this.printTaskSelect.Dock = DockStyle.Fill;
            SetFormTitle("批量打印--任务时期选择");
            this.selectGuide.AddControlToGuide(printTaskSelect);
            // A null task list is treated as a failed fetch: the host form closes and the method
            // returns before the selection lists below are created, so they stay null.
            if (printTaskSelect.TaskItemsMember == null)
            {
                CaltaFen.CommonControl.CommonMsgDlg.MsgDlg("获取任务信息失败。");
                if (ParentForm != null)
                {
                    this.ParentForm.Close();
                }
                return;
            }

            EntitySelectKeyDatas = new List<string>();
            FormSelectResult = new List<int>();
        }

        /// <summary>
        /// 设置窗体标题
        /// </summary>
        /// <param name="title">标题.</param>
        private void SetFormTitle(string title)
        {
            if (ParentForm != null)
            {
                this.ParentForm.Text = title;
            }
        }

        /// <summary>
        /// 设置操作按钮状态.
        /// </summary>
        /// <param name="index">步骤索引.</param>
        private void SetBtnState(int index)
        {
            // Cancel stays enabled for every index except -1; other index values leave Next, Back
            // and Submit as they were.
            selectGuide.BtnCancleEnabled = true;
            switch (index)
            {
                // Step 2 enables both Next and Submit. Submitting from step 2 prints with whatever
                // FormSelectResult already holds, which is empty unless step 3 was visited
                // earlier.
                case 1:
                    selectGuide.BtnNextEnabled = true;
                    selectGuide.BtnBackEnabled = false;
                    selectGuide.BtnSubmitEnabled = false;
                    break;
                case 2:
                    selectGuide.BtnBackEnabled = true;
                    selectGuide.BtnNextEnabled = true;
                    selectGuide.BtnSubmitEnabled = true;
                    break;
                case 3:
                    selectGuide.BtnBackEnabled = true;
                    selectGuide.BtnNextEnabled = false;
                    selectGuide.BtnSubmitEnabled = true;
                    break;
                // Used while printing, so that no navigation can happen until PrintForms returns.
                case -1:
                    selectGuide.BtnNextEnabled = false;
                    selectGuide.BtnBackEnabled = false;
                    selectGuide.BtnSubmitEnabled = false;
                    selectGuide.BtnCancleEnabled = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 批量打印管理选择改变时触发的事件.
        /// </summary>
        /// <param name="curIndex">当前索引.</param>
        /// <param name="oldIndex">上一个索引.</param>
        /// <param name="isCancle">取消.</param>
        /// <param name="isSubmit">提交.</param>
        private void selectGuide_GuideSelectStep(int curIndex, int oldIndex,bool isCancle,bool isSubmit)
        {
            // Cancel closes the window from any step without saving or printing.
            if (isCancle)
            {
                this.FormClose();
                return;
            }
            try
            {
                #region 取值

                // When validation in SetSubmitData fails, a dialog has already been shown and the
                // method returns without changing the step or the buttons.
                if (isSubmit)
                {
                    if (SetSubmitData(curIndex))
                    {
                        this.SetBtnState(-1);
                        SetFormTitle("批量打印--表单选择");
                        // On a failed print the wizard re-enters navigation with isSubmit false to
                        // show the same page again. For example, with curIndex 3 and oldIndex 2,
                        // case 3 runs again and copies the entity selection once more; the buttons
                        // are then restored for step 3.
                        if (!PrintForms())
                        {
                            selectGuide.CurStep = curIndex;
                            selectGuide_GuideSelectStep(curIndex, oldIndex, false, false);
                            this.SetBtnState(curIndex);
                            return;
                        }
                        CaltaFen.CommonControl.CommonMsgDlg.MsgDlg("打印完成。");
                        FormClose();
                    }

                    return;
                }
                    

                #endregion

                // curIndex is the page being entered and oldIndex the page being left, so each
                // case first captures the data of the page it came from.
                switch (curIndex)
                {
                    case 1:
                        // Going back from step 2 keeps the entity choices, so they are still there
                        // when the user moves forward again.
                        if (oldIndex == 2)
                        {
                            SetEntitySelectData();
                        }
                        this.printTaskSelect.Dock = DockStyle.Fill;
                        SetFormTitle("批量打印--实体选择");
                        this.selectGuide.AddControlToGuide(printTaskSelect);
                        if (printTaskSelect.TaskItemsMember == null)
                        {
                            CaltaFen.CommonControl.CommonMsgDlg.MsgDlg("获取任务信息失败。");
                            if (ParentForm != null)
                            {
                                this.ParentForm.Close();
                            }
                            return;
                        }
                        break;
                    case 2:
                        // Leaving step 1 reads the task, period and area that the reload checks
                        // below compare against; coming back from step 3 saves the form choices.
                        if (oldIndex == 1)
                        {
                            SetTaskSelectData();
                        }
                        if (oldIndex == 3)
                        {
                            SetFormSelectData();
                        }
                        // The entity list is reloaded only when the task, period or data area has
                        // changed since the last load. The first visit, when TaskId is 0, only sets the
                        // values, because the control loads its data itself when it is first
                        // shown.
                        if (entitySelectGuide.TaskId != 0 && entitySelectGuide.TaskId != TaskId)
                        {
                            entitySelectGuide.TaskId = TaskId;
                            entitySelectGuide.PeriodStr = PeriodKeyData;
                            entitySelectGuide.DataArea = DataAreaCode;
                            entitySelectGuide.Reload();
                        }
                        if (entitySelectGuide.TaskId == 0)
                        {
                            entitySelectGuide.TaskId = TaskId;
                            entitySelectGuide.PeriodStr = PeriodKeyData;
                            entitySelectGuide.DataArea = DataAreaCode;
                        }
                        // A period change also sets DataArea before the Reload, so the area check
                        // below then finds the values equal and does not reload a second time.
                        if (entitySelectGuide.PeriodStr != PeriodKeyData)
                        {
                            entitySelectGuide.PeriodStr = PeriodKeyData;
                            entitySelectGuide.DataArea = DataAreaCode;
                            entitySelectGuide.Reload();
                        }
                        if (entitySelectGuide.DataArea != DataAreaCode)
                        {
                            entitySelectGuide.DataArea = DataAreaCode;
                            entitySelectGuide.Reload();
                        }
                        entitySelectGuide.Dock = DockStyle.Fill;
                        SetFormTitle("批量打印--实体选择");
                        this.selectGuide.AddControlToGuide(entitySelectGuide);
                        break;
                    case 3:
                        // Step 3 needs at least one entity. Lowering selectGuide.CurStep keeps the
                        // guide on step 2, and the early return skips the button update at the
                        // end.
                        if (entitySelectGuide.entitySelect.CurrentSelectCount == 0)
                        {
                            selectGuide.CurStep -= 1;
                            CaltaFen.CommonControl.CommonMsgDlg.ErrorDlg("错误", "请选择实体。");
                            return;
                        }
                        if (oldIndex == 2)
                        {
                            SetEntitySelectData();
                        }
                        // The filter is rebuilt on every visit. Analytic, DataCollect and Template
                        // forms are included, StatisticAnalysis and Query are excluded, and forms
                        // are filtered by Print authority.
                        reportSelector.GroupId = -1;
                        var temp = new Dictionary<FormType, bool>();
                        temp.Add(FormType.Analytic, true);
                        temp.Add(FormType.DataCollect, true);
                        temp.Add(FormType.StatisticAnalysis, false);
                        temp.Add(FormType.Template, true);
                        temp.Add(FormType.Query, false);
                        reportSelector.FormFilter = new FormSelectFilter(temp, CaltaFen.ROL.DataAccess.AuthorityOptions.Print, false);
                        // Once loaded, the form list is reloaded only when the task has changed or
                        // the list is null or empty. On the first visit it only receives the
                        // TaskId.
                        if (reportSelector.TaskId != 0)
                        {
                            if (reportSelector.TaskId != Convert.ToInt32(TaskId) || reportSelector.FormList == null || reportSelector.FormList.Count <= 0)
                            {
                                reportSelector.TaskId = TaskId;
                                reportSelector.Reload();
                            }
                        }
                        if (reportSelector.TaskId == 0)
                        {
                            reportSelector.TaskId = TaskId;
                        }
                        reportSelector.Dock = DockStyle.Fill;
                        SetFormTitle("批量打印--表单选择");
                        selectGuide.AddControlToGuide(reportSelector);
                        // Shows the print-empty-forms checkbox, whose state SetFormSelectData
                        // copies into IsPrintEmptyForm.
                        reportSelector.ChkPrintFormVisible = true;
                        break;
                }
            }
            catch (Exception)
            {
                // Any exception moves the wizard back one step and shows that page. For example,
                // an error entering step 3 from step 2 redisplays step 2 with oldIndex 2, which
                // captures nothing, and the buttons are set for step 2. At step 1 the index
                // becomes 0, which matches no case and leaves the buttons unchanged.
                CaltaFen.CommonControl.CommonMsgDlg.MsgDlg("批量打印发生错误，错误,请重新尝试。");
                this.selectGuide.CurStep = --curIndex;
                this.selectGuide_GuideSelectStep(curIndex, oldIndex, false, false);
            }

            // Uses curIndex, which the catch block may have lowered, so the buttons match the page
            // actually shown.
            this.SetBtnState(curIndex);
        }
        /// <summary>
        /// Applies the same reload sequence as the step-2 case, comparing strings with Equals
        /// instead of !=.
        /// </summary>
        private void EntitySelectGuideReload()
        {
            if (entitySelectGuide.TaskId != 0 && entitySelectGuide.TaskId != TaskId)
            {
                entitySelectGuide.TaskId = TaskId;
                entitySelectGuide.PeriodStr = PeriodKeyData;
                entitySelectGuide.DataArea = DataAreaCode;
                entitySelectGuide.Reload();
            }
            if (entitySelectGuide.TaskId == 0)
            {
                entitySelectGuide.TaskId = TaskId;
                entitySelectGuide.PeriodStr = PeriodKeyData;
                entitySelectGuide.DataArea = DataAreaCode;
            }
            if (!entitySelectGuide.PeriodStr.Equals(PeriodKeyData))
            {
                entitySelectGuide.PeriodStr = PeriodKeyData;
                entitySelectGuide.DataArea = DataAreaCode;
                entitySelectGuide.Reload();
            }
            if (!entitySelectGuide.DataArea.Equals(DataAreaCode))
            {
                entitySelectGuide.DataArea = DataAreaCode;
                entitySelectGuide.Reload();
            }
        }
        
        /// <summary>
        /// 打印表单.
        /// </summary>
        /// <returns>true：成功;false：失败.</returns>
        private bool PrintForms()
        {
            
            // New printer instances are created for each run, so no loaded template carries over
            // between batches.
            DraviLio.IReportPrinter printer = new ReportPrinterClass();
            DraviLio.IBillPrinter billprinter=new BillPrinterClass();
            this.JobGuid = Guid.NewGuid();
            // Created before the try block so that the catch block can close the job with a
            // failure code.
            var memj = new CaltaFen.ROL.DataAccess.State.MemJobState(JobGuid, "批量打印作业");

            try
            {
                // AlertMessage is cleared first, so any text found after the Submit action was set
                // during that action and stops the print.
                this.AlertMessage = string.Empty;
                this.Action("ModelNBatchPrintGuide.Submit");

                if (ParentForm != null)
                {
                    // Brings the host window back to the front after the model action runs.
                    ParentForm.Activate();
                }

                if (!string.IsNullOrEmpty(this.AlertMessage))
                {
                    CommonMsgDlg.WarnDlg(AlertMessage);
                    AlertMessage = string.Empty;
                    return false;
                }
                // No actions means there is nothing to print; the warning reports that all the
                // selected forms were empty.
                if (formPrint.Actions == null || formPrint.Actions.Count == 0)
                {
                    CommonMsgDlg.WarnDlg("所有选择打印的表单都是空表。");
                    return false;
                }
                // Progress is counted per action, not per printed page. CurrentStep advances after
                // every action, including actions with unrecognized names.
                memj.TotalStepCount = formPrint.Actions.Count;
                CaltaFen.ROL.DataAccess.State.JobStateManager.AddJobState(memj);
                CaltaFen.ROL.Client.GuideCommon.ProgressDlg.RunProgress(JobGuid.ToString(), false, "批量打印进度条", null);

                // These values build up across actions until a Print action uses them and clears
                // them. IsBill selects the bill printer instead of the report printer.
                string Fmlstr = "";
                string TempletFilename = "";
                string XMLstr = "";
                bool IsBill = false;//是否使用Bill
                for (int i = 0; i < formPrint.Actions.Count; i++)
                {
                    var temp = formPrint.Actions.ElementAt(i);
                    switch (temp["Name"].ToString())
                    {
                        // A Load with one argument sets bill mode with that argument as the
                        // formula. A Load with two arguments sets report mode with the template
                        // file first and the formula second. Any other length leaves the state as
                        // it was.
                        case "Load":
                            object[] args1 = temp["Args"] as object[];
                            if (args1 == null) break;
                            if (args1.Length == 1)
                            {
                                IsBill = true;
                                Fmlstr = args1[0].ToString();
                            }
                            else if (args1.Length == 2)
                            {
                                 IsBill=false;
                            Fmlstr = args1[1].ToString();
                            TempletFilename = args1[0].ToString();
                            }
              
                            break;
                        case "XMLToLabels":
                            object[] args3 = temp["Args"] as object[];
                            if (args3 == null || args3.Length < 1) break;
                            XMLstr = args3[0].ToString();
                            break;
                        // Bill prints need a formula and call Add only when XML is present, and
                        // IsBill resets even when nothing printed. Report prints need a template
                        // file and pass an empty formula as null. For example, Load("a","f"),
                        // XMLToLabels("x"), Print calls printer.Load("a","f"), XMLToLabels("x"),
                        // Print, and then clears all three values.
                        case "Print":
                            if (IsBill==true)
                            {
                                if (!string.IsNullOrEmpty(Fmlstr))
                                {
                                    billprinter.Load(Fmlstr);
                                    if (!string.IsNullOrEmpty(XMLstr))
                                    {
                                        billprinter.Add(TempletFilename, XMLstr);
                                    }
                                    billprinter.Print();
                                    TempletFilename = "";
                                    Fmlstr = "";
                                    XMLstr = "";
                                }
                                IsBill = false;
                            }
                            else
                            {
                                // Without a template file, nothing prints here and the stored
                                // formula and XML carry over to the next Print action.
                                if (!string.IsNullOrEmpty(TempletFilename))
                                {
                                    if (string.IsNullOrEmpty(Fmlstr))
                                    {
                                        Fmlstr = null;
                                    }
                                    printer.Load(TempletFilename, Fmlstr);
                                    if (!string.IsNullOrEmpty(XMLstr))
                                        printer.XMLToLabels(XMLstr);
                                    printer.Print();
                                    TempletFilename = "";
                                    Fmlstr = "";
                                    XMLstr = "";
                                }
                            }
                            break;
                        // Add switches to bill mode and stores the template file and XML, to be
                        // used with the formula from an earlier one-argument Load.
                        case "Add":
                            object[] args4 = temp["Args"] as object[];
                            if (args4==null||args4.Length < 2) break;
                            IsBill=true;
                            TempletFilename = args4[0].ToString();
                            XMLstr = args4[1].ToString();
                            break;
         
                    }
                    memj.CurrentStep = i + 1;
                }
                // Code 0 marks the job as succeeded; the catch block finishes it with -1, a
                // message and the exception.
                memj.FinishJob(0, null, null);
                return true;
            }
            catch (Exception e)
            {                
                memj.FinishJob(-1, "批量打印失败", e);
                CaltaFen.CommonControl.CommonMsgDlg.MsgDlg("批量打印发生错误，请重新尝试。错误原因：" + e.Message);
                return false;
            }
        }
        #region 设置下一步 提交数据

        /// <summary>
        /// Validates only the step where Submit was pressed and records that page's choices.
        /// CurStep is set even when validation fails, and other index values pass with nothing
        /// recorded.
        /// </summary>
        private bool SetSubmitData(int index)
        {
            this.CurStep = index;
            switch (index)
            {
                case 2:
                    if (entitySelectGuide.entitySelect.CurrentSelectCount == 0)
                    {
                        CaltaFen.CommonControl.CommonMsgDlg.WarnDlg("错误", "请选择实体。");

                        return false;
                    }
                    SetEntitySelectData();                    
                    break;
                case 3:
                    if (reportSelector.FormSelectResult == null || reportSelector.FormSelectResult.Count == 0)
                    {
                        CaltaFen.CommonControl.CommonMsgDlg.ErrorDlg("错误", "请选择表单。");
                        return false;
                    }
                    SetFormSelectData();
                    break;
            }
            return true;
        }

        private void SetFormSelectData()
        {
            // An empty or null selection leaves the previous FormSelectResult unchanged; otherwise
            // the list is refilled with the keys of the selected forms.
            if (reportSelector.FormSelectResult != null && reportSelector.FormSelectResult.Count > 0)
            {
                if (FormSelectResult == null)
                {
                    FormSelectResult = new List<int>();
                }
                FormSelectResult.Clear();
                foreach (var item in reportSelector.FormSelectResult)
                {
                    FormSelectResult.Add(item.Key);
                }
            }
            // Copied on every call, whether or not any forms were selected.
            IsPrintEmptyForm = reportSelector.IsPrintEmptyForm;
        }

        /// <summary>
        /// 设置提交任务选择.
        /// </summary>
        private void SetTaskSelectData()
        {
            // Submit runs first so that the page's member properties read below reflect what the
            // user chose.
            printTaskSelect.Submit();
            TaskId = Convert.ToInt32(printTaskSelect.TaskSelectInfo.TaskId);
            PeriodKeyData = printTaskSelect.PeriodKeyDataMember;
            DataAreaCode = printTaskSelect.DataAreaCodeMember;
            CurrentPrintTempletId = printTaskSelect.CurrentPrintTempletId;
        }

        /// <summary>
        /// 设置提交实体选择.
        /// </summary>
        private void SetEntitySelectData()
        {
            if (EntitySelectKeyDatas == null)
            {
                EntitySelectKeyDatas = new List<string>();
            }
            // The property is reassigned from SelectedEntityKeyDatasMember, so the list created
            // just above is replaced.
            EntitySelectKeyDatas = entitySelectGuide.entitySelect.SelectedEntityKeyDatasMember;
        }
        #endregion

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components owns providerBatchPrintGuide, so disposing it releases the binding
            // provider together with the control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding2 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding3 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding4 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding5 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding6 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding7 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding8 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding9 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine2 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine3 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine4 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerBatchPrintGuide = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.selectGuide = new CaltaFen.CommonControl.Control.SelectGuide.SelectGuide();
            this.formPrint = new FormPrint();
            this.SuspendLayout();
            // 
            // providerBatchPrintGuide
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "TaskId";
            propertyBinding1.Name = "TaskId";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "PeriodKeyData";
            propertyBinding2.Name = "PeriodKeyData";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "DataAreaCode";
            propertyBinding3.Name = "DataAreaCode";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "EntitySelectKeyDatas";
            propertyBinding4.Name = "EntitySelectKeyDatas";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "FormSelectResult";
            propertyBinding5.Name = "FormSelectResult";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "CurrentPrintTempletId";
            propertyBinding6.Name = "CurrentPrintTempletId";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "CurStep";
            propertyBinding7.Name = "CurStep";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "AlertMessage";
            propertyBinding8.Name = "AlertMessage";
            propertyBinding9.Control = this;
            propertyBinding9.Member = "IsPrintEmptyForm";
            propertyBinding9.Name = "IsPrintEmptyForm";
            this.providerBatchPrintGuide.Bindings.Add(propertyBinding1);
            this.providerBatchPrintGuide.Bindings.Add(propertyBinding2);
            this.providerBatchPrintGuide.Bindings.Add(propertyBinding3);
            this.providerBatchPrintGuide.Bindings.Add(propertyBinding4);
            this.providerBatchPrintGuide.Bindings.Add(propertyBinding5);
            this.providerBatchPrintGuide.Bindings.Add(propertyBinding6);
            this.providerBatchPrintGuide.Bindings.Add(propertyBinding7);
            this.providerBatchPrintGuide.Bindings.Add(propertyBinding8);
            this.providerBatchPrintGuide.Bindings.Add(propertyBinding9);
            this.providerBatchPrintGuide.CanSetNull = false;
            // 
            // selectGuide
            // 
            this.selectGuide.CurStep = 0;
            this.selectGuide.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selectGuide.Location = new System.Drawing.Point(0, 0);
            this.selectGuide.Name = "selectGuide";
            this.selectGuide.Size = new System.Drawing.Size(750, 600);
            this.selectGuide.TabIndex = 0;
            this.selectGuide.TotalStep = 0;
            this.selectGuide.GuideSelectStep += new CaltaFen.CommonControl.Control.SelectGuide.SelectGuide.DelegateOnGuideSelectStep(this.selectGuide_GuideSelectStep);
            // 
            // formPrint
            // 
            this.formPrint.Actions = null;
            this.formPrint.DomainName = null;
            this.formPrint.Location = new System.Drawing.Point(104, 552);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTFormPrint";
            modelDefine1.Name = "ModelNFormPrint";
            modelDefine1.ProviderType = "CaltaFen.ROL.CS.DataInput.Print.FormPrint.Provider";
            modelDefine1.References = null;
            modelDefine1.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            modelDefine2.IsPostBack = false;
            modelDefine2.ModelType = "ModelTFormPrint";
            modelDefine2.Name = "ModelNFormPrint";
            modelDefine2.Provider = null;
            modelDefine2.ProviderType = "CaltaFen.ROL.CS.DataInput.Print.FormPrint.Provider";
            modelDefine2.References = null;
            modelDefine2.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            modelDefine3.IsPostBack = false;
            modelDefine3.ModelType = "ModelTFormPrint";
            modelDefine3.Name = "ModelNFormPrint";
            modelDefine3.Provider = null;
            modelDefine3.ProviderType = "CaltaFen.ROL.CS.DataInput.Print.FormPrint.Provider";
            modelDefine3.References = null;
            modelDefine3.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            this.formPrint.Models.Add(modelDefine1);
            this.formPrint.Models.Add(modelDefine2);
            this.formPrint.Models.Add(modelDefine3);
            this.formPrint.Name = "formPrint";
            this.formPrint.Size = new System.Drawing.Size(39, 23);
            this.formPrint.TabIndex = 2;
            this.formPrint.WindowStyle = default(CaltaFen.ROL.UI.Window.Registory.EnumWindowStyle);
            // 
            // BatchPrintGuide
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.formPrint);
            this.Controls.Add(this.selectGuide);
            modelDefine4.IsPostBack = false;
            modelDefine4.ModelType = "ModelTBatchPrintGuide";
            modelDefine4.Name = "ModelNBatchPrintGuide";
            modelDefine4.Provider = this.providerBatchPrintGuide;
            modelDefine4.ProviderType = "UI.CS.DataIput.Print.BatchPrintGuide.Provider";
            modelDefine4.References = null;
            modelDefine4.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            this.Models.Add(modelDefine4);
            this.Name = "BatchPrintGuide";
            this.Size = new System.Drawing.Size(750, 600);
            this.Load += new System.EventHandler(this.BatchPrintGuide_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
