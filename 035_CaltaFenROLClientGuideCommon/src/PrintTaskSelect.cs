/*
 * A user control for picking a print template, task group, task, period and data area, bound
 * through a ProviderSource to the model "ModelNPrintTaskSelect". On Load it raises Init and fills
 * each combo from the ListItems held in the bound properties after that action. Changing group or
 * task raises an action and rebinds the dependent combo. Submit turns the chosen texts into keys,
 * codes and titles, writes them to the bound properties, raises Submit, then resets the entity
 * cache and tree time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.Client.Cache.UI;
using CaltaFen.ROL.UI.EntityTree.New;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.JavaLib.period;
using CaltaFen.ROL.Client.EntityTree;
using com.miletra.period;
using CaltaFen.ROL.UI.Window.DataBind;

namespace CaltaFen.ROL.Client.GuideCommon
{
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;
    /// <summary>
    /// 打印、导入导出、求值计划任务录入界面选择任务时期分区组件
    /// </summary>
    public class PrintTaskSelect: UIControl
    {
        /// <summary>
        /// 绑定任务列表的Member
        /// </summary>
        public ListItems TaskItemsMember
        { get; set; }
        /// <summary>
        /// 绑定时期列表的Member
        /// </summary>
        public ListItems PeriodItemsMember
        { get; set; }
        /// <summary>
        /// 绑定数据分区列表的Member
        /// </summary>
        public ListItems DataAreaItemsMember
        { get; set; }
        /// <summary>
        /// 任务改变时修改的Member
        /// </summary>
        public ListItems TaskChangeMember
        { get; set; }
        /// <summary>
        /// 任务分组列表的Member
        /// </summary>
        public ListItems TaskGroupItems
        { get; set; }
        /// <summary>
        /// 任务Id
        /// </summary>
        public string TaskIdMember
        { get; set; }
        /// <summary>
        /// 任务分组
        /// </summary>
        public string TaskGroup
        { get; set; }
        /// <summary>
        /// 选择时期的Key
        /// </summary>
        public string PeriodKeyDataMember
        { get; set; }
        /// <summary>
        /// 选择数据分区的Key
        /// </summary>
        public string DataAreaCodeMember
        { get; set; }
        /// <summary>
        /// 时期的EntitySelectInfo
        /// </summary>
        public string PeriodEntitySelectInfoMember
        { get; set; }
        /// <summary>
        /// 选择数据分区的Title
        /// </summary>
        public string DataAreaTitleMember
        { get; set; }
        /// <summary>
        /// 选择时期的Title
        /// </summary>
        public string PeriodTitleMember
        { get; set; }
        /// <summary>
        /// 选择的任务信息
        /// </summary>
        public CaltaFen.ROL.UI.EntityTree.DataInputEntityTreeModel.TaskInfo TaskSelectInfo
        { get; set; }
        /// <summary>
        /// 打印方案分组
        /// </summary>
        public List<PrintTempletGroup> PrintTempletGroup
        { get; set; }
        /// <summary>
        /// 打印方案Id
        /// </summary>
        public int CurrentPrintTempletId 
        { get; set; }

        /// <summary>
        /// True only while Load assigns DataSources; the task-list handler returns early while it
        /// is set, so binding is not taken as a user choice.
        /// </summary>
        private bool _innerChange = false;

        private IContainer components;
        private ProviderSource providerPrintTaskSelect;
        private Label label1;
        private ComboBox cmbTaskGroup;
        private ComboBox cmbDataArea;
        private Label lblDataArea;
        private ComboBox cmbPeriodList;
        private Label lblPeriodList;
        private ComboBox cmbTaskList;
        private Label lblTaskList;
        private ComboBox cmbPrintTemplet;
        private Label lblPrintTemplet;

        public PrintTaskSelect()
        {
            InitializeComponent();
            InitEvent();
        }

        private void InitEvent()
        {
            cmbTaskList.SelectedIndexChanged += new EventHandler(cmbTaskList_SelectedIndexChanged); //选择任务改变时刷新时期列表
            cmbTaskGroup.SelectedIndexChanged += new EventHandler(cmbTaskGroup_SelectedIndexChanged);
        }


        private void cmbTaskGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected text is looked up by value, and IndexOf returns the first match, so two
            // groups with the same name resolve to the first. TaskGroup is set before the action,
            // and cmbTaskList is then rebound to whatever TaskItemsMember.Items holds after it.
            int index = TaskGroupItems.Items.IndexOf(cmbTaskGroup.SelectedItem.ToString());
            TaskGroup = TaskGroupItems.Items[index];
            Action("ModelNPrintTaskSelect.TaskGroupChanged");
            cmbTaskList.DataSource = TaskItemsMember.Items;
        }

        private void PrintTaskSelect_Load(object sender, EventArgs e)
        {
            TaskIdMember = "";
            PeriodKeyDataMember = "";
            DataAreaCodeMember = "";
            Action("ModelNPrintTaskSelect.Init");
            if (TaskItemsMember == null)
            {
                return;
            }
            // Each BeginUpdate is matched by an EndUpdate in the finally, so the combos are ended
            // even on the early return below.
            cmbTaskList.BeginUpdate();
            cmbPeriodList.BeginUpdate();
            cmbDataArea.BeginUpdate();
            cmbPrintTemplet.BeginUpdate();
            try
            {
                _innerChange = true;
                cmbTaskList.DataSource = TaskItemsMember.Items;
                cmbPeriodList.DataSource = PeriodItemsMember.Items;
                cmbDataArea.DataSource = DataAreaItemsMember.Items;
                cmbTaskGroup.DataSource = TaskGroupItems.Items;
                _innerChange = false;
                cmbPrintTemplet.Items.Clear();
                // With no templates the method returns here, before the group, task, period and
                // area indexes below are synced.
                if (this.PrintTempletGroup == null || this.PrintTempletGroup.Count == 0)
                {
                    cmbPrintTemplet.Text = "";
                    return;
                }
                foreach (var group in PrintTempletGroup)
                {
                    cmbPrintTemplet.Items.Add(group);
                }
                cmbPrintTemplet.SelectedIndex = 0;

                // A SelectedIndex of -1 means nothing chosen and is replaced by 0, which needs a
                // non-empty list; the same rule follows for task, period and area, and the combo
                // index is always copied from the ListItems.
                if (TaskGroupItems.SelectedIndex == -1)
                {
                    TaskGroupItems.SelectedIndex = 0;
                }
                cmbTaskGroup.SelectedIndex = TaskGroupItems.SelectedIndex;

                if (TaskItemsMember.SelectedIndex == -1)
                {
                    TaskItemsMember.SelectedIndex = 0;
                }
                cmbTaskList.SelectedIndex = TaskItemsMember.SelectedIndex;

                if (PeriodItemsMember.SelectedIndex == -1)
                {
                    PeriodItemsMember.SelectedIndex = 0;
                }
                cmbPeriodList.SelectedIndex = PeriodItemsMember.SelectedIndex;
                if (DataAreaItemsMember.SelectedIndex == -1)
                {
                    DataAreaItemsMember.SelectedIndex = 0;
                }
                cmbDataArea.SelectedIndex = DataAreaItemsMember.SelectedIndex;
            }
            finally
            {
                cmbTaskList.EndUpdate();
                cmbPeriodList.EndUpdate();
                cmbDataArea.EndUpdate();
                cmbPrintTemplet.EndUpdate();
            }            
        }

        /// <summary>
        /// 任务列表改变事件
        /// </summary>
        private void cmbTaskList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_innerChange) return;
            // The shown text is mapped back to its position in Items and the task Id taken at that
            // position: text at index 2 gives TaskIdMember = Id[2] as a string.
            // TaskChangeMember.SelectedIndex holds that Id, not a list position.
            int index = TaskItemsMember.Items.IndexOf(cmbTaskList.SelectedItem.ToString());
            TaskChangeMember = new ListItems();
            TaskChangeMember.SelectedIndex = TaskItemsMember.Id[index];
            TaskChangeMember.Value = cmbTaskList.SelectedItem.ToString();
            TaskIdMember = TaskItemsMember.Id[index].ToString();
            Action("ModelNPrintTaskSelect.TaskChanged");
            cmbPeriodList.DataSource = PeriodItemsMember.Items;
            cmbPeriodList.SelectedIndex = PeriodItemsMember.SelectedIndex;
        }

        public void Submit()
        {
            // If the user never changed the task, TaskChangeMember is built here, using
            // cmbTaskList.SelectedIndex directly as a position in Id.
            if (TaskChangeMember == null)
            {
                TaskChangeMember = new ListItems();
                TaskChangeMember.SelectedIndex = TaskItemsMember.Id[cmbTaskList.SelectedIndex];
                TaskChangeMember.Value = cmbTaskList.SelectedItem.ToString();
            }
            // Period and area are found by displayed text, and the parallel arrays KeyData,
            // EntitySelectInfo and Code at that index give the bound values.
            int index = PeriodItemsMember.Items.IndexOf(cmbPeriodList.SelectedItem.ToString());
            PeriodKeyDataMember = PeriodItemsMember.KeyData[index];
            PeriodEntitySelectInfoMember = PeriodItemsMember.EntitySelectInfo[index];
            PeriodTitleMember = cmbPeriodList.SelectedItem.ToString();
            int areaIndex = DataAreaItemsMember.Items.IndexOf(cmbDataArea.SelectedItem.ToString());
            DataAreaCodeMember = DataAreaItemsMember.Code[areaIndex];
            DataAreaTitleMember = cmbDataArea.SelectedItem.ToString();
            // With an empty template list SelectedItem is null and the current template Id is
            // kept.
            if (cmbPrintTemplet.SelectedItem != null)
                CurrentPrintTempletId = ((PrintTempletGroup)cmbPrintTemplet.SelectedItem).ID;
            // Raised once all bound properties are set; the cache reset below reads TaskSelectInfo
            // after this action, pairing its task Id and area code with this call's period key.
            Action("ModelNPrintTaskSelect.Submit");
            int entityViewId = CacheMgr.PeriodCache.GetEntityViewIdOfEntity(this.TaskSelectInfo.TaskId);
            CacheMgr.EntityCache.Reset(entityViewId, this.TaskSelectInfo.TaskId, this.PeriodKeyDataMember, this.TaskSelectInfo.DataAreaCode);
            // The tree time becomes the latest date of the chosen period, derived from the period
            // key.
            StaticTreeClass.Time = new PeriodWrapper(PeriodKeyDataMember).GetLastestDate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each PropertyBinding ties a public property, named by its Member string, to a binding
        /// Name on the provider, so renaming a property means changing its Member string too. The
        /// model registered at the end is named "ModelNPrintTaskSelect", the prefix of every Action
        /// call here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            PropertyBinding taskItemsBinding = new PropertyBinding();
            PropertyBinding periodItemsBinding = new PropertyBinding();
            PropertyBinding dataAreaItemsBinding = new PropertyBinding();
            PropertyBinding taskChangeBinding = new PropertyBinding();
            PropertyBinding taskIdBinding = new PropertyBinding();
            PropertyBinding periodKeyDataBinding = new PropertyBinding();
            PropertyBinding dataAreaCodeBinding = new PropertyBinding();
            PropertyBinding periodEntitySelectInfoBinding = new PropertyBinding();
            PropertyBinding dataAreaTitleBinding = new PropertyBinding();
            PropertyBinding periodTitleBinding = new PropertyBinding();
            PropertyBinding taskSelectInfoBinding = new PropertyBinding();
            PropertyBinding printTempletGroupBinding = new PropertyBinding();
            PropertyBinding taskGroupItemsBinding = new PropertyBinding();
            PropertyBinding taskGroupBinding = new PropertyBinding();
            ModelDefine modelDefine = new ModelDefine();
            providerPrintTaskSelect = new ProviderSource(components);
            label1 = new Label();
            cmbTaskGroup = new ComboBox();
            cmbDataArea = new ComboBox();
            lblDataArea = new Label();
            cmbPeriodList = new ComboBox();
            lblPeriodList = new Label();
            cmbTaskList = new ComboBox();
            lblTaskList = new Label();
            cmbPrintTemplet = new ComboBox();
            lblPrintTemplet = new Label();
            SuspendLayout();
            // 
            // providerPrintTaskSelect
            // 
            taskItemsBinding.Control = this;
            taskItemsBinding.Member = "TaskItemsMember";
            taskItemsBinding.Name = "TaskItems";
            periodItemsBinding.Control = this;
            periodItemsBinding.Member = "PeriodItemsMember";
            periodItemsBinding.Name = "PeriodItems";
            dataAreaItemsBinding.Control = this;
            dataAreaItemsBinding.Member = "DataAreaItemsMember";
            dataAreaItemsBinding.Name = "DataAreaItems";
            taskChangeBinding.Control = this;
            taskChangeBinding.Member = "TaskChangeMember";
            taskChangeBinding.Name = "TaskChange";
            taskIdBinding.Control = this;
            taskIdBinding.Member = "TaskIdMember";
            taskIdBinding.Name = "TaskId";
            periodKeyDataBinding.Control = this;
            periodKeyDataBinding.Member = "PeriodKeyDataMember";
            periodKeyDataBinding.Name = "PeriodKeyData";
            dataAreaCodeBinding.Control = this;
            dataAreaCodeBinding.Member = "DataAreaCodeMember";
            dataAreaCodeBinding.Name = "DataAreaCode";
            periodEntitySelectInfoBinding.Control = this;
            periodEntitySelectInfoBinding.Member = "PeriodEntitySelectInfoMember";
            periodEntitySelectInfoBinding.Name = "PeriodEntitySelectInfo";
            dataAreaTitleBinding.Control = this;
            dataAreaTitleBinding.Member = "DataAreaTitleMember";
            dataAreaTitleBinding.Name = "DataAreaTitle";
            periodTitleBinding.Control = this;
            periodTitleBinding.Member = "PeriodTitleMember";
            periodTitleBinding.Name = "PeriodTitle";
            taskSelectInfoBinding.Control = this;
            taskSelectInfoBinding.Member = "TaskSelectInfo";
            taskSelectInfoBinding.Name = "TaskSelectInfo";
            printTempletGroupBinding.Control = this;
            printTempletGroupBinding.Member = "PrintTempletGroup";
            printTempletGroupBinding.Name = "PrintTempletGroup";
            taskGroupItemsBinding.Control = this;
            taskGroupItemsBinding.Member = "TaskGroupItems";
            taskGroupItemsBinding.Name = "TaskGroupItems";
            taskGroupBinding.Control = this;
            taskGroupBinding.Member = "TaskGroup";
            taskGroupBinding.Name = "TaskGroup";
            providerPrintTaskSelect.Bindings.Add(taskItemsBinding);
            providerPrintTaskSelect.Bindings.Add(periodItemsBinding);
            providerPrintTaskSelect.Bindings.Add(dataAreaItemsBinding);
            providerPrintTaskSelect.Bindings.Add(taskChangeBinding);
            providerPrintTaskSelect.Bindings.Add(taskIdBinding);
            providerPrintTaskSelect.Bindings.Add(periodKeyDataBinding);
            providerPrintTaskSelect.Bindings.Add(dataAreaCodeBinding);
            providerPrintTaskSelect.Bindings.Add(periodEntitySelectInfoBinding);
            providerPrintTaskSelect.Bindings.Add(dataAreaTitleBinding);
            providerPrintTaskSelect.Bindings.Add(periodTitleBinding);
            providerPrintTaskSelect.Bindings.Add(taskSelectInfoBinding);
            providerPrintTaskSelect.Bindings.Add(printTempletGroupBinding);
            providerPrintTaskSelect.Bindings.Add(taskGroupItemsBinding);
            providerPrintTaskSelect.Bindings.Add(taskGroupBinding);
            providerPrintTaskSelect.CanSetNull = false;
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.None;
            label1.AutoSize = true;
            label1.Location = new Point(102, 106);
            label1.Name = "label1";
            label1.Size = new Size(53, 12);
            label1.TabIndex = 30;
            label1.Text = "任务分组";
            // 
            // cmbTaskGroup
            // 
            cmbTaskGroup.Anchor = AnchorStyles.None;
            cmbTaskGroup.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbTaskGroup.FormattingEnabled = true;
            cmbTaskGroup.Location = new Point(161, 102);
            cmbTaskGroup.Name = "cmbTaskGroup";
            cmbTaskGroup.Size = new Size(205, 20);
            cmbTaskGroup.TabIndex = 31;
            // 
            // cmbDataArea
            // 
            cmbDataArea.Anchor = AnchorStyles.None;
            cmbDataArea.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbDataArea.FormattingEnabled = true;
            cmbDataArea.Location = new Point(161, 237);
            cmbDataArea.Name = "cmbDataArea";
            cmbDataArea.Size = new Size(205, 20);
            cmbDataArea.TabIndex = 29;
            // 
            // lblDataArea
            // 
            lblDataArea.Anchor = AnchorStyles.None;
            lblDataArea.AutoSize = true;
            lblDataArea.Location = new Point(102, 241);
            lblDataArea.Name = "lblDataArea";
            lblDataArea.Size = new Size(53, 12);
            lblDataArea.TabIndex = 28;
            lblDataArea.Text = "数据分区";
            // 
            // cmbPeriodList
            // 
            cmbPeriodList.Anchor = AnchorStyles.None;
            cmbPeriodList.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbPeriodList.FormattingEnabled = true;
            cmbPeriodList.Location = new Point(161, 192);
            cmbPeriodList.Name = "cmbPeriodList";
            cmbPeriodList.Size = new Size(205, 20);
            cmbPeriodList.TabIndex = 27;
            // 
            // lblPeriodList
            // 
            lblPeriodList.Anchor = AnchorStyles.None;
            lblPeriodList.AutoSize = true;
            lblPeriodList.Location = new Point(102, 196);
            lblPeriodList.Name = "lblPeriodList";
            lblPeriodList.Size = new Size(53, 12);
            lblPeriodList.TabIndex = 26;
            lblPeriodList.Text = "时    期";
            // 
            // cmbTaskList
            // 
            cmbTaskList.Anchor = AnchorStyles.None;
            cmbTaskList.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbTaskList.FormattingEnabled = true;
            cmbTaskList.Location = new Point(161, 147);
            cmbTaskList.Name = "cmbTaskList";
            cmbTaskList.Size = new Size(205, 20);
            cmbTaskList.TabIndex = 25;
            // 
            // lblTaskList
            // 
            lblTaskList.Anchor = AnchorStyles.None;
            lblTaskList.AutoSize = true;
            lblTaskList.Location = new Point(102, 151);
            lblTaskList.Name = "lblTaskList";
            lblTaskList.Size = new Size(53, 12);
            lblTaskList.TabIndex = 24;
            lblTaskList.Text = "任务列表";
            // 
            // cmbPrintTemplet
            // 
            cmbPrintTemplet.Anchor = AnchorStyles.None;
            cmbPrintTemplet.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbPrintTemplet.FormattingEnabled = true;
            cmbPrintTemplet.Location = new Point(161, 57);
            cmbPrintTemplet.Name = "cmbPrintTemplet";
            cmbPrintTemplet.Size = new Size(205, 20);
            cmbPrintTemplet.TabIndex = 23;
            // 
            // lblPrintTemplet
            // 
            lblPrintTemplet.Anchor = AnchorStyles.None;
            lblPrintTemplet.AutoSize = true;
            lblPrintTemplet.Location = new Point(102, 61);
            lblPrintTemplet.Name = "lblPrintTemplet";
            lblPrintTemplet.Size = new Size(53, 12);
            lblPrintTemplet.TabIndex = 22;
            lblPrintTemplet.Text = "方案选择";
            // 
            // PrintTaskSelect
            // 
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(label1);
            Controls.Add(cmbTaskGroup);
            Controls.Add(cmbDataArea);
            Controls.Add(lblDataArea);
            Controls.Add(cmbPeriodList);
            Controls.Add(lblPeriodList);
            Controls.Add(cmbTaskList);
            Controls.Add(lblTaskList);
            Controls.Add(cmbPrintTemplet);
            Controls.Add(lblPrintTemplet);
            modelDefine.IsPostBack = false;
            modelDefine.ModelType = "ModelTPrintTaskSelect";
            modelDefine.Name = "ModelNPrintTaskSelect";
            modelDefine.Provider = providerPrintTaskSelect;
            modelDefine.ProviderType = "CaltaFen.ROL.Client.GuideCommon.PrintTaskSelect.Provider";
            modelDefine.References = null;
            modelDefine.State = default(ModelStateCode);
            Models.Add(modelDefine);
            Name = "PrintTaskSelect";
            Size = new Size(469, 315);
            Load += new EventHandler(PrintTaskSelect_Load);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
