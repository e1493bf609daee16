/*
 * Persists one source-data setting per target task in SYS_ATSBSOURCEDATACONFIG, holding the source
 * task id and a unit query condition. ATSBSourceDataConfig carries the values, and
 * ATSBSourceDataDao builds the parameterised SQL through the current context's Dao.
 * ATSBSourceDataManager is the public entry point. It validates a config, creates the table if it
 * is missing, and on Save chooses update or insert depending on whether a row for the target task
 * already exists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

using CaltaFen.Framework.Utils;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.UI.ResourceManager;

namespace CaltaFen.ROL.UI.DataInput.Analysis.AnalToStandingBook.SourceDataConfig
{
    /// <summary>
    /// ATSB来源数据设置类
    /// </summary>
    public class ATSBSourceDataConfig
    {
        /// <summary>
        /// 目标任务Id
        /// </summary>
        internal int _targetTaskId;

        /// <summary>
        /// 来源任务Id
        /// </summary>
        internal int _resourceTaskId;

        /// <summary>
        /// 单位查询条件
        /// </summary>
        internal string _entityQueryCondition;

        /// <summary>
        /// 目标任务Id
        /// </summary>
        public int TargetTaskId
        {
            get { return _targetTaskId; }
            set { _targetTaskId = value; }
        }

        /// <summary>
        /// 来源任务Id
        /// </summary>
        public int ResourceTaskId
        {
            get { return _resourceTaskId; }
            set { _resourceTaskId = value; }
        }

        /// <summary>
        /// 单位查询条件
        /// </summary>
        public string EntityQueryCondition
        {
            get { return _entityQueryCondition; }
            set { _entityQueryCondition = value; }
        }

        /// <summary>
        /// The parameterless constructor leaves both ids at 0, and Check rejects that until the ids
        /// are set.
        /// </summary>
        public ATSBSourceDataConfig() { }

        public ATSBSourceDataConfig(int targetTaskId, int resorceTaskId, string entityQueryCondition)
        {
            _targetTaskId = targetTaskId;
            _resourceTaskId = resorceTaskId;
            _entityQueryCondition = entityQueryCondition;
        }

        /// <summary>
        /// Treats 0 as "not selected" for both task ids and throws NullReferenceException for
        /// whichever is checked first, target before source. The entity query condition is not
        /// checked.
        /// </summary>
        public void Check()
        {
            if (_targetTaskId == 0)
                throw new NullReferenceException("来源数据错误:没有选择目标任务!");

            if (_resourceTaskId == 0)
                throw new NullReferenceException("来源数据错误:没有选择来源任务!");
        }
    }

    /// <summary>
    /// ATSB来源数据持久类 
    /// </summary>
    internal static class ATSBSourceDataDao
    {
        /// <summary>
        /// Table and column names; Update and Query also use the column names as parameter names.
        /// </summary>
        internal const string TableName = "SYS_ATSBSOURCEDATACONFIG";
        internal const string TargetTaskId = "ATSBSD_TARGETTASKID";
        internal const string ResourceTaskId = "ATSBSD_RESORCETASKID";
        internal const string EntityQueryCondition = "ATSBSD_ENTITYQUERYCONDITION";

        /// <summary>
        /// Caches the parameter prefix after the first non-empty value, so later SQL building skips
        /// creating a DatabaseHelper.
        /// </summary>
        private static string _parameterToken;

        /// <summary>
        /// Each access creates a new DatabaseHelper bound to AppUtils.CurrentContext.
        /// </summary>
        private static DatabaseHelper Helper
        {
            get { return new DatabaseHelper(AppUtils.CurrentContext); }
        }

        private static string ParameterToken
        {
            get
            {
                if (!String.IsNullOrEmpty(_parameterToken))
                    return _parameterToken;
                _parameterToken = Helper.ParameterToken;
                return _parameterToken;
            }
        }

        /// <summary>
        /// Returns true both when the table already exists and after creating it. The target task
        /// column is the non-null unique key; the other two columns allow null.
        /// </summary>
        public static bool CreateTable()
        {
            if (DboManager.TableExsist(TableName)) { return true; }

            Dictionary<string, FieldItem> fieldItems = new Dictionary<string, FieldItem>();
            FieldItem fieldItem = null;

            fieldItem = new FieldItem();
            fieldItem.ColumnDbName = TargetTaskId;
            fieldItem.ColumnName = "";
            fieldItem.DbDataType = DataType.Int32;
            fieldItem.ColumnSize = 0;
            fieldItem.NumericPrecision = 10;
            fieldItem.NumericScale = 0;
            fieldItem.AllowDBNull = false;
            fieldItem.IsKey = true;
            fieldItem.IsUnique = true;
            fieldItems.Add(fieldItem.ColumnDbName, fieldItem);

            fieldItem = new FieldItem();
            fieldItem.ColumnDbName = ResourceTaskId;
            fieldItem.ColumnName = "";
            fieldItem.DbDataType = DataType.Int32;
            fieldItem.ColumnSize = 0;
            fieldItem.NumericPrecision = 10;
            fieldItem.NumericScale = 0;
            fieldItem.AllowDBNull = true;
            fieldItem.IsKey = false;
            fieldItem.IsUnique = false;
            fieldItems.Add(fieldItem.ColumnDbName, fieldItem);

            fieldItem = new FieldItem();
            fieldItem.ColumnDbName = EntityQueryCondition;
            fieldItem.ColumnName = "";
            fieldItem.DbDataType = DataType.String;
            // The condition column holds up to 4000 characters.
            fieldItem.ColumnSize = 4000;
            fieldItem.NumericPrecision = 0;
            fieldItem.NumericScale = 0;
            fieldItem.AllowDBNull = true;
            fieldItem.IsKey = false;
            fieldItem.IsUnique = false;
            fieldItems.Add(fieldItem.ColumnDbName, fieldItem);

            DboManager.CreateTable(TableName, fieldItems);

            return true;
        }

        /// <summary>
        /// Inserts with the parameter names TARGETTASKID, RESORCETASKID and ENTITYQUERYCONDITION,
        /// each prefixed by the parameter token in the SQL text. The method always returns true.
        /// </summary>
        public static bool Add(ATSBSourceDataConfig atsbSourceData)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("insert into ").Append(TableName).Append(" (")
                .Append(TargetTaskId).Append(",")
                .Append(ResourceTaskId).Append(",")
                .Append(EntityQueryCondition).Append(")")
                .AppendFormat("values({0}TARGETTASKID, {0}RESORCETASKID, {0}ENTITYQUERYCONDITION)", ParameterToken);

            IDao dao = AppUtils.CurrentContext.Dao;
            {
                IDaParameter[] paras = new IDaParameter[3];
                paras[0] = dao.CreateParameter("TARGETTASKID", DbType.Int32, atsbSourceData._targetTaskId);
                paras[1] = dao.CreateParameter("RESORCETASKID", DbType.Int32, atsbSourceData._resourceTaskId);
                paras[2] = dao.CreateParameter("ENTITYQUERYCONDITION", DbType.String, atsbSourceData._entityQueryCondition);

                dao.ExecuteNonQuery(sql.ToString(), paras);
            }

            return true;
        }

        /// <summary>
        /// Deletes the row whose target task id matches; returns true whether or not a row was
        /// removed.
        /// </summary>
        public static bool Delete(int targetTaskId)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("delete from ").Append(TableName)
               .AppendFormat(" where {0}={1}TARGETTASKID", TargetTaskId, ParameterToken);

            IDao dao = AppUtils.CurrentContext.Dao;
            {
                IDaParameter[] paras = new IDaParameter[1];
                paras[0] = dao.CreateParameter("TARGETTASKID", DbType.Int32, targetTaskId);

                dao.ExecuteNonQuery(sql.ToString(), paras);
            }

            return true;
        }

        public static bool Update(ATSBSourceDataConfig atsbSourceData)
        {
            StringBuilder sql = new StringBuilder();
            // Placeholders 1, 3 and 4 each appear twice, once as a column and once after the token
            // as the parameter name. The result is "update T set C1=@C1,C3=@C3 where C4=@C4" when
            // the token is "@".
            sql.AppendFormat("update {0} set {1}={2}{1},{3}={2}{3} where {4}={2}{4}",
                TableName, ResourceTaskId, ParameterToken, EntityQueryCondition, TargetTaskId);

            IDao dao = AppUtils.CurrentContext.Dao;
            {
                IDaParameter[] paras = new IDaParameter[3];
                paras[0] = dao.CreateParameter(TargetTaskId, DbType.Int32, atsbSourceData._targetTaskId);
                paras[1] = dao.CreateParameter(ResourceTaskId, DbType.Int32, atsbSourceData._resourceTaskId);
                paras[2] = dao.CreateParameter(EntityQueryCondition, DbType.String, atsbSourceData._entityQueryCondition);

                dao.ExecuteNonQuery(sql.ToString(), paras);
            }

            return true;
        }

        /// <summary>
        /// Reads only the first matching row and returns null when none is found. The reader is
        /// disposed before the method returns on either path.
        /// </summary>
        public static ATSBSourceDataConfig Query(int targetTaskId)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("select * from {0} where {1}={2}{1}", TableName, TargetTaskId, ParameterToken);

            IDao dao = AppUtils.CurrentContext.Dao;
            {
                IDaParameter para = dao.CreateParameter(TargetTaskId, DbType.Int32, targetTaskId);

                using (IDataReader dataReader = dao.ExecuteReader(sql.ToString(), new IDaParameter[] { para }))
                {
                    if (dataReader.Read())
                    {
                        return GenerateSourceData(dataReader);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Maps the reader's current row to a config. A null reader returns null, and a database
        /// null in either task column throws.
        /// </summary>
        public static ATSBSourceDataConfig GenerateSourceData(IDataReader dataReader)
        {
            if (dataReader == null) { return null; }

            object targetTask = dataReader[TargetTaskId];
            if (targetTask is DBNull)
                throw new NullReferenceException("来源数据错误：目标任务为空。");
            object resourceTask = dataReader[ResourceTaskId];
            if (resourceTask is DBNull)
                throw new NullReferenceException("来源数据错误：来源任务为空。");
            object entityQueryCondition = dataReader[EntityQueryCondition];

            ATSBSourceDataConfig atsbSourceData = new ATSBSourceDataConfig();
            atsbSourceData._targetTaskId = Convert.ToInt32(targetTask);
            atsbSourceData._resourceTaskId = Convert.ToInt32(resourceTask);
            // The condition is not checked for DBNull; it is taken through ToString.
            atsbSourceData._entityQueryCondition = entityQueryCondition.ToString();

            return atsbSourceData;
        }
    }

    /// <summary>
    /// Save, Delete and Query look a row up by target task id before acting, so at most one row per
    /// target task is written through this path.
    /// </summary>
    public static class ATSBSourceDataManager
    {
        /// <summary>
        /// Validation comes first, so an invalid config throws before the table is touched.
        /// CreateTable then has to run before Query, because the lookup reads the table.
        /// </summary>
        public static void Save(ATSBSourceDataConfig atsbSourceData)
        {
            atsbSourceData.Check();

            ATSBSourceDataDao.CreateTable();

            // An existing row is updated in place; otherwise a new row is inserted.
            if (ATSBSourceDataDao.Query(atsbSourceData._targetTaskId) != null)
            {
                ATSBSourceDataDao.Update(atsbSourceData);
                return;
            }
            ATSBSourceDataDao.Add(atsbSourceData);
        }

        /// <summary>
        /// Returns true only if a row existed and a delete was issued.
        /// </summary>
        public static bool Delete(int atsbTargetTaskId)
        {
            if (ATSBSourceDataDao.Query(atsbTargetTaskId) != null)
            {
                ATSBSourceDataDao.Delete(atsbTargetTaskId);
                return true;
            }
            return false;
        }

        public static ATSBSourceDataConfig Query(int atsbTargetTaskId)
        {
            // The table is created on first read, so a fresh database returns null instead of
            // failing on a missing table.
            ATSBSourceDataDao.CreateTable();

            return ATSBSourceDataDao.Query(atsbTargetTaskId);
        }
    }
}
