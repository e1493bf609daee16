/*
 * Builds the names and schema for the portal's notice, layout-scheme and file-download tables, and
 * creates those tables and their sequences when they are missing. GetTableName turns a
 * NoticeTableType into a SYS_-prefixed name, with DES_ in front for design time. The static entry
 * points pass the runtime names to private CreateTable* builders. Each builder describes its
 * columns as FieldItem entries, returns early if the table exists, asks DboManager to create it,
 * then adds a primary key and, for some tables, an index on the title column. Sequence names come
 * from GetSeqName and are read through Oracle-style "select ... from dual" SQL run on the current
 * context's DAO.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.PortalIndexModules
{
    /// <summary>
    /// Holds no fields. Its instance methods are all private and are reached only through the
    /// static entry points, which create a throwaway instance for each call.
    /// </summary>
    public class NoticeTableProvider
    {
        /// <summary>
        /// 获取IDAO
        /// </summary>
        /// <returns></returns>
        public static IDao GetDAO()
        {
            // Reads the DAO from AppUtils.CurrentContext on every call instead of keeping it in a
            // field, so each caller gets whatever the current context holds at that moment.
            return AppUtils.CurrentContext.Dao;
        }

        /// <summary>
        /// 获取文章表的IDAO
        /// </summary>
        /// <returns></returns>
        public static IDao GetCharacterNoticeDAO()
        {
            // Returns the same context DAO as GetDAO. GetSeqValueForNextEx uses it when the caller
            // has no DAO of its own.
            return AppUtils.CurrentContext.Dao;
        }

        /// <summary>
        /// Combines a per-type base name with fixed prefixes. For example, qt_LayoutScheme at
        /// runtime gives SYS_LayoutScheme, and at design time gives DES_SYS_LayoutScheme.
        /// </summary>
        public static string GetTableName(NoticeTableType tableType, NoticeParamType paramType)
        {
            string tableName;

            #region 获取表名

            // Only the six listed enum values have a base name. Any other value reaches default
            // and throws NotImplementedException before any prefix is added.
            switch (tableType)
            {
                case NoticeTableType.qt_CharacterNotice:
                    tableName = "CharacterNotice";
                    break;

                case NoticeTableType.qt_LayoutScheme:
                    tableName = "LayoutScheme";
                    break;
                case NoticeTableType.qt_LayoutSchemeProperty:
                    tableName = "LayoutSchemeProperty";
                    break;
                case NoticeTableType.qt_LayoutSchemeWindowProperty:
                    tableName = "LayoutSchemeWindowProperty";
                    break;
                case NoticeTableType.qt_FileDataDownLoad:
                    tableName = "FileDataDownLoad";
                    break;
                // qt_CharacterInModule has a table name here, but neither
                // CreateAllCharacterNoticeTable nor CreateTableAndSeq builds a table for it.
                case NoticeTableType.qt_CharacterInModule:
                    tableName = "CharacterInModule";
                    break;
                default:
                    throw new NotImplementedException("不支持的参数表类型");
            }
            #endregion

            // SYS_ is added after the switch so that every case shares it. GetIndexName later
            // strips it off again when it builds index names.
            tableName = "SYS_" + tableName;
            // Only qpt_DesignTime adds the extra DES_ prefix. Every other NoticeParamType value
            // returns the plain SYS_ name, the same as runtime.
            if (paramType == NoticeParamType.qpt_DesignTime)
            {
                return "DES_" + tableName;
            }

            return tableName;
        }

        /// <summary>
        /// Prefixes the whole table name as given. For example, SYS_CharacterNotice gives
        /// PK_SYS_CharacterNotice, and the design-time table would give PK_DES_SYS_CharacterNotice.
        /// </summary>
        public static string GetParmaryKeyName(string tableName)
        {
            return "PK_" + tableName;
        }

        public static string GetIndexName(string tableName, string indexName)
        {           
            // Upper-cases first so the removal matches whatever case the caller used. Replace
            // removes every SYS_ it finds, so DES_SYS_CharacterNotice becomes DES_CHARACTERNOTICE.
            string newTableName = tableName.ToUpper().Replace("SYS_".ToUpper(), "");
            // The search ignores case, but it only finds the first DEFINE. Remove then cuts
            // exactly its six characters, so any later DEFINE in the name stays.
            int indexOf = newTableName.IndexOf("DEFINE", StringComparison.OrdinalIgnoreCase);
            if (indexOf > -1)
                newTableName = newTableName.Remove(indexOf, 6);//为了避免IDX_DESYSXXXX中标准表存在DEFINE字符串，要将其过滤
            indexOf = -1;
            // Everything up to and including the first underscore of indexName is dropped, so
            // cn_title becomes title. A name with no underscore is appended whole.
            indexOf = indexName.IndexOf("_");
            // For SYS_CharacterNotice and cn_title the result is IDX_CHARACTERNOTICEtitle. The
            // table part is upper-cased and the column part keeps its own case, with no separator
            // between them.
            return "IDX_" + newTableName + (indexOf > -1 ? indexName.Substring(indexOf + 1) : indexName);
        }

        /// <summary>
        /// Creates five runtime tables in a fixed order but no sequences, so CreateAllSequence is
        /// needed as well. Tables already present are left as they are. An exception from one
        /// builder stops the ones after it, while the tables created before it remain.
        /// </summary>
        public static void CreateAllCharacterNoticeTable()
        {
            try
            {
                // A new instance is needed only because the builders are instance methods. It
                // carries nothing from one builder call to the next.
                NoticeTableProvider provider = new NoticeTableProvider();
                // Every call here passes qpt_Runtime, so this method never creates the DES_
                // design-time tables.
                provider.CreateTableCharacterNotice(GetTableName(NoticeTableType.qt_CharacterNotice, NoticeParamType.qpt_Runtime));
                provider.CreateTableLayoutScheme(GetTableName(NoticeTableType.qt_LayoutScheme, NoticeParamType.qpt_Runtime));
                provider.CreateTableLayoutSchemeProperty(GetTableName(NoticeTableType.qt_LayoutSchemeProperty, NoticeParamType.qpt_Runtime));
                provider.CreateTableLayoutSchemeWindowProperty(GetTableName(NoticeTableType.qt_LayoutSchemeWindowProperty, NoticeParamType.qpt_Runtime));
                provider.CreateTableFileDataDownLoad(GetTableName(NoticeTableType.qt_FileDataDownLoad, NoticeParamType.qpt_Runtime));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Creates the five sequences that match the tables above. Each one is checked by name
        /// first, so calling this again creates nothing new and leaves existing sequence values
        /// untouched.
        /// </summary>
        public static void CreateAllSequence()
        {
            NoticeTableProvider provider = new NoticeTableProvider();
            provider.CreateSeqCharacterNotice();
            provider.CreateSeqLayoutScheme();
            provider.CreateSeqLayoutSchemeProperty();
            provider.CreateSeqLayoutSchemeWindowProperty();
            provider.CreateSeqFileDataDownLoad();
        }

        /// <summary>
        /// Creates one runtime table and then its sequence. Types without a case here, including
        /// qt_CharacterInModule, fall to default and return quietly, with no exception.
        /// </summary>
        public static void CreateTableAndSeq(NoticeTableType tabletype)
        {
            NoticeTableProvider provider = new NoticeTableProvider();
            // Table and sequence names come from separate maps: GetTableName here, and GetSeqName
            // inside each CreateSeq* method.
            switch (tabletype)
            {
                case NoticeTableType.qt_CharacterNotice:
                    // The table is built before the sequence. If table creation throws, the
                    // sequence for that type is not created either.
                    provider.CreateTableCharacterNotice(GetTableName(tabletype, NoticeParamType.qpt_Runtime));
                    provider.CreateSeqCharacterNotice();
                    break;

                case NoticeTableType.qt_LayoutScheme:
                    provider.CreateTableLayoutScheme(GetTableName(tabletype, NoticeParamType.qpt_Runtime));
                    provider.CreateSeqLayoutScheme();
                    break;
                case NoticeTableType.qt_LayoutSchemeProperty:
                    provider.CreateTableLayoutSchemeProperty(GetTableName(tabletype, NoticeParamType.qpt_Runtime));
                    provider.CreateSeqLayoutSchemeProperty();
                    break;
                case NoticeTableType.qt_LayoutSchemeWindowProperty:
                    provider.CreateTableLayoutSchemeWindowProperty(GetTableName(tabletype, NoticeParamType.qpt_Runtime));
                    provider.CreateSeqLayoutSchemeWindowProperty();
                    break;
                case NoticeTableType.qt_FileDataDownLoad:
                    provider.CreateTableFileDataDownLoad(GetTableName(tabletype, NoticeParamType.qpt_Runtime));
                    provider.CreateSeqFileDataDownLoad();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns only an expression, for example SEQ_CharacterNotice.nextval, for the caller to
        /// place inside its own SQL. Each evaluation of it in the database advances the sequence.
        /// </summary>
        public static string GetSeqFieldForNext(NoticeTableType tableType)
        {
            return string.Format("{0}.{1}", GetSeqName(tableType), "nextval");
        }

        /// <summary>
        /// Returns an expression such as SEQ_LayoutScheme.currval. In Oracle, currval is defined
        /// only after nextval has been read in the same session, so this must follow a nextval in
        /// that session.
        /// </summary>
        public static string GetSeqFieldForCur(NoticeTableType tableType)
        {
            return string.Format("{0}.{1}", GetSeqName(tableType), "currval");
        }

        /// <summary>
        /// Builds a standalone query against Oracle's one-row dual table, for example select
        /// SEQ_CharacterNotice.currval from dual. It is bound by the same-session rule as
        /// GetSeqFieldForCur.
        /// </summary>
        public static string GetSqlForCurSeq(NoticeTableType tableType)
        {
            return string.Format("select {0}.{1} from {2}", GetSeqName(tableType), "currval", "dual");
        }

        /// <summary>
        /// Builds, for example, select SEQ_FileDataDownLoad.nextval from dual. Every run of this
        /// SQL consumes a number, even if the caller only wanted to look at the value.
        /// </summary>
        public static string GetSqlForNextSeq(NoticeTableType tableType)
        {
            return string.Format("select {0}.{1} from {2}", GetSeqName(tableType), "nextval", "dual");
        }

        /// <summary>
        /// Runs the nextval query on the DAO passed in and converts the scalar with
        /// Convert.ToInt32. That call throws OverflowException once the sequence goes past
        /// Int32.MaxValue (2147483647).
        /// </summary>
        public static int GetSeqValueForNext(IDao dao, NoticeTableType tableType)
        {
            return Convert.ToInt32(dao.ExecuteScalar(GetSqlForNextSeq(tableType)));
        }
        /// <summary>
        /// Works like GetSeqValueForNext, but fetches the DAO itself through GetCharacterNoticeDAO,
        /// which is the current context's DAO.
        /// </summary>
        public static int GetSeqValueForNextEx(NoticeTableType tableType)
        {
            IDao dao = NoticeTableProvider.GetCharacterNoticeDAO();
            return Convert.ToInt32(dao.ExecuteScalar(GetSqlForNextSeq(tableType)));
        }

        /// <summary>
        /// Must run in the database session that already drew nextval for this sequence; otherwise
        /// Oracle has no currval to return and the query fails.
        /// </summary>
        public static int GetSeqValueForCur(IDao dao, NoticeTableType tableType)
        {
            return Convert.ToInt32(dao.ExecuteScalar(GetSqlForCurSeq(tableType)));
        }

        /// <summary>
        /// Maps a table type to its fixed sequence name. These names carry no SYS_ or DES_ prefix,
        /// so the runtime and design-time tables of one type share a single sequence name.
        /// </summary>
        private static string GetSeqName(NoticeTableType tableType)
        {
            string seqName;
            switch (tableType)
            {
                case NoticeTableType.qt_CharacterNotice:
                    seqName = "SEQ_CharacterNotice";
                    break;

                case NoticeTableType.qt_LayoutScheme:
                    seqName = "SEQ_LayoutScheme";
                    break;

                case NoticeTableType.qt_LayoutSchemeProperty:
                    seqName = "SEQ_LayoutSchemeProperty";
                    break;

                case NoticeTableType.qt_LayoutSchemeWindowProperty:
                    seqName = "SEQ_LayoutSchemeWindowProperty";
                    break;

                case NoticeTableType.qt_FileDataDownLoad:
                    seqName = "SEQ_FileDataDownLoad";
                    break;

                case NoticeTableType.qt_CharacterInModule:
                    seqName = "SEQ_FileDataDownLoad";
                    break;
                default:
                    // An unknown type throws here, so every GetSeq* and GetSqlFor* method throws
                    // for it too, before any SQL is run.
                    throw new NotImplementedException("不支持的参数表类型");

            }
            return seqName;
        }

        #region 创建物理表

        /// <summary>
        /// Describes the notice table column by column, creates it, then adds a primary key on
        /// cn_id and an index on cn_title. Because the method returns at once when the table
        /// exists, the key and the index are added only on the run that creates the table.
        /// </summary>
        private void CreateTableCharacterNotice(string tableName)
        {
            ///如果表已经存在，跳出
            if (CaltaFen.Library.DAO.DboManager.TableExsist(tableName))
                return;      

            #region 创建字段

            // Keyed by database column name. Dictionary.Add throws ArgumentException if two
            // columns share a name, which stops the method before CreateTable is reached.
            Dictionary<string, FieldItem> cols = new Dictionary<string, FieldItem>();

            FieldItem colItem_ID = new FieldItem();
            colItem_ID.ColumnDbName = "cn_id";
            colItem_ID.ColumnName = "主键";
            colItem_ID.DbDataType = DataType.qdt_int;
            colItem_ID.ColumnSize = 0;
            colItem_ID.NumericPrecision = 10;
            colItem_ID.NumericScale = 0;
            // cn_id is the only non-nullable column in this table. Its IsKey flag is what the
            // primary-key loop below looks for.
            colItem_ID.AllowDBNull = false;
            colItem_ID.IsKey = true;
            cols.Add(colItem_ID.ColumnDbName, colItem_ID);

            FieldItem colItem_Title = new FieldItem();
            colItem_Title.ColumnDbName = "cn_title";
            colItem_Title.ColumnName = "标题";
            colItem_Title.DbDataType = DataType.qdt_varchar;
            // The title is limited to 300 characters. It is also the column that gets an index
            // after the table is created.
            colItem_Title.ColumnSize = 300;
            colItem_Title.NumericPrecision = 0;
            colItem_Title.NumericScale = 0;
            colItem_Title.AllowDBNull = true;
            colItem_Title.IsKey = false;
            cols.Add(colItem_Title.ColumnDbName, colItem_Title);

            FieldItem colItem_Content = new FieldItem();
            colItem_Content.ColumnDbName = "cn_content";
            colItem_Content.ColumnName = "内容";
            // Content uses qdt_Text, the same type later given to the property column, for free
            // text with no length cap set here.
            colItem_Content.DbDataType = DataType.qdt_Text;
            colItem_Content.ColumnSize = 0;
            colItem_Content.NumericPrecision = 10;
            colItem_Content.NumericScale = 0;
            colItem_Content.AllowDBNull = true;
            colItem_Content.IsKey = false;
            cols.Add(colItem_Content.ColumnDbName, colItem_Content);

            FieldItem colItem_CreateDate = new FieldItem();
            colItem_CreateDate.ColumnDbName = "cn_createdate";
            colItem_CreateDate.ColumnName = "创建日期";
            colItem_CreateDate.DbDataType = DataType.qdt_DateTime;
            colItem_CreateDate.ColumnSize = 0;
            colItem_CreateDate.NumericPrecision = 10;
            colItem_CreateDate.NumericScale = 0;
            // Apart from cn_id, every column here allows null, so a row can be inserted with only
            // its key filled in.
            colItem_CreateDate.AllowDBNull = true;
            colItem_CreateDate.IsKey = false;
            cols.Add(colItem_CreateDate.ColumnDbName, colItem_CreateDate);

            FieldItem colItem_ModifyDate = new FieldItem();
            colItem_ModifyDate.ColumnDbName = "cn_editdate";
            colItem_ModifyDate.ColumnName = "编辑日期";
            colItem_ModifyDate.DbDataType = DataType.qdt_DateTime;
            colItem_ModifyDate.ColumnSize = 10;
            colItem_ModifyDate.NumericPrecision = 0;
            colItem_ModifyDate.NumericScale = 0;
            colItem_ModifyDate.AllowDBNull = true;
            colItem_ModifyDate.IsKey = false;
            cols.Add(colItem_ModifyDate.ColumnDbName, colItem_ModifyDate);


            FieldItem colItem_Author = new FieldItem();
            colItem_Author.ColumnDbName = "cn_author";
            colItem_Author.ColumnName = "作者";
            colItem_Author.DbDataType = DataType.qdt_varchar;
            colItem_Author.ColumnSize = 1000;
            colItem_Author.NumericPrecision = 0;
            colItem_Author.NumericScale = 0;
            colItem_Author.AllowDBNull = true;
            colItem_Author.IsKey = false;
            cols.Add(colItem_Author.ColumnDbName, colItem_Author);

            FieldItem colItem_NoticeType = new FieldItem();
            // The notice type is kept as a nullable int, so a row may carry no type at all.
            colItem_NoticeType.ColumnDbName = "cn_noticetype";
            colItem_NoticeType.ColumnName = "文章类型";
            colItem_NoticeType.DbDataType = DataType.qdt_int;
            colItem_NoticeType.ColumnSize = 0;
            colItem_NoticeType.NumericPrecision = 0;
            colItem_NoticeType.NumericScale = 0;
            colItem_NoticeType.AllowDBNull = true;
            colItem_NoticeType.IsKey = false;
            cols.Add(colItem_NoticeType.ColumnDbName, colItem_NoticeType);

            FieldItem colItem_UserID = new FieldItem();
            // Creator ID is a nullable int with no constraint added in this method that ties it to
            // any user table.
            colItem_UserID.ColumnDbName = "cn_createuserid";
            colItem_UserID.ColumnName = "创建人ID";
            colItem_UserID.DbDataType = DataType.qdt_int;
            colItem_UserID.ColumnSize = 0;
            colItem_UserID.NumericPrecision = 0;
            colItem_UserID.NumericScale = 0;
            colItem_UserID.AllowDBNull = true;
            colItem_UserID.IsKey = false;
            cols.Add(colItem_UserID.ColumnDbName, colItem_UserID);


            FieldItem colItem_UserIP = new FieldItem();
            colItem_UserIP.ColumnDbName = "cn_createuserip";
            colItem_UserIP.ColumnName = "创建人Ip";
            colItem_UserIP.DbDataType = DataType.qdt_varchar;
            colItem_UserIP.ColumnSize = 1000;
            colItem_UserIP.NumericPrecision = 0;
            colItem_UserIP.NumericScale = 0;
            colItem_UserIP.AllowDBNull = true;
            colItem_UserIP.IsKey = false;
            cols.Add(colItem_UserIP.ColumnDbName, colItem_UserIP);

            FieldItem colItem_NoticeProperty = new FieldItem();
            colItem_NoticeProperty.ColumnDbName = "cn_property";
            colItem_NoticeProperty.ColumnName = "文章属性";
            colItem_NoticeProperty.DbDataType = DataType.qdt_Text;
            colItem_NoticeProperty.ColumnSize = 0;
            colItem_NoticeProperty.NumericPrecision = 0;
            colItem_NoticeProperty.NumericScale = 0;
            colItem_NoticeProperty.AllowDBNull = true;
            colItem_NoticeProperty.IsKey = false;
            cols.Add(colItem_NoticeProperty.ColumnDbName, colItem_NoticeProperty);

            FieldItem colItem_NoticeOrder = new FieldItem();
            colItem_NoticeOrder.ColumnDbName = "cn_order";
            colItem_NoticeOrder.ColumnName = "排序";
            // cn_order is varchar(1000) rather than a number, so sorting on it compares text, and
            // '10' sorts before '9'.
            colItem_NoticeOrder.DbDataType = DataType.qdt_varchar;
            colItem_NoticeOrder.ColumnSize = 1000;
            colItem_NoticeOrder.NumericPrecision = 0;
            colItem_NoticeOrder.NumericScale = 0;
            colItem_NoticeOrder.AllowDBNull = true;
            colItem_NoticeOrder.IsKey = false;
            cols.Add(colItem_NoticeOrder.ColumnDbName, colItem_NoticeOrder);
            #endregion

            ///创建表
            CaltaFen.Library.DAO.DboManager.CreateTable(tableName,cols);

            //创建key
            TableDescribe tableInfo = new TableDescribe();
            // TableDescribe is given only the table name. AddConstraint receives the key columns
            // separately, as a comma-separated string.
            tableInfo.Name = tableName;
            string primaryKeys = "";
            // Collects each IsKey column as name plus a comma. Here that is only cn_id, giving
            // "cn_id,", which TrimEnd turns into cn_id. Several key columns would form a composite
            // key, in the order the dictionary enumerates them.
            foreach (KeyValuePair<string, CaltaFen.Library.DAO.FieldItem> col in cols)
            {
                if (col.Value.IsKey)
                {
                    primaryKeys += col.Value.ColumnDbName + ",";
                }
            }
            // Skipped when no column is marked IsKey, so a table without a key column gets no
            // primary-key constraint rather than an empty one.
            if (!string.IsNullOrEmpty(primaryKeys))
            {
                // At runtime the constraint is named PK_SYS_CharacterNotice. It must come after
                // CreateTable because the table has to exist first.
                CaltaFen.Library.DAO.DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, tableInfo, primaryKeys.TrimEnd(','));
            }

            //创建索引
            if (!string.IsNullOrEmpty(colItem_Title.ColumnDbName))
            {
                // Adds an index named IDX_CHARACTERNOTICEtitle on the single cn_title column,
                // built through GetIndexName from the full table name.
                CaltaFen.Library.DAO.DboManager.AddConstraint(GetIndexName(tableName, colItem_Title.ColumnDbName), ConstraintType.Index, tableInfo, colItem_Title.ColumnDbName);
            }
        }

        /// <summary>
        /// Follows the same steps as the notice table: existence check, column dictionary,
        /// CreateTable, a primary key on ls_id and an index on ls_title.
        /// </summary>
        private void CreateTableLayoutScheme(string tableName)
        {
            ///如果表已经存在，跳出
            if (CaltaFen.Library.DAO.DboManager.TableExsist(tableName))
                return;


            #region 创建字段

            Dictionary<string, FieldItem> cols = new Dictionary<string, FieldItem>();

            FieldItem colItem_ID = new FieldItem();
            colItem_ID.ColumnDbName = "ls_id";
            colItem_ID.ColumnName = "主键";
            colItem_ID.DbDataType = DataType.qdt_int;
            colItem_ID.ColumnSize = 0;
            colItem_ID.NumericPrecision = 10;
            colItem_ID.NumericScale = 0;
            // ls_id is the only non-nullable, key column in this table.
            colItem_ID.AllowDBNull = false;
            colItem_ID.IsKey = true;
            cols.Add(colItem_ID.ColumnDbName, colItem_ID);

            FieldItem colItem_Title = new FieldItem();
            colItem_Title.ColumnDbName = "ls_title";
            colItem_Title.ColumnName = "标题";
            colItem_Title.DbDataType = DataType.qdt_varchar;
            colItem_Title.ColumnSize = 300;
            colItem_Title.NumericPrecision = 0;
            colItem_Title.NumericScale = 0;
            colItem_Title.AllowDBNull = true;
            colItem_Title.IsKey = false;
            cols.Add(colItem_Title.ColumnDbName, colItem_Title);

            FieldItem colItem_SchemeStyle = new FieldItem();
            // Scheme style, generated page URL and selected layout are each stored as free text of
            // up to 1000 characters.
            colItem_SchemeStyle.ColumnDbName = "ls_schemestyle";
            colItem_SchemeStyle.ColumnName = "方案样式";
            colItem_SchemeStyle.DbDataType = DataType.qdt_varchar;
            colItem_SchemeStyle.ColumnSize = 1000;
            colItem_SchemeStyle.NumericPrecision = 0;
            colItem_SchemeStyle.NumericScale = 0;
            colItem_SchemeStyle.AllowDBNull = true;
            colItem_SchemeStyle.IsKey = false;
            cols.Add(colItem_SchemeStyle.ColumnDbName, colItem_SchemeStyle);

            FieldItem colItem_SchemePageUrl = new FieldItem();
            colItem_SchemePageUrl.ColumnDbName = "ls_schemepageurl";
            colItem_SchemePageUrl.ColumnName = "方案生成url";
            colItem_SchemePageUrl.DbDataType = DataType.qdt_varchar;
            colItem_SchemePageUrl.ColumnSize = 1000;
            colItem_SchemePageUrl.NumericPrecision = 10;
            colItem_SchemePageUrl.NumericScale = 0;
            colItem_SchemePageUrl.AllowDBNull = true;
            colItem_SchemePageUrl.IsKey = false;
            cols.Add(colItem_SchemePageUrl.ColumnDbName, colItem_SchemePageUrl);


            FieldItem colItem_SchemePageSelectLayout = new FieldItem();
            colItem_SchemePageSelectLayout.ColumnDbName = "ls_schemepageselectlayout";
            colItem_SchemePageSelectLayout.ColumnName = "方案选择的布局";
            colItem_SchemePageSelectLayout.DbDataType = DataType.qdt_varchar;
            colItem_SchemePageSelectLayout.ColumnSize = 1000;
            colItem_SchemePageSelectLayout.NumericPrecision = 10;
            colItem_SchemePageSelectLayout.NumericScale = 0;
            colItem_SchemePageSelectLayout.AllowDBNull = true;
            colItem_SchemePageSelectLayout.IsKey = false;
            cols.Add(colItem_SchemePageSelectLayout.ColumnDbName, colItem_SchemePageSelectLayout);


            FieldItem colItem_NoticeOrder = new FieldItem();
            colItem_NoticeOrder.ColumnDbName = "ls_order";
            colItem_NoticeOrder.ColumnName = "排序字段";
            // ls_order is text too, so values order as strings rather than as numbers.
            colItem_NoticeOrder.DbDataType = DataType.qdt_varchar;
            colItem_NoticeOrder.ColumnSize = 1000;
            colItem_NoticeOrder.NumericPrecision = 0;
            colItem_NoticeOrder.NumericScale = 0;
            colItem_NoticeOrder.AllowDBNull = true;
            colItem_NoticeOrder.IsKey = false;
            cols.Add(colItem_NoticeOrder.ColumnDbName, colItem_NoticeOrder);
            #endregion

            ///创建表
            CaltaFen.Library.DAO.DboManager.CreateTable(tableName, cols);

            //创建key
            TableDescribe tableInfo = new TableDescribe();
            tableInfo.Name = tableName;
            string primaryKeys = "";
            foreach (KeyValuePair<string, CaltaFen.Library.DAO.FieldItem> col in cols)
            {
                if (col.Value.IsKey)
                {
                    primaryKeys += col.Value.ColumnDbName + ",";
                }
            }
            if (!string.IsNullOrEmpty(primaryKeys))
            {
                // At runtime this key is named PK_SYS_LayoutScheme.
                CaltaFen.Library.DAO.DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, tableInfo, primaryKeys.TrimEnd(','));
            }

            ///创建索引
            if (!string.IsNullOrEmpty(colItem_Title.ColumnDbName))
            {
                // Gives IDX_LAYOUTSCHEMEtitle, since GetIndexName drops SYS_ and upper-cases the
                // table part, and keeps only title from ls_title.
                CaltaFen.Library.DAO.DboManager.AddConstraint(GetIndexName(tableName, colItem_Title.ColumnDbName), ConstraintType.Index, tableInfo, colItem_Title.ColumnDbName);
            }
        }

        /// <summary>
        /// Holds display settings such as title visibility, colours, images and size. It gets a
        /// primary key on lsp_id but, unlike the two tables above, no index.
        /// </summary>
        private void CreateTableLayoutSchemeProperty(string tableName)
        {
            ///如果表已经存在，跳出
            if (CaltaFen.Library.DAO.DboManager.TableExsist(tableName))
                return;


            #region 创建字段

            Dictionary<string, FieldItem> cols = new Dictionary<string, FieldItem>();

            FieldItem colItem_ID = new FieldItem();
            colItem_ID.ColumnDbName = "lsp_id";
            colItem_ID.ColumnName = "主键";
            colItem_ID.DbDataType = DataType.qdt_int;
            colItem_ID.ColumnSize = 0;
            colItem_ID.NumericPrecision = 10;
            colItem_ID.NumericScale = 0;
            colItem_ID.AllowDBNull = false;
            colItem_ID.IsKey = true;
            cols.Add(colItem_ID.ColumnDbName, colItem_ID);

            FieldItem colItem_ShowTitle = new FieldItem();
            colItem_ShowTitle.ColumnDbName = "lsp_showtitle";
            colItem_ShowTitle.ColumnName = "是否显示标题";
            // Boolean flags here allow null, so a row can hold null as well as true or false for
            // whether the title is shown.
            colItem_ShowTitle.DbDataType = DataType.qdt_Boolean;
            colItem_ShowTitle.ColumnSize = 0;
            colItem_ShowTitle.NumericPrecision = 0;
            colItem_ShowTitle.NumericScale = 0;
            colItem_ShowTitle.AllowDBNull = true;
            colItem_ShowTitle.IsKey = false;
            cols.Add(colItem_ShowTitle.ColumnDbName, colItem_ShowTitle);

            FieldItem colItem_TitleColor = new FieldItem();
            colItem_TitleColor.ColumnDbName = "lsp_titlecolor";
            colItem_TitleColor.ColumnName = "标题颜色";
            colItem_TitleColor.DbDataType = DataType.qdt_varchar;
            colItem_TitleColor.ColumnSize = 300;
            colItem_TitleColor.NumericPrecision = 0;
            colItem_TitleColor.NumericScale = 0;
            colItem_TitleColor.AllowDBNull = true;
            colItem_TitleColor.IsKey = false;
            cols.Add(colItem_TitleColor.ColumnDbName, colItem_TitleColor);


            FieldItem colItem_TitleIcon = new FieldItem();
            colItem_TitleIcon.ColumnDbName = "lsp_titleicon";
            colItem_TitleIcon.ColumnName = "标题图标图片";
            colItem_TitleIcon.DbDataType = DataType.qdt_varchar;
            colItem_TitleIcon.ColumnSize = 1000;
            colItem_TitleIcon.NumericPrecision = 10;
            colItem_TitleIcon.NumericScale = 0;
            colItem_TitleIcon.AllowDBNull = true;
            colItem_TitleIcon.IsKey = false;
            cols.Add(colItem_TitleIcon.ColumnDbName, colItem_TitleIcon);

            FieldItem colItem_TitleBarIcon = new FieldItem();
            colItem_TitleBarIcon.ColumnDbName = "lsp_titlebaricon";
            colItem_TitleBarIcon.ColumnName = "标题栏图片";
            colItem_TitleBarIcon.DbDataType = DataType.qdt_varchar;
            colItem_TitleBarIcon.ColumnSize = 1000;
            colItem_TitleBarIcon.NumericPrecision = 10;
            colItem_TitleBarIcon.NumericScale = 0;
            colItem_TitleBarIcon.AllowDBNull = true;
            colItem_TitleBarIcon.IsKey = false;
            cols.Add(colItem_TitleBarIcon.ColumnDbName, colItem_TitleBarIcon);

            FieldItem colItem_WindowBackGroundImg = new FieldItem();
            colItem_WindowBackGroundImg.ColumnDbName = "lsp_windowbackgroundimg";
            colItem_WindowBackGroundImg.ColumnName = "模块背景";
            colItem_WindowBackGroundImg.DbDataType = DataType.qdt_varchar;
            colItem_WindowBackGroundImg.ColumnSize = 1000;
            colItem_WindowBackGroundImg.NumericPrecision = 0;
            colItem_WindowBackGroundImg.NumericScale = 0;
            colItem_WindowBackGroundImg.AllowDBNull = true;
            colItem_WindowBackGroundImg.IsKey = false;
            cols.Add(colItem_WindowBackGroundImg.ColumnDbName, colItem_WindowBackGroundImg);

            FieldItem colItem_Height = new FieldItem();
            colItem_Height.ColumnDbName = "lsp_height";
            colItem_Height.ColumnName = "模块高度";
            // Height and width are varchar(50), so they are kept as text, and any numeric use
            // needs parsing first.
            colItem_Height.DbDataType = DataType.qdt_varchar;
            colItem_Height.ColumnSize = 50;
            colItem_Height.NumericPrecision = 0;
            colItem_Height.NumericScale = 0;
            colItem_Height.AllowDBNull = true;
            colItem_Height.IsKey = false;
            cols.Add(colItem_Height.ColumnDbName, colItem_Height);


            FieldItem colItem_Width = new FieldItem();
            colItem_Width.ColumnDbName = "lsp_width";
            colItem_Width.ColumnName = "模块宽度";
            colItem_Width.DbDataType = DataType.qdt_varchar;
            colItem_Width.ColumnSize = 50;
            colItem_Width.NumericPrecision = 0;
            colItem_Width.NumericScale = 0;
            colItem_Width.AllowDBNull = true;
            colItem_Width.IsKey = false;
            cols.Add(colItem_Width.ColumnDbName, colItem_Width);


            FieldItem colItem_IsShow = new FieldItem();
            colItem_IsShow.ColumnDbName = "lsp_isshow";
            colItem_IsShow.ColumnName = "是否显示模块";
            // The module-visibility flag is Boolean and allows null, like lsp_showtitle.
            colItem_IsShow.DbDataType = DataType.qdt_Boolean;
            colItem_IsShow.ColumnSize = 10;
            colItem_IsShow.NumericPrecision = 0;
            colItem_IsShow.NumericScale = 0;
            colItem_IsShow.AllowDBNull = true;
            colItem_IsShow.IsKey = false;
            cols.Add(colItem_IsShow.ColumnDbName, colItem_IsShow);

            #endregion

            ///创建表
            CaltaFen.Library.DAO.DboManager.CreateTable(tableName, cols);

            //创建key
            TableDescribe tableInfo = new TableDescribe();
            tableInfo.Name = tableName;
            string primaryKeys = "";
            foreach (KeyValuePair<string, CaltaFen.Library.DAO.FieldItem> col in cols)
            {
                if (col.Value.IsKey)
                {
                    primaryKeys += col.Value.ColumnDbName + ",";
                }
            }
            if (!string.IsNullOrEmpty(primaryKeys))
            {
                // At runtime this key is named PK_SYS_LayoutSchemeProperty, through
                // GetParmaryKeyName like the other tables.
                CaltaFen.Library.DAO.DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, tableInfo, primaryKeys.TrimEnd(','));
            }
        }

        /// <summary>
        /// Stores per-window settings for a layout scheme, linked by lswp_LayoutSchemeId. Its
        /// column names are mixed case exactly as written. It gets a primary key on lswp_id but no
        /// index.
        /// </summary>
        private void CreateTableLayoutSchemeWindowProperty(string tableName)
        {
            ///如果表已经存在，跳出
            if (CaltaFen.Library.DAO.DboManager.TableExsist(tableName))
                return;

            #region 创建字段

            Dictionary<string, FieldItem> cols = new Dictionary<string, FieldItem>();

            FieldItem colItem_ID = new FieldItem();
            colItem_ID.ColumnDbName = "lswp_id";
            colItem_ID.ColumnName = "主键";
            colItem_ID.DbDataType = DataType.qdt_int;
            colItem_ID.ColumnSize = 0;
            colItem_ID.NumericPrecision = 10;
            colItem_ID.NumericScale = 0;
            colItem_ID.AllowDBNull = false;
            colItem_ID.IsKey = true;
            cols.Add(colItem_ID.ColumnDbName, colItem_ID);

            FieldItem colItem_Title = new FieldItem();
            colItem_Title.ColumnDbName = "lswp_Title";
            colItem_Title.ColumnName = "标题";
            colItem_Title.DbDataType = DataType.qdt_varchar;
            colItem_Title.ColumnSize = 300;
            colItem_Title.NumericPrecision = 0;
            colItem_Title.NumericScale = 0;
            colItem_Title.AllowDBNull = true;
            colItem_Title.IsKey = false;
            cols.Add(colItem_Title.ColumnDbName, colItem_Title);

            FieldItem colItem_LayoutSchemeId = new FieldItem();
            // The scheme reference is a nullable int. No foreign key to the layout-scheme table is
            // added in this method.
            colItem_LayoutSchemeId.ColumnDbName = "lswp_LayoutSchemeId";
            colItem_LayoutSchemeId.ColumnName = "方案ID";
            colItem_LayoutSchemeId.DbDataType = DataType.qdt_int;
            colItem_LayoutSchemeId.ColumnSize = 10;
            colItem_LayoutSchemeId.NumericPrecision = 0;
            colItem_LayoutSchemeId.NumericScale = 0;
            colItem_LayoutSchemeId.AllowDBNull = true;
            colItem_LayoutSchemeId.IsKey = false;
            cols.Add(colItem_LayoutSchemeId.ColumnDbName, colItem_LayoutSchemeId);


            FieldItem colItem_WindowProperty = new FieldItem();
            colItem_WindowProperty.ColumnDbName = "lswp_WindowProperty";
            colItem_WindowProperty.ColumnName = "窗口属性";
            // Window properties go into a qdt_Text column, like the notice content, with no length
            // set here.
            colItem_WindowProperty.DbDataType = DataType.qdt_Text;
            colItem_WindowProperty.ColumnSize = 0;
            colItem_WindowProperty.NumericPrecision = 10;
            colItem_WindowProperty.NumericScale = 0;
            colItem_WindowProperty.AllowDBNull = true;
            colItem_WindowProperty.IsKey = false;
            cols.Add(colItem_WindowProperty.ColumnDbName, colItem_WindowProperty);


            FieldItem colItem_Module = new FieldItem();
            colItem_Module.ColumnDbName = "lswp_Module";
            colItem_Module.ColumnName = "模块";
            colItem_Module.DbDataType = DataType.qdt_varchar;
            colItem_Module.ColumnSize = 1000;
            colItem_Module.NumericPrecision = 0;
            colItem_Module.NumericScale = 0;
            colItem_Module.AllowDBNull = true;
            colItem_Module.IsKey = false;
            cols.Add(colItem_Module.ColumnDbName, colItem_Module);


            FieldItem colItem_PageLevel = new FieldItem();
            // The column is created as lswp_Position, varchar(60). The dictionary key and the
            // created column both follow ColumnDbName, whatever the variable is called.
            colItem_PageLevel.ColumnDbName = "lswp_Position";
            colItem_PageLevel.ColumnName = "布局位置";
            colItem_PageLevel.DbDataType = DataType.qdt_varchar;
            colItem_PageLevel.ColumnSize = 60;
            colItem_PageLevel.NumericPrecision = 0;
            colItem_PageLevel.NumericScale = 0;
            colItem_PageLevel.AllowDBNull = true;
            colItem_PageLevel.IsKey = false;
            cols.Add(colItem_PageLevel.ColumnDbName, colItem_PageLevel);


            FieldItem colItem_NoticeOrder = new FieldItem();
            colItem_NoticeOrder.ColumnDbName = "lswp_Order";
            colItem_NoticeOrder.ColumnName = "排序字段";
            colItem_NoticeOrder.DbDataType = DataType.qdt_varchar;
            colItem_NoticeOrder.ColumnSize = 1000;
            colItem_NoticeOrder.NumericPrecision = 0;
            colItem_NoticeOrder.NumericScale = 0;
            colItem_NoticeOrder.AllowDBNull = true;
            colItem_NoticeOrder.IsKey = false;
            cols.Add(colItem_NoticeOrder.ColumnDbName, colItem_NoticeOrder);

            FieldItem colItem_ShowTitleBar = new FieldItem();
            colItem_ShowTitleBar.ColumnDbName = "lswp_showtitlebar";
            colItem_ShowTitleBar.ColumnName = "显示标题栏";
            // Title-bar visibility is a nullable Boolean flag.
            colItem_ShowTitleBar.DbDataType = DataType.qdt_Boolean;
            colItem_ShowTitleBar.ColumnSize = 0;
            colItem_ShowTitleBar.NumericPrecision = 0;
            colItem_ShowTitleBar.NumericScale = 0;
            colItem_ShowTitleBar.AllowDBNull = true;
            colItem_ShowTitleBar.IsKey = false;
            cols.Add(colItem_ShowTitleBar.ColumnDbName, colItem_ShowTitleBar);
            #endregion

            ///创建表
            CaltaFen.Library.DAO.DboManager.CreateTable(tableName, cols);

            //创建key
            TableDescribe tableInfo = new TableDescribe();
            tableInfo.Name = tableName;
            string primaryKeys = "";
            foreach (KeyValuePair<string, CaltaFen.Library.DAO.FieldItem> col in cols)
            {
                if (col.Value.IsKey)
                {
                    primaryKeys += col.Value.ColumnDbName + ",";
                }
            }
            if (!string.IsNullOrEmpty(primaryKeys))
            {
                // Uses the fixed constraint name PK_sys_layoutSchemewp rather than one derived by
                // GetParmaryKeyName, so the name stays the same whatever tableName is passed.
                CaltaFen.Library.DAO.DboManager.AddConstraint("PK_sys_layoutSchemewp", ConstraintType.PrimaryKey, tableInfo, primaryKeys.TrimEnd(','));
            }
        }

        /// <summary>
        /// Describes the file-download table, then adds a primary key on fddl_id and an index on
        /// fddl_title, again only on the run that creates the table.
        /// </summary>
        private void CreateTableFileDataDownLoad(string tableName)
        {
            ///如果表已经存在，跳出
            if (CaltaFen.Library.DAO.DboManager.TableExsist(tableName))
                return;

            #region 创建字段

            Dictionary<string, FieldItem> cols = new Dictionary<string, FieldItem>();

            FieldItem colItem_ID = new FieldItem();
            colItem_ID.ColumnDbName = "fddl_id";
            colItem_ID.ColumnName = "主键";
            colItem_ID.DbDataType = DataType.qdt_int;
            colItem_ID.ColumnSize = 0;
            colItem_ID.NumericPrecision = 10;
            colItem_ID.NumericScale = 0;
            colItem_ID.AllowDBNull = false;
            colItem_ID.IsKey = true;
            cols.Add(colItem_ID.ColumnDbName, colItem_ID);

            FieldItem colItem_Title = new FieldItem();
            colItem_Title.ColumnDbName = "fddl_title";
            colItem_Title.ColumnName = "标题";
            colItem_Title.DbDataType = DataType.qdt_varchar;
            colItem_Title.ColumnSize = 300;
            colItem_Title.NumericPrecision = 0;
            colItem_Title.NumericScale = 0;
            colItem_Title.AllowDBNull = true;
            colItem_Title.IsKey = false;
            cols.Add(colItem_Title.ColumnDbName, colItem_Title);

            FieldItem colItem_Description = new FieldItem();
            colItem_Description.ColumnDbName = "fddl_description";
            // The description is free text of up to 1000 characters and may be null.
            colItem_Description.ColumnName = "下载文件的描述";
            colItem_Description.DbDataType = DataType.qdt_varchar;
            colItem_Description.ColumnSize = 1000;
            colItem_Description.NumericPrecision = 0;
            colItem_Description.NumericScale = 0;
            colItem_Description.AllowDBNull = true;
            colItem_Description.IsKey = false;
            cols.Add(colItem_Description.ColumnDbName, colItem_Description);


            FieldItem colItem_CreateDate = new FieldItem();
            colItem_CreateDate.ColumnDbName = "fddl_createdate";
            colItem_CreateDate.ColumnName = "上传时间";
            colItem_CreateDate.DbDataType = DataType.qdt_DateTime;
            colItem_CreateDate.ColumnSize = 0;
            colItem_CreateDate.NumericPrecision = 10;
            colItem_CreateDate.NumericScale = 0;
            colItem_CreateDate.AllowDBNull = true;
            colItem_CreateDate.IsKey = false;
            cols.Add(colItem_CreateDate.ColumnDbName, colItem_CreateDate);


            FieldItem colItem_FileName = new FieldItem();
            colItem_FileName.ColumnDbName = "fddl_filename";
            // Stores the uploaded file's name as text of up to 1000 characters, separate from the
            // file content column.
            colItem_FileName.ColumnName = "上传的文件名";
            colItem_FileName.DbDataType = DataType.qdt_varchar;
            colItem_FileName.ColumnSize = 1000;
            colItem_FileName.NumericPrecision = 10;
            colItem_FileName.NumericScale = 0;
            colItem_FileName.AllowDBNull = true;
            colItem_FileName.IsKey = false;
            cols.Add(colItem_FileName.ColumnDbName, colItem_FileName);


            FieldItem colItem_FileBinary = new FieldItem();
            colItem_FileBinary.ColumnDbName = "fddl_filebinary";
            colItem_FileBinary.ColumnName = "文件流";
            // The file content column is declared as qdt_Text, not as a binary type, so whatever
            // is written to it has to be text.
            colItem_FileBinary.DbDataType = DataType.qdt_Text;
            colItem_FileBinary.ColumnSize = 1000;
            colItem_FileBinary.NumericPrecision = 0;
            colItem_FileBinary.NumericScale = 0;
            colItem_FileBinary.AllowDBNull = true;
            colItem_FileBinary.IsKey = false;
            cols.Add(colItem_FileBinary.ColumnDbName, colItem_FileBinary);


            FieldItem colItem_Author = new FieldItem();
            colItem_Author.ColumnDbName = "fddl_userid";
            colItem_Author.ColumnName = "用户ID";
            colItem_Author.DbDataType = DataType.qdt_int;
            colItem_Author.ColumnSize = 0;
            colItem_Author.NumericPrecision = 0;
            colItem_Author.NumericScale = 0;
            colItem_Author.AllowDBNull = true;
            colItem_Author.IsKey = false;
            cols.Add(colItem_Author.ColumnDbName, colItem_Author);


            FieldItem colItem_NoticeType = new FieldItem();
            colItem_NoticeType.ColumnDbName = "fddl_downloadcount";
            colItem_NoticeType.ColumnName = "下载次数";
            // The download count allows null, so a new row holds null rather than 0 unless the
            // writer sets a value.
            colItem_NoticeType.DbDataType = DataType.qdt_int;
            colItem_NoticeType.ColumnSize = 0;
            colItem_NoticeType.NumericPrecision = 0;
            colItem_NoticeType.NumericScale = 0;
            colItem_NoticeType.AllowDBNull = true;
            colItem_NoticeType.IsKey = false;
            cols.Add(colItem_NoticeType.ColumnDbName, colItem_NoticeType);
            #endregion

            ///创建表
            CaltaFen.Library.DAO.DboManager.CreateTable(tableName, cols);

            //创建key
            TableDescribe tableInfo = new TableDescribe();
            tableInfo.Name = tableName;
            string primaryKeys = "";

            foreach (KeyValuePair<string, CaltaFen.Library.DAO.FieldItem> col in cols)
            {
                if (col.Value.IsKey)
                {
                    primaryKeys += col.Value.ColumnDbName + ",";
                }
            }
            if (!string.IsNullOrEmpty(primaryKeys))
            {
                // At runtime this key is named PK_SYS_FileDataDownLoad.
                CaltaFen.Library.DAO.DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, tableInfo, primaryKeys.TrimEnd(','));
            }

            if (!string.IsNullOrEmpty(colItem_Title.ColumnDbName))
            {
                // At runtime this index is named IDX_FILEDATADOWNLOADtitle, on fddl_title.
                CaltaFen.Library.DAO.DboManager.AddConstraint(GetIndexName(tableName, colItem_Title.ColumnDbName), ConstraintType.Index, tableInfo, colItem_Title.ColumnDbName);
            }
        }

        #endregion

        #region 创建sequence

        /// <summary>
        /// Checks by name through ObjectExsist before creating, so an existing SEQ_CharacterNotice
        /// keeps its current value. Only Name is set on SequenceDescribe, and every other setting
        /// stays at that type's defaults.
        /// </summary>
        private void CreateSeqCharacterNotice()
        {
            SequenceDescribe seqInfo = new SequenceDescribe();
            seqInfo.Name = GetSeqName(NoticeTableType.qt_CharacterNotice);
            if (CaltaFen.Library.DAO.DboManager.ObjectExsist(seqInfo.Name, DataBaseObjectType.qo_SEQUENCE))
                return;
            CaltaFen.Library.DAO.DboManager.CreateSequence(seqInfo);
        }

        /// <summary>
        /// Same check-then-create step, for SEQ_LayoutScheme.
        /// </summary>
        private void CreateSeqLayoutScheme()
        {
            SequenceDescribe seqInfo = new SequenceDescribe();
            seqInfo.Name = GetSeqName(NoticeTableType.qt_LayoutScheme);
            if (CaltaFen.Library.DAO.DboManager.ObjectExsist(seqInfo.Name, DataBaseObjectType.qo_SEQUENCE))
                return;
            CaltaFen.Library.DAO.DboManager.CreateSequence(seqInfo);
        }

        /// <summary>
        /// Same check-then-create step, for SEQ_LayoutSchemeProperty.
        /// </summary>
        private void CreateSeqLayoutSchemeProperty()
        {
            SequenceDescribe seqInfo = new SequenceDescribe();
            seqInfo.Name = GetSeqName(NoticeTableType.qt_LayoutSchemeProperty);
            if (CaltaFen.Library.DAO.DboManager.ObjectExsist(seqInfo.Name, DataBaseObjectType.qo_SEQUENCE))
                return;
            CaltaFen.Library.DAO.DboManager.CreateSequence(seqInfo);
        }

        /// <summary>
        /// Same check-then-create step, for SEQ_LayoutSchemeWindowProperty.
        /// </summary>
        private void CreateSeqLayoutSchemeWindowProperty()
        {
            SequenceDescribe seqInfo = new SequenceDescribe();
            seqInfo.Name = GetSeqName(NoticeTableType.qt_LayoutSchemeWindowProperty);
            if (CaltaFen.Library.DAO.DboManager.ObjectExsist(seqInfo.Name, DataBaseObjectType.qo_SEQUENCE))
                return;
            CaltaFen.Library.DAO.DboManager.CreateSequence(seqInfo);
        }

        /// <summary>
        /// Same check-then-create step, for the sequence GetSeqName gives for qt_FileDataDownLoad,
        /// SEQ_FileDataDownLoad.
        /// </summary>
        private void CreateSeqFileDataDownLoad()
        {
            SequenceDescribe seqInfo = new SequenceDescribe();
            seqInfo.Name = GetSeqName(NoticeTableType.qt_FileDataDownLoad);
            if (CaltaFen.Library.DAO.DboManager.ObjectExsist(seqInfo.Name, DataBaseObjectType.qo_SEQUENCE))
                return;
            CaltaFen.Library.DAO.DboManager.CreateSequence(seqInfo);
        }
        #endregion
    }
}
