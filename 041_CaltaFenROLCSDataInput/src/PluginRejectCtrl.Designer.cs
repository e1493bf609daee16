namespace CaltaFen.ROL.CS.DataInput
{
    partial class PluginRejectCtrl
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding2 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding3 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding4 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding5 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding6 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PluginRejectCtrl));
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerSource1 = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.btnBatch = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.axJQGridView1 = new AxJQGridViewControl.AxJQGridView();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // providerSource1
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "PluginTask";
            propertyBinding1.Name = "PluginTask";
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
            propertyBinding5.Member = "TaskItem";
            propertyBinding5.Name = "TaskItem";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "ShowMessage";
            propertyBinding6.Name = "ShowMessage";
            this.providerSource1.Bindings.Add(propertyBinding1);
            this.providerSource1.Bindings.Add(propertyBinding2);
            this.providerSource1.Bindings.Add(propertyBinding3);
            this.providerSource1.Bindings.Add(propertyBinding4);
            this.providerSource1.Bindings.Add(propertyBinding5);
            this.providerSource1.Bindings.Add(propertyBinding6);
            this.providerSource1.CanSetNull = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.btnBatch);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 355);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(609, 52);
            this.panel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(394, 35);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(197, 12);
            this.label1.TabIndex = 3;
            this.label1.Text = "注：批量填写退回说明只对已选任务";
            // 
            // btnBatch
            // 
            this.btnBatch.Location = new System.Drawing.Point(321, 6);
            this.btnBatch.Name = "btnBatch";
            this.btnBatch.Size = new System.Drawing.Size(82, 23);
            this.btnBatch.TabIndex = 2;
            this.btnBatch.Text = "批量填写(&B)";
            this.btnBatch.UseVisualStyleBackColor = true;
            this.btnBatch.Click += new System.EventHandler(this.btnBatch_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(509, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(82, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(415, 6);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(82, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "确定(&O)";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // panel2
            // 
            this.panel2.AutoScroll = true;
            this.panel2.Controls.Add(this.axJQGridView1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(609, 355);
            this.panel2.TabIndex = 1;
            // 
            // axJQGridView1
            // 
            this.axJQGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axJQGridView1.Location = new System.Drawing.Point(0, 0);
            this.axJQGridView1.Name = "axJQGridView1";
            this.axJQGridView1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axJQGridView1.OcxState")));
            this.axJQGridView1.Size = new System.Drawing.Size(609, 355);
            this.axJQGridView1.TabIndex = 0;
            this.axJQGridView1.OnCellClick += new AxJQGridViewControl.IJQGridViewEvents_OnCellClickEventHandler(this.axJQGridView1_OnCellClick);
            this.axJQGridView1.OnSetEditData += new AxJQGridViewControl.IJQGridViewEvents_OnSetEditDataEventHandler(this.axJQGridView1_OnSetEditData);
            // 
            // PluginRejectCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTUploadPluginRejectComment";
            modelDefine1.Name = "ModelNUploadPluginRejectComment";
            modelDefine1.Provider = this.providerSource1;
            modelDefine1.ProviderType = "UI.CS.ModelTUploadPluginRejectComment.Provider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.None;
            this.Models.Add(modelDefine1);
            this.Name = "PluginRejectCtrl";
            this.Size = new System.Drawing.Size(609, 407);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView1)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnBatch;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private AxJQGridViewControl.AxJQGridView axJQGridView1;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerSource1;
        private System.Windows.Forms.Label label1;
    }
}
