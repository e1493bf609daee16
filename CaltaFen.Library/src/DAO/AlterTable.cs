using System;
using System.Collections.Generic;
using CaltaFen.Nep.DA;

namespace CaltaFen.Library.DAO
{
    /// <summary>
    /// Alters a table column by column: the columns the new description adds are added, the
    /// columns whose type or size changed are modified (a column of a type the
    /// catalogue names otherwise is left as it is), columns it no longer names are kept
    /// (with their data); then the primary key is made again over the new key columns under the
    /// description's PrimaryKeyName.
    /// </summary>
    public class AlterTable : IAlterTable
    {
        private readonly string _tableName;

        public AlterTable(string tableName)
        {
            _tableName = tableName;
        }

        public void ReconstructTable(IDao dao, TableDescribe newTable, TableDescribe oldTable)
        {
            string tableName = oldTable != null && !string.IsNullOrEmpty(oldTable.Name) ? oldTable.Name
                : !string.IsNullOrEmpty(newTable.Name) ? newTable.Name : _tableName;
            DatabaseType databaseType = dao.DatabaseType;
            Dictionary<string, FieldItem> current = DboManager.GetTableFields(tableName);
            IDdlOps ddl = dao.ForDdlOps();
            var keys = new List<string>();
            foreach (FieldItem field in newTable.FielItemList.Values)
            {
                if (field.IsKey)
                {
                    keys.Add(field.ColumnDbName);
                }
                string type = DboManager.SqlType(databaseType, field);
                FieldItem old;
                if (!current.TryGetValue(field.ColumnDbName, out old))
                {
                    ddl.DoAlter(string.Format(databaseType == DatabaseType.Oracle ? "alter table {0} add ({1} {2})" : "alter table {0} add {1} {2}",
                        tableName, field.ColumnDbName, type));
                }
                else if (old.DbDataType != DataType.Other
                    && !string.Equals(DboManager.SqlType(databaseType, old), type, StringComparison.OrdinalIgnoreCase))
                {
                    string format;
                    switch (databaseType)
                    {
                        case DatabaseType.Oracle: format = "alter table {0} modify ({1} {2})"; break;
                        case DatabaseType.SqlServer: format = "alter table {0} alter column {1} {2}"; break;
                        default: format = "alter table {0} modify column {1} {2}"; break;
                    }
                    ddl.DoAlter(string.Format(format, tableName, field.ColumnDbName, type));
                }
            }
            if (string.IsNullOrEmpty(newTable.PrimaryKeyName) || keys.Count == 0)
            {
                return;
            }
            foreach (ConstraintItem item in DboManager.GetAllConstraints(new TableDescribe { Name = tableName, Owner = dao.UserId }).Values)
            {
                if (item.ConstraintType == ConstraintType.PrimaryKey)
                {
                    ddl.DoDrop(databaseType == DatabaseType.MySql
                        ? string.Format("alter table {0} drop primary key", tableName)
                        : string.Format("alter table {0} drop constraint {1}", tableName, item.ConstraintName));
                    break;
                }
            }
            ddl.DoAlter(string.Format("alter table {0} add constraint {1} primary key ({2})",
                tableName, newTable.PrimaryKeyName, string.Join(", ", keys.ToArray())));
        }
    }
}
