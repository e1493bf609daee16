/*
 * Backs up every table of the current database user into a zipped folder, and restores such a
 * backup. Progress is reported through an ExportJobStateExt registered with JobStateManager.
 * Export runs StartExport in the background: it writes sequences, table data, a structure file, a
 * config file, keys and indexes, then zips the folder and deletes it. Import receives the zip in
 * chunks, reassembles and unzips it, then StartImport drops, recreates and refills the tables and
 * builds triggers. Paths, counters and cached metadata live in instance fields shared by these
 * steps, so the steps depend on their call order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Threading;
using System.Web;
using CaltaFen.Framework;
using CaltaFen.JavaLib;
using CaltaFen.Library;
using CaltaFen.Library.Management;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.Util;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.ImportAndExport.Common;
using CaltaFen.ROL.ParamCheck;


namespace CaltaFen.ROL.ImportAndExport.DataBackupRestoration
{
    /// <summary>
    /// One instance keeps both export state and import paths in fields, so repeated runs on the
    /// same instance share them.
    /// </summary>
    public class DataImpExpHelper
    {
        /// <summary>
        /// Progress messages are three values joined by semicolons, for example "数据库表;表;正在导出表...".
        /// </summary>
        private const String MsgFormat = "{0};{1};{2}";

        #region 字段

        /// <summary>
        /// Set per export run and reset to Guid.Empty in StartExport's finally block.
        /// </summary>
        private Guid guidTag = Guid.Empty; // 导出标示
        /// <summary>
        /// Null until CreateNewDirectory runs. Each export step creates the folder itself if it is
        /// still null, and StartExport deletes it and sets the field back to null when the run
        /// ends.
        /// </summary>
        private String _fileDirectory; // 导出文件夹
        private String _zipDirectory; // 导出文件夹对应的zip压缩文件名
        private int expSuccessNum; // 导出成功个数
        private int expFailNum; // 导出失败个数 
        /// <summary>
        /// Read once through GetAllTableName and then kept for the life of the instance, so a later
        /// export on the same instance reuses the same list.
        /// </summary>
        private List<string> tableNames; // 所有的表名

        #endregion

        #region 属性

        private IContext _context;

        /// <summary>
        /// 数据导出文件目录
        /// </summary>
        public string ZipDirectory
        {
            get { return _zipDirectory; }
            private set { _zipDirectory = value; }
        }

        /// <summary>
        /// Always resolves through AppUtils.CurrentContext, not through the context passed to the
        /// async callbacks.
        /// </summary>
        private IContext Context {
            get { return AppUtils.CurrentContext; } 
        }

        #endregion

        #region 导出
        /// <summary>
        /// Registers a job state under a fresh guid, starts StartExport asynchronously and returns
        /// the guid at once so the caller can poll the job. The zip path is in ZipDirectory only
        /// after the job finishes.
        /// </summary>
        public Guid ExportAllTables() {
            Thread.Sleep(1000);// 如果不加这句话，有时候起线程会执行不了导致前台爆异常
            guidTag = Guid.NewGuid();
            ExportJobStateExt exportJobState = new ExportJobStateExt(guidTag, "备份数据到曲线专家服务器", null);
            JobStateManager.AddJobState(exportJobState);

            Context.AsyncDo<ExportJobStateExt>(StartExport, exportJobState);

            return guidTag;
        }

        private void StartExport(IContext context, ExportJobStateExt job) {
            try
            {
                if (this.tableNames == null) {
                    this.tableNames = GetAllTableName();
                }

                var tableCount = this.tableNames.Count;
                // Total steps are the table count plus two fifths of it, in integer arithmetic: 50
                // tables give 50 + 100 / 5 = 70.
                job.TotalStepCount = tableCount + tableCount * 2 / 5;

                job.CurrentMessage = string.Format(MsgFormat, "数据库表", "读取数据", "正在读取数据...");
                job.CurrentStep++;
                // IsFinished is checked between steps, so a job marked finished from outside stops
                // before the next step starts.
                if (job.IsFinished) { return; }

                this.ExportAllSequence();
                job.CurrentStep++;

                if (job.IsFinished) { return; }
                this.ExportAllTablesToFile(job);
                if (job.IsFinished) { return; }

                this.ExportPkAndIndex();
                if (job.IsFinished) { return; }

                job.CurrentMessage = string.Format(MsgFormat, "数据库表", "压缩数据", "正在压缩数据...");
                // The zip name is derived from the working folder path, so it must be computed
                // before the finally block clears _fileDirectory.
                this.CreateNewZipDirectory();
                this.ZipDirToFile(_zipDirectory);

                // Per-table failures are swallowed in ExportAllTablesToFile; only the totals
                // surface here as the job's error.
                if (expFailNum > 0) {
                    job.ErrorException = new Exception(string.Format("导出成功：{0} 张表\n导出失败：{1} 张表\n", expSuccessNum, expFailNum));
                }
            }
            catch (Exception ex)
            {
                // Any exception from a step ends the run; only its message is kept.
                job.ErrorException = new Exception("数据备份失败：" + ex.Message);
            }
            finally {
                job.IsFinished = true;
                guidTag = Guid.Empty; // 置空，保证下次导出时该变量不是上次导出的变量

                // Deleting the working folder leaves only the zip on disk. Resetting the field to
                // null makes the next run create a new folder.
                if (_fileDirectory != null) {
                    Directory.Delete(_fileDirectory, true);
                    _fileDirectory = null;
                }
            }
        }

        /// <summary>
        /// Writes all sequences to the data files named after "all_sequences" in the working
        /// folder, creating that folder first if no earlier step did.
        /// </summary>
        private void ExportAllSequence() {
            var tableImpExp = new TableImportExport();
            var tableName = "all_sequences";

            if (_fileDirectory == null) {
                this.CreateNewDirectory();
            }

            var commonDataPath = Helper.GetFilePath_CommonData(_fileDirectory, tableName);
            var binaryDataPath = Helper.GetFilePath_BinaryData(_fileDirectory, tableName);

            tableImpExp.Export_Sequence(tableName, ref commonDataPath, ref binaryDataPath);
        }

        /// <summary>
        /// Exports each table's rows to its own data file, then writes the structure file and the
        /// config file. The config file lists one node per data file, and import later reads those
        /// nodes.
        /// </summary>
        private void ExportAllTablesToFile(ExportJobStateExt job) {
            // Counters are reset here, so they reflect only this call's tables.
            expSuccessNum = 0;
            expFailNum = 0;
            if (this.tableNames == null) {
                tableNames = GetAllTableName();
            }

            ConfigInfo configInfo = new ConfigInfo();
            var fileList = new List<ParamConfigFileNode>();
            var tableImpExp = new TableImportExport();

            if (_fileDirectory == null)
            {
                this.CreateNewDirectory();
            }

            var enumAndPeriodTables = new List<string>(); // 所有的系统枚举表(先导入)
            var basicTables = new List<string>(); // 基础选项表（再导入）

            Helper.GetTableName_AllEnum(enumAndPeriodTables, false, true);
            Helper.GetTableName_AllEnum(basicTables, false, false);
            // 实验、组件类型表（再导入）
            enumAndPeriodTables.AddRange(basicTables);

            // Tables from both GetAllSQTablesForDesign variants are flagged like the enum tables,
            // through IsEnumOrPeriod in the config.
            enumAndPeriodTables.AddRange(Helper.GetAllSQTablesForDesign(false));

            enumAndPeriodTables.AddRange(Helper.GetAllSQTablesForDesign(true));

            foreach (var tableName in this.tableNames)
            {
                // " WHERE 1=1 " selects every row. The same clause is stored in the table's config
                // node, and import reads it back from the first node.
                var whereSql = " WHERE 1=1 ";
                var commonDataPath = Helper.GetFilePath_CommonData(_fileDirectory, tableName);
                var binaryDataPath = Helper.GetFilePath_BinaryData(_fileDirectory, tableName);

                var isEnum = enumAndPeriodTables.Contains(tableName);

                try
                {
                    // Checked inside the loop so a finished job stops between tables.
                    if (job.IsFinished) { break; }
                    job.CurrentMessage = string.Format(MsgFormat, "数据库表", "表", "正在导出表...");
                    tableImpExp.Export_TableData(tableName, whereSql, ref commonDataPath, ref binaryDataPath);
                    job.CurrentStep++;
                    expSuccessNum++;

                }
                catch (Exception)
                {
                    // A failed table is only counted. Its config node is still added below.
                    expFailNum++;
                }
                
                var node = new ParamConfigFileNode();
                node.FileName = Helper.GetFileNameFromTableName(tableName, true);
                node.IsBinoryData = false;
                node.IsDeleteData = false;
                node.IsEnumOrPeriod = isEnum;
                node.IsCFS = false; 
                node.TableName = tableName;
                node.WhereSql = whereSql;

                fileList.Add(node);

                // A second node marking binary data is added only when a binary file exists for
                // the table after the export.
                if (File.Exists(binaryDataPath))
                {
                    node = new ParamConfigFileNode();
                    node.FileName = Helper.GetFileNameFromTableName(tableName, false);
                    node.IsBinoryData = true;
                    node.IsDeleteData = false;
                    node.IsEnumOrPeriod = isEnum;
                    node.IsCFS = false;
                    node.TableName = tableName;

                    fileList.Add(node);
                }
            }

            if (job.IsFinished) { return; }

            job.CurrentMessage = string.Format(MsgFormat, "表结构", "表结构文件", "正在生成文件...");
            var systemTableStructPath = Helper.GetFilePath_SystemTableStruct(_fileDirectory);
            // Writes the column structure of all listed tables into one file. Import reads this
            // file back through Helper.GetSystemTableStruct to recreate the tables.
            tableImpExp.Export_SysTableStruct(this.tableNames, systemTableStructPath);
            // The structure and config files advance progress by a fifth and a tenth of the table
            // count, integer-divided, so fewer than 5 tables add nothing here.
            job.CurrentStep += this.tableNames.Count / 5;

            if (job.IsFinished) { return; }

            job.CurrentMessage = string.Format(MsgFormat, "配置信息", "配置文件", "正在生成配置文件...");
            var configFilePath = Helper.GetFilePath_Config(_fileDirectory);
            configInfo.FileList = fileList;
            tableImpExp.Export_ConfigInfo(configInfo, configFilePath);
            job.CurrentStep += this.tableNames.Count / 10;

        }

        /// <summary>
        /// Writes primary keys and indexes of all tables to the "all_pkindex" data file. Errors are
        /// rethrown with a prefix so StartExport reports them as a failed backup.
        /// </summary>
        private void ExportPkAndIndex()
        {
            try
            {
                var tableImpExp = new TableImportExport();
                if (_fileDirectory == null)
                {
                    this.CreateNewDirectory();
                }

                var pkIndex = Helper.GetFilePath_CommonData(_fileDirectory, "all_pkindex");

                if (this.tableNames == null)
                {
                    this.tableNames = GetAllTableName();
                }

                tableImpExp.Export_PkAndIndex(this.tableNames, ref pkIndex);
            }
            catch (Exception ex)
            {
                throw new Exception("备份主键和索引失败：" + ex.Message);
            }
        }

        /// <summary>
        /// Reads the current user's table names from the catalog: on Oracle from all_all_tables by
        /// owner, on SQL Server from INFORMATION_SCHEMA.TABLES by schema. The user id is uppercased
        /// and its single quotes doubled before being embedded. Any other database type leaves the
        /// query text empty.
        /// </summary>
        private List<string> GetAllTableName() {
            try{
                List<string> tableNames = new List<string>();
                var dao = Context.Dao;
                var stringBuilder = new StringBuilder();

                if( dao.DatabaseType == DatabaseType.Oracle ){
                    stringBuilder.Append(String.Format("SELECT {0} FROM {1} {2} WHERE {3}"
                            , "a.table_name"
                            , "all_all_tables"
                            , "a"
                            , "a.owner = '" + dao.UserId.ToUpper().Replace("'", "''") + "'"));
				} else if( dao.DatabaseType == DatabaseType.SqlServer ){
                    stringBuilder.Append(String.Format("SELECT {0} FROM {1} {2} WHERE {3}"
                            , "a.table_name"
                            , "INFORMATION_SCHEMA.TABLES"
                            , "a"
                            , "TABLE_SCHEMA = '" + dao.UserId.ToUpper().Replace("'", "''") + "'"));
				}

                var dataReader = dao.ExecuteReader(stringBuilder.ToString());

                try{
                    while (dataReader.Read()) {
                        // Names are lowercased, so comparisons such as the one against "sequences"
                        // elsewhere use lowercase.
                        tableNames.Add(dataReader.GetValue(0).ToString().ToLower());
                    }
                }finally{
                    // The reader is disposed even when Read throws.
                    if( dataReader != null ) dataReader.Dispose();
                }

                return tableNames;
            } catch( Exception ex ){
                throw new Exception("获取所有表名失败："+ex.Message);
            }

        }

        /// <summary>
        /// Creates a fresh folder whose name starts with "导出所有表" and stores its path. The out value
        /// is not kept.
        /// </summary>
        public void CreateNewDirectory() {
            String directory;
            _fileDirectory = Helper.CreateNewDirectoryWithPreStr("导出所有表", out directory);
        }

        public void CreateNewZipDirectory() {
            var length = _fileDirectory.Length;
            // Drops the last character of the folder path and appends ".zip" at that position. For
            // example, "D:\exp\dir\" (length 11) becomes "D:\exp\dir" and then "D:\exp\dir.zip".
            this.ZipDirectory = _fileDirectory.Substring(0, length - 1).Insert(length - 1, ".zip");
        }

        /// <summary>
        /// Compresses the whole working folder into fileName. The return value is always true and
        /// carries no status.
        /// </summary>
        private bool ZipDirToFile(string fileName) {
            ZipUtils.Compress(_fileDirectory, fileName);

            return true;
        }

        /// <summary>
        /// Publishes the zip file through job.ExportData in chunks of 20,000,000 bytes. Before each
        /// chunk, it sleeps in 5-second steps until ExportData is null again.
        /// </summary>
        private void ReadBinaryData(ExportJobStateExt job) {
            var length = 20000000;
            FileInfo fi = new FileInfo(_zipDirectory);
            // For 45,000,000 bytes: cnt is 2, mod is 5,000,000 and forCnt is 3, giving chunks of
            // 20M, 20M and 5M. An exact multiple of the chunk size gives no short last chunk.
            int cnt = (int)(fi.Length / length);
            int mod = (int)(fi.Length % length);

            int forCnt = mod == 0 ? cnt : (cnt + 1);

            for (int i = 0; i < forCnt; i++)
            {
                using (var fs = File.OpenRead(_zipDirectory))
                {
                    // The file is reopened for every chunk and positioned at the chunk's start.
                    fs.Seek(i * length, SeekOrigin.Begin);
                    int currLen;
                    if (i < forCnt - 1)
                        currLen = length;
                    else
                    {
                        if (mod == 0)
                        {
                            currLen = length;
                        }
                        else
                        {
                            currLen = mod;
                        }
                    }

                    var buffer = new byte[currLen];
                    fs.Read(buffer, 0, currLen);                    

                    while (job.ExportData != null) {
                        Thread.Sleep(5000);
                    }
                    byte[] newBuffer = new byte[buffer.Length];

                    // The published chunk holds the bytes in reverse order: buffer[last] lands in
                    // newBuffer[0], buffer[0] in newBuffer[last].
                    var index = buffer.Length - 1;
                    var newBufferIndex = 0;
                    while (newBufferIndex < buffer.Length) {
                        newBuffer[newBufferIndex] = buffer[index];

                        newBufferIndex++;
                        index--;
                    }

                    job.ExportData = newBuffer;
                    // Records the chunk length and its index, as a string, with the published
                    // data.
                    job.SetOwnerInfo(currLen, Convert.ToString(i));
                }
            }

            // Returns only after the last chunk has been taken off ExportData.
            while (job.ExportData != null) {
                Thread.Sleep(5000);
            }
        }
        #endregion

        #region 导入
        /// <summary>
        /// Receives the backup zip in chunks of up to 20,000,000 bytes. Chunk currentCount
        /// (0-based, out of totalCount) is written into tmpFile at its own offset. Only the final
        /// chunk registers a job, unzips the file and starts StartImport. Earlier chunks return the
        /// current guid field, which is Guid.Empty unless an import on this instance is still
        /// running.
        /// </summary>
        public Guid ImportAllTable(byte[] zipData, int currentCount, int readLength, int totalCount) {
            Thread.Sleep(1000);
            var length = 20000000;

            if (zipData == null) {
                throw new ArgumentNullException("zipData");
            }
            // currentCount must lie in 0..totalCount-1, so a totalCount of zero or less rejects
            // every call.
            if (currentCount < 0 || currentCount >= totalCount) {
                throw new ArgumentOutOfRangeException("currentCount");
            }
            // readLength may not exceed the chunk size or the supplied array.
            if (readLength < 0 || readLength > length || readLength > zipData.Length) {
                throw new ArgumentOutOfRangeException("readLength");
            }

            if (!Directory.Exists(tempPath)) {
                Directory.CreateDirectory(tempPath);
            }

            // The first chunk discards any zip left by an earlier upload; every later chunk writes
            // into the same file.
            if (File.Exists(tmpFile) && currentCount == 0) {
                File.Delete(tmpFile);
            }

            using (var fs = File.OpenWrite(tmpFile)) {
                // The cast to long comes before the multiply, so large offsets stay correct: chunk
                // 110 lands at 2,200,000,000.
                fs.Seek((long)currentCount * length, SeekOrigin.Begin);
                
                fs.Write(zipData, 0, readLength);
            }
            if (currentCount == totalCount - 1) {
                guid = Guid.NewGuid();
                var importJobState = new ExportJobStateExt(guid, "从曲线专家服务器导入数据", null);
                JobStateManager.AddJobState(importJobState);

                // If unzipping fails, the job is registered and marked finished with the error at
                // once, so a poller sees the failure immediately.
                if (!ZipUtils.UnZipFromFile(tmpFile, tempPath, out errorMsg)) {
                    importJobState.ErrorException = new Exception("解压文件出现错误：" + errorMsg);
                    importJobState.IsFinished = true;
                    return guid;
                }

                tempPath = Win32Utils.IncludePathSeprator(tempPath);
                Context.AsyncDo<ExportJobStateExt>(StartImport, importJobState);
            }
            return guid;
        }

        /// <summary>
        /// Import job id; reset to Guid.Empty when StartImport ends.
        /// </summary>
        private Guid guid;

        private string errorMsg;

        /// <summary>
        /// Unique per instance, so unzipped files of different instances do not mix. ImportAllTable
        /// deletes this folder after the data import.
        /// </summary>
        private string tempPath = AppDomain.CurrentDomain.BaseDirectory + @"Data\TmpFile\ImportExport\Import\" + Guid.NewGuid() + @"\";

        /// <summary>
        /// A single fixed path used by every instance, unlike tempPath.
        /// </summary>
        private string tmpFile = AppDomain.CurrentDomain.BaseDirectory + @"Data\TmpFile\ImportExport\Import\DataBackup.zip";

        private int impSuccessNum; // 导入成功个数
        private int impFailNum; // 导入失败个数 

        /// <summary>
        /// Loaded once from the unzipped folder and reused by the later import steps.
        /// </summary>
        private ConfigInfo configInfo;
        private TableStructCollection<FieldItem> sysTableStruct;

        /// <summary>
        /// Runs the restore in a fixed order: drop existing tables, recreate them, add keys and
        /// indexes, restore sequences, load data, then build triggers. Keys and indexes come after
        /// the tables exist and before any rows are loaded.
        /// </summary>
        private void StartImport(IContext context, ExportJobStateExt job) {
            try {
                if (job.IsFinished) { return; }

                job.CurrentMessage = string.Format(MsgFormat, "数据", "读取导入数据", "正在读取导入数据...");

                var runTimeDefines = new List<TableDefine>();
                var delTableDefines = new List<TableDefine>();
                var triggers = new List<TableDefine>();

                configInfo = Helper.GetConfigInfo(tempPath);
                var tablesCount = configInfo.FileList.Count;
                // A config with 30 file nodes gives 2 * 30 + 3 + 10 = 73 steps. The extra 10
                // matches the trigger step's += 10.
                job.TotalStepCount = 2 * tablesCount + 3 + 10;

                if (job.IsFinished) { return; }
                job.CurrentMessage = string.Format(MsgFormat, "数据", "读取导入数据", "正在读取导入数据...");
                job.CurrentStep++;

                // DropTable must run before CreateTable, because it is where sysTableStruct is
                // first loaded.
                Context.ForStepByStep().DoStep<string, ExportJobStateExt>(DropTable, tempPath, job);

                if (job.IsFinished) { return; }

                CreateTable(job);

                Context.ForStepByStep().DoStep(AddPkAndIndex, tempPath);
                Context.ForStepByStep().DoStep(ImportSequence, job);
                if (job.IsFinished) { return; }

                ImportAllTable(tempPath, job);
                if (job.IsFinished) { return; }

                job.CurrentMessage = string.Format(MsgFormat, "数据库对象", "创建触发器", "正在创建触发器...");

                IDataDefinitionsDesignController tableDefinesDesignController = DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController();
                // Triggers are built for design-time definitions of kind DataTable or Enum,
                // followed by runtime definitions of the same kinds. Both lists are simply
                // concatenated.
                runTimeDefines = tableDefinesDesignController.GetAllTableDefine();
                // 资料表为系统表或枚举表，添加
                foreach (TableDefine define in runTimeDefines)
                {
                        if (define.Kind == TableKind.DataTable || define.Kind == TableKind.Enum)
                        {
                            triggers.Add(define);
                        }
                }

                IDataDefinitionsRuntimeController tableDefinesRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                foreach (TableDefine define in tableDefinesRuntimeController.GetAllTableDefine())
                {
                    if (define.Kind == TableKind.Enum || define.Kind == TableKind.DataTable)
                    {
                        delTableDefines.Add(define);
                    }
                }

                triggers.AddRange(delTableDefines);
                // 通过上面的步骤确定需要添加触发器的表名为资料表中存在的表名和运行时库中存在的枚举表名。前者覆盖了后者

                //调用生成关联数量事件SQL
                Helper.CreateTrigger(this.Context, triggers);
                job.CurrentStep += 10;

                if (job.IsFinished) { return; }

                // Progress is forced to the total, whatever number of steps was counted on the
                // way.
                job.CurrentStep = job.TotalStepCount;

                if (impFailNum > 0) {
                    job.ErrorException = new Exception(string.Format("导入成功：{0} 张表\n导入失败：{1} 张表\n", impSuccessNum, impFailNum));
                }
            }
            catch (Exception ex) {
                // An exception from any step ends the import; only its message is kept.
                job.ErrorException = new Exception("数还原份失败："+ex.Message);
            }finally{
                job.IsFinished = true;
                guid = Guid.Empty; // 置空，保证下次导入时该变量不是上次导入的变量
            }
        }

        /// <summary>
        /// Reads "all_sequences.txt" from tempPath, the import counterpart of ExportAllSequence. It
        /// uses the Context property rather than the context parameter.
        /// </summary>
        private void ImportSequence(IContext context, ExportJobStateExt job) {
            if (job.IsFinished) { return; }
            var tableImpExp = new TableImportExport();
            var fileName = "all_sequences.txt";

            tableImpExp.Import_Sequence(Context, fileName, tempPath);
            job.CurrentStep++;
        }

        /// <summary>
        /// Loads the saved structure if needed, then drops every current-user table that exists,
        /// except "sequences", which is kept.
        /// </summary>
        private void DropTable(IContext context, string fileDirectory, ExportJobStateExt job) {
            if (sysTableStruct == null ) {
                sysTableStruct = Helper.GetSystemTableStruct(fileDirectory);
            }
            var tableNames = this.GetAllTableName();

            foreach (var tableName in tableNames) {
                if (DboManager.TableExsist(tableName) && tableName.ToLower() != "sequences") {
                    this.DropTable(tableName);
                }
            }    
        }

        /// <summary>
        /// Recreates each table from the saved structure except "sequences", one DoStep and one
        /// progress step per table. sysTableStruct is used without a null check, so DropTable must
        /// have loaded it.
        /// </summary>
        private void CreateTable(ExportJobStateExt job) {
            var en = sysTableStruct.Collections.GetEnumerator();

            var stepWorker = Context.ForStepByStep();

            while (en.MoveNext())
            {
                var keyValuePair = en.Current;

                if (keyValuePair.Key.ToLower() == "sequences") {continue;}

                if (job.IsFinished) { return; }
                job.CurrentMessage = string.Format(MsgFormat, "新建表", "表", en.Current.Key);
                stepWorker.DoStep(CreateOneTable, en.Current);
                job.CurrentStep++;
            }

            // oracle 的SEQUENCES表不用导入
            if (Context.Dao.DatabaseType == DatabaseType.SqlServer) {
                if (!DboManager.TableExsist("sequences")) {
                    // On SQL Server the sequences table is created with the fixed schema from
                    // GetSequencesFields only when it is missing, so an existing one keeps its
                    // rows.
                    var fields = GetSequencesFields("sequences");
                    var sequencesFields = new Dictionary<String, FieldItem>();
                    foreach (var item in fields) {
                        sequencesFields.Add(item.Key, item.Value);
                    }
                    DboManager.CreateTable("sequences", sequencesFields);
                }
            }

        }

        /// <summary>
        /// Columns are keyed by ColumnDbName, so two fields with the same name make Dictionary.Add
        /// throw. The table is created under the key as stored, not lowercased.
        /// </summary>
        private void CreateOneTable(IContext context, KeyValuePair<string, List<FieldItem>> fKeyValuePair) {
            var oneTableFields = fKeyValuePair.Value;

            var fieldItems = new Dictionary<string, FieldItem>();
            foreach (var fieldItem in oneTableFields){
                fieldItems.Add(fieldItem.ColumnDbName, fieldItem);
            }

            var tableName = fKeyValuePair.Key.ToLower();
            DboManager.CreateTable(fKeyValuePair.Key, fieldItems);
        }

        /// <summary>
        /// Loads the data of every table listed in the config. It loads the config and structure if
        /// they are still null, and skips tables missing from the structure as well as "sequences".
        /// Failures are counted per table. The whole folder is deleted in finally, so this runs
        /// once per unzipped backup.
        /// </summary>
        public void ImportAllTable(string fileDirectory, ExportJobStateExt job) {
            impSuccessNum = 0;
            impFailNum = 0;

            var delTableNames = new List<string>();
            var tableImpExp = new TableImportExport();
            var context = AppUtils.CurrentContext;    // 为了使用线程池

            try {
                if (configInfo == null) {
                    configInfo = Helper.GetConfigInfo(fileDirectory);
                }
                if (sysTableStruct == null) {
                    sysTableStruct = Helper.GetSystemTableStruct(fileDirectory);
                }
                if (configInfo == null || sysTableStruct == null || configInfo.FileList == null) { 
                    throw new Exception("获取配置文件出错");
                }

                // Groups config nodes by table. A table with both a common and a binary file
                // yields one entry with two nodes.
                Dictionary<string, List<ParamConfigFileNode>> tableNameWithOperData = new Dictionary<string, List<ParamConfigFileNode>>();
                foreach (var node in configInfo.FileList)
                {
                    if (tableNameWithOperData.ContainsKey(node.TableName))
                    {
                        tableNameWithOperData[node.TableName].Add(node);
                    }
                    else
                    {
                        tableNameWithOperData.Add(node.TableName, new List<ParamConfigFileNode>() { node });
                    }
                }

                var en = tableNameWithOperData.GetEnumerator();
                var threadPool = Context.ForStepByStep();
                while (en.MoveNext())
                {
                        try
                        {
                            if (!sysTableStruct.Collections.ContainsKey(en.Current.Key))
                            {
                                continue;
                            }

                            var tableName = en.Current.Key;
                            delTableNames.Add(tableName);
                            var tableNodes = tableNameWithOperData[tableName];
                            if (tableNodes == null || tableNodes.Count < 1)
                            {
                                continue;
                            }

                            if (tableName.ToLower() != "sequences".ToLower()) {
                                if (job.IsFinished) { break; }
                                job.CurrentMessage = string.Format(MsgFormat, "数据库表", "表", tableName);

                                var fieldCollection = sysTableStruct.Collections[en.Current.Key];
                                threadPool.DoStep(DealOneTable, en.Current, fieldCollection, fileDirectory);
                                // Counted as a success once DoStep returns without throwing.
                                impSuccessNum++;
                                job.CurrentStep++;
                            }
                        }
                        catch (Exception)
                        {
                            impFailNum++;
                        }
                }
            }
            catch (Exception ex) {
                // Rethrown with the message only; the folder is still deleted in finally.
                throw new Exception(ex.Message);
            } finally {
                Directory.Delete(fileDirectory, true);
            }
        }

        /// <summary>
        /// Empties each listed table in order; the first failure stops the loop.
        /// </summary>
        private void DelTables(IContext ctx, List<string> delTableNames) {
            foreach (var tableName in delTableNames) {
                this.DelTableData(tableName);
            }
        }

        /// <summary>
        /// Maps the backup table name to its full target name via AreaManagerFactory with an empty
        /// first argument. It then imports all of that table's nodes using the WhereSql of the
        /// first node, through AppUtils.CurrentContext rather than ctx.
        /// </summary>
        private void DealOneTable(IContext ctx, KeyValuePair<string, List<ParamConfigFileNode>> keyValuePair, ICollection<FieldItem> fieldItems, string fileDirectory) {
            var tableImpExp = new TableImportExport();
            var context = AppUtils.CurrentContext;    //为了使用线程池

            var targetTableName = AreaManagerFactory.NewInstance().GetFullName("", keyValuePair.Key);
            var nodes = keyValuePair.Value;
            var whereSql = keyValuePair.Value[0].WhereSql;

            tableImpExp.Import_TableData(context, targetTableName, fieldItems, fileDirectory, nodes, whereSql, true);
        }

        /// <summary>
        /// Reads "all_pkindex.txt" from the folder, the counterpart of ExportPkAndIndex. It loads
        /// the structure if needed, and errors are rethrown with a prefix.
        /// </summary>
        private void AddPkAndIndex(IContext context, string fileDirectory) {
            try
            {
                var tableExpImp = new TableImportExport();
                var fileName = "all_pkindex.txt";

                if (sysTableStruct == null)
                {
                    sysTableStruct = Helper.GetSystemTableStruct(fileDirectory);
                }

                tableExpImp.Create_PkAndIndex(this.Context, fileName, fileDirectory, sysTableStruct);
            }
            catch (Exception ex)
            {
                throw new Exception("创建主键和索引失败："+ex.Message);
            }
        }

        /// <summary>
        /// Deletes every row of the table; an empty name does nothing. Errors carry the message,
        /// the SQL and the stack trace.
        /// </summary>
        private void DelTableData(string tableName) {
            string delTableDataSql = string.Empty;

            try {
                if (string.IsNullOrEmpty(tableName))
                    return ;

                var sdel = new StringBuilder();
                sdel.Append(string.Format("DELETE FROM {0}", tableName));
                delTableDataSql = sdel.ToString();

                Context.Dao.ExecuteNonQuery(delTableDataSql);
            } catch (Exception ex) {
                var exStr = string.Format("错误：{0}--sql:{1}——堆栈:{2}", ex.Message, delTableDataSql
                    , ex.StackTrace == null ? string.Empty : ex.StackTrace);

                throw new Exception("删除库中表数据出错："+exStr);
            }
        }

        /// <summary>
        /// Returns -1 for an empty name and 1 after DoDrop succeeds. Failures throw with the SQL
        /// and the stack trace.
        /// </summary>
        private int DropTable(string tableName) {
            string dropTableSql = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(tableName))
                {
                    return -1;
                }

                var sDrop = new StringBuilder();
                sDrop.Append(string.Format("DROP TABLE {0} ", tableName));
                dropTableSql = sDrop.ToString();

                Context.Dao.ForDdlOps().DoDrop(dropTableSql);
                return 1;
            }
            catch (Exception ex) {
                var exStr = string.Format("错误：{0}--sql:{1}——堆栈:{2}", ex.Message, dropTableSql
                    , ex.StackTrace == null ? string.Empty : ex.StackTrace);

                throw new Exception("删除库中表出错："+exStr);
            }
        }

        /// <summary>
        /// Lists table names from SYS_TABLEDEFINE whose kind column, read as a string, is "1" or
        /// "4".
        /// </summary>
        private List<String> GetRunTimeTableDefine() {
            var tableNames = new List<string>();
            var sql = "select t.td_table_kind, t.td_table_name from SYS_TABLEDEFINE t";

            using (var reader = Context.Dao.ExecuteReader(sql))
            {
                while (reader.Read())
                {
                    string tableKind = reader.GetString(0);
                    if (tableKind == "1" || tableKind == "4") {
                        tableNames.Add(reader.GetString(1));
                    }
                    
                }
            }
            return tableNames;
        }

        /// <summary>
        /// Builds a fixed six-column schema with ID as the only key and every column non-null.
        /// CreateTable copies these pairs into a new dictionary before creating the table.
        /// </summary>
        public IEnumerable<KeyValuePair<string, FieldItem>> GetSequencesFields(string tableName)
        {
            var sequencesFields = new Dictionary<String, FieldItem>();

            var id = new FieldItem() { ColumnDbName = "ID", DbDataType = DataType.Int, ColumnSize = 11, NumericPrecision = 5, NumericScale = 0, IsKey = true, AllowDBNull = false };
            sequencesFields.Add(id.ColumnDbName, id);

            var sqName = new FieldItem() { ColumnDbName = "SQ_NAME", DbDataType = DataType.VarChar, ColumnSize = 30, NumericPrecision = 0, NumericScale = 0, IsKey = false, AllowDBNull = false };
            sequencesFields.Add(sqName.ColumnDbName, sqName);

            var minValue = new FieldItem() { ColumnDbName = "MIN_VALUE", DbDataType = DataType.Long, ColumnSize = 26, NumericPrecision = 0, NumericScale = 0, IsKey = false, AllowDBNull = false };
            sequencesFields.Add(minValue.ColumnDbName, minValue);

            var maxValue = new FieldItem() { ColumnDbName = "MAX_VALUE", DbDataType = DataType.Long, ColumnSize = 26, NumericPrecision = 0, NumericScale = 0, IsKey = false, AllowDBNull = false };
            sequencesFields.Add(maxValue.ColumnDbName, maxValue);

            var incrementBy = new FieldItem() { ColumnDbName = "INCREMENT_BY", DbDataType = DataType.Int, ColumnSize = 2, NumericPrecision = 1, NumericScale = 0, IsKey = false, AllowDBNull = false };
            sequencesFields.Add(incrementBy.ColumnDbName, incrementBy);

            var curValue = new FieldItem() { ColumnDbName = "CURRENT_VALUE", DbDataType = DataType.Long, ColumnSize = 26, NumericPrecision = 0, NumericScale = 0, IsKey = false, AllowDBNull = false };
            sequencesFields.Add(curValue.ColumnDbName, curValue);

            return sequencesFields;
        }

        #endregion 导入
    }
}
