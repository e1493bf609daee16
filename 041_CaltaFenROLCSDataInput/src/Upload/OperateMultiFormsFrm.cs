/*
 * Lets the user build a list of forms through a chooser dialog, remove some of them, and on OK
 * store their IDs, joined by commas, in the parent window's UserData under "SelectedFormIds". The
 * caller sets TaskId, Period, AreaCode, EntityKey and OperateType before showing the dialog, and
 * these are passed unchanged to ChooseFormFrm each time the user picks forms. Each pick replaces
 * the whole list. Removing forms updates the count label. OK needs at least one form and, when
 * NeedComment is set, also runs the model's comment action.
 */
using CaltaFen.CommonControl;
using CaltaFen.ROL.FmlRun.CS;
using CaltaFen.ROL.UI.DataInput.Plugin;

namespace CaltaFen.ROL.CS.DataInput.Upload
{
    public class OperateMultiFormsFrm : UI.Window.UIForm
    {
        /// <summary>
        /// Only the operateType constructor sets this, to "UpLoad". With the parameterless
        /// constructor it stays null and is passed to the chooser as null.
        /// </summary>
        private string _callFormChooseTitle;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel P_Top;
        private System.Windows.Forms.Button btnDelForm;
        private System.Windows.Forms.Button btnSelectForm;
        private System.Windows.Forms.Panel P_Buttom;
        private System.Windows.Forms.Panel P_CenterButtom;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel P_Center;
        private System.Windows.Forms.ListBox listboxForms;
        private System.Windows.Forms.Label lblCount;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private UI.Window.DataBind.ProviderSource providerSource1;

        public string[] SelectedFormIds { get; set; }
        
        public int TaskId { get; set; }

        public string Period { get; set; }

        public string AreaCode { get; set; }

        public string EntityKey { get; set; }

        public string OperateType { get; set; }

        /// <summary>
        /// When true, btnOK_Click runs the comment action after the IDs are stored.
        /// </summary>
        public bool NeedComment { get; set; }


        public OperateMultiFormsFrm()
        {
            this.InitializeComponent();
        }

        public OperateMultiFormsFrm(string operateType)
        {
            this.InitializeComponent();
            // The title is operateType followed by the "multiple forms" text, so "Upload" gives
            // "Upload多个表单".
            this.Text = operateType + "多个表单";
            _callFormChooseTitle = "UpLoad";
        }

        private void btnSelectForm_Click(object sender, System.EventArgs e)
        {
            var chooseFrm = new ChooseFormFrm();
            chooseFrm.CallFormChooseTitle = _callFormChooseTitle;
            chooseFrm.TaskId = TaskId;
            chooseFrm.Period = Period;
            chooseFrm.DataAreaCode = AreaCode;
            chooseFrm.EntityKey = EntityKey;
            chooseFrm.OperateType = OperateType;
            // GetUpperBound(0) >= 0 means the array has at least one element. A cancelled chooser
            // or an empty result leaves the current list and count unchanged.
            if (chooseFrm.ShowDialog() == System.Windows.Forms.DialogResult.OK && chooseFrm.SelectedForms != null
                && chooseFrm.SelectedForms.GetUpperBound(0) >= 0)
            {
                // The count label here comes from the chooser's text, while btnDelForm_Click
                // rebuilds it as the item count followed by "个".
                lblCount.Text = chooseFrm.FormsCount;
                this.listboxForms.Items.Clear();
                for (var i = 0; i <= chooseFrm.SelectedForms.GetUpperBound(0); i++)
                {
                    this.listboxForms.Items.Add(chooseFrm.SelectedForms[i]);
                }
            }
        }


