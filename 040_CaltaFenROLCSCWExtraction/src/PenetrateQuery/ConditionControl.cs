/*
 * A WinForms condition bar that loads a period list into a drop-down, puts a task title before the
 * period label, and re-raises combo and checkbox changes as its own events. On Load, LoadPeriod
 * runs before isLoading is cleared, so its own selection changes raise no events.
 * InitializeComponent binds the five *Member properties by name to providerSource and registers
 * the model that LoadPeriod's Action call names.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.CommonControl;
using CaltaFen.ROL.Query.ShowDetail;

namespace CaltaFen.ROL.CS.CWExtraction.PenetrateQuery
{
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;
    public class ConditionControl : UIControl
    {
        private System.ComponentModel.IContainer components;
        private CheckBox chb_OnlyChild;
        private ComboBox cmb_Period;
        private Label lbl_Period;
        private ProviderSource providerSource;

        public ConditionControl()
        {
            InitializeComponent();
            chb_OnlyChild.CheckedChanged += new EventHandler(chb_OnlyChild_CheckedChanged);
            cmb_Period.SelectedIndexChanged += new EventHandler(cmb_Period_SelectedIndexChanged);
        }

        private void cmb_Period_SelectedIndexChanged(object sender, EventArgs e)
        {
            // isLoading stays true until ConditionControl_Load finishes, so the DataSource and
            // SelectedIndex assignments in LoadPeriod do not reach subscribers; the item passed is
            // the selected index, not the selected object.
            if (!isLoading && OnPeriodChanged != null)
            {
                this.OnPeriodChanged(cmb_Period.SelectedIndex, sender, e);
            }
        }

        private void chb_OnlyChild_CheckedChanged(object sender, EventArgs e)
        {
            if (!isLoading && this.OnOnlyChildChanged != null)
            {
                this.OnOnlyChildChanged(chb_OnlyChild.Checked, sender, e);
            }
        }
        public int TaskIdMember
        {
            get;
            set;
        }
        public string TaskTitleMember
        {
            get;
            set;
        }
        public string DefaultPeriodMember
        {
            get;
            set;
        }
        public UI.EntityTree.New.ListItems PeriodMember
        {
            get;
            set;
        }
        public event CheckedChangedEventHandler OnOnlyChildChanged;
        public event SelectIndexChangedEvenetHandler OnPeriodChanged;
        public delegate void CheckedChangedEventHandler(bool checkState, object sender, EventArgs e);
        public delegate void SelectIndexChangedEvenetHandler(object item, object sender, EventArgs e);
        public string MsgErrorMember { get; set; }
        private bool isLoading = true;
        public void SetTaskText(string taskTitle)
        {
            if (!String.IsNullOrEmpty(taskTitle))
            {
                this.lbl_Period.Text = String.Format("{0}{1}", taskTitle, "时期：");
                // The label auto-sizes to its new text, so the combo is moved to start at its
                // right edge; e.g. label at X 3 with width 41 puts the combo at X 44.
                this.cmb_Period.Location = new Point(this.lbl_Period.Location.X + this.lbl_Period.Width, this.cmb_Period.Location.Y);
            }

        }

        public void LoadPeriod()
        {
            // Periods are fetched only when none were supplied; if the action leaves an error
            // message, it is shown and the method returns without binding the combo or setting the
            // task text.
            if (this.PeriodMember == null || this.PeriodMember.Items.Count <= 0)
            {
                this.Action("ModelNPenetrateQueryRecode.GetPeriod");
                if (!String.IsNullOrEmpty(MsgErrorMember))
                {
                    CommonMsgDlg.MsgDlg(MsgErrorMember);
                    return;
                }
            }
            if (this.PeriodMember != null && this.PeriodMember.Items.Count > 0)
            {
                this.cmb_Period.DataSource = this.PeriodMember.Items;
                // The index comes from the period list itself, so it must be -1 or within Items,
                // or the ComboBox throws.
                this.cmb_Period.SelectedIndex = this.PeriodMember.SelectedIndex;
            }
            SetTaskText(TaskTitleMember);
        }


        private void ConditionControl_Load(object sender, EventArgs e)
        {
            LoadPeriod();
            isLoading = false;
            this.chb_OnlyChild.Visible = false;//暂时不显示此按钮
        }

        /// <summary>
        /// Setting Checked raises CheckedChanged only when the value differs, and after loading
        /// that in turn fires OnOnlyChildChanged.
        /// </summary>
        public void SetOnlyChild(bool flag)
        {
            this.chb_OnlyChild.Checked = flag;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            PropertyBinding propertyBinding1 = new PropertyBinding();
            PropertyBinding propertyBinding2 = new PropertyBinding();
            PropertyBinding propertyBinding3 = new PropertyBinding();
            PropertyBinding propertyBinding4 = new PropertyBinding();
            PropertyBinding propertyBinding5 = new PropertyBinding();
            ModelDefine modelDefine1 = new ModelDefine();
            this.providerSource = new ProviderSource(this.components);
            this.chb_OnlyChild = new CheckBox();
            this.cmb_Period = new ComboBox();
            this.lbl_Period = new Label();
            this.SuspendLayout();
            // 
            // providerSource
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "TaskIdMember";
            propertyBinding1.Name = "TaskId";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "TaskTitleMember";
            propertyBinding2.Name = "TaskTitle";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "PeriodMember";
            propertyBinding3.Name = "Period";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "DefaultPeriodMember";
            propertyBinding4.Name = "DefaultPeriod";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "MsgErrorMember";
            propertyBinding5.Name = "MsgError";
            this.providerSource.Bindings.Add(propertyBinding1);
            this.providerSource.Bindings.Add(propertyBinding2);
            this.providerSource.Bindings.Add(propertyBinding3);
            this.providerSource.Bindings.Add(propertyBinding4);
            this.providerSource.Bindings.Add(propertyBinding5);
            this.providerSource.CanSetNull = false;
            // 
            // chb_OnlyChild
            // 
            this.chb_OnlyChild.AutoSize = true;
            this.chb_OnlyChild.Checked = true;
            this.chb_OnlyChild.CheckState = CheckState.Checked;
            this.chb_OnlyChild.Location = new Point(639, 10);
            this.chb_OnlyChild.Name = "chb_OnlyChild";
            this.chb_OnlyChild.Size = new Size(108, 16);
            this.chb_OnlyChild.TabIndex = 0;
            this.chb_OnlyChild.Text = "只显示直接下级";
            this.chb_OnlyChild.UseVisualStyleBackColor = true;
            // 
            // cmb_Period
            // 
            this.cmb_Period.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmb_Period.FormattingEnabled = true;
            this.cmb_Period.Location = new Point(53, 8);
            this.cmb_Period.Name = "cmb_Period";
            this.cmb_Period.Size = new Size(121, 20);
            this.cmb_Period.TabIndex = 1;
            // 
            // lbl_Period
            // 
            this.lbl_Period.AutoSize = true;
            this.lbl_Period.Location = new Point(3, 11);
            this.lbl_Period.Name = "lbl_Period";
            this.lbl_Period.Size = new Size(41, 12);
            this.lbl_Period.TabIndex = 2;
            this.lbl_Period.Text = "时期：";
            // 
            // ConditionControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lbl_Period);
            this.Controls.Add(this.cmb_Period);
            this.Controls.Add(this.chb_OnlyChild);
            this.DomainName = "EfdcPenetrateDomain";
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTPenetrateQueryRecode";
            modelDefine1.Name = "ModelNPenetrateQueryRecode";
            modelDefine1.Provider = this.providerSource;
            modelDefine1.ProviderType = "CaltaFen.ROL.CS.CWExtraction.PenetrateQuery.ConditionControl.Provider";
            modelDefine1.References = null;
            modelDefine1.State = default(ModelStateCode);
            this.Models.Add(modelDefine1);
            this.Name = "ConditionControl";
            this.Size = new Size(750, 33);
            this.Load += new EventHandler(this.ConditionControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
