/*
 * A user control that shows one check error's key code, form and check expression, and lets the
 * user add, change or delete the explanation text for it. On Load it fills read-only boxes from
 * ErrorExplainMember and runs the GetFormTitle action, which fills FormTitleMember. OK checks the
 * text, then sets CurrentErrorExplain and runs the Submit action. Delete asks for confirmation and
 * runs the Delete action. After Submit and Delete, a non-empty AlertMsg keeps the dialog open with
 * a warning; otherwise the hosting ParentForm closes with DialogResult.OK. The properties below
 * are reached by the actions through the named bindings that InitializeComponent registers on
 * providerErrorExplain.
 */
using System;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.ROL.Client.Cache.UI;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;

namespace CaltaFen.ROL.CS.DataInput.InformationViewer
{
	/// <summary>
	/// Needs a hosting Form as ParentForm: saving, deleting and cancelling only close or act
	/// through it.
	/// </summary>
	public class ErrorExplain : UIControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		private System.Windows.Forms.Label lblDWZDM;
		private System.Windows.Forms.Label lblForm;
		private System.Windows.Forms.Label lblExpression;
		private System.Windows.Forms.TextBox txtDWZDM;
		private System.Windows.Forms.TextBox txtForm;
		private System.Windows.Forms.TextBox txtExpression;
		private System.Windows.Forms.Label lblErrorExplain;
		private System.Windows.Forms.RichTextBox rtfErrorExplain;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.Button btnCancle;
		private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerErrorExplain;
		#region DataBinding

		#region Models
		/// <summary>
		/// Load uses it to look up the dimension name from the period cache.
		/// </summary>
		public int TaskId
		{
			get;
			set;
		}

		public string Period
		{
			get;
			set;
		}

		public string AreaCode
		{
			get;
			set;
		}

		#endregion

		
		#region Members
		/// <summary>
		/// Must be set before Load, or Load stops with an error message. DataKeyInfo must hold a
		/// key equal to the dimension name, and ErrorExplain[0] holds the current explanation text.
		/// </summary>
		public CheckErrorData ErrorExplainMember
		{
			get;
			set;
		}

        /// <summary>
        /// Assigned just before the Submit action so that the bound model reads the trimmed new
        /// text.
        /// </summary>
        public string CurrentErrorExplain
        {
			get;
			set;
        }

        /// <summary>
        /// Filled through its binding when Load runs the GetFormTitle action.
        /// </summary>
        public string FormTitleMember
        {
            get;
            set;
        }

        /// <summary>
        /// True when no explanation text exists yet, which is the same case that disables Delete.
        /// </summary>
        public bool IsFirstMember
        {
            get;
            set;
        }

        /// <summary>
        /// Read after Submit and Delete; any non-empty value is treated as failure and shown to the
        /// user.
        /// </summary>
        public string AlertMsg
        {
            get;
            set;
        }
        #endregion

        #endregion//DataBinding
        
		public ErrorExplain()
		{
			InitializeComponent();
            
		}