        private void btnDelForm_Click(object sender, System.EventArgs e)
        {
            if (this.listboxForms.SelectedItems == null || this.listboxForms.SelectedItems.Count == 0)
            {
                CommonMsgDlg.MsgDlg("请先选择您要删除的表单！");
                return;
            }
            // The selected items are copied first because removing from Items changes
            // SelectedItems, and enumerating that collection while removing would fail.
            var list = new System.Collections.Generic.List<ListBoxFormItem>();
            foreach (ListBoxFormItem item in this.listboxForms.SelectedItems)
            {
                list.Add(item);
            }
            foreach (var item in list)
            {
                this.listboxForms.Items.Remove(item);
            }
            this.lblCount.Text = this.listboxForms.Items.Count + "个";
        }
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            if (this.listboxForms.Items.Count > 0)
            {
                // Example: items with Ids 3, 7 and 9 produce "3,7,9". Only the last item gets no
                // trailing comma.
                string formIds = string.Empty;
                for (int i = 0; i < this.listboxForms.Items.Count; i++)
                {
                    if (i != this.listboxForms.Items.Count - 1)
                    {
                        formIds += ((ListBoxFormItem)this.listboxForms.Items[i]).Id + ",";
                    }
                    else
                    {
                        formIds += ((ListBoxFormItem)this.listboxForms.Items[i]).Id.ToString();
                    }
                }
                ((System.Collections.Generic.Dictionary<string, object>)((IPFSServices)ParentWindow).UserData)["SelectedFormIds"] = formIds;
                // The comment action runs only when NeedComment is true.
                if (NeedComment)
                {
                    // UserData already holds the joined IDs when this action runs.
                    Action("ModelNFormUpload.Comment");
                }
                // Setting DialogResult closes the modal dialog with OK. An empty list instead
                // shows a message and keeps the dialog open.
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            else
            {
                CommonMsgDlg.MsgDlg("请至少选择一个表单！");
            }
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
        /// The model registered here is named ModelNFormUpload, the prefix of the action name used
        /// in btnOK_Click. MultiExtended selection lets delete remove several forms at once.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            UI.Window.Core.ModelDefine modelDefine1 = new UI.Window.Core.ModelDefine();
            this.providerSource1 = new UI.Window.DataBind.ProviderSource(this.components);
            this.P_Top = new System.Windows.Forms.Panel();
            this.btnDelForm = new System.Windows.Forms.Button();
            this.btnSelectForm = new System.Windows.Forms.Button();
            this.P_Buttom = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.P_CenterButtom = new System.Windows.Forms.Panel();
            this.lblCount = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.P_Center = new System.Windows.Forms.Panel();
            this.listboxForms = new System.Windows.Forms.ListBox();
            this.P_Top.SuspendLayout();
            this.P_Buttom.SuspendLayout();
            this.P_CenterButtom.SuspendLayout();
            this.P_Center.SuspendLayout();
            this.SuspendLayout();
            // 
            // providerSource1
            // 
            this.providerSource1.CanSetNull = false;
            // 
            // P_Top
            // 
            this.P_Top.Controls.Add(this.btnDelForm);
            this.P_Top.Controls.Add(this.btnSelectForm);
            this.P_Top.Dock = System.Windows.Forms.DockStyle.Top;
            this.P_Top.Location = new System.Drawing.Point(0, 0);
            this.P_Top.Name = "P_Top";
            this.P_Top.Size = new System.Drawing.Size(461, 39);
            this.P_Top.TabIndex = 0;
            // 
            // btnDelForm
            // 
            this.btnDelForm.Location = new System.Drawing.Point(238, 8);
            this.btnDelForm.Name = "btnDelForm";
            this.btnDelForm.Size = new System.Drawing.Size(88, 23);
            this.btnDelForm.TabIndex = 1;
            this.btnDelForm.Text = "删除表单(&D)";
            this.btnDelForm.UseVisualStyleBackColor = true;
            this.btnDelForm.Click += new System.EventHandler(this.btnDelForm_Click);
            // 
            // btnSelectForm
            // 
            this.btnSelectForm.Location = new System.Drawing.Point(134, 8);
            this.btnSelectForm.Name = "btnSelectForm";
            this.btnSelectForm.Size = new System.Drawing.Size(88, 23);
            this.btnSelectForm.TabIndex = 0;
            this.btnSelectForm.Text = "选择表单(&S)";
            this.btnSelectForm.UseVisualStyleBackColor = true;
            this.btnSelectForm.Click += new System.EventHandler(this.btnSelectForm_Click);
            // 
            // P_Buttom
            // 
            this.P_Buttom.Controls.Add(this.btnCancel);
            this.P_Buttom.Controls.Add(this.btnOK);
            this.P_Buttom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.P_Buttom.Location = new System.Drawing.Point(0, 414);
            this.P_Buttom.Name = "P_Buttom";
            this.P_Buttom.Size = new System.Drawing.Size(461, 42);
            this.P_Buttom.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(238, 7);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(147, 7);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "确定(&O)";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // P_CenterButtom
            // 
            this.P_CenterButtom.Controls.Add(this.lblCount);
            this.P_CenterButtom.Controls.Add(this.label1);
            this.P_CenterButtom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.P_CenterButtom.Location = new System.Drawing.Point(0, 394);
            this.P_CenterButtom.Name = "P_CenterButtom";
            this.P_CenterButtom.Size = new System.Drawing.Size(461, 20);
            this.P_CenterButtom.TabIndex = 2;
            // 
            // lblCount
            // 
            this.lblCount.AutoSize = true;
            this.lblCount.Location = new System.Drawing.Point(81, 4);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(23, 12);
            this.lblCount.TabIndex = 1;
            this.lblCount.Text = "0个";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "已选表单：";
            // 
            // P_Center
            // 
            this.P_Center.Controls.Add(this.listboxForms);
            this.P_Center.Dock = System.Windows.Forms.DockStyle.Fill;
            this.P_Center.Location = new System.Drawing.Point(0, 39);
            this.P_Center.Name = "P_Center";
            this.P_Center.Padding = new System.Windows.Forms.Padding(10);
            this.P_Center.Size = new System.Drawing.Size(461, 355);
            this.P_Center.TabIndex = 3;
            // 
            // listboxForms
            // 
            this.listboxForms.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listboxForms.FormattingEnabled = true;
            this.listboxForms.ItemHeight = 12;
            this.listboxForms.Location = new System.Drawing.Point(10, 10);
            this.listboxForms.Name = "listboxForms";
            this.listboxForms.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listboxForms.Size = new System.Drawing.Size(441, 328);
            this.listboxForms.TabIndex = 0;
            // 
            // OperateMultiFormsFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(461, 456);
            this.Controls.Add(this.P_Center);
            this.Controls.Add(this.P_CenterButtom);
            this.Controls.Add(this.P_Buttom);
            this.Controls.Add(this.P_Top);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTFormUpload";
            modelDefine1.Name = "ModelNFormUpload";
            modelDefine1.Provider = this.providerSource1;
            modelDefine1.ProviderType = "UI.CS.ModelTFormUpload.Provider";
            modelDefine1.References = null;
            modelDefine1.State = default(UI.Window.Core.ModelStateCode);
            this.Models.Add(modelDefine1);
            this.Name = "OperateMultiFormsFrm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "多个表单";
            this.P_Top.ResumeLayout(false);
            this.P_Buttom.ResumeLayout(false);
            this.P_CenterButtom.ResumeLayout(false);
            this.P_CenterButtom.PerformLayout();
            this.P_Center.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
