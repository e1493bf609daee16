using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.EntityTree.New;
using CaltaFen.ROL.CS.Cache.Common;

namespace CaltaFen.ROL.CS.Cache.EntityCache
{
    /// <summary>
    /// 实体缓存接口
    /// </summary>
    public interface IEntityCache:ICache
    {
        /// <summary>
        /// 当前实体视图编号
        /// </summary>
        int CurEntityViewId { get; }
        /// <summary>
        /// 当前任务Id
        /// </summary>
        int CurTaskId { get; }
        /// <summary>
        /// 当前数据区域Id
        /// </summary>
        string CurDataAreaCode { get; }

        /// <summary>
        /// 当前时期
        /// </summary>
        string CurPeriodStr { get; }
        /// <summary>
        /// 查询日期
        /// </summary>
        DateTime QueryDateTime { get; }
        /// <summary>
        /// 用实体视图编号、时期、数据区域重置缓存
        /// </summary>
        /// <param name="entityViewId"></param>
        /// <param name="taskId"></param>
        /// <param name="periodStr"></param>
        /// <param name="dataAreaCode"></param>
        void Reset(int entityViewId, int taskId, string periodStr, string dataAreaCode);
        /// <summary>
        /// 用实体视图编号、时期、数据区域重置缓存
        /// </summary>
        /// <param name="entityViewId"></param>
        /// <param name="taskId"></param>
        /// <param name="periodStr"></param>
        /// <param name="dataAreaCode"></param>
        void Reset(int entityViewId, int taskId, string periodStr, string dataAreaCode, DateTime queryVerDateTime, bool setCache);
        /// <summary>
        /// 重新加载当前实体树缓存
        /// </summary>
        void ReloadCurrentCache();
        /// <summary>
        /// 获取实体树的所有根节点
        /// </summary>
        /// <returns></returns>
        List<TreeNodeDataItem> GetRootItems();
        /// <summary>
        /// 获取指定实体的所有子节点
        /// </summary>
        /// <param name="parentEntityKey"></param>
        /// <returns></returns>
        List<TreeNodeDataItem> GetChildItems(string parentEntityKey);
        /// <summary>
        /// 获取指定实体的所有子节点（递归）
        /// </summary>
        /// <param name="parentEntityKey"></param>
        /// <returns></returns>
        List<TreeNodeDataItem> GetAllChildItems(string parentEntityKey);
        /// <summary>
        /// 获取需要展开的所有节点的路径
        /// </summary>
        /// <param name="expandPath"></param>
        void GetExpandNodes(string expandPath,out List<string> expandNodesPath);
        /// <summary>
        /// 根据实体Key查询实体集合
        /// </summary>
        /// <param name="entityKeys"></param>
        List<TreeNodeDataItem> QueryItemsByEntityKeys(string[] entityKeys);
        /// <summary>
        /// 根据指定条件查询实体
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        List<TreeNodeDataItem> QueryItemByFilter(string filter);
        /// <summary>
        /// 根据指定公式查询实体
        /// </summary>
        /// <param name="fml"></param>
        /// <returns></returns>
        List<TreeNodeDataItem> QueryItemByFormula(string fml);
        /// <summary>
        /// 根据实体的Key查询这个实体的路径
        /// </summary>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        string[] QueryPathByEntityKey(string entityKey);
        /// <summary>
        /// 根据实体的Key判断该实体是否有权限
        /// </summary>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        bool QueryItemByEntityKey(string entityKey);
        /// <summary>
        /// 根据实体的路径设置实体为本地实体
        /// </summary>
        /// <param name="entityKey"></param>
        void LocalEntityByEntityPath(string[] entityKey);
        /// <summary>
        /// 更改某个实体的状态
        /// </summary>
        /// <param name="entityKeyString"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        int UpdateEntityState(string entityKeyString, int state);
        /// <summary>
        /// 更新所有实体的状态
        /// </summary>
        /// <returns></returns>
        List<TreeNodeDataItem> UpdateAllEntityState();
        /// <summary>
        /// 更新所给Key实体的状态
        /// </summary>
        /// <param name="entityKeys"></param>
        /// <returns></returns>
        List<int> UpdateEntityStates(List<string> entityKeys);
        /// <summary>
        /// 查询实体状态
        /// </summary>
        /// <param name="entityKeys"></param>
        /// <returns></returns>
        List<TreeNodeDataItem> QueryEntityStateItems(string[] entityKeys);
        /// <summary>
        /// 清除缓存中的数据
        /// </summary>
        /// <param name="entityViewId"></param>
        void ClearCache(string entityViewId);
    }
}
