using System.Collections.Generic;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 一码通码数据维护服务接口
    /// </summary>
    public interface IEntityCheckUpRuntimeController
    {
        #region 维护码数据服务
        /// <summary>
        /// 保存码数据结果
        /// </summary>
        /// <param name="record">保存记录</param>
        /// <returns></returns>
        bool Save(EntityCheckUpRecord[] record);

        /// <summary>
        /// 保存码数据结果
        /// </summary>
        /// <param name="record">保存记录</param>
        /// <returns></returns>
        bool Save(EntityCheckUpRecord record);

        /// <summary>
        /// 保存码数据结果到共享库人库
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="records">保存记录</param>
        /// <param name="context">上下文对象</param>
        /// <returns></returns>
        bool SaveToFMDM(int taskId, EntityCheckUpRecord[] records, IContext context);

        /// <summary>
        /// 保存码数据结果到共享库人库
        /// </summary>
        /// <param name="record">保存记录</param>
        /// <param name="context">上下文对象</param>
        /// <returns></returns>
        bool SaveToFMDM(EntityCheckUpRecord record, IContext context);

        /// <summary>
        /// 保存码数据减免记录
        /// </summary>
        /// <param name="record">保存记录</param>
        /// <returns></returns>
        bool Save(EntityCheckUpDecrease[] record);

        /// <summary>
        /// 查询任务下所有码维护记录
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时期</param>
        /// <returns></returns>
        IDictionary<string, EntityCheckUpDecrease> QueryAllRecordByTask(int taskid, string period);
        #endregion

        #region 码校验结果分析服务
        /// <summary>
        /// 维护数据
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="scop">范围</param>
        /// <param name="context">上下文</param>
        /// <returns>
        /// key1:组ID，key2:实体唯一代码，value：维护结果
        /// </returns>
        IDictionary<int, IDictionary<string, EntityCheckUpRecord>> EntityCheckUp(int taskid, string scop, IContext context);

        /// <summary>
        /// 维护数据
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="scop">范围</param>
        /// <param name="context">上下文</param>
        /// <returns>
        /// key1:组ID，key2:实体唯一代码，value：维护结果
        /// </returns>
        IDictionary<int, IDictionary<string, EntityCheckUpRecord>> EntityCheckUpHistory(int taskid, string scop, IContext context);

        /// <summary>
        /// 码数据维护扫描结果分析信息
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="scop">范围</param>
        /// <param name="record">记录</param>
        /// key1:组ID，key2:实体唯一代码，value：维护结果
        /// <returns></returns>
        EntityCheckUpAnalysis AnalysisEntityCheckUpRecord(int taskId, string period, string scop, IDictionary<int, IDictionary<string, EntityCheckUpRecord>> record, IContext context);

        /// <summary>
        /// 获取机构码
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="context">上下文对象</param>
        /// <returns>实体唯一代码为key，机构码为value的集合</returns>
        IDictionary<int, string> GetJsyyEntitys(int taskId, string period, IContext context);

        /// <summary>
        /// 获取计算域视图
        /// 获取维度定义数据视图
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="context">上下文对象</param>
        /// <returns>计算域视图</returns>
        EntityViewDefine GetJsyyEntityView(int taskId, string period, IContext context);

        /// <summary>
        /// 获取系别域视图
        /// 获取维度定义数据视图
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="context">上下文对象</param>
        /// <returns>系别视图</returns>
        EntityViewDefine GetXbyyEntityView(int taskId, string period, IContext context);
        #endregion    
    }
}
