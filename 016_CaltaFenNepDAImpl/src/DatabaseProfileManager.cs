/*
 * Maps the Enterprise Library database type reported by a provider profile to this library's own
 * DatabaseType, using a table filled once in the static constructor. Only Oracle, MySql and Sqlite
 * are mapped, and GetDatabaseType throws KeyNotFoundException for any other type.
 */
#region Using Directives

using System.Collections.Generic;

#endregion

namespace CaltaFen.Nep.DA.Impl
{
    internal class DatabaseProfileManager
    {

        #region 数据操作扩展操作

        /// <summary>
        /// 数据库类型映射
        /// </summary>
        static Dictionary<Microsoft.Practices.EnterpriseLibrary.Data.DatabaseType, DatabaseType> _databaseTypeMap;

        static DatabaseProfileManager()
        {
            _databaseTypeMap = new Dictionary<Microsoft.Practices.EnterpriseLibrary.Data.DatabaseType, DatabaseType>(4);
            _databaseTypeMap.Add(Microsoft.Practices.EnterpriseLibrary.Data.DatabaseType.Oracle, DatabaseType.Oracle);
            _databaseTypeMap.Add(Microsoft.Practices.EnterpriseLibrary.Data.DatabaseType.MySql, DatabaseType.MySql);
            _databaseTypeMap.Add(Microsoft.Practices.EnterpriseLibrary.Data.DatabaseType.Sqlite, DatabaseType.Sqlite);
        }
        internal static DatabaseType GetDatabaseType(Microsoft.Practices.EnterpriseLibrary.Data.DatabaseType type)
        {
            // No lock is taken, because the table is never modified after the static constructor.
            return _databaseTypeMap[type];
        }
        #endregion
    }
}
