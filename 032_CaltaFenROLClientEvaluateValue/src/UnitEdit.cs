/*
 * Lets the user pick three units (a merge unit, a unit with evaluation increase or decrease, and
 * one without it) from an entity tree, check them, and submit them through Action. OnLoad copies
 * the string properties into read-only text boxes and builds one tree inside a drop-down. Each
 * pick button points curTextbox at its box and opens that same drop-down, and selecting a node
 * writes its text there. Submit closes the parent form with OK, while submit-and-continue clears
 * the boxes and raises Refesh. The designer lists Uniteunit, Evaluateunit, Unevaluateunit, TaskId,
 * Info and EuconfigId as bindings of providerSource1.
 */
using CaltaFen.ROL.CS.Cache;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using System;
using System.Windows.Forms;
using CaltaFen.ROL.CS.EntityDataManager;
using CaltaFen.CommonControl;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Client.Cache.UI;

namespace CaltaFen.ROL.Client.EvaluateValue
{
    public partial class UnitEdit : UIControl
    {
        public string Uniteunit { get; set; }
        public string Evaluateunit { get; set; }
        public string Unevaluateunit { get; set; }
        public string Info { get; set; }
        public string TaskId { get; set; }
        public string EuconfigId { get; set; }
        /// <summary>
        /// Must be set before the control loads, because InitializeStaticTree reads its
        /// PeriodKeyData.
        /// </summary>
        public CaltaFen.ROL.UI.EntityTree.DataInputEntityTreeModel.TaskInfo TaskInfo { private get; set; }
        /// <summary>
        /// Only "Update" and "NewUnit" lead to an Action call. Any other value skips the call, but
        /// Changed is still set to true.
        /// </summary>
        public string SelectAction { private get; set; }
        /// <summary>
        /// Read once, in OnLoad, to show or hide the submit-and-continue button.
        /// </summary>
        public bool BtnContinueVisible { private get; set; }

        /// <summary>
        /// The box that the next tree selection fills. Each pick button sets it before it opens the
        /// drop-down.
        /// </summary>
        private TextBox curTextbox;

        private Client.EntityTree.StaticTree.StaticTree st = new Client.EntityTree.StaticTree.StaticTree();
        /// <summary>
        /// One drop-down and one tree serve all three pick buttons, so only one pick can be open at
        /// a time.
        /// </summary>
        private ToolStripDropDown dropDown = new ToolStripDropDown();
        private TreeView treeView = new TreeView();

        /// <summary>
        /// 修改状态
        /// </summary>
        public bool Changed { get; private set; }
        /// <summary>
        /// Raised by submit-and-continue after a successful action so the host can reload its data.
        /// </summary>
        public delegate void RefeshHandle();
        public event RefeshHandle Refesh;
       
        /// <summary>
        /// 构造 
        /// </summary>
        public UnitEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// OnLoad
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The properties must be set before loading. Later changes to them do not reach the
            // text boxes.
            btnContinue.Visible = BtnContinueVisible;
            textBoxMasterUnit.Text = Uniteunit;
            textBoxEvaluateUnit.Text = Evaluateunit;
            textBoxNotInUnit.Text = Unevaluateunit;
            InitializeStaticTree();
           
        }

        private void InitializeStaticTree()
        {
            try
            {
                // TaskId goes through Convert.ToInt32: a non-numeric value throws, and null gives
                // 0.
                int entityViewId = CacheMgr.PeriodCache.GetEntityViewIdOfEntity(Convert.ToInt32(TaskId));
                string entityString = st.GetEntityStr(entityViewId, EntityTree.StaticTreeClass.CurPeriod, EntityTree.StaticTreeClass.Operation);
                treeView.Width = 350;
                treeView.Height = 300;
                treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
                // Sets the tree's time to day 1 of the task period. Year Y with Period 6 gives 1
                // June of Y. A Period outside 1 to 12 makes the DateTime constructor throw.
                com.miletra.period.PeriodWrapper taskPeriodWrapper = new com.miletra.period.PeriodWrapper(TaskInfo.PeriodKeyData);
                StaticEntityTree.Time = new System.DateTime(taskPeriodWrapper.Year, taskPeriodWrapper.Period, 1);
                StaticEntityTree.GenerateTree(treeView, entityString, DataLinkEnumStyle.JV, true);

                // Zero margins and padding let the hosted tree fill the drop-down with no border
                // gap.
                dropDown.Margin = Padding.Empty;
                dropDown.Padding = Padding.Empty;
                ToolStripControlHost treeControl = new ToolStripControlHost(treeView);
                treeControl.Margin = Padding.Empty;
                treeControl.Padding = Padding.Empty;
                dropDown.Items.Add(treeControl);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Fills whichever box was targeted last, then closes the drop-down.
            if (e.Node != null)
            {
                curTextbox.Text = e.Node.Text;
                dropDown.Close();
            }
        }

        /// <summary>
        /// 提交
        /// </summary>
        /// <param name="sender">控件</param>
        /// <param name="e">事件参数</param>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // All three boxes must hold a unit. Since the boxes are read-only, they can only be
            // filled from the tree or by OnLoad.
            if (this.textBoxMasterUnit.Text == "" || this.textBoxEvaluateUnit.Text == "" || this.textBoxNotInUnit.Text == "")
            {
                CommonMsgDlg.MsgDlg("请输入完整的信息");
                return;
            }
            // The three units must differ pairwise. For example, merge A, evaluate B, not-in A is
            // rejected.
            if (this.textBoxNotInUnit.Text == this.textBoxMasterUnit.Text || this.textBoxNotInUnit.Text == this.textBoxEvaluateUnit.Text || this.textBoxMasterUnit.Text == this.textBoxEvaluateUnit.Text)
            {
                CommonMsgDlg.MsgDlg("同样的单位不能选择重复");
                return;
            }
            // The chosen texts are copied back into the bound properties before Action runs.
            Uniteunit = this.textBoxMasterUnit.Text;
            Evaluateunit = this.textBoxEvaluateUnit.Text;
            Unevaluateunit = this.textBoxNotInUnit.Text;

            switch (SelectAction)
            {
                case "Update":
                    Action(EvaluateValueConst.ActionUpdate);
                    break;
                case "NewUnit":
                    Action(EvaluateValueConst.ActionNewUnit);
                    break;
            }

            // Set even when SelectAction matched neither case.
            Changed = true; //接弄修改状态为True       
            // If Info holds text at this point, it is shown and the parent form stays open.
            if (!string.IsNullOrEmpty(Info))
            {
                CommonMsgDlg.MsgDlg(Info);
                return;
            }
            if (ParentForm != null)
            {
                // Setting DialogResult on the parent form closes it when it is shown modally.
                ParentForm.DialogResult = DialogResult.OK;//触发退出功能
            }                    
        }

