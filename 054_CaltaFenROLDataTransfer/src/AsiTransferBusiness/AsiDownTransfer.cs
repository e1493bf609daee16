/*
 * Builds one left-joined SELECT across the storage tables that hold the Asc parameter's fields,
 * then writes the rows for the chosen entity keys as comma-separated lines into the Asi file.
 * TableInfos wraps one table definition with its alias, its DWZDM field and its optional period
 * (Sq) field, and renders the LEFT JOIN clause that ties that table to the first table.
 * AsiTransferFactory constructs the download and upload transfers and the parameter and map
 * objects. AsiDownTransfer.DataToDb builds the query, loads the entity keys into a temporary table
 * that is dropped when the transaction completes, and then streams each reader row into the file,
 * mapping key columns and formatting text, date and time values. Rows without a key value are
 * logged and skipped, and the run throws if no row was written.
 */
using CaltaFen.Nep;
using System.Linq;
using System.IO;
using CaltaFen.ROL.DataTransfer.AscParam;
using System;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BLL;
using System.Text;
using CaltaFen.Nep.DA;
using System.Data;
using CaltaFen.ROL.DataTransfer.PublicClass;
using System.Collections.Generic;

namespace CaltaFen.ROL.DataTransfer.AsiTransferBusiness
{
    /// <summary>
    /// Describes one storage table in the download query: its definition looked up by id, its SQL
    /// alias, the DWZDM field taken from the table's business key and, when the table has one, its
    /// period field.
    /// </summary>
    internal class TableInfos
    {
        /// <summary>
        /// Created once and shared by all instances for the table and field definition lookups.
        /// </summary>
        private static readonly IDataDefinitionsRuntimeController _Controller
            = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

        /// <summary>
        /// 两表都有Sq时，左连接需用第一个表的Sq来连接本表
        /// </summary>
        private const string _LeftJoinFormatWhenBothHasPeriod
           = " LEFT JOIN {0} {1} on {1}.{2} = {3}.{4} and {1}.{5} = {3}.{6} and {1}.{5} = '{7}' ";

        /// <summary>
        /// 当前表没有Sq，左连接时，不限制Sq
        /// </summary>
        private const string _LeftJoinFormatWhenThisNoPeriod
            = " LEFT JOIN {0} {1} on {1}.{2} = {3}.{4} ";
        /// <summary>
        /// 当前表有Sq，第一个表无Sq，左连接时用期限制当前表的Sq
        /// </summary>
        private const string _LeftJoinFormatWhenOtherNoPeriod
          = " LEFT JOIN {0} {1} on {1}.{2} = {3}.{4} and {1}.{5} = '{6}' ";

        public readonly TableDefine TableDefine;
        public readonly string AliasName;
        public readonly string DwzdmStr;
        /// <summary>
        /// Stays null when the table has no period field; GetLeftJoinSql tests it with
        /// IsNullOrEmpty to choose the join form.
        /// </summary>
        private readonly string _sqStr;

        public readonly FieldDefine DwzdmField;
        /// <summary>
        /// Null when PeriodFieldID is 0; DataToDb checks it to decide whether to add a period
        /// filter on the first table.
        /// </summary>
        public readonly FieldDefine SqField;

        internal TableInfos(int tableId, string aliasName)
        {
            // An id that resolves to no definition ends construction with ROLDataException, so no
            // instance ever has a null TableDefine.
            TableDefine tb = _Controller.QueryTableDefine(tableId);
            if (tb == null)
            {
                throw new ROLDataException(string.Format("表【{0}】不存在。", tableId));
            }
            TableDefine = tb;
            AliasName = aliasName;

            DwzdmField = XmlDataTransform.GetDwzdmFieldInBizkey(tb);
            // A PeriodFieldID of 0 means the table has no period field, so SqField and _sqStr keep
            // their default null.
            if (tb.PeriodFieldID != 0)
            {
                SqField = _Controller.QueryFieldDefine(tb.PeriodFieldID);
                _sqStr = SqField.FieldName;
            }
            DwzdmStr = DwzdmField.FieldName;
        }

