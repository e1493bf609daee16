/*
 * A WinForms control lets the user pick a scheme, then a task, period and data area, each from its
 * own drop-down. On load it clears the selection keys, runs the model's Init action, fills the
 * scheme combo from TaltalixTempletGroup and binds the other three combos from the ListItems
 * properties. The model actions Init, TaskChanged, TaltalixTempletChange and Submit exchange data
 * through the properties registered as bindings in InitializeComponent. After each action the code
 * reads those properties again. Submit copies the chosen items into the key properties, checks for
 * a scheme and an alert, then resets the entity cache.
 */
using System.ComponentModel;
using System.Windows.Forms;
using CaltaFen.ROL.TallaVo.CS;
using CaltaFen.ROL.UI.Window;
using System.Drawing;
using System.Collections.Generic;
using CaltaFen.ROL.UI.EntityTree.New;
using CaltaFen.ROL.UI.EntityTree;
using System;

namespace CaltaFen.ROL.CS.TallaVo
{
    public class TaltalixTempletSelect : UIControl
    {
        #region 成员变量
        /// <summary>
        /// Items holds display texts and Id the task ids in the same order, so a position found in
        /// Items indexes Id.
        /// </summary>
        public ListItems TaskItems { get; set; }//任务列表

        /// <summary>
        /// Items, KeyData and EntitySelectInfo are parallel lists indexed alike; SelectedIndex sets
        /// the initial combo position.
        /// </summary>
        public ListItems PeriodItems { get; set; }//时间列表

        public ListItems DataAreaItems { get; set; }//数据分区列表

        /// <summary>
        /// Rebuilt on each real task change and in Submit: SelectedIndex carries the task id, not a
        /// combo position, and Value carries the display text.
        /// </summary>
        public ListItems TaskChange { get; set; }//任务是否已改变

        /// <summary>
        /// Empty until a task is chosen; the task handler compares it with the chosen id to skip
        /// repeat TaskChanged actions.
        /// </summary>
        public string TaskId { get; set; }

        public string PeriodKeyData { get; set; }

        public string DataAreaCode { get; set; }

        public string PeriodEntitySelectInfo
        {
            get;
            set;
        }

        public string DataAreaTitle { get;set; }

        public string PeriodTitle { get; set; }

        public CaltaFen.ROL.UI.EntityTree.DataInputEntityTreeModel.TaskInfo TaskSelectInfo { get; set; }

        public List<TaltalixTempletGroupItem> TaltalixTempletGroup { get; set; }
        /// <summary>
        /// Guid.Empty until a scheme item is chosen or the model sets it.
        /// </summary>
        public Guid CurrentTaltalixTemplet { get; set; }
        /// <summary>
        /// Cleared before the Submit action; any text left in it makes Submit show it and return
        /// false.
        /// </summary>
        public string AlertMessage { get; set; }
        public bool IsTaltalixUp { get; set; }
        #endregion

        #region 构造函数
        public TaltalixTempletSelect()
        {
            InitializeComponent();
        }

        #endregion

        #region 重写
        protected override void OnLoad(EventArgs e)
        {
            // Keys are emptied before Init so the model starts with no prior selection.
            TaskId = "";
            PeriodKeyData = "";
            DataAreaCode = "";
            AlertMessage = string.Empty;
            this.Action("ModelNTaltalixTempletSelect.Init");
            InitTaltalixTaskList();
        }

        private void InitTaltalixTaskList() 
        {
            this.cmbTaltalixList.BeginUpdate();
            // InitTaskList clears _innerChange in its own finally, so it is already false when the
            // outer finally runs.
            this._innerChange = true;
            try
            {
                this.cmbTaltalixList.Items.Clear();
                if (this.TaltalixTempletGroup != null && this.TaltalixTempletGroup.Count >0)
                {
                    foreach (var taltalixTempletGroup in this.TaltalixTempletGroup)
                    {
                        this.cmbTaltalixList.Items.Add(taltalixTempletGroup);
                    }
                    this.cmbTaltalixList.SelectedIndex = 0; 
                // The handler is attached only after SelectedIndex is set to 0, so the first
                // selection does not raise TaltalixTempletChange. With an empty scheme list it is never
                // attached.
                this.cmbTaltalixList.SelectedIndexChanged += new System.EventHandler(this.cmbTaltalixList_SelectedIndexChanged);
                    this.InitTaskList();
            }
            }
            finally
            {
                this.cmbTaltalixList.EndUpdate();
                this._innerChange = false;
            }
        }

