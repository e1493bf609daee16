/*
 * Answers questions about stored report data behind forms. It finds which forms or tables have no
 * rows for given units and a period, and which have rows holding only zero or blank values. It
 * also locates a form grid's header position and deletes a unit's rows from a form's tables. Form,
 * table and field definitions come from the runtime controllers, and SQL text is built from them
 * and run through a dao. The batch checks load unit codes into a new temp table and test against
 * it, producing per-form maps of unit code to "空表" or "零表". The one instance comes from
 * CreateHepler, and its static caches last until InitHelper clears them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;

using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.Special;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BLL.FormOperation
{
    /// <summary>
    /// Database access goes through AppUtils.CurrentContext or an IContext passed in, looked up at
    /// call time, so the one shared instance keeps no connection of its own.
    /// </summary>
    public class FormOperationHelper
    {
        #region 字段、常量

        /// <summary>
        /// The single instance handed out by CreateHepler; while it is non-null the three cache
        /// dictionaries also exist.
        /// </summary>
        private static FormOperationHelper _formHelper = null;
        /// <summary>
        /// Guards creation of the instance, the clearing in InitHelper, and every read and write of
        /// _taskForms and _formTables.
        /// </summary>
        private static readonly object lockHelper = new object();

        /// <summary>
        /// Placeholders: {0} is the table name, {1} the WHERE clause including its keyword, and {2}
        /// the counted or selected columns; SelectSQL uses the same slots.
        /// </summary>
        private const string SelectCountSQL = "SELECT COUNT({2}) FROM {0} {1} ";
        private const string SelectSQL = "SELECT {2} FROM {0} {1} ";
        /// <summary>
        /// Oracle row cap; in a COUNT query it is applied before aggregation, so the count comes
        /// out as 0 or 1, which suffices for an existence test.
        /// </summary>
        private const string WhereRowNum = " ROWNUM=1 ";
        private const string DelSQL = "DELETE FROM {0} {1} ";
        /// <summary>
        /// Parameter names prefixed with the database's parameter token, so a token of ":" gives
        /// ":DWZMPara". Each read builds a fresh DatabaseHelper, and the same names go into both
        /// SQL text and CreateParameter, so the two must match.
        /// </summary>
        private string DwzdmParamName { get { return string.Format("{0}DWZMPara", _dbHelper.ParameterToken); } }
        private string SqParamName { get { return string.Format("{0}SqPara", _dbHelper.ParameterToken); } }

        private const string _tableName = "SYS_IntegrityCheck"; //数据填报校验表

        /// <summary>
        /// Per-task and per-form caches, created together with the instance and emptied only by
        /// InitHelper; entries are never refreshed one by one, so definition changes are not seen
        /// before then.
        /// </summary>
        private static Dictionary<int, IList<string>> _taskTables;
        private static Dictionary<int, IList<int>> _taskForms;
        private static Dictionary<int, List<TableDefine>> _formTables;

        #endregion

        #region 私有属性

        /// <summary>
        /// Builds a new helper for the current context on every access; nothing is kept.
        /// </summary>
        private DatabaseHelper _dbHelper
        {
            get { return new DatabaseHelper(AppUtils.CurrentContext); }
        }

        /// <summary>
        /// Read on every access, so SQL built by the Build*FieldSql methods follows the database of
        /// whichever context is current at that moment.
        /// </summary>
        private DatabaseType _databaseType
        {
            get { return AppUtils.CurrentContext.Dao.DatabaseType; }
        }

        #endregion

        #region 构造函数

        private FormOperationHelper() { }

        #endregion

        #region 静态成员

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both passed the outer one from creating two
        /// instances and resetting the caches twice.
        /// </summary>
        public static FormOperationHelper CreateHepler()
        {
            if (_formHelper == null)
            {
                lock (lockHelper)
                {
                    if (_formHelper == null)
                    {
                        _formHelper = new FormOperationHelper();
                        _taskTables = new Dictionary<int, IList<string>>();
                        _taskForms = new Dictionary<int, IList<int>>();
                        _formTables = new Dictionary<int, List<TableDefine>>();
                    }
                }
            }
            return _formHelper;
        }

        /// <summary>
        /// Empties all three caches in place under the lock so later calls reload definitions;
        /// before the first CreateHepler call it does nothing, as the dictionaries do not exist
        /// yet.
        /// </summary>
        public static void InitHelper()
        {
            if (_formHelper != null)
            {
                lock (lockHelper)
                {
                    _taskTables.Clear();
                    _taskForms.Clear();
                    _formTables.Clear();
                }
            }
        }
        #endregion

        #region 公有方法

        /// <summary>
        /// 删除某个表单内，当前单位的数据
        /// </summary>
        /// <param name="formid"></param>
        /// <param name="dwzdm"></param>
        /// <param name="period"></param>
        /// <param name="areacode"></param>
        /// <returns></returns>
        public int DelFormData(int formid, string dwzdm, string period, string areacode)
        {
            // Summed from inside the step lambda; the total is the number of rows the DELETE
            // statements reported as affected.
            int delcount = 0;
            var runcontrol = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            try
            {
                // Statements run on T.Dao, the dao the step hands in, rather than on the context's
                // dao directly.
                AppUtils.CurrentContext.ForStepByStep().DoStep(T =>
                {
                    var tables = runcontrol.QueryTableDefineByForm(formid);
                    foreach (var table in tables)   //多表
                    {
                        // Only tables of kind 肥瘦表 are cleared; tables of other kinds are left as
                        // they are.
                        if (table.Kind == TableKind.肥瘦表)
                        {
                            // An empty dwzdm yields a DELETE with no WHERE clause, which removes
                            // every row of that area table; an empty period drops only the period
                            // condition.
                            string delsql = this.GetDelSQL(table, dwzdm, period, areacode);
                            if (!string.IsNullOrEmpty(delsql))
                                delcount += T.Dao.ExecuteNonQuery(delsql);
                        }
                    }
                });
                return delcount;
            }
            catch (Exception ex)
            {
                // The exception is recorded on the context before it propagates to the caller.
                AppUtils.CurrentContext.MarkException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Returns a row index for a 列表 region or a column index for a 横表 region, reporting which
        /// one through formRegionKind. The index is either the grid's locked top row or column, or
        /// the first one with a SilverHead cell. A missing controller, form or data region throws.
        /// </summary>
        public int GetFormTitlePos(int formid, out DataRegionKind formRegionKind)
        {
            var viewmanager = ViewDefinitionsManagerFactory.NewInstance();
            var runviewcontrol = viewmanager.GetRuntimeViewController();
            if (runviewcontrol == null)
            {
                throw new Exception("实例化失败");
            }

            var form = runviewcontrol.QueryFormById(formid);
            if (form == null)
            {
                throw new Exception("表单不存在");
            }

            var dataRegions = runviewcontrol.GetAllRegionsInForm(formid);
            if (dataRegions == null || dataRegions.Count < 1)
            {
                throw new Exception("表单中不存在数据区域");
            }
            // The first region of kind 列表 or 横表 decides the direction; if none qualifies,
            // formRegionKind stays None and GetGridDataTitlePos scans nothing and returns -1.
            formRegionKind = DataRegionKind.None;
            foreach (var region in dataRegions)
            {
                if (region.RegionKind == DataRegionKind.列表 || region.RegionKind == DataRegionKind.横表)
                {
                    formRegionKind = region.RegionKind;
                    break;
                }
            }

            var data = com.miletra.grid.GridData.bytesToGrid(form.BinaryData);
            if (data != null)
            {
                // A locked top row or column set in the grid wins. The cell scan below runs only
                // when nothing is locked; a grid that could not be read gives -1.
                if (formRegionKind == DataRegionKind.列表 && data.lockTopRow() > -1)
                    return data.lockTopRow();
                if (formRegionKind == DataRegionKind.横表 && data.lockTopCol() > -1)
                    return data.lockTopCol();
            }
            if (data == null)
                return -1;
            return GetGridDataTitlePos(data, formRegionKind);
        }

        /// <summary>
        /// 代码解析_获取见表头的多行，以及动态行
        /// </summary>
        /// <param name="gridData"></param>
        /// <param name="dataRegionKind"></param>
        /// <returns></returns>
        private int GetGridDataTitlePos(com.miletra.grid.GridData gridData, DataRegionKind dataRegionKind)
        {
            int major; //主方向长度
            int minor; //次方向长度
            // Maps rows and columns onto a scan direction: for 列表 the outer loop walks rows, for
            // 横表 columns; any other kind leaves both lengths at 0.
            switch (dataRegionKind)
            {
                case DataRegionKind.列表:
                    major = gridData.RowCount;
                    minor = gridData.ColCount;
                    break;

                case DataRegionKind.横表:
                    major = gridData.ColCount;
                    minor = gridData.RowCount;
                    break;

                default:
                    major = 0;
                    minor = 0;
                    break;
            }

            for (int iMajor = 0; iMajor < major; iMajor++)
            {
                for (int iMinor = 0; iMinor < minor; iMinor++)
                {
                    // The column index is always the first getCell argument, so the arguments swap
                    // with the direction. Example: a 列表 grid whose first SilverHead cell lies in
                    // row 2 returns 2, however many such cells that row has.
                    var cell = dataRegionKind == DataRegionKind.横表 ? gridData.getCell(iMajor, iMinor) : gridData.getCell(iMinor, iMajor);
                    if (cell != null && cell.SilverHead)
                        return iMajor;
                }
            }
            return -1;
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal: a'b becomes a''b.
        /// Null stays null, which AppendFormat writes as nothing.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 根据表定义，组织查询SQL
        /// </summary>
        /// <param name="dwzdm"></param>
        /// <param name="tableDefine"></param>
        /// <returns></returns>
        private string GetSelectCountSQL(TableDefine tableDefine, string dwzdm, string period, string areacode)
        {
            StringBuilder strSQL = new StringBuilder();
            strSQL.Append("SELECT COUNT(1) FROM ");
            strSQL.Append(AreaManagerFactory.NewInstance().GetFullName(areacode, tableDefine.TableName));
            // With a dwzdm, Oracle gets "WHERE ROWNUM=1 AND <unit column>='x' [AND <period
            // column>='p']" and MySQL gets LIMIT 1 appended. Without a dwzdm the whole table is
            // counted and the period is ignored.
            if (!string.IsNullOrEmpty(dwzdm))
            {
                strSQL.Append(" WHERE ");
                if (AppUtils.CurrentContext.Dao.DatabaseType == DatabaseType.Oracle)
                {
                    strSQL.Append(WhereRowNum).Append("AND ");
                }
                // Column names are resolved from the table definition found through
                // tableDefine.Code, not from the area-qualified name.
                var fieldDwzdm = GetFieldName_Dwzdm(tableDefine.Code);
                strSQL.AppendFormat("{0}='{1}'", fieldDwzdm, EscapeSqlValue(dwzdm));

                if (!string.IsNullOrEmpty(period))
                {
                    var fieldSq = GetFieldName_Sq(tableDefine.Code);
                    // The period condition is added only when the table has a period column;
                    // GetFieldName_Sq returns empty for tables that are not 肥瘦表.
                    if (!string.IsNullOrEmpty(fieldSq))
                        strSQL.AppendFormat(" AND {0}='{1}'", GetFieldName_Sq(tableDefine.Code), EscapeSqlValue(period));
                }

                if (AppUtils.CurrentContext.Dao.DatabaseType == DatabaseType.MySql)
                {
                    strSQL.Append(" LIMIT 1");
                }
            }
            return strSQL.ToString();
        }

        private string GetDelSQL(TableDefine tableDefine, string dwzdm, string period, string areacode)
        {
            // Builds DELETE FROM the area table with the same unit and period conditions as
            // GetSelectCountSQL, but without any row limit.
            StringBuilder strSQL = new StringBuilder();
            strSQL.Append("DELETE FROM ");
            strSQL.Append(AreaManagerFactory.NewInstance().GetFullName(areacode, tableDefine.TableName));
            if (!string.IsNullOrEmpty(dwzdm))
            {
                strSQL.Append(" WHERE ");
                var fieldDwzdm = GetFieldName_Dwzdm(tableDefine.Code);
                strSQL.AppendFormat("{0}='{1}'", fieldDwzdm, EscapeSqlValue(dwzdm));

                if (!string.IsNullOrEmpty(period))
                {
                    var fieldSq = GetFieldName_Sq(tableDefine.Code);
                    strSQL.AppendFormat(" AND {0}='{1}'", fieldSq, EscapeSqlValue(period));
                }
            }
            return strSQL.ToString();
        }

        /// <summary>
        /// 合并查询语句
        /// </summary>
        /// <param name="tables"></param>
        /// <param name="dwzdm"></param>
        /// <returns></returns>
        private string GetCombineSelectCountSql(IEnumerable<TableDefine> tables, string dwzdm, string period, string areacode)
        {
            // Remembers table IDs already added so a table listed twice yields a single column.
            var dicTable = new Dictionary<int, bool>();
            int tblNum = 0;
            StringBuilder sqlTable = new StringBuilder("SELECT ");
            foreach (var table in tables)
            {
                if (!dicTable.ContainsKey(table.ID))
                {
                    dicTable.Add(table.ID, true);
                    sqlTable.Append("(");
                    sqlTable.Append(this.GetSelectCountSQL(table, dwzdm, period, areacode));
                    // Each count becomes a column aliased T plus the table ID, such as T17;
                    // GetTableIsNull strips the leading T to recover the ID, so the alias format
                    // and that parsing must change together.
                    sqlTable.Append(")").Append(" AS T").Append(table.ID);
                    sqlTable.Append(",");
                    tblNum++;
                }
            }
            // Drops the comma after the last subquery.
            sqlTable.Length -= 1;
            sqlTable.Append(" FROM DUAL ");    //oracle用这个，sqlserver删除这个;
            // No tables gives null rather than an empty SELECT; callers treat null as nothing to
            // check.
            if (tblNum == 0)
                return null;
            return sqlTable.ToString();
        }
        /// <summary>
        /// 查询表单中所有表是否为空
        /// </summary>
        /// <param name="querysql">拼接查询SQL</param>
        /// <returns></returns>
        private Dictionary<int, bool> GetTableIsNull(string querySql)
        {
            // Reads only the first row, the single row the combined SELECT returns; each column
            // becomes table ID → true when its count is zero or less.
            var dicTables = new Dictionary<int, bool>();
            var dao = AppUtils.CurrentContext.Dao;
            using (var reader = dao.ExecuteReader(querySql))
            {
                if (reader.Read())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        int result = reader[i] == null ? 0 : Convert.ToInt32(reader[i]);
                        // Column T17 → Substring(1) gives "17" → ID 17; a column not named T
                        // followed by digits makes int.Parse throw.
                        int id = int.Parse(reader.GetName(i).Substring(1));
                        dicTables.Add(id, result <= 0);
                    }
                }
            }
            return dicTables;
        }

        /// <summary>
        /// 查询所有表单是否为空
        /// </summary>
        /// <param name="dicTables"></param>
        /// <param name="taskid"></param>
        /// <returns></returns>
        private Dictionary<int, bool> GetFormIsNull(Dictionary<int, bool> dicTables, int taskid)
        {
            // Null or empty table flags give null; otherwise every form of the task gets one
            // entry.
            if (dicTables == null || dicTables.Count == 0)
                return null;
            var dicForms = new Dictionary<int, bool>();

            IList<FormDefine> forms = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryAllFormDefinesByTask(taskid);
            IDataDefinitionsRuntimeController runcontrol = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

            bool result;
            foreach (var form in forms)
            {
                // Forms of type 默认表单, and forms without tables, are recorded as false.
                result = false;
                if (form.FormType != FormType.默认表单)
                {
                    var tables = runcontrol.QueryTableDefineByForm(form.ID);
                    foreach (var table in tables)   //多表
                    {
                        // Stops at the first table known to hold data. TryGetValue also sets
                        // result to false when an ID is absent, so without a break the flag is
                        // that of the last table looked up: table A (empty) then table B (absent)
                        // gives false.
                        if (dicTables.TryGetValue(table.ID, out result) && !result)
                            break;
                    }
                }
                dicForms.Add(form.ID, result);
            }
            return dicForms;
        }

        /// <summary>
        /// 根据表定义，获取时期字段
        /// </summary>
        /// <param name="tableCode"></param>
        /// <returns></returns>
        private string GetFieldName_Sq(string tableCode)
        {
            // Any failure, including a missing table or field definition being dereferenced as
            // null, falls back to the column name "SQ".
            try
            {
                var ctrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                var tableDefine = ctrl.QueryTableDefineByCode(tableCode);
                //静态表无数据期
                if (tableDefine.Kind != TableKind.肥瘦表) 
                    return string.Empty;

                var fieldDefine = ctrl.QueryFieldDefine(tableDefine.PeriodFieldID);
                //此处断言时期字段是不作为查询字段的
                return fieldDefine.FieldName;
            }
            catch (Exception)
            {
                return "SQ";
            }
        }

        /// <summary>
        /// Finds the unit column: the first business-key field that is not the period field and
        /// whose reference chain reaches a 字典表 table per IsFieldRefEntity. An unknown table code
        /// gives null, and "DWZDM" is returned when no key field qualifies.
        /// </summary>
        public string GetFieldName_Dwzdm(string tableCode)
        {
            var ctrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            var tableDefine = ctrl.QueryTableDefineByCode(tableCode);
            if(tableDefine == null)
                return null;
            foreach (int fieldId in tableDefine.BizKeyFieldsID)
            {
                //业务主键中时期也可能是被多么指标引用的，同样续跳过
                if (tableDefine.PeriodFieldID == fieldId || !IsFieldRefEntity(fieldId))
                    continue;

                var fieldDefine = ctrl.QueryFieldDefine(fieldId);
                if (fieldDefine != null)
                    return fieldDefine.FieldName;
            }
            return "DWZDM";
        }

        /// <summary>
        /// Follows ReferField links from fieldId. It returns true at a field owned by a 字典表 table,
        /// and false at a field with no owner table, at an unknown table, or at a missing field.
        /// Example: field 10 in an ordinary table referring to field 20 in a 字典表 table returns true
        /// on the second step.
        /// </summary>
        public static bool IsFieldRefEntity(int fieldId)
        {
            var ctrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            var fd = ctrl.QueryFieldDefine(fieldId);
            var originFd = fd;

            // Field IDs already visited; meeting one again means the chain loops (10 → 20 → 10),
            // which raises FieldRefExistLoopException naming the starting field.
            HashSet<int> testSet = new HashSet<int>();
            while (fd != null)
            {
                if (testSet.Contains(fd.ID))
                    throw new FieldRefExistLoopException(string.Format("指标[{0}]{1}的引用指标链存在环，请检查指标参数！", originFd.ID, originFd.Title));
                if (fd.OwnerTableID == 0)
                    return false;
                var td = ctrl.QueryTableDefine(fd.OwnerTableID);

                //找不到表定义说明错误
                if (td == null)
                    return false;
                if (td.Kind == TableKind.字典表)
                    return true;
                testSet.Add(fd.ID);
                fd = ctrl.QueryFieldDefine(fd.ReferField);
            }
            return false;
        }

        #endregion

        #region 检查填报和零表检查方法

        public Dictionary<int, Dictionary<string, string>> IntegrityCheck(int taskid, string[] dwzdms, string period, 
                string areacode, string[] selectedForms, IContext context, bool isZero)
        {
            // Both branches return form ID → (unit code → flag) for each selected form. The zero
            // check also reports units whose data is all zero or blank as "零表", while the plain
            // check flags only units without rows as "空表"; units absent from an inner map passed.
            if (isZero)
            {
                return this.QueryFormIsEmptyZero(taskid, dwzdms, period, areacode, selectedForms, context);
            }
            return this.QueryFormIsEmpty(taskid, dwzdms, period, areacode, selectedForms, context);
        }

        /// <summary>
        /// 查询表单是否为空
        /// </summary>
        /// <param name="taskid"></param>
        /// <param name="dwzdms"></param>
        /// <param name="period"></param>
        /// <param name="areacode"></param>
        /// <param name="selectedForms"></param>
        /// <param name="context"></param>
        /// <returns>FormID, DWZDM, FLAG</returns>
        private Dictionary<int, Dictionary<string, string>> QueryFormIsEmpty(int taskid, string[] dwzdms, string period,
                string areacode, string[] selectedForms, IContext context)
        {
            var result = new Dictionary<int, Dictionary<string, string>>();
            var dao = context.Dao;

            // All unit codes go into one temp table so each table is checked for every unit with a
            // single query.
            string tempTableName = this.PrepareTempTableData(dao, dwzdms);

            var runControl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            foreach (string strFormId in selectedForms)
            {
                var dwzdmFlags = new Dictionary<string, string>();
                var dwzdmCounts = new Dictionary<string, int>();

                int formId = Convert.ToInt32(strFormId);
                var tables = runControl.QueryTableDefineByForm(formId);
                foreach (var table in tables)   //多表
                {
                    // The query returns the temp-table codes that have no row in this table for
                    // the period.
                    string sqlStr = this.GetEmptyCheckSql(period, areacode, tempTableName, table);
                    using (var dr = dao.ExecuteReader(sqlStr, 0))
                    {
                        while (dr.Read())
                        {
                            string dwzdm = dr["CODE"].ToString();
                            // Counts, per code, how many of the form's tables lack it.
                            if (dwzdmCounts.ContainsKey(dwzdm))
                            {
                                dwzdmCounts[dwzdm]++;
                            }
                            else
                            {
                                dwzdmCounts.Add(dwzdm, 1);
                            }
                        }
                    }
                }

                foreach (var keyValue in dwzdmCounts)
                {
                    // A code is flagged only when every table of the form lacks it: with three
                    // tables, a code missing from three is "空表", one missing from two is not
                    // flagged. A form with no tables gets an empty map.
                    if (keyValue.Value == tables.Count)
                    {
                        dwzdmFlags.Add(keyValue.Key, "空表");
                    }
                }
                result.Add(formId, dwzdmFlags);
            }
            return result;
        }

        /// <summary>
        /// Checks whole area tables with no unit or period filter. A form maps to true when each of
        /// its tables counts zero rows, and also when it has no tables; counting stops at the first
        /// non-empty table.
        /// </summary>
        public Dictionary<int, bool> QueryFormIsEmpty(string areacode, string[] selectedForms, IContext context)
        {
            var result = new Dictionary<int, bool>();
            var dao = context.Dao;
            var runControl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            foreach (string strFormId in selectedForms)
            {
                bool flag = true;

                int formId = Convert.ToInt32(strFormId);
                var tables = runControl.QueryTableDefineByForm(formId);
                if (tables.Count > 0)
                {
                    foreach (var table in tables)   //多表
                    {
                        string fullTableName = AreaManagerFactory.NewInstance().GetFullName(areacode, table.TableName);
                        string sqlStr = "Select Count(1) From " + fullTableName;
                        var nCount = dao.ExecuteScalar(sqlStr, 0);
                        int nData = nCount == null ? 0 : Convert.ToInt32(nCount);
                        flag = nData <= 0;
                        if (!flag)
                            break;
                    }
                }

                result.Add(formId, flag);
            }
            return result;
        }

        //FormId, FormFlag
        private Dictionary<int, string> QueryFormIsEmptyZero(int taskid, string dwzdm, string period, string areacode,
            string[] selectedForms, IContext context)
        {
            // Single-unit variant: reads the unit's rows for the period from each table with
            // fields linked in the form. It reports "空表" when no table has a row and "零表" when
            // rows exist but every linked field is zero or blank; forms with real data are left
            // out.
            var result = new Dictionary<int, string>();
            var dao = context.Dao;

            foreach (string strFormId in selectedForms)
            {
                bool zeroFlag = true;
                bool emptyFlag = true;
                int formId = Convert.ToInt32(strFormId);
                var tableFields = this.GetTableFields(formId);
                foreach (var tableField in tableFields)   //多表
                {
                    string tableName = tableField.Key;
                    string dwzdmFieldName = this.GetFieldName_Dwzdm(tableName);
                    string sqFieldName = this.GetFieldName_Sq(tableName);

                    // The period test is left out for tables without a period column, yet both
                    // parameters are bound on every query; reader columns are then looked up by
                    // the area-qualified field code in upper case.
                    var sqlStr = "select * from " + tableName + " where " + (string.IsNullOrEmpty(sqFieldName) ? string.Empty : sqFieldName + "=" + SqParamName + " AND ")
                        + dwzdmFieldName + "=" + DwzdmParamName + " ";

                    var dw = dao.CreateParameter(this.DwzdmParamName, System.Data.DbType.String, dwzdm);
                    var sq = dao.CreateParameter(this.SqParamName, System.Data.DbType.String, period);
                    using (var dr = dao.ExecuteReader(sqlStr, 0, dw, sq))
                    {
                        while (dr.Read())
                        {
                            emptyFlag = false;
                            foreach (var field in tableField.Value)  //多指标
                            {
                                string fieldName = AreaManagerFactory.NewInstance().GetFullName(areacode, field.Code).ToUpper();
                                var fieldValue = dr[fieldName].ToString();
                                // Numeric types count as data only when non-zero, an empty value
                                // reading as 0; any other type counts as data when its text is
                                // non-empty.
                                if (field.Type == FieldType.FIELD_TYPE_INTEGER
                                    || field.Type == FieldType.FIELD_TYPE_DECIMAL
                                    || field.Type == FieldType.FIELD_TYPE_MONEY)
                                {
                                    double val = string.IsNullOrEmpty(fieldValue) ? 0 : Convert.ToDouble(fieldValue);
                                    if (val == 0)
                                        continue;
                                    zeroFlag = false;
                                    break;
                                }
                                if (!string.IsNullOrEmpty(fieldValue))
                                {
                                    zeroFlag = false;
                                    break;
                                }
                            }
                            // One non-zero or non-blank value settles the form, so both the row
                            // loop and the table loop stop.
                            if (!zeroFlag)
                                break;
                        }
                    }
                    if (!zeroFlag)
                        break;
                }

                if (emptyFlag)
                {
                    result.Add(formId, "空表");
                }
                else if (zeroFlag)
                {
                    result.Add(formId, "零表");
                }
            }
            return result;
        }

        private Dictionary<int, Dictionary<string, string>> QueryFormIsEmptyZero(int taskid, string[] dwzdms, string period,
            string areacode, string[] selectedForms, IContext context)
        {
            var result = new Dictionary<int, Dictionary<string, string>>();
            var dao = context.Dao;

            // Codes are loaded into a temp table so one generated query per form covers every
            // unit.
            string tempTableName = this.PrepareTempTableData(dao, dwzdms);

            foreach (string strFormId in selectedForms)
            {
                var dwzdmFlags = new Dictionary<string, string>();
                var formFlags = new Dictionary<string, string>();
                int formId = Convert.ToInt32(strFormId);
                var tableFields = this.GetTableFields(formId);
                // A form with no linked non-key fields skips the query, so each unit ends up "空表".
                if (tableFields.Count != 0)
                {
                    string sqlStr = this.GetEmptyZeroCheckSql(period, areacode, tempTableName, tableFields);
                    // The query yields one row per unit that has rows, FLAG 1 when any linked
                    // value is non-zero or non-blank and 0 otherwise; Add throws if a unit comes
                    // back twice.
                    using (var dr = dao.ExecuteReader(sqlStr))
                    {
                        while (dr.Read())
                        {
                            string code = dr["DWZDM"].ToString();
                            int flag = Convert.ToInt32(dr["FLAG"]);
                            dwzdmFlags.Add(code, flag == 1 ? "正常表" : "零表");
                        }
                    }
                }

                // Converts results into reported flags: units with no row become "空表", FLAG 0
                // units "零表", units with data are left out. Duplicate codes in dwzdms make Add
                // throw.
                foreach (string dwzdm in dwzdms)
                {
                    if (!dwzdmFlags.ContainsKey(dwzdm))
                    {
                        formFlags.Add(dwzdm, "空表");
                    }
                    else if (dwzdmFlags[dwzdm] == "零表")
                    {
                        formFlags.Add(dwzdm, "零表");
                    }
                }
                result.Add(formId, formFlags);
            }
            return result;
        }

        private Dictionary<int, Dictionary<string, string>> QueryFormIsEmptyZeroOld(int taskid, string[] dwzdms, string period,
            string areacode, string[] selectedForms, IContext context)
        {
            var result = new Dictionary<int, Dictionary<string, string>>();
            var dao = context.Dao;

            // Row-by-row form of the zero check: each table's rows for the period and the
            // temp-table units are read, and per unit the first non-zero or non-blank value marks
            // it "正常表".
            string tempTableName = this.PrepareTempTableData(dao, dwzdms);

            var viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            var dataController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

            foreach (string strFormId in selectedForms)
            {
                var dwzdmFlags = new Dictionary<string, string>();
                var formFlags = new Dictionary<string, string>();
                int formId = Convert.ToInt32(strFormId);
                var tableFields = this.GetTableFields(formId);
                foreach (var tableField in tableFields)   //多表
                {
                    string tableName = tableField.Key;
                    string dwzdmFieldName = this.GetFieldName_Dwzdm(tableName);
                    string sqFieldName = this.GetFieldName_Sq(tableName);

                    var sqlStr = "select * from " + tableName + " where " + (string.IsNullOrEmpty(sqFieldName) ? string.Empty : sqFieldName + "=" + SqParamName)
                        + " AND exists (select 1 from " + tempTableName + " where " + tempTableName + ".code=" + tableName + "." + dwzdmFieldName + ")";

                    var sq = dao.CreateParameter(this.SqParamName, System.Data.DbType.String, period);
                    using (var dr = dao.ExecuteReader(sqlStr, 0, sq))
                    {
                        while (dr.Read())
                        {
                            bool zeroFlag = true;
                            var code = dr[dwzdmFieldName].ToString();
                            // Rows of a unit already marked "正常表" are skipped, so that mark is
                            // never undone.
                            if (!dwzdmFlags.ContainsKey(code) || !(dwzdmFlags[code] == "正常表"))
                            {
                                foreach (var field in tableField.Value)  //多指标
                                {
                                    string fieldName = AreaManagerFactory.NewInstance().GetFullName(areacode, field.Code).ToUpper();
                                    var fieldValue = dr[fieldName].ToString();
                                    if (field.Type == FieldType.FIELD_TYPE_INTEGER
                                        || field.Type == FieldType.FIELD_TYPE_DECIMAL
                                        || field.Type == FieldType.FIELD_TYPE_MONEY)
                                    {
                                        double val = string.IsNullOrEmpty(fieldValue) ? 0 : Convert.ToDouble(fieldValue);
                                        if (val == 0)
                                            continue;
                                        dwzdmFlags[code] = "正常表";
                                        zeroFlag = false;
                                        break;
                                    }
                                    if (!string.IsNullOrEmpty(fieldValue))
                                    {
                                        dwzdmFlags[code] = "正常表";
                                        zeroFlag = false;
                                        break;
                                    }
                                }
                                // An all-zero row marks the unit "零表" only if nothing is recorded
                                // for it yet; a later non-zero row overwrites that through the
                                // indexer with "正常表".
                                if (zeroFlag && !dwzdmFlags.ContainsKey(code))
                                {
                                    dwzdmFlags.Add(code, "零表");
                                }
                            }
                        }
                    }
                }

                // Same reporting as the set-based check: absent units are "空表", zero-only units
                // "零表", others omitted.
                foreach (string dwzdm in dwzdms)
                {
                    if (!dwzdmFlags.ContainsKey(dwzdm))
                    {
                        formFlags.Add(dwzdm, "空表");
                    }
                    else if (dwzdmFlags[dwzdm] == "零表")
                    {
                        formFlags.Add(dwzdm, "零表");
                    }
                }
                result.Add(formId, formFlags);
            }
            return result;
        }

        private IList<string> GetSelectedTables(string[] selectedForms)
        {
            // Collects distinct table codes across the forms in first-seen order; List.Contains
            // makes each duplicate test a linear scan.
            IList<string> tables = new List<string>();
            var runControl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
           
            foreach (string strFormId in selectedForms)
            {
                int formId = Convert.ToInt32(strFormId);
                var tableDefines = runControl.QueryTableDefineByForm(formId).ToList();
                foreach (var tableDefine in tableDefines)
                {
                    if (!tables.Contains(tableDefine.Code))
                        tables.Add(tableDefine.Code);
                }
            }
            return tables;
        }

        private string PrepareTempTableData(IDao dao, string[] dwzdms)
        {
            // Names the temp table from a generated order string; its one CODE column holds up to
            // 40 characters, so unit codes must fit that width.
            string tableName = "TMP_" + OrderGeneratorForDao.NewStringOrder();
            var tableDropper = new TempTableDropper(tableName);

            try
            {
                StringBuilder sqlStr = new StringBuilder(256);
                sqlStr.Append(string.Format("CREATE TABLE {0}(CODE varchar(40))", tableName));
                dao.ForDdlOps().DoCreate(sqlStr.ToString());

                sqlStr.Length = 0;
                sqlStr.Append("INSERT INTO ").Append(tableName).AppendFormat("( CODE ) VALUES ({0}P1)", this._dbHelper.ParameterToken);
                // All codes go in with one bulk statement, P1 bound to the whole array; dwzdms
                // must not be null.
                var para = new BulkValuesParameter("P1", DbType.String, dwzdms.ToArray());
                var ops = dao.ForBulkOps();
                ops.ExecuteNonQuery(sqlStr.ToString(), para);
                // Callers query the table after this returns, so it is not dropped here.
                return tableName;
            }
            catch (Exception ex)
            {
                // Only the message of the original error is carried into the new exception.
                throw new Exception("创建临时表时出错，出错原因：\r\n" + ex.Message);
            }
            finally
            {
                // Runs on success and failure alike, handing the dropper to the dao when it
                // reports a table.
                if (tableDropper.TempTableCount > 0)
                    tableDropper.DropTempTablesOnTransactionCompleted(dao);
            }
        }

        private Dictionary<int, Dictionary<string, string>> ChangeToFormUnits(Dictionary<string, Dictionary<int, string>> unitForms, string[] selectedForms)
        {
            // Pivots unit → (form → flag) into form → (unit → flag). Every selected form gets an
            // entry, empty if no unit flagged it; forms not selected are dropped, and a form ID
            // repeated in selectedForms makes Add throw.
            var formUnits = new Dictionary<int, Dictionary<string, string>>();
            foreach (string strform in selectedForms)
            {
                int formId = Convert.ToInt32(strform);
                formUnits.Add(formId, new Dictionary<string, string>());
            }
            foreach (var unitForm in unitForms)
            {
                foreach (var form in unitForm.Value)
                {
                    if (formUnits.ContainsKey(form.Key))
                    {
                        formUnits[form.Key].Add(unitForm.Key, form.Value);
                    }
                }
            }
            return formUnits;
        }

        private Dictionary<string, Dictionary<int, string>> ChangeToUnitForms(Dictionary<int, Dictionary<string, string>> formUnits, string[] dwzdms)
        {
            // Inverse pivot from form → (unit → flag) to unit → (form → flag). Every unit in the
            // inner maps must be listed in dwzdms, or the indexer throws KeyNotFoundException.
            var unitForms = new Dictionary<string, Dictionary<int, string>>();
            foreach (var dwzdm in dwzdms)
            {
                unitForms.Add(dwzdm, new Dictionary<int, string>());
            }

            foreach (var formUnit in formUnits)
            {
                foreach (var unit in formUnit.Value)
                {
                    unitForms[unit.Key].Add(formUnit.Key, unit.Value);
                }
            }
            //去掉空的DWZDM
            foreach (var dwzdm in new List<string>(unitForms.Keys))
            {
                // The keys were copied to a list first because removing from a Dictionary while
                // enumerating it throws.
                if (unitForms[dwzdm].Count == 0)
                {
                    unitForms.Remove(dwzdm);
                }
            }
            return unitForms;
        }

        private Dictionary<string, IList<FieldDefine>> GetTableFields(int formId)
        {
            // Maps table name → fields linked in the form, taking only links whose expression
            // parses as an integer field ID that is not a business key of any table in the form.
            // Example: links "101", "102", "x" with 101 a key field give only field 102 under its
            // table. Each list holds at least one field.
            var runviewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            IDataDefinitionsRuntimeController datadefinitionControl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            var fieldMap = new Dictionary<string, IList<FieldDefine>>();

            var links = runviewControl.GetAllLinksInForm(formId);
            var masterFields = this.GetMasterFieldsCode(formId);
            foreach (var link in links)
            {
                int code = 0;
                if (int.TryParse(link.LinkExpression, out code) && !masterFields.Contains(code))
                {
                    var fieldDefine = datadefinitionControl.QueryFieldDefine(code);
                    IList<FieldDefine> fields;
                    if (!fieldMap.TryGetValue(fieldDefine.TableName, out fields))
                    {
                        fields = new List<FieldDefine>();
                        fieldMap.Add(fieldDefine.TableName, fields);
                    }
                    fields.Add(fieldDefine);
                }
            }
            return fieldMap;
        }

        #region 取主表指标

        /// <summary>
        /// 获得主表指标标识【加载Link引用值时，需要加载，否则辅表不保存主表指标。】
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        private List<int> GetMasterFieldsCode(int formId)
        {
            // Concatenates the business-key field IDs of every table in the form; duplicates stay,
            // as callers only test membership.
            var ctrl = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            var tables = ctrl.QueryTableDefineByForm(formId);
            var dicCodes = new List<int>();

            foreach (var table in tables)
            {
                dicCodes.AddRange(table.BizKeyFieldsID);
            }
            return dicCodes;
        }

        #endregion

        #region 检查填报和零表检查拼接SQL

        /// <summary>
        /// 检查填报拼接SQL(单位主体表关系)
        /// </summary>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="tempTableName"></param>
        /// <param name="tableDefine"></param>
        /// <returns></returns>
        private string GetEmptyCheckSql(string period, string dataAreaCode, string tempTableName, TableDefine tableDefine)
        { 
            // For table T, unit column U and temp table X: select X.CODE from X where not
            // exists(select 1 from T where T.U=X.CODE and T.<period column>='p'). The period test
            // is left out when the period or the period column is empty, and T is the table's Code
            // as is.
            StringBuilder strSQL = new StringBuilder();
            
            string tableName = tableDefine.Code;
            string dwzdmFieldName = GetFieldName_Dwzdm(tableName);
            var sqFieldName = GetFieldName_Sq(tableName);
            string sqlSqWhere = string.IsNullOrEmpty(sqFieldName) || string.IsNullOrEmpty(period) ? string.Empty : sqFieldName + "='" + EscapeSqlValue(period) + "'";
            
            strSQL.Append("select ").Append(tempTableName).Append(".CODE from ").Append(tempTableName)
                .Append(" where not exists(select 1 from ").Append(tableName)
                .Append(" where ").Append(tableName).Append(".").Append(dwzdmFieldName).Append("=").Append(tempTableName).Append(".CODE");
            if (!string.IsNullOrEmpty(sqlSqWhere))
                strSQL.Append(" and ").Append(tableName).Append(".").Append(sqlSqWhere);
            strSQL.Append(")");
            return strSQL.ToString();
        }

        private string GetEmptyZeroCheckSql(string period, string dataAreaCode, string tempTableName, Dictionary<string, IList<FieldDefine>> tableFields)
        { 
            // Needs at least one table, since RemoveLastString would otherwise cut into an empty
            // builder; the caller checks this. One table returns its grouped SELECT directly;
            // several are joined with UNION ALL and regrouped with MAX(FLAG), so FLAG 0 in table A
            // and 1 in B gives 1.
            StringBuilder strSQL = new StringBuilder();

            if (tableFields.Count > 1)
            {
                strSQL.Append("Select DWZDM, MAX(FLAG) AS FLAG FROM (");
            }
            foreach (var tableField in tableFields)
            {
                this.BuildTableSql(strSQL, period, dataAreaCode, tableField.Key, tempTableName, tableField.Value);
                strSQL.Append(" UNION ALL ");
            }
            this.RemoveLastString(strSQL, " UNION ALL ");
            if (tableFields.Count == 1)
                return strSQL.ToString();

            strSQL.Append(") as t GROUP BY DWZDM");
            return strSQL.ToString();
        }

        private void BuildTableSql(StringBuilder checkSql, string period, string dataAreaCode, string tableName, string tempTableName, IList<FieldDefine> fields)
        {
            // Emits SELECT <unit column> AS DWZDM, sign(e1+e2+...) AS FLAG FROM the table WHERE
            // the unit exists in the temp table, plus the period test, GROUP BY the unit column.
            // Every term is zero or positive, so FLAG is 1 when any term is non-zero and 0
            // otherwise.
            string dwzdmFieldName = GetFieldName_Dwzdm(tableName);
            string sqFieldName = GetFieldName_Sq(tableName);
            bool dwzdmBeforeSq = IsDwzdmBeforeSq(tableName);
            string sqlSqWhere = string.IsNullOrEmpty(sqFieldName) || string.IsNullOrEmpty(period) ? string.Empty : sqFieldName + "='" + EscapeSqlValue(period) + "'";

            checkSql.Append("Select ").Append(dwzdmFieldName).Append(" AS DWZDM, ");
            checkSql.Append("sign(");
            foreach (var field in fields)
            {
                this.BuildFieldSql(checkSql, field, dataAreaCode);
                checkSql.Append("+");
            }
            this.RemoveLastString(checkSql, "+");
            checkSql.Append(") AS FLAG ");
            checkSql.Append(" from ").Append(tableName).Append(" where ");
            // The period test goes after the unit test when IsDwzdmBeforeSq says the unit key
            // comes first, and before it otherwise; the rows selected are the same either way.
            if (!dwzdmBeforeSq && !string.IsNullOrEmpty(sqlSqWhere))
            {
                checkSql.Append(sqlSqWhere).Append(" And ");
            }
            checkSql.Append(" exists (select 1 from ").Append(tempTableName).Append(" where ").Append(tempTableName)
                .Append(".code=").Append(tableName).Append(".").Append(dwzdmFieldName).Append(") ");
            if (dwzdmBeforeSq && !string.IsNullOrEmpty(sqlSqWhere))
            {
                checkSql.Append(" And ").Append(sqlSqWhere);
            }
            checkSql.Append(" GROUP BY ").Append(dwzdmFieldName);
        }

        private bool IsDwzdmBeforeSq(string tableCode)
        {
            var ctrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            var tableDefine = ctrl.QueryTableDefineByCode(tableCode);
            if (tableDefine == null || tableDefine.BizKeyFieldsID == null || tableDefine.BizKeyFieldsID.Length == 0)
                return true;
            if (tableDefine.BizKeyFieldsID[0] == tableDefine.PeriodFieldID)
                return false;
            return true;
        }

        private void BuildFieldSql(StringBuilder checkSql, FieldDefine fieldDefine, string dataAreaCode)
        {
            // The column name is the field code qualified by area and upper-cased; numeric types
            // use the summed value, other types the summed text length.
            string fieldCode = AreaManagerFactory.NewInstance().GetFullName(dataAreaCode, fieldDefine.Code).ToUpper();
            if (fieldDefine.Type == FieldType.FIELD_TYPE_INTEGER
                || fieldDefine.Type == FieldType.FIELD_TYPE_DECIMAL
                || fieldDefine.Type == FieldType.FIELD_TYPE_MONEY)
            {
                this.BuildNumFieldSql(checkSql, fieldCode);
                return;
            }
            this.BuildNNumFieldSql(checkSql, fieldCode);
        }

        private void BuildNumFieldSql(StringBuilder checkSql, string fieldCode)
        {
            // Adds abs(sum) of the column with null treated as 0. Since the sum comes before abs,
            // rows holding 5 and -5 give 0 and count as zero. For database types other than Oracle
            // and MySQL nothing is appended.
            if (_databaseType == DatabaseType.Oracle)
            {
                checkSql.Append("abs(to_number(nvl(sum(").Append(fieldCode).Append("),0)))");
                return;
            }
            if (_databaseType == DatabaseType.MySql)
            {
                checkSql.Append("abs(ifnull(sum(").Append(fieldCode).Append("),0))");
            }
        }

        private void BuildNNumFieldSql(StringBuilder checkSql, string fieldCode)
        {
            // Adds the total text length of the column, 0 when all values are null; in Oracle an
            // empty string is null, so it also adds 0 there. Values 'ab' and null sum to 2.
            if (_databaseType == DatabaseType.Oracle)
            {
                checkSql.Append("to_number(nvl(sum(length(").Append(fieldCode).Append(")),0))");
                return;
            }
            if (_databaseType == DatabaseType.MySql)
            {
                checkSql.Append("ifnull(sum(char_length(").Append(fieldCode).Append(")),0)");
            }
        }

        #region 公共部分
        /// <summary>
        /// 水平方向将多SQL合并成一条
        /// </summary>
        /// <param name="tableSqls"></param>
        /// <returns></returns>
        private string GetZeroCheckCombineSql(Dictionary<string, string> tableSqls, string areacode)
        {
            // Builds SELECT (sub1) AS table1,(sub2) AS table2 FROM DUAL, one scalar subquery per
            // table from GetSelectDecodeSql, each column named after its table. One StringBuilder
            // is reused and cleared before each piece; null or empty input gives null.
            if (tableSqls == null || tableSqls.Count < 1)
                return null;

            var sql = new StringBuilder();
            var strCombineSql = new List<string>();
            var listTable = new List<string>();
            foreach (var tableSql in tableSqls)
            {
                var tableName = tableSql.Key;
                if (!listTable.Contains(tableName))
                {
                    listTable.Add(tableName);
                    sql.Remove(0, sql.Length);
                    strCombineSql.Add(sql.Append("(").Append(this.GetSelectDecodeSql(tableName, tableSql.Value, areacode)).Append(")").Append(" AS ").Append(tableName).ToString());
                }
            }
            sql.Remove(0, sql.Length);
            if (strCombineSql.Count == 0)
                return null;
            return sql.Append(string.Format("SELECT {0} FROM DUAL", string.Join(",", strCombineSql.ToArray()))).ToString();
        }

        /// <summary>
        /// 水平方向将多SQL合并成一条
        /// </summary>
        /// <param name="tableNames"></param>
        /// <returns></returns>
        private string GetNullCheckCombineSqlWithParam(IList<string> tableNames, string areacode)
        {
            // Same layout for existence counts: each subquery counts a table's rows for the bound
            // unit and period parameters and is aliased by the table name, the column name
            // GetTableIsNullWithParam reads back. Repeated names are skipped.
            if (tableNames == null || tableNames.Count < 1)
                return null;

            var sql = new StringBuilder();
            var strCombineSql = new List<string>();
            var listTable = new List<string>();
            foreach (var tableName in tableNames)
            {
                if (!listTable.Contains(tableName))
                {
                    listTable.Add(tableName);
                    sql.Remove(0, sql.Length);
                    strCombineSql.Add(sql.Append("(").Append(this.GetSelectCountSqlWithParam(tableName, DwzdmParamName, SqParamName, areacode)).Append(")").Append(" AS ").Append(tableName).ToString());
                }
            }
            sql.Remove(0, sql.Length);
            return sql.Append(string.Format("SELECT {0} FROM DUAL", string.Join(",", strCombineSql.ToArray()))).ToString();
        }

        /// <summary>
        /// 根据表定义，组织查询SQL
        /// </summary>
        /// <param name="dwzdm"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private string GetSelectCountSqlWithParam(string tableName, string dwzdm, string period, string areacode)
        {
            // The dwzdm and period arguments are inserted as raw text, so callers pass parameter
            // names, not values. Example: table T, unit column U, period column S and names :D and
            // :S give SELECT COUNT(U) FROM <full name of T>  WHERE S=:S AND U=:D AND  ROWNUM=1, a
            // count of 0 or 1 in Oracle.
            var dwzdmFieldName = GetFieldName_Dwzdm(tableName);
            var sqFieldName = GetFieldName_Sq(tableName);
            return string.Format(SelectCountSQL, AreaManagerFactory.NewInstance().GetFullName(areacode, tableName).ToUpper(),
                " WHERE " + (string.IsNullOrEmpty(sqFieldName) ? string.Empty : sqFieldName + "=" + period + " AND ") + dwzdmFieldName + "=" + dwzdm + " AND " + WhereRowNum,
            dwzdmFieldName);
        }

        /// <summary>
        /// 根据表定义，组织查询SQL
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="decodeSql"></param>
        /// <returns></returns>
        private string GetSelectDecodeSql(string tableName, string decodeSql, string areacode)
        {
            var dwzdmFieldName = GetFieldName_Dwzdm(tableName);
            var sqFieldName = GetFieldName_Sq(tableName);
            // A table without a period column gets SELECT  1  FROM  DUAL, a constant 1 that
            // ignores decodeSql; otherwise decodeSql is selected from the area table for the bound
            // period and unit parameters.
            if (string.IsNullOrEmpty(sqFieldName))
            {
                return string.Format(SelectSQL, " DUAL ",
                    "",
                " 1 ");
            }
            else
            {
                return string.Format(SelectSQL, AreaManagerFactory.NewInstance().GetFullName(areacode, tableName).ToUpper(),
                    " WHERE " + (string.IsNullOrEmpty(sqFieldName) ? string.Empty : sqFieldName + "=" + SqParamName + " AND ") + dwzdmFieldName + "=" + DwzdmParamName + " ",
                decodeSql);
            }
        }

        private void RemoveLastString(StringBuilder sb, string str)
        {
            // Cuts str.Length characters off the end without checking they equal str; a builder
            // shorter than str throws.
            sb.Remove(sb.Length - str.Length, str.Length);
        }
        #endregion
        #region 检查填报
        /// <summary>
        /// 查询表单中所有的表是否为空
        /// </summary>
        /// <param name="dwzdm">单位代码</param>
        /// <param name="period">时期</param>
        /// <param name="context"></param>
        /// <returns>BinaryUnit,Form,Flag</returns>
        private Dictionary<string, bool> GetTableIsNullWithParam(string querySql, string dwzdm, string period, IContext context)
        {
            // Null or empty SQL gives null. Both parameters are bound on every call and only the
            // first row is read; each column maps its name to true when its count is zero or less,
            // false otherwise.
            if (string.IsNullOrEmpty(querySql))
                return null;
            var dicTables = new Dictionary<string, bool>();
            try
            {
                var dao = context.Dao;
                var dw = dao.CreateParameter(this.DwzdmParamName, System.Data.DbType.String, dwzdm);
                var sq = dao.CreateParameter(this.SqParamName, System.Data.DbType.String, period);
                using (var reader = dao.ExecuteReader(querySql, 0, dw, sq))
                {
                    if (reader.Read())
                    {
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            int result = reader[i] == null ? 0 : Convert.ToInt32(reader[i]);
                            string dwzdm_table = reader.GetName(i);
                            if (result > 0)
                            {
                                dicTables.Add(dwzdm_table, false);
                            }
                            else
                            {
                                dicTables.Add(dwzdm_table, true);
                            }
                        }
                    }
                }
                return dicTables;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #region 检查零表
        /// <summary>
        /// 查询表单中所有的表是否为空
        /// </summary>
        /// <param name="dwzdm">单位代码</param>
        /// <param name="period">时期</param>
        /// <returns>Form,Flag 结果集 Flag=1 表示非零表，为0表示零表，没有返回的表示空表</returns>
        private Dictionary<string, int> GetTableIsNullZero(string querySql, string dwzdm, string period)
        {
            // Reads like GetTableIsNullWithParam but keeps each column's integer, returns an empty
            // map for empty SQL, and queries through AppUtils.CurrentContext.Dao instead of a
            // passed context.
            var dicTables = new Dictionary<string, int>();
            if (string.IsNullOrEmpty(querySql))
                return dicTables;
            try
            {
                var dao = AppUtils.CurrentContext.Dao;
                var dw = dao.CreateParameter(this.DwzdmParamName, System.Data.DbType.String, dwzdm);
                var sq = dao.CreateParameter(this.SqParamName, System.Data.DbType.String, period);
                using (var reader = dao.ExecuteReader(querySql, 0, dw, sq))
                {
                    if (reader.Read())
                    {
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            int result = reader[i] == null ? 0 : Convert.ToInt32(reader[i]);
                            string dwzdm_table = reader.GetName(i);
                            dicTables.Add(dwzdm_table, result);
                        }
                    }
                }
                return dicTables;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #region 公共
        /// <summary>
        /// 查询所有表单是否为空
        /// </summary>
        /// <param name="dicTables"></param>
        /// <param name="taskid"></param>
        /// <param name="selectedForms"></param>
        /// <returns></returns>
        private Dictionary<int, string> GetFormIsNull(Dictionary<string, bool> dicTables, int taskid, string area, string[] selectedForms)
        {
            // Forms come from selectedForms or, when that is null, the task's cached list. A form
            // is "空表" when no table of it is known to hold data, and absent tables count neither
            // way. Keys are the area-qualified table codes in upper case, so they must match the
            // query's column names.
            if (dicTables == null || dicTables.Count == 0)
                return null;

            var dicForms = new Dictionary<int, string>();
            var manager = DataDefinitionsManagerFactory.NewInstance();
            if (manager == null)
                return null;
            try
            {
                IEnumerable forms;
                if (selectedForms == null)
                {
                    forms = this.GetFormsInTask(taskid);
                }
                else
                {
                    forms = selectedForms;
                }
                foreach (var strFormId in forms)
                {
                    int form = Convert.ToInt32(strFormId);
                    bool nullFlag = true;
                    var tables = this.GetTablesInForm(form);
                    foreach (var table in tables)
                    {
                        string sAssumeTable = AreaManagerFactory.NewInstance().GetFullName(area, table.Code).ToUpper();
                        if (dicTables.ContainsKey(sAssumeTable))
                        {
                            if (!dicTables[sAssumeTable])
                            {
                                nullFlag = false;
                                break;
                            }
                        }
                    }
                    // A form listed twice is reported once, with its first result.
                    if (!dicForms.ContainsKey(form))
                    {
                        if (nullFlag)
                        {
                            dicForms.Add(form, "空表");
                        }
                    }
                }
                return dicForms;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 查询所有表单是否为空
        /// </summary>
        /// <param name="dicTables"></param>
        /// <param name="taskid"></param>
        /// <param name="selectedForms"></param>
        /// <returns></returns>
        private Dictionary<int, string> GetFormIsNullZero(Dictionary<string, int> dicTables, int taskid, string area, string[] selectedForms)
        {
            // Each form starts as "空表"; a table valued 1 leaves the form out of the result, a 0
            // makes it "零表", an absent table changes nothing. Example: tables valued 0 and absent
            // give "零表", while 0 and 1 omit the form. selectedForms must not be null.
            if (dicTables == null || dicTables.Count == 0)
                return null;

            var dicForms = new Dictionary<int, string>();

            var manager = DataDefinitionsManagerFactory.NewInstance();
            if (manager == null)
                return null;
            try
            {
                foreach (var strFormId in selectedForms)
                {
                    int form = Convert.ToInt32(strFormId);
                    var flag = "空表";
                    bool isNull = false;
                    var tables = this.GetTablesInForm(form);
                    foreach (var table in tables)   //多表
                    {
                        string sAssumeTable = AreaManagerFactory.NewInstance().GetFullName(area, table.Code).ToUpper();
                        if (dicTables.ContainsKey(sAssumeTable))
                        {
                            if (dicTables[sAssumeTable] == 1)
                            {
                                isNull = true;
                                break;
                            }
                            if (dicTables[sAssumeTable] == 0)
                            {
                                flag = "零表";
                            }
                        }
                    }
                    if (!dicForms.ContainsKey(form) && !isNull)
                    {
                        dicForms.Add(form, flag);
                    }
                }
                return dicForms;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #region 获取任务ID取得任务下所有表单ID的列表
        private IList<int> GetFormsInTask(int taskid)
        {
            // Caches form IDs per task under lockHelper, held during the lookup, so concurrent
            // first calls wait instead of querying twice. Callers get the cached list itself, so
            // changing it changes the cache.
            IList<int> result = null;
            lock (lockHelper)
            {
                if (_taskForms.ContainsKey(taskid))
                {
                    result = _taskForms[taskid];
                }
                else
                {
                    List<FormDefine> forms = new List<FormDefine>();
                    result = new List<int>();
                    forms = GetAllFormsInTask(taskid);
                    foreach (var form in forms)
                    {
                        result.Add(form.ID);
                    }
                    _taskForms.Add(taskid, result);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取任务所有表单
        /// </summary>
        /// <param name="taskID"></param>
        /// <returns></returns>
        public List<FormDefine> GetAllFormsInTask(int taskID)
        {
            // Concatenates the forms of the task's groups in group order, skipping groups with no
            // form list; returns null when a factory, the view controller or the group list is
            // missing.
            try
            {
                IViewDefinitionsManager viewManager=ViewDefinitionsManagerFactory.NewInstance();
                IDataDefinitionsManager dataManager = DataDefinitionsManagerFactory.NewInstance();
                if (viewManager == null || dataManager == null)
                {
                    return null;
                }
                var runViewControl = viewManager.GetRuntimeViewController();
                if (runViewControl == null)
                {
                    return null;
                }
              
                var forms = new List<FormDefine>();
                //浏览所有分组
                IList<FormGroup> groups = runViewControl.GetAllFormGroupsInTask(taskID);
                if (groups == null)
                {
                    return null;
                }
                for (int i = 0; i < groups.Count; i++)
                {
                    FormGroup group = groups[i];
                    IList<FormDefine> form = runViewControl.GetAllFormsInGroup(group.ID);
                    if (form != null)
                    {
                        forms.AddRange(form);
                    }
                }
                return forms;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #region 获取表单ID取得表单下所有表ID的列表
        private List<TableDefine> GetTablesInForm(int form)
        {
            // Caches table definitions per form under lockHelper and hands out the cached list; a
            // missing manager returns null without caching anything.
            List<TableDefine> result = null;
            lock (lockHelper)
            {
                if (_formTables.ContainsKey(form))
                {
                    result = _formTables[form];
                }
                else
                {
                    var manager = DataDefinitionsManagerFactory.NewInstance();
                    if (manager == null)
                        return null;

                    var runcontrol = manager.GetRuntimeController();
                    result = runcontrol.QueryTableDefineByForm(form).ToList();
                    _formTables.Add(form, result);
                }
            }
            return result;
        }
        #endregion
        #endregion
        #endregion
        #region 未用方法
        public Dictionary<int, bool> QueryFormIsEmpty(int taskid, string dwzdm, string period, string areacode)
        {
            // Checks every table of the task for one unit and period with a single combined query,
            // then folds per-table flags into per-form flags through GetFormIsNull; null when the
            // task has no tables.
            IDataDefinitionsRuntimeController runcontrol = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            var formTables = runcontrol.QueryAllTableDefineByTask(taskid);

            Dictionary<int, bool> dicTableZeroFlag = QueryTableIsEmpty(formTables, dwzdm, period, areacode);
             if (dicTableZeroFlag == null)
                return null;
             Dictionary<int, bool> result= GetFormIsNull(dicTableZeroFlag, taskid);
            return result;
        }
        /// <summary>
        /// 查询表是否为空
        /// </summary>
        /// <param name="tableDefines"></param>
        /// <param name="dwzdm"></param>
        /// <returns></returns>
        public Dictionary<int, bool> QueryTableIsEmpty(IEnumerable<TableDefine> tableDefines, string dwzdm, string period, string areaCode)
        {
            // Returns table ID → true when the table has no row for the unit and period, or null
            // when there are no tables to check.
            string sql = GetCombineSelectCountSql(tableDefines, dwzdm, period, areaCode);
            if (string.IsNullOrEmpty(sql))
                return null;
            var dicTables= this.GetTableIsNull(sql);
            return dicTables;
        }
        #endregion
        #endregion
    }
}
