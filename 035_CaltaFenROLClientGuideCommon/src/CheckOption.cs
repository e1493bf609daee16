/*
 * Shows checkboxes for error, warning and prompt formulas, all checked at start, and a title that
 * load fills with the current time plus a fixed suffix. SubmitData copies the control values into
 * the public properties, which otherwise keep false and null. The copy is a snapshot, so later
 * edits in the panel need another call.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CaltaFen.ROL.Client.GuideCommon
{
    public partial class CheckOption : CaltaFen.ROL.UI.Window.UIControl
    {
        /// <summary>
        /// 执行错误公式
        /// </summary>
        public bool ExcuteErrorFml { get; set; }

        /// <summary>
        /// 执行警告公式
        /// </summary>
        public bool ExcuteWarningFml { get; set; }

        /// <summary>
        /// 执行提示公式
        /// </summary>
        public bool ExcutePromptFml { get; set; }

        /// <summary>
        /// 执行审核表标题
        /// </summary>
        public string ExcuteCheckTitle { get; set; }

        public CheckOption()
        {
            InitializeComponent();
        }

        private void CheckOption_Load(object sender, EventArgs e)
        {
            string formatTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            txtTitle.Text = formatTime + " 逻辑有效性审核";
        }

        /// <summary>
        /// 获取选项状态
        /// </summary>
        public void SubmitData()
        {
            ExcuteWarningFml = chkWarningFml.Checked;
            ExcuteErrorFml = chkErrorFml.Checked;
            ExcutePromptFml = chkPromptFml.Checked;

            // The title is taken as typed, so an empty box gives an empty string rather than the
            // default title.
            ExcuteCheckTitle = txtTitle.Text;
        }

        /// <summary>
        /// 设置所有选项为只读
        /// </summary>
        public void SetOptionReadOnly(bool enabled)
        {
            // True disables all three checkboxes and makes the title read-only, and false reverses
            // this, despite the parameter name.
            chkErrorFml.Enabled = !enabled;
            chkPromptFml.Enabled = !enabled;
            chkWarningFml.Enabled = !enabled;
            txtTitle.ReadOnly = enabled;
        }
    }
}
