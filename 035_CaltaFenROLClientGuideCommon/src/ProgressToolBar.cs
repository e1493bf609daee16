/*
 * Shows a fixed, top-most dialog that tracks a job's progress and closes itself when the job
 * finishes or reports an error. Loading the form starts a one-second timer and runs ShowProcess at
 * once, then every tick runs it again. ShowProcess fills StepInfo from the job-state store keyed
 * by JobGuid, or else dispatches the ProcessNModel.ShowProcess action to the model whose provider
 * is bound to StepInfo and JobGuid.
 */
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;
using System;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.CommonControl;
using CaltaFen.ROL.DataAccess.State;

namespace CaltaFen.ROL.Client.GuideCommon
{
    public partial class ProgressToolBar : UIForm
    {
        public string FormTitle;
        public string DlgText;

        public ProcessStepInfo StepInfo { get; set; }
        public string JobGuid { get; set; }

        public ProgressToolBar()
        {
            InitializeComponent();
        }

        public void ShowProcess()
        {
            // JobGuid must hold a valid Guid string; this call sits outside the try, so a bad
            // value throws.
            var info = JobStateManager.GetJobState(new Guid(JobGuid));
            if (info == null)
            {
                Action("ProcessNModel.ShowProcess");
            }
            else
            {
                StepInfo = new ProcessStepInfo();
                StepInfo.HasError = info.ErrorException != null;
                StepInfo.IsFinished = info.IsFinished;
                StepInfo.TotalStepCount = info.TotalStepCount;
                StepInfo.CurrentStep = info.CurrentStep;
                StepInfo.CurrentMessage = info.CurrentMessage;
            }
            // Any exception here, such as a null StepInfo, is swallowed, leaving the display as it
            // was until the next tick.
            try
            {
                if (StepInfo.CurrentStep == StepInfo.TotalStepCount)
                {
                    progressBar.Value = 100;
                    Show();
                }
                else
                {
                    // Example: step 3 of 4 gives 100 * 0.75 = 75, and the cast truncates any
                    // fraction.
                    double result = 100 * (StepInfo.CurrentStep * 1.0 / StepInfo.TotalStepCount);
                    progressBar.Value = (int)result;
                }
                lblMsg.Text = StepInfo.CurrentMessage;
                lblProgress.Text = string.Format("当前进度：{0}%", progressBar.Value);

                if (StepInfo.IsFinished || StepInfo.HasError)
                {
                    // The timer stops before the modal message so that later ticks cannot run
                    // ShowProcess again while the dialog is open.
                    timer.Enabled = false;

                    if (!string.IsNullOrEmpty(DlgText))
                    {
                        CommonMsgDlg.MsgDlg(this, DlgText);
                    }

                    Activate();
                    Close();
                }
            }

            catch { }
        }

        private void ProcessBar_Load(object sender, EventArgs e)
        {
            TopMost = true;
            // The direct call below gives a first update without waiting the 1000 ms interval.
            timer.Enabled = true;
            Text = FormTitle;
            ShowProcess();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            ShowProcess();
        }
    }
}
