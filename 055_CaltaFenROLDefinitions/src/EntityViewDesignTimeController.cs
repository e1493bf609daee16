/*
 * Handles entity views at design time. It creates new view objects carrying IDs from the
 * EntityView sequence, and sends inserts, updates, deletes and lookups to an
 * EntityViewDefineLocalDAO bound to design-time tables. An insert is first completed by
 * CheckAndComplete and then checked against design-time table and field DAOs before it is written.
 * Updates run CheckAndComplete but not those checks. The batch methods loop over the single-item
 * methods in array order, so an exception partway stops the loop after earlier items have already
 * been passed to the DAO.
 */
using System.Collections.Generic;
using CaltaFen.Library.Log;
using CaltaFen.Library.Xml;
using CaltaFen.ROL.MultiStageDeploy;

namespace CaltaFen.ROL.Definitions {
    /// <summary>
    /// 实体视图查询控制器的默认实现类
    /// </summary>
    internal class EntityViewDesignTimeController:IEntityViewDesigntimeController {

        /// <summary>
        /// Created once in the constructor and always bound to design-time tables; there is no
        /// constructor for the runtime period.
        /// </summary>
        private IEntityViewDAO m_EntityViewDAO;

        /// <summary>
        /// 构造方法
        /// </summary>
        public EntityViewDesignTimeController() {
            m_EntityViewDAO = new EntityViewDefineLocalDAO(ParamType._designTime);
        }

        /// <summary>
        /// 新增实体视图
        /// </summary>
        /// <returns>实体视图</returns>
        public EntityViewDefine CreateEntityView() {
            EntityViewDefine entityView = new EntityViewDefine();
            // The ID is assigned when the object is created, from the EntityView sequence, so the
            // object carries its ID before insert.
            entityView.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.EntityView);
            return entityView;
        }


        /// <summary>
        /// 插入实体视图参数
        /// </summary>
        /// <param name="entityView">实体视图</param>
        /// <returns>ID</returns>
        public int InsertEntityView(EntityViewDefine entityView)
        {
            // Completion must run before CheckEntityView so the checks see the completed values.
            entityView.CheckAndComplete();
            // Throws DefinitionCheckException on the first failed rule, before anything is sent to
            // the DAO.
            CheckEntityView(entityView);
            return m_EntityViewDAO.InsertEntityView(entityView); 
        }

        /// <summary>
        /// 更新实体视图参数
        /// </summary>
        /// <param name="entityView">实体视图</param>
        public void UpdateEntityView(EntityViewDefine entityView)
        {
            // Only CheckAndComplete runs here; the table and field existence checks in
            // CheckEntityView apply to inserts only.
            entityView.CheckAndComplete();
            m_EntityViewDAO.UpdateEntityView(entityView);
        }

        /// <summary>
        /// 删除实体视图参数
        /// </summary>
        /// <param name="entityViewId">实体视图参数Id</param>
        public void DeleteEntityView(int entityViewId)
        {
            // Passes the id straight to the DAO, with no existence check.
            m_EntityViewDAO.DelEntityView(entityViewId); 
        }


        /// <summary>
        /// 查询实体视图
        /// </summary>
        /// <param name="entityViewId">实体视图参数Id</param>
        /// <returns>对应的实体视图</returns>
        public EntityViewDefine QueryEntityView(int entityViewId)
        {
            return m_EntityViewDAO.GetEntityView(entityViewId);
        }


        /// <summary>
        /// 查询所有实体视图
        /// </summary>
        /// <returns>对应的所有实体视图</returns>
        public List<EntityViewDefine> GetAllEntityView() {
           return m_EntityViewDAO.GetAllEntityView();
        }


        /// <summary>
        /// 获取数据表对应的所有实体视图
        /// </summary>
        /// <param name="tableId">数据表Id </param>
        /// <returns>数据表对应的所有实体视图</returns>
        public List<EntityViewDefine> GetEntityViewByTable(int tableId) {
            return m_EntityViewDAO.GetEntityViewByTable(tableId);
        }

        /// <summary>
        /// 获取实体数据表所对应的主实体视图
        /// </summary>
        /// <param name="tableId">数据表id</param>
        /// <returns>返回实体数据表所对应的主实体视图,如果不存在,返回null</returns>
        public EntityViewDefine GetDefaultEntityViewByTable(int tableId) {
            return m_EntityViewDAO.GetDefaultEntityViewByTable(tableId);
        }

        /// <summary>
        /// 根据字段定义查询所有引用该字段的实体视图
        /// </summary>
        /// <param name="field">字段定义类实例</param>
        /// <returns>字段对应的所有实体视图</returns>
        public List<EntityViewDefine> GetRefrencedEntityViewByField(FieldDefine field) {
            return m_EntityViewDAO.GetRefrencedEntityViewByField(field);
        }

