/*
 * Turns the stored log entries of one synchronization record into a single display string. The
 * page puts a record id in the Provider under SynchRecordId and calls Action with one of the two
 * action names from SynchLogConst. The model then fetches the entries and writes the text to
 * LogInfo, or writes a failure text to AlertMsg. Both actions share the same keys and output
 * format; they differ only in which GetLog overload they call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaltaFen.ROL.UI.Core;

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy.CS
{
    /// <summary>
    /// 同步日志入口
    /// </summary>
    public class SynchLogConst
    {
        public const string ModelName = "ModelNSynchLog";
        public const string ModelType = "ModelTSynchLog";

        /// <summary>
        /// 同步日志的Id
        /// </summary>
        public const string SynchRecordId = "SynchRecordId";
        /// <summary>
        /// 日志信息
        /// </summary>
        public const string LogInfo = "LogInfo";
        /// <summary>
        /// 提示信息
        /// </summary>
        public const string AlertMsg = "AlertMsg";

        public const string ActionGetAllLogs = "GetAllLogs";
        public const string ActionGetErrorLogs = "GetErrorLogs";
    }

    public class SynchLogModel : Model
    {
        public override void Action(string name)
        {
            // Names other than the two log actions are ignored, and the Provider is left
            // unchanged.
            switch (name)
            {
                case SynchLogConst.ActionGetAllLogs:
                    GetAllLogs();
                    break;
                case SynchLogConst.ActionGetErrorLogs:
                    GetErrorLogs();
                    break;
                default:
                    break;
            }
        }

        private void GetAllLogs()
        {
            // A missing or empty record id ends the call without writing LogInfo or AlertMsg, so
            // the page keeps whatever it showed before.
            if (Provider[SynchLogConst.SynchRecordId] == null || string.IsNullOrEmpty(Provider[SynchLogConst.SynchRecordId].ToString()))
            {
                return;
            }

            string synchRecordId = Provider[SynchLogConst.SynchRecordId].ToString();
            try
            {
                System.Collections.IList logs = new System.Collections.ArrayList();
                // GetLog fills the passed list. Items in it that are not SynchLog are skipped
                // below instead of failing the cast.
                CaltaFen.ROL.MultiStageDeploy.MSDManagerFactory.GetDataManageInstance().LogManager.GetLog(synchRecordId, logs);

                StringBuilder sbAllLogs = new StringBuilder();
                foreach (var log in logs)
                {
                    CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchLog synchLog = log as CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchLog;
                    if (synchLog != null)
                    {
                        // Each entry becomes one line: the timestamp in yyyy-MM-dd HH:mm:ss form,
                        // a full-width colon, then the Info text. The second AppendLine adds an
                        // empty line, so entries are separated by a blank row.
                        sbAllLogs.AppendLine(string.Format("{0}：{1}", synchLog.Date.ToString("yyyy-MM-dd HH:mm:ss"), synchLog.Info)).AppendLine();
                    }
                }

                Provider[SynchLogConst.LogInfo] = sbAllLogs.ToString();
            }
            catch (Exception e)
            {
                // On any exception LogInfo is not written. The exception message goes to AlertMsg
                // behind a Chinese prefix saying the log fetch failed.
                Provider[SynchLogConst.AlertMsg] = string.Format("获取同步日志信息出错，出错原因：{0}", e.Message);
            }
        }

        private void GetErrorLogs()
        {
            if (Provider[SynchLogConst.SynchRecordId] == null || string.IsNullOrEmpty(Provider[SynchLogConst.SynchRecordId].ToString()))
            {
                return;
            }

            string synchRecordId = Provider[SynchLogConst.SynchRecordId].ToString();

            try
            {
                System.Collections.IList logs = new System.Collections.ArrayList();
                // The extra true argument selects the error-only GetLog overload; the formatting
                // and error handling after it match GetAllLogs.
                CaltaFen.ROL.MultiStageDeploy.MSDManagerFactory.GetDataManageInstance().LogManager.GetLog(synchRecordId, true, logs);
                StringBuilder sbErrorLogs = new StringBuilder();
                foreach (var log in logs)
                {
                    CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchLog synchLog = log as CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchLog;
                    if (synchLog != null)
                    {
                        sbErrorLogs.AppendLine(string.Format("{0}：{1}", synchLog.Date.ToString("yyyy-MM-dd HH:mm:ss"), synchLog.Info)).AppendLine();
                    }
                }

                Provider[SynchLogConst.LogInfo] = sbErrorLogs.ToString();
            }
            catch (Exception e)
            {
                Provider[SynchLogConst.AlertMsg] = string.Format("获取同步日志信息出错，出错原因：{0}", e.Message);
            }
        }
    }

}
