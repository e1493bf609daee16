using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;

namespace CaltaFen.ROL.Client.GuideCommon
{
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;
    partial class ProgressToolBar
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label lblMsg;
        private ProviderSource providerProcessBar;
        private System.Windows.Forms.Label lblProgress;
        private System.Windows.Forms.Timer timer;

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
            components = new System.ComponentModel.Container();
            PropertyBinding stepInfoBinding = new PropertyBinding();
            PropertyBinding jobGuidBinding = new PropertyBinding();
            ModelDefine processModel = new ModelDefine();
            providerProcessBar = new ProviderSource(components);
            progressBar = new System.Windows.Forms.ProgressBar();
            lblMsg = new System.Windows.Forms.Label();
            lblProgress = new System.Windows.Forms.Label();
            timer = new System.Windows.Forms.Timer(components);
            SuspendLayout();
            // 
            // providerProcessBar
            // 
            stepInfoBinding.Control = this;
            stepInfoBinding.Member = "StepInfo";
            stepInfoBinding.Name = "StepInfo";
            jobGuidBinding.Control = this;
            jobGuidBinding.Member = "JobGuid";
            jobGuidBinding.Name = "JobGuid";
            providerProcessBar.Bindings.Add(stepInfoBinding);
            providerProcessBar.Bindings.Add(jobGuidBinding);
            providerProcessBar.CanSetNull = false;
            // 
            // progressBar
            // 
            progressBar.Location = new System.Drawing.Point(62, 50);
            progressBar.Name = "progressBar";
            progressBar.Size = new System.Drawing.Size(443, 23);
            progressBar.TabIndex = 0;
            // 
            // lblMsg
            // 
            lblMsg.AutoSize = true;
            lblMsg.Location = new System.Drawing.Point(46, 27);
            lblMsg.Name = "lblMsg";
            lblMsg.Size = new System.Drawing.Size(0, 12);
            lblMsg.TabIndex = 1;
            // 
            // lblProgress
            // 
            lblProgress.AutoSize = true;
            lblProgress.Location = new System.Drawing.Point(449, 27);
            lblProgress.Name = "lblProgress";
            lblProgress.Size = new System.Drawing.Size(0, 12);
            lblProgress.TabIndex = 2;
            // 
            // timer
            // 
            timer.Interval = 1000;
            timer.Tick += new System.EventHandler(timer_Tick);
            // 
            // ProgressToolBar
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(567, 114);
            Controls.Add(lblProgress);
            Controls.Add(lblMsg);
            Controls.Add(progressBar);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            processModel.IsPostBack = false;
            processModel.ModelType = "ProcessTModel";
            processModel.Name = "ProcessNModel";
            processModel.Provider = providerProcessBar;
            processModel.ProviderType = "UI.CS.Common.Process.Provider";
            processModel.References = null;
            processModel.State = ModelStateCode.None;
            Models.Add(processModel);
            Name = "ProgressToolBar";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Load += new System.EventHandler(ProcessBar_Load);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
