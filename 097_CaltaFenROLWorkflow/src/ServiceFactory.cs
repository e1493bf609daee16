/*
 * Hands out one shared instance of each workflow service interface. The instance comes from
 * LateBindingManager the first time its accessor is called and is cached in a static field
 * afterwards. Each accessor is independent, so services are resolved only when first asked for, in
 * whatever order callers use them.
 */
using System;
using CaltaFen.ROL.Workflow.Facade;
using CaltaFen.Framework.Asm;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.engine.object_Renamed;

namespace CaltaFen.ROL.Workflow
{
    public abstract class ServiceFactory
    {
        public static readonly String FormReportEngineName = "RO_FormReportEngine";

        /// <summary>
        /// 缺省工作流组
        /// </summary>
        public static readonly System.Guid DefaultWorkflowGroupId = System.Guid.Empty;

        /// <summary>
        /// 工作流引擎服务
        /// </summary>
        private static volatile IWorkflowEngineService _engineService = null;

        /// <summary>
        /// 工作项服务
        /// </summary>
        private static volatile IWorkItemService _workItemService = null;

        /// <summary>
        /// 参与者服务
        /// </summary>
        private static volatile IParticipantService _participantService = null;

        /// <summary>
        /// 设计服务
        /// </summary>
        private static volatile CaltaFen.ROL.Workflow.Design.IWorkflowDesignService _workflowDesignService = null;

        /// <summary>
        /// 流程服务
        /// </summary>
        private static volatile IProcessService _processService = null;

        /// <summary>
        /// 消息服务
        /// </summary>
        private static volatile IMessageService _messageService = null;

        /// <summary>
        /// Private, and the class is abstract, so callers cannot create an instance and reach
        /// everything through the static accessors.
        /// </summary>
        private ServiceFactory()
        {
        }

        /// <summary>
        /// 工作流引擎服务
        /// </summary>
        public static IWorkflowEngineService WorkflowEngineService()
        {
            // The ?? returns the cached service when set; otherwise it asks LateBindingManager for
            // a binding of the interface and stores the result in the same expression. A null
            // result is stored as null, so the next call asks again.
            return _engineService
                   ?? (_engineService =
                       LateBindingManager.NewBindingInstance<IWorkflowEngineService>());
        }

        /// <summary>
        /// 工作项服务
        /// </summary>
        public static IWorkItemService WorkItemService()
        {
            // Same lazy pattern as WorkflowEngineService: the bound instance is cached for later
            // calls and never reset by this class.
            return _workItemService
                   ??
                   (_workItemService =
                    LateBindingManager.NewBindingInstance<IWorkItemService>());
        }

        /// <summary>
        /// 参与者服务
        /// </summary>
        public static IParticipantService ParticipantService()
        {
            return _participantService
                   ??
                   (_participantService =
                    LateBindingManager.NewBindingInstance<IParticipantService>());
        }

        /// <summary>
        /// 设计服务
        /// </summary>
        public static CaltaFen.ROL.Workflow.Design.IWorkflowDesignService WorkflowDesignService()
        {
            return _workflowDesignService
                   ??
                   (_workflowDesignService =
                    LateBindingManager.NewBindingInstance<
                        CaltaFen.ROL.Workflow.Design.IWorkflowDesignService>());
        }

        /// <summary>
        /// 流程服务
        /// </summary>
        public static IProcessService ProcessService()
        {
            return _processService
                   ??
                   (_processService =
                    LateBindingManager.NewBindingInstance<IProcessService>());
        }

        /// <summary>
        /// 消息服务
        /// </summary>
        public static IMessageService MessageService()
        {
            // The last accessor follows the same pattern. Each field is volatile, so a service
            // stored by one thread is read by others without a stale cached value.
            return _messageService
                   ??
                   (_messageService =
                    LateBindingManager.NewBindingInstance<IMessageService>());
        }
    }
}
