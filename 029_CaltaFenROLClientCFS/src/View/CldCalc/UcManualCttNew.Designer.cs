using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CaltaFen.ROL.Client.CFS.Presentation.CttSI;
using CaltaFen.ROL.Client.CFS.Presentation.Presenter;
using CaltaFen.ROL.Client.CFS.Presentation.View;
using CaltaFen.ROL.Client.CFS.Sys;
using CaltaFen.ROL.Client.CFS.Tools;
using System;
using System.ComponentModel;
using System.Drawing;
using CaltaFen.ROL.Client.WinMain.Common;
using System.Windows.Forms.VisualStyles;
using CaltaFen.ROL.Client.CFS.Task.Web_References;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.CFS.ProBar;
using CaltaFen.ROL.CFS.Service.Company;
using AxJQGridViewControl;
using CaltaFen.Library.UIClient.TreeControlEx;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.Client.CFS.CalcEventArgs;
using CaltaFen.ROL.Client;

namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
	partial class UcManualCttNew
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private IContainer components;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing) {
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
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcManualCttNew));
            this.tmrInterval = new System.Windows.Forms.Timer(this.components);
            this.pnlRuleGroupGrid = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.jqgvRuleGroup = new AxJQGridViewControl.AxJQGridView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnlRuleGroup = new System.Windows.Forms.Panel();
            this.lblCaption = new System.Windows.Forms.Label();
            this.pnlCldButton = new System.Windows.Forms.Panel();
            this.pnlCalcButton = new System.Windows.Forms.Panel();
            this.pnllayoutBtn = new System.Windows.Forms.Panel();
            this.btnCalculate = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.ropgCalcuInfo = new CaltaFen.ROL.CFS.ProBar.RoCfsProgressBar();
            this.imgListTreeNodeIcon = new System.Windows.Forms.ImageList(this.components);
            this.pnlRuleGroupGrid.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.jqgvRuleGroup)).BeginInit();
            this.panel1.SuspendLayout();
            this.pnlRuleGroup.SuspendLayout();
            this.pnlCldButton.SuspendLayout();
            this.pnlCalcButton.SuspendLayout();
            this.pnllayoutBtn.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tmrInterval
            // 
            this.tmrInterval.Interval = 1000;
            this.tmrInterval.Tick += new System.EventHandler(this.TmrIntervalTick);
            // 
            // pnlRuleGroupGrid
            // 
            this.pnlRuleGroupGrid.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.pnlRuleGroupGrid.Controls.Add(this.panel2);
            this.pnlRuleGroupGrid.Controls.Add(this.panel1);
            this.pnlRuleGroupGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRuleGroupGrid.Location = new System.Drawing.Point(0, 0);
            this.pnlRuleGroupGrid.Margin = new System.Windows.Forms.Padding(0);
            this.pnlRuleGroupGrid.Name = "pnlRuleGroupGrid";
            this.pnlRuleGroupGrid.Size = new System.Drawing.Size(710, 142);
            this.pnlRuleGroupGrid.TabIndex = 2;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.jqgvRuleGroup);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 28);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(710, 114);
            this.panel2.TabIndex = 6;
            // 
            // jqgvRuleGroup
            // 
            this.jqgvRuleGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jqgvRuleGroup.Location = new System.Drawing.Point(0, 0);
            this.jqgvRuleGroup.Margin = new System.Windows.Forms.Padding(4, 2, 2, 4);
            this.jqgvRuleGroup.Name = "jqgvRuleGroup";
            this.jqgvRuleGroup.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("jqgvRuleGroup.OcxState")));
            this.jqgvRuleGroup.Size = new System.Drawing.Size(710, 114);
            this.jqgvRuleGroup.TabIndex = 5;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pnlRuleGroup);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(710, 28);
            this.panel1.TabIndex = 5;
            // 
            // pnlRuleGroup
            // 
            this.pnlRuleGroup.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.pnlRuleGroup.Controls.Add(this.lblCaption);
            this.pnlRuleGroup.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlRuleGroup.Location = new System.Drawing.Point(0, 0);
            this.pnlRuleGroup.Name = "pnlRuleGroup";
            this.pnlRuleGroup.Size = new System.Drawing.Size(710, 25);
            this.pnlRuleGroup.TabIndex = 1;
            // 
            // lblCaption
            // 
            this.lblCaption.AutoSize = true;
            this.lblCaption.BackColor = System.Drawing.Color.Transparent;
            this.lblCaption.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCaption.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblCaption.Location = new System.Drawing.Point(0, 0);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Padding = new System.Windows.Forms.Padding(6, 5, 0, 0);
            this.lblCaption.Size = new System.Drawing.Size(139, 19);
            this.lblCaption.TabIndex = 2;
            this.lblCaption.Text = "参与合并的规则分组";
            // 
            // pnlCldButton
            // 
            this.pnlCldButton.Controls.Add(this.pnlCalcButton);
            this.pnlCldButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlCldButton.Location = new System.Drawing.Point(0, 142);
            this.pnlCldButton.Margin = new System.Windows.Forms.Padding(0);
            this.pnlCldButton.Name = "pnlCldButton";
            this.pnlCldButton.Size = new System.Drawing.Size(710, 45);
            this.pnlCldButton.TabIndex = 1;
            // 
            // pnlCalcButton
            // 
            this.pnlCalcButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(246)))), ((int)(((byte)(248)))));
            this.pnlCalcButton.Controls.Add(this.pnllayoutBtn);
            this.pnlCalcButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCalcButton.Location = new System.Drawing.Point(0, 0);
            this.pnlCalcButton.Margin = new System.Windows.Forms.Padding(0);
            this.pnlCalcButton.Name = "pnlCalcButton";
            this.pnlCalcButton.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.pnlCalcButton.Size = new System.Drawing.Size(710, 45);
            this.pnlCalcButton.TabIndex = 3;
            // 
            // pnllayoutBtn
            // 
            this.pnllayoutBtn.Controls.Add(this.btnCalculate);
            this.pnllayoutBtn.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnllayoutBtn.Location = new System.Drawing.Point(607, 0);
            this.pnllayoutBtn.Name = "pnllayoutBtn";
            this.pnllayoutBtn.Size = new System.Drawing.Size(100, 45);
            this.pnllayoutBtn.TabIndex = 0;
            // 
            // btnCalculate
            // 
            this.btnCalculate.Location = new System.Drawing.Point(22, 11);
            this.btnCalculate.Name = "btnCalculate";
            this.btnCalculate.Size = new System.Drawing.Size(75, 23);
            this.btnCalculate.TabIndex = 0;
            this.btnCalculate.Text = "合并计算";
            this.btnCalculate.UseVisualStyleBackColor = true;
            this.btnCalculate.Click += new System.EventHandler(this.BtnCalculateClick);
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(233)))));
            this.splitContainer1.Panel1.Controls.Add(this.pnlRuleGroupGrid);
            this.splitContainer1.Panel1.Controls.Add(this.pnlCldButton);
            this.splitContainer1.Panel1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.splitContainer1.Panel2.Controls.Add(this.ropgCalcuInfo);
            this.splitContainer1.Panel2.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.splitContainer1.Panel2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.splitContainer1.Size = new System.Drawing.Size(710, 417);
            this.splitContainer1.SplitterDistance = 187;
            this.splitContainer1.TabIndex = 0;
            // 
            // ropgCalcuInfo
            // 
            this.ropgCalcuInfo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.ropgCalcuInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ropgCalcuInfo.ExportText = "导出信息";
            this.ropgCalcuInfo.ExportVisible = false;
            this.ropgCalcuInfo.FontSize = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ropgCalcuInfo.Location = new System.Drawing.Point(5, 0);
            this.ropgCalcuInfo.Name = "ropgCalcuInfo";
            this.ropgCalcuInfo.ProgressMax = 100;
            this.ropgCalcuInfo.ProgressMin = 0;
            this.ropgCalcuInfo.ProgressText = "完成进度";
            this.ropgCalcuInfo.ShowProgress = false;
            this.ropgCalcuInfo.Size = new System.Drawing.Size(705, 226);
            this.ropgCalcuInfo.TabIndex = 2;
            this.ropgCalcuInfo.TaskName = "";
            this.ropgCalcuInfo.TitleText = "信息";
            // 
            // imgListTreeNodeIcon
            // 
            this.imgListTreeNodeIcon.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListTreeNodeIcon.ImageStream")));
            this.imgListTreeNodeIcon.TransparentColor = System.Drawing.Color.Transparent;
            this.imgListTreeNodeIcon.Images.SetKeyName(0, "单户表.gif");
            this.imgListTreeNodeIcon.Images.SetKeyName(1, "集团差额表.gif");
            this.imgListTreeNodeIcon.Images.SetKeyName(2, "集团合并表.gif");
            // 
            // UcManualCttNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "UcManualCttNew";
            this.Size = new System.Drawing.Size(710, 417);
            this.Load += new System.EventHandler(this.UcManualCttNewLoad);
            this.pnlRuleGroupGrid.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.jqgvRuleGroup)).EndInit();
            this.panel1.ResumeLayout(false);
            this.pnlRuleGroup.ResumeLayout(false);
            this.pnlRuleGroup.PerformLayout();
            this.pnlCldButton.ResumeLayout(false);
            this.pnlCalcButton.ResumeLayout(false);
            this.pnllayoutBtn.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private CaltaFen.ROL.Client.CFS.Presentation.Presenter.ManualCttPresenter _present;
        private EventHandler<CaltaFen.ROL.Client.CFS.Presentation.CttSI.CompanyTreeNodeEventArgs> _treeNodeSelected;
        private EventHandler _allRuleGroupSelected;
        private EventHandler<CaltaFen.ROL.Client.CFS.Presentation.CttSI.CalculateEventArgs> _calculate;
        private EventHandler<CaltaFen.ROL.Client.CFS.Presentation.CttSI.CompVersionSelectedArgs> _companyVersionChanged;

        private System.Windows.Forms.Timer tmrInterval;
        private Panel pnlRuleGroupGrid;
        private Panel pnlCldButton;
        private SplitContainer splitContainer1;
        private ImageList imgListTreeNodeIcon;
        private Panel pnlCalcButton;
        private Panel pnllayoutBtn;
        private Button btnCalculate;
        private RoCfsProgressBar ropgCalcuInfo;
        private Panel panel2;
        private AxJQGridView jqgvRuleGroup;
        private Panel panel1;
        private Panel pnlRuleGroup;
        private Label lblCaption;
    }
}
