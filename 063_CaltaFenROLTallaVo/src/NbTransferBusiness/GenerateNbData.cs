/*
 * Has the external nb program produce the data files for an upload, then checks the result.
 * GetDataFile sends an Up task message and polls the credential's job state for up to the caller's
 * timeout. It then reads the nb error log, requires at least one .txt file in the upload temp
 * folder, and runs a character conversion on the upload data folder. Errors found in the log are
 * raised as log entries through RecordLog and do not stop the run. A timeout, an unfinished job,
 * an empty message or no .txt files each throw TaltalixException. SetModules should be called
 * first so that log entries carry a module name.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataTransfer;
using CaltaFen.ROL.TallaVo.Common;
using CaltaFen.ROL.TallaVo.DownLoad;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme;
using CaltaFen.ROL.TallaVo.Queue;
using System;
using System.IO;

namespace CaltaFen.ROL.TallaVo.NbTransferBusiness
{
    public class GenerateNbData
    {
        private readonly string _period;
        private readonly TaltalixSchemeBaseInfo _taltalixScheme;
        private readonly string _nbTaskPath;
        private readonly string _transTaskPath;
        /// <summary>
        /// This is fixed at construction, unlike in GenerateClientXml where a setter changes it; it
        /// is passed in the message as the XML flag.
        /// </summary>
        private readonly bool _isUseXml;
        private readonly string _credential;
        public event RecordLogInfo RecordLog;
        private string _moduleName;

        private void Log(LogInfoForShow logInfo)
        {
            // Entries are dropped when nothing is subscribed to RecordLog.
            if (RecordLog != null)
            {
                RecordLog(this, logInfo);
            }
        }

        internal GenerateNbData(string credential, string period, TaltalixSchemeBaseInfo taltalixScheme, string nbTaskPath, string transTaskPath,bool isUseXml)
        {
            _credential = credential;
            _period = period;
            _taltalixScheme = taltalixScheme;
            _nbTaskPath = nbTaskPath;
            _transTaskPath = transTaskPath;
            _isUseXml = isUseXml;
        }
        public void SetModules(string modules)
        {
            _moduleName = modules;
        }
        /// <summary> 生成文本数据
        /// </summary>
        /// <param name="rolContext"></param>
        /// <param name="upLoadOutTime"> </param>
        public void GetDataFile(IContext rolContext, int upLoadOutTime)
        {
            DateTime startTime = DateTime.Now;
            string sendMessageString = TaltalixNbExeManager.GetSendMessageString(_credential, _taltalixScheme.NbTransScript, _nbTaskPath,
                _transTaskPath, _period, _isUseXml, Context.GetRolContext(rolContext).UserName, TaltalixDownConst.TaltalixTaskType.Up);

            if (string.IsNullOrEmpty(sendMessageString))
            {
                throw new TaltalixException("传送的参数为空，请重试！");
            }

            //发送消息
            TaltalixNbExeFactory.SendMessage(TaltalixDownConst.TaltalixTaskType.Up, sendMessageString);

            var jobState = new TaltalixTaskJobState(DateTime.Now);

            var state = new TaskJobState(_credential, jobState);
            //循环获取任务状态
            var jGroup = new TaltalixTaskManager();
            // upLoadOutTime is passed straight through as the polling limit, so it uses the same
            // unit as the 600000 that GenerateClientXml passes for ten minutes.
            jGroup.LoopQueryStatus(state, upLoadOutTime);

            if (jGroup.IsOutTime)
            {
                throw new TaltalixException("等待时间过长，获取数据文件失败，请重试！");
            }
            if (!jobState.IsFinished)
            {
                string errorInfo = "获取任务数据文件失败！原因为：" + jobState.CurrentMessage + "！";
                throw new TaltalixException(errorInfo);
            }

            // This runs only after a finished job; any errors it finds are only logged, so the run
            // goes on to the file check below.
            ReadGenerateDataError(_credential,rolContext);
            //查看txt文件是否为空，如果为空，提示没有生成数据文件
            //获取文件夹中文件的个数
            int length = Directory.GetFiles(TaltalixDownConst.GetTaltalixUpTempFolderByOrder(_credential), "*.txt").Length;
            if (length == 0)
            {
                throw new TaltalixException("jio中没有生成任何数据文件，请检查jio文件！");
            }
            // The conversion runs on the data folder, not on the temp folder counted above, with
            // null passed as its second argument.
            TaltalixTransfer.ConvertCharacter(TaltalixDownConst.GetTaltalixUpDataFolderByOrder(_credential), null);
            TimeSpan ts = DateTime.Now - startTime;
            LogGenerateDataByTaltalixFinished(ts, Context.GetRolContext(rolContext).UserID);
        }

        private void LogGenerateDataByTaltalixFinished(TimeSpan timeSpan, int userId)
        {
            var info = new LogInfoForShow(CaltaFen.ROL.Definitions.LogKind.ImportExport, ResImportData.GenerateDataByTaltalix, string.Format(ResImportData.GenerateDataByTaltalixFinished, LogInfoForShow.GetTimeSpanStr(timeSpan)), _moduleName, userId)
            {
                IsLogToDb=true,
                IsShowInUi=true
            };
            Log(info);

        }
        private void LogGenerateDataWithError(string errors, int userId)
        {
            var info = new LogInfoForShow(CaltaFen.ROL.Definitions.LogKind.ImportExport, ResImportData.GenerateDataByTaltalix, string.Format(ResImportData.GenerateDataByTaltalixHasError, errors), _moduleName, userId)
            {
                IsLogToDb=true,
                IsShowInUi=true
            };
            Log(info);
        }


        /// <summary>
        /// 读生成数据时nb的报错
        /// </summary>
        /// <param name="order"></param>
        /// <param name="context"> </param>
        private bool ReadGenerateDataError(string order,IContext context )
        {
            // exeLog.txt sits under the upload root for this order; when that file is absent there
            // is nothing to report, and the method returns false.
            string dataErrorFile = Path.Combine(TaltalixDownConst.GetUploadRootFolder(order), @"exeLog.txt");
            if (!File.Exists(dataErrorFile))
            {
                return false;
            }
            bool bHaveError = false;
            using (var sr = new StreamReader(dataErrorFile))
            {
                string line;
                char[] sep = { '\t' };
                string[] lineTemp;
                // Reading stops at the end of the file or at the first empty line, so lines after
                // a blank one are never checked.
                while (!string.IsNullOrEmpty(line = sr.ReadLine()))
                {
                    lineTemp = line.Split(sep);
                    // Only lines with at least two tab-separated fields count as errors, and only
                    // the second field is logged. For example, "T1\tkey missing" logs "key
                    // missing", while a line with no tab is skipped.
                    if (lineTemp.Length > 1)
                    {
                        bHaveError = true;
                        LogGenerateDataWithError(lineTemp[1], Context.GetRolContext(context).UserID);
                    }
                }
            }
            return bHaveError;
        }

    }
}
