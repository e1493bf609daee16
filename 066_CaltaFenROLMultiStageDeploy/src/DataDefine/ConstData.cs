/*
 * Central string constants for the multi-stage deployment code: configuration key names,
 * app-relative folders for synchronization files, XML configuration file names, temporary table
 * names and separator arrays for splitting lists. Each full path constant is FilePathRoot joined
 * with its matching directory name, so each pair must change together.
 */
namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    public class ConstData
    {
        /// <summary>
        /// 模块配置
        /// </summary>
        public const string MultiConfig_StageCount = "MSDStageNum";//逻辑层数
        public const string MultiConfig_IsRootServer = "MSDIsRootServer";
        public const string MultiConfit_LocalIP = "MSDLocalIP";
        public const string MultiConfig_LocalUrl = "MSDlocalUrl";
        public const string MultiConfig_AllowCFS = "AllowCFS";//是否加载客户字段配置文件
        public const string MultiConfig_CapaCity = "MSDCapaCity";   //并发进程数
       

        /// <summary>
        /// 文件位置
        /// </summary>
        public const string FilePathRoot = "~/data/SynchronizeFile/";
        /// <summary>
        /// TempFilePath equals FilePathRoot + TempFileDirectory. The same holds for each other
        /// XxxFilePath and its XxxFileDirectory, and for AuthorityPath with AuthorityFileDirectory.
        /// </summary>
        public const string TempFileDirectory = "Tempfile/";
        public const string TempFilePath = "~/data/SynchronizeFile/Tempfile/";
        public const string BusinessDataFileDirectory = "DataFile/";
        public const string BusinessDataFilePath = "~/data/SynchronizeFile/DataFile/";
        public const string ParameterFileDirectory = "ParaFile/";
        /// <summary>
        /// This is a single directory segment. The full path built from it is PublishParaDirectory,
        /// which is FilePathRoot plus this value.
        /// </summary>
        public const string PublishParaFilePath = "PublishFile/";
        public const string ParameterFilePath = "~/data/SynchronizeFile/ParaFile/";
        public const string PublishParaDirectory = "~/data/SynchronizeFile/PublishFile/";
        public const string ServerFileDirectory = "ServerFile/";
        public const string ServerFilePath = "~/data/SynchronizeFile/ServerFile/";
        public const string EntityFileDirectory = "EntityFile/";
        public const string EntityFilePath = "~/data/SynchronizeFile/EntityFile/";
        public const string AuthorityFileDirectory = "AuthorityFile/";
        public const string AuthorityPath = "~/data/SynchronizeFile/AuthorityFile/";
        public const string EnumFileDirectory = "EnumFile/";
        public const string EnumFilePath = "~/data/SynchronizeFile/EnumFile/";
        public const string ResultFileDirectory = "ResultFile/";
        public const string ResultFilePath = "~/data/SynchronizeFile/ResultFile/";

        /// <summary>
        /// 二进制文件后缀
        /// </summary>
        public const string BinaryDataFileNameSuffix = "_Binary";

        /// <summary>
        /// 配置文件名
        /// </summary>
        public const string SynchronizeConfigFileName = "SynchConfig.xml";  //映射配置文件
        public const string BusinessTableStructFileName = "BusinessTableStruct.xml";//业务表结构文件
        public const string SystemTableStructFileName = "SystemTableStruct.xml";//系统表结构配置文件

        /// <summary>
        /// 临时表名
        /// </summary>
        public const string MainTablePrex = "a";
        /// <summary>
        /// Single-letter prefix paired with MainTablePrex; the two values must stay distinct from
        /// each other.
        /// </summary>
        public const string SubTablePrex = "b";
        public const string TempDWForExport = "DW_TEMP_EXPORT";
        public const string TempDWForImport = "DW_TEMP_IMPORT";


        //服务器分割符
        public static readonly string[] EntitySpliter = new string[] { ",", };

        /// <summary>
        /// Each splitter is a one-element string array, so it can be passed straight to
        /// String.Split(string[], StringSplitOptions).
        /// </summary>
        public static readonly string[] ServerSpliter = new string[] { ";" };
        public static readonly string[] ServerNameSpliter = new string[] { "|" };
        public static readonly string[] ServerCodeSpliter = new string[] { "#" };
        public static readonly string[] SynRootEntityKeySpliter = new string[] { "&" };

        /// <summary>
        /// Application-rooted path to an ASP.NET user control (.ascx).
        /// </summary>
        public const string MSDJobProcessorUrl = "/Modules/MultiStageDeploy/PopUpWindow/PlanTask/MSDWizard.ascx";
        /// <summary>
        /// One-element array holding a double-quote character, for splitting text on quotes.
        /// </summary>
        public static readonly string[] WebTableKeyTagBugSpliter = new string[] { "\""};

        /// <summary>
        /// Takes one argument in its {0} slot. DateFormat below is a year-month-day pattern with a
        /// 24-hour clock and seconds.
        /// </summary>
        public const string MSDLastTime = "最近同步时间：{0}";
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";
    }
}
