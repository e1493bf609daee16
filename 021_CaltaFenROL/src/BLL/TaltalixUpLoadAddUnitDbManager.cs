/*
 * Keeps a one-column table of entity codes in the database. It reads all codes into a set, and
 * inserts or deletes a batch of codes with one bulk statement per call. The Oracle and MySQL
 * statements differ only in the bind prefix, colon for Oracle and question mark for MySQL, chosen
 * from the DAO's DatabaseType; any other type raises DatabaseException. The caller supplies the
 * DAO, and the instance holds it for its whole life.
 */
#region Using directives
using System.Collections.Generic;
using System.Data;
using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;
#endregion Using directives

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// Jio上报新增单位处理数据库管理类
    /// </summary>
    public class TaltalixUpLoadAddUnitDbManager
    {               
        #region 常量
        //表名
        private const string TbName = "SYS_NEWUNITFORMJIO";

        //表的字段名
        private const string Tb_DWZDM = "DWZDM";

        /// <summary>
        /// Bind name used in the SQL text. The BulkValuesParameter is built with the same name,
        /// without the prefix.
        /// </summary>
        private const string ParaSql = "PARADWZDM";

        //select
        private const string SelectSql = "SELECT * FROM " + TbName;

        //insert
        private const string InsertOracleSql = "INSERT INTO " + TbName + " ( " + Tb_DWZDM + " ) VALUES ( :" + ParaSql + " )";

        /// <summary>
        /// Expands to INSERT INTO SYS_NEWUNITFORMJIO ( DWZDM ) VALUES ( ?PARADWZDM ).
        /// </summary>
        private const string InsertMySqlSql = "INSERT INTO " + TbName + " ( " + Tb_DWZDM + " ) VALUES ( ?" + ParaSql + " )";

        //delete
        private const string DeleteOracleSql = "DELETE FROM " + TbName + " WHERE " + Tb_DWZDM + " = :" + ParaSql;

        /// <summary>
        /// Expands to DELETE FROM SYS_NEWUNITFORMJIO WHERE DWZDM = ?PARADWZDM; the Oracle form uses
        /// :PARADWZDM instead.
        /// </summary>
        private const string DeleteMySqlSql = "DELETE FROM " + TbName + " WHERE " + Tb_DWZDM + " = ?" + ParaSql;
        #endregion 常量

        #region 字段
        /// <summary>
        /// 数据库操作对象。
        /// </summary>
        private readonly IDao _dao = null;
        #endregion 字段

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dao">数据库操作对象</param>
        public TaltalixUpLoadAddUnitDbManager(IDao dao)
        {
            // A null DAO throws NullReferenceException with the text "dao".
            if (null == dao)
            {
                throw new System.NullReferenceException("dao");
            }

            this._dao = dao;
        }

        #endregion 构造函数
        #region 公共方法

        /// <summary>
        /// 查询所有值
        /// </summary>
        /// <returns></returns>
        public HashSet<string> SelectAllRow()
        {
            // The set collapses duplicate codes, so the returned count can be lower than the
            // number of rows read.
            HashSet<string> results = new HashSet<string>();

            using (IDataReader dr = this._dao.ExecuteReader(TaltalixUpLoadAddUnitDbManager.SelectSql))
            {
                // A null reader leaves the set empty, and the empty set is returned.
                if (null != dr)
                {
                    while (dr.Read())
                    {
                        // Each value is converted with ToString, so a database null becomes an
                        // empty string.
                        results.Add(dr[TaltalixUpLoadAddUnitDbManager.Tb_DWZDM].ToString());
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// 按指定值删除行
        /// </summary>
        /// <param name="delValues">要删除行的值列表</param>
        /// <returns>删除行数</returns>
        public int DeleteRowBySetValue(List<string> delValues)
        {
            // A null or empty list returns 0 without touching the database.
            if (null == delValues || delValues.Count == 0)
            {
                return 0;
            }

            switch (this._dao.DatabaseType)
            {
                case DatabaseType.Oracle:
                    {
                        IBulkOps bo = this._dao.ForBulkOps();
                        // The whole array is bound to one parameter and run as a single bulk
                        // statement. The affected-row count from ExecuteNonQuery is returned.
                        return bo.ExecuteNonQuery(TaltalixUpLoadAddUnitDbManager.DeleteOracleSql, new BulkValuesParameter(TaltalixUpLoadAddUnitDbManager.ParaSql, DbType.String, delValues.ToArray()));
                    }
                case DatabaseType.MySql:
                    {
                        IBulkOps bo = this._dao.ForBulkOps();
                        return bo.ExecuteNonQuery(TaltalixUpLoadAddUnitDbManager.DeleteMySqlSql, new BulkValuesParameter(TaltalixUpLoadAddUnitDbManager.ParaSql, DbType.String, delValues.ToArray()));
                    }
                default:
                    {
                        // The message includes the unsupported DatabaseType value.
                        throw new DatabaseException(string.Format("不支持的数据库类型{0}", this._dao.DatabaseType));
                    }
            }
        }

        /// <summary>
        /// 插入多行
        /// </summary>
        /// <param name="values">插入值</param>
        /// <returns>受影响行数</returns>
        public int InsertRow(List<string> values)
        {
            if (null == values || values.Count == 0)
            {
                return 0;
            }

            // ForBulkOps is called before the switch, so it also runs for an unsupported database
            // type before the exception is thrown.
            IBulkOps bo = this._dao.ForBulkOps();

            switch (this._dao.DatabaseType)
            {
                case DatabaseType.Oracle:
                    {
                        return bo.ExecuteNonQuery(TaltalixUpLoadAddUnitDbManager.InsertOracleSql, new BulkValuesParameter(TaltalixUpLoadAddUnitDbManager.ParaSql, DbType.String, values.ToArray()));
                    }
                case DatabaseType.MySql:
                    {
                        return bo.ExecuteNonQuery(TaltalixUpLoadAddUnitDbManager.InsertMySqlSql, new BulkValuesParameter(TaltalixUpLoadAddUnitDbManager.ParaSql, DbType.String, values.ToArray()));
                    }
                default:
                    {
                        throw new DatabaseException(string.Format("不支持的数据库类型{0}", this._dao.DatabaseType));
                    }
            }
        }

        #endregion 公共方法

    }
}
