/*
 * Builds log entries from a numeric type code. Each LOGTYPE_ constant selects a fixed message in
 * GenerateLogInfo, which the constructor stores as Info along with the sync id and time. The
 * operating server code is read from the local server of the data manager returned by
 * MSDManagerFactory, so constructing an entry needs that factory to be usable. Only
 * LOGTYPE_IMPORT_TABLE marks the entry as an import log, and callers append details such as a
 * table name with AddMoreInfo.
 */
using System;
using com.miletra.text;
namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    /// <summary>
    /// 同步日志模板
    /// </summary>
    public class SynchLogTemplate : SynchLog
    {
        /// <summary>
        /// The codes run from 0 to 42 and each value is distinct. An integer without a case in
        /// GenerateLogInfo produces an empty Info rather than an error.
        /// </summary>
        public const int LOGTYPE_SYNCHBEGAIN = 0;
        public const int LOGTYPE_REQUEST_IN_PULLMODE = 1;
        public const int LOGTYPE_RECIVEREQUEST_IN_PULLMODE = 2;
        public const int LOGTYPE_VERIFY_SERVER = 3;
        public const int LOGTYPE_VERIFY_SERVER_SUCCESS = 4;
        public const int LOGTYPE_EXPORT_BEGAIN = 5;
        public const int LOGTYPE_EXPORT_TABLE = 6;
        public const int LOGTYPE_EXPORT_SUCCESS = 7;
        public const int LOGTYPE_EXPORT_FAILE = 8;
        public const int LOGTYPE_ZIP_BEGAIN = 9;
        public const int LOGTYPE_ZIP_SUCCESS = 10;
        public const int LOGTYPE_ZIP_FAILE = 11;
        public const int LOGTYPE_REQUEST_IN_PUSHMODE = 12;
        public const int LOGTYPE_RECIVEREQUEST_IN_PUSHMODE = 13;
        public const int LOGTYPE_DOWNLOAD_BEGAIN = 14;
        public const int LOGTYPE_DOWNLOAD_SUCCESS = 15;
        public const int LOGTYPE_DOWNLOAD_FAILE = 16;
        public const int LOGTYPE_UNZIP_BEGAIN = 17;
        public const int LOGTYPE_UNZIP_SUCCESS = 18;
        public const int LOGTYPE_UNZIP_FAILE = 19;
        public const int LOGTYPE_IMPORT_BEGAIN = 20;
        public const int LOGTYPE_IMPORT_TABLE = 21;
        public const int LOGTYPE_IMPORT_SUCCESS = 22;
        public const int LOGTYPE_IMPORT_FAILE = 23;
        public const int LOGTYPE_REQUEST_FEEDBACK = 24;
        public const int LOGTYPE_WRITERESULT = 25;
        public const int LOGTYPE_REQUEST_TIMEOUT = 26;
        public const int LOGTYPE_COMPLETE = 27;
        public const int LOGTYPE_VERIFY_SERVER_FAILE = 28;
        public const int LOGTYPE_PARA_PUBLISH_FAILE = 29;
        public const int LOGTYPE_PARA_PUBLISH_SUCCESS = 30;
        public const int LOGTYPE_PARA_SYNDIRECTION = 31;
        public const int LOGTYPE_PARA_SYN = 32;
        public const int LOGTYPE_SYN_FAILE = 33;
        public const int LOGTYPE_SYN_BUSDATAREGION = 34;
        public const int LOGTYPE_AUTHORITY_SYNDIRECTION = 35;
        public const int LOGTYPE_SYN_ERROR = 36;
        public const int LOGTYPE_SYN_DEBUG = 37;
        public const int LOGTYPE_SYN_GENPARABAG = 38;
        public const int LOGTYPE_AUTORITY_RESET = 39;
        public const int LOGTYPE_RESERVEENUMOPT = 40;
        public const int LOGTYPE_ENUM_SYNDIRECTION = 41;
        public const int LOGTYPE_SERVER_SYNDIRECTION = 42;
        /// <summary>
        /// Appended to messages for steps that are starting; for example, LOGTYPE_SYNCHBEGAIN
        /// yields "同步开始...". Outcome messages instead end in a full stop or with no mark.
        /// </summary>
        private const string ProccessStringSuff = "...";

        /// <summary>
        /// 构造一个指定类型的日志
        /// </summary>
        /// <param name="type">日志类型编码</param>
        /// <param name="synchId">同步的Id</param>
        /// <param name="dateTime">日志生成的时间</param>
        public SynchLogTemplate(int type, string synchId, DateTime dateTime)
        {
            // These properties have protected setters in SynchLog, and this constructor goes
            // through SynchLog's protected parameterless constructor, so each one has to be
            // assigned here.
            SynchId = synchId;
            Date = dateTime;
            // Runs on every construction. Any exception raised while reaching the local server or
            // its code propagates out of the constructor, and no entry is built.
            OperateServerCode = MSDManagerFactory.GetDataManageInstance().LocalServer.Code.ToString();
            // Info comes only from the type code; any extra detail must be added afterwards with
            // AddMoreInfo.
            Info = GenerateLogInfo(type);
            // Only type 21, LOGTYPE_IMPORT_TABLE, sets the import flag; LOGTYPE_IMPORT_BEGAIN,
            // LOGTYPE_IMPORT_SUCCESS and LOGTYPE_IMPORT_FAILE leave it false.
            IsImportLog = type == LOGTYPE_IMPORT_TABLE;
            // IsError is not derived from the type. Even LOGTYPE_SYN_ERROR or a _FAILE code gives
            // false unless the four-argument constructor sets it.
            IsError = false;
        }

        /// <summary>
        /// 构造一个指定类型的日志
        /// </summary>
        /// <param name="type">日志类型编码</param>
        /// <param name="synchId">同步号</param>
        /// <param name="dateTime">日志生成的时间</param>
        /// <param name="isError">指定日志类型是否为错误类型</param>
        public SynchLogTemplate(int type, string synchId, DateTime dateTime, bool isError) : this(type, synchId, dateTime)
        {
            // Runs after the chained constructor, so this value replaces the false set there.
            IsError = isError;
        }

        /// <summary>
        /// 添加日志内容
        /// </summary>
        /// <param name="moreInfo"></param>
        public void AddMoreInfo(string moreInfo)
        {
            // Each call adds a space and then the text. For example, "导出同步数据：" followed by
            // AddMoreInfo("T1") becomes "导出同步数据： T1", and a null argument adds only the space.
            Info += string.Format(" {0}", moreInfo);
        }

        /// <summary>
        /// 生成指定类型的日志信息
        /// </summary>
        /// <param name="type">日志类型</param>
        /// <returns>指定类型返回对应信息，否则返回空</returns>
        private static string GenerateLogInfo(int type)
        {
            // Stays empty for a code with no case below.
            string result = string.Empty;
            switch (type)
            {
                #region 基础

                // The cases are grouped by topic rather than by numeric value; how a switch
                // matches does not depend on their order.
                case LOGTYPE_SYNCHBEGAIN:
                        result = "同步开始" + ProccessStringSuff;
                        break;
                    case LOGTYPE_COMPLETE:
                        result = "同步完成！";
                        break;
                    case LOGTYPE_DOWNLOAD_BEGAIN:
                        result = "开始下载同步数据" + ProccessStringSuff;
                        break;
                    case LOGTYPE_DOWNLOAD_FAILE:
                        result = "下载同步数据失败。";
                        break;
                    case LOGTYPE_DOWNLOAD_SUCCESS:
                        result = "下载同步数据成功。";
                        break;
                    case LOGTYPE_EXPORT_BEGAIN:
                        result = "开始导出同步数据" + ProccessStringSuff;
                        break;
                    case LOGTYPE_EXPORT_FAILE:
                        result = "导出同步数据失败。";
                        break;
                    case LOGTYPE_EXPORT_SUCCESS:
                        result = "导出同步数据成功。";
                        break;
                    // The two table-level messages end in a colon, leaving the table detail to
                    // follow through AddMoreInfo.
                    case LOGTYPE_EXPORT_TABLE:
                        result = "导出同步数据：";
                        break;
                    case LOGTYPE_IMPORT_BEGAIN:
                        result = "开始导入同步数据" + ProccessStringSuff;
                        break;
                    case LOGTYPE_IMPORT_FAILE:
                        result = "导入同步数据失败。";
                        break;
                    case LOGTYPE_IMPORT_SUCCESS:
                        result = "导入同步数据完成。";
                        break;
                    case LOGTYPE_IMPORT_TABLE:
                        result = "导入同步数据：";
                        break;
                    case LOGTYPE_WRITERESULT:
                        result = "记录同步结果完成。";
                        break;
                    case LOGTYPE_RECIVEREQUEST_IN_PULLMODE:
                        result = "接收到准备数据请求。";
                        break;
                    case LOGTYPE_RECIVEREQUEST_IN_PUSHMODE:
                        result = "接收到下载数据请求。";
                        break;
                    case LOGTYPE_REQUEST_FEEDBACK:
                        result = "反馈同步结果";
                        break;
                    case LOGTYPE_REQUEST_IN_PULLMODE:
                        result = "请求准备同步数据" + ProccessStringSuff;
                        break;
                    case LOGTYPE_REQUEST_IN_PUSHMODE:
                        result = "请求下载同步数据" + ProccessStringSuff;
                        break;
                    case LOGTYPE_REQUEST_TIMEOUT:
                        result = "请求服务超时。";
                        break;
                    case LOGTYPE_UNZIP_BEGAIN:
                        result = "开始解压同步数据" + ProccessStringSuff;
                        break;
                    case LOGTYPE_UNZIP_FAILE:
                        result = "解压同步数据失败。";
                        break;
                    case LOGTYPE_UNZIP_SUCCESS:
                        result = "解压同步数据成功。";
                        break;
                    case LOGTYPE_VERIFY_SERVER:
                        result = "开始验证目标服务器" + ProccessStringSuff;
                        break;
                    case LOGTYPE_VERIFY_SERVER_SUCCESS:
                        result = "目标服务器验证通过。";
                        break;
                    case LOGTYPE_VERIFY_SERVER_FAILE:
                        result = "目标服务器验证失败。";
                        break;
                    case LOGTYPE_ZIP_BEGAIN:
                        result = "开始压缩同步数据" + ProccessStringSuff;
                        break;
                    case LOGTYPE_ZIP_FAILE:
                        result = "压缩同步数据失败。";
                        break;
                    case LOGTYPE_ZIP_SUCCESS:
                        result = "压缩同步数据成功。";
                        break;
                    case LOGTYPE_PARA_PUBLISH_FAILE:
                        result = "发布参数失败";
                        break;
                    case LOGTYPE_PARA_PUBLISH_SUCCESS:
                        result = "发布参数成功";
                        break;
                    case LOGTYPE_PARA_SYNDIRECTION:
                        result = "参数同步只能从上级同步到下级";
                        break;
                    case LOGTYPE_PARA_SYN:
                        result = "参数同步";
                        break;
                    case LOGTYPE_SYN_FAILE:
                        result = "同步失败";
                        break;
                    case LOGTYPE_SYN_BUSDATAREGION:
                        result = "获取同步数据范围";
                        break;
                    case LOGTYPE_SYN_ERROR:
                        result = "同步错误";
                        break;
                    case LOGTYPE_SYN_DEBUG:
                        result = "调试信息";
                        break;
                    case LOGTYPE_SYN_GENPARABAG:
                        result = "发布产生参数增量包";
                        break;
                    case LOGTYPE_AUTORITY_RESET:
                        result = "重置权限缓存";
                        break;
                    case LOGTYPE_RESERVEENUMOPT:
                        result = "还原上级枚举操作";
                        break;
                    case LOGTYPE_ENUM_SYNDIRECTION:
                        result = "枚举同步只能从上级同步到下级";
                        break;
                    case LOGTYPE_SERVER_SYNDIRECTION:
                        result = "服务器同步只能从上级同步到下级";
                        break;
                #endregion
            }
            return result;
        }
    }
}
