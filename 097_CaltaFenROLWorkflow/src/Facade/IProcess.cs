using System;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.engine.object_Renamed;
namespace CaltaFen.ROL.Workflow.Facade
{
    /// <summary>
    /// 流程接口
    /// </summary>
    public interface IProcess
    {
        /// <summary>
        /// 流程标识
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// 工作流标识
        /// </summary>
        Guid WorkflowId { get; }

        /// <summary>
        /// 工作流版本
        /// </summary>
        long WorkflowVersion { get; }

        /// <summary>
        /// 申请人
        /// </summary>
        Guid SponsorId();

        /// <summary>
        /// 进程目前在流程中的状态
        /// </summary>
        EnumProcessState State { get; }

        /// <summary>
        /// 流程的启动工作项
        /// </summary>
        string StartWorkItem { get; }

        /// <summary>
        /// 如果进程进程是一个子流程，则返回此子流程的调用信息。否则返回null
        /// </summary>
        SubflowCallInfo SubflowCallInfo { get; }

        /// <summary>
        /// 流程期限，单位是天
        /// </summary>
        Int32 Overtime { get; }

        /// <summary>
        /// 流程启动时间
        /// </summary>
        DateTime? StartTime { get; }

        /// <summary>
        /// 流程结束时间
        /// </summary>
        DateTime? FinishTime { get; }

        /// <summary>
		/// 流程结果
		/// </summary>
        Int32 Result { get; }

        /// <summary>
        /// 业务数据简要
        /// <para>创建流程时保存进去的业务数据简要信息</para>
        /// </summary>
        string WorkRef { get; }
    }
}
