/*
 * A dialog form that hosts one ErrorExplain control filling its client area and passes values
 * through to it. Callers set TaskId, Period, AreaCode and ErrorExplainInfo before showing it,
 * because the control's Load reads them. After a successful OK with changed text,
 * CurrentErrorExplain returns the submitted text.
 */
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.CS.DataInput.InformationViewer
{
    public class ErrorExplainWindow : System.Windows.Forms.Form
    {
        /// <summary>
        /// Created in the constructor, so every forwarding property below writes straight to this
        /// instance.
        /// </summary>
        ErrorExplain ErrorExplain { get; set; }
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Write-only: the value is only passed on to the control.
        /// </summary>
        public int TaskId
        {
            set
            {
                ErrorExplain.TaskId = value;
            }
        }
        public string Period 
        {
            set
            {
                ErrorExplain.Period = value;
            }
        }
        public string AreaCode 
        {
            set
            {
                ErrorExplain.AreaCode = value;
            }
        }
        public CheckErrorData ErrorExplainInfo
        {
            get { return ErrorExplain.ErrorExplainMember; }
            set { ErrorExplain.ErrorExplainMember = value; }
        }

        /// <summary>
        /// Assigned only on the OK path that runs Submit; unchanged text, Delete and Cancel don't
        /// set it.
        /// </summary>
        public string CurrentErrorExplain
        {
            get { return ErrorExplain.CurrentErrorExplain; }
        }

        public ErrorExplainWindow()
        {
            InitializeComponent();
            // Created after InitializeComponent so it is added on top of the form's own layout and
            // filled to the client area.
            ErrorExplain = new ErrorExplain();

            ErrorExplain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Controls.Add(ErrorExplain);
        }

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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ErrorExplainWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(412, 366);
            this.Name = "ErrorExplainWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "添加出错说明";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
