using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.ImportAndExport.Common
{
    /// <summary>
    /// 数据导入导出使用到的常量
    /// </summary>
    public class ConstData
    {
        #region 公用常量
        /// <summary>
        /// 视图表前缀
        /// </summary>
        public const string MainTablePrex = "a";

        /// <summary>
        /// Y
        /// </summary>
        public const string Yes = "Y";

        /// <summary>
        /// 更新时间
        /// </summary>
        public const string UpDateTime = "updatetime";

        /// <summary>
        /// 分批处理数字
        /// </summary>
        public const string One = "1";

        /// <summary>
        /// 序列表导出导入所需字段数量
        /// </summary>
        public const int SeqFieldCount = 9;

        /// <summary>
        /// MySql序列表导出导入所需字段数量
        /// </summary>
        public const int MySqlSeqFieldCont = 5;

        /// <summary>
        /// 主键索引表导出导入所需字段数量
        /// </summary>
        public const int PkIndexItemCount = 11;

        #region 导出相关

        /// <summary>
        /// 单个文件的大小
        /// </summary>
        public const int BlockSize = 10000000;

        /// <summary>
        /// 备份类型数据一次导出数据大小
        /// </summary>
        public const int BackupBlockSize = 20000000;
        #endregion
        #endregion

        /// <summary>
        /// 版本表表名
        /// </summary>
        public const string VersionName = "version";

        /// <summary>
        /// MySql数据库序列表名
        /// </summary>
        public const string MySqlSeqTableName = "sequences";

        /// <summary>
        /// 序列表表名
        /// </summary>
        public const string SeqTableName = "all_sequences";

        /// <summary>
        /// 序列表数据文件名
        /// </summary>
        public const string SeqFileName = "all_sequences.txt";

        /// <summary>
        /// 主键索引表表名
        /// </summary>
        public const string PkIndexTableName = "all_pkindex";

        /// <summary>
        /// 主键索引表数据文件名
        /// </summary>
        public const string PkIndexFileName = "all_pkindex.txt";

        /// <summary>
        /// 需要进行特殊处理的表名
        /// </summary>
        public const string SpecilDealTable = "sys_datastaterecord";

        /// <summary>
        /// 需要特殊处理的表的插入触发器
        /// </summary>
        public const string SpecilDealTrigger = "TRG_DATASTATEUPDATER";

        #region Export/Import
        /// <summary>
        /// 生成文件的存放文件目录
        /// </summary>
        public const string FilePathRoot = "~/data/TmpFile/ImportExport/";

        /// <summary>
        /// 导出文件的目录
        /// </summary>
        public const string TempFileDirectory = "Export/";

        // 最后一定要加"/"
        /// <summary>
        /// 导出数据的临时目录
        /// </summary>
        public const string TempFilePath = "~/data/TmpFile/ImportExport/Export/";

        /// <summary>
        /// 二进制文件的后缀
        /// </summary>
        public const string BinaryDataFileNameSuffix = "_Binary";

        /// <summary>
        /// 配置文件存放目录
        /// </summary>
        public const string ParameterFileDirectory = "ParaFile/";

        /// <summary>
        /// 配置文件存放路径
        /// </summary>
        public const string ParameterFilePath = "~/data/TmpFile/ImportExport/ParaFile/";

        /// <summary>
        /// 配置文件名
        /// </summary>
        public const string ConfigFileName = "ConfigFile.xml";

        /// <summary>
        /// 表结构文件名
        /// </summary>
        public const string SystemTableStructFileName = "TableStruct.xml";

        /// <summary>
        /// 业务表的文件名
        /// </summary>
        public const string BusinessTableStructFileName = "BusinessTableStruct.xml";
        #endregion

        //以下为数据导入导出需要使用的表名
        #region 数据导入导出使用到的表名

        /// <summary>
        /// 多维查询定义相关的表
        /// </summary>
        public const string TableName_QueryModalGroup = "SYS_QUERYMODALGROUP";
        /// <summary>
        /// 多维查询定义相关的表
        /// </summary>
        public const string TableName_QueryModalDefine = "SYS_QUERYMODALDEFINE";
        /// <summary>
        /// 多维查询定义相关的表
        /// </summary>
        public const string TableName_QueryModalService = "SYS_QUERYMODALSERVICE";
        /// <summary>
        /// 多维查询定义相关的表
        /// </summary>
        public const string TableName_QueryBlock = "SYS_QUERYBLOCK";
        /// <summary>
        /// 多维查询定义相关的表
        /// </summary>
        public const string TableName_QueryTitleDefine = "SYS_QUERYTITLEDEFINE";
        /// <summary>
        /// 多维查询定义相关的表
        /// </summary>
        public const string TableName_QueryDragDefine = "SYS_QUERYDRAGDEFINE";
        /// <summary>
        /// 多维查询定义相关的表
        /// </summary>
        public const string TableName_QueryLevel = "SYS_QUERYLEVEL";
        /// <summary>
        /// 多维查询定义相关的表
        /// </summary>
        public const string TableName_QuerySelectItem = "SYS_QUERYSELECTITEM";
        /// <summary>
        /// 多维查询定义相关的表
        /// </summary>
        public const string TableName_QueryCaliberGroup = "SYS_QUERYCALIBERGROUP";
        /// <summary>
        /// 多维查询定义相关的表
        /// </summary>
        public const string TableName_QueryCaliber = "SYS_QUERYCALIBER";
        /// <summary>
        /// 多维查询定义相关的表
        /// </summary>
        public const string TableName_QueryCaliberItem = "SYS_QUERYCALIBERITEM";
        /// <summary>
        /// 多维查询定义相关的表
        /// </summary>
        public const string TableName_QueryCaution = "SYS_QUERYCAUTION";
        /// <summary>
        /// 多维查询定义相关的表
        /// </summary>
        public const string TableName_QueryDataLink = "SYS_QUERYDATALINK";

        /// <summary>
        /// 合并报表相关的表
        /// </summary>
        public const string TableName_CLDCOMPANIES = "CFS_CLDCOMPANIES";
        /// <summary>
        /// 合并报表相关的表
        /// </summary>
        public const string TableName_CLDCOMPSOLUTION = "CFS_CLDCOMPSOLUTION";
        /// <summary>
        /// 合并报表相关的表
        /// </summary>
        public const string TableName_CLDRULEDETAIL = "CFS_CLDRULEDETAIL";
        /// <summary>
        /// 合并报表相关的表
        /// </summary>
        public const string TableName_CLDRULEGROUP = "CFS_CLDRULEGROUP";
        /// <summary>
        /// 合并报表相关的表
        /// </summary>
        public const string TableName_CLDRULES = "CFS_CLDRULES";
        /// <summary>
        /// 合并报表相关的表
        /// </summary>
        public const string TableName_CLDSYSINFO = "CFS_CLDSYSINFO";
        /// <summary>
        /// 合并报表相关的表
        /// </summary>
        public const string TableName_CLDTABLELIST = "CFS_CLDTABLELIST";
        /// <summary>
        /// 合并报表相关的表
        /// </summary>
        public const string TableName_COMMONSIDETAIL = "CFS_COMMONSIDETAIL";
        /// <summary>
        /// 合并报表相关的表
        /// </summary>
        public const string TableName_COMMONSUBITEM = "CFS_COMMONSUBITEM";
        /// <summary>
        /// 合并报表相关的表
        /// </summary>
        public const string TableName_COMPCLDSTATUS = "CFS_COMPCLDSTATUS";
        /// <summary>
        /// 合并报表相关的表
        /// </summary>
        public const string TableName_CTTSUBITEMS = "CFS_CTTSUBITEMS";
        /// <summary>
        /// 合并报表相关的表
        /// </summary>
        public const string TableName_INDERECTCOMP = "CFS_INDERECTCOMP";
        /// <summary>
        /// 合并报表相关的表
        /// </summary>
        public const string TableName_LINKTASKINFO = "CFS_LINKTASKINFO";
        /// <summary>
        /// 合并报表相关的表
        /// </summary>
        public const string TableName_SEGMENTREPORT = "CFS_SEGMENTREPORT";
        /// <summary>
        /// 合并报表相关的表
        /// </summary>
        public const string TableName_STDETAIL = "CFS_STDETAIL";
        /// <summary>
        /// 合并报表相关的表
        /// </summary>
        public const string TableName_WORKPAPERTABLE = "CFS_WORKPAPERTABLE";
        /// <summary>
        /// 合并报表相关的表
        /// </summary>
        public const string TableName_WPTDETAIL = "CFS_WPTDETAIL";

        // SRDATA相关的表

        /// <summary>
        /// SRDATA相关的表
        /// </summary>
        public const string TableName_SEGMENTRPT = "CFS_SEGMENTRPT";
        /// <summary>
        /// SRDATA相关的表
        /// </summary>
        public const string TableName_SRDETAIL = "CFS_SRDETAIL";
        /// <summary>
        /// SRDATA相关的表
        /// </summary>
        public const string TableName_SRCONTENT = "CFS_SRCONTENT";
        /// <summary>
        /// SRDATA相关的表
        /// </summary>
        public const string TableName_SRDATA = "CFS_SRDATA";    

        /// <summary>
		/// 因此处要删除多维数据集，查询定义中的SYS表结构修改，故将所有的CFS_表进行备份迁移，之后再删掉
		/// </summary>
		public const string TableName_CFS_QUERYCALIBER = "CFS_QUERYCALIBER";
        /// <summary>
        /// 因此处要删除多维数据集，查询定义中的SYS表结构修改，故将所有的CFS_表进行备份迁移，之后再删掉
        /// </summary>
        public const string TableName_CFS_QUERYCALIBERITEM = "CFS_QUERYCALIBERITEM";

        /// <summary>
        /// 禁用外键,导入时修改TableName_SYS_CFS_SUB表的主键方式
        /// </summary>
        public const string TableName_DES_SYS_CFS_SUB = "DES_SYS_CFS_SUB";
        /// <summary>
        /// 禁用外键,导入时修改TableName_SYS_CFSBUSDELOG表的主键方式
        /// </summary>
        public const string TableName_DES_SYS_CFSBUSDELOG = "DES_SYS_CFSBUSDELOG";
        /// <summary>
        /// 禁用外键,导入时修改 SYS_CFS_SUB表的主键
        /// </summary>
        public const string TableName_SYS_CFS_SUB = "SYS_CFS_SUB";
        /// <summary>
        /// 禁用外键,导入时修改 SYS_CFSBUSDELOG表的主键
        /// </summary>
        public const string TableName_SYS_CFSBUSDELOG = "SYS_CFSBUSDELOG";

        //TableName_CFS_SUB体系号,替换模板表时需要将此指定表名的模板表数据单独导入
        /// <summary>
        /// 子合并导出用
        /// </summary>
        public const string TableName_CFS_SUB = "CFS_SUB_体系ID";

		//TableName_ADJUSTMENT任务号,调整分录导入时需要特殊添加的数据
		/// <summary>
		/// 子合并导出用
		/// </summary>
		public const string TableName_ADJUSTMENT = "CFS_ADJUSTMENT_任务ID";

        /// <summary>
        /// 业务参数
        /// </summary>
        public const string TableName_BUSINESS_CONFIG = "SYS_BUSINESS_CONFIG";

        // 浮动区域相关的表

        /// <summary>
        /// 浮动区域相关的表
        /// </summary>
        public const string TableName_FLOATREGIONGROUP = "SYS_FLOATREGIONGROUP";

        /// <summary>
        /// 浮动区域相关的表
        /// </summary>
        public const string TableName_FLOATREGIONSCHEME = "SYS_FLOATREGIONSCHEME";

        /// <summary>
        /// 浮动区域相关的表
        /// </summary>
        public const string TableName_FLOATREGIONSETTING = "SYS_FLOATREGIONSETTING";

        /// <summary>
        /// 浮动区域相关的表
        /// </summary>
        public const string TableName_REGIONGROUPLINK = "SYS_REGIONGROUPLINK";
        #endregion
    }
}
