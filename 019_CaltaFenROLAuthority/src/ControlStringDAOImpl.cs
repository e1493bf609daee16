using System;
using System.Collections;
using System.Data;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using com.miletra.authority.control;
using com.miletra.authority.resources;

namespace CaltaFen.ROL.Authority
{
    /// <summary>
    /// 资源类别的控制串存取：整数（长整数）主键的资源存于 SYS_CONTROLDATA_I，字符串主键的存于
    /// SYS_CONTROLDATA_S；每行为一个参与者（ACTORKEY）对该类别（RESOURCETYPEKEY）一个资源
    /// （RESOURCEKEY）的控制串（CONTROLSTRING）。
    /// </summary>
    public class ControlStringDAOImpl : ControlStringDAO
    {
        public const string TableOfIntegerKeys = "SYS_CONTROLDATA_I";
        public const string TableOfStringKeys = "SYS_CONTROLDATA_S";

        private readonly string _categoryCode;
        private readonly ResourceKeyType _keyType;
        private readonly string _tableName;

        public ControlStringDAOImpl(string categoryCode, ResourceKeyType keyType)
        {
            _categoryCode = categoryCode;
            _keyType = keyType;
            _tableName = keyType == ResourceKeyType.String ? TableOfStringKeys : TableOfIntegerKeys;
        }

        private static IDao Dao
        {
#pragma warning disable 618
            get { return AppUtils.CurrentContext.Dao; }
#pragma warning restore 618
        }

        private string Token
        {
            get { return Dao.DatabaseParameterToken; }
        }

        public override string getControlString(int actorKey, object resItemKey)
        {
            IDao dao = Dao;
            string sql = string.Format("select CONTROLSTRING from {0} where ACTORKEY={1}ACTORKEY and RESOURCEKEY={1}RESOURCEKEY and RESOURCETYPEKEY={1}RESOURCETYPEKEY",
                _tableName, Token);
            object value = dao.ExecuteScalar(sql,
                dao.CreateParameter("ACTORKEY", DbType.Int32, actorKey),
                ResourceKeyParameter(dao, resItemKey),
                dao.CreateParameter("RESOURCETYPEKEY", DbType.String, _categoryCode));
            return value == null || value == DBNull.Value ? null : value.ToString();
        }

        public override void getControlStringsByActor(int actorKey, Hashtable resourceCtrlStrings)
        {
            IDao dao = Dao;
            string sql = string.Format("select RESOURCEKEY, CONTROLSTRING from {0} where ACTORKEY={1}ACTORKEY and RESOURCETYPEKEY={1}RESOURCETYPEKEY",
                _tableName, Token);
            using (IDaReader reader = dao.ExecuteReader(sql,
                dao.CreateParameter("ACTORKEY", DbType.Int32, actorKey),
                dao.CreateParameter("RESOURCETYPEKEY", DbType.String, _categoryCode)))
            {
                IDataReader rows = (IDataReader)reader;
                while (rows.Read())
                {
                    if (!rows.IsDBNull(1))
                        resourceCtrlStrings[ToResourceKey(rows.GetValue(0))] = rows.GetValue(1).ToString();
                }
            }
        }

        public override void getControlStringsByResource(object resKey, SortedList resourceCtrlStrings)
        {
            IDao dao = Dao;
            string sql = string.Format("select ACTORKEY, CONTROLSTRING from {0} where RESOURCEKEY={1}RESOURCEKEY and RESOURCETYPEKEY={1}RESOURCETYPEKEY",
                _tableName, Token);
            using (IDaReader reader = dao.ExecuteReader(sql,
                ResourceKeyParameter(dao, resKey),
                dao.CreateParameter("RESOURCETYPEKEY", DbType.String, _categoryCode)))
            {
                IDataReader rows = (IDataReader)reader;
                while (rows.Read())
                {
                    if (!rows.IsDBNull(1))
                        resourceCtrlStrings[Convert.ToInt32(rows.GetValue(0))] = rows.GetValue(1).ToString();
                }
            }
        }

        /// <summary>
        /// 写入控制串：原有的一行被替换；控制串为 null 时只删除原有的一行。
        /// </summary>
        public override void setControlString(int actorKey, object resItemKey, string controlString)
        {
            IDao dao = Dao;
            string delete = string.Format("delete from {0} where ACTORKEY={1}ACTORKEY and RESOURCEKEY={1}RESOURCEKEY and RESOURCETYPEKEY={1}RESOURCETYPEKEY",
                _tableName, Token);
            dao.ExecuteNonQuery(delete,
                dao.CreateParameter("ACTORKEY", DbType.Int32, actorKey),
                ResourceKeyParameter(dao, resItemKey),
                dao.CreateParameter("RESOURCETYPEKEY", DbType.String, _categoryCode));
            if (controlString == null)
                return;
            string insert = string.Format("insert into {0}(ACTORKEY, RESOURCEKEY, RESOURCETYPEKEY, CONTROLSTRING, UPDATETIME) values({1}ACTORKEY, {1}RESOURCEKEY, {1}RESOURCETYPEKEY, {1}CONTROLSTRING, {1}UPDATETIME)",
                _tableName, Token);
            dao.ExecuteNonQuery(insert,
                dao.CreateParameter("ACTORKEY", DbType.Int32, actorKey),
                ResourceKeyParameter(dao, resItemKey),
                dao.CreateParameter("RESOURCETYPEKEY", DbType.String, _categoryCode),
                dao.CreateParameter("CONTROLSTRING", DbType.String, controlString),
                dao.CreateParameter("UPDATETIME", DbType.DateTime, DateTime.Now));
        }

        private IDaParameter ResourceKeyParameter(IDao dao, object resKey)
        {
            switch (_keyType)
            {
                case ResourceKeyType.String:
                    return dao.CreateParameter("RESOURCEKEY", DbType.String, Convert.ToString(resKey));
                case ResourceKeyType.Long:
                    return dao.CreateParameter("RESOURCEKEY", DbType.Int64, Convert.ToInt64(resKey));
                default:
                    return dao.CreateParameter("RESOURCEKEY", DbType.Int32, Convert.ToInt32(resKey));
            }
        }

        private object ToResourceKey(object value)
        {
            switch (_keyType)
            {
                case ResourceKeyType.String:
                    return Convert.ToString(value);
                case ResourceKeyType.Long:
                    return Convert.ToInt64(value);
                default:
                    return Convert.ToInt32(value);
            }
        }
    }
}
