/*
 * Stores control strings for one resource category in a database table. The table is chosen from
 * the category's key type: integer keys use one table and string keys use the other. Every query
 * filters on the category code as the type key, and the resource key is bound or read according to
 * the key type. Setting a value first deletes any existing row for the actor, resource and
 * category, and then inserts a new row only when the string is non-empty, so each such triple has
 * at most one row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Definitions;
using com.miletra.authority.control;
using com.miletra.authority.resources;

namespace CaltaFen.ROL.Authority
{
    /// <summary>
    /// 控制串存于数据库：资源主键为整型的类别存 SYS_CONTROLDATA_I，字符型的存 SYS_CONTROLDATA_S，
    /// 一行一个 参与者主键 + 资源主键 + 资源类别主键（类别编码）的控制串。
    /// </summary>
    public class ControlStringDAOImpl : ControlStringDAO
    {
        private readonly string _categoryCode;
        private readonly ResourceKeyType _keyType;
        private readonly string _tableName;

        public ControlStringDAOImpl(string categoryCode, ResourceKeyType keyType)
        {
            _categoryCode = categoryCode;
            _keyType = keyType;
            // Fixed at construction; every query of this instance uses this table.
            _tableName = keyType == ResourceKeyType.Integer ? ParamTableFieldConst.CONTROLDATA_I : ParamTableFieldConst.CONTROLDATA_S;
        }

        private static string ParameterToken
        {
            // No caching: a DatabaseHelper is built, and the token fetched, on every access.
            get { return new DatabaseHelper(AppUtils.CurrentContext).ParameterToken; }
        }

        private IDaParameter ResourceKeyParameter(IDao dao, object resKey)
        {
            // Both branches use the name RESKEY, so the same SQL works for either table; a
            // non-numeric string key given to an integer category fails in Convert.ToInt32.
            return _keyType == ResourceKeyType.Integer
                ? dao.CreateParameter("RESKEY", DbType.Int32, Convert.ToInt32(resKey))
                : dao.CreateParameter("RESKEY", DbType.String, Convert.ToString(resKey));
        }

        private object ReadResourceKey(object value)
        {
            // String keys are trimmed so that keys read from padded columns match the keys callers
            // use.
            return _keyType == ResourceKeyType.Integer ? Convert.ToInt32(value) : value.ToString().Trim();
        }

        public override string getControlString(int actorKey, object resItemKey)
        {
            string sql = string.Format("select {0} from {1} where {2}={5}ACTORKEY and {3}={5}RESKEY and {4}={5}TYPEKEY",
                ParamTableFieldConst.CONTROLDATA_CONTROLSTRING, _tableName, ParamTableFieldConst.CONTROLDATA_ACTORKEY,
                ParamTableFieldConst.CONTROLDATA_RESOURCEKEY, ParamTableFieldConst.CONTROLDATA_RESOURCETYPEKEY, ParameterToken);
            IDao dao = AppUtils.CurrentContext.Dao;
            object value = dao.ExecuteScalar(sql, new IDaParameter[] {
                dao.CreateParameter("ACTORKEY", DbType.Int32, actorKey),
                ResourceKeyParameter(dao, resItemKey),
                dao.CreateParameter("TYPEKEY", DbType.String, _categoryCode) });
            // null means no setting, covering both a missing row and a NULL column; stored values
            // come back trimmed.
            return value == null || value is DBNull ? null : value.ToString().Trim();
        }

        public override void getControlStringsByActor(int actorKey, Hashtable resourceCtrlStrings)
        {
            string sql = string.Format("select {0},{1} from {2} where {3}={5}ACTORKEY and {4}={5}TYPEKEY",
                ParamTableFieldConst.CONTROLDATA_RESOURCEKEY, ParamTableFieldConst.CONTROLDATA_CONTROLSTRING, _tableName,
                ParamTableFieldConst.CONTROLDATA_ACTORKEY, ParamTableFieldConst.CONTROLDATA_RESOURCETYPEKEY, ParameterToken);
            IDao dao = AppUtils.CurrentContext.Dao;
            using (IDaReader reader = dao.ExecuteReader(sql, new IDaParameter[] {
                dao.CreateParameter("ACTORKEY", DbType.Int32, actorKey),
                dao.CreateParameter("TYPEKEY", DbType.String, _categoryCode) }))
            {
                while (reader.Read())
                {
                    // Rows whose control string is NULL are left out of the result instead of
                    // being stored as null.
                    if (reader[1] is DBNull)
                        continue;
                    // The Hashtable indexer overwrites, so for a repeated resource key the last
                    // row read wins.
                    resourceCtrlStrings[ReadResourceKey(reader[0])] = reader[1].ToString().Trim();
                }
            }
        }

        public override void getControlStringsByResource(object resKey, SortedList resourceCtrlStrings)
        {
            string sql = string.Format("select {0},{1} from {2} where {3}={5}RESKEY and {4}={5}TYPEKEY",
                ParamTableFieldConst.CONTROLDATA_ACTORKEY, ParamTableFieldConst.CONTROLDATA_CONTROLSTRING, _tableName,
                ParamTableFieldConst.CONTROLDATA_RESOURCEKEY, ParamTableFieldConst.CONTROLDATA_RESOURCETYPEKEY, ParameterToken);
            IDao dao = AppUtils.CurrentContext.Dao;
            using (IDaReader reader = dao.ExecuteReader(sql, new IDaParameter[] {
                ResourceKeyParameter(dao, resKey),
                dao.CreateParameter("TYPEKEY", DbType.String, _categoryCode) }))
            {
                while (reader.Read())
                {
                    if (reader[1] is DBNull)
                        continue;
                    // Actor keys are always integers here, and the SortedList keeps them in
                    // ascending key order.
                    resourceCtrlStrings[Convert.ToInt32(reader[0])] = reader[1].ToString().Trim();
                }
            }
        }

        /// <summary>写入参与者对资源的控制串；控制串为 null 或空时删去该设置</summary>
        public override void setControlString(int actorKey, object resItemKey, string controlString)
        {
            string token = ParameterToken;
            string where = string.Format(" where {0}={3}ACTORKEY and {1}={3}RESKEY and {2}={3}TYPEKEY",
                ParamTableFieldConst.CONTROLDATA_ACTORKEY, ParamTableFieldConst.CONTROLDATA_RESOURCEKEY,
                ParamTableFieldConst.CONTROLDATA_RESOURCETYPEKEY, token);
            IDao dao = AppUtils.CurrentContext.Dao;
            List<IDaParameter> keys = new List<IDaParameter> {
                dao.CreateParameter("ACTORKEY", DbType.Int32, actorKey),
                ResourceKeyParameter(dao, resItemKey),
                dao.CreateParameter("TYPEKEY", DbType.String, _categoryCode) };
            // The delete runs first, so setting a value replaces the old row and never adds a
            // second one.
            dao.ExecuteNonQuery("delete from " + _tableName + where, keys.ToArray());
            // A null or empty string ends the method right after the delete, which clears the
            // setting.
            if (string.IsNullOrEmpty(controlString))
                return;
            string insert = string.Format("insert into {0}({1},{2},{3},{4}) values({5}ACTORKEY,{5}RESKEY,{5}TYPEKEY,{5}CTRLSTR)",
                _tableName, ParamTableFieldConst.CONTROLDATA_ACTORKEY, ParamTableFieldConst.CONTROLDATA_RESOURCEKEY,
                ParamTableFieldConst.CONTROLDATA_RESOURCETYPEKEY, ParamTableFieldConst.CONTROLDATA_CONTROLSTRING, token);
            // The three key parameters are reused, and CTRLSTR is added to match the fourth
            // placeholder of the insert.
            keys.Add(dao.CreateParameter("CTRLSTR", DbType.String, controlString));
            dao.ExecuteNonQuery(insert, keys.ToArray());
        }
    }
}
