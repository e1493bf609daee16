/*
 * A WinForms control that starts a "complete consolidation" job and then polls the service for its
 * progress. A button click asks the user to confirm and locks the options. It then builds a
 * CompletedCalcEvent from the segment and rule-group combo trees, the two checkboxes and inherited
 * task fields, and raises BtnCompletedCalcClick. Once the subscribers return, a timer polls
 * ManualCalcServiceNew.GetCalcCompletedInfos. Each message is added to the progress control until
 * an entry with negative progress arrives, and that entry unlocks the UI. While IsLockTab is set,
 * closing the parent form is refused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.ROL.CFS.ProBar;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Client.CFS.CalcEventArgs;
using CaltaFen.ROL.Client.CFS.CldCalcMainForm.Interface;
using CaltaFen.ROL.Client.CFS.Presentation.Presenter;
using CaltaFen.ROL.Client.CFS.Presentation.View;
using CaltaFen.ROL.Client.CFS.Task;
using CaltaFen.ROL.Client.CFS.Task.Web_References;
using CaltaFen.ROL.Client.Entity;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.UI.DataInput;

namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    /// <summary>
    /// 完成合并
    /// </summary>
    public class CompletedCalc : CfsUserControlBaseNew, ICompletedCalcView
    {
        private CompletedCalcPresenter _present;
        /// <summary>
        /// 是否初始化
        /// </summary>
        public static bool IsLoaded = false;
      
        /// <summary>
        /// 取消执行
        /// </summary>
        public bool CancelRunning { get; set; }
       
        /// <summary>
        /// Must run after InitializeComponent, because the designer sets ShowProgress and
        /// ExportVisible to true and these lines override them.
        /// </summary>
        public CompletedCalc()
        {
            InitializeComponent();
            _present = new CompletedCalcPresenter(this);
            ropgCompleteCalcInfo.ShowProgress = false;
            ropgCompleteCalcInfo.ExportVisible = false;
            ropgCompleteCalcInfo.pnlContainer.Paint += new PaintEventHandler(panel_Paint);

        }

        private void BtnCompleteCalcClick(object sender, EventArgs e)
        {
            // The rule tree's Tag is read as a list of selected group ids, and each one must parse
            // as an int for RuleGroupList. A null Tag gives an empty list.
            List<string> ruleGroup = cmbTRuleGroup.Tag == null ? new List<string>() : (List<string>)cmbTRuleGroup.Tag;
            DialogResult boVer = MessageBox.Show("完成合并将更新合并及差额单位参与合并计算的附表数据，确定要执行该操作吗？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
            // Cancel returns before anything is locked or cleared.
            if (boVer == DialogResult.Cancel) return;
            // Locking also sets IsLockTab, which the Closeing handler checks to block closing the
            // form while the job runs.
            SetLockTab(true);
            IsLockTab = true;
            btnCompleteCalc.Enabled = false;
            // Clears the previous run's messages. IsBackWriteSegmentData below is true only when
            // the segment Tag list holds at least one id: a null or empty Tag gives false and an
            // empty SegmentIdList.
            ropgCompleteCalcInfo.Clear();
            // The event carries the inverse of CancelRunning, so with the default false the job is
            // sent RunCalc = true.
            CompletedCalcEvent args = new CompletedCalcEvent
            {
                RunCalc = !CancelRunning,
                TaskId = TaskId,
                Period = Period,
                CldComp = new CldCompanyModel { DWZDM = CurrentCompanyNode },
                CldParCompIds = JoinCldCompList.Select(company => company.DWZDM).ToList(),
                Gather = chkGather.Checked,
                Calc = chkCalc.Checked,
                IsBackWriteSegmentData = comboTreeSegment.Tag == null ? 0 == 1 : ((List<string>)comboTreeSegment.Tag).Count > 0,
                SegmentIdList = comboTreeSegment.Tag == null ? new List<string>() : (List<string>)comboTreeSegment.Tag,
                RuleGroupList = ruleGroup.Select(t => Convert.ToInt32(t)).ToList(),
                DataAreaId = DataArea,
                CmpVersionId = CmpVersionId
            };
            // Subscribers run synchronously. If one throws, the button and checkboxes are unlocked
            // and the exception is rethrown, so polling never starts.
            try
            {
                _completedCalcClick(sender, args);
            }
            catch
            {
                btnCompleteCalc.Enabled = true;
                SetLockTab(false);
                IsLockTab = false;
                throw;
            }
            // Polling starts only after the handlers return. The whole form stays disabled until
            // TimeToGetCompleteCalcInfo sees completion or a service failure.
            tmrGetCompleteInfo.Enabled = true;
            Form form =FindForm();
            if (form != null)
                form.Enabled = false;
        }
        private EventHandler<CompletedCalcEvent> _completedCalcClick;
        /// <summary>
        /// Explicit accessors over the private delegate field, so the click handler can invoke the
        /// field directly.
        /// </summary>
        public event EventHandler<CompletedCalcEvent> BtnCompletedCalcClick
        {
            add
            {
                this._completedCalcClick += value;
            }
            remove
            {
                this._completedCalcClick -= value;
            }
        }

        /// <summary>
        /// IsLockTab is read by the static Closeing method, so it is static and shared by every
        /// instance of this control. The checkboxes stay disabled while locked.
        /// </summary>
        private void SetLockTab(bool tag)
        {
            IsLockTab = tag;
            chkCalc.Enabled = !tag;
            chkGather.Enabled = !tag;
        }
        
       
        /// <summary>
        /// Called on every timer tick and drains whatever progress entries the service returns.
        /// </summary>
        public void TimeToGetCompleteCalcInfo()
        {
            var form = FindForm();
            CalcRtInfo[] infos;
            try
            {
                // Any service exception ends the run on the client side: it stops polling, unlocks
                // the UI and logs an error message.
                infos = ManualCalcServiceNew.GetCalcCompletedInfos();
            }
            catch(Exception)
            {
                tmrGetCompleteInfo.Enabled = false;
                btnCompleteCalc.Enabled = true;
                if (form != null)
                    form.Enabled = true;
                SetLockTab(false);
                IsLockTab = false;
                ropgCompleteCalcInfo.AddMsg(MessageType.Error, "服务连接失败，请重新登录后再次进行该操作", 0);
                return;
            }
            // A null result means nothing new this tick, and the timer keeps running.
            if (infos == null) return;
            for (int i = 0; i < infos.Length; i++)
            {
                // A negative Prog marks completion. Other entries in the same batch are still
                // added in order: for example, a batch with Prog 30, 60 and -1 adds two messages
                // and then finishes.
                if (infos[i].Prog < 0)
                {
                    tmrGetCompleteInfo.Enabled = false;
                    btnCompleteCalc.Enabled = true;
                    SetLockTab(false);
                    if (form != null)
                        form.Enabled = true;
                    IsLockTab = false;
                    MessageBox.Show("完成合并操作完成！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                    ropgCompleteCalcInfo.AddMsg(infos[i].MsgType, infos[i].Msg, infos[i].Prog);
            }
        }
        /// <summary>
        /// Attached to ParentForm.Closing on Load. Setting e.Cancel keeps the form open until the
        /// job has finished.
        /// </summary>
        private static void Closeing(object sender, CancelEventArgs e)
        {
            if (IsLockTab)
            {
                MessageBox.Show("操作没有完成，请耐心等待", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }
        
        /// <summary>
        /// The designer sets no Interval, so the Windows Forms default of 100 ms applies.
        /// </summary>
        private void TmrGetCompleteInfoTick(object sender, EventArgs e)
        {
            TimeToGetCompleteCalcInfo();
        }

        /// <summary>
        /// Fills both trees before hooking Closing. Gather is checked by default, and Calc is
        /// checked only when CldSys.Option.IsCalculate is set.
        /// </summary>
        private void CompletedCalcLoad(object sender, EventArgs e)
        {
            InitSegmentReportList();
            InitRuleGroupComboTree();
            if (ParentForm != null) ParentForm.Closing += Closeing;         // 窗口关闭校验
            IsLoaded = true;        // 页面初始化完成
            chkGather.Checked = true;
            if (CldSys.Option.IsCalculate)
                chkCalc.Checked = true;
        }
        private static void PnlButtonSpacePaint(object sender, PaintEventArgs e)
        {
        }


 
        /// <summary>
        /// 初始化分部报告combotree
        /// </summary>
        private void InitSegmentReportList()
        {
            comboTreeSegment.WidthIncrement = 200;
            comboTreeSegment.HeightIncrement = 200;
            IList<SegmentRpt> rpts = null;
            rpts = CaltaFen.ROL.Client.CFS.Task.Task.SegmentReportHandler.GetSegmentReportList(CldSysId);

            // With no reports, the method returns before the "请选择" item is added, so the combo
            // stays empty.
            if (rpts == null || rpts.Count == 0)
                return;
            TreeView treeView = comboTreeSegment.TreeView;
            comboTreeSegment.Items.Add("请选择");
            comboTreeSegment.SelectedIndex = 0;
            treeView.BeginUpdate();

            // The root has a null Tag and Name "0". Each child gets the report id as Name and a
            // non-null Tag, which sets it apart from the root. Segment nodes start unchecked.
            var root = new TreeNode
            {
                Text = "分部报告",
                Name = "0",
                Checked = false,
                Tag = null
            };
            treeView.Nodes.Add(root);
      
            foreach (SegmentRpt rpt in rpts)
            {
                TreeNode child = new TreeNode { Text = rpt.Title, Name = rpt.Id.ToString(), Checked = false, Tag = "分部报告" };
                root.Nodes.Add(child);
            }
            treeView.EndUpdate();
            // Nodes[0] is the root added above and the only top-level node.
            treeView.Nodes[0].Expand();
            comboTreeSegment.treeView_LostFocus(null, null);
        }

        /// <summary>
        /// 初始化规则分组combotree
        /// </summary>
        private void InitRuleGroupComboTree()
        {
            // Unlike the segment tree, every rule group starts checked, so by default all groups
            // are selected.
            CFSRuleGroup[] rule = ManualCalcServiceNew.GetRuleList(CldSysId);
            if (rule == null || rule.Length == 0) return;
            TreeView treeView = cmbTRuleGroup.TreeView;
            cmbTRuleGroup.Items.Add("请选择");
            cmbTRuleGroup.HeightIncrement = 200;
            cmbTRuleGroup.WidthIncrement = 200;
            cmbTRuleGroup.SelectedIndex = 0;
            // Check boxes are switched on for this tree explicitly, before the nodes are added.
            treeView.CheckBoxes = true;
            treeView.BeginUpdate();
            var root = new TreeNode
            {
                Text = "规则分组",
                Name = "0",
                Checked = true,
                Tag = null
            };
            treeView.Nodes.Add(root);
            foreach (CFSRuleGroup g in rule)
            {
                TreeNode child = new TreeNode { Text = g.Title, Name = g.ID.ToString(), Checked = true, Tag = "规则分组" };
                root.Nodes.Add(child);
            }
            treeView.EndUpdate();
            treeView.Nodes[0].Expand();
            cmbTRuleGroup.treeView_LostFocus(null, null);      

        }

        /// <summary>
        /// 注册监听树节点消息
        /// </summary>
        public override void RegisterMessage()
        {
            // Subscribes to entity-node selection messages. OnMessage below is empty, so received
            // messages have no effect here.
            MessageHandler.Register(typeof(EntityNodeSelectedEventArgs), this);
        }

        /// <summary>
        /// 去掉监听树节点消息
        /// </summary>
        public override void UnRegisterMessage()
        {
            MessageHandler.UnRegister(typeof(EntityNodeSelectedEventArgs), this);
        }

        public override void OnMessage(object sender, object msg)
        {
        }

        private void lblSegRpt_Click(object sender, EventArgs e)
        {

        }      

        /// <summary>
        /// Owns the timer through the Timer(IContainer) constructor, so Dispose stops and releases
        /// it with the container.
        /// </summary>
        private IContainer components = null;
        private Panel pnlButtonSpace;
        private Panel pnlInfo;
        private Panel gbInfoShow;
        private Panel panel2;
        private Panel panel1;
        private Button btnCompleteCalc;
        private RoCfsProgressBar ropgCompleteCalcInfo;
        private Timer tmrGetCompleteInfo;
        private ComboTree comboTreeSegment;
        private ComboTree cmbTRuleGroup;
        private CheckBox chkGather;
        private CheckBox chkCalc;
        private Label lblSegRpt;
        private Label lblRule;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Layout is suspended while the child controls are added and resumed at
        /// the end. The timer is left disabled until the button click enables it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.pnlButtonSpace = new Panel();
            this.lblRule = new Label();
            this.lblSegRpt = new Label();
            this.chkCalc = new CheckBox();
            this.chkGather = new CheckBox();
            this.cmbTRuleGroup = new ComboTree(true);
            this.comboTreeSegment = new ComboTree(true);
            this.btnCompleteCalc = new Button();
            this.pnlInfo = new Panel();
            this.gbInfoShow = new Panel();
            this.ropgCompleteCalcInfo = new RoCfsProgressBar();
            this.panel2 = new Panel();
            this.panel1 = new Panel();
            this.tmrGetCompleteInfo = new Timer(this.components);
            this.pnlButtonSpace.SuspendLayout();
            this.pnlInfo.SuspendLayout();
            this.gbInfoShow.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtonSpace
            // 
            this.pnlButtonSpace.AutoScroll = true;
            this.pnlButtonSpace.AutoScrollMinSize = new Size(300, 5);
            this.pnlButtonSpace.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.pnlButtonSpace.BackColor = Color.Transparent;
            this.pnlButtonSpace.Controls.Add(this.chkCalc);
            this.pnlButtonSpace.Controls.Add(this.chkGather);
            this.pnlButtonSpace.Controls.Add(this.cmbTRuleGroup);
            this.pnlButtonSpace.Controls.Add(this.comboTreeSegment);
            this.pnlButtonSpace.Controls.Add(this.btnCompleteCalc);
            this.pnlButtonSpace.Controls.Add(this.lblSegRpt);
            this.pnlButtonSpace.Controls.Add(this.lblRule);
            this.pnlButtonSpace.Dock = DockStyle.Top;
            this.pnlButtonSpace.Location = new Point(0, 0);
            this.pnlButtonSpace.Name = "pnlButtonSpace";
            this.pnlButtonSpace.Size = new Size(747, 60);
            this.pnlButtonSpace.TabIndex = 0;
            // 
            // lblRule
            // 
            this.lblRule.AutoSize = true;
            this.lblRule.Location = new Point(378, 23);
            this.lblRule.Name = "lblRule";
            this.lblRule.Size = new Size(101, 12);
            this.lblRule.TabIndex = 9;
            this.lblRule.Text = "按规则分组回写：";
            // 
            // lblSegRpt
            // 
            this.lblSegRpt.AutoSize = true;
            this.lblSegRpt.Location = new Point(205, 23);
            this.lblSegRpt.Name = "lblSegRpt";
            this.lblSegRpt.Size = new Size(65, 12);
            this.lblSegRpt.TabIndex = 9;
            this.lblSegRpt.Text = "分部报告：";
            this.lblSegRpt.Click += new EventHandler(this.lblSegRpt_Click);
            // 
            // chkCalc
            // 
            this.chkCalc.Anchor = AnchorStyles.Left;
            this.chkCalc.AutoSize = true;
            this.chkCalc.Location = new Point(115, 22);
            this.chkCalc.Name = "chkCalc";
            this.chkCalc.Size = new Size(84, 16);
            this.chkCalc.TabIndex = 6;
            this.chkCalc.Text = "完成后计算";
            this.chkCalc.UseVisualStyleBackColor = true;
            // 
            // chkGather
            // 
            this.chkGather.Anchor = AnchorStyles.Left;
            this.chkGather.AutoSize = true;
            this.chkGather.Location = new Point(25, 22);
            this.chkGather.Name = "chkGather";
            this.chkGather.Size = new Size(84, 16);
            this.chkGather.TabIndex = 5;
            this.chkGather.Text = "完成后汇总";
            this.chkGather.UseVisualStyleBackColor = true;
            // 
            // cmbTRuleGroup
            // 
            this.cmbTRuleGroup.Anchor = AnchorStyles.Left;
            this.cmbTRuleGroup.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTRuleGroup.FormattingEnabled = true;
            this.cmbTRuleGroup.Location = new Point(475, 20);
            this.cmbTRuleGroup.Name = "cmbTRuleGroup";
            this.cmbTRuleGroup.Size = new Size(88, 20);
            this.cmbTRuleGroup.TabIndex = 3;
            // 
            // comboTreeSegment
            // 
            this.comboTreeSegment.Anchor = AnchorStyles.Left;
            this.comboTreeSegment.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboTreeSegment.FormattingEnabled = true;
            this.comboTreeSegment.Location = new Point(265, 20);
            this.comboTreeSegment.Name = "comboTreeSegment";
            this.comboTreeSegment.Size = new Size(88, 20);
            this.comboTreeSegment.TabIndex = 2;
            // 
            // btnCompleteCalc
            // 
            this.btnCompleteCalc.Anchor = AnchorStyles.Left;
            this.btnCompleteCalc.Location = new Point(603, 16);
            this.btnCompleteCalc.Name = "btnCompleteCalc";
            this.btnCompleteCalc.Size = new Size(75, 26);
            this.btnCompleteCalc.TabIndex = 0;
            this.btnCompleteCalc.Text = "完成合并";
            this.btnCompleteCalc.UseCompatibleTextRendering = true;
            this.btnCompleteCalc.UseVisualStyleBackColor = true;
            this.btnCompleteCalc.Click += new EventHandler(this.BtnCompleteCalcClick);
            // 
            // pnlInfo
            // 
            this.pnlInfo.Controls.Add(this.gbInfoShow);
            this.pnlInfo.Controls.Add(this.panel2);
            this.pnlInfo.Controls.Add(this.panel1);
            this.pnlInfo.Dock = DockStyle.Fill;
            this.pnlInfo.Location = new Point(0, 60);
            this.pnlInfo.Name = "pnlInfo";
            this.pnlInfo.Size = new Size(747, 429);
            this.pnlInfo.TabIndex = 1;
            // 
            // gbInfoShow
            // 
            this.gbInfoShow.BackColor = Color.FromArgb(238, 238, 238);
            this.gbInfoShow.Controls.Add(this.ropgCompleteCalcInfo);
            this.gbInfoShow.Dock = DockStyle.Fill;
            this.gbInfoShow.Location = new Point(20, 0);
            this.gbInfoShow.Name = "gbInfoShow";
            this.gbInfoShow.Size = new Size(707, 429);
            this.gbInfoShow.TabIndex = 2;
            this.gbInfoShow.Text = "信息提示区";
            // 
            // ropgCompleteCalcInfo
            // 
            this.ropgCompleteCalcInfo.BackColor = Color.Transparent;
            this.ropgCompleteCalcInfo.Dock = DockStyle.Fill;
            this.ropgCompleteCalcInfo.ExportText = "导出信息";
            this.ropgCompleteCalcInfo.ExportVisible = true;
            this.ropgCompleteCalcInfo.FontSize = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.ropgCompleteCalcInfo.Location = new Point(0, 0);
            this.ropgCompleteCalcInfo.Name = "ropgCompleteCalcInfo";
            this.ropgCompleteCalcInfo.ProgressMax = 100;
            this.ropgCompleteCalcInfo.ProgressMin = 0;
            this.ropgCompleteCalcInfo.ProgressText = "完成进度";
            this.ropgCompleteCalcInfo.ShowProgress = true;
            this.ropgCompleteCalcInfo.Size = new Size(707, 429);
            this.ropgCompleteCalcInfo.TabIndex = 0;
            this.ropgCompleteCalcInfo.TaskName = "";
            this.ropgCompleteCalcInfo.TitleText = "信息";
            // 
            // panel2
            // 
            this.panel2.BackColor = Color.Transparent;
            this.panel2.Dock = DockStyle.Right;
            this.panel2.Location = new Point(727, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(20, 429);
            this.panel2.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.Transparent;
            this.panel1.Dock = DockStyle.Left;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(20, 429);
            this.panel1.TabIndex = 0;
            // 
            // tmrGetCompleteInfo
            // 
            this.tmrGetCompleteInfo.Tick += new EventHandler(this.TmrGetCompleteInfoTick);
            // 
            // CompletedCalc
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = Color.FromArgb(246, 246, 248);
            this.Controls.Add(this.pnlInfo);
            this.Controls.Add(this.pnlButtonSpace);
            this.Name = "CompletedCalc";
            this.Size = new Size(747, 489);
            this.Load += new EventHandler(this.CompletedCalcLoad);
            this.pnlButtonSpace.ResumeLayout(false);
            this.pnlButtonSpace.PerformLayout();
            this.pnlInfo.ResumeLayout(false);
            this.gbInfoShow.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

}
