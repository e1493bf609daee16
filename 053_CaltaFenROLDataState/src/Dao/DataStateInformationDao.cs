/*
 * Keeps one information string per key in SYS_DATASTATEINFORMATION, where the key is task id,
 * period, data area, entity key, form id and information type, with insert, read, update, delete
 * and existence-check methods for a single key. Each single-key method first passes the
 * information type to DataStateInformationType.CheckType, then gets the data access object from
 * AppUtils.CurrentContext, binds named parameters and runs one statement. Period and area codes go
 * through the same DaoUtil transfers in every single-key method, so a row written by Insert is
 * found again by Read, Update, Delete and Exists. Two bulk Delete overloads remove rows by
 * entity-key list, optionally within one task, and return at once on an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data;

using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataState.Dao;
using CaltaFen.ROL.DataState.Type;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataState.Dao
{
    /// <summary>
    /// Has no fields; every call fetches the current data access object afresh, so one instance can
    /// serve any context.
    /// </summary>
    internal class DataStateInformationDao
    {
        #region 插入数据

        /// <summary>
        /// Column order here must match the order of the placeholders in the values clause of
        /// Insert.
        /// </summary>
        private const string InsertFieldsStr = "(DSI_TASKID, DSI_PERIOD, DSI_DATAAREA, DSI_ENTITYKEY, DSI_FORMID, DSI_INFORMATIONTYPE, DSI_INFORMATION)";

        internal void Insert(int taskid, string period, string dataAreaCode, InsertRecord insertRecord)
        {
            // The type is checked before any database object is created, so a value CheckType
            // rejects never reaches the table.
            DataStateInformationType.CheckType(insertRecord.InformationType);

            IDao currentDb = AppUtils.CurrentContext.Dao;
            // Adds a row without looking for an existing one; Exists can be called first if a key
            // must not be written twice.
            using (IDaCommand cmd = currentDb.CreateCommand("insert into SYS_DATASTATEINFORMATION " + InsertFieldsStr + " values (:PNFIXTASKID, :PNFIXPERIOD, :PNFIXDATAAREACODE, :PNFIXENTITYKEY, :PNFIXFORMID, :PNFIXINFORMTIONTYPE, :PNFIXINFORMTION)"))
            {
                IDaParameterCollection parameters = cmd.Parameters;
                parameters.Add(currentDb.CreateParameter("PNFIXTASKID", DbType.Int32, taskid));
                // The period and area codes are transformed here exactly as in the lookups below,
                // so keys written and keys searched stay comparable.
                parameters.Add(currentDb.CreateParameter("PNFIXPERIOD", DbType.String, DaoUtil.TransferNullPeriodCode(period)));
                parameters.Add(currentDb.CreateParameter("PNFIXDATAAREACODE", DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));
                parameters.Add(currentDb.CreateParameter("PNFIXENTITYKEY", DbType.String, insertRecord.EntityKey));
                parameters.Add(currentDb.CreateParameter("PNFIXFORMID", DbType.Int32, insertRecord.FormId));
                parameters.Add(currentDb.CreateParameter("PNFIXINFORMTIONTYPE", DbType.Int32, insertRecord.InformationType));
                parameters.Add(currentDb.CreateParameter("PNFIXINFORMTION", DbType.String, insertRecord.Information));

                currentDb.ExecuteNonQuery(cmd);
            }
        }

        #endregion

        #region 查询单条数据

        /// <summary>
        /// Returns the stored information for one full key, or null when no row matches.
        /// </summary>
        internal string Read(int taskid, string period, string dataAreaCode, string entityKey, int formId, int informationType)
        {
            DataStateInformationType.CheckType(informationType);

            IDao currentDb = AppUtils.CurrentContext.Dao;
            using (IDaCommand cmd = currentDb.CreateCommand("select DSI_INFORMATION from SYS_DATASTATEINFORMATION where DSI_TASKID = :PNFIXTASKID and DSI_PERIOD = :PNFIXPERIOD and DSI_DATAAREA = :PNFIXDATAAREACODE and DSI_ENTITYKEY = :PNFIXENTITYKEY and DSI_FORMID = :PNFIXFORMID and DSI_INFORMATIONTYPE = :PNFIXINFORMTIONTYPE"))
            {
                IDaParameterCollection parameters = cmd.Parameters;
                parameters.Add(currentDb.CreateParameter("PNFIXTASKID", DbType.Int32, taskid));
                parameters.Add(currentDb.CreateParameter("PNFIXPERIOD", DbType.String, DaoUtil.TransferNullPeriodCode(period)));
                parameters.Add(currentDb.CreateParameter("PNFIXDATAAREACODE", DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));
                parameters.Add(currentDb.CreateParameter("PNFIXENTITYKEY", DbType.String, entityKey));
                parameters.Add(currentDb.CreateParameter("PNFIXFORMID", DbType.Int32, formId));
                parameters.Add(currentDb.CreateParameter("PNFIXINFORMTIONTYPE", DbType.Int32, informationType));

                using (IDataReader dr = currentDb.ExecuteReader(cmd))
                {
                    // Only the first row is read; if several rows share the key, the others are
                    // ignored.
                    if (dr.Read())
                    {
                        // A database null also comes back as null, so a null result cannot tell a
                        // missing row from an empty column; Exists separates the two.
                        return dr[0] is DBNull ? null : dr[0].ToString();
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }

        #endregion

        #region 修改单条数据

        /// <summary>
        /// Changes only DSI_INFORMATION; the six key columns select the rows to change.
        /// </summary>
        internal void Update(int taskid, string period, string dataAreaCode, string entityKey, int formId, int informationType, string newInformation)
        {
            DataStateInformationType.CheckType(informationType);

            IDao currentDb = AppUtils.CurrentContext.Dao;
            // Every row matching the key is updated, and if none matches the statement changes
            // nothing and no error is raised.
            using (IDaCommand cmd = currentDb.CreateCommand("update SYS_DATASTATEINFORMATION set DSI_INFORMATION = :PNFIXINFORMTION where DSI_TASKID = :PNFIXTASKID and DSI_PERIOD = :PNFIXPERIOD and DSI_DATAAREA = :PNFIXDATAAREACODE and DSI_ENTITYKEY = :PNFIXENTITYKEY and DSI_FORMID = :PNFIXFORMID and DSI_INFORMATIONTYPE = :PNFIXINFORMTIONTYPE"))
            {
                IDaParameterCollection parameters = cmd.Parameters;
                // Parameters are added in the order their placeholders appear in the SQL, the new
                // information first; if the provider binds by position, as OleDb does, reordering
                // these calls would mix up the values.
                parameters.Add(currentDb.CreateParameter("PNFIXINFORMTION", DbType.String, newInformation));
                parameters.Add(currentDb.CreateParameter("PNFIXTASKID", DbType.Int32, taskid));
                parameters.Add(currentDb.CreateParameter("PNFIXPERIOD", DbType.String, DaoUtil.TransferNullPeriodCode(period)));
                parameters.Add(currentDb.CreateParameter("PNFIXDATAAREACODE", DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));
                parameters.Add(currentDb.CreateParameter("PNFIXENTITYKEY", DbType.String, entityKey));
                parameters.Add(currentDb.CreateParameter("PNFIXFORMID", DbType.Int32, formId));
                parameters.Add(currentDb.CreateParameter("PNFIXINFORMTIONTYPE", DbType.Int32, informationType));

                currentDb.ExecuteNonQuery(cmd);
            }
        }

        #endregion

        #region 删除单条数据

        /// <summary>
        /// Removes every row matching the full key; a key with no rows is not an error.
        /// </summary>
        internal void Delete(int taskid, string period, string dataAreaCode, string entityKey, int formId, int informationType)
        {
            DataStateInformationType.CheckType(informationType);

            IDao currentDb = AppUtils.CurrentContext.Dao;
            using (IDaCommand cmd = currentDb.CreateCommand("delete from SYS_DATASTATEINFORMATION where DSI_TASKID = :PNFIXTASKID and DSI_PERIOD = :PNFIXPERIOD and DSI_DATAAREA = :PNFIXDATAAREACODE and DSI_ENTITYKEY = :PNFIXENTITYKEY and DSI_FORMID = :PNFIXFORMID and DSI_INFORMATIONTYPE = :PNFIXINFORMTIONTYPE"))
            {
                IDaParameterCollection parameters = cmd.Parameters;
                parameters.Add(currentDb.CreateParameter("PNFIXTASKID", DbType.Int32, taskid));
                parameters.Add(currentDb.CreateParameter("PNFIXPERIOD", DbType.String, DaoUtil.TransferNullPeriodCode(period)));
                parameters.Add(currentDb.CreateParameter("PNFIXDATAAREACODE", DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));
                parameters.Add(currentDb.CreateParameter("PNFIXENTITYKEY", DbType.String, entityKey));
                parameters.Add(currentDb.CreateParameter("PNFIXFORMID", DbType.Int32, formId));
                parameters.Add(currentDb.CreateParameter("PNFIXINFORMTIONTYPE", DbType.Int32, informationType));

                currentDb.ExecuteNonQuery(cmd);
            }
        }

        #endregion

        #region 判断单条信息是否存在

        /// <summary>
        /// True when at least one row matches the full key, whatever its information value, null
        /// included.
        /// </summary>
        internal bool Exists(int taskid, string period, string dataAreaCode, string entityKey, int formId, int informationType)
        {
            DataStateInformationType.CheckType(informationType);

            IDao currentDb = AppUtils.CurrentContext.Dao;
            using (IDaCommand cmd = currentDb.CreateCommand("select count(*) from SYS_DATASTATEINFORMATION where DSI_TASKID = :PNFIXTASKID and DSI_PERIOD = :PNFIXPERIOD and DSI_DATAAREA = :PNFIXDATAAREACODE and DSI_ENTITYKEY = :PNFIXENTITYKEY and DSI_FORMID = :PNFIXFORMID and DSI_INFORMATIONTYPE = :PNFIXINFORMTIONTYPE"))
            {
                IDaParameterCollection parameters = cmd.Parameters;
                parameters.Add(currentDb.CreateParameter("PNFIXTASKID", DbType.Int32, taskid));
                parameters.Add(currentDb.CreateParameter("PNFIXPERIOD", DbType.String, DaoUtil.TransferNullPeriodCode(period)));
                parameters.Add(currentDb.CreateParameter("PNFIXDATAAREACODE", DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));
                parameters.Add(currentDb.CreateParameter("PNFIXENTITYKEY", DbType.String, entityKey));
                parameters.Add(currentDb.CreateParameter("PNFIXFORMID", DbType.Int32, formId));
                parameters.Add(currentDb.CreateParameter("PNFIXINFORMTIONTYPE", DbType.Int32, informationType));

                // count(*) comes back as a single scalar whose numeric type depends on the
                // provider.
                object temp = currentDb.ExecuteScalar(cmd);

                // The null check and Convert.ToInt32 accept any numeric type the provider returns;
                // for example a count of 2 gives true and a count of 0 gives false.
                return temp != null && Convert.ToInt32(temp) > 0;
            }
        }

        #endregion

        #region 按指标删除数据

        /// <summary>
        /// Deletes rows for the listed entity keys across all tasks, periods, areas, forms and
        /// types.
        /// </summary>
        internal void Delete(List<string> entityKeys)
        {
            // An empty list returns here, so no statement is built or sent; a null list fails on
            // the Count access.
            if (entityKeys.Count == 0)
            {
                return;
            }

            // The key condition comes from DaoUtil.GenerateAreaWhereSql over DSI_ENTITYKEY, and no
            // parameters are bound for the keys.
            string sql = "delete from SYS_DATASTATEINFORMATION where " + DaoUtil.GenerateAreaWhereSql(entityKeys, "DSI_ENTITYKEY");
            IDao currentDb = AppUtils.CurrentContext.Dao;
            using (IDaCommand cmd = currentDb.CreateCommand(sql))
            {
                currentDb.ExecuteNonQuery(cmd);
            }
        }

        #endregion

        #region 按指标删除任务级数据

        /// <summary>
        /// Same as the overload above but limited to rows of one task.
        /// </summary>
        internal void Delete(int taskId, List<string> entityKeys)
        {
            if (entityKeys.Count == 0)
            {
                return;
            }

            // The task id is a bound parameter joined with "and" to the generated entity-key
            // condition, so both must hold for a row to be deleted.
            string sql = "delete from SYS_DATASTATEINFORMATION where DSI_TASKID = :PNFIXTASKID and " + DaoUtil.GenerateAreaWhereSql(entityKeys, "DSI_ENTITYKEY");
            IDao currentDb = AppUtils.CurrentContext.Dao;
            using (IDaCommand cmd = currentDb.CreateCommand(sql))
            {
                cmd.Parameters.Add(currentDb.CreateParameter("PNFIXTASKID", DbType.Int32, taskId));
                currentDb.ExecuteNonQuery(cmd);
            }
        }

        #endregion
    }
}
