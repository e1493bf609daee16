/*
 * Maps the database type of the context's data access object to a cached settings object. That
 * object holds the parameter prefix, a numeric database code and the fixed SQL keyword fragments
 * used to assemble statements. GetInstance creates at most one instance per DatabaseType and keeps
 * it in the shared static dictionary, so every later caller with the same type receives that same
 * object. Because the cache key is only the type, the stored parameter token is the one from
 * whichever context first asked for that type.
 */
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.DataAccess.Impl.DesignTime.DataAccess
{
    class DataBaseInfo
    {
        /// <summary>
        /// Set in the constructor from the database type: Oracle gives 1, SqlServer 2 and Sybase 4,
        /// while Access and any other type leave the field at its default 0.
        /// </summary>
        public readonly int CurrentSupportedDataBase;

        /// <summary>
        /// Copied once, from the context that first created the instance for this database type,
        /// and read back through ParameterPrefix.
        /// </summary>
        private readonly string _paramterPrefix;

        #region private methods

        /// <summary>
        /// Private, so instances come only through GetInstance and its per-type cache.
        /// </summary>
        private DataBaseInfo(IContext context)
        {
            this._paramterPrefix = context.Dao.DatabaseParameterToken;
            switch (context.Dao.DatabaseType)
            {
                case DatabaseType.Oracle:
                    this.CurrentSupportedDataBase = 1;
                    break;
                case DatabaseType.SqlServer:
                    this.CurrentSupportedDataBase = 2;
                    break;
                case DatabaseType.Access:
                    break;
                case DatabaseType.Sybase:
                    CurrentSupportedDataBase = 4;
                    break;
            }
        }

        #endregion private methods

        #region virtual methods

        public virtual string ParameterPrefix
        {
            get
            {
                return this._paramterPrefix;
            }
        }

        #endregion virtual methods



        /// <summary>
        /// First looks up the instance for the context's database type without taking the lock. On
        /// a miss it locks the dictionary and looks again, so two threads that both missed do not
        /// both call Add, which would throw on the duplicate key. Only a thread that still misses
        /// under the lock builds the instance and stores it.
        /// </summary>
        public static DataBaseInfo GetInstance(IContext context)
        {
            DataBaseInfo instance;

            if (_dic.TryGetValue(context.Dao.DatabaseType, out instance))
            {
                return instance;
            }
            lock (_dic)
            {
                if (_dic.TryGetValue(context.Dao.DatabaseType, out instance))
                {
                    return instance;
                }
                instance = new DataBaseInfo(context);
                _dic.Add(context.Dao.DatabaseType, instance);
                return instance;
            }
        }

        //												根据数据库类型设定相应的SQL语句部件

        //select，这里的空格不能少，表前面的空格更是必不可少！

        public static readonly Dictionary<DatabaseType, DataBaseInfo> _dic = new Dictionary<DatabaseType, DataBaseInfo>(2);

        /// <summary>
        /// select
        /// </summary>
        public readonly string SelectInSql = " SELECT ";

        /// <summary>
        /// as
        /// </summary>
        public readonly string SelectAsInSql = " AS ";

        /// <summary>
        /// 列之间的分割符
        /// </summary>
        public readonly string SelectSperInSql = ",";

        /// <summary>
        /// 表前面的空格不可少,表后面可以不写也可以写上空格，存储过程通用
        /// </summary>
        public readonly string FromInSql = " FROM ";

        /// <summary>
        /// 过滤条件
        /// </summary>
        public readonly string WhereInSql = " WHERE ";

        /// <summary>
        /// and
        /// </summary>
        public readonly string WhereAndInSql = " AND ";

        /// <summary>
        /// or
        /// </summary>
        public readonly string WhereOrInSql = " OR ";

        /// <summary>
        /// Orderby
        /// </summary>
        public readonly string OrderBySql = " ORDER BY ";

        /// <summary>
        /// desc
        /// </summary>
        public readonly string OrderByDesc = " DESC ";

        /// <summary>
        /// asc
        /// </summary>
        public readonly string OrderByAsc = " ASC ";

        /// <summary>
        /// 逗号，用来分割
        /// </summary>
        public readonly string CommaInSql = ",";

        /// <summary>
        /// =
        /// </summary>
        public readonly string Equal = "=";

        /// <summary>
        /// delete
        /// </summary>
        public readonly string DeleteStr = " DELETE ";

        /// <summary>
        /// update
        /// </summary>
        public readonly string UpdateStr = " UPDATE ";

        /// <summary>
        /// set
        /// </summary>
        public readonly string UpdateSetStr = " SET ";

        /// <summary>
        /// insert
        /// </summary>
        public readonly string InsertStr = " INSERT INTO ";

        /// <summary>
        /// (
        /// </summary>
        public readonly string LeftBracketStr = "(";

        /// <summary>
        /// )
        /// </summary>
        public readonly string RightBracketStr = ")";

        /// <summary>
        /// COUNT
        /// </summary>
        public readonly string Count = " COUNT";

        /// <summary>
        /// *
        /// </summary>
        public readonly string Star = " * ";


    }
}
