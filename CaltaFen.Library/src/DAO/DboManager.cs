/*
 * Every method reads the Dao of AppUtils.CurrentContext when it is called, and branches on its
 * DatabaseType to pick SQL for Oracle, SQL Server, MySQL or SQLite; a database type without a
 * branch throws DatabaseException. CreateTable turns a TableDescribe's FieldItems into DDL through
 * SqlType. GetTableFields reads the catalogue back into FieldItems through ToDataType, so a table
 * read on one database can be described again for another. GetAllConstraints and GetConstraint
 * return ConstraintItems keyed by constraint and column name, which AddConstraint(table, items)
 * sorts and turns back into one statement.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.Library.DAO
{
    /// <summary>
    /// Creates, finds and reads tables, constraints and sequences in the database of the current
    /// context's connection, in that database's SQL. Names go into the DDL as they are given;
    /// values of catalogue queries are bound as parameters.
    /// </summary>
    public static class DboManager
    {
        /// <summary>
        /// Read anew on every access. Methods that issue several statements copy it into a local
        /// first, so that every step of one call uses the same instance.
        /// </summary>
        private static IDao Dao
        {
            get { return AppUtils.CurrentContext.Dao; }
        }

        public static bool TableExsist(string tableName)
        {
            return Dao.ExistsTable(tableName);
        }

        /// <summary>
        /// Tables go to ExistsTable. A Sequence is looked up in the sequence catalogue, and any
        /// other object type is looked up as a trigger. The name is always bound as a parameter,
        /// and the result is true when the count is above zero.
        /// </summary>
        public static bool ObjectExsist(string objectName, DataBaseObjectType objectType)
        {
            IDao dao = Dao;
            if (objectType == DataBaseObjectType.Table)
            {
                return dao.ExistsTable(objectName);
            }
            string sql;
            switch (dao.DatabaseType)
            {
                case DatabaseType.Oracle:
                    // Oracle stores unquoted names in upper case, so the bound name is
                    // upper-cased: "seq_a" finds SEQ_A. The user_ views cover only the
                    // connection's own schema.
                    sql = objectType == DataBaseObjectType.Sequence
                        ? "select count(*) from user_sequences where sequence_name = upper({0}NAME)"
                        : "select count(*) from user_triggers where trigger_name = upper({0}NAME)";
                    break;
                case DatabaseType.SqlServer:
                    sql = objectType == DataBaseObjectType.Sequence
                        ? "select count(*) from sys.sequences where name = {0}NAME"
                        : "select count(*) from sys.triggers where name = {0}NAME";
                    break;
                // A sequence is searched for as a row of information_schema.tables whose type is
                // SEQUENCE in the current database. A trigger is searched for in the current
                // database's triggers.
                case DatabaseType.MySql:
                    sql = objectType == DataBaseObjectType.Sequence
                        ? "select count(*) from information_schema.tables where table_schema = database() and table_type = 'SEQUENCE' and table_name = {0}NAME"
                        : "select count(*) from information_schema.triggers where trigger_schema = database() and trigger_name = {0}NAME";
                    break;
                case DatabaseType.Sqlite:
                    // SQLite has no sequences, so only triggers can be looked for there, through
                    // sqlite_master.
                    if (objectType == DataBaseObjectType.Sequence)
                    {
                        throw new DatabaseException(string.Format("不支持的数据库类型{0}", dao.DatabaseType));
                    }
                    sql = "select count(*) from sqlite_master where type = 'trigger' and name = {0}NAME";
                    break;
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", dao.DatabaseType));
            }
            // {0} becomes the driver's parameter token, so with a token of ":" the text ends in "=
            // upper(:NAME)", matching the parameter named NAME.
            object count = dao.ExecuteScalar(string.Format(sql, dao.DatabaseParameterToken),
                dao.CreateParameter("NAME", DbType.String, objectName));
            return Convert.ToInt32(count) > 0;
        }

        /// <summary>Creates the table with these columns; no primary key is made.</summary>
        public static void CreateTable(string tableName, Dictionary<string, FieldItem> columns)
        {
            CreateTable(new TableDescribe { Name = tableName, FielItemList = columns });
        }

        /// <summary>
        /// Creates the table with its columns, comments and, when IsCreatePrimaryKey is set, the
        /// primary key PrimaryKeyName over its IsKey columns.
        /// </summary>
        public static void CreateTable(TableDescribe table)
        {
            IDao dao = Dao;
            DatabaseType databaseType = dao.DatabaseType;
            var sql = new StringBuilder();
            // The table name goes in verbatim. For example, ID (Integer, not null, key) and NAME
            // (VarChar, size 50, nullable) on Oracle, with PrimaryKeyName PK_T and
            // IsCreatePrimaryKey set, give "create table T (ID number(10) not null, NAME
            // varchar2(50), constraint PK_T primary key (ID))".
            sql.Append("create table ").Append(table.Name).Append(" (");
            var keys = new List<string>();
            bool first = true;
            // Columns are written in the order the dictionary yields its values. The first flag
            // puts ", " only between columns.
            foreach (FieldItem field in table.FielItemList.Values)
            {
                if (!first)
                {
                    sql.Append(", ");
                }
                first = false;
                sql.Append(field.ColumnDbName).Append(' ').Append(SqlType(databaseType, field));
                if (!string.IsNullOrEmpty(field.Defaultvalue))
                {
                    // MySQL has no SYSTIMESTAMP (Oracle's current time): its own current time stands for it;
                    // a character column's default is a string literal (such as "@")
                    bool text = field.DbDataType == DataType.Char || field.DbDataType == DataType.NChar || field.DbDataType == DataType.VarChar || field.DbDataType == DataType.NVarChar;
                    // The MySQL SYSTIMESTAMP case is tested first. A text default that already
                    // starts with a quote, such as "'x'", is kept as it is. A default on any other
                    // column type, such as "0" or "sysdate", goes in verbatim as an SQL
                    // expression.
                    sql.Append(" default ").Append(databaseType == DatabaseType.MySql && string.Equals(field.Defaultvalue, "SYSTIMESTAMP", StringComparison.OrdinalIgnoreCase)
                        ? "CURRENT_TIMESTAMP" : text && !field.Defaultvalue.StartsWith("'") ? Quote(field.Defaultvalue) : field.Defaultvalue);
                }
                // Nullable columns get no null clause, so the database's own default applies to
                // them.
                if (!field.AllowDBNull)
                {
                    sql.Append(" not null");
                }
                // On MySQL a column comment is written inline from ColumnName. Oracle gets its
                // comments through separate statements after the create, and the other databases
                // get none.
                if (databaseType == DatabaseType.MySql && !string.IsNullOrEmpty(field.ColumnName))
                {
                    sql.Append(" comment ").Append(Quote(field.ColumnName));
                }
                if (field.IsKey)
                {
                    keys.Add(field.ColumnDbName);
                }
            }
            // The primary key is made only when the flag is set and at least one column has IsKey.
            // Its columns follow column order. With the flag set but no key columns, no constraint
            // is made and no error is raised.
            if (table.IsCreatePrimaryKey && keys.Count > 0)
            {
                sql.Append(", constraint ").Append(table.PrimaryKeyName)
                    .Append(" primary key (").Append(string.Join(", ", keys.ToArray())).Append(')');
            }
            sql.Append(')');
            // A MySQL table comment is a table option, so it goes after the closing parenthesis.
            if (databaseType == DatabaseType.MySql && !string.IsNullOrEmpty(table.Commonts))
            {
                sql.Append(" comment = ").Append(Quote(table.Commonts));
            }
            IDdlOps ddl = dao.ForDdlOps();
            ddl.DoCreate(sql.ToString());
            // Oracle comment statements need the table to exist, so they run after DoCreate.
            // Oracle DDL commits on its own, so a failing comment leaves the table created without
            // the remaining comments.
            if (databaseType == DatabaseType.Oracle)
            {
                if (!string.IsNullOrEmpty(table.Commonts))
                {
                    ddl.DoComment(string.Format("comment on table {0} is {1}", table.Name, Quote(table.Commonts)));
                }
                foreach (FieldItem field in table.FielItemList.Values)
                {
                    if (!string.IsNullOrEmpty(field.ColumnName))
                    {
                        ddl.DoComment(string.Format("comment on column {0}.{1} is {2}", table.Name, field.ColumnDbName, Quote(field.ColumnName)));
                    }
                }
            }
        }

        /// <summary>
        /// Adds one constraint or index given as its items, one per column (all with the same
        /// name and type); the columns go in their OrdinalPosition order.
        /// </summary>
        public static void AddConstraint(TableDescribe table, Dictionary<string, ConstraintItem> constraints)
        {
            // A null or empty set does nothing.
            if (constraints == null || constraints.Count == 0)
            {
                return;
            }
            var items = new List<ConstraintItem>(constraints.Values);
            // Positions are strings, such as those GetAllConstraints stores, and are compared as
            // numbers through ToInt, so "10" sorts after "2". A missing position counts as 0, and
            // text that is not a number throws.
            items.Sort((a, b) => ToInt(a.OrdinalPosition).CompareTo(ToInt(b.OrdinalPosition)));
            var columns = new List<string>();
            foreach (ConstraintItem item in items)
            {
                columns.Add(item.ColumnName);
            }
            // The name and type come from the first sorted item only; the other items' names and
            // types are not checked. For example, ID at position 1 and CODE at position 2 of UK_T
            // (Unique) give AddConstraint("UK_T", Unique, table, "ID,CODE").
            AddConstraint(items[0].ConstraintName, items[0].ConstraintType, table, string.Join(",", columns.ToArray()));
        }

        /// <summary>
        /// Adds a primary key or unique constraint, or an index, named constraintName, over the
        /// comma-separated columns.
        /// </summary>
        public static void AddConstraint(string constraintName, ConstraintType constraintType, TableDescribe table, string columns)
        {
            string sql;
            // The columns text goes in verbatim and must already be comma-separated. Only
            // table.Name is used; its owner is not put into the statement.
            switch (constraintType)
            {
                case ConstraintType.PrimaryKey:
                    sql = string.Format("alter table {0} add constraint {1} primary key ({2})", table.Name, constraintName, columns);
                    break;
                case ConstraintType.Unique:
                    sql = string.Format("alter table {0} add constraint {1} unique ({2})", table.Name, constraintName, columns);
                    break;
                default:
                    // The format arguments are taken out of order, so this gives, for example,
                    // "create index IX_T_A on T (A)". Every type other than PrimaryKey and Unique
                    // gets this form.
                    sql = string.Format("create index {1} on {0} ({2})", table.Name, constraintName, columns);
                    break;
            }
            // A create index statement runs through DoCreate, and the alter table statements run
            // through DoAlter.
            if (constraintType == ConstraintType.Index)
            {
                Dao.ForDdlOps().DoCreate(sql);
            }
            else
            {
                Dao.ForDdlOps().DoAlter(sql);
            }
        }

        public static void CreateSequence(SequenceDescribe sequence)
        {
            IDao dao = Dao;
            // Any database type other than these three throws before any SQL is built.
            if (dao.DatabaseType != DatabaseType.Oracle && dao.DatabaseType != DatabaseType.SqlServer && dao.DatabaseType != DatabaseType.MySql)
            {
                throw new DatabaseException(string.Format("不支持的数据库类型{0}", dao.DatabaseType));
            }
            // The clauses are built in a fixed order. For example, name S, StartWith "1",
            // IncrementBy "1" and Cache 0 give "create sequence S start with 1 increment by 1
            // nocache" on Oracle and MySQL. On SQL Server they give "create sequence S as bigint
            // start with 1 increment by 1 no cache".
            var sql = new StringBuilder("create sequence ").Append(sequence.Name);
            if (dao.DatabaseType == DatabaseType.SqlServer)
            {
                sql.Append(" as bigint");
            }
            // The string options go in verbatim and only when non-empty; an option that is left
            // out takes the database's default.
            if (!string.IsNullOrEmpty(sequence.StartWith))
            {
                sql.Append(" start with ").Append(sequence.StartWith);
            }
            if (!string.IsNullOrEmpty(sequence.IncrementBy))
            {
                sql.Append(" increment by ").Append(sequence.IncrementBy);
            }
            if (!string.IsNullOrEmpty(sequence.Minvalue))
            {
                sql.Append(" minvalue ").Append(sequence.Minvalue);
            }
            if (!string.IsNullOrEmpty(sequence.Maxvalue))
            {
                sql.Append(" maxvalue ").Append(sequence.Maxvalue);
            }
            // A Cache of zero or below turns caching off, spelled as two words on SQL Server and
            // one word elsewhere.
            if (sequence.Cache > 0)
            {
                sql.Append(" cache ").Append(sequence.Cache);
            }
            else
            {
                sql.Append(dao.DatabaseType == DatabaseType.SqlServer ? " no cache" : " nocache");
            }
            if (sequence.IsCycle)
            {
                sql.Append(" cycle");
            }
            // Cycle is written for every supported database, but order is written only for Oracle
            // and is otherwise ignored.
            if (sequence.IsOrder && dao.DatabaseType == DatabaseType.Oracle)
            {
                sql.Append(" order");
            }
            dao.ForDdlOps().DoCreate(sql.ToString());
        }

        public static void DropTable(string tableName)
        {
            Dao.ForDdlOps().DropTable(tableName);
        }

        /// <summary>The columns of a table of the connection's own schema, by name.</summary>
        public static Dictionary<string, FieldItem> GetTableFields(string tableName)
        {
            return GetTableFields(tableName, null);
        }

        /// <summary>
        /// The columns of a table, by name, in the catalogue's order: name, type, size,
        /// precision, scale, nullability, default and comment. owner null or empty means the
        /// connection's own schema.
        /// </summary>
        public static Dictionary<string, FieldItem> GetTableFields(string tableName, string owner)
        {
            IDao dao = Dao;
            string token = dao.DatabaseParameterToken;
            // TNAME is always bound. OWNER is bound only when an owner is given, because only then
            // does the SQL text refer to {0}OWNER.
            var parameters = new List<IDaParameter> { dao.CreateParameter("TNAME", DbType.String, tableName) };
            string sql;
            switch (dao.DatabaseType)
            {
                case DatabaseType.Oracle:
                    // Oracle compares the upper-cased name and owner, and "user" stands for the
                    // connection's own schema. Column comments come from a left join, so columns
                    // without a comment still appear, and rows follow column_id.
                    sql = "select c.column_name, c.data_type, c.data_length, c.data_precision, c.data_scale, c.nullable, c.data_default, m.comments"
                        + " from all_tab_columns c left join all_col_comments m on m.owner = c.owner and m.table_name = c.table_name and m.column_name = c.column_name"
                        + " where c.table_name = upper({0}TNAME) and c.owner = " + (string.IsNullOrEmpty(owner) ? "user" : "upper({0}OWNER)")
                        + " order by c.column_id";
                    break;
                case DatabaseType.SqlServer:
                    // information_schema.columns on SQL Server has no comment column, so null
                    // fills the eighth place and keeps every database's columns at the same
                    // positions for the loop below. Without an owner, schema_name() is the
                    // caller's default schema.
                    sql = "select c.column_name, c.data_type, c.character_maximum_length, c.numeric_precision, c.numeric_scale, c.is_nullable, c.column_default, null"
                        + " from information_schema.columns c where c.table_name = {0}TNAME and c.table_schema = " + (string.IsNullOrEmpty(owner) ? "schema_name()" : "{0}OWNER")
                        + " order by c.ordinal_position";
                    break;
                case DatabaseType.MySql:
                    // In MySQL the schema is the database, and database() is the current one.
                    sql = "select c.column_name, c.data_type, c.character_maximum_length, c.numeric_precision, c.numeric_scale, c.is_nullable, c.column_default, c.column_comment"
                        + " from information_schema.columns c where c.table_name = {0}TNAME and c.table_schema = " + (string.IsNullOrEmpty(owner) ? "database()" : "{0}OWNER")
                        + " order by c.ordinal_position";
                    break;
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", dao.DatabaseType));
            }
            if (!string.IsNullOrEmpty(owner))
            {
                parameters.Add(dao.CreateParameter("OWNER", DbType.String, owner));
            }
            // Keys ignore case, so a later row whose name differs only in case overwrites an
            // earlier one. A table that does not exist gives an empty dictionary, not an error.
            var fields = new Dictionary<string, FieldItem>(StringComparer.OrdinalIgnoreCase);
            DataSet data = dao.ExecuteDataSet(string.Format(sql, token), parameters.ToArray());
            foreach (DataRow row in data.Tables[0].Rows)
            {
                var field = new FieldItem
                {
                    ColumnDbName = Convert.ToString(row[0]),
                    DbDataType = ToDataType(Convert.ToString(row[1])),
                    ColumnSize = ToInt(row[2]),
                    NumericPrecision = ToInt(row[3]),
                    NumericScale = ToInt(row[4]),
                    AllowDBNull = Convert.ToString(row[5]).StartsWith("Y", StringComparison.OrdinalIgnoreCase),
                    Defaultvalue = row[6] == DBNull.Value ? null : Convert.ToString(row[6]).Trim(),
                    ColumnName = row[7] == DBNull.Value ? null : Convert.ToString(row[7]),
                    TableName = tableName,
                    Owner = owner
                };
                fields[field.ColumnDbName] = field;
            }
            return fields;
        }

        /// <summary>A table of the connection's own schema: its name, comment and columns.</summary>
        public static TableDescribe GetTable(string tableName)
        {
            // A table comment is read only on Oracle and MySQL. SQL Server leaves Commonts null,
            // and other database types fail in GetTableFields below.
            IDao dao = Dao;
            string sql;
            switch (dao.DatabaseType)
            {
                case DatabaseType.Oracle:
                    sql = "select comments from user_tab_comments where table_name = upper({0}TNAME)";
                    break;
                case DatabaseType.MySql:
                    sql = "select table_comment from information_schema.tables where table_schema = database() and table_name = {0}TNAME";
                    break;
                default:
                    sql = null;
                    break;
            }
            string comments = null;
            if (sql != null)
            {
                object value = dao.ExecuteScalar(string.Format(sql, dao.DatabaseParameterToken), dao.CreateParameter("TNAME", DbType.String, tableName));
                // No row, or a database null, gives a null comment.
                comments = value == null || value == DBNull.Value ? null : Convert.ToString(value);
            }
            // Owner is set to the connection's user, so GetAllConstraints treats the result as the
            // own schema.
            return new TableDescribe
            {
                Name = tableName,
                Owner = dao.UserId,
                Commonts = comments,
                FielItemList = GetTableFields(tableName)
            };
        }

        /// <summary>
        /// The columns of the table's primary key, unique constraints and indexes, in the order of
        /// constraint name and column place, keyed by constraint name and column name.
        /// </summary>
        public static Dictionary<string, ConstraintItem> GetAllConstraints(TableDescribe table)
        {
            IDao dao = Dao;
            string token = dao.DatabaseParameterToken;
            // The table counts as the own schema when its owner is empty or matches the
            // connection's user, ignoring case. Only then are the user_ views or the current
            // schema used, and OWNER is bound only otherwise.
            bool ownSchema = string.IsNullOrEmpty(table.Owner) || string.Equals(table.Owner, dao.UserId, StringComparison.OrdinalIgnoreCase);
            var parameters = new List<IDaParameter> { dao.CreateParameter("TNAME", DbType.String, table.Name) };
            string sql;
            switch (dao.DatabaseType)
            {
                case DatabaseType.Oracle:
                    // Each index is joined to the P or U constraint that uses it, and an index
                    // with neither reads as 'I'. So on Oracle a unique index with no constraint
                    // reads as Index, while on SQL Server and MySQL a unique index reads as
                    // Unique.
                    sql = ownSchema
                        ? "select i.table_name, i.tablespace_name, i.index_name, c.column_name, c.column_position, nvl(k.constraint_type, 'I')"
                          + " from user_indexes i join user_ind_columns c on c.index_name = i.index_name"
                          + " left join user_constraints k on k.index_name = i.index_name and k.constraint_type in ('P', 'U')"
                          + " where i.table_name = upper({0}TNAME) order by i.index_name, c.column_position"
                        : "select i.table_name, i.tablespace_name, i.index_name, c.column_name, c.column_position, nvl(k.constraint_type, 'I')"
                          + " from all_indexes i join all_ind_columns c on c.index_owner = i.owner and c.index_name = i.index_name"
                          + " left join all_constraints k on k.owner = i.owner and k.index_name = i.index_name and k.constraint_type in ('P', 'U')"
                          + " where i.table_name = upper({0}TNAME) and i.owner = upper({0}OWNER) order by i.index_name, c.column_position";
                    break;
                case DatabaseType.SqlServer:
                    // index_id > 0 leaves out heaps and key_ordinal > 0 leaves out included
                    // columns. The data space name fills the tablespace place.
                    sql = "select t.name, d.name, i.name, c.name, ic.key_ordinal,"
                          + " case when i.is_primary_key = 1 then 'P' when i.is_unique_constraint = 1 or i.is_unique = 1 then 'U' else 'I' end"
                          + " from sys.indexes i join sys.tables t on t.object_id = i.object_id"
                          + " join sys.index_columns ic on ic.object_id = i.object_id and ic.index_id = i.index_id"
                          + " join sys.columns c on c.object_id = ic.object_id and c.column_id = ic.column_id"
                          + " left join sys.data_spaces d on d.data_space_id = i.data_space_id"
                          + " where t.name = {0}TNAME and schema_name(t.schema_id) = " + (ownSchema ? "schema_name()" : "{0}OWNER")
                          + " and i.index_id > 0 and ic.key_ordinal > 0 order by i.name, ic.key_ordinal";
                    break;
                case DatabaseType.MySql:
                    // MySQL has no tablespace here, so null fills its place. The primary key's
                    // index is always named PRIMARY, and non_unique = 0 marks a unique index.
                    sql = "select s.table_name, null, s.index_name, s.column_name, s.seq_in_index,"
                          + " case when s.index_name = 'PRIMARY' then 'P' when s.non_unique = 0 then 'U' else 'I' end"
                          + " from information_schema.statistics s where s.table_name = {0}TNAME and s.table_schema = " + (ownSchema ? "database()" : "{0}OWNER")
                          + " order by s.index_name, s.seq_in_index";
                    break;
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", dao.DatabaseType));
            }
            if (!ownSchema)
            {
                parameters.Add(dao.CreateParameter("OWNER", DbType.String, table.Owner));
            }
            var constraints = new Dictionary<string, ConstraintItem>(StringComparer.OrdinalIgnoreCase);
            DataSet data = dao.ExecuteDataSet(string.Format(sql, token), parameters.ToArray());
            foreach (DataRow row in data.Tables[0].Rows)
            {
                string kind = Convert.ToString(row[5]);
                var item = new ConstraintItem
                {
                    TableName = Convert.ToString(row[0]),
                    TableSpace = row[1] == DBNull.Value ? null : Convert.ToString(row[1]),
                    ConstraintName = Convert.ToString(row[2]),
                    ColumnName = Convert.ToString(row[3]),
                    OrdinalPosition = Convert.ToString(row[4]),
                    ConstraintType = kind == "P" ? ConstraintType.PrimaryKey : kind == "U" ? ConstraintType.Unique : ConstraintType.Index
                };
                // The key joins the constraint name and the column name with no separator, for
                // example "PK_T" and "ID" give "PK_TID". Keys ignore case.
                constraints[item.ConstraintName + item.ColumnName] = item;
            }
            return constraints;
        }

        /// <summary>
        /// The columns of the table's constraint of this name and kind (the name's case is
        /// ignored), keyed by constraint name and column name; empty when there is none.
        /// </summary>
        public static Dictionary<string, ConstraintItem> GetConstraint(string constraintName, ConstraintType constraintType, TableDescribe table)
        {
            // Runs the whole catalogue query on every call and keeps only the entries whose type
            // also matches. The original keys are kept, so the result can go straight to
            // AddConstraint(table, items) to create the constraint again.
            var found = new Dictionary<string, ConstraintItem>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, ConstraintItem> pair in GetAllConstraints(table))
            {
                if (pair.Value.ConstraintType == constraintType
                    && string.Equals(pair.Value.ConstraintName, constraintName, StringComparison.OrdinalIgnoreCase))
                {
                    found.Add(pair.Key, pair.Value);
                }
            }
            return found;
        }

        /// <summary>The alterer of the table in the current connection's database.</summary>
        public static IAlterTable GetAlterTableInstance(string tableName)
        {
            // Returns a new instance on every call.
            return new AlterTable(tableName);
        }

        /// <summary>
        /// Gives the column type text for a database. Numeric and decimal columns take the
        /// precision, and the scale when it is above zero: precision 10 and scale 2 give "(10,2)".
        /// A scale without a precision is ignored, and precision 0 gives a bare "number" or
        /// "numeric". A DataType with no mapping throws DatabaseException.
        /// </summary>
        internal static string SqlType(DatabaseType databaseType, FieldItem field)
        {
            // A character or binary column given no length gets 255.
            int size = field.ColumnSize > 0 ? field.ColumnSize : 255;
            string number = field.NumericPrecision > 0
                ? (field.NumericScale > 0 ? string.Format("({0},{1})", field.NumericPrecision, field.NumericScale) : string.Format("({0})", field.NumericPrecision))
                : string.Empty;
            switch (databaseType)
            {
                case DatabaseType.Oracle:
                    switch (field.DbDataType)
                    {
                        case DataType.Bit:
                        case DataType.Boolean: return "number(1)";
                        case DataType.TinyInt:
                        case DataType.SmallInt:
                        case DataType.Integer:
                        // Integer types take the given precision, or else 19 digits for BigInt and
                        // 10 for the others. An Oracle NUMBER(10,0) read back as Numeric with
                        // precision 10 and scale 0 is written again as number(10).
                        case DataType.BigInt: return "number" + (number.Length > 0 ? number : field.DbDataType == DataType.BigInt ? "(19)" : "(10)");
                        case DataType.Float:
                        case DataType.Real:
                        case DataType.Double: return "float";
                        case DataType.Numeric:
                        case DataType.Decimal: return "number" + number;
                        case DataType.Char: return "char(" + size + ")";
                        case DataType.NChar: return "nchar(" + size + ")";
                        case DataType.VarChar: return "varchar2(" + size + ")";
                        case DataType.NVarChar: return "nvarchar2(" + size + ")";
                        case DataType.LongVarChar:
                        case DataType.Clob: return "clob";
                        case DataType.Date:
                        // An Oracle date also holds a time of day, so Time maps to it too.
                        case DataType.Time: return "date";
                        case DataType.Timestamp: return "timestamp";
                        case DataType.Binary:
                        case DataType.VarBinary: return "raw(" + size + ")";
                        case DataType.LongVarBinary:
                        case DataType.Blob: return "blob";
                    }
                    break;
                case DatabaseType.SqlServer:
                    switch (field.DbDataType)
                    {
                        case DataType.Bit:
                        case DataType.Boolean: return "bit";
                        case DataType.TinyInt: return "tinyint";
                        case DataType.SmallInt: return "smallint";
                        case DataType.Integer: return "int";
                        case DataType.BigInt: return "bigint";
                        case DataType.Float:
                        case DataType.Double: return "float";
                        case DataType.Real: return "real";
                        case DataType.Numeric:
                        case DataType.Decimal: return "numeric" + number;
                        case DataType.Char: return "char(" + size + ")";
                        case DataType.NChar: return "nchar(" + size + ")";
                        case DataType.VarChar: return "varchar(" + size + ")";
                        case DataType.NVarChar: return "nvarchar(" + size + ")";
                        case DataType.LongVarChar:
                        case DataType.Clob: return "varchar(max)";
                        case DataType.Date: return "date";
                        case DataType.Time: return "time";
                        // SQL Server's own timestamp type is a row version, not a time value, so a
                        // Timestamp column becomes datetime.
                        case DataType.Timestamp: return "datetime";
                        case DataType.Binary: return "binary(" + size + ")";
                        case DataType.VarBinary: return "varbinary(" + size + ")";
                        case DataType.LongVarBinary:
                        case DataType.Blob: return "varbinary(max)";
                    }
                    break;
                case DatabaseType.MySql:
                    switch (field.DbDataType)
                    {
                        case DataType.Bit:
                        // MySQL has no separate boolean column type, and tinyint(1) is its usual
                        // form for one.
                        case DataType.Boolean: return "tinyint(1)";
                        case DataType.TinyInt: return "tinyint";
                        case DataType.SmallInt: return "smallint";
                        case DataType.Integer: return "int";
                        case DataType.BigInt: return "bigint";
                        case DataType.Float: return "float";
                        case DataType.Real:
                        case DataType.Double: return "double";
                        case DataType.Numeric:
                        case DataType.Decimal: return "decimal" + number;
                        // The length test uses ColumnSize itself, so a size of 0 gives char(255)
                        // while a size of 300 gives varchar(300).
                        case DataType.Char:
                        // MySQL keeps a char column to 255 characters; a longer one (as Oracle allows) is a varchar
                        case DataType.NChar: return (field.ColumnSize > 255 ? "varchar(" : "char(") + size + ")";
                        case DataType.VarChar:
                        case DataType.NVarChar: return "varchar(" + size + ")";
                        case DataType.LongVarChar:
                        case DataType.Clob: return "longtext";
                        case DataType.Date: return "date";
                        case DataType.Time: return "time";
                        case DataType.Timestamp: return "datetime";
                        case DataType.Binary: return "binary(" + size + ")";
                        case DataType.VarBinary: return "varbinary(" + size + ")";
                        case DataType.LongVarBinary:
                        case DataType.Blob: return "longblob";
                    }
                    break;
                case DatabaseType.Sqlite:
                    // SQLite uses only broad storage classes, so each group of types maps to one
                    // of them. Every type not listed, including character and date types, becomes
                    // text.
                    switch (field.DbDataType)
                    {
                        case DataType.Bit:
                        case DataType.Boolean:
                        case DataType.TinyInt:
                        case DataType.SmallInt:
                        case DataType.Integer:
                        case DataType.BigInt: return "integer";
                        case DataType.Float:
                        case DataType.Real:
                        case DataType.Double: return "real";
                        case DataType.Numeric:
                        case DataType.Decimal: return "numeric";
                        case DataType.Binary:
                        case DataType.VarBinary:
                        case DataType.LongVarBinary:
                        case DataType.Blob: return "blob";
                        // Other leaves the switch and reaches the throw at the end, unlike the
                        // default case.
                        case DataType.Other: break;
                        default: return "text";
                    }
                    break;
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", databaseType));
            }
            // Reached after a database branch breaks without returning, for example for Other on
            // any database.
            throw new DatabaseException(string.Format("列{0}的类型{1}不能建表", field.ColumnDbName, field.DbDataType));
        }

        /// <summary>The DataType of a catalogue's type name.</summary>
        private static DataType ToDataType(string typeName)
        {
            // The name is lower-cased and any length suffix is removed: "TIMESTAMP(6)" becomes
            // "timestamp". A name with no parenthesis, such as "timestamp with time zone", is
            // caught by the prefix test at the end. Unknown names give Other, which SqlType
            // refuses.
            string name = typeName.ToLowerInvariant();
            int paren = name.IndexOf('(');
            if (paren >= 0)
            {
                name = name.Substring(0, paren);
            }
            switch (name)
            {
                case "bit": return DataType.Bit;
                case "tinyint": return DataType.TinyInt;
                case "smallint": return DataType.SmallInt;
                case "int":
                case "integer":
                case "mediumint": return DataType.Integer;
                case "bigint": return DataType.BigInt;
                case "float":
                case "binary_float": return DataType.Float;
                case "real": return DataType.Real;
                case "double":
                case "binary_double": return DataType.Double;
                case "number":
                case "numeric": return DataType.Numeric;
                case "decimal":
                case "money": return DataType.Decimal;
                case "char": return DataType.Char;
                case "nchar": return DataType.NChar;
                case "varchar":
                case "varchar2": return DataType.VarChar;
                case "nvarchar":
                case "nvarchar2": return DataType.NVarChar;
                case "text":
                case "ntext":
                case "longtext":
                case "mediumtext":
                case "long": return DataType.LongVarChar;
                case "clob":
                case "nclob": return DataType.Clob;
                case "date": return DataType.Date;
                case "time": return DataType.Time;
                case "datetime":
                case "datetime2":
                case "smalldatetime":
                case "timestamp": return DataType.Timestamp;
                case "binary":
                case "raw": return DataType.Binary;
                case "varbinary": return DataType.VarBinary;
                case "image":
                case "longblob":
                case "long raw": return DataType.LongVarBinary;
                case "blob": return DataType.Blob;
                default:
                    return name.StartsWith("timestamp") ? DataType.Timestamp : DataType.Other;
            }
        }

        /// <summary>
        /// A null or a database null gives 0. Anything else goes through Convert.ToInt32, which
        /// parses numeric strings and converts other numbers, and throws on text that is not a
        /// number or on a value outside the int range.
        /// </summary>
        private static int ToInt(object value)
        {
            return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
        }

        /// <summary>
        /// Doubles embedded single quotes, so "it's" becomes 'it''s'. Every caller checks for null
        /// or empty text first.
        /// </summary>
        private static string Quote(string text)
        {
            return "'" + text.Replace("'", "''") + "'";
        }
    }
}