        internal string TableName
        {
            get { return TableDefine.TableName; }
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        internal static string EscapeSqlLiteral(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; for
            // example O'K becomes O''K. A null value is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Picks one of three templates. When both tables have period fields, this table is joined
        /// on DWZDM and on equal period columns and is pinned to the given period. When only this
        /// table has one, it is joined on DWZDM and pinned to the period. Otherwise it is joined on
        /// DWZDM alone. For example, with aliases T2 (this table) and T1 (primary), fields DWZDM
        /// and SQ on both, and period P1, the result is " LEFT JOIN TB2 T2 on T2.DWZDM = T1.DWZDM
        /// and T2.SQ = T1.SQ and T2.SQ = 'P1' ".
        /// </summary>
        internal string GetLeftJoinSql(TableInfos primaryTable, string period)
        {
            if (!string.IsNullOrEmpty(_sqStr)
               && !string.IsNullOrEmpty(primaryTable._sqStr)
               ) //这两个表，都有SQ
            {
                return string.Format(_LeftJoinFormatWhenBothHasPeriod,
                    TableDefine.TableName,      //查询的表
                    AliasName,                  // 查询表的别名
                    DwzdmStr,                   //查询表的DWZDM字段
                    primaryTable.AliasName,      //主表的别名
                    primaryTable.DwzdmStr,       //主表的DWZDM字段
                    _sqStr,                     //查询表的SQ字段
                    primaryTable._sqStr,         //主表的SQ字段
                    EscapeSqlLiteral(period)    //期
                    );
            }
            else if (string.IsNullOrEmpty(primaryTable._sqStr) && !string.IsNullOrEmpty(_sqStr)) //第一个表的Sq为空
            {
                // The primary table has no period column to match against, so the escaped period
                // literal alone limits this table's rows.
                return string.Format(_LeftJoinFormatWhenOtherNoPeriod,
                    TableDefine.TableName,      //查询的表
                    AliasName,                  // 查询表的别名
                    DwzdmStr,                   //查询表的DWZDM字段
                    primaryTable.AliasName,      // 第一个表的别名
                    primaryTable.DwzdmStr,       //第一个表的DWZDM字段
                    _sqStr,                     //查询表的SQ字段
                    EscapeSqlLiteral(period)    //期
                    );
            }
            else
            {
                // Reached whenever this table has no period field, whether or not the primary
                // table has one, so no period condition is added.
                return string.Format(_LeftJoinFormatWhenThisNoPeriod,
                    TableDefine.TableName,      //查询的表
                    AliasName,                  // 查询表的别名
                    DwzdmStr,                   //查询表的DWZDM字段
                    primaryTable.AliasName,      // 第一个表的别名
                    primaryTable.DwzdmStr        //第一个表的DWZDM字段    
                    );
            }
        }
    }

    /// <summary>
    /// AsiTransfer的工厂类
    /// </summary>
    public class AsiTransferFactory
    {
        /// <summary>
        /// Each of these helpers passes its arguments unchanged to the matching constructor.
        /// </summary>
        internal static AscParamAdapter NewAscParamInfos(string filePath)
        {
            return new AscParamAdapter(filePath);
        }
        internal static CaltaFen.ROL.DataTransfer.AscParamMap.AscTransferConfig NewMapConfig(IContext context, int taskId, string iniFilePath, AscParamAdapter ascParam)
        {
            return new AscParamMap.AscTransferConfig(context, taskId, iniFilePath, ascParam);
        }
        internal static CaltaFen.ROL.DataTransfer.AscParamMap.IAsiEntityMap NewEntityMap(string filePath)
        {
            return new CaltaFen.ROL.DataTransfer.AscParamMap.AsiEntityMapParser(filePath);
        }
        internal static CaltaFen.ROL.DataTransfer.AscParamMap.AsiEntityMapByFormula NewEntityMapByFormula(string formula, int taskId, string period, string dataArea)
        {
            return new CaltaFen.ROL.DataTransfer.AscParamMap.AsiEntityMapByFormula(formula, taskId, period, dataArea);
        }
        /// <summary>
        /// 下载Asi包
        /// </summary>
        /// <param name="credential"></param>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <param name="entitys"></param>
        /// <param name="formDefines"></param>
        /// <param name="module"></param>
        /// <param name="ip"></param>
        /// <returns></returns>
        public static AsiTransfer NewAsiDown(string credential, int taskId, string period, string dataArea, List<string> entitys,List<FormDefine> formDefines, string module, string ip)
        {
            // The download object is returned as the base type AsiTransfer; the overridden steps
            // such as DataToDb do the work.
            return new AsiDownTransfer(credential, taskId, period, dataArea, entitys, formDefines, module, ip);
        }
        /// <summary>
        /// 上传Asi包
        /// </summary>
        /// <param name="credential"></param>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <param name="entitys"></param>
        /// <param name="isOnlyUpChooseEntitys">是否仅上传选择的单位的数据（如果为true则过滤其它的单位）</param>
        /// <param name="formDefines"></param>
        /// <param name="module"></param>
        /// <param name="ip"></param>
        /// <returns></returns>
        public static AsiTransfer NewAsiUp(string credential, int taskId, string period,string dataArea, List<string> entitys, bool isOnlyUpChooseEntitys, List<FormDefine> formDefines, string module, string ip)
        {
            // Differs from the download only by isOnlyUpChooseEntitys, which AsiUpTransfer keeps
            // to filter lines by the chosen entity keys.
            return new AsiUpTransfer(credential, taskId, period, dataArea, entitys, isOnlyUpChooseEntitys, formDefines, module, ip);
        }
    }

    /// <summary>
    /// Asi下载
    /// </summary>
    internal class AsiDownTransfer : AsiTransfer
    {
        /// <summary>
        /// 转单户的Self的值：0
        /// </summary>
        private static readonly string BblxSelfValue = '0'.ToString();
        /// <summary>
        /// Loaded on first use by GatherEntityKeyToNormal and reused on later calls.
        /// </summary>
        private FieldDefine _dwDwzdmField;
        /// <summary>
        /// The entity table's DWZDM calculation must equal this exact string before
        /// GatherEntityKeyToNormal rewrites a key.
        /// </summary>
        private string _dwzdmFormula = "[DWDM]+[DWLX]";

        public AsiDownTransfer(string credential, int taskId, string period, string dataArea, List<string> entitys, List<FormDefine> formDefines, string module, string ip)
            : base(credential, taskId, period, dataArea, entitys, formDefines, module, ip)
        { }

        /// <summary>
        /// 当导入被取消时
        /// </summary>
        protected override void JobCanceled()
        {
            // Cancellation is not handled; any cancel request ends with NotSupportedException.
            throw new NotSupportedException("Asi下载不支持取消。");
        }

        /// <summary>
        /// 处理的任务类型
        /// </summary>
        public override JobType JobType
        {
            get { return ROL.DataTransfer.JobType.AsiDown; }
        }

        /// <summary>
        /// 生成Asi相关的数据
        /// </summary>
        protected override void GenerateData(IContext context)
        {

        }

        /// <summary>
        /// 数据到库
        /// </summary>
        protected override void DataToDb(IContext context)
        {
            // Taken before any work so the finished log can report the whole duration.
            DateTime startTime = DateTime.Now;

            // The entity keys also fill the temporary table that the WHERE clause reads, so an
            // empty list fails before any SQL is built.
            if (_entityKeys == null || _entityKeys.Count == 0)
            {
                throw new ArgumentException("没有任何单位可以下载。");
            }

            //创建SQL

            StringBuilder sqlBuilder = new StringBuilder();

            //查询的列
            sqlBuilder.Append("Select ");
            AsiFieldInfoWithTableInfo dwzdmFieldInfo = null;
            // One select column is added per configured field, in FieldInfos order, so reader
            // column i always corresponds to FieldInfos[i]. Fields not found in a storage table
            // yield a literal null column, which keeps the positions aligned.
            foreach (var fieldInfo in _ascParamAdapter.FieldInfos)
            {
                // A reference comparison that finds the wrapper of the Asc key field; that
                // wrapper's ColumnIndex is read on every row to decide whether the row can be
                // written.
                if (fieldInfo.FieldInfo == _ascParamAdapter.AscDwzdmFieldInfo)
                {
                    dwzdmFieldInfo = fieldInfo;
                }
                if (fieldInfo.HasFindRoField)
                {
                    sqlBuilder.Append(fieldInfo.TableInfos.AliasName).Append(".").Append(fieldInfo.FieldDefine.FieldName).Append(" ,");
                }
                else
                {
                    sqlBuilder.Append("null ,");
                }
            }
            if (dwzdmFieldInfo == null)
            {
                throw new ArgumentException("没有配置Asc中的单位主代码指标。");
            }

            var tableInfoDict = _ascParamAdapter.AllTableInfos;
            //第一个表的DWZDM列位于所有指标列之后，其列号即为指标数
            int tableInfoDictCount = _ascParamAdapter.FieldInfos.Count;

            // Without any table there is no FROM clause, so this fails before the first table is
            // read.
            if (_ascParamAdapter.AllTableInfos.Count == 0)
            {
                throw new ArgumentException("Asc参数中的所有指标不在网报的任何存储表中。");
            }

            // The first entry in the dictionary's enumeration order becomes the driving table. Its
            // DWZDM is appended after the field columns, so with 5 fields it lands at reader index
            // 5.
            TableInfos firstTabalInfo = tableInfoDict.Values.ElementAt(0);

            sqlBuilder.Append(firstTabalInfo.AliasName).Append(".").Append(firstTabalInfo.DwzdmStr).Append(" ");

            sqlBuilder.Append(" FROM ");
            int m = 0;
            // The first entry supplies the FROM table and every later table is LEFT JOINed to it,
            // so the result has one row per key present in the first table.
            foreach (var item in tableInfoDict)
            {
                if (m++ == 0)
                {
                    firstTabalInfo = item.Value;
                    sqlBuilder.Append(firstTabalInfo.TableName).Append(" ").Append(firstTabalInfo.AliasName);
                }
                else
                {
                    sqlBuilder.Append(item.Value.GetLeftJoinSql(firstTabalInfo, _period));
                }
            }
            //以下生成第一个表中的查询条件
            string tempTableName = "Table" + JobCredential;

            // Restricts the driving table to the keys loaded into the temporary table by
            // CreateTmpTable.
            sqlBuilder.Append(" WHERE ").Append(firstTabalInfo.AliasName).Append(".").Append(firstTabalInfo.DwzdmStr).Append(" in (");

            sqlBuilder.Append(" SELECT DWZDM FROM ").Append(tempTableName).Append(")");

            //如果firstTabalInfo含有Sq字段，则添加Sq限制
            if (firstTabalInfo.SqField != null)
            {
                // The period literal is escaped in the same way as in the join clauses.
                sqlBuilder.Append(" AND ").Append(firstTabalInfo.AliasName).Append(".").Append(firstTabalInfo.SqField.FieldName).Append("='").Append(TableInfos.EscapeSqlLiteral(_period)).Append("' ");
            }

            // Rows, and therefore the Asi file lines, come out sorted by the first table's key.
            sqlBuilder.Append(" order by ").Append(firstTabalInfo.AliasName).Append(".").Append(firstTabalInfo.DwzdmStr).Append(" ASC");

            //创建一个临时表
            CreateTmpTable(context, tempTableName);
            //----------------------------------------------------------------------------
            //获得文件路径
            string filePath = GetAsiFileInAsiRoot();

            int fieldCount = _ascParamAdapter.FieldInfos.Count;
            //(注意：要求必须含有用于Asi主代码的DWZDM的指标，在Mdb文件验证时被要求,可能是第一个指标也可能是其它的指标)
            int tableInfoDictCountOffset = tableInfoDictCount - 1;
            bool hasMap = _entityMap != null && _entityMap.HasMap;
            //读取数据
            int writedCount = 0;

            // The writer overwrites any existing file and uses the system default encoding.
            using (IDaReader reader = context.Dao.ExecuteReader(sqlBuilder.ToString()))
            {
                using (StreamWriter writer = new StreamWriter(filePath, false, Encoding.Default))
                {
                    int rowIndex = 0;
                    // One builder is reused for every row; setting Length to 0 clears the previous
                    // row.
                    StringBuilder rowStrBuilder = new StringBuilder();
                    while (reader.Read())
                    {
                        bool canWriteRow = true;
                        rowStrBuilder.Length = 0;
                        // Only the field columns are written; the extra DWZDM column at index
                        // FieldInfos.Count is read only for the log message.
                        for (int i = 0; i < fieldCount; i++)
                        {
                            string writeStr = string.Empty;
                            // This test does not depend on i, so it either stops the row at column
                            // 0 or passes for every column. A stopped row is logged with the first
                            // table's DWZDM value and never written.
                            if (reader[dwzdmFieldInfo.ColumnIndex] is System.DBNull || string.IsNullOrEmpty(reader[dwzdmFieldInfo.ColumnIndex].ToString()))
                            {
                                canWriteRow = false;
                                LogAscDwzdmIsNullStr(reader[tableInfoDictCount].ToString(), dwzdmFieldInfo);
                                break;
                            }
                            else if (hasMap && _ascParamAdapter.DwzdmFieldColumnIndexHashes.Contains(i))    //所有类型主代码的下载
                            {
                                if (reader[i] is System.DBNull)
                                {
                                    throw new ArgumentException(string.Format("第【{0}】行第【{1}列为主代码，但其值为空。", rowIndex, i));
                                }
                                writeStr = reader[i].ToString();

                                if (string.IsNullOrEmpty(writeStr))
                                {
                                    throw new ArgumentException(string.Format("第【{0}】行第【{1}列为主代码，但其值为空串。", rowIndex, i));
                                }

                                string mapStr = string.Empty;
                                if (_entityMap.TryGetAscEntityKeyByJqrnEntityKey(writeStr, out mapStr))
                                {
                                    writeStr = mapStr;
                                }

                                //单位类型和主体类型的下载
                                rowStrBuilder.Append(writeStr);
                            }
                            else if (!(reader[i] is System.DBNull))//如果查到的不是Db的空对象，
                            {
                                string dbValueStr = reader[i].ToString();

                                // Text values go through GetEscapeStr before they are written,
                                // because a raw value could break the comma-and-line layout of the
                                // file.
                                if (_ascParamAdapter.FieldInfos[i].FieldDefine.Type == FieldType.Text)
                                {
                                    // 字符串类型: 在Db中不能出现回车换行？？？
                                    dbValueStr = GetEscapeStr(dbValueStr);
                                }
                                // A date is reformatted with the configured DateFormat only if it
                                // parses; otherwise the database string is written unchanged.
                                // DateTime and Time values use DateTimeFormat under the same rule.
                                if (_ascParamAdapter.FieldInfos[i].FieldDefine.Type == FieldType.Date)
                                {
                                    //日期类型
                                    DateTime tempTime;
                                    if (DateTime.TryParse(dbValueStr, out tempTime))
                                    {
                                        dbValueStr = tempTime.ToString(_ascTransferConfig.DateFormat);
                                    }
                                }
                                // 日期时间类型在DB中可能存储的有分钟或秒
                                else if ((_ascParamAdapter.FieldInfos[i].FieldDefine.Type == FieldType.DateTime || _ascParamAdapter.FieldInfos[i].FieldDefine.Type == FieldType.Time))
                                {
                                    // 日期时间类型
                                    DateTime tempTime;
                                    if (DateTime.TryParse(dbValueStr, out tempTime))
                                    {
                                        dbValueStr = tempTime.ToString(_ascTransferConfig.DateTimeFormat);
                                    }
                                }
                                rowStrBuilder.Append(dbValueStr);
                            }

                            if (i == tableInfoDictCountOffset)
                            {
                                rowStrBuilder.AppendLine();
                            }
                            else
                            {
                                rowStrBuilder.Append(",");

                            }
                        }
                        // Only rows that passed the key check are written and counted.
                        if (canWriteRow)
                        {
                            writer.Write(rowStrBuilder);
                            ++writedCount;
                        }
                        rowIndex++;
                    }
                    // The download fails if no row was written, whether the query returned nothing
                    // or every row lacked a key.
                    if (writedCount == 0)
                    {
                        throw new ArgumentException("没有任何单位可以下载。");
                    }
                }
            }

            // Reached only after the reader and the writer are disposed and at least one row was
            // written.
            LogGenerateAsiFileFinished(startTime);
        }
        /// <summary>
        /// 记录主代码为空
        /// </summary>
        /// <param name="dwzdm"></param>
        /// <param name="fieldInfo"></param>
        private void LogAscDwzdmIsNullStr(string dwzdm, AsiFieldInfoWithTableInfo fieldInfo)
        {
            // The message combines the DWZDM value from the first table with the codes of the key
            // field's table and field, and it is shown in the UI.
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.AscVersion, ResAsiDownTransfer.GenerateAsi, string.Format(ResAsiDownTransfer.GenerateAsiNoAsiDwdm, dwzdm, fieldInfo.TableInfos.TableDefine.Code, fieldInfo.FieldDefine.Code));
            logInfo.IsShowInUi = true;
            LogInfos.Add(logInfo);
        }
        /// <summary>
        /// 记录生成Asi完成
        /// </summary>
        /// <param name="startTime"></param>
        private void LogGenerateAsiFileFinished(DateTime startTime)
        {
            // Reports the time elapsed since the start of DataToDb.
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.AscVersion, ResAsiDownTransfer.GenerateAsi, string.Format(ResAsiDownTransfer.GenerateAsiFinished, LogInfoForShow.GetTimeSpanStr(DateTime.Now - startTime)));
            logInfo.IsShowInUi = true;
            LogInfos.Add(logInfo);
        }
        /// <summary>
        /// 归集单位主代码值为标准归集单位主代码值(通过主代码构成公式获取方法)
        /// </summary>
        /// <param name="writeStr"></param>
        /// <param name="context"></param>
        private string GatherEntityKeyToNormal(string writeStr, IContext context)
        {
            // A key whose last character is the self value "0" is returned unchanged. Otherwise
            // the last character is replaced by "0" after the formula check; for example "1234561"
            // becomes "1234560".
            if (writeStr.Substring(writeStr.Length - 1, 1) == BblxSelfValue)
            {
                return writeStr;
            }
            // 因主代码构成方式有变化，这里不再写死，而是动态再算一遍
            if (_dwDwzdmField == null)
            {
                // Looked up only once per instance; later calls reuse the cached definition.
                _dwDwzdmField = XmlDataTransform.GetDwDwzdmFieldDefine(_taskId, context);
            }
            // Only the exact formula string is accepted; any other DWZDM calculation throws
            // NotSupportedException.
            if (_dwDwzdmField.Calculation != _dwzdmFormula)
            {
                throw new NotSupportedException(string.Format("汇总转单户时，当主代码构成公式不为{0}时，不支持。", _dwzdmFormula));
            }

            return writeStr.Substring(0, writeStr.Length - 1) + BblxSelfValue;
        }

