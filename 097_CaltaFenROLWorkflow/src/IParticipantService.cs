using System;
using com.miletra.dna.workflow.engine;
using System.Collections.Generic;
using com.miletra.dna.workflow.engine.object_Renamed;

namespace CaltaFen.ROL.Workflow
{
    /// <summary>
    /// 参与者服务
    /// </summary>
    public interface IParticipantService
    {
        /// <summary>
        /// 查询工作项的参与者
        /// <para>参与者的名称是用户的登录名。</para>
        /// </summary>
        /// <param name="workItemGuid">工作项guid</param>
        /// <returns>工作项的参与者</returns>
        IList<ParticipantObject> QueryWorkItemParticipants(Guid workItemGuid);

        /// <summary>
        /// 重新装载工作项参与者
        /// </summary>
        /// <param name="workItem">工作项</param>
        void ReloadWorkItemParticipants(WorkItem workItem);
    }
}
