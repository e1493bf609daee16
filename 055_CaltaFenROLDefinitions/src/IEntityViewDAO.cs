using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    ///<summary>
    /// 实体视图元数据定义访问接口
    /// 直接操作DB
    ///</summary>
    internal interface IEntityViewDAO
    {
        /// <summary>
        /// 增加实体视图
        /// </summary>
        /// <param name="entityView"></param>
        /// <returns>实体视图ID</returns>
        int InsertEntityView(EntityViewDefine entityView);

        /// <summary>
        /// 更新实体视图
        /// </summary>
        /// <param name="entityView"></param>
        void UpdateEntityView(EntityViewDefine entityView);

        /// <summary>
        /// 删除实体视图
        /// </summary>
        /// <param name="entityViewId"></param>
        void DelEntityView(int entityViewId);

        /// <summary>
        /// 根据表删除实体视图
        /// </summary>
        /// <param name="tableId"></param>
        void DelEntityViewByTable(int tableId);

        /// <summary>
        /// 获取指定Id的实体视图定义
        /// </summary>
        /// <param name="entityViewId"></param>
        /// <returns></returns>
        EntityViewDefine GetEntityView(int entityViewId);

        /// <summary>
        /// 获取指定表的所有视图定义
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        List<EntityViewDefine> GetEntityViewByTable(int tableId);

        /// <summary>
        /// 获取指定表ID列表的所有视图定义
        /// </summary>
        /// <param name="tableIds"></param>
        /// <returns></returns>
        List<EntityViewDefine> GetEntityViewByTables(int[] tableIds);

        /// <summary>
        /// 获取所有的实体视图定义
        /// </summary>
        /// <returns></returns>
        List<EntityViewDefine> GetAllEntityView();

        /// <summary>
        /// Returns the view marked as the default for the given table.
        /// </summary>
        EntityViewDefine GetDefaultEntityViewByTable(int tableId);

        /// <summary>
        /// 根据数据表结构项查询使用过此结构项的视图信息
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        List<EntityViewDefine> GetRefrencedEntityViewByField(FieldDefine field);

        /// <summary>
        /// 获取指定服务器下的任务的视图信息
        /// </summary>
        /// <param name="servers"></param>
        /// <returns></returns>
        List<EntityViewDefine> GetAllEntityByServer(List<Server> servers);
    }
}
