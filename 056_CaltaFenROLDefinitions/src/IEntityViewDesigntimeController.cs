using System.Collections.Generic;


namespace CaltaFen.ROL.Definitions
{   
    /// <summary>
    /// 实体视图设计时控制器
    /// </summary>
    public interface IEntityViewDesigntimeController
    {
        /// <summary>
        /// 创建实体视图定义
        /// </summary>
        /// <returns>实体视图定义实例</returns>
        EntityViewDefine CreateEntityView();
        /// <summary>
        /// 插入实体视图
        /// </summary>
        /// <param name="entityView">待插入的实体视图</param>
        /// <returns></returns>
        int InsertEntityView(EntityViewDefine entityView);
        /// <summary>
        /// 更新实体视图
        /// </summary>
        /// <param name="entityView">待更新实体视图</param>
        void UpdateEntityView(EntityViewDefine entityView);
        /// <summary>
        /// 删除指定ID的实体视图
        /// </summary>
        /// <param name="entityViewId">实体视图ID</param>
        void DeleteEntityView(int entityViewId);
        /// <summary>
        /// 查询指定ID的实体视图
        /// </summary>
        /// <param name="entityViewId">实体视图ID</param>
        /// <returns>实体视图</returns>
        EntityViewDefine QueryEntityView(int entityViewId);
        /// <summary>
        /// 获取所有实体视图
        /// </summary>
        /// <returns>实体视图集合</returns>
        List<EntityViewDefine> GetAllEntityView();
        /// <summary>
        /// 获取属于表的实体视图
        /// </summary>
        /// <param name="tableId">表ID</param>
        /// <returns>表实体视图集合</returns>
        List<EntityViewDefine> GetEntityViewByTable(int tableId);
        /// <summary>
        /// 获取属于表的默认实体视图
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        EntityViewDefine GetDefaultEntityViewByTable(int tableId);
        
        /// <summary>
        /// Takes the whole field definition rather than its ID, and returns every entity view that
        /// references it.
        /// </summary>
        List<EntityViewDefine> GetRefrencedEntityViewByField(FieldDefine field);
        /// <summary>
        /// Batch insert. The returned list holds the new IDs for the inserted definitions.
        /// </summary>
        List<int> InsertEntityViewDefines(EntityViewDefine[] entityViewDefines);
        void UpdateEntityViewDefines(EntityViewDefine[] entityViewDefines);
        void DeleteEntityViewDefines(int[] entityViewIds);
        /// <summary>
        /// Despite its name, this returns entity view definitions, count of them, not data region
        /// definitions.
        /// </summary>
        List<EntityViewDefine> CreateDataRegionDefines(int count);
        /// <summary>
        /// Batch form of GetEntityViewByTable, covering several table IDs in one call.
        /// </summary>
        List<EntityViewDefine> GetEntityViewsByTable(int[] tableIds);
       
    }
}
