using System;
using System.Collections.Generic;
using CaltaFen.ROL.CS.Cache.Common;
using CaltaFen.ROL.UI.EntityTree.New;

namespace CaltaFen.ROL.CS.Cache.EntityCache
{
    /// <summary>
    /// 实体的数据提供程序
    /// </summary>
    public interface IEntityDataProvider:IDataProvider
    {
        /// <summary>
        /// 数据区域编号
        /// </summary>
        string DataAreaCode { get; set; }
        /// <summary>
        /// 任务Id
        /// </summary>
        int TaskId { get; set; }
        /// <summary>
        /// 实体视图编号
        /// </summary>
        int EntityViewId { get; set; }
        /// <summary>
        /// 时期
        /// </summary>
        string PeriodStr { get; set; }
        /// <summary>
        /// 查询对应版本时间
        /// </summary>
        DateTime QueryVerDateTime { get; set; }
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
        /// 根据key值展开方式获取所有展开的节点
        /// </summary>
        /// <param name="expandKey"></param>
        /// <param name="expandNodesPath"></param>
        /// <returns></returns>
        List<TreeNodeDataItem> GetExpandNodes(string expandKey, out List<string>expandNodesPath);
        /// <summary>
        /// 获取所有实体的子节点（递归）
        /// </summary>
        /// <param name="parentEntityKey"></param>
        /// <returns></returns>
        List<List<TreeNodeDataItem>> GetAllChildItemsEx(string[] parentEntityKey);
        /// <summary>
        /// 根据指定条件查询实体
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        List<TreeNodeDataItem> QueryItemByFilter(string filter);
        /// <summary>
        /// 根据实体的Key查询这个实体的路径
        /// </summary>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        string[] GetPathByEntityKey(string entityKey);
        /// <summary>
        /// 根据实体的路径查询实体
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        List<TreeNodeDataItem> QueryEntityByPath(string path);
        /// <summary>
        /// 根据实体Key查询实体
        /// </summary>
        /// <param name="entityKeys"></param>
        /// <returns></returns>
        List<TreeNodeDataItem> QueryEntityByEntityKeys(string[] entityKeys);
        /// <summary>
        /// 根据实体Key查询实体状态
        /// </summary>
        /// <param name="entityKeys"></param>
        /// <returns></returns>
        List<int> QueryEntityStates(string[] entityKeys);
        /// <summary>
        /// Returns full state records instead of the bare state values given by QueryEntityStates.
        /// </summary>
        List<StateItem> QueryEntityStateItems(string[] entityKeys);
        /// <summary>
        /// 通过一组路径列表获取这些路径对应的实体
        /// </summary>
        /// <param name="newPaths"></param>
        /// <returns></returns>
        List<TreeNodeDataItem> GetItemsByPath(string[] newPaths);
        /// <summary>
        /// 根据指定公式查询实体
        /// </summary>
        /// <param name="fml"></param>
        /// <returns></returns>
        List<TreeNodeDataItem> QueryItemByFormula(string fml);
    }
}
