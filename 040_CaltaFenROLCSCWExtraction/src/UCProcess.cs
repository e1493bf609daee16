using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.Client.FormSelecterExt;
using CaltaFen.ROL.Client.WinMain.Common;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.QueryPanel;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.Client.WinMain;
using System.Threading;
using CaltaFen.ROL.UI.Window;
using com.miletra.expression.common;
using CaltaFen.ROL.Query.ShowDetail;

namespace CaltaFen.ROL.CS.CWExtraction
{
    public partial class UCProcess : UIControl
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskIdMember { get; set; }
        /// <summary>
        /// 时期
        /// </summary>
        public string PeriodMember { get; set; }
        /// <summary>
        /// 数据域
        /// </summary>
        public string DataAreaCodeMember { get; set; }
        /// <summary>
        /// 单位ID
        /// </summary>
        public string CompanyIdMember { get; set; }
        /// <summary>
        /// 单位简称
        /// </summary>
        public string CompanyNameMember { get; set; }
        /// <summary>
        /// 表ID
        /// </summary>
        public int FormIdMember { get; set; }
        /// <summary>
        /// 表信息
        /// </summary>
        public List<FormDefine> FormDefinesMember { get; set; }
        /// <summary>
        /// 提取结果
        /// </summary>
        public string ResultJsonStringMember { get; set; }
        /// <summary>
        /// 提取是否成功
        /// </summary> 
        public bool IsSuccessMember { get; set; }
        /// <summary>
        /// 异常消息
        /// </summary>
        public string ExceptionMessageMember { get; set; }
        /// <summary>
        /// 实体键
        /// </summary>
        public NameValueSet EntityKeysMember { get; set; }
        /// <summary>
        /// 公式方案
        /// </summary>
        public FormulaSchemeDefine FormulaSchemeDefineMember { get; set; }
        /// <summary>
        /// 是否包含未上报单位
        /// </summary>
        public bool IsIncludeUnchargedMember { get; set; }
        /// <summary>
        /// 是否调整时期
        /// </summary>
        public bool IsChangePeriodMember { get; set; }
        /// <summary>
        /// 是否覆盖数据
        /// </summary>
        public bool IsCoverDataMember { get; set; }
        /// <summary>
        /// 开始时期
        /// </summary> 
        public string StartPeriodMember { get; set; }
        /// <summary>
        /// 结束时期
        /// </summary>
        public string EndPeriodMember { get; set; }
        /// <summary>
        /// IP地址
        /// </summary>
        public string IpAddressMember { get; set; }
        /// <summary>
        /// 计算机名
        /// </summary>
        public string ComputerNameMember { get; set; }
        /// <summary>
        /// 是否取消
        /// </summary>
        public bool IsCancelMember { get; set; }
        /// <summary>
        /// 日志集合
        /// </summary>
        public List<string> LogListMember { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary> 
        public int UserIdMember { get; set; }
        /// <summary>
        /// 用户名称
        /// </summary> 
        public string UserNameMember { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public string StartDateTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string EndDateTime { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public string BeginTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string EndTime { get; set; }
        public string TotalTime { get; set; }
        public delegate void DelegateSetContent(string content);
        public event DelegateSetContent EventSetContet;
        public delegate void DelegateCancel();
        public event DelegateCancel EventCancel;
        public delegate void DelegateSetQuitButtonEnabled(bool flag);
        public event DelegateSetQuitButtonEnabled EventSetCancelButtonEnabled;
        public enum StatusEnum : int
        {
            /// <summary>
            /// 开始前
            /// </summary>
            BeforStart = 0,
            /// <summary>
            /// 停止
            /// </summary>
            Stop = 1,
            /// <summary>
            /// 提取中
            /// </summary>
            Updating = 2,
            /// <summary>
            /// 取消
            /// </summary>
            Cancel = 3,
            /// <summary>
            /// 已取消
            /// </summary>
            Caneled = 4,
        }
        private StatusEnum status = StatusEnum.BeforStart;
        public UCProcess()
        {
            InitializeComponent();
            // These handlers are attached here so that the worker threads can raise them through
            // Invoke.
            this.EventSetContet += new DelegateSetContent(UCProcess_EventSetContet);
            this.EventCancel += new DelegateCancel(UCProcess_EventCancel);
            this.EventSetCancelButtonEnabled += new DelegateSetQuitButtonEnabled(UCProcess_EventSetCancelButtonEnabled);
        }
        /// <summary>
        /// 加载
        /// </summary>
        private void UCProcess_Load(object sender, EventArgs e)
        {
            //获取用户信息
            string strUserId;
            string strUserName;
            string strMoney;
            string strAppServerIPPort;
            LoginInfoMgr.GetCurInfo(out strUserName, out strMoney, out strAppServerIPPort);
            LoginInfoMgr.GetUserID(out strUserId);
            int UserId;
            // If the user ID is not an integer, UserIdMember keeps its previous value, which is 0
            // by default.
            if (int.TryParse(strUserId, out UserId))
            {
                UserIdMember = UserId;
            }
            UserNameMember = strUserName;
            // The work starts from Load, after the bound members have been set and the user fields
            // above have been filled in.
            this.Run();
        }
        /// <summary>
        /// 取消
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            //停止
            if (this.status == StatusEnum.Updating)
            {
                DialogResult dialogResult = MessageBox.Show("确定取消提取数据？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (dialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    //关闭
                    ThreadPool.QueueUserWorkItem(this.CancelExtraction);
                }
            }
            else
            {
                this.UCProcess_EventCancel();
            }
        }
        /// <summary>
        ///设置取消按钮是否可用
        /// </summary>
        /// <param name="flag"></param>
        void UCProcess_EventSetCancelButtonEnabled(bool flag)
        {
            btnCancel.Enabled = flag;
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        void UCProcess_EventCancel()
        {
            if (this.ParentForm != null)
            {
                // The window is marked Cancel while it closes and Caneled after Close returns.
                // Both the success path and the cancel path end here and report DialogResult.OK,
                // so a caller cannot tell them apart by the dialog result.
                this.status = StatusEnum.Cancel;
                this.ParentForm.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.ParentForm.Close();
                this.status = StatusEnum.Caneled;
            }
        }
        /// <summary>
        /// 设置显示文本
        /// </summary>
        /// <param name="content"></param>
        void UCProcess_EventSetContet(string content)
        {
            this.SetContent(content);
        }
        /// <summary>
        /// 设置显示文本
        /// </summary>
        public void SetContent(string content)
        {
            // A null or empty string leaves the current text in place instead of blanking the
            // label.
            if (!string.IsNullOrEmpty(content))
            {
                this.lblText.Text = content;
            }
        }
        #region 提取
        /// <summary>
        /// 提取
        /// </summary>
        public void Extraction(object obj)
        {
            // Extraction runs on a pool thread, so every label or button change goes through
            // Invoke to the UI thread. Invoke blocks until the handler returns, which keeps the
            // text updates in order.
            this.Invoke(this.EventSetContet, "正在提取数据，请稍候...");
            // status is read and written by the UI thread and two pool threads without a lock. The
            // checks against Caneled depend on UCProcess_EventCancel having run first.
            this.status = StatusEnum.Updating;
            //开始时间
            var startTime = DateTime.Now;
            BeginTime = string.Format("开始时间：{0}", startTime);
            /* 提取*/
            Action("ModelNCWFormulaScheme.CWExtractionByUnit");
            try
            {
                // Saving runs only if the extraction call set IsSuccessMember through its binding
                // and the window has not already closed through cancel. A user cancel sets
                // IsCancelMember, which also stops this check from passing.
                if (IsSuccessMember && !this.IsCancelMember && this.status != StatusEnum.Caneled)
                {
                    this.Invoke(this.EventSetContet, "正在保存数据，请稍候...");
                    // The cancel button is disabled before saving, so a save that has started
                    // cannot be interrupted from the button.
                    this.Invoke(this.EventSetCancelButtonEnabled, false);
                    /* 更新数据 */
                    Action("ModelNCWFormulaScheme.CwSaveDataByUnit");
                    // 结束时间
                    var endTime = DateTime.Now;
                    //总用时                
                    TimeSpan span = endTime - startTime;
                    // span.ToString() gives "hh:mm:ss.fffffff", which Convert.ToDateTime reads as
                    // a time of day on today's date. For example, a run of 1 min 5.25 s shows as
                    // "00时01分05.25秒". A span of one day or more prints as "d.hh:mm:ss" and does
                    // not parse, and the catch below then shows the error and closes the panel.
                    DateTime time = Convert.ToDateTime(span.ToString());
                    EndTime = string.Format("结束时间：{0}", endTime);
                    TotalTime = string.Format("共用时：{0}", time.ToString("HH时mm分ss.ff秒"));
                }
                // This closes the window on both success and failure, unless a cancel has already
                // closed it. Without this step, a failed extraction would leave the panel open
                // with nothing running.
                if (this.status != StatusEnum.Caneled)
                {
                    this.Invoke(this.EventCancel);
                }
            }
            catch (Exception ex)
            {
                ExceptionMessageMember = ex.Message;
                try
                {
                    if (this.status != StatusEnum.Caneled)
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            this.UCProcess_EventCancel();
                        }));
                    }
                }
                catch (ObjectDisposedException) { }
                catch (InvalidOperationException) { }
            }
        }
        #endregion
        #region 取消
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="obj"></param>
        public void CancelExtraction(object obj)
        {
            this.IsCancelMember = true;
            this.Invoke(this.EventSetContet, "正在取消，请稍候...");
            this.Invoke(this.EventSetCancelButtonEnabled, false);
            // The cancel request is sent only after IsCancelMember is true, so the bound IsCancel
            // value goes out with it.
            Action("ModelNCWFormulaScheme.CwExtractionCancel");
            // The window closes once the cancel call returns, even if the extraction thread is
            // still running.
            this.Invoke(this.EventCancel);
        }
        #endregion
        /// <summary>
        /// 启动执行线程
        /// </summary>
        public void Run()
        {
            // The work runs on a ThreadPool thread, which is a background thread and will not keep
            // the process alive by itself. A cancel of an earlier run does not carry over.
            this.IsCancelMember = false;
            ThreadPool.QueueUserWorkItem(new WaitCallback(Extraction));
        }
    }
}
