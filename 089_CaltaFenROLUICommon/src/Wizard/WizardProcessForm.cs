/*
 * Runs a wizard's finishing job and reports its progress. On load the form registers for
 * MsgWizardFinish and MsgTimerIsUp. On finish it looks up the finishing delegate by the wizard
 * title, runs it, and sends MsgTimerStartEnd with interval 500 and the job's GUID to start
 * polling. Each timer tick reads that job's state. It then either updates the progress text on
 * WizardProcessProvider, or stops the timer with interval -1 and sends MsgProcessFinish.
 */
using System;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.UI.Common.Wizard.Msg;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.Library;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    public class WizardProcessProvider : WebFromProvider, IWizardProcessProvider
    {
        #region IWizardFormProvider成员

        public string AlertMessage { get; set; }

        public string UpdateProcess { get; set; }

        public bool HideProcess { get; set; }

        #endregion
    }

    [ModelAttribute]
    public class WizardProcessForm : WebForm<IWizardProcessProvider>
    {
        /// <summary>
        /// Default names and paths used when registering this form and its client script.
        /// </summary>
        public const string DefaultModelType = "CaltaFen.ROL.UI.Common.Wizard.WizardProcessForm";
        public const string DefaultModelName = "UIWizardProcessForm";
        public const string DefaultProviderType = "CaltaFen.ROL.UI.Common.Wizard.IWizardProcessProvider";
        public const string DefaultDomainId = "Client_UIWizard";
        public const string DefaultClientType = "UIClientWizardProcessStep";
        public const string DefaultProcessUrl = "~/Modules/Common/Wizard/WizardProcessForm.ascx";
        public const string DefaultClientJs = "~/Modules/Common/Wizard/WizardProcessForm.js";

        /// <summary>
        /// Reassigned on every finish message and read only inside OnWizardFinish.
        /// </summary>
        private WizardFinish _wizardFinishFun;

        public override void OnLoad(System.Web.HttpContext context)
        {
            base.OnLoad(context);
            this.Register<MsgWizardFinish>(this.OnWizardFinish);
            this.Register<MsgTimerIsUp>(this.OnTimeIsUp);
        }

        #region 消息

        private void OnWizardFinish(object sender, MsgWizardFinish msg)
        {
            // A null step list ends quietly with HasError left as it was. Element 0 must be the
            // WizardParam, whose title selects the finishing delegate.
            if (msg.EachStepInfo == null)
                return;
            WizardParam wizardInfo = msg.EachStepInfo[0] as WizardParam;
            _wizardFinishFun = WizardDelegateFactory.GetGetWizardFinishFun(wizardInfo.WizardTitle);
            // When no delegate is found for the title, nothing is sent and HasError is not
            // touched.
            if (_wizardFinishFun != null)
            {
                try
                {
                    JobState jobState = _wizardFinishFun.Invoke(msg.EachStepInfo, this.Context);
                    this.SendMessage(new MsgTimerStartEnd(500, jobState.Guid));
                    msg.HasError = false;
                }
                catch (Exception ex)
                {
                    // A failure while starting the job is reported as not finished, carrying the
                    // exception and its message, and HasError is set for the sender.
                    MsgProcessFinish msgProcessFinish = new MsgProcessFinish();
                    msgProcessFinish.ErrorException = ex;
                    msgProcessFinish.ErrorMsg = ex.Message;
                    msgProcessFinish.IsFinish = false;
                    msgProcessFinish.SuccessMsg = string.Empty;
                    this.SendMessage(msgProcessFinish);
                    msg.HasError = true;
                    return;
                }
            }
        }

        private void OnTimeIsUp(object sender, MsgTimerIsUp msg)
        {
            // The GUID comes from the timer message. A missing job stops the timer and reports a
            // not-finished error naming that GUID.
            JobState jobState = JobStateManager.GetJobState(msg._Guid);
            if (jobState == null)
            {
                this.SendMessage(new MsgTimerStartEnd(-1));
                string errorString = string.Format("未查找到{0}对应的任务状态", msg._Guid);
                MsgProcessFinish msgProcessFinish = new MsgProcessFinish();
                msgProcessFinish.ErrorException = new NullReferenceException(errorString);
                msgProcessFinish.ErrorMsg = errorString;
                msgProcessFinish.IsFinish = false;
                msgProcessFinish.SuccessMsg = string.Empty;
                this.SendMessage(msgProcessFinish);
                return;
            }
            // Checks run in order. A finished job is reported as finished with the success text
            // even if it also holds an error. Only unfinished jobs are then checked for an error
            // or message, and either of those also ends polling.
            if (jobState.IsFinished)
            {
                this.Provider.HideProcess = true;
                this.SendMessage(new MsgTimerStartEnd(-1));
                MsgProcessFinish msgProcessFinish = new MsgProcessFinish();
                msgProcessFinish.ErrorException = jobState.ErrorException;
                msgProcessFinish.ErrorMsg = jobState.CurrentMessage;
                msgProcessFinish.IsFinish = true;
                msgProcessFinish.SuccessMsg = "分析完成";
                this.SendMessage(msgProcessFinish);
                return;
            }
            if (jobState.ErrorException != null || !string.IsNullOrEmpty(jobState.CurrentMessage))
            {
                this.SendMessage(new MsgTimerStartEnd(-1));
                MsgProcessFinish msgProcessFinish = new MsgProcessFinish();
                msgProcessFinish.ErrorException = jobState.ErrorException;
                msgProcessFinish.ErrorMsg = jobState.CurrentMessage;
                msgProcessFinish.IsFinish = true;
                msgProcessFinish.SuccessMsg = string.Empty;
                this.SendMessage(msgProcessFinish);
                return;
            }
            // When every step is counted but the job is not yet marked finished, a fixed waiting
            // text replaces the percentage.
            if (jobState.CurrentStep == jobState.TotalStepCount)
            {
                this.Provider.UpdateProcess = jobState.Title + " 数据回写中，请稍后......";
            }
            else
            {
                this.Provider.UpdateProcess = GetProgressString(jobState);
            }
        }

        /// <summary>
        /// Reads both counters while holding the job state's lock, and a zero total gives 0. The
        /// title is embedded before the percent pattern, so 3 of 4 steps for a plain title T
        /// renders as T 当前进度 75.00%.
        /// </summary>
        private string GetProgressString(JobState jobState)
        {
            double progress = 0;
            lock (jobState)
            {
                if (jobState.TotalStepCount != 0)
                    progress = System.Convert.ToDouble(jobState.CurrentStep) / System.Convert.ToDouble(jobState.TotalStepCount);
            }
            return progress.ToString(jobState.Title + " 当前进度 0.00%");
        }

        #endregion
    }
}
