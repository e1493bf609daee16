/*
 * Converts dat files to Excel by launching an external converter process on a worker thread and
 * waiting for it with a time limit scaled to the data size. ExportDatToExcel and ExportDatsToExcel
 * follow the same path. They compute the timeout from the folder size, register an ExportJobState,
 * start ThreadToExportDatToExcel with a parameter object, and block on the shared AutoResetEvent.
 * The worker starts the process, kills it if it outlives its timeout, records any message in the
 * job state and signals the event. The caller then judges success from the wait, that message and
 * whether the Excel file exists, and extends any failure text with an ErrFile.Txt found next to
 * the data folder.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using com.miletra.grid;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Export
{
    /// <summary>
    /// DefaultExport的接口类
    /// </summary>
    public class Export : IExport
    {
        /// <summary>
        /// Replaced by each export call before its worker starts and set by that worker when it
        /// finishes, so export calls on one instance must not overlap.
        /// </summary>
        AutoResetEvent resetEvent;

        /// <summary>
        /// 构造函数
        /// </summary>
        public Export()
        {
        }

        /// <summary>
        /// 保存为Dat文件
        /// </summary>
        /// <param name="gridData">需要保存的GridData</param>
        /// <param name="datAddress">保存的地址</param>
        public string SaveAsDatFile(GridData gridData, string datAddress)
        {
            // Returns null rather than throwing when the save left no file at datAddress.
            gridData.saveToFile(datAddress);
            if (!File.Exists(datAddress))
            {
                return null;
            }
            return datAddress;
        }

        /// <summary>
        /// 追加后台工具的错误信息,信息从固定文件中获取
        /// </summary>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="datFileAddress">文件地址</param>
        private void AddToolErrorMsg(ref string errorMsg, string datFileAddress)
        {
            try
            {
                // The address is treated as a directory and ErrFile.Txt is looked for in its
                // parent: for a dat folder X, the file read is ErrFile.Txt in X's parent
                // directory.
                var di = new DirectoryInfo(datFileAddress);
                var diPar = di.Parent;
                if (diPar == null)
                {
                    return;
                }
                var toolErrorPath = Path.Combine(diPar.FullName, "ErrFile.Txt");
                if (!File.Exists(toolErrorPath))
                {
                    return;
                }
                // Read with the system default encoding; line breaks are flattened so the appended
                // text stays on one line.
                var toolErrorMsg = File.ReadAllText(toolErrorPath, Encoding.Default);
                if (!string.IsNullOrEmpty(toolErrorMsg))
                {
                    errorMsg +=
                        " 后台工具提示错误：" +
                        toolErrorMsg.Replace("\r", " ").Replace("\n", " ") +
                        " ，可能原因为Grid表格生成有误！";
                }
            }
            catch (Exception)//不必判断哪里出的错误，只要出错，说明不是后台程序提示的错误
            {
                // Any failure while reading leaves errorMsg unchanged, so the caller's own message
                // is kept.
                return;//不输出任何错误
            }
        }

        /// <summary>
        /// 将Dat文件导出Excel文件
        /// </summary>
        /// <param name="datFileAddress">Dat文件地址</param>
        /// <param name="excelFileAddress">Excel文件地址</param>
        /// <param name="commandAddress">外围工具地址</param>
        /// <param name="fileName">文件名称</param>
        /// <param name="errorMsg">错误信息</param>
        /// <returns>如果导出成功返回true</returns>
        public bool ExportDatToExcel(string datFileAddress, string excelFileAddress, string commandAddress, string fileName,
            bool isExportBackColor, bool isExportFormStyle, out string errorMsg)
        {
            try
            {
                errorMsg = string.Empty;
                // Stored in a field because the worker thread reads it to limit its own wait on
                // the process.
                _timeOutExportDat = GetTimeOut(datFileAddress);

                Thread td = new Thread(ThreadToExportDatToExcel);
                var jobState = new ExportJobState(System.Guid.NewGuid(), "导出" + fileName, td);
                // Registered before the thread starts so the job appears in JobStateManager for
                // the whole run.
                JobStateManager.AddJobState(jobState);

                var parameter = new ThreadToExportDatToExcelParameter(
                    datFileAddress, excelFileAddress, commandAddress,
                    jobState, isExportBackColor, isExportFormStyle);
                // False makes the worker use _timeOutExportDat, the value just computed.
                parameter.IsExchangeMultiData = false;
                // Created before Start so the worker signals this call's event and not one left
                // from an earlier call.
                resetEvent = new AutoResetEvent(false);
                td.Start(parameter);

                // The outer wait is 6 seconds longer than the worker's process wait. For a folder
                // under 1 MB the worker waits 300 s and this call waits 306000 ms.
                var waitTime = _timeOutExportDat * 1000 + 6000;
                if (!resetEvent.WaitOne(waitTime))
                {
                    errorMsg = "导出超时，等待时间为：" + waitTime;
                    //追加后台工具错误信息
                    AddToolErrorMsg(ref errorMsg, datFileAddress);
                    return false;
                }
                // CurrentMessage is set only on the worker's timeout and exception paths; an empty
                // message counts as success here.
                if (!string.IsNullOrEmpty(jobState.CurrentMessage))
                {
                    errorMsg = "导出出错，信息为：" + jobState.CurrentMessage;
                    AddToolErrorMsg(ref errorMsg, datFileAddress);
                    return false;
                }
                // The converter's exit code is never read; success is judged by the Excel file
                // existing.
                bool returnVal = File.Exists(excelFileAddress);
                if (returnVal)
                {
                    return returnVal;
                }
                else
                {
                    errorMsg = "Excel文件不存在";
                    //追加后台工具错误信息
                    AddToolErrorMsg(ref errorMsg, datFileAddress);
                    return false;
                }
            }
            catch (Exception e)
            {
                // Failures before or during thread start, such as job registration, end here with
                // the exception's message.
                errorMsg = "调用导出后台进程出错：" + e.Message;
                //追加后台工具错误信息
                AddToolErrorMsg(ref errorMsg, datFileAddress);
                return false;
            }
        }

        /// <summary>
        /// 导出dat文件为excel文件
        /// </summary>
        /// <param name="datsDiretoryAddress">dat文件存放文件夹地址</param>
        /// <param name="excelFileAddress">目标excel文件存放地址</param>
        /// <param name="commandAddress">外部转换exe的命令行参数</param>
        /// <param name="fileName">文件名</param>
        /// <param name="isExportBackColor">是否导出背景色</param>
        /// <param name="isExportFormStyle">是否导出表单格式</param>
        /// <param name="errMsg">异常情况返回异常信息，正常导出排除警告，返回Null</param>
        public bool ExportDatsToExcel(string datsDiretoryAddress, string excelFileAddress, string commandAddress, string fileName,
            bool isExportBackColor, bool isExportFormStyle, out string errMsg)
        {
            try
            {
                errMsg = string.Empty;
                _timeOutExportDats = GetTimeOut(datsDiretoryAddress);
                Thread td = new Thread(ThreadToExportDatToExcel);
                var jobState = new ExportJobState(System.Guid.NewGuid(), "导出" + fileName, td);
                JobStateManager.AddJobState(jobState);

                var parameter = new ThreadToExportDatToExcelParameter(
                    datsDiretoryAddress, excelFileAddress, commandAddress,
                    jobState, isExportBackColor, isExportFormStyle);
                // True makes the worker use _timeOutExportDats.
                parameter.IsExchangeMultiData = true;
                resetEvent = new AutoResetEvent(false);
                td.Start(parameter);

                var waitTime = _timeOutExportDats * 1000 + 6000;
                if (!resetEvent.WaitOne(waitTime))
                {
                    errMsg = "导出超时，等待时间为：" + waitTime;//超时最为导出出错
                    //追加后台工具错误信息
                    AddToolErrorMsg(ref errMsg, datsDiretoryAddress);
                    return false;
                }
                if (!string.IsNullOrEmpty(jobState.CurrentMessage))//导出出错处理
                {
                    errMsg = "导出出错，信息为：" + jobState.CurrentMessage;
                    //追加后台工具错误信息
                    AddToolErrorMsg(ref errMsg, datsDiretoryAddress);
                    return false;
                }
                // The tool's error file is appended even on success, so a true result can come
                // with a non-empty errMsg carrying warnings.
                bool returnVal = File.Exists(excelFileAddress);
                if (returnVal)
                {
                    //追加后台工具错误信息
                    AddToolErrorMsg(ref errMsg, datsDiretoryAddress);
                    return true;
                }
                else
                {
                    errMsg = "Excel文件不存在";
                    //追加后台工具错误信息
                    AddToolErrorMsg(ref errMsg, datsDiretoryAddress);
                    return false;
                }
            }
            catch (Exception e)
            {
                //出错打印日志
                AppUtils.LogOutsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.SYSTEM_ERROR, "Excel导出出错，信息为：" + e.Message, e.StackTrace, -1, "Excel导出线程错误"));
                //调用后台导出
                errMsg = "调用后台导出进程出错，信息为：" + e.Message;
                //追加后台工具错误信息
                AddToolErrorMsg(ref errMsg, datsDiretoryAddress);
                return false;
            }
        }

        /// <summary>
        /// 获取超时时间
        /// </summary>
        /// <param name="dataDirectory">Dat存放路径</param>
        /// <returns>超过时间</returns>
        private int GetTimeOut(string dataDirectory)
        {
            // Allows 5 minutes per whole MB of data, with a minimum of one MB. For example, 250 MB
            // gives 250*300 = 75000 s, while anything under 1 MB rounds down to 0, is raised to 1,
            // and gives 300 s. If measuring fails, 1800 s is used.
            int result = 1800;
            try
            {
                long dataLength = GetDirectoryLength(dataDirectory);
                long length = dataLength / 1048576;
                length = length == 0 ? 1 : length;
                result = (int)length * 5 * 60;
            }
            catch (Exception)
            {
                result = 1800;
            }
            return result;
        }

        /// <summary>
        /// 获取文件夹的大小
        /// </summary>
        /// <param name="dirPath">文件家路径</param>
        /// <returns>long值</returns>
        public static long GetDirectoryLength(string dirPath)
        {
            // A missing folder, or a path that names a file, counts as 0 bytes, which GetTimeOut
            // turns into the one-MB minimum.
            if (!Directory.Exists(dirPath))
            {
                return 0;
            }

            long len = 0;
            DirectoryInfo di = new DirectoryInfo(dirPath);
            //先获取文件夹下的所有文件
            foreach (FileInfo fi in di.GetFiles())
            {
                len += fi.Length;
            }
            //再累加该文件夹下的所有子文件夹
            DirectoryInfo[] dis = di.GetDirectories();
            if (dis.Length > 0)
            {
                for (int i = 0; i < dis.Length; i++)
                {
                    // Recurses into each subfolder, so the size covers the whole tree.
                    len += GetDirectoryLength(dis[i].FullName);
                }
            }
            return len;
        }

        public bool IsExportBackGroud { get; set; }
        /// <summary>
        /// Initial values only; GetTimeOut overwrites the matching field at the start of each
        /// export.
        /// </summary>
        private int _timeOutExportDats = 30 * 60;
        private int _timeOutExportDat = 5 * 60;
        /// <summary>
        /// 执行外部程序的方法
        /// </summary>
        /// <param name="parameter">信息的对象</param>
        private void ThreadToExportDatToExcel(object parameter)
        {
            StringBuilder errorMsg = new StringBuilder();
            try
            {
                using (var excelProcess = new System.Diagnostics.Process())
                {
                    var isExchangeMultiData = ((ThreadToExportDatToExcelParameter)parameter).IsExchangeMultiData;
                    // Picks the timeout stored by the export that started this thread; the value
                    // is in seconds and is converted to milliseconds below.
                    int timeOut = isExchangeMultiData ? _timeOutExportDats : _timeOutExportDat;
                    var exportBackGroudStr = ((ThreadToExportDatToExcelParameter)parameter).IsExportBackGroud ? 1 : 0;
                    var exportFormStyle = ((ThreadToExportDatToExcelParameter)parameter).IsExportFormStyle ? 1 : 0;
                    excelProcess.StartInfo.FileName = ((ThreadToExportDatToExcelParameter)parameter).CommandAddress;
                    // The converter gets four quoted arguments in this order: data path, Excel
                    // path, form-style flag, background-color flag. For example, "<dat>" "<xls>"
                    // "1" "0" means form style on and background color off.
                    excelProcess.StartInfo.Arguments = string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\"",
                        ((ThreadToExportDatToExcelParameter)parameter).DatFileAddress,
                        ((ThreadToExportDatToExcelParameter)parameter).ExcelFileAddress,
                        exportFormStyle,
                        exportBackGroudStr);
                    excelProcess.StartInfo.UseShellExecute = true;
                    excelProcess.StartInfo.RedirectStandardInput = false;
                    excelProcess.StartInfo.RedirectStandardOutput = false;
                    excelProcess.StartInfo.RedirectStandardError = false;
                    excelProcess.StartInfo.CreateNoWindow = true;
                    excelProcess.Start();


                    // A normal exit only marks the job finished and leaves CurrentMessage empty.
                    // If the wait fails after the process has already exited, errorMsg stays
                    // empty, so the empty CurrentMessage written below is not treated as an error
                    // by the caller.
                    if (excelProcess.WaitForExit(timeOut * 1000))
                    {
                        ((ExportJobState)((ThreadToExportDatToExcelParameter)parameter).State).IsFinished = true;
                    }
                    else
                    {
                        //等待结束方法失败
                        //进入此处，有两种可能：结束前进程退出，结束方法超时
                        if (!excelProcess.HasExited)
                        {
                            try
                            {
                                // Kill is followed by a 10-second wait so the message records
                                // whether termination completed.
                                excelProcess.Kill();
                                if (excelProcess.WaitForExit(10000))
                                {
                                    errorMsg.Append("异常退出，正常结束调用程序！");
                                }
                                else
                                {
                                    errorMsg.Append("异常退出，调用程序结束超时！");
                                }
                            }
                            catch (Exception eKp)
                            {
                                errorMsg.Append("异常退出，异常结束程序，").Append(eKp.Message);
                            }
                        }
                        ((ExportJobState)((ThreadToExportDatToExcelParameter)parameter).State).IsFinished = true;
                        ((ExportJobState)((ThreadToExportDatToExcelParameter)parameter).State).CurrentMessage = errorMsg.ToString();
                    }
                    // Signalled only after the job state is updated, so the waiting caller reads
                    // the final state.
                    resetEvent.Set();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // Logging and the state update are wrapped in their own try so that a failure
                    // there cannot stop the event from being set.
                    AppUtils.LogOutsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.SYSTEM_ERROR, "Excel导出出错，信息为：" + ex.Message, ex.StackTrace, -1, "Excel导出线程错误"));
                    ((ExportJobState)((ThreadToExportDatToExcelParameter)parameter).State).IsFinished = true;
                    ((ExportJobState)((ThreadToExportDatToExcelParameter)parameter).State).CurrentMessage = "导出线程启动失败：" + ex.Message;
                }
                catch (Exception) { }
                resetEvent.Set();
            }
        }
    }

    /// <summary>
    /// 线程参数类
    /// </summary>
    public class ThreadToExportDatToExcelParameter
    {
        /// <summary>
        /// Dat文件地址
        /// </summary>
        public string DatFileAddress { get; set; }

        /// <summary>
        /// Excel文件地址
        /// </summary>
        public string ExcelFileAddress { get; set; }

        /// <summary>
        /// 转换Excel工具地址
        /// </summary>
        public string CommandAddress { get; set; }

        /// <summary>
        /// 状态类
        /// </summary>
        public JobState State { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMsg { get; set; }

        /// <summary>
        /// 是否导出背景色
        /// </summary>
        public bool IsExportBackGroud { get; set; }

        /// <summary>
        /// 是否导出表单格式
        /// </summary>
        public bool IsExportFormStyle { get; set; }

        /// <summary>
        /// 调用多个Dat文件的标识
        /// </summary>
        public bool IsExchangeMultiData { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="datFileAddress">Dat文件地址</param>
        /// <param name="excelFileAddress">Excel文件地址</param>
        /// <param name="commandAddress">转换Excel工具地址</param>
        /// <param name="state">状态类</param>
        /// <param name="isExportBackGroud">是否导出背景色</param>
        /// <param name="isExportFormStyle">是否导出表单格式</param>
        public ThreadToExportDatToExcelParameter(string datFileAddress, string excelFileAddress,string commandAddress, JobState state,
            bool isExportBackGroud, bool isExportFormStyle)
        {
            // Only these six are set here; IsExchangeMultiData stays false until the caller sets
            // it.
            DatFileAddress = datFileAddress;
            ExcelFileAddress = excelFileAddress;
            CommandAddress = commandAddress;
            State = state;
            IsExportBackGroud = isExportBackGroud;
            IsExportFormStyle = isExportFormStyle;
        }
    }
}
