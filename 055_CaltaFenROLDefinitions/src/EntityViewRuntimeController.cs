/*
 * Keeps an in-memory map of runtime entity view definitions keyed by ID, filled once at
 * construction from a runtime data access object. A new view gets its ID from a parameter-table
 * sequence in CreateEntityView and is then passed to InsertEntityView. Inserts and updates are
 * completed and validated against design-time table and field definitions before being written,
 * and the map changes only after the data access call returns. Lookups by ID, by table, for a
 * table's default view and for views filtering rows by the current unit all work from that map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.JC6.DB;
using System.Data.SqlClient;
using CaltaFen.High6.Extensions;
using CaltaFen.High6.DB;
using CaltaFen.High6.Workflow.Extensions;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 实体视图运行区控制器
    /// </summary>
    internal class EntityViewRuntimeController :IEntityViewRuntimeController
    {
        /// <summary>
        /// Runtime-parameter data access, used both for the initial load and for every insert,
        /// update and delete.
        /// </summary>
        private IEntityViewDAO m_EntityViewDAO;
        private Dictionary<int,EntityViewDefine> m_EntityById = new Dictionary<int,EntityViewDefine>();
        public EntityViewRuntimeController()
        {
            m_EntityViewDAO = new EntityViewDefineLocalDAO(ParamType.Runtime);
            // The cache is loaded here from the runtime parameters and kept in step by insert,
            // update and delete. Every query method
            // reads only this dictionary.
            LoadCache();
        }
        /// <summary>
        /// 装载运行时数据
        /// </summary>
        private void LoadCache()
        {
            List<EntityViewDefine> entitys = m_EntityViewDAO.GetAllEntityView();
            foreach (EntityViewDefine entity in entitys)
            {
                // Dictionary.Add throws on a repeated key, so construction fails if two loaded
                // views share an ID.
                m_EntityById.Add(entity.ID, entity);
            }
        }
        /// <summary>
        /// 创建实体视图
        /// </summary>
        /// <returns></returns>
        public EntityViewDefine CreateEntityView()
        { 
            EntityViewDefine entity = new EntityViewDefine();
            // The ID is assigned here, before insertion; the new view is neither stored nor cached
            // until it is passed to InsertEntityView.
            entity.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.SEQ_ENTITY_VIEW);
            return entity;
        }
        /// <summary>
        /// 新建实体视图
        /// </summary>
        /// <param name="entityView"></param>
        /// <returns></returns>
        public int InsertEntityView(EntityViewDefine entityView)
        {
            entityView.CheckAndComplete();
            // Runs after CheckAndComplete so the checks see the completed values; a failing check
            // throws before anything is written.
            CheckEntityView(entityView);
            int result = m_EntityViewDAO.InsertEntityView(entityView);
            // The cache changes only after the DAO insert returns, so a failed write leaves it
            // untouched; the indexer replaces an entry with the same ID instead of throwing.
            m_EntityById[entityView.ID] = entityView;
            return result;
        }

        /// <summary>
        /// 更新实体视图
        /// </summary>
        /// <param name="entityView"></param>
        public void UpdateEntityView(EntityViewDefine entityView)
        {
            entityView.CheckAndComplete();
            CheckEntityView(entityView);
            m_EntityViewDAO.UpdateEntityView(entityView);
            m_EntityById[entityView.ID] = entityView;
        }

        /// <summary>
        /// 删除实体视图
        /// </summary>
        /// <param name="entityViewId"></param>
        public void DeleteEntityView(int entityViewId)
        {
            // If the DAO delete throws, the entry stays cached; removing an ID that is not cached
            // does nothing.
            m_EntityViewDAO.DelEntityView(entityViewId);
            m_EntityById.Remove(entityViewId);
        }

        /// <summary>
        /// 根据ID查询实体视图
        /// </summary>
        /// <param name="entityViewId"></param>
        /// <returns></returns>
        public EntityViewDefine QueryEntityView(int entityViewId)
        {
            EntityViewDefine entity;
            if(m_EntityById.TryGetValue(entityViewId, out entity))
            {
                return entity;
            }
            else
            {
                // Unknown IDs give null rather than an exception.
                return null;
            }
        }

        public EntityViewDefine GetDefaultEntityViewByTable(int tableId)
        {
            // Returns the first default view met while enumerating the dictionary, so if several
            // views of the table are flagged default, which one comes back depends on that order;
            // null when none is.
            foreach (EntityViewDefine entity in m_EntityById.Values)
            {
                if (entity.TableID == tableId && entity.IsDefault)
                {
                    return entity;
                }
            }
            return null;
        }
        /// <summary>
        /// 获取所有实体视图
        /// </summary>
        /// <returns></returns>
        public List<EntityViewDefine> GetAllEntityView()
        {
            // A new list, so adding or removing items in it does not change the cache.
            return m_EntityById.Values.ToList() ;
        }

        /// <summary>
        /// 根据表ID获取实体视图
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        public List<EntityViewDefine> GetEntityViewByTable(int tableId)
        {
            Dictionary<int,EntityViewDefine>.ValueCollection entitys = m_EntityById.Values;
            // Yields an empty list, not null, when no view belongs to the table.
            IEnumerable<EntityViewDefine> entitys1 = from entity in entitys
                     where entity.TableID == tableId  
                     select entity;
            return entitys1.ToList();
        }

        /// <summary>
        /// 根据表定义查询过滤用户数据的实体视图
        /// 条件：
        /// 1、表定义类型为《值集》
        /// 2、实体视图的过滤表达式包含 表Code[UNITID]=CUR_DW
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public List<EntityViewDefine> GetFilterUserDataEntityView(TableDefine table)
        {
            List<EntityViewDefine> entityList = new List<EntityViewDefine>();

            //只有值集数据才存在锁定特性
            if (table.Kind != TableKind.ValueSet)
            {
                // Non-value-set tables give null, while value-set tables with no matching view
                // give an empty list, so callers must handle both.
                return null;
            }

            List<EntityViewDefine> entityViewList = this.GetEntityViewByTable(table.ID);
            //判断是是否过滤实体视图表达式是否符合
            string defExpr;
            foreach(EntityViewDefine entityView in entityViewList)
            {
                if (!string.IsNullOrEmpty(entityView.RowFilterExpr))
                {
                    // For table Code "ORG" this builds "ORG[UNITID]=CUR_DW"; both sides are
                    // upper-cased, so a filter "org[unitid]=cur_dw and X" matches, but
                    // "ORG[UNITID] = CUR_DW" with inner spaces does not, since Trim strips only
                    // the ends.
                    defExpr = string.Format("{0}[{1}]={2}", table.Code, "UNITID", "CUR_DW");
                    if (entityView.RowFilterExpr.Trim().ToUpper().Contains(defExpr.Trim().ToUpper()))
                    {
                        entityList.Add(entityView);
                    }
                }
            }

            return entityList;
        }

        /// <summary>
        /// 检查实体视图数据
        /// </summary>
        /// <param name="entityView"></param>
        private void CheckEntityView(EntityViewDefine entityView)
        {
            if (entityView.TableID == 0)
            {
                throw new DefinitionCheckException(string.Format("{0}:{1}", "实体视图检查错误", "所对应存储表id不能为空"));
            }
            // Validation reads design-time definitions, while the cache and writes use runtime
            // parameters.
            ITableDefineDAO tableDAO = new TableDefineLocalDAO(ParamType.Design);

            IFieldDAO fieldDAO = new FieldLocalDAO(ParamType.Design);

            if (tableDAO.GetTableDefine(entityView.TableID) == null)
            {
                throw new DefinitionCheckException(string.Format("{0}:{1}", "实体视图检查错误", "所对应存储表不存在"));
            }

            int[] fieldsIds = entityView.CaptionFieldsID;
            // A null or empty caption field list skips this check.
            if (fieldsIds != null && fieldsIds.Length > 0)
            {
                foreach (int id in fieldsIds)//检查标题字段中所有id是否都存在
                {
                    if (fieldDAO.GetFieldById(id) == null)
                    {
                        throw new DefinitionCheckException(string.Format("{0}:{1}", "实体视图检查错误", "标题字段id不存在"));
                    }
                }
            }

            // Zero or negative parent field IDs mean the field is unset; only positive IDs are
            // looked up.
            if (entityView.ParentPointerFieldID > 0 && fieldDAO.GetFieldById(entityView.ParentPointerFieldID) == null)
            {
                throw new DefinitionCheckException(string.Format("{0}:{1}", "实体视图检查错误", "父节点指针字段ID不存在"));
            }

            if (entityView.ParentPrefixCodeFieldID > 0 && fieldDAO.GetFieldById(entityView.ParentPrefixCodeFieldID) == null)
            {
                throw new DefinitionCheckException(string.Format("{0}:{1}", "实体视图检查错误", "树形结构代码字段ID不存在"));
            }

        }
    }
}
