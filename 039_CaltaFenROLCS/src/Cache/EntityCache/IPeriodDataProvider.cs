using System.Collections.Generic;
using CaltaFen.ROL.CS.Cache.Common;

namespace CaltaFen.ROL.CS.Cache.EntityCache
{
    /// <summary>
    /// Data source for IPeriodCache; its methods may be called on every request when caching is
    /// off.
    /// </summary>
    public interface IPeriodDataProvider:IDataProvider
    {
        /// <summary>
        /// Each inner array is one period row; the cache stores the result as returned, without
        /// copying it.
        /// </summary>
        string[][] GetPeriodsByTaskId(int taskId);
        /// <summary>
        /// 获取所有时期
        /// </summary>
        /// <returns></returns>
        List<string[][]> GetAllPeriods();

        /// <summary>
        /// 根据任务Id获取时期的实体视图编号
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        int GetEntityViewIdOfPeriod(int taskId);
        /// <summary>
        /// 根据任务Id获取实体的实体视图编号
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        int GetEntityViewIdOfEntity(int taskId);

        /// <summary>
        /// 获取所有实体的实体视图编号
        /// </summary>
        /// <returns></returns>
        string[][] GetAllEntityViewIds();
        /// <summary>
        /// 根据实体视图编号获取维度名
        /// </summary>
        /// <param name="entityViewId"></param>
        /// <returns></returns>
        string GetDimensionNameByEntityViewId(int entityViewId);

        /// <summary>
        /// 获取维度名集合
        /// </summary>
        /// <returns></returns>
        Dictionary<int, string> GetAllDimensionNames();

    }
}
