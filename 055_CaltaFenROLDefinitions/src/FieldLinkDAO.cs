/*
 * Keeps cross-task field links in the SYS_FieldMapping table, and pages through field definitions
 * bound to forms and tasks. Construction makes sure the two sequences and the table exist before
 * anything else runs. Each mapping row stores one field of one task in its FMP_CUR* columns, and
 * rows that share FMP_LINKGROUPID are linked. InsertFieldLink, the update methods and the deletes
 * maintain these groups; the GetFieldLinks* methods read them back and pair every current-task row
 * of a group with its target-task row. All SQL is built as text, with Oracle-style ROWNUM paging
 * for the field lists, and runs through RolContext.Dao at call time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.Library.DAO;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// The paging methods share one contract. A recordCount of 0 asks for a fresh count, and any
    /// nonzero value passed back in is reused as it stands. Page numbers start at 1, and pageCount
    /// is the record count divided by the page size, rounded up.
    /// </summary>
    public class FieldLinkDAO : IFieldLinkDAO
    {

        /// <summary>
        /// Queries resolve this property each time they run, so assigning a context after
        /// construction redirects every later call. It does not redo the schema setup the
        /// constructor has already done.
        /// </summary>
        public IContext RolContext
        {
            // Assigning null brings back the AppUtils.CurrentContext fallback below.
            set { rolContext = value; }
            get
            {
                // While the constructor runs, the backing field is still null, so setup always
                // goes through AppUtils.CurrentContext.
                if (rolContext != null)
                    return rolContext;
                else
                    return AppUtils.CurrentContext;
            }
        }

        /// <summary>
        /// A new DatabaseHelper is built on every access from the context current at that moment.
        /// It supplies the parameter token used in the WHERE clauses and the next-value SQL for
        /// sequences.
        /// </summary>
        private DatabaseHelper Helper
        {
            get
            {
                return new DatabaseHelper(RolContext);
            }
        }

        /// <summary>
        /// Passed to ParamTableProvider to resolve the real names of the field, form, data region,
        /// data link, task and task-form tables. It is also handed to the TaskDAO and FormDAO built
        /// in the constructor.
        /// </summary>
        private ParamType parmType;
        private ITaskDAO taskDAO = null;
        private IFormDAO formDAO = null;
        private CaltaFen.Nep.IContext rolContext;

        /// <summary>
        /// Schema setup comes before the sub-DAOs are built: first both sequences, then the table,
        /// and the table only if ExistsTable reports it missing.
        /// </summary>
        public FieldLinkDAO(ParamType parmType)
        {
            IDao dao = RolContext.Dao;
            this.parmType = parmType;
            // SEQ_FIELDMAPPING supplies row IDs and SEQ_FIELDMAPPINGGROUP supplies link group IDs.
            // Both must exist before InsertFieldLink draws from them.
            CreateSEQ("SEQ_FIELDMAPPING");
            CreateSEQ("SEQ_FIELDMAPPINGGROUP");
            if (!dao.ExistsTable(this.GetTableName()))
            {
                CreateFieldMappingTable();
            }

            taskDAO = new TaskDAO(parmType);
            formDAO = new FormDAO(parmType);

        }


        /// <summary>
        /// Creates the named sequence only when DboManager does not find it. The sequence is owned
        /// by the current DAO user, starts at 10000, steps by 1 and has a minimum of 1, so the
        /// first ID or group ID handed out is 10000. An existing sequence is left as it is,
        /// whatever its settings.
        /// </summary>
        private void CreateSEQ(string SEQName)
        {
            if (!DboManager.ObjectExsist(SEQName, DataBaseObjectType.Seq))
            {
                SequenceDescribe seq = new SequenceDescribe();
                seq.Name = SEQName;
                seq.Minvalue = "1";
                seq.Owner = RolContext.Dao.UserId;
                seq.StartWith = "10000";
                seq.IncrementBy = "1";
                DboManager.CreateSequence(seq);
            }
        }

        /// <summary>
        /// Builds the column set for SYS_FieldMapping, creates the table, then adds a primary key
        /// made from the columns flagged IsKey. The early return repeats the constructor's
        /// ExistsTable check, so a call against an existing table does nothing.
        /// </summary>
        private void CreateFieldMappingTable()
        {
            IDao dao = RolContext.Dao;
            if (dao.ExistsTable(this.GetTableName()))
            {
                return;
            }

            // Keyed by database column name, so a repeated ColumnDbName would make Add throw
            // ArgumentException.
            Dictionary<string, FieldItem> FieldSet = new Dictionary<string, FieldItem>();

            // ID is the only column flagged IsKey, and it is not nullable. InsertFieldLink fills
            // it from SEQ_FIELDMAPPING.
            FieldItem elemField1 = new FieldItem();
            elemField1.ColumnDbName = "ID";
            elemField1.ColumnName = "主键ID";
            elemField1.DbDataType = DataType.Int32;
            elemField1.ColumnSize = 2;
            elemField1.NumericPrecision = 0;
            elemField1.NumericScale = 0;
            elemField1.AllowDBNull = false;
            elemField1.IsKey = true;

            FieldSet.Add(elemField1.ColumnDbName, elemField1);

            FieldItem elemField2 = new FieldItem();
            // The FMP_CUR* columns hold the row's own task, table, field and form. GetFieldMap
            // looks up target fields through these same columns, passing the target's codes.
            elemField2.ColumnDbName = "FMP_CURTASKCODE";
            elemField2.ColumnName = "当前任务CODE";
            elemField2.DbDataType = DataType.String;

            elemField2.ColumnSize = 20;
            elemField2.NumericPrecision = 0;
            elemField2.NumericScale = 0;
            elemField2.AllowDBNull = true;
            elemField2.IsKey = false;
            FieldSet.Add(elemField2.ColumnDbName, elemField2);


            FieldItem elemField201 = new FieldItem();
            elemField201.ColumnDbName = "FMP_CURTABLECODE";
            elemField201.ColumnName = "当前指标所属存储表CODE";
            elemField201.DbDataType = DataType.String;
            elemField201.ColumnSize = 20;
            elemField201.NumericPrecision = 0;
            elemField201.NumericScale = 0;
            elemField201.AllowDBNull = true;
            elemField201.IsKey = false;
            FieldSet.Add(elemField201.ColumnDbName, elemField201);

            FieldItem elemField3 = new FieldItem();
            // The field code columns are 4000 wide, while the other code columns are 20.
            // GetFieldLinksByTaskAndFormulaExp matches whole formula expressions against
            // FMP_CURFIELDCODE.
            elemField3.ColumnDbName = "FMP_CURFIELDCODE";
            elemField3.ColumnName = "当前指标";
            elemField3.DbDataType = DataType.String;
            elemField3.ColumnSize = 4000;
            elemField3.NumericPrecision = 0;
            elemField3.NumericScale = 0;
            elemField3.AllowDBNull = true;
            elemField3.IsKey = false;

            FieldSet.Add(elemField3.ColumnDbName, elemField3);

            FieldItem elemField4 = new FieldItem();
            elemField4.ColumnDbName = "FMP_CURFORMCODE";
            elemField4.ColumnName = "当前指标所属表单";
            elemField4.DbDataType = DataType.String;
            elemField4.ColumnSize = 20;
            elemField4.NumericPrecision = 0;
            elemField4.NumericScale = 0;
            elemField4.AllowDBNull = true;
            elemField4.IsKey = false;

            FieldSet.Add(elemField4.ColumnDbName, elemField4);

            FieldItem elemField5 = new FieldItem();
            elemField5.ColumnDbName = "FMP_TARTASKCODE";
            elemField5.ColumnName = "目标任务";
            elemField5.DbDataType = DataType.String;
            elemField5.ColumnSize = 20;
            elemField5.NumericPrecision = 0;
            elemField5.NumericScale = 0;
            elemField5.AllowDBNull = true;
            elemField5.IsKey = false;

            FieldSet.Add(elemField5.ColumnDbName, elemField5);

            FieldItem elemField501 = new FieldItem();
            elemField501.ColumnDbName = "FMP_TARTABLECODE";
            elemField501.ColumnName = "目标存储表";
            elemField501.DbDataType = DataType.String;
            elemField501.ColumnSize = 20;
            elemField501.NumericPrecision = 0;
            elemField501.NumericScale = 0;
            elemField501.AllowDBNull = true;
            elemField501.IsKey = false;
            FieldSet.Add(elemField501.ColumnDbName, elemField501);

            FieldItem elemField6 = new FieldItem();
            elemField6.ColumnDbName = "FMP_TARFIELDCODE";
            elemField6.ColumnName = "目标指标";
            elemField6.DbDataType = DataType.String;
            elemField6.ColumnSize = 4000;
            elemField6.NumericPrecision = 0;
            elemField6.NumericScale = 0;
            elemField6.AllowDBNull = true;
            elemField6.IsKey = false;

            FieldSet.Add(elemField6.ColumnDbName, elemField6);

            FieldItem elemField7 = new FieldItem();
            elemField7.ColumnDbName = "FMP_TARFORMCODE";
            elemField7.ColumnName = "目标表单";
            elemField7.DbDataType = DataType.String;
            elemField7.ColumnSize = 20;
            elemField7.NumericPrecision = 0;
            elemField7.NumericScale = 0;
            elemField7.AllowDBNull = true;
            elemField7.IsKey = false;
            FieldSet.Add(elemField7.ColumnDbName, elemField7);

            FieldItem elemField8 = new FieldItem();
            elemField8.ColumnDbName = "FMP_MAPSTRATEGY";
            elemField8.ColumnName = "指标匹配的方式";
            elemField8.DbDataType = DataType.Int32;
            elemField8.ColumnSize = 2;
            elemField8.NumericPrecision = 0;
            elemField8.NumericScale = 0;
            elemField8.AllowDBNull = true;
            elemField8.IsKey = false;
            FieldSet.Add(elemField8.ColumnDbName, elemField8);

            FieldItem elemField9 = new FieldItem();
            // Not nullable, so every row belongs to a link group; rows that share a group ID are
            // linked to each other. Group IDs come from SEQ_FIELDMAPPINGGROUP, and
            // GetFieldMapBySQLString ignores rows whose group reads as 0.
            elemField9.ColumnDbName = "FMP_LINKGROUPID";
            elemField9.ColumnName = "映射元素分组ID";
            elemField9.DbDataType = DataType.Int32;
            elemField9.ColumnSize = 2;
            elemField9.NumericPrecision = 0;
            elemField9.NumericScale = 0;
            elemField9.AllowDBNull = false;
            elemField9.IsKey = false;

            FieldSet.Add(elemField9.ColumnDbName, elemField9);
            // The table is created first, because the key constraint below is added to an existing
            // table.
            DboManager.CreateTable(this.GetTableName(), FieldSet);


            TableDescribe table = new TableDescribe();
            table.Name = this.GetTableName();
            String columns = "";
            // Collects the names of the IsKey columns, each followed by a comma. With only ID
            // flagged, columns becomes "ID," and TrimEnd turns it into "ID".
            foreach (var pair in FieldSet)
            {
                if (pair.Value.IsKey)
                {
                    columns += pair.Value.ColumnDbName + ",";
                }

            }
            // The constraint step is skipped when no column is flagged as a key.
            if (!string.IsNullOrEmpty(columns))
            {
                DboManager.AddConstraint(this.GetTableName(), ConstraintType.PrimaryKey, table, columns.TrimEnd(','));
            }
        }

        /// <summary>
        /// Every statement here takes the table name from this method except the link-group
        /// subquery in GetFieldMapInCurTaskAndTarTaskSql, which names SYS_FieldMapping directly.
        /// </summary>
        private string GetTableName()
        {
            return "SYS_FieldMapping";
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example,
        /// it's becomes it''s. Null passes through, and string.Format then writes it as empty text.
        /// Percent signs and underscores are left alone, so inside LIKE patterns they still act as
        /// wildcards.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Advances the named sequence by one and returns the new value. It selects the helper's
        /// next-value expression from dual. Each call uses up a value even if the row is never
        /// inserted.
        /// </summary>
        private int GetSeqValueForNext(string SEQName)
        {
            IDao aSession = RolContext.Dao;
            // The sequence name goes into the SQL through the helper, not as a bound parameter.
            string queryStr = String.Format("select {0} from {1}", Helper.GetNextSequenceValueSqlBySeqName(SEQName), "dual");
            return Convert.ToInt32(aSession.ExecuteScalar(queryStr));
        }
        /// <summary>
        /// Counts all rows of the given table. The name is put into the SQL as it is.
        /// </summary>
        private int GetRecordCount(string tableName)
        {
            int recordCount = 0;
            string queryCountStr = string.Format("select count(*) from {0}", tableName);
            IDao aSession = RolContext.Dao;
            object objCount = aSession.ExecuteScalar(queryCountStr);
            recordCount = Convert.ToInt32(objCount);
            return recordCount;
        }

        /// <summary>
        /// Inserts the links one at a time in list order, and each call sees the rows written by
        /// the earlier ones. So the order of the list can change which group a later link joins, or
        /// whether a group gets split.
        /// </summary>
        public void InsertFieldLinks(IList<FieldLinkDefine> fieldLinks)
        {
            foreach (var fieldLink in fieldLinks)
            {
                InsertFieldLink(fieldLink);
            }
        }
        /// <summary>
        /// Finds the mapping row whose own task, table and field match, reading through the
        /// FMP_CUR* columns for both current and target lookups. It returns the first row the
        /// reader yields, or null when none matches.
        /// </summary>
        private FieldMapDTO GetFieldMap(String tableCode, String fieldCode, String taskCode)
        {
            StringBuilder queryStr = new StringBuilder();
            queryStr.AppendFormat(" select {0} from ", FieldMappingDAOManager.GetFieldMapSqlStrOfInsert(false, null));
            queryStr.Append(this.GetTableName());
            queryStr.Append(" where ");
            // Each condition names its parameter after its column, so the three parameters built
            // below must keep exactly these names.
            queryStr.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, "FMP_CURTABLECODE").Append(" and ");
            queryStr.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, "FMP_CURFIELDCODE").Append(" and ");
            queryStr.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, "FMP_CURTASKCODE");

            IDao aSession = RolContext.Dao;

            IDaParameter[] paras ={ aSession.CreateParameter("FMP_CURTABLECODE", DbType.String, tableCode),
                                    aSession.CreateParameter("FMP_CURFIELDCODE", DbType.String, fieldCode),
                                    aSession.CreateParameter("FMP_CURTASKCODE", DbType.String, taskCode)  };
            FieldMapDTO fieldMap = null;
            using (IDataReader reader = aSession.ExecuteReader(queryStr.ToString(), paras))
            {
                while (reader.Read())
                {
                    fieldMap = new FieldMapDTO();
                    FieldMappingDAOManager.DataReader2FieldMapDTO(reader, ref fieldMap);
                    // Returning inside the loop stops at the first row, and the using block still
                    // disposes the reader.
                    return fieldMap;
                }
            }
            return fieldMap;
        }
        /// <summary>
        /// Loads every row of one link group across all tasks. The result is an empty list, not
        /// null, when the group has no rows.
        /// </summary>
        private List<FieldMapDTO> GetFieldMapByLinkGroup(int linkGroupId)
        {
            StringBuilder queryStr = new StringBuilder();
            queryStr.AppendFormat(" select {0} from ", FieldMappingDAOManager.GetFieldMapSqlStrOfInsert(false, null));
            queryStr.Append(this.GetTableName());
            queryStr.Append(" where ");
            queryStr.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, "FMP_LINKGROUPID");

            IDao aSession = RolContext.Dao;

            IDaParameter[] paras ={ aSession.CreateParameter("FMP_LINKGROUPID", DbType.Int32, linkGroupId) };
            List<FieldMapDTO> fieldMaps = new List<FieldMapDTO>();
            using (IDataReader reader = aSession.ExecuteReader(queryStr.ToString(), paras))
            {

                while (reader.Read())
                {
                    FieldMapDTO fieldMap = new FieldMapDTO();
                    FieldMappingDAOManager.DataReader2FieldMapDTO(reader, ref fieldMap);
                    fieldMaps.Add(fieldMap);
                }
            }
            return fieldMaps;
        }

        /// <summary>
        /// Counts the rows whose current table and field match the link and whose FMP_TARTASKCODE
        /// equals the link's target task, and returns true for any count above zero. A null scalar
        /// counts as no match.
        /// </summary>
        public bool FieldLinkExists(FieldLinkDefine fieldLink)
        {
            bool exists = false;
            StringBuilder queryStr = new StringBuilder();
            queryStr.Append(" select count(*) from ");
            queryStr.Append(this.GetTableName());
            queryStr.Append(" where ");
            queryStr.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, "FMP_CURTABLECODE").Append(" and ");
            queryStr.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, "FMP_CURFIELDCODE").Append(" and ");
            queryStr.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, "FMP_TARTASKCODE");

            IDao aSession = RolContext.Dao;

            IDaParameter[] paras ={ aSession.CreateParameter("FMP_CURTABLECODE", DbType.String, fieldLink.CurTableCode),
                                    aSession.CreateParameter("FMP_CURFIELDCODE", DbType.String, fieldLink.CurFieldCode),
                                    aSession.CreateParameter("FMP_TARTASKCODE", DbType.String, fieldLink.TarTaskCode)};
            Object objcount = aSession.ExecuteScalar(queryStr.ToString(), paras);
            if (objcount != null)
            {
                exists = Convert.ToInt32(objcount) > 0;
            }
            return exists;
        }


        /// <summary>
        /// Returns one page of the field definitions whose ID appears as a data-link expression in
        /// a data region of the form, sorted by field code. GetAllFieldsInFormRecordCount supplies
        /// the totals for the same set of link expressions.
        /// </summary>
        public List<FieldDefine> GetAllFieldsInForm(int formId, int pageSize, int curPageIndex, int curRecordIndex)
        {
            string fieldTable = ParamTableProvider.GetTableName(ParamTableType.Field, parmType);
            string dataRegionTable = ParamTableProvider.GetTableName(ParamTableType.DataRegion, parmType);
            string dataLinkTable = ParamTableProvider.GetTableName(ParamTableType.DataLink, parmType);

            string subStr = "";

            // Picks the digit filter on the link expression by database type. The Oracle form,
            // REGEXP_INSTR for a non-digit at most 0, keeps only expressions that contain no
            // non-digit character: plain numbers that can be compared with fd_id.
            switch (RolContext.Dao.DatabaseType)
            {
                case DatabaseType.SqlServer:
                    subStr = " t1.dl_linkexpression regexp '[0-9]' <> 0 ";
                    break;
                case DatabaseType.Oracle:
                    subStr = "REGEXP_INSTR(t1.dl_linkexpression, '[^[:digit:]]') <= 0";
                    break;
            }

            // The form ID is formatted straight into the SQL; as an int, it cannot carry quote
            // characters.
            string linkExpressionStr = string.Format("  select t1.dl_linkexpression from {0} t1  " +
                " where {3} and t1.dl_dataregionid in  " +
                "  (select t2.dr_id from {1} t2 where t2.dr_formid = {2}) ", dataLinkTable, dataRegionTable, formId, subStr);
            string queryCountStr = string.Format("select count(*) from ({0}) ", linkExpressionStr);
            IDao aSession = RolContext.Dao;
            // Rows RNumUp through RNumDown are returned, with both ends included. For example,
            // pageSize 20 and page 3 give rows 41 to 60.
            int RNumUp = pageSize * (curPageIndex - 1) + 1;//包括这个值,记录起始号
            int RNumDown = RNumUp + pageSize - 1;          //上界
            // A nonzero curRecordIndex resumes right after that record, and the page still ends at
            // its normal end. For example, curRecordIndex 45, page 3 and size 20 give rows 46 to
            // 60.
            if (curRecordIndex != 0) //是否已从当前查询位置开始进行翻页
            {
                RNumUp = curRecordIndex + 1;
                RNumDown = curPageIndex * pageSize;
            }

            // ROWNUM paging in three layers. The innermost query sorts the matching field rows by
            // fd_code. The next layer caps ROWNUM at RNumDown and names the number LINENUM. The
            // outer layer keeps LINENUM from RNumUp upward. ROWNUM can only cap from above, which
            // is why the lower bound needs the extra layer.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" SELECT {0} FROM ", FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
            sb.Append(" ( ");
            sb.Append(" SELECT RID,keyid FROM ");
            sb.Append(" ( ");
            sb.Append(" SELECT R.RID, ROWNUM LINENUM,keyid FROM  ");
            sb.Append(" ( ");
            sb.Append(" SELECT ROWID RID, t.fd_id keyid FROM ").Append(fieldTable).Append(" t ")
              .Append(" WHERE ").Append(" t.fd_id ").Append(" IN ");
            sb.Append(" ( ");
            sb.Append(linkExpressionStr);
            sb.Append(" ) ").Append(" order by t.fd_code ");
            sb.Append(" ) ");
            sb.AppendFormat(" R WHERE ROWNUM <= {0} ", RNumDown);
            sb.Append(" ) ");
            sb.AppendFormat(" WHERE LINENUM >= {0} ", RNumUp);
            sb.Append(" ) ");
            // The page's keyid values are joined back to the field table to fetch the full column
            // list that the outer select names.
            sb.Append(" To1 ").Append(",").Append(fieldTable).Append(" To2 ");
            sb.Append(" WHERE To1.keyid=To2.fd_id ");

            // The reader is disposed in finally, so it is closed both on return and when reading
            // or mapping throws.
            IDataReader reader = aSession.ExecuteReader(sb.ToString());
            try
            {
                List<FieldDefine> fieldDefs = new List<FieldDefine>();
                while (reader.Read())
                {
                    FieldDefine fieldDef = new FieldDefine();
                    FieldDefineDaoHelper.DataReader2Field(reader, ref fieldDef);
                    fieldDefs.Add(fieldDef);
                }
                return fieldDefs;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
            }
        }

        /// <summary>
        /// Counts the form's digit-only link expressions and works out the page count. It counts
        /// data-link rows, not joined field rows.
        /// </summary>
        public void GetAllFieldsInFormRecordCount(int formId, int pageSize, ref int recordCount, ref int pageCount)
        {
            ParamTableProvider.GetTableName(ParamTableType.Field, parmType);
            string dataRegionTable = ParamTableProvider.GetTableName(ParamTableType.DataRegion, parmType);
            string dataLinkTable = ParamTableProvider.GetTableName(ParamTableType.DataLink, parmType);

            string subStr = "";

            switch (RolContext.Dao.DatabaseType)
            {
                case DatabaseType.SqlServer:
                    subStr = " t1.dl_linkexpression regexp '[0-9]' <> 0 ";
                    break;
                case DatabaseType.Oracle:
                    subStr = "REGEXP_INSTR(t1.dl_linkexpression, '[^[:digit:]]') <= 0";
                    break;
            }

            string linkExpressionStr = string.Format("  select t1.dl_linkexpression from {0} t1  " +
                " where {3} and t1.dl_dataregionid in  " +
                "  (select t2.dr_id from {1} t2 where t2.dr_formid = {2}) ", dataLinkTable, dataRegionTable, formId, subStr);
            string queryCountStr = string.Format("select count(*) from ({0}) ", linkExpressionStr);
            IDao aSession = RolContext.Dao;
            // A caller passes back the nonzero count from an earlier call to skip this query; only
            // 0 triggers it.
            if (recordCount == 0) //第一次查询时取记录总数
            {
                Object objCount = aSession.ExecuteScalar(queryCountStr);
                recordCount = Convert.ToInt32(objCount);
            }
            // Ceiling division. For example, 45 records at 20 per page give 45 % 20 = 5, so 45 /
            // 20 + 1 = 3 pages, while 40 records give exactly 2. A pageSize of 0 makes the modulo
            // throw DivideByZeroException.
            if (recordCount % pageSize > 0)
                pageCount = recordCount / pageSize + 1;
            else
                pageCount = recordCount / pageSize;
        }


        /// <summary>
        /// Finds the fields of one form whose code or title contains searchKey. Each row also
        /// carries the form's fm_code after the field columns.
        /// </summary>
        public IList<FieldDefine> QueryFieldsInForm(int formID, string searchKey)
        {
            IList<FieldDefine> fields = new List<FieldDefine>();

            string fieldTable = ParamTableProvider.GetTableName(ParamTableType.Field, parmType);
            string dataRegionTable = ParamTableProvider.GetTableName(ParamTableType.DataRegion, parmType);
            string dataLinkTable = ParamTableProvider.GetTableName(ParamTableType.DataLink, parmType);
            string formTable = ParamTableProvider.GetTableName(ParamTableType.Form, parmType);
            string subStr = "";

            switch (RolContext.Dao.DatabaseType)
            {
                case DatabaseType.SqlServer:
                    subStr = " t1.dl_linkexpression regexp '[0-9]' <> 0 ";
                    break;
                case DatabaseType.Oracle:
                    subStr = "REGEXP_INSTR(t1.dl_linkexpression, '[^[:digit:]]') <= 0";
                    break;
            }


            // formID fills two places: the data-region filter and the form row that supplies
            // fm_code. Fields join on fd_id against the link expression, which is why the digit
            // filter in {7} matters. A null or empty searchKey becomes '%%', which matches any
            // non-null code or title.
            string strsql = string.Format(@"
             SELECT {6},fm_code
                  FROM {0} t,
                   (select t1.dl_linkexpression,fm_code
                          from {1} t1,
                               (select t2.dr_id, fm1.fm_code
                                  from {2} t2, {3} fm1
                                 where t2.dr_formid = {4}
                                   and fm1.fm_id = {4}) dre
                         where {7}
                           and t1.dl_dataregionid = dre.dr_id) r
                 where t.fd_id =r.dl_linkexpression and ( t.fd_code like '%{5}%' or t.fd_title like '%{5}%')

            ", fieldTable, dataLinkTable, dataRegionTable, formTable, formID, EscapeSqlText(searchKey),
                FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, null), subStr);

            IDao aSession = RolContext.Dao;

            using (IDataReader reader = aSession.ExecuteReader(strsql))
            {
                while (reader.Read())
                {
                    FieldDefine field = new FieldDefine();
                    FieldDefineDaoHelper.DataReader2Field(reader, ref field);
                    fields.Add(field);
                }

                return fields;
            }
        }


        /// <summary>
        /// Runs the same search over every form linked to the task through the task-form group and
        /// form-link tables, and groups the results by form ID.
        /// </summary>
        public IDictionary<int, IList<FieldDefine>> QueryFieldsInTask(int taskID, string searchKey)
        {
            Dictionary<int, IList<FieldDefine>> resultDic = new Dictionary<int, IList<FieldDefine>>();

            string fieldTable = ParamTableProvider.GetTableName(ParamTableType.Field, parmType);
            string dataRegionTable = ParamTableProvider.GetTableName(ParamTableType.DataRegion, parmType);
            string dataLinkTable = ParamTableProvider.GetTableName(ParamTableType.DataLink, parmType);
            string formTable = ParamTableProvider.GetTableName(ParamTableType.Form, parmType);
            string taskFormTable = ParamTableProvider.GetTableName(ParamTableType.TaskFormGroup, parmType);
            string taskFormLinkTable = ParamTableProvider.GetTableName(ParamTableType.TaskFormLink, parmType);
            string subStr = "";

            switch (RolContext.Dao.DatabaseType)
            {
                case DatabaseType.SqlServer:
                    subStr = " t1.dl_linkexpression regexp '[0-9]' <> 0 ";
                    break;
                case DatabaseType.Oracle:
                    subStr = "REGEXP_INSTR(t1.dl_linkexpression, '[^[:digit:]]') <= 0";
                    break;
            }


            string strsql = string.Format(@"
             SELECT {6},fm_code,fm_id FM_FORMID
                  FROM {0} t,
                   (select t1.dl_linkexpression,fm_code, fm_id
                          from {1} t1,
                               (select t2.dr_id, fm1.fm_code, fm1.fm_id
                                  from {2} t2, {3} fm1
                                 where t2.dr_formid = fm1.fm_id
                                   and  fm1.fm_id 
                                       in (
                                            select fgl.gl_formid
                                              from {7} fmgp
                                             inner join {8} fgl on fmgp.fmgp_id = fgl.gl_groupid
                                             where fmgp.fmgp_taskid = {4}                
                                          )
                                ) dre
                         where {9}
                           and t1.dl_dataregionid = dre.dr_id) r
                 where t.fd_id =r.dl_linkexpression and ( t.fd_code like '%{5}%' or t.fd_title like '%{5}%')

            ", fieldTable, dataLinkTable, dataRegionTable, formTable, taskID, EscapeSqlText(searchKey),
                FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, null),
                taskFormTable, taskFormLinkTable, subStr);

            IDao aSession = RolContext.Dao;

            using (IDataReader reader = aSession.ExecuteReader(strsql))
            {
                while (reader.Read())
                {
                    FieldDefine field = new FieldDefine();
                    FieldDefineDaoHelper.DataReader2Field(reader, ref field);
                    IList<FieldDefine> fds = null;
                    // FM_FORMID is the alias the query gives to fm_id; renaming it there breaks
                    // this lookup.
                    Int32 formId = Convert.ToInt32(reader["FM_FORMID"]);

                    // Rows are appended to their form's list in reader order. A form with no
                    // matching fields gets no entry.
                    if (resultDic.TryGetValue(formId, out fds))
                    {
                        IList<FieldDefine> fdsList = resultDic[formId];
                        fdsList.Add(field);
                        resultDic[formId] = fdsList;
                    }
                    else
                    {
                        fds = new List<FieldDefine>();
                        fds.Add(field);
                        resultDic[formId] = fds;
                    }

                }
                return resultDic;
            }
        }


        /// <summary>
        /// Pages through the fields bound to any form of the task. It counts only when recordCount
        /// is 0, works out pageCount by rounding up, and fetches rows RNumUp through RNumDown with
        /// no resume index.
        /// </summary>
        public List<FieldDefine> GetFieldsByTask(int taskID, int pageSize, int curPageIndex, ref int recordCount, ref int pageCount)
        {
            string fieldTable = ParamTableProvider.GetTableName(ParamTableType.Field, parmType);
            string dataRegionTable = ParamTableProvider.GetTableName(ParamTableType.DataRegion, parmType);
            string dataLinkTable = ParamTableProvider.GetTableName(ParamTableType.DataLink, parmType);
            string formTable = ParamTableProvider.GetTableName(ParamTableType.Form, parmType);
            string taskFormTable = ParamTableProvider.GetTableName(ParamTableType.TaskFormGroup, parmType);
            string taskFormLinkTable = ParamTableProvider.GetTableName(ParamTableType.TaskFormLink, parmType);
            string subStr = "";

            switch (RolContext.Dao.DatabaseType)
            {
                case DatabaseType.SqlServer:
                    subStr = " t1.dl_linkexpression regexp '[0-9]' <> 0 ";
                    break;
                case DatabaseType.Oracle:
                    subStr = "REGEXP_INSTR(t1.dl_linkexpression, '[^[:digit:]]') <= 0";
                    break;
            }

            // The task's forms are the gl_formid values of the form-link rows whose group has
            // fmgp_taskid equal to taskID. That set feeds the data regions, then the data links.
            string linkExpressionStr = string.Format("  select t1.dl_linkexpression from {0} t1  " +
                " where {6} and t1.dl_dataregionid in  " +
                "  (select t2.dr_id from {1} t2 where t2.dr_formid in \r\n  ( select fm.fm_id from {3} fm \r\n" +
            "              where  fm.fm_id in (\r\n" +
            "              select fgl.gl_formid\r\n" +
            "                from {4} fmgp\r\n" +
            "               inner join {5} fgl on fmgp.fmgp_id = fgl.gl_groupid\r\n" +
            "               where fmgp.fmgp_taskid = {2}                \r\n" +
            "              )\r\n" +
            "  )) ", dataLinkTable, dataRegionTable, taskID, formTable, taskFormTable, taskFormLinkTable, subStr);
            string queryCountStr = string.Format("select count(*) from ({0}) ", linkExpressionStr);
            IDao aSession = RolContext.Dao;
            if (recordCount == 0) //第一次查询时取记录总数
            {
                Object objCount = aSession.ExecuteScalar(queryCountStr);
                recordCount = Convert.ToInt32(objCount);
            }
            int RNumUp = pageSize * (curPageIndex - 1) + 1;//包括这个值,记录起始号
            int RNumDown = RNumUp + pageSize - 1;          //上界
            if (recordCount % pageSize > 0)
                pageCount = recordCount / pageSize + 1;
            else
                pageCount = recordCount / pageSize;

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" SELECT {0} FROM ", FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
            sb.Append(" ( ");
            // This variant pages on ROWIDs and joins back with To1.RID = To2.ROWID. Its inner
            // select has no ORDER BY, so which rows land on a page follows the order the database
            // returns them in.
            sb.Append(" SELECT RID FROM ");
            sb.Append(" ( ");
            sb.Append(" SELECT R.RID, ROWNUM LINENUM FROM  ");
            sb.Append(" ( ");
            sb.Append(" SELECT ROWID RID FROM ").Append(fieldTable).Append(" t ")
              .Append(" WHERE ").Append(" t.fd_id ").Append(" IN ");
            sb.Append(" ( ");
            sb.Append(linkExpressionStr);
            sb.Append(" ) ");
            sb.Append(" ) ");
            sb.AppendFormat(" R WHERE ROWNUM <= {0} ", RNumDown);
            sb.Append(" ) ");
            sb.AppendFormat(" WHERE LINENUM >= {0} ", RNumUp);
            sb.Append(" ) ");
            sb.Append(" To1 ").Append(",").Append(fieldTable).Append(" To2 ");
            sb.Append(" WHERE To1.RID=To2.ROWID ");

            IDataReader reader = aSession.ExecuteReader(sb.ToString());
            try
            {
                List<FieldDefine> fieldDefs = new List<FieldDefine>();
                while (reader.Read())
                {
                    FieldDefine fieldDef = new FieldDefine();
                    FieldDefineDaoHelper.DataReader2Field(reader, ref fieldDef);
                    fieldDefs.Add(fieldDef);
                }
                return fieldDefs;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
            }
        }
        /// <summary>
        /// Calls GetFieldsByTask once per task with the same page settings, keyed by task ID; a
        /// repeated ID keeps the later result. recordCount and pageCount pass by ref through every
        /// call, so once the first task sets a nonzero count, later tasks skip their count query
        /// and keep that count.
        /// </summary>
        public Dictionary<int, List<FieldDefine>> GetFieldsByTaskList(List<int> taskIds, int pageSize, int curPageIndex, ref int recordCount, ref int pageCount)
        {
            Dictionary<int, List<FieldDefine>> dict = new Dictionary<int, List<FieldDefine>>();
            foreach (int taskId in taskIds)
            {
                List<FieldDefine> def = GetFieldsByTask(taskId, pageSize, curPageIndex, ref recordCount, ref pageCount);
                dict[taskId] = def;

            }
            return dict;
        }

        /// <summary>
        /// Wraps any query in the same ROWNUM paging and returns the SQL text for one page; it also
        /// sets pageCount from the recordCount passed in. sqlCondition must select a ROWID aliased
        /// RID, because the outer layers select R.RID and join it to TableName's ROWID. The page
        /// carries all of TableName's columns.
        /// </summary>
        private string GetPaggingSql(string TableName, string sqlCondition, int pageSize, int curPageIndex, ref int recordCount, ref int pageCount)
        {

            int RNumUp = pageSize * (curPageIndex - 1) + 1;//包括这个值,记录起始号
            int RNumDown = RNumUp + pageSize - 1;          //上界
            if (recordCount % pageSize > 0)
                pageCount = recordCount / pageSize + 1;
            else
                pageCount = recordCount / pageSize;

            StringBuilder sb = new StringBuilder();
            sb.Append(" SELECT To2.* FROM ");
            sb.Append(" ( ");
            sb.Append(" SELECT RID FROM ");
            sb.Append(" ( ");
            sb.Append(" SELECT R.RID, ROWNUM LINENUM FROM  ");
            sb.Append(" ( ");
            sb.Append(sqlCondition);
            sb.Append(" ) ");
            sb.AppendFormat(" R WHERE ROWNUM <= {0} ", RNumDown);
            sb.Append(" ) ");
            sb.AppendFormat(" WHERE LINENUM >= {0} ", RNumUp);
            sb.Append(" ) ");
            sb.Append(" To1 ").Append(",").Append(TableName).Append(" To2 ");
            sb.Append(" WHERE To1.RID=To2.ROWID ");

            return sb.ToString();
        }

        /// <summary>
        /// Pages through the task's fields sorted by form order, then field code, and groups each
        /// page by form ID. GetFieldsByTaskGroupByFormIDRecordCount supplies the totals for the
        /// same join.
        /// </summary>
        public Dictionary<int, List<FieldDefine>> GetFieldsByTaskGroupByFormID(int taskID, int pageSize, int curPageIndex, int curRecordIndex)
        {
            Dictionary<int, List<FieldDefine>> dict = new Dictionary<int, List<FieldDefine>>();
            string fieldTable = ParamTableProvider.GetTableName(ParamTableType.Field, parmType);
            string dataRegionTable = ParamTableProvider.GetTableName(ParamTableType.DataRegion, parmType);
            string dataLinkTable = ParamTableProvider.GetTableName(ParamTableType.DataLink, parmType);
            string formTable = ParamTableProvider.GetTableName(ParamTableType.Form, parmType);
            string taskFormTable = ParamTableProvider.GetTableName(ParamTableType.TaskFormGroup, parmType);
            string taskFormLinkTable = ParamTableProvider.GetTableName(ParamTableType.TaskFormLink, parmType);
            string subStr = "";

            switch (RolContext.Dao.DatabaseType)
            {
                case DatabaseType.SqlServer:
                    subStr = " t1.dl_linkexpression regexp '[0-9]' <> 0 ";
                    break;
                case DatabaseType.Oracle:
                    subStr = "REGEXP_INSTR(t1.dl_linkexpression, '[^[:digit:]]') <= 0";
                    break;
            }


            // The inner query keeps t.*, FM_FORMID and fm_order so the outer select can name the
            // field columns and FM_FORMID. The ORDER BY sits inside, so ROWNUM is assigned after
            // sorting.
            string strsql = string.Format(@"
            SELECT t.*, FM_FORMID,fm_order
              FROM {0} t,
                   (select t1.dl_linkexpression FD_ID, FM_FORMID,fm_order
                      from {1} t1,
                           (select t2.dr_id, t2.dr_formid FM_FORMID,fm_order
                              from {2} t2
                             inner join  {3} fm on t2.dr_formid = fm.fm_id
                              where  fm.fm_id in (
                                select fgl.gl_formid
                                  from {5} fmgp
                                 inner join {6} fgl on fmgp.fmgp_id = fgl.gl_groupid
                                 where fmgp.fmgp_taskid = {4}                
                                )
                            ) fex
                     where {7}
                       and t1.dl_dataregionid = fex.dr_id) lkExp
             where t.fd_id = lkExp.FD_ID  ORDER BY fm_order,t.fd_code",
                   fieldTable, dataLinkTable, dataRegionTable,
                   formTable, taskID, taskFormTable, taskFormLinkTable, subStr);


            string queryCountStr = string.Format("select count(*) from ({0}) ", strsql);
            IDao aSession = RolContext.Dao;

            #region 分页逻辑
            int RNumUp = pageSize * (curPageIndex - 1) + 1;//包括这个值,记录起始号
            int RNumDown = RNumUp + pageSize - 1;          //上界

            // Resumes after curRecordIndex in the same way as GetAllFieldsInForm.
            if (curRecordIndex != 0) //是否已从当前查询位置开始进行翻页
            {
                RNumUp = curRecordIndex + 1;
                RNumDown = curPageIndex * pageSize;
            }

            #endregion


            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" SELECT {0},FM_FORMID  FROM ", FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
            sb.Append(" ( ");
            sb.Append(" SELECT R1.*  FROM ");
            sb.Append(" ( ");
            sb.Append(" SELECT R.*, ROWNUM LINENUM  FROM  ");
            sb.Append(" ( ");
            sb.Append(strsql);
            sb.Append(" )  R");
            sb.Append(" ) R1 ");
            // BETWEEN includes both ends. It works on LINENUM because ROWNUM was fixed into a
            // column one level down; a ROWNUM lower bound applied directly would return no rows.
            sb.AppendFormat(" WHERE LINENUM between {0} and {1} ", RNumUp, RNumDown);
            sb.Append(" ) ");

            IDataReader reader = aSession.ExecuteReader(sb.ToString());
            try
            {

                while (reader.Read())
                {
                    FieldDefine fieldDef = new FieldDefine();
                    FieldDefineDaoHelper.DataReader2Field(reader, ref fieldDef);
                    List<FieldDefine> fieldList = null;
                    Int32 formId = Convert.ToInt32(reader["FM_FORMID"]);

                    if (dict.TryGetValue(formId, out fieldList))
                    {
                        // A form already seen gets the field appended to its list; the first field
                        // of a form starts a new list.
                        List<FieldDefine> fields = dict[formId];
                        fields.Add(fieldDef);
                        dict[formId] = fields;
                    }
                    else
                    {
                        fieldList = new List<FieldDefine>();
                        fieldList.Add(fieldDef);
                        dict[formId] = fieldList;
                    }

                }
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
            }
            return dict;
        }


        /// <summary>
        /// Counts the rows of the same task join that GetFieldsByTaskGroupByFormID pages through,
        /// then works out pageCount by rounding up. A recordCount of 0 forces the count query.
        /// </summary>
        public void GetFieldsByTaskGroupByFormIDRecordCount(int taskID, int pageSize, ref int recordCount, ref int pageCount)
        {
            string fieldTable = ParamTableProvider.GetTableName(ParamTableType.Field, parmType);
            string dataRegionTable = ParamTableProvider.GetTableName(ParamTableType.DataRegion, parmType);
            string dataLinkTable = ParamTableProvider.GetTableName(ParamTableType.DataLink, parmType);
            string formTable = ParamTableProvider.GetTableName(ParamTableType.Form, parmType);
            string taskFormTable = ParamTableProvider.GetTableName(ParamTableType.TaskFormGroup, parmType);
            string taskFormLinkTable = ParamTableProvider.GetTableName(ParamTableType.TaskFormLink, parmType);
            string subStr = "";

            switch (RolContext.Dao.DatabaseType)
            {
                case DatabaseType.SqlServer:
                    subStr = " t1.dl_linkexpression regexp '[0-9]' <> 0 ";
                    break;
                case DatabaseType.Oracle:
                    subStr = "REGEXP_INSTR(t1.dl_linkexpression, '[^[:digit:]]') <= 0";
                    break;
            }


            string strsql = string.Format(@"
            SELECT t.ROWID RID, FM_FORMID,fm_order
              FROM {0} t,
                   (select t1.dl_linkexpression FD_ID, FM_FORMID,fm_order
                      from {1} t1,
                           (select t2.dr_id, t2.dr_formid FM_FORMID,fm_order
                              from {2} t2
                             inner join  {3} fm on t2.dr_formid = fm.fm_id
                             where  fm.fm_id in (
                                select fgl.gl_formid
                                  from {5} fmgp
                                 inner join {6} fgl on fmgp.fmgp_id = fgl.gl_groupid
                                 where fmgp.fmgp_taskid = {4}                
                                )
                            ) fex
                     where {7}
                       and t1.dl_dataregionid = fex.dr_id) lkExp
             where t.fd_id = lkExp.FD_ID  ORDER BY fm_order",
                   fieldTable, dataLinkTable, dataRegionTable,
                   formTable, taskID, taskFormTable, taskFormLinkTable, subStr);

            string queryCountStr = string.Format("select count(*) from ({0}) ", strsql);
            IDao aSession = RolContext.Dao;

            if (recordCount == 0) //第一次查询时取记录总数
            {
                Object objCount = aSession.ExecuteScalar(queryCountStr);
                recordCount = Convert.ToInt32(objCount);
            }

            // A pageSize of 0 throws DivideByZeroException here, as it does in the other paging
            // methods.
            if (recordCount % pageSize > 0)
                pageCount = recordCount / pageSize + 1;
            else
                pageCount = recordCount / pageSize;
        }


        /// <summary>
        /// Runs GetFieldLinksByTask once per target task with the same current task and form IDs,
        /// and keys each result by target task code. A repeated code keeps the later result.
        /// </summary>
        public Dictionary<string, Dictionary<string, FieldLinkDefine>> GetFieldLinksByTaskList(string CurTaskCode, List<string> TargetTaskCodes, List<Int32> CurFormIDs)
        {
            Dictionary<string, Dictionary<string, FieldLinkDefine>> returnObj =
                new Dictionary<string, Dictionary<string, FieldLinkDefine>>();
            foreach (string str in TargetTaskCodes)
            {
                Dictionary<string, FieldLinkDefine> retObj = GetFieldLinksByTask(CurTaskCode, str, CurFormIDs);
                returnObj[str] = retObj;
            }
            return returnObj;
        }


        /// <summary>
        /// Same loop as above, but each target task goes through GetFieldLinksByTaskExceptForm,
        /// which reads the current task's forms outside CurFormIDs.
        /// </summary>
        public IDictionary<string, IDictionary<string, FieldLinkDefine>> GetFieldLinksByTaskListExceptForm(string CurTaskCode, IList<string> TargetTaskCodes, IList<Int32> CurFormIDs)
        {
            IDictionary<string, IDictionary<string, FieldLinkDefine>> returnObj =
                new Dictionary<string, IDictionary<string, FieldLinkDefine>>();
            foreach (string str in TargetTaskCodes)
            {
                IDictionary<string, FieldLinkDefine> retObj = GetFieldLinksByTaskExceptForm(CurTaskCode, str, CurFormIDs);
                returnObj[str] = retObj;
            }
            return returnObj;
        }

        /// <summary>
        /// Flattens a two-level dictionary into one keyed by the inner keys. When two inner
        /// dictionaries share a key, the one enumerated later wins.
        /// </summary>
        private Dictionary<int, T> DecreaseKey<T>(Dictionary<int, Dictionary<int, T>> fieldsByFormIDInTask)
        {
            Dictionary<int, T> returnObj = new Dictionary<int, T>();
            var objs = fieldsByFormIDInTask.Values;
            foreach (Dictionary<int, T> dict in objs)
            {
                foreach (KeyValuePair<int, T> pair in dict)
                {
                    returnObj[pair.Key] = pair.Value;
                }
            }
            return returnObj;
        }

        /// <summary>
        /// Builds an unsaved link from two field definitions; the ID of -1 marks it as new. The
        /// target field must be a FieldDefineEX, because its owner form is read through a cast that
        /// throws InvalidCastException otherwise. The current field's form code and ID are filled
        /// only when it is one.
        /// </summary>
        public FieldLinkDefine CreateFieldLink(FieldDefine curFd, FieldDefine taFd, string CurTaskCode, string tskCode, FieldMapStrategyEnum finalStrategy)
        {
            FieldLinkDefine linkDef = new FieldLinkDefine();
            linkDef.ID = -1; //创建新的
            linkDef.CurFieldCode = curFd.Code;
            linkDef.CurTableCode = curFd.TableName;
            linkDef.CurrentField = curFd;
            linkDef.TarFieldCode = taFd.Code;
            linkDef.TarTableCode = taFd.TableName;
            linkDef.TargetField = taFd;
            linkDef.CurTaskCode = CurTaskCode;
            linkDef.TarTaskCode = tskCode;
            if (curFd is FieldDefineEX)
            {
                linkDef.CurFormCode = ((FieldDefineEX)curFd).OwnerFormCode;
                linkDef.CurFormID = ((FieldDefineEX)curFd).OwnerFormID;
            }
            linkDef.TarFormCode = ((FieldDefineEX)taFd).OwnerFormCode;
            linkDef.TarFormID = ((FieldDefineEX)taFd).OwnerFormID;
            linkDef.FieldMapStreategy = finalStrategy;
            return linkDef;
        }

        /// <summary>
        /// Finds the form that owns the data link whose expression equals the field's ID, going
        /// from data link to data region to form. It returns null only for a null field; when
        /// nothing matches, it returns an empty FormDefine.
        /// </summary>
        public FormDefine GetFormByFieldAndTask(FieldDefine fd, int taskID)
        {
            if (fd == null)
            {
                return null;
            }

            ParamTableProvider.GetTableName(ParamTableType.Field, parmType);
            string dataRegionTable = ParamTableProvider.GetTableName(ParamTableType.DataRegion, parmType);
            string dataLinkTable = ParamTableProvider.GetTableName(ParamTableType.DataLink, parmType);
            string formTable = ParamTableProvider.GetTableName(ParamTableType.Form, parmType);
            // A taskID of -1 turns the task condition into fm_taskid = fm_taskid, which accepts
            // any form whose task is not null. Each nested lookup is compared with '=', so each
            // must yield at most one row.
            string selectFormStr = string.Format(@"
                select {5}
                      from {0} fm
                     where fm.fm_id =
                           (select dr.dr_formid
                              from {1} dr
                             where dr.dr_id =
                                   (select dl.dl_dataregionid
                                      from {2} dl
                                     where dl.dl_linkexpression = '{3}'))
                       and  fm.fm_taskid = (case when {4} = -1 then fm.fm_taskid else {4}  end)
            ", formTable, dataRegionTable, dataLinkTable, fd.ID, taskID, FormDefineDaoHelper.GetSqlStrOfInsert(false, true, null,false));
            FormDefine formDef = new FormDefine();
            IDao aSession = RolContext.Dao;

            using (IDataReader reader = aSession.ExecuteReader(selectFormStr))
            {
                if (reader.Read())
                {
                    FormDefineDaoHelper.DataReader2Field(reader, ref formDef);
                }

            }
            return formDef;
        }


        /// <summary>
        /// Returns the tasks whose sign appears as the own task of any row in a link group that
        /// also holds a row of curTask. So curTask itself is in the result whenever it has rows.
        /// The task sign is quote-escaped into the SQL.
        /// </summary>
        public List<TaskDefine> GetTarTaskInFieldMapping(TaskDefine curTask)
        {
            string TableName = this.GetTableName();
            string taskTableName = ParamTableProvider.GetTableName(ParamTableType.Task, parmType);
            string sqlStr = string.Format(@"
                select {3}
                  from {0} tsk
                 where tsk.tsk_tasksign in
                       ( select distinct fmpo.fmp_curtaskcode
                           from {1} fmpo
                          where fmpo.fmp_linkgroupid in
                                (select distinct fmp.fmp_linkgroupid
                                   from {1} fmp
                                  where fmp.fmp_curtaskcode = '{2}'))
            ", taskTableName, TableName, EscapeSqlText(curTask.TaskSign), TaskDAO.GetTaskFieldString(1, false, true));

            List<TaskDefine> taskDefs = new List<TaskDefine>();
            IDao aSession = RolContext.Dao;
            using (IDaReader reader = aSession.ExecuteReader(sqlStr.ToString()))
            {
                taskDefs = (TaskDefineList)new DataReaderProxy((IDataReader)reader);
            }
            return taskDefs;
        }
        /// <summary>
        /// Takes a fresh ID from SEQ_FIELDMAPPING and copies the current side of the link. The
        /// caller assigns the link group, and the strategy is left unset.
        /// </summary>
        private FieldMapDTO CreateNewCurFieldMapDTO(FieldLinkDefine fieldLink)
        {
            FieldMapDTO curFm = new FieldMapDTO();
            curFm.ID = this.GetSeqValueForNext("SEQ_FIELDMAPPING");
            curFm.TaskCode = fieldLink.CurTaskCode;
            curFm.TableCode = fieldLink.CurTableCode;
            curFm.FieldCode = fieldLink.CurFieldCode;
            curFm.FormCode = fieldLink.CurFormCode;
            return curFm;
        }
        /// <summary>
        /// Does the same for the target side, which also carries the link's mapping strategy. The
        /// caller assigns the link group.
        /// </summary>
        private FieldMapDTO CreateNewTarFieldMapDTO(FieldLinkDefine fieldLink)
        {
            FieldMapDTO tarFm = new FieldMapDTO();
            tarFm.ID = this.GetSeqValueForNext("SEQ_FIELDMAPPING");
            tarFm.TaskCode = fieldLink.TarTaskCode;
            tarFm.TableCode = fieldLink.TarTableCode;
            tarFm.FieldCode = fieldLink.TarFieldCode;
            tarFm.FormCode = fieldLink.TarFormCode;
            tarFm.FieldMapStreategy = fieldLink.FieldMapStreategy;
            return tarFm;
        }

        /// <summary>
        /// Saves one link so that the current-task row and the target-task row share a link group.
        /// It first looks up the existing rows for both fields, then acts on the cases below.
        /// Nothing is written when both fields already sit in the same group.
        /// </summary>
        public void InsertFieldLink(FieldLinkDefine fieldLink)
        {
            // The insert lists every mapped column with one parameter each, so the same text
            // serves both the current and the target row.
            StringBuilder insertBuilder = new StringBuilder();
            insertBuilder.Append(" insert into ");
            insertBuilder.Append(this.GetTableName());
            insertBuilder.Append("(");
            insertBuilder.Append(FieldMappingDAOManager.GetFieldMapSqlStrOfInsert(false, null));
            insertBuilder.Append(") values (");
            insertBuilder.Append(FieldMappingDAOManager.GetFieldMapSqlStrOfInsert(true, null));
            insertBuilder.Append(")");

            IDao aSession = RolContext.Dao;

            FieldMapDTO curField = GetFieldMap(fieldLink.CurTableCode, fieldLink.CurFieldCode, fieldLink.CurTaskCode);
            FieldMapDTO tarField = GetFieldMap(fieldLink.TarTableCode, fieldLink.TarFieldCode, fieldLink.TarTaskCode);
            if (curField == null)
            {
                curField = CreateNewCurFieldMapDTO(fieldLink);
                // Neither field has a row yet: a new group ID is drawn and both rows are inserted
                // into that group, target first.
                if (tarField == null)
                {

                    int groupId = this.GetSeqValueForNext("SEQ_FIELDMAPPINGGROUP");
                    curField.LinkGroupID = groupId;
                    tarField = CreateNewTarFieldMapDTO(fieldLink);
                    tarField.LinkGroupID = groupId;
                    aSession.ExecuteNonQuery(insertBuilder.ToString(), FieldMappingDAOManager.GetFieldMapParas(aSession, tarField));
                }
                else
                {
                    // Only the target has a row: the new current row joins the target's existing
                    // group.
                    curField.LinkGroupID = tarField.LinkGroupID;
                }
                aSession.ExecuteNonQuery(insertBuilder.ToString(), FieldMappingDAOManager.GetFieldMapParas(aSession, curField));
            }
            else
            {
                // The current field already has a row. Its group is loaded to see whether the
                // group holds a row of the target task; findTar is the first such row.
                List<FieldMapDTO> linkFieldMaps = GetFieldMapByLinkGroup(curField.LinkGroupID);
                var findTar = linkFieldMaps.Find(fp => fp.TaskCode == fieldLink.TarTaskCode);
                if (findTar != null)
                {
                    if (tarField == null)
                    {
                        // The target field has no row, but the group already points to another
                        // field of the target task. If the group has more than one current-task
                        // row, this row is deleted and re-created in a new group with a new target
                        // row. Example: A and B in T1 with C in T2; linking A to D in T2 puts A
                        // and D in a new group, and B keeps C.
                        var cntTask = linkFieldMaps.Where(fp => fp.TaskCode == fieldLink.CurTaskCode);
                        if (cntTask.Count() > 1)
                        {
                            this.DeleteFieldLinks(new List<int> { curField.ID });

                            curField = CreateNewCurFieldMapDTO(fieldLink);
                            int groupId = this.GetSeqValueForNext("SEQ_FIELDMAPPINGGROUP");
                            curField.LinkGroupID = groupId;
                            aSession.ExecuteNonQuery(insertBuilder.ToString(), FieldMappingDAOManager.GetFieldMapParas(aSession, curField));
                            tarField = CreateNewTarFieldMapDTO(fieldLink);
                            tarField.LinkGroupID = groupId;
                            aSession.ExecuteNonQuery(insertBuilder.ToString(), FieldMappingDAOManager.GetFieldMapParas(aSession, tarField));
                        }
                        else
                        {
                            // This is the only current-task row in the group, so the existing
                            // target row is pointed at the new field in place. It keeps its ID,
                            // its group and the strategy it was read with.
                            findTar.TableCode = fieldLink.TarTableCode;
                            findTar.FieldCode = fieldLink.TarFieldCode;
                            findTar.FormCode = fieldLink.TarFormCode;
                            UpdateFieldMap(findTar);
                        }
                    }
                    else
                    {
                        // Both fields have rows in different groups. Only the current row moves to
                        // the target's group; the other rows of its old group stay where they are.
                        if (curField.LinkGroupID != tarField.LinkGroupID)
                        {
                            curField.LinkGroupID = tarField.LinkGroupID;
                            UpdateFieldMap(curField);
                        }
                    }
                }
                else
                {
                    // The group has no target-task row yet, so one is added to the current row's
                    // group.
                    if (tarField == null)
                    {
                        tarField = CreateNewTarFieldMapDTO(fieldLink);
                        tarField.LinkGroupID = curField.LinkGroupID;
                        aSession.ExecuteNonQuery(insertBuilder.ToString(), FieldMappingDAOManager.GetFieldMapParas(aSession, tarField));
                    }
                    else
                    {
                        if (curField.LinkGroupID != tarField.LinkGroupID)
                        {
                            curField.LinkGroupID = tarField.LinkGroupID;
                            UpdateFieldMap(curField);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Rewrites every mapped column of the row whose ID matches the DTO's ID. The parameter
        /// list from GetFieldMapParas must therefore include ID.
        /// </summary>
        private void UpdateFieldMap(FieldMapDTO tarField)
        {
            StringBuilder insertBuilder = new StringBuilder();
            insertBuilder.Append(" update ");
            insertBuilder.Append(this.GetTableName());
            insertBuilder.Append(" set ");
            insertBuilder.Append(FieldMappingDAOManager.GetFieldMapSqlStrOfUpdate(null));
            insertBuilder.Append(" where ");
            insertBuilder.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, "ID");

            IDao aSession = RolContext.Dao;

            aSession.ExecuteNonQuery(insertBuilder.ToString(), FieldMappingDAOManager.GetFieldMapParas(aSession, tarField));
        }


        /// <summary>
        /// Writes the target side of a loaded link back to its row, found by TarID, with the link's
        /// group and strategy. The current-task row is not touched.
        /// </summary>
        public void UpdateFieldLink(FieldLinkDefine fieldLink)
        {
            FieldMapDTO tarFm = new FieldMapDTO();
            tarFm.LinkGroupID = fieldLink.LinkGroupID;
            tarFm.ID = fieldLink.TarID;
            tarFm.TaskCode = fieldLink.TarTaskCode;
            tarFm.TableCode = fieldLink.TarTableCode;
            tarFm.FieldCode = fieldLink.TarFieldCode;
            tarFm.FormCode = fieldLink.TarFormCode;
            tarFm.FieldMapStreategy = fieldLink.FieldMapStreategy;
            UpdateFieldMap(tarFm);
        }

        /// <summary>
        /// Bulk form of UpdateFieldLink: one UPDATE statement, identified by TarID, run with one
        /// value set per link. Each link's target row is rewritten with its task, table, field,
        /// form, group and strategy.
        /// </summary>
        public void UpdateFieldLinks(List<FieldLinkDefine> fieldLinks)
        {


            StringBuilder updateBuilder = new StringBuilder();
            updateBuilder.Append(" update ");
            updateBuilder.Append(this.GetTableName());
            updateBuilder.Append(" set ");
            updateBuilder.Append(FieldMappingDAOManager.GetFieldMapSqlStrOfUpdate(null));
            updateBuilder.Append(" where ");
            updateBuilder.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, "ID");

            List<FieldMapDTO> tarFms = new List<FieldMapDTO>();
            foreach (FieldLinkDefine fieldLink in fieldLinks)
            {
                FieldMapDTO tarFm = new FieldMapDTO();
                tarFm.LinkGroupID = fieldLink.LinkGroupID;
                tarFm.ID = fieldLink.TarID;
                tarFm.TaskCode = fieldLink.TarTaskCode;
                tarFm.TableCode = fieldLink.TarTableCode;
                tarFm.FieldCode = fieldLink.TarFieldCode;
                tarFm.FormCode = fieldLink.TarFormCode;
                tarFm.FieldMapStreategy = fieldLink.FieldMapStreategy;
                tarFms.Add(tarFm);
            }

            IDao aSession = RolContext.Dao;
            // The count tells the bulk call how many value sets the array-bound parameters hold.
            var bulkOps = aSession.ForBulkOps();
            bulkOps.ExecuteNonQuery(updateBuilder.ToString(), tarFms.Count, FieldMappingDAOManager.GetFieldMapParas(aSession, tarFms));
        }

        /// <summary>
        /// Deletes rows by ID in one bulk execution. The BulkValuesParameter is named ID to match
        /// the parameter in the WHERE clause.
        /// </summary>
        public void DeleteFieldLinks(List<Int32> fieldLinkIDs)
        {
            StringBuilder updateBuilder = new StringBuilder();
            updateBuilder.Append(" delete from ");
            updateBuilder.Append(this.GetTableName());
            updateBuilder.Append(" where ");
            updateBuilder.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, "ID");
            IDao aSession = RolContext.Dao;

            var bulkOps = aSession.ForBulkOps();
            var para = new BulkValuesParameter("ID", DbType.Int32, fieldLinkIDs.ToArray());
            bulkOps.ExecuteNonQuery(updateBuilder.ToString(), fieldLinkIDs.Count, new BulkValuesParameter[] { para });
        }

        /// <summary>
        /// For each link, deletes the target task's row from the link group of the link's current
        /// field row; the current task's rows stay. The outer table is aliased sfo so that its task
        /// column can bind a parameter with a different name from the subquery's.
        /// </summary>
        public void DeleteFieldLinks(IList<FieldLinkDefine> fieldLinks)
        {
            string subFlag = "sfo";
            StringBuilder updateBuilder = new StringBuilder();
            updateBuilder.Append(" delete from ");
            updateBuilder.Append(this.GetTableName()).Append(" ").Append(subFlag);
            updateBuilder.Append(" where ");
            // Produces sfo.FMP_CURTASKCODE compared with a parameter named FMP_CURTASKCODEsfo,
            // which paras[3] binds to the target task codes. The subquery's own FMP_CURTASKCODE
            // parameter takes the current task codes.
            updateBuilder.AppendFormat(" {2}.{1}={0}{1}{2} ", this.Helper.ParameterToken, "FMP_CURTASKCODE", subFlag);
            updateBuilder.Append(" and ");
            updateBuilder.AppendFormat("{0}.{1}", subFlag, "FMP_LINKGROUPID").Append("=");
            // The subquery is compared with '=', so each current table, field and task must match
            // at most one row. When nothing matches, that link deletes nothing.
            updateBuilder.Append("(");
            updateBuilder.Append(" select ");
            updateBuilder.Append("FMP_LINKGROUPID").Append(" from ").Append(this.GetTableName());
            updateBuilder.Append(" where ");
            updateBuilder.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, "FMP_CURTABLECODE").Append(" and ");
            updateBuilder.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, "FMP_CURFIELDCODE").Append(" and ");
            updateBuilder.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, "FMP_CURTASKCODE");
            updateBuilder.Append(")");

            IDao aSession = RolContext.Dao;
            int count = fieldLinks.Count;
            string[] curTables = new string[count];
            string[] curFields = new string[count];
            string[] curTasks = new string[count];
            string[] tarTasks = new string[count];
            // Four parallel arrays, where index i holds the values for link i, so every bulk
            // parameter has the same number of values.
            for (int i = 0; i < count; i++)
            {
                curTables[i] = fieldLinks[i].CurTableCode;
                curFields[i] = fieldLinks[i].CurFieldCode;
                curTasks[i] = fieldLinks[i].CurTaskCode;
                tarTasks[i] = fieldLinks[i].TarTaskCode;
            }

            var paras = new BulkValuesParameter[4];
            paras[0] = new BulkValuesParameter("FMP_CURTABLECODE", DbType.String, curTables);
            paras[1] = new BulkValuesParameter("FMP_CURFIELDCODE", DbType.String, curFields);
            paras[2] = new BulkValuesParameter("FMP_CURTASKCODE", DbType.String, curTasks);
            paras[3] = new BulkValuesParameter(string.Format("{0}{1}", "FMP_CURTASKCODE", subFlag), DbType.String, tarTasks);
            aSession.ForBulkOps().ExecuteNonQuery(updateBuilder.ToString(), fieldLinks.Count, paras);
        }

        /// <summary>
        /// Runs a mapping-row query and groups the rows by link group ID, leaving out rows whose
        /// group reads as 0. Each new list starts with a capacity of 2.
        /// </summary>
        private Dictionary<int, List<FieldMapDTO>> GetFieldMapBySQLString(string querySQL)
        {
            Dictionary<int, List<FieldMapDTO>> fieldMapByLinkGroup = new Dictionary<int, List<FieldMapDTO>>();
            IDao aSession = RolContext.Dao;
            using (IDataReader reader = aSession.ExecuteReader(querySQL))
            {
                while (reader.Read())
                {
                    FieldMapDTO fieldMap = new FieldMapDTO();
                    FieldMappingDAOManager.DataReader2FieldMapDTO(reader, ref fieldMap);
                    if (fieldMap.LinkGroupID != 0)
                    {
                        List<FieldMapDTO> objs;
                        if (!fieldMapByLinkGroup.TryGetValue(fieldMap.LinkGroupID, out objs))
                        {
                            objs = new List<FieldMapDTO>(2);
                        }
                        objs.Add(fieldMap);
                        fieldMapByLinkGroup[fieldMap.LinkGroupID] = objs;

                    }
                }

            }
            return fieldMapByLinkGroup;
        }

        /// <summary>
        /// Builds the query for the current and target tasks' rows in the groups touched by the
        /// given fields, then groups the result by link group.
        /// </summary>
        private Dictionary<int, List<FieldMapDTO>> GetFieldMapByParamObjs(string CurTaskCode, List<FieldMapDTO> fieldMapDtos, List<string> TargetTaskCodes)
        {
            string sqlCondition = GetFieldMapInCurTaskAndTarTaskSql(CurTaskCode, fieldMapDtos, TargetTaskCodes);
            Dictionary<int, List<FieldMapDTO>> fieldMapByLinkGroup = GetFieldMapBySQLString(sqlCondition);
            return fieldMapByLinkGroup;
        }

        private Dictionary<string, FieldDefine> GetFieldDefineInMapping(string querySQL)
        {
            Dictionary<string, FieldDefine> fieldsInMapping = new Dictionary<string, FieldDefine>();
            IDao aSession = RolContext.Dao;
            using (IDataReader reader = aSession.ExecuteReader(querySQL))
            {
                while (reader.Read())
                {
                    FieldDefine curFd1 = new FieldDefine();
                    FieldDefineDaoHelper.DataReader2Field(reader, ref curFd1);
                    // Keys take the "TableName_Code" form so they match the keys built from the
                    // link rows in CreateFieldLinkByTask. A duplicate pair in the result keeps the
                    // last row read.
                    string curKey = string.Format("{0}_{1}", curFd1.TableName, curFd1.Code);
                    fieldsInMapping[curKey] = curFd1;
                }
            }
            return fieldsInMapping;
        }

        /// <summary>
        /// Loads the field definitions for every row the same mapping query returns, joined on
        /// fd_code and fd_table_name, keyed as 'TableName_Code'.
        /// </summary>
        private Dictionary<string, FieldDefine> GetFieldDefinesByFieldMappingObj(string CurTaskCode, List<FieldMapDTO> fieldMapDtos, List<string> TargetTaskCodes)
        {

            string sqlCondition = GetFieldDefinesInMappingSql(CurTaskCode, fieldMapDtos, TargetTaskCodes);
            Dictionary<string, FieldDefine> fieldsInMapping = this.GetFieldDefineInMapping(sqlCondition);
            return fieldsInMapping;
        }

        /// <summary>
        /// Turns grouped rows into links for one target task. Single-row groups are skipped, since
        /// CreateFieldLinkByTask cannot pair a lone row. Results are keyed
        /// 'CurTableCode_CurFieldCode', and Add throws ArgumentException if two groups produce the
        /// same current field.
        /// </summary>
        private Dictionary<string, FieldLinkDefine> CreateFieldMapping(Dictionary<int, List<FieldMapDTO>> fieldMapByLinkGroup, Dictionary<string, FieldDefine> fieldDefineInMapping, string CurTaskCode, string TargetTaskCode)
        {
            Dictionary<string, FieldLinkDefine> fieldLinksByTask = new Dictionary<string, FieldLinkDefine>();

            foreach (List<FieldMapDTO> fieldMaps in fieldMapByLinkGroup.Values)
            {
                if (fieldMaps.Count != 1)
                {
                    List<FieldLinkDefine> fldLinks = this.CreateFieldLinkByTask(CurTaskCode, TargetTaskCode, fieldDefineInMapping, fieldMaps);
                    foreach (var fldLink in fldLinks)
                    {
                        fieldLinksByTask.Add(string.Format("{0}_{1}", fldLink.CurTableCode, fldLink.CurFieldCode), fldLink);
                    }
                }

            }
            return fieldLinksByTask;
        }

        /// <summary>
        /// Pairs each current-task row of one group with the group's target-task row. Rows of other
        /// tasks are ignored. With several target rows, the last one read is used; with none, the
        /// list is emptied. Example: A and B in T1 with C in T2 give A-&gt;C and B-&gt;C. Equal
        /// current and target task codes give an empty result.
        /// </summary>
        private List<FieldLinkDefine> CreateFieldLinkByTask(string CurTaskCode, string TargetTaskCode, Dictionary<string, FieldDefine> fieldDefineInMapping, List<FieldMapDTO> fieldMaps)
        {
            List<FieldLinkDefine> fieldLinkList = new List<FieldLinkDefine>();
            FieldLinkDefine tarFieldLink = null;
            foreach (var fieldMap in fieldMaps)
            {
                string curKey = string.Format("{0}_{1}", fieldMap.TableCode, fieldMap.FieldCode);
                FieldDefine curFd = null;
                // The definition may be missing from the map, which leaves CurrentField or
                // TargetField null.
                fieldDefineInMapping.TryGetValue(curKey, out curFd);
                if (fieldMap.TaskCode == CurTaskCode)
                {
                    FieldLinkDefine curFieldLink = new FieldLinkDefine();
                    curFieldLink.ID = fieldMap.ID;
                    curFieldLink.CurFieldCode = fieldMap.FieldCode;
                    curFieldLink.CurTableCode = fieldMap.TableCode;
                    curFieldLink.CurFormCode = fieldMap.FormCode;
                    curFieldLink.CurFormID = fieldMap.FormID;
                    curFieldLink.LinkGroupID = fieldMap.LinkGroupID;
                    curFieldLink.CurrentField = curFd;
                    curFieldLink.CurTaskCode = fieldMap.TaskCode;
                    fieldLinkList.Add(curFieldLink);
                }
                else if (fieldMap.TaskCode == TargetTaskCode)
                {
                    tarFieldLink = new FieldLinkDefine();
                    tarFieldLink.TarID = fieldMap.ID;
                    tarFieldLink.TarFieldCode = fieldMap.FieldCode;
                    tarFieldLink.TarTableCode = fieldMap.TableCode;
                    tarFieldLink.TarFormCode = fieldMap.FormCode;
                    tarFieldLink.TarFormID = fieldMap.FormID;
                    tarFieldLink.TargetField = curFd;
                    tarFieldLink.TarTaskCode = fieldMap.TaskCode;
                    tarFieldLink.FieldMapStreategy = fieldMap.FieldMapStreategy;
                }
            }
            // Every current-task link in the group gets the same target data, including the target
            // row's ID and strategy.
            if (tarFieldLink != null)
            {
                foreach (var curField in fieldLinkList)
                {
                    curField.TarID = tarFieldLink.TarID;
                    curField.TarFieldCode = tarFieldLink.TarFieldCode;
                    curField.TarTableCode = tarFieldLink.TarTableCode;
                    curField.TarFormCode = tarFieldLink.TarFormCode;
                    curField.TarFormID = tarFieldLink.TarFormID;
                    curField.TargetField = tarFieldLink.TargetField;
                    curField.TarTaskCode = tarFieldLink.TarTaskCode;
                    curField.FieldMapStreategy = tarFieldLink.FieldMapStreategy;
                }
            }
            else
            {
                fieldLinkList.Clear();
            }
            return fieldLinkList;
        }

        /// <summary>
        /// Fills fieldLinksByTask with one inner dictionary per target task once any multi-row
        /// group appears, reusing an inner dictionary that is already there. Both queries cover the
        /// current task and all target tasks at once, so each group is then split per target task.
        /// A repeated current field key makes Add throw.
        /// </summary>
        private void CreateFieldMapping(string CurTaskCode, List<string> TargetTaskCodes, List<FieldMapDTO> fieldMapDtos,
            Dictionary<string, Dictionary<string, FieldLinkDefine>> fieldLinksByTask)
        {
            Dictionary<int, List<FieldMapDTO>> fieldMapByLinkGroup = GetFieldMapByParamObjs(CurTaskCode, fieldMapDtos, TargetTaskCodes);
            Dictionary<string, FieldDefine> fieldDefineInMapping = GetFieldDefinesByFieldMappingObj(CurTaskCode, fieldMapDtos, TargetTaskCodes);
            foreach (List<FieldMapDTO> fieldMaps in fieldMapByLinkGroup.Values)
            {
                if (fieldMaps.Count != 1)
                {
                    foreach (var tarTaskCode in TargetTaskCodes)
                    {
                        Dictionary<string, FieldLinkDefine> fieldLinksByCurTask = null;
                        if (!fieldLinksByTask.TryGetValue(tarTaskCode, out fieldLinksByCurTask))
                        {
                            fieldLinksByCurTask = new Dictionary<string, FieldLinkDefine>();
                        }
                        fieldLinksByTask[tarTaskCode] = fieldLinksByCurTask;
                        List<FieldLinkDefine> fldLinks = CreateFieldLinkByTask(CurTaskCode, tarTaskCode, fieldDefineInMapping, fieldMaps);
                        foreach (var fldLink in fldLinks)
                        {
                            fieldLinksByCurTask.Add(string.Format("{0}_{1}", fldLink.CurTableCode, fldLink.CurFieldCode), fldLink);
                        }
                    }
                }

            }
        }


        /// <summary>
        /// Same loop as the overload above, but each batch of links goes to
        /// FieldMappingBizHelper.ConvertFieldLinkToQueryStruct, together with the target code and
        /// the object-valued output dictionary.
        /// </summary>
        private void CreateFieldMapping(string CurTaskCode, List<string> TargetTaskCodes, List<FieldMapDTO> fieldMapDtos,
            Dictionary<string, Dictionary<string, object>> fieldLinksByTask)
        {
            Dictionary<int, List<FieldMapDTO>> fieldMapByLinkGroup = GetFieldMapByParamObjs(CurTaskCode, fieldMapDtos, TargetTaskCodes);
            Dictionary<string, FieldDefine> fieldDefineInMapping = GetFieldDefinesByFieldMappingObj(CurTaskCode, fieldMapDtos, TargetTaskCodes);
            foreach (List<FieldMapDTO> fieldMaps in fieldMapByLinkGroup.Values)
            {
                if (fieldMaps.Count != 1)
                {
                    foreach (var tarTaskCode in TargetTaskCodes)
                    {
                        List<FieldLinkDefine> fldLinks = CreateFieldLinkByTask(CurTaskCode, tarTaskCode, fieldDefineInMapping, fieldMaps);
                        FieldMappingBizHelper.ConvertFieldLinkToQueryStruct(fldLinks, tarTaskCode, fieldLinksByTask);
                    }
                }

            }
        }

        /// <summary>
        /// Reads the links from the current task to one target task for the given current forms,
        /// keyed by current 'TableCode_FieldCode'. It selects link groups with a current-task row
        /// on those forms, reads the mapping rows and their field definitions, then pairs them
        /// through CreateFieldMapping.
        /// </summary>
        public Dictionary<string, FieldLinkDefine> GetFieldLinksByTask(string CurTaskCode, string TargetTaskCode, List<Int32> CurFormIDs)
        {
            string TableName = this.GetTableName();
            StringBuilder queryStr = new StringBuilder();
            string fieldTable = ParamTableProvider.GetTableName(ParamTableType.Field, parmType);
            ParamTableProvider.GetTableName(ParamTableType.DataLink, parmType);
            ParamTableProvider.GetTableName(ParamTableType.DataRegion, parmType);
            string taskTable = ParamTableProvider.GetTableName(ParamTableType.Task, parmType);
            string formTable = ParamTableProvider.GetTableName(ParamTableType.Form, parmType);
            string taskFormTable = ParamTableProvider.GetTableName(ParamTableType.TaskFormGroup, parmType);
            string taskFormLinkTable = ParamTableProvider.GetTableName(ParamTableType.TaskFormLink, parmType);

            // CurFormIDs are joined with commas into an IN list. When that yields no text, every
            // form linked to the current task through its task sign is used instead.
            string curFormStr = FieldMapingHelper.ArrayJionChar<Int32>(CurFormIDs, ",");

            if (curFormStr.Trim() == "")
            {
                curFormStr = string.Format(@"select fgl.gl_formid
                             from {0} fmgp
                            inner join {1} fgl on fmgp.fmgp_id = fgl.gl_groupid
                            inner join {2} tsk on fmgp.fmgp_taskid = tsk.tsk_id
                            where tsk.tsk_tasksign = '{3}' 
                        ", taskFormTable, taskFormLinkTable, taskTable, EscapeSqlText(CurTaskCode));
            }

            // Forms are matched by code: a row counts when its FMP_CURFORMCODE equals the fm_code
            // of one of the chosen forms.
            string fmwLinkGroupStr = string.Format(@"
                     select distinct sf.fmp_linkgroupid
                      from {0}  sf,
                           (select fm.fm_code
                              from {1} fm
                             where fm.fm_id in ({2})) fmcur
                     where sf.fmp_curtaskcode = '{3}'
                       and sf.fmp_curformcode = fmcur.fm_code                       
            ", TableName, formTable, curFormStr, EscapeSqlText(CurTaskCode));

            // This text is run once as mapping rows to be grouped, and again inside resultSql to
            // load the field definitions of the same rows.
            string subSelStr = string.Format(@"
                    select {4}
                      from {0} sfo
                     where sfo.fmp_curtaskcode = '{1}'
                        or sfo.fmp_curtaskcode = '{2}'
                       and sfo.fmp_linkgroupid in ({3})
                    ", TableName, EscapeSqlText(CurTaskCode), EscapeSqlText(TargetTaskCode), fmwLinkGroupStr, FieldMappingDAOManager.GetFieldMapSqlStrOfInsert(false, "sfo"));

            string resultSql = string.Format(@"
              select {2}
                from {0} fd, ({1}) fd1
              where fd.fd_code = fd1.fmp_curfieldcode
                and fd.fd_table_name = fd1.fmp_curtablecode
            ", fieldTable, subSelStr, FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, null));

            // Two queries: the first groups the rows by link group, the second loads their field
            // definitions keyed 'TableName_Code'. CreateFieldMapping then pairs them.
            Dictionary<int, List<FieldMapDTO>> fieldMapByLinkGroup = GetFieldMapBySQLString(subSelStr);
            Dictionary<string, FieldDefine> fieldDefineInMapping = GetFieldDefineInMapping(resultSql);
            Dictionary<string, FieldLinkDefine> fieldLinksByTask = CreateFieldMapping(fieldMapByLinkGroup, fieldDefineInMapping, CurTaskCode, TargetTaskCode);
            return fieldLinksByTask;
        }


        /// <summary>
        /// Same flow as GetFieldLinksByTask, but it takes link groups from the current task's forms
        /// that are not in CurFormIDs.
        /// </summary>
        public IDictionary<string, FieldLinkDefine> GetFieldLinksByTaskExceptForm(string CurTaskCode, string TargetTaskCode, IList<Int32> CurFormIDs)
        {
            string TableName = this.GetTableName();
            StringBuilder queryStr = new StringBuilder();
            string fieldTable = ParamTableProvider.GetTableName(ParamTableType.Field, parmType);
            ParamTableProvider.GetTableName(ParamTableType.DataLink, parmType);
            ParamTableProvider.GetTableName(ParamTableType.DataRegion, parmType);
            string taskTable = ParamTableProvider.GetTableName(ParamTableType.Task, parmType);
            string formTable = ParamTableProvider.GetTableName(ParamTableType.Form, parmType);
            string taskFormTable = ParamTableProvider.GetTableName(ParamTableType.TaskFormGroup, parmType);
            string taskFormLinkTable = ParamTableProvider.GetTableName(ParamTableType.TaskFormLink, parmType);

            // An empty CurFormIDs is replaced by a subquery that returns no rows, so no form is excluded.
            string curFormStr = FieldMapingHelper.ArrayJionChar<Int32>(CurFormIDs, ",");
            if (curFormStr.Trim() == "")
            {
                curFormStr = string.Format("select fx.fm_id from {0} fx where 1 = 0", formTable);
            }


            // The current task's forms, found through its task sign. fmwLinkGroupStr keeps the
            // ones that are not in curFormStr.
            string currFormStr = string.Format(@"select fgl.gl_formid
                             from {0} fmgp
                            inner join {1} fgl on fmgp.fmgp_id = fgl.gl_groupid
                            inner join {2} tsk on fmgp.fmgp_taskid = tsk.tsk_id
                            where tsk.tsk_tasksign = '{3}' 
                        ", taskFormTable, taskFormLinkTable, taskTable, EscapeSqlText(CurTaskCode));
            string fmwLinkGroupStr = string.Format(@"
                     select distinct sf.fmp_linkgroupid
                      from {0}  sf,
                           (select fm.fm_code
                              from {1} fm
                             where fm.fm_id not in ({2}) and fm.fm_id in ({4}) ) fmcur
                     where sf.fmp_curtaskcode = '{3}'
                       and sf.fmp_curformcode = fmcur.fm_code                       
            ", TableName, formTable, curFormStr, EscapeSqlText(CurTaskCode), currFormStr);

            string subSelStr = string.Format(@"
                    select {4}
                      from {0} sfo
                     where sfo.fmp_curtaskcode = '{1}'
                        or sfo.fmp_curtaskcode = '{2}'
                       and sfo.fmp_linkgroupid in ({3})
                    ", TableName, EscapeSqlText(CurTaskCode), EscapeSqlText(TargetTaskCode), fmwLinkGroupStr, FieldMappingDAOManager.GetFieldMapSqlStrOfInsert(false, "sfo"));

            string resultSql = string.Format(@"
              select {2}
                from {0} fd, ({1}) fd1
              where fd.fd_code = fd1.fmp_curfieldcode
                and fd.fd_table_name = fd1.fmp_curtablecode
            ", fieldTable, subSelStr, FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, null));



            Dictionary<int, List<FieldMapDTO>> fieldMapByLinkGroup = GetFieldMapBySQLString(subSelStr);
            Dictionary<string, FieldDefine> fieldDefineInMapping = GetFieldDefineInMapping(resultSql);
            Dictionary<string, FieldLinkDefine> fieldLinksByTask = CreateFieldMapping(fieldMapByLinkGroup, fieldDefineInMapping, CurTaskCode, TargetTaskCode);
            return fieldLinksByTask;
        }

        /// <summary>
        /// Returns the links from the given fields of the current task to each target task; the
        /// outer key is the target task code and the inner key is 'TableCode_FieldCode'. A null or
        /// empty field list returns an empty dictionary before any query runs.
        /// </summary>
        public Dictionary<string, Dictionary<string, FieldLinkDefine>> GetFieldLinksByTaskListAndFields(string CurTaskCode, List<FieldDefine> fields, List<string> TargetTaskCodes)
        {
            Dictionary<string, Dictionary<string, FieldLinkDefine>> returnObj = new Dictionary<string, Dictionary<string, FieldLinkDefine>>();
            if (fields == null || fields.Count == 0)
            {
                return returnObj;
            }
            List<FieldMapDTO> fieldMapDtos = new List<FieldMapDTO>();
            // Only the code and table name are set, because the group condition matches on just
            // these two.
            fields.ForEach(fd => fieldMapDtos.Add(new FieldMapDTO
            {
                FieldCode = fd.Code,
                TableCode = fd.TableName,
            }));

            CreateFieldMapping(CurTaskCode, TargetTaskCodes, fieldMapDtos, returnObj);

            return returnObj;
        }

        public Dictionary<string, Dictionary<string, FieldLinkDefine>> GetFieldLinksByTaskAndFormulaExp(string CurTaskCode, List<string> fmlExps, List<string> TargetTaskCodes)
        {
            Dictionary<string, Dictionary<string, FieldLinkDefine>> returnObj = new Dictionary<string, Dictionary<string, FieldLinkDefine>>();
            // Empty input returns before any query, so GetLinkGroupsQueryCondition is never asked
            // to build an empty condition from here.
            if (fmlExps == null || fmlExps.Count == 0)
            {
                return returnObj;
            }
            List<FieldMapDTO> fieldMapDtos = new List<FieldMapDTO>();
            // Formula expressions carry no table code, so the condition matches them on
            // FMP_CURFIELDCODE alone. The $GS$ form code is not read by
            // GetLinkGroupsQueryCondition.
            fmlExps.ForEach(fd => fieldMapDtos.Add(new FieldMapDTO
            {
                FieldCode = fd,
                FormCode = "$GS$",
            }));

            CreateFieldMapping(CurTaskCode, TargetTaskCodes, fieldMapDtos, returnObj);

            return returnObj;
        }

        /// <summary>
        /// Same as the two methods above, but takes ready-made DTOs and fills an object-valued
        /// result through the FieldMappingBizHelper overload of CreateFieldMapping.
        /// </summary>
        public Dictionary<string, Dictionary<string, object>> GetFieldLinksByTaskAndFieldMaps(string CurTaskCode, List<FieldMapDTO> fieldMapDtos, List<string> TargetTaskCodes)
        {
            Dictionary<string, Dictionary<string, object>> returnObj = new Dictionary<string, Dictionary<string, object>>();
            if (fieldMapDtos == null || fieldMapDtos.Count == 0)
            {
                return returnObj;
            }
            
            CreateFieldMapping(CurTaskCode, TargetTaskCodes, fieldMapDtos, returnObj);

            return returnObj;
        }
        private string GetFieldDefinesInMappingSql(string CurTaskCode, List<FieldMapDTO> fieldMapDtos, List<string> TargetTaskCodes)
        {
            string subSelectSql = GetFieldMapInCurTaskAndTarTaskSql(CurTaskCode, fieldMapDtos, TargetTaskCodes);
            string fieldTable = ParamTableProvider.GetTableName(ParamTableType.Field, parmType);
            // Joins field definitions to the mapping rows by their own field code and table name,
            // so target-task rows resolve through the same FMP_CUR* columns as current-task rows.
            string resultSql = string.Format(@"
                  select {2}
                    from {0} fd, ({1}) fd1
                  where fd.fd_code = fd1.fmp_curfieldcode
                    and fd.fd_table_name = fd1.fmp_curtablecode
            ", fieldTable, subSelectSql, FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, null));

            return resultSql;
        }

        /// <summary>
        /// Builds the query for the current and target tasks' mapping rows in every link group that
        /// contains a row matching one of the given fields.
        /// </summary>
        private string GetFieldMapInCurTaskAndTarTaskSql(string CurTaskCode, List<FieldMapDTO> fieldMapDtos, List<string> TargetTaskCodes)
        {
            string TableName = this.GetTableName();
            // CurTaskCode is appended only to build the IN list, then removed. List.Remove takes
            // the first match, so if the list already held CurTaskCode, that earlier entry goes
            // and the appended one stays at the end. The caller's list is changed during the call.
            TargetTaskCodes.Add(CurTaskCode);
            // Each task code is quote-escaped before it is joined into the list.
            string tarTasks = FieldMapingHelper.ArrayJionCharAddOracleChar<string>(TargetTaskCodes.Select(EscapeSqlText).ToList(), ",");
            TargetTaskCodes.Remove(CurTaskCode);

            string sqlCondition = string.Format(@"
                select distinct sf.fmp_linkgroupid
                          from SYS_FieldMapping sf
                         where {0} ", GetLinkGroupsQueryCondition(fieldMapDtos));

            string subSelectSql = string.Format(@"
                    select {3}
                      from {0} sfo
                     where sfo.fmp_curtaskcode in ({1})
                       and sfo.fmp_linkgroupid in ({2})
                    ", TableName, tarTasks, sqlCondition, FieldMappingDAOManager.GetFieldMapSqlStrOfInsert(false, "sfo"));
            return subSelectSql;
        }

        /// <summary>
        /// Builds an OR of per-table conditions on each row's own table and field. Null table codes
        /// are grouped together and matched on field code alone. Example: (T1,F1), (T1,F2) and
        /// (null,X) give one condition for table T1 with fields F1 and F2, and one condition for
        /// field X alone.
        /// </summary>
        private string GetLinkGroupsQueryCondition(List<FieldMapDTO> fieldMapDtos)
        {
            Dictionary<string, List<string>> fieldCodesDict = new Dictionary<string, List<string>>();
            foreach (var fm in fieldMapDtos)
            {
                string key = fm.TableCode ?? "";
                List<string> objs;
                if (!fieldCodesDict.TryGetValue(key, out objs))
                {
                    objs = new List<string>();
                }
                objs.Add(fm.FieldCode);
                fieldCodesDict[key] = objs;
            }

            List<String> returnObj = new List<string>();
            foreach (var fldVar in fieldCodesDict)
            {
                if (string.IsNullOrEmpty(fldVar.Key))
                {
                    returnObj.Add(string.Format("(sf.fmp_curfieldcode in ({0}))", FieldMapingHelper.ArrayJionCharAddOracleChar<string>(fldVar.Value.Select(EscapeSqlText).ToList(), ",")));
                }
                else
                {
                    // Both the table code and the field codes are quote-escaped before they go
                    // into the SQL text.
                    returnObj.Add(string.Format("(sf.fmp_curtablecode = '{1}' and sf.fmp_curfieldcode in ({0}))", FieldMapingHelper.ArrayJionCharAddOracleChar<string>(fldVar.Value.Select(EscapeSqlText).ToList(), ","), EscapeSqlText(fldVar.Key)));
                }
            }
            return FieldMapingHelper.ArrayJionChar<string>(returnObj, " or ");
        }

    }
}
