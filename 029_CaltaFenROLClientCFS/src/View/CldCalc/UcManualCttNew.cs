/*
 * Lets the user tick rule groups in a grid, then start or cancel a consolidation calculation and
 * watch its progress messages. Incoming messages drive the control: a task selection fills the
 * rule grid, an entity selection validates the chosen company and raises TreeNodeSelected, and a
 * lock message enables or disables the grid. The calculate button toggles between start and cancel
 * using IsCancelCalculate as the running flag and raises Calculate. While a run is active, a
 * one-second timer polls the service for progress and uses the same click handler to return to the
 * idle state when the run finishes. CompCanCalculate, RuleCanCalculate and ErrorMsg carry the
 * validation result from entity selection to the click handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.Framework;
using CaltaFen.Framework.Msg;
using CaltaFen.ROL.Client;
using CaltaFen.ROL.Client.CFS.Presentation.CttSI;
using CaltaFen.ROL.Client.CFS.Presentation.Presenter;
using CaltaFen.ROL.Client.CFS.Presentation.View;
using CaltaFen.ROL.Client.CFS.Sys;
using CaltaFen.ROL.Client.CFS.Tools;
using System.Windows.Forms.VisualStyles;
using CaltaFen.ROL.Client.CFS.Task.Web_References;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.CFS.ProBar;
using CaltaFen.ROL.CFS.Service.Company;
using AxJQGridViewControl;
using JQGridViewControl;
using CaltaFen.Library.UIClient.TreeControlEx;
using CaltaFen.ROL.Client.CFS.CalcEventArgs;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.Client.WinMain.Common;
using System.Runtime.CompilerServices;

namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    public partial class UcManualCttNew : CfsUserControlBaseNew, IManualCttView
    {
        /// <summary>
        /// The handlers are attached after InitializeComponent because the grid, caption panel and
        /// progress-bar container only exist once it has run; both panels share panel_Paint.
        /// </summary>
        public UcManualCttNew()
        {
            InitializeComponent();
            pnlRuleGroup.Paint += panel_Paint;

            this.Disposed += UcManualCttNewDisposed;
            jqgvRuleGroup.OnResize += JqgvRuleGroupResize;
            jqgvRuleGroup.OnCellClick += jqgvRuleGroup_OnCellClick;

            ropgCalcuInfo.pnlContainer.Paint += panel_Paint;
        }

        /// <summary>
        /// Only the header cell at column 1, row 0 reacts. Its caption flips between 全选 and 反选, and
        /// every data row's checkbox is inverted one by one rather than set to a common value, so
        /// rows open, selected, open become selected, open, selected.
        /// </summary>
        private void jqgvRuleGroup_OnCellClick(object sender, AxJQGridViewControl.IJQGridViewEvents_OnCellClickEvent e)
        {
            //全选反选
            if (e.colNum == 1 && e.rowNum == 0)
            {
                JQGridCell allCell = jqgvRuleGroup.GridData.GetCell(e.colNum, e.rowNum);
                if (allCell.CellData == "全选")
                {
                    allCell.CellData = "反选";
                }
                else
                {
                    allCell.CellData = "全选";
                }

                // Starts at row 1 so the header row is never toggled.
                for (int i = 1; i < jqgvRuleGroup.RowCount; i++)
                {
                    JQGridCell c = jqgvRuleGroup.GridData.GetCell(1, i);
                    if (c.ConvertToControlCell().state == TControlCellStatus.cctsOpen)
                    {
                        c.ConvertToControlCell().state = TControlCellStatus.cctsSelected;
                    }
                    else
                    {
                        c.ConvertToControlCell().state = TControlCellStatus.cctsOpen;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the rule grid. Column 0 is hidden, column 1 holds the checkbox, column 2 the
        /// title, column 3 the remark, and the hidden column 4 the rule ID that the click handler
        /// reads back. Row 0 is the header row.
        /// </summary>
        public void RuleGroupLoad()
        {
            jqgvRuleGroup.ColCount = 5;
            // Two rows means the header plus one data row; that row stays as an empty placeholder
            // when the service returns no rules.
            jqgvRuleGroup.RowCount = 2;
            jqgvRuleGroup.HeadRowCount = 0;
            jqgvRuleGroup.HeadColCount = 0;
            jqgvRuleGroup.set_ColVisible(0, false);
            jqgvRuleGroup.set_ColVisible(4, false);
            jqgvRuleGroup.GridData.GetCell(1, 0).CellData = "全选";
            jqgvRuleGroup.GridData.GetCell(2, 0).CellData = "内容";
            jqgvRuleGroup.GridData.GetCell(3, 0).CellData = "备注";
            // Columns 1 to 3 of row 0 get header styling, and the same columns of row 1 are turned
            // into empty control cells so the placeholder row starts blank.
            for (int i = 1; i < 4; i++)
            {
                jqgvRuleGroup.GridData.GetCell(i, 0).SilverHead = true;
                jqgvRuleGroup.GridData.GetCell(i, 1).DataType = TxCellDataType.cdtControlCell;
                jqgvRuleGroup.GridData.GetCell(i, 1).CellData = null;
            }
            //获取规则列表
            CFSRuleGroup[] rules = ManualCalcServiceNew.GetRuleList(CldSysId);

            // One data row already exists, so only Length - 1 rows are added; with 3 rules,
            // RowCount goes from 2 to 4 (header plus 3), and rule i is written to row i + 1.
            if (rules != null && rules.Length > 0)
            {
                jqgvRuleGroup.RowCount += rules.Length - 1;
                for (int i = 0; i < rules.Length; i++)
                {
                    jqgvRuleGroup.GridData.GetCell(2, i + 1).CellData = rules[i].Title;
                    jqgvRuleGroup.GridData.GetCell(4, i + 1).CellData = rules[i].ID.ToString();
                    // Each rule's checkbox starts in the open (unticked) state; the click handler
                    // sends only rows in the selected state.
                    jqgvRuleGroup.GridData.GetCell(1, i + 1).DataType = TxCellDataType.cdtControlCell;
                    jqgvRuleGroup.GridData.GetCell(1, i + 1).ConvertToControlCell().state = TControlCellStatus.cctsOpen;
                }
            }

            // Locks every cell against typing. Column 1 is only made non-writable and keeps modify
            // and select rights, so its checkboxes can still be ticked; all other columns are also
            // made non-modifiable and non-selectable.
            for (int i = 0; i < jqgvRuleGroup.GridData.RowCount; i++)
            {
                for (int j = 0; j < jqgvRuleGroup.GridData.ColCount; j++)
                {
                    if (j == 1)
                    {
                        jqgvRuleGroup.GridData.GetCell(j, i).CanWrite = false;
                        continue;
                    }
                    jqgvRuleGroup.GridData.GetCell(j, i).CanModify = false;
                    jqgvRuleGroup.GridData.GetCell(j, i).CanWrite = false;
                    jqgvRuleGroup.GridData.GetCell(j, i).CanSelect = false;
                }
            }
            jqgvRuleGroup.AutoHeadLock = true;
        }

        /// <summary>
        /// Fixes the checkbox column at 80 and the title column at 200 and gives the remark column
        /// the rest of the parent's width; a 710-pixel parent leaves 710 - 80 - 200 = 430.
        /// </summary>
        void JqgvRuleGroupResize(object sender, EventArgs e)
        {
            var wid = jqgvRuleGroup.Parent.Width;
            jqgvRuleGroup.GridData.set_ColWidths(1, 80);
            jqgvRuleGroup.GridData.set_ColWidths(2, 200);
            jqgvRuleGroup.GridData.set_ColWidths(3, wid - 80 - 200);
        }

        /// <summary>
        /// The presenter is created when the control loads, not in the constructor, and receives
        /// this control as its view.
        /// </summary>
        private void UcManualCttNewLoad(object sender, EventArgs e)
        {
            _present = new ManualCttPresenter(this);
        }

        private void UcManualCttNewDisposed(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The three type checks are independent ifs, so each message is matched against all of
        /// them; unmatched types are ignored.
        /// </summary>
        public override void OnMessage(object sender, object msg)
        {
            if (msg is EntityNodeSelectedEventArgs)
            {
                EntitySelectedEvent(sender, msg);
            }

            if (msg is TaskSelectEventArgs)
            {
                RuleGroupLoad();
            }

            if (msg is FormEnableChangedEventArgs)
            {
                FormEnableChangedEventArgs args = (FormEnableChangedEventArgs)msg;
                // The grid is disabled while a lock is in force, so rule choices cannot change
                // during a run.
                jqgvRuleGroup.Enabled = !( args.Lock );
            }
        }

        /// <summary>
        /// Expects the sender to be a DataInputEntityTree. If the tree's selected node key differs
        /// from the message's entity code, the tree is first expanded to that code, and
        /// SelectedNode is then read again.
        /// </summary>
        private void EntitySelectedEvent(object entityTree, object e)
        {
            var ega = (EntityNodeSelectedEventArgs)e;
            var dataInputEntityTree = (DataInputEntityTree)entityTree;

            var entityKeyData = ( (TreeNodeDataItem)dataInputEntityTree.EntityTree.UserTreeMember.TreeView.SelectedNode.Tag ).EntityKeyData;

            if (!entityKeyData.Equals(ega.EntityCode))
            {
                dataInputEntityTree.EntityTree.UserTreeMember.TreeControlBase.ExpandByKey(ega.EntityCode);
            }
            var tn = dataInputEntityTree.EntityTree.UserTreeMember.TreeView.SelectedNode;
            var cmnm = new CaltaFen.ROL.CFS.Service.Company.CldCompanyModel
            {
                CompanyName = ega.EntityTitle,
                DWZDM = ega.EntityCode
            };
            // The args carry the current running flag and the shared version, period, task and
            // data-area values.
            CompanyTreeNodeEventArgs cyte =
                new CompanyTreeNodeEventArgs(cmnm, IsCancelCalculate, CmpVersionId, Period, TaskId,DataArea);
            //是否已上报
            bool isReported = CompanyStatus != null && CompanyStatus.ContainsKey(ega.EntityCode)
                ? CompanyStatus[ega.EntityCode].UploadState : false;
            
            // A company counts as reported only when CompanyStatus exists, has the code and its
            // UploadState is true; otherwise false.
            cyte.IsReported = isReported;
            // With no selected node, the flags and ErrorMsg keep their previous values and
            // TreeNodeSelected is not raised.
            if (tn != null)
            {
                // HasLeaf is true when the node has child nodes.
                cyte.CurrentNode.HasLeaf = tn.Nodes.Count > 0;
                cyte.CurrentNode.IsUpSb = isReported;
                cyte.CurrentNode.IsCalculate = CompanyStatus != null && CompanyStatus.ContainsKey(ega.EntityCode)
                    ? CompanyStatus[ega.EntityCode].CalcState : false;
                bool isMarginCompany = CfsUserControlBaseNew.MarginCompanyNodeUpSbState;

                // Checked in priority order and the first match wins: leaf node, then company
                // already reported, then margin company reported. A reported leaf node therefore
                // shows the leaf message. Only when none match may the company be calculated.
                if (tn.Nodes.Count == 0)
                {
                    CompCanCalculate = false;
                    ErrorMsg = "叶子单位节点不能进行合并计算";
                }
                else if (isReported)
                {
                    CompCanCalculate = false;
                    ErrorMsg = "当前单位已经上报，不能进行合并计算";
                }
                else if (isMarginCompany)
                {
                    CompCanCalculate = false;
                    ErrorMsg = "差额单位已经上报，不能进行合并计算";
                }
                else
                {
                    CompCanCalculate = true;
                    ErrorMsg = "";
                }
                // Raised only after CompCanCalculate and ErrorMsg are set, so handlers see the
                // validation result.
                _treeNodeSelected(null, cyte);

                //显示单位合并状态
                MessageHandler.SendMessage(tn, new CaltaFen.ROL.Client.CFS.CalcEventArgs.EntityCalcStateChangedEventArgs(CfsUserControlBaseNew.CurrentCompanyNode));
                
            }
        }


        /// <summary>
        /// True while a calculation is running and the button reads 取消计算; the next click then
        /// cancels instead of starting.
        /// </summary>
        public bool IsCancelCalculate { get; set; }

        //锁定hbctrlTab页的一些功能
        private void SetLockTab(bool tag)
        {
            // Sets the shared lock flag, then enables or disables every sibling in the parent's
            // controls except those of this control's own type.
            CfsUserControlBaseNew.IsLockTab = tag;
            //锁定合并计算表 在计算的过程中需要手动解锁
            Control.ControlCollection controls = Parent.Controls;
            for (int i = 0; i < controls.Count; i++)
            {
                if (controls[i].GetType() == this.GetType())
                {
                    continue;
                }
                controls[i].Enabled = !tag;
            }
        }

        /// <summary>
        /// Called by the button with a real sender and by TimeToGetCalcuInfo with (null, null) to
        /// reset after a run. A confirmation is asked only for a user click that would start a run.
        /// </summary>
        private void BtnCalculateClick(object sender, EventArgs e)
        {

            DialogResult result;
            if (sender != null && false == IsCancelCalculate)
            {
                result = MessageBox.Show("是否执行合并计算？", "提示", MessageBoxButtons.OKCancel,
                                                        MessageBoxIcon.Asterisk);
                if (DialogResult.Cancel == result)
                {
                    return;
                }
            }


            // Cancel or finish path: unlock the siblings, restore the caption, stop polling and
            // clear the running flag, so the Calculate args carry CalculateFlag false.
            if (IsCancelCalculate)
            {
                SetLockTab(false);
                btnCalculate.Text = "合并计算";
                tmrInterval.Enabled = false;

                IsCancelCalculate = !IsCancelCalculate;
                CalculateEventArgs cea = new CalculateEventArgs { CalculateFlag = IsCancelCalculate };
                // IsBreak is false only for a user click (sender and e both non-null); the
                // internal (null, null) reset after completion sends true.
                MessageHandler.SendMessage(sender, new FormEnableChangedEventArgs { Lock=false,IsBreak= null!=sender && null !=e ? false : true });
                _calculate(sender, cea);
            }
            else
            {
                // Start path: a company must be chosen, and CompCanCalculate from the last entity
                // selection must allow it, or ErrorMsg is shown and nothing starts.
                string cid = CfsUserControlBaseNew.CurrentCompanyNode;
                if (string.IsNullOrEmpty(cid))
                {
                    CompCanCalculate = true;
                    MessageBox.Show("请选择合并单位", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                if (!CompCanCalculate)
                {
                    CompCanCalculate = false;
                    MessageBox.Show(ErrorMsg, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                List<String> pid = new List<string>();
                //选中的规则组ID
                List<int> rgids = new List<int>();

                // Row 0 is the header, so scanning starts at row 1; each row whose checkbox is
                // selected contributes the integer ID stored in hidden column 4.
                for (int i = 1; i < jqgvRuleGroup.GridData.RowCount; i++)
                {
                    if (null != jqgvRuleGroup.GridData.GetCell(1, i).ConvertToControlCell())
                    {
                        var isSelected = jqgvRuleGroup.GridData.GetCell(1, i).ConvertToControlCell().state == TControlCellStatus.cctsSelected ? true : false;
                        if (isSelected)
                        {
                            rgids.Add(Convert.ToInt32(jqgvRuleGroup.GridData.GetCell(4, i).CellData));
                            RuleCanCalculate = true;
                        }
                    }
                }

                // With nothing ticked, the flag is cleared and ErrorMsg set here, so the next
                // check shows that message and stops.
                if (rgids.Count == 0)
                {
                    RuleCanCalculate = false;
                    ErrorMsg = "请选择合并规则分组";
                }

                if (!RuleCanCalculate)
                {
                    RuleCanCalculate = false;
                    MessageBox.Show(ErrorMsg, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                FormEnableChangedEventArgs fe = new FormEnableChangedEventArgs();
                if (false == IsCancelCalculate)
                {
                    // Clears earlier messages, switches the button to its cancel caption and
                    // starts the one-second polling; the broadcast message will ask listeners to
                    // lock.
                    ropgCalcuInfo.Clear();
                    btnCalculate.Text = "取消计算";
                    tmrInterval.Enabled = true;
                    fe.Lock = true;
                }
                else
                {
                    btnCalculate.Text = "合并计算";
                    tmrInterval.Enabled = false;
                    fe.Lock = false;
                }
                // From here IsCancelCalculate is true, marking the run as active for the timer and
                // the next click.
                IsCancelCalculate = !IsCancelCalculate;
                // The siblings are locked only for a real click.
                if (null != sender)
                {
                    SetLockTab(true);
                }

                int rptYear = CfsUserControlBaseNew.CmpVersionId;
                // CldParCompIds is sent as an empty list; RuleGroupIds holds the IDs collected
                // above.
                CalculateEventArgs cea = new CalculateEventArgs
                                             {
                                                 CldCompId = cid,
                                                 CalculateFlag = IsCancelCalculate,
                                                 CldParCompIds = pid,
                                                 CldSysId = CfsUserControlBaseNew.CldSysId,
                                                 Period = CfsUserControlBaseNew.Period,
                                                 RuleGroupIds = rgids,
                                                 TaskId = CfsUserControlBaseNew.TaskId,
                                                 CompanyVersionId = rptYear,
                                                 DataAreaCode = CfsUserControlBaseNew.DataArea
                                             };

                // Calculate is raised before the lock message is broadcast.
                _calculate(sender, cea);

                MessageHandler.SendMessage(sender, fe);
            }
        }

        public void ManualCttViewInitializeComponent()
        {

        }

        /// <summary>
        /// Each event uses explicit accessors over the backing delegate fields; Synchronized makes
        /// add and remove lock on this instance so concurrent subscriptions do not lose handlers.
        /// </summary>
        public event EventHandler<CaltaFen.ROL.Client.CFS.Presentation.CttSI.CompanyTreeNodeEventArgs> TreeNodeSelected
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _treeNodeSelected = ( EventHandler<CaltaFen.ROL.Client.CFS.Presentation.CttSI.CompanyTreeNodeEventArgs> ) Delegate.Combine(_treeNodeSelected, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _treeNodeSelected = ( EventHandler<CaltaFen.ROL.Client.CFS.Presentation.CttSI.CompanyTreeNodeEventArgs> ) Delegate.Remove(_treeNodeSelected, value);
            }
        }

        public event EventHandler AllRuleGroupSelected
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _allRuleGroupSelected = ( EventHandler ) Delegate.Combine(_allRuleGroupSelected, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _allRuleGroupSelected = ( EventHandler ) Delegate.Remove(_allRuleGroupSelected, value);
            }
        }

        public event EventHandler<CaltaFen.ROL.Client.CFS.Presentation.CttSI.CalculateEventArgs> Calculate
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _calculate = ( EventHandler<CaltaFen.ROL.Client.CFS.Presentation.CttSI.CalculateEventArgs> ) Delegate.Combine(_calculate, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _calculate = ( EventHandler<CaltaFen.ROL.Client.CFS.Presentation.CttSI.CalculateEventArgs> ) Delegate.Remove(_calculate, value);
            }
        }


        public event EventHandler<CaltaFen.ROL.Client.CFS.Presentation.CttSI.CompVersionSelectedArgs> CompanyVersionChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _companyVersionChanged = ( EventHandler<CaltaFen.ROL.Client.CFS.Presentation.CttSI.CompVersionSelectedArgs> ) Delegate.Combine(_companyVersionChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _companyVersionChanged = ( EventHandler<CaltaFen.ROL.Client.CFS.Presentation.CttSI.CompVersionSelectedArgs> ) Delegate.Remove(_companyVersionChanged, value);
            }
        }

        /// <summary>
        /// Polled on every timer tick. An entry with a negative Prog marks completion: while a run
        /// is active the timer stops, a completion box is shown, the siblings are unlocked and
        /// BtnCalculateClick(null, null) takes the cancel path, clearing IsCancelCalculate. Later
        /// negative entries in the same batch are skipped because the flag is then false. Other
        /// entries are appended to the progress view with their type, text and progress.
        /// </summary>
        public void TimeToGetCalcuInfo()
        {
            try
            {
                var ci = ManualCalcServiceNew.GetCalcuInfos();
                // A null result means there is nothing new on this tick.
                if (null == ci)
                {
                    return;
                }
                for (var i = 0; i < ci.Length; i++)
                {
                    //如果进度条小于0表示已经计算完毕
                    if (ci[i].Prog < 0)
                    {
                        if (!IsCancelCalculate)
                        {
                            continue;
                        }
                        tmrInterval.Enabled = false;
                        MessageBox.Show("合并计算完成！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        SetLockTab(false);
                        //重置按钮为合并计算状态
                        BtnCalculateClick(null, null);
                    }
                    else
                    {
                        ropgCalcuInfo.AddMsg(ci[i].MsgType, ci[i].Msg, ci[i].Prog);
                    }
                }
            }
            catch (Exception)
            {
                // Any exception only unlocks the siblings; the timer and button are left as they
                // were.
                SetLockTab(false);
            }

        }


        /// <summary>
        /// Set by entity selection and read when the button starts a run.
        /// </summary>
        public bool CompCanCalculate { get; set; }

        /// <summary>
        /// Set to true only when at least one rule row is ticked.
        /// </summary>
        public bool RuleCanCalculate { get; set; }

        /// <summary>
        /// Holds the message shown when either flag blocks a run.
        /// </summary>
        public string ErrorMsg { get; set; }

        /// <summary>
        /// Replaces the progress view's contents with one information entry per string, each with
        /// progress 0.
        /// </summary>
        public void SetMsgInfoToForm(params string[] msg)
        {
            ropgCalcuInfo.Clear();
            for (int i = 0; i < msg.Length; i++)
            {
                ropgCalcuInfo.AddMsg(MessageType.Information, msg[i], 0);
            }
        }

        /// <summary>
        /// Fires every 1000 ms while enabled, which is only between starting and ending a run.
        /// </summary>
        void TmrIntervalTick(object sender, EventArgs e)
        {
            TimeToGetCalcuInfo();
        }

        #region IMessageListener 成员

        /// <summary>
        /// Subscribes to the three message types that OnMessage handles; UnRegisterMessage removes
        /// the same three.
        /// </summary>
        public override void RegisterMessage()
        {
            MessageHandler.Register(typeof(EntityNodeSelectedEventArgs), this);
            MessageHandler.Register(typeof(TaskSelectEventArgs), this);
            MessageHandler.Register(typeof(FormEnableChangedEventArgs), this);
        }

        public override void UnRegisterMessage()
        {
            MessageHandler.UnRegister(typeof(EntityNodeSelectedEventArgs), this);
            MessageHandler.UnRegister(typeof(TaskSelectEventArgs), this);
            MessageHandler.UnRegister(typeof(FormEnableChangedEventArgs), this);
        }
        #endregion
    }
}
