/*
 * Drives the financial-data extraction flow from one control. It fetches the formula-scheme list
 * through the model registered in InitializeComponent, then lets the user pick a scheme and
 * periods in a SelFormulaScheme window hosting a FormulaScheme control, and then pick forms in a
 * form selector. It then shows UCProcess in a modal window and, when that returns log lines, shows
 * them in FrmExtractionLog. Values chosen in each dialog are copied into this control's properties
 * and passed on to the next step. Dialogs and hosted controls are kept in fields and reused on
 * later calls. IsCancel carries the outcome back to the caller.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using CaltaFen.ROL.CS.CWExtraction;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.Event;
using CaltaFen.ROL.UI.Window.Model.Events;
using CaltaFen.ROL.Client.FormSelecterExt;
using CaltaFen.CommonControl;
using com.miletra.period;
using com.miletra.expression.common;
using CaltaFen.ROL.UI.Window.Utility;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.Client.WinMain.Common;

namespace CaltaFen.ROL.CS.CWExtraction
{
    public partial class FormulaSchemeControl : UIControl
    {
        /// <summary>
        /// InitializeComponent registers the provider bindings and the ModelNCWFormulaScheme model,
        /// and the Action call in ShowSelFormulaSchemeForm depends on both.
        /// </summary>
        public FormulaSchemeControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards one log line to the extraction log view. Until a run has produced a log view,
        /// _frmlogcontrol is null and the line is dropped.
        /// </summary>
        private void FormulaSchemeControl_AppLogContent(object sender, string content)
        {
            if (_frmlogcontrol != null)
            {
                _frmlogcontrol.AppLogContentLine(content);
            }
        }

        /// <summary>
        /// 描述属性
        /// </summary>
        public String DescriptionMember { get; set; }

        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskIdMember { get; set; }

        /// <summary>
        /// 会计期Member
        /// </summary>
        public String PeriodMember { get; set; }

        /// <summary>
        /// 区域编码Member
        /// </summary>
        public String DataAreaCodeMember { get; set; }

        /// <summary>
        /// 客户端登陆的单位ID
        /// </summary>
        public String CompanyIdMember { get; set; }

        /// <summary>
        /// 单位Member
        /// </summary>
        public string CompanyNameMember { get; set; }

        /// <summary>
        /// 表单ID
        /// </summary>
        public int FormIdMember { get; set; }

        /// <summary>
        /// 表单编码
        /// </summary>
        public string FormCodeMember { get; set; }

        /// <summary>
        /// 表单类型
        /// </summary>
        public int FormTypeMember { get; set; }

        /// <summary>
        /// 财务公式方案列表Member
        /// </summary>
        public List<FormulaSchemeDefine> FormulaSchemeListMember { get; set; }

        /// <summary>
        /// 当前财务公式方案Member
        /// </summary>
        public FormulaSchemeDefine FormulaSchemeDefineMember { get; set; }

        /// <summary>
        /// JSON字符串
        /// </summary>
        public string JsonStringMember { get; set; }

        /// <summary>
        /// 计算机名
        /// </summary>
        public string ComputerNameMember { get; set; }

        /// <summary>
        /// IP地址
        /// </summary>
        public string IpAddressMember { get; set; }

        /// <summary>
        /// 是否包括已经明细数据表不为空的表单
        /// </summary>
        public bool IsIncludeUnchargedMember { get; set; }

        /// <summary>
        /// 是否变更了会计期
        /// </summary>
        public bool IsChangePeriod { get; set; }

        /// <summary>
        /// Copied from the scheme dialog after OK and handed to UCProcess as IsCoverDataMember.
        /// </summary>
        public bool IsCoverData { get; set; }

        /// <summary>
        /// 取数起始会计期集合
        /// </summary>
        public Dictionary<string, string> StartPeriodsMember { get; set; }

        /// <summary>
        /// 取数终止会计期集合
        /// </summary>
        public Dictionary<string, string> EndPeriodsMember { get; set; }

        /// <summary>
        /// StartPeriod, EndPeriod, StartDateTime and EndDateTime are filled from the scheme dialog
        /// after OK and forwarded unchanged to UCProcess.
        /// </summary>
        public string StartPeriod { get; set; }

        public string EndPeriod { get; set; }

        public string StartDateTime { get; set; }

        public string EndDateTime { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccessMember { get; set; }

        /// <summary>
        /// 异常消息
        /// </summary>
        public string ExceptionMessageMember { get; set; }

        /// <summary>
        /// 当前维度信息
        /// </summary>
        public NameValueSet EntityKeysMember { get; set; }

        /// <summary>
        /// 设计器工作台
        /// </summary>
        public ICsPluggableFormStudio Studio { get; set; }

        /// <summary>
        /// 已选表单列表
        /// </summary>
        public List<FormDefine> FormDefines { get; set; }

        /// <summary>
        /// 是否取消
        /// </summary>
        public bool IsCancel { get; set; }



        /// <summary>
        /// Created on first need and kept for later calls, so the same windows and controls are
        /// reused each time ShowSelFormulaSchemeForm runs.
        /// </summary>
        private SelFormulaScheme _selFormulaSchemeForm = null;
        private FormulaScheme _fuc = null;
        private FormLogMain _frmlogmain = null;
        private FrmExtractionLog _frmlogcontrol = null;
        private FormSeleterControl _formSelectControl = null;
        private UCProcess _ucProcess = null;

        /// <summary>
        /// 打开选择公式方案窗口
        /// </summary>
        public void ShowSelFormulaSchemeForm()
        {
            // IP address and host name are set before the model action runs, so they are already
            // in place on the bound properties when the provider reads them.
            IpAddressMember = this.GetIP();
            ComputerNameMember = Dns.GetHostName();

            // Runs the model action through the provider whose bindings map names such as
            // FormulaSchemeList onto this control's *Member properties. The list check below reads
            // the result of this call.
            this.Action("ModelNCWFormulaScheme.GetCWFormulaScheme");

            // A null or empty scheme list opens no dialog; the user gets a message and IsCancel
            // becomes true.
            if (FormulaSchemeListMember != null && FormulaSchemeListMember.Count >= 1)
            {
                if (_selFormulaSchemeForm == null)
                {
                    _selFormulaSchemeForm = new SelFormulaScheme();
                    _selFormulaSchemeForm.MaximizeBox = false;
                    _selFormulaSchemeForm.MinimizeBox = false;
                }

                if (_fuc == null)
                {
                    _fuc = new FormulaScheme();
                }
                // Sizes the window to the hosted control plus 15 pixels of height; for example, a
                // 300×200 control gives a 300×215 window.
                _selFormulaSchemeForm.Width = _fuc.Width;
                _selFormulaSchemeForm.Height = _fuc.Height + 15;
                // The scheme list and the per-form start and end period dictionaries are handed to
                // the dialog control before it is shown.
                _fuc.FormulaSchemeListMember = this.FormulaSchemeListMember;
                _fuc.StartPeriods = this.StartPeriodsMember;
                _fuc.EndPeriods = this.EndPeriodsMember;
                _fuc.Dock = DockStyle.Fill;
                _selFormulaSchemeForm.Controls.Add(_fuc);
              
                if (this.OpenModalForm(_selFormulaSchemeForm, "公式方案选择", FormBorderStyle.FixedSingle) == DialogResult.OK)
                {
                    // These values are read from the dialog control only after OK, so they hold
                    // the user's final choice.
                    FormulaSchemeDefineMember = _fuc.FormulaSchemeDefine;
                    IsIncludeUnchargedMember = _fuc.IsIncludeUncharged;
                    IsChangePeriod = _fuc.IsChangePeriod;
                    IsCoverData = _fuc.IsCoverData;
                    StartPeriod = _fuc.StartPeriod;
                    EndPeriod = _fuc.EndPeriod;
                    StartDateTime = _fuc.StartDateTime;
                    EndDateTime = _fuc.EndDateTime;


                    #region 选择表单

                    // Form selection step: the selector is seeded with the current form, the task
                    // and the chosen scheme's ID.
                    if (this._formSelectControl == null)
                    {
                        this._formSelectControl = new FormSeleterControl();
                    }

                    this._formSelectControl.FormSelect.DefaultFormId = this.FormIdMember;
                    this._formSelectControl.FormSelect.TaskId = this.TaskIdMember;
                    this._formSelectControl.FormSelect.EfdcFormulaSchemeId = FormulaSchemeDefineMember.ID;

                    this._formSelectControl.Dock = DockStyle.Fill;

                    FormSelecterMain frmformselect = new FormSelecterMain();
                    frmformselect.Controls.Add(_formSelectControl);
                    frmformselect.Width = 800;
                    frmformselect.Height = 650;
                    frmformselect.Text = "表单选择器";
                    frmformselect.MaximizeBox = false;
                    // Studio must be assigned before this point, because it is dereferenced here.
                    // Closing the selector without OK sets IsCancel to true.
                    if (Studio.Services.OpenWindow(frmformselect, "表单选择器", FormBorderStyle.FixedSingle) != DialogResult.OK)
                    {
                        IsCancel = true;
                        return;
                    }

                    // An empty or null selection returns without changing IsCancel, so IsCancel
                    // keeps whatever value it had before.
                    if (this._formSelectControl.FormDefineList == null || this._formSelectControl.FormDefineList.Count <= 0)
                    {
                        return;
                    }

                    this.FormDefines = this._formSelectControl.FormDefineList;
                    #endregion

                    try
                    {
                        // A new progress window is built when none exists yet, or when the current
                        // one is the window from a previous run that hosts the log view.
                        if (_frmlogmain == null || (_frmlogcontrol != null && _frmlogmain.Controls.Contains(_frmlogcontrol)))
                        {
                            _frmlogmain = new FormLogMain();
                            _frmlogmain.MaximizeBox = false;
                            _frmlogmain.MinimizeBox = false;
                            _frmlogmain.FormBorderStyle = FormBorderStyle.None;
                            _frmlogmain.ControlBox = false;
                            _frmlogmain.Text = "";
                        }
                        if (_ucProcess == null)
                        {
                            _ucProcess = new UCProcess();
                        }

                        // Window is sized to the progress control plus 2 pixels of height.
                        _frmlogmain.Width = _ucProcess.Width;
                        _frmlogmain.Height = _ucProcess.Height + 2;
                        _ucProcess.Dock = DockStyle.Fill;
                        _frmlogmain.Controls.Add(_ucProcess);
                        _frmlogmain.FormBorderStyle = FormBorderStyle.FixedToolWindow;

                        // Every input UCProcess needs is copied onto it before its window opens,
                        // including the chosen forms, periods and the client IP and host name.
                        _ucProcess.FormulaSchemeDefineMember = FormulaSchemeDefineMember;
                        _ucProcess.TaskIdMember = TaskIdMember;
                        _ucProcess.PeriodMember = PeriodMember;
                        _ucProcess.DataAreaCodeMember = DataAreaCodeMember;
                        _ucProcess.CompanyIdMember = CompanyIdMember;
                        _ucProcess.CompanyNameMember = CompanyNameMember;
                        _ucProcess.EntityKeysMember = EntityKeysMember;
                        _ucProcess.IsIncludeUnchargedMember = IsIncludeUnchargedMember;
                        _ucProcess.IsChangePeriodMember = IsChangePeriod;
                        _ucProcess.StartPeriodMember = StartPeriod;
                        _ucProcess.EndPeriodMember = EndPeriod;
                        _ucProcess.StartDateTime = StartDateTime;
                        _ucProcess.EndDateTime = EndDateTime;
                        _ucProcess.IsCoverDataMember = IsCoverData;
                        _ucProcess.FormDefinesMember = this.FormDefines;
                        _ucProcess.IpAddressMember = this.IpAddressMember;
                        _ucProcess.ComputerNameMember = this.ComputerNameMember;



                        // Only an OK result from the progress window counts as a finished run; any
                        // other result sets IsCancel to true.
                        if (this.OpenModalForm(_frmlogmain, "", FormBorderStyle.None) == DialogResult.OK)
                        {
                            // The log window appears only when the process left at least one log
                            // line.
                            if (_ucProcess.LogListMember != null && _ucProcess.LogListMember.Count > 0)
                            {
                                if (!String.IsNullOrEmpty(_ucProcess.BeginTime))
                                {
                                    // The begin time goes at index 0 and a separator line at index
                                    // 1, so they head the log.
                                    _ucProcess.LogListMember.Insert(0, _ucProcess.BeginTime);
                                    _ucProcess.LogListMember.Insert(1, "--------------------------------------------");
                                }

                                // _frmlogmain is replaced with a resizable window hosting the log
                                // view. This is what makes the next call build a fresh progress
                                // window.
                                _frmlogmain = new FormLogMain();
                                _frmlogmain.MaximizeBox = true;
                                _frmlogmain.MinimizeBox = true;
                                _frmlogmain.FormBorderStyle = FormBorderStyle.Sizable;

                                if (_frmlogcontrol == null)
                                {
                                    _frmlogcontrol = new FrmExtractionLog();
                                }
                                _frmlogcontrol.Dock = DockStyle.Fill;
                                _frmlogmain.Controls.Add(_frmlogcontrol);
                                _frmlogmain.Width = _frmlogcontrol.Width;
                                _frmlogmain.Height = _frmlogcontrol.Height + 30;
                                _frmlogmain.Text = "提取财务数据日志";
                                // The log view receives the same list object, so the end time and
                                // total time appended below still appear when FillLog reads the
                                // list during Load.
                                _frmlogcontrol.LogList = _ucProcess.LogListMember;

                                if (!String.IsNullOrEmpty(_ucProcess.EndTime))
                                {
                                    _ucProcess.LogListMember.Add("--------------------------------------------");
                                    _ucProcess.LogListMember.Add(_ucProcess.EndTime);
                                }

                                if (!String.IsNullOrEmpty(_ucProcess.TotalTime))
                                {
                                    _ucProcess.LogListMember.Add("============================================");
                                    _ucProcess.LogListMember.Add(_ucProcess.TotalTime);
                                }

                                // Result is not checked, and the log view's exit button always
                                // reports OK.
                                this.OpenModalForm(_frmlogmain, "提取财务数据日志", FormBorderStyle.Sizable);
                            }

                            // A failed process still shows its log but leaves IsCancel true.
                            IsCancel = !_ucProcess.IsSuccessMember;
                        }
                        else
                        {
                            IsCancel = true;
                        }
                    }
                    finally
                    {
                        // Forces a collection after the run, including when an exception leaves
                        // the try block.
                        GC.Collect();
                    }

                }
                else
                {
                    IsCancel = true;
                    return;
                }
            }
            else
            {
                // Reached when the model action produced no schemes.
                CommonMsgDlg.MsgDlg("提示", "未定义财务公式方案！");
                IsCancel = true;
            }
        }

        /// <summary>
        /// 获取会计期开始日期和截止日期
        /// </summary>
        /// <param name="period"></param>
        /// <returns></returns>
        public static string GetPeriodBeginEndDay(string period)
        {
            // Returns "begin,end" dates formatted with the yyy-MM-dd pattern, which prints a
            // four-digit year in full. When Type is 8, the range is 1 to 30 January of the year
            // after pw.Year; for year Y that gives "(Y+1)-01-01,(Y+1)-01-30".
            PeriodWrapper pw = new PeriodWrapper(period);
            if (pw.Type == 8)
            {
                int year = pw.Year;

                string begindate = new DateTime(year + 1, 1, 1).ToString("yyy-MM-dd");
                string enddate = new DateTime(year + 1, 1, 30).ToString("yyy-MM-dd");

                return begindate + "," + enddate;
            }
            else
            {
                // Other types: the begin date is the day after the prior period's last date, and
                // the end date is the current period's last date. This depends on priorPeriod
                // moving pw back in place, since the second GetLastestDate is read from the same
                // object.
                DateTime currentPeriodEndDate = pw.GetLastestDate();
                pw.priorPeriod();
                DateTime priorPeriodEndDate = pw.GetLastestDate();
                var priorPeriodBeginDate = priorPeriodEndDate.AddDays(1);
                return priorPeriodBeginDate.ToString("yyy-MM-dd") + "," + currentPeriodEndDate.ToString("yyy-MM-dd");
            }
        }

        /// <summary>
        /// 获取本机IP
        /// </summary>
        /// <returns></returns>
        private string GetIP()
        {
            // Returns the first address the local host name resolves to, whatever its address
            // family.
            IPHostEntry ipHost = Dns.Resolve(Dns.GetHostName());
            IPAddress ipAddr = ipHost.AddressList[0];

            return ipAddr.ToString();
        }

    }

    /// <summary>
    /// Serializable name/value pair of strings.
    /// </summary>
    [Serializable]
    public class Period
    {
        public String Name
        {
            get;
            set;
        }

        public String Value
        {
            get;
            set;
        }
    }
}