        /// <summary>
        /// 创建临时表
        /// </summary>
        private void CreateTmpTable(IContext context, string tempTableName)
        {
            //创建临时表

            IDdlOps ddl = context.Dao.ForDdlOps();

            // The condition 1=0 copies the shape of DW's DWZDM column but no rows.
            ddl.DoCreate("Create Table  " + tempTableName + " as select DWZDM from DW where 1=0 ");

            // The drop is registered right after creation, so the table is removed when the
            // transaction completes.
            TempTableDropper dropper = new TempTableDropper(tempTableName);
            dropper.DropTempTablesOnTransactionCompleted(context.Dao);

            //导入数据
            StringBuilder sqlBuilder = new StringBuilder();

            sqlBuilder.Append(" insert into ");
            sqlBuilder.Append(tempTableName);
            sqlBuilder.Append("( DWZDM ) values( :DWZDM )");

            string[] dbValues = new string[_entityKeys.Count];

            // One bulk value per key; the insert below is executed for each element.
            dbValues = _entityKeys.ToArray();

            BulkValuesParameter[] paras = new BulkValuesParameter[1];

            // The name must match the :DWZDM placeholder in the insert text.
            paras[0] = new BulkValuesParameter(":DWZDM", DbType.String, dbValues);

            IBulkOps bulk = context.Dao.ForBulkOps();

            bulk.ExecuteNonQuery(sqlBuilder.ToString(), paras);
        }

        protected override string AsiDesStr
        {
            get
            {
                return ResAsiDownTransfer.AsiDownLoad;
            }
        }
    }
}
