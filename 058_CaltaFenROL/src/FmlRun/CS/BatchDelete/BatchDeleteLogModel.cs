/*
 * Handles the log page's refresh action by passing the stored log path to
 * BatchDeleteLogConst.UpdateLog and copying the returned text into the TxtLog slot. The alert slot
 * is written only when UpdateLog produced a message, so a refresh that brings none does not clear
 * an earlier alert.
 */
using System;
using CaltaFen.ROL.UI.Core;

namespace CaltaFen.ROL.FmlRun.CS.BatchDelete {
    public class BatchDeleteLogModel : Model {
        public override void Action(string name) {
            switch (name) {
                case BatchDeleteLogConst.ActionUpdateLog:
                    string alertMessage = string.Empty;
                    string logMessage = string.Empty;
                    string logPath = Provider[BatchDeleteLogConst.LogPath].ToString();
                    BatchDeleteLogConst.UpdateLog(logPath, ref alertMessage, out logMessage);
                    if (!string.IsNullOrEmpty(alertMessage)) {
                        Provider[BatchDeleteLogConst.AlertMessage] = alertMessage;
                    }
                    Provider[BatchDeleteLogConst.TxtLog] = logMessage;
                    break;
            }
        }
    }
}
