/*
 * Builds the working folder for one Nb transfer. It locates the Nb task's folder, and the trans
 * task's when the scheme names a different one, and can copy them under the up- or download root
 * for the task order. It then writes the scheme's map files and PARA settings and copies the
 * chosen MapClient.xml to the root. PrepareMapFile must run first; until then TaskFolder,
 * TransFolder and ClientXml throw. Progress and errors go out through the RecordLog event, which
 * is silent when nobody subscribes.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataTransfer;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.Authority;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.Authority.ServerAuthority;
using CaltaFen.Nep;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixTask;
using System.IO;
using CaltaFen.ROL.TallaVo.Common;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.TallaVo.NbTransferBusiness
{
    public class PrepareFile
    {
        private readonly bool _isUp;
        private readonly string _taskOrder;
        private readonly TaltalixSchemeBaseInfo _taltalixScheme;
        private readonly bool _isCopyTaskFolderToRoot;
        /// <summary>
        /// Fires for the start and end of preparation and for enum-file errors; handlers receive
        /// this PrepareFile as sender.
        /// </summary>
        public event RecordLogInfo RecordLog;
        private void Log(LogInfoForShow logInfo)
        {
            if (RecordLog != null)
                RecordLog(this, logInfo);
        }

        /// <summary>
        /// Default module name attached to every log entry; SetModuleName replaces it and must be
        /// called before PrepareMapFile to affect that run's messages.
        /// </summary>
        private string _moduleName = "数据传输";
        internal PrepareFile(bool isUp, string taskOrder, TaltalixSchemeBaseInfo taltalixScheme , bool isCopyTaskFolderToRoot)
        {
            _isUp = isUp;
            _taskOrder = taskOrder;
            _taltalixScheme = taltalixScheme;
            _isCopyTaskFolderToRoot = isCopyTaskFolderToRoot;
        }

        internal void SetModuleName(string moduleName)
        {
            _moduleName = moduleName;
        }

        private string _taskFolder;
        /// <summary>
        /// Holds the copied path when copying is on, otherwise the task's own absolute folder.
        /// </summary>
        public string TaskFolder
        {
            get
            {
                if (string.IsNullOrEmpty(_taskFolder))
                {
                    throw new InvalidOperationException("请先调用PrepareMapFile方法。");
                }
                return _taskFolder;
            }
        }

        private string _transFolder;
        /// <summary>
        /// Equals TaskFolder when the scheme's Nb and trans task GUIDs match.
        /// </summary>
        public string TransFolder
        {
            get
            {
                if (string.IsNullOrEmpty(_transFolder))
                {
                    throw new InvalidOperationException("请先调用PrepareMapFile方法。");
                }
                return _transFolder;
            }
        }

        private string _clientXml;
        /// <summary>
        /// Path of the MapClient.xml copied into the transfer root, not the source file inside the
        /// task folder.
        /// </summary>
        public string ClientXml
        {
            get
            {
                if (string.IsNullOrEmpty(_clientXml))
                {
                    throw new InvalidOperationException("请先调用PrepareMapFile方法。");
                }
                return _clientXml;
            }
        }


        public void PrepareMapFile(IContext context)
        {
            DateTime startTime = DateTime.Now;
            int userId = Context.GetRolContext(context).UserID;
            LogStartPrepareFile(userId);
            // Upload and download use separate root folders keyed by the task order.
            string taskRootFolder = _isUp ? TaltalixDownConst.GetUploadRootFolder(_taskOrder) : TaltalixDownConst.GetDownLoadRootFolder( _taskOrder);
            TaltalixTaskAccessWithServer taskAccess = TaltalixAccessFactory.GetTaltalixTaskAccess();
            TaltalixTaskBaseInfo taskBase = taskAccess.QueryTaskBaseInfo(context, _taltalixScheme.NbTaskGuid);
            _taskFolder = TaltalixDownConst.GetTheTaskAbsolutePath(taskBase.GetRelatedTaskDir(),true);
            //需要时，将task文件夹的父文件夹下面的东西copy到_clientXml的父文件夹中
            if (_isCopyTaskFolderToRoot)
            {
                // Copies the task folder's parent, with all its siblings, into the root and then
                // rebases the path. Example: _taskFolder C:\a\b\task1 has parent C:\a\b of length
                // 6, Substring(7) gives task1, and the result is root\task1.
                string trueRootTaskFolder = Path.GetDirectoryName(_taskFolder);
                TaltalixConst.CopyDirectory(trueRootTaskFolder, taskRootFolder);
                int length = trueRootTaskFolder.Length;
                string subTaskFolder = _taskFolder.Substring(length + 1);
                _taskFolder = Path.Combine(taskRootFolder, subTaskFolder);
            }
            TaltalixTaskBaseInfo transTaskBase = taskBase;
            string clientXmlFile = Path.Combine(_taskFolder, "MapClient.xml");
            _transFolder = _taskFolder;
            // A separate trans task is resolved only when its GUID differs; otherwise both
            // folders, and so both PARA directories, are the same.
            if (_taltalixScheme.NbTaskGuid != _taltalixScheme.TransTaskGuid)
            {
                transTaskBase = taskAccess.QueryTaskBaseInfo(context, _taltalixScheme.TransTaskGuid);
                _transFolder = TaltalixDownConst.GetTheTaskAbsolutePath(transTaskBase.GetRelatedTaskDir(),true);
                // Copied and rebased the same way as the task folder; the link ini between the two
                // copies is written only in this copied case.
                if (_isCopyTaskFolderToRoot)
                {
                    string trueRootTransFolder = Path.GetDirectoryName(_transFolder);
                    TaltalixConst.CopyDirectory(trueRootTransFolder, taskRootFolder);
                    int length = trueRootTransFolder.Length;
                    string subTransFolder = _transFolder.Substring(length + 1);
                    _transFolder = Path.Combine(taskRootFolder, subTransFolder);
                    //设置两个工单的关联
                    TaltalixDownConst.SetTaskLinkIniFile(_taskFolder, _transFolder, transTaskBase.TaskFlag);
                }
                // When a trans script is set, MapClient.xml is taken from the trans folder instead
                // of the task folder.
                if (!string.IsNullOrEmpty(_taltalixScheme.NbTransScript))
                {
                    clientXmlFile = Path.Combine(_transFolder, "MapClient.xml");
                }
            }
            //复制方案文件
            TaltalixBlobFileUtil.SaveTaltalixMapFiles(context, _taltalixScheme.SchemeGuid, taskRootFolder);
            TaskDefine taskDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(_taltalixScheme.RoTaskId);
            // The form map goes to the task folder's PARA, the entity map to the trans folder's
            // PARA, the table map and Nb set file use both, and the task ini goes to the task
            // folder itself.
            string transPARA = Path.Combine(_taskFolder, "PARA");
            string switchPARA = Path.Combine(_transFolder, "PARA");
            TaltalixDownConst.PrepareFormMapFile(_isUp, _taskOrder, transPARA);
            TaltalixDownConst.PrepareTableMapFile(_isUp, _taskOrder, transPARA, switchPARA, _taltalixScheme.RoTaskId, taskDefine.Title);
            TaltalixDownConst.PrepareEntityMapFile(_isUp, _taskOrder, switchPARA);
            TaltalixDownConst.PrepareNbRolSetFile(_isUp, _taskOrder, transPARA, switchPARA, _taltalixScheme.RoTaskId,
                taskBase.PeriodFormat, transTaskBase.PeriodFormat, context); 
            TaltalixDownConst.PrepareTaskIniFile(_isUp, _taskOrder, _taskFolder);
            // Overwrites any MapClient.xml already in the root, so a rerun replaces it.
            _clientXml = Path.Combine(taskRootFolder, "MapClient.xml");
            File.Copy(clientXmlFile, _clientXml, true);
            //准备枚举值文件
            Dictionary<string, int> filePathDic = XmlDataTransform.GetEnumInfoDic(_taltalixScheme.SchemeGuid, context, _taltalixScheme.RoTaskId);
            // Enum files are generated only when the scheme has enum info; a non-empty error
            // string is logged but does not stop preparation.
            if (filePathDic != null && filePathDic.Count != 0)
            {
                string epcFilesFolder = TaltalixDownConst.GetTaltalixUpDataFolderByOrder(_taskOrder);
                string errInfo = XmlDataTransform.GenerateEnumFiles(filePathDic, epcFilesFolder, context);
                if (!string.IsNullOrEmpty(errInfo))
                {
                    LogInfoForShow logNNo = new LogInfoForShow(LogKind.TipOfFullLoading, ResPrepareFile.PrepareFiles,
                        errInfo, _moduleName, Context.GetRolContext(context).UserID);
                    logNNo.IsLogToDb = true;
                    logNNo.IsShowInUi = true;
                    Log(logNNo);
                }
            }
            // The time elapsed since startTime is formatted into the end message.
            LogEndPrepareFile(startTime , DateTime.Now , userId);
        }

        private void LogEndPrepareFile(DateTime startTime, DateTime endTime, int userId)
        {
            TimeSpan diff = endTime - startTime;
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.WhenReadHint, ResPrepareFile.PrepareFile,
                string.Format(ResPrepareFile.PrepareFileEnd, LogInfoForShow.GetTimeSpanStr(diff)), _moduleName, userId);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = true;
            Log(logInfo);
        }

        private void LogStartPrepareFile(int userId)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.WhenReadHint, ResPrepareFile.PrepareFile,
                ResPrepareFile.PrepareFileStart, _moduleName, userId);
            logInfo.IsLogToDb = true;
            // The start entry is stored in the database only, while the end entry is also shown in
            // the UI.
            logInfo.IsShowInUi = false;
            Log(logInfo);
        }
    }
}
