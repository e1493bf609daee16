/*
 * Reports the progress of a background check or calculation job. CheckProcessProvider carries the
 * rate, step counts, status and hide flag to the progress page. CheckProcessForm reads the job's
 * JobState by GUID on each timer message. While the job runs, it updates the percentage. Once the
 * job ends or polling fails, it stops the timer with MsgTimerStartEnd(-1), hides the bar and sends
 * a MsgCheckFinish, the message ManagerForm registers for.
 */
using System;
using System.Web;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    public class CheckProcessProvider : WebFromProvider, ICheckProcessProvider
    {
        //进度条百分比
        public int processRate { get; set; }
        //当前任务
        public int currentStep { get; set; }
        //总共任务数
        public int totalStep { get; set; }
        //状态
        public string Status { get; set; }
        //关闭窗口
        public string closeWindow { get; set; }
        //告警
        public string[] alertMsg { get; set; }
        //隐藏进度条
        public string hideProcess { get; set; }
    }

    [ModelAttribute]
    public class CheckProcessForm : WebForm<ICheckProcessProvider>
    {
        public CheckProcessForm(string name, CaltaFen.ROL.UI.Model.Model.ScopeCode scope)
            : base(name, scope)
        {

        }
        public override void OnLoad(HttpContext context)
        {
            Register<MsgTimerIsUp>(OnTimeIsUp);
        }

        protected void OnTimeIsUp(object sender, MsgTimerIsUp msg)
        {
            try
            {
                JobState state = JobStateManager.GetJobState(msg._Guid);
                // A finished job without an error shows 100 percent and its final step counts,
                // stops the timer and reports success.
                if (state.IsFinished)
                {
                    if (state.ErrorException == null)
                    {
                        Provider.processRate = 100;
                        Provider.currentStep = state.CurrentStep;
                        Provider.totalStep = state.TotalStepCount;
                        Provider.hideProcess = "hide";
                        SendMessage(new MsgTimerStartEnd(-1));
                        SendMessage(new MsgCheckFinish(string.Empty, true));
                        return;
                    }
                    // A finished job with an error is logged (WriteLog skips TooManyError), and
                    // the timer stops. TooManyError and MultiInnersException are passed as
                    // exception objects so the receiver can inspect them; any other error is
                    // passed only as message text.
                    WriteLog(state.ErrorException.Message, state.ErrorException);
                    SendMessage(new MsgTimerStartEnd(-1));
                    if(state.ErrorException is TooManyError)
                    {
                        SendMessage(new MsgCheckFinish(state.ErrorException, true));
                    }else if(state.ErrorException is MultiInnersException)
                    {
                        SendMessage(new MsgCheckFinish(state.ErrorException, true));
                    }
                    else
                    {
                         SendMessage(new MsgCheckFinish(state.ErrorException.Message, false));
                    }
                    Provider.hideProcess = "hide";
                    return;
                }
                else
                {
                    Provider.Status = "正常";
                    // Fraction of steps done; for example, 3 of 12 gives 0.25, and the cast to int
                    // gives a rate of 25.
                    double doubleDisplayRate = state.CurrentStep * 1.0 / state.TotalStepCount * 1.0;
                    Provider.currentStep = state.CurrentStep;
                    Provider.totalStep = state.TotalStepCount;
                    Provider.processRate = (int)(doubleDisplayRate * 100);
                }
            }
            catch (Exception ex)
            {
                // A failure during polling is ignored when the message's TimeInterval is 0 or
                // less. Otherwise it is logged, shown as the status, and ends polling with a
                // failure report.
                if (msg.TimeInterval <= 0)
                    return;
                WriteLog(ex.Message, ex);
                Provider.Status = ex.Message;
                Provider.processRate = 100;
                Provider.currentStep = -1;
                Provider.hideProcess = "hide";
                SendMessage(new MsgTimerStartEnd(-1));
                SendMessage(new MsgCheckFinish(ex.Message + " 出现异常", false));
            }
        }

        private void WriteLog(string msgDetail, Exception exception)
        {
            string desc = "";
            // The log module name depends on the domain id; any domain other than the two listed
            // logs with an empty name.
            switch (Domain.Id)
            {
                case "Client_DataCheck":
                    desc = "数据批量审核";
                    break;
                case "Client_DataCal":
                    desc = "数据批量运算";
                    break;
            }
            ROLContext rolContext = Nep.Context.GetRolContext(Context);
            // TooManyError is never written to the log; other exceptions are logged as Unexpected,
            // with their stack trace as the detail.
            if (!(exception is TooManyError))
            {
                Context.LogInsideTransaction(LogUtils.NewLogInfo(
                                               LogKind.Unexpected, 
                                               msgDetail, 
                                               exception.StackTrace,
                                               rolContext.UserID, 
                                               desc));
            }
        }
    }
}