        /// <summary>
        /// 选择
        /// </summary>
        /// <param name="sender">控件</param>
        /// <param name="e">事件参数</param>
        private void buttonMasterUnit_Click(object sender, EventArgs e)
        {
            curTextbox = this.textBoxMasterUnit;
            // Overrides the 350 by 300 size set in InitializeStaticTree with 400 by 200 each time
            // the drop-down opens.
            this.treeView.Height = 200;
            this.treeView.Width = 400;
            this.dropDown.Show(this.textBoxMasterUnit, 0, this.textBoxMasterUnit.Height);
        }



        /// <summary>
        /// 选择
        /// </summary>
        /// <param name="sender">控件</param>
        /// <param name="e">事件参数</param>
        private void buttonEvaluateUnit_Click(object sender, EventArgs e)
        {
            curTextbox = this.textBoxEvaluateUnit;
            this.treeView.Height = 200;
            this.treeView.Width = 400;
            this.dropDown.Show(this.textBoxEvaluateUnit, 0, this.textBoxEvaluateUnit.Height);
        }

        private void buttonNotInUnit_Click(object sender, EventArgs e)
        {
            curTextbox = this.textBoxNotInUnit;
            this.treeView.Height = 200;
            this.treeView.Width = 400;
            this.dropDown.Show(this.textBoxNotInUnit, 0, this.textBoxNotInUnit.Height);
        }


        /// <summary>
        /// 提交继续
        /// </summary>
        /// <param name="sender">控件</param>
        /// <param name="e">事件参数</param>
        private void btnContinue_Click(object sender, EventArgs e)
        {
            // Same checks and action as buttonOK_Click, but the form stays open for the next
            // entry.
            if (this.textBoxMasterUnit.Text == "" || this.textBoxEvaluateUnit.Text == "" || this.textBoxNotInUnit.Text == "")
            {
                CommonMsgDlg.MsgDlg("请输入完整的信息");
                return;
            }
            if (this.textBoxNotInUnit.Text == this.textBoxMasterUnit.Text || this.textBoxNotInUnit.Text == this.textBoxEvaluateUnit.Text || this.textBoxMasterUnit.Text == this.textBoxEvaluateUnit.Text)
            {
                CommonMsgDlg.MsgDlg("同样的单位不能选择重复");
                return;
            }
            Uniteunit = this.textBoxMasterUnit.Text;
            Evaluateunit = this.textBoxEvaluateUnit.Text;
            Unevaluateunit = this.textBoxNotInUnit.Text;

            switch (SelectAction)
            {
                case "Update":
                    Action(EvaluateValueConst.ActionUpdate);
                    break;
                case "NewUnit":
                    Action(EvaluateValueConst.ActionNewUnit);
                    break;
            }

            Changed = true; //接弄修改状态为True  
            // Only the boxes are cleared. The properties keep the values just submitted.
            this.textBoxMasterUnit.Text = "";
            this.textBoxEvaluateUnit.Text = "";
            this.textBoxNotInUnit.Text = "";
            if (!string.IsNullOrEmpty(Info))
            {
                CommonMsgDlg.MsgDlg(Info);
                return;
            }
            // Changed is always true by this point, so Refesh runs whenever Info is empty.
            if (this.Changed)
            {
                Refesh();
            }
        }
    }
}
