/*
 * Reads and writes the per-scheme settings of the JIO data transfer, which live in one row of
 * SYS_JIOCONFIG keyed by the scheme GUID, and reads process-wide timing and logging settings from
 * an INI file. TransferConfig wraps a TransConfigDataAccess. Getters pass a setting name to
 * GetConfigValue, which loads the whole row on first use and answers later reads from memory.
 * SetConfigValue queues changes until a call with the finish flag sends them in one UPDATE. Some
 * settings are single characters inside the JIOEXTENDCONFIG string column, and the derived access
 * class maps them to their character positions. TransferDefaultConfig answers the same questions
 * from built-in defaults without touching the database, and the Sql database type uses ':'
 * parameter markers where MySql uses '?'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;
using CaltaFen.Library.Cache;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.SystemOption;
using CaltaFen.JavaLib.text;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.UI.Common;
using System.IO;
using CaltaFen.ROL.MultiStageDeploy;

namespace CaltaFen.ROL.DataTransfer.PublicClass
{
    /// <summary>
    /// Each instance is bound to one scheme GUID and loads that scheme's row only once, so changes
    /// made through other instances after that first read are not seen here.
    /// </summary>
    public class TransferConfig
    {
        /// <summary>
        /// Holds the cached row and the queued changes for this scheme; DefaultConfig is given the
        /// same object.
        /// </summary>
        private readonly TransConfigDataAccess _dataAccess;
        /// <summary>
        /// Used only to check that formula scheme ids read from the configuration exist.
        /// </summary>
        private readonly IFormulaDefinitionsController _fmlController;

        /// <summary>
        /// Answers from built-in default values instead of the stored row, for example to offer a
        /// "restore defaults" value.
        /// </summary>
        public readonly TransferDefaultConfig DefaultConfig;

        public TransferConfig(Guid schemeGuid)
        {
            _dataAccess = TransConfigDataAccess.NewInstance(schemeGuid);
            // Must follow the assignment of _dataAccess, because NewTransferDefaultConfig copies
            // that field; swapping the two lines would give DefaultConfig a null data access.
            DefaultConfig = TransferDefaultConfig.NewTransferDefaultConfig(this);
            _fmlController = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
        }

        /// <summary>
        /// 获取任务的代码字段，null表示代码字段不存在
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public string GetFmdmCode(IContext context)
        {
            // The value is the pending change if one is queued, else the loaded column; a row
            // inserted by InsertConfigDefault holds "@", the same value as FmdmCodeDefaultValue.
            return _dataAccess.GetConfigValue(TransConfig.TaltalixFmdmTableCode, context);
        }

        /// <summary>
        /// Separator for the formula scheme id lists, e.g. "3;7".
        /// </summary>
        static readonly char[] _split = ";".ToCharArray();
        public readonly static string FmdmCodeDefaultValue = TransConfig.TaltalixFmdmTableCodeDefaultValue;
        public readonly static string TaskOrderCount = TransConfig.Taltalix_TaskOrderCount;

        #region 查询JIO任务
        /// <summary>
        /// SQL fragment that matches rows whose JIOEXTENDCONFIG has '1' as its second character;
        /// the default extend value "1000000000" has '0' there, so a freshly inserted row does not
        /// match.
        /// </summary>
        public static string QueryNbDefaultTaskWhereSql = TransConfigDataAccessBase.QueryNbDefaultSchemeWhereSql;
        #endregion

        #region 方案配置表
        //方案配置表
        public static string TaltalixSchemeConfigTableName = TransConfigDataAccessBase.TableTaltalixSysConfig;
        //所属方案
        public static string TaltalixConfigSchemeIdFieldName = TransConfigDataAccessBase.FieldTaltalixSchemeGuid;

        #endregion

        #region 

        private string GetEnumShowStyle(IContext context)
        {
            // The stored style is "0" for code and "1" for content, per EnumShowCode and
            // EnumShowContent.
            return _dataAccess.GetConfigValue(TransConfig.Taltalix_EnumShowStyle, context);
        }

        public bool IsEnumShowContent(IContext context)
        {
            // With the default "0" this is false and IsEnumShowCode is true; any value other than
            // "0" or "1" makes both false.
            return GetEnumShowStyle(context) == TransConfig.EnumShowContent;
        }
        public bool IsEnumShowCode(IContext context)
        {
            return GetEnumShowStyle(context) == TransConfig.EnumShowCode;
        }
        /// <summary>
        /// Free text stored as is; the default row holds an empty string.
        /// </summary>
        public string GetEnumShowCodeTitles(IContext context)
        {
            return _dataAccess.GetConfigValue(TransConfig.Taltalix_EnumShowCodeTitles, context);
        }

        public bool IsFieldRelation(IContext context)
        {
            // Only the exact text "1" counts as true; "0", an empty string or any other text reads
            // as false. The same rule holds for the other flag getters below.
            return _dataAccess.GetConfigValue(TransConfig.TaltalixIsFieldRelation, context) == "1";
        }

        public static string EnumShowContent
        {
            get
            {
                return TransConfig.EnumShowContent;
            }
        }

        public bool CanntUpdateWhenUpload(IContext context)
        {
            // The column is JIOCANUPDATAWHENUPLOAD and its default is "1", so this is true for a
            // new scheme.
            return _dataAccess.GetConfigValue(TransConfig.TaltalixCantUpdataWhenUpLoad, context) == "1";
        }


        /// <summary>
        /// The stored value is in minutes; with isMillSecond it is scaled to milliseconds, e.g. the
        /// default 10 becomes 10 * 60 * 1000 = 600000. Non-numeric text throws FormatException from
        /// Convert.ToInt32.
        /// </summary>
        public int GetTaltalixUploadTime(IContext context, bool isMillSecond)
        {
            int value = Convert.ToInt32(_dataAccess.GetConfigValue(TransConfig.TaltalixUpLoadOutTime, context));
            if (isMillSecond)
            {
                value = value * 60 * 1000;
            }
            return value;
        }

        /// <summary>
        /// Same minute-to-millisecond scaling as the upload time, read from the download column.
        /// </summary>
        public int GetTaltalixDownloadOutTime(IContext context, bool isMilliSecond)
        {
            int value = Convert.ToInt32(_dataAccess.GetConfigValue(TransConfig.TaltalixDownLoadOutTime, context));
            if (isMilliSecond)
            {
                value = value * 60 * 1000;
            }
            return value;
        }

        public static int MaxUserCount
        {
            get
            {
                // Comes from the system option store, not from the scheme row, so it is the same
                // for every scheme.
                return TransConfigSysOption.TaltalixMaxUserCount;
            }
        }

        public bool IsReplaceInvalidStrByEmpty(IContext context)
        {
            return _dataAccess.GetConfigValue(TransConfig.TaltalixIsReplaceInvalidStrByEmpty, context) == "1";
        }

        public bool IsOnlyMapEntity(IContext context)
        {
            return _dataAccess.GetConfigValue(TransConfig.Taltalix_OnlyHasMapEntity, context) == "1";
        }

        public bool IsUpload(IContext context)
        {
            return _dataAccess.GetConfigValue(TransConfig.TaltalixIsUpLoad, context) == "1";
        }

        public int GetUpdateEntityMode(IContext context)
        {
            // The default row holds EntityUpdateMode.DefaultUpdateMode as text; non-numeric text
            // throws FormatException.
            return Convert.ToInt32(_dataAccess.GetConfigValue(TransConfig.UpdateEntityMode, context));
        }

        public bool IsCheckEntityParent(IContext context)
        {
            // This flag is not a column of its own: TransConfigDataAccess reads it as the first
            // character of JIOEXTENDCONFIG, and it is true only when that character is "1".
            return _dataAccess.GetConfigValue(TransConfig.TaltalixExIsCheckParentExist, context) == TransConfig.True;
        }

        public List<int> GetCalcFmlSchemes(IContext context)
        {
            // Reads a ';'-separated list of formula scheme ids and returns them after checking
            // that each one exists.
            string fmlSchemes = _dataAccess.GetConfigValue(TransConfig.TaltalixCalFmlSchemes, context);
            return GetFmlSchemeDefines(fmlSchemes);
        }

        private List<int> GetFmlSchemeDefines(string fmlSchemes)
        {
            // Empty entries are dropped, so "3;;7;" gives ["3","7"] and an empty setting gives an
            // empty list.
            string[] ss = fmlSchemes.Split(_split, StringSplitOptions.RemoveEmptyEntries);
            var result = new List<int>(ss.Length);
            foreach (var sid in ss)
            {
                int fmlId;
                //如果转换失败，那么字符串中的值就非法了。
                if (!int.TryParse(sid, out fmlId))
                {
                    //这种错误表示字符串配置非法了，就不应该出现。
                    throw new FormatException(string.Format("字符串【{0}】中含有非法公式方案id", fmlSchemes));
                }
                // Each id must resolve to a scheme define; a missing one throws ROLDataException.
                // The define's own ID is what is added.
                var fmlDefine = _fmlController.QueryFormulaSchemeDefine(fmlId);
                if (fmlDefine == null)
                {
                    throw new ROLDataException(string.Format("公式方案【{0}】不存在。", fmlId));
                }
                result.Add(fmlDefine.ID);
            }
            return result;
        }

        public List<int> GetCheckFmlSchemes(IContext context)
        {
            // Same parsing and checks as GetCalcFmlSchemes, applied to the check-scheme column.
            string checkFmlSchemes = _dataAccess.GetConfigValue(TransConfig.TaltalixCheckFmlSchemes, context);
            return GetFmlSchemeDefines(checkFmlSchemes);
        }

        /// <summary>
        /// All settings are queued, and only the final call, for TaltalixIsFieldRelation, commits them,
        /// so one UPDATE writes every changed column.
        /// </summary>
        public void SetConfig(IContext context, string taltalixUpLoadOutTime, string taltalixDownLoadOutTime, int updateEntityMode, bool taltalixIsUpLoad, bool taltalixCantUpdataWhenUpLoad, string taltalixEnumShowCodeTitle,
            bool taltalixEnumShowStyle, bool taltalixReplaceInvalidStrByEmpty, bool taltalixOnlyHasMapEntity, bool taltalixIsCheckEntityParent, string fmdmCode, bool taltalixIsFieldRelation,
            string calFmlSchemes, string checkFmlSchemes)
        {
            // Every call here passes false, so each value only goes into the pending set, or
            // removes an earlier pending entry if it equals the loaded value.
            _dataAccess.SetConfigValue(TransConfig.TaltalixUpLoadOutTime, taltalixUpLoadOutTime, context, false);
            _dataAccess.SetConfigValue(TransConfig.TaltalixDownLoadOutTime, taltalixDownLoadOutTime, context, false);
            _dataAccess.SetConfigValue(TransConfig.UpdateEntityMode, updateEntityMode.ToString(), context, false);
            _dataAccess.SetConfigValue(TransConfig.TaltalixIsUpLoad, taltalixIsUpLoad ? "1" : "0", context, false);
            _dataAccess.SetConfigValue(TransConfig.TaltalixCantUpdataWhenUpLoad, taltalixCantUpdataWhenUpLoad ? "1" : "0", context, false);
            _dataAccess.SetConfigValue(TransConfig.Taltalix_EnumShowCodeTitles, taltalixEnumShowCodeTitle, context, false);
            // true is stored as "1", which is EnumShowContent; false is "0", EnumShowCode.
            _dataAccess.SetConfigValue(TransConfig.Taltalix_EnumShowStyle, taltalixEnumShowStyle ? "1" : "0", context, false);
            _dataAccess.SetConfigValue(TransConfig.TaltalixIsReplaceInvalidStrByEmpty, taltalixReplaceInvalidStrByEmpty ? "1" : "0", context, false);
            _dataAccess.SetConfigValue(TransConfig.Taltalix_OnlyHasMapEntity, taltalixOnlyHasMapEntity ? "1" : "0", context, false);
            // Goes through the extend-string path, so it is queued as a new JIOEXTENDCONFIG value
            // with the first character replaced.
            _dataAccess.SetConfigValue(TransConfig.TaltalixExIsCheckParentExist, taltalixIsCheckEntityParent ? "1" : "0", context, false);
            _dataAccess.SetConfigValue(TransConfig.TaltalixFmdmTableCode, fmdmCode, context, false);
            _dataAccess.SetConfigValue(TransConfig.TaltalixCalFmlSchemes, calFmlSchemes, context, false);
            _dataAccess.SetConfigValue(TransConfig.TaltalixCheckFmlSchemes, checkFmlSchemes, context, false);
            // The true flag triggers CommitChange; if that throws, the queued values stay pending
            // and later reads still return them.
            _dataAccess.SetConfigValue(TransConfig.TaltalixIsFieldRelation, taltalixIsFieldRelation ? "1" : "0", context, true);
        }

        public static void DeleteConfig(Guid schemeGuid, IContext context)
        {
            // Works on a GUID without an instance; existing TransferConfig objects for that scheme
            // keep their cached row and are not marked deleted.
            TransConfigDataAccessBase.DeleteConfig(schemeGuid, context);
        }

        public static void InsertConfigDefault(Guid schemeGuid, IContext context)
        {
            // Inserts a row with every built-in default plus the scheme GUID and the local server
            // code; it throws unless exactly one row is inserted.
            TransConfigDataAccessBase.InsertConfigDefault(schemeGuid, context);
        }
        #endregion


        #region 读取配置文件

        public static bool IsWriteLog()
        {
            // The INI setting is read on each call; a missing file, key or empty value falls back
            // to DefaultIsWriteLog (true), otherwise only "1" means true.
            string v = TransConfig.GetValue(TransConfig.TaltalixIsWriteLog);
            if (string.IsNullOrEmpty(v))
            {
                return TransConfig.DefaultIsWriteLog;
            }
            return v == "1";
        }



        public static int FlushMaxCount()
        {
            // A missing or non-numeric value falls back to 10; no range check is made, so zero or
            // negative values pass through.
            string v = TransConfig.GetValue(TransConfig.TaltalixFlushMaxCount);
            int c = 0;
            if (!int.TryParse(v, out c))
            {
                c = TransConfig.DefaultFlushMaxCount;
            }
            return c;
        }

        public static bool IsUseXml()
        {
            // An empty value and "0" both return true; any other text returns false.
            string v = TransConfig.GetValue(TransConfig.TaltalixIsDescFieldByXml);
            if (string.IsNullOrEmpty(v))
            {
                return true;
            }
            return v == "0";
        }





        public static int SendQueryMessageSpan()
        {
            // The INI value is in seconds and the result is in milliseconds; the default 5 gives
            // 5000.
            string v = TransConfig.GetValue(TransConfig.TaltalixSendQueryMessageSpan);
            int s = 0;
            if (!int.TryParse(v, out s))
            {
                s = TransConfig.DefaultSendQueryMessageSpan;
            }
            return s * 1000;
        }

        public static int GetNbExeBlockTimeSpan()
        {
            // Seconds to milliseconds as well; the default 5 gives 5000.
            string v = TransConfig.GetValue(TransConfig.TaltalixNbExeBlockTimeAfterStart);
            int s = 0;
            if (!int.TryParse(v, out s))
            {
                s = TransConfig.DefaultNbExeBlockTimeSpan;
            }
            s = s * 1000;
            return s;
        }


        public static int GetCheckStatusTimeSpan()
        {
            // Returned as read with no scaling; the default is 10.
            string v = TransConfig.GetValue(TransConfig.TaltalixStatusCheckSpan);
            int s = 0;
            if (!int.TryParse(v, out s))
            {
                s = TransConfig.DefaultCheckStatusTimeSpan;
            }
            return s;
        }

        public static int GetRefreshLogSpan()
        {
            // Returned as read; the default 3 * 1000 = 3000 is already in milliseconds, so an INI
            // value is taken in the same unit.
            string v = TransConfig.GetValue(TransConfig.TaltalixRefreshLogSpan);
            int s = 0;
            if (!int.TryParse(v, out s))
            {
                s = TransConfig.DefaultValueTaltalixRefreshLogSpan;
            }
            return s;
        }


        #endregion
        /// <summary>
        /// Mirrors the TransferConfig getters but reads TransConfigDataAccess.GetDefaultValue, so
        /// it needs no context and never queries the database.
        /// </summary>
        public class TransferDefaultConfig
        {
            private readonly TransConfigDataAccess _dataAccess;
            private TransferDefaultConfig(TransConfigDataAccess dataAccess)
            {
                _dataAccess = dataAccess;
            }

            /// <summary>
            /// The constructor is private, so this factory is the only way in; it shares the outer
            /// object's data access and with it the same default tables.
            /// </summary>
            internal static TransferDefaultConfig NewTransferDefaultConfig(TransferConfig transferConfig)
            {
                return new TransferDefaultConfig(transferConfig._dataAccess);
            }

            private string GetEnumShowStyle()
            {
                return _dataAccess.GetDefaultValue(TransConfig.Taltalix_EnumShowStyle);
            }

            public bool IsEnumShowContent()
            {
                return GetEnumShowStyle() == TransConfig.EnumShowContent;
            }
            public bool IsEnumShowCode()
            {
                return GetEnumShowStyle() == TransConfig.EnumShowCode;
            }
            public string GetEnumShowCodeTitles()
            {
                return _dataAccess.GetDefaultValue(TransConfig.Taltalix_EnumShowCodeTitles);
            }

            public bool IsFieldRelation()
            {
                return _dataAccess.GetDefaultValue(TransConfig.TaltalixIsFieldRelation) == "1";
            }

            public bool CanntUpdateWhenUpload()
            {
                return _dataAccess.GetDefaultValue(TransConfig.TaltalixCantUpdataWhenUpLoad) == "1";
            }


            public int GetTaltalixUploadTime(bool isMillSecond)
            {
                // Default 10 minutes, so 600000 when milliseconds are requested.
                int value = Convert.ToInt32(_dataAccess.GetDefaultValue(TransConfig.TaltalixUpLoadOutTime));
                if (isMillSecond)
                {
                    value = value * 60 * 1000;
                }
                return value;
            }

            public int GetTaltalixDownloadOutTime(bool isMilliSecond)
            {
                int value = Convert.ToInt32(_dataAccess.GetDefaultValue(TransConfig.TaltalixDownLoadOutTime));
                if (isMilliSecond)
                {
                    value = value * 60 * 1000;
                }
                return value;
            }


            public bool IsReplaceInvalidStrByEmpty()
            {
                return _dataAccess.GetDefaultValue(TransConfig.TaltalixIsReplaceInvalidStrByEmpty) == "1";
            }

            public bool IsOnlyMapEntity()
            {
                return _dataAccess.GetDefaultValue(TransConfig.Taltalix_OnlyHasMapEntity) == "1";
            }

            public bool IsUpload()
            {
                return _dataAccess.GetDefaultValue(TransConfig.TaltalixIsUpLoad) == "1";
            }

            public int GetUpdateEntityMode()
            {
                return Convert.ToInt32(_dataAccess.GetDefaultValue(TransConfig.UpdateEntityMode));
            }

            public bool IsCheckEntityParent()
            {
                // The default for this extend flag is "1" from
                // TransConfigDataAccess._defaultValue, so this returns true.
                return _dataAccess.GetDefaultValue(TransConfig.TaltalixExIsCheckParentExist) == TransConfig.True;
            }

            /// <summary>
            /// Returns the raw ';'-separated text without parsing or checking the ids; the default
            /// is an empty string.
            /// </summary>
            public string GetCalFmlSchemes()
            {
                return _dataAccess.GetDefaultValue(TransConfig.TaltalixCalFmlSchemes);
            }


            public string GetCheckFmlSchemes()
            {
                return _dataAccess.GetDefaultValue(TransConfig.TaltalixCheckFmlSchemes);
            }
        }

        /// <summary>
        /// Holds the names of settings and the defaults for the INI-file settings. GetValue reads
        /// the "TaltalixConfig" section of Data\TmpFile\UpLoadConfig.ini under the application base
        /// directory.
        /// </summary>
        private class TransConfig
        {
            internal const string TaltalixConfigSection = "JIO传输配置";



            /// <summary>
            /// Text forms of the flags as they are stored in the row and compared by the getters.
            /// </summary>
            public readonly static string True = "1";
            public readonly static string False = "0";

            public readonly static string Taltalix_TaskOrderCount = "JIOTASKORDERLEN";//单位个数

            //只录入有映射关系的实体数据
            public readonly static string Taltalix_OnlyHasMapEntity = "JIOONLYHASMAPENTITY";

            //当前枚举值显示风格，内容：代码
            public readonly static string Taltalix_EnumShowCodeTitles = "JIOENUMSHOWCODETITLE";

            //枚举类型的显示风格
            public readonly static string Taltalix_EnumShowStyle = "JIOENUMSHOWSTYLE";
            /// <summary>
            /// Stored values of the enum display style setting; the default row uses "0".
            /// </summary>
            public readonly static string EnumShowCode = "0";
            public readonly static string EnumShowContent = "1";

            //实体数据封装时，实体数据的插入模式
            public readonly static string UpdateEntityMode = "UPDATEENTITYMODE";


            //是否上传数据
            public readonly static string TaltalixIsUpLoad = "JIOISUPLOAD";
            //上传超时时间
            public readonly static string TaltalixUpLoadOutTime = "JIOUPLOADOUTTIME";
            //下载超时时间
            public readonly static string TaltalixDownLoadOutTime = "JIODOWNLOADOUTTIME";
            //上传过程中不能修改任何数据
            public readonly static string TaltalixCantUpdataWhenUpLoad = "JIOCANUPDATAWHENUPLOAD";
            //是否替换无效字符串风格
            public readonly static string TaltalixIsReplaceInvalidStrByEmpty = "JIOREPLACEINVALIDSTRBYEMPTY";

            //是否通过在关系列中存储记录的方式插入业务数据
            public readonly static string TaltalixIsFieldRelation = "JIOISFIELDRELATION";

            //上传基础数据时，是否检查上级次是否存在，如果不存在，将把上级次记录加入到数据中，由OmDataImport负责处理插入顺序
            public readonly static string TaltalixExIsCheckParentExist = "JIOISCHECKPARENTEXIST";//这个配置保存在扩展字段中

            //上传实体数据时，固定代码表的代码类型，通用实体库标识字段的值转换为代码表的代码类型字段值
            public readonly static string TaltalixFmdmTableCode = "JIOFMDMTABLECODE";

            //上传时，采用的默认代码字段代码类型
            public readonly static string TaltalixFmdmTableCodeDefaultValue = "@";

            /// <summary>
            /// Both formula scheme settings hold ids separated by ';'.
            /// </summary>
            public readonly static string TaltalixCalFmlSchemes = "JIOCALFMLSCHEMES";

            public readonly static string TaltalixCheckFmlSchemes = "JIOCHECKFMLSCHEMES";

            public readonly static string TaltalixInsertTempBySqlLoader = "InsertTempBySqlLoader";
            public readonly static string TaltalixInsertTempBySql = "InsertTempBySql";
            public readonly static string TaltalixTempToOriginStyleSql = "SqlInsert";
            public readonly static string TaltalixTempToOriginStyleDataQuery = "DataQuery";

            /// <summary>
            /// Key names read by TransConfig.GetValue from the INI file, not from the database row.
            /// </summary>
            public readonly static string TaltalixStatusCheckSpan = "NbStatusCheckTimeSpan";
            public readonly static string TaltalixNbExeBlockTimeAfterStart = "NbExeBlockTimeSpan";
            public readonly static string TaltalixSendQueryMessageSpan = "SendQueryMsgTimeSpan";
            public readonly static string TaltalixIsDescFieldByXml = "DescStyle";
            public readonly static string TaltalixIsWriteLog = "IsWriteLog";
            public readonly static string TaltalixFlushMaxCount = "FlushMaxCount";

            public readonly static string TaltalixRefreshLogSpan = "RefreshLogSpan";
            /// <summary>
            /// Fallbacks used when the INI value is missing or not an int.
            /// </summary>
            public readonly static int DefaultValueTaltalixRefreshLogSpan = 3 * 1000; //3秒
            public readonly static int DefaultSendQueryMessageSpan = 5;
            public readonly static bool DefaultIsWriteLog = true;
            public readonly static int DefaultFlushMaxCount = 10;
            public readonly static int DefaultNbExeBlockTimeSpan = 5;
            public readonly static int DefaultCheckStatusTimeSpan = 10;

            public readonly static string DefaultDescFieldStyle = "0"; // 默认Mdb模式


            /// <summary>
            /// Fixed once per process by the static constructor; _iniFile is created on the first
            /// GetValue after the file exists.
            /// </summary>
            static readonly string IniFilePath;
            static IniFiles _iniFile;
            static TransConfig()
            {
                string baseDir = string.Empty;

                baseDir = AppDomain.CurrentDomain.BaseDirectory;

                string dataDir = Path.Combine(baseDir, "Data");
                string tmpFileDir = Path.Combine(dataDir, "TmpFile");
                IniFilePath = Path.Combine(tmpFileDir, "UpLoadConfig.ini");
            }

            public static string GetValue(string configName)
            {
                //文件不存在就返回空字符串
                if (!File.Exists(IniFilePath))
                {
                    return string.Empty;
                }

                //文件存在，就读取文件存储。
                if (_iniFile == null)
                {
                    // Double-checked creation: the inner test stops two threads that both saw null
                    // from each building an instance.
                    lock (IniFilePath)
                    {
                        if (_iniFile == null)
                        {
                            _iniFile = new IniFiles(IniFilePath);
                        }
                    }
                }
                // A key missing from the section reads as an empty string, which the callers treat
                // as "use the default".
                return _iniFile.ReadString("TaltalixConfig", configName, string.Empty);
            }
        }


        /// <summary>
        /// Exposes one system option, the maximum number of concurrent JIO uploads and downloads,
        /// with 10 given in the attribute.
        /// </summary>
        internal class TransConfigSysOption
        {
            const string TaltalixMaxUserCountStr = "JIOUSERCOUNT";

            [SystemOptionAttribute(
            TaltalixMaxUserCountStr,
            "JIO数据上传和下载最大并发数",
            "其它",
            10,
             CaltaFen.ROL.SystemOption.Control.RadioListStyle.EditText)]
            public static int TaltalixMaxUserCount
            {
                get
                {
                    // Read by option key and group name on each access; nothing is cached here.
                    return SystemOptionManager.GetSystemOptionValue<int>(TaltalixMaxUserCountStr, "其它");
                }
            }
        }

        /// <summary>
        /// Keeps one scheme's configuration row in memory: values loaded once, changes queued in
        /// _modifyValues, and a flag that blocks use after the row is deleted.
        /// </summary>
        class TransConfigDataAccessBase
        {
            #region 表字段

            //业务系统配置表
            internal readonly static string TableTaltalixSysConfig = "SYS_JIOCONFIG";
            //服务器代码
            protected readonly static string FieldServerCode = "SERVERCODE";
            //扩展配置字段
            protected readonly static string TaltalixExtendConfig = "JIOEXTENDCONFIG";
            //所属方案
            internal readonly static string FieldTaltalixSchemeGuid = "JIOSCHEMEID";
            #endregion

            //当前是NB任务 是NB  那么JIOEXTENDCONFIG 第二位是1  都是 配置的
            internal readonly static string QueryNbDefaultSchemeWhereSql =
                string.Format("substr({0}.{1},2,1)='1'", TableTaltalixSysConfig, TaltalixExtendConfig);

            /// <summary>
            /// Also acts as the list of valid setting names: GetConfigValue and SetConfigValue
            /// reject any name not in it, and InitConfigValues reads exactly these columns.
            /// </summary>
            static Dictionary<string, string> _defaultConfig = new Dictionary<string, string>(16);
            /// <summary>
            /// Column types used to build parameters; it holds every default key plus the GUID and
            /// server code columns, so it covers every column of the insert.
            /// </summary>
            static readonly Dictionary<string, DbType> _FieldType = new Dictionary<string, DbType>(16);

            /// <summary>
            /// Built in the static constructor from _FieldType, so adding a column means adding it
            /// to both dictionaries.
            /// </summary>
            static readonly string _InsertSql;
            /// <summary>
            /// The Sql variants use ':' markers and the MySql variants use '?' markers; the same
            /// column names are used in both.
            /// </summary>
            static readonly string _DeleteSchemeConfigSql =
                string.Format("Delete from {0} where {1}=:{1}", TableTaltalixSysConfig, FieldTaltalixSchemeGuid);
            static readonly string _QueryConfigSql =
                string.Format("Select * from {0} where {1}=:{1}", TableTaltalixSysConfig, FieldTaltalixSchemeGuid);
            static readonly string _insertMySql;
            static readonly string _DeleteSchemeConfigMySql =
                string.Format("Delete from {0} where {1}=?{1}", TableTaltalixSysConfig, FieldTaltalixSchemeGuid);
            static readonly string _QueryConfigMySql =
                string.Format("Select * from {0} where {1}=?{1}", TableTaltalixSysConfig, FieldTaltalixSchemeGuid);
            static TransConfigDataAccessBase()
            {
                _defaultConfig.Add(TransConfig.TaltalixUpLoadOutTime, "10");
                _defaultConfig.Add(TransConfig.TaltalixDownLoadOutTime, "10");
                _defaultConfig.Add(TransConfig.UpdateEntityMode, CaltaFen.ROL.BLL.EntityUpdateMode.DefaultUpdateMode.ToString());
                _defaultConfig.Add(TransConfig.TaltalixIsUpLoad, "0");
                _defaultConfig.Add(TransConfig.TaltalixCantUpdataWhenUpLoad, "1");
                _defaultConfig.Add(TransConfig.Taltalix_EnumShowCodeTitles, "");
                _defaultConfig.Add(TransConfig.Taltalix_EnumShowStyle, "0");
                _defaultConfig.Add(TransConfig.TaltalixIsReplaceInvalidStrByEmpty, "1");
                _defaultConfig.Add(TransConfig.Taltalix_OnlyHasMapEntity, "0");
                _defaultConfig.Add(TransConfig.TaltalixIsFieldRelation, "1");
                // Packed flags, one character per position; position 0 is the parent-existence
                // check, which TransConfigDataAccess maps there.
                _defaultConfig.Add(TaltalixExtendConfig, "1000000000");
                _defaultConfig.Add(TransConfig.TaltalixCalFmlSchemes, "");
                _defaultConfig.Add(TransConfig.TaltalixCheckFmlSchemes, "");
                _defaultConfig.Add(TransConfig.TaltalixFmdmTableCode, TransConfig.TaltalixFmdmTableCodeDefaultValue);

                // The GUID is stored as 16 bytes from Guid.ToByteArray, matching AddGuidParameter.
                _FieldType.Add(FieldTaltalixSchemeGuid, DbType.Binary);
                _FieldType.Add(TransConfig.TaltalixUpLoadOutTime, DbType.Int32);
                _FieldType.Add(TransConfig.TaltalixDownLoadOutTime, DbType.Int32);
                _FieldType.Add(TransConfig.UpdateEntityMode, DbType.Int32);
                _FieldType.Add(TransConfig.TaltalixIsUpLoad, DbType.Int32);
                _FieldType.Add(TransConfig.TaltalixCantUpdataWhenUpLoad, DbType.Int32);
                _FieldType.Add(TransConfig.Taltalix_EnumShowCodeTitles, DbType.String);
                _FieldType.Add(TransConfig.Taltalix_EnumShowStyle, DbType.Int32);
                _FieldType.Add(TransConfig.TaltalixIsReplaceInvalidStrByEmpty, DbType.Int32);
                _FieldType.Add(TransConfig.Taltalix_OnlyHasMapEntity, DbType.Int32);
                _FieldType.Add(TransConfig.TaltalixIsFieldRelation, DbType.Int32);
                _FieldType.Add(TaltalixExtendConfig, DbType.String);
                _FieldType.Add(TransConfig.TaltalixFmdmTableCode, DbType.String);
                _FieldType.Add(FieldServerCode, DbType.String);
                _FieldType.Add(TransConfig.TaltalixCalFmlSchemes, DbType.String);
                _FieldType.Add(TransConfig.TaltalixCheckFmlSchemes, DbType.String);

                // All three lists come from the same enumeration, so each column lines up with its
                // marker, e.g. "JIOSCHEMEID,JIOUPLOADOUTTIME" with
                // ":JIOSCHEMEID,:JIOUPLOADOUTTIME".
                var insertFileds = new StringBuilder(128);
                var insertValues = new StringBuilder(128);
                var valuesPlache = new StringBuilder(128);
                foreach (var item in _FieldType)
                {
                    insertFileds.Append(item.Key).Append(",");
                    insertValues.Append(":").Append(item.Key).Append(",");
                    valuesPlache.Append("?").Append(item.Key).Append(",");
                }
                // Drops the trailing comma left by the loop.
                insertFileds.Length -= 1;
                insertValues.Length -= 1;
                valuesPlache.Length = valuesPlache.Length - 1;
                _InsertSql = string.Format("insert into {0} ( {1} ) values ( {2} )",
                    TableTaltalixSysConfig, insertFileds, insertValues);
                _insertMySql = string.Format("insert into {0} ( {1} ) values ( {2} )",
                    TableTaltalixSysConfig, insertFileds, valuesPlache);
            }

            public static Dictionary<string, string> DefaultConfig
            {
                get
                {
                    return _defaultConfig;
                }
            }

            /// <summary>
            /// Set once in the constructor; every query and update of this instance filters on it.
            /// </summary>
            public Guid SchemeGuid { get; private set; }

            /// <summary>
            /// Pending changes keyed by column name; an entry exists only while its value differs
            /// from the loaded one.
            /// </summary>
            Dictionary<string, string> _modifyValues =
                new Dictionary<string, string>(_defaultConfig.Count);
            /// <summary>
            /// The loaded row, null until the first InitConfigValues; after a commit it holds the
            /// committed values.
            /// </summary>
            protected Dictionary<string, string> _configValues;

            /// <summary>
            /// Set by DeleteSchemeConfig; afterwards GetConfigValue, SetConfigValue and
            /// CommitChange throw.
            /// </summary>
            bool _isConfigDeleted = false;

            protected TransConfigDataAccessBase(Guid schemeGuid)
            {
                SchemeGuid = schemeGuid;
            }

            /// <summary>
            /// Answers from the static defaults only; unknown names throw ArgumentException.
            /// </summary>
            public virtual string GetDefaultValue(string config)
            {
                if (!_defaultConfig.ContainsKey(config))
                {
                    throw new ArgumentException(string.Format("没有配置项{0}", config));
                }
                return _defaultConfig[config];
            }


            /// <summary>
            /// Checks run in this order: deleted row, unknown name, null context; only then is the
            /// row loaded.
            /// </summary>
            public virtual string GetConfigValue(string config, IContext rolContext)
            {
                if (_isConfigDeleted)
                {
                    throw new InvalidOperationException("方案的配置项已经从数据库删除，无法获取值");
                }
                if (!_defaultConfig.ContainsKey(config))
                {
                    throw new ArgumentException(string.Format("没有配置项{0}", config));
                }

                if (rolContext == null)
                {
                    throw new ArgumentNullException("rolContext");
                }
                InitConfigValues(rolContext);
                string value;
                // A queued value wins over the loaded one, so reads between SetConfigValue calls
                // already see the change.
                if (_modifyValues.TryGetValue(config, out value))
                {
                    return value;
                }
                return _configValues[config];
            }

            /// <summary>
            /// Queues a change and, when isSetValueFinish is true, writes every queued change at
            /// once.
            /// </summary>
            public virtual void SetConfigValue(string config, string value, IContext rolContext, bool isSetValueFinish)
            {
                if (_isConfigDeleted)
                {
                    throw new InvalidOperationException("方案的配置项已经从数据库删除，无法设置值");
                }
                if (!_defaultConfig.ContainsKey(config))
                {
                    throw new ArgumentException(string.Format("没有配置项{0}", config));
                }
                if (rolContext == null)
                {
                    throw new ArgumentNullException("rolContext");
                }
                InitConfigValues(rolContext);
                // Setting a value back to what was loaded cancels the pending entry; e.g. loaded
                // "10", set "20", then set "10" leaves nothing to write.
                if (_configValues[config] == value)
                {
                    if (_modifyValues.ContainsKey(config))
                    {
                        _modifyValues.Remove(config);
                    }
                }
                else
                {
                    _modifyValues[config] = value;
                }
                if (isSetValueFinish)
                {
                    // A final call with nothing pending still calls CommitChange, which returns
                    // without touching the database.
                    CommitChange(rolContext);
                }
            }

            static void AddGuidParameter(IDao dao, IDaCommand command, Guid guid)
            {
                // The scheme GUID is passed as its 16-byte array, as the column is typed Binary.
                command.Parameters.Add(dao.CreateParameter(
                    FieldTaltalixSchemeGuid, DbType.Binary, guid.ToByteArray()));
            }

            static void AddLocalServerCodeParameter(IDao dao, IDaCommand command)
            {
                // The server code comes from the multi-stage deploy manager's local server at
                // insert time.
                string localServerCdoe = MSDManagerFactory.GetDataManageInstance().LocalServer.Code.ToString();
                command.Parameters.Add(dao.CreateParameter(
                    FieldServerCode, DbType.String, localServerCdoe));
            }

            public void DeleteSchemeConfig(IContext rolContext)
            {
                if (rolContext == null || rolContext.Dao == null)
                {
                    throw new ArgumentNullException("rolContext");
                }

                string sql = string.Format(string.Empty);
                // Only the Sql and MySql database types are handled; any other type throws
                // DatabaseException before a command is built.
                switch (rolContext.Dao.DatabaseType)
                {
                    case DatabaseType.Sql:
                    {
                        sql = TransConfigDataAccessBase._DeleteSchemeConfigSql;
                        break;
                    }
                    case DatabaseType.MySql:
                    {
                        sql = TransConfigDataAccessBase._DeleteSchemeConfigMySql;
                        break;
                    }
                    default:
                        throw new DatabaseException("不支持的数据库类型！");
                }
                using (var command = rolContext.Dao.CreateCommand(sql))
                {
                    AddGuidParameter(rolContext.Dao, command, SchemeGuid);
                    int count = command.ExecuteNonQuery();
                    // Exactly one row must be deleted; zero rows, for a scheme with no
                    // configuration, also throws, and the deleted flag is then left unset.
                    if (count != 1)
                    {
                        throw new ApplicationException(
                            string.Format("删除方案{0}的配置出错", SchemeGuid));
                    }
                    _isConfigDeleted = true;
                }
            }

            /// <summary>
            /// Converts stored text to the parameter value: Int32 columns via Convert.ToInt32,
            /// which throws on non-numeric text, and String columns as they are; any other type
            /// throws.
            /// </summary>
            static object GetParameterValueByDbType(DbType type, string value)
            {
                switch (type)
                {
                    case DbType.Int32:
                        {
                            return Convert.ToInt32(value);
                        }
                    case DbType.String:
                        {
                            return value;
                        }
                    default:
                        throw new NotSupportedException(
                            "Jio方案配置查询出错，不支持的数据类型。");
                }
            }

            /// <summary>
            /// Writes all queued changes in one UPDATE filtered by the scheme GUID, then moves them
            /// into the loaded values.
            /// </summary>
            private void CommitChange(IContext rolContext)
            {
                if (_isConfigDeleted)
                {
                    throw new InvalidOperationException("方案的配置项已经从数据库删除，无法更新");
                }
                if (_modifyValues.Count == 0)
                {
                    return;
                }

                var updateSql = new StringBuilder(255);
                updateSql.Append("update ").Append(TableTaltalixSysConfig).Append(" set ");
                // The key array is taken once so the SET clause and the parameters use the same
                // names in the same order.
                string[] parts = _modifyValues.Keys.ToArray();
                string[] setParts = new string[parts.Length];
                int i = 0;
                foreach (var part in parts)
                {
                    setParts[i++] = string.Format(" {0}=:{0} ", part);
                }
                updateSql.Append(string.Join(",", setParts));
                // With two pending keys the text is "update SYS_JIOCONFIG set  A=:A , B=:B  where
                // JIOSCHEMEID =:JIOSCHEMEID".
                updateSql.Append(" where ").Append(FieldTaltalixSchemeGuid).Append(" =:").Append(FieldTaltalixSchemeGuid);
                switch (rolContext.Dao.DatabaseType)
                {
                    case DatabaseType.Sql:
                        {
                            using (var cmd = rolContext.Dao.CreateCommand(updateSql.ToString()))
                            {
                                foreach (var field in parts)
                                {
                                    var dbType = _FieldType[field];
                                    cmd.Parameters.Add(
                                        rolContext.Dao.CreateParameter(
                                        field, dbType, GetParameterValueByDbType(dbType, _modifyValues[field])));
                                }
                                AddGuidParameter(rolContext.Dao, cmd, SchemeGuid);
                                int count = cmd.ExecuteNonQuery();
                                // The update must touch exactly one row; otherwise it throws and
                                // the pending values are kept.
                                if (count != 1)
                                {
                                    throw new ApplicationException(
                                        string.Format("方案{0}配置修改失败", SchemeGuid));
                                }
                            }
                            break;
                        }
                    case DatabaseType.MySql:
                        {
                            // The statement is built with ':' markers and switched to '?' for
                            // MySql.
                            updateSql = updateSql.Replace(":", "?");
                            using (var cmd = rolContext.Dao.CreateCommand(updateSql.ToString()))
                            {
                                foreach (var field in parts)
                                {
                                    var dbType = _FieldType[field];
                                    cmd.Parameters.Add(
                                        rolContext.Dao.CreateParameter(
                                        field, dbType, GetParameterValueByDbType(dbType, _modifyValues[field])));
                                }
                                AddGuidParameter(rolContext.Dao, cmd, SchemeGuid);
                                var count = cmd.ExecuteNonQuery();
                                if (count != 1)
                                {
                                    throw new ApplicationException(
                                        string.Format("方案{0}配置修改失败", SchemeGuid));
                                }
                            }
                            break;
                        }
                    default:
                        {
                            throw new DatabaseException("不支持的数据库类型!");
                        }
                }
                // Runs only after a successful update, so the cache matches the database before
                // the pending set is cleared.
                foreach (var field in parts)
                {
                    _configValues[field] = _modifyValues[field];
                }
                _modifyValues.Clear();
            }

            /// <summary>
            /// Loads the scheme's row once per instance; later calls return at once, so the row is
            /// never re-read.
            /// </summary>
            void InitConfigValues(IContext rolContext)
            {
                if (_configValues != null)
                {
                    return;
                }
                Dictionary<string, string> values = new Dictionary<string, string>();

                string sql = string.Empty;
                switch (rolContext.Dao.DatabaseType)
                {
                    case DatabaseType.Sql:
                        {
                            sql = TransConfigDataAccessBase._QueryConfigSql;
                            break;
                        }
                    case DatabaseType.MySql:
                        {
                            sql = TransConfigDataAccessBase._QueryConfigMySql;
                            break;
                        }
                    default:
                        {
                            throw new DatabaseException("不支持色数据库类型！");
                        }
                }

                using (var command = rolContext.Dao.CreateCommand(sql))
                {
                    AddGuidParameter(rolContext.Dao, command, SchemeGuid);
                    using (var reader = command.ExecuteReader())
                    {
                        // Only the first row is read, and one column is read for each default key,
                        // including JIOEXTENDCONFIG but not the server code.
                        if (reader.Read())
                        {
                            foreach (var item in _defaultConfig)
                            {
                                // ToString is applied to each column value, so a database null
                                // becomes an empty string.
                                values.Add(item.Key, reader[item.Key].ToString());
                            }
                            _configValues = values;
                        }
                        else
                        {
                            // A scheme with no row cannot be read or written; _configValues stays
                            // null and the next call queries again.
                            throw new ApplicationException(
                                string.Format("未查询到方案【{0}】对应的配置。", SchemeGuid));
                        }
                    }
                }
            }

            /// <summary>
            /// Static twin of DeleteSchemeConfig that needs no loaded instance; it also requires
            /// exactly one deleted row.
            /// </summary>
            public static void DeleteConfig(Guid schemeGuid, IContext rolContext)
            {
                if (rolContext == null || rolContext.Dao == null)
                {
                    throw new ArgumentNullException("rolContext");
                }

                string sql = string.Empty;
                switch (rolContext.Dao.DatabaseType)
                {
                    case DatabaseType.Sql:
                        {
                            sql = TransConfigDataAccessBase._DeleteSchemeConfigSql;
                            break;
                        }
                    case DatabaseType.MySql:
                        {
                            sql = TransConfigDataAccessBase._DeleteSchemeConfigMySql;
                            break;
                        }
                    default:
                        throw new DatabaseException("不支持的数据库类型！");
                }

                using (var command = rolContext.Dao.CreateCommand(sql))
                {
                    AddGuidParameter(rolContext.Dao, command, schemeGuid);
                    int count = command.ExecuteNonQuery();
                    if (count != 1)
                    {
                        throw new ApplicationException(
                            string.Format("删除方案{0}的配置出错", schemeGuid));
                    }
                }
            }

            public static void InsertConfigDefault(Guid schemeGuid, IContext rolContext)
            {
                if (rolContext == null || rolContext.Dao == null)
                {
                    throw new ArgumentNullException("rolContext");
                }

                string sql = string.Empty;
                switch (rolContext.Dao.DatabaseType)
                {
                    case DatabaseType.Sql:
                        {
                            sql = TransConfigDataAccessBase._InsertSql;
                            break;
                        }
                    case DatabaseType.MySql:
                        {
                            sql = TransConfigDataAccessBase._insertMySql;
                            break;
                        }
                    default:
                        throw new DatabaseException("不支持的数据库类型！");
                }
                using (var command = rolContext.Dao.CreateCommand(sql))
                {
                    // Parameters are named after the columns, one per default key; the GUID and
                    // server code are added after them.
                    foreach (var item in _defaultConfig)
                    {
                        var dbType = _FieldType[item.Key];
                        command.Parameters.Add(
                            rolContext.Dao.CreateParameter(
                            item.Key, dbType, GetParameterValueByDbType(dbType, item.Value)));
                    }
                    AddGuidParameter(rolContext.Dao, command, schemeGuid);
                    AddLocalServerCodeParameter(rolContext.Dao, command);
                    int count = command.ExecuteNonQuery();
                    if (count != 1)
                    {
                        throw new ApplicationException(
                            string.Format("方案{0}默认配置插入失败", schemeGuid));
                    }
                }
            }
        }

        /// <summary>
        /// Adds the extended settings, which live as single characters in the JIOEXTENDCONFIG
        /// column instead of in columns of their own.
        /// </summary>
        class TransConfigDataAccess : TransConfigDataAccessBase
        {
            /// <summary>
            /// Only used as the initial capacity of the two dictionaries below.
            /// </summary>
            static readonly int _exConfigCount = 10;

            /// <summary>
            /// Maps each extended setting to its character index in the extend string.
            /// </summary>
            static Dictionary<string, int> _configExPlaceDic = new Dictionary<string, int>(_exConfigCount);
            /// <summary>
            /// Default values of the extended settings; a name found here goes through the
            /// extend-string path in both Get and Set.
            /// </summary>
            static Dictionary<string, string> _defaultValue =
                                new Dictionary<string, string>(_exConfigCount);

            static void InitDefaultValue()
            {
                _defaultValue.Add(TransConfig.TaltalixExIsCheckParentExist, "1");
            }

            static void InitExPlace()
            {
                _configExPlaceDic.Add(TransConfig.TaltalixExIsCheckParentExist, 0);
            }

            /// <summary>
            /// Both tables are filled once per process before any instance is used.
            /// </summary>
            static TransConfigDataAccess()
            {
                InitExPlace();
                InitDefaultValue();
            }

            public static TransConfigDataAccess NewInstance(Guid schemeGuid)
            {
                return new TransConfigDataAccess(schemeGuid);
            }

            private TransConfigDataAccess(Guid schemeGuid)
                : base(schemeGuid)
            {
            }

            /// <summary>
            /// Extended defaults are answered here; all other names fall through to the base
            /// defaults, which throw for unknown names.
            /// </summary>
            public override string GetDefaultValue(string configName)
            {
                string value;
                if (_defaultValue.TryGetValue(configName, out value))
                {
                    return value;
                }
                return base.GetDefaultValue(configName);
            }

            public override string GetConfigValue(string config, IContext rolContext)
            {
                if (!_defaultValue.ContainsKey(config))
                {
                    return base.GetConfigValue(config, rolContext);
                }
                // Reads the whole extend string, including any queued change to it, and takes one
                // character.
                string extendConfigValue = base.GetConfigValue(TaltalixExtendConfig, rolContext);
                return GetConfigValueEx(config, extendConfigValue);
            }

            string GetConfigValueEx(string config, string extendConfigValue)
            {
                int place = _configExPlaceDic[config];
                // Each extended setting is one character at a fixed index in the JIOEXTENDCONFIG
                // string. With the default "1000000000" and TaltalixExIsCheckParentExist at index 0,
                // the value read is "1".
                return extendConfigValue.Substring(place, 1);
            }

            /// <summary>
            /// Returns the extend string with one position replaced; the input is returned
            /// unchanged when that character already equals value.
            /// </summary>
            string SetConfigValueEx(string config, string value, string extendConfigValue)
            {
                int place = _configExPlaceDic[config];
                if (extendConfigValue[place].ToString() == value)
                {
                    return extendConfigValue;
                }

                // Copies every character except the one at place, where value is written, e.g.
                // "1000000000" with "0" at 0 becomes "0000000000".
                var newExtend = new StringBuilder(extendConfigValue.Length);
                int i = 0;
                for (; i < extendConfigValue.Length; ++i)
                {
                    if (i != place)
                    {
                        newExtend.Append(extendConfigValue[i]);
                    }
                    else
                    {
                        newExtend.Append(value);
                    }
                }
                return newExtend.ToString();
            }
            public override void SetConfigValue(string config, string value, IContext rolContext, bool isSetValueFinished)
            {
                if (!_defaultValue.ContainsKey(config))
                {
                    base.SetConfigValue(config, value, rolContext, isSetValueFinished);
                    return;
                }
                // Reading through GetConfigValue picks up a pending extend string, so several
                // extended changes before a commit build on each other.
                string extendConfigValue = GetConfigValue(TaltalixExtendConfig, rolContext);
                extendConfigValue = SetConfigValueEx(config, value, extendConfigValue);
                // The new extend string is queued like any ordinary setting and, with the finish
                // flag, committed with the rest.
                base.SetConfigValue(TaltalixExtendConfig, extendConfigValue, rolContext, isSetValueFinished);
            }
        }
    }
}
