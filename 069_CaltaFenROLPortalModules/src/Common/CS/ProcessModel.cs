/*
 * Reports the progress of a background job and signals when the job ends. On the "ShowProcess"
 * action, it looks up the job state by the GUID in Provider["JobGuid"] and writes a step snapshot
 * to Provider["StepInfo"]. When the job has finished, it also sends a MsgCheckFinish through
 * "ProcessModel". If no state exists, the parent model's answer is reused instead. Any exception
 * is turned into a failed finish message and an error snapshot.
 */
using System;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Framework;

namespace CaltaFen.ROL.Portal.Modules.Common.CS
{
    /// <summary>
    /// 进度模型
    /// </summary>
    public class ProcessModel : Model
    {

        /// <summary>
        /// 常量
        /// </summary>
        public class ModelConst
        {
            /// <summary>
            /// 模型名称
            /// </summary>
            public const string ModelName = "ProcessNModel";

            /// <summary>
            /// 模型类型
            /// </summary>
            public const string ModelType = "ProcessTModel";
            /// <summary>
            /// 动作名称
            /// </summary>
            public const string ActionShowProcess = "ShowProcess";
        }

        /// <summary>
        /// 常量
        /// </summary>
        public class ProviderConst
        {
            /// <summary>
            /// Job编号
            /// </summary>
            public const string JobGuid = "JobGuid";
            /// <summary>
            /// 任务执行情况
            /// </summary>
            public const string StepInfo = "StepInfo";
        }

        /// <summary>
        /// Action
        /// </summary>
        /// <param name="name"></param>
        public override void Action(string name)
        {
            // Names other than "ShowProcess" do nothing.
            switch (name)
            {
                case ModelConst.ActionShowProcess:
                    ShowProcess();
                    break;

                default:
                    break;
            }
        }

        private void WriteLog(LogKind logKind, string desc, string detail, int userId, string moduleName)
        {
            // The log entry is written as part of the context's current transaction.
            Context.LogInsideTransaction(LogUtils.NewLogInfo(logKind, desc, detail, userId, moduleName));
        }

        private static int GetUserId(IContext context)
        {
            // The direct cast throws InvalidCastException if the context is not a ROLContext.
            ROLContext rolContext = (ROLContext)CaltaFen.Nep.Context.GetRolContext(context);

            return rolContext.UserID;
        }

        private void ShowProcess()
        {
            try
            {
                string jobGuid = Provider[ProviderConst.JobGuid].ToString();
                // A malformed GUID string throws FormatException here, which the catch below
                // reports as a failure.
                JobState state = JobStateManager.GetJobState(new Guid(jobGuid));

                // When there is no state for the GUID, the parent runs the same action and its
                // step info is copied as this model's answer.
                if (state == null)
                {
                    Parent.Action(ModelConst.ActionShowProcess);
                    Provider[ProviderConst.StepInfo] = Parent.Provider[ProviderConst.StepInfo];
                    return;
                }

                if (state.IsFinished)
                {
                    // A clean finish sends an empty message with the true flag.
                    if (state.ErrorException == null)
                    {
                        SendMessage("ProcessModel", new MsgCheckFinish(string.Empty, true));
                    }
                    else
                    {
                        // A TooManyError finish is sent with the true flag, like a clean finish.
                        // Every other error is sent with false.
                        if (state.ErrorException is TooManyError)
                        {
                            SendMessage("ProcessModel", new MsgCheckFinish(state.ErrorException, true));
                        }
                        else
                        {
                            SendMessage("ProcessModel", new MsgCheckFinish(state.ErrorException, false));
                        }

                        // FinishJob is called only for in-memory states that ended with an error.
                        if (state is MemJobState)
                            ((MemJobState)state).FinishJob();
                    }

                }

                // This snapshot is written on every poll. The error message takes the place of the
                // current message whenever there is an error.
                Provider[ProviderConst.StepInfo] = new ProcessStepInfo()
                {
                    HasError = state.ErrorException != null,
                    CurrentMessage = state.ErrorException == null ? state.CurrentMessage : state.ErrorException.Message,
                    CurrentStep = state.CurrentStep,
                    IsFinished = state.IsFinished,
                    TotalStepCount = state.TotalStepCount
                };
            }
            catch (Exception e)
            {
                // TooManyError is not logged, but it is still reported as a failure below.
                if (!(e is TooManyError))
                {
                    WriteLog(LogKind.ERR_PROCESS, e.Message, e.StackTrace, GetUserId(Context), Domain.Name);
                }

                SendMessage("ProcessModel", new MsgCheckFinish(e, false));
                // The error snapshot has no message or step counts.
                Provider[ProviderConst.StepInfo] = new ProcessStepInfo()
                {
                    HasError = true,
                    CurrentMessage = null
                };
            }
        }
    }
}
