/*
 * Serves a progress and download view for one batch export, identified by a Guid read from
 * Provider["Order"]. Action sends "UpdateLog", "DownloadData" and "DownloadLog" to their handlers.
 * Each handler parses the Guid and asks ExportState for the progress text, the result file path or
 * the log file path. ExportData then reads the chosen file into Provider["ExportData"] as a byte
 * array. UpdateLog also loads the result file once ExportState reports the export finished.
 */
using System;
using System.IO;
using CaltaFen.ROL.Export;
using CaltaFen.ROL.UI.Core;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.CS
{
    public class BatchExportExcelLogModel : Model
    {
        /// <summary>
        /// Names not listed in the switch are ignored.
        /// </summary>
        public override void Action(string name)
        {
            switch (name)
            {
                case "UpdateLog":
                    UpdateLog();
                    break;
                case "DownloadData":
                    DownloadData();
                    break;
                case "DownloadLog":
                    DownloadLog();
                    break;
            }
        }

        private void UpdateLog()
        {
            try
            {
                string order = Provider["Order"].ToString(); //请求的唯一指令号，用来对应日志记录，不可为空

                // new Guid throws if Order is not Guid text; the catch below replaces this and any
                // other failure with one generic retry message.
                var guid = new Guid(order);

                Provider["TxtLog"] = ExportState.QueryExportMessage(guid);
                bool isFinished = ExportState.IsExportFinished(guid);
                if (isFinished)
                {
                    Provider["IsFinished"] = true;
                    Provider["AlertMessage"] = "批量导出已完成。";

                    DownloadDataFile(guid);
                }
            }
            catch (Exception)
            {
                throw new Exception("读取日志出现错误，请点击更新！");
            }
        }

        private void DownloadDataFile(Guid guid)
        {
            string filePath;
            string fileName;
            ExportState.GetDownLoadInfo(guid, out filePath, out fileName);
            ExportData(filePath);
        }

        private void ExportData(string filePath)
        {
            try
            {
                // FileShare.ReadWrite lets the file be opened while another handle still has it
                // open for writing.
                var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                var fileByte = new byte[fs.Length];
                fs.Read(fileByte, 0, fileByte.Length);
                fs.Close();
                // Any failure while reading leaves Provider["ExportData"] as it was.
                Provider["ExportData"] = fileByte;
            }
            catch (Exception)
            {
            }
        }

        private void DownloadData()
        {
            string order = Provider["Order"].ToString(); //请求的唯一指令号，用来对应日志记录，不可为空
            var guid = new Guid(order);

            DownloadDataFile(guid);
        }

        private void DownloadLog()
        {
            string order = Provider["Order"].ToString(); //请求的唯一指令号，用来对应日志记录，不可为空
            var guid = new Guid(order);

            string filePath = ExportState.GetLogFilePath(guid);
            ExportData(filePath);
        }
    }
}
