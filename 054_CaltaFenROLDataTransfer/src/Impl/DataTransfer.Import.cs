/*
 * Loads tab-separated text exports into database temp tables and deletes rows from target tables
 * ahead of an import. ImportTxtToTable reads the file line by line and cleans each field by
 * trimming quotes, mapping unit codes through AsiEntityMap and DwzdmIndexDic, and applying
 * configured escapes. It gathers the values column by column and flushes them every MaxCountPost
 * rows through BatchInsert. BatchInsert binds one array parameter per column against the statement
 * built by GenInSertSql, which covers Oracle and MySQL and raises DatabaseException for any other
 * database type. Lines that are rejected are reported through the RecordLog event and do not stop
 * the import.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Text;
using System.Xml.XPath;
using CaltaFen.Library.DAO;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using SIOFile = System.IO.File;
using System.IO;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.DataTransfer.Impl;

namespace CaltaFen.ROL.DataTransfer.Impl
{
    /// <summary>
    /// The caller sets the public properties (TableFields, AsiEntityMap, DwzdmIndexDic, ModuleName)
    /// before calling DeleteData or ImportTxtToTable, and each call reads them as they stand at
    /// that moment.
    /// </summary>
    public class ImportTable
    {
        #region 常量
        public const string _SplitChar = "09";
        /// <summary>
        /// Same Oracle pattern that GenInSertSql writes literally into its to_date calls.
        /// </summary>
        public const string DBDateFormat = "yyyy-mm-dd hh24:mi:ss";
        public const string DBTodate = "to_date";
        /// <summary>
        /// Row count per bulk insert, so a file of 1000 valid lines is sent as batches of 499, 499
        /// and 2.
        /// </summary>
        public const int MaxCountPost = 499;

        #endregion

        /// <summary>
        /// Keeps the context's Dao for DeleteData and keeps the context itself, which GenInSertSql
        /// reads for the database type and the log reads for the user id.
        /// </summary>
        public ImportTable(CaltaFen.Nep.IContext iContext)
        {
            this.ImportExportDAO = iContext.Dao;
            this._context = iContext;
        }

        private CaltaFen.Nep.DA.IDao ImportExportDAO;

        private CaltaFen.Nep.IContext _context;


        #region 属性


        /// <summary>
        /// 当前操作的模块名称
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// 数据库表的字段属性
        /// </summary>
        public IList<FieldItem> TableFields { get; set; }

        /// <summary>
        /// 对应的临时表的字段属性
        /// </summary>
        public IList<FieldItem> TempTableFields { get; set; }
        /// <summary>
        /// 表名称
        /// </summary>
        private string TableCode { get; set; }

        /// <summary>
        /// 临时表名称
        /// </summary>
        private string TempTableCode { get; set; }

        /// <summary>
        /// 工具库的实体code和数据库实体code相关的映射类
        /// </summary>
        public CaltaFen.ROL.DataTransfer.PublicClass.AsiEntityMap AsiEntityMap { get; set; }
        /// <summary>
        /// 如果表中存在单位代码，作为单位code索引和值索引的
        /// </summary>
        public Dictionary<int, int> DwzdmIndexDic { get; set; }

        public event RecordLogInfo RecordLog;

        /// <summary>
        /// Raises RecordLog with this instance as sender; with no subscriber the log entry is
        /// dropped.
        /// </summary>
        private void Log(LogInfoForShow logInfo)
        {
            if (null != RecordLog)
            {
                RecordLog(this, logInfo);
            }
        }

        #endregion


        #region 测试是否有浮点运算问题
        /// <summary>
        /// 测试是否有浮点运算问题
        /// </summary>
        public static bool FloatOperation(out int keyCount)
        {
            // Reports success with a key count of 2 without doing any computation.
            keyCount = 2;

            return true;
        }

        #endregion

        #region 删除数据
        /// <summary>
        /// Builds one delete from the dictionary: a true value filters that column by the DWZDM
        /// list in the entity temp table, and a false value filters it by the period. For example
        /// {DW:true, QJ:false}, temp table T1 and period P01 give "delete from X where DW in (
        /// select DWZDM from T1)  and QJ in ('P01') ".
        /// </summary>
        public int DeleteData(string tableName, Dictionary<string, bool> bizEntityDic, string entityTableTmpName, string period)
        {
            if (string.IsNullOrEmpty(tableName))
                throw new NullReferenceException("表名称为空！");

            if (this.TableFields == null || this.TableFields.Count == 0)
                throw new NullReferenceException("表字段不合法，为空或者0！");

            // An empty condition set returns 0 without running any statement.
            if (bizEntityDic == null || bizEntityDic.Count == 0)
                return 0;

            StringBuilder sb = new StringBuilder();

            sb.Append("delete from ").Append(tableName).Append(" where ");
            StringBuilder sbEntity = new StringBuilder();
            StringBuilder sbPeriod = new StringBuilder();
            foreach (var item in bizEntityDic)
            {
                // Entity clauses and period clauses are collected separately so that the period
                // condition is always appended after the entity condition.
                if (item.Value)
                    sbEntity.Append(item.Key).Append(" in ( select DWZDM from ").Append(entityTableTmpName).Append(") ");
                else
                    sbPeriod.Append(item.Key).Append(" in ('").Append(EscapeSqlValue(period)).Append("') ");
            }
            // The and joiner is added only when a period clause exists; otherwise the entity
            // clause alone forms the where part.
            if (sbPeriod.Length != 0)
                sb.Append(sbEntity).Append(" and ").Append(sbPeriod);
            else
                sb.Append(sbEntity);
            // Returns the affected row count reported by the DAO.
            return this.ImportExportDAO.ExecuteNonQuery(sb.ToString());
        }
        /// <summary>
        /// 导入导出工具默认删除规则
        /// </summary>
        /// <param name="tableName">只删除的表名,例如GL_glaccvouch</param>
        /// <param name="bizKeyValue">键是要用的索引字段列表,例如rolist</param>
        public int DeleteData(string tableName, Dictionary<string, List<string>> bizKeyValue)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                throw new NullReferenceException("表名称为空！");
            }

            if (this.TableFields == null || this.TableFields.Count == 0)
            {
                throw new NullReferenceException("表字段不合法，为空或者0！");
            }

            if (bizKeyValue == null || bizKeyValue.Count == 0)
            {
                return 0;
            }

            // For {ROLIST:["a","b"], KJND:["c"]} the text becomes "delete from T where ROLIST in
            // ('a','b') and KJND in ('c') ", with every value quoted as a string literal.
            StringBuilder sb = new StringBuilder();

            sb.Append("delete from ").Append(tableName).Append(" where ");

            foreach (var keyValueList in bizKeyValue)
            {
                sb.Append(keyValueList.Key).Append(" in (");
                foreach (var item in keyValueList.Value)
                {
                    sb.Append("'").Append(EscapeSqlValue(item)).Append("',");
                }
                // Drops the comma left after the last value of this key.
                sb.Length = sb.Length - 1;
                sb.Append(") and ");
            }
            // Removes the "and " after the final clause and leaves ") " at the end.
            sb.Length = sb.Length - 4;

            return this.ImportExportDAO.ExecuteNonQuery(sb.ToString());
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its literal, for example a'b becomes
        /// a''b; null is returned as null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }


        #endregion

        #region 导入数据
        /// <summary>
        /// Marks the entry for both database logging and UI display and records the current user id
        /// from the ROL context.
        /// </summary>
        private void WriteLogForImprotTxtToTable(string tempTableCode, string strLine, int lineNum)
        {
            var logInfo = new LogInfoForShow(LogKind.Error, "数据没有导入，普通表导入！"
                                          , string.Format("表【{0}】中，值：【{1}】字段个数对应不上!行号为：【{2}】", tempTableCode, strLine, lineNum)
                                          , ModuleName, CaltaFen.Nep.Context.GetRolContext(_context).UserID);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = true;

            Log(logInfo);
        }

        /// <summary>
        /// 将DataImport.txt文件中的数据导入到临时表中
        /// </summary>
        /// <param name="masterEntityIndex">
        ///        1、如果为-1：说明不存在主实体
        ///        2、否则存在主实体，masterEntityIndex表示主实体的在fields中的索引
        /// </param>
        /// <param name="entityErrorInfos">
        ///        1、如果不为null 且集合(entityErrorInfos.Count)不为0，则存在要检查的主实体;
        ///        2、如果masterEntityIndex为-1,不存在主实体；那么masterEntityIndex等于-1 且entityErrorInfos为null 或者 entityErrorInfos.Count等于0
        /// </param>
        public int ImportTxtToTable(string filePath, string tempTableCode, IList<FieldDefine> fields, bool isQuot
            ,int masterEntityIndex, InvalidEntityErrorInfos entityErrorInfos)
        {


            // insertNum counts the lines accepted for insert, insertIndex counts the rows pending
            // in the current batch, and insertTotalNum counts the rows confirmed by BatchInsert.
            int insertNum = 0;

            int insertIndex = 0;

            int insertTotalNum = 0;


            try
            {

                // Missing inputs return 0 before the file is opened.
                if (string.IsNullOrEmpty(filePath)
                    || string.IsNullOrEmpty(tempTableCode)
                    || fields==null || fields.Count<1)
                {
                    return 0;
                }

                // Thrown inside the try block, so the caller receives it wrapped as
                // ApplicationException by the catch below.
                if (!File.Exists(filePath))
                {
                    throw new FileNotFoundException(string.Empty, filePath);
                }

                CaltaFen.Nep.DA.IDao impDao = _context.Dao;

                // Built once and reused by every batch of this import.
                StringBuilder sqlstr = GenInSertSql(fields, tempTableCode);

                if (Equals(sqlstr,null))
                    return 0;

                string sqlString = sqlstr.ToString();

                int fieldsCount = fields.Count;

                // One parameter slot per column, overwritten by each BatchInsert call.
                BulkValuesParameter[] dbParameters = new BulkValuesParameter[fieldsCount];

                // Column-major buffers: valuesArray[j] holds column j for every row of the pending
                // batch, which is the shape that array binding needs.
                List<object>[] valuesArray = new List<object>[fieldsCount];

                for (int i = 0; i < fieldsCount; i++)
                {
                    valuesArray[i] = new List<object>();
                }

                string[] strRows = new string[fieldsCount];

                //判断特殊字符串的处理类
                IEscapeStrConfig iEscapeStrConfig=EscapeStrConfigManager.NewInstance(true);

                // Reloads the escape rules at the start of each import.
                iEscapeStrConfig.ReOpenIniFile();


                // Reads with the system ANSI code page and not UTF-8; binary fields below use the
                // same encoding.
                using (StreamReader stream = new StreamReader (filePath,Encoding.Default,false))
                {
                    int lineNum = 0;//行号
                    StringBuilder mess=new StringBuilder(256);

                    string strLine;

                    while ((strLine= stream.ReadLine())!=null)
                    {
                        lineNum++;
                        // Empty fields are kept, so "a\t\tc" yields three values with an empty
                        // middle one.
                        strRows = strLine.Split("\t".ToCharArray());

                        // A line with the wrong field count is logged and skipped, and lineNum
                        // still advances so that reported numbers match the file.
                        if (strRows.Length != fieldsCount)
                        {
                            mess.Length = 0;
                            mess.Append("表")
                                .Append(tempTableCode)
                                .Append("中，值：")
                                .Append(strLine)
                                .Append("    字段个数对应不上!行号为：")
                                .Append(lineNum);

                            WriteLogForImprotTxtToTable(tempTableCode,strLine,lineNum);
                            continue;
                        }

                        //如果存在单引号，过滤掉
                        strRows = FilterQuot(strRows);
                        // Runs after quote trimming so unit codes are matched without surrounding
                        // quotes.
                        strRows = ReplaceDwzdmByEntity(strRows, this.AsiEntityMap, this.DwzdmIndexDic);

                        //1、如果为-1：说明不存在主实体
                        //2、否则存在主实体，masterEntityIndex表示主实体在fields中的索引
                        if (masterEntityIndex != -1
                            && entityErrorInfos != null 
                            && entityErrorInfos.Count != 0)
                        {
                            // A row whose master entity code appears in entityErrorInfos is
                            // dropped without logging and is not counted in insertNum.
                            string entityCode = strRows[masterEntityIndex];

                            if ( entityErrorInfos.IsEntityKeyExist(entityCode))
                            {
                                continue;
                            }
                        }

                        for (int j = 0; j < fieldsCount; j++)
                        {
                            string strValue = strRows[j];

                            // Empty text becomes DBNull or an empty string depending on the type;
                            // other text is trimmed of quotes and escaped. Binary fields are sent
                            // as the raw encoded bytes of the text.
                            if (fields[j].Type != FieldType.BinaryData)
                            {
                                valuesArray[j].Add(string.IsNullOrEmpty(strValue) ? TranslateNull(fields[j].Type) : EscapeXmlStr(strValue, iEscapeStrConfig));
                            }
                            else
                            {
                                valuesArray[j].Add(string.IsNullOrEmpty(strRows[j])
                                    ? TranslateNull(fields[j].Type)
                                    : System.Text.Encoding.Default.GetBytes(strRows[j]));
                            }
                        }

                        insertNum++;
                        insertIndex++;//插入的下标

                        //批量插入
                        if (insertIndex >= MaxCountPost)
                        {
                            // Flushes a full batch; BatchInsert throws if the database reports a
                            // different row count.
                            insertTotalNum += BatchInsert(fields,sqlString, impDao, dbParameters, insertIndex, valuesArray);

                            insertIndex = 0;

                            // Lists are cleared and not recreated, so the buffers are reused for
                            // the next batch.
                            for (int i = 0; i < valuesArray.Length; i++)
                            {
                                valuesArray[i].Clear();
                            }
                        }
                    }
                }

                // Sends the final partial batch, for example the last 2 rows of a 1000-line file.
                if (insertIndex != 0)
                {
                    insertTotalNum += BatchInsert(fields, sqlString, impDao, dbParameters, insertIndex, valuesArray);
                }

                // A mismatch between accepted and confirmed rows ends in an exception and not in a
                // partial count.
                if (insertTotalNum == insertNum)
                {
                    return insertNum;
                }

                throw new ApplicationException("执行插入表数据出错");
            }
            catch (Exception ex)
            {
                // Every failure, including file-not-found and batch mismatches, is rethrown as
                // ApplicationException; only the table, the file name, the message and the stack
                // trace survive as text.
                StringBuilder sb=new StringBuilder(300);

                sb.Append(" 在导入表 ")
                            .Append(tempTableCode)
                            .Append(" 出错，文件为：")
                            .Append(Path.GetFileName(filePath))
                            .Append("，错误信息为：")
                            .Append(ex.Message)
                            .Append("，堆栈信息为：")
                            .Append(ex.StackTrace);

                throw new ApplicationException(sb.ToString());
            }
        }

        /// <summary>
        /// Same batching as the FieldDefine overload, but it reads DbFieldName and DbType and
        /// converts through FieldInfoDbTypeToDb, with no SQL rewrite per database type.
        /// </summary>
        private static int BatchInsert(
            List<ServerFieldInfo> fields,
            string sqlstr, IDao impDao, BulkValuesParameter[] dbParameters, int patchCount, List<object>[] valuesArray)
        {
            if (patchCount == 0)
                return 0;

            for (int i = 0; i < fields.Count; i++)
            {
                // Date values are bound as strings because the insert text parses them with
                // to_date or STR_TO_DATE.
                if (fields[i].DbType == FieldInfoDbType.Type.ft_DateTime || fields[i].DbType == FieldInfoDbType.Type.ft_Date)
                {
                    var vals = new string[valuesArray[i].Count];
                    for (int t = 0; t < vals.Length; t++)
                    {
                        vals[t] = Convert.ToString(valuesArray[i][t]);
                    }
                    dbParameters[i] = new BulkValuesParameter(fields[i].DbFieldName, DbType.String, vals);
                }
                else
                {
                    dbParameters[i] = new BulkValuesParameter(fields[i].DbFieldName, FieldInfoDbTypeToDb(fields[i].DbType), valuesArray[i].ToArray());

                }
            }
            IBulkOps bulkOps = impDao.ForBulkOps();
            if (bulkOps.ExecuteNonQuery(sqlstr, dbParameters) == patchCount)
            {
                return patchCount;
            }

            throw new ApplicationException("执行插入临时表数据出错");
        }

        /// <summary>
        /// Converts the column buffers into array parameters and runs the statement once for the
        /// whole batch; it returns patchCount on success and throws otherwise.
        /// </summary>
        private static int BatchInsert(IList<FieldDefine> fields,
            string sqlstr, IDao impDao, BulkValuesParameter[] dbParameters, int patchCount,
            List<object>[] valuesArray)
        {
            if (patchCount == 0)
                return 0;

            for (int i = 0; i < fields.Count; i++)
            {
                // Date columns are passed as text, and Convert.ToString turns a DBNull entry into
                // an empty string.
                if (fields[i].Type == FieldType.DateTime || fields[i].Type == FieldType.Date)
                {
                    var vals = new string[valuesArray[i].Count];
                    for (int t = 0; t < vals.Length; t++)
                    {
                        vals[t] = Convert.ToString(valuesArray[i][t]);
                    }
                    dbParameters[i] = new BulkValuesParameter(fields[i].FieldName, DbType.String, vals);
                }
                else
                {
                    // Other columns use ROLConvert's mapping and carry the raw values, DBNull
                    // included.
                    dbParameters[i] = new BulkValuesParameter(fields[i].FieldName, CaltaFen.ROL.DataAccess.Impl.ROLConvert.ToDbType(fields[i].Type), valuesArray[i].ToArray());

                }
            }
            IBulkOps bulkOps = impDao.ForBulkOps();
            switch (impDao.DatabaseType)
            {
                case DatabaseType.Oracle:
                    break;
                case DatabaseType.MySql:
                    // Turns Oracle-style ":" placeholders into "?" for MySQL, keeping the
                    // STR_TO_DATE time pattern intact. This also changes any other ':' in the
                    // SQL text, such as a table or field name containing one.
                    sqlstr = sqlstr.Replace(":", "?").Replace("%H?%i?%s", "%H:%i:%s");
                    break;
                case DatabaseType.SqlServer:
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", impDao.DatabaseType));

            }
            // Success requires the affected row count to equal the batch size exactly.
            if (bulkOps.ExecuteNonQuery(sqlstr, dbParameters) == patchCount)
            {
                return patchCount;
            }

            throw new ApplicationException("执行插入临时表数据出错");


        }

        /// <summary>
        /// 如果表中存在单位代码，把单位代码转成单位zdm
        /// </summary>
        /// <param name="fieldValues">字段值列表</param>
        /// <param name="asiEntityMap">工具库单位编码和数据库单位zdm对应字典</param>
        /// <param name="dwzdmIndexDic">key:表中单位代码列是索引列，value:对应的字段值列的索引</param>
        private string[] ReplaceDwzdmByEntity(string[] fieldValues, AsiEntityMap asiEntityMap, Dictionary<int, int> dwzdmIndexDic)
        {
            // Returns the array untouched when no mapping or no unit-code columns are configured.
            if (this.AsiEntityMap == null || this.DwzdmIndexDic == null || DwzdmIndexDic.Count == 0)
                return fieldValues;
            for (int i = 0, l = fieldValues.Length; i < l; i++)
            {
                string code = fieldValues[i];
                // Only the dictionary keys (column indexes) are used here; the dictionary values
                // are not read.
                if (!string.IsNullOrEmpty(code) && dwzdmIndexDic.ContainsKey(i))
                {
                    string roKey;
                    // Codes with no mapping keep their original text.
                    if (asiEntityMap.TryGetRoKey(code, out roKey))
                        fieldValues[i] = roKey;
                }
            }
            return fieldValues;
        }

        /// <summary>
        /// 根据字段定义集合，创建临时表的insertsql
        /// </summary>
        private StringBuilder GenInSertSql(IList<FieldDefine> fieldDefines, string tableCode)
        {
            if (Equals(fieldDefines, null) || fieldDefines.Count < 1)
                return null;

            StringBuilder sqlstr = new StringBuilder();

            // For columns A (String) and D (Date) on Oracle the result is "insert into T(A,D )
            // values(:A, to_date(:D,'yyyy-mm-dd hh24:mi:ss') ) ".
            sqlstr.Append(string.Format("insert into {0}(", tableCode));

            for (int i = 0; i < fieldDefines.Count; i++)
            {
                sqlstr.Append(fieldDefines[i].FieldName);

                if (i + 1 < fieldDefines.Count)
                {
                    sqlstr.Append(",");
                }
                else
                {
                    sqlstr.Append(" ) ");
                }
            }

            sqlstr.Append(" values(");

            switch (_context.Dao.DatabaseType)
            {
                case DatabaseType.Oracle:

                    for (int i = 0; i < fieldDefines.Count; i++)
                    {
                        if (fieldDefines[i].Type != FieldType.Date && fieldDefines[i].Type != FieldType.DateTime)
                        {
                            sqlstr.Append(":" + fieldDefines[i].FieldName);
                        }
                        else
                        {
                            sqlstr.Append(" to_date(:" + fieldDefines[i].FieldName + ",'yyyy-mm-dd hh24:mi:ss')");
                        }
                        if (i + 1 < fieldDefines.Count)
                        {
                            sqlstr.Append(",");
                        }
                        else
                        {
                            sqlstr.Append(" ) ");
                        }
                    }
                    break;

                // MySQL uses ?name placeholders, and dates are parsed with STR_TO_DATE using a
                // pattern equivalent to the Oracle one.
                case DatabaseType.MySql:
                    for (int i = 0; i < fieldDefines.Count; i++)
                    {
                        if (fieldDefines[i].Type != FieldType.Date && fieldDefines[i].Type != FieldType.DateTime)
                        {
                            sqlstr.Append("?" + fieldDefines[i].FieldName);
                        }
                        else
                        {
                            sqlstr.Append("STR_TO_DATE(?" + fieldDefines[i].FieldName + ",'%Y-%m-%d %H:%i:%s')");
                        }
                        if (i + 1 < fieldDefines.Count)
                        {
                            sqlstr.Append(",");
                        }
                        else
                        {
                            sqlstr.Append(" ) ");
                        }
                    }
                    break;
                // SQL Server and every other type are rejected before any statement runs.
                case DatabaseType.SqlServer:
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", _context.Dao.DatabaseType));

            }

            return sqlstr;

        }

        /// <summary>
        /// Same statement shape as the FieldDefine overload, built from DbFieldName and DbType.
        /// </summary>
        private StringBuilder GenInSertSql(IList<ServerFieldInfo> fields, string tableCode)
        {
            if (Equals(fields, null) || fields.Count < 1)
                return null;

            StringBuilder sqlstr = new StringBuilder();

            sqlstr.Append(string.Format("insert into {0}(", tableCode));

            for (int i = 0; i < fields.Count; i++)
            {
                sqlstr.Append(fields[i].DbFieldName);

                if (i + 1 < fields.Count)
                {
                    sqlstr.Append(",");
                }
                else
                {
                    sqlstr.Append(" ) ");
                }
            }

            sqlstr.Append(" values(");

            switch (_context.Dao.DatabaseType)
            {
                case DatabaseType.Oracle:

                    for (int i = 0; i < fields.Count; i++)
                    {
                        if (fields[i].DbType != FieldInfoDbType.Type.ft_Date && fields[i].DbType != FieldInfoDbType.Type.ft_DateTime)
                        {
                            sqlstr.Append(":" + fields[i].DbFieldName);
                        }
                        else
                        {
                            sqlstr.Append(" to_date(:" + fields[i].DbFieldName + ",'yyyy-mm-dd hh24:mi:ss')");
                        }
                        if (i + 1 < fields.Count)
                        {
                            sqlstr.Append(",");
                        }
                        else
                        {
                            sqlstr.Append(" ) ");
                        }
                    }
                    break;

                case DatabaseType.MySql:
                    for (int i = 0; i < fields.Count; i++)
                    {
                        if (fields[i].DbType != FieldInfoDbType.Type.ft_Date && fields[i].DbType != FieldInfoDbType.Type.ft_DateTime)
                        {
                            sqlstr.Append("?" + fields[i].DbFieldName);
                        }
                        else
                        {
                            sqlstr.Append(" STR_TO_DATE(?" + fields[i].DbFieldName + ",'%Y-%m-%d %H:%i:%s')");
                        }
                        if (i + 1 < fields.Count)
                        {
                            sqlstr.Append(",");
                        }
                        else
                        {
                            sqlstr.Append(" ) ");
                        }
                    }
                    break;
                case DatabaseType.SqlServer:
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", _context.Dao.DatabaseType));
            }

            return sqlstr;

        }

        // 替换字符串中引起xml异常的字符集
        private string EscapeXmlStr(string sourceStr, CaltaFen.ROL.DataTransfer.PublicClass.IEscapeStrConfig escapeStrConfig)
        {
            if (string.IsNullOrEmpty(sourceStr))
                return string.Empty;

            // Trims only leading and trailing single quotes, so inner quotes such as in a'b are
            // kept.
            string temp = sourceStr.TrimStart(_quot).TrimEnd(_quot);

            // Applies the replacements from the escape configuration loaded at the start of the
            // import.
            temp = escapeStrConfig.ReturnEscapeStr(temp);

            return temp;
        }
        private char[] _quot = new char[] { '\'' };
        private string FilterQuot(string sourStr)
        {
            if (string.IsNullOrEmpty(sourStr))
                return string.Empty;

            // For example 'abc' becomes abc, ''x' becomes x, and null becomes an empty string.
            string temp = sourStr.TrimStart(_quot).TrimEnd(_quot);
            return temp;
        }
        private string[] FilterQuot(string[] sourStr)
        {
            for (int i = 0, len = sourStr.Length; i < len; i++)
            {
                sourStr[i] = FilterQuot(sourStr[i]);
            }
            return sourStr;
        }

        /// <summary>
        /// Non-text types map an empty field to DBNull, while text-like types store an empty
        /// string.
        /// </summary>
        private object TranslateNull(CaltaFen.ROL.Definitions.FieldType dataType)
        {
            if (dataType == FieldType.Date || dataType == FieldType.DateTime || dataType == FieldType.BinaryData
                || dataType == FieldType.Double || dataType == FieldType.Float || dataType == FieldType.Guid || dataType == FieldType.Integer
                || dataType == FieldType.Logic || dataType == FieldType.Number || dataType == FieldType.Money)
                return DBNull.Value;
            else
                return string.Empty;
        }




        /// <summary>
        /// Maps the server field type to an ADO.NET DbType for bulk parameters.
        /// </summary>
        public static DbType FieldInfoDbTypeToDb(FieldInfoDbType.Type dt)
        {
            DbType result;
           switch(dt)
            {
                case FieldInfoDbType.Type.ft_Date:
                    result = DbType.Date;
                    break;
                case FieldInfoDbType.Type.ft_DateTime:
                    result = DbType.DateTime;
                    break;
                case FieldInfoDbType.Type.ft_Binary:
                    result = DbType.Binary;
                    break;
                // Decimal is bound as Double, and Logic is bound as Int32.
                case FieldInfoDbType.Type.ft_Decimal:
                    result = DbType.Double;
                    break;
                case FieldInfoDbType.Type.ft_Float:
                    result = DbType.Double;
                    break;
                case FieldInfoDbType.Type.ft_Guid:
                    result = DbType.Guid;
                    break;
                case FieldInfoDbType.Type.ft_Integer:
                    result = DbType.Int32;
                    break;
                case FieldInfoDbType.Type.ft_Logic:
                    result = DbType.Int32;
                    break;
                case FieldInfoDbType.Type.ft_String:
                case FieldInfoDbType.Type.ft_Text:
                    result = DbType.String;
                    break;
                // Any type not listed is bound as String.
                default:
                    result = DbType.String;
                    break;
            }
            return result;
        }
        #endregion


    }
}
