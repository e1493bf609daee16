/*
 * Shows extraction log lines in a read-only rich text box and lets the user save them as a text
 * file or close the hosting form. The caller sets LogList before the control loads. On Load the
 * box is cleared and refilled from that list, and the two buttons become the parent form's Accept
 * and Cancel buttons.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.CS.CWExtraction
{
    /// <summary>
    /// 提取日志窗体
    /// </summary>
    public partial class FrmExtractionLog : UIControl
    {
        public FrmExtractionLog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 表单定义集合
        /// </summary>
        public List<FormDefine> FormDefines { get; set; }

        /// <summary>
        /// 日志列表
        /// </summary>
        public List<String> LogList { get; set; }

        /// <summary>
        /// 导出按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Exp_Click(object sender, EventArgs e)
        {
            // Proposes a default file name and writes the box's text with TextTextOleObjs, so the
            // file is plain text.
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "文本文件(*.txt)|*.txt";
            saveFileDialog.FileName = "财务数据提取日志.txt";
            saveFileDialog.ValidateNames = true;
            saveFileDialog.DefaultExt = ".txt";
            saveFileDialog.CheckPathExists = true;

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                String path = saveFileDialog.FileName;
                if (!String.IsNullOrEmpty(path))
                {
                    txtLog.SaveFile(path, RichTextBoxStreamType.TextTextOleObjs);
                }
            }
        }

        private void FrmExtractionLog_Load(object sender, EventArgs e)
        {

            // Clearing first keeps lines from a previous fill from being repeated.
            this.txtLog.Clear();

            if (this.ParentForm != null)
            {
                // Enter triggers export and Esc triggers exit in the hosting form.
                this.ParentForm.AcceptButton = this.btn_Exp;
                this.ParentForm.CancelButton = this.btn_Cancel;
            }

            this.FillLog();

        }

        /// <summary>
        /// 填充日志
        /// </summary>
        private void FillLog()
        {
            // A null LogList leaves the box empty.
            if (LogList != null)
            {
                foreach (String content in LogList)
                {
                    this.AppLogContentLine(content);
                }
            }
        }

        /// <summary>
        /// 取消(退出)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Cancel_Click(object sender, EventArgs e)
        {
            // Exit reports OK to the hosting form rather than Cancel.
            if (this.ParentForm != null)
            {
                this.ParentForm.DialogResult = DialogResult.OK;
                this.ParentForm.Close();
            }
        }

        /// <summary>
        /// 向日志窗口输出内容
        /// </summary>
        /// <param name="content"></param>
        public String AppLogContent(String content)
        {
            // Appends without a line break; null or empty content is skipped. Returns the full
            // text, or an empty string once the box is disposed.
            if (!String.IsNullOrEmpty(content))
            {
                if (!txtLog.IsDisposed)
                {
                    txtLog.AppendText(content);
                }
            }

            if (!txtLog.IsDisposed)
            {
                return txtLog.Text;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 向日志窗口输出内容
        /// </summary>
        /// <param name="content"></param>
        public String AppLogContentLine(String content)
        {
            // Each line is preceded by "\n", so the box starts with an empty line; for example,
            // ["a","b"] yields "\na\nb".
            if (!String.IsNullOrEmpty(content))
            {
                if (!txtLog.IsDisposed)
                {
                    txtLog.AppendText("\n");
                    txtLog.AppendText(content);
                }
            }

            return txtLog.Text;
        }
    }
}
