/*
 * A strip holding one right-anchored close button that shuts whatever form hosts the strip.
 */
using System;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.CS.CWExtraction.PenetrateQuery
{
    /// <summary>
    /// 穿透查询窗体底部的按钮栏
    /// </summary>
    public class ButtonForm : UIControl
    {
        private Button btnClose;

        public ButtonForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 关闭所在的穿透查询窗体
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            // Outside any form the click does nothing.
            if (this.ParentForm != null)
            {
                this.ParentForm.Close();
            }
        }

        private void InitializeComponent()
        {
            this.btnClose = new Button();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnClose.Location = new System.Drawing.Point(585, 6);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "关闭";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // ButtonForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btnClose);
            this.Name = "ButtonForm";
            this.Size = new System.Drawing.Size(675, 35);
            this.ResumeLayout(false);
        }
    }
}
