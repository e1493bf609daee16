/*
 * Shows two formula-execution checkboxes and a title, with both boxes checked at start. On load,
 * the title box is filled with the current time plus a fixed suffix. The public properties stay
 * false and null until SubmitData copies the control values into them, so callers must call it
 * before reading them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CaltaFen.ROL.Client.GuideCommon
{
    public partial class CalcOption : CaltaFen.ROL.UI.Window.UIControl
    {
        /// <summary>
        /// 执行自动运算公式
        /// </summary>
        public bool ExcuteAutoFml { get; set; }

        /// <summary>
        /// 执行非自动运算公式
        /// </summary>
        public bool ExcuteUnAutoFml { get; set; }

        /// <summary>
        ///  执行运算的标题
        /// </summary>
        public string ExcuteCalTitle { get; set; }

        public CalcOption()
        {
            InitializeComponent();
        }

        private void CalOption_Load(object sender, EventArgs e)
        {
            // The time is formatted to the second, so loads made in different seconds get
            // different default titles.
            string formatTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            txtTitle.Text = formatTime + " 逻辑有效性运算";
        }

        /// <summary>
        /// 获取选项状态
        /// </summary>
        public void SubmitData()
        {
            ExcuteUnAutoFml = chkUnAutoFml.Checked;
            ExcuteAutoFml = chkAutoFml.Checked;
            ExcuteCalTitle = txtTitle.Text;
        }

        /// <summary>
        /// 设置所有选项为只读
        /// </summary>
        public void SetOptionReadOnly(bool enabled)
        {
            // Despite the parameter name, true locks the inputs and false unlocks them.
            chkAutoFml.Enabled = !enabled;
            chkUnAutoFml.Enabled = !enabled;
            txtTitle.ReadOnly = enabled;
        }
    }
}
