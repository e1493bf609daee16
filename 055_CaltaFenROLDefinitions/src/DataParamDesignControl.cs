/*
 * Manages design-time parameter definitions: storage tables, their fields (indicators), field
 * groups, the links between fields and groups, and enumeration dictionary tables whose rows are
 * kept in physical tables named DES_ plus the table code. Public methods check their input and
 * then delegate to the design-mode table, field and group DAOs created in the constructor, with
 * link operations going through the field DAO cast to the link interface. Multi-step changes run
 * inside a try block that passes any exception to Context.MarkException and rethrows it.
 * Enumeration tables are created or reshaped by turning field definitions into FieldItem column
 * maps and asking DboManager to create or rebuild the physical table, and a dictionary sync record
 * is then added. Enumeration rows move in and out as text, with values separated by backticks and
 * rows by newlines.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.Special;
using CaltaFen.ROL.Definitions.Sync;
using ViewDefinitionsManagerFactory = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 参数类定义控制器
    /// </summary>
    class DataParamDesignControl : IDataDefinitionsDesignController
    {
        #region private members
        /// <summary>
        /// 指标定义数据访问层对象
        /// </summary>
        private IFieldDAO m_FieldDAO;
        /// <summary>
        /// 指标分组定义数据访问层对象
        /// </summary>
        private IFieldGroupDAO m_GroupDAO;
        /// <summary>
        /// 指标分组关联关系数据访问层对象
        /// </summary>
        private IFieldGroupLinkDAO m_LinkDAO;
        /// <summary>
        /// 存储表定义数据访问层对象
        /// </summary>
        private ITableDefineDAO m_TableDAO;
        /// <summary>
        /// 实体视图设计期控制器
        /// </summary>
        private IEntityViewDesigntimeController m_EntityViewMgr;
        /// <summary>
        /// 定义同步记录管理对象
        /// </summary>
        private IDataDefinitionSyncManager m_sycnDao;
        #endregion        
        /// <summary>
        /// 构造函数
        /// </summary>
        public DataParamDesignControl()
        {
            // Every DAO is built in design mode, so reads and writes here act on design-time
            // definitions; ParamType.RunTime is used only in GetAllFieldGroupByFieldId.
            m_FieldDAO = new FieldLocalDAO(ParamType.Design);
            m_GroupDAO = new FieldGroupLocalDAO(ParamType.Design);
            // Link operations use the same object as field operations. The cast succeeds only if
            // FieldLocalDAO implements IFieldGroupLinkDAO; otherwise construction fails with
            // InvalidCastException.
            m_LinkDAO = (IFieldGroupLinkDAO)m_FieldDAO;
            m_TableDAO = new TableDefineLocalDAO(ParamType.Design);
            // Entity views, including the default view of each enumeration table, are created,
            // read and updated through this controller.
            m_EntityViewMgr = new EntityViewDesignTimeController();
            // Sync records are added here, keyed by table code, after each change to the structure
            // or data of an enumeration table.
            m_sycnDao = new DefinitionSyncDAO();
        }
        #region 存储表定义控制方法实现

        private IContext Context
        {
            // Read on every access rather than cached, so each call uses the context that is
            // current at that moment. It supplies the DAO and the MarkException hook used by the
            // multi-step methods.
            get { return CaltaFen.Nep.AppUtils.CurrentContext; }
        }

        private DatabaseHelper Helper
        {
            get
            {
                // A new DatabaseHelper is built on every access. Only its ParameterToken is read,
                // in UpdateTableDataForEnum.
                return new DatabaseHelper(Context);   
            }
        }
        /// <summary>
        /// 创建一个空的存储表定义对象
        /// </summary>
        /// <returns>创建的空的存储表定义对象</returns>
        public TableDefine CreateTableDefine()
        {
            TableDefine tableDefine = new TableDefine();
            tableDefine.Kind = TableKind.TableKind_Normal;
            tableDefine.GatherType = TableGatherType.TableGatherType_Normal;
            tableDefine.NeedSynchronize = true;
            // The ID is reserved from the table sequence when the empty object is created, before
            // anything is stored. Each call therefore uses up one sequence value, even if the
            // definition is never inserted.
            tableDefine.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.TABLE);

            return tableDefine;
        }

        /// <summary>
        /// 新增存储表定义
        /// </summary>
        /// <param name="tableDefine">存储表定义</param>
        /// <returns>分配的存储表定义ID</returns>
        public int InsertTableDefine(TableDefine tableDefine)
        {
            // CheckAndComplete runs before the duplicate check, so the check compares whatever
            // code that method leaves on the object. Codes are unique within a task: a table with
            // the same code and TaskId raises DefinitionCheckException, and nothing is written.
            tableDefine.CheckAndComplete();
            TableDefine tableDesign = m_TableDAO.GetTableDefineByCodeInTask(tableDefine.TaskId, tableDefine.Code);
            //检查是否存在相同编码的存储表
            if (tableDesign != null) 
                throw new DefinitionCheckException(string.Format("{0}:{1}", "存储表定义检查错误", "相同编码的存储表已经存在"));

            // Inserting always marks the definition for synchronization, overriding any value the
            // caller set. The result is the ID returned by the table DAO.
            tableDefine.NeedSynchronize = true;
            return m_TableDAO.InsertTableDefine(tableDefine);
        }

        /// <summary>
        /// 修改存储表定义
        /// </summary>
        /// <param name="tableDefine">存储表定义</param>
        public void UpdateTableDefine(TableDefine tableDefine)
        {
            tableDefine.CheckAndComplete();
            TableDefine tableDesign = m_TableDAO.GetTableDefineByCodeInTask(tableDefine.TaskId, tableDefine.Code);
            //检查是否存在相同编码的存储表
            if (tableDesign != null)
            {
                // A table with the same code is accepted only when it is the row being updated;
                // any other ID means the new code would clash within the task.
                if (!tableDesign.ID.Equals(tableDefine.ID))
                    throw new DefinitionCheckException(string.Format("{0}:{1}", "存储表定义检查错误", "相同编码的存储表已经存在"));
            }

            // As with insert, every update marks the table for synchronization.
            tableDefine.NeedSynchronize = true;
            m_TableDAO.UpdateTableDefine(tableDefine);
        }

        /// <summary>
        /// 删除存储表定义
        /// </summary>
        /// <param name="tableId">存储表定义ID</param>
        /// <param name="delFieldDefine">是否根据存储表需要删除字段定义</param>
        public void DeleteTableDefine(int tableId, bool delFieldDefine)
        {
            IDao oDaAccess = Context.Dao;
            try
            {
                //删除指标分组关联
                m_TableDAO.DelTableDefine(tableId);
                // When delFieldDefine is false, only the table definition is removed, and its
                // fields and their group links stay. When it is true, the table's links are
                // removed before its field rows.
                if (delFieldDefine)
                {
                    m_LinkDAO.RemoveAllLinkByTableId(tableId);
                    m_FieldDAO.DelFieldByTable(tableId);
                }
            }
            catch (Exception ex)
            {
                // Any DAO failure goes to Context.MarkException and is then rethrown with a bare
                // throw, which keeps the original stack trace for the caller.
                Context.MarkException(ex);
                throw;
            }
        }

        /// <summary>
        /// 删除任务下的全部存储表定义
        /// </summary>
        /// <param name="taskId">任务ID</param>
        public void DeleteTableDefineByTask(int taskId)
        {
            // The public overload always passes true, so the fields of the task and their links
            // are deleted too.
            DeleteTableDefineByTask(taskId, true);
        }

        /// <summary>
        /// 删除任务下的全部存储表定义
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="delFieldDefine">是否根据存储表需要删除字段定义</param>
        private void DeleteTableDefineByTask(int taskId, bool delFieldDefine)
        {
            IDao oDaAccess = Context.Dao;
            try
            {
                //删除指标分组关联
                m_TableDAO.DelAllTableDefineByTask(taskId);
                // Same order as DeleteTableDefine, but by task: table definitions first, then, if
                // requested, every link and field of the task.
                if (delFieldDefine)
                {
                    m_LinkDAO.RemoveAllLinkByTaskId(taskId);
                    m_FieldDAO.DelFieldByTask(taskId);
                }
            }
            catch (Exception ex)
            {
                Context.MarkException(ex);
                throw;
            }
        }

        /// <summary>
        /// 根据存储表定义ID查询存储表定义
        /// </summary>
        /// <param name="tableId">存储表定义ID</param>
        /// <returns>存储表定义对象,如果存储表不存在则为NULL</returns>
        public TableDefine QueryTableDefine(int tableId)
        {
            return m_TableDAO.GetTableDefine(tableId);
        }

        /// <summary>
        /// 根据存储表定义编码查询存储表定义
        /// </summary>
        /// <param name="tableCode">存储表定义编码</param>
        /// <param name="taskId">任务ID</param>
        /// <returns>存储表定义对象</returns>
        public TableDefine QueryTableDefineByCodeInTask(int taskId, string tableCode)
        {
            // The code is upper-cased before the lookup, so callers may pass any case; a null
            // tableCode throws NullReferenceException from ToUpper.
            return m_TableDAO.GetTableDefineByCodeInTask(taskId, tableCode.ToUpper());
        }

        /// <summary>
        /// 根据存储表的编码查询存储表
        /// </summary>
        /// <param name="tableCode">存储表定义编码</param>
        /// <returns>存储表定义对象</returns>
        public TableDefine QueryTableDefinesByCode(string tableCode)
        {
            // Also upper-cases the code, but searches across all tasks and returns a single
            // definition.
            return m_TableDAO.GetTableDefinesByCode(tableCode.ToUpper());
        }

        /// <summary>
        /// 根据存储表的分组查询存储表
        /// </summary>
        /// <param name="groupId">存储表的分组id</param>
        /// <returns>存储表定义对象集合</returns>
        public List<TableDefine> QueryTableDefineByGroupId(int groupId)
        {
            // Pure delegation to the table DAO; the list comes back as the DAO builds it, with no
            // filtering here.
            return m_TableDAO.QueryTableDefineByGroupId(groupId);
        }

        /// <summary>
        /// 根据任务ID查询存储表定义集合
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>存储表定义集合</returns>
        public List<TableDefine> QueryAllTableDefineByTask(int taskId)
        {
            return m_TableDAO.GetAllTableDefine(taskId);
        }

        /// <summary>
        /// 根据公式ID查询存储表定义集合
        /// </summary>
        /// <param name="formId">公式ID</param>
        /// <returns>存储表定义集合</returns>
        public List<TableDefine> QueryTableDefineByForm(int formId)
        {
            return m_TableDAO.GetTableDefinesByForm(formId);
        }

        /// <summary>
        /// 获取全部存储表定义集合
        /// </summary>
        /// <returns>存储表定义集合</returns>
        public List<TableDefine> GetAllTableDefine()
        {
            return m_TableDAO.GetAllTableDefines();
        }

        /// <summary>
        /// 检查存储表定义
        /// </summary>
        /// <param name="tableDefine">存储表定义对象</param>
        public void CheckTableDefine(TableDefine tableDefine)
        {
            // The checks run in order and stop at the first failure. An owner group must be set (0
            // counts as unset) and must exist, at least one business-key field must be declared,
            // and every declared key field ID must resolve to a stored field.
            if (tableDefine.OwnerGroupID == 0)
                throw new DefinitionCheckException(string.Format("{0}:{1}", "存储表定义检查错误", "上级指标分组ID"));

            if (QueryFieldGroup(tableDefine.OwnerGroupID) == null)
                throw new DefinitionCheckException(string.Format("{0}:{1}", "存储表定义检查错误", "上级指标分组id不存在"));

            if (tableDefine.BizKeyFieldCount == 0)
                throw new DefinitionCheckException(string.Format("{0}:{1}", "存储表定义检查错误", "业务主键不能为空"));

            // Example: with BizKeyFieldsID {12, 40} and field 40 missing, field 12 passes and the
            // loop throws on 40.
            if (tableDefine.BizKeyFieldCount > 0)
            {
                foreach (int fieldId in tableDefine.BizKeyFieldsID)
                {
                    FieldDefine fieldDefine = QueryFieldDefine(fieldId);
                    if (fieldDefine == null)
                        throw new DefinitionCheckException(string.Format("{0}:{1}", "存储表定义检查错误", "业务主键字段id不存在"));
                }
            }
        }

        /// <summary>
        /// 插入多个存储表定义
        /// </summary>
        /// <param name="tableDefines">存储表定义数组</param>
        /// <returns>分配的存储表定义ID的集合</returns>
        public List<int> InsertTableDefines(TableDefine[] tableDefines)
        {
            // Each element goes through InsertTableDefine and its checks. The first failure throws
            // out of the loop, and this method does not undo earlier inserts. IDs are returned in
            // array order.
            List<int> IDList = new List<int>();
            for (int i = 0; i < tableDefines.Length; i++)
            {
                IDList.Add(InsertTableDefine(tableDefines[i]));
            }
            return IDList;
        }

        /// <summary>
        /// 修改多个存储表定义
        /// </summary>
        /// <param name="tableDefines">存储表定义数组</param>
        public void UpdateTableDefines(TableDefine[] tableDefines)
        {
            // Updated one by one in array order; a duplicate-code failure stops the loop partway
            // through.
            for (int i = 0; i < tableDefines.Length; i++)
            {
                UpdateTableDefine(tableDefines[i]);
            }
        }

        /// <summary>
        /// 删除多个存储表定义
        /// </summary>
        /// <param name="tableIds">存储表定义ID数组</param>
        /// <param name="delFieldDefine">是否根据存储表需要删除字段定义</param>
        public void DeleteTableDefines(int[] tableIds, bool delFieldDefine)
        {
            // Each ID is deleted on its own with the same delFieldDefine flag, so the batch
            // behaves like repeated single calls.
            for (int i = 0; i < tableIds.Length; i++)
            {
                DeleteTableDefine(tableIds[i], delFieldDefine);
            }
        }

        /// <summary>
        /// 创建多个空的存储表定义
        /// </summary>
        /// <param name="count">空的存储表定义个数</param>
        /// <returns>存储表定义集合</returns>
        public List<TableDefine> CreateTableDefines(int count)
        {
            List<TableDefine> tableDefines = new List<TableDefine>();
            // A count of zero or less returns an empty list. Each created table reserves its own
            // sequence ID.
            for (int i = 0; i < count; i++)
            {
                tableDefines.Add(CreateTableDefine());
            }

            return tableDefines;
        }

        /// <summary>
        /// 根据存储表定义ID数组查询存储表定义集合
        /// </summary>
        /// <param name="tableIds">存储表定义ID数组</param>
        /// <returns>存储表定义集合</returns>
        public List<TableDefine> QueryTableDefines(int[] tableIds)
        {
            // The DAO decides the order and the handling of unknown IDs; nothing is added here.
            return m_TableDAO.GetTableDefines(tableIds);
        }

        /// <summary>
        /// 根据存储表定义数组查询指定类型存储表定义集合
        /// </summary>
        /// <param name="tableIds">存储表定义ID数组</param>
        /// <param name="tableKind">存储表类型</param>
        /// <returns>存储表定义集合</returns>
        public List<TableDefine> QueryTableDefinesByTableKind(int[] tableIds, int tableKind)
        {
            return m_TableDAO.QueryTableDefinesByTableKind(tableIds, tableKind);
        }

        /// <summary>
        /// 获取全部指定类型存储表定义集合
        /// </summary>
        /// <returns>存储表定义集合</returns>
        public List<TableDefine> GetAllTableDefinesByTableKind(int tableKind)
        {
            return m_TableDAO.GetAllTableDefinesByTableKind(tableKind);
        }

        /// <summary>
        /// 根据指标获取存储表集合
        /// </summary>   
        /// <param name="fieldDefine">指标对象</param>
        /// <returns>存储表定义集合</returns>
        public List<TableDefine> GetRefrencedTableByField(FieldDefine fieldDefine)
        {
            return m_TableDAO.GetRefrencedTableByField(fieldDefine);
        }
        #endregion

        #region 指标定义控制方法实现
        /// <summary>
        /// 创建一个空的指标定义对象
        /// </summary>
        /// <returns>创建的空的指标定义对象</returns>
        public FieldDefine CreateFieldDefine()
        {
            FieldDefine fieldDefine = new FieldDefine();
            // A new field defaults to nullable, no decimals, general value and gather types, and
            // marked for sync. Its ID is reserved from the field sequence at once, as with tables.
            fieldDefine.Nullable = true;
            fieldDefine.NeedSynchronize = true;
            fieldDefine.FractionDigits = 0;    //小数位数
            fieldDefine.ValueType = FieldValueType.FieldValueType_General;
            fieldDefine.GatherType = FieldGatherType.FieldGatherType_General;
            fieldDefine.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.FIELD);
            return fieldDefine;
        }

        /// <summary>
        /// 根据存储表创建顺序字段
        /// </summary>
        /// <param name="tableId">存储表Id</param>
        public FieldDefine CreateOrderField(int tableId)
        {
            // Returns null, and creates nothing, when the table does not exist.
            TableDefine tableDefine = m_TableDAO.GetTableDefine(tableId);
            if (tableDefine == null)
                return null;

            //指标定义
            FieldDefine fieldDefine = CreateFieldDefine();
            // The code is the first 15 characters of the table code plus ORDER, upper-cased.
            // Example: table code CustomerRegionTable (19 characters) gives CUSTOMERREGIONTORDER,
            // and a 5-character code ABCDE gives ABCDEORDER.
            fieldDefine.Code = (tableDefine.Code.Substring(0, tableDefine.Code.Length > 15 ? 15 : tableDefine.Code.Length) + "ORDER").ToUpper();
            fieldDefine.Title = "顺序号";
            fieldDefine.Size = 10;
            fieldDefine.Type = FieldType.FieldType_Long;
            fieldDefine.Nullable = false;
            fieldDefine.FixedSize = false;
            fieldDefine.GlobalUnique = false;
            fieldDefine.Temporary = false;
            fieldDefine.IsMoneyMeasure = false;
            fieldDefine.FractionDigits = 0;
            // This value type marks an order-number field; GetFloatCodeFields skips fields of this
            // type when collecting key fields.
            fieldDefine.ValueType = FieldValueType.FieldValueType_GeneralOrderInt;
            fieldDefine.GatherType = FieldGatherType.FieldGatherType_General;
            fieldDefine.ShowFormat = null;
            fieldDefine.DefaultValue = null;
            fieldDefine.Verification = null;
            fieldDefine.Calculation = null;
            fieldDefine.ReferField = 0;
            fieldDefine.OwnerTableID = tableDefine.ID;
            fieldDefine.TableName = tableDefine.Code;
            // The column name equals the generated code, while the table name is the table code as
            // stored, not upper-cased.
            fieldDefine.FieldName = fieldDefine.Code;

            // Inserted straight through the DAO, without InsertFieldDefine's duplicate-code check.
            // The returned ID replaces the sequence ID set by CreateFieldDefine.
            fieldDefine.ID = m_FieldDAO.InsertField(fieldDefine);

            return fieldDefine;
        }

        /// <summary>
        /// 查找指定指标定义参考到的所有存储表定义
        /// </summary>
        /// <param name="fieldDefine">指标对象</param>
        /// <returns>指标定义集合</returns>
        public List<FieldDefine> GetRefrencedFieldByField(FieldDefine fieldDefine)
        {
            return m_FieldDAO.GetReferencedFieldByField(fieldDefine);
        }

        /// <summary>
        /// 新增指标定义
        /// </summary>
        /// <param name="fieldDefine">指标定义</param>
        /// <returns>分配的指标定义ID</returns>
        public int InsertFieldDefine(FieldDefine fieldDefine)
        {
            // Codes are unique within the owning table: a field with the same code in OwnerTableID
            // raises DefinitionCheckException. The code is compared as given, with no upper-casing
            // here.
            fieldDefine.CheckAndComplete();
            FieldDefine fieldDesign = m_FieldDAO.GetFieldByCodeFormTable(fieldDefine.Code, fieldDefine.OwnerTableID);
            //检查是否存在相同编码存储表的指标
            if (fieldDesign != null)
                throw new DefinitionCheckException(string.Format("{0}:{1}", "指标定义检查错误", "相同编码的指标已经存在"));

            // The field is always marked for synchronization before the insert, and the DAO's
            // returned ID is the result.
            fieldDefine.NeedSynchronize = true;
            return m_FieldDAO.InsertField(fieldDefine);
        }

        /// <summary>
        /// 修改指标定义
        /// </summary>
        /// <param name="fieldDefine">指标定义</param>
        public void UpdateFieldDefine(FieldDefine fieldDefine)
        {
            fieldDefine.CheckAndComplete();
            FieldDefine fieldDesign = m_FieldDAO.GetFieldByCodeFormTable(fieldDefine.Code, fieldDefine.OwnerTableID);
            //检查是否存在相同编码的存储表
            if (fieldDesign != null)
            {
                // A stored field with the same code in the table is accepted only if it is this
                // same field.
                if (!fieldDesign.ID.Equals(fieldDefine.ID))
                    throw new DefinitionCheckException(string.Format("{0}:{1}", "指标定义检查错误", "相同编码的指标已经存在"));
            }

            fieldDefine.NeedSynchronize = true;
            m_FieldDAO.UpdateField(fieldDefine);
        }

        /// <summary>
        /// 删除指标定义
        /// </summary>
        /// <param name="fieldId">指标定义ID</param>
        public void DeleteFieldDefine(int fieldId)
        {
            // The one-argument overload keeps group links, so only the field row is deleted.
            DeleteFieldDefine(fieldId, false);
        }

        /// <summary>
        /// 删除指标定义
        /// </summary>
        /// <param name="fieldId">指标定义ID</param>
        /// <param name="delFieldGroupLink">是否删除指标分组关联关系</param>
        public void DeleteFieldDefine(int fieldId, bool delFieldGroupLink)
        {
            IDao oDaAccess = Context.Dao;
            try
            {
                m_FieldDAO.DelField(fieldId);
                // Links are removed after the field row, and only when the flag is set.
                if (delFieldGroupLink)
                {
                    //删除指标分组关联
                    m_LinkDAO.RemoveAllLinkByFieldId(fieldId);
                }
            }
            catch (Exception ex)
            {
                Context.MarkException(ex);
                throw;
            }
        }

        /// <summary>
        /// 根据指标定义ID查询指标定义
        /// </summary>
        /// <param name="fieldId">指标定义ID</param>
        /// <returns>指标定义对象,如果指标不存在则为NULL</returns>
        public FieldDefine QueryFieldDefine(int fieldId)
        {
            return m_FieldDAO.GetFieldById(fieldId);
        }

        /// <summary>
        /// 根据指标定义编码查询指标定义
        /// </summary>
        /// <param name="fieldDefineCode">指标定义编码</param>
        /// <returns>指标定义对象</returns>
        public FieldDefine QueryFieldDefineByCode(string fieldDefineCode)
        {
            // The code is upper-cased. When several tables hold a field with this code, the first
            // in the DAO's order is returned; null is returned when nothing matches.
            List<FieldDefine> fieldDefines = m_FieldDAO.GetFieldByCode(fieldDefineCode.ToUpper());
            if (fieldDefines != null && fieldDefines.Count > 0)
                return fieldDefines[0];
            return null;
        }

        /// <summary>
        /// 根据指标定义编码查询指标定义
        /// </summary>
        /// <param name="fieldDefineCode">指标定义编码</param>
        /// <returns>指标定义对象</returns>
        public ICollection<FieldDefine> QueryFieldDefinesByCode(string fieldDefineCode)
        {
            // Returns every match across tables, exactly as the DAO gives it, which may be empty.
            List<FieldDefine> fieldDefines = m_FieldDAO.GetFieldByCode(fieldDefineCode.ToUpper());
            return fieldDefines;
        }

        /// <summary>
        /// 根据指标名称查询指标对象
        /// </summary>
        /// <param name="fieldDefineTitle">指标名称</param>
        /// <returns>指标定义对象</returns>
        public ICollection<FieldDefine> QueryFieldDefinesByTitle(string fieldDefineTitle)
        {
            // The title is passed through unchanged, unlike the code lookups, which upper-case
            // their input.
            List<FieldDefine> fieldDefines = m_FieldDAO.GetFieldByTitle(fieldDefineTitle);
            return fieldDefines;
        }

        /// <summary>
        /// 根据指标编码和所属表ID查询指标定义
        /// </summary>
        /// <param name="fieldDefineCode">指标定义编码</param>
        /// <param name="tableId">存储表ID</param>
        /// <returns>指标定义对象</returns>
        public FieldDefine QueryFieldDefineByCodeInTable(string fieldDefineCode, int tableId)
        {
            // Upper-cases the code and restricts the lookup to one table, the same pairing that
            // the insert and update checks use.
            return m_FieldDAO.GetFieldByCodeFormTable(fieldDefineCode.ToUpper(), tableId);
        }

        /// <summary>
        /// 查找指定存储表中的全部指标
        /// </summary>
        /// <param name="tableId">存储表ID</param>
        /// <returns>指标定义集合</returns>
        public List<FieldDefine> GetAllFieldsInTable(int tableId)
        {
            return m_FieldDAO.GetFieldByTable(tableId);
        }

        /// <summary>
        /// 查找指定存储表中的指定数据类型的全部指标
        /// </summary>
        /// <param name="tableId">存储表ID</param>
        /// <param name="fieldType">数据类型</param>
        /// <returns>指标定义集合</returns>
        public List<FieldDefine> GetAllFieldsInTableByFieldType(int tableId, int fieldType)
        {
            return m_FieldDAO.GetAllFieldsInTableByFieldType(tableId, fieldType); 
        }

        /// <summary>
        /// 查找指定公式中的全部指标
        /// </summary>
        /// <param name="formId">公式ID</param>
        /// <returns>指标定义集合</returns>
        public List<FieldDefine> GetAllFieldsInForm(int formId)
        {
            return m_FieldDAO.GetFieldsByForm(formId);
        }
        /// <summary>
        /// 检查指标定义属性.
        /// </summary>
        /// <param name="fieldDefine">指标定义属性.</param>
        private void CheckFieldDefine(FieldDefine fieldDefine)
        {
            //检查引用指标信息
            if (fieldDefine.ReferField != 0)
            {
                // Runs only when ReferField is non-zero. The referenced field must exist, must be
                // globally unique, and must share Type, Size and FractionDigits with this field;
                // any mismatch raises DefinitionCheckException.
                FieldDefine refField = m_FieldDAO.GetFieldById(fieldDefine.ReferField);
                if (refField == null)
                    throw new DefinitionCheckException(string.Format("{0}:{1}", "指标定义检查错误", "指标引用id不存在"));
                if (!refField.GlobalUnique)
                    throw new DefinitionCheckException(string.Format("{0}:{1}", "指标定义检查错误", "引用的指标全局唯一"));
                if (refField.Type != fieldDefine.Type
                    || refField.Size != fieldDefine.Size
                    || refField.FractionDigits != fieldDefine.FractionDigits)
                    throw new DefinitionCheckException(string.Format("{0}:{1}", "指标定义检查错误", "引用的指标数据类型信息与当前指标不符"));
            }
        }

        /// <summary>
        /// 根据指标的值类型查找指标集合
        /// </summary>   
        /// <param name="valueType">指标的值类型</param>
        /// <returns>指标定义集合</returns>
        public List<FieldDefine> GetFieldsByFieldValueType(FieldValueType valueType)
        {
            return m_FieldDAO.GetFieldsByFieldValueType(valueType);        
        }

        /// <summary>
        /// 插入多个指标定义
        /// </summary>
        /// <param name="fieldDefines">指标定义数组</param>
        /// <returns>分配的指标定义ID的集合</returns>
        public List<int> InsertFieldDefines(FieldDefine[] fieldDefines)
        {
            List<int> IDList = new List<int>();
            for (int i = 0; i < fieldDefines.Length; i++)
            {
                FieldDefine fieldDefine = fieldDefines[i];
                // FixProperties runs on each element before the normal insert path with its
                // duplicate-code check.
                fieldDefine.FixProperties();
                IDList.Add(InsertFieldDefine(fieldDefine));
            }
            return IDList;
        }

        /// <summary>
        ///  修改多个指标定义
        /// </summary>
        /// <param name="fieldDefines">指标定义数组</param>
        public void UpdateFieldDefines(FieldDefine[] fieldDefines)
        {
            for (int i = 0; i < fieldDefines.Length; i++)
            {
                FieldDefine fieldDefine = fieldDefines[i];
                // Each element gets the same FixProperties step before the single-update path.
                fieldDefine.FixProperties();
                UpdateFieldDefine(fieldDefine);
            }
        }

        /// <summary>
        /// 删除多个指标定义
        /// </summary>
        /// <param name="fieldIds">指标定义ID数组</param>
        public void DeleteFieldDefines(int[] fieldIds)
        {
            for (int i = 0; i < fieldIds.Length; i++)
            {
                // Calls the overload that keeps group links, so the links of deleted fields are
                // left in place.
                DeleteFieldDefine(fieldIds[i]);
            }
        }

        /// <summary>
        /// 创建多个空的指标定义
        /// </summary>
        /// <param name="count">空的指标定义个数</param>
        /// <returns>指标定义集合</returns>
        public List<FieldDefine> CreateFieldDefines(int count)
        {
            List<FieldDefine> fieldDefines = new List<FieldDefine>();
            // Each created field reserves its own ID from the field sequence; a count of zero or
            // less gives an empty list.
            for (int i = 0; i < count; i++)
            {
                fieldDefines.Add(CreateFieldDefine());
            }

            return fieldDefines;
        }

        /// <summary>
        /// 根据指标定义ID数组查询指标定义集合
        /// </summary>
        /// <param name="fieldIds">指标定义ID数组</param>
        /// <returns>指标定义集合</returns>
        public List<FieldDefine> QueryFieldDefines(int[] fieldIds)
        {
            return m_FieldDAO.GetFieldByIds(fieldIds);
        }

        /// <summary>
        /// 根据存储表定义ID数组查询指标定义集合
        /// </summary>
        /// <param name="tableIds">存储表定义ID数组</param>
        /// <returns>指标定义集合</returns>
        public List<FieldDefine> QueryFieldDefinesByTables(int[] tableIds)
        {
            return m_FieldDAO.GetFieldByTables(tableIds);
        }

        /// <summary>
        /// 根据存储表定义ID查询数据过滤指标
        /// </summary>
        /// <param name="tableId">存储表定义ID</param>
        /// <returns>指标定义</returns>
        public FieldDefine GetFilterUserDataFieldInDictionaryTable(int tableId)
        {
            // The result stays null unless the table exists, is an enumeration table, has fields,
            // and one of those fields has exactly the code UNITID. The comparison is
            // case-sensitive, and the first match is returned.
            FieldDefine fieldDefine = null;

            TableDefine tableDefine = QueryTableDefine(tableId);
            if (tableDefine == null 
                || tableDefine.Kind != TableKind.TableKind_Enum)
                return fieldDefine;
            
            List<FieldDefine> fieldDefines = GetAllFieldsInTable(tableId);
            if (fieldDefines == null || fieldDefines.Count == 0)
                return fieldDefine;

            foreach (FieldDefine fieldDef in fieldDefines)
            {
                if (fieldDef.Code == "UNITID")
                {
                    return fieldDef;
                }
            }
            return fieldDefine;
        }

        /// <summary>
        /// 复制指标定义到指定的指标分组
        /// </summary>
        /// <param name="fieldId">指标定义ID</param>
        /// <param name="groupId">指标分组ID</param>
        /// <param name="newCode">新的指标定义编码</param>
        /// <returns>成功返回True，否则返回False</returns>
        public bool CopyFieldToOtherGroup(int fieldId, int groupId, string newCode)
        {
            // If the source field is not found, no copy is made, but the method still returns
            // true.
            FieldDefine fieldDefine = m_FieldDAO.GetFieldById(fieldId);
            if (fieldDefine != null)
            {
                FieldDefine newField = new FieldDefine();
                newField.CopyFrom(fieldDefine);
                // The copy's ID is cleared so the new field is inserted as a new row.
                newField.ID = 0;
                // The new code is used as given; InsertField is called directly, so there is no
                // duplicate-code check within the table.
                newField.Code = newCode;
                IDao oDaAccess = Context.Dao;
                try
                {
                    newField.ID = m_FieldDAO.InsertField(newField);
                    // The new row's ID from InsertField is linked to the target group; the source
                    // field's own group links are not copied.
                    m_LinkDAO.AddFieldToGroup(newField.ID, groupId);
                }
                catch (Exception ex)
                {
                    Context.MarkException(ex);
                    throw;
                }
            }

            return true;
        }

        /// <summary>
        /// 移动指标定义到指定的指标分组
        /// </summary>
        /// <param name="fieldId">指标定义ID</param>
        /// <param name="srcGroupId">原指标分组ID</param>
        /// <param name="targetGroupId">目标指标分组ID</param>
        /// <returns>成功返回True，否则返回False</returns>
        public bool MoveFieldToOtherGroup(int fieldId, int srcGroupId, int targetGroupId)
        {
            IDao oDaAccess = Context.Dao;
            try
            {
                // The old link is removed before the new one is added. If adding fails, the
                // exception goes through MarkException and is rethrown after the removal has
                // already run.
                m_LinkDAO.RemoveFieldFromGroup(fieldId, srcGroupId);
                m_LinkDAO.AddFieldToGroup(fieldId, targetGroupId);
            }
            catch (Exception ex)
            {
                Context.MarkException(ex);
                throw;
            }

            return true;
        }

        /// <summary>
        /// 复制指标定义集合到指定的指标分组
        /// </summary>
        /// <param name="srcGroupId">原指标分组ID</param>
        /// <param name="targetGroupId">目标指标分组ID</param>
        /// <param name="newCodePre">新的指标定义编码前缀</param>
        /// <returns>成功返回True，否则返回False</returns>
        public bool CopyFieldsToOtherGroup(int srcGroupId, int targetGroupId, string newCodePre)
        {
            // Every field in the source group is copied: each fetched object gets the prefix added
            // in front of its code and its ID reset to 0, is inserted as a new row, and the new ID
            // is linked to the target group. Example: prefix N_ and code AMT give N_AMT. Only
            // in-memory objects are changed, so the stored source fields stay as they were.
            List<FieldDefine> fieldDefines = m_LinkDAO.GetAllFieldsByGroup(srcGroupId);
            if (fieldDefines != null && fieldDefines.Count > 0)
            {
                foreach (FieldDefine fieldDefine in fieldDefines)
                {
                    fieldDefine.Code = newCodePre + fieldDefine.Code;
                    fieldDefine.ID = 0;
                    fieldDefine.ID = m_FieldDAO.InsertField(fieldDefine);
                    m_LinkDAO.AddFieldToGroup(fieldDefine.ID, targetGroupId);
                }
            }

            return true;
        }

        /// <summary>
        /// 移动指标定义集合到指定的指标分组
        /// </summary>
        /// <param name="srcGroupId">原指标分组ID</param>
        /// <param name="targetGroupId">目标指标分组ID</param>
        /// <returns>成功返回True，否则返回False</returns>
        public bool MoveFieldsToOtherGroup(int srcGroupId, int targetGroupId)
        {
            // Each field is unlinked from the source group and linked to the target, and the field
            // rows are not touched. An empty source group returns true without doing anything.
            List<FieldDefine> fieldDefines = m_LinkDAO.GetAllFieldsByGroup(srcGroupId);
            if (fieldDefines != null && fieldDefines.Count > 0)
            {
                foreach (FieldDefine fieldDefine in fieldDefines)
                {
                    m_LinkDAO.RemoveFieldFromGroup(fieldDefine.ID, srcGroupId);
                    m_LinkDAO.AddFieldToGroup(fieldDefine.ID, targetGroupId);
                }
            }

            return true;
        }
        #endregion

        #region 指标分组定义控制方法实现
        /// <summary>
        /// 创建一个空的指标分组定义对象
        /// </summary>
        /// <returns>创建的空的指标分组定义对象</returns>
        public FieldGroup CreateFieldGroup()
        {
            FieldGroup fieldGroup = new FieldGroup();
            // Group IDs come from their own sequence and are cast to int.
            fieldGroup.ID = (int)ParamTableProvider.GetSeqValueForNext(ParamTableType.FIELDGROUP);

            return fieldGroup;
        }

        /// <summary>
        /// 新增指标分组定义
        /// </summary>
        /// <param name="fieldGroup">指标分组定义</param>
        /// <returns>分配的指标分组定义ID</returns>
        public int InsertFieldGroup(FieldGroup fieldGroup)
        {
            // Only CheckAndComplete runs before the DAO call; nothing here checks duplicates or
            // marks the group for synchronization.
            fieldGroup.CheckAndComplete();
            return m_GroupDAO.InsertFieldGroup(fieldGroup);
        }

        /// <summary>
        /// 修改指标分组定义
        /// </summary>
        /// <param name="fieldGroup">指标分组定义</param>
        public void UpdateFieldGroup(FieldGroup fieldGroup)
        {
            fieldGroup.CheckAndComplete();
            m_GroupDAO.UpdateFieldGroup(fieldGroup);
        }

        /// <summary>
        /// 删除指标分组定义
        /// </summary>
        /// <param name="fieldGroupId">指标分组定义ID</param>
        /// <param name="delFieldDefine">是否物理删除指标定义</param>
        public void DeleteFieldGroup(int fieldGroupId, bool delFieldDefine)
        {
            // Deletion is refused with DefinitionDeleteException while any direct child group
            // exists, so a tree must be removed from the leaves up.
            List<FieldGroup> fieldGroups = GetChildFieldGroups(fieldGroupId);
            if (fieldGroups != null && fieldGroups.Count > 0)
            {
                throw new DefinitionDeleteException("存在子分组时不允许删除");
            }
            IDao oDaAccess = Context.Dao;
            try
            {
                m_GroupDAO.DelFieldGroup(fieldGroupId);
                // With delFieldDefine, fields are deleted by group and the links removed with the
                // forcing variant. Without it, only this group's links are removed and the fields
                // stay.
                if (delFieldDefine)
                {
                    m_FieldDAO.DelFieldByGroup(fieldGroupId);
                    m_LinkDAO.ForceRemoveAllLinkByGroupId(fieldGroupId);
                }
                else
                {
                    m_LinkDAO.RemoveAllLinkByGroupId(fieldGroupId);
                }
            }
            catch (Exception ex)
            {
                Context.MarkException(ex);
                throw;
            }
        }

        /// <summary>
        /// 删除任务下的全部指标分组定义
        /// </summary>
        /// <param name="taskId">任务ID</param>
        public void DeleteFieldGroupByTask(int taskId)
        {
            // The public overload keeps fields and removes only the task's group definitions.
            DeleteFieldGroupByTaskId(taskId, false);
        }

        /// <summary>
        /// 根据任务ID删除任务下的全部指标分组关系
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="delFieldDefine">是否物理删除指标定义</param>
        public void DeleteFieldGroupByTaskId(int taskId, bool delFieldDefine)
        {
            IDao oDaAccess = Context.Dao;
            try
            {
                // With delFieldDefine the order is links, then groups, then fields; without it
                // only the groups are removed and the links stay.
                if (delFieldDefine)
                {
                    m_LinkDAO.RemoveAllLinkByTaskId(taskId);
                }
                m_GroupDAO.DelFieldGroupByTask(taskId);
                if (delFieldDefine)
                {
                    m_FieldDAO.DelFieldByTask(taskId);
                }
            }
            catch (Exception ex)
            {
                Context.MarkException(ex);
                throw;
            }
        }

        /// <summary>
        /// 根据指标分组定义ID查询指标分组定义
        /// </summary>
        /// <param name="fieldGroupId">指标分组定义ID</param>
        /// <returns>指标分组定义对象,如果指标分组不存在则为NULL</returns>
        public FieldGroup QueryFieldGroup(int fieldGroupId)
        {
            return m_GroupDAO.GetFieldGroup(fieldGroupId);
        }

        /// <summary>
        /// 根据指标分组定义名称查询指标分组定义集台
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="fieldGroupTitle">指标分组定义名称</param>
        /// <returns>指标分组定义对象集合</returns>
        public List<FieldGroup> QueryFieldGroupByTitleInTask(int taskId, string fieldGroupTitle)
        {
            // A null or empty title returns a new empty list without a query.
            if (string.IsNullOrEmpty(fieldGroupTitle))
            {
                return new List<FieldGroup>();
            }

            return m_GroupDAO.GetFieldGroupsByTitle(fieldGroupTitle);
        }

        /// <summary>
        /// 查询任务下的全部指标根分组集合
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>指标分组集合</returns>
        public List<FieldGroup> QueryAllRootFieldGroupsInTask(int taskId)
        {
            return m_GroupDAO.GetAllRootFieldGroupByTask(taskId);
        }


        /// <summary>
        /// 查询全部指标根分组集合
        /// </summary>        
        /// <returns>指标分组集合</returns>
        public List<FieldGroup> QueryAllRootFieldGroups()
        {
            return m_GroupDAO.GetAllRootFieldGroup();
        }

        /// <summary>
        /// 查询指标分组定义的所有直接子分组
        /// </summary>
        /// <param name="fieldGroupId">指标分组定义ID</param>
        /// <returns>指标分组定义集合,如果没有子分组则返回空集合</returns>
        public List<FieldGroup> GetChildFieldGroups(int fieldGroupId)
        {
            // DeleteFieldGroup uses this to refuse deletion of groups that have children.
            return m_GroupDAO.GetChildGroup(fieldGroupId);
        }
        /// <summary>
        /// 查询全部指标分组
        /// </summary>        
        /// <returns>指标分组集合</returns>
        public List<FieldGroup> GetAllFieldGroups()
        {
            return m_GroupDAO.GetAllFieldGroups();
        }

        /// <summary>
        /// 查询可以浮动编码的指标
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="tableId">存储表ID</param>
        /// <returns>可浮动编码的指标集合</returns>
        public List<FieldDefine> GetFloatCodeFields(int taskId, int tableId)
        {
            // Loads the task to learn its master entities, and the table to read its business-key
            // field IDs.
            TaskDefine task = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().QueryTaskDefine(taskId);
            TableDefine table = QueryTableDefine(tableId);
            var fieldDefines = new List<FieldDefine>();

            // A table with no business-key fields has no candidates.
            if(table.BizKeyFieldCount < 1)
                return fieldDefines;
            //请求的表是实体的表吗,是就过滤其中的包含的字段
            var tables = new Dictionary<int, int>();
            // The dictionary serves only as a set of the table IDs behind the task's master
            // entities. The ContainsKey guard avoids a duplicate-key exception when two entities
            // share a table.
            foreach (var entityId in task.MasterEntitiesID)
            {
                EntityViewDefine entity = DataDefinitionsManagerFactory.NewInstance().GetEntityViewDesignTimeController().QueryEntityView(entityId);
                if(!tables.ContainsKey(entity.TableID))
                    tables.Add(entity.TableID, entity.TableID);
            }
            // A table that backs one of the task's entities yields no float-code fields at all.
            if(tables.ContainsKey(table.ID))
                return fieldDefines;
            foreach (var fieldId in table.BizKeyFieldsID)
            {
                FieldDefine fieldDefine = QueryFieldDefine(fieldId);
                // Key fields that are not found, and order-number fields, are skipped.
                if(fieldDefine == null || fieldDefine.ValueType == FieldValueType.FieldValueType_GeneralOrderInt)
                    continue;
                //是引用的指标吗,是就看引用的是任务下的表吗,是的过滤掉
                if(fieldDefine.ReferField > 0)
                {
                    // A key that refers to another field is dropped when the referenced field is
                    // not found or belongs to an entity table of the task. Example: if key field 7
                    // refers to field 3 in an entity table, field 7 is skipped, while a key with
                    // ReferField 0 is kept.
                    var refField = QueryFieldDefine(fieldDefine.ReferField);
                    if(refField == null || tables.ContainsKey(refField.OwnerTableID))
                        continue;
                }
                fieldDefines.Add(fieldDefine);
            }
            return fieldDefines;            
        }


        private void CheckFieldGroup(FieldGroup fieldGroup)
        {
            //检查循环引用
            CheckRoundRefer(fieldGroup);
        }

        private void CheckRoundRefer(FieldGroup fieldGroup)
        {
            // A group with ParentID 0 is a root and cannot be part of a loop, so nothing is
            // walked.
            if (fieldGroup.ParentID == 0)
                return;
            // Walks upward from the group itself, recording each visited ID; meeting an ID twice
            // means the parent chain loops. The starting group is the in-memory object, so an
            // unsaved ParentID is checked against the stored chain above it. Example: group 5 with
            // parent 8, whose stored parent is 5, visits 5, 8, then 5 again and throws. The walk
            // ends when the parent lookup returns null.
            Dictionary<int, int> grps = new Dictionary<int, int>();
            FieldGroup parentGroup = fieldGroup;
            int tempInt;
            do
            {
                if (grps.TryGetValue(parentGroup.ID, out tempInt))
                {
                    throw new DefinitionCheckException(string.Format("{0}:{1}", "指标分组检查错误", "存在环链"));
                }

                grps.Add(parentGroup.ID, parentGroup.ID);

                parentGroup = m_GroupDAO.GetFieldGroup(parentGroup.ParentID);
            } while (parentGroup != null);
        }

        #endregion

        #region 指标-分组关联关系控制方法实现
        /// <summary>
        /// 增加指标到指定的指标分组
        /// </summary>
        /// <param name="fieldId">指标定义ID</param>
        /// <param name="fieldGroupId">指标分组定义ID</param>
        public void AddFieldToGroup(int fieldId, int fieldGroupId)
        {
            // Both link writes and reads in this region go through m_LinkDAO, which is the field
            // DAO object.
            m_LinkDAO.AddFieldToGroup(fieldId, fieldGroupId);
        }

        /// <summary>
        /// 把指标从对应的指标分组中删除
        /// </summary>
        /// <param name="fieldId">指标定义ID</param>
        /// <param name="fieldGroupId">指标分组定义ID</param>
        public void RemoveFieldFromGroup(int fieldId, int fieldGroupId)
        {
            m_LinkDAO.RemoveFieldFromGroup(fieldId, fieldGroupId);
        }

        /// <summary>
        /// 获取指定组的全部指标
        /// </summary>
        /// <param name="fieldGroupId">指标分组定义ID</param>
        /// <returns>返回指标定义集合</returns>
        public List<FieldDefine> GetAllFieldsInGroup(int fieldGroupId)
        {
            return m_LinkDAO.GetAllFieldsByGroup(fieldGroupId);
        }

        /// <summary>
        /// 查询指定指标定义关联的所有指标分组定义
        /// </summary>
        /// <param name="fieldId">指标定义ID</param>
        /// <returns>指标分组定义集合</returns>
        public List<FieldGroup> GetAllFieldGroupByFieldId(int fieldId)
        {
            // Unlike the other lookups in this class, this builds a new run-time-mode group DAO on
            // each call instead of using m_GroupDAO.
            FieldGroupLocalDAO fieldLocalDAO = new FieldGroupLocalDAO(ParamType.RunTime);
            return fieldLocalDAO.GetAllFieldGroupByFieldId(fieldId);
        }
        /// <summary>
        /// 查询指定指标定义关联的所有指标分组定义
        /// </summary>
        /// <param name="fieldCode">指标定义编码</param>
        /// <returns>指标分组定义集合</returns>
        public List<FieldGroup> GetAllFieldGroupByFieldCode(string fieldCode)
        {
            // The code is resolved through QueryFieldDefineByCode (upper-cased, first match), and
            // an empty list is returned when no field has it.
            FieldDefine fieldDef = QueryFieldDefineByCode(fieldCode);
            if (fieldDef == null)
                return new List<FieldGroup>();

            return GetAllFieldGroupByFieldId(fieldDef.ID);
        }
        /// <summary>
        /// 获取全部指标分组关联关系
        /// </summary>
        /// <returns>指标分组关联关系集合</returns>
        public List<GroupDefine> GetAllFieldGroupLink()
        {
            return m_LinkDAO.GetAllFieldGroupLink();
        }
        #endregion

        #region 参数类数字字典自定义表操作
        /// <summary>
        /// 增加存储表扩展字段结构
        /// </summary>
        /// <param name="tableDefineId">存储表定义</param>
        /// <param name="extFieldList">扩展字段列表</param>
        public void AddExtColumnForEnum(int tableDefineId, FieldDefine[] extFieldList)
        {
            // The table must exist before anything else happens. After that, an empty field list
            // returns with no changes.
            CaltaFen.Nep.DA.IDao oDaAccess = Context.Dao;
            try
            {
                TableDefine table = m_TableDAO.GetTableDefine(tableDefineId);
                if (table == null)
                    throw new DefinitionCheckException(string.Format("ID为{0}的存储表不存在", tableDefineId));

                if (extFieldList == null || extFieldList.Length == 0)
                    return;

                //检查当前无则自动添加
                bool bAdd = false;
                // Only fields whose code is not already in the table are inserted, and existing
                // codes are left as they are, so calling again with the same list adds nothing.
                // Each new field is bound to the table and uses its code as its column name.
                foreach (FieldDefine fdDefine in extFieldList)
                {
                    if (m_FieldDAO.GetFieldByCodeFormTable(fdDefine.Code, table.ID) == null)
                    {
                        fdDefine.OwnerTableID = tableDefineId;
                        fdDefine.FieldName = fdDefine.Code;
                        fdDefine.TableName = table.Code;
                        fdDefine.NeedSynchronize = true;
                        m_FieldDAO.InsertField(fdDefine);
                        bAdd = true;
                    }
                }

                // The physical table is rebuilt only when at least one field was added.
                if (bAdd)
                {
                    TableDescribe td = null;
                    // The table describer class is chosen by database type, Oracle or MySQL.
                    if (oDaAccess.DatabaseType == DatabaseType.Oracle)
                    {
                        td = new OracleTableDescribe();
                    }
                    else if (oDaAccess.DatabaseType == DatabaseType.MySql)
                    {
                        td = new CaltaFen.Library.DAO.Table.MysqlTableDescribe();
                    }
                    // The new layout is built from all fields now stored for the table, including
                    // those just inserted.
                    List<FieldDefine> fields = m_FieldDAO.GetFieldByTable(table.ID);

                    //更新本地表结构解析信息
                    td.FielItemList = new Dictionary<string, FieldItem>();
                    foreach (FieldDefine def in fields)
                    {
                        FieldItem field = new FieldItem();
                        field.ColumnDbName = def.Code;
                        field.ColumnName = def.Title;
                        // Every column is described as a string sized by the field's Size, with no
                        // numeric precision or scale.
                        field.DbDataType = DataType.String;
                        field.ColumnSize = def.Size;
                        field.NumericPrecision = 0;
                        field.NumericScale = 0;
                        // A column is a key when its field ID is one of the table's business-key
                        // IDs. Key columns disallow nulls and all other columns allow them.
                        field.IsKey = Array.IndexOf(table.BizKeyFieldsID, def.ID) > -1;
                        field.AllowDBNull = !field.IsKey;
                        td.FielItemList.Add(field.ColumnDbName, field);
                    }

                    // The physical table is DES_ plus the table code, and the primary key name is
                    // derived from that same name.
                    td.PrimaryKeyName = ParamTableProvider.GetParmaryKeyName("DES_" + table.Code);
                    TableDescribe oldTd = null;
                    if(oDaAccess.DatabaseType == DatabaseType.Oracle)
                    {
                        oldTd = new CaltaFen.Library.DAO.OracleTableDescribe();
                    }
                    
                    else if(oDaAccess.DatabaseType == DatabaseType.MySql)
                    {
                        oldTd = new CaltaFen.Library.DAO.Table.MysqlTableDescribe();
                    }
                    
                    // The old describer carries only the table name, so ReconstructTable receives
                    // the full new layout and a name-only old description.
                    oldTd.Name = "DES_" + table.Code;
                    td.Name = oldTd.Name;
                    // Failures of the rebuild are passed on to the caller.
                    try
                    {
                        IAlterTable alterTable = DboManager.GetAlterTableInstance(td.Name);
                        alterTable.ReconstructTable(oDaAccess, td, oldTd);
                    }
                    catch
                    {
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                Context.MarkException(ex);
                throw;
            }
        }

        /// <summary>
        /// 创建任务下某时段的枚举数据的主表和视图定义信息
        /// </summary>
        /// <param name="taskId">任务id</param>
        /// <param name="enumDefineInfo">枚举数据基本描述</param>
        /// <returns>参数类数据定义</returns>
        public TableDefine CreateTaskPeriodEnum(int taskId, EnumDefineInfo enumDefineInfo)
        {
            // Task-scoped variant: taskId is passed through, so the table is stored under that
            // task with no owner group.
            return CreateTableDefineForEnum(taskId, enumDefineInfo);
        }

        /// <summary>
        /// 创建枚举数据的主表和视图定义信息
        /// </summary>
        /// <param name="enumDefineInfo">枚举数据基本描述</param>
        /// <returns>参数类数据定义</returns>
        public TableDefine CreateTableDefineForEnum(EnumDefineInfo enumDefineInfo)
        {
            // Task 0 is the global case, where the table goes into the shared dictionary group.
            return CreateTableDefineForEnum(0, enumDefineInfo);
        }

        /// <summary>
        /// 创建枚举数据的主表和视图定义信息
        /// </summary>
        /// <param name="taskId">任务id</param>
        /// <param name="enumDefineInfo">枚举数据基本描述</param>
        /// <returns>参数类数据定义</returns>
        private TableDefine CreateTableDefineForEnum(int taskId, EnumDefineInfo enumDefineInfo)
        {
            IDao oDaAccess = Context.Dao;
            try
            {
                //1.检查用户枚举是否存在
                TableDefine exitTc = m_TableDAO.GetTableDefineByCodeInTask(taskId, enumDefineInfo.Code);
                // Creation is idempotent by code within the task: a table that already has this
                // code is returned unchanged, and none of the later steps run. The code is
                // compared as given.
                if (exitTc != null)
                {
                    return exitTc;
                }

                //2.检查组是否存在
                FieldGroup grp = null;
                List<FieldGroup> grps;
                // Only the global case (taskId 0) looks up the dictionary group by its fixed
                // title, takes the first match, and creates the group if none exists; task-scoped
                // tables get OwnerGroupID 0.
                if (taskId == 0)
                {
                    grps = m_GroupDAO.GetFieldGroupByTitleInTask(taskId, "字典分组");
                    if (grps != null && grps.Count > 0)
                        grp = grps[0];
                }
                if (grp == null && taskId == 0)
                {
                    grp = CreateFieldGroup();
                    grp.Title = "字典分组";
                    grp.Description = grp.Title;
                    // The group is inserted straight through the DAO, with the ID reserved by
                    // CreateFieldGroup.
                    m_GroupDAO.InsertFieldGroup(grp);
                }

                //3.默认创建一个存储表记录
                TableDefine td = CreateTableDefine();
                td.Code = enumDefineInfo.Code;
                td.Title = enumDefineInfo.Title;
                td.GatherType = TableGatherType.TableGatherType_Normal;
                td.Kind = TableKind.TableKind_Enum;
                // Unlike InsertTableDefine, an enumeration table starts with NeedSynchronize
                // false; a dictionary sync record is added at the end instead.
                td.NeedSynchronize = false;
                td.UseDataAreas = false;
                td.OwnerGroupID = taskId == 0 ? grp.ID : 0;
                td.TableName = td.Code;
                td.TaskId = taskId;
                td.DictTreeStruct = enumDefineInfo.CodeStruct;

                //4.默认创建字段定义
                string preCode = td.Code.Substring(0, td.Code.Length > 15 ? 15 : td.Code.Length);
                // Field codes start with the first 15 characters of the table code, in its stored
                // case. Example: code REGION gives REGIONCODE, REGIONTITLE, and for trees also
                // REGIONPCODE, REGIONLV_1, REGIONLV_2 and so on.
                string tableName = td.Code;
                List<FieldDefine> fds = new List<FieldDefine>();
                FieldDefine fdCode = CreateFieldDefine();
                // The CODE field keeps the ID it reserved from the sequence, and that ID becomes
                // the table's only business key.
                td.BizKeyFieldsStr = fdCode.ID.ToString();
                fdCode.Code = preCode + "CODE";
                fdCode.Title = "代码";
                fdCode.Size = enumDefineInfo.CodeLen;
                fdCode.Type = FieldType.FieldType_Text;
                fdCode.Nullable = false;
                fdCode.FixedSize = enumDefineInfo.CodeFixed;
                // CODE is the non-null, globally unique key column; its length and fixed-size flag
                // come from the enumeration description.
                fdCode.GlobalUnique = true;
                fdCode.Temporary = false;
                fdCode.IsMoneyMeasure = false;
                fdCode.FractionDigits = 0;
                // For period dictionaries only the CODE field gets the period-dictionary value
                // type; every field copied from it is reset to general.
                fdCode.ValueType = enumDefineInfo.IsPeriodDict ? FieldValueType.FieldValueType_PeriodDict : FieldValueType.FieldValueType_General;
                fdCode.GatherType = FieldGatherType.FieldGatherType_General;
                fdCode.ShowFormat = null;
                fdCode.DefaultValue = null;
                fdCode.Verification = null;
                fdCode.Calculation = null;
                fdCode.ReferField = 0;
                fdCode.AllowMultSelect = enumDefineInfo.AllowMultSel;
                // AllowNotLeafNodeRefer is the inverse of SelLeafOnly; the other two selection
                // options carry over directly.
                fdCode.AllowNotLeafNodeRefer = !enumDefineInfo.SelLeafOnly;
                fdCode.AllowUndDeineCode = enumDefineInfo.AllowTmpCode;
                fdCode.OwnerTableID = td.ID;
                fdCode.TableName = tableName;
                fdCode.FieldName = fdCode.Code;
                fds.Add(fdCode);
                FieldDefine fdTitle = CreateFieldDefine();
                // TITLE starts as a copy of CODE and so inherits its flags. It then gets its own
                // code and a size of 300, and becomes nullable and not unique.
                fdTitle.CopyFrom(fdCode);
                fdTitle.ID = 0;
                fdTitle.ValueType = FieldValueType.FieldValueType_General;
                fdTitle.Code = preCode + "TITLE";
                fdTitle.Title = "含义";
                fdTitle.Size = 300;
                fdTitle.Nullable = true;
                fdTitle.GlobalUnique = false;
                fdTitle.TableName = tableName;
                fdTitle.FieldName = fdTitle.Code;
                fds.Add(fdTitle);

                // A dependency tree always gets a parent field. A code-rule tree needs a
                // CodeStruct with at least two comma-separated segments. Example: 2,2,3 has three
                // segments and qualifies, while a single 4 does not, so that table stays flat.
                bool bDepTree = enumDefineInfo.TreeType == EnumTreeType.DepTree, bCodeRuleTree = (enumDefineInfo.TreeType == EnumTreeType.CodeRuleTree) && !string.IsNullOrEmpty(enumDefineInfo.CodeStruct);
                if (bCodeRuleTree)
                {
                    bCodeRuleTree = enumDefineInfo.CodeStruct.Split(',').Length > 1;
                }
                FieldDefine fdPCode = null;
                if (bCodeRuleTree || bDepTree)
                {
                    //创建父级节点字段
                    fdPCode = CreateFieldDefine();
                    fdPCode.CopyFrom(fdCode);
                    fdPCode.ID = 0;
                    fdPCode.ValueType = FieldValueType.FieldValueType_General;
                    fdPCode.Code = preCode + "PCODE";
                    fdPCode.Title = "父节点";
                    fdPCode.Nullable = true;
                    fdPCode.GlobalUnique = false;
                    fdPCode.TableName = tableName;
                    fdPCode.FieldName = fdPCode.Code;
                    // PCODE refers to the CODE field. Only for code-rule trees is it calculated
                    // from CODE with GetUpperLevelCode over the code structure and fixed flag; for
                    // dependency trees it has no calculation.
                    fdPCode.ReferField = fdCode.ID;
                    // Example: with CODE field REGIONCODE, structure 2,2,3 and fixed codes, the
                    // formula reads GetUpperLevelCode([REGIONCODE], "2,2,3",true).
                    fdPCode.Calculation = bCodeRuleTree ? string.Format("GetUpperLevelCode([{0}], \"{1}\",{2})", fdCode.Code, enumDefineInfo.CodeStruct, enumDefineInfo.CodeFixed ? "true" : "false") : null;
                    fds.Add(fdPCode);

                    if (!string.IsNullOrEmpty(enumDefineInfo.CodeStruct))
                    {
                        // One level field is made for each segment after the first, numbered from
                        // 1: structure 2,2,3 yields LV_1 and LV_2, each calculated with
                        // GetLevelCode for its level. A dependency tree that has a CodeStruct also
                        // gets these level fields.
                        for (int i = 1; i < enumDefineInfo.CodeStruct.Split(',').Length; i++)
                        {
                            FieldDefine fdLVCode = CreateFieldDefine();
                            fdLVCode.CopyFrom(fdCode);
                            fdLVCode.ID = 0;
                            fdLVCode.ValueType = FieldValueType.FieldValueType_General;
                            fdLVCode.Code = preCode + "LV_" + i;
                            fdLVCode.Title = "级次编码" + i;
                            fdLVCode.Nullable = true;
                            fdLVCode.GlobalUnique = false;
                            fdLVCode.TableName = tableName;
                            fdLVCode.FieldName = fdLVCode.Code;
                            fdLVCode.FixedSize = false;
                            fdLVCode.Calculation = string.Format("GetLevelCode([{0}], \"{1}\", {2}, {3})", fdCode.Code, enumDefineInfo.CodeStruct, i, enumDefineInfo.CodeFixed ? "true" : "false");
                            fds.Add(fdLVCode);
                        }
                    }
                }

                //5.检查存储表物理信息
                if (!oDaAccess.ExistsTable("DES_" + tableName))
                {
                    // The physical DES_ table is created only when it is not already there; an
                    // existing table is kept as it is, even if its columns differ from the new
                    // field list.
                    Dictionary<string, FieldItem> cols = new Dictionary<string, FieldItem>();
                    //添加创建信息
                    foreach (FieldDefine fd in fds)
                    {
                        FieldItem col = new FieldItem();
                        col.ColumnDbName = fd.Code;
                        col.ColumnName = fd.Title;
                        col.DbDataType = DataType.String;
                        col.ColumnSize = fd.Size;
                        col.NumericPrecision = 0;
                        col.NumericScale = 0;
                        // Only the CODE column is the key and non-nullable, and every column is a
                        // string.
                        col.AllowDBNull = fd.Code != fdCode.Code;
                        col.IsKey = fd.Code == fdCode.Code;
                        cols.Add(col.ColumnDbName, col);
                    }
                    //创建表
                    CaltaFen.Library.DAO.DboManager.CreateTable("DES_" + tableName, cols);
                    //添加约束
                    TableDescribe tableDescribe = new TableDescribe();
                    tableDescribe.Name = "DES_" + tableName;
                    // Key column names are joined with commas and the trailing comma is trimmed;
                    // with CODE as the only key this is just that column name.
                    string filedStr = "";
                    foreach (KeyValuePair<string, FieldItem> item in cols)
                    {
                        if (item.Value.IsKey)
                        {
                            filedStr += item.Value.ColumnDbName + ",";
                        }
                    }
                    if (!string.IsNullOrEmpty(filedStr))
                    {
                        DboManager.AddConstraint(ParamTableProvider.GetParmaryKeyName("DES_" + tableName), ConstraintType.P, tableDescribe, filedStr.TrimEnd(','));
                    }
                }

                //6.插入定义信息
                m_TableDAO.InsertTableDefine(td);
                // Definitions are stored after the physical table exists. The table and its fields
                // are inserted straight through the DAOs, without the duplicate checks of the
                // public insert methods.
                foreach (FieldDefine fd in fds)
                {
                    m_FieldDAO.InsertField(fd);
                }

                //7.创建默认视图
                EntityViewDefine entity = m_EntityViewMgr.CreateEntityView();
                // For either tree type, the default view's parent pointer is set to PCODE, and
                // TITLE is used as the caption.
                entity.IsDefault = true;
                if (bCodeRuleTree)
                {
                    entity.ParentPointerFieldID = fdPCode.ID;
                }
                else if (bDepTree)
                {
                    entity.ParentPointerFieldID = fdPCode.ID;
                }
                entity.CaptionFieldsStr = fdTitle.ID.ToString();
                entity.TableID = td.ID;
                // A null or empty enumeration title gives the view a fixed default title.
                entity.Title = string.IsNullOrEmpty(enumDefineInfo.Title) ? "视图" : enumDefineInfo.Title;
                m_EntityViewMgr.InsertEntityView(entity);

                // A sync record for the table code is added only after every earlier step has
                // succeeded.
                m_sycnDao.AddSyncRecord(new DictionarySyncRecord(){TableCode = td.Code});
                return td;
            }
            catch (Exception ex)
            {
                Context.MarkException(ex);
                throw;
            }
        }

        /// <summary>
        /// 初始化枚举的字段
        /// </summary>
        /// <param name="fieldDefine">指标定义</param>
        /// <param name="enumDefineInfo">枚举数据基本描述</param>
        private void InitEnumField(ref FieldDefine fieldDefine, EnumDefineInfo enumDefineInfo)
        {
            // Resets the shared enumeration attributes on an existing field; callers then set each
            // field's title, size, nullability and calculation. It also sets Nullable to false,
            // which callers override for every field except CODE.
            fieldDefine.Type = FieldType.FieldType_Text;
            fieldDefine.Nullable = false;
            fieldDefine.Temporary = false;
            fieldDefine.IsMoneyMeasure = false;
            fieldDefine.FractionDigits = 0;
            fieldDefine.ValueType = FieldValueType.FieldValueType_General;
            fieldDefine.GatherType = FieldGatherType.FieldGatherType_General;
            fieldDefine.ShowFormat = null;
            fieldDefine.DefaultValue = null;
            fieldDefine.Verification = null;
            fieldDefine.Calculation = null;
            fieldDefine.ReferField = 0;
            fieldDefine.AllowMultSelect = enumDefineInfo.AllowMultSel;
            fieldDefine.AllowNotLeafNodeRefer = !enumDefineInfo.SelLeafOnly;
            fieldDefine.AllowUndDeineCode = enumDefineInfo.AllowTmpCode;
        }

        /// <summary>
        /// 更新枚举表结构
        /// </summary>
        /// <param name="tableId">表id</param>
        /// <param name="enumDefineInfo">枚举数据描述</param>
        /// <param name="unDelFieldCodes">不删除的字段</param>
        public void UpdateTableStructureForEnum(int tableId, EnumDefineInfo enumDefineInfo, string unDelFieldCodes)
        {
            // If the table does not exist, the method returns without doing anything. preCode is
            // upper-cased here so it matches the upper-cased keys built below.
            var oDaAccess = Context.Dao;
            try
            {
                //1.当前存储表是否存在
                TableDefine td = m_TableDAO.GetTableDefine(tableId);
                if (td == null)
                    return;
                string preCode = td.Code.Substring(0, td.Code.Length > 15 ? 15 : td.Code.Length).ToUpper();
                string tableName = td.Code;
                td.DictTreeStruct = enumDefineInfo.CodeStruct;
                td.NeedSynchronize = true;
                // cfs indexes every current field by its upper-case code. exitcfs starts as the
                // same set and loses each field the new layout keeps, so whatever remains at the
                // end is deleted. Two fields whose codes differ only in case would make Add throw
                // ArgumentException.
                List<FieldDefine> fds = m_FieldDAO.GetFieldByTable(tableId);
                Dictionary<string, FieldDefine> cfs = new Dictionary<string, FieldDefine>();
                Dictionary<string, FieldDefine> exitcfs = new Dictionary<string, FieldDefine>();
                //更新公共的指标
                foreach (FieldDefine fd in fds)
                {
                    cfs.Add(fd.Code.ToUpper(), fd);
                    exitcfs.Add(fd.Code.ToUpper(), fd);
                }

                //2.固定指标
                List<FieldDefine> upFds = new List<FieldDefine>();
                List<FieldDefine> insFds = new List<FieldDefine>();
                FieldDefine fdTemp;
                FieldDefine fdCode;
                // CODE and TITLE must already exist; if either is absent, the update stops with an
                // exception before any change is made.
                if (!cfs.TryGetValue((preCode + "CODE").ToUpper(), out fdCode))
                {
                    throw new System.Exception("update enum table error:can not find code field " + enumDefineInfo.Title);
                }
                else
                {
                    // Both fields are kept, rewritten from the description, and queued for update.
                    InitEnumField(ref fdCode, enumDefineInfo);
                    fdCode.Size = enumDefineInfo.CodeLen;
                    fdCode.FixedSize = enumDefineInfo.CodeFixed;
                    fdCode.GlobalUnique = true;

                    upFds.Add(fdCode);
                    exitcfs.Remove(fdCode.Code.ToUpper());
                }

                //titleFd
                FieldDefine fdTitle;
                if (!cfs.TryGetValue((preCode + "TITLE").ToUpper(), out fdTitle))
                {
                    throw new System.Exception("update enum table error:can not find title field " + enumDefineInfo.Title);
                }
                else
                {
                    InitEnumField(ref fdTitle, enumDefineInfo);
                    fdTitle.Title = "含义";
                    fdTitle.Size = 300;
                    fdTitle.Nullable = true;
                    fdTitle.GlobalUnique = false;
                    upFds.Add(fdTitle);

                    exitcfs.Remove(fdTitle.Code.ToUpper());
                }

                bool bDepTree = enumDefineInfo.TreeType == EnumTreeType.DepTree, bCodeRuleTree = (enumDefineInfo.TreeType == EnumTreeType.CodeRuleTree) && !string.IsNullOrEmpty(enumDefineInfo.CodeStruct);
                if (bCodeRuleTree)
                {
                    bCodeRuleTree = enumDefineInfo.CodeStruct.Split(',').Length > 1;
                }
                FieldDefine fdPCode = null;
                if (bCodeRuleTree || bDepTree)
                {
                    // PCODE and the level fields are reused when present and created as copies of
                    // CODE when absent. New ones go to insFds and existing ones to upFds, and both
                    // kinds then receive InitEnumField and the settings that follow.
                    if (!cfs.TryGetValue((preCode + "PCODE").ToUpper(), out fdPCode))
                    {
                        fdPCode = CreateFieldDefine();
                        fdPCode.CopyFrom(fdCode);
                        fdPCode.ID = 0;
                        fdPCode.Code = preCode + "PCODE";
                        fdPCode.TableName = tableName;
                        fdPCode.FieldName = fdPCode.Code;

                        insFds.Add(fdPCode);
                    }
                    else
                    {
                        upFds.Add(fdPCode);
                    }
                    exitcfs.Remove(fdPCode.Code.ToUpper());

                    // Applied after the branch, so new and reused PCODE fields end up with the
                    // same attributes.
                    InitEnumField(ref fdPCode, enumDefineInfo);
                    fdPCode.Title = "父节点";
                    fdPCode.Size = enumDefineInfo.CodeLen;
                    fdPCode.FixedSize = enumDefineInfo.CodeFixed;
                    fdPCode.Nullable = true;
                    fdPCode.GlobalUnique = false;
                    fdPCode.ReferField = fdCode.ID;
                    fdPCode.Calculation = bCodeRuleTree ? string.Format("GetUpperLevelCode([{0}], \"{1}\",{2})", fdCode.Code, enumDefineInfo.CodeStruct, enumDefineInfo.CodeFixed ? "true" : "false") : null;

                    //子节点
                    if (!string.IsNullOrEmpty(enumDefineInfo.CodeStruct))
                    {
                        // Level fields follow the same rule for each segment after the first.
                        // Example: going from 2,2,3 to 2,2 keeps LV_1 and leaves LV_2 in exitcfs,
                        // so LV_2 is deleted unless it is listed in unDelFieldCodes.
                        for (int i = 1; i < enumDefineInfo.CodeStruct.Split(',').Length; i++)
                        {
                            FieldDefine fdLVCode;
                            if (!cfs.TryGetValue((preCode + "LV_" + i).ToUpper(), out fdLVCode))
                            {
                                fdLVCode = CreateFieldDefine();
                                fdLVCode.CopyFrom(fdCode);
                                fdLVCode.ID = 0;
                                fdLVCode.Code = preCode + "LV_" + i;
                                fdLVCode.TableName = tableName;
                                fdLVCode.FieldName = fdLVCode.Code;

                                insFds.Add(fdLVCode);
                            }
                            else
                            {
                                upFds.Add(fdLVCode);
                            }
                            exitcfs.Remove(fdLVCode.Code.ToUpper());


                            InitEnumField(ref fdLVCode, enumDefineInfo);
                            fdLVCode.Title = "级次编码" + i;
                            fdLVCode.Size = enumDefineInfo.CodeLen;
                            fdLVCode.Nullable = true;
                            fdLVCode.GlobalUnique = false;
                            fdLVCode.FixedSize = false;
                            fdLVCode.Calculation = string.Format("GetLevelCode([{0}], \"{1}\", {2}, {3})", fdCode.Code, enumDefineInfo.CodeStruct, i, enumDefineInfo.CodeFixed ? "true" : "false");
                        }
                    }
                }

                //手动操作边删边添边改动
                Dictionary<string, FieldItem> cols = new Dictionary<string, FieldItem>();
                // Columns of the new physical layout, in order: updated fields, inserted fields,
                // then any leftover field whose code appears in unDelFieldCodes.
                List<FieldDefine> colFields = new List<FieldDefine>();
                colFields.AddRange(upFds);
                colFields.AddRange(insFds);
                // unDelFieldCodes is a semicolon-separated list matched case-insensitively against
                // the leftover fields. Listed fields keep their column and leave exitcfs, so their
                // definitions are not deleted; unknown codes are ignored. Example: A;B keeps the
                // leftovers A and B. A null value throws from Split.
                string[] delFdCodes = unDelFieldCodes.Split(new char[] { ';' });
                foreach (string fdCode1 in delFdCodes)
                {
                    FieldDefine tFd;
                    if (exitcfs.TryGetValue(fdCode1.ToUpper(), out tFd))
                    {
                        colFields.Add(tFd);
                        exitcfs.Remove(fdCode1.ToUpper());
                    }
                }

                foreach (var fd in colFields)
                {
                    FieldItem col = new FieldItem();
                    // The column map is built as at creation: all columns are strings, and CODE is
                    // the only non-null key.
                    col.ColumnDbName = fd.Code;
                    col.ColumnName = fd.Title;
                    col.DbDataType = DataType.String;
                    col.ColumnSize = fd.Size;
                    col.NumericPrecision = 0;
                    col.NumericScale = 0;
                    col.AllowDBNull = fd.Code != fdCode.Code;
                    col.IsKey = fd.Code == fdCode.Code;
                    cols.Add(col.ColumnDbName, col);
                }
              
                TableDescribe td1 = null;
                // The describer is chosen by database type, as in AddExtColumnForEnum.
                if(oDaAccess.DatabaseType == DatabaseType.Oracle)
                {
                    td1 = new OracleTableDescribe();
                }
                
                else if(oDaAccess.DatabaseType == DatabaseType.MySql)
                {
                    td1 = new CaltaFen.Library.DAO.Table.MysqlTableDescribe();
                }
                
                td1.Name = "DES_" + tableName;
                td1.FielItemList = cols;
                string keyFieldStr = "";
                foreach (KeyValuePair<string, FieldItem> item in cols)
                {
                    if (item.Value.IsKey)
                    {
                        keyFieldStr += item.Value.ColumnDbName + ",";
                    }
                }
                {
                    // Physical changes run through the context's step-by-step worker. A table that
                    // does not exist is created from the map, with its primary key added as a
                    // step; an existing one is rebuilt to the new layout against a name-only old
                    // description.
                    CaltaFen.Nep.Special.IStepByStepWorker sbs = Context.ForStepByStep();
                    if (!oDaAccess.ExistsTable("DES_" + tableName))
                    {
                        CaltaFen.Library.DAO.DboManager.CreateTable("DES_" + tableName, cols);
                        if (!string.IsNullOrEmpty(keyFieldStr))
                            sbs.DoStep((e) => DboManager.AddConstraint(ParamTableProvider.GetParmaryKeyName("DES_" + tableName), ConstraintType.P, td1, keyFieldStr.TrimEnd(',')));
                    }
                    else
                    {
                        td1.PrimaryKeyName = ParamTableProvider.GetParmaryKeyName("DES_" + tableName);
                        TableDescribe oldTd = null;
                        if(oDaAccess.DatabaseType == DatabaseType.Oracle)
                        {
                            oldTd = new CaltaFen.Library.DAO.OracleTableDescribe();
                            
                        }
                        
                        else if(oDaAccess.DatabaseType == DatabaseType.MySql)
                        {
                            oldTd = new CaltaFen.Library.DAO.Table.MysqlTableDescribe();
                        }
                        
                        oldTd.Name = td1.Name;
                        //具体业务之间操作
                        IAlterTable alterTable = DboManager.GetAlterTableInstance("DES_" + tableName);
                        sbs.DoStep(e => alterTable.ReconstructTable(oDaAccess, td1, oldTd));
                    }
                }

                // Definition changes follow the physical change: new fields are inserted, leftover
                // fields are deleted along with their group links, and kept fields are updated.
                foreach (FieldDefine fd in insFds)
                {
                    m_FieldDAO.InsertField(fd);
                }

                foreach (FieldDefine fd in exitcfs.Values)
                {
                    m_FieldDAO.DelField(fd.ID);
                    m_LinkDAO.RemoveAllLinkByFieldId(fd.ID);
                }

                foreach (FieldDefine fd in upFds)
                {
                    m_FieldDAO.UpdateField(fd);
                }

                // The default view's parent pointer is reset to PCODE only for tree layouts; for a
                // flat layout the view is written back unchanged.
                EntityViewDefine entity = m_EntityViewMgr.GetDefaultEntityViewByTable(tableId);
                //更新默认视图
                if ((bCodeRuleTree || bDepTree) && entity != null)
                {
                    entity.ParentPointerFieldID = fdPCode.ID;
                }

                if (entity != null)
                {
                    m_EntityViewMgr.UpdateEntityView(entity);
                }

                td.DictTreeStruct = enumDefineInfo.CodeStruct;
                // The table definition is saved with the new structure and NeedSynchronize true,
                // and a sync record is then added.
                m_TableDAO.UpdateTableDefine(td);

                m_sycnDao.AddSyncRecord(new DictionarySyncRecord(){TableCode = td.Code});
            }
            catch (Exception ex)
            {
                Context.MarkException(ex);
                throw;
            }
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        /// <param name="tableDefineId">表id</param>
        public void ClearTableDataForEnum(int tableDefineId)
        {
            // Returns without a word when the definition or the DES_ table does not exist.
            // Otherwise every row is deleted and a sync record is added; no exception handling
            // wraps this path.
            TableDefine table = m_TableDAO.GetTableDefine(tableDefineId);
            if (table == null)
                return;

            CaltaFen.Nep.DA.IDao oDaAccess = Context.Dao;
            string tableName = "DES_" + table.Code;
            if (!oDaAccess.ExistsTable(tableName))
                return;

            StringBuilder sqlStr = new StringBuilder();
            sqlStr.Append(" delete from ");
            sqlStr.Append(tableName);
            oDaAccess.ExecuteNonQuery(sqlStr.ToString());
            m_sycnDao.AddSyncRecord(new DictionarySyncRecord(){TableCode = table.Code});
        }

        /// <summary>
        /// 更新存储物理表
        /// </summary>
        /// <param name="tableDefineId">存储表标识</param>
        /// <param name="dataStr">数据</param>
        public void UpdateTableDataForEnum(int tableDefineId, string dataStr)
        {
            // A null or empty data string does nothing, while a table ID that is not found throws.
            if (string.IsNullOrEmpty(dataStr))
                return;

            TableDefine table = m_TableDAO.GetTableDefine(tableDefineId);
            if (table == null)
                throw new System.Exception(string.Format("ID为{0}的存储表不存在", tableDefineId));

            List<FieldDefine> fds = m_FieldDAO.GetFieldByTable(tableDefineId);
            // For custom dictionaries, fields with the filter-user-data value type are left out of
            // the insert, so input rows carry no values for them.
            if(table.Kind == TableKind.TableKind_CustomDict)
            {
                List<FieldDefine> fieldDefines = fds;
                fds = new List<FieldDefine>();
                foreach (FieldDefine fieldDefine in fieldDefines)
                {
                    if(fieldDefine.ValueType == FieldValueType.FieldValueType_FilterUserData) continue;
                    fds.Add(fieldDefine);
                }
            }
            if (fds == null || fds.Count < 1)
                throw new System.Exception(string.Format("ID为{0}的存储表所含任何字段信息为空", tableDefineId));

            // Offsets are cumulative prefix lengths of the code structure. Example: 2,2,3 gives
            // offsets 2, 4 and 7.
            List<int> offsets = new List<int>();
            if (!string.IsNullOrEmpty(table.DictTreeStruct))
            {
                var ss = table.DictTreeStruct.Split(',');
                for (int i = 0; i < ss.Length; i++)
                {
                    offsets.Add((i == 0 ? 0 : offsets[i - 1]) + int.Parse(ss[i]));
                }
            }
            StringBuilder sb = new StringBuilder();
            string tableName = "DES_" + table.Code;
            //拼接插入的sql
            sb.Append(" insert into ");
            sb.Append(tableName);
            sb.Append("(");
            foreach (FieldDefine fd in fds)
            {
                sb.Append(fd.FieldName).Append(",");
                //如果没有层级编码，先构建出层级编码
                if(offsets.Count <= 0
                    && !string.IsNullOrEmpty(fd.Calculation)
                    && fd.Calculation.IndexOf("GetUpperLevelCode") > -1)
                {
                    // When no structure is stored, the offsets are recovered from the first field
                    // whose calculation uses GetUpperLevelCode; splitting on double quotes leaves
                    // the structure as the second part. Example: GetUpperLevelCode([RCODE],
                    // "2,2,3",false) yields 2,2,3 and offsets 2, 4, 7.
                    var exs = fd.Calculation.Split(new char[] { '"'});
                    if (exs.Length > 2)
                    {
                        exs = exs[1].Split(',');
                        for (int i = 0; i < exs.Length; i++)
                        {
                            offsets.Add((i == 0 ? 0 : offsets[i - 1]) + int.Parse(exs[i]));
                        }
                    }
                }
            }
            // Drops the trailing comma after the last column, and the same is done after the value
            // list. The result has the form insert into DES_code(F1,F2) values (tF1,tF2), where t
            // is the helper's parameter token.
            sb.Length -= 1;
            sb.Append(") values (");
            foreach (FieldDefine fd in fds)
            {
                sb.AppendFormat("{0}{1},", Helper.ParameterToken, fd.FieldName);
            }
            sb.Length -= 1;
            sb.Append(")");

            CaltaFen.Nep.DA.IDao oDaAccess = Context.Dao;
            int fieldCount = fds.Count;
            // colData holds one list of values per field and is filled column by column, so each
            // list becomes one bulk array.
            List<string>[] colData = new List<string>[fieldCount];
            IDaParameter[] parameters = new IDaParameter[fieldCount];
            for (int i = 0; i < fds.Count; i++)
            {
                colData[i] = new List<string>();
                // The parameter names are the bare field names, which the SQL text names after
                // Helper.ParameterToken; the bulk parameters reuse these names.
                parameters[i] = oDaAccess.CreateParameter(fds[i].FieldName, System.Data.DbType.String, null);
            }
            // Rows are split on newlines after trailing newlines are removed. Each row holds
            // backtick-separated values for the leading fields, in field order.
            string[] rows = dataStr.TrimEnd('\n').Split('\n');
            if (rows.Length == 0)
                return;
            string sqlStr = sb.ToString();
            try
            {
                for (int j = 0; j < rows.Length; j++)
                {
                    // A row is used only when it is non-empty and has at least as many characters
                    // as there are fields; shorter rows are skipped without notice.
                    if (!string.IsNullOrEmpty(rows[j]) && rows[j].Length >= fieldCount && !string.IsNullOrEmpty(rows[j]))
                    {
                        string[] vals = rows[j].TrimEnd('`').Split('`');

                        int k = 0;
                        for (; k < vals.Length; k++)
                        {
                            // If a row has more values than there are fields, this index runs past
                            // the column arrays, and the resulting exception is recorded and
                            // rethrown by the catch below.
                            colData[k].Add(vals[k]);
                        }
                        // Fields beyond the supplied values are filled in: a field whose code
                        // contains LV_ takes the next prefix of the first value, and the others
                        // get an empty string. Example: with fields CODE, TITLE, PCODE, LV_1,
                        // LV_2, offsets 2, 4, 7 and row 0101001`North, PCODE is empty, LV_1 is 01
                        // and LV_2 is 0101. A first value shorter than the offset makes Substring
                        // throw.
                        int curOffsetidx = 0;
                        for (; k < fieldCount; k++)
                        {
                            if (fds[k].Code.IndexOf("LV_") > -1
                                && offsets.Count > 0)
                            {
                                colData[k].Add(vals[0].Substring(0, offsets[curOffsetidx++]));
                            }
                            else
                            {
                                colData[k].Add(string.Empty);
                            }

                        }
                    }
                }
                // Nothing runs when no row was accepted. Otherwise all accepted rows go in a
                // single bulk execution, run as a step of the step-by-step worker with the row
                // count taken from the first column, and a sync record follows.
                if (colData[0].Count > 0)
                {
                    CaltaFen.Nep.DA.BulkValuesParameter[] bulkParas = new CaltaFen.Nep.DA.BulkValuesParameter[fieldCount];
                    for (int i = 0; i < fieldCount; i++)
                    {
                        // Each bulk parameter reuses the name and type of the matching single
                        // parameter and carries all string values of that column.
                        bulkParas[i] = new CaltaFen.Nep.DA.BulkValuesParameter(parameters[i].ParameterName, parameters[i].DbType, colData[i].ToArray());
                    }
                    CaltaFen.Nep.DA.IBulkOps bulkDao = Context.Dao.ForBulkOps();

                    CaltaFen.Nep.Special.IStepByStepWorker sbs = Context.ForStepByStep();
                    sbs.DoStep(
                        context => bulkDao.ExecuteNonQuery(sqlStr, colData[0].Count, bulkParas));
                    m_sycnDao.AddSyncRecord(new DictionarySyncRecord(){TableCode = table.Code});
                }
            }
            catch (Exception ex)
            {
                // Import failures are recorded on the context and rethrown to the caller.
                Context.MarkException(ex);
                throw;
            }
        }
        /// <summary>
        /// 获取所有表里的枚举数据
        /// </summary>
        /// <param name="tableDefineId">表标识</param>
        /// <returns>所有枚举数据</returns>
        public string GetEnumData(int tableDefineId)
        {
            // fieldCount counts only the selected, non-temporary fields, so the reader loop
            // indexes exactly the columns in the select list.
            int fieldCount = 0;    //实际查询的字段个数
            TableDefine table = m_TableDAO.GetTableDefine(tableDefineId);
            if (table == null)
                throw new System.Exception(string.Format("ID为{0}的存储表不存在", tableDefineId));

            List<FieldDefine> fds = m_FieldDAO.GetFieldByTable(tableDefineId);
            if (fds == null || fds.Count < 1)
                throw new System.Exception(string.Format("ID为{0}的存储表所含任何字段信息为空", tableDefineId));
            string tableName = "DES_" + table.Code;
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.Append(" select ");
            foreach (FieldDefine fd in fds)
            {
                //暂时字段
                if (fd.Temporary)
                    continue;
                sqlStr.Append(fd.FieldName).Append(",");
                ++fieldCount;
            }
            // Drops the trailing comma after the last selected column.
            sqlStr.Length -= 1;
            sqlStr.Append(" from ");
            sqlStr.Append(tableName);

            CaltaFen.Nep.DA.IDao oDaAccess = Context.Dao;
            // Once the query is sent, the builder is cleared and reused for the output text.
            using (IDataReader dr = oDaAccess.ExecuteReader(sqlStr.ToString()))
            {
                sqlStr.Length = 0;
                while (dr.Read())
                {
                    int j = 0;
                    // Each row is written as its column values joined by backticks, with nulls as
                    // empty strings and a newline at the end; the final newline is then removed.
                    // Example: two rows give 01`North, a newline, then 02`South, and an empty
                    // table gives an empty string. This is the row format UpdateTableDataForEnum
                    // reads.
                    for (; j < fieldCount - 1; j++)
                    {
                        sqlStr.Append(dr.IsDBNull(j) ? "" : dr[j].ToString()).Append('`');
                    }
                    sqlStr.Append(dr.IsDBNull(j) ? "" : dr[j].ToString());
                    sqlStr.Append('\n');
                }
                if (sqlStr.Length > 0)
                {
                    sqlStr.Length -= 1;
                }
                return sqlStr.ToString();
            }
        }
        #endregion
        /// <summary>
        /// 获取所有指标
        /// </summary>
        /// <returns>指标集合</returns>
        public List<FieldDefine> GetAllFields()
        {
            // Returns every field definition known to the design-mode field DAO, with no filtering
            // here.
            return m_FieldDAO.GetAllField();
        }
        /// <summary>
        /// 获取全部指标编码
        /// </summary>
        /// <returns>指标编码集合</returns>
        public List<string> GetAllFieldCodes()
        {
            return m_FieldDAO.GetAllFieldCodes();
        }
    }
}
