using CaltaFen.ROL.CS.Cache.Common;

namespace CaltaFen.ROL.CS.Cache.EntityCache
{
    /// <summary>
    /// Period and dimension lookups by task id; with caching off, implementations read straight
    /// from the provider.
    /// </summary>
    public interface IPeriodCache:ICache
    {
        /// <summary>
        /// 根据任务Id获取时期集合
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        string[][] GetPeriodByTaskId(int taskId);

        /// <summary>
        /// 根据任务Id获取实体的实体视图编号
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        int GetEntityViewIdOfEntity(int taskId);
        /// <summary>
        /// 根据任务Id获取时期的实体视图编号
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        int GetEntityViewIdOfPeriod(int taskId);

        /// <summary>
        /// 根据任务Id获取实体的维度名
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        string GetDimensionNameOfEntity(int taskId);
        /// <summary>
        /// 根据任务Id获取时期的维度名
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        string GetDimensionNameOfPeriod(int taskId);
    }
}
