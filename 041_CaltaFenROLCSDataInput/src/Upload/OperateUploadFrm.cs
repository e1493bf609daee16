/*
 * Asks the user where an Upload, Confirm or Reject operation applies: the current form, several
 * forms, or the current entity. The constructor relabels the radio buttons for the operation. Load
 * hides or locks options based on the task's run options and FormState, so FormState must be set
 * before the form is shown. On OK the chosen scope is written to the parent's UserData, a
 * ModelNFormUpload action runs, and AlertMessage is then read to decide the outcome. The outcome
 * is to close with OK, close with NeedCommont set, close with MultiForm set, or show a message and
 * stay open. AlertMessage and the other bound properties travel through providerSource1.
 */
using System;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.ROL.Client.Cache.UI;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.DataState;

namespace CaltaFen.ROL.CS.DataInput.Upload
{
    public class OperateUploadFrm : UI.Window.UIForm
    {
        /// <summary>
        /// Set only by the two-argument constructor and used in Load for the task lookup. It stays
        /// 0 with the parameterless constructor and is separate from the bound TaskId property.
        /// </summary>
        private int _taskId;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RadioButton rbCurrentForm;
        private System.Windows.Forms.RadioButton rbMultiForm;
        private System.Windows.Forms.Panel P_Center;
        private System.Windows.Forms.Panel P_Buttom;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.RadioButton rbEntity;
        private UI.Window.DataBind.ProviderSource providerSource1;

        public int TaskId { get; set; }

        public string Period { get; set; }

        public string DataAreaCode { get; set; }
        public string EntityKey { get; set; }

        public int CurrentForm { get; set; }

        public string OperateType { get; set; }

        /// <summary>
        /// Read right after each Action call. "NeedComment" acts as a marker, any other non-empty
        /// text is shown as a message, and empty or null counts as success.
        /// </summary>
        public string AlertMessage { get; set; }

        public RolDataState FormState { get; set; }

        /// <summary>
        /// Set to true only by the current-form and entity branches, and never reset in
        /// btnOK_Click, unlike MultiForm.
        /// </summary>
        public bool NeedCommont { get; set; }

        public bool MultiForm { get; set; }

        public OperateUploadFrm()
        {
            this.InitializeComponent();
        }

        public OperateUploadFrm(int taskId, string operateType)
        {
            this.InitializeComponent();
            this.OperateType = operateType;
            _taskId = taskId;
            // Any other operateType keeps the designer texts.
            switch (operateType)
            {
                case "Upload":
                    this.Text = "分表上报";
                    this.rbCurrentForm.Text = "上报当前表单";
                    this.rbMultiForm.Text = "上报多个表单";
                    this.rbEntity.Text = "上报当前单位";
                    break;
                case "Confirm":
                    this.Text = "分表确认";
                    this.rbCurrentForm.Text = "确认当前表单";
                    this.rbMultiForm.Text = "确认多个表单";
                    this.rbEntity.Text = "确认当前单位";
                    break;
                case "Reject":
                    this.Text = "分表退回";
                    this.rbCurrentForm.Text = "退回当前表单";
                    this.rbMultiForm.Text = "退回多个表单";
                    this.rbEntity.Text = "退回当前单位";
                    break;
            }
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Cleared on every click so an earlier multi-form success does not carry over into a
            // different choice.
            MultiForm = false;
            //单表操作
            if (this.rbCurrentForm.Checked)
            {
                ((System.Collections.Generic.Dictionary<string, object>)((IPFSServices)ParentWindow).UserData)["SelectedFormIds"] = this.CurrentForm;
                // The current form ID is stored as an int here, while the entity branch stores the
                // string "0" and the multi-form dialog stores a comma-joined string.
                Action("ModelNFormUpload.CurrentForm");
                //如果需要填写评论
                if (AlertMessage != null && AlertMessage.Equals("NeedComment"))
                {
                    this.NeedCommont = true;
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                }
                else if (!string.IsNullOrEmpty(AlertMessage))
                {
                    // Any other message keeps the dialog open so the user can pick a different
                    // option.
                    CommonMsgDlg.MsgDlg(AlertMessage);
                }
                else this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            //多表操作
            else if (this.rbMultiForm.Checked)
            {
                // This branch writes no SelectedFormIds and does not check for "NeedComment", so
                // any non-empty message, that marker included, is shown as text.
                Action("ModelNFormUpload.MultiForm");
                if (!string.IsNullOrEmpty(AlertMessage))
                {
                    CaltaFen.CommonControl.CommonMsgDlg.MsgDlg(AlertMessage);
                }
                else
                {
                    // Success here closes with MultiForm true rather than NeedCommont, which
                    // separates this result from the other two.
                    this.MultiForm = true;
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                }
            }
            else if(this.rbEntity.Checked)
            {
                ((System.Collections.Generic.Dictionary<string, object>)((IPFSServices)ParentWindow).UserData)["SelectedFormIds"] = "0";
                Action("ModelNFormUpload.CurrentEntity");
                if (!string.IsNullOrEmpty(AlertMessage))
                {
                    //如果需要填写评论
                    if (AlertMessage.Equals("NeedComment"))
                    {
                        this.NeedCommont = true;
                        this.DialogResult = System.Windows.Forms.DialogResult.OK;
                    }
                    else CommonMsgDlg.MsgDlg(AlertMessage);
                }
                else
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                }
            }
        }

