namespace CaltaFen.ROL.CS.DataInput.FormEditor
{
    partial class FormAnalysisEditorCtrl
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
            this.pnlGrid = new System.Windows.Forms.Panel();
            this.dragContainer = new CaltaFen.CommonControl.Control.DragPanel.DragContainer(this.components);
            this.globalConditionCtrl = new CaltaFen.ROL.Client.Query.GridBlock.ConditionTreeCtrl();
            this.pnlGrid.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlGrid
            // 
            this.pnlGrid.Controls.Add(this.dragContainer);
            this.pnlGrid.Controls.Add(this.globalConditionCtrl);
            this.pnlGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGrid.Location = new System.Drawing.Point(0, 0);
            this.pnlGrid.Name = "pnlGrid";
            this.pnlGrid.Padding = new System.Windows.Forms.Padding(3);
            this.pnlGrid.Size = new System.Drawing.Size(336, 266);
            this.pnlGrid.TabIndex = 1;
            // 
            // dragContainer
            // 
            this.dragContainer.AllowMove = true;
            this.dragContainer.AllowOverlap = true;
            this.dragContainer.AutoScroll = true;
            this.dragContainer.AutoScrollMinSize = new System.Drawing.Size(0, 20);
            this.dragContainer.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.dragContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dragContainer.LeftButtonBackColor = System.Drawing.Color.MediumAquamarine;
            this.dragContainer.Location = new System.Drawing.Point(3, 29);
            this.dragContainer.MinSize = 200;
            this.dragContainer.Name = "dragContainer";
            this.dragContainer.PenWith = 2;
            this.dragContainer.SelectedBlockBoundColor = System.Drawing.Color.Red;
            this.dragContainer.Size = new System.Drawing.Size(330, 234);
            this.dragContainer.TabIndex = 21;
            this.dragContainer.ToolStripBackColor = System.Drawing.Color.SkyBlue;
            this.dragContainer.ToolStripStyle = default(CaltaFen.CommonControl.Control.DragPanel.DragContainer.ToolStyles);
            // 
            // globalConditionCtrl
            // 
            this.globalConditionCtrl.Dock = System.Windows.Forms.DockStyle.Top;
            this.globalConditionCtrl.Location = new System.Drawing.Point(3, 3);
            this.globalConditionCtrl.Name = "globalConditionCtrl";
            this.globalConditionCtrl.Size = new System.Drawing.Size(330, 26);
            this.globalConditionCtrl.TabIndex = 1;
            // 
            // FormAnalysisEditorCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlGrid);
            this.Name = "FormAnalysisEditorCtrl";
            this.Size = new System.Drawing.Size(336, 266);
            this.pnlGrid.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel pnlGrid;
        private CaltaFen.CommonControl.Control.DragPanel.DragContainer dragContainer;
        private CaltaFen.ROL.Client.Query.GridBlock.ConditionTreeCtrl globalConditionCtrl;
    }
}