        /// <summary>
        /// 实体视图合法性校验（内容）
        /// </summary>
        /// <param name="entityView">待校验的实体视图</param>
        private void CheckEntityView(EntityViewDefine entityView) {
            // 0 is rejected outright; any other id, negative ones included, must pass the table
            // lookup below.
            if (entityView.TableID == 0) {
                throw new DefinitionCheckException (string.Format("{0}:{1}", "实体视图检查错误", "所对应存储表id不能为空"));
            }
            // New design-time DAOs are created for every check, whatever period the caller works
            // in.
            ITableDefineDAO tableDao = new TableDefineLocalDAO(ParamType._designTime);
            IFieldDAO fieldDao = new FieldLocalDAO(ParamType._designTime);
            //存储表id判定
            TableDefine table =  tableDao.GetTableDefine(entityView.TableID);
            if (table == null)
            {
                throw new DefinitionCheckException(string.Format("{0}:{1}", "实体视图检查错误", "所对应存储表不存在"));
            }
            //标题字段id判定
            int[] captionFieldIds = entityView.CaptionFieldsID; 
            // A null or empty caption list is allowed. Otherwise each id is looked up in order,
            // and the first missing one throws.
            if (captionFieldIds != null && captionFieldIds.Length > 0) {
                foreach (int id in captionFieldIds) {
                    if (fieldDao.GetFieldById(id) == null) {
                        throw new DefinitionCheckException(string.Format("{0}:{1}", "实体视图检查错误", "标题字段id不存在"));
                    }
                }
            }

            // Only ids above 0 are checked, so 0 or a negative value counts as "no parent pointer
            // field". The same rule applies to the prefix code field below.
            if(entityView.ParentPointerFieldID > 0 && fieldDao.GetFieldById(entityView.ParentPointerFieldID) == null)
            {
                throw new DefinitionCheckException(string.Format("{0}:{1}", "实体视图检查错误", "父节点指针字段ID不存在"));
            }
            if(entityView.ParentPrefixCodeFieldID > 0 && fieldDao.GetFieldById(entityView.ParentPrefixCodeFieldID) == null)
            {
                throw new DefinitionCheckException(string.Format("{0}:{1}", "实体视图检查错误", "树形结构代码字段ID不存在"));
            }
        }

        /// <summary>
        /// 批量插入实体视图定义
        /// </summary>
        /// <param name="entityViewDefines">实体视图定义实例数组</param>
        /// <returns></returns>
        public List<int> InsertEntityViewDefines(EntityViewDefine[] entityViewDefines)
        {
            List<int> retIds = new List<int>();
            for (int i = 0; i < entityViewDefines.Length; i ++ )
            {
                // Each item goes through the full single insert, checks included. Returned ids
                // follow input order; a null array throws before anything is inserted.
                retIds.Add(InsertEntityView(entityViewDefines[i]));
            }

            return retIds;
        }

        /// <summary>
        /// 批量更新实体视图定义
        /// </summary>
        /// <param name="entityViewDefines">实体视图定义实例数组</param>
        public void UpdateEntityViewDefines(EntityViewDefine[] entityViewDefines)
        {
            for (int i = 0; i < entityViewDefines.Length; i ++ )
            {
                // Each update runs CheckAndComplete individually; a throw leaves the earlier items
                // already updated.
                UpdateEntityView(entityViewDefines[i]);
            }
        }

        /// <summary>
        /// 批量删除实体视图定义
        /// </summary>
        /// <param name="entityViewIds">待删除实体视图定义标识id数组</param>
        public void DeleteEntityViewDefines(int[] entityViewIds)
        {
            for (int i = 0; i < entityViewIds.Length; i ++ )
            {
                // Deletes one id at a time in array order.
                DeleteEntityView(entityViewIds[i]);
            }
        }

        /// <summary>
        /// 根据传入的实体视图定义实例数量和维护状态，
        /// 批量新建对应个数的实体视图定义实例
        /// </summary>
        /// <param name="count">实例个数</param>
        /// <returns>实体视图定义实例列表</returns>
        public List<EntityViewDefine> CreateDataRegionDefines(int count)
        {
            List<EntityViewDefine> retDefines = new List<EntityViewDefine>();
            // A count of 0 or less returns an empty list. Each created view draws its own sequence
            // value, so n calls give n IDs.
            for (int i = 0; i < count; i ++ )
            {
                retDefines.Add(CreateEntityView());
            }
            return retDefines;
        }

        /// <summary>
        /// 根据多个数据表ID获取多个数据表中的实体视图列表
        /// </summary>
        /// <param name="tableIds">数据表ID数组</param>
        public List<EntityViewDefine> GetEntityViewsByTable(int[] tableIds)
        {
            // The DAO does the multi-table lookup; how an empty or null array is handled is up to
            // it.
            return m_EntityViewDAO.GetEntityViewByTables(tableIds);
        }
    }
}
