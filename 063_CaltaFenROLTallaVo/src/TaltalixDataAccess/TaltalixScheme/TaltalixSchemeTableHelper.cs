/*
 * Builds, once per process, the SQL statements for the scheme table and registers each one under a
 * function name through AddSqlInfo. The data-access methods then run a statement by passing that
 * name to TableSingletonManager. Each operation fills a dictionary from Field to value whose keys
 * match the ":NAME" placeholders in its statement. Base-info reads return table-data objects made
 * by a factory and cast to TaltalixSchemeBaseInfo, while each map column is read and written on
 * its own as a byte array keyed by the scheme GUID. The single instance lives in a static field
 * and is reached through TaltalixSchemeTableHelperInstance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.BLL;
using CaltaFen.Library;

namespace CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme
{
    /// <summary>
    /// 在新表格体系的支持下简化表操作。
    /// </summary>
    internal class TaltalixSchemeTableHelper : TableHelper
    {
        #region 字段定义
        /// <summary>
        /// 方案的 Guid。
        /// </summary>
        internal static readonly Field FieldSchemeGuid = new Field("JIOSCHEMEID", DbType.Binary);
        /// <summary>
        /// 方案标题。
        /// </summary>
        internal static readonly Field FieldSchemeTitle = new Field("SCHEMETITLE", DbType.String);
        /// <summary>
        /// 上传任务。
        /// </summary>
        internal static readonly Field FieldRoTaskId = new Field("ROTASKID", DbType.Int32);
        /// <summary>
        /// 下载任务。
        /// </summary>
        internal static readonly Field FieldNbTaskGuid = new Field("JIONBTASKGUID", DbType.Binary);
        /// <summary>
        /// 中间表中转任务。
        /// </summary>
        internal static readonly Field FieldTransTaskGuid = new Field("JIOTRANSFERTASKGUID", DbType.Binary);
        /// <summary>
        /// 服务器标识。
        /// </summary>
        internal static readonly Field FieldSchemeServerCode = new Field("SERVERCODE", DbType.String);
        /// <summary>
        /// 下载方案 Taltalix 同步过程脚本。
        /// </summary>
        internal static readonly Field FieldNbTransScript = new Field("TRANSSCRIPT", DbType.String);
        /// <summary>
        /// 最后同步时期。
        /// </summary>
        internal static readonly Field FieldSchemeLastTime = new Field("UPLOADDEADTIME", DbType.Date);
        /// <summary>
        /// 基础数据类映射文件。
        /// </summary>
        internal static readonly Field FieldEntityMap = new Field("ENTITYMAP", DbType.Binary);
        /// <summary>
        /// 表单映射文件。
        /// </summary>
        internal static readonly Field FieldFormMap = new Field("FORMMAP", DbType.Binary);
        /// <summary>
        /// 指标映射文件。
        /// </summary>
        internal static readonly Field FieldFieldMap = new Field("FIELDMAP", DbType.Binary);
        /// <summary>
        /// 公式映射文件。
        /// </summary>
        internal static readonly Field FieldFormulaMap = new Field("FORMULAMAP", DbType.Binary);
        /// <summary>
        /// 时期映射文件。
        /// </summary>
        internal static readonly Field FieldPeriodMap = new Field("PERIODMAP", DbType.Binary);
        #endregion

        #region 表定义
        /// <summary>
        /// 数据表定义。
        /// </summary>
        internal readonly Table TaltalixSchemeTable = new Table(SchemeTableName);
        #endregion

        #region 构造函数
        /// <summary>
        /// 统一构造函数。
        /// </summary>
        private TaltalixSchemeTableHelper()
        {
            // The GUID field is the only one added with true, and every by-GUID statement below
            // matches on that column; all other fields here are added with false.
            TaltalixSchemeTable.AddField(FieldSchemeGuid, true);
            TaltalixSchemeTable.AddField(FieldSchemeTitle, false);
            TaltalixSchemeTable.AddField(FieldRoTaskId, false);
            TaltalixSchemeTable.AddField(FieldNbTaskGuid, false);
            TaltalixSchemeTable.AddField(FieldTransTaskGuid, false);
            TaltalixSchemeTable.AddField(FieldSchemeServerCode, false);
            TaltalixSchemeTable.AddField(FieldNbTransScript, false);
            TaltalixSchemeTable.AddField(FieldSchemeLastTime, false);
            TaltalixSchemeTable.AddField(FieldEntityMap, false);
            TaltalixSchemeTable.AddField(FieldFormMap, false);
            TaltalixSchemeTable.AddField(FieldFieldMap, false);
            TaltalixSchemeTable.AddField(FieldFormulaMap, false);

            // Only these eight columns make up the base-info column list, so the select, insert
            // and full-update statements never read or overwrite map bytes, which travel only
            // through the per-map statements. The count of eight equals
            // AddSchemeBaseInfoParamCount, UpdateByTitleServerCodeParamCount and
            // UpdateBaseInfoByGuidParamCount, and equals the entries GetAllParams fills.
            List<Field> fields = new List<Field>(9);
            fields.Add(FieldSchemeGuid);
            fields.Add(FieldSchemeTitle);
            fields.Add(FieldRoTaskId);
            fields.Add(FieldNbTaskGuid);
            fields.Add(FieldTransTaskGuid);
            fields.Add(FieldSchemeServerCode);
            fields.Add(FieldNbTransScript);
            fields.Add(FieldSchemeLastTime);
            //创建查询的字段列表
            StringBuilder fieldString = new StringBuilder(64);
            //更新字段列表
            StringBuilder setFieldString = new StringBuilder(64);
            //插入字段列表
            StringBuilder insertFieldString = new StringBuilder(64);
            //value列表
            StringBuilder valueFieldString = new StringBuilder(64);
            // One pass builds four comma-separated lists in the same column order. After trimming,
            // the first two fields give "JIOSCHEMEID,SCHEMETITLE" for the select and insert
            // columns, "JIOSCHEMEID=:JIOSCHEMEID,SCHEMETITLE=:SCHEMETITLE" for the update set and
            // ":JIOSCHEMEID,:SCHEMETITLE" for the values.
            foreach (Field field in fields)
            {
                fieldString.Append(field.Name).Append(",");

                // Each column is paired with a placeholder of the same name, so one dictionary
                // from GetAllParams serves the insert and both full updates.
                setFieldString.Append(field.Name).Append("=:").Append(field.Name).Append(",");

                insertFieldString.Append(field.Name).Append(",");
                // Values carry a leading colon so that the insert's placeholders line up by name
                // and position with the insert column list.
                valueFieldString.Append(":").Append(field.Name).Append(",");
            }
            // Each loop pass leaves a trailing comma, so one character is cut from every builder;
            // the field list above is never empty, so no length goes below zero.
            fieldString.Length -= 1;
            setFieldString.Length -= 1;
            insertFieldString.Length -= 1;
            valueFieldString.Length -= 1;

            // Only the select and set lists become strings here; the insert builders are handed
            // straight to string.Format, which calls their ToString.
            string selectField = fieldString.ToString();
            string updateSetField = setFieldString.ToString();

            //GUID字段匹配的串
            string guidMatch = string.Format("{0}=:{0}", FieldSchemeGuid.Name);
            //方案名和服务器标识码字段匹配的字符串
            string titleServerCodeMatch = string.Format("{0}=:{0} and {1}=:{1}", FieldSchemeTitle.Name, FieldSchemeServerCode.Name);

            //查询所有的基本信息
            string allBaseInfo = string.Format("select {0} from {1} order by {2}", selectField, SchemeTableName, FieldSchemeTitle.Name);
            //通过Guid查询基本信息
            string getBaseByGuid = "select {0} from {1} where {2} order by {3}";
            // Sorting by title on a GUID match keeps the same order rule as the full listing, and
            // the caller reads only the first row.
            getBaseByGuid = string.Format(getBaseByGuid, selectField, SchemeTableName, guidMatch, FieldSchemeTitle.Name);
            //通过方案名和服务器标识查询基本信息
            string getBaseByTitleAndServerCode = "Select {0} from {1} where {2} order by {3}";
            // Yields "Select <columns> from SYS_TRANSFERSCHEME where SCHEMETITLE=:SCHEMETITLE and
            // SERVERCODE=:SERVERCODE order by SCHEMETITLE", so both placeholders must be in the
            // parameter dictionary, which GetTitleServerCodeParams supplies.
            getBaseByTitleAndServerCode = string.Format(getBaseByTitleAndServerCode, selectField, SchemeTableName, titleServerCodeMatch, FieldSchemeTitle.Name);


            //查询字段映射
            string queryFieldMap = string.Format("Select {0} from {1} where {2}", FieldFieldMap.Name, SchemeTableName, guidMatch);
            // Each map query selects exactly one column, so GetTaskZipByReader can read the blob
            // at ordinal 0 whichever map is asked for.
            string queryFormMap = string.Format("Select {0} from {1} where {2}", FieldFormMap.Name, SchemeTableName, guidMatch);
            string queryEntityMap = string.Format("Select {0} from {1} where {2}", FieldEntityMap.Name, SchemeTableName, guidMatch);
            string queryFormulaMap = string.Format("Select {0} from {1} where {2}", FieldFormulaMap.Name, SchemeTableName, guidMatch);
            string queryPeriodMap = string.Format("Select {0} from {1} where {2}", FieldPeriodMap.Name, SchemeTableName, guidMatch);

            //查询引用了具体平台任务的方案基本信息
            string queryRefTaskMatch = string.Format("{0}=:{0} or {1}=:{1}", FieldNbTaskGuid.Name, FieldTransTaskGuid.Name);
            // The statement has two placeholders, and the caller binds the same task GUID to both,
            // so a scheme matches when either JIONBTASKGUID or JIOTRANSFERTASKGUID equals it.
            string queryRefTask = string.Format("Select {0} from {1} where {2}", selectField, SchemeTableName, queryRefTaskMatch);

            //更新映射的信息
            string upDateFieldMapSetField = string.Format("Update {0} set {1}=:{1} where {2}", SchemeTableName, FieldFieldMap.Name, guidMatch);
            // Each map update writes a single column and leaves the base-info columns untouched,
            // taking two parameters: the map bytes and the scheme GUID.
            string upDateEntityMapSetField = string.Format("Update {0} set {1}=:{1} where {2}", SchemeTableName, FieldEntityMap.Name, guidMatch);
            string upDateFormMapSetField = string.Format("Update {0} set {1}=:{1} where {2}", SchemeTableName, FieldFormMap.Name, guidMatch);
            string upDateFormulaMapSetField = string.Format("Update {0} set {1}=:{1} where {2}", SchemeTableName, FieldFormulaMap.Name, guidMatch);
            string upDatePeriodMapSetField = string.Format("Update {0} set {1}=:{1} where {2}", SchemeTableName, FieldPeriodMap.Name, guidMatch);
            //以方案名和服务器标识进行删除的语句
            string deleteByTitleAndServerCode = string.Format("delete from {0} where {1}", SchemeTableName, titleServerCodeMatch);
            //通过Guid删除的语句
            string deleteByGuid = string.Format("delete from {0} where {1}", SchemeTableName, guidMatch);
            //以方案名和服务器标识进行更新
            string updateByTitle = string.Format("update {0} set {1} where {2}", SchemeTableName, updateSetField, titleServerCodeMatch);
            //以Guid进行更新
            string updateByGuid = string.Format("update {0} set {1} where {2} ", SchemeTableName, updateSetField, guidMatch);
            //插入数据基本信息
            string insert = string.Format("insert into {0} ({1}) values({2})", SchemeTableName, insertFieldString, valueFieldString);


            // Each SqlInfo ties a function name to its statement text, the table definition and
            // the expected parameter count; the data-access methods later pass that name, so each
            // name constant must stay paired with its statement here.
            QueryAllBaseInfosSqlInfo = new SqlInfo(QueryAllBaseInfosFuncName, allBaseInfo, TaltalixSchemeTable, QueryAllInfosParamCount);
            QueryBaseInfoByGuidSqlInfo = new SqlInfo(QueryBaseInfoByGuidFuncName, getBaseByGuid, TaltalixSchemeTable, QueryByGuidParamCount);
            QueryAllBaseInfoRefTaskSqlInfo = new SqlInfo(QueryAllBaseInfoRefTaskFuncName, queryRefTask, TaltalixSchemeTable, QueryAllBaseInfoRefTaskParamCount);
            QueryBaseInfoByTitleServerCodeSqlInfo = new SqlInfo(QueryBaseInfoByTitleServerFuncName, getBaseByTitleAndServerCode, TaltalixSchemeTable, QueryByTitleServerCodeParamCount);
            QueryFieldMapByGuidSqlInfo = new SqlInfo(QueryFieldMapFileByGuidFuncName, queryFieldMap, TaltalixSchemeTable, QueryFieldMapFileByGuidParamCount);
            QueryFormMapByGuidSqlInfo = new SqlInfo(QueryFormMapByGuidFuncName, queryFormMap, TaltalixSchemeTable, QueryFormMapFileByGuidParamCount);
            QueryEntityMapByGuidSqlInfo = new SqlInfo(QueryEntityMapFileByGuidFuncName, queryEntityMap, TaltalixSchemeTable, QueryEntityMapFileByGuidParamCount);
            QueryFormulaMapByGuidSqlInfo = new SqlInfo(QueryFormulaMapByGuidFuncName, queryFormulaMap, TaltalixSchemeTable, QueryFormulaMapFileByGuidParamCount);
            QueryPeriodMapByGuidSqlInfo = new SqlInfo(QueryPeriodMapByGuidFuncName, queryPeriodMap, TaltalixSchemeTable, QueryPeriodMapFileByGuidParamCount);

            // The insert binds the eight base-info columns only; map columns stay unset until one
            // of the map updates writes them.
            AddSchemeBaseInfoSqlInfo = new SqlInfo(AddSchemeBaseInfoFunctionName, insert, TaltalixSchemeTable, AddSchemeBaseInfoParamCount);
            // Deleting by title and server code shares titleServerCodeMatch with the title lookup
            // and takes the same two parameters.
            DeleteSchemeByTitleServerCodeSqlInfo = new SqlInfo(DeleteByTitleServerCodeFuncName, deleteByTitleAndServerCode, TaltalixSchemeTable, DeleteByTitleServerCodeParamCount);
            DeleteSchemeByGuidSqlInfo = new SqlInfo(DeleteByGuidFuncName, deleteByGuid, TaltalixSchemeTable, DeleteByGuidParamCount);
            // This update sets every base-info column, SCHEMETITLE and SERVERCODE included, from
            // the same placeholders its where clause uses, so it can never rename a scheme or move
            // it to another server code; it does overwrite JIOSCHEMEID with the value in the
            // passed info.
            UpdateBaseInfoByTitleServerCodeSqlInfo = new SqlInfo(UpdateBaseInfoByTitleServerCodeFuncName, updateByTitle, TaltalixSchemeTable, UpdateByTitleServerCodeParamCount);
            // Likewise the GUID-keyed update cannot change JIOSCHEMEID, but it can change the
            // title and server code.
            UpdateBaseInfoByGuidSqlInfo = new SqlInfo(UpdateBaseInfoByGuidFuncName, updateByGuid, TaltalixSchemeTable, UpdateBaseInfoByGuidParamCount);

            UpdateFieldMapByGuidSqlInfo = new SqlInfo(UpdateFieldMapByGuidFuncName, upDateFieldMapSetField, TaltalixSchemeTable, UpdateFieldMapByGuidParamCount);
            UpdatePeriodMapByGuidSqlInfo = new SqlInfo(UpdatePeriodMapByGuidFuncName, upDatePeriodMapSetField, TaltalixSchemeTable, UpdatePeriodMapByGuidParamCount);
            UpdateFormMapByGuidSqlInfo = new SqlInfo(UpdateFormMapByGuidFuncName, upDateFormMapSetField, TaltalixSchemeTable, UpdateFormMapByGuidParamCount);
            UpdateEntityMapByGuidSqlInfo = new SqlInfo(UpdateEntityMapByGuidFuncName, upDateEntityMapSetField, TaltalixSchemeTable, UpdateEntityMapByGuidParamCount);
            UpdateFormulaMapByGuidSqlInfo = new SqlInfo(UpdateFormulaMapByGuidFuncName, upDateFormulaMapSetField, TaltalixSchemeTable, UpdateFormulaMapByGuidParamCount);

            // All nineteen statements built above are registered here in groups; the methods below
            // reach them only through their function-name constants.
            AddSqlInfo(QueryAllBaseInfosSqlInfo);
            AddSqlInfo(QueryBaseInfoByGuidSqlInfo);
            AddSqlInfo(QueryBaseInfoByTitleServerCodeSqlInfo);
            AddSqlInfo(UpdateBaseInfoByTitleServerCodeSqlInfo);
            AddSqlInfo(UpdateBaseInfoByGuidSqlInfo);
            AddSqlInfo(DeleteSchemeByTitleServerCodeSqlInfo);
            AddSqlInfo(AddSchemeBaseInfoSqlInfo);

            AddSqlInfo(QueryFieldMapByGuidSqlInfo);
            AddSqlInfo(QueryEntityMapByGuidSqlInfo);
            AddSqlInfo(QueryFormMapByGuidSqlInfo);
            AddSqlInfo(QueryFormulaMapByGuidSqlInfo);
            AddSqlInfo(QueryPeriodMapByGuidSqlInfo);

            AddSqlInfo(UpdateFieldMapByGuidSqlInfo);
            AddSqlInfo(UpdateFormMapByGuidSqlInfo);
            AddSqlInfo(UpdateEntityMapByGuidSqlInfo);
            AddSqlInfo(UpdateFormulaMapByGuidSqlInfo);
            AddSqlInfo(UpdatePeriodMapByGuidSqlInfo);

            AddSqlInfo(DeleteSchemeByGuidSqlInfo);
            AddSqlInfo(QueryAllBaseInfoRefTaskSqlInfo);
        }
        #endregion

        #region 数据访问
        /// <summary>
        /// 返回所有的方案基本信息。
        /// </summary>
        /// <param name="dao"></param>
        /// <returns></returns>
        internal IList<TaltalixSchemeBaseInfo> GetAllSchemeBaseInfos(IDao dao)
        {
            // The factory turns each row into a table-data object. The cast with "as" below yields
            // a null entry for any row the factory does not build as TaltalixSchemeBaseInfo.
            ITableDataFactory tableDataFactory = TableSingletonManager.GetInstance().GetTaltalixSchemeTableDefineFactory();
            // A null parameter dictionary is passed because the full listing has no placeholders,
            // matching QueryAllInfosParamCount of zero.
            IList<ITableData> datas = TableSingletonManager.GetInstance().
                QueryTableDatas(dao, null, SchemeTableName, QueryAllBaseInfosFuncName,
                tableDataFactory);
            // An empty result gives an empty list rather than null or an exception.
            IList<TaltalixSchemeBaseInfo> list = new List<TaltalixSchemeBaseInfo>(datas.Count);
            foreach (ITableData data in datas)
            {
                list.Add(data as TaltalixSchemeBaseInfo);
            }
            return list;
        }
        /// <summary>
        /// 通过Guid返回方案基本信息
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        internal TaltalixSchemeBaseInfo GetSchemeBaseInfoByGuid(IDao dao, Guid guid)
        {
            ITableDataFactory tableDataFactory = TableSingletonManager.GetInstance().GetTaltalixSchemeTableDefineFactory();

            Dictionary<Field, object> paramsDic = new Dictionary<Field, object>(1);
            // The GUID is bound as its 16-byte array, the same form GetAllParams writes into
            // JIOSCHEMEID, so a lookup matches only rows written through Guid.ToByteArray.
            paramsDic.Add(FieldSchemeGuid, guid.ToByteArray());

            IList<ITableData> datas = TableSingletonManager.GetInstance().QueryTableDatas(
                dao, paramsDic, SchemeTableName, QueryBaseInfoByGuidFuncName, tableDataFactory);

            // A missing scheme raises ArgumentException with the GUID in the message instead of
            // returning null.
            if (datas.Count == 0)
            {
                throw new ArgumentException(string.Format("方案【{0}】不存在。", guid.ToString()));
            }
            // If several rows share the GUID, the first in title order is returned.
            return datas[0] as TaltalixSchemeBaseInfo;
        }
        /// <summary>
        /// 通过方案名和服务器标识查询方案基本信息。
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="schemeTitle"></param>
        /// <param name="serverCode"></param>
        /// <returns></returns>
        internal TaltalixSchemeBaseInfo GetSchemeBaseInfoByTitleAndServerCode(IDao dao, string schemeTitle, string serverCode)
        {
            ITableDataFactory tableDataFactory = TableSingletonManager.GetInstance().GetTaltalixSchemeTableDefineFactory();
            // The server code is bound as given even when null or empty; the empty check below
            // changes only the error message.
            Dictionary<Field, object> paramsDic = GetTitleServerCodeParams(schemeTitle, serverCode);

            IList<ITableData> datas = TableSingletonManager.GetInstance().QueryTableDatas(
                dao, paramsDic, SchemeTableName, QueryBaseInfoByTitleServerFuncName, tableDataFactory);
            if (datas.Count == 0)
            {
                // Without a server code the message names only the title; with title "A" and code
                // "S1" it reports that scheme A with server code S1 does not exist.
                if (string.IsNullOrEmpty(serverCode))
                {
                    throw new ArgumentException(string.Format("方案【{0}】不存在。", schemeTitle));
                }
                throw new ArgumentException(string.Format("服务器标识为【{0}】的方案【{1}】不存在。", serverCode, schemeTitle));
            }
            // Only the first matching row in title order is returned, even when several rows share
            // the title and server code.
            return datas[0] as TaltalixSchemeBaseInfo;
        }

        /// <summary>
        /// Collects every scheme that references taskGuid as either of its two task columns, giving
        /// an empty list when none does.
        /// </summary>
        internal IList<TaltalixSchemeBaseInfo> QueryAllSchemeInfoRefTask(IDao dao, Guid taskGuid)
        {
            // Two entries are needed because the statement's two placeholders are bound by field,
            // matching QueryAllBaseInfoRefTaskParamCount of two.
            Dictionary<Field, object> paramsDic = new Dictionary<Field, object>(2);
            paramsDic.Add(FieldNbTaskGuid, taskGuid.ToByteArray());
            paramsDic.Add(FieldTransTaskGuid, taskGuid.ToByteArray());
            ITableDataFactory tableDataFactory = TableSingletonManager.GetInstance().GetTaltalixSchemeTableDefineFactory();

            IList<ITableData> datas = TableSingletonManager.GetInstance().QueryTableDatas(
                dao, paramsDic, SchemeTableName, QueryAllBaseInfoRefTaskFuncName, tableDataFactory);

            IList<TaltalixSchemeBaseInfo> resultList = new List<TaltalixSchemeBaseInfo>(datas.Count);
            foreach (ITableData data in datas)
            {
                resultList.Add(data as TaltalixSchemeBaseInfo);
            }
            return resultList;
        }
        /// <summary>
        /// 添加方案
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="baseInfo"></param>
        /// <returns></returns>
        internal int AddSchemeBaseInfo(IDao dao, TaltalixSchemeBaseInfo baseInfo)
        {
            // Only the base-info columns are written, so a newly inserted scheme has no map bytes
            // until the map update methods run.
            Dictionary<Field, object> paramsDic = GetAllParams(baseInfo);
            // The integer returned is whatever ExcuteNoQuery reports for the insert.
            return TableSingletonManager.GetInstance().ExcuteNoQuery(dao, SchemeTableName, paramsDic, AddSchemeBaseInfoFunctionName);
        }
        /// <summary>
        /// 通过方案名和服务器标识删除方案
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="schemeTitle"></param>
        /// <param name="serverCode"></param>
        /// <returns></returns>
        internal int DeleteByTitleServerCode(IDao dao, string schemeTitle, string serverCode)
        {
            // The delete removes every row with that title and server code, not only the first.
            Dictionary<Field, object> paramsDic = GetTitleServerCodeParams(schemeTitle, serverCode);
            return TableSingletonManager.GetInstance().ExcuteNoQuery(dao, SchemeTableName, paramsDic, DeleteByTitleServerCodeFuncName);
        }
        /// <summary>
        /// 通过Guid删除方案
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        internal int DeleteByGuid(IDao dao, Guid guid)
        {
            // GetGuidParams supplies the single JIOSCHEMEID parameter this delete expects.
            Dictionary<Field, object> parms = GetGuidParams(guid);
            return TableSingletonManager.GetInstance().ExcuteNoQuery(dao, SchemeTableName, parms, DeleteByGuidFuncName);
        }
        /// <summary>
        /// 通过方案名和服务器标识更新方案
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="baseInfo"></param>
        /// <returns></returns>
        internal int UpdateByTitleServerCode(IDao dao, TaltalixSchemeBaseInfo baseInfo)
        {
            // The info's Title and ServerCode pick the row and are written back unchanged, so only
            // the GUID, task, script and last-time columns can change through this call.
            Dictionary<Field, object> parms = GetAllParams(baseInfo);
            return TableSingletonManager.GetInstance().ExcuteNoQuery(dao, SchemeTableName, parms, UpdateBaseInfoByTitleServerCodeFuncName);
        }
        /// <summary>
        /// 通过Guid更新方案
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="baseInfo"></param>
        /// <returns></returns>
        internal int UpdateByGuid(IDao dao, TaltalixSchemeBaseInfo baseInfo)
        {
            // The info's SchemeGuid picks the row; every other base-info column is overwritten and
            // the map columns keep their bytes.
            Dictionary<Field, object> parms = GetAllParams(baseInfo);
            return TableSingletonManager.GetInstance().ExcuteNoQuery(dao, SchemeTableName, parms, UpdateBaseInfoByGuidFuncName);
        }

        /// <summary>
        /// Replaces only FIELDMAP for the scheme, binding the byte array as given with the GUID as
        /// the row key.
        /// </summary>
        internal int UpdateFieldMapByGuid(IDao dao, byte[] fieldMapFile, Guid guid)
        {
            Dictionary<Field, object> parms = GetMapParams(fieldMapFile, FieldFieldMap, guid);
            return TableSingletonManager.GetInstance().ExcuteNoQuery(dao, SchemeTableName, parms, UpdateFieldMapByGuidFuncName);
        }

        /// <summary>
        /// Writes PERIODMAP through the statement registered under UpdatePeriodMapByGuidFuncName,
        /// following the same two-parameter pattern as the other map updates.
        /// </summary>
        public int UpdatePeriodMapByGuid(IDao dao, byte[] periodMapFile, Guid schemeGuid)
        {
            Dictionary<Field, object> parms = GetMapParams(periodMapFile, FieldPeriodMap, schemeGuid);
            return TableSingletonManager.GetInstance().ExcuteNoQuery(dao, SchemeTableName, parms, UpdatePeriodMapByGuidFuncName);
        }

        /// <summary>
        /// Replaces only ENTITYMAP, keyed by the scheme GUID.
        /// </summary>
        internal int UpdateEntityMapByGuid(IDao dao, byte[] entityMapFile, Guid guid)
        {
            Dictionary<Field, object> parms = GetMapParams(entityMapFile, FieldEntityMap, guid);
            return TableSingletonManager.GetInstance().ExcuteNoQuery(dao, SchemeTableName, parms, UpdateEntityMapByGuidFuncName);
        }

        /// <summary>
        /// Replaces only FORMMAP, keyed by the scheme GUID.
        /// </summary>
        internal int UpdateFormMapByGuid(IDao dao, byte[] formMapFile, Guid guid)
        {
            Dictionary<Field, object> parms = GetMapParams(formMapFile, FieldFormMap, guid);
            return TableSingletonManager.GetInstance().ExcuteNoQuery(dao, SchemeTableName, parms, UpdateFormMapByGuidFuncName);
        }

        /// <summary>
        /// Replaces only FORMULAMAP, keyed by the scheme GUID.
        /// </summary>
        internal int UpdateFormulaMapByGuid(IDao dao, byte[] formulaMapFile, Guid guid)
        {
            Dictionary<Field, object> parms = GetMapParams(formulaMapFile, FieldFormulaMap, guid);
            return TableSingletonManager.GetInstance().ExcuteNoQuery(dao, SchemeTableName, parms, UpdateFormulaMapByGuidFuncName);
        }

        /// <summary>
        /// All map reads share QueryMapByGuid; each passes the function name of its one-column
        /// query and the Field for that column.
        /// </summary>
        internal byte[] QueryFieldMapByGuid(IDao dao, Guid guid)
        {
            return QueryMapByGuid(dao, QueryFieldMapFileByGuidFuncName, FieldFieldMap, guid);
        }
        internal byte[] QueryEntityMapByGuid(IDao dao, Guid guid)
        {
            return QueryMapByGuid(dao, QueryEntityMapFileByGuidFuncName, FieldEntityMap, guid);
        }
        internal byte[] QueryFormMapByGuid(IDao dao, Guid guid)
        {
            return QueryMapByGuid(dao, QueryFormMapByGuidFuncName, FieldFormMap, guid);
        }
        internal byte[] QueryFormulaMapByGuid(IDao dao, Guid guid)
        {
            return QueryMapByGuid(dao, QueryFormulaMapByGuidFuncName, FieldFormulaMap, guid);
        }

        public byte[] QueryPeriodMapByGuid(IDao dao, Guid schemeGuid)
        {
            return QueryMapByGuid(dao, QueryPeriodMapByGuidFuncName, FieldPeriodMap, schemeGuid);
        }

        /// <summary>
        /// The reader is disposed by the using block both after the bytes are copied out and when
        /// GetTaskZipByReader throws, as it does for an oversized blob.
        /// </summary>
        private byte[] QueryMapByGuid(IDao dao, string functionName, Field field, Guid guid)
        {
            Dictionary<Field, object> parms = GetGuidParams(guid);
            using (IDaReader reader = TableSingletonManager.GetInstance().
                        QueryReader(dao, parms, SchemeTableName, functionName))
            {
                return GetTaskZipByReader(reader, field);
            }
        }

        /// <summary>
        /// 通过IDaReader获得映射文件
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private byte[] GetTaskZipByReader(IDaReader reader, Field field)
        {
            // Outcomes: no row for the GUID gives null, a DBNull column gives an empty array, a
            // zero-length value gives null, and stored bytes give a new array holding them.
            if (reader.Read())
            {
                // The null check reads the column by name while the byte reads below use ordinal
                // 0; both reach the same value because each map query selects only that column.
                if (reader[field.Name] is DBNull)
                {
                    return new byte[0];
                }
                byte[] zip = null;
                // Called with a null buffer, the call is used only for its return value, and that
                // length sizes the array allocated below.
                long size = reader.GetBytes(0, 0, zip, 0, 1);
                // A length below one is taken as no map and returns null, unlike the empty array
                // returned for DBNull.
                if (size < 1)
                {
                    return null;
                }
                zip = new byte[size];

                // A 5,000-byte map gives size 5000, a 5000-byte array and one read of 5000 bytes;
                // the cast to int is reached only inside this range, so it cannot overflow.
                if (size < int.MaxValue)
                {
                    reader.GetBytes(0, 0, zip, 0, (int)size);
                }
                else
                {
                    // Sizes of int.MaxValue or more end here with NotSupportedException.
                    throw new NotSupportedException("不支持超大文件！");
                }
                return zip;
            }
            return null;
        }
        #endregion

        #region 辅助方法
        /// <summary>
        /// 公用方法，用于填充方案名和服务器Code的Parm
        /// </summary>
        /// <param name="schemeTitle"></param>
        /// <param name="serverCode"></param>
        /// <returns></returns>
        private Dictionary<Field, object> GetTitleServerCodeParams(string schemeTitle, string serverCode)
        {
            // Both values are stored as given, so a null title or server code reaches the
            // statement unchanged.
            Dictionary<Field, object> paramsDic = new Dictionary<Field, object>(2);
            paramsDic.Add(FieldSchemeTitle, schemeTitle);
            paramsDic.Add(FieldSchemeServerCode, serverCode);
            return paramsDic;
        }
        /// <summary>
        /// 公用方法，用于填充所有字段的Parm
        /// </summary>
        /// <param name="schemeBaseInfo"></param>
        /// <returns></returns>
        private Dictionary<Field, object> GetAllParams(TaltalixSchemeBaseInfo schemeBaseInfo)
        {
            // Builds the eight parameters that the insert and both full updates expect; GUIDs go
            // in as byte arrays to match the binary columns, and the other values keep their
            // property types.
            Dictionary<Field, object> paramsDic = new Dictionary<Field, object>(9);
            paramsDic.Add(FieldSchemeGuid, schemeBaseInfo.SchemeGuid.ToByteArray());
            paramsDic.Add(FieldSchemeTitle, schemeBaseInfo.Title);
            paramsDic.Add(FieldRoTaskId, schemeBaseInfo.RoTaskId);
            paramsDic.Add(FieldNbTaskGuid, schemeBaseInfo.NbTaskGuid.ToByteArray());
            paramsDic.Add(FieldTransTaskGuid, schemeBaseInfo.TransTaskGuid.ToByteArray());
            paramsDic.Add(FieldNbTransScript, schemeBaseInfo.NbTransScript);
            paramsDic.Add(FieldSchemeServerCode, schemeBaseInfo.ServerCode);
            // SchemeLastTime fills UPLOADDEADTIME, which is declared as DbType.Date.
            paramsDic.Add(FieldSchemeLastTime, schemeBaseInfo.SchemeLastTime);
            return paramsDic;
        }
        /// <summary>
        /// 公用方法，用于填充Guid的Parm
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        private Dictionary<Field, object> GetGuidParams(Guid guid)
        {
            // Shared by the GUID delete and every map read; its single entry matches the
            // one-parameter counts of those statements.
            Dictionary<Field, object> paramsDic = new Dictionary<Field, object>(1);
            paramsDic.Add(FieldSchemeGuid, guid.ToByteArray());
            return paramsDic;
        }

        /// <summary>
        /// This helper serves every map kind. The field argument
        /// decides which map column the bytes are bound to.
        /// </summary>
        private Dictionary<Field, object> GetMapParams(byte[] mapFile, Field field, Guid guid)
        {
            // The GUID goes in first and the map bytes second; passing FieldSchemeGuid as field
            // would make Add throw on the duplicate key.
            Dictionary<Field, object> paramsDic = new Dictionary<Field, object>(2);
            paramsDic.Add(FieldSchemeGuid, guid.ToByteArray());
            // A null mapFile is stored as a null value in the dictionary.
            paramsDic.Add(field, mapFile);
            return paramsDic;
        }
        #endregion

        #region 相关常量定义
        /// <summary>
        /// 查询所有方案基本信息的功能名。
        /// </summary>
        internal const string QueryAllBaseInfosFuncName = "查询所有的Jio方案基本信息";
        /// <summary>
        /// 查询所有方案基本信息SQL语句的参数个数。
        /// </summary>
        private const int QueryAllInfosParamCount = 0;

        /// <summary>
        /// 由Guid查询JIO方案基本信息的功能名
        /// </summary>
        internal const string QueryBaseInfoByGuidFuncName = "根据Guid查询Jio方案基本信息";
        /// <summary>
        /// 由Guid查询JIO方案SQL语句的参数列表。
        /// </summary>
        private const int QueryByGuidParamCount = 1;
        /// <summary>
        /// 由Jio方案名获取和服务器Code查询方案的功能名。
        /// </summary>
        internal const string QueryBaseInfoByTitleServerFuncName = "根据Jio方案名和服务器Code查询Jio方案";
        /// <summary>
        /// 由Jio方案名获取和方案标识Code查询方案SQL语句的参数列表。
        /// </summary>
        private const int QueryByTitleServerCodeParamCount = 2;
        /// <summary>
        /// 由指定的平台任务查找所有的方案的功能名。
        /// </summary>
        internal const string QueryAllBaseInfoRefTaskFuncName = "查找引用了平台任务的方案";
        /// <summary>
        /// 由指定的平台任务查找所有的方案SQL语句的参数列表。
        /// </summary>
        private const int QueryAllBaseInfoRefTaskParamCount = 2;
        /// <summary>
        /// 增加方案的功能名。
        /// </summary>
        internal const string AddSchemeBaseInfoFunctionName = "增加Jio方案";
        /// <summary>
        /// 增加方案SQL语句的参数个数。
        /// </summary>
        private const int AddSchemeBaseInfoParamCount = 8;
        /// <summary>
        /// 根据指定的方案名和服务器Code更新一个方案功能的名字
        /// </summary>
        internal const string UpdateBaseInfoByTitleServerCodeFuncName = "根据Jio方案名和服务器Code用新的方案信息更新Jio方案";
        /// <summary>
        /// 更新一个方案的SQL语句的信息类的参数列表个数
        /// </summary>
        private const int UpdateByTitleServerCodeParamCount = 8;
        /// <summary>
        /// 根据Guid更新方案的功能名
        /// </summary>
        internal const string UpdateBaseInfoByGuidFuncName = "根据Jio方案Guid更新Jio方案";
        /// <summary>
        /// 根据方案Guid更新的参数个数
        /// </summary>
        private const int UpdateBaseInfoByGuidParamCount = 8;

        /// <summary>
        /// 根据指定的方案名和服务器Code删除一个方案的功能名
        /// </summary>
        internal const string DeleteByTitleServerCodeFuncName = "根据Jio方案名和服务器Code删除Jio方案";
        /// <summary>
        /// 删除一个方案的SQL语句的信息类的参数列表个数
        /// </summary>
        private const int DeleteByTitleServerCodeParamCount = 2;
        /// <summary>
        /// 通过Guid删除方案的功能名
        /// </summary>
        internal const string DeleteByGuidFuncName = "根据Jio方案Guid删除Jio方案";
        /// <summary>
        /// 通过Guid删除方案SQL语句的信息类的参数列表个数
        /// </summary>
        private const int DeleteByGuidParamCount = 1;

        /// <summary>
        /// Each map query name is paired with a count of one, for the GUID alone, and each map
        /// update name with two, for the GUID and the bytes.
        /// </summary>
        internal const string QueryFieldMapFileByGuidFuncName = "根据Guid查询方案的指标映射文件";
        private const int QueryFieldMapFileByGuidParamCount = 1;
        internal const string QueryFormMapByGuidFuncName = "根据Guid查询方案的表单映射文件";
        private const int QueryFormMapFileByGuidParamCount = 1;
        internal const string QueryEntityMapFileByGuidFuncName = "根据Guid查询方案的实体映射文件";
        private const int QueryEntityMapFileByGuidParamCount = 1;
        internal const string QueryFormulaMapByGuidFuncName = "根据Guid查询方案的公式映射文件";
        private const int QueryFormulaMapFileByGuidParamCount = 1;
        /// <summary>
        /// This name is an instance readonly field rather than a const; instance initializers run
        /// before the constructor body, so it is already set when the constructor builds its
        /// SqlInfo.
        /// </summary>
        private readonly string QueryPeriodMapByGuidFuncName = "根据Guid查询方案的时期映射文件";
        private const int QueryPeriodMapFileByGuidParamCount = 1;

        /// <summary>
        /// These update names are the keys passed to ExcuteNoQuery by the matching map update
        /// methods.
        /// </summary>
        internal const string UpdateFieldMapByGuidFuncName = "根据Guid更新方案的指标映射";
        private const int UpdateFieldMapByGuidParamCount = 2;
        internal const string UpdatePeriodMapByGuidFuncName = "根据Guid更新方案的时期映射";
        private const int UpdatePeriodMapByGuidParamCount = 2;
        internal const string UpdateEntityMapByGuidFuncName = "根据Guid更新方案的实体映射";
        private const int UpdateEntityMapByGuidParamCount = 2;
        internal const string UpdateFormMapByGuidFuncName = "根据Guid更新方案的表单映射";
        private const int UpdateFormMapByGuidParamCount = 2;
        internal const string UpdateFormulaMapByGuidFuncName = "根据Guid更新方案的公式映射";
        private const int UpdateFormulaMapByGuidParamCount = 2;
        #endregion

        #region 单例
        /// <summary>
        /// 类实例。
        /// </summary>
        private static TaltalixSchemeTableHelper _helper = new TaltalixSchemeTableHelper();
        /// <summary>
        /// 获取一个类的实例。
        /// </summary>
        /// <returns>实例。</returns>
        internal static TaltalixSchemeTableHelper TaltalixSchemeTableHelperInstance()
        {
            // The instance is created during static initialization; static initializers run in
            // declaration order, so the static Field members declared above _helper are already
            // set when the private constructor reads them, and moving _helper above them would
            // leave them null during construction.
            return _helper;
        }
        #endregion

        #region 常量定义
        /// <summary>
        /// 方案管理数据表格名称。
        /// </summary>
        internal const string SchemeTableName = "SYS_TRANSFERSCHEME";

        /// <summary>
        /// 获取表格的名称。
        /// </summary>
        internal override string TableName
        {
            // The override returns the same constant the statements were built with, so the table
            // name reported to the base class matches the SQL text.
            get { return SchemeTableName; }
        }

        #region SqlInfo定义
        /// <summary>
        /// 查询所有方案基本信息的SQL语句信息。
        /// </summary>
        private readonly SqlInfo QueryAllBaseInfosSqlInfo;
        /// <summary>
        /// 通过Guid查询方案基本信息的SQL语句信息
        /// </summary>
        private readonly SqlInfo QueryBaseInfoByGuidSqlInfo;
        /// <summary>
        /// 通过方案名和服务器Code查询方案的SQL语句信息
        /// </summary>
        private readonly SqlInfo QueryBaseInfoByTitleServerCodeSqlInfo;
        /// <summary>
        /// 查询所有引用了指定任务的方案的SQL语句信息。
        /// </summary>
        private readonly SqlInfo QueryAllBaseInfoRefTaskSqlInfo;
        /// <summary>
        /// 添加SQL语句信息
        /// </summary>
        private readonly SqlInfo AddSchemeBaseInfoSqlInfo;
        /// <summary>
        /// 通过方案名和服务器标识更新一个方案的功能SQL语句信息
        /// </summary>
        private readonly SqlInfo UpdateBaseInfoByTitleServerCodeSqlInfo;
        /// <summary>
        /// 通过Guid更新一个方案的功能SQL语句信息
        /// </summary>
        private readonly SqlInfo UpdateBaseInfoByGuidSqlInfo;
        /// <summary>
        /// 删除方案的SQL语句信息
        /// </summary>
        private readonly SqlInfo DeleteSchemeByTitleServerCodeSqlInfo;
        /// <summary>
        /// 通过Guid删除方案的SQL语句信息
        /// </summary>
        private readonly SqlInfo DeleteSchemeByGuidSqlInfo;
        /// <summary>
        /// 查询字段映射的SQL语句信息
        /// </summary>
        private readonly SqlInfo QueryFieldMapByGuidSqlInfo;
        /// <summary>
        /// 查询表单映射的SQL语句信息
        /// </summary>
        private readonly SqlInfo QueryFormMapByGuidSqlInfo;
        /// <summary>
        /// 查询实体映射的SQL语句信息
        /// </summary>
        private readonly SqlInfo QueryEntityMapByGuidSqlInfo;
        /// <summary>
        /// 查询公式映射的SQL语句信息
        /// </summary>
        private readonly SqlInfo QueryFormulaMapByGuidSqlInfo;
        /// <summary>
        /// 查询时期映射的SQL语句信息
        /// </summary>
        private readonly SqlInfo QueryPeriodMapByGuidSqlInfo;
        /// <summary>
        /// 更新指标映射的SQL语句信息
        /// </summary>
        private readonly SqlInfo UpdateFieldMapByGuidSqlInfo;
        /// <summary>
        /// 更新时期映射的SQL语句信息
        /// </summary>
        private readonly SqlInfo UpdatePeriodMapByGuidSqlInfo;
        /// <summary>
        /// 更新实体映射的SQL语句信息
        /// </summary>
        private readonly SqlInfo UpdateEntityMapByGuidSqlInfo;
        /// <summary>
        /// 更新表单映射的SQL语句信息
        /// </summary>
        private readonly SqlInfo UpdateFormMapByGuidSqlInfo;
        /// <summary>
        /// 更新公式映射的SQL语句信息
        /// </summary>
        private readonly SqlInfo UpdateFormulaMapByGuidSqlInfo;
        #endregion

        #endregion
    }
}
