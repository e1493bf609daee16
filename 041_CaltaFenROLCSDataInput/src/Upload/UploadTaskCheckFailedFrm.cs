/*
 * A WinForms dialog that, when a task fails its check on upload, lets the user either upload the
 * current task and send back selected tasks, or only send back selected tasks. On load it runs the
 * ModelNLTUpload.GetTaskOptions action and then reads UploadAndRejectOptions and AlertMsg, which
 * the designer binds to providerSource together with TaskId, Period, AreaCode, EntityKey and
 * TxtComment. It builds two radio buttons and one check box per option. Each check box writes its
 * checked state, and any comment from a ConfirmComment dialog, straight into its TaskOptions
 * object. btnOK then validates the selection, copies the comment text, and runs the action that
 * matches the chosen radio button.
 */
using CaltaFen.CommonControl;
using CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.PageModel;
using CaltaFen.ROL.UI.Window.DataBind;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.ROL.CS.DataInput.Upload
{
    /// <summary>
    /// 上报及退回存在审核失败任务选项确认窗口
    /// </summary>
    public partial class UploadTaskCheckFailedFrm : CaltaFen.ROL.UI.Window.UIForm
    {
        public UploadTaskCheckFailedFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 批注信息
        /// </summary>
        private Dictionary<int, IDictionary<int, string>> _taskComments = new Dictionary<int, IDictionary<int, string>>();

        /// <summary>
        /// Starts as upload-and-reject to match rbUploadAndReject being checked on load.
        /// </summary>
        private OperationKind OperationType = OperationKind.UploadCurrentAndRejectSome;

        /// <summary>
        /// Holds each check box created on load, one per task option.
        /// </summary>
        private List<CheckBox> _checkBoxs = new List<CheckBox>();

        private RadioButton rbUploadAndReject = new RadioButton();

        private RadioButton rbOnlyReject = new RadioButton();


        /// <summary>
        /// Captions for the two radio buttons built on load.
        /// </summary>
        private const string UploadAndRejectTask = "上报当前任务并退回以下所选任务";
        private const string OnlyRejectTask = "仅退回以下所选任务";


        public int TaskId { get; set; }

        public string Period { get; set; }

        public string AreaCode { get; set; }

        public string EntityKey { get; set; }

        /// <summary>
        /// 表单本身是否存在错误
        /// </summary>
        public bool HasError { get; set; }

        /// <summary>
        /// Bound property read right after GetTaskOptions runs, and each element doubles as the Tag
        /// of its check box.
        /// </summary>
        public List<LTUploadOption.TaskOptions> UploadAndRejectOptions { get; set; }

        public string TxtComment { get; set; }

        public string AlertMsg { get; set; }


        /// <summary>
        /// 加载提交
        /// </summary>
        private void UploadTaskCheckFailedFrm_Load(object sender, EventArgs e)
        {
            // Must run before the options are read, because the null/empty check below depends on
            // what this action left in the bound properties.
            Action("ModelNLTUpload.GetTaskOptions");

            if (UploadAndRejectOptions != null && UploadAndRejectOptions.Count > 0)
            {
                // Vertical layout cursor: each control is placed below the last one with a 3-pixel
                // gap. For example, with 24-pixel radio buttons, rbOnlyReject lands at 57 and the
                // first check box at 84.
                int top = 30;

                rbUploadAndReject.Text = UploadAndRejectTask;
                rbUploadAndReject.AutoSize = true;
                // Both radio buttons share one handler that reads only rbOnlyReject.Checked, so
                // whichever one fires, OperationType ends up correct. Subscribing before setting
                // Checked makes the handler run once here.
                rbUploadAndReject.CheckedChanged += rbOnlyReject_CheckedChanged;
                rbUploadAndReject.Checked = true;
                groupBox.Controls.Add(rbUploadAndReject);
                rbUploadAndReject.Location = new Point(40, top);

                rbOnlyReject.Text = OnlyRejectTask;
                rbOnlyReject.CheckedChanged += rbOnlyReject_CheckedChanged;
                rbOnlyReject.AutoSize = true;
                top += rbUploadAndReject.Height + 3;
                groupBox.Controls.Add(rbOnlyReject);
                rbOnlyReject.Location = new Point(40, top);
                top += rbOnlyReject.Height + 3;

                var top1 = top;
                foreach (var option in UploadAndRejectOptions)
                {
                    CheckBox currentCB = new CheckBox();
                    currentCB.Text = option.Title;
                    currentCB.Tag = option;
                    currentCB.AutoSize = true;
                    // An option whose parent is already uploaded is shown disabled, so the user
                    // cannot tick it.
                    currentCB.Enabled = !option.IsParentUploaded;
                    currentCB.CheckedChanged += checkBox_CheckedChanged;
                    _checkBoxs.Add(currentCB);
                    groupBox.Controls.Add(currentCB);
                    currentCB.Location = new Point(50, top1);
                    top1 += currentCB.Height + 3;
                }
                // If the stacked check boxes overflow the group box, the group box and the form
                // both grow by the same amount. For example, with top1 at 250 the height becomes
                // 253, and from the designer's 185 the form grows by 68, so the message panel and
                // buttons keep their size.
                var height = top1 + 3;
                if (groupBox.Height < height)
                {
                    Height += (height - groupBox.Height);
                    groupBox.Height = height;
                }

            }
            else
            {
                // With no options there is nothing to choose, so the dialog shows AlertMsg or a
                // fallback message and closes.
                CommonMsgDlg.MsgDlg(string.IsNullOrEmpty(AlertMsg) ? "获取上报任务选项失败，请与管理员联系" : AlertMsg);
                this.Close();
            }
        }

        private void rbOnlyReject_CheckedChanged(object sender, EventArgs e)
        {
            if (rbOnlyReject.Checked)
            {
                OperationType = OperationKind.OnlyReject;
            }
            else
            {
                OperationType = OperationKind.UploadCurrentAndRejectSome;
            }
        }

        public enum OperationKind
        {
            UploadCurrentAndRejectSome,

            OnlyReject,
        }

        /// <summary>
        /// Validates the selection, stores the comment, runs the chosen model action, and closes
        /// with OK. Any exception becomes a warning with DialogResult set to Cancel.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                bool isParentAllUploaded = false;
                IDictionary<int, string> result = GetTaskCommentResult(ref isParentAllUploaded);

                // An empty selection is accepted only when every option's parent is already
                // uploaded, which means every check box was disabled. A null result from missing
                // options leaves the flag false, so that case warns as well.
                if (result == null || result.Count == 0)
                {
                    if (!isParentAllUploaded)
                    {
                        CommonMsgDlg.WarnDlg("请选择要退回的任务！");
                        return;
                    }
                }
                TxtComment = txtComment.Text.Trim();

                switch (OperationType)
                {
                    case OperationKind.UploadCurrentAndRejectSome:
                        Action("ModelNLTUpload.UploadCurrentAndRejectSome");
                        break;
                    case OperationKind.OnlyReject:
                        Action("ModelNLTUpload.OnlyReject");
                        break;
                    default:
                        break;
                }

                // A message left by the action is shown as a warning and cleared, but the dialog
                // still closes with OK.
                if (!string.IsNullOrEmpty(AlertMsg))
                {
                    CommonMsgDlg.WarnDlg(AlertMsg);
                    AlertMsg = string.Empty;
                }

                DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                CommonMsgDlg.WarnDlg(ex.Message);
                DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// 获取退回任务内容
        /// </summary>
        private IDictionary<int, string> GetTaskCommentResult(ref bool isParentAllUploaded)
        {
            // Returns null rather than an empty map when there are no options, and in that case
            // leaves isParentAllUploaded as it was.
            if (UploadAndRejectOptions == null || UploadAndRejectOptions.Count == 0)
            {
                return null;
            }

            Dictionary<int, string> result = new Dictionary<int, string>();
            int checkUploadedNum = 0;
            foreach (LTUploadOption.TaskOptions taskOption in UploadAndRejectOptions)
            {
                // Maps each ticked option's TaskId to its comment. Dictionary.Add throws on a
                // repeated TaskId, and btnOK_Click's catch turns that into a warning.
                if (taskOption.IsChecked) result.Add(taskOption.TaskId, taskOption.Comment);
                if (taskOption.IsParentUploaded)
                {
                    checkUploadedNum++;
                }
            }
            // True only when each option has IsParentUploaded. For example, 3 options with 3
            // uploaded parents gives true, while 3 options with 2 gives false.
            isParentAllUploaded = UploadAndRejectOptions.Count == checkUploadedNum;
            return result;
        }

        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            var currentBox = sender as CheckBox;
            if (currentBox != null)
            {
                Application.DoEvents();
                var taskOption = currentBox.Tag as LTUploadOption.TaskOptions;
                if (taskOption != null)
                {
                    // Unticking clears IsChecked but keeps any comment entered earlier on that
                    // option.
                    taskOption.IsChecked = currentBox.Checked;
                    if (!currentBox.Checked) return;

                    // Ticking opens a modal comment dialog. The comment is stored only on OK, so
                    // cancelling leaves the box ticked with its previous comment or none.
                    var ccWind = new ConfirmComment("DataUpLoadPlugin_Reject");
                    ccWind.IsPlugin = true;
                    if (OpenModalForm(ccWind, "填写退回批注", FormBorderStyle.FixedSingle) == DialogResult.OK)
                        taskOption.Comment = ccWind.Comment;
                }
            }
        }
    }
}
