using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;
using IProvider=CaltaFen.ROL.UI.Window.Core.IProvider;

namespace CaltaFen.ROL.CS.DataInput
{
    partial class CommentFrom
    {
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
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
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding2 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding3 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding4 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding5 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding6 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding7 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine2 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerSource1 = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.rhtContext = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();

            propertyBinding2.Control = this;
            propertyBinding2.Member = "OperateName";
            propertyBinding2.Name = "OperateName";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "WorkItemsInfo";
            propertyBinding3.Name = "WorkItemsInfo";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "Context";
            propertyBinding4.Name = "Context";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "ActiveFormId";
            propertyBinding5.Name = "ActiveFormId";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "Comment";
            propertyBinding6.Name = "Comment";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "CurrentWorkItem";
            propertyBinding7.Name = "CurrentWorkItem";

            this.providerSource1.Bindings.Add(propertyBinding2);
            this.providerSource1.Bindings.Add(propertyBinding3);
            this.providerSource1.Bindings.Add(propertyBinding4);
            this.providerSource1.Bindings.Add(propertyBinding5);
            this.providerSource1.Bindings.Add(propertyBinding6);
            this.providerSource1.Bindings.Add(propertyBinding7);
            this.providerSource1.CanSetNull = false;
             this.btnOk.Location = new System.Drawing.Point(160, 259);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "确定";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.BtnOkClick);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(283, 259);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.BtnCancelClick);
            // 
            // rhtContext
            // 
            this.rhtContext.AutoWordSelection = true;
            this.rhtContext.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.rhtContext.Location = new System.Drawing.Point(12, 13);
            this.rhtContext.MaxLength = 3000;
            this.rhtContext.Name = "rhtContext";
            this.rhtContext.Size = new System.Drawing.Size(510, 239);
            this.rhtContext.TabIndex = 0;
            this.rhtContext.Text = "";
            // 
            // CommentFrom
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rhtContext);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            modelDefine2.IsPostBack = false;
            modelDefine2.ModelType = "ModelTCsSingleCommentModel";
            modelDefine2.Name = "ModelNCsSingleCommentModel";
            modelDefine2.Provider = this.providerSource1;
            modelDefine2.ProviderType = "CS.DataInput.CommentFrom.Provider";
            modelDefine2.References = null;
            modelDefine2.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Unknown;
            this.Models.Add(modelDefine2);
            this.Name = "CommentFrom";
            this.Size = new System.Drawing.Size(534, 290);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
