/*
 * Static helpers for an import/export feature. They create uniquely named export folders and a
 * fixed parameter-file folder, resolved through the web request when one exists and through the
 * application base directory otherwise. They fill caller-supplied lists with lowercased table
 * names taken from fixed lists, from a table-name provider, or from a database query. They also
 * build file paths inside an export folder and read its config and table-structure XML files
 * through TableImportExport. Finally they rebuild dictionary tables through a publisher and create
 * UPDATETIME triggers on Oracle or MySql. The only shared state is the lock that serializes folder
 * creation.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using CaltaFen.ROL.Definitions;
using CaltaFen.Library.DAO;
using CaltaFen.Nep.DA;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;

namespace CaltaFen.ROL.ImportAndExport.Common
{
    public class Helper
    {
        /// <summary>
        /// 用于序列化纸带实例、备份文件夹实例
        /// </summary>
        private static readonly object lockHelper = new object();
        /// <summary>
        ///  创建一个新文件夹
        /// </summary>
        /// <param name="preStr"> 文件夹前缀</param>
        /// <param name="directoryName"> out 文件夹名称</param>
        /// <returns> 文件夹全路径</returns>
        public static string CreateNewDirectoryWithPreStr(string preStr, out string directoryName)
        {
            // The lock makes the existence check and the CreateDirectory call one step for every
            // caller of this method in this process, so two threads cannot settle on the same
            // folder name between checking it and creating it.
            lock (lockHelper)
            {
               
                // An out parameter must be assigned on every path before return, so it starts
                // empty and is overwritten in both branches.
                directoryName = string.Empty;
                string newDirectory = null;
                // Inside a web request the folder is mapped from the application root with
                // MapPath; outside one (a service or test host, for example) the same relative
                // path is appended to the AppDomain base directory instead.
                if (HttpContext.Current != null)
            {
                // A null prefix becomes empty, so the name starts with an underscore; for example
                // preStr "Exp" gives "Exp_" followed by a new GUID string.
                directoryName = string.Format("{0}_{1}", (null == preStr) ? string.Empty : preStr, Guid.NewGuid().ToString());
                newDirectory = HttpContext.Current.Request.MapPath("~/data/TmpFile/ImportExport/Export/") + directoryName + "/";
                // Regenerates the GUID until no folder of that name exists; a repeat GUID is
                // practically never produced, so this normally runs zero times.
                while (System.IO.Directory.Exists(newDirectory))
                {
                    directoryName = string.Format("{0}_{1}", (null == preStr) ? string.Empty : preStr, Guid.NewGuid().ToString());
                    newDirectory = HttpContext.Current.Request.MapPath("~/data/TmpFile/ImportExport/Export/") + directoryName + "/";
                }
            }
            else
            {
                string relativePath = "~/data/TmpFile/ImportExport/Export/";
                // Stripping "~/" leaves "data/TmpFile/ImportExport/Export/", which is concatenated
                // straight onto BaseDirectory, so this relies on BaseDirectory ending with a path
                // separator.
                relativePath = relativePath.Replace("~/", "");
                directoryName = string.Format("{0}_{1}", (null == preStr) ? string.Empty : preStr, Guid.NewGuid().ToString());
                newDirectory = AppDomain.CurrentDomain.BaseDirectory + relativePath + directoryName + "/";
                while (System.IO.Directory.Exists(newDirectory))
                {
                    directoryName = string.Format("{0}_{1}", (null == preStr) ? string.Empty : preStr, Guid.NewGuid().ToString());
                    newDirectory = AppDomain.CurrentDomain.BaseDirectory + relativePath + directoryName + "/";
                }
            }
            // CreateDirectory also creates any missing parent folders such as Export itself. The
            // returned path ends with "/", which the GetFilePath_* helpers depend on because they
            // append file names without a separator.
            System.IO.Directory.CreateDirectory(newDirectory);
            return newDirectory;
            }
        }

        /// <summary>
        /// 获取参数表名称- 全字典表
        /// </summary>
        /// <param name="paraTableNames">全字典表名称</param>
        /// <param name="pType">参数类型：发布库、设计库</param>
        public static void GetTableName_AllParas(List<string> paraTableNames, ParamType pType)
        {
            // The caller's list is emptied and refilled, so a null list throws here. Each name
            // comes from ParamTableProvider for the given table type and design or publish
            // parameter type, and is lowercased like every other name list in this class.
            paraTableNames.Clear();
            //基本语义库导出
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.CaliberDefine, pType).ToLower());
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.CaliberGroup, pType).ToLower());
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.CaliberITEM, pType).ToLower());
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.QueryDefineTable, pType).ToLower());
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.ReportQueryService, pType).ToLower());
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.ReportQueryDataState, pType).ToLower());
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.ExtData, pType).ToLower());
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.ExtDataUnit, pType).ToLower());
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.DataLink, pType).ToLower());
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.ModifyCurBlockRec, pType).ToLower());
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.QueryBlock, pType).ToLower());
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.QueryCaption, pType).ToLower());
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.QueryDataTable, pType).ToLower());
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.QueryLevel, pType).ToLower());
            //查询语句
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.QueryModalDefine, pType).ToLower());
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.QueryModalDefineGroup, pType).ToLower());
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.QueryModalService, pType).ToLower());
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.FieldDefine, pType).ToLower());
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.TableDefine, pType).ToLower());
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.CalculateRuleArgs, pType).ToLower());
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.CalculateRuleCommand, pType).ToLower());
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.CalculateRuleGroup, pType).ToLower());
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.CalculateRuleItem, pType).ToLower());
            paraTableNames.Add(ParamTableProvider.GetTableName(ParamTableType.GatherRule, pType).ToLower());
        }
        /// <summary>
        /// 查询语句相关参数表
        /// </summary>
        public static void GetQueryModalTable(List<string> QueryTableNames)
        {
            // Unlike GetTableName_AllParas, these 13 names are hard-coded and do not vary by
            // design or publish state. They are lowercased so they match the provider-built lists.
            QueryTableNames.Clear();
            QueryTableNames.Add("SYS_QUERYBLOCK".ToLower());//数据块信息表
            QueryTableNames.Add("SYS_QUERYCALIBER".ToLower());//取值口径
            QueryTableNames.Add("SYS_QUERYCALIBERGROUP".ToLower());//口径组
            QueryTableNames.Add("SYS_QUERYCALIBERITEM".ToLower());//取值口径与取数选项对应表
            QueryTableNames.Add("SYS_QUERYCAUTION".ToLower());//参数引用关系表
            QueryTableNames.Add("SYS_QUERYDATALINK".ToLower());//数据表和选项字典关联关系
            QueryTableNames.Add("SYS_QUERYDRAGDEFINE".ToLower());//拖拉数据域表
            QueryTableNames.Add("SYS_QUERYLEVEL".ToLower());//查询层次显示表
            QueryTableNames.Add("SYS_QUERYMODALDEFINE".ToLower());//查询条件设置
            QueryTableNames.Add("SYS_QUERYMODALGROUP".ToLower());//查询条件分组
            QueryTableNames.Add("SYS_QUERYMODALSERVICE".ToLower());//模板和取数对应关系表
            QueryTableNames.Add("SYS_QUERYSELECTITEM".ToLower());//查询条件选项表
            QueryTableNames.Add("SYS_QUERYTITLEDEFINE".ToLower());//标题设置
        }

        /// <summary>
        /// 汇总方案/企业级/调整报告相关参数表
        /// </summary>
        public static void GetMerGerTable(List<string> MerGerTableNames)
        {
            // Refills the caller's list with 23 fixed, lowercased table names; the caller's
            // previous contents are discarded.
            MerGerTableNames.Clear();
            MerGerTableNames.Add("CFS_SEGMENTREPORT".ToLower());
            MerGerTableNames.Add("CFS_SEGMENTRPT".ToLower());
            MerGerTableNames.Add("CFS_SRCONTENT".ToLower());
            MerGerTableNames.Add("CFS_SRDATA".ToLower());
            MerGerTableNames.Add("CFS_SRDETAIL".ToLower());
            MerGerTableNames.Add("CFS_STDETAIL".ToLower());
            MerGerTableNames.Add("CFS_WORKPAPERTABLE".ToLower());
            MerGerTableNames.Add("CFS_WPTDETAIL".ToLower());
            MerGerTableNames.Add("CFS_CLDCOMPANIES".ToLower());
            MerGerTableNames.Add("CFS_CLDCOMPSOLUTION".ToLower());
            MerGerTableNames.Add("CFS_CLDRULEDETAIL".ToLower());
            MerGerTableNames.Add("CFS_CLDRULEGROUP".ToLower());
            MerGerTableNames.Add("CFS_CLDRULES".ToLower());
            MerGerTableNames.Add("CFS_CLDSYSINFO".ToLower());
            MerGerTableNames.Add("CFS_CLDTABLELIST".ToLower());
            MerGerTableNames.Add("CFS_COMMONSIDETAIL".ToLower());
            MerGerTableNames.Add("CFS_COMMONSUBITEM".ToLower());
            MerGerTableNames.Add("CFS_COMPCLDSTATUS".ToLower());
            MerGerTableNames.Add("CFS_CTTSUBITEMS".ToLower());
            MerGerTableNames.Add("CFS_INDERECTCOMP".ToLower());
            MerGerTableNames.Add("CFS_LINKTASKINFO".ToLower());
            MerGerTableNames.Add("CFS_QUERYCALIBER".ToLower());
            MerGerTableNames.Add("CFS_QUERYCALIBERITEM".ToLower());
        }

        public static void GetFloatRegionTable(List<string> FloatRegionTableNames)
        {
            // Refills the caller's list with five fixed, lowercased table names.
            FloatRegionTableNames.Clear();
            FloatRegionTableNames.Add("SYS_FLOATREGIONGROUP".ToLower());
            FloatRegionTableNames.Add("SYS_FLOATREGIONSCHEME".ToLower());
            FloatRegionTableNames.Add("SYS_FLOATREGIONSETTING".ToLower());
            FloatRegionTableNames.Add("SYS_BUSINESS_CONFIG".ToLower());
            FloatRegionTableNames.Add("SYS_REGIONGROUPLINK".ToLower());
        }

        /// <summary>
        /// 获取参数表名称- 全枚举表
        /// </summary>
        /// <param name="enumTableNames">全枚举表名称</param>
        /// <param name="isDesign">是否是设计态字段</param>
        /// <param name="designPrex">是否使用设计态前缀</param>
        public static void GetTableName_AllEnum(List<string> enumTableNames, bool isDesign, bool designPrex)
        {
            if (null == enumTableNames)
            {
                enumTableNames = new List<string>();
            }
            enumTableNames.Clear();
            // Builds "SELECT TD_Code FROM <table-define table> where TD_TABLE_KIND=<n>", where the
            // table comes from the design or publish store according to isDesign, and n is the
            // integer value of TableKind.Dictionary written directly into the SQL.
            StringBuilder strSql = new StringBuilder("SELECT ");
            strSql.Append("TD_Code").Append(" FROM ").Append(ParamTableProvider.GetTableName(ParamTableType.TableDefine,
                (isDesign == true) ? ParamType.design : ParamType.publish)).Append(" where ").Append("TD_TABLE_KIND")
                .Append("=").Append(((int)TableKind.Dictionary).ToString());

            try
            {
                // The DAO comes from the current application context, and the using block disposes
                // the reader even if reading throws.
                IDao dao = AppUtils.CurrentContext.Dao;
                using (IDaReader reader = dao.ExecuteReader(strSql.ToString()))
                {
                    while(reader.Read())
                    {
                        // isDesign picks which store is queried and designPrex picks the output
                        // form, and the two are independent. For a code "ABC", the result is "abc"
                        // without the prefix and "des_abc" with it. ReconstructEnum reads the
                        // design store without the prefix.
                        if (!designPrex)
                        {
                        enumTableNames.Add(reader[0].ToString().ToLower());
                        }
                        else
                        {
                            enumTableNames.Add("DES_".ToLower() + reader[0].ToString().ToLower());
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure in the query or while reading leaves the list empty rather than
                // partly filled, and the exception is not rethrown, so callers cannot tell a
                // failure from a store with no dictionary tables.
                enumTableNames.Clear();
            }
        }

        /// <summary>
        /// 获取全部表样
        /// </summary>
        /// <param name="isdesign">true:设计态 false：发布态</param> 
        public static IList<string> GetAllSQTablesForDesign(bool isdesign)
        {
            //用于放到结果中，并作为操作的源物体。
            IList<string> SQTables = new List<string>();
            //实时维护项管理器
            IViewDefinitionsManager viewmanager = ViewDefinitionsManagerFactory.NewInstance();
            //数据定义管理器
            IDataDefinitionsManager dataDefinitionsManager = DataDefinitionsManagerFactory.NewInstance();
            // Returns null rather than an empty list when either manager or controller cannot be
            // obtained, so callers must check for null before iterating.
            if (null == viewmanager || null == dataDefinitionsManager)
            {
                return null;
            }
            //获取数据定义管理器实例
            IDataDefinitionsDesignController datacontroller = dataDefinitionsManager.GetDesignTimeController();
            IDesignTimeViewController viewController = viewmanager.GetDesignTimeViewController();
            if (null == viewController || null == datacontroller)
            {
                return null;
            }

            // For each task, the period entity view is located, its TableID is resolved to a
            // TableDefine, and the table code is added once. A task with no period entity makes
            // FindDefinePeriodViewDefine throw an ApplicationException, which propagates out of
            // this method.
            List<TaskDefine> listTaskDefine = viewController.GetAllTaskDefines();
            if (listTaskDefine != null)
            {
                foreach (TaskDefine taskdefine in listTaskDefine)
                {
                    // When a task has no master entity IDs this returns a new empty
                    // EntityViewDefine rather than null, so the null check below does not filter
                    // that case.
                    EntityViewDefine entviewdefine = Common.Helper.FindDefinePeriodViewDefine(taskdefine);
                    if (null != entviewdefine)
                    {
                        TableDefine tabledefine = datacontroller.QueryTableDefine(entviewdefine.TableID);
                        if (tabledefine != null)
                        {
                            //如果是设计态则添加前缀
                            if (isdesign)
                            {
                                // Contains is a linear scan, which keeps each name once; for
                                // example, code "RPT01" is stored as "des_rpt01" in design state
                                // and as "rpt01" in publish state.
                                if (!SQTables.Contains(("DES_".ToLower() + tabledefine.Code.ToLower())))
                                {
                                    SQTables.Add(("DES_".ToLower() + tabledefine.Code.ToLower()));
                                }
                            }
                            else
                            {
                                if (!SQTables.Contains((tabledefine.Code.ToLower())))
                                {
                                    SQTables.Add(tabledefine.Code.ToLower());
                                }
                            }
                        }
                    }
                }
            }
            return SQTables;
        }

        /// <summary>
        /// 根据任务定义查找期间表实体视图
        /// </summary>
        /// <param name="taskDefine">任务定义</param>
        /// <returns>查找到的期间表实体视图</returns> 
        public static EntityViewDefine FindDefinePeriodViewDefine(TaskDefine taskDefine)
        {
            // Dereferences taskDefine immediately, so a null task throws a NullReferenceException.
            int[] masterentityids = taskDefine.MasterEntitiesID;
            int periodentityview = 0;
            //获取数据定义管理器
            IDataDefinitionsManager dataDefinitionsManager = DataDefinitionsManagerFactory.NewInstance();
            //获取一个控制器
            IEntityViewDesigntimeController entityViewController = dataDefinitionsManager.GetEntityViewDesignTimeController();
            EntityViewDefine viewdefine = null;
            // Null master IDs give an empty view object instead of the exception thrown below for
            // a task whose entities include no period table.
            if (masterentityids == null)
            {
                return new EntityViewDefine();
            }
            // Scans the master entities in order and stops at the first one whose view's table
            // PeriodHelper reports as a period table. The break keeps viewdefine pointing at that
            // match.
            for (int i = 0; i < masterentityids.Length; i++)
            {
                viewdefine = entityViewController.QueryEntityView(masterentityids[i]);
                if (viewdefine != null)
                {
                    if (CaltaFen.ROL.BLL.PeriodHelper.IsPeriodEntity(viewdefine.TableID))
                    {
                        periodentityview = masterentityids[i];
                        break;
                    }
                }
            }
            //任务上没有包含任何期间表实体视图，TA竟然没有期间表！ 
            if (periodentityview == 0)
            {
                //说明期间表实体视图没找到
                throw new ApplicationException("没有查找到EntityViewId");
            }
            // Reaching this line means a match was found and the loop broke, so viewdefine is the
            // period view. An empty ID array leaves periodentityview at 0 and takes the exception
            // path above instead.
            return viewdefine;
        }

        /// <summary>
        /// c#获取公共数据导出文件全路径
        /// </summary>
        /// <param name="directory"> BAG导出文件夹目录</param>
        /// <param name="tableName">  表名</param>
        /// <returns> 数据存储文件路径</returns>
        public static string GetFilePath_CommonData(string directory, string tableName)
        {
            // Plain concatenation: directory "C:/bag/" and table "abc" give "C:/bag/abc.txt", so
            // the directory must already end with a separator.
            return directory + tableName + ".txt";
        }

        /// <summary>
        /// 获取二进制数据导出文件全路径
        /// </summary>
        /// <param name="directory"> BAG导出文件夹目录</param>
        /// <param name="tableName">  表名</param>
        /// <returns> 数据存储文件路径</returns>
        public static string GetFilePath_BinaryData(string directory, string tableName)
        {
            // Same concatenation with a "_Binary" suffix, so "C:/bag/" and "abc" give
            // "C:/bag/abc_Binary.txt"; both data files for a table sit side by side.
            return directory + tableName + "_Binary.txt";
        }

        /// <summary>
        /// 根据表名获取数据存储文件夹文件名
        /// </summary>
        /// <param name="tableName"> 表名</param>
        /// <param name="isNormal"> 是否是普通表</param>
        /// <returns> 文件名称</returns>
        public static string GetFileNameFromTableName(string tableName, bool isNormal)
        {
            // A null or empty table name yields null rather than a bare ".txt" name.
            if (string.IsNullOrEmpty(tableName))
            {
                return null;
            }
            // Returns only the file name, using the same suffixes as GetFilePath_CommonData and
            // GetFilePath_BinaryData, so names built here match paths built there.
            return isNormal ? tableName + ".txt" : tableName + "_Binary.txt";
        }

        /// <summary>
        /// 获取BAG导出文件夹下的系统表结构文件
        /// </summary>
        /// <param name="directory"> BAG导出文件夹</param>
        /// <returns> 系统表结构文件全路径</returns>
        public static string GetFilePath_SystemTableStruct(string directory)
        {
            // Fixed file name inside the export folder; GetSystemTableStruct reads from this path.
            return directory + "TableStruct.xml";
        }

        /// <summary>
        /// 获取BAG导出文件夹下的设计态表结构文件
        /// </summary>
        /// <param name="directory"> BAG导出文件夹</param>
        /// <returns> 设计态表结构文件存储全路径</returns>
        public static string GetFilePath_BusinessTableStruct(string directory)
        {
            // Fixed file name inside the export folder; GetBusinessTableStruct reads from this
            // path.
            return directory + "BusinessTableStruct.xml";
        }

        /// <summary>
        /// 获取BAG导出文件夹下的配置文件
        /// </summary>
        /// <param name="directory"> BAG导出文件夹</param>
        /// <returns> 配置文件存储全路径</returns>
        public static string GetFilePath_Config(string directory)
        {
            // Fixed file name inside the export folder; GetConfigInfo reads from this path.
            return directory + "ConfigFile.xml";
        }

        /// <summary>
        /// 生成备份压缩文件名称
        /// </summary>
        /// <param name="fileName"> 压缩文件名</param>
        /// <returns> 备份压缩文件名称</returns>
        public static string GetFileName_DataBag(string fileName)
        {
            // A null or empty name is replaced with a new GUID. Otherwise ".zip" is always
            // appended, so "bag" becomes "bag.zip" and "bag.zip" becomes "bag.zip.zip".
            return string.Format("{0}.zip", string.IsNullOrEmpty(fileName) ? Guid.NewGuid().ToString() : fileName);
        }

        /// <summary>
        /// 获取平时导出参数文件时的文件夹，此目录下的文件维持原样
        /// </summary>
        /// <returns> 文件夹全路径</returns>
        public static string GetDirectory_ParameterFile()
        {
            // Unlike CreateNewDirectoryWithPreStr, this is one fixed folder with no unique
            // subfolder, so files from separate exports land in the same place.
            string directory = null;
            if (HttpContext.Current != null)
            {
                directory = HttpContext.Current.Request.MapPath("~/data/TmpFile/ImportExport/ParaFile/");
                if (!System.IO.Directory.Exists(directory))
                {
                    System.IO.Directory.CreateDirectory(directory);
                }
            }
            else
            {
                // Outside a web request the "~/" is removed and the remainder is appended to the
                // base directory, which relies on BaseDirectory ending with a separator.
                string relativePath = "~/data/TmpFile/ImportExport/ParaFile/";
                relativePath = relativePath.Replace("~/", "");
                directory = AppDomain.CurrentDomain.BaseDirectory + relativePath;
            }
            // This check is what creates the folder on the non-web path, since that branch only
            // builds the path.
            if (!System.IO.Directory.Exists(directory))
            {
                System.IO.Directory.CreateDirectory(directory);
            }
            return directory;
        }

        /// <summary>
        /// 获取配置信息的Xml文件
        /// </summary>
        /// <param name="fileDirectory"> 配置文件所在文件夹全路径</param>
        /// <returns> 配置信息集合</returns>
        public static ConfigInfo GetConfigInfo(string fileDirectory)
        {
            // Any failure, including a missing ConfigFile.xml in fileDirectory, is rethrown as a
            // plain Exception that carries only the original message with a prefix, not the
            // original exception object.
            try
            {
                TableImportExport importExport = new TableImportExport();
                //配置文件路径
                string filePath = Common.Helper.GetFilePath_Config(fileDirectory);
                //系统配置xml解析
                ConfigInfo configInfo = null;
                // fileDirectory must end with a separator because GetFilePath_Config concatenates
                // "ConfigFile.xml" directly.
                configInfo = importExport.GetConfigInfo(filePath);
                return configInfo;
            }
            catch (Exception e)
            {
                throw new Exception("获取配置文件失败：" + e.Message);
            }
        }

        /// <summary>
        /// 获取表结构文件：TableStruct.xml
        /// </summary>
        /// <param name="fileDirectory"> 表结构文件所在文件夹全路径</param>
        /// <returns> 表结构集合</returns>
        public static TableStructCollection<Library.DAO.FieldItem> GetSystemTableStruct(string fileDirectory)
        {
            // Reads "<fileDirectory>TableStruct.xml" and, like GetConfigInfo, rewraps any failure
            // in a new Exception that carries only the prefixed message.
            try
            {
                TableImportExport importExport = new TableImportExport();
                //系统表结构xml解析
                //表结构文件路径
                string filePath = Common.Helper.GetFilePath_SystemTableStruct(fileDirectory);
                TableStructCollection<Library.DAO.FieldItem> structinfos = null;
                structinfos = importExport.GetSysTableInfos(filePath);
                return structinfos;
            }
            catch (Exception e)
            {
                throw new Exception("获取表结构文件失败：" + e.Message);
            }
        }

        /// <summary>
        /// 通过BusinessTableStruct.xml获取设计态表结构，用于导入导出
        /// </summary>
        /// <param name="fileDirectory">xml文件所在文件夹全路径名</param>
        /// <returns>表结构集合</returns>
        public static TableStructCollection<FieldDefine> GetBusinessTableStruct(string fileDirectory)
        {
            // Reads "<fileDirectory>BusinessTableStruct.xml". Unlike the two readers above, it
            // rethrows the caught exception itself, keeping its type and message with no prefix.
            try
            {
                TableImportExport importExport = new TableImportExport();
                //设计态表结构xml解析
                //表结构文件路径
                string filePath = Common.Helper.GetFilePath_BusinessTableStruct(fileDirectory);
                TableStructCollection<FieldDefine> structinfos = null;
                structinfos = importExport.GetTableInfos(filePath);
                return structinfos;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 将参数表数据TD_ENUM中TABDBNAME与枚举代码相同的表结构重新反映
        /// </summary>
        /// <returns>重新反映的结果</returns>
        public static bool ReconstructEnum()
        {
            // With no publisher available, nothing is rebuilt and false is returned.
            IParameterPublish parapublish = DataDefinitionsManagerFactory.NewPublisher();
            if (null == parapublish)
            {
                return false;
            }
            bool result = true;
            //获取所有的枚举表名
            List<string> enumtable = new List<string>();
            // Reads dictionary table codes from the design store without the "des_" prefix. If
            // that query fails, the list is empty, the loop does nothing and the method returns
            // true.
            Common.Helper.GetTableName_AllEnum(enumtable, true, false);

            foreach (string str in enumtable)
            {
                
                // Codes are uppercased before being passed to the publisher because
                // GetTableName_AllEnum returns them lowercased.
                bool temp = parapublish.ReconstructDictionaryTable(str.ToUpper(),false);
                // Same as result && temp, except the rebuild has already run, so every table is
                // attempted even after a failure. For results true, false, true, all three run and
                // the method returns false.
                result = result == false ? false : temp;
            }
            return result;
        }

        /// <summary>
        /// 将参数表数据中的表结构重新反映
        /// </summary>
        /// <returns>重新反映的结果</returns>
        public static bool ReconstructSQ()
        {
            IParameterPublish parapublish = DataDefinitionsManagerFactory.NewPublisher();
            if (null == parapublish)
            {
                return false;
            }
            // Unlike ReconstructEnum, the names go to the publisher lowercased as returned.
            bool result = true;
            IList<string> sqtables = new List<string>();
            // Takes publish-state table codes without the prefix; GetAllSQTablesForDesign returns
            // null when its managers are unavailable and throws when a task has no period entity.
            sqtables = Helper.GetAllSQTablesForDesign(false);
            foreach (string str in sqtables)
            {
                // The && short-circuits, so after the first false no further tables are rebuilt,
                // unlike ReconstructEnum, which attempts them all.
                result = result && parapublish.ReconstructDictionaryTable(str, false);
            }
            return result;
        }

        /// <summary>
        /// Creates BEFORE INSERT/UPDATE row triggers that set UPDATETIME to the current timestamp
        /// on each listed table that lacks one. Oracle uses a single trigger per table, MySql uses
        /// a separate insert trigger and update trigger, and other database types are left
        /// untouched.
        /// </summary>
        public static void CreateTrigger(IContext context, List<TableDefine> tables)
        {
            IDao dao = context.Dao;
            //创建Oracle触发器语句
            if (dao.DatabaseType == DatabaseType.Oracle)
            {
                // The template takes {0} as the trigger name and {1} as the table. The column name
                // is inserted now through AppendFormat, so the later string.Format sees only the
                // two placeholders.
                StringBuilder sb = new StringBuilder();
                sb.Append("create or replace trigger {0} ");
                sb.Append(" before insert or update ");
                sb.Append(" on {1} ");
                sb.Append(" for each row ");
                sb.Append(" begin ");
                sb.Append(" if inserting or updating then ");
                sb.AppendFormat(" :NEW.{0} := systimestamp; ", "UPDATETIME");
                sb.Append(" end if; ");
                sb.Append(" end; ");
                if (tables != null)
                {
                    //循环创建触发器
                    foreach (TableDefine table in tables)
                    {
                        // For table "T1" this builds "create or replace trigger TRG_T1 before
                        // insert or update on T1 for each row ...". The trigger is only created
                        // when no trigger of that name exists yet.
                        string TriggerName = "TRG_" + table.Code;
                        //如果触发器不存在，创建触发器
                        if (!DboManager.ObjectExsist(TriggerName, DataBaseObjectType.Trigger))
                        {
                            //如果表不存在，不创建触发器
                            if (!DboManager.TableExsist(table.Code))
                            {
                                // A missing table stops the whole loop. Triggers already created
                                // for earlier tables remain in place.
                                throw new Exception("存储表[" + table.Code + "]不存在，无法创建触发器，请联系技术人员查找问题！");
                            }
                            //如果tablde是datastatRecord这个表，而且taibiao的触发器已经存在（为接口创建的）那么不会再创建
                            if (!((table.Code.ToLower() == "sys_datastaterecord") && (DboManager.ObjectExsist("TRG_DATASTATEUPDATER", DataBaseObjectType.Trigger))))
                            {
                                // Skipped only for sys_datastaterecord (compared in lowercase)
                                // when a TRG_DATASTATEUPDATER trigger already exists, so that
                                // table does not receive a second timestamp trigger.
                                dao.ForDdlOps().DoCreate(string.Format(sb.ToString(), TriggerName, table.Code));
                            }
                        }
                    }
                }
            }
            //创建MySql的触发器语句
            else if (dao.DatabaseType == DatabaseType.MySql)
            {
                StringBuilder sb = new StringBuilder();
                // Placeholders: {0} trigger name, {1} event, {2} table. For "T1" and insert, this
                // gives "CREATE TRIGGER TRG_T1_bins BEFORE insert ON T1 FOR EACH ROW set
                // NEW.UPDATETIME = CURRENT_TIMESTAMP;".
                sb.Append("CREATE TRIGGER {0} BEFORE {1} ON {2} FOR EACH ROW "
                + "set NEW.UPDATETIME = CURRENT_TIMESTAMP; ");
                if (tables != null)
                {
                    //循环创建触发器
                    foreach (TableDefine table in tables)
                    {
                        // Three naming schemes are checked per event: "TRG_<code>_bins"/"_bupd",
                        // "<code>_BINS"/"_BUPD", and plain "TRG_<code>". If any of them exists for
                        // that event, no new trigger is created.
                        string triggerNameInsert = "TRG_"+table.Code + "_bins";
                        string triggerNameUpdate = "TRG_"+table.Code + "_bupd";
                        string TriggerNameInsertOld = table.Code + "_BINS";
                        string TriggerNameUpdateOld = table.Code + "_BUPD";
                        string TriggerName = "TRG_"+table.Code;
                        //如果触发器不存在，创建触发器
                        if (!DboManager.ObjectExsist(triggerNameInsert, DataBaseObjectType.Trigger) && !DboManager.ObjectExsist(TriggerNameInsertOld, DataBaseObjectType.Trigger) && !DboManager.ObjectExsist(TriggerName, DataBaseObjectType.Trigger))
                        {
                            //如果表不存在，不创建触发器
                            if (!DboManager.TableExsist(table.Code))
                            {
                                // As in the Oracle branch, a missing table throws and stops
                                // processing of the remaining tables.
                                throw new Exception("存储表[" + table.Code + "]不存在，无法创建触发器，请联系技术人员查找问题！");
                            }
                            if ((table.Code.ToLower() == "sys_datastaterecord") && (DboManager.ObjectExsist("TRG_DATASTATEUPDATER", DataBaseObjectType.Trigger)))
                            {
                                // continue also skips the update-trigger block below for this
                                // table, so when reached, neither trigger is created for
                                // sys_datastaterecord.
                                continue;
                            }
                            dao.ForDdlOps().DoCreate(string.Format(sb.ToString(), triggerNameInsert, "insert", table.Code));
                        }
                        // Checked independently of the insert block, so a table that already has
                        // only an insert trigger still gets its update trigger.
                        if (!DboManager.ObjectExsist(triggerNameUpdate, DataBaseObjectType.Trigger) && !DboManager.ObjectExsist(TriggerNameUpdateOld, DataBaseObjectType.Trigger) && !DboManager.ObjectExsist(TriggerName, DataBaseObjectType.Trigger))
                        {
                            //如果表不存在，不创建触发器
                            if (!DboManager.TableExsist(table.Code))
                            {
                                throw new Exception("存储表[" + table.Code + "]不存在，无法创建触发器，请联系技术人员查找问题！");
                            }
                            dao.ForDdlOps().DoCreate(string.Format(sb.ToString(), triggerNameUpdate, "update", table.Code));
                        }
                    }
                }
            }
        }
    }
}
