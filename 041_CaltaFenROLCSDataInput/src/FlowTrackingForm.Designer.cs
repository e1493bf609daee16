namespace CaltaFen.ROL.CS.DataInput
{
    partial class FlowTrackingForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlowTrackingForm));
            this.axJQGridView = new AxJQGridViewControl.AxJQGridView();
            this.providerSource1 = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // axJQGridView
            // 
            this.axJQGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axJQGridView.Location = new System.Drawing.Point(0, 0);
            this.axJQGridView.Name = "axJQGridView";
            this.axJQGridView.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axJQGridView.OcxState")));
            this.axJQGridView.Size = new System.Drawing.Size(671, 305);
            this.axJQGridView.TabIndex = 9;
            // 
            // providerSource1
            // 
            this.providerSource1.CanSetNull = false;
            // 
            // FlowTrackingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(671, 305);
            this.Controls.Add(this.axJQGridView);
            this.Name = "FlowTrackingForm";
            this.TabText = "流程跟踪";
            this.Text = "流程跟踪";
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private AxJQGridViewControl.AxJQGridView axJQGridView;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerSource1;
    }
}
