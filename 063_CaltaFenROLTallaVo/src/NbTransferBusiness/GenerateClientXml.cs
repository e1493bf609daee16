/*
 * Asks the external nb program to produce the client XML for a job and waits for it to finish.
 * GetClientXml builds a message from the scheme's script, the folders, the period, the XML flag
 * and the user name, sends it, and then polls the job state keyed by the credential until the job
 * finishes or times out. On success the produced file is copied into the upload client-XML
 * location, and a timed success entry is raised through RecordLog. SetUseTxt and SetModuleName
 * must be called before GetClientXml to affect the message and the log entry.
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
    public class GenerateClientXml
    {
        private readonly string _period;
        private readonly string _credential;
        private readonly string _nbTaskPath;
        private readonly string _transferTaskPath;
        private readonly TaltalixSchemeBaseInfo _taltalixSchemeBaseInfo;
        /// <summary>
        /// The constructor sets this to true and SetUseTxt clears it; its value goes into the
        /// message built in GetClientXml.
        /// </summary>
        private bool _isUseXml;

        public event RecordLogInfo RecordLog;

        private void Log(LogInfoForShow logInfo)
        {
            // Log entries are dropped when nothing has subscribed to RecordLog.
            if (RecordLog != null)
            {
                RecordLog(this, logInfo);
            }
        }

        private string _moduleName;

        public GenerateClientXml(TaltalixSchemeBaseInfo taltalixScheme, string periodSign, string credential, string nbTaskPath, string transferTaskPath)
        {
            _taltalixSchemeBaseInfo = taltalixScheme;
            _period = periodSign;
            _credential = credential;
            _nbTaskPath = nbTaskPath;
            _transferTaskPath = transferTaskPath;
            _isUseXml = true;
        }

        public void SetUseTxt()
        {
            _isUseXml = false;
        }

        /// <summary>
        /// 设置模块名
        /// </summary>
        /// <param name="moduleName"></param>
        public void SetModuleName(string moduleName)
        {
            _moduleName=moduleName;
        }
        /// <summary> 生成客户端Xml文件，从jio Tran生成客户端xml文件
        ///返回客户端xml文件的路径
        /// </summary>
        /// <param name="rolContext"></param>
        /// <param name="nbTaskPath"></param>
        /// <returns></returns>
        public string GetClientXml(IContext rolContext, string nbTaskPath)
        {
            DateTime startTime = DateTime.Now;
            string sendMessageString = TaltalixNbExeManager.GetSendMessageString(_credential, _taltalixSchemeBaseInfo.NbTransScript, _nbTaskPath,
                _transferTaskPath, _period, _isUseXml, Context.GetRolContext(rolContext).UserName, TaltalixDownConst.TaltalixTaskType.GetClientXml);

            // An empty message cannot be sent to the nb program, so the job stops before any
            // waiting starts.
            if (string.IsNullOrEmpty(sendMessageString))
            {
                throw new TaltalixException("传送的参数为空，请重试！");
            }

            //发送消息
            TaltalixNbExeFactory.SendMessage(TaltalixDownConst.TaltalixTaskType.GetClientXml, sendMessageString);

            int outTime = 600000; //10分钟
            var jobState = new TaltalixTaskJobState(DateTime.Now);
            var state = new TaskJobState(_credential, jobState);
            //循环获取任务状态
            var jGroup = new TaltalixTaskManager();
            // This waits for at most 600000 ms. Afterwards IsOutTime reports a timeout, and
            // jobState, which is wrapped inside state, is read for the finish flag and the last
            // message.
            jGroup.LoopQueryStatus(state, outTime);

            if (jGroup.IsOutTime)
            {
                throw new TaltalixException("等待时间过长，获取Xml文件失败，请重试！");
            }
            if (!jobState.IsFinished)
            {
                throw new TaltalixException("客户端XML生成失败" + jobState.CurrentMessage);
            }

            //获取xml文件路径
            string clientXml = Path.Combine(_nbTaskPath, TaltalixDownConst.clientXml);

            string clientXmlPath = TaltalixDownConst.GetTaltalixUpClientXml(_credential, false);
            // File.Copy without overwrite throws if the target exists, so any earlier copy is
            // removed first.
            if (File.Exists(clientXmlPath))
            {
                File.Delete(clientXmlPath);
            }
            File.Copy(clientXml, clientXmlPath);
            // The caller gets the path built with the true flag, while the copy above went to the
            // path built with false.
            string clientXmlNbPath = TaltalixDownConst.GetTaltalixUpClientXml(_credential, true);

            TimeSpan ts = DateTime.Now - startTime;
            LogGenerateClientXmlSuccess(ts, Context.GetRolContext(rolContext).UserID);
            return clientXmlNbPath;
        }


        private void LogGenerateClientXmlSuccess(TimeSpan timeSpan, int userId)
        {
            var info = new LogInfoForShow(CaltaFen.ROL.Definitions.LogKind.ImportExport, ResImportData.ImportData, string.Format(ResImportData.GenerateClientXml, LogInfoForShow.GetTimeSpanStr(timeSpan)), _moduleName,userId)
            {
                IsLogToDb=true,
                IsShowInUi=true
            };
            Log(info);

        }

    }
}
