/*
 * Builds LogInfo records filled with the caller's data, the client address and the current local
 * time. The task overload first builds the basic record and then adds the task and data area, so
 * every setter check in LogInfo applies and can throw from here.
 */
using System;
using System.Web;
using CaltaFen.Nep.SAL;

namespace CaltaFen.ROL.Definitions
{
    public static class LogUtils
    {
        public static LogInfo NewLogInfo(LogKind logKind, string message, string detail,
            int userId, string moduleName, int taskId, string dataAreaCode = null)
        {
            LogInfo result = NewLogInfo(logKind, message, detail, userId, moduleName);

            result.CurrentTask = taskId.ToString();
            // A null data area code is stored as an empty string by the setter.
            result.CurrentDataArea = dataAreaCode;
            return result;
        }

        public static LogInfo NewLogInfo(LogKind logKind, string message, string detail,
            int userId, string moduleName)
        {
            LogInfo logInfo = new LogInfo();

            logInfo.LogType = logKind.ToString();
            logInfo.LogDetail = message ?? "";
            logInfo.ParentModule = moduleName;
            logInfo.OperateUser = userId.ToString();

            logInfo.ComputerName = String.Empty;
            try
            {
                // Within a web request the client address comes from the request; elsewhere it
                // comes from the "ClientIPAddress" call-context slot, or stays empty.
                if (HttpContext.Current != null && HttpContext.Current.Request != null)
                {
                    logInfo.ComputerName = HttpContext.Current.Request.UserHostAddress;
                }
                else
                {
                    string modualAddress = System.Runtime.Remoting.Messaging.CallContext.GetData("ClientIPAddress") == null ? string.Empty : System.Runtime.Remoting.Messaging.CallContext.GetData("ClientIPAddress").ToString();
                    logInfo.ComputerName = modualAddress;
                }
            }
            catch (Exception ex)
            {
                // Any other exception, including a setter rejecting an address over 300
                // characters, leaves ComputerName as the empty string set above.
                if (ex is HttpException)
                    logInfo.ComputerName = "127.0.0.1";
            }
            if (logInfo.ComputerName == "::1")
                logInfo.ComputerName = "127.0.0.1";

            logInfo.OperatorTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            logInfo.Information = detail ?? "";
            logInfo.filtertag = "0";

            return logInfo;
        }
    }
}
