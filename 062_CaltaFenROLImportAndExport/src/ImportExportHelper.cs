/*
 * Runs parameter-table export and import as background jobs that report progress through an
 * ExportJobStateExt registered with JobStateManager. Export collects the design-time or runtime
 * parameter, enum and query-scheme table names. It dumps each table plus a schema file and a
 * config file into a temp directory, zips it, and then deletes the directory. Import receives the
 * zip in 10,000,000-byte chunks and assembles them in one fixed temp file. On the last chunk it
 * unzips the file and starts a job that drops the existing enum tables, imports the ordinary
 * tables, rebuilds enums and query schemes, and then imports the enum and period tables. Both
 * directions check job.IsFinished between steps, so a stop request ends them early.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.ImportAndExport.Common;
using CaltaFen.Nep.Async;
using System.IO;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Sync;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.Special;
using CaltaFen.ROL.DataAccess;
using System.Threading;
using CaltaFen.ROL.DataAccess.State;
using IDao = CaltaFen.Nep.DA.IDao;
using IDaReader = CaltaFen.Nep.DA.IDaReader;

namespace CaltaFen.ROL.ImportAndExport
{
    public class ImportExportHelper
    {
        /// <summary>
        /// Progress messages have three parts separated by semicolons: a category, an item and the
        /// text.
        /// </summary>
        private const string msgFormat = "{0};{1};{2}";

        #region 参数导出

        private Guid guidTag = Guid.Empty;
        private int expSuccessNum = 0;
        private int expFailNum = 0;
        private string _fileDirectory = null;
        private string _zipDirectory = null;
        public string ZipDirectory
        {
            get { return _zipDirectory; }
            private set { _zipDirectory = value; }
        }

        /// <summary>
        /// Filled by StartExport and then extended and renamed in place by ReadParamData, so its
        /// contents depend on how far the export has run.
        /// </summary>
        private List<string> paraTableNames = null;
        private List<string> enumTables = null;

        private IContext _context;
        private IContext Context
        {
            get { return AppUtils.CurrentContext; }
        }       

        /// <summary>
        /// 导出运行期参数
        /// </summary>
        /// <returns></returns>
        public Guid ExportParam(bool isDesign)
        {
            // Export setup is the ExportParam, StartExport and ReadParamData methods; the caller
            // must call CreateNewDirectory and CreateNewZipDirectory first or StartExport creates
            // them.
            System.Threading.Thread.Sleep(1000);

            // The job is registered before the async work starts, so a poll with the returned Guid
            // can find it straight away.
            guidTag = Guid.NewGuid();
            ExportJobStateExt job = new ExportJobStateExt(guidTag, "", null);
            JobStateManager.AddJobState(job);
            Context.AsyncDo(StartExport, isDesign, job);
            return guidTag;
        }

        /// <summary>
        /// 开始导出
        /// </summary>
        /// <param name="context"></param>
        /// <param name="isDesign"></param>
        /// <param name="guid"></param>
        private void StartExport(IContext context, bool isDesign, ExportJobStateExt job)
        {
            try
            {
                IViewDefinitionsManager defManager = ViewDefinitionsManagerFactory.NewInstance();
                IRunTimeViewController vController = defManager.GetRuntimeViewController();
                IList<TaskDefine> cTaskDefines = vController.GetAllTaskDefines();
                if (cTaskDefines == null)
                {
                    job.ErrorException = new Exception("运行期参数不存在");
                    return;
                }
                // The task-definition lookup serves only as a presence check: a null list ends the
                // job with an error but leaves IsFinished unset.
                job.CurrentMessage = string.Format(msgFormat, "数据", "读取数据", "正在读取数据...");

                ParamType cParamType = ParamType.ptDesign;
                if (isDesign == false)
                {
                    cParamType = ParamType.ptRuntime;
                }

                paraTableNames = new List<string>();
                Helper.GetTableName_AllParas(paraTableNames, cParamType);
                enumTables = new List<string>();
                // Design export takes the design-time enum tables and runtime export the runtime
                // ones. The matching query-scheme tables are added, and all of these are appended
                // to the parameter list.
                if (isDesign)
                {
                    Helper.GetTableName_AllEnum(enumTables, false, true);
                }
                else
                {
                    Helper.GetTableName_AllEnum(enumTables, true, false);
                }
                //获取全局查询方案
                enumTables.AddRange(Helper.GetAllSQTablesForDesign(isDesign));
                paraTableNames.AddRange(enumTables);


                // Planned steps are the table count × 7 / 5. That is one step per table, plus the
                // count / 5 that ReadParamData adds after the schema and the count / 10 after the
                // config. With 50 tables this is 70.
                job.TotalStepCount = 7 * paraTableNames.Count / 5;
                if (job.IsFinished)
                {
                    return;
                }
                ReadParamData(isDesign, job);
                if (job.IsFinished)
                {
                    return;
                }
                job.CurrentMessage = string.Format(msgFormat, "数据", "压缩数据", "正在压缩数据...");
                // The zip path is created only if the caller did not set it up already; the
                // controller always does so before calling ExportParam.
                if (ZipDirectory == null)
                {
                    CreateNewZipDirectory();
                }
                ZipDirToFile(ZipDirectory);
                // A partial failure does not stop the export: the zip is still produced, and the
                // error carries the success and failure counts.
                if (expFailNum > 0)
                {
                    job.ErrorException = new Exception(string.Format("导出成功：{0} 张参数表\n导出失败：{1} 张参数表\n", expSuccessNum, expFailNum));

                }
                job.IsFinished = true;
            }
            catch (Exception ex)
            {
                job.ErrorException = new Exception("参数导出失败：" + ex.Message);
            }
            finally
            {
                guidTag = Guid.Empty;
                // The temp directory is deleted whether or not the export succeeded. The zip file
                // is kept because GetExportResult streams it later.
                if (_fileDirectory != null)
                {
                    Directory.Delete(_fileDirectory, true);
                    _fileDirectory = null;
                }
            }
        }

        /// <summary>
        /// 读取并导出指定的参数表数据
        /// </summary>
        private void ReadParamData(bool isDesign, ExportJobStateExt job)
        {
            ConfigInfo configInfo = new ConfigInfo();
            TableImportExport exp = new TableImportExport();
            List<ParamConfigFileNode> paramFileList = new List<ParamConfigFileNode>();

            // ReadParamData writes into the export temp directory, creating it here if StartExport
            // was reached without one.
            if (_fileDirectory == null)
            {
                CreateNewDirectory();
            }

            ParamType cParamType = ParamType.ptDesign;
            if (isDesign == false)
            {
                cParamType = ParamType.ptRuntime;
            }
            //查询方案和浮动区域表数据的导处
            List<string> queryModalTables = new List<string>();
            // Query-scheme and floating-region tables are added to the export list, and they keep
            // their names unchanged in runtime mode.
            Helper.GetQueryModalTable(queryModalTables);
            List<string> floatRegionTables = new List<string>();
            Helper.GetFloatRegionTable(floatRegionTables);
            List<string> commonEntiryTables = new List<string>();
            commonEntiryTables.AddRange(queryModalTables);
            commonEntiryTables.AddRange(floatRegionTables);
            paraTableNames.AddRange(commonEntiryTables);

            foreach (string tableName in paraTableNames)
            {
                string commonDataPath = Helper.GetFilePath_CommonData(_fileDirectory, tableName);
                string binaryDataPath = Helper.GetFilePath_BinaryData(_fileDirectory, tableName);
                string WhereSql = null;
                bool isEnumTable = enumTables.Contains(tableName);
                try
                {
                    if (job.IsFinished)
                    {
                        return;
                    }

                    // The WHERE clause selects every row. It is also stored in the config node so
                    // the import can read it back.
                    WhereSql = " WHERE 1=1 ";
                    job.CurrentMessage = string.Format(msgFormat, "数据", "参数表", "正在导出参数表...");
                    exp.Export_TableData(tableName, WhereSql, ref commonDataPath, ref binaryDataPath);
                    ImpExpLog.WriteRecLog("导出参数表", tableName, DealType.dt_ParamExport, OperateType.ot_ExportData);
                    expSuccessNum++;
                    job.CurrentStep = job.CurrentStep + 1;
                }
                catch (Exception ex)
                {
                    ImpExpLog.WriteErrorLog(ex.Message, tableName, DealType.dt_ParamExport, OperateType.ot_ExportData);
                    expFailNum++;
                }

                // A config node is added even when the table export failed, so the config lists
                // every table that was attempted.
                ParamConfigFileNode commonDataNode = new ParamConfigFileNode();
                commonDataNode.FileName = Helper.GetFileNameFromTableName(tableName, true);
                commonDataNode.IsBinoryData = false;
                commonDataNode.IsDeleteData = false;
                commonDataNode.IsEnumOrPeriod = isEnumTable;
                commonDataNode.IsCFS = false;
                if (!commonEntiryTables.Contains(tableName))
                {
                    // In runtime mode the target name gets the "des_" prefix: "dept" becomes
                    // "des_dept". That way the exported runtime data imports into the design-time
                    // table.
                    commonDataNode.TableName = (cParamType == ParamType.ptDesign) ? tableName : "DES_".ToLower() + tableName;
                }
                else
                {
                    commonDataNode.TableName = tableName;
                }
                commonDataNode.WhereSql = WhereSql;
                paramFileList.Add(commonDataNode);
                // 加入二进制表
                if (File.Exists(binaryDataPath))
                {
                    commonDataNode = new ParamConfigFileNode();
                    commonDataNode.FileName = Helper.GetFileNameFromTableName(tableName, false);
                    commonDataNode.IsBinoryData = true;
                    commonDataNode.IsDeleteData = false;
                    commonDataNode.IsEnumOrPeriod = isEnumTable;
                    commonDataNode.IsCFS = false;
                    if (!commonEntiryTables.Contains(tableName))
                    {
                        commonDataNode.TableName = (cParamType == ParamType.ptDesign) ? tableName : "DES_".ToLower() + tableName;
                    }
                    else
                    {
                        commonDataNode.TableName = tableName;
                    }
                    paramFileList.Add(commonDataNode);
                }

            }

            // 修改导出的表格名称，运行期导出的表格加前缀des_
            if (cParamType == ParamType.ptRuntime)
            {
                // The in-memory names are renamed too, so the schema file uses the same prefixed
                // names as the config nodes.
                for (int i = 0; i < paraTableNames.Count; i++)
                {
                    if (!commonEntiryTables.Contains(paraTableNames[i]))
                    {
                         paraTableNames[i] = "DES_".ToLower() + paraTableNames[i];
                    }
                   
                }
            }
            // 导出系统配置表结构(sys_fielddefine)
            string schemaPath = Helper.GetFilePath_SystemTableStruct(_fileDirectory);
            if (job.IsFinished)
            {
                return;
            }
            job.CurrentMessage = string.Format(msgFormat, "表结构", "表结构文件", "正在生成文件...");
            exp.Export_SysTableStruct(paraTableNames, schemaPath);

            // Integer division: with fewer than 5 tables the schema step adds 0 progress, and with
            // fewer than 10 the config step adds 0.
            job.CurrentStep = job.CurrentStep + paraTableNames.Count / 5;
            // 保存配置信息
            {
                string configFilePath = Helper.GetFilePath_Config(_fileDirectory);
                configInfo.FileList = paramFileList;
                if (job.IsFinished)
                {
                    return;
                }
                job.CurrentMessage = string.Format(msgFormat, "配置信息", "配置文件", "正在生成配置文件...");
                exp.Export_ConfigInfo(configInfo, configFilePath);
                job.CurrentStep = job.CurrentStep + paraTableNames.Count / 10;
            }
        }

        /// <summary>
        /// 创建新的导出临时文件目录
        /// </summary>
        public void CreateNewDirectory()
        {
            string prefix;
            // The path is created by Helper under the given prefix; the out prefix value is not
            // used.
            _fileDirectory = Helper.CreateNewDirectoryWithPreStr("参数导出", out prefix);
        }

        /// <summary>
        /// 导出压缩文件
        /// </summary>
        public void CreateNewZipDirectory()
        {
            int dlength = _fileDirectory.Length;
            // The last character of the directory path is dropped and ".zip" is appended:
            // "C:\t\x\" becomes "C:\t\x.zip", a sibling of the directory.
            ZipDirectory = _fileDirectory.Substring(0, dlength - 1).Insert(dlength - 1, ".zip");
        }

        /// <summary>
        /// 处理表名称，加前缀
        /// </summary>
        /// <param name="paraTableNames"></param>
        private void CombineTables(List<string> paraTableNames)
        {
            // Null or empty input is left as is; otherwise every name gets the "des_" prefix.
            if (paraTableNames == null || paraTableNames.Count < 1)
            {
                return;
            }
            for (int i = 0; i < paraTableNames.Count; i++)
            {
                paraTableNames[i] = "DES_".ToLower() + paraTableNames[i];
            }
        }

        private bool ZipDirToFile(string fileName)
        {
            ZipUtils.Compress(_fileDirectory, fileName);
            return true;
        }

        #endregion

        #region 参数导入

        /// <summary>
        /// Each helper instance unzips into its own directory with a new Guid in its name.
        /// </summary>
        private string tempPath = System.AppDomain.CurrentDomain.BaseDirectory +
                @"Data\TmpFile\ImportExport\Import\ParamImport\" + Guid.NewGuid() + "\\";
        /// <summary>
        /// Unlike tempPath, this file path is the same for every instance. That lets separate
        /// per-chunk helper instances append to one archive.
        /// </summary>
        private string tmpFile = System.AppDomain.CurrentDomain.BaseDirectory + "Data\\TmpFile\\ImportExport\\Import\\ParamImport\\ParamImport.zip";
        /// <summary>
        /// Stays Guid.Empty on a new instance until the last chunk arrives, so earlier chunk calls
        /// return Guid.Empty.
        /// </summary>
        private Guid guid;
        private string errorMsg = "";
        private ConfigInfo configInfo;
        private int impSuccessNum = 0;
        private int impFailNum = 0;

        public Guid ImportParam(byte[] zipData, int currentCount, int readLength, int totalCount)
        {
            System.Threading.Thread.Sleep(1000);
            int expLength = 10000000;
            // Chunk length must fit both the buffer and the 10,000,000-byte chunk size, and the
            // chunk number must lie in 0 to totalCount-1.
            if (zipData == null || readLength < 0 || readLength > zipData.Length || readLength > expLength)
            {
                throw new ArgumentOutOfRangeException("readLength");
            }
            if (currentCount < 0 || currentCount >= totalCount)
            {
                throw new ArgumentOutOfRangeException("currentCount");
            }
            if (!Directory.Exists(tempPath))
            {
                Directory.CreateDirectory(tempPath);
            }
            if (File.Exists(tmpFile))
            {
                // Only chunk 0 deletes a leftover file. Later chunks must write into the file that
                // earlier calls built up.
                if (currentCount == 0)
                {
                    File.Delete(tmpFile);
                }
            }
            using (FileStream streamWrite = File.OpenWrite(tmpFile))
            {
                // Each chunk lands at its index × 10,000,000: chunk 2 is written at offset
                // 20,000,000, so every chunk but the last must be full size.
                streamWrite.Seek(((long)currentCount * expLength), SeekOrigin.Begin);
                streamWrite.Write(zipData, 0, readLength);
            }
            // Only the last chunk starts the job. Chunks therefore have to arrive in order, or at
            // least the last one must come after all the others.
            if (currentCount == totalCount - 1)
            {
                guid = Guid.NewGuid();
                ExportJobStateExt job = new ExportJobStateExt(guid, "", null);
                JobStateManager.AddJobState(job);
                // A failed unzip is reported through the job, which is marked finished at once,
                // and the Guid is still returned so the client can read the error.
                if (!ZipUtils.UnZipFromFile(tmpFile, tempPath, out errorMsg))
                {
                    job.ErrorException = new Exception("解压文件出现错误："+errorMsg);                    
                    job.IsFinished = true;
                    return guid;
                }
                tempPath = Win32Utils.IncludePathSeprator(tempPath);
                Context.AsyncDo(StartImport, tempPath, job);
            }
            return guid;
        }


        private void StartImport(IContext context, string filePath, ExportJobStateExt job)
        {
            try
            {
                job.CurrentMessage = string.Format(msgFormat, "数据", "读取导入数据", "正在读取导入数据...");
                configInfo = Helper.GetConfigInfo(filePath);
                int totaltableCount = configInfo.FileList.Count;
                // Planned steps are one per config file node plus 4 fixed steps. At the end,
                // CurrentStep is set to the total, whatever the actual count was.
                job.TotalStepCount = totaltableCount + 4;
                
                // Order matters here. Existing design enum and query-scheme tables are dropped
                // first, then the data is imported, and only then is the DW entity table handled.
                DropEnumTable();
                job.CurrentStep = job.CurrentStep + 1;
                ImportParamData(filePath, job);
                job.CurrentStep = job.CurrentStep + 1;
                DealEntityTable();
                job.CurrentStep = job.CurrentStep + 1;
                job.CurrentStep = job.TotalStepCount;
                if (impFailNum > 0)
                {
                    job.ErrorException = new Exception(string.Format("导入成功：{0} 张参数表\n导入失败：{1} 张参数表\n", impSuccessNum, impFailNum));
                }
            }
            catch (Exception ex)
            {
                job.ErrorException = new Exception("参数导入失败：" + ex.Message);
            }
            finally
            {
                // The job is always marked finished here, including after an exception, so a poll
                // stops waiting.
                job.IsFinished = true;
            }
        }

        /// <summary>
        /// 导入参数
        /// </summary>
        /// <param name="fileDirectory"></param>
        public void ImportParamData(string fileDirectory,ExportJobStateExt job)
        {
            TableImportExport imp = new TableImportExport();
            IContext ctx = AppUtils.CurrentContext;
            try
            {
                TableStructCollection<FieldItem> tableStructs = Helper.GetSystemTableStruct(fileDirectory);
                // GetConfigInfo must have filled configInfo earlier, since StartImport does that
                // before calling this method.
                if (configInfo == null || tableStructs == null || configInfo.FileList == null)
                {
                    job.ErrorException = new Exception("获取参数配置文件出错");
                    return;
                }

                Dictionary<string, List<ParamConfigFileNode>> tableList = new Dictionary<string, List<ParamConfigFileNode>>();

                foreach (ParamConfigFileNode fileNode in configInfo.FileList)
                {
                    // Nodes are grouped by target table, so a table's common and binary files are
                    // imported together with the first node's WHERE clause.
                    if (tableList.ContainsKey(fileNode.TableName))
                    {
                        tableList[fileNode.TableName].Add(fileNode);
                    }
                    else
                    {
                        tableList.Add(fileNode.TableName, new List<ParamConfigFileNode>() { fileNode });
                    }
                }

                #region 分步处理每个表的导入
                foreach (KeyValuePair<string, List<ParamConfigFileNode>> keyValuePair in tableList)
                {
                    string WhereSql = keyValuePair.Value[0].WhereSql;
                    try
                    {
                        // Tables missing from the schema file are skipped without counting as
                        // failures.
                        if (!tableStructs.Collections.ContainsKey(keyValuePair.Key))
                        {
                            continue;
                        }
                        string tableName = keyValuePair.Key;
                        List<ParamConfigFileNode> commonDataNode = tableList[tableName];
                        if (commonDataNode == null||commonDataNode.Count<1)
                        {
                            continue;
                        }
                        // Enum and period tables are deferred to the second pass, after the enums
                        // and query schemes are rebuilt.
                        if (commonDataNode[0].IsEnumOrPeriod)
                        {
                            continue;
                        }
                        if (job.IsFinished)
                        {
                            return;
                        }
                        job.CurrentMessage = string.Format(msgFormat, "数据", "参数表", "正在导入参数表...");
                        ICollection<FieldItem> fieldItems = tableStructs.Collections[keyValuePair.Key];

                        // Each ordinary table is imported through a step-by-step worker running
                        // DealOneTable.
                        IStepByStepWorker worker = Context.ForStepByStep();
                        worker.DoStep(DealOneTable, keyValuePair, fieldItems, fileDirectory);

                        ImpExpLog.WriteRecLog("导入参数表数据", tableName, DealType.dt_ParamImport, OperateType.ot_ImportData);
                        job.CurrentStep = job.CurrentStep + 1;
                        impSuccessNum++;
                    }
                    catch (Exception ex)
                    {
                        // Exceptions with this exact message are counted but not written to the
                        // error log again.
                        if (ex.Message != "分步任务执行过程出现异常。")
                        {
                            ImpExpLog.WriteErrorLog(ex.Message, keyValuePair.Key, DealType.dt_ParamImport, OperateType.ot_ImportData);
                        }
                        impFailNum++;
                    }
                }
                #endregion

                // Enum and query-scheme structures are rebuilt between the two passes, so the enum
                // and period data imports into the rebuilt tables.
                Helper.ReconstructEnum();
                job.CurrentStep = job.CurrentStep + 1;
                Helper.ReconstructSQ();
                job.CurrentStep = job.CurrentStep + 1;


                    #region 处理枚举表
                    foreach (KeyValuePair<string, List<ParamConfigFileNode>> keyValuePair in tableList)
                    {
                        string WhereSql = keyValuePair.Value[0].WhereSql;
                        try
                        {
                            if (!tableStructs.Collections.ContainsKey(keyValuePair.Key))
                            {
                                continue;
                            }
                            string tableName = keyValuePair.Key;
                            List<ParamConfigFileNode> commonDataNode = tableList[tableName];
                            if (commonDataNode == null || commonDataNode.Count < 1)
                            {
                                continue;
                            }
                            if (commonDataNode[0].IsEnumOrPeriod)
                            {
                                job.CurrentMessage = string.Format(msgFormat, "数据", "时期表和枚举表", "正在导入时期表和枚举表...");
                                // The full table name comes from the area manager with an empty
                                // area argument, the same way DealOneTable resolves it.
                                imp.Import_TableData(ctx, AreaManagerFactory.NewInstance().GetFullName("", tableName), tableStructs.Collections[keyValuePair.Key], fileDirectory, keyValuePair.Value, WhereSql, false);
                                ImpExpLog.WriteRecLog("导入参数表数据", tableName, DealType.dt_ParamImport, OperateType.ot_ImportData);
                                job.CurrentStep = job.CurrentStep + 1;
                                impSuccessNum++;
                                // The table is flagged as needing sync under its name with "des_"
                                // removed.
                                SetParaTableSynSign(AddOrRemoveDesignSignForTable(tableName, false), true);
                            }
                        }
                        catch (Exception ex)
                        {
                            ImpExpLog.WriteErrorLog(ex.Message, keyValuePair.Key, DealType.dt_ParamImport, OperateType.ot_ImportData);
                            impFailNum++;
                        }
                    }
                    #endregion
            }
            catch (Exception ex)
            {
                throw new Exception("导入参数表出错：" + ex.Message);
            }
            finally
            {
                // The unzipped import directory is deleted whether or not the import succeeded.
                Directory.Delete(fileDirectory, true);
            }
        }

        /// <summary>
        /// 为表设置是否需要进行数据同步的标记
        /// </summary>
        /// <param name="tableCode"></param>
        /// <param name="needSyn"></param>
        private void SetParaTableSynSign(string tableCode, bool needSyn)
        {
            DictionarySyncRecord record = new DictionarySyncRecord();
            record.TableCode = tableCode;
            // Synced is the inverse of needSyn: passing true records the table as not yet synced.
            record.Synced = !needSyn;
            DataDefinitionSyncManagerFactory.NewInstance().AddSyncRecord(record);
        }

        /// <summary>
        /// 因为导入的数据为设计期导出的，所以需要增加或者去掉标识
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="addDesignSign"></param>
        /// <returns></returns>
        private string AddOrRemoveDesignSignForTable(string tableName, bool addDesignSign)
        {
            string designSign = "DES_".ToLower();
            //增加标记
            if (addDesignSign)
            {
              return   designSign + tableName;
            }
            // The match is case-sensitive, and every "des_" in the name is removed: "des_dept"
            // becomes "dept", while "DES_DEPT" is returned unchanged.
            if (tableName.Contains(designSign))
            {
                return tableName.Replace(designSign, string.Empty);
            }
            return tableName;
        }

        /// <summary>
        /// 先把枚举表，查询方案，浮遮罩区域表删除
        /// </summary>
        private void DropEnumTable()
        {
            List<string> enumTables = new List<string>();
            // These are the same design-time enum and query-scheme table sets that a design export
            // produces, so their imported copies replace them.
            Helper.GetTableName_AllEnum(enumTables, false, true);
            //获取全局查询方案
            enumTables.AddRange(Helper.GetAllSQTablesForDesign(true));
            try
            {
                // The first table that fails to drop stops the loop, and the error is rethrown
                // with a wrapped message; tables already dropped stay dropped.
                foreach (string item in enumTables)
                {
                    Context.Dao.ForDdlOps().DropTable(item);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("删除库中原有枚举表失败：" + ex.Message);
            }
        }

        /// <summary>
        /// 处理导入的每张表数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="keyValuePair"></param>
        /// <param name="fieldItems"></param>
        /// <param name="fileDirectory"></param>
        private void DealOneTable(IContext ctx, KeyValuePair<string, List<ParamConfigFileNode>> keyValuePair, ICollection<FieldItem> fieldItems, string fileDirectory)
        {
            TableImportExport imp = new TableImportExport();
            IContext context = AppUtils.CurrentContext;            
            // The key is resolved to its full table name, and every file node of the table is
            // imported with the first node's WHERE clause.
            string tableName = AreaManagerFactory.NewInstance().GetFullName("", keyValuePair.Key);
            List<ParamConfigFileNode> commonDataNode = keyValuePair.Value;
            string whereSql = keyValuePair.Value[0].WhereSql;
            imp.Import_TableData(context, tableName, fieldItems, fileDirectory, commonDataNode, whereSql, false);
        }

        /// <summary>
        /// 处理实体表
        /// </summary>
        private void DealEntityTable()
        {
            try
            {
                bool isInDesignAndConvert = false;
                IDao dao = Context.Dao;
                // A row for DW in sys_fielddefine means the table is defined, so it is kept.
                string sql = "select * from sys_fielddefine t where t.fd_table_name = 'DW'";
                using (IDaReader sdr = dao.ExecuteReader(sql))
                {
                    if (sdr.Read())
                    {
                        isInDesignAndConvert = true;
                    }
                }
                if (!isInDesignAndConvert)
                {
                    // With no such row, an existing physical DW table is dropped. Any error in
                    // this method is caught here and does not reach StartImport.
                    if (DboManager.TableExsist("DW"))
                    {
                        string dropSql = "Drop Table DW";
                        dao.ForDdlOps().DoDrop(dropSql);
                    }
                }
            }
            catch (Exception ex)
            {
                Exception ex1 = new Exception("处理实体表出错：" + ex.Message);
            }
        }

        #endregion
    }
}
