/*
 * Keeps definition metadata in step between design-time and runtime parameter tables, and builds
 * the physical tables behind those definitions, through the DAO of the current context. Difference
 * queries join the two sides of a parameter table on its key. They find rows that exist on one
 * side only, or rows that changed, and the Synchronize methods then write those rows to the
 * runtime side through the paired DAOs created in the constructor. SynchronizeParamTableData works
 * on a whole table in a fixed order: delete stale runtime rows, suspend triggers, insert missing
 * rows, update changed rows, reset the large-data flags, then restore triggers. GetKey and
 * GetTableColumns supply the key and column lists for each ParamTableType. The Bulk methods send
 * lists of definitions to the design or runtime DAO according to ParamType.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using CaltaFen.Library;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.Special;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DefinitionImpl;
using CaltaFen.ROL.DefinitionImpl.Sync;
using CaltaFen.ROL.Definitions.Sync;
namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Implements IDataDefinitionSyncManager with SQL built as strings plus the DAOs held in its
    /// fields. Its only other state is the _allKindsToRun flag. It gets database access from
    /// AppUtils.CurrentContext each time a method needs it, so one instance can serve whichever
    /// context is current.
    /// </summary>
    public class DefinitionSyncDAO : IDataDefinitionSyncManager
    {
        #region 变量定义
        // 需要定义参数表的DAO封装
        private ITableDefineDAO m_TableDesignDao;
        /// <summary>
        /// Each definition kind has one DAO for the design-time side and one for the runtime side,
        /// both built in the constructor. Most methods that take a ParamType use the design DAO for
        /// DesignTime and the runtime DAO for any other value. The Synchronize methods write
        /// through the runtime DAOs and read through the design ones.
        /// </summary>
        private ITableDefineDAO m_TableRuntimDao;
        private IFieldDAO m_FieldDesignDao;
        private IFieldDAO m_FieldRuntimeDao;
        private IFieldGroupDAO m_FieldGroupDesignDao;
        private IFieldGroupDAO m_FieldGroupRuntimeDao;
        private IFormDAO m_FormDesignDao;
        private IFormDAO m_FormRuntimeDao;
        private ITaskDAO m_TaskDesignDao;
        private ITaskDAO m_TaskRuntimeDao;
        private IFormGroupDAO m_FormGroupDesignDao;
        private IFormGroupDAO m_FormGroupRuntimeDao;
        private IFormGroupLinkDAO m_FormGroupLinkDesignDao;
        private IFormGroupLinkDAO m_FormGroupLinkRuntimeDao;
        private IDataRegionDAO m_DataRegionDesignDao;
        private IDataRegionDAO m_DataRegionRuntimeDao;
        private IDataLinkDAO m_DataLinkDesignDao;
        private IDataLinkDAO m_DataLinkRuntimeDao;
        private IDataAreaDefineDAO m_DataAreaDesignDao;
        private IDataAreaDefineDAO m_DataAreaRuntimeDao;
        private IFormulaDAO m_FormulaDesignDao;
        private IFormulaDAO m_FormulaRuntimeDao;
        private IEntityViewDAO m_EntityViewDesignDao;
        private IEntityViewDAO m_EntityViewRuntimeDao;
        private IPrintTempletDAO m_PrintDesignDao;
        private IPrintTempletDAO m_PrintRuntimeDao;
        private ITableAuthDefineDAO m_TableAuthDesignDao;
        private ITableAuthDefineDAO m_TableAuthRuntimeDao;
        private IPrintTempletGroupDAO m_PrintGroupDesignDao;
        private IPrintTempletGroupDAO m_PrintGroupRuntimeDao;
        private ITaskLinkDao m_TaskLinkDesignDao;
        private ITaskLinkDao m_TaskLinkRuntimeDao;
        private ITaskPeriodDurDAO m_TaskPeriodDuringDesignDao;
        private ITaskPeriodDurDAO m_TaskPeriodDuringRuntimeDao;
        /// <summary>
        /// Used only by the dictionary sync record methods at the end of the class. It takes no
        /// ParamType and has no design or runtime twin.
        /// </summary>
        private IDictionarySyncStatusDAO m_DictSyncDao;
        #endregion

        #region 封装

        /// <summary>
        /// Read from AppUtils.CurrentContext on every access. Every query here therefore runs on
        /// the context that is current when the method is called, not on one captured when the
        /// instance was built.
        /// </summary>
        private IContext Context
        {
            get
            {
                return AppUtils.CurrentContext;
            }
        }

        /// <summary>
        /// Builds a new DatabaseHelper around the current context on each access. The class reads
        /// only its ParameterToken, the text placed before a parameter name in SQL, as in
        /// a.FD_OWN_TABLEID={token}FD_OWN_TABLEID, where the name after the token matches the name
        /// given to CreateParameter.
        /// </summary>
        private DatabaseHelper Helper
        {
            get
            {
                return new DatabaseHelper(AppUtils.CurrentContext);
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal. For example,
        /// a'b becomes a''b, and null comes back as null. Every server-code filter, and the owner
        /// and area names in GetAllTableDefineFromArea, pass through here before being written
        /// inline.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion

        #region 构造
        /// <summary>
        /// Each DAO is constructed with the ParamType it serves. A design DAO and a runtime DAO of
        /// the same class therefore differ only in that argument. The methods choose between them
        /// instead of building a new DAO per call, except for NewDesign and NewRunTime lookups.
        /// </summary>
        public DefinitionSyncDAO()
        {
            this.m_TableDesignDao = new TableDefineLocalDAO(ParamType.DesignTime);
            this.m_FieldDesignDao = new FieldLocalDAO(ParamType.DesignTime);

            this.m_TableRuntimDao = new TableDefineLocalDAO(ParamType.RunTime);
            this.m_FieldRuntimeDao = new FieldLocalDAO(ParamType.RunTime);

            this.m_FormDesignDao = new FormDAO(ParamType.DesignTime);
            this.m_FormRuntimeDao = new FormDAO(ParamType.RunTime);

            this.m_TaskDesignDao = new TaskDAO(ParamType.DesignTime);
            this.m_TaskRuntimeDao = new TaskDAO(ParamType.RunTime);

            this.m_FormGroupDesignDao = new FormGroupDAO(ParamType.DesignTime);
            this.m_FormGroupRuntimeDao = new FormGroupDAO(ParamType.RunTime);
            this.m_FormGroupDesignDao = new FormGroupDAO(ParamType.DesignTime);
            this.m_FormGroupLinkDesignDao = new FormGroupLinkDAO(ParamType.DesignTime);
            this.m_FormGroupLinkRuntimeDao = new FormGroupLinkDAO(ParamType.RunTime);

            this.m_DataRegionDesignDao = new DataRegionDAO(ParamType.DesignTime);
            this.m_DataRegionRuntimeDao = new DataRegionDAO(ParamType.RunTime);

            this.m_DataLinkDesignDao = new DataLinkDAO(ParamType.DesignTime);
            this.m_DataLinkRuntimeDao = new DataLinkDAO(ParamType.RunTime);

            this.m_DataAreaDesignDao = new DataAreaDefineLocalDAO(ParamType.DesignTime);
            this.m_DataAreaRuntimeDao = new DataAreaDefineLocalDAO(ParamType.RunTime);

            this.m_FormulaDesignDao = new FormulaDAO(ParamType.DesignTime);
            this.m_FormulaRuntimeDao = new FormulaDAO(ParamType.RunTime);

            this.m_EntityViewDesignDao = new EntityViewDefineLocalDAO(ParamType.DesignTime);
            this.m_EntityViewRuntimeDao = new EntityViewDefineLocalDAO(ParamType.RunTime);

            this.m_FieldGroupDesignDao = new FieldGroupLocalDAO(ParamType.DesignTime);
            this.m_FieldGroupRuntimeDao = new FieldGroupLocalDAO(ParamType.RunTime);

            this.m_PrintDesignDao = new PrintTempletLocalDAO(ParamType.DesignTime);
            this.m_PrintRuntimeDao = new PrintTempletLocalDAO(ParamType.RunTime);

            this.m_TableAuthDesignDao = new TableAuthDefineLocalDAO(ParamType.DesignTime);
            this.m_TableAuthRuntimeDao = new TableAuthDefineLocalDAO(ParamType.RunTime);

            this.m_PrintGroupDesignDao = new PrintTempletGroupLocalDAO(ParamType.DesignTime);
            this.m_PrintGroupRuntimeDao = new PrintTempletGroupLocalDAO(ParamType.RunTime);
            this.m_TaskLinkDesignDao = new TaskLinkDao(ParamType.DesignTime);
            this.m_TaskLinkRuntimeDao = new TaskLinkDao(ParamType.RunTime);

            this.m_TaskPeriodDuringDesignDao = new TaskPeriodDurDAO(ParamType.DesignTime);
            this.m_TaskPeriodDuringRuntimeDao = new TaskPeriodDurDAO(ParamType.RunTime);

            this.m_DictSyncDao = new DictionarySyncStatusDAO();
        }
        #endregion

        #region  数据定义同步

        /// <summary>
        /// Returns table definitions that exist on the source side but not the destination. The
        /// left join keeps every source row a, and b.TD_ID is null only where no destination row
        /// shares that TD_ID. For example, source IDs {1,2,3} and destination IDs {1,3} give the
        /// definition with ID 2. The column list built with alias a is the one
        /// DataReader2TableDefine maps back into each TableDefine.
        /// </summary>
        public List<TableDefine> GetTableDefineAdded(ParamType srcType, ParamType desType)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" select ");
            sqlBuilder.Append(TableDefineDaoHelper.GetSqlStrOfInsert(false, true, "a"));
            sqlBuilder.Append(" from ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.TableDefine, srcType));
            sqlBuilder.Append(" a left join ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.TableDefine, desType));
            sqlBuilder.Append(" b ");
            sqlBuilder.Append(" on ");
            sqlBuilder.AppendFormat(" a.{0} = b.{0} ", "TD_ID");
            sqlBuilder.Append(" where ");
            sqlBuilder.AppendFormat(" b.{0} is null ", "TD_ID");

            IDao dao = Context.Dao;
            using (IDataReader result = dao.ExecuteReader(sqlBuilder.ToString()))
            {
                List<TableDefine> ret = new List<TableDefine>();
                while (result.Read())
                {
                    TableDefine item = new TableDefine();
                    TableDefineDaoHelper.DataReader2TableDefine(result, ref item);
                    ret.Add(item);
                }
                return ret;
            }
        }
        /// <summary>
        /// 获取已修改的表定义
        /// </summary>
        /// <param name="srcType"></param>
        /// <param name="desType"></param>
        /// <returns></returns>
        public List<TableDefine> GetTableDefineModified(ParamType srcType, ParamType desType)
        {
            // Pairs source and destination rows by TD_ID with an inner join and keeps source rows
            // with TD_NEED_SYNC equal to 1 and TD_USE_DATAAREAS equal to 1. The TD_NEED_SYNC test
            // is written twice, once against the bound parameter and once as a literal, and both
            // must hold. No other columns are compared, so a flagged row is returned whether or
            // not its values differ from the destination.
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" select ");
            sqlBuilder.Append(TableDefineDaoHelper.GetSqlStrOfInsert(false, true, "a"));
            sqlBuilder.Append(" from ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.TableDefine, srcType));
            sqlBuilder.Append(" a, ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.TableDefine, desType));
            sqlBuilder.Append(" b ");
            sqlBuilder.Append(" where ");
            sqlBuilder.AppendFormat(" a.{1} = {0}{1} and ", Helper.ParameterToken, "TD_NEED_SYNC");
            sqlBuilder.AppendFormat(" a.{0} = b.{0} ", "TD_ID");
            sqlBuilder.Append(" and ");
            sqlBuilder.AppendFormat("a.{0} = 1 ", "TD_NEED_SYNC");
            sqlBuilder.Append(" and ");
            sqlBuilder.AppendFormat("a.{0} = 1", "TD_USE_DATAAREAS");

            IDao dao = Context.Dao;
            // The parameter name must equal the text after the token in the SQL. Its value 1
            // agrees with the literal test on the same column.
            IDaParameter par = dao.CreateParameter("TD_NEED_SYNC", DbType.Int16, 1);

            using (IDataReader result = dao.ExecuteReader(sqlBuilder.ToString(), par))
            {
                List<TableDefine> ret = new List<TableDefine>();
                while (result.Read())
                {
                    TableDefine item = new TableDefine();
                    TableDefineDaoHelper.DataReader2TableDefine(result, ref item);
                    ret.Add(item);
                }
                //追加参数定义表的实体表
                ret.AddRange(this.GetEnityTable(false, srcType, desType));
                // The rows appended by GetEnityTable require TD_USE_DATAAREAS equal to 0, while
                // the rows read above require 1. No TD_ID can therefore appear twice in the
                // returned list.
                return ret;
            }
        }

        /// <summary>
        /// 获取被删除的表定义
        /// </summary>
        /// <param name="srcType"></param>
        /// <param name="desType"></param>
        /// <returns></returns>
        public List<TableDefine> GetTableDefineDeleted(ParamType srcType, ParamType desType)
        {
            // Mirror of the added query. The right join keeps every destination row b, and a.TD_ID
            // is null where the source lacks that ID, so the columns are read from alias b. For
            // example, source {1,2} and destination {1,2,4} return the destination definition with
            // ID 4.
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" select ");
            sqlBuilder.Append(TableDefineDaoHelper.GetSqlStrOfInsert(false, true, "b"));
            sqlBuilder.Append(" from ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.TableDefine, srcType));
            sqlBuilder.Append(" a right join ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.TableDefine, desType));
            sqlBuilder.Append(" b ");
            sqlBuilder.Append(" on ");
            sqlBuilder.AppendFormat(" a.{0} = b.{0} ", "TD_ID");
            sqlBuilder.Append(" where ");
            sqlBuilder.AppendFormat(" a.{0} is null ", "TD_ID");

            IDao dao = Context.Dao;
            using (IDataReader result = dao.ExecuteReader(sqlBuilder.ToString()))
            {
                List<TableDefine> ret = new List<TableDefine>();
                while (result.Read())
                {
                    TableDefine item = new TableDefine();
                    TableDefineDaoHelper.DataReader2TableDefine(result, ref item);
                    ret.Add(item);
                }
                return ret;
            }
        }

        /// <summary>
        /// Inserts the definition through the runtime table DAO, then copies every design-time
        /// field that belongs to the same table ID through SynchronizeFieldDefineAdded. Each field
        /// gets TableName set from the table code and FieldName set from its own code before it is
        /// written. The table row is always written before any of its fields.
        /// </summary>
        public void SynchronizeTableDefineAdded(TableDefine tableDefine)
        {
            //填入表基本信息
            this.m_TableRuntimDao.InsertTableDefine(tableDefine);
            //填入字段信息
            List<FieldDefine> fields = this.m_FieldDesignDao.GetFieldByTable(tableDefine.ID);
            foreach (FieldDefine item in fields)
            {
                item.TableName = tableDefine.Code;
                item.FieldName = item.Code;
                this.SynchronizeFieldDefineAdded(item);
            }
        }

        /// <summary>
        /// Only the table definition row is overwritten on the runtime side. Field changes go
        /// through SynchronizeFieldDefineModified separately.
        /// </summary>
        public void SynchronizeTableDefineModified(TableDefine tableDefine)
        {
            this.m_TableRuntimDao.UpdateTableDefine(tableDefine);
        }

        /// <summary>
        /// Deletes each runtime table definition by ID, in array order. An empty array does
        /// nothing.
        /// </summary>
        public void SynchronizeTableDefineDeleted(int[] tableDefineIds)
        {
            foreach (int item in tableDefineIds)
            {
                this.m_TableRuntimDao.DelTableDefine(item);
            }
        }

        /// <summary>
        /// NewDesign and NewRunTime get a new TableDefineLocalDAO built for that type on every
        /// call. DesignTime uses the cached design DAO, and every other value falls through to the
        /// cached runtime DAO.
        /// </summary>
        public TableDefine GetTableDefine(int tableDefineId, ParamType paramType)
        {
            if (paramType == ParamType.NewDesign || paramType == ParamType.NewRunTime)
            {
                TableDefineLocalDAO dao = new TableDefineLocalDAO(paramType);
                return dao.GetTableDefine(tableDefineId);
            }
            if (paramType == ParamType.DesignTime)
            {
                return this.m_TableDesignDao.GetTableDefine(tableDefineId);
            }
            return this.m_TableRuntimDao.GetTableDefine(tableDefineId);
        }
        #endregion

        #region 字段定义同步

        /// <summary>
        /// Uses the same left-join pattern as the table query, keyed by FD_ID and limited to one
        /// table by binding FD_OWN_TABLEID on the source side a. For example, tableId 7 with source
        /// fields {70,71} and destination fields {70} returns field 71.
        /// </summary>
        public List<FieldDefine> GetFieldDefineAdded(int tableId, ParamType srcType, ParamType desType)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" select ");
            sqlBuilder.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, "a"));
            sqlBuilder.Append(" from ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.FieldDefine, srcType));
            sqlBuilder.Append(" a left join ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.FieldDefine, desType));
            sqlBuilder.Append(" b ");
            sqlBuilder.Append(" on ");
            sqlBuilder.AppendFormat(" a.{0} = b.{0} ", "FD_ID");
            sqlBuilder.Append(" where ");
            sqlBuilder.AppendFormat(" a.{1}={0}{1} and ", Helper.ParameterToken, "FD_OWN_TABLEID");
            sqlBuilder.AppendFormat(" b.{0} is null ", "FD_ID");

            IDao dao = Context.Dao;
            IDaParameter par = dao.CreateParameter("FD_OWN_TABLEID", DbType.Int32, tableId);
            using (IDaReader result = dao.ExecuteReader(sqlBuilder.ToString(), par))
            {
                List<FieldDefine> ret = new List<FieldDefine>();
                while (result.Read())
                {
                    FieldDefine item = new FieldDefine();
                    FieldDefineDaoHelper.DataReader2Field(result, ref item);
                    ret.Add(item);
                }
                return ret;
            }
        }

        /// <summary>
        /// Inner-joins the fields of tableId by FD_ID, then keeps only the fields whose
        /// NeedSynchronize property is set after mapping. That filter runs in C# on every joined
        /// row rather than in SQL. No column values are compared between the two sides.
        /// </summary>
        public List<FieldDefine> GetFieldDefineModified(int tableId, ParamType srcType, ParamType desType)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" select ");
            sqlBuilder.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, "a"));
            sqlBuilder.Append(" from ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.FieldDefine, srcType));
            sqlBuilder.Append(" a, ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.FieldDefine, desType));
            sqlBuilder.Append(" b ");
            sqlBuilder.Append(" where ");
            sqlBuilder.AppendFormat(" a.{1}={0}{1} and ", Helper.ParameterToken, "FD_OWN_TABLEID");
            sqlBuilder.AppendFormat(" a.{0} = b.{0} ", "FD_ID");

            IDao dao = Context.Dao;
            IDaParameter par = dao.CreateParameter("FD_OWN_TABLEID", DbType.Int32, tableId);
            using (IDataReader result = dao.ExecuteReader(sqlBuilder.ToString(), par))
            {
                List<FieldDefine> ret = new List<FieldDefine>();
                while (result.Read())
                {
                    FieldDefine item = new FieldDefine();
                    FieldDefineDaoHelper.DataReader2Field(result, ref item);
                    if (item.NeedSynchronize)
                    {
                        ret.Add(item);
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Compares the design-time field table a with the runtime field table b directly, using a
        /// right join on FD_ID. It returns runtime fields of tableId that have no design
        /// counterpart. The owner filter sits on b because a's columns are all null for exactly
        /// those rows.
        /// </summary>
        public List<FieldDefine> GetFieldDefineDeleted(int tableId, ParamType srcType, ParamType desType)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" select ");
            sqlBuilder.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, "b"));
            sqlBuilder.Append(" from ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.FieldDefine, ParamType.DesignTime));
            sqlBuilder.Append(" a right join ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.FieldDefine, ParamType.RunTime));
            sqlBuilder.Append(" b ");
            sqlBuilder.Append(" on ");
            sqlBuilder.AppendFormat(" a.{0} = b.{0} ", "FD_ID");
            sqlBuilder.Append(" where ");
            sqlBuilder.AppendFormat(" b.{1}={0}{1} and ", Helper.ParameterToken, "FD_OWN_TABLEID");
            sqlBuilder.AppendFormat(" a.{0} is null ", "FD_ID");

            IDao dao = Context.Dao;
            IDaParameter par = dao.CreateParameter("FD_OWN_TABLEID", DbType.Int32, tableId);
            using (IDataReader result = dao.ExecuteReader(sqlBuilder.ToString(), par))
            {
                List<FieldDefine> ret = new List<FieldDefine>();
                while (result.Read())
                {
                    FieldDefine item = new FieldDefine();
                    FieldDefineDaoHelper.DataReader2Field(result, ref item);
                    ret.Add(item);
                }
                return ret;
            }
        }

        /// <summary>
        /// Uses the same routing as GetTableDefine. NewDesign and NewRunTime get a fresh
        /// FieldLocalDAO, DesignTime uses the design DAO, and everything else uses the runtime DAO.
        /// </summary>
        public List<FieldDefine> GetFieldDefineInTable(int tableId, ParamType type)
        {
            if (type == ParamType.NewDesign || type == ParamType.NewRunTime)
            {
                FieldLocalDAO dao = new FieldLocalDAO(type);

                return dao.GetFieldByTable(tableId);
            }
            if (type == ParamType.DesignTime)
            {
                return this.m_FieldDesignDao.GetFieldByTable(tableId);
            }
            return this.m_FieldRuntimeDao.GetFieldByTable(tableId);
        }

        /// <summary>
        /// Looks up a field by code within the table whose ID is tableID on the design side. The
        /// method below does the same lookup on the runtime side.
        /// </summary>
        public FieldDefine GetDesFieldDefineByCode(string code, int tableID)
        {
            return this.m_FieldDesignDao.GetFieldByCodeFormTable(code, tableID);
        }
        public FieldDefine GetRunFieldDefineByCode(string code, int tableID)
        {
            return this.m_FieldRuntimeDao.GetFieldByCodeFormTable(code, tableID);
        }

        /// <summary>
        /// Table lookups by code, first on the design side and then on the runtime side. Each
        /// returns whatever the DAO yields for a code it does not hold.
        /// </summary>
        public TableDefine GetDesTableDefineByCode(string code)
        {
            return this.m_TableDesignDao.GetTableDefinesByCode(code);
        }
        public TableDefine GetRunTableDefineByCode(string code)
        {
            return this.m_TableRuntimDao.GetTableDefinesByCode(code);
        }
        /// <summary>
        /// SynchronizeTableDefineAdded fills TableName and FieldName on each field before calling
        /// this runtime insert.
        /// </summary>
        public void SynchronizeFieldDefineAdded(FieldDefine fieldDefine)
        {
            this.m_FieldRuntimeDao.InsertField(fieldDefine);
        }

        public void SynchronizeFieldDefineModified(FieldDefine fieldDefine)
        {
            this.m_FieldRuntimeDao.UpdateField(fieldDefine);
        }

        /// <summary>
        /// A null array returns at once. Otherwise each ID is deleted through the runtime field
        /// DAO, in order.
        /// </summary>
        public void SynchronizeFieldDefineDeleted(int[] fieldIds)
        {
            if (fieldIds == null)
            {
                return;
            }
            foreach (int item in fieldIds)
            {
                this.m_FieldRuntimeDao.DelField(item);
            }
        }
        /// <summary>
        /// DesignTime reads the design DAO. Any other value, including NewDesign and NewRunTime,
        /// reads the runtime DAO, so this method routes those two types differently from
        /// GetTableDefine.
        /// </summary>
        public FieldDefine GetFieldDefine(int fieldDefineId, ParamType paramType)
        {
            if (paramType == ParamType.DesignTime)
            {
                return this.m_FieldDesignDao.GetFieldById(fieldDefineId);
            }
            return this.m_FieldRuntimeDao.GetFieldById(fieldDefineId);
        }
        #endregion

        #region 字段分组同步

        /// <summary>
        /// Replaces the runtime field-group table wholesale. It deletes every runtime row, then
        /// insert-selects every design row. The same FieldGroupDaoHelper column list is used for
        /// both the target and the select, so the column positions line up. Deleting first means
        /// re-copied rows never collide with the keys of the rows they replace.
        /// </summary>
        public void SynchronizeFieldGroup()
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" delete from ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.FieldGroup, ParamType.RunTime));
            IDao dao = Context.Dao;
            try
            {
                dao.ExecuteNonQuery(sqlBuilder.ToString());
                // Setting Length to 0 empties the builder so the same instance can hold the second
                // statement.
                sqlBuilder.Length = 0;
                sqlBuilder.Append(" insert into ");
                sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.FieldGroup, ParamType.RunTime));
                sqlBuilder.Append("(");
                sqlBuilder.Append(FieldGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
                sqlBuilder.Append(")");
                sqlBuilder.Append(" select ");
                sqlBuilder.Append(FieldGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
                sqlBuilder.Append(" from ");
                sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.FieldGroup, ParamType.DesignTime));
                dao.ExecuteNonQuery(sqlBuilder.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Performs the same delete-then-copy as SynchronizeFieldGroup, naming the two link columns
        /// FD_ID and FG_ID explicitly in the same order on both sides.
        /// </summary>
        public void SynchronizeFieldGroupLink()
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" delete from ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.FieldGroupLink, ParamType.RunTime));
            IDao dao = Context.Dao;
            try
            {
                dao.ExecuteNonQuery(sqlBuilder.ToString());
                sqlBuilder.Length = 0;
                sqlBuilder.Append(" insert into ");
                sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.FieldGroupLink, ParamType.RunTime));
                sqlBuilder.Append("(");
                sqlBuilder.Append("FD_ID").Append(",");
                sqlBuilder.Append("FG_ID");
                sqlBuilder.Append(")");
                sqlBuilder.Append(" select ");
                sqlBuilder.Append("FD_ID").Append(",");
                sqlBuilder.Append("FG_ID");
                sqlBuilder.Append(" from ");
                sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.FieldGroupLink, ParamType.DesignTime));
                dao.ExecuteNonQuery(sqlBuilder.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 实体参数表数据同步

        /// <summary>
        /// Brings one runtime parameter table in line with its design twin. When a server list is
        /// given, only rows of those servers are affected. The steps run in this order: delete
        /// runtime rows whose key is gone from design; suspend triggers; insert design rows whose
        /// key is missing from runtime; collect large-data keys that changed; update changed rows;
        /// reset the large-data flags; restore triggers. A null or empty servers list leaves out
        /// every SERVERCODE filter, which is how the group methods call it.
        /// </summary>
        public void SynchronizeParamTableData(ParamTableType tableType, List<Server> servers)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" delete from ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(tableType, ParamType.RunTime));
            sqlBuilder.Append(" where ");

            // Each server adds either SERVERCODE = 'code', or SERVERCODE is null when its code
            // text is empty, and the entries are joined with or. For example, servers S1 and one
            // with an empty code give SERVERCODE = 'S1' or SERVERCODE is null, followed by and and
            // the key test.
            if (servers != null && servers.Count > 0)
            {
                bool flag = true;
                foreach (Server item in servers)
                {
                    if (!flag)
                    {
                        sqlBuilder.Append(" or ");
                    }
                    sqlBuilder.Append("SERVERCODE");

                    if (string.IsNullOrEmpty(item.Code.ToString()))
                    {
                        sqlBuilder.Append(" is null");
                    }
                    else
                    {
                        sqlBuilder.Append(" = '");
                        sqlBuilder.Append(EscapeSql(item.Code.ToString()));
                        sqlBuilder.Append("'");
                    }
                    flag = false;
                }
                sqlBuilder.Append(" and ");
            }

            // With an empty alias GetKey returns bare column names, so a composite key becomes a
            // row-value test. FieldGroupLink, for example, yields (FG_ID,FD_ID) not in (select
            // FG_ID,FD_ID from the design table). The same statement shape therefore covers
            // single-column and two-column keys.
            sqlBuilder.Append(" (");
            sqlBuilder.Append(GetKey(tableType, ""));
            sqlBuilder.Append(") not in (select ");
            sqlBuilder.Append(GetKey(tableType, ""));
            sqlBuilder.Append(" from ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(tableType, ParamType.DesignTime));
            sqlBuilder.Append(")");
            IDao dao = Context.Dao;
            try
            {
                // Removes runtime rows whose key no longer exists in design. For example, design
                // keys {1,2} and runtime keys {1,2,3} delete the row with key 3.
                Context.ForStepByStep().DoStep((IContext context) => { context.Dao.ExecuteNonQuery(sqlBuilder.ToString(), 0); });
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // tabName is the runtime table name, and it is also used to name the triggers. An
            // empty name stops the method here, after the delete above has already run.
            string tabName = ParamTableProvider.GetTableName(tableType, ParamType.RunTime);
            if (string.IsNullOrEmpty(tabName))
            {
                return;
            }
            string BefText = "";
            // 同步时取消表对应的触发器
            if (dao.DatabaseType == DatabaseType.Oracle)
            {
                // On Oracle, all triggers on the runtime table and on the table named with a DES_
                // prefix are disabled so the bulk insert and updates below do not fire them. The
                // same pair is re-enabled at the end, or when a later step throws.
                BefText = "alter table {0} disable all triggers";
                dao.ForDdlOps().DoAlter(string.Format(BefText, tabName));
                dao.ForDdlOps().DoAlter(string.Format(BefText, "DES_" + tabName));

            }
            if (dao.DatabaseType == DatabaseType.MySql)
            {
                if (string.IsNullOrEmpty(tabName))
                {
                    return;
                }
                // MySQL cannot disable a trigger. The two per-table triggers named tabName_bins
                // and tabName_bupd are therefore dropped when they exist and recreated afterwards
                // from a fixed template.
                BefText = "drop trigger {0} ";
                if (DboManager.ObjectExsist(tabName + "_bins", DataBaseObjectType.Trigger))
                {
                    dao.ForDdlOps().DoDrop(string.Format(BefText, tabName + "_bins"));
                }
                if (DboManager.ObjectExsist(tabName + "_bupd", DataBaseObjectType.Trigger))
                {
                    dao.ForDdlOps().DoDrop(string.Format(BefText, tabName + "_bupd"));
                }
            }
            // This statement copies design rows whose key is absent from runtime. It uses select *
            // with no column list, so it depends on both tables having the same columns in the
            // same order. For example, design keys {1,2,5} and runtime keys {1,2} insert the row
            // with key 5.
            sqlBuilder.Length = 0;
            sqlBuilder.Append(" insert into ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(tableType, ParamType.RunTime));
            sqlBuilder.Append(" (select ");
            sqlBuilder.Append(" * ");
            sqlBuilder.Append(" from ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(tableType, ParamType.DesignTime));
            sqlBuilder.Append(" where ");

            // FrmScriptDefine rows are inserted without the server filter even when servers are
            // given. Its delete and update steps still apply that filter.
            if (servers != null && servers.Count > 0 && tableType != ParamTableType.FrmScriptDefine)
            {
                bool flag = true;
                foreach (Server item in servers)
                {

                    if (!flag)
                    {
                        sqlBuilder.Append(" or ");
                    }
                    sqlBuilder.Append("SERVERCODE");

                    if (string.IsNullOrEmpty(item.Code.ToString()))
                    {
                        sqlBuilder.Append(" is null");
                    }
                    else
                    {
                        sqlBuilder.Append(" = '");
                        sqlBuilder.Append(EscapeSql(item.Code.ToString()));
                        sqlBuilder.Append("'");
                    }
                    flag = false;
                }
                sqlBuilder.Append(" and ");
            }

            sqlBuilder.Append("  (");
            sqlBuilder.Append(GetKey(tableType, ""));
            sqlBuilder.Append(") not in (select ");
            sqlBuilder.Append(GetKey(tableType, ""));
            sqlBuilder.Append(" from ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(tableType, ParamType.RunTime));
            sqlBuilder.Append("))");

            // If the insert fails, triggers are put back before the exception is rethrown with
            // throw;, which keeps its original stack trace. TableDefine and FieldDefine skip the
            // restore, as they do at the end of the method.
            try
            {
                Context.ForStepByStep().DoStep((IContext context) => { context.Dao.ExecuteNonQuery(sqlBuilder.ToString(), 0); });
            }
            catch
            {
                //若出错，恢复参数表对应的触发器
                if (tableType != ParamTableType.TableDefine && tableType != ParamTableType.FieldDefine)
                {
                    if (dao.DatabaseType == DatabaseType.Oracle)
                    {
                        BefText = "alter table {0} enable all triggers";
                        dao.ForDdlOps().DoAlter(string.Format(BefText, tabName));
                        dao.ForDdlOps().DoAlter(string.Format(BefText, "DES_" + tabName));
                    }
                    if (dao.DatabaseType == DatabaseType.MySql)
                    {
                        if (string.IsNullOrEmpty(tabName))
                        {
                            return;
                        }
                        // The recreated MySQL triggers set NEW.UPDATETIME to CURRENT_TIMESTAMP
                        // before each insert or update. Each trigger is created only when it is
                        // missing, so running the restore more than once never creates a trigger
                        // twice.
                        BefText = "CREATE TRIGGER {0} BEFORE {1} ON {2} FOR EACH ROW set NEW.UPDATETIME = CURRENT_TIMESTAMP; ";
                        if (!DboManager.ObjectExsist(tabName + "_bins", DataBaseObjectType.Trigger))
                        {
                            dao.ForDdlOps().DoCreate(string.Format(BefText, tabName + "_bins", "insert", tabName));
                        }
                        if (!DboManager.ObjectExsist(tabName + "_bupd", DataBaseObjectType.Trigger))
                        {
                            dao.ForDdlOps().DoCreate(string.Format(BefText, tabName + "_bupd", "update", tabName));
                        }
                    }
                }
                throw;
            }

            // The flag is true on every database except MySQL and is passed as the columnAlias
            // argument. Oracle's update of an inline view needs separate aliases per side, such as
            // fm_ordera and fm_orderb. MySQL's multi-table update names a.col and b.col directly.
            bool mysql = dao.DatabaseType != DatabaseType.MySql; //如果是mysql应该是不做后缀
            string cols = this.GetTableColumns(tableType, "a", true, mysql);
            // Some types have no update columns: FieldGroupLink, FormGroupLink, and every type
            // GetTableColumns does not list. They stop here, so for them only the delete and
            // insert steps run.
            if (string.IsNullOrEmpty(cols))
            {
                return;
            }

            // cols and desCols, built with forUpdate true, list every copied column for the SET
            // clause. descCols and descDesCols, built with forUpdate false, list the columns
            // compared to decide whether a row changed. For PrintPTemplet on Oracle, for example,
            // cols holds a.PT_PRINT_DATA PT_PRINT_DATAa while descCols leaves PT_PRINT_DATA out.
            string desCols = this.GetTableColumns(tableType, "b", true, mysql);
            string descCols = this.GetTableColumns(tableType, "a", false, mysql);
            string descDesCols = this.GetTableColumns(tableType, "b", false, mysql);

            string key = GetKey(tableType, "a");
            string desKey = GetKey(tableType, "b");

            // Both arrays come from the same column list with different aliases, so index i names
            // the same column on the runtime side and on the design side. The SET loops below
            // depend on that pairing.
            string[] cols4Update = cols.Split(',');
            string[] desCols4Update = desCols.Split(',');
            bool wrightedKv = false;
            List<int> wKValues = new List<int>();
            // For the four table types with large data columns, the changed keys must be read now.
            // Once the update below runs, the two sides are equal and the difference can no longer
            // be detected.
            switch (tableType)
            {
                case ParamTableType.FormDefine:
                case ParamTableType.TaskDefine:
                case ParamTableType.PrintPTemplet:
                case ParamTableType.PrintPGroup:
                    wrightedKv = true;
                    wKValues = this.GetWrightKeyValues(tableType, servers);
                    break;
            }

            //差异定义 完整的Sql
            sqlBuilder.Length = 0;

            // The Oracle form updates an inline view that joins runtime a to design b on the key
            // and on the difference test, setting each a-alias column to its b-alias twin. With
            // one column, TaskLink gives: update (select a.TR_ID,a.TR_CODE
            // TR_CODEa,b.TR_ID,b.TR_CODE TR_CODEb from runtime a, design b where a.TR_ID = b.TR_ID
            // and (...)) set TR_CODEa=TR_CODEb.
            if (dao.DatabaseType == DatabaseType.Oracle)
            {
                //更新记录
                sqlBuilder.Append("update (select ");
                sqlBuilder.Append(key);
                sqlBuilder.Append(",");
                sqlBuilder.Append(cols);
                sqlBuilder.Append(",");
                sqlBuilder.Append(desKey);
                sqlBuilder.Append(",");
                sqlBuilder.Append(desCols);
                sqlBuilder.Append(" from ");
                sqlBuilder.Append(ParamTableProvider.GetTableName(tableType, ParamType.RunTime));
                sqlBuilder.Append(" a,");
                sqlBuilder.Append(ParamTableProvider.GetTableName(tableType, ParamType.DesignTime));
                sqlBuilder.Append(" b ");
                sqlBuilder.Append(" where ");
                if (servers != null && servers.Count > 0)
                {
                    bool flag = true;
                    sqlBuilder.Append("(");
                    foreach (Server item in servers)
                    {
                        if (!flag)
                        {
                            sqlBuilder.Append(" or ");
                        }
                        sqlBuilder.Append(" a.");
                        sqlBuilder.Append("SERVERCODE");
                        if (string.IsNullOrEmpty(item.Code.ToString()))
                        {
                            sqlBuilder.Append(" is null");
                        }
                        else
                        {
                            sqlBuilder.Append(" = '");
                            sqlBuilder.Append(EscapeSql(item.Code.ToString()));
                            sqlBuilder.Append("'");
                        }
                        flag = false;
                    }
                    sqlBuilder.Append(")");
                    sqlBuilder.Append(" and ");
                }
                // Key columns are paired by position. FieldGroupLink, for example, gives a.FG_ID =
                // b.FG_ID and a.FD_ID = b.FD_ID followed by a trailing and, which the difference
                // test then consumes or the branch below trims.
                string[] ks = key.Split(',');
                string[] dks = desKey.Split(',');
                for (int i = 0, j = ks.Length; i < j; i++)
                {
                    sqlBuilder.Append(ks[i]);
                    sqlBuilder.Append(" = ");
                    sqlBuilder.Append(dks[i]);
                    sqlBuilder.Append(" and ");
                }

                string[] anc = descCols.Split(',');
                string[] danc = descDesCols.Split(',');

                // An empty compare list leaves a dangling and with its spaces, five characters in
                // all. Those characters are cut off so the condition ends after the key
                // equalities, and every matched row is updated.
                if (string.IsNullOrEmpty(descCols))
                {
                    sqlBuilder.Length = sqlBuilder.Length - 5;
                }
                else
                {
                    // For each column the test is a.c <> b.c, or exactly one side null, because <>
                    // is not true when either value is null and a change to or from null would
                    // otherwise be missed. Split(' ')[0] drops the column alias, turning a.TR_CODE
                    // TR_CODEa into a.TR_CODE.
                    sqlBuilder.Append(" (");
                    for (int i = 0, j = anc.Length; i < j; i++)
                    {
                        sqlBuilder.Append("( ");
                        sqlBuilder.Append(anc[i].Split(' ')[0]);
                        sqlBuilder.Append(" <> ");
                        sqlBuilder.Append(danc[i].Split(' ')[0]);
                        sqlBuilder.Append(" or ");

                        sqlBuilder.Append(" ( ");
                        sqlBuilder.Append(anc[i].Split(' ')[0]);
                        sqlBuilder.Append(" is not null and ");
                        sqlBuilder.Append(danc[i].Split(' ')[0]);
                        sqlBuilder.Append(" is null  ");
                        sqlBuilder.Append(" ) ");

                        sqlBuilder.Append(" or ");

                        sqlBuilder.Append(" ( ");
                        sqlBuilder.Append(anc[i].Split(' ')[0]);
                        sqlBuilder.Append(" is null and ");
                        sqlBuilder.Append(danc[i].Split(' ')[0]);
                        sqlBuilder.Append(" is not null  ");
                        sqlBuilder.Append(" ) ");

                        sqlBuilder.Append(" ) ");
                        sqlBuilder.Append(" or ");
                    }
                    // Removes the last or with its spaces, four characters, before the group is
                    // closed.
                    sqlBuilder.Length = sqlBuilder.Length - 4;
                    sqlBuilder.Append(")");
                }
                sqlBuilder.Append(") set ");
                // Split(' ')[1] takes the alias half of each entry, so the pairs read like
                // TR_CODEa=TR_CODEb. The last comma is removed after the loop.
                for (int i = 0, j = cols4Update.Length; i < j; i++)
                {
                    sqlBuilder.Append(cols4Update[i].Split(' ')[1]);
                    sqlBuilder.Append("=");
                    sqlBuilder.Append(desCols4Update[i].Split(' ')[1]);
                    sqlBuilder.Append(",");
                }
                sqlBuilder.Length -= 1;

            }
            // The MySQL form is a multi-table update of runtime a joined to design b. The
            // unaliased column lists give a.col=b.col pairs directly, and the where clause is
            // built the same way as Oracle's.
            if (dao.DatabaseType == DatabaseType.MySql)
            {
                //更新记录
                sqlBuilder.Append("update ");
                sqlBuilder.Append(ParamTableProvider.GetTableName(tableType, ParamType.RunTime));
                sqlBuilder.Append(" a,");
                sqlBuilder.Append(ParamTableProvider.GetTableName(tableType, ParamType.DesignTime));
                sqlBuilder.Append(" b ");
                sqlBuilder.Append(" set ");
                for (int i = 0, j = cols4Update.Length; i < j; i++)
                {
                    sqlBuilder.Append(cols4Update[i]);
                    sqlBuilder.Append("=");
                    sqlBuilder.Append(desCols4Update[i]);
                    sqlBuilder.Append(",");
                }
                sqlBuilder.Length -= 1;

                sqlBuilder.Append(" where ");
                if (servers != null && servers.Count > 0)
                {
                    bool flag = true;
                    sqlBuilder.Append("(");
                    foreach (Server item in servers)
                    {
                        if (!flag)
                        {
                            sqlBuilder.Append(" or ");
                        }
                        sqlBuilder.Append(" a.");
                        sqlBuilder.Append("SERVERCODE");
                        if (string.IsNullOrEmpty(item.Code.ToString()))
                        {
                            sqlBuilder.Append(" is null");
                        }
                        else
                        {
                            sqlBuilder.Append(" = '");
                            sqlBuilder.Append(EscapeSql(item.Code.ToString()));
                            sqlBuilder.Append("'");
                        }
                        flag = false;
                    }
                    sqlBuilder.Append(")");
                    sqlBuilder.Append(" and ");
                }
                string[] ks = key.Split(',');
                string[] dks = desKey.Split(',');
                for (int i = 0, j = ks.Length; i < j; i++)
                {
                    sqlBuilder.Append(ks[i]);
                    sqlBuilder.Append(" = ");
                    sqlBuilder.Append(dks[i]);
                    sqlBuilder.Append(" and ");
                }

                string[] anc = descCols.Split(',');
                string[] danc = descDesCols.Split(',');

                if (string.IsNullOrEmpty(descCols))
                {
                    sqlBuilder.Length = sqlBuilder.Length - 5;
                }
                else
                {
                    sqlBuilder.Append(" (");
                    for (int i = 0, j = anc.Length; i < j; i++)
                    {
                        sqlBuilder.Append("( ");
                        sqlBuilder.Append(anc[i].Split(' ')[0]);
                        sqlBuilder.Append(" <> ");
                        sqlBuilder.Append(danc[i].Split(' ')[0]);
                        sqlBuilder.Append(" or ");

                        sqlBuilder.Append(" ( ");
                        sqlBuilder.Append(anc[i].Split(' ')[0]);
                        sqlBuilder.Append(" is not null and ");
                        sqlBuilder.Append(danc[i].Split(' ')[0]);
                        sqlBuilder.Append(" is null  ");
                        sqlBuilder.Append(" ) ");

                        sqlBuilder.Append(" or ");

                        sqlBuilder.Append(" ( ");
                        sqlBuilder.Append(anc[i].Split(' ')[0]);
                        sqlBuilder.Append(" is null and ");
                        sqlBuilder.Append(danc[i].Split(' ')[0]);
                        sqlBuilder.Append(" is not null  ");
                        sqlBuilder.Append(" ) ");

                        sqlBuilder.Append(" ) ");
                        sqlBuilder.Append(" or ");
                    }

                    sqlBuilder.Length = sqlBuilder.Length - 4;
                    sqlBuilder.Append(")");
                }
            }

            // Runs the update. If it fails, triggers are restored as they are after a failed
            // insert, and the exception is rethrown.
            try
            {
                Context.ForStepByStep().DoStep((IContext context) => { context.Dao.ExecuteNonQuery(sqlBuilder.ToString(), 0); });
            }
            catch
            {
                //若出错，恢复参数表对应的触发器
                if (tableType != ParamTableType.TableDefine && tableType != ParamTableType.FieldDefine)
                {
                    if (dao.DatabaseType == DatabaseType.Oracle)
                    {
                        BefText = "alter table {0} enable all triggers";
                        dao.ForDdlOps().DoAlter(string.Format(BefText, tabName));
                        dao.ForDdlOps().DoAlter(string.Format(BefText, "DES_" + tabName));
                    }
                    if (dao.DatabaseType == DatabaseType.MySql)
                    {
                        if (string.IsNullOrEmpty(tabName))
                        {
                            return;
                        }
                        BefText = "CREATE TRIGGER {0} BEFORE {1} ON {2} FOR EACH ROW set NEW.UPDATETIME = CURRENT_TIMESTAMP; ";
                        if (!DboManager.ObjectExsist(tabName + "_bins", DataBaseObjectType.Trigger))
                        {
                            dao.ForDdlOps().DoCreate(string.Format(BefText, tabName + "_bins", "insert", tabName));
                        }
                        if (!DboManager.ObjectExsist(tabName + "_bupd", DataBaseObjectType.Trigger))
                        {
                            dao.ForDdlOps().DoCreate(string.Format(BefText, tabName + "_bupd", "update", tabName));
                        }
                    }
                }
                throw;
            }

            //单独处理（由于数据量过大，表格无法存储更新日期字段，用批量的方式操作指定范围的记录）
            if (wrightedKv && wKValues.Count > 0)
            {
                // The flag column name is chosen per table type and bound as a parameter of the
                // same name with value 0. Every listed row is therefore reset to 0 on both the
                // design side and the runtime side.
                string bigFieldChange = "";
                sqlBuilder.Length = 0;
                sqlBuilder.Append(" update ");
                // {0} stays a placeholder so one text serves both tables. It is filled first with
                // the design table name and then with the runtime table name, each aliased b to
                // match desKey.
                sqlBuilder.Append(" {0} ");
                sqlBuilder.Append(" b ");
                sqlBuilder.Append(" set ");
                switch (tableType)
                {
                    case ParamTableType.TaskDefine:
                        bigFieldChange = "TSK_BIG_DATA_CHANGED";
                        sqlBuilder.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "TSK_BIG_DATA_CHANGED");
                        break;
                    case ParamTableType.FormDefine:
                        bigFieldChange = "FM_BIG_DATA_CHANGED";
                        sqlBuilder.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "FM_BIG_DATA_CHANGED");
                        break;
                    case ParamTableType.PrintPGroup:
                        bigFieldChange = "PG_BIG_DATA_CHANGED";
                        sqlBuilder.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "PG_BIG_DATA_CHANGED");
                        break;
                    case ParamTableType.PrintPTemplet:
                        bigFieldChange = "PT_BIG_DATA_CHANGED";
                        sqlBuilder.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "PT_BIG_DATA_CHANGED");
                        break;
                }
                sqlBuilder.Append(" where ");
                sqlBuilder.Append(desKey);
                sqlBuilder.Append(" in (");
                int t = 0;
                foreach (int item in wKValues)
                {

                    // Starts a new in-list after every 901 keys, joined with or, which keeps each
                    // list under Oracle's limit of 1000 expressions. For example, 2000 keys give
                    // lists of 901, 901 and 198. The removed character is the trailing comma of
                    // the list being closed.
                    if (t > 900)
                    {
                        t = 0;
                        sqlBuilder.Length -= 1;
                        sqlBuilder.Append(")");
                        sqlBuilder.Append(" or ");
                        sqlBuilder.Append(desKey);
                        sqlBuilder.Append(" in (");
                    }
                    sqlBuilder.Append(item.ToString());
                    sqlBuilder.Append(",");
                    t++;
                }
                sqlBuilder.Length -= 1;
                sqlBuilder.Append(")");
                // Two parameter objects with the same name and value are created, one for each of
                // the two statements below.
                IDaParameter bigData = dao.CreateParameter(bigFieldChange, DbType.Int32, 0);
                IDaParameter bigData1 = dao.CreateParameter(bigFieldChange, DbType.Int32, 0);
                Context.ForStepByStep().DoStep((IContext context) => { context.Dao.ExecuteNonQuery(string.Format(sqlBuilder.ToString(), ParamTableProvider.GetTableName(tableType, ParamType.DesignTime)), bigData); });
                Context.ForStepByStep().DoStep((IContext context) => { context.Dao.ExecuteNonQuery(string.Format(sqlBuilder.ToString(), ParamTableProvider.GetTableName(tableType, ParamType.RunTime)), bigData1); });
            }

            // Final trigger restore. TableDefine and FieldDefine skip it, matching the failure
            // paths above.
            if (tableType != ParamTableType.TableDefine && tableType != ParamTableType.FieldDefine)
            {
                //同步结束后 恢复参数表对应的触发器
                if (dao.DatabaseType == DatabaseType.Oracle)
                {
                    BefText = "alter table {0} enable all triggers";
                    dao.ForDdlOps().DoAlter(string.Format(BefText, tabName));
                    dao.ForDdlOps().DoAlter(string.Format(BefText, "DES_" + tabName));
                }
                if (dao.DatabaseType == DatabaseType.MySql)
                {
                    if (string.IsNullOrEmpty(tabName))
                    {
                        return;
                    }
                    BefText = "CREATE TRIGGER {0} BEFORE {1} ON {2} FOR EACH ROW set NEW.UPDATETIME = CURRENT_TIMESTAMP; ";
                    if (!DboManager.ObjectExsist(tabName + "_bins", DataBaseObjectType.Trigger))
                    {
                        dao.ForDdlOps().DoCreate(string.Format(BefText, tabName + "_bins", "insert", tabName));
                    }
                    if (!DboManager.ObjectExsist(tabName + "_bupd", DataBaseObjectType.Trigger))
                    {
                        dao.ForDdlOps().DoCreate(string.Format(BefText, tabName + "_bupd", "update", tabName));
                    }
                }
            }
        }


        /// <summary>
        /// Returns the design-side keys of rows present on both sides whose runtime flag column
        /// equals 1 or whose compared columns differ, limited to the given servers. Each key is
        /// read from one column as a decimal and narrowed to int. That holds for the four callers'
        /// keys fm_id, TSK_ID, PT_ID and PG_ID.
        /// </summary>
        private List<int> GetWrightKeyValues(ParamTableType tableType, List<Server> servers)
        {
            // 获取指定实体参数表有记录改变的主键列表，用于后续批量更新大字段更新记录
            bool mysql = CaltaFen.Nep.AppUtils.CurrentContext.Dao.DatabaseType != DatabaseType.MySql;  //如果是mysql应该是不做后缀

            List<int> valueList = new List<int>();

            StringBuilder sqlBuilder = new StringBuilder();
            string key = GetKey(tableType, "a");
            string desKey = GetKey(tableType, "b");
            string descCols = this.GetTableColumns(tableType, "a", false, mysql);
            string descDesCols = this.GetTableColumns(tableType, "b", false, mysql);

            sqlBuilder.Append("select ");
            sqlBuilder.Append(desKey);
            sqlBuilder.Append(" from ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(tableType, ParamType.RunTime));
            sqlBuilder.Append(" a,");
            sqlBuilder.Append(ParamTableProvider.GetTableName(tableType, ParamType.DesignTime));
            sqlBuilder.Append(" b ");
            sqlBuilder.Append(" where ");
            if (servers != null && servers.Count > 0)
            {
                bool flag = true;
                sqlBuilder.Append("(");
                foreach (Server item in servers)
                {
                    if (!flag)
                    {
                        sqlBuilder.Append(" or ");
                    }
                    sqlBuilder.Append(" a.");
                    sqlBuilder.Append("SERVERCODE");
                    if (string.IsNullOrEmpty(item.Code.ToString()))
                    {
                        sqlBuilder.Append(" is null");
                    }
                    else
                    {
                        sqlBuilder.Append(" = '");
                        sqlBuilder.Append(EscapeSql(item.Code.ToString()));
                        sqlBuilder.Append("'");
                    }
                    flag = false;
                }
                sqlBuilder.Append(")");
                sqlBuilder.Append(" and ");
            }

            string[] ks = key.Split(',');
            string[] dks = desKey.Split(',');
            for (int i = 0, j = ks.Length; i < j; i++)
            {
                sqlBuilder.Append(ks[i]);
                sqlBuilder.Append(" = ");
                sqlBuilder.Append(dks[i]);
                sqlBuilder.Append(" and ");
            }
            // This parenthesis opens the or-group that the closing )) below ends, together with
            // the inner group around the column tests.
            sqlBuilder.Append(" ( ");

            string bigFieldChanged = "";
            switch (tableType)
            {
                case ParamTableType.FormDefine:
                    bigFieldChanged = "FM_BIG_DATA_CHANGED";
                    break;
                case ParamTableType.PrintPGroup:
                    bigFieldChanged = "PG_BIG_DATA_CHANGED";
                    break;
                case ParamTableType.PrintPTemplet:
                    bigFieldChanged = "PT_BIG_DATA_CHANGED";
                    break;
                case ParamTableType.TaskDefine:
                    bigFieldChanged = "TSK_BIG_DATA_CHANGED";
                    break;
            }
            // The test a.FLAG =1 comes first in the or-group. A row already flagged on the runtime
            // side is therefore returned even when none of its compared columns differ.
            sqlBuilder.Append(" a.");
            sqlBuilder.Append(bigFieldChanged);
            sqlBuilder.Append(" =1 or ");

            string[] anc = descCols.Split(',');
            string[] danc = descDesCols.Split(',');
            // For the four table types that reach this method, the compare list from
            // GetTableColumns is never empty, so the trimming branch is not taken.
            if (string.IsNullOrEmpty(descCols))
            {
                sqlBuilder.Length = sqlBuilder.Length - 5;
            }
            else
            {
                sqlBuilder.Append(" (");
                for (int i = 0, j = anc.Length; i < j; i++)
                {
                    sqlBuilder.Append("( ");
                    sqlBuilder.Append(anc[i].Split(' ')[0]);
                    sqlBuilder.Append(" <> ");
                    sqlBuilder.Append(danc[i].Split(' ')[0]);
                    sqlBuilder.Append(" or ");

                    sqlBuilder.Append(" ( ");
                    sqlBuilder.Append(anc[i].Split(' ')[0]);
                    sqlBuilder.Append(" is not null and ");
                    sqlBuilder.Append(danc[i].Split(' ')[0]);
                    sqlBuilder.Append(" is null  ");
                    sqlBuilder.Append(" ) ");

                    sqlBuilder.Append(" or ");

                    sqlBuilder.Append(" ( ");
                    sqlBuilder.Append(anc[i].Split(' ')[0]);
                    sqlBuilder.Append(" is null and ");
                    sqlBuilder.Append(danc[i].Split(' ')[0]);
                    sqlBuilder.Append(" is not null  ");
                    sqlBuilder.Append(" ) ");

                    sqlBuilder.Append(" ) ");
                    sqlBuilder.Append(" or ");
                }

                sqlBuilder.Length = sqlBuilder.Length - 4;
                sqlBuilder.Append("))");
            }

            IDao dao = Context.Dao;
            using (IDataReader result = dao.ExecuteReader(sqlBuilder.ToString()))
            {
                while (result.Read())
                {
                    // The key is read as a decimal and converted, so 42.0 becomes 42.
                    // Convert.ToInt32 rounds a fractional value to the nearest even integer and
                    // throws OverflowException outside the int range.
                    valueList.Add(Convert.ToInt32(result.GetDecimal(0)));
                }
            }
            // Commits the context's transaction after the keys are read and before the caller
            // issues the update.
            Context.CommitTransaction();
            return valueList;
        }

        #region GetKey
        /// <summary>
        /// Maps a parameter table type to its key column list, prefixed with alias when one is
        /// given. Composite keys are comma-separated with the alias repeated, so TaskPeriodDur with
        /// alias b gives b.TASK_ID,b.PERIOD_CODE. Types not listed, including the grid and relation
        /// types, return an empty string.
        /// </summary>
        private string GetKey(ParamTableType tableType, string alias)
        {
            string ret = "";
            switch (tableType)
            {
                case ParamTableType.DataLinkDefine:
                    ret = string.IsNullOrEmpty(alias) ? "dl_id" : alias + ".dl_id";
                    break;
                case ParamTableType.DataRegionDefine:
                    ret = string.IsNullOrEmpty(alias) ? "dr_id" : alias + ".dr_id";
                    break;
                case ParamTableType.EntityViewDefine:
                    ret = string.IsNullOrEmpty(alias) ? "EV_ID" : alias + ".EV_ID";
                    break;
                case ParamTableType.FieldDefine:
                    ret = string.IsNullOrEmpty(alias) ? "FD_ID" : alias + ".FD_ID";
                    break;
                case ParamTableType.FieldGroup:
                    ret = string.IsNullOrEmpty(alias) ? "FG_ID" : alias + ".FG_ID";
                    break;
                case ParamTableType.FieldGroupLink:
                    ret = string.IsNullOrEmpty(alias) ? "FG_ID,FD_ID" : alias + ".FG_ID," + alias + ".FD_ID";
                    break;
                case ParamTableType.FormDefine:
                    ret = string.IsNullOrEmpty(alias) ? "fm_id" : alias + ".fm_id";
                    break;
                case ParamTableType.FormGroupDefine:
                    ret = string.IsNullOrEmpty(alias) ? "fmgp_id" : alias + ".fmgp_id";
                    break;
                case ParamTableType.FormGroupLink:
                    ret = string.IsNullOrEmpty(alias) ? "gl_groupId,gl_formId" : alias + ".gl_groupId," + alias + ".gl_formId";
                    break;
                case ParamTableType.FmlDefine:
                    ret = string.IsNullOrEmpty(alias) ? "FML_ID" : alias + ".FML_ID";
                    break;
                case ParamTableType.FmlScheme:
                    ret = string.IsNullOrEmpty(alias) ? "FS_ID" : alias + ".FS_ID";
                    break;
                case ParamTableType.PrintPTemplet:
                    ret = string.IsNullOrEmpty(alias) ? "PT_ID" : alias + ".PT_ID";
                    break;
                case ParamTableType.PrintPGroup:
                    ret = string.IsNullOrEmpty(alias) ? "PG_ID" : alias + ".PG_ID";
                    break;
                case ParamTableType.TableAuthDefine:
                    ret = string.IsNullOrEmpty(alias) ? "TA_TABLEID" : alias + ".TA_TABLEID";
                    break;
                case ParamTableType.TableDefine:
                    ret = string.IsNullOrEmpty(alias) ? "TD_ID" : alias + ".TD_ID";
                    break;
                case ParamTableType.TaskDefine:
                    ret = string.IsNullOrEmpty(alias) ? "TSK_ID" : alias + ".TSK_ID";
                    break;
                case ParamTableType.TaskLink:
                    ret = string.IsNullOrEmpty(alias) ? "TR_ID" : alias + ".TR_ID";
                    break;
                case ParamTableType.TaskPeriodDur:
                    ret = string.IsNullOrEmpty(alias) ? "TASK_ID,PERIOD_CODE" : alias + ".TASK_ID," + alias + ".PERIOD_CODE";
                    break;
                case ParamTableType.FrmScriptDefine:
                    ret = string.IsNullOrEmpty(alias) ? "FSD_TASKID" : alias + ".FSD_TASKID";
                    break;
                case ParamTableType.FmlVariableDefine:
                    ret = string.IsNullOrEmpty(alias) ? "var_id" : alias + ".var_id";
                    break;
                case ParamTableType.GridInfo:
                    break;
                case ParamTableType.TabGridCol:
                    break;
                case ParamTableType.TabGridExpand:
                    break;
                case ParamTableType.TabGridHandle:
                    break;
                case ParamTableType.TableRelation:
                    break;
                default:
                    break;
            }
            return ret;
        }
        #endregion

        #region GetTableColumns
        /// <summary>
        /// Returns the copied columns of a table type, built by CombineColumn. forUpdate matters
        /// only for FormDefine, PrintPTemplet, PrintPGroup, TaskDefine and FrmScriptDefine. For
        /// those, the true list adds the large data columns written by the SET clause, and the
        /// false list, used for change detection, leaves them out. Positional pairing happens only
        /// between the a and b versions of the same list, so the two lists may order their columns
        /// differently.
        /// </summary>
        private string GetTableColumns(ParamTableType tableType, string alias, bool forUpdate, bool columnAlias)
        {
            string ret = "";
            switch (tableType)
            {
                case ParamTableType.DataLinkDefine:
                    ret = CombineColumn(alias, columnAlias, "dl_order", "dl_title", "dl_dataRegionId", "dl_linkExpression", "dl_bindingExpression", "dl_posX", "dl_posY", "dl_colNum", "dl_rowNum", "dl_selectorViewId", "dl_editMode", "dl_enumStyle", "dl_formMaked", "dl_userowcond", "dl_usecolcond", "UPDATETIME", "DL_FILTERENUMBYAUTH", "DL_EnumItemFilterSrcLink");
                    break;
                case ParamTableType.DataRegionDefine:
                    ret = CombineColumn(alias, columnAlias, "dr_order", "dr_title", "dr_formId", "dr_regionKind", "dr_singleTableID", "dr_fullDeleteByForm", "dr_formHasDataProof", "dr_listPageSize", "dr_regionLeft", "dr_regionTop", "dr_regionRight", "dr_regionBottom", "dr_bindingExpression", "dr_filterCondition", "dr_inputOrderFieldId", "dr_sortFieldsList", "dr_RowsInFloatRegion", "dr_GatherFields", "dr_GetherSetting", "UPDATETIME", "DR_CARDINPUTFORMID");
                    break;
                case ParamTableType.EntityViewDefine:
                    ret = CombineColumn(alias, columnAlias, "EV_TITLE", "EV_ORDER", "EV_TABLEID", "EV_ISDEF", "EV_IconId", "EV_CAP_FDS", "EV_P_POINTER", "EV_P_PRECODE", "EV_SORT_FDS", "EV_ROW_FILTER", "EV_CACHE_MODE", "EV_ALLOW_SIGN", "UPDATETIME", "EV_EnumItemMappingExp", "EV_FilterRowByAuth", "EV_InheritAuth", "EV_ShowCode");
                    break;
                case ParamTableType.FieldDefine:
                    ret = CombineColumn(alias, columnAlias, "FD_ORDER", "FD_TITLE", "FD_CODE", "FD_DESC", "FD_TYPE", "FD_SIZE", "FD_NULLABLE", "FD_FIXEDSIZE", "FD_GLBUNIQUE", "FD_TEMP", "FD_ISMONEY", "FD_NEEDSYNC", "FD_DIGITS", "FD_VALUETYPE", "FD_GATHERTYPE", "FD_ALLOWTMPCODE", "FD_ALLOWMULTSEL", "FD_LEAFONLY", "FD_SHOWFORMAT", "FD_DEF_VALUE", "FD_VERTITY", "FD_CALC", "FD_OWN_TABLEID", "FD_REF_Field", "FD_TABLE_NAME", "FD_FIELD_NAME", "UPDATETIME");
                    break;
                case ParamTableType.FieldGroup:
                    ret = CombineColumn(alias, columnAlias, "FG_TaskId", "FG_PID", "FG_ORDER", "FG_TITLE", "FG_DESC", "UPDATETIME");
                    break;
                case ParamTableType.FieldGroupLink:
                    // Link tables hold only key columns, so their list is empty and
                    // SynchronizeParamTableData does no update pass for them.
                    ret = CombineColumn(alias, columnAlias);
                    break;
                case ParamTableType.FormDefine:
                    if (forUpdate)
                        ret = CombineColumn(alias, columnAlias, "FM_TaskId", "fm_order", "fm_title", "fm_code", "fm_subtitle", "fm_desc", "fm_serialnumber", "fm_unit", "fm_condition", "fm_fillguid", "fm_textdata", "fm_binarydata", "fm_xlsdata", "fm_versionflag", "fm_formtype", "fm_fetchcondition", "fm_analdata", "fm_formulashare", "UPDATETIME", "FM_BIG_DATA_CHANGED");
                    else
                        ret = CombineColumn(alias, columnAlias, "FM_TaskId", "fm_order", "fm_title", "fm_code", "fm_subtitle", "fm_desc", "fm_serialnumber", "fm_unit", "fm_condition", "fm_versionflag", "fm_formtype", "fm_fetchcondition", "fm_formulashare", "FM_BIG_DATA_CHANGED", "UPDATETIME"); //排除大字段
                    break;
                case ParamTableType.FormGroupDefine:
                    ret = CombineColumn(alias, columnAlias, "FMGP_TaskId", "fmgp_order", "fmgp_title", "fmgp_parentid", "fmgp_code", "fmgp_desc", "UPDATETIME");
                    break;
                case ParamTableType.FormGroupLink:
                    ret = CombineColumn(alias, columnAlias);
                    break;
                case ParamTableType.FmlDefine:
                    ret = CombineColumn(alias, columnAlias, "FML_Order", "FML_Title", "FML_SchemeID", "FML_FormID", "FML_Code", "FML_Expression", "FML_Descripton", "FML_DataItems", "FML_AdjustItems", "FML_AutoExecute", "FML_UseCalculate", "FML_CheckType", "FML_UseBalance", "UPDATETIME", "FML_FORMULALEVELCODE");
                    break;
                case ParamTableType.FmlScheme:
                    ret = CombineColumn(alias, columnAlias, "FS_Order", "FS_Title", "FS_Description", "FS_TaskID", "FS_AutoExecute", "FS_UseCalculate", "FS_UseCheck", "FS_UseBalance", "FS_UseFinacial", "FS_ListInMenu", "UPDATETIME");
                    break;
                case ParamTableType.PrintPTemplet:
                    if (forUpdate)
                        ret = CombineColumn(alias, columnAlias, "PT_ORDER", "PT_GROUP_ID", "PT_TITLE", "PT_FORM_ID", "PT_PRINT_DATA", "PT_PPRINT_LABELS", "UPDATETIME", "PT_BIG_DATA_CHANGED");
                    else
                        ret = CombineColumn(alias, columnAlias, "PT_ORDER", "PT_GROUP_ID", "PT_TITLE", "PT_FORM_ID", "PT_BIG_DATA_CHANGED", "UPDATETIME");
                    break;
                case ParamTableType.PrintPGroup:
                    if (forUpdate)
                        ret = CombineColumn(alias, columnAlias, "PG_ORDER", "PG_ID", "PG_PID", "PG_TITLE", "PG_CURGROUP", "PT_DESCRIPTION", "PT_VERSION", "PG_PrintData", "PG_ActiveCondition", "UPDATETIME", "PG_BIG_DATA_CHANGED", "PG_TASKID", "PG_GATHERCOVER_DATA");
                    else
                        ret = CombineColumn(alias, columnAlias, "PG_ORDER", "PG_ID", "PG_PID", "PG_TITLE", "PG_CURGROUP", "PT_DESCRIPTION", "PT_VERSION", "PG_BIG_DATA_CHANGED", "PG_ActiveCondition", "UPDATETIME", "PG_TASKID");
                    break;
                case ParamTableType.TableAuthDefine:
                    ret = CombineColumn(alias, columnAlias, "TA_AUTH_MODE", "TA_DRIVE_FDS", "UPDATETIME");
                    break;
                case ParamTableType.TableDefine:
                    ret = CombineColumn(alias, columnAlias, "TD_TaskId", "TD_TITLE", "TD_ORDER", "TD_Code", "TD_DESC", "TD_TABLE_NAME", "TD_TABLE_KIND", "TD_USE_DATAAREAS", "TD_Allow_Balance", "TD_HUGEREC", "TD_OWN_GRPID", "TD_GATHER_TYPE", "TD_ROWID", "TD_PERIODID", "TD_BIZKEY_FDS", "TD_VERSION", "TD_NEED_SYNC", "TD_DictStruct", "TD_SupportDataVer", "UPDATETIME", "TD_DIMENSION_NAME", "TD_DIMENSION_LIST");
                    break;
                case ParamTableType.TaskDefine:
                    if (forUpdate)
                        ret = CombineColumn(alias, columnAlias, "TSK_Order", "TSK_Title", "TSK_Description", "TSK_MasterEntitiesID", "TSK_FromPeriod", "TSK_ToPeriod", "TSK_RunOptions", "TSK_WorkingGuide", "TSK_TaskSign", "TSK_GROUP_NAME", "TSK_SUBMITCHECKLV", "TSK_PERIODOFFSET", "TSK_FILEFIX", "TSK_UseAnal", "TSK_AnalSoureTaskId", "UPDATETIME", "TSK_BIG_DATA_CHANGED", "TSK_EXTENSION_PROP");
                    else
                        ret = CombineColumn(alias, columnAlias, "TSK_Order", "TSK_Title", "TSK_Description", "TSK_MasterEntitiesID", "TSK_FromPeriod", "TSK_ToPeriod", "TSK_RunOptions", "TSK_WorkingGuide", "TSK_TaskSign", "TSK_GROUP_NAME", "TSK_SUBMITCHECKLV", "TSK_PERIODOFFSET", "TSK_FILEFIX", "TSK_UseAnal", "TSK_AnalSoureTaskId", "UPDATETIME", "TSK_BIG_DATA_CHANGED");
                    break;
                case ParamTableType.TaskLink:
                    ret = CombineColumn(alias, columnAlias, "TR_CODE", "TR_STASKID", "TR_TTASKID", "TR_SDACODE", "TR_TDACODE", "TR_PRRIODOFFISET", "TR_CFORMULA", "TR_TFORMULA", "UpdateTime", "TR_LINKPERIOD", "TR_DESC");
                    break;
                case ParamTableType.TaskPeriodDur:
                    ret = CombineColumn(alias, columnAlias, "START_DATE", "END_DATE", "WRITE_TYPE", "WRITE_START_DATE", "WRITE_END_DATE", "UPDATETIME");
                    break;
                // FrmScriptDefine compares no columns. Its update condition is therefore the key
                // match alone, and every matched row has FSD_SCRIPT copied from design.
                case ParamTableType.FrmScriptDefine:
                    if (forUpdate)
                        ret = CombineColumn(alias, columnAlias, "FSD_SCRIPT");
                    else
                        ret = CombineColumn(alias, columnAlias);
                    break;
                case ParamTableType.FmlVariableDefine:
                    ret = CombineColumn(alias, columnAlias, "var_taskid", "var_code", "var_title", "var_type", "var_len", "var_inittype", "var_initval", "var_enumid", "var_order", "var_fraction");
                    break;
                case ParamTableType.GridInfo:
                    break;
                case ParamTableType.TabGridCol:
                    break;
                case ParamTableType.TabGridExpand:
                    break;
                case ParamTableType.TabGridHandle:
                    break;
                case ParamTableType.TableRelation:
                    break;
                default:
                    break;
            }
            return ret.ToString();
        }

        /// <summary>
        /// Joins columns with commas. Each column is optionally prefixed by alias and a dot, and
        /// with columnAlias it is followed by a space and the column name plus alias as its alias.
        /// For example, alias a with columns x and y gives a.x xa,a.y ya, or a.x,a.y without
        /// columnAlias. No columns give an empty string, which callers read as nothing to update or
        /// compare.
        /// </summary>
        private string CombineColumn(string alias, bool columnAlias, params string[] columns)
        {
            if (columns.Length == 0)
            {
                return "";
            }
            StringBuilder sqlBuilder = new StringBuilder();
            bool aliasFlag = !string.IsNullOrEmpty(alias);
            for (int i = 0, j = columns.Length; i < j; i++)
            {
                if (aliasFlag)
                {
                    sqlBuilder.Append(alias);
                    sqlBuilder.Append(".");
                }
                sqlBuilder.Append(columns[i]);
                if (columnAlias)
                {
                    sqlBuilder.Append(" ");
                    sqlBuilder.Append(columns[i]);
                    sqlBuilder.Append(alias);
                }
                sqlBuilder.Append(",");
            }
            // Drops the trailing comma. The early return above keeps this from running on an empty
            // builder.
            sqlBuilder.Length -= 1;
            return sqlBuilder.ToString();
        }
        #endregion

        /// <summary>
        /// Refills a physical table from its twin named with a DES_ prefix. Every row is deleted,
        /// then the non-temporary columns of the matching design-time definition are inserted from
        /// DES_tableName aliased t2. For example, fields CODE and NAME plus a temporary TMP give:
        /// insert into T ( CODE,NAME ) select t2.CODE,t2.NAME from DES_T t2.
        /// </summary>
        public void SynchronizeTableData(string tableName)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" delete from ");
            sqlBuilder.Append(tableName);
            IDao dao = Context.Dao;
            try
            {
                dao.ExecuteNonQuery(sqlBuilder.ToString());
                // The physical table name also serves as the definition code in this lookup. A
                // name with no design definition leaves the field list empty.
                TableDefine table = this.m_TableDesignDao.GetTableDefinesByCode(tableName);
                List<FieldDefine> fields = new List<FieldDefine>();
                if (table != null)
                {
                    fields = this.m_FieldDesignDao.GetFieldByTable(table.ID);
                }
                sqlBuilder.Length = 0;
                sqlBuilder.Append(" insert into ");
                sqlBuilder.Append(tableName);
                sqlBuilder.Append(" ( ");
                foreach (FieldDefine item in fields)
                {
                    if (!item.Temporary)
                    {
                        sqlBuilder.Append(item.Code);
                        sqlBuilder.Append(",");
                    }
                }
                // Each column list ends with a comma, which is removed whenever any field was
                // read.
                if (fields.Count > 0)
                {
                    sqlBuilder.Length -= 1;
                }
                sqlBuilder.Append(" ) ");
                sqlBuilder.Append(" select ");
                foreach (FieldDefine item in fields)
                {
                    if (!item.Temporary)
                    {
                        sqlBuilder.Append(" t2.");
                        sqlBuilder.Append(item.Code);
                        sqlBuilder.Append(",");
                    }
                }
                if (fields.Count > 0)
                {
                    sqlBuilder.Length -= 1;
                }
                sqlBuilder.Append(" from ");
                sqlBuilder.Append("DES_" + tableName);
                sqlBuilder.Append(" t2 ");
                dao.ExecuteNonQuery(sqlBuilder.ToString(), 0);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region 批量处理

        // 用于创建临时表后数据的插入
        public void UpdateFieldDefine(FieldDefine fieldDefine)
        {
            this.m_FieldRuntimeDao.UpdateField(fieldDefine);
        }

        /// <summary>
        /// Unlike UpdateRunTableDefine below, this method writes the design-time table definition.
        /// </summary>
        public void UpdateTableDefine(TableDefine tableDefine)
        {
            this.m_TableDesignDao.UpdateTableDefine(tableDefine);
        }

        public void UpdateRunTableDefine(TableDefine tableDefine)
        {
            this.m_TableRuntimDao.UpdateTableDefine(tableDefine);
        }

        /// <summary>
        /// Reads runtime table definitions of one kind, writing the enum's integer value straight
        /// into the SQL. A kind whose value is 3, for example, gives where TD_TABLE_KIND=3. The
        /// column list comes from TableDefineDaoHelper with an empty alias.
        /// </summary>
        public List<TableDefine> GetSelectKindTableDefines(TableKind kind)
        {
            StringBuilder selBuilder = new StringBuilder();

            selBuilder.Append(" select ");
            selBuilder.Append(TableDefineDaoHelper.GetSqlStrOfInsert(false, true, ""));
            selBuilder.Append(" from ");
            selBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.TableDefine, ParamType.RunTime));
            selBuilder.Append(" where ");
            selBuilder.Append("TD_TABLE_KIND");
            selBuilder.Append("=");
            selBuilder.Append((int)kind);

            IDao dao = Context.Dao;
            using (IDataReader result = dao.ExecuteReader(selBuilder.ToString()))
            {
                List<TableDefine> ret = new List<TableDefine>();
                while (result.Read())
                {
                    TableDefine item = new TableDefine();
                    TableDefineDaoHelper.DataReader2TableDefine(result, ref item);
                    ret.Add(item);
                }
                return ret;
            }
        }

        /// <summary>
        /// The three form methods pass straight through to the runtime form DAO, with no ParamType
        /// choice.
        /// </summary>
        public List<FormDefine> GetAllFormDefine()
        {
            return this.m_FormRuntimeDao.GetAllFormDefines();
        }

        public void UpdateFormDefine(FormDefine define)
        {
            this.m_FormRuntimeDao.UpdateFormDefine(define);
        }

        public FormDefine GetFormDefineById(int id)
        {
            return this.m_FormRuntimeDao.QueryFormById(id);
        }

        /// <summary>
        /// Returns source definitions that are missing from the target, or whose UPDATETIME differs
        /// from the target row with the same TD_ID. For example, source {1 at t1, 2 at t2} and
        /// target {1 at t1} return 2 only. If the target held 1 at another time, 1 would be
        /// returned as well. Equal timestamps exclude a row whatever its other columns hold.
        /// </summary>
        public List<TableDefine> GetAllTableDefine(ParamType srcType, ParamType tarType)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" select ");
            sqlBuilder.Append(TableDefineDaoHelper.GetSqlStrOfInsert(false, true, "x"));
            sqlBuilder.Append(" from ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.TableDefine, srcType));
            sqlBuilder.Append(" x left join ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.TableDefine, tarType));
            sqlBuilder.Append(" z on x.");
            sqlBuilder.Append("TD_ID");
            sqlBuilder.Append(" = z.");
            sqlBuilder.Append("TD_ID");
            sqlBuilder.Append(" where (x.");
            sqlBuilder.Append("TD_ID");
            sqlBuilder.Append(" = z.");
            sqlBuilder.Append("TD_ID");
            sqlBuilder.Append(" and ");
            sqlBuilder.Append(" x.");
            sqlBuilder.Append("UPDATETIME");
            sqlBuilder.Append(" <> z.");
            sqlBuilder.Append("UPDATETIME");
            sqlBuilder.Append(" ) or z.");
            sqlBuilder.Append("TD_ID");
            sqlBuilder.Append(" is null");

            IDao dao = Context.Dao;

            List<TableDefine> ret = new List<TableDefine>();
            using (IDaReader result = dao.ExecuteReader(sqlBuilder.ToString()))
            {
                while (result.Read())
                {
                    TableDefine item = new TableDefine();
                    TableDefineDaoHelper.DataReader2TableDefine(result, ref item);
                    ret.Add(item);
                }
            }
            return ret;
        }

        /// <summary>
        /// A null list means every runtime table definition. Only EnumTable definitions are
        /// handled. The physical table named by the code is dropped if it exists, then the runtime
        /// field definitions and finally the runtime table definition are deleted. The definitions
        /// are removed even when no physical table was found.
        /// </summary>
        public void DelAllEnumTable(List<TableDefine> tables)
        {
            if (tables == null)
            {
                tables = this.m_TableRuntimDao.GetAllTableDefines();
            }
            List<TableDefine> enums = new List<TableDefine>();
            foreach (TableDefine item in tables)
            {
                if (item.Kind == TableKind.EnumTable)
                {
                    enums.Add(item);
                }
            }

            IDao dao = Context.Dao;
            foreach (TableDefine item in enums)
            {
                if (dao.ExistsTable(item.Code))
                {
                    DboManager.DropTable(item.Code);
                }
                this.m_FieldRuntimeDao.DelFieldByTable(item.ID);
                this.m_TableRuntimDao.DelTableDefine(item.ID);
            }
        }

        /// <summary>
        /// Set to true only while CreateDesTablesToRun is inside CreateAllDesEnumTableToRun. It
        /// widens that method's filter from enum tables to tables of every kind.
        /// </summary>
        private bool _allKindsToRun;

        /// <summary>
        /// As CreateAllDesEnumTableToRun, for tables of every kind (the publish of new tables).
        /// </summary>
        public void CreateDesTablesToRun(List<TableDefine> tables)
        {
            // The flag lives on the instance, and the finally block resets it even when the call
            // throws. Overlapping calls on one instance would see each other's value.
            _allKindsToRun = true;
            try
            {
                CreateAllDesEnumTableToRun(tables);
            }
            finally
            {
                _allKindsToRun = false;
            }
        }

        /// <summary>
        /// Copies design definitions of enum tables, plus the design period tables, to the runtime
        /// side, and creates each physical table that does not exist yet. A null list means every
        /// design definition. Duplicate-key failures are ignored, so running it again only fills
        /// gaps.
        /// </summary>
        public void CreateAllDesEnumTableToRun(List<TableDefine> tables)
        {
            IDao dao = Context.Dao;
            if (tables == null)
            {
                tables = this.m_TableDesignDao.GetAllTableDefines();
            }

            List<TableDefine> enums = new List<TableDefine>();
            // Period tables are BizDataTable definitions that own a PeriodCode field.
            // GetPeriodTable returns each of them once, so Add here never meets a duplicate ID.
            Dictionary<int, TableDefine> preiodTables = new Dictionary<int, TableDefine>();
            List<TableDefine> preiodTableStructList = GetPeriodTable(ParamType.DesignTime);
            foreach (TableDefine item in preiodTableStructList)
            {
                preiodTables.Add(item.ID, item);
            }

            foreach (TableDefine item in tables)
            {
                // A table can be queued twice. With _allKindsToRun set, for example, a period
                // table passes both tests. On its second pass the duplicate handling and the
                // existence check leave nothing further to do.
                if (item.Kind == TableKind.EnumTable || _allKindsToRun)
                {
                    enums.Add(item);
                }
                if (preiodTables.ContainsKey(item.ID))
                {
                    enums.Add(item);
                }
            }
            // Each table is processed in this order: definition row, field rows, then the physical
            // table.
            foreach (TableDefine item in enums)
            {
                try
                {
                    this.m_TableRuntimDao.InsertTableDefine(item);
                }
                catch (Exception ex)
                {
                    // Duplicate-key failures are recognised by their message: ORA-00001 on Oracle
                    // and Duplicate entry on MySQL. Any other error on those databases is
                    // rethrown. On any other database type neither test applies, and the exception
                    // is not rethrown.
                    if (!ex.Message.Contains("ORA-00001") && dao.DatabaseType == DatabaseType.Oracle)
                    {
                        throw;
                    }
                    if (!ex.Message.Contains("Duplicate entry") && dao.DatabaseType == DatabaseType.MySql)
                    {
                        throw;
                    }
                }
                // Fields are copied even when the table definition already existed, and each
                // insert tolerates duplicates in the same way.
                List<FieldDefine> fields = this.m_FieldDesignDao.GetFieldByTable(item.ID);
                foreach (FieldDefine field in fields)
                {
                    try
                    {
                        this.m_FieldRuntimeDao.InsertField(field);
                    }
                    catch (Exception ex)
                    {
                        if (!ex.Message.Contains("ORA-00001") && dao.DatabaseType == DatabaseType.Oracle)
                        {
                            throw;
                        }
                        if (!ex.Message.Contains("Duplicate entry") && dao.DatabaseType == DatabaseType.MySql)
                        {
                            throw;
                        }
                    }
                }
                // The physical table is built from the design fields only when it is absent. An
                // existing table is left untouched, even if its columns differ from the fields.
                if (!dao.ExistsTable(item.Code))
                {
                    // Business-key field IDs become non-null key columns, and all other columns
                    // allow null. Precision and scale are set to 0 for every column.
                    HashSet<int> idx = new HashSet<int>(item.BizKeyFieldsID);
                    Dictionary<string, FieldItem> infos = new Dictionary<string, FieldItem>();
                    foreach (FieldDefine field in fields)
                    {
                        FieldItem fieldItem = new FieldItem();
                        fieldItem.ColumnDbName = field.Code;
                        fieldItem.ColumnName = field.Title;
                        fieldItem.DbDataType = FieldTypeToDataType(field.Type);
                        fieldItem.ColumnSize = field.Size;
                        fieldItem.NumericPrecision = 0;
                        fieldItem.NumericScale = 0;
                        fieldItem.AllowDBNull = !idx.Contains(field.ID);
                        fieldItem.IsKey = idx.Contains(field.ID);
                        // The dictionary is keyed by column code, so two fields with the same code
                        // make Add throw before the table is created.
                        infos.Add(fieldItem.ColumnDbName, fieldItem);
                    }
                    DboManager.CreateTable(item.Code, infos);
                    TableDescribe table = new TableDescribe();
                    table.Name = item.Code;
                    // The primary key lists the key columns, then SYS_VER_BEGIN for dated
                    // versions. Key fields CODE and ORG, for example, give CODE,ORG,SYS_VER_BEGIN
                    // once the trailing comma is trimmed. With no key fields and no dated version,
                    // no constraint is added.
                    string bizKeys = "";
                    foreach (KeyValuePair<string, FieldItem> kv in infos)
                    {
                        if (kv.Value.IsKey)
                        {
                            bizKeys += kv.Value.ColumnDbName + ",";
                        }
                    }
                    if (item.SupportDatedVersion)
                    {
                        bizKeys += "SYS_VER_BEGIN,";
                    }
                    if (!string.IsNullOrEmpty(bizKeys))
                        DboManager.AddConstraint(CaltaFen.ROL.Definitions.ParamTableProvider.GetParmaryKeyName(item.Code), ConstraintType.PrimaryKey, table, bizKeys.TrimEnd(','));
                }
            }
        }

        /// <summary>
        /// 表定义的字段类型与数据库字段类型转换
        /// </summary>
        /// <param name="fieldType"></param>
        /// <returns></returns>
        private DataType FieldTypeToDataType(FieldType fieldType)
        {
            // Maps definition field types to DataType for table creation. TimeCode and RowId both
            // become LongVarbinary, and unlisted types become Other. FieldTypeConverter below is
            // the reverse, so a RowId column read back becomes TimeCode.
            switch (fieldType)
            {
                case FieldType.Date:
                    return DataType.Date;
                case FieldType.DateTime:
                    return DataType.Timestamp;
                case FieldType.TimeCode:
                    return DataType.LongVarbinary;
                case FieldType.Numeric:
                    return DataType.Numeric;
                case FieldType.Guid:
                    return DataType.Char;
                case FieldType.Long:
                    return DataType.BigInt;
                case FieldType.Integer:
                    return DataType.Integer;
                case FieldType.Boolean:
                    return DataType.Bit;
                case FieldType.Text:
                    return DataType.LongVarchar;
                case FieldType.String:
                    return DataType.Varchar;
                case FieldType.RowId:
                    return DataType.LongVarbinary;
                case FieldType.Float:
                    return DataType.Float;
                default:
                    return DataType.Other;
            }
        }

        /// <summary>
        /// RunTime reads the runtime DAO. Any other value, including NewDesign and NewRunTime,
        /// reads the design DAO, which is the opposite default to most methods in this class.
        /// </summary>
        public List<FieldDefine> GetFieldsByFieldValueType(FieldValueType valueType, ParamType type)
        {
            if (type == ParamType.RunTime)
            {
                return this.m_FieldRuntimeDao.GetFieldsByFieldValueType(valueType);
            }
            return this.m_FieldDesignDao.GetFieldsByFieldValueType(valueType);
        }

        /// <summary>
        /// Gathers the design-time tables a set of tasks touches: the tables behind each task's
        /// form data regions, then the tables behind its master entity views, deduplicated by ID. A
        /// null or empty list returns null rather than an empty list. The DW table from GetDWTable
        /// is appended unless some form table already had the code DW.
        /// </summary>
        public List<TableDefine> GetTableByTask(List<TaskDefine> taskDefines)
        {
            if (taskDefines == null)
            {
                return null;
            }
            if (taskDefines.Count == 0)
            {
                return null;
            }

            bool flag = false;
            Dictionary<int, TableDefine> tables = new Dictionary<int, TableDefine>();
            foreach (TaskDefine item in taskDefines)
            {
                //1.根据任务ID获取任上下的所有表单
                List<FormDefine> forms = this.GetFormByTask(item);
                //2.根据表单ID获取表单中的所有表
                List<TableDefine> formTables = this.GetTableByForm(forms);
                if (formTables != null && formTables.Count != 0)
                {
                    foreach (TableDefine table in formTables)
                    {
                        if (!tables.ContainsKey(table.ID))
                        {
                            tables.Add(table.ID, table);
                            if (table.Code == "DW")
                            {
                                flag = true;
                            }
                        }
                    }
                }
                //3.根据任务实体视图ID获取实体表

                int[] masters = item.MasterEntitiesID;
                // Each master entity view ID is resolved to its view and then to the view's table,
                // both through the design DAOs.
                foreach (int id in masters)
                {
                    EntityViewDefine view = this.m_EntityViewDesignDao.GetEntityView(id);
                    TableDefine table = this.m_TableDesignDao.GetTableDefine(view.TableID);
                    if (!tables.ContainsKey(table.ID))
                    {
                        tables.Add(table.ID, table);
                    }
                }
            }
            if (!flag)
            {
                TableDefine table = this.GetDWTable();
                tables.Add(table.ID, table);
            }
            return tables.Values.ToList();
        }

        /// <summary>
        /// Scans every design form group and keeps those whose TaskId equals the task's ID. It
        /// collects the forms linked to those groups, deduplicated by form ID, so a form in two
        /// groups of the task appears once. All groups are read on every call.
        /// </summary>
        public List<FormDefine> GetFormByTask(TaskDefine taskDefine)
        {
            List<FormGroup> allGroup = this.m_FormGroupDesignDao.GetAllFormGroups();
            List<FormGroup> thisTaskGroup = new List<FormGroup>();
            Dictionary<int, FormDefine> forms = new Dictionary<int, FormDefine>();
            foreach (FormGroup item in allGroup)
            {
                if (item.TaskId == taskDefine.ID)
                {
                    thisTaskGroup.Add(item);
                    List<FormDefine> thisForms = this.m_FormGroupLinkDesignDao.GetFormsInGroup(item.ID, true);
                    foreach (FormDefine form in thisForms)
                    {
                        if (!forms.ContainsKey(form.ID))
                        {
                            forms.Add(form.ID, form);
                        }
                    }
                }
            }
            return forms.Values.ToList();
        }

        /// <summary>
        /// Collects the design-time tables behind the forms' data regions. A region with a nonzero
        /// SingleTableID contributes that table. Any other region contributes the owner tables of
        /// the fields its data links reference. A null or empty list returns null.
        /// </summary>
        public List<TableDefine> GetTableByForm(List<FormDefine> formDefines)
        {
            if (formDefines == null)
            {
                return null;
            }
            if (formDefines.Count == 0)
            {
                return null;
            }
            List<TableDefine> ret = new List<TableDefine>();

            List<DataRegionDefine> regions = new List<DataRegionDefine>();
            foreach (FormDefine item in formDefines)
            {
                regions.AddRange(this.m_DataRegionDesignDao.GetAllRegionsInForm(item.ID));
            }
            Dictionary<int, TableDefine> tableDic = new Dictionary<int, TableDefine>();
            Dictionary<int, TableDefine> table1 = new Dictionary<int, TableDefine>();

            foreach (DataRegionDefine region in regions)
            {
                // A SingleTableID of 0 means the region has no single table, so its tables are
                // found through the fields reached by its links.
                if (region.SingleTableID != 0)
                {
                    TableDefine table = this.m_TableDesignDao.GetTableDefine(region.SingleTableID);
                    if (table != null && !tableDic.ContainsKey(table.ID))
                    {
                        tableDic.Add(table.ID, table);
                    }
                }
                else
                {
                    Dictionary<int, FieldDefine> fields = this.m_DataLinkDesignDao.GetFieldsDictionaryByLinksInRegion(region.ID);

                    foreach (FieldDefine field in fields.Values)
                    {
                        if (!table1.ContainsKey(field.OwnerTableID))
                        {
                            TableDefine table2 = this.m_TableDesignDao.GetTableDefine(field.OwnerTableID);
                            table1.Add(table2.ID, table2);
                        }
                    }
                }
            }
            // Tables reached through links are merged after the single-table ones. An ID found
            // both ways keeps the single-table entry.
            foreach (KeyValuePair<int, TableDefine> item1 in table1)
            {
                if (!tableDic.ContainsKey(item1.Key))
                {
                    tableDic.Add(item1.Key, item1.Value);
                }
            }
            foreach (TableDefine item in tableDic.Values)
            {
                ret.Add(item);
            }
            return ret;
        }

        public TableDefine GetDWTable()
        {
            return this.m_TableDesignDao.GetTableDefinesByCode("DW");
        }
        #endregion

        #region 数据区域相关表结构获取（数据保全）
        /// <summary>
        /// 获取开启了数据保全的数据区域定义
        /// </summary>
        /// <param name="withUnactive">是否包括没有启用的数据区域</param>
        /// <returns></returns>
        public List<DataAreaDefine> GetKeeySyncDataAreaDefine(bool withUnactive)
        {
            // Filters the runtime data areas. For example, areas (sync, active), (sync, inactive)
            // and (no sync) give the first alone, or the first two when withUnactive is true.
            List<DataAreaDefine> defines = this.m_DataAreaRuntimeDao.GetAllDataArea();
            List<DataAreaDefine> ret = new List<DataAreaDefine>();
            foreach (DataAreaDefine item in defines)
            {
                if (item.KeepSynchronized)
                {
                    if (withUnactive || item.Active)
                    {
                        ret.Add(item);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Recopies one record from the design table to the runtime table of the given type, where
        /// the record is identified by a column named id. The runtime row is deleted, then the
        /// design row is inserted with select *. Table and field definitions, and the link and
        /// access tables, throw before any SQL is built; link records go through
        /// SyncAssignedParameterGroupLinkRecord.
        /// </summary>
        public void SyncAssignedParameterRecord(ParamTableType tableType, int id)
        {
            if (tableType == ParamTableType.TableDefine || tableType == ParamTableType.FieldDefine
                || tableType == ParamTableType.FormGroupLink || tableType == ParamTableType.AccessDefine
                || tableType == ParamTableType.FieldGroupLink)
            {
                throw new Exception("不能同步指定表的记录");
            }
            StringBuilder sqlBuilder = new StringBuilder();
            IDao dao = Context.Dao;
            try
            {
                sqlBuilder.Append(" delete from ");
                sqlBuilder.Append(ParamTableProvider.GetTableName(tableType, ParamType.RunTime));
                // The delete binds id as a parameter. The insert writes the same integer inline,
                // which needs no quoting.
                sqlBuilder.AppendFormat(" where id = {0}id ", Helper.ParameterToken);
                dao.ExecuteNonQuery(sqlBuilder.ToString(), dao.CreateParameter("id", DbType.Int32, id));
                sqlBuilder.Length = 0;
                sqlBuilder.Append(" insert into ");
                sqlBuilder.Append(ParamTableProvider.GetTableName(tableType, ParamType.RunTime));
                sqlBuilder.Append(" select ");
                sqlBuilder.Append(" * ");
                sqlBuilder.Append(" from ");
                sqlBuilder.Append(ParamTableProvider.GetTableName(tableType, ParamType.DesignTime));
                sqlBuilder.Append(" t where t.id = ");
                sqlBuilder.Append(id);
                dao.ExecuteNonQuery(sqlBuilder.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Recopies one row of a two-key table; only FormGroupLink, AccessDefine and FieldGroupLink
        /// are accepted, and other types throw. id and groupId fill the first and second keys of
        /// the chosen pair. For example, FieldGroupLink with id 5 and groupId 9 deletes and
        /// recopies the row with FD_ID 5 and FG_ID 9.
        /// </summary>
        public void SyncAssignedParameterGroupLinkRecord(ParamTableType tableType, int id, int groupId)
        {
            if (tableType == ParamTableType.TableDefine || tableType == ParamTableType.FieldDefine)
            {
                throw new Exception("不能同步指定表的记录");
            }
            if (tableType != ParamTableType.FormGroupLink && tableType != ParamTableType.AccessDefine && tableType != ParamTableType.FieldGroupLink)
            {
                throw new Exception("不能同步指定表的记录");
            }
            StringBuilder sqlBuilder = new StringBuilder();
            IDao dao = Context.Dao;
            try
            {
                // Key pairs per type, the first matched to id and the second to groupId. The
                // switch in the insert below repeats the same pairs.
                string[] keys = tableType == ParamTableType.AccessDefine ? new[] { "DA_ID", "DG_ID" }
                    : tableType == ParamTableType.FieldGroupLink ? new[] { "FD_ID", "FG_ID" } : new[] { "gl_formId", "gl_groupId" };
                sqlBuilder.Append(" delete from ");
                sqlBuilder.Append(ParamTableProvider.GetTableName(tableType, ParamType.RunTime));
                sqlBuilder.AppendFormat(" where {0} = {2}{0} and {1} = {2}{1} ", keys[0], keys[1], Helper.ParameterToken);
                dao.ExecuteNonQuery(sqlBuilder.ToString(), dao.CreateParameter(keys[0], DbType.Int32, id), dao.CreateParameter(keys[1], DbType.Int32, groupId));
                sqlBuilder.Length = 0;
                sqlBuilder.Append(" insert into ");
                sqlBuilder.Append(ParamTableProvider.GetTableName(tableType, ParamType.RunTime));
                sqlBuilder.Append(" select ");
                sqlBuilder.Append(" * ");
                sqlBuilder.Append(" from ");
                sqlBuilder.Append(ParamTableProvider.GetTableName(tableType, ParamType.DesignTime));
                sqlBuilder.Append(" where ");
                switch (tableType)
                {
                    case ParamTableType.AccessDefine:
                        sqlBuilder.Append("DA_ID");
                        sqlBuilder.Append(" = ");
                        sqlBuilder.Append(id);
                        sqlBuilder.Append(" and ");
                        sqlBuilder.Append("DG_ID");
                        sqlBuilder.Append(" = ");
                        sqlBuilder.Append(groupId);
                        break;
                    case ParamTableType.FieldGroupLink:
                        sqlBuilder.Append("FD_ID");
                        sqlBuilder.Append(" = ");
                        sqlBuilder.Append(id);
                        sqlBuilder.Append(" and ");
                        sqlBuilder.Append("FG_ID");
                        sqlBuilder.Append(" = ");
                        sqlBuilder.Append(groupId);
                        break;
                    case ParamTableType.FormGroupLink:
                        sqlBuilder.Append("gl_formId");
                        sqlBuilder.Append(" = ");
                        sqlBuilder.Append(id);
                        sqlBuilder.Append(" and ");
                        sqlBuilder.Append("gl_groupId");
                        sqlBuilder.Append(" = ");
                        sqlBuilder.Append(groupId);
                        break;
                }
                dao.ExecuteNonQuery(sqlBuilder.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        /// <summary>
        /// The DesignTime and RunTime table sets are skipped, so only other types, such as
        /// NewDesign and NewRunTime, reach ParamTableProvider. DelTempTable follows the same rule.
        /// </summary>
        public void CreateTempTable(ParamType type)
        {
            if (type == ParamType.DesignTime || type == ParamType.RunTime)
            {
                return;
            }
            ParamTableProvider.CreateTempParamTable(type);
        }

        public void DelTempTable(ParamType type)
        {
            if (type == ParamType.DesignTime || type == ParamType.RunTime)
            {
                return;
            }
            ParamTableProvider.DelTempParamTable(type);
        }

        /// <summary>
        /// Builds table definitions from the physical database rather than the parameter tables.
        /// Area code 0 takes every runtime definition that uses data areas. Any other code lists
        /// the user's tables whose names start with the area code and an underscore. Each result
        /// carries the code without the area prefix, the table comment as title, key columns joined
        /// by semicolons, and SupportDatedVersion when a SYS_VER_BEGIN column exists.
        /// </summary>
        public List<TableDefine> GetAllTableDefineFromArea(DataAreaDefine areaDefine)
        {
            IDao dao = Context.Dao;
            if (areaDefine.Code == "0")
            {
                List<TableDefine> ret = new List<TableDefine>();
                List<TableDefine> all = this.m_TableRuntimDao.GetAllTableDefines();
                foreach (TableDefine item in all)
                {
                    if (item.UseDataAreas)
                    {
                        TableDescribe table = DboManager.GetTable(item.Code);
                        TableDefine create = new TableDefine();
                        // TrimStart removes any leading run of the characters 0 and underscore, so
                        // 0_ORG gives ORG.
                        create.Code = table.Name.TrimStart((areaDefine.Code.ToUpper() + "_").ToCharArray());
                        create.Title = table.Commonts;
                        IEnumerable<KeyValuePair<string, FieldItem>> tableFields = DboManager.GetTableFields(create.Code, dao.UserId);
                        string bisKeys = "";
                        foreach (KeyValuePair<string, FieldItem> fieldItem in tableFields)
                        {
                            if (fieldItem.Value.ColumnDbName == "SYS_VER_BEGIN")
                            {
                                create.SupportDatedVersion = true;
                            }
                            if (fieldItem.Value.IsKey)
                            {
                                bisKeys += fieldItem.Value.ColumnDbName + ";";
                            }
                        }
                        create.BizKeyFieldsStr = bisKeys.TrimEnd(';');
                        ret.Add(create);
                    }
                }
                return ret;
            }
            else
            {
                StringBuilder sqlBuilder = new StringBuilder();
                // all_all_tables is an Oracle data-dictionary view, and column index 1, read
                // below, is its table name. The owner and the area code are escaped before being
                // placed in quotes.
                sqlBuilder.Append("select * from all_all_tables t where t.owner = '");
                sqlBuilder.Append(EscapeSql(dao.UserId));
                sqlBuilder.Append("' and t.table_name like '");
                sqlBuilder.Append(EscapeSql(areaDefine.Code.ToUpper()));
                sqlBuilder.Append("_%'");

                using (IDataReader result = dao.ExecuteReader(sqlBuilder.ToString()))
                {
                    List<TableDefine> ret = new List<TableDefine>();
                    while (result.Read())
                    {
                        TableDescribe table = DboManager.GetTable(result.GetString(1));
                        // The runtime definition is looked up by the full prefixed table name.
                        // Tables with no such definition, or whose definition does not use data
                        // areas, are skipped.
                        TableDefine define = this.m_TableRuntimDao.GetTableDefinesByCode(table.Name);
                        if (define == null || !define.UseDataAreas)
                        {
                            continue;
                        }
                        TableDefine create = new TableDefine();
                        // Replace removes every occurrence of the area code and underscore, so
                        // area A1 and table A1_ORG give ORG.
                        create.Code = table.Name.Replace(areaDefine.Code.ToUpper() + "_", string.Empty);
                        IEnumerable<KeyValuePair<string, FieldItem>> tableFields = DboManager.GetTableFields(create.Code);
                        create.Title = table.Commonts;
                        string bisKeys = "";
                        foreach (KeyValuePair<string, FieldItem> fieldItem in tableFields)
                        {
                            if (fieldItem.Value.ColumnDbName == "SYS_VER_BEGIN")
                            {
                                create.SupportDatedVersion = true;
                            }
                            if (fieldItem.Value.IsKey)
                            {
                                bisKeys += fieldItem.Value.ColumnDbName + ";";
                            }
                        }
                        create.BizKeyFieldsStr = bisKeys.TrimEnd(';');
                        ret.Add(create);
                    }
                    return ret;
                }
            }
        }

        /// <summary>
        /// Reads the column metadata of a physical table and turns each column into a FieldDefine.
        /// The table name is the area code, an underscore and tableCode, so area A1 with table ORG
        /// gives A1_ORG. DesignTime, RunTime and area code 0 read tableCode itself instead.
        /// </summary>
        public List<FieldDefine> GetAllFieldInTableFromArea(DataAreaDefine areaDefine, string tableCode, ParamType tempType)
        {
            IDao dao = Context.Dao;
            string areaCode = areaDefine.Code + "_" + tableCode;
            if (tempType == ParamType.DesignTime || tempType == ParamType.RunTime)
            {
                areaCode = tableCode;
            }
            if (areaDefine.Code == "0")
            {
                areaCode = tableCode;
            }
            IEnumerable<KeyValuePair<string, FieldItem>> tableFields = DboManager.GetTableFields(areaCode, dao.UserId);
            List<FieldDefine> define = new List<FieldDefine>();
            foreach (KeyValuePair<string, FieldItem> item in tableFields)
            {
                FieldDefine field = new FieldDefine();
                field.Code = item.Value.ColumnDbName;
                field.Title = item.Value.ColumnName;
                field.Type = this.FieldTypeConverter(item.Value.DbDataType);
                field.Nullable = item.Value.AllowDBNull;
                // Integer, Numeric and Char columns take Size from NumericPrecision and
                // FractionDigits from NumericScale cast to byte. All other types take Size from
                // ColumnSize.
                if (item.Value.DbDataType == DataType.Integer || item.Value.DbDataType == DataType.Numeric || item.Value.DbDataType == DataType.Char)
                {
                    field.Size = item.Value.NumericPrecision;
                    field.FractionDigits = (byte)item.Value.NumericScale;
                }
                else
                {
                    field.Size = item.Value.ColumnSize;
                }
                field.DefaultValue = item.Value.Defaultvalue;
                field.TableName = tableCode;
                define.Add(field);
            }
            return define;
        }

        /// <summary>
        /// Reverse of FieldTypeToDataType. Any DataType not listed, such as Other, maps to
        /// default(FieldType).
        /// </summary>
        private FieldType FieldTypeConverter(DataType type)
        {
            switch (type)
            {
                case DataType.Bit:
                    return FieldType.Boolean;
                case DataType.LongVarbinary:
                    return FieldType.TimeCode;
                case DataType.LongVarchar:
                    return FieldType.Text;
                case DataType.Char:
                    return FieldType.Guid;
                case DataType.Numeric:
                    return FieldType.Numeric;
                case DataType.Integer:
                    return FieldType.Integer;
                case DataType.Varchar:
                    return FieldType.String;
                case DataType.BigInt:
                    return FieldType.Long;
                case DataType.Float:
                    return FieldType.Float;
                case DataType.Date:
                    return FieldType.Date;
                case DataType.Timestamp:
                    return FieldType.DateTime;
                default:
                    return default(FieldType);
            }
        }

        /// <summary>
        /// Deletes every row that is not the latest version of its primary key. The subquery groups
        /// by the key columns other than SYS_VER_BEGIN and takes max(SYS_VER_BEGIN), and a row
        /// survives only when all its key columns match one group. For example, key (CODE,
        /// SYS_VER_BEGIN) with rows (A,1), (A,3) and (B,2) keeps (A,3) and (B,2). Without
        /// SYS_VER_BEGIN in the key, every row matches its own group and nothing is deleted.
        /// </summary>
        public void KeeyTableNewData(string tableCode)
        {
            TableDescribe describe = new TableDescribe();
            IDao dao = Context.Dao;
            describe.Owner = dao.UserId;
            describe.Name = tableCode;
            // The constraint name comes from GetParmaryKeyName, the same naming
            // CreateAllDesEnumTableToRun uses when adding the key, so tables created there are
            // found here.
            IEnumerable<KeyValuePair<string, ConstraintItem>> constraints = DboManager.GetConstraint(ParamTableProvider.GetParmaryKeyName(tableCode), ConstraintType.PrimaryKey, describe);
            List<string> cols = new List<string>();
            foreach (KeyValuePair<string, ConstraintItem> item in constraints)
            {
                cols.Add(item.Value.ColumnName);
            }

            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" delete from ");
            sqlBuilder.Append(tableCode);
            sqlBuilder.Append(" t where not exists ");
            sqlBuilder.Append(" ( select 1 from ( select ");
            foreach (string item in cols)
            {
                if (item == "SYS_VER_BEGIN")
                {
                    sqlBuilder.Append(" max( ");
                    sqlBuilder.Append(item);
                    sqlBuilder.Append(" )  ");
                    sqlBuilder.Append(item);
                    sqlBuilder.Append(",");
                    continue;
                }
                sqlBuilder.Append(item);
                sqlBuilder.Append(",");
            }
            // Removes the trailing comma of the select list, and the code after the group-by loop
            // does the same.
            sqlBuilder.Length = sqlBuilder.Length - 1;
            sqlBuilder.Append(" from ");
            sqlBuilder.Append(tableCode);
            sqlBuilder.Append(" group by ");
            foreach (string item in cols)
            {
                if (item == "SYS_VER_BEGIN")
                {
                    continue;
                }
                sqlBuilder.Append(item);
                sqlBuilder.Append(" ,");
            }
            sqlBuilder.Length = sqlBuilder.Length - 1;
            sqlBuilder.Append(" ) t1");
            sqlBuilder.Append(" where ");
            bool isMoreThanOne = false;
            foreach (string item in cols)
            {
                if (isMoreThanOne)
                {
                    sqlBuilder.Append(" and ");
                }
                sqlBuilder.AppendFormat(" t.{0} = t1.{0} ", item);
                isMoreThanOne = true;
            }
            sqlBuilder.Append(" ) ");

            dao.ExecuteNonQuery(sqlBuilder.ToString());
        }

        /// <summary>
        /// Works on the design side only. Other types return without writing anything.
        /// </summary>
        public void AddField(FieldDefine fieldDefine, ParamType type)
        {
            if (type != ParamType.DesignTime)
            {
                return;
            }
            this.m_FieldDesignDao.InsertField(fieldDefine);
        }

        /// <summary>
        /// Works on the design side only. It finds the table by code and returns quietly when the
        /// table is missing, then resolves the field by code within that table and deletes it by
        /// ID.
        /// </summary>
        public void DelField(FieldDefine fieldDefine, string tableCode, ParamType type)
        {
            if (type != ParamType.DesignTime)
            {
                return;
            }
            TableDefine table = this.m_TableDesignDao.GetTableDefinesByCode(tableCode);
            if (table == null)
            {
                return;
            }
            FieldDefine define = this.m_FieldDesignDao.GetFieldByCodeFormTable(fieldDefine.Code, table.ID);
            this.m_FieldDesignDao.DelField(define.ID);
        }

        #region BulkUpdate

        /// <summary>
        /// The Bulk methods below share one rule: DesignTime goes to the design DAO and every other
        /// ParamType to the runtime DAO. Most call the DAO once per item. Here the DAO takes the
        /// whole list.
        /// </summary>
        public void BulkUpdateFormula(List<FormulaDefine> formulas, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                this.m_FormulaDesignDao.BulkUpdateFormula(formulas);
                return;
            }
            this.m_FormulaRuntimeDao.BulkUpdateFormula(formulas);
        }

        public void BulkUpdateFormulaScheme(List<FormulaSchemeDefine> formulaScheme, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                this.m_FormulaDesignDao.BulkUpdateFormulaScheme(formulaScheme);
                return;
            }
            this.m_FormulaRuntimeDao.BulkUpdateFormulaScheme(formulaScheme);
        }

        /// <summary>
        /// Updates one task at a time. An empty list does nothing, and a null list throws when the
        /// loop starts.
        /// </summary>
        public void BulkUpdateTask(List<TaskDefine> tasks, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (TaskDefine task in tasks)
                {
                    this.m_TaskDesignDao.UpdateTask(task);
                }
            }
            else
            {
                foreach (TaskDefine task in tasks)
                {
                    this.m_TaskRuntimeDao.UpdateTask(task);
                }
            }
        }

        public void BulkUpdateRegion(List<DataRegionDefine> regions, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (DataRegionDefine region in regions)
                {
                    this.m_DataRegionDesignDao.UpdateDataRegionDefine(region);
                }
            }
            else
            {
                foreach (DataRegionDefine region in regions)
                {
                    this.m_DataRegionRuntimeDao.UpdateDataRegionDefine(region);
                }
            }
        }

        public void BulkUpdateForm(List<FormDefine> forms, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (FormDefine form in forms)
                {
                    this.m_FormDesignDao.UpdateFormDefine(form);
                }
            }
            else
            {
                foreach (FormDefine form in forms)
                {
                    this.m_FormRuntimeDao.UpdateFormDefine(form);
                }
            }
        }

        public void BulkUpdateDataLink(List<DataLinkDefine> links, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (DataLinkDefine link in links)
                {
                    this.m_DataLinkDesignDao.UpdateDataLinkDefine(link);
                }
            }
            else
            {
                foreach (DataLinkDefine link in links)
                {
                    this.m_DataLinkRuntimeDao.UpdateDataLinkDefine(link);
                }
            }
        }

        public void BulkUpdateEntityView(List<EntityViewDefine> entityViewDefines, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (EntityViewDefine view in entityViewDefines)
                {
                    this.m_EntityViewDesignDao.UpdateEntityView(view);
                }
            }
            else
            {
                foreach (EntityViewDefine view in entityViewDefines)
                {
                    this.m_EntityViewRuntimeDao.UpdateEntityView(view);
                }
            }
        }

        public void BulkUpdatePrintTemplet(List<PrintTemplet> printTemplets, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (PrintTemplet ptm in printTemplets)
                {
                    this.m_PrintDesignDao.UpdatePrintTemplet(ptm);
                }
            }
            else
            {
                foreach (PrintTemplet ptm in printTemplets)
                {
                    this.m_PrintRuntimeDao.UpdatePrintTemplet(ptm);
                }
            }
        }

        public void BulkUpdateFieldGroup(List<FieldGroup> fieldGroups, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (FieldGroup fieldGroup in fieldGroups)
                {
                    this.m_FieldGroupDesignDao.UpdateFieldGroup(fieldGroup);
                }
            }
            else
            {
                foreach (FieldGroup fieldGroup in fieldGroups)
                {
                    this.m_FieldGroupRuntimeDao.UpdateFieldGroup(fieldGroup);
                }
            }
            // After the groups change, the runtime link table is resynced from design for every
            // server, whichever side was updated. With an empty column list, that pass only
            // deletes stale links and inserts missing ones.
            this.SynchronizeParamTableData(ParamTableType.FieldGroupLink, null);
        }

        public void BulkUpdateFormGroup(List<FormGroup> formGroups, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (FormGroup formGroup in formGroups)
                {
                    this.m_FormGroupDesignDao.UpdateFormGroup(formGroup);
                }
            }
            else
            {
                foreach (FormGroup formGroup in formGroups)
                {
                    this.m_FormGroupRuntimeDao.UpdateFormGroup(formGroup);
                }
            }
            // Performs the same resync for form group links after the form groups are updated.
            this.SynchronizeParamTableData(ParamTableType.FormGroupLink, null);
        }

        /// <summary>
        /// Only the definition rows change here. No physical table is altered.
        /// </summary>
        public void BulkUpdateTable(List<TableDefine> tables, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (TableDefine table in tables)
                {
                    this.m_TableDesignDao.UpdateTableDefine(table);
                }
            }
            else
            {
                foreach (TableDefine table in tables)
                {
                    this.m_TableRuntimDao.UpdateTableDefine(table);
                }
            }
        }

        public void BulkUpdateTableAuth(List<TableAuthorityDefine> tableAuths, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (TableAuthorityDefine tableAuth in tableAuths)
                {
                    this.m_TableAuthDesignDao.UpdateTableAuthDefine(tableAuth);
                }
            }
            else
            {
                foreach (TableAuthorityDefine tableAuth in tableAuths)
                {
                    this.m_TableAuthRuntimeDao.UpdateTableAuthDefine(tableAuth);
                }
            }
        }

        public void BulkUpdatePrintGroup(List<PrintTempletGroup> printGroups, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (PrintTempletGroup printGroup in printGroups)
                {
                    this.m_PrintGroupDesignDao.UpdatePrtTmpGroup(printGroup);
                }
            }
            else
            {
                foreach (PrintTempletGroup printGroup in printGroups)
                {
                    this.m_PrintGroupRuntimeDao.UpdatePrtTmpGroup(printGroup);
                }
            }
        }

        public void BulkUpdateField(List<FieldDefine> fields, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (FieldDefine field in fields)
                {
                    this.m_FieldDesignDao.UpdateField(field);
                }
            }
            else
            {
                foreach (FieldDefine field in fields)
                {
                    this.m_FieldRuntimeDao.UpdateField(field);
                }
            }
        }

        public void BulkUpdateTaskLink(List<TaskLinkDefine> taskLinks, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (TaskLinkDefine link in taskLinks)
                {
                    this.m_TaskLinkDesignDao.UpdateLink(link);
                }
            }
            else
            {
                foreach (TaskLinkDefine link in taskLinks)
                {
                    this.m_TaskLinkRuntimeDao.UpdateLink(link);
                }
            }
        }

        public void BulkUpdateTaskPeriodDuring(List<TaskPeriodDurDefine> durings, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (TaskPeriodDurDefine during in durings)
                {
                    this.m_TaskPeriodDuringDesignDao.UpdateTaskPeriodDurDefine(during);
                }
            }
            else
            {
                foreach (TaskPeriodDurDefine during in durings)
                {
                    this.m_TaskPeriodDuringRuntimeDao.UpdateTaskPeriodDurDefine(during);
                }
            }
        }

        /// <summary>
        /// Formula scripts are updated one at a time, while BulkInsertFormulaScript hands the whole
        /// list to the DAO.
        /// </summary>
        public void BulkUpdateFormulaScript(List<FormulaScriptDefine> formulaScript, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (FormulaScriptDefine item in formulaScript)
                {
                    this.m_FormulaDesignDao.UpdateFormulaScriptDefine(item);
                }
            }
            else
            {
                foreach (FormulaScriptDefine item in formulaScript)
                {
                    this.m_FormulaRuntimeDao.UpdateFormulaScriptDefine(item);
                }
            }
        }
        #endregion

        #region BulkInsert

        /// <summary>
        /// Inserts one item at a time with no duplicate handling, unlike the group, table and field
        /// inserts further down.
        /// </summary>
        public void BulkInsertFormula(List<FormulaDefine> formulas, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (FormulaDefine formula in formulas)
                {
                    this.m_FormulaDesignDao.AddFormula(formula);
                }
            }
            else
            {
                foreach (FormulaDefine formula in formulas)
                {
                    this.m_FormulaRuntimeDao.AddFormula(formula);
                }
            }
        }

        public void BulkInsertFormulaScheme(List<FormulaSchemeDefine> formulaScheme, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (FormulaSchemeDefine item in formulaScheme)
                {
                    this.m_FormulaDesignDao.AddFormulaScheme(item);
                }
            }
            else
            {
                foreach (FormulaSchemeDefine item in formulaScheme)
                {
                    this.m_FormulaRuntimeDao.AddFormulaScheme(item);
                }
            }
        }

        public void BulkInsertTask(List<TaskDefine> tasks, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (TaskDefine task in tasks)
                {
                    this.m_TaskDesignDao.AddTask(task);
                }
            }
            else
            {
                foreach (TaskDefine task in tasks)
                {
                    this.m_TaskRuntimeDao.AddTask(task);
                }
            }
        }

        public void BulkInsertRegion(List<DataRegionDefine> regions, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (DataRegionDefine region in regions)
                {
                    this.m_DataRegionDesignDao.InsertDataRegionDefine(region);
                }
            }
            else
            {
                foreach (DataRegionDefine region in regions)
                {
                    this.m_DataRegionRuntimeDao.InsertDataRegionDefine(region);
                }
            }
        }

        public void BulkInsertForm(List<FormDefine> forms, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (FormDefine form in forms)
                {
                    this.m_FormDesignDao.InsertFormDefine(form);
                }
            }
            else
            {
                foreach (FormDefine form in forms)
                {
                    this.m_FormRuntimeDao.InsertFormDefine(form);
                }
            }
        }

        public void BulkInsertDataLink(List<DataLinkDefine> links, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (DataLinkDefine link in links)
                {
                    this.m_DataLinkDesignDao.InsertDataLinkDefine(link);
                }
            }
            else
            {
                foreach (DataLinkDefine link in links)
                {
                    this.m_DataLinkRuntimeDao.InsertDataLinkDefine(link);
                }
            }
        }

        public void BulkInsertEntityView(List<EntityViewDefine> entityViewDefines, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (EntityViewDefine view in entityViewDefines)
                {
                    this.m_EntityViewDesignDao.InsertEntityView(view);
                }
            }
            else
            {
                foreach (EntityViewDefine view in entityViewDefines)
                {
                    this.m_EntityViewRuntimeDao.InsertEntityView(view);
                }
            }
        }

        public void BulkInsertPrintTemplet(List<PrintTemplet> printTemplets, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (PrintTemplet ptm in printTemplets)
                {
                    this.m_PrintDesignDao.InsertPrintTemplet(ptm);
                }
            }
            else
            {
                foreach (PrintTemplet ptm in printTemplets)
                {
                    this.m_PrintRuntimeDao.InsertPrintTemplet(ptm);
                }
            }
        }

        public void BulkInsertFieldGroup(List<FieldGroup> fieldGroups, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (FieldGroup fieldGroup in fieldGroups)
                {
                    try
                    {
                        this.m_FieldGroupDesignDao.InsertFieldGroup(fieldGroup);
                    }
                    catch (Exception ex)
                    {
                        // Duplicate-key errors are recognised by message as in
                        // CreateAllDesEnumTableToRun, so a group that already exists does not stop
                        // the rest. Any other error on Oracle or MySQL ends the loop.
                        if (!ex.Message.Contains("ORA-00001") && Context.Dao.DatabaseType == DatabaseType.Oracle)
                        {
                            throw;
                        }
                        if (!ex.Message.Contains("Duplicate entry") && Context.Dao.DatabaseType == DatabaseType.MySql)
                        {
                            throw;
                        }
                    }
                }
            }
            else
            {
                foreach (FieldGroup fieldGroup in fieldGroups)
                {
                    try
                    {
                        this.m_FieldGroupRuntimeDao.InsertFieldGroup(fieldGroup);
                    }
                    catch (Exception ex)
                    {
                        if (!ex.Message.Contains("ORA-00001") && Context.Dao.DatabaseType == DatabaseType.Oracle)
                        {
                            throw;
                        }
                        if (!ex.Message.Contains("Duplicate entry") && Context.Dao.DatabaseType == DatabaseType.MySql)
                        {
                            throw;
                        }
                    }
                }
            }
            // The link resync runs after all inserts, including those skipped as duplicates.
            this.SynchronizeParamTableData(ParamTableType.FieldGroupLink, null);
        }

        public void BulkInsertFormGroup(List<FormGroup> formGroups, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (FormGroup formGroup in formGroups)
                {
                    try
                    {
                        this.m_FormGroupDesignDao.InsertFormGroup(formGroup);
                    }
                    catch (Exception ex)
                    {
                        if (!ex.Message.Contains("ORA-00001") && Context.Dao.DatabaseType == DatabaseType.Oracle)
                        {
                            throw;
                        }
                        if (!ex.Message.Contains("Duplicate entry") && Context.Dao.DatabaseType == DatabaseType.MySql)
                        {
                            throw;
                        }
                    }
                }
            }
            else
            {
                foreach (FormGroup formGroup in formGroups)
                {
                    try
                    {
                        this.m_FormGroupRuntimeDao.InsertFormGroup(formGroup);
                    }
                    catch (Exception ex)
                    {
                        if (!ex.Message.Contains("ORA-00001") && Context.Dao.DatabaseType == DatabaseType.Oracle)
                        {
                            throw;
                        }
                        if (!ex.Message.Contains("Duplicate entry") && Context.Dao.DatabaseType == DatabaseType.MySql)
                        {
                            throw;
                        }
                    }
                }
            }
            this.SynchronizeParamTableData(ParamTableType.FormGroupLink, null);
        }

        /// <summary>
        /// Uses the same duplicate-tolerant loop for table definitions. No physical table is
        /// created here.
        /// </summary>
        public void BulkInsertTable(List<TableDefine> tables, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (TableDefine table in tables)
                {
                    try
                    {
                        this.m_TableDesignDao.InsertTableDefine(table);
                    }
                    catch (Exception ex)
                    {
                        if (!ex.Message.Contains("ORA-00001") && Context.Dao.DatabaseType == DatabaseType.Oracle)
                        {
                            throw;
                        }
                        if (!ex.Message.Contains("Duplicate entry") && Context.Dao.DatabaseType == DatabaseType.MySql)
                        {
                            throw;
                        }
                    }
                }
            }
            else
            {
                foreach (TableDefine table in tables)
                {
                    try
                    {
                        this.m_TableRuntimDao.InsertTableDefine(table);
                    }
                    catch (Exception ex)
                    {
                        if (!ex.Message.Contains("ORA-00001") && Context.Dao.DatabaseType == DatabaseType.Oracle)
                        {
                            throw;
                        }
                        if (!ex.Message.Contains("Duplicate entry") && Context.Dao.DatabaseType == DatabaseType.MySql)
                        {
                            throw;
                        }
                    }
                }
            }
        }

        public void BulkInsertTableAuth(List<TableAuthorityDefine> tableAuths, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (TableAuthorityDefine tableAuth in tableAuths)
                {
                    this.m_TableAuthDesignDao.InsertTableAuthDefine(tableAuth);
                }
            }
            else
            {
                foreach (TableAuthorityDefine tableAuth in tableAuths)
                {
                    this.m_TableAuthRuntimeDao.InsertTableAuthDefine(tableAuth);
                }
            }
        }

        public void BulkInsertPrintGroup(List<PrintTempletGroup> printGroups, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (PrintTempletGroup printGroup in printGroups)
                {
                    this.m_PrintGroupDesignDao.InsertPrtTmpGroup(printGroup);
                }
            }
            else
            {
                foreach (PrintTempletGroup printGroup in printGroups)
                {
                    this.m_PrintGroupRuntimeDao.InsertPrtTmpGroup(printGroup);
                }
            }
        }

        /// <summary>
        /// Uses the same duplicate-tolerant loop for field definitions.
        /// </summary>
        public void BulkInsertField(List<FieldDefine> fields, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (FieldDefine field in fields)
                {
                    try
                    {
                        this.m_FieldDesignDao.InsertField(field);
                    }
                    catch (Exception ex)
                    {
                        if (!ex.Message.Contains("ORA-00001") && Context.Dao.DatabaseType == DatabaseType.Oracle)
                        {
                            throw;
                        }
                        if (!ex.Message.Contains("Duplicate entry") && Context.Dao.DatabaseType == DatabaseType.MySql)
                        {
                            throw;
                        }
                    }
                }
            }
            else
            {
                foreach (FieldDefine field in fields)
                {
                    try
                    {
                        this.m_FieldRuntimeDao.InsertField(field);
                    }
                    catch (Exception ex)
                    {
                        if (!ex.Message.Contains("ORA-00001") && Context.Dao.DatabaseType == DatabaseType.Oracle)
                        {
                            throw;
                        }
                        if (!ex.Message.Contains("Duplicate entry") && Context.Dao.DatabaseType == DatabaseType.MySql)
                        {
                            throw;
                        }
                    }
                }
            }
        }

        public void BulkInsertTaskLink(List<TaskLinkDefine> taskLinks, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (TaskLinkDefine link in taskLinks)
                {
                    this.m_TaskLinkDesignDao.InsertLink(link);
                }
            }
            else
            {
                foreach (TaskLinkDefine link in taskLinks)
                {
                    this.m_TaskLinkRuntimeDao.InsertLink(link);
                }
            }
        }

        public void BulkInsertTaskPerionDuring(List<TaskPeriodDurDefine> druings, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (TaskPeriodDurDefine during in druings)
                {
                    this.m_TaskPeriodDuringDesignDao.AddTaskPeriodDurDefine(during);
                }
            }
            else
            {
                foreach (TaskPeriodDurDefine during in druings)
                {
                    this.m_TaskPeriodDuringRuntimeDao.AddTaskPeriodDurDefine(during);
                }
            }
        }

        /// <summary>
        /// The whole list goes to the DAO in one call, on either side.
        /// </summary>
        public void BulkInsertFormulaScript(List<FormulaScriptDefine> formulaScript, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                this.m_FormulaDesignDao.InsertFormulaEcriptDefines(formulaScript);
                return;
            }
            this.m_FormulaRuntimeDao.InsertFormulaEcriptDefines(formulaScript);
        }
        #endregion

        #region BulkDelete

        /// <summary>
        /// Deletes go one item at a time. Formula, scheme, task, period and script deletes hand the
        /// whole object to the DAO, while the others pass an ID.
        /// </summary>
        public void BulkDeleteFormula(List<FormulaDefine> formulas, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (FormulaDefine formula in formulas)
                {
                    this.m_FormulaDesignDao.DelFormula(formula);
                }
            }
            else
            {
                foreach (FormulaDefine formula in formulas)
                {
                    this.m_FormulaRuntimeDao.DelFormula(formula);
                }
            }
        }

        public void BulkDeleteFormulaScheme(List<FormulaSchemeDefine> formulaScheme, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (FormulaSchemeDefine item in formulaScheme)
                {
                    this.m_FormulaDesignDao.DelFormulaScheme(item);
                }
            }
            else
            {
                foreach (FormulaSchemeDefine item in formulaScheme)
                {
                    this.m_FormulaRuntimeDao.DelFormulaScheme(item);
                }
            }
        }

        public void BulkDeleteTask(List<TaskDefine> tasks, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (TaskDefine task in tasks)
                {
                    this.m_TaskDesignDao.DelTask(task);
                }
            }
            else
            {
                foreach (TaskDefine task in tasks)
                {
                    this.m_TaskRuntimeDao.DelTask(task);
                }
            }
        }

        public void BulkDeleteRegion(List<DataRegionDefine> regions, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (DataRegionDefine region in regions)
                {
                    this.m_DataRegionDesignDao.DeleteDataRegionDefine(region.ID);
                }
            }
            else
            {
                foreach (DataRegionDefine region in regions)
                {
                    this.m_DataRegionRuntimeDao.DeleteDataRegionDefine(region.ID);
                }
            }
        }

        public void BulkDeleteForm(List<FormDefine> forms, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (FormDefine form in forms)
                {
                    this.m_FormDesignDao.DeleteFormDefine(form.ID);
                }
            }
            else
            {
                foreach (FormDefine form in forms)
                {
                    this.m_FormRuntimeDao.DeleteFormDefine(form.ID);
                }
            }
        }

        public void BulkDeleteDataLink(List<DataLinkDefine> links, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (DataLinkDefine link in links)
                {
                    this.m_DataLinkDesignDao.DeleteDataLinkDefine(link.ID);
                }
            }
            else
            {
                foreach (DataLinkDefine link in links)
                {
                    this.m_DataLinkRuntimeDao.DeleteDataLinkDefine(link.ID);
                }
            }
        }

        public void BulkDeleteEntityView(List<EntityViewDefine> entityViewDefines, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (EntityViewDefine view in entityViewDefines)
                {
                    this.m_EntityViewDesignDao.DelEntityView(view.ID);
                }
            }
            else
            {
                foreach (EntityViewDefine view in entityViewDefines)
                {
                    this.m_EntityViewRuntimeDao.DelEntityView(view.ID);
                }
            }
        }

        public void BulkDeletePrintTemplet(List<PrintTemplet> printTemplets, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (PrintTemplet ptm in printTemplets)
                {
                    this.m_PrintDesignDao.DeletePrintTempletById(ptm.ID);
                }
            }
            else
            {
                foreach (PrintTemplet ptm in printTemplets)
                {
                    this.m_PrintRuntimeDao.DeletePrintTempletById(ptm.ID);
                }
            }
        }

        public void BulkDeleteFieldGroup(List<FieldGroup> fieldGroups, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (FieldGroup fieldGroup in fieldGroups)
                {
                    this.m_FieldGroupDesignDao.DelFieldGroup(fieldGroup.ID);
                }
            }
            else
            {
                foreach (FieldGroup fieldGroup in fieldGroups)
                {
                    this.m_FieldGroupRuntimeDao.DelFieldGroup(fieldGroup.ID);
                }
            }
            // The group resync removes runtime links whose group and field key pair no longer
            // appears in the design link table.
            this.SynchronizeParamTableData(ParamTableType.FieldGroupLink, null);
        }

        public void BulkDeleteFormGroup(List<FormGroup> formGroups, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (FormGroup formGroup in formGroups)
                {
                    this.m_FormGroupDesignDao.DeleteFormGroup(formGroup.ID);
                }
            }
            else
            {
                foreach (FormGroup formGroup in formGroups)
                {
                    this.m_FormGroupRuntimeDao.DeleteFormGroup(formGroup.ID);
                }
            }
            this.SynchronizeParamTableData(ParamTableType.FormGroupLink, null);
        }

        public void BulkDeleteTable(List<TableDefine> tables, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (TableDefine table in tables)
                {
                    this.m_TableDesignDao.DelTableDefine(table.ID);
                }
            }
            else
            {
                foreach (TableDefine table in tables)
                {
                    this.m_TableRuntimDao.DelTableDefine(table.ID);
                }
            }
        }

        /// <summary>
        /// Table authority rows are keyed by table ID, so each delete passes TableID.
        /// </summary>
        public void BulkDeleteTableAuth(List<TableAuthorityDefine> tableAuths, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (TableAuthorityDefine tableAuth in tableAuths)
                {
                    this.m_TableAuthDesignDao.DelTableAuthDefine(tableAuth.TableID);
                }
            }
            else
            {
                foreach (TableAuthorityDefine tableAuth in tableAuths)
                {
                    this.m_TableAuthRuntimeDao.DelTableAuthDefine(tableAuth.TableID);
                }
            }
        }

        public void BulkDeletePrintGroup(List<PrintTempletGroup> printGroups, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (PrintTempletGroup printGroup in printGroups)
                {
                    this.m_PrintGroupDesignDao.DeletePrtTmpGroupById(printGroup.ID);
                }
            }
            else
            {
                foreach (PrintTempletGroup printGroup in printGroups)
                {
                    this.m_PrintGroupRuntimeDao.DeletePrtTmpGroupById(printGroup.ID);
                }
            }
        }

        public void BulkDeleteField(List<FieldDefine> fields, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (FieldDefine field in fields)
                {
                    this.m_FieldDesignDao.DelField(field.ID);
                }
            }
            else
            {
                foreach (FieldDefine field in fields)
                {
                    this.m_FieldRuntimeDao.DelField(field.ID);
                }
            }
        }

        /// <summary>
        /// Task links expose their key as Id, and each delete passes that value.
        /// </summary>
        public void BulkDeleteTaskLink(List<TaskLinkDefine> taskLinks, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (TaskLinkDefine link in taskLinks)
                {
                    this.m_TaskLinkDesignDao.DeleteLinkById(link.Id);
                }
            }
            else
            {
                foreach (TaskLinkDefine link in taskLinks)
                {
                    this.m_TaskLinkRuntimeDao.DeleteLinkById(link.Id);
                }
            }
        }

        public void BulkDeleteTaskPeriodDuring(List<TaskPeriodDurDefine> durings, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (TaskPeriodDurDefine item in durings)
                {
                    this.m_TaskPeriodDuringDesignDao.DelTaskPeriodDurDefine(item);
                }
            }
            else
            {
                foreach (TaskPeriodDurDefine item in durings)
                {
                    this.m_TaskPeriodDuringRuntimeDao.DelTaskPeriodDurDefine(item);
                }
            }
        }

        public void BulkDeleteFormulaScript(List<FormulaScriptDefine> formulaScript, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                foreach (FormulaScriptDefine item in formulaScript)
                {
                    this.m_FormulaDesignDao.DeleteFormulaScriptDefine(item);
                }
            }
            else
            {
                foreach (FormulaScriptDefine item in formulaScript)
                {
                    this.m_FormulaRuntimeDao.DeleteFormulaScriptDefine(item);
                }
            }
        }

        #endregion

        /// <summary>
        /// Lists source definitions that are missing or changed in the target, like
        /// GetAllTableDefine, optionally narrowed by server codes and by a list of table IDs. Empty
        /// lists mean no filter. A null list throws NullReferenceException when its Count is read.
        /// </summary>
        public List<TableDefine> GetTableData(ParamType srcType, ParamType tarType, List<TableDefine> tables, List<Server> servers)
        {
            bool flagTables = false;
            bool flagServers = false;
            List<TableDefine> ret = new List<TableDefine>();
            StringBuilder sqlBuilder = new StringBuilder();
            if (tables.Count == 0)
            {
                tables = null;
                flagTables = true;
            }
            if (servers.Count == 0)
            {
                servers = null;
                flagServers = true;
            }

            sqlBuilder.Append("select ");
            sqlBuilder.Append(TableDefineDaoHelper.GetSqlStrOfInsert(false, true, "x"));
            sqlBuilder.Append(" from ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.TableDefine, srcType));
            sqlBuilder.Append(" x left join ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.TableDefine, tarType));
            sqlBuilder.Append(" z on x.");
            sqlBuilder.Append("TD_ID");
            sqlBuilder.Append(" = z.");
            sqlBuilder.Append("TD_ID");
            sqlBuilder.Append(" where (");
            sqlBuilder.Append(" x.");
            sqlBuilder.Append("TD_ID");
            sqlBuilder.Append(" = z.");
            sqlBuilder.Append("TD_ID");
            sqlBuilder.Append(" and x.");
            sqlBuilder.Append("UPDATETIME");
            sqlBuilder.Append(" <> z.");
            sqlBuilder.Append("UPDATETIME");
            // The server filter goes inside the parenthesised changed-row test, so it narrows only
            // the rows whose UPDATETIME differs.
            if (servers != null)
            {
                sqlBuilder.Append(" and ");
                bool flag = true;
                sqlBuilder.Append("(");
                foreach (Server item in servers)
                {
                    if (!flag)
                    {
                        sqlBuilder.Append(" or ");
                    }
                    sqlBuilder.Append(" x.");
                    sqlBuilder.Append("SERVERCODE");

                    if (string.IsNullOrEmpty(item.Code.ToString()))
                    {
                        sqlBuilder.Append(" is null");
                    }
                    else
                    {
                        sqlBuilder.Append(" = '");
                        sqlBuilder.Append(EscapeSql(item.Code.ToString()));
                        sqlBuilder.Append("'");
                    }
                    flag = false;
                }
                sqlBuilder.Append(")");
            }
            sqlBuilder.Append(")");
            sqlBuilder.Append(" or z.");
            sqlBuilder.Append("TD_ID");
            sqlBuilder.Append(" is null ");
            // The ID list is placed after the z.TD_ID is null test and uses = any(...), split
            // every 901 IDs into lists joined by or. For example, IDs 4 and 9 append and (x.TD_ID=
            // any(4,9)).
            if (tables != null)
            {
                int s = 0;
                sqlBuilder.Append(" and (x.");
                sqlBuilder.Append("TD_ID");
                sqlBuilder.Append("= any(");
                foreach (TableDefine item in tables)
                {
                    if (s > 900)
                    {
                        sqlBuilder.Length -= 1;
                        sqlBuilder.Append(") or x.");
                        sqlBuilder.Append("TD_ID");
                        sqlBuilder.Append("= any(");
                        s = 0;
                    }
                    sqlBuilder.Append(item.ID);
                    sqlBuilder.Append(",");
                    s++;
                }
                sqlBuilder.Length -= 1;
                sqlBuilder.Append("))");
            }
            IDao dao = Context.Dao;
            using (IDataReader result = dao.ExecuteReader(sqlBuilder.ToString()))
            {
                while (result.Read())
                {
                    TableDefine item = new TableDefine();
                    TableDefineDaoHelper.DataReader2TableDefine(result, ref item);
                    ret.Add(item);
                }
            }
            if (flagTables)
            {
                tables = new List<TableDefine>();
            }
            if (flagServers)
            {
                servers = new List<Server>();
            }
            return ret;
        }

        /// <summary>
        /// Returns the area's table definitions from GetAllTableDefineFromArea: all of them for a
        /// null list, or only those whose code appears in tables. Duplicate codes in tables make
        /// Dictionary.Add throw.
        /// </summary>
        public List<TableDefine> GetTableData(List<TableDefine> tables, DataAreaDefine area)
        {
            List<TableDefine> need = new List<TableDefine>();
            if (tables == null)
            {
                need = this.GetAllTableDefineFromArea(area);
            }
            else
            {
                Dictionary<string, TableDefine> dic = new Dictionary<string, TableDefine>();
                foreach (TableDefine item in tables)
                {
                    dic.Add(item.Code, item);
                }

                List<TableDefine> all = this.GetAllTableDefineFromArea(area);
                foreach (TableDefine item in all)
                {
                    if (dic.ContainsKey(item.Code))
                    {
                        need.Add(item);
                    }
                }
            }
            return need;
        }

        /// <summary>
        /// Lists the keys of rows present in the delType table but missing from the other side, as
        /// strings of column:value pairs. Only DesignTime and RunTime are handled, and other types
        /// return an empty list. For example, FieldGroupLink with delType RunTime gives entries
        /// like FG_ID:3;FD_ID:12 for runtime links absent from design.
        /// </summary>
        public List<string> GetDelIdList(ParamTableType tableType, ParamType delType)
        {
            List<string> ret = new List<string>();
            if (delType != ParamType.DesignTime && delType != ParamType.RunTime)
            {
                return ret;
            }
            string key = "";
            switch (tableType)
            {
                case ParamTableType.DataLinkDefine:
                    key = "dl_id";
                    break;
                case ParamTableType.DataRegionDefine:
                    key = "dr_id";
                    break;
                case ParamTableType.EntityViewDefine:
                    key = "EV_ID";
                    break;
                case ParamTableType.FieldDefine:
                    key = "FD_ID";
                    break;
                case ParamTableType.FieldGroup:
                    key = "FG_ID";
                    break;
                case ParamTableType.FieldGroupLink:
                    // Composite keys embed b. before the second column, so with the leading b. the
                    // select reads b.FG_ID,b.FD_ID. Remove(0, 2) strips that prefix again wherever
                    // a bare name is needed.
                    key = "FG_ID,b.FD_ID";
                    break;
                case ParamTableType.FormDefine:
                    key = "fm_id";
                    break;
                case ParamTableType.FormGroupDefine:
                    key = "fmgp_id";
                    break;
                case ParamTableType.FormGroupLink:
                    key = "gl_groupId,b.gl_formId";
                    break;
                case ParamTableType.FmlDefine:
                    key = "FML_ID";
                    break;
                case ParamTableType.FmlScheme:
                    key = "FS_ID";
                    break;
                case ParamTableType.PrintPTemplet:
                    key = "PT_ID";
                    break;
                case ParamTableType.PrintPGroup:
                    key = "PG_ID";
                    break;
                case ParamTableType.TableAuthDefine:
                    key = "TA_TABLEID";
                    break;
                case ParamTableType.TableDefine:
                    key = "TD_ID";
                    break;
                case ParamTableType.TaskDefine:
                    key = "TSK_ID";
                    break;
                case ParamTableType.TaskLink:
                    key = "TR_ID";
                    break;
                case ParamTableType.TaskPeriodDur:
                    key = "TASK_ID,b.PERIOD_CODE";
                    break;
                case ParamTableType.FrmScriptDefine:
                    key = "FSD_TASKID";
                    break;
                case ParamTableType.FmlVariableDefine:
                    key = "var_id";
                    break;
                case ParamTableType.GridInfo:
                    break;
                case ParamTableType.TabGridCol:
                    break;
                case ParamTableType.TabGridExpand:
                    break;
                case ParamTableType.TabGridHandle:
                    break;
                case ParamTableType.TableRelation:
                    break;
                default:
                    break;
            }
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" select b.");
            sqlBuilder.Append(key);
            sqlBuilder.Append(" from ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(tableType, delType == ParamType.DesignTime ? ParamType.RunTime : ParamType.DesignTime));
            sqlBuilder.Append(" a right join ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(tableType, delType));
            sqlBuilder.Append(" b ");
            sqlBuilder.Append(" on ");
            // For the three composite-key types, the join and the null test name both columns, as
            // in a.TASK_ID = b.TASK_ID and a.PERIOD_CODE = b.PERIOD_CODE. Other types use their
            // single key.
            if (tableType == ParamTableType.FormGroupLink || tableType == ParamTableType.FieldGroupLink || tableType == ParamTableType.TaskPeriodDur)
            {
                string[] keys = key.Split(',');
                sqlBuilder.AppendFormat(" a.{0} = b.{0} ", keys[0]);
                sqlBuilder.Append(" and ");
                sqlBuilder.AppendFormat(" a.{0} = b.{0} ", keys[1].Remove(0, 2));
            }
            else
            {
                sqlBuilder.AppendFormat(" a.{0} = b.{0} ", key);
            }
            sqlBuilder.Append(" where ");
            if (tableType == ParamTableType.FormGroupLink || tableType == ParamTableType.FieldGroupLink || tableType == ParamTableType.TaskPeriodDur)
            {
                string[] keys = key.Split(',');
                sqlBuilder.AppendFormat(" a.{0} is null ", keys[0]);
                sqlBuilder.Append(" and ");
                sqlBuilder.AppendFormat(" a.{0} is null ", keys[1].Remove(0, 2));
            }
            else
            {
                sqlBuilder.AppendFormat(" a.{0} is null ", key);
            }
            IDao dao = Context.Dao;
            using (IDataReader result = dao.ExecuteReader(sqlBuilder.ToString()))
            {
                while (result.Read())
                {
                    // Rows with a null first key are skipped. The first value is read as a
                    // decimal. The second is read as a decimal for the link tables and as a string
                    // for TaskPeriodDur, whose second key is PERIOD_CODE.
                    if (!result.IsDBNull(0))
                    {
                        string item = "";
                        if (key.IndexOf(',') > 0)
                        {
                            item = key.Split(',')[0];
                        }
                        else
                        {
                            item = key;
                        }
                        string all = item + ":" + result.GetDecimal(0).ToString();
                        if (tableType == ParamTableType.FormGroupLink || tableType == ParamTableType.FieldGroupLink)
                        {
                            all += ";" + key.Split(',')[1].Remove(0, 2) + ":" + result.GetDecimal(1);
                        }
                        if (tableType == ParamTableType.TaskPeriodDur)
                        {
                            all += ";" + key.Split(',')[1].Remove(0, 2) + ":" + result.GetString(1);
                        }
                        ret.Add(all);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 以及表是参数表可也是实体表的情况
        /// </summary>
        /// <param name="withPeriod"></param>
        /// <returns></returns>
        public List<TableDefine> GetEnityTable(bool withPeriod, ParamType srcType, ParamType desType)
        {
            // Returns definitions present on both sides with TD_NEED_SYNC equal to 1,
            // TD_TABLE_KIND equal to 2 and TD_USE_DATAAREAS equal to 0, matched by TD_ID. With
            // withPeriod, the srcType period tables whose NeedSynchronize is set are appended.
            // GetTableDefineModified calls it with withPeriod false.
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" select ");
            sqlBuilder.Append(TableDefineDaoHelper.GetSqlStrOfInsert(false, true, "a"));
            sqlBuilder.Append(" from ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.TableDefine, srcType));
            sqlBuilder.Append(" a, ");
            sqlBuilder.Append(ParamTableProvider.GetTableName(ParamTableType.TableDefine, desType));
            sqlBuilder.Append(" b ");
            sqlBuilder.Append(" where ");
            sqlBuilder.AppendFormat(" a.{0} = b.{0} ", "TD_ID");
            sqlBuilder.Append(" and ");
            sqlBuilder.AppendFormat("a.{0} = 1 ", "TD_NEED_SYNC");
            sqlBuilder.Append(" and ");
            sqlBuilder.AppendFormat("a.{0} = 2", "TD_TABLE_KIND");
            sqlBuilder.Append(" and ");
            sqlBuilder.AppendFormat(" a.{0} = 0 ", "TD_USE_DATAAREAS");
            IDao dao = Context.Dao;
            IDaParameter par = dao.CreateParameter("TD_NEED_SYNC", DbType.Int16, 1);
            using (IDataReader result = dao.ExecuteReader(sqlBuilder.ToString(), par))
            {
                List<TableDefine> all = new List<TableDefine>();
                while (result.Read())
                {
                    TableDefine item = new TableDefine();
                    TableDefineDaoHelper.DataReader2TableDefine(result, ref item);
                    all.Add(item);
                }
                if (withPeriod)
                {
                    List<TableDefine> peritem = this.GetPeriodTable(srcType);
                    foreach (TableDefine td in peritem)
                    {
                        if (td.NeedSynchronize)
                        {
                            all.Add(td);
                        }
                    }
                }
                return all;
            }
        }

        /// <summary>
        /// Finds the tables that own at least one PeriodCode field on the given side, keeping only
        /// BizDataTable definitions, each once. For DesignTime both lookups read design DAOs, and
        /// for RunTime both read runtime DAOs. A table whose definition is not found is not
        /// recorded, so it is looked up again for each of its further PeriodCode fields.
        /// </summary>
        public List<TableDefine> GetPeriodTable(ParamType type)
        {
            List<FieldDefine> fields = this.GetFieldsByFieldValueType(FieldValueType.PeriodCode, type);
            Dictionary<int, TableDefine> tables = new Dictionary<int, TableDefine>();
            foreach (FieldDefine field in fields)
            {
                if (!tables.ContainsKey(field.OwnerTableID))
                {
                    TableDefine table = this.GetTableDefine(field.OwnerTableID, type);
                    if (table != null && table.Kind == TableKind.BizDataTable)
                    {
                        tables.Add(field.OwnerTableID, table);
                    }
                }
            }
            return tables.Values.ToList();
        }

        /// <summary>
        /// DesignTime reads the design formula DAO and any other type reads the runtime one. The
        /// three lookups below follow the same rule with their own DAOs.
        /// </summary>
        public List<FormulaDefine> GetFormulaInForm(int schemeID, int formID, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                return this.m_FormulaDesignDao.GetFormulaInForm(schemeID, formID);
            }
            return this.m_FormulaRuntimeDao.GetFormulaInForm(schemeID, formID);
        }

        public FormulaSchemeDefine GetFormulaSchemeByID(int formulaSchemeID, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                return this.m_FormulaDesignDao.GetFormulaSchemeByID(formulaSchemeID);
            }
            return this.m_FormulaRuntimeDao.GetFormulaSchemeByID(formulaSchemeID);
        }

        public PrintTemplet QueryPrintTempletByFromId(int groupId, int formId, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                return this.m_PrintDesignDao.QueryPrintTempletByFromId(groupId, formId);
            }
            return this.m_PrintRuntimeDao.QueryPrintTempletByFromId(groupId, formId);
        }

        public PrintTempletGroup QueryPrtTmpGroupById(int pgId, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                return this.m_PrintGroupDesignDao.QueryPrtTmpGroupById(pgId);
            }
            return this.m_PrintGroupRuntimeDao.QueryPrtTmpGroupById(pgId);
        }

        /// <summary>
        /// 如果存在则更新，不存在则插入
        /// </summary>
        /// <param name="formula"></param>
        /// <param name="type"></param>
        public void InsertOrUpdateFormula(FormulaDefine formula, ParamType type)
        {
            // Chooses between insert and update by first reading the formula by ID on the chosen
            // side. For example, ID 10 absent on the runtime side is added, and if present it is
            // updated in place.
            if (type == ParamType.DesignTime)
            {
                FormulaDefine item = this.m_FormulaDesignDao.GetFormulaByID(formula.ID);
                if (item == null)
                {
                    this.m_FormulaDesignDao.AddFormula(formula);
                }
                else
                {
                    this.m_FormulaDesignDao.UpdateFormula(formula);
                }
            }
            else
            {
                FormulaDefine item = this.m_FormulaRuntimeDao.GetFormulaByID(formula.ID);
                if (item == null)
                {
                    this.m_FormulaRuntimeDao.AddFormula(formula);
                }
                else
                {
                    this.m_FormulaRuntimeDao.UpdateFormula(formula);
                }
            }
        }

        /// <summary>
        /// 如果存在则更新，不存在则插入
        /// </summary>
        /// <param name="formulaScheme"></param>
        /// <param name="type"></param>
        public void InsertOrUpdateFormulaScheme(FormulaSchemeDefine formulaScheme, ParamType type)
        {
            // Performs the same existence check by ID for formula schemes before choosing insert
            // or update.
            if (type == ParamType.DesignTime)
            {
                FormulaSchemeDefine item = this.m_FormulaDesignDao.GetFormulaSchemeByID(formulaScheme.ID);
                if (item == null)
                {
                    this.m_FormulaDesignDao.AddFormulaScheme(formulaScheme);
                }
                else
                {
                    this.m_FormulaDesignDao.UpdateFormulaScheme(formulaScheme);
                }
            }
            else
            {
                FormulaSchemeDefine item = this.m_FormulaRuntimeDao.GetFormulaSchemeByID(formulaScheme.ID);
                if (item == null)
                {
                    this.m_FormulaRuntimeDao.AddFormulaScheme(formulaScheme);
                }
                else
                {
                    this.m_FormulaRuntimeDao.UpdateFormulaScheme(formulaScheme);
                }
            }
        }

        /// <summary>
        /// 如果存在则更新，不存在则插入
        /// </summary>
        /// <param name="pg"></param>
        /// <param name="type"></param>
        public void InsertOrUpdatePrtTmpGroup(PrintTempletGroup pg, ParamType type)
        {
            // Performs the same existence check by ID for print template groups.
            if (type == ParamType.DesignTime)
            {
                PrintTempletGroup item = this.m_PrintGroupDesignDao.QueryPrtTmpGroupById(pg.ID);
                if (item == null)
                {
                    this.m_PrintGroupDesignDao.InsertPrtTmpGroup(pg);
                }
                else
                {
                    this.m_PrintGroupDesignDao.UpdatePrtTmpGroup(pg);
                }
            }
            else
            {
                PrintTempletGroup item = this.m_PrintGroupRuntimeDao.QueryPrtTmpGroupById(pg.ID);
                if (item == null)
                {
                    this.m_PrintGroupRuntimeDao.InsertPrtTmpGroup(pg);
                }
                else
                {
                    this.m_PrintGroupRuntimeDao.UpdatePrtTmpGroup(pg);
                }
            }
        }

        /// <summary>
        /// 如果存在则更新，不存在则插入
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="type"></param>
        public void InsertOrUpdatePrintTemplet(PrintTemplet pt, ParamType type)
        {
            // Performs the same existence check by ID for print templates.
            if (type == ParamType.DesignTime)
            {
                PrintTemplet item = this.m_PrintDesignDao.QueryPrintTempletById(pt.ID);
                if (item == null)
                {
                    this.m_PrintDesignDao.InsertPrintTemplet(pt);
                }
                else
                {
                    this.m_PrintDesignDao.UpdatePrintTemplet(pt);
                }
            }
            else
            {
                PrintTemplet item = this.m_PrintRuntimeDao.QueryPrintTempletById(pt.ID);
                if (item == null)
                {
                    this.m_PrintRuntimeDao.InsertPrintTemplet(pt);
                }
                else
                {
                    this.m_PrintRuntimeDao.UpdatePrintTemplet(pt);
                }
            }
        }

        /// <summary>
        /// With DesignTime the formulas are removed through the design DAO and then through the
        /// runtime DAO, because the runtime call follows unconditionally. Any other type removes
        /// them from the runtime side only.
        /// </summary>
        public void DeleteFormulaDefinesByFormInScheme(int formulaSchemeID, int formId, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                this.m_FormulaDesignDao.DeleteFormulaDefinesByFormInScheme(formulaSchemeID, formId);
            }
            this.m_FormulaRuntimeDao.DeleteFormulaDefinesByFormInScheme(formulaSchemeID, formId);
        }

        /// <summary>
        /// Follows the same pattern: a design-side delete reaches both sides, and other types
        /// delete from the runtime side only.
        /// </summary>
        public void DeleteFormulaScheme(FormulaSchemeDefine formulaScheme, ParamType type)
        {
            if (type == ParamType.DesignTime)
            {
                this.m_FormulaDesignDao.DelFormulaScheme(formulaScheme);
            }
            this.m_FormulaRuntimeDao.DelFormulaScheme(formulaScheme);
        }

        /// <summary>
        /// The four dictionary sync record methods pass straight through to m_DictSyncDao, with no
        /// ParamType routing.
        /// </summary>
        public void AddSyncRecord(DictionarySyncRecord record)
        {
            this.m_DictSyncDao.AddSyncRecord(record);
        }

        public void DeleteSyncedRecord()
        {
            this.m_DictSyncDao.DeleteSyncedRecord();
        }

        public void UpdateRecordSynced(DictionarySyncRecord record)
        {
            this.m_DictSyncDao.UpdateRecordSynced(record);
        }

        public List<DictionarySyncRecord> GetNeedSyncRecord()
        {
            return this.m_DictSyncDao.GetNeedSyncRecord();
        }
    }
}
