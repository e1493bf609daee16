namespace CaltaFen.ROL.Client.Query.SelectModel
{
    partial class TaskSelect
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerSource1 = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.P_Task = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.P_Buttom = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.P_Task.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.P_Buttom.SuspendLayout();
            this.SuspendLayout();
            // 
            // providerSource1
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "TasksArray";
            propertyBinding1.Name = "TasksArray";
            this.providerSource1.Bindings.Add(propertyBinding1);
            this.providerSource1.CanSetNull = false;
            // 
            // P_Task
            // 
            this.P_Task.Controls.Add(this.groupBox1);
            this.P_Task.Dock = System.Windows.Forms.DockStyle.Fill;
            this.P_Task.Location = new System.Drawing.Point(0, 0);
            this.P_Task.Name = "P_Task";
            this.P_Task.Size = new System.Drawing.Size(387, 247);
            this.P_Task.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.treeView1);
            this.groupBox1.Location = new System.Drawing.Point(24, 11);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(338, 228);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // treeView1
            // 
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.ItemHeight = 18;
            this.treeView1.Location = new System.Drawing.Point(3, 17);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(332, 208);
            this.treeView1.TabIndex = 0;
            // 
            // P_Buttom
            // 
            this.P_Buttom.Controls.Add(this.btnCancel);
            this.P_Buttom.Controls.Add(this.btnOK);
            this.P_Buttom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.P_Buttom.Location = new System.Drawing.Point(0, 247);
            this.P_Buttom.Name = "P_Buttom";
            this.P_Buttom.Size = new System.Drawing.Size(387, 65);
            this.P_Buttom.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(201, 21);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(111, 21);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "确定(&O)";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // TaskSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.P_Task);
            this.Controls.Add(this.P_Buttom);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTSelectModel";
            modelDefine1.Name = "ModelNSelectModel";
            modelDefine1.Provider = this.providerSource1;
            modelDefine1.ProviderType = "UI.CS.SelectModel.Provider";
            modelDefine1.References = null;
            modelDefine1.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            this.Models.Add(modelDefine1);
            this.Name = "TaskSelect";
            this.Size = new System.Drawing.Size(387, 312);
            this.Load += new System.EventHandler(this.TaskSelect_Load);
            this.P_Task.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.P_Buttom.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel P_Task;
        private System.Windows.Forms.GroupBox groupBox1;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerSource1;
        private System.Windows.Forms.Panel P_Buttom;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TreeView treeView1;
    }
}
