/*
 * Creates the database objects that hold query-designer metadata and derives their names. Each
 * QueryTableType maps to one SYS_ table, with a primary key and in most cases a title index, and
 * to one sequence. GetTableName, GetSeqName, GetParmaryKeyName and GetIndexName turn a type or
 * table name into object names. The private CreateTable… and CreateSeq… methods pass those names
 * to DboManager. CreateAllQueryTable, CreateAllSequence and CreateTableAndSeq are the public entry
 * points, and every creator returns early when its object already exists, so setup can be run
 * again. Sequence values are read as SQL through the Dao of AppUtils.CurrentContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;
using CaltaFen.Library;

namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// Has no fields and so no instance state. The instance methods are all private and are reached
    /// only through the static entry points below, each of which creates a new provider for its own
    /// run.
    /// </summary>
    public class QueryTableProvider
    {
        /// <summary>
        /// Reads the Dao from whichever context is current at call time and caches nothing, so a
        /// caller that runs under another context may get a different Dao on each call.
        /// </summary>
        public static IDao GetDAO()
        {
            return AppUtils.CurrentContext.Dao;
        }

        //指定查询表数据来源
        public static IDao GetQueryDAO()
        {
            // Returns the same context Dao as GetDAO. GetSeqValueForNextEx is the only caller in
            // this class, so this return value decides which Dao that method draws sequence
            // numbers from.
            IDao dao = AppUtils.CurrentContext.Dao;
            return dao;
        }

        /// <summary>
        /// Builds a new DatabaseHelper on every read, bound to the context that is current at that
        /// moment. Each of GetSqlForCurSeq and GetSqlForNextSeq reads it once per call, so no
        /// helper is shared between calls.
        /// </summary>
        public static DatabaseHelper Helper
        {
            get
            {
                return new DatabaseHelper(AppUtils.CurrentContext);
            }
        }

        /// <summary>
        /// Maps a table type to its physical name in two layers. The switch picks the base name,
        /// "SYS_" is put in front, and pt_Query adds "DES_" in front of that. Example:
        /// qt_QueryService with pt_Create gives "SYS_QueryModalService", and with pt_Query it gives
        /// "DES_SYS_QueryModalService". Any parameter type other than pt_Query returns the plain
        /// SYS_ form.
        /// </summary>
        public static string GetTableName(QueryTableType tableType, QueryParamType paramType)
        {
            // Starts as null, but every case below either assigns a name or throws, so the
            // prefixing after the switch never works on null.
            string result = null;
            switch (tableType)
            {
                case QueryTableType.qt_QueryModalDefine:
                    result = "QueryModalDefine";
                    break;
                case QueryTableType.qt_QueryModalGroup:
                    result = "QueryModalGroup";
                    break;
                case QueryTableType.qt_QueryBlock:
                    result = "QueryBlock";
                    break;
                // The service type maps to "QueryModalService", not "QueryService", so its table
                // is "SYS_QueryModalService". The sequence name for the same type comes from
                // GetSeqName on its own and is not built from this string.
                case QueryTableType.qt_QueryService:
                    result = "QueryModalService";
                    break;
                case QueryTableType.qt_QueryTitleDefine:
                    result = "QueryTitleDefine";
                    break;
                case QueryTableType.qt_QueryDragDefine:
                    result = "QueryDragDefine";
                    break;
                // qt_QueryLevel gives the base name "QueryLevel", so its table is
                // "SYS_QueryLevel", with no "Define" in it. This matters to GetIndexName, which
                // strips "DEFINE" only where it is present.
                case QueryTableType.qt_QueryLevel:
                    result = "QueryLevel";
                    break;
                case QueryTableType.qt_QueryDataLink:
                    result = "QueryDataLink";
                    break;
                case QueryTableType.qt_QuerySelectItem:
                    result = "QuerySelectItem";
                    break;
                case QueryTableType.qt_QueryCaution:
                    result = "QueryCaution";
                    break;
                // The three caliber types have table names here and sequence names in GetSeqName,
                // but no creator in this class builds a table or sequence for them.
                // CreateAllQueryTable leaves them out, and CreateTableAndSeq has no case for them.
                case QueryTableType.qt_Caliber:
                    result = "QueryCaliber";
                    break;
                case QueryTableType.qt_CaliberGroup:
                    result = "QueryCaliberGroup";
                    break;
                case QueryTableType.qt_CaliberItem:
                    result = "QueryCaliberItem";
                    break;
                // A type with no case throws NotImplementedException. A new QueryTableType member
                // therefore needs a case here and in GetSeqName before either method is called
                // with it.
                default:
                    throw new NotImplementedException("不支持的参数表类型");
            }
            // The prefix is added once, after the switch, so each base name gets it exactly once.
            // GetIndexName later removes "SYS_" again when it shortens a table name into an index
            // name.
            result = "SYS_" + result;

           
            // Only pt_Query adds the extra "DES_" layer. The creators in this class always pass
            // pt_Create, so the tables they build carry the plain SYS_ name, for example
            // "SYS_QueryCaution".
            if (paramType == QueryParamType.pt_Query)
            {
                return "DES_" + result;
            }

            return result;
           
        }

        /// <summary>
        /// Puts "PK_" in front of the full table name. For example, "SYS_QueryCaution" gives
        /// "PK_SYS_QueryCaution". Every table creator names its primary key constraint this way,
        /// and unlike GetIndexName nothing is removed from the table name.
        /// </summary>
        public static string GetParmaryKeyName(string tableName)
        {
            return "PK_" + tableName;
        }

        /// <summary>
        /// Builds an index name from the upper-cased table name and the part of indexName after its
        /// first underscore. Example: "SYS_QueryModalDefine" with "qmd_title" becomes
        /// "QUERYMODALDEFINE". "DEFINE" is found at 10 and removed, leaving "QUERYMODAL". The
        /// underscore is at 3, so "title" is appended, giving "IDX_QUERYMODALtitle". The column
        /// part keeps its own case.
        /// </summary>
        public static string GetIndexName(string tableName,string indexName)
        {
            // Upper-casing first means the case-sensitive Replace matches "sys_" written in any
            // case. Replace removes every "SYS_" in the name, not only a leading one. A null
            // tableName throws NullReferenceException here.
            string temp = tableName.ToUpper().Replace("SYS_".ToUpper(), "");
            // Only the first "DEFINE" is found, so a name that contains it twice keeps the second
            // one. A result of -1 means the name has no "DEFINE" and is left as it is.
            int index = temp.IndexOf("DEFINE",StringComparison.OrdinalIgnoreCase);
            if (index > -1)
            {
                // Removes six characters, the length of "DEFINE", at the position found. For
                // example, "QUERYDRAGDEFINE" becomes "QUERYDRAG" and "QUERYTITLEDEFINE" becomes
                // "QUERYTITLE".
                temp=temp.Remove(index, 6);
            }
            index = -1;
            // Finds the first underscore in indexName, which marks the end of the column prefix
            // such as "qmd_" or "qb_". Everything up to and including it is dropped. With no
            // underscore, the whole indexName is kept, so "Title" stays "Title".
            index = indexName.IndexOf("_");
            // For the block table, "SYS_QueryBlock" with "qb_BlockTitle" gives
            // "IDX_QUERYBLOCKBlockTitle", because "QUERYBLOCK" contains no "DEFINE". If the only
            // underscore is the last character, as in "qmd_", Substring returns an empty string
            // and the result is just "IDX_" plus the table part.
            return "IDX_" + temp + (index > -1 ? indexName.Substring(index + 1) : indexName);
        }

        #region 创建所有表
        /// <summary>
        /// 创建所有查询的表
        /// </summary>
        public static void CreateAllQueryTable()
        {
            // Creates ten tables in turn. Each creator returns early when its table already
            // exists, so a second call after a failure part-way skips the tables already made and
            // goes on with the missing ones. The caliber tables are not part of this list.
            try
            {
                // A new instance is needed only to reach the private creators. It holds no state,
                // so the one instance serves all ten calls below.
                QueryTableProvider provider = new QueryTableProvider();
                // Every name is resolved with pt_Create, which gives the SYS_ form, here
                // "SYS_QueryModalDefine". This is also the name GetParmaryKeyName and GetIndexName
                // work from inside the creator.
                provider.CreateTableQueryModalDefine(QueryTableProvider.GetTableName(QueryTableType.qt_QueryModalDefine, QueryParamType.pt_Create));
                provider.CreateTableQueryModalGroup(QueryTableProvider.GetTableName(QueryTableType.qt_QueryModalGroup, QueryParamType.pt_Create));
                provider.CreateTableQueryBlockDefine(QueryTableProvider.GetTableName(QueryTableType.qt_QueryBlock, QueryParamType.pt_Create));
                provider.CreateTableQueryModalService(QueryTableProvider.GetTableName(QueryTableType.qt_QueryService, QueryParamType.pt_Create));
                provider.CreateTableQueryTitleDefine(QueryTableProvider.GetTableName(QueryTableType.qt_QueryTitleDefine, QueryParamType.pt_Create));
                provider.CreateTableQueryDragDefine(QueryTableProvider.GetTableName(QueryTableType.qt_QueryDragDefine, QueryParamType.pt_Create));
                provider.CreateTableQueryLevelDefine(QueryTableProvider.GetTableName(QueryTableType.qt_QueryLevel, QueryParamType.pt_Create));
                provider.CreateTableQueryDataLink(QueryTableProvider.GetTableName(QueryTableType.qt_QueryDataLink, QueryParamType.pt_Create));
                provider.CreateTableQuerySelectItem(QueryTableProvider.GetTableName(QueryTableType.qt_QuerySelectItem, QueryParamType.pt_Create));
                provider.CreateTableQueryCaution(QueryTableProvider.GetTableName(QueryTableType.qt_QueryCaution, QueryParamType.pt_Create));
            }
            catch
            {
                // The bare throw rethrows the same exception with its stack trace. Tables created
                // before the failure are not dropped and remain in the database.
                throw;
            }
        }
        #endregion

        #region 创建所有序列

        /// <summary>
        /// Creates ten sequences in the order below, with InsertDefaultData called between the
        /// SelectItem and Caution sequences. It creates no tables, and nothing here depends on the
        /// tables existing. Each sequence creator returns early when its sequence is already
        /// present.
        /// </summary>
        public static void CreateAllSequence()
        {
            // A new instance gives access to the private sequence creators. No state carries over
            // between calls, and each creator looks up its own sequence name.
            QueryTableProvider provider = new QueryTableProvider();
            provider.CreateSeqQueryModalDefine();
            provider.CreateSeqQueryModalGroup();
            provider.CreateSeqQueryTitleDefine();
            provider.CreateSeqQueryBlock();
            provider.CreateSeqQueryDragDefine();
            provider.CreateSeqQueryModalService();
            provider.CreateSeqQueryLevelDefine();
            provider.CreateSeqQueryDataLink();
            provider.CreateSeqQuerySelectItem();
            provider.InsertDefaultData();
            provider.CreateSeqQueryCaution();
        }

        #endregion

        #region  创建相应的表与序列

        /// <summary>
        /// Creates the table and then the sequence for a single type, and always calls
        /// InsertDefaultData afterwards. For qt_Caliber, qt_CaliberGroup, qt_CaliberItem or any
        /// other value without a case, the switch has no default: nothing is created, no exception
        /// is thrown, and only InsertDefaultData runs.
        /// </summary>
        public static void CreateTableAndSeq(QueryTableType tabletype)
        {
            QueryTableProvider provider = new QueryTableProvider();

            // Each case passes the same tabletype to GetTableName with pt_Create, so the table
            // name matches the one CreateAllQueryTable uses for that type. The sequence name is
            // looked up inside each CreateSeq… method.
            switch (tabletype)
            {
                case QueryTableType.qt_QueryModalDefine:
                    // The table is created before its sequence. Both steps skip an object that is
                    // already present.
                    provider.CreateTableQueryModalDefine(QueryTableProvider.GetTableName(tabletype, QueryParamType.pt_Create));
                    provider.CreateSeqQueryModalDefine();
                    break;
                case QueryTableType.qt_QueryModalGroup:
                    provider.CreateTableQueryModalGroup(QueryTableProvider.GetTableName(tabletype, QueryParamType.pt_Create));
                    provider.CreateSeqQueryModalGroup();
                    break;
                case QueryTableType.qt_QueryBlock:
                    provider.CreateTableQueryBlockDefine(QueryTableProvider.GetTableName(tabletype, QueryParamType.pt_Create));
                    provider.CreateSeqQueryBlock();
                    break;
                case QueryTableType.qt_QueryService:
                    // The service case creates "SYS_QueryModalService" and the sequence that
                    // GetSeqName returns for qt_QueryService. The two names are derived separately
                    // and only share the table type.
                    provider.CreateTableQueryModalService(QueryTableProvider.GetTableName(tabletype, QueryParamType.pt_Create));
                    provider.CreateSeqQueryModalService();
                    break;
                case QueryTableType.qt_QueryTitleDefine:
                    provider.CreateTableQueryTitleDefine(QueryTableProvider.GetTableName(tabletype, QueryParamType.pt_Create));
                    provider.CreateSeqQueryTitleDefine();
                    break;
                case QueryTableType.qt_QueryDragDefine:
                    provider.CreateTableQueryDragDefine(QueryTableProvider.GetTableName(tabletype, QueryParamType.pt_Create));
                    provider.CreateSeqQueryDragDefine();
                    break;
                case QueryTableType.qt_QueryLevel:
                    // qt_QueryLevel creates "SYS_QueryLevel" through the LevelDefine creator, and
                    // the sequence "SEQ_QUERYLEVELDEFINE". The table name and the sequence name
                    // differ here.
                    provider.CreateTableQueryLevelDefine(QueryTableProvider.GetTableName(tabletype, QueryParamType.pt_Create));
                    provider.CreateSeqQueryLevelDefine();
                    break;
                case QueryTableType.qt_QueryDataLink:
                    provider.CreateTableQueryDataLink(QueryTableProvider.GetTableName(tabletype, QueryParamType.pt_Create));
                    provider.CreateSeqQueryDataLink();
                    break;
                case QueryTableType.qt_QuerySelectItem:
                    provider.CreateTableQuerySelectItem(QueryTableProvider.GetTableName(tabletype, QueryParamType.pt_Create));
                    provider.CreateSeqQuerySelectItem();
                    break;
                case QueryTableType.qt_QueryCaution:
                    provider.CreateTableQueryCaution(QueryTableProvider.GetTableName(tabletype, QueryParamType.pt_Create));
                    provider.CreateSeqQueryCaution();
                    break;
            }

            // Runs after the switch whichever case matched, and also when no case matched.
            provider.InsertDefaultData();

        }

        #endregion

        private void InsertDefaultData()
        {
        }


        #region 序列

        /// <summary>
        /// 序列字段
        /// </summary>
        /// <param name="tableType"></param>
        /// <returns></returns>
        public static string GetSeqFieldForNext(QueryTableType tableType)
        {
            // Appends ".nextval" to the sequence name, so qt_QueryBlock gives
            // "SEQ_QUERYBLOCK.nextval". The text is for embedding in SQL, and the database
            // advances the sequence when it evaluates it. An unknown type throws
            // NotImplementedException from GetSeqName before any text is returned.
            return GetSeqName(tableType) + ".nextval";
        }

        /// <summary>
        /// Returns the ".currval" form. SQL that uses it reads the current value without advancing
        /// the sequence.
        /// </summary>
        public static string GetSeqFieldForCur(QueryTableType tableType)
        {
            // For example, qt_QueryCaution gives "SEQ_QUERYCAUTION.currval". On Oracle, currval
            // has a value only in a session that has already called nextval on that sequence.
            return GetSeqName(tableType) + ".currval";
        }

        /// <summary>
        /// 获取Sql:当前序列Sql并且返回该序列号
        /// </summary>
        /// <param name="tableType"></param>
        /// <returns></returns>
        public static string GetSqlForCurSeq(QueryTableType tableType)
        {
            // The helper supplies the current-value expression for the sequence name, and the
            // result is wrapped as "select <expression> from dual", so it returns one row with one
            // value. Helper is a new DatabaseHelper for this call.
            return string.Format("select {0} from {1}", Helper.GetCurrentSequenceValueSqlSeqName(QueryTableProvider.GetSeqName(tableType)), "dual");

        }

        /// <summary>
        ///  获取下一序列Sql并且返回该序列号
        /// </summary>
        /// <param name="tableType"></param>
        /// <returns></returns>
        public static string GetSqlForNextSeq(QueryTableType tableType)
        {
            // Has the same shape as GetSqlForCurSeq but uses the helper's next-value expression.
            // Each execution of the returned SQL therefore consumes one number from the sequence,
            // while building the string consumes none.
            return string.Format("select {0} from {1}", Helper.GetNextSequenceValueSqlBySeqName(GetSeqName(tableType)), "dual");
        }


        /// <summary>
        /// 序列字段:下一值
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="tableType"></param>
        /// <returns></returns>
        public static int GetSeqValueForNext(IDao dao, QueryTableType tableType)
        {
            // The SQL is built again on every call and nothing is cached. Each call consumes one
            // new number, so calling twice for the same row would skip a value.
            string sql = GetSqlForNextSeq(tableType);
            // ExecuteScalar gives the single selected value, and Convert.ToInt32 turns it into an
            // int. A value above Int32.MaxValue (2,147,483,647) throws OverflowException, a null
            // result becomes 0, and DBNull throws InvalidCastException.
            return Convert.ToInt32(dao.ExecuteScalar(sql));

        }

        // 获取下一个序列
        public static int GetSeqValueForNextEx(QueryTableType tableType) 
        {
            // Uses the Dao from GetQueryDAO instead of one passed in by the caller, so the number
            // comes from whatever Dao the current context holds when this runs.
            IDao dao = GetQueryDAO();
            string sql = GetSqlForNextSeq(tableType);
            // Follows the same conversion rules as GetSeqValueForNext: values beyond the Int32
            // range throw, and the sequence advances by one execution per call.
            return Convert.ToInt32(dao.ExecuteScalar(sql));
        }

        /// <summary>
        /// 序列字段:当前值
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="tableType"></param>
        /// <returns></returns>
        public static int GetSeqValueForCur(IDao dao, QueryTableType tableType)
        {
            // Reads without advancing. After GetSeqValueForNext returns 41, this returns 41 too,
            // as long as both run in the same database session. On Oracle, a session that has
            // never called nextval gets an error instead of a number.
            string sql = GetSqlForCurSeq(tableType);
            return Convert.ToInt32(dao.ExecuteScalar(sql));
        }


        #endregion

        /// <summary>
        /// 根据表类型获取对应的序列
        /// </summary>
        /// <param name="tableType"></param>
        /// <returns></returns>
        private static string GetSeqName(QueryTableType tableType)
        {
            // Maps each table type to a fixed sequence name. The method is private, so outside
            // code reaches sequences only through the GetSeq… and GetSqlFor… methods. Every case
            // assigns a name or throws, so null is never returned.
            string result = null;
            switch (tableType)
            {
                case QueryTableType.qt_QueryModalGroup:
                    result = "SEQ_QUERYMODALGROUP";
                    break;
                case QueryTableType.qt_QueryModalDefine:
                    result = "SEQ_QUERYMODALDEFINE";
                    break;
                case QueryTableType.qt_QueryBlock:
                    result = "SEQ_QUERYBLOCK";
                    break;
                case QueryTableType.qt_QueryService:
                    result = "SEQ_QUERYSERIVCE";
                    break;
                case QueryTableType.qt_QueryTitleDefine:
                    result = "SEQ_QUERYTITLEDEFINE";
                    break;
                case QueryTableType.qt_QueryDragDefine:
                    result = "SEQ_QUERYDRAGDEFINE";
                    break;
                case QueryTableType.qt_QueryLevel:
                    // qt_QueryLevel maps to "SEQ_QUERYLEVELDEFINE" while its table is
                    // "SYS_QueryLevel". Sequence names are fixed strings here and are not derived
                    // from the table names.
                    result = "SEQ_QUERYLEVELDEFINE";
                    break;
                case QueryTableType.qt_QueryDataLink:
                    result = "SEQ_QUERYDATALINK";
                    break;
                case QueryTableType.qt_QuerySelectItem:
                    result = "SEQ_QUERYSELECTITEM";
                    break;
                case QueryTableType.qt_QueryCaution:
                    result = "SEQ_QUERYCAUTION";
                    break;
                case QueryTableType.qt_Caliber:
                    // The three caliber sequence names are written in mixed case, unlike the
                    // upper-case names above. They are returned exactly as written and combined
                    // with ".nextval" or ".currval" unchanged.
                    result = "SEQ_QueryCaliber";
                    break;
                case QueryTableType.qt_CaliberGroup:
                    result = "SEQ_QueryCaliberGroup";
                    break;
                case QueryTableType.qt_CaliberItem:
                    result = "SEQ_QueryCaliberItem";
                    break;

                default:
                    // Follows the same rule as GetTableName: a type without a case throws
                    // NotImplementedException. The exception reaches callers of
                    // GetSeqFieldForNext, GetSqlForNextSeq, the value readers and the sequence
                    // creators alike.
                    throw new NotImplementedException("不支持的参数表类型");
            }

            return result;
        }


        #region 表的创建

        #region QueryModalDefine
        /// <summary>
        /// 创建数据表QueryModalDefine
        /// </summary>
        private void CreateTableQueryModalDefine(string tableName)
        {
            // Returns at once when the table exists, so nothing below runs on a second call.
            // Columns, the primary key and the title index are added only together with a new
            // table. A table that already exists with different columns is left unchanged.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            // 先创建字段，再创建表
            Dictionary<string, FieldItem> dict = new Dictionary<string, FieldItem>();


            // Each column is a new FieldItem stored under its ColumnDbName. Dictionary.Add throws
            // ArgumentException on a repeated name, so a duplicated column fails before
            // CreateTable is reached. Only qmd_id sets IsKey, so it alone becomes the primary key
            // below.
            FieldItem field = new FieldItem();
            field.ColumnDbName = "qmd_id";
            field.ColumnName = "主键";
            // Int32 columns in this table set NumericPrecision 10 with ColumnSize 0. The string
            // columns below instead set ColumnSize (300 for the title, 1000 for the description)
            // and leave precision and scale at 0.
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = true;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qmd_title";
            field.ColumnName = "标题";
            field.DbDataType = DataType.String;
            field.ColumnSize = 300;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qmd_Description";
            field.ColumnName = "描述信息";
            field.DbDataType = DataType.String;
            field.ColumnSize = 1000;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qmd_UserId";
            field.ColumnName = "所属用户";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            field = new FieldItem();
            field.ColumnDbName = "qmd_GroupId";
            field.ColumnName = "所属模版分组";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            // qmd_order is a 10-character string, not a number, so sorting by it compares text:
            // "10" sorts before "9".
            field = new FieldItem();
            field.ColumnDbName = "qmd_order";
            field.ColumnName = "order";
            field.DbDataType = DataType.String;
            field.ColumnSize = 10;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            // qmd_funtype is the only non-key column here with AllowDBNull false. It is also the
            // only one given a Defaultvalue, set to "0".
            field = new FieldItem();
            field.ColumnDbName = "qmd_funtype";
            field.ColumnName = "功能类型";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = false;
            field.Defaultvalue = "0";
            dict.Add(field.ColumnDbName, field);


            // CreateTable receives the whole dictionary at once. The constraints are added
            // afterwards because they name columns that must already exist in the table.
            DboManager.CreateTable(tableName, dict);

            // 表的描述，用于创建数据库约束
            TableDescribe table = new TableDescribe();
            // TableDescribe carries only the table name. Both AddConstraint calls below use it to
            // say which table the constraint belongs to.
            table.Name = tableName;

            // 主键创建
            string fieldName = "";
            // Joins every IsKey column with a trailing comma. With one key the loop yields
            // "qmd_id,". Two key columns would give "a,b,", which after trimming becomes the
            // composite key "a,b".
            foreach (KeyValuePair<string, FieldItem> fieldItem in dict)
            {
                if (fieldItem.Value.IsKey)
                {
                    fieldName += fieldItem.Value.ColumnDbName + ",";
                }
            }
            // With no key column the string stays empty and no primary key constraint is added.
            if (!String.IsNullOrEmpty(fieldName))
            {
                // ","[0] is the char ',', so TrimEnd strips only trailing commas. The constraint
                // is named "PK_SYS_QueryModalDefine" by GetParmaryKeyName.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, table, fieldName.TrimEnd(","[0]));
            }

            // 创建标题的索引
            if (!String.IsNullOrEmpty(dict["qmd_title"].ColumnDbName))
            {
                // Adds the index "IDX_QUERYMODALtitle" on qmd_title alone. The dictionary lookup
                // is case-sensitive, so the key must match the ColumnDbName added above exactly.
                // Otherwise the indexer throws KeyNotFoundException after the table and its key
                // already exist.
                DboManager.AddConstraint(GetIndexName(tableName, dict["qmd_title"].ColumnDbName), ConstraintType.Index, table, dict["qmd_title"].ColumnDbName);
            }
        }
        #endregion

        #region QueryModalGroup
        /// <summary>
        /// 创建数据表QueryModalGroup
        /// </summary>
        private void CreateTableQueryModalGroup(string tableName)
        {
            // Skips the whole method for an existing table. Changing a column below therefore has
            // no effect on a database that already holds SYS_QueryModalGroup.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }

            // 先创建字段，再创建表
            Dictionary<string, FieldItem> dict = new Dictionary<string, FieldItem>();


            // Follows the modal-define layout with a qmg_ prefix. qmg_id is the only column marked
            // IsKey and the only one besides qmg_funtype that rejects nulls.
            FieldItem field = new FieldItem();
            field.ColumnDbName = "qmg_id";
            field.ColumnName = "主键";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = true;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qmg_title";
            field.ColumnName = "标题";
            field.DbDataType = DataType.String;
            field.ColumnSize = 300;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qmg_Description";
            field.ColumnName = "描述信息";
            field.DbDataType = DataType.String;
            field.ColumnSize = 1000;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            field = new FieldItem();
            field.ColumnDbName = "qmg_ParentID";
            field.ColumnName = "上级父节点";
            field.DbDataType = DataType.String;
            field.ColumnSize = 0;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            // qmg_order is a 10-character string as well, so values compare as text rather than as
            // numbers.
            field = new FieldItem();
            field.ColumnDbName = "qmg_order";
            field.ColumnName = "order";
            field.DbDataType = DataType.String;
            field.ColumnSize = 10;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            // Like qmd_funtype, qmg_funtype has AllowDBNull false and Defaultvalue "0". The other
            // non-key columns here accept nulls.
            field = new FieldItem();
            field.ColumnDbName = "qmg_funtype";
            field.ColumnName = "功能类型";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = false;
            field.Defaultvalue = "0";
            dict.Add(field.ColumnDbName, field);
            // 数据表是默认对用一个实例对象
            DboManager.CreateTable(tableName, dict);

            // A new TableDescribe names the table for the constraints below. The primary key comes
            // out as "PK_SYS_QueryModalGroup".
            TableDescribe table = new TableDescribe();
            table.Name = tableName;
            // 主键创建
            string fieldName = "";
            foreach (KeyValuePair<string, FieldItem> fieldItem in dict)
            {
                if (fieldItem.Value.IsKey)
                {
                    fieldName += fieldItem.Value.ColumnDbName + ",";
                }
            }
            if (!String.IsNullOrEmpty(fieldName))
            {
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, table, fieldName.TrimEnd(","[0]));
            }

            // 创建标题的索引
            if (!String.IsNullOrEmpty(dict["qmg_title"].ColumnDbName))
            {
                // Gives "IDX_QUERYMODALGROUPtitle": the table name contains no "DEFINE", so only
                // "SYS_" is removed before the column part "title" is appended.
                DboManager.AddConstraint(GetIndexName(tableName, dict["qmg_title"].ColumnDbName), ConstraintType.Index, table, dict["qmg_title"].ColumnDbName);
            }
        }
        #endregion

        #region QueryModalService
        /// <summary>
        /// 创建数据表QueryModalService
        /// </summary>
        private void CreateTableQueryModalService(string tableName)
        {
            // Unlike the other table creators, this one adds no index. The table has no title
            // column, so only the primary key follows CreateTable.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            // 先创建字段，再创建表
            Dictionary<string, FieldItem> dict = new Dictionary<string, FieldItem>();


            // qms_ModalID is the key, so the table holds at most one row per qms_ModalID value.
            FieldItem field = new FieldItem();
            field.ColumnDbName = "qms_ModalID";
            field.ColumnName = "主键";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = true;
            dict.Add(field.ColumnDbName, field);

            // qms_Setting and qms_CanChangerange are Blob columns. ColumnSize, precision and scale
            // all stay 0 for them.
            field = new FieldItem();
            field.ColumnDbName = "qms_Setting";
            field.ColumnName = "setting";
            field.DbDataType = DataType.Blob;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qms_CanChangerange";
            field.ColumnName = "CanChangerange";
            field.DbDataType = DataType.Blob;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            // qms_condition is a string of up to 1000 characters and accepts nulls, like every
            // column here except the key.
            field = new FieldItem();
            field.ColumnDbName = "qms_condition";
            field.ColumnName = "Condition";
            field.DbDataType = DataType.String;
            field.ColumnSize = 1000;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            field = new FieldItem();
            field.ColumnDbName = "qms_Range";
            field.ColumnName = "Range";
            field.DbDataType = DataType.String;
            field.ColumnSize = 1000;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qms_DataArea";
            field.ColumnName = "DataArea";
            field.DbDataType = DataType.String;
            field.ColumnSize = 1000;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);
            // 数据表是默认对用一个实例对象
            DboManager.CreateTable(tableName, dict);
            TableDescribe table = new TableDescribe();
            table.Name = tableName;
            // 主键创建
            string fieldName = "";
            foreach (KeyValuePair<string, FieldItem> fieldItem in dict)
            {
                if (fieldItem.Value.IsKey)
                {
                    fieldName += fieldItem.Value.ColumnDbName + ",";
                }
            }
            if (!String.IsNullOrEmpty(fieldName))
            {
                // The constraint is named "PK_SYS_QueryModalService" and is the last object this
                // method adds.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, table, fieldName.TrimEnd(","[0]));
            }
        }
        #endregion

        #region QueryBlock
        /// <summary>
        /// 创建数据表QueryBlock
        /// </summary>
        private void CreateTableQueryBlockDefine(string tableName)
        {
            // The table is created under the name passed in, which both entry points resolve to
            // "SYS_QueryBlock". The same early return applies when that table exists.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            // 先创建字段，再创建表
            Dictionary<string, FieldItem> dict = new Dictionary<string, FieldItem>();


            // qb_BlockID is the only key column. qb_ModalId is an ordinary nullable Int32, and no
            // foreign key is added here, so nothing in the database ties a block to an existing
            // modal row.
            FieldItem field = new FieldItem();
            field.ColumnDbName = "qb_BlockID";
            field.ColumnName = "主键";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = true;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qb_ModalId";
            field.ColumnName = "ModalId";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            field = new FieldItem();
            field.ColumnDbName = "qb_BlockTitle";
            field.ColumnName = "标题";
            field.DbDataType = DataType.String;
            field.ColumnSize = 300;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qb_BlockName";
            field.ColumnName = "BlockName";
            field.DbDataType = DataType.String;
            field.ColumnSize = 300;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qb_BlockCondition";
            field.ColumnName = "BlockCondition";
            field.DbDataType = DataType.String;
            field.ColumnSize = 1000;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            // Position and size columns are Int32 except qb_Hight, which is declared as
            // DataType.String with ColumnSize 0.
            field = new FieldItem();
            field.ColumnDbName = "qb_PosX";
            field.ColumnName = "PosX";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qb_PosY";
            field.ColumnName = "PosY";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            field = new FieldItem();
            field.ColumnDbName = "qb_Width";
            field.ColumnName = "Width";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qb_Hight";
            field.ColumnName = "Hight";
            field.DbDataType = DataType.String;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            // qb_AutoMake uses DataType.Blob while qb_BinaryData and qb_griddata use
            // DataType.Binary. The two types are passed to CreateTable as distinct values.
            field = new FieldItem();
            field.ColumnDbName = "qb_AutoMake";
            field.ColumnName = "AutoMake";
            field.DbDataType = DataType.Blob;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qb_HorzAlign";
            field.ColumnName = "HorzAlign";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            field = new FieldItem();
            field.ColumnDbName = "qb_HorzIndent";
            field.ColumnName = "HorzIndent";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qb_VertAlign";
            field.ColumnName = "VertAlign";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qb_OwnerId";
            field.ColumnName = "OwnerId";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            field = new FieldItem();
            field.ColumnDbName = "qb_BlockType";
            field.ColumnName = "BlockType";
            field.DbDataType = DataType.String;
            field.ColumnSize = 20;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qb_BinaryData";
            field.ColumnName = "BinaryData";
            field.DbDataType = DataType.Binary;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            // From here the column names mix upper-case "QB_" and lower-case "qb_" prefixes. The
            // dictionary keys are case-sensitive, so the title lookup below must use
            // "qb_BlockTitle" exactly as added.
            field = new FieldItem();
            field.ColumnDbName = "QB_ConditionShow";
            field.ColumnName = "ConditionShow";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "QB_AutoRow";
            field.ColumnName = "AutoRow";
            field.DbDataType = DataType.String;
            field.ColumnSize = 20;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "QB_IsShowPage";
            field.ColumnName = "IsShowPage";
            field.DbDataType = DataType.String;
            field.ColumnSize = 20;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            field = new FieldItem();
            field.ColumnDbName = "QB_Distance";
            field.ColumnName = "Distance";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "QB_PageRowCount";
            field.ColumnName = "PageRowCount";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "QB_SortFlag";
            field.ColumnName = "SortFlag";
            field.DbDataType = DataType.String;
            field.ColumnSize = 20;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            field = new FieldItem();
            field.ColumnDbName = "QB_ViewRowCount";
            field.ColumnName = "ViewRowCount";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "QB_SHOWSUM";
            field.ColumnName = "ShowSum";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "QB_SHOWZERO";
            field.ColumnName = "ShowZero";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            field = new FieldItem();
            field.ColumnDbName = "qb_griddata";
            field.ColumnName = "GridData";
            field.DbDataType = DataType.Binary;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            // qb_relationtype has AllowDBNull false and no Defaultvalue. It is the only non-key
            // column in this table that rejects nulls, so every insert must supply it.
            field = new FieldItem();
            field.ColumnDbName = "qb_relationtype";
            field.ColumnName = "RelationType";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);
            // 数据表是默认对用一个实例对象
            DboManager.CreateTable(tableName, dict);

            TableDescribe table = new TableDescribe();
            table.Name = tableName;
            // 主键创建
            string fieldName = "";
            foreach (KeyValuePair<string, FieldItem> fieldItem in dict)
            {
                if (fieldItem.Value.IsKey)
                {
                    fieldName += fieldItem.Value.ColumnDbName + ",";
                }
            }
            if (!String.IsNullOrEmpty(fieldName))
            {
                // The primary key is named "PK_SYS_QueryBlock" and covers qb_BlockID alone.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, table, fieldName.TrimEnd(","[0]));
            }

            // 创建标题的索引
            if (!String.IsNullOrEmpty(dict["qb_BlockTitle"].ColumnDbName))
            {
                // Builds "IDX_QUERYBLOCKBlockTitle": the column part keeps "BlockTitle" after the
                // first underscore of "qb_BlockTitle", in its original case.
                DboManager.AddConstraint(GetIndexName(tableName, dict["qb_BlockTitle"].ColumnDbName), ConstraintType.Index, table, dict["qb_BlockTitle"].ColumnDbName);
            }
        }
        #endregion

        #region QueryTitleDefine
        /// <summary>
        /// 创建数据表QueryTitleDefine
        /// </summary>
        private void CreateTableQueryTitleDefine(string tableName)
        {
            
            // Returns before any column is built when the table exists. Both entry points pass
            // "SYS_QueryTitleDefine", which the index naming below shortens.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            // 先创建字段，再创建表
            Dictionary<string, FieldItem> dict = new Dictionary<string, FieldItem>();


            // qtd_id is the only key and the only column that rejects nulls. The other eight
            // columns accept nulls.
            FieldItem field = new FieldItem();
            field.ColumnDbName = "qtd_id";
            field.ColumnName = "主键";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = true;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qtd_title";
            field.ColumnName = "标题";
            field.DbDataType = DataType.String;
            field.ColumnSize = 300;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            field = new FieldItem();
            field.ColumnDbName = "qtd_Context";
            field.ColumnName = "内容";
            field.DbDataType = DataType.String;
            field.ColumnSize = 1000;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qtd_Align";
            field.ColumnName = "Align";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            // qtd_BlockId is a plain nullable Int32. No constraint links it to the block table.
            field = new FieldItem();
            field.ColumnDbName = "qtd_BlockId";
            field.ColumnName = "BlockId";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            // qtd_PackedPropertiesStr holds at most 20 characters.
            field = new FieldItem();
            field.ColumnDbName = "qtd_PackedPropertiesStr";
            field.ColumnName = "PackedPropertiesStr";
            field.DbDataType = DataType.String;
            field.ColumnSize = 20;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qtd_FontColor";
            field.ColumnName = "FontColor";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 20;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            field = new FieldItem();
            field.ColumnDbName = "qtd_FontName";
            field.ColumnName = "FontName";
            field.DbDataType = DataType.String;
            field.ColumnSize = 20;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            // qtd_FontName and qtd_FontSize are both 20-character strings, so the font size is
            // stored as text and not as a number.
            field = new FieldItem();
            field.ColumnDbName = "qtd_FontSize";
            field.ColumnName = "FontSize";
            field.DbDataType = DataType.String;
            field.ColumnSize = 20;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);
            // 数据表是默认对用一个实例对象
            DboManager.CreateTable(tableName, dict);

            TableDescribe table = new TableDescribe();
            table.Name = tableName;
            // 主键创建
            string fieldName = "";
            foreach (KeyValuePair<string, FieldItem> fieldItem in dict)
            {
                if (fieldItem.Value.IsKey)
                {
                    fieldName += fieldItem.Value.ColumnDbName + ",";
                }
            }
            if (!String.IsNullOrEmpty(fieldName))
            {
                // The primary key keeps the full table name, "PK_SYS_QueryTitleDefine", while the
                // index below gets a shortened name.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, table, fieldName.TrimEnd(","[0]));
            }

            // 创建标题的索引
            if (!String.IsNullOrEmpty(dict["qtd_title"].ColumnDbName))
            {
                // GetIndexName drops both "SYS_" and "DEFINE": "QUERYTITLEDEFINE" becomes
                // "QUERYTITLE", giving "IDX_QUERYTITLEtitle".
                DboManager.AddConstraint(GetIndexName(tableName, dict["qtd_title"].ColumnDbName), ConstraintType.Index, table, dict["qtd_title"].ColumnDbName);
            }
        }
        #endregion

        #region QueryDragDefine
        /// <summary>
        /// 创建数据表QueryDragDefine
        /// </summary>
        private void CreateTableQueryDragDefine(string tableName)
        {
            // When "SYS_QueryDragDefine" already exists, no column, key or index below is applied.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            // 先创建字段，再创建表
            Dictionary<string, FieldItem> dict = new Dictionary<string, FieldItem>();


            // qdd_id is the single key column. qdd_ViewId, qdd_BlockId and qdd_RefFieldId are
            // plain nullable Int32 columns, and no foreign keys are added for them.
            FieldItem field = new FieldItem();
            field.ColumnDbName = "qdd_id";
            field.ColumnName = "主键";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = true;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qdd_title";
            field.ColumnName = "标题";
            field.DbDataType = DataType.String;
            field.ColumnSize = 300;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            field = new FieldItem();
            field.ColumnDbName = "qdd_ViewId";
            field.ColumnName = "ViewId";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qdd_LayoutType";
            field.ColumnName = "LayoutType";
            field.DbDataType = DataType.String;
            field.ColumnSize = 20;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qdd_DragType";
            field.ColumnName = "DragType";
            field.DbDataType = DataType.String;
            field.ColumnSize = 20;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            field = new FieldItem();
            field.ColumnDbName = "qdd_BlockId";
            field.ColumnName = "BlockId";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            // qdd_SelectList allows 1000 characters, while qdd_RefFields allows 300.
            field = new FieldItem();
            field.ColumnDbName = "qdd_SelectList";
            field.ColumnName = "SelectList";
            field.DbDataType = DataType.String;
            field.ColumnSize = 1000;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            // qdd_order is a 10-character string, so it orders as text, the same as the other
            // order columns in this class.
            field = new FieldItem();
            field.ColumnDbName = "qdd_order";
            field.ColumnName = "Order";
            field.DbDataType = DataType.String;
            field.ColumnSize = 10;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qdd_RefFieldId";
            field.ColumnName = "RefFieldId";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            field = new FieldItem();
            field.ColumnDbName = "qdd_RefFields";
            field.ColumnName = "RefFields";
            field.DbDataType = DataType.String;
            field.ColumnSize = 300;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qdd_EnumSplit";
            field.ColumnName = "EnumSplit";
            field.DbDataType = DataType.String;
            field.ColumnSize = 20;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qdd_Prepose";
            field.ColumnName = "Prepose";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qdd_postpose";
            field.ColumnName = "postpose";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            // The prefix switches to upper-case "QDD_" from here. Each name is stored and used
            // exactly as written.
            field = new FieldItem();
            field.ColumnDbName = "QDD_ConditionLen";
            field.ColumnName = "conditionLen";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "QDD_ShowSum";
            field.ColumnName = "showsum";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            // QDD_DefaultValue is a 10-character string column of the table itself. It is separate
            // from FieldItem.Defaultvalue, which no column in this table sets.
            field = new FieldItem();
            field.ColumnDbName = "QDD_DefaultValue";
            field.ColumnName = "defaultvalue";
            field.DbDataType = DataType.String;
            field.ColumnSize = 10;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            field = new FieldItem();
            field.ColumnDbName = "QDD_HideDrag";
            field.ColumnName = "hidedrag";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "QDD_LOCKSELECTITEM";
            field.ColumnName = "lockselectitem";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);
            // 数据表是默认对用一个实例对象
            DboManager.CreateTable(tableName, dict);
            TableDescribe table = new TableDescribe();
            table.Name = tableName;
            // 主键创建
            string fieldName = "";
            foreach (KeyValuePair<string, FieldItem> fieldItem in dict)
            {
                if (fieldItem.Value.IsKey)
                {
                    fieldName += fieldItem.Value.ColumnDbName + ",";
                }
            }
            if (!String.IsNullOrEmpty(fieldName))
            {
                // The primary key is named "PK_SYS_QueryDragDefine".
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, table, fieldName.TrimEnd(","[0]));
            }

            // 创建标题的索引
            if (!String.IsNullOrEmpty(dict["qdd_title"].ColumnDbName))
            {
                // Gives "IDX_QUERYDRAGtitle": "QUERYDRAGDEFINE" loses "DEFINE" before the column
                // part "title" is appended.
                DboManager.AddConstraint(GetIndexName(tableName, dict["qdd_title"].ColumnDbName), ConstraintType.Index, table, dict["qdd_title"].ColumnDbName);
            }
        }
        #endregion

        #region QueryLevelDefine
        /// <summary>
        /// 创建数据表QueryLevel
        /// </summary>
        private void CreateTableQueryLevelDefine(string tableName)
        {
            // Both entry points pass "SYS_QueryLevel", even though the method is named
            // LevelDefine. Because the name holds no "DEFINE", nothing extra is stripped when the
            // index name is built.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            // 先创建字段，再创建表
            Dictionary<string, FieldItem> dict = new Dictionary<string, FieldItem>();


            FieldItem field = new FieldItem();
            field.ColumnDbName = "qld_id";
            field.ColumnName = "主键";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = true;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qld_title";
            field.ColumnName = "标题";
            field.DbDataType = DataType.String;
            field.ColumnSize = 300;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            // qld_Dragid is a nullable Int32. No constraint ties it to the drag table.
            field = new FieldItem();
            field.ColumnDbName = "qld_Dragid";
            field.ColumnName = "dragid";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            field = new FieldItem();
            field.ColumnDbName = "qld_Level";
            field.ColumnName = "Level";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            // qld_Visible is a 5-character string, not a numeric or boolean column.
            field = new FieldItem();
            field.ColumnDbName = "qld_Visible";
            field.ColumnName = "visbile";
            field.DbDataType = DataType.String;
            field.ColumnSize = 5;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qld_order";
            field.ColumnName = "Order";
            field.DbDataType = DataType.String;
            field.ColumnSize = 10;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qld_FieldId";
            field.ColumnName = "Field";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qld_width";
            field.ColumnName = "Width";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);
            // 数据表是默认对用一个实例对象
            DboManager.CreateTable(tableName, dict);

            TableDescribe table = new TableDescribe();
            table.Name = tableName;
            // 主键创建
            string fieldName = "";
            foreach (KeyValuePair<string, FieldItem> fieldItem in dict)
            {
                if (fieldItem.Value.IsKey)
                {
                    fieldName += fieldItem.Value.ColumnDbName + ",";
                }
            }
            if (!String.IsNullOrEmpty(fieldName))
            {
                // The primary key is named "PK_SYS_QueryLevel" and covers qld_id only.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, table, fieldName.TrimEnd(","[0]));
            }

            // 创建标题的索引
            if (!String.IsNullOrEmpty(dict["qld_title"].ColumnDbName))
            {
                // Gives "IDX_QUERYLEVELtitle".
                DboManager.AddConstraint(GetIndexName(tableName, dict["qld_title"].ColumnDbName), ConstraintType.Index, table, dict["qld_title"].ColumnDbName);
            }
        }
        #endregion

        #region QueryDataLink
        /// <summary>
        /// 创建数据表QueryDataLink
        /// </summary>
        private void CreateTableQueryDataLink(string tableName)
        {
            // The caller passes "SYS_QueryDataLink". The early return leaves an existing table of
            // that name unchanged.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            // 先创建字段，再创建表
            Dictionary<string, FieldItem> dict = new Dictionary<string, FieldItem>();


            FieldItem field = new FieldItem();
            field.ColumnDbName = "qdl_id";
            field.ColumnName = "主键";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = true;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qdl_title";
            field.ColumnName = "标题";
            field.DbDataType = DataType.String;
            field.ColumnSize = 300;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            // Column prefixes here are qdl_ for some columns and qld_ for others (qld_Code,
            // qld_Blockid, qld_LinkExpression, qld_order). SQL against this table must use each
            // name as written.
            field = new FieldItem();
            field.ColumnDbName = "qld_Code";
            field.ColumnName = "代码";
            field.DbDataType = DataType.String;
            field.ColumnSize = 20;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            field = new FieldItem();
            field.ColumnDbName = "qld_Blockid";
            field.ColumnName = "BlockId";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qld_LinkExpression";
            field.ColumnName = "LinkExpression";
            field.DbDataType = DataType.String;
            field.ColumnSize = 300;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qdl_Selects";
            field.ColumnName = "Selects";
            field.DbDataType = DataType.String;
            field.ColumnSize = 300;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qdl_PosX";
            field.ColumnName = "PosX";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qdl_PosY";
            field.ColumnName = "PosY";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            // qdl_ColNum, qdl_RowNum, qdl_EditMode and qdl_DataType are nullable Int32 columns
            // with precision 0.
            field = new FieldItem();
            field.ColumnDbName = "qdl_ColNum";
            field.ColumnName = "ColNum";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qdl_RowNum";
            field.ColumnName = "RowNum";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qdl_EditMode";
            field.ColumnName = "EditMode";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            field = new FieldItem();
            field.ColumnDbName = "qdl_DataType";
            field.ColumnName = "DataType";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qld_order";
            field.ColumnName = "Order";
            field.DbDataType = DataType.String;
            field.ColumnSize = 10;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);
            // 数据表是默认对用一个实例对象
            DboManager.CreateTable(tableName, dict);
            TableDescribe table = new TableDescribe();
            table.Name = tableName;
            // 主键创建
            string fieldName = "";
            foreach (KeyValuePair<string, FieldItem> fieldItem in dict)
            {
                if (fieldItem.Value.IsKey)
                {
                    fieldName += fieldItem.Value.ColumnDbName + ",";
                }
            }
            if (!String.IsNullOrEmpty(fieldName))
            {
                // The primary key is named "PK_SYS_QueryDataLink" and covers qdl_id alone.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, table, fieldName.TrimEnd(","[0]));
            }

            // 创建标题的索引
            if (!String.IsNullOrEmpty(dict["qdl_title"].ColumnDbName))
            {
                // The lookup uses "qdl_title" and produces "IDX_QUERYDATALINKtitle".
                DboManager.AddConstraint(GetIndexName(tableName, dict["qdl_title"].ColumnDbName), ConstraintType.Index, table, dict["qdl_title"].ColumnDbName);
            }
        }
        #endregion

        #region QueryCaution
        /// <summary>
        /// 创建数据表QueryCaution
        /// </summary>
        private void CreateTableQueryCaution(string tableName)
        {
            // Both entry points pass "SYS_QueryCaution". An existing table of that name ends the
            // method here.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            // 先创建字段，再创建表
            Dictionary<string, FieldItem> dict = new Dictionary<string, FieldItem>();


            FieldItem field = new FieldItem();
            field.ColumnDbName = "qc_id";
            field.ColumnName = "主键";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = true;
            dict.Add(field.ColumnDbName, field);

            // qc_blockid sets NumericPrecision 10 like the key. The other Int32 column,
            // qc_cautionsign, leaves precision at 0.
            field = new FieldItem();
            field.ColumnDbName = "qc_blockid";
            field.ColumnName = "块ID";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            field = new FieldItem();
            field.ColumnDbName = "qc_fieldcode";
            field.ColumnName = "指标ID";
            field.DbDataType = DataType.String;
            field.ColumnSize = 1000;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qc_title";
            field.ColumnName = "标题";
            field.DbDataType = DataType.String;
            field.ColumnSize = 1000;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qc_cautionsign";
            field.ColumnName = "比较符";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            // qc_value is stored as text of up to 1000 characters, whatever the type of the value
            // it is compared against.
            field = new FieldItem();
            field.ColumnDbName = "qc_value";
            field.ColumnName = "比较值";
            field.DbDataType = DataType.String;
            field.ColumnSize = 1000;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            field = new FieldItem();
            field.ColumnDbName = "qc_description";
            field.ColumnName = "预警说明";
            field.DbDataType = DataType.String;
            field.ColumnSize = 1000;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            // qc_cautioncolor is a string of up to 1000 characters and accepts nulls.
            field = new FieldItem();
            field.ColumnDbName = "qc_cautioncolor";
            field.ColumnName = "预警颜色";
            field.DbDataType = DataType.String;
            field.ColumnSize = 1000;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);
            // 数据表是默认对用一个实例对象
            DboManager.CreateTable(tableName, dict);
            TableDescribe table = new TableDescribe();
            table.Name = tableName;
            // 主键创建
            string fieldName = "";
            foreach (KeyValuePair<string, FieldItem> fieldItem in dict)
            {
                if (fieldItem.Value.IsKey)
                {
                    fieldName += fieldItem.Value.ColumnDbName + ",";
                }
            }
            if (!String.IsNullOrEmpty(fieldName))
            {
                // The primary key is named "PK_SYS_QueryCaution".
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, table, fieldName.TrimEnd(","[0]));
            }

            // 创建标题的索引
            if (!String.IsNullOrEmpty(dict["qc_title"].ColumnDbName))
            {
                // Produces "IDX_QUERYCAUTIONtitle". The title column here is 1000 characters long,
                // not 300 as in most other tables, and it is indexed all the same.
                DboManager.AddConstraint(GetIndexName(tableName, dict["qc_title"].ColumnDbName), ConstraintType.Index, table, dict["qc_title"].ColumnDbName);
            }
        }
        #endregion

        #region QuerySelectItem
        /// <summary>
        /// 创建数据表QuerySelectItem
        /// </summary>
        private void CreateTableQuerySelectItem(string tableName)
        {
            // Both entry points pass "SYS_QuerySelectItem". An existing table is left as it is.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            // 先创建字段，再创建表
            Dictionary<string, FieldItem> dict = new Dictionary<string, FieldItem>();


            // qsi_id is the only key column and the only one that rejects nulls.
            FieldItem field = new FieldItem();
            field.ColumnDbName = "qsi_id";
            field.ColumnName = "主键";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = true;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qsi_title";
            field.ColumnName = "标题";
            field.DbDataType = DataType.String;
            field.ColumnSize = 300;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qsi_code";
            field.ColumnName = "代码";
            field.DbDataType = DataType.String;
            field.ColumnSize = 1000;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            // qsi_dragid is a nullable Int32. No foreign key is created for it.
            field = new FieldItem();
            field.ColumnDbName = "qsi_dragid";
            field.ColumnName = "DragId";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qsi_GatherType";
            field.ColumnName = "GatherType";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qsi_FieldType";
            field.ColumnName = "FieldType";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);


            field = new FieldItem();
            field.ColumnDbName = "qsi_DotNum";
            field.ColumnName = "DotNum";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "qsi_JECS";
            field.ColumnName = "JECS";
            field.DbDataType = DataType.Int32;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);

            // qsi_order is a 10-character string and orders as text.
            field = new FieldItem();
            field.ColumnDbName = "qsi_order";
            field.ColumnName = "Order";
            field.DbDataType = DataType.String;
            field.ColumnSize = 10;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            dict.Add(field.ColumnDbName, field);
            // 数据表是默认对用一个实例对象
            DboManager.CreateTable(tableName, dict);
            TableDescribe table = new TableDescribe();
            table.Name = tableName;
            // 主键创建
            string fieldName = "";
            foreach (KeyValuePair<string, FieldItem> fieldItem in dict)
            {
                if (fieldItem.Value.IsKey)
                {
                    fieldName += fieldItem.Value.ColumnDbName + ",";
                }
            }
            if (!String.IsNullOrEmpty(fieldName))
            {
                // The primary key is named "PK_SYS_QuerySelectItem".
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, table, fieldName.TrimEnd(","[0]));
            }

            // 创建标题的索引
            if (!String.IsNullOrEmpty(dict["qsi_title"].ColumnDbName))
            {
                // Produces "IDX_QUERYSELECTITEMtitle" on qsi_title.
                DboManager.AddConstraint(GetIndexName(tableName, dict["qsi_title"].ColumnDbName), ConstraintType.Index, table, dict["qsi_title"].ColumnDbName);
            }
        }
        #endregion

        #endregion

        #region 序列的创建
        #region Seq:QueryModalDefine
        /// <summary>
        /// 创建序列:QueryModalDefine
        /// </summary>
        private void CreateSeqQueryModalDefine()
        {
            // SequenceDescribe gets only a Name. Start value, increment and any other settings
            // stay at whatever a new SequenceDescribe holds.
            SequenceDescribe seq = new SequenceDescribe();
            seq.Name = GetSeqName(QueryTableType.qt_QueryModalDefine);
            // Returns before CreateSequence when "SEQ_QUERYMODALDEFINE" is reported to exist.
            // Repeated setup runs therefore leave the sequence and its current value untouched,
            // and numbering continues.
            if (DboManager.ObjectExsist(seq.Name, DataBaseObjectType.Sequence))
            {
                return;
            }
            // Runs only when the check above found no such sequence.
            DboManager.CreateSequence(seq);
        }
        #endregion

        #region Seq:QueryModalGroup
        /// <summary>
        /// 创建序列:QueryModalGroup
        /// </summary>
        private void CreateSeqQueryModalGroup()
        {
            SequenceDescribe seq = new SequenceDescribe();
            // The name is "SEQ_QUERYMODALGROUP". GetSeqValueForNext with qt_QueryModalGroup reads
            // from this sequence.
            seq.Name = GetSeqName(QueryTableType.qt_QueryModalGroup);
            if (DboManager.ObjectExsist(seq.Name, DataBaseObjectType.Sequence))
            {
                return;
            }
            DboManager.CreateSequence(seq);
        }
        #endregion

        #region Seq:QueryModalService
        /// <summary>
        /// 创建序列:QueryModalService
        /// </summary>
        private void CreateSeqQueryModalService()
        {
            SequenceDescribe seq = new SequenceDescribe();
            // The name comes from qt_QueryService, the same type whose table is
            // "SYS_QueryModalService". This method and the table creator share only that type.
            seq.Name = GetSeqName(QueryTableType.qt_QueryService);
            if (DboManager.ObjectExsist(seq.Name, DataBaseObjectType.Sequence))
            {
                return;
            }
            DboManager.CreateSequence(seq);
        }
        #endregion

        #region Seq:QueryBlock
        /// <summary>
        /// 创建序列:QueryBlock
        /// </summary>
        private void CreateSeqQueryBlock()
        {
            SequenceDescribe seq = new SequenceDescribe();
            // The name is "SEQ_QUERYBLOCK", the same sequence GetSeqFieldForNext(qt_QueryBlock)
            // turns into "SEQ_QUERYBLOCK.nextval".
            seq.Name = GetSeqName(QueryTableType.qt_QueryBlock);
            if (DboManager.ObjectExsist(seq.Name, DataBaseObjectType.Sequence))
            {
                return;
            }
            DboManager.CreateSequence(seq);
        }
        #endregion

        #region Seq:QueryTitleDefine
        /// <summary>
        /// 创建序列:QueryTitleDefine
        /// </summary>
        private void CreateSeqQueryTitleDefine()
        {
            SequenceDescribe seq = new SequenceDescribe();
            // The name is "SEQ_QUERYTITLEDEFINE". An existing sequence keeps its value.
            seq.Name = GetSeqName(QueryTableType.qt_QueryTitleDefine);
            if (DboManager.ObjectExsist(seq.Name, DataBaseObjectType.Sequence))
            {
                return;
            }
            DboManager.CreateSequence(seq);
        }
        #endregion

        #region Seq:QueryDragDefine
        /// <summary>
        /// 创建序列:QueryDragDefine
        /// </summary>
        private void CreateSeqQueryDragDefine()
        {
            SequenceDescribe seq = new SequenceDescribe();
            // The name is "SEQ_QUERYDRAGDEFINE". It is created only if the existence check finds
            // nothing.
            seq.Name = GetSeqName(QueryTableType.qt_QueryDragDefine);
            if (DboManager.ObjectExsist(seq.Name, DataBaseObjectType.Sequence))
            {
                return;
            }
            DboManager.CreateSequence(seq);
        }
        #endregion

        #region Seq:QueryLevelDefine
        /// <summary>
        /// 创建序列:QueryLevelDefine
        /// </summary>
        private void CreateSeqQueryLevelDefine()
        {
            SequenceDescribe seq = new SequenceDescribe();
            // The name is "SEQ_QUERYLEVELDEFINE", while the matching table is "SYS_QueryLevel".
            seq.Name = GetSeqName(QueryTableType.qt_QueryLevel);
            if (DboManager.ObjectExsist(seq.Name, DataBaseObjectType.Sequence))
            {
                return;
            }
            DboManager.CreateSequence(seq);
        }
        #endregion

        #region Seq:QueryDataLink
        /// <summary>
        /// 创建序列:QueryDataLink
        /// </summary>
        private void CreateSeqQueryDataLink()
        {
            SequenceDescribe seq = new SequenceDescribe();
            // The name is "SEQ_QUERYDATALINK". GetSqlForNextSeq(qt_QueryDataLink) selects from
            // this sequence.
            seq.Name = GetSeqName(QueryTableType.qt_QueryDataLink);
            if (DboManager.ObjectExsist(seq.Name, DataBaseObjectType.Sequence))
            {
                return;
            }
            DboManager.CreateSequence(seq);
        }
        #endregion

        #region Seq:QuerySelectItem
        /// <summary>
        /// 创建序列:QuerySelectItem
        /// </summary>
        private void CreateSeqQuerySelectItem()
        {
            SequenceDescribe seq = new SequenceDescribe();
            // The name is "SEQ_QUERYSELECTITEM". CreateAllSequence calls InsertDefaultData right
            // after this method.
            seq.Name = GetSeqName(QueryTableType.qt_QuerySelectItem);
            if (DboManager.ObjectExsist(seq.Name, DataBaseObjectType.Sequence))
            {
                return;
            }
            DboManager.CreateSequence(seq);
        }
        #endregion

        #region Seq:QueryCaution
        /// <summary>
        /// 创建序列:QueryCaution
        /// </summary>
        private void CreateSeqQueryCaution()
        {
            SequenceDescribe seq = new SequenceDescribe();
            // The name is "SEQ_QUERYCAUTION". CreateAllSequence creates it last, after
            // InsertDefaultData.
            seq.Name = GetSeqName(QueryTableType.qt_QueryCaution);
            if (DboManager.ObjectExsist(seq.Name, DataBaseObjectType.Sequence))
            {
                return;
            }
            DboManager.CreateSequence(seq);
        }
        #endregion
        #endregion
    }
}
