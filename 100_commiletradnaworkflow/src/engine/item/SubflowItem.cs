/*
 * Sub-process call work item. doExecuteAction reads the target workflow from the active node's
 * first binding work and lets an optional ISubflowProvider replace it and its mappings. It then
 * creates a child process instance, copies input parameters into it and attaches call-back
 * information. Finally it stores the child's GUID in RelatedData and starts the child. The item
 * completes at once only for an Async node; otherwise it stays ACTIVE. SubProcess uses RelatedData
 * to load the child again.
 */
using System;
using System.Collections.Generic;
namespace com.miletra.dna.workflow.engine.item
{
    /**
     * 子流程调用工作项
     */
    [Serializable]
    public class SubflowItem : BaseWorkItem, SubflowGettable
    {
        private const long serialVersionUID = 7561619176677105000L;

        public override define.NodeType NodeType
        {
            get { return define.NodeType.SUBFLOW; }
        }

        public virtual Process SubProcess
        {
            // Each read loads the instance again through the engine, using the GUID that
            // doExecuteAction stored in RelatedData.
            get
            {
                String processGuid = this.RelatedData;
                return this.engine.loadProcessInstance(processGuid, env);
            }
        }

        public SubflowItem(WorkflowEnv env, WorkflowEngine engine)
            : base(env, engine)
        {
        }

        protected internal override void afterActivate(IMessageProcessor msgProcessor)
        {
            this.executeAction(msgProcessor);
            if (this.getState() == EnumWorkItemState.ACTIVE)
            {
                if (this.getActiveNode().Async)
                {
                    this.complete(0, msgProcessor);
                }
            }
        }