        #region 事件
        /// <summary>
        /// 窗体加载
        /// </summary>
        private void ErrorExplain_Load(object sender, EventArgs e)
        {
            try
            {
                // The exception is caught at the end of this method, so the message is shown and
                // the rest of the loading is skipped.
                if (ErrorExplainMember == null)
                {
                    throw new Exception("加载添加出错说明窗体失败");
                }

                // Lets Esc on the host form trigger the cancel button.
                if (this.ParentForm != null)
                {
                    ParentForm.CancelButton = btnCancle;
                }

                string dimensionName = CacheMgr.PeriodCache.GetDimensionNameOfEntity(TaskId);//维度所
                // Without a dimension name the key code can't be looked up, so the dialog closes
                // at once.
                if (string.IsNullOrEmpty(dimensionName))
                {
                    CommonMsgDlg.MsgDlg("获取维度名失败，请重新尝试。");
                    FormClose();
                    return;
                }
                txtDWZDM.Text = ErrorExplainMember.DataKeyInfo[dimensionName].ToString();
                Action("ModelNErrorExplain.GetFormTitle");//这里调用行为的目的是为了获取表单标题
                // For example, FormId 12 with the title "Sales" gives "[12]Sales", while FormId 0
                // shows the title alone.
                txtForm.Text = ErrorExplainMember.FormId == 0 ? FormTitleMember : "[" + ErrorExplainMember.FormId + "]" + FormTitleMember;

                // Keeps the text after the first full-width colon, so "Rule：A1>0" shows "A1>0".
                // With no colon, IndexOf returns -1 and Substring(0) keeps the whole expression.
                txtExpression.Text = ErrorExplainMember.Expression.Substring(ErrorExplainMember.Expression.IndexOf('：') + 1);
                rtfErrorExplain.Text = ErrorExplainMember.ErrorExplain[0].Trim();//绑定出错解释信息
                IsFirstMember = string.IsNullOrEmpty(rtfErrorExplain.Text);//控制删除是否可用
                btnDelete.Enabled = true;
                // Delete is only offered when an explanation already exists.
                if (string.IsNullOrEmpty(rtfErrorExplain.Text))
                {
                    btnDelete.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                CommonMsgDlg.MsgDlg(ex.Message);
            }
        }

        /// <summary>
        /// 确定
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Trimming first means text made only of spaces counts as empty.
            if (string.IsNullOrEmpty(rtfErrorExplain.Text.Trim()))
            {
                CommonMsgDlg.WarnDlg("请输入出错解释信息");
                return;
            }
            // The 400 limit is checked on the trimmed length.
            if (rtfErrorExplain.Text.Trim().Length > 400)
            {
                CommonMsgDlg.WarnDlg("出错解释信息不能超过400个字符");
                return;
            }

            if (this.ParentForm != null)
            {
                // Unchanged text closes with OK and skips the Submit action.
                if (ErrorExplainMember.ErrorExplain[0].Equals(rtfErrorExplain.Text.Trim()))
                {
                    ParentForm.DialogResult = DialogResult.OK;
                    ParentForm.Close();
                    return;
                }

                //添加修改出错信息
                CurrentErrorExplain = rtfErrorExplain.Text.Trim();
                Action("ModelNErrorExplain.Submit");
                // A warning leaves the dialog open so the user can edit and retry.
                if (!string.IsNullOrEmpty(AlertMsg))
                {
                    CommonMsgDlg.WarnDlg(AlertMsg);
                    return;
                }
                ParentForm.DialogResult = DialogResult.OK;
                ParentForm.Close();
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            // Nothing happens unless the user answers Yes.
            if (CommonMsgDlg.YesNoDlg("警告", "确定删除此说明吗") == DialogResult.Yes)
            {
                //删除
                
                Action("ModelNErrorExplain.Delete");
                // Failure keeps the dialog open and leaves the host's DialogResult unset.
                if (!string.IsNullOrEmpty(AlertMsg))
                {
                    CommonMsgDlg.WarnDlg(AlertMsg);
                    return;
                }
                if (this.ParentForm != null)
                {
                    ParentForm.DialogResult = DialogResult.OK;
                    ParentForm.Close();
                }

            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void btnCancle_Click(object sender, EventArgs e)
        {
            // Closes without setting DialogResult here, unlike the OK and Delete paths.
            if (this.ParentForm != null)
            {
                ParentForm.Close();
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region 组件设计器生成的代码
		/// <summary> 
		/// 设计器支持所需的方法 - 不要
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding2 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding3 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding4 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding5 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding6 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding7 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding8 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerErrorExplain = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnCancle = new System.Windows.Forms.Button();
            this.lblDWZDM = new System.Windows.Forms.Label();
            this.lblForm = new System.Windows.Forms.Label();
            this.lblExpression = new System.Windows.Forms.Label();
            this.txtDWZDM = new System.Windows.Forms.TextBox();
            this.txtForm = new System.Windows.Forms.TextBox();
            this.txtExpression = new System.Windows.Forms.TextBox();
            this.lblErrorExplain = new System.Windows.Forms.Label();
            this.rtfErrorExplain = new System.Windows.Forms.RichTextBox();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // providerErrorExplain
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "ErrorExplainMember";
            propertyBinding1.Name = "ErrorExplain";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "FormTitleMember";
            propertyBinding2.Name = "FormTitle";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "IsFirstMember";
            propertyBinding3.Name = "IsFirst";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "TaskId";
            propertyBinding4.Name = "TaskId";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "AlertMsg";
            propertyBinding7.Name = "AlertMsg";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "Period";
            propertyBinding8.Name = "Period";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "AreaCode";
            propertyBinding5.Name = "AreaCode";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "CurrentErrorExplain";
            propertyBinding6.Name = "CurrentErrorExplain";
            this.providerErrorExplain.Bindings.Add(propertyBinding1);
            this.providerErrorExplain.Bindings.Add(propertyBinding2);
            this.providerErrorExplain.Bindings.Add(propertyBinding3);
            this.providerErrorExplain.Bindings.Add(propertyBinding4);
            this.providerErrorExplain.Bindings.Add(propertyBinding7);
            this.providerErrorExplain.Bindings.Add(propertyBinding8);

            this.providerErrorExplain.Bindings.Add(propertyBinding5);
            this.providerErrorExplain.Bindings.Add(propertyBinding6);
            this.providerErrorExplain.CanSetNull = false;
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 5;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel.Controls.Add(this.btnOk, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.btnDelete, 2, 0);
            this.tableLayoutPanel.Controls.Add(this.btnCancle, 3, 0);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 281);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 1;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(450, 42);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnOk.Location = new System.Drawing.Point(97, 3);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 8;
            this.btnOk.Text = "确定(&O)";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnDelete.Location = new System.Drawing.Point(187, 3);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 23);
            this.btnDelete.TabIndex = 9;
            this.btnDelete.Text = "删除(&D)";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnCancle
            // 
            this.btnCancle.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnCancle.Location = new System.Drawing.Point(277, 3);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 10;
            this.btnCancle.Text = "取消(&C)";
            this.btnCancle.UseVisualStyleBackColor = true;
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // lblDWZDM
            // 
            this.lblDWZDM.AutoSize = true;
            this.lblDWZDM.Location = new System.Drawing.Point(35, 23);
            this.lblDWZDM.Name = "lblDWZDM";
            this.lblDWZDM.Size = new System.Drawing.Size(77, 12);
            this.lblDWZDM.TabIndex = 0;
            this.lblDWZDM.Text = "错误主代码：";
            // 
            // lblForm
            // 
            this.lblForm.AutoSize = true;
            this.lblForm.Location = new System.Drawing.Point(47, 54);
            this.lblForm.Name = "lblForm";
            this.lblForm.Size = new System.Drawing.Size(65, 12);
            this.lblForm.TabIndex = 1;
            this.lblForm.Text = "所在报表：";
            // 
            // lblExpression
            // 
            this.lblExpression.AutoSize = true;
            this.lblExpression.Location = new System.Drawing.Point(47, 85);
            this.lblExpression.Name = "lblExpression";
            this.lblExpression.Size = new System.Drawing.Size(65, 12);
            this.lblExpression.TabIndex = 2;
            this.lblExpression.Text = "审核公式：";
            // 
            // txtDWZDM
            // 
            this.txtDWZDM.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDWZDM.Location = new System.Drawing.Point(114, 19);
            this.txtDWZDM.Name = "txtDWZDM";
            this.txtDWZDM.ReadOnly = true;
            this.txtDWZDM.Size = new System.Drawing.Size(294, 21);
            this.txtDWZDM.TabIndex = 3;
            // 
            // txtForm
            // 
            this.txtForm.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtForm.Location = new System.Drawing.Point(114, 50);
            this.txtForm.Name = "txtForm";
            this.txtForm.ReadOnly = true;
            this.txtForm.Size = new System.Drawing.Size(294, 21);
            this.txtForm.TabIndex = 4;
            // 
            // txtExpression
            // 
            this.txtExpression.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtExpression.Location = new System.Drawing.Point(114, 81);
            this.txtExpression.Name = "txtExpression";
            this.txtExpression.ReadOnly = true;
            this.txtExpression.Size = new System.Drawing.Size(294, 21);
            this.txtExpression.TabIndex = 5;
            // 
            // lblErrorExplain
            // 
            this.lblErrorExplain.AutoSize = true;
            this.lblErrorExplain.Location = new System.Drawing.Point(47, 116);
            this.lblErrorExplain.Name = "lblErrorExplain";
            this.lblErrorExplain.Size = new System.Drawing.Size(65, 12);
            this.lblErrorExplain.TabIndex = 6;
            this.lblErrorExplain.Text = "出错说明：";
            // 
            // rtfErrorExplain
            // 
            this.rtfErrorExplain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rtfErrorExplain.Location = new System.Drawing.Point(113, 112);
            this.rtfErrorExplain.Name = "rtfErrorExplain";
            this.rtfErrorExplain.Size = new System.Drawing.Size(294, 155);
            this.rtfErrorExplain.TabIndex = 7;
            this.rtfErrorExplain.Text = "";
            // 
            // ErrorExplain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rtfErrorExplain);
            this.Controls.Add(this.tableLayoutPanel);
            this.Controls.Add(this.txtDWZDM);
            this.Controls.Add(this.txtExpression);
            this.Controls.Add(this.txtForm);
            this.Controls.Add(this.lblDWZDM);
            this.Controls.Add(this.lblForm);
            this.Controls.Add(this.lblExpression);
            this.Controls.Add(this.lblErrorExplain);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTErrorExplain";
            modelDefine1.Name = "ModelNErrorExplain";
            modelDefine1.Provider = this.providerErrorExplain;
            modelDefine1.ProviderType = "InformationViewerControl.ErrorExplain.Provider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Create;
            this.Models.Add(modelDefine1);
            this.Name = "ErrorExplain";
            this.Size = new System.Drawing.Size(450, 323);
            this.Load += new System.EventHandler(this.ErrorExplain_Load);
            this.tableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

	}
}
