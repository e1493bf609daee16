/*
 * Stores business configuration rows in the table that ParamTableProvider names for
 * ParamTableType.BusinessConfig, building each SQL statement by hand and running it through the
 * current context's Dao. BusinessConfigDAO provides the insert, update, delete and query
 * operations. BusinessConfigDAOHelper holds the pieces they share: column lists, SET clauses,
 * parameter arrays and row mappers. The typed methods turn the CFG_CONFIG text into a T through
 * caller-supplied Serialize and ConfigConvert delegates, while the BusinessConfigIOProxy methods
 * move that text unchanged. Every query selects six columns in the fixed order CFG_ID, CFG_TASKID,
 * CFG_DESC, CFG_CONFIGKEY, CFG_CONFIG, CFG_CATEGORY, and the mappers read them back by position,
 * so the column builder and both mappers must keep that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.Definitions.BusinessConfig;
using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;
using System.Data;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DefinitionImpl.BusinessConfig
{
    public class BusinessConfigDAO : IBusinessConfigDAO
    {
        /// <summary>
        /// Read again from AppUtils.CurrentContext on every access, so each method uses whatever
        /// context is current when it runs rather than one captured when the DAO was built.
        /// </summary>
        private CaltaFen.Nep.IContext Context
        {
            get { return AppUtils.CurrentContext; }
        }

        /// <summary>
        /// Builds a new DatabaseHelper on every access. The methods here use it only for its
        /// ParameterToken, which is put in front of a column name to form the placeholder.
        /// </summary>
        private DatabaseHelper Helper
        {
            get
            {
                return new DatabaseHelper(this.Context);
            }
        }

        #region IBusinessConfigDAO 成员

        /// <summary>
        /// Returns null for every T and does not touch the database, so callers get no config
        /// object from this method.
        /// </summary>
        public BusinessConfig<T> CreateConfig<T>()
        {
            return null;
        }

        /// <summary>
        /// Deletes the row whose CFG_ID equals configID. The format " {1}={0}{1} " puts the column
        /// on the left and ParameterToken plus the same column name on the right, for example "
        /// CFG_ID=&lt;token&gt;CFG_ID ", so the placeholder name matches the parameter created as
        /// "CFG_ID". Nothing here checks whether a row was found.
        /// </summary>
        public void DeleteConfig(int configID)
        {
            StringBuilder strSqlBuilder = new StringBuilder();
            strSqlBuilder.Append("delete ");
            strSqlBuilder.Append( " from ");
            strSqlBuilder.Append(ParamTableProvider.GetTableName(Definitions.ParamTableType.BusinessConfig));
            strSqlBuilder.Append(" where ");
            strSqlBuilder.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "CFG_ID");
            var dao = this.Context.Dao;
            var paraID = dao.CreateParameter("CFG_ID", DbType.Int32, configID);
            dao.ExecuteNonQuery(strSqlBuilder.ToString(), paraID);
        }

        /// <summary>
        /// 根据流程定义ID删除所有的设置
        /// </summary>
        public void DeleteConfigsByTaskId(int taskId)
        {
            // Has the same statement shape as DeleteConfig but is keyed on CFG_TASKID, so one
            // statement removes every row of that task. A task with no rows is not treated as an
            // error.
            StringBuilder strSqlBuilder = new StringBuilder();
            strSqlBuilder.Append("delete ");
            strSqlBuilder.Append(" from ");
            strSqlBuilder.Append(ParamTableProvider.GetTableName(Definitions.ParamTableType.BusinessConfig));
            strSqlBuilder.Append(" where ");
            strSqlBuilder.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "CFG_TASKID");
            var dao = this.Context.Dao;
            var paraID = dao.CreateParameter("CFG_TASKID", DbType.Int32, taskId);
            dao.ExecuteNonQuery(strSqlBuilder.ToString(), paraID);
        }

        public int InsertConfig<T>(BusinessConfig<T> config, Serialize<T> serializeDelegate)
        {
            // An ID below 1 is treated as unassigned and replaced by the next sequence value. The
            // new ID is written back onto the caller's config object, and that value is also what
            // the method returns. A positive ID is inserted as given.
            if (config.ID < 1)
                config.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.BusinessConfig);
            StringBuilder strSqlBuilder = new StringBuilder();

            strSqlBuilder.Append("insert into ");
            strSqlBuilder.Append(ParamTableProvider.GetTableName(Definitions.ParamTableType.BusinessConfig));
            strSqlBuilder.Append( " (");
            // With no prefix and with the ID, this gives the column list
            // CFG_ID,CFG_TASKID,CFG_DESC,CFG_CONFIGKEY,CFG_CONFIG,CFG_CATEGORY. The values list
            // built next has the same six names, each preceded by the parameter token, so the two
            // lists line up column for column.
            strSqlBuilder.Append(BusinessConfigDAOHelper.GetSqlStrOfInsert(false, true, null));
            strSqlBuilder.Append( ") values (");
            strSqlBuilder.Append(BusinessConfigDAOHelper.GetSqlStrOfInsert(true, true, null));
            strSqlBuilder.Append( ")");
            // This check runs after the ID has been assigned, so a null serializer still leaves
            // config.ID holding the drawn sequence value when the exception is thrown.
            if (serializeDelegate == null)
                throw new ArgumentNullException("序列化方法为空。");

            var dao = this.Context.Dao;
            // With includeId true, GetParas yields six parameters in the column-list order. The
            // CFG_CONFIG value is the text the delegate produced from config.Config.
            dao.ExecuteNonQuery(strSqlBuilder.ToString(), BusinessConfigDAOHelper.GetParas<T>(dao, config, true, serializeDelegate));
            return config.ID;
        }

        /// <summary>
        /// Returns every row whose CFG_CONFIGKEY equals configKey across all tasks, each converted
        /// to a BusinessConfig&lt;T&gt;. When nothing matches, the result is an empty list, never
        /// null.
        /// </summary>
        public List<BusinessConfig<T>> QueryConfigByConfigKey<T>(string configKey, ConfigConvert<T> convertDelegate)
        {
            StringBuilder strSqlBuilder = new StringBuilder();
            strSqlBuilder.Append(" select ");
            // The insert column builder serves as the select list here, which fixes the ordinals 0
            // to 5 that DataReader2BusinessConfig reads.
            strSqlBuilder.Append(BusinessConfigDAOHelper.GetSqlStrOfInsert(false, true, null));
            strSqlBuilder.Append( " from ");
            strSqlBuilder.Append(ParamTableProvider.GetTableName(Definitions.ParamTableType.BusinessConfig));
            strSqlBuilder.Append(" where ");
            strSqlBuilder.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "CFG_CONFIGKEY");
            var dao = this.Context.Dao;
            var paraKey = dao.CreateParameter("CFG_CONFIGKEY", DbType.String, configKey);
            using (var reader = dao.ExecuteReader(strSqlBuilder.ToString(), paraKey))
            {
                // The null check sits inside the using block, so the reader is already open when
                // it throws and is disposed on the way out.
                if (convertDelegate == null)
                    throw new ArgumentNullException("转换方法为空。");
                List<BusinessConfig<T>> configs = new List<BusinessConfig<T>>();
                while (reader.Read())
                {
                    // A fresh object is made for each row. Any field whose column is NULL keeps
                    // the default of a new BusinessConfig<T>.
                    BusinessConfig<T> config = new BusinessConfig<T>();
                    BusinessConfigDAOHelper.DataReader2BusinessConfig<T>(reader, ref config, convertDelegate);
                    configs.Add(config);
                }
                return configs;
            }
        }

        /// <summary>
        /// Looks up one row by CFG_ID and returns null when none exists.
        /// </summary>
        public BusinessConfig<T> QueryConfigByID<T>(int configID, ConfigConvert<T> convertDelegate)
        {
            StringBuilder strSqlBuilder = new StringBuilder();
            strSqlBuilder.Append(" select ");
            strSqlBuilder.Append(BusinessConfigDAOHelper.GetSqlStrOfInsert(false, true, null));
            strSqlBuilder.Append( " from ");
            strSqlBuilder.Append(ParamTableProvider.GetTableName(Definitions.ParamTableType.BusinessConfig));
            strSqlBuilder.Append(" where ");
            strSqlBuilder.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "CFG_ID");
            var dao = this.Context.Dao;
            var paraID = dao.CreateParameter("CFG_ID", DbType.Int32, configID);
            using (var reader = dao.ExecuteReader(strSqlBuilder.ToString(), paraID))
            {
                if (convertDelegate == null)
                    throw new ArgumentNullException("转换方法为空。");
                BusinessConfig<T> config = null;
                // Only the first row is read; any further rows with the same ID are ignored.
                if (reader.Read())
                {
                    config = new BusinessConfig<T>();
                    BusinessConfigDAOHelper.DataReader2BusinessConfig<T>(reader, ref config, convertDelegate);
                }
                return config;
            }
        }

        /// <summary>
        /// Overwrites all six columns of the row whose CFG_ID equals config.ID. Because
        /// GetSqlStrOfUpdate is called with includeId true, the SET list also assigns CFG_ID to its
        /// own parameter. That single CFG_ID parameter therefore appears in both the SET list and
        /// the WHERE clause, and the ID stays unchanged. The affected row count is not checked.
        /// </summary>
        public void Update<T>(BusinessConfig<T> config, Serialize<T> serializeDelegate)
        {
            StringBuilder strSqlBuilder = new StringBuilder();

            strSqlBuilder.Append("update ");
            strSqlBuilder.Append(ParamTableProvider.GetTableName(Definitions.ParamTableType.BusinessConfig));
            strSqlBuilder.Append(" set ");
            strSqlBuilder.Append(BusinessConfigDAOHelper.GetSqlStrOfUpdate(true, null));
            strSqlBuilder.Append(" where ");
            strSqlBuilder.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "CFG_ID");
            if (serializeDelegate == null)
                throw new ArgumentNullException("序列化方法为空。");
            var dao = this.Context.Dao;
            dao.ExecuteNonQuery(strSqlBuilder.ToString(), BusinessConfigDAOHelper.GetParas<T>(dao, config, true, serializeDelegate));
        }

        #endregion

        #region IBusinessConfigDAO 成员

        /// <summary>
        /// Returns every row of one task as a BusinessConfigIOProxy. The CFG_CONFIG text is kept as
        /// ConfigString and never converted, so no delegate is needed. A task with no rows yields
        /// an empty list.
        /// </summary>
        public List<BusinessConfigIOProxy> QueryConfigsByTaskID(int taskID)
        {
            StringBuilder strSqlBuilder = new StringBuilder();
            strSqlBuilder.Append(" select ");
            strSqlBuilder.Append(BusinessConfigDAOHelper.GetSqlStrOfInsert(false, true, null));
            strSqlBuilder.Append( " from ");
            strSqlBuilder.Append(ParamTableProvider.GetTableName(Definitions.ParamTableType.BusinessConfig));
            strSqlBuilder.Append(" where ");
            strSqlBuilder.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "CFG_TASKID");
            var dao = this.Context.Dao;
            var paraID = dao.CreateParameter("CFG_TASKID", DbType.Int32, taskID);
            using (var reader = dao.ExecuteReader(strSqlBuilder.ToString(), paraID))
            {
                List<BusinessConfigIOProxy> configs = new List<BusinessConfigIOProxy>();
                while (reader.Read())
                {
                    BusinessConfigIOProxy config = new BusinessConfigIOProxy();
                    BusinessConfigDAOHelper.DataReader2BusinessConfigProxy(reader, ref config);
                    configs.Add(config);
                }
                return configs;
            }
        }

        /// <summary>
        /// This is the untyped counterpart of InsertConfig&lt;T&gt;, with the same ID rule and the
        /// same SQL. The config text comes straight from config.ConfigString through
        /// GetBusinessIOProxyParas, so whatever string the proxy holds is stored as it is.
        /// </summary>
        public int InsertConfig(BusinessConfigIOProxy config)
        {
            if (config.ID < 1)
                config.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.BusinessConfig);
            StringBuilder strSqlBuilder = new StringBuilder();

            strSqlBuilder.Append("insert into ");
            strSqlBuilder.Append(ParamTableProvider.GetTableName(Definitions.ParamTableType.BusinessConfig));
            strSqlBuilder.Append(" (");
            strSqlBuilder.Append(BusinessConfigDAOHelper.GetSqlStrOfInsert(false, true, null));
            strSqlBuilder.Append(") values (");
            strSqlBuilder.Append(BusinessConfigDAOHelper.GetSqlStrOfInsert(true, true, null));
            strSqlBuilder.Append(")");

            var dao = this.Context.Dao;
            dao.ExecuteNonQuery(strSqlBuilder.ToString(), BusinessConfigDAOHelper.GetBusinessIOProxyParas(dao, config, true));
            return config.ID;
        }

        /// <summary>
        /// Uses the same SQL as Update&lt;T&gt;, with CFG_ID set to its own value. The parameters
        /// carry the proxy's raw ConfigString.
        /// </summary>
        public void UpdateConfig(BusinessConfigIOProxy config)
        {
            StringBuilder strSqlBuilder = new StringBuilder();

            strSqlBuilder.Append("update ");
            strSqlBuilder.Append(ParamTableProvider.GetTableName(Definitions.ParamTableType.BusinessConfig));
            strSqlBuilder.Append(" set ");
            strSqlBuilder.Append(BusinessConfigDAOHelper.GetSqlStrOfUpdate(true, null));
            strSqlBuilder.Append(" where ");
            strSqlBuilder.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "CFG_ID");

            var dao = this.Context.Dao;
            dao.ExecuteNonQuery(strSqlBuilder.ToString(), BusinessConfigDAOHelper.GetBusinessIOProxyParas(dao, config, true));
        }

        #endregion

        #region IBusinessConfigDAO 成员

        /// <summary>
        /// Finds the row that matches both configKey and taskID. The two conditions are joined by
        /// AND, and each has a parameter named after its column. Returns null when nothing matches,
        /// and only the first row otherwise.
        /// </summary>
        public BusinessConfig<T> QueryConfigByKeyInTask<T>(string configKey,int taskID, ConfigConvert<T> convertDelegate)
        {
            StringBuilder strSqlBuilder = new StringBuilder();
            strSqlBuilder.Append(" select ");
            strSqlBuilder.Append(BusinessConfigDAOHelper.GetSqlStrOfInsert(false, true, null));
            strSqlBuilder.Append( " from ");
            strSqlBuilder.Append(ParamTableProvider.GetTableName(Definitions.ParamTableType.BusinessConfig));
            strSqlBuilder.Append(" where ");
            strSqlBuilder.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "CFG_CONFIGKEY");
            strSqlBuilder.Append(" and ");
            strSqlBuilder.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "CFG_TASKID");
            var dao = this.Context.Dao;
            var paraKey = dao.CreateParameter("CFG_CONFIGKEY", DbType.String, configKey);
            var paraID = dao.CreateParameter("CFG_TASKID",DbType.Int32,taskID);
            using (var reader = dao.ExecuteReader(strSqlBuilder.ToString(), paraKey,paraID))
            {
                if (convertDelegate == null)
                    throw new ArgumentNullException("转换方法为空。");
                BusinessConfig<T> config = null;
                if (reader.Read())
                {
                    config = new BusinessConfig<T>();
                    BusinessConfigDAOHelper.DataReader2BusinessConfig<T>(reader, ref config, convertDelegate);
                }
                return config;
            }
        }


        /// <summary>
        /// Has no WHERE clause, so every row in the table is loaded into memory as a proxy. An
        /// empty table gives an empty list.
        /// </summary>
        public List<BusinessConfigIOProxy> QueryAllConfig()
        {
            StringBuilder strSqlBuilder = new StringBuilder();
            strSqlBuilder.Append(" select ");
            strSqlBuilder.Append(BusinessConfigDAOHelper.GetSqlStrOfInsert(false,true,null));
            strSqlBuilder.Append(" from ");
            strSqlBuilder.Append(ParamTableProvider.GetTableName(Definitions.ParamTableType.BusinessConfig));
            var dao = this.Context.Dao;
            using (var reader = dao.ExecuteReader(strSqlBuilder.ToString()))
            {
                 List<BusinessConfigIOProxy> configs = new List<BusinessConfigIOProxy>();
                while (reader.Read())
                {
                    BusinessConfigIOProxy config = new BusinessConfigIOProxy();
                    BusinessConfigDAOHelper.DataReader2BusinessConfigProxy(reader, ref config);
                    configs.Add(config);
                }
                return configs;
            }
        }

        #endregion

    }

    public class BusinessConfigDAOHelper
    {
        /// <summary>
        /// Builds the SET list of column=placeholder pairs. With tableNamePre "c" and includeId
        /// true, the output starts " c.CFG_ID=&lt;token&gt;CFG_ID,
        /// c.CFG_TASKID=&lt;token&gt;CFG_TASKID, " and ends at CFG_CATEGORY with no trailing comma.
        /// A null or empty prefix drops the "c." part, and the placeholder side never carries the
        /// prefix.
        /// </summary>
        public static string GetSqlStrOfUpdate(bool includeId, string tableNamePre)
        {
            StringBuilder sb = new StringBuilder();
            string paramToken = new DatabaseHelper(AppUtils.CurrentContext).ParameterToken;
            string tableName = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
            if (includeId)
            {
                sb.AppendFormat(" {0}{2}={1}{2}, ", tableName, paramToken, "CFG_ID");
            }
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableName, paramToken, "CFG_TASKID");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableName, paramToken, "CFG_DESC");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableName, paramToken, "CFG_CONFIGKEY");
            sb.AppendFormat(" {0}{2}={1}{2},", tableName, paramToken, "CFG_CONFIG");
            sb.AppendFormat(" {0}{2}={1}{2}", tableName, paramToken, "CFG_CATEGORY");
            return sb.ToString();
        }

        /// <summary>
        /// Builds assignment pairs from one table prefix to another. With srcTableNamePre "s" and
        /// targetTableNamePre "t", it yields " s.CFG_ID=t.CFG_ID, " and so on down to "
        /// s.CFG_CATEGORY=t.CFG_CATEGORY". The source prefix goes on the left of each "=" and the
        /// target on the right, and no parameter token is used.
        /// </summary>
        public static string GetSqlStrOfCopy(bool includeId, string srcTableNamePre, string targetTableNamePre)
        {
            StringBuilder sb = new StringBuilder();
            string targetTableName = string.IsNullOrEmpty(targetTableNamePre) ? "" : targetTableNamePre + ".";
            string srcTableName = string.IsNullOrEmpty(srcTableNamePre) ? "" : srcTableNamePre + ".";
            if (includeId)
            {
                sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableName, targetTableName, "CFG_ID");
            }
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableName, targetTableName, "CFG_TASKID");
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableName, targetTableName, "CFG_DESC");
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableName, targetTableName, "CFG_CONFIGKEY");
            sb.AppendFormat(" {0}{2}={1}{2},", srcTableName, targetTableName, "CFG_CONFIG");
            sb.AppendFormat(" {0}{2}={1}{2}", srcTableName, targetTableName, "CFG_CATEGORY");
            return sb.ToString();
        }

        /// <summary>
        /// Emits the column names joined by commas with no spaces. With paraMode true, the
        /// parameter token goes in front of each name and tableNamePre is ignored, which gives the
        /// VALUES list. With paraMode false, each name gets tableNamePre plus a dot, or nothing,
        /// which gives a column or select list. includeId false drops CFG_ID and leaves five names.
        /// </summary>
        public static string GetSqlStrOfInsert(bool paraMode, bool includeId, string tableNamePre)
        {
            StringBuilder sb = new StringBuilder();
            string prefix = paraMode ? new DatabaseHelper(AppUtils.CurrentContext).ParameterToken : (string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".");
            if (includeId)
            {
                sb.Append(prefix).Append("CFG_ID").Append(",");
            }
            sb.Append(prefix).Append("CFG_TASKID").Append(",");
            sb.Append(prefix).Append("CFG_DESC").Append(",");
            sb.Append(prefix).Append("CFG_CONFIGKEY").Append(",");
            sb.Append(prefix).Append("CFG_CONFIG").Append(",");
            sb.Append(prefix).Append("CFG_CATEGORY");
            return sb.ToString();
        }

        /// <summary>
        /// The parameters are named exactly like the columns, so they match the placeholders from
        /// GetSqlStrOfInsert and GetSqlStrOfUpdate. With includeId false, the array has five
        /// entries and must be paired with a builder call that also left CFG_ID out.
        /// </summary>
        public static IDaParameter[] GetParas<T>(IDao dao, BusinessConfig<T> configDefine, bool includeId, Serialize<T> serializeDelegate)
        {
            IDaParameter para_id = null;
            if (includeId)
                para_id = dao.CreateParameter("CFG_ID", DbType.Int32, configDefine.ID);
            IDaParameter para_taskid = dao.CreateParameter("CFG_TASKID", DbType.Int32, configDefine.TaskID);
            IDaParameter para_desc = dao.CreateParameter("CFG_DESC", DbType.String, configDefine.Desc);
            IDaParameter para_key = dao.CreateParameter("CFG_CONFIGKEY", DbType.String, configDefine.ConfigKey);
            IDaParameter para_category = dao.CreateParameter("CFG_CATEGORY", DbType.String, configDefine.BusinessCategory);
            string config = "";
            try
            {
                // Any exception from the delegate is rethrown as an Exception that names
                // typeof(T), with the original kept as InnerException. This includes the one
                // raised when serializeDelegate is null.
                config = serializeDelegate.Invoke(configDefine.Config);
            }
            catch (Exception e)
            {
                throw new Exception("类型" + typeof(T).ToString() + "序列化出错", e);
            }
            IDaParameter para_config = dao.CreateParameter("CFG_CONFIG", DbType.String, config);
            IDaParameter[] paras;
            // The order is id, task, desc, key, config, category, which matches the column lists
            // position by position.
            if (includeId)
                paras = new IDaParameter[]{
                para_id,
                para_taskid,
                para_desc,
                para_key,
                para_config,
                para_category
            };
            else paras = new IDaParameter[]{
                para_taskid,
                para_desc,
                para_key,
                para_config,
                para_category
            };
            return paras;
        }

        /// <summary>
        /// Builds the same parameter set as GetParas, but CFG_CONFIG takes
        /// configDefine.ConfigString directly. There is no serialization step, so there is no error
        /// wrapping either.
        /// </summary>
        public static IDaParameter[] GetBusinessIOProxyParas(IDao dao, BusinessConfigIOProxy configDefine, bool includeId)
        {
            IDaParameter para_id = null;
            if (includeId)
                para_id = dao.CreateParameter("CFG_ID", DbType.Int32, configDefine.ID);
            IDaParameter para_taskid = dao.CreateParameter("CFG_TASKID", DbType.Int32, configDefine.TaskID);
            IDaParameter para_desc = dao.CreateParameter("CFG_DESC", DbType.String, configDefine.Desc);
            IDaParameter para_key = dao.CreateParameter("CFG_CONFIGKEY", DbType.String, configDefine.ConfigKey);
            IDaParameter para_category = dao.CreateParameter("CFG_CATEGORY", DbType.String, configDefine.BusinessCategory);
            IDaParameter para_config = dao.CreateParameter("CFG_CONFIG", DbType.String, configDefine.ConfigString);
            IDaParameter[] paras;
            if (includeId)
                paras = new IDaParameter[]{
                para_id,
                para_taskid,
                para_desc,
                para_key,
                para_config,
                para_category
            };
            else paras = new IDaParameter[]{
                para_taskid,
                para_desc,
                para_key,
                para_config,
                para_category
            };
            return paras;

        }

        /// <summary>
        /// Maps the current row by ordinal, so the select list must follow the GetSqlStrOfInsert
        /// order. Numeric columns are read with GetDecimal and narrowed by Convert.ToInt32, which
        /// rounds half to even (12.5 gives 12) and throws OverflowException outside the Int32
        /// range. A NULL column leaves its property as it was. The ref parameter is never
        /// reassigned; the object it points to is filled in place.
        /// </summary>
        public static void DataReader2BusinessConfig<T>(IDataReader dataReader, ref BusinessConfig<T> configDefine, ConfigConvert<T> convertDelegate)
        {
            if (!dataReader.IsDBNull(0))
                configDefine.ID = Convert.ToInt32(dataReader.GetDecimal(0));
            if (!dataReader.IsDBNull(1))
                configDefine.TaskID = Convert.ToInt32(dataReader.GetDecimal(1));
            if (!dataReader.IsDBNull(2))
                configDefine.Desc = dataReader.GetString(2);
            if (!dataReader.IsDBNull(3))
                configDefine.ConfigKey = dataReader.GetString(3);
            if (!dataReader.IsDBNull(4))
            {
                // ConfigString is stored before conversion, and the delegate runs only for a
                // non-NULL CFG_CONFIG, so a NULL column leaves Config at its default. A conversion
                // failure is rethrown naming typeof(T), with the original as InnerException.
                configDefine.ConfigString = dataReader.GetString(4);
                try
                {
                    configDefine.Config = convertDelegate.Invoke(configDefine.ConfigString);
                }
                catch (Exception e)
                {
                    throw new Exception("类型" + typeof(T).ToString() + "转换错误", e);
                }
            }
            if (!dataReader.IsDBNull(5))
                configDefine.BusinessCategory = dataReader.GetString(5);
        }

        /// <summary>
        /// Uses the same ordinal mapping as DataReader2BusinessConfig but skips the conversion
        /// step, so CFG_CONFIG stays as text in ConfigString.
        /// </summary>
        public static void DataReader2BusinessConfigProxy(IDataReader dataReader, ref BusinessConfigIOProxy configDefine)
        {
            if (!dataReader.IsDBNull(0))
                configDefine.ID = Convert.ToInt32(dataReader.GetDecimal(0));
            if (!dataReader.IsDBNull(1))
                configDefine.TaskID = Convert.ToInt32(dataReader.GetDecimal(1));
            if (!dataReader.IsDBNull(2))
                configDefine.Desc = dataReader.GetString(2);
            if (!dataReader.IsDBNull(3))
                configDefine.ConfigKey = dataReader.GetString(3);
            if (!dataReader.IsDBNull(4))
                configDefine.ConfigString = dataReader.GetString(4);
            if (!dataReader.IsDBNull(5))
                configDefine.BusinessCategory = dataReader.GetString(5);
        }
    }
}