        /// <summary>
        /// Splits on commas, dropping empty pieces, and requires exactly two: the workflow GUID and
        /// its version. For example, "wf1,3" and "wf1,,3" both give ["wf1","3"], while "wf1" or
        /// "a,b,c" throw.
        /// </summary>
        private String[] parseHandler(String handler)
        {
            String[] handlerStr = handler.Split(new String[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            if (handlerStr.Length != 2) throw new WorkflowEngineException("子流程信息格式不正确,无法解析");
            return handlerStr;
        }

        protected internal override void doExecuteAction(IMessageProcessor msgProcessor)
        {
            try
            {
                if (msgProcessor == null)
                {
                    msgProcessor = this.engine.MessageProcessor;
                }

                define.BindingWork bindingWork 
                    = this.getActiveNode().BindingWorks.get_Renamed(0);//子流程只有一个调用
              
                // A non-numeric version part makes long.Parse throw, and the general catch below
                // wraps that exception.
                String[] handlerStr = parseHandler(bindingWork.Handler);

                //含有工作流id和版本号的字符串
                define.Workflow workflow 
                    = this.engine.openWorkflowByGuid(handlerStr[0], long.Parse(handlerStr[1]));
                IWorkflowInfo subflow = new DefaultWorkflowInfo(workflow);

                IParameterMapping[] mappings = null;

                // A configured provider may substitute the workflow info and supply its own
                // mappings; without a provider, subflow is never null.
                ISubflowProvider provider = this.engine.SubflowProvider;
                if (provider != null)
                {
                    subflow = provider.getSubflow(this, subflow);
                    mappings = provider.getParameterMappings(subflow);
                }

                // A null subflow, which only a provider can return, skips the child and completes
                // this item with action id 0 in the else branch.
                if (subflow != null)
                {
                    msgProcessor.nodity(
                        new event_Renamed.SubflowInvokeEvent(this.ProcessGuid, getProcessInstance(), this, subflow.ID));

                    ProcessInstance subProcessInstance
                        = this.engine.createProcessInstance(subflow.ID, subflow.Version, this.Env);

                    //工作流可配置自已产生的变量进行传递
                    //使用参数名称及参数值的方式返回数据
                    System.Collections.IDictionary outParams
                        = new System.Collections.Hashtable();

                    // Falls back to the binding work's ParameterMaps when there is no provider or
                    // the provider returned null mappings.
                    if (mappings == null)
                    {
                        mappings = bindingWork.ParameterMaps.toIArray();
                    }

                    // IN and INOUT mappings write into the child now, while OUT and INOUT mappings
                    // go into outParams. An INOUT mapping does both, and other mapping types are
                    // ignored.
                    for (int i = 0, size = mappings.Length; i < size; i++)
                    {
                        // PARAMETER copies the parent's parameter named by ValueExpression;
                        // CONSTANT stores ValueExpression itself; EXPRESSION stores env.evaluate's
                        // result. For example, TargetName "amount" with ValueExpression "total"
                        // sets the child's amount to the parent's total.
                        IParameterMapping mapping = mappings[i];
                        //in and inout
                        if (mapping.MappingType == define.MapType.IN.Value
                            || mapping.MappingType == define.MapType.INOUT.Value)
                        {
                            //direct assignment
                            if (mapping.ParameterType == define.MapParameterType.PARAMETER.Value)
                            {
                                subProcessInstance.setParam(
                                    mapping.TargetName, this.getProcessInstance().getParam(mapping.ValueExpression));
                            }
                            else if (mapping.ParameterType == define.MapParameterType.CONSTANT.Value)
                            {
                                subProcessInstance.setParam(
                                    mapping.TargetName, mapping.ValueExpression);
                            }
                            else if (mapping.ParameterType == define.MapParameterType.EXPRESSION.Value)
                            {
                                subProcessInstance.setParam(
                                    mapping.TargetName, this.env.evaluate(mapping.ValueExpression, this, getProcessInstance()));
                            }
                        }

                        //out and inout
                        if (mapping.MappingType == define.MapType.OUT.Value
                            || mapping.MappingType == define.MapType.INOUT.Value)
                        {
                            if (mapping.ParameterType == define.MapParameterType.PARAMETER.Value)
                            {
                                // Records name pairs rather than values, and only for PARAMETER
                                // mappings; a repeated TargetName overwrites the earlier entry.
                                outParams[mapping.TargetName] = mapping.ValueExpression;
                            }
                        }
                    }

                    // Ties the child back to this item: the locked user, node name, item GUID,
                    // parent process GUID, the Async flag and the output name map.
                    SubflowCallInfo subflowCallInfo = new SubflowCallInfo(
                        this.getLockedUser(), this.ActiveNodeName, this.getGuid(),
                        this.ProcessGuid, this.getActiveNode().Async, outParams);

                    subProcessInstance.setSubflowCallInfo(subflowCallInfo);

                    // Set before the child starts, so SubProcess can find the child from here on.
                    this.RelatedData = subProcessInstance.Guid;

                    // Copies this item's dimensions onto the child. The storage is closed even if
                    // the read fails, and a StorageException is only written to standard error, so
                    // the child still starts.
                    try
                    {
                        storage.EngineStorage eStorage = this.engine.StorageManager.EngineStorage;
                        try
                        {
                            System.Collections.IList workitemdimensions = eStorage.getWorkItemDimensions(this.getGuid());
                            subProcessInstance.AdditionalDimensions = workitemdimensions;
                        }
                        finally
                        {
                            eStorage.close();
                        }
                    }
                    catch (storage.StorageException e)
                    {
                        SupportClass.WriteStackTrace(e, System.Console.Error);
                    }

                    msgProcessor.nodity(
                        new event_Renamed.SubflowReadyStartEvent(this.ProcessGuid, this.getProcessInstance(),
                                                       subProcessInstance.Guid, subProcessInstance));

                    // If start returns null, nothing is saved and SubflowStartedEvent is not sent.
                    WorkItem startWorkItem = subProcessInstance.start(msgProcessor);
                    if (startWorkItem != null)
                    {
                        startWorkItem.save(msgProcessor);

                        msgProcessor.nodity(
                            new event_Renamed.SubflowStartedEvent(this.ProcessGuid, this.getProcessInstance(),
                                                        subProcessInstance.Guid, subProcessInstance,
                                                        startWorkItem.getGuid(), startWorkItem));
                    }
                }
                else
                {
                    this.complete(0, msgProcessor);
                }
            }
            catch (WorkflowEngineException e)
            {
                this.logException(e);
                throw e;
            }
            catch (Exception e)
            {
                // A WorkflowEngineException, including the one from parseHandler, is rethrown as
                // is; any other exception is wrapped with a message saying the sub-process call
                // item failed.
                WorkflowEngineException wfe = new WorkflowEngineException("执行子流程调用工作项发生异常", e);
                this.logException(wfe);
                throw wfe;
            }
        }

        protected internal override void afterResume(EnumWorkItemState oldStatus, IMessageProcessor msgProcessor)
        {
            if (oldStatus == EnumWorkItemState.SUSPENDED)
            {
                this.complete(0, msgProcessor);
            }
            else if (oldStatus == EnumWorkItemState.BREAKOF)
            {
                this.executeAction(msgProcessor);
                if (this.getActiveNode().Async)
                {
                    this.complete(0, msgProcessor);
                }
            }
        }
    }
}