        private void cmbTaskList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this._innerChange) return;
            // Found by display text, so with duplicate task names the first match's id wins.
            int Index = this.TaskItems.Items.IndexOf(this.cmbTaskList.SelectedItem.ToString());
            // Picking the task already held returns here without calling the model.
            if (this.TaskId.Equals(this.TaskItems.Id[Index].ToString())) return;
            this.TaskChange = new ListItems();
            this.TaskChange.SelectedIndex = this.TaskItems.Id[Index];
            this.TaskChange.Value = this.cmbTaskList.SelectedItem.ToString();
            this.TaskId = this.TaskItems.Id[Index].ToString();
            this.Action("ModelNTaltalixTempletSelect.TaskChanged");
            // The period combo is rebound to PeriodItems read after TaskChanged, so a period list
            // the action replaces is shown; the data area combo is not rebound here.
            this.cmbPeriodList.DataSource = this.PeriodItems.Items;
            this.cmbPeriodList.SelectedIndex = this.PeriodItems.SelectedIndex;
        }

        /// <summary>
        /// Reads all three combos first, so each must have a selected item; returns false when no
        /// scheme is chosen or the Submit action leaves an AlertMessage.
        /// </summary>
        public bool Submit()
        {
            this.TaskChange = new ListItems();
            // Uses the combo position straight as an index into Id; this matches because the
            // combo's DataSource is TaskItems.Items.
            this.TaskChange.SelectedIndex = this.TaskItems.Id[this.cmbTaskList.SelectedIndex];
            this.TaskChange.Value = this.cmbTaskList.SelectedItem.ToString();
            this.TaskId = this.TaskChange.SelectedIndex.ToString();
            int Index = this.PeriodItems.Items.IndexOf(this.cmbPeriodList.SelectedItem.ToString());
            this.PeriodKeyData = this.PeriodItems.KeyData[Index];
            this.PeriodEntitySelectInfo = this.PeriodItems.EntitySelectInfo[Index];
            this.PeriodTitle = this.cmbPeriodList.SelectedItem.ToString(); 
            int Ind1 = this.DataAreaItems.Items.IndexOf(this.cmbDataArea.SelectedItem.ToString());
            this.DataAreaCode = this.DataAreaItems.Code[Ind1];
            this.DataAreaTitle = this.cmbDataArea.SelectedItem.ToString();
            if (this.cmbTaltalixList.SelectedIndex == -1)
            {
                CaltaFen.CommonControl.CommonMsgDlg.MsgDlg("请选择方案！");
                return false;
            }
            var currentTaltalixTemplet = this.cmbTaltalixList.SelectedItem as TaltalixTempletGroupItem;
            if (currentTaltalixTemplet != null)
            {
                this.CurrentTaltalixTemplet = currentTaltalixTemplet.SchemeGuid;
            }
            this.AlertMessage = string.Empty;
            this.Action("ModelNTaltalixTempletSelect.Submit");
            if (!string.IsNullOrEmpty(this.AlertMessage))
            {
                CaltaFen.CommonControl.CommonMsgDlg.MsgDlg(this.AlertMessage);
                return false;
            }
            // TaskSelectInfo is read after the Submit action, so the task id and data area code
            // the action leaves there feed the cache reset, not the TaskId and DataAreaCode fields
            // set above.
            int EntityViewId = CaltaFen.ROL.Client.Cache.UI.CacheMgr.PeriodCache.GetEntityViewIdOfEntity(this.TaskSelectInfo.TaskId);
            CaltaFen.ROL.Client.Cache.UI.CacheMgr.EntityCache.Reset(EntityViewId, this.TaskSelectInfo.TaskId, this.PeriodKeyData, this.TaskSelectInfo.DataAreaCode);
            // The tree's time becomes the latest date of the chosen period key.
            CaltaFen.ROL.Client.EntityTree.StaticTreeClass.Time = new com.miletra.period.PeriodWrapper(this.PeriodKeyData).GetLastestDate();
            return true;
        }

        private void cmbTaltalixList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.CurrentTaltalixTemplet != Guid.Empty)
            {
                if (this.CurrentTaltalixTemplet.Equals(this.cmbTaltalixList.SelectedItem.ToString()))
                {
                    return;
                }
            }
            // An item that is not a TaltalixTempletGroupItem leaves CurrentTaltalixTemplet
            // unchanged.
            var currentTaltalixTemplet = this.cmbTaltalixList.SelectedItem as TaltalixTempletGroupItem;
            if (currentTaltalixTemplet != null)
            {
                this.CurrentTaltalixTemplet = currentTaltalixTemplet.SchemeGuid;
            }
            // Keys are cleared so the TaltalixTempletChange action sees no task, period or area
            // from the previous scheme; InitTaskList then rebinds from the refreshed lists.
            this.TaskId = "";
            this.PeriodKeyData = "";
            this.DataAreaCode = "";
            this.AlertMessage = string.Empty;
            this.Action("ModelNTaltalixTempletSelect.TaltalixTempletChange");
            InitTaskList();
        }

       

        //初始化任务列表
        private void InitTaskList()
        {

            // Setting DataSource and SelectedIndex raises SelectedIndexChanged, which _innerChange
            // makes the task handler ignore. When TaskItems is null the combos keep their old
            // bindings. PeriodItems and DataAreaItems must be non-null whenever TaskItems is.
            this.cmbTaskList.BeginUpdate();
            this.cmbPeriodList.BeginUpdate();
            this.cmbDataArea.BeginUpdate();
            this._innerChange = true;
            try
            {
                if (this.TaskItems != null)
                {
                    this.cmbTaskList.DataSource = this.TaskItems.Items;
                    this.cmbPeriodList.DataSource = this.PeriodItems.Items;
                    this.cmbDataArea.DataSource = this.DataAreaItems.Items;
                    // Positions come from the ListItems; a value of -1 leaves the combo with no
                    // selection.
                    this.cmbTaskList.SelectedIndex = this.TaskItems.SelectedIndex;
                    this.cmbPeriodList.SelectedIndex = this.PeriodItems.SelectedIndex;
                    this.cmbDataArea.SelectedIndex = this.DataAreaItems.SelectedIndex;
                }

            }
            finally
            {
                this.cmbTaskList.EndUpdate();
                this.cmbPeriodList.EndUpdate();
                this.cmbDataArea.EndUpdate();
                this._innerChange = false;

            }
        }
        #endregion

        #region 组件设计生成
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each PropertyBinding names a public property of this control by Member. Adding the
        /// bindings to the provider exposes those properties to the model
        /// ModelNTaltalixTempletSelect. A renamed property must also be renamed in its Member
        /// string.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding2 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding3 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding4 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding5 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding6 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding7 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding8 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding9 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding10 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding11 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding12 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding13 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding14 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding15 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            this.providerTaltalixTempletSelect = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.lblDataArea = new System.Windows.Forms.Label();
            this.lblPeriod = new System.Windows.Forms.Label();
            this.cmbDataArea = new System.Windows.Forms.ComboBox();
            this.cmbPeriodList = new System.Windows.Forms.ComboBox();
            this.lblTaskList = new System.Windows.Forms.Label();
            this.cmbTaskList = new System.Windows.Forms.ComboBox();
            this.cmbTaltalixList = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // propertyBinding1
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "TaskItems";
            propertyBinding1.Name = "TaskItems";
            // 
            // propertyBinding2
            // 
            propertyBinding2.Control = this;
            propertyBinding2.Member = "PeriodItems";
            propertyBinding2.Name = "PeriodItems";
            // 
            // propertyBinding3
            // 
            propertyBinding3.Control = this;
            propertyBinding3.Member = "DataAreaItems";
            propertyBinding3.Name = "DataAreaItems";
            // 
            // propertyBinding4
            // 
            propertyBinding4.Control = this;
            propertyBinding4.Member = "TaskChange";
            propertyBinding4.Name = "TaskChange";
            // 
            // propertyBinding5
            // 
            propertyBinding5.Control = this;
            propertyBinding5.Member = "TaskId";
            propertyBinding5.Name = "TaskId";
            // 
            // propertyBinding6
            // 
            propertyBinding6.Control = this;
            propertyBinding6.Member = "PeriodKeyData";
            propertyBinding6.Name = "PeriodKeyData";
            // 
            // propertyBinding7
            // 
            propertyBinding7.Control = this;
            propertyBinding7.Member = "DataAreaCode";
            propertyBinding7.Name = "DataAreaCode";
            // 
            // propertyBinding8
            // 
            propertyBinding8.Control = this;
            propertyBinding8.Member = "PeriodEntitySelectInfo";
            propertyBinding8.Name = "PeriodEntitySelectInfo";
            // 
            // propertyBinding9
            // 
            propertyBinding9.Control = this;
            propertyBinding9.Member = "DataAreaTitle";
            propertyBinding9.Name = "DataAreaTitle";
            // 
            // propertyBinding10
            // 
            propertyBinding10.Control = this;
            propertyBinding10.Member = "PeriodTitle";
            propertyBinding10.Name = "PeriodTitle";
            // 
            // propertyBinding11
            // 
            propertyBinding11.Control = this;
            propertyBinding11.Member = "TaskSelectInfo";
            propertyBinding11.Name = "TaskSelectInfo";
            // 
            // propertyBinding12
            // 
            propertyBinding12.Control = this;
            propertyBinding12.Member = "TaltalixTempletGroup";
            propertyBinding12.Name = "TaltalixTempletGroup";
            // 
            // propertyBinding13
            // 
            propertyBinding13.Control = this;
            propertyBinding13.Member = "CurrentTaltalixTemplet";
            propertyBinding13.Name = "CurrentTaltalixTemplet";
            // 
            // propertyBinding14
            // 
            propertyBinding14.Control = this;
            propertyBinding14.Member = "AlertMessage";
            propertyBinding14.Name = "AlertMessage";
            // 
            // propertyBinding15
            // 
            propertyBinding15.Control = this;
            propertyBinding15.Member = "IsTaltalixUp";
            propertyBinding15.Name = "IsTaltalixUp";
            // 
            // providerTaltalixTempletSelect
            // 
            // Added once Control and Member are set: Add reads whether each binding can be read and written.
            this.providerTaltalixTempletSelect.Bindings.Add(propertyBinding1);
            this.providerTaltalixTempletSelect.Bindings.Add(propertyBinding2);
            this.providerTaltalixTempletSelect.Bindings.Add(propertyBinding3);
            this.providerTaltalixTempletSelect.Bindings.Add(propertyBinding4);
            this.providerTaltalixTempletSelect.Bindings.Add(propertyBinding5);
            this.providerTaltalixTempletSelect.Bindings.Add(propertyBinding6);
            this.providerTaltalixTempletSelect.Bindings.Add(propertyBinding7);
            this.providerTaltalixTempletSelect.Bindings.Add(propertyBinding8);
            this.providerTaltalixTempletSelect.Bindings.Add(propertyBinding9);
            this.providerTaltalixTempletSelect.Bindings.Add(propertyBinding10);
            this.providerTaltalixTempletSelect.Bindings.Add(propertyBinding11);
            this.providerTaltalixTempletSelect.Bindings.Add(propertyBinding12);
            this.providerTaltalixTempletSelect.Bindings.Add(propertyBinding13);
            this.providerTaltalixTempletSelect.Bindings.Add(propertyBinding14);
            this.providerTaltalixTempletSelect.Bindings.Add(propertyBinding15);
            this.providerTaltalixTempletSelect.CanSetNull = false;

            // 
            // lblDataArea
            // 
            this.lblDataArea.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblDataArea.AutoSize = true;
            this.lblDataArea.Location = new System.Drawing.Point(68, 191);
            this.lblDataArea.Name = "lblDataArea";
            this.lblDataArea.Size = new System.Drawing.Size(53, 12);
            this.lblDataArea.TabIndex = 28;
            this.lblDataArea.Text = "数据分区";
            // 
            // lblPeriod
            // 
            this.lblPeriod.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblPeriod.AutoSize = true;
            this.lblPeriod.Location = new System.Drawing.Point(68, 141);
            this.lblPeriod.Name = "lblPeriod";
            this.lblPeriod.Size = new System.Drawing.Size(53, 12);
            this.lblPeriod.TabIndex = 27;
            this.lblPeriod.Text = "时    期";
            // 
            // cmbDataArea
            // 
            this.cmbDataArea.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cmbDataArea.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDataArea.FormattingEnabled = true;
            this.cmbDataArea.Location = new System.Drawing.Point(127, 187);
            this.cmbDataArea.Name = "cmbDataArea";
            this.cmbDataArea.Size = new System.Drawing.Size(266, 20);
            this.cmbDataArea.TabIndex = 31;
            // 
            // cmbPeriodList
            // 
            this.cmbPeriodList.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cmbPeriodList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPeriodList.FormattingEnabled = true;
            this.cmbPeriodList.Location = new System.Drawing.Point(127, 137);
            this.cmbPeriodList.Name = "cmbPeriodList";
            this.cmbPeriodList.Size = new System.Drawing.Size(266, 20);
            this.cmbPeriodList.TabIndex = 30;
            // 
            // lblTaskList
            // 
            this.lblTaskList.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblTaskList.AutoSize = true;
            this.lblTaskList.Location = new System.Drawing.Point(68, 91);
            this.lblTaskList.Name = "lblTaskList";
            this.lblTaskList.Size = new System.Drawing.Size(53, 12);
            this.lblTaskList.TabIndex = 26;
            this.lblTaskList.Text = "任务列表";
            // 
            // cmbTaskList
            // 
            this.cmbTaskList.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cmbTaskList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTaskList.FormattingEnabled = true;
            this.cmbTaskList.Location = new System.Drawing.Point(127, 87);
            this.cmbTaskList.Name = "cmbTaskList";
            this.cmbTaskList.Size = new System.Drawing.Size(266, 20);
            this.cmbTaskList.TabIndex = 29;
            this.cmbTaskList.SelectedIndexChanged += new System.EventHandler(this.cmbTaskList_SelectedIndexChanged);
            // 
            // cmbTaltalixList
            // 
            this.cmbTaltalixList.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cmbTaltalixList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTaltalixList.FormattingEnabled = true;
            this.cmbTaltalixList.Location = new System.Drawing.Point(127, 39);
            this.cmbTaltalixList.Name = "cmbTaltalixList";
            this.cmbTaltalixList.Size = new System.Drawing.Size(266, 20);
            this.cmbTaltalixList.TabIndex = 25;
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(68, 43);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 24;
            this.label1.Text = "方案选择";
            // 
            // TaltalixTempletSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblDataArea);
            this.Controls.Add(this.lblPeriod);
            this.Controls.Add(this.cmbDataArea);
            this.Controls.Add(this.cmbPeriodList);
            this.Controls.Add(this.lblTaskList);
            this.Controls.Add(this.cmbTaskList);
            this.Controls.Add(this.cmbTaltalixList);
            this.Controls.Add(this.label1);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTTaltalixTempletSelect";
            modelDefine1.Name = "ModelNTaltalixTempletSelect";
            modelDefine1.Provider = this.providerTaltalixTempletSelect;
            modelDefine1.ProviderType = "CaltaFen.ROL.CS.TallaVo.TaltalixTempletSelect.Provider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Uninitialized;
            this.Models.Add(modelDefine1);
            this.Name = "TaltalixTempletSelect";
            this.Size = new System.Drawing.Size(458, 247);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblDataArea;
        private System.Windows.Forms.Label lblPeriod;
        private System.Windows.Forms.ComboBox cmbDataArea;
        private System.Windows.Forms.ComboBox cmbPeriodList;
        private System.Windows.Forms.Label lblTaskList;
        private System.Windows.Forms.ComboBox cmbTaskList;
        private System.Windows.Forms.ComboBox cmbTaltalixList;
        private System.Windows.Forms.Label label1;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerTaltalixTempletSelect;

        #endregion

        /// <summary>
        /// True while the combos are filled from code; only the task handler checks it.
        /// </summary>
        private bool _innerChange = false;


    }
}
