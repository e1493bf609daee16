using System.Collections.Generic;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 实体视图运行时控制器
    /// </summary>
    public interface IEntityViewRuntimeController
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
        /// 获取属于表的默认实体视图
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        EntityViewDefine GetDefaultEntityViewByTable(int tableId);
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
        /// 取得某个表的所有过滤的实体视图
        /// </summary>
        /// <param name="table">表对象</param>
        /// <returns></returns>
        List<EntityViewDefine> GetFilterUserDataEntityView(TableDefine table);
    }
}
