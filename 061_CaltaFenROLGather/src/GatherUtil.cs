/*
 * Runs a node gather, or a gather over chosen children, and blocks until it ends. Each method
 * checks first, starts the job through GatherMgr, then polls the job's state once a second. When
 * the job finishes, gather errors are raised as one exception; otherwise the form ids parsed from
 * the check-error record are returned. The two methods differ only in the GatherMgr start call and
 * the child key list passed to it.
 */
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;
using System.Threading;

namespace CaltaFen.ROL.Gather {
    public class GatherUtil {


        /// <summary>
        /// 节点汇总后运行结束,返回有错误的FormId
        /// </summary>
        public static int[] ExecNodeGatherTillEnd(Nep.IContext context, string parentEntityKey,
            GatherCondition condition, string minusTableCode, string minusFieldValue, object tag) {
            CaltaFen.ROL.Gather.GatherMgr gm = new CaltaFen.ROL.Gather.GatherMgr();
            // A failed pre-check returns an empty array, the same result as a run with no errors.
            if(!gm.CheckBeforeGather(context, parentEntityKey, condition, ExecuterType.et_NodeGather))
                return new int[0];

            gm.Tag = tag;
            // The returned number identifies this run when its errors are read below.
            int i = gm.ExecNodeGather(context, parentEntityKey, condition, minusTableCode, minusFieldValue);

            JobState state = JobStateManager.GetJobState(gm.JobGuid);
            int j = 0;
            // j counts one-second waits, so polling stops after about 3600 seconds (one hour) or
            // at the first recorded exception.
            while(!state.IsFinished) {
                if(state.ErrorException != null || j++ >= 3600)
                    break;
                Thread.Sleep(1000);
            }
            if(state.ErrorException != null) {
                throw state.ErrorException;
            }
            // A timed-out job is not finished and falls through to the generic exception at the
            // end.
            if(state.IsFinished) {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                List<CheckErrorItem> ceis = GatherMgr.GetGatherErrors(context, i);
                if(ceis.Count > 0) {
                    sb.Append("部分表的汇总有误：\r\n");
                    // At most the first 10 gather errors are put in the message.
                    for(int j2 = 0; j2 < 10 && j2 < ceis.Count; j2++) {
                        CheckErrorItem cei = ceis[j2];
                        sb.AppendFormat("表单 {0}[{1}]：{2}\r\n", cei.FormTitle, cei.FormTitle, cei.ExtInfo);
                    }

                    throw new Exception(sb.ToString());
                }

                // Only the first returned string is read: "12;15" gives [12, 15]. int.Parse throws
                // on any piece that is not a number, including an empty piece left by a trailing
                // semicolon.
                List<string> errstrs = GatherCheckDao.GetCheckErrors(context, i, 3);
                if(errstrs != null && errstrs.Count > 0) {
                    string[] ss = errstrs[0].Split(';');
                    List<int> ls = new List<int>(ss.Length);
                    foreach(string s in ss) {
                        ls.Add(int.Parse(s));
                    }
                    return ls.ToArray();
                }
                return new int[0];
            }
            // Reached only when polling timed out without the job finishing or recording an
            // exception.
            throw new Exception("执行过程中发生了未知的异常，请联系管理员！");
        }

        /// <summary>
        /// 根据选择的汇总后运行结束,返回有错误的FormId。
        /// </summary>
        public static int[] ExecSelectGatherTillEnd(Nep.IContext context, string parentEntityKey, List<string> childEntityKeys,
            GatherCondition condition, string minusTableCode, string minusFieldValue, object tag) {
            CaltaFen.ROL.Gather.GatherMgr gm = new CaltaFen.ROL.Gather.GatherMgr();
            // The pre-check runs before the selected gather starts; if it fails, an empty array is
            // returned and nothing runs.
            if(!gm.CheckBeforeGather(context, parentEntityKey, condition, ExecuterType.et_NodeGather))
                return new int[0];

            gm.Tag = tag;
            // Same flow as the node gather, but only the listed child keys are gathered into the
            // parent.
            int i = gm.ExecSelectNodeGather(context, parentEntityKey, childEntityKeys, condition, minusTableCode, minusFieldValue);

            JobState state = JobStateManager.GetJobState(gm.JobGuid);
            int j = 0;
            // Same one-hour polling limit as the node gather: up to 3600 one-second waits.
            while(!state.IsFinished) {
                if(state.ErrorException != null || j++ >= 3600)
                    break;
                Thread.Sleep(1000);
            }
            if(state.ErrorException != null) {
                throw state.ErrorException;
            }
            if(state.IsFinished) {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                List<CheckErrorItem> ceis = GatherMgr.GetGatherErrors(context, i);
                if(ceis.Count > 0) {
                    sb.Append("部分表的汇总有误：\r\n");
                    for(int j2 = 0; j2 < 10 && j2 < ceis.Count; j2++) {
                        CheckErrorItem cei = ceis[j2];
                        sb.AppendFormat("表单 {0}[{1}]：{2}\r\n", cei.FormTitle, cei.FormTitle, cei.ExtInfo);
                    }
                    throw new Exception(sb.ToString());
                }

                // The form ids come from the first error string, split on semicolons as in the
                // node gather.
                List<string> errstrs = GatherCheckDao.GetCheckErrors(context, i, 3);
                if(errstrs != null && errstrs.Count > 0) {
                    string[] ss = errstrs[0].Split(';');
                    List<int> ls = new List<int>(ss.Length);
                    foreach(string s in ss) {
                        ls.Add(int.Parse(s));
                    }
                    return ls.ToArray();
                }
                return new int[0];
            }
            // Reached only after a timeout.
            throw new Exception("执行过程中发生了未知的异常，请联系管理员！");
        }

    }
}
