/*
 * Polls a background job on each MsgTimerIsUp message and copies its progress into the provider
 * for the page. OnLoad registers OnTimeIsUp. Each call looks up the JobState by the message's guid
 * and updates the step counts and percentage while the job runs. When the job ends, or the lookup
 * throws, it sends MsgTimerStartEnd(-1) and a MsgCheckFinish that carries success, the error or
 * its message. Failures go through WriteLog, which tags the entry with a function name picked from
 * the domain id.
 */
using System;
using System.Web;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.ModelDefine.CheckCal;

namespace CaltaFen.ROL.UI.DataInput
{
    /// <summary>
    /// 过程条模型
    /// </summary>
    [ModelAttribute]
    public class CheckProcessForm : WebForm<ICheckProcessProvider>
    {
        public CheckProcessForm(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public override void OnLoad(HttpContext context)
        {
            // Without this registration, timer ticks never reach OnTimeIsUp.
            Register<MsgTimerIsUp>(OnTimeIsUp);
            bool isPost = this.IsPostBack;
        }

        protected void OnTimeIsUp(object sender, MsgTimerIsUp msg)
        {
            try
            {
                JobState State = JobStateManager.GetJobState(msg._Guid);
                if (State.IsFinished)
                {
                    if (State.ErrorException == null)
                    {
                        Provider.processRate = 100;
                        Provider.currentStep = State.CurrentStep;
                        Provider.totalStep = State.TotalStepCount;
                        Provider.hideProcess = "hide";
                        SendMessage(new MsgTimerStartEnd(-1));
                        SendMessage(new MsgCheckFinish(String.Empty, true));
                    }
                    else
                    {
                        SendMessage(new MsgTimerStartEnd(-1));
                        // A TooManyError is passed as the exception object with the true flag, as
                        // on success; any other error passes only its message with false.
                        if (State.ErrorException is TooManyError)
                            SendMessage(new MsgCheckFinish(State.ErrorException, true));
                        else
                            SendMessage(new MsgCheckFinish(State.ErrorException.Message, false));
                    }
                    Provider.hideProcess = "hide";
                }
                else
                {
                    Provider.Status = "正常";
                    // The percentage is truncated: step 3 of 8 gives 0.375, so processRate becomes
                    // 37.
                    double current = State.CurrentStep * 1.0 / State.TotalStepCount * 1.0;

                    Provider.currentStep = State.CurrentStep;
                    Provider.totalStep = State.TotalStepCount;
                    Provider.processRate = (int)(current * 100);
                }
            }
            catch (Exception exp)
            {
                WriteLog(exp.Message, exp);
                // When the message's TimeInterval is zero or less, the error is only logged and
                // the provider and timer are left as they were.
                if (msg.TimeInterval <= 0)
                    return;
                Provider.Status = exp.Message;
                Provider.processRate = 100;
                Provider.currentStep = -1;
                Provider.hideProcess = "hide";
                SendMessage(new MsgTimerStartEnd(-1));
                SendMessage(new MsgCheckFinish(exp.Message + " 出现异常", false));

            }
        }

        private void WriteLog(string msgDetail, Exception exception)
        {
            string funcName = "";
            switch (Domain.Id)
            {
                case "Client_DataCal":
                    funcName = "数据批量运算";
                    break;
                case "Client_DataCheck":
                    funcName = "数据批量审核";
                    break;
                default: break;
            }
            // A TooManyError is never written to the log; other errors are logged outside the
            // current transaction, with the user id taken from Nep.Context.GetRolContext.
            if (!(exception is TooManyError))
            {
                Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Normal, msgDetail, exception.StackTrace, Nep.Context.GetRolContext(Context).UserID, funcName));
            }

        }
    }
}
