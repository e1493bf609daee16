/*
 * Runs a scheduled Excel import and reports its outcome through the system log. GetParameter loads
 * the task's ImportExcelPara settings by plan task id. Run expects an IList whose element 0 is
 * those settings and whose element 1 is combined with PlanTaskId into a log module key. When
 * FtpInfo.Ip is set, Run downloads files first and imports them; otherwise it imports from the
 * settings alone. Info messages are logged as monitoring entries, and error messages become an
 * exception that is logged as a report entry and rethrown. GetRunLog rebuilds the same key to read
 * those entries back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CaltaFen.ROL.TaskSetting;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Portal.Modules.ImportFromExcel.PlanTask
{
    public class ImportFormExcelPlanTaskInterfaceImplement : IExecutePlanTask
    {
        /// <summary>
        /// The settings come back as object so the scheduler can hand them to Run inside its
        /// parameter list.
        /// </summary>
        public object GetParameter(int planTaskId)
        {
            CommonMethod method = new CommonMethod();
            ImportExcelPara para = method.GetTaskTypeSetInfo<ImportExcelPara>(planTaskId);

            return para;
        }
        public void Run(object o)
        {
            if (o == null)
            {
                throw new Exception("传入参数有误。");
            }

            // If o is not an IList, the cast throws. Element 0 must be an ImportExcelPara. Element
            // 1 is read for every log key, so the list needs at least two items once the import
            // starts.
            IList jobParameters = (IList)o;
            ImportExcelPara para = (ImportExcelPara)jobParameters[0];
            // A null settings entry ends the run quietly, without any log entry.
            if (para == null)
            {
                return;
            }

            List<string> errors = new List<string>();
            List<string> info = new List<string>();

            IContext imContext = AppUtils.CurrentContext;

            // A non-null FTP IP selects download mode. Otherwise Import(para) runs without a file
            // list.
            if (para.FtpInfo.Ip != null)
            {
                try
                {
                    List<string> fileNames = ImportExcelManager.DownloadExcel(para.FtpInfo);

                    // An empty download is not an error: it only writes a monitoring entry saying
                    // no file was found.
                    if (fileNames.Count != 0)
                    {
                        // The result must hold both "error" and "info" keys. A missing key throws,
                        // and the catch below logs and rethrows that exception.
                        Dictionary<string, List<string>> result = ImportExcelManager.Import(para, fileNames);
                        errors = result["error"];
                        info = result["info"];

                        //记录导入日志
                        if (info != null && info.Count != 0)
                        {
                            StringBuilder sb = new StringBuilder();
                            foreach (string s in info)
                            {
                                // Messages are joined with a trailing space each, so ["a","b"]
                                // becomes "a b ".
                                sb.Append(s).Append(" ");
                            }

                            // The module key has the form "{element1}_{PlanTaskId}_Excel自动导入". For
                            // example, "X" and 5 give "X_5_Excel自动导入". GetRunLog searches on this
                            // same format.
                            imContext.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.OperateMonitoring, "Excel自动导入", sb.ToString(), Context.GetRolContext(imContext).UserID, string.Format("{0}_{1}_Excel自动导入", jobParameters[1], para.PlanTaskId)));
                        }

                        if (errors != null && errors.Count != 0)
                        {
                            StringBuilder sb2 = new StringBuilder();
                            foreach (string s in errors)
                            {
                                sb2.Append(s).Append(" ");
                            }
                            // Info is logged before errors are raised, so successful messages are
                            // kept even when the run then fails.
                            throw new Exception(sb2.ToString());
                        }
                    }
                    else
                    {
                        imContext.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.OperateMonitoring, "Excel自动导入", "没有找到要导入的Excel文件！", Context.GetRolContext(imContext).UserID, string.Format("{0}_{1}_Excel自动导入", jobParameters[1], para.PlanTaskId)));
                    }
                }
                catch (Exception ex)
                {
                    imContext.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.OperateReport, "Excel自动导入", ex.Message, Context.GetRolContext(imContext).UserID, string.Format("{0}_{1}_Excel自动导入", jobParameters[1], para.PlanTaskId)));
                    // After the failure is logged, it is rethrown so the scheduler still sees the
                    // run fail.
                    throw ex;
                }
            }
            else
            {
                try
                {
                    // This branch follows the same logging and error flow as the FTP branch, minus
                    // the download.
                    Dictionary<string, List<string>> result = ImportExcelManager.Import(para);
                    errors = result["error"];
                    info = result["info"];

                    //记录导入日志
                    if (info != null && info.Count != 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (string s in info)
                        {
                            sb.Append(s).Append(" ");
                        }
                        imContext.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.OperateMonitoring, "Excel自动导入", sb.ToString(), Context.GetRolContext(imContext).UserID, string.Format("{0}_{1}_Excel自动导入", jobParameters[1], para.PlanTaskId)));
                    }

                    if (errors != null && errors.Count != 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (string s in errors)
                        {
                            sb.Append(s).Append(" ");
                        }
                        throw new Exception(sb.ToString());
                    }
                }
                catch (Exception ex)
                {
                    imContext.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.OperateReport, "Excel自动导入", ex.Message, Context.GetRolContext(imContext).UserID, string.Format("{0}_{1}_Excel自动导入", jobParameters[1], para.PlanTaskId)));
                    throw ex;
                }
            }
        }
        public string GetRunLog(object o)
        {
            if (o == null)
            {
                throw new Exception("传入参数有误。");
            }

            IList jobParameters = (IList)o;
            // Fewer than two elements throws. Exactly two or more builds the key.
            if (jobParameters.Count >= 2)
            {//根据参数得到日志信息

                LogCondition condition = new LogCondition();
                condition.LogType = "Action";
                // Here element 0 takes the PlanTaskId slot of the key. The caller therefore passes
                // the task id first, not the settings object that Run receives.
                condition.ParentModule = string.Format("{0}_{1}_Excel自动导入", jobParameters[1], jobParameters[0]);
                IList<ISystemLog> logs = SystemLogManagerFactory.NewInstance().FindLogsByCondition(condition, 0, "export", false);

                if (logs != null)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (var log in logs)
                    {
                        // Entries are concatenated with no separator. A null result falls through
                        // to an empty string.
                        sb.Append(log.Information);
                    }
                    return sb.ToString();
                }
            }
            else
            {
                throw new Exception("传入参数个数有误。");
            }

            return string.Empty;
        }
    }
}