        /// <summary>
        /// If no radio button is checked, btnOK_Click does nothing and the dialog stays open. A
        /// null task leaves every option as designed.
        /// </summary>
        private void OperateUploadFrm_Load(object sender, EventArgs e)
        {
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MinimizeBox=false;
            this.MaximizeBox = false;
            this.HelpButton = false;
            //针对一些特殊运行方式的任务操作对单位上报进行屏蔽，如公共清单填报、金表等
            TaskDefine task = CacheMgr.RuntimeFormController.QueryTaskDefine(this._taskId);
            if (task != null)
            {
                switch (task.RunOptions)
                {
                    case TaskRunOptions.Excel:
                    case TaskRunOptions.Memo:
                    case TaskRunOptions.PublicList:
                        // For Excel, Memo and PublicList tasks the entity option is hidden,
                        // leaving only the form-level options.
                        this.rbEntity.Visible = false;
                        break;
                    case TaskRunOptions.Table:
                    case TaskRunOptions.Sentinel:
                    case TaskRunOptions.FinalStatistics:
                        // Comparisons here ignore case, unlike the constructor's switch. For
                        // example, Upload with FormState Uploaded or InitAudited disables the
                        // current-form option and preselects the entity option. Other run options
                        // change nothing.
                        if (this.OperateType.Equals("Upload",StringComparison.OrdinalIgnoreCase))
                        {
                            if (this.FormState == RolDataState.Uploaded
                                || this.FormState == RolDataState.InitAudited)
                            {
                                this.rbCurrentForm.Enabled = false;
                                this.rbEntity.Checked = true;
                            }
                        }
                        else if (this.OperateType.Equals("Confirm", StringComparison.OrdinalIgnoreCase))
                        {
                            if (this.FormState==RolDataState.InitAudited)
                            {
                                this.rbCurrentForm.Enabled = false;
                                this.rbEntity.Checked = true;

                            }
                        }
                        else if (this.OperateType.Equals("Reject", StringComparison.OrdinalIgnoreCase))
                        {
                            // Reject locks to the entity option when the state is Rejected or
                            // DataCheckFail.
                            if (this.FormState == RolDataState.Rejected
                                ||this.FormState==RolDataState.DataCheckFail)
                            {
                                this.rbCurrentForm.Enabled = false;
                                this.rbEntity.Checked = true;
                            }
                        }
                        break;
                }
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
        /// Seven property bindings link TaskId through AlertMessage to providerSource1, the
        /// provider of the ModelNFormUpload model. FormState, NeedCommont and MultiForm are not
        /// bound.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            UI.Window.DataBind.PropertyBinding propertyBinding1 = new UI.Window.DataBind.PropertyBinding();
            UI.Window.DataBind.PropertyBinding propertyBinding2 = new UI.Window.DataBind.PropertyBinding();
            UI.Window.DataBind.PropertyBinding propertyBinding3 = new UI.Window.DataBind.PropertyBinding();
            UI.Window.DataBind.PropertyBinding propertyBinding4 = new UI.Window.DataBind.PropertyBinding();
            UI.Window.DataBind.PropertyBinding propertyBinding5 = new UI.Window.DataBind.PropertyBinding();
            UI.Window.DataBind.PropertyBinding propertyBinding6 = new UI.Window.DataBind.PropertyBinding();
            UI.Window.DataBind.PropertyBinding propertyBinding7 = new UI.Window.DataBind.PropertyBinding();
            UI.Window.Core.ModelDefine modelDefine1 = new UI.Window.Core.ModelDefine();
            this.rbCurrentForm = new System.Windows.Forms.RadioButton();
            this.rbMultiForm = new System.Windows.Forms.RadioButton();
            this.P_Center = new System.Windows.Forms.Panel();
            this.rbEntity = new System.Windows.Forms.RadioButton();
            this.P_Buttom = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.providerSource1 = new UI.Window.DataBind.ProviderSource(this.components);
            this.P_Center.SuspendLayout();
            this.P_Buttom.SuspendLayout();
            this.SuspendLayout();
            // 
            // rbCurrentForm
            // 
            this.rbCurrentForm.AutoSize = true;
            this.rbCurrentForm.Location = new System.Drawing.Point(101, 50);
            this.rbCurrentForm.Name = "rbCurrentForm";
            this.rbCurrentForm.Size = new System.Drawing.Size(71, 16);
            this.rbCurrentForm.TabIndex = 0;
            this.rbCurrentForm.TabStop = true;
            this.rbCurrentForm.Text = "当前表单";
            this.rbCurrentForm.UseVisualStyleBackColor = true;
            // 
            // rbMultiForm
            // 
            this.rbMultiForm.AutoSize = true;
            this.rbMultiForm.Location = new System.Drawing.Point(101, 102);
            this.rbMultiForm.Name = "rbMultiForm";
            this.rbMultiForm.Size = new System.Drawing.Size(71, 16);
            this.rbMultiForm.TabIndex = 1;
            this.rbMultiForm.TabStop = true;
            this.rbMultiForm.Text = "多个表单";
            this.rbMultiForm.UseVisualStyleBackColor = true;
            // 
            // P_Center
            // 
            this.P_Center.Controls.Add(this.rbEntity);
            this.P_Center.Controls.Add(this.rbCurrentForm);
            this.P_Center.Controls.Add(this.rbMultiForm);
            this.P_Center.Dock = System.Windows.Forms.DockStyle.Fill;
            this.P_Center.Location = new System.Drawing.Point(0, 0);
            this.P_Center.Name = "P_Center";
            this.P_Center.Size = new System.Drawing.Size(292, 266);
            this.P_Center.TabIndex = 2;
            // 
            // rbEntity
            // 
            this.rbEntity.AutoSize = true;
            this.rbEntity.Location = new System.Drawing.Point(101, 154);
            this.rbEntity.Name = "rbEntity";
            this.rbEntity.Size = new System.Drawing.Size(71, 16);
            this.rbEntity.TabIndex = 2;
            this.rbEntity.TabStop = true;
            this.rbEntity.Text = "当前单位";
            this.rbEntity.UseVisualStyleBackColor = true;
            // 
            // P_Buttom
            // 
            this.P_Buttom.Controls.Add(this.btnCancel);
            this.P_Buttom.Controls.Add(this.btnOK);
            this.P_Buttom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.P_Buttom.Location = new System.Drawing.Point(0, 216);
            this.P_Buttom.Name = "P_Buttom";
            this.P_Buttom.Size = new System.Drawing.Size(292, 50);
            this.P_Buttom.TabIndex = 3;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(151, 9);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(67, 9);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "确定(&O)";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // providerSource1
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "TaskId";
            propertyBinding1.Name = "TaskId";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "Period";
            propertyBinding2.Name = "Period";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "DataAreaCode";
            propertyBinding3.Name = "DataAreaCode";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "EntityKey";
            propertyBinding4.Name = "EntityKey";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "CurrentForm";
            propertyBinding5.Name = "CurrentForm";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "OperateType";
            propertyBinding6.Name = "OperateType";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "AlertMessage";
            propertyBinding7.Name = "AlertMessage";
            this.providerSource1.Bindings.Add(propertyBinding1);
            this.providerSource1.Bindings.Add(propertyBinding2);
            this.providerSource1.Bindings.Add(propertyBinding3);
            this.providerSource1.Bindings.Add(propertyBinding4);
            this.providerSource1.Bindings.Add(propertyBinding5);
            this.providerSource1.Bindings.Add(propertyBinding6);
            this.providerSource1.Bindings.Add(propertyBinding7);
            this.providerSource1.CanSetNull = false;
            // 
            // OperateUploadFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Controls.Add(this.P_Buttom);
            this.Controls.Add(this.P_Center);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTFormUpload";
            modelDefine1.Name = "ModelNFormUpload";
            modelDefine1.Provider = this.providerSource1;
            modelDefine1.ProviderType = "UI.CS.ModelTFormUpload.Provider";
            modelDefine1.References = null;
            modelDefine1.State = default(UI.Window.Core.ModelStateCode);
            this.Models.Add(modelDefine1);
            this.Name = "OperateUploadFrm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "分表";
            this.Load += new System.EventHandler(this.OperateUploadFrm_Load);
            this.P_Center.ResumeLayout(false);
            this.P_Center.PerformLayout();
            this.P_Buttom.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
