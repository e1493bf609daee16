/*
 * Moves subflow calls between workflow engines on different servers. The calling side encodes a
 * remote-subflow work item as TransmissionData and sends it through the channel. The receiving
 * side decodes it, logs in and starts the named workflow. When that subflow ends, its finish item
 * sends a finish payload back that completes the waiting item, and notify messages report the
 * subflow's state. doExport and doImport build and apply the same payloads without sending them.
 * The engine is fixed at construction; the other collaborators are set afterwards and checked when
 * used.
 */
namespace com.miletra.dna.workflow.engine.remote {
    
    using System;
    using System.Collections;
    
    using com.miletra.dna.workflow;
    using com.miletra.dna.workflow.define;
    using com.miletra.dna.workflow.engine.item;
    using com.miletra.dna.workflow.event_Renamed;
    using com.miletra.util;
    
    /// <summary>
    /// The remote workflow manager.
    /// </summary>
    public sealed class RemoteWorkflowManager
    {

        /// <summary>
        /// 调试状态
        /// </summary>
        public const bool DEBUG = true;

        /// <summary>
        /// 配置项：是否启用远程功能
        /// </summary>
        public const System.String CONFIGURATION_ENABLE_REMOTE = "enableRemote";

        /// <summary>
        /// 配置项：invoke时是否启用异步
        /// </summary>
        public const System.String CONFIGURATION_ASYNC_SEND_INVOKE = "asyncSend_invoke";

        /// <summary>
        /// 配置项：finish时候是否启用异步
        /// </summary>
        public const System.String CONFIGURATION_ASYNC_SEND_FINISH = "asyncSend_finish";

        /// <summary>
        /// 配置项：notify时候是否启用异步
        /// </summary>
        public const System.String CONFIGURATION_ASYNC_SEND_NOTIFY = "asyncSend_notify";

        /// <summary>
        /// 调用消息
        /// </summary>
        public const System.String ACTION_INVOKE = "invoke";

        /// <summary>
        /// 完成消息
        /// </summary>
        public const System.String ACTION_FINISH = "finish";

        /// <summary>
        /// 通知消息
        /// </summary>
        public const System.String ACTION_NODITY = "notify";

        public static readonly System.String STRING_TRUE = System.Convert.ToString(true);

        /// <summary>
        /// Convert.ToString(false) gives "False". invoke, sendback and sendNotify compare the
        /// enableRemote setting to this exact, case-sensitive text. Only "False" switches remote
        /// sending off; a missing key or "false" in lower case leaves it on.
        /// </summary>
        public static readonly System.String STRING_FALSE = System.Convert.ToString(false);

        /// <summary>
        /// Set once by the constructor and never replaced. It supplies the default message
        /// processor, the environment factory, the storage manager and the workflow and process
        /// creation used by the receiving methods.
        /// </summary>
        private WorkflowEngine fEngine;

        /// <summary>
        /// 远程传输配置项
        /// </summary>
        private IDictionary fRemoteConfig;

        /// <summary>
        /// 服务器信息
        /// </summary>
        private IServerInfoProvider fServerInfoProvider;

        /// <summary>
        /// 数据协同器
        /// </summary>
        private IDataCollaborativer fDataCollaborativer;

        /// <summary>
        /// 远程通讯通道
        /// </summary>
        private IRemoteChannel fRemoteChannel;

        /// <summary>
        /// 工作流引擎
        /// </summary>
        public WorkflowEngine Engine {
            get {
                return this.fEngine;
            }
        }

        /// <summary>
        /// 远程传输配置项
        /// </summary>
        public IDictionary RemoteConfig {
            get {
                return this.fRemoteConfig;
            }
            set {
                this.fRemoteConfig = value;
            }
        }

        /// <summary>
        /// 服务器信息
        /// </summary>
        public IServerInfoProvider ServerInfoProvider {
            get {
                return this.fServerInfoProvider;
            }
            set {
                // Stored without validation. It must be set before sendback or notify, because
                // buildSendbackData and buildNotifyData read its Local list without checking the
                // provider for null.
                this.fServerInfoProvider = value;
            }
        }

        /// <summary>
        /// 数据协同器
        /// </summary>
        public IDataCollaborativer DataCollaborativer {
            get {
                return this.fDataCollaborativer;
            }
            set {
                // Optional: when it is null, each path reports or logs the gap and carries on with
                // null business data and request arguments instead of failing.
                this.fDataCollaborativer = value;
            }
        }

        /// <summary>
        /// 远程通讯通道
        /// </summary>
        public IRemoteChannel RemoteChannel {
            get {
                return this.fRemoteChannel;
            }
            set {
                // A null channel is only detected when sendRequest runs, which then reports it as
                // fatal and throws.
                this.fRemoteChannel = value;
            }
        }

        /// <summary>
        /// 创建一个远程工作流管理器。
        /// </summary>
        public RemoteWorkflowManager(WorkflowEngine engine) {
            // Every later method dereferences fEngine, at least to default the message processor,
            // so a null engine is refused here instead of failing later.
            if (engine == null) {
                throw new System.NullReferenceException("远程工作流管理器需要工作流引擎对象，对象不能为空");
            }
            this.fEngine = engine;
        }

        /// <summary>
        /// 获取远程子流程调用或者完成子流程调用工作项传输的目标服务信息
        /// </summary>
        /// <param name="item">
        /// 工作项
        /// </param>
        /// <param name="msgProcessor">
        /// 消息处理器
        /// </param>
        /// <returns>
        /// 目标服务器信息
        /// </returns>
        /// <exception cref="WorkflowException">
        /// 如果远程服务已经成功取得消息发送则抛出，这种情况不需要还原子流程。
        /// </exception>
        internal IServerInfo getTransmissionServerInfo(RemoteSubflowItem item, IMessageProcessor msgProcessor) {
            // The processor is defaulted but, in this overload, only used for the fatal report
            // when the provider is missing.
            if (msgProcessor == null) {
                msgProcessor = fEngine.MessageProcessor;
            }
            {
                String err;
                System.Console.Out.WriteLine("『工作流引擎』准备获取服务实例信息。。。");
                Node node = item.getActiveNode();
                // Only the first binding work of the active node is consulted. With no binding, or
                // an empty handler, the item has no remote target and error 17956871 is thrown
                // before any provider lookup.
                if (node.BindingWorks.size() == 0 || StringUtils.isEmpty(node.BindingWorks.get_Renamed(0).Handler)) {
                    err = "『工作流引擎』【配置错误】工作项[" + item.getGuid() + "]的节点没有远程配置信息。";
                    System.Console.Error.WriteLine(err);
                    throw new WorkflowIdentifiedErrorException(17956871, 4, err, item);
                }
                String handle = node.BindingWorks.get_Renamed(0).Handler;
                // The handler is a comma-separated list with empty entries dropped, so
                // "srvA,,wf1,3" yields ["srvA","wf1","3"]. The first entry names the server
                // instance; buildInvokeData reads the second and third entries from the same
                // string.
                String[] cut = handle.Split(new String[]{ "," }, StringSplitOptions.RemoveEmptyEntries);
                String serverInstance = cut[0];
                // Checked after the handler, so a configuration error wins. Unlike the
                // configuration errors, which are only thrown, this one is also passed to
                // msgProcessor.fatal.
                if (fServerInfoProvider == null) {
                    err = "『工作流引擎』【服务信息提供器丢失】无法获取远程服务器信息。";
                    System.Console.Error.WriteLine(err);
                    msgProcessor.fatal(err, this);
                    throw new WorkflowException(err);
                }
                System.Console.Out.WriteLine("『工作流引擎』开始获取服务实例信息。。。");
                // The provider resolves the instance name; a null result means the name is unknown
                // and raises 17825795 with the item as subject.
                IServerInfo toServerInfo = fServerInfoProvider.getInfo(serverInstance);
                if (toServerInfo == null) {
                    err = "『工作流引擎』【通讯配置错误】无效的服务实例名称:" + serverInstance;
                    System.Console.Error.WriteLine(err);
                    throw new WorkflowIdentifiedErrorException(17825795, 1, err, item);
                }
                System.Console.Out.WriteLine("『工作流引擎』获取到服务实例信息：[" + toServerInfo.ID + "][" + toServerInfo.Name + "][" + toServerInfo.Uris + "]");
                return toServerInfo;
            }
        }

        /// <summary>
        /// 获取结束工作项传输的目标服务信息
        /// </summary>
        /// <param name="item">
        /// 工作项
        /// </param>
        /// <param name="msgProcessor">
        /// 消息处理器
        /// </param>
        /// <returns>
        /// 目标服务器信息
        /// </returns>
        /// <exception cref="WorkflowException">
        /// 如果远程服务已经成功取得消息发送则抛出，这种情况不需要还原子流程。
        /// </exception>
        internal IServerInfo getTransmissionServerInfo(FinishItem item, IMessageProcessor msgProcessor) {
            if (msgProcessor == null) {
                msgProcessor = fEngine.MessageProcessor;
            }
            {
                String err;
                System.Console.Out.WriteLine("『工作流引擎』准备获取服务实例信息。。。");
                // Unlike the invoke overload, the target comes from the call info recorded on this
                // process when it was started remotely, not from node configuration.
                ProcessInstance proc = item.getProcessInstance();
                RemoteSubflowCallInfo info = (RemoteSubflowCallInfo) ((RemoteSubflowCallInfo) proc.getSubflowCallInfo());
                // A process that was not started by a remote invoke carries no call info and so
                // has no caller to reply to, so error 17956865 is thrown.
                if (info == null) {
                    err = "『工作流引擎』【放弃操作】工作项[" + item.getGuid() + "]的远程调用被放弃，因为该流程实例没有远程调用信息。";
                    System.Console.Error.WriteLine(err);
                    throw new WorkflowIdentifiedErrorException(17956865, 2, err, item);
                }
                System.Console.Out.WriteLine("『工作流引擎』开始获取服务实例信息。。。");
                // The caller's server ID serves as both ID and name, together with its recorded
                // URIs; the two trailing arguments are passed as null.
                IServerInfo toServerInfo = new DefaultServerInfo(info.ServerID, info.ServerID, info.ServerUris, null, null);
                System.Console.Out.WriteLine("『工作流引擎』获取到服务实例信息：[" + toServerInfo.ID + "][" + toServerInfo.Name + "][" + toServerInfo.Uris + "]");
                return toServerInfo;
            }
        }

        /// <summary>
        /// 获取远程通知接收方。
        /// </summary>
        /// <param name="process">
        /// 目标流程
        /// </param>
        /// <param name="item">
        /// 目标工作项
        /// </param>
        /// <param name="msgProcessor">
        /// 消息处理器
        /// </param>
        /// <returns>
        /// 远程通知接收方
        /// </returns>
        /// <exception cref="WorkflowException">
        /// 如果远程服务已经成功取得消息发送则抛出，这种情况不需要还原子流程。
        /// </exception>
        internal IServerInfo getTransmissionServerInfo(ProcessInstance process, WorkItem item, IMessageProcessor msgProcessor) {
            if (msgProcessor == null) {
                msgProcessor = fEngine.MessageProcessor;
            }
            {
                String err;
                System.Console.Out.WriteLine("『工作流引擎』准备获取服务实例信息。。。");
                // Same lookup as the FinishItem overload, but keyed on the process itself so it
                // works when item is null; the error names the process as subject.
                RemoteSubflowCallInfo info = (RemoteSubflowCallInfo) ((RemoteSubflowCallInfo) process.getSubflowCallInfo());
                if (info == null) {
                    err = "『工作流引擎』【放弃操作】流程[" + process.Guid + "]的远程通知被放弃，因为该流程实例没有远程调用信息。";
                    System.Console.Error.WriteLine(err);
                    throw new WorkflowIdentifiedErrorException(17956865, 2, err, process);
                }
                System.Console.Out.WriteLine("『工作流引擎』开始获取服务实例信息。。。");
                IServerInfo toServerInfo = new DefaultServerInfo(info.ServerID, info.ServerID, info.ServerUris, null, null);
                System.Console.Out.WriteLine("『工作流引擎』获取到服务实例信息：[" + toServerInfo.ID + "][" + toServerInfo.Name + "][" + toServerInfo.Uris + "]");
                return toServerInfo;
            }
        }

        /// <summary>
        /// 发出远程消息
        /// </summary>
        /// <param name="action">
        /// 消息类型
        /// </param>
        /// <param name="item">
        /// 工作项
        /// </param>
        /// <param name="serverInfo">
        /// 目标服务
        /// </param>
        /// <param name="async">
        /// 是否异步
        /// </param>
        /// <param name="workflowData">
        /// 工作流数据
        /// </param>
        /// <param name="businessData">
        /// 业务数据
        /// </param>
        /// <param name="requestArguments">
        /// 请求参数
        /// </param>
        /// <param name="msgProcessor">
        /// 消息处理器
        /// </param>
        internal void sendRequest(String action, WorkItem item, IServerInfo serverInfo, bool async, sbyte[] workflowData, sbyte[] businessData, IDictionary requestArguments, IMessageProcessor msgProcessor) {
            System.Console.Out.WriteLine("『工作流引擎』准备发送请求。。。");
            // msgProcessor is used without a null check; every caller in this class passes the
            // processor it has already defaulted.
            if (fRemoteChannel == null) {
                String err = "『工作流引擎』【通讯通道丢失】无法发送远程请求。";
                System.Console.Error.WriteLine(err);
                msgProcessor.fatal(err, this);
                throw new WorkflowException(err);
            }
            try {
                // The channel receives the target server, the async flag, the action, then the
                // workflow payload, the business payload and the request arguments.
                fRemoteChannel.send(serverInfo, async, action, workflowData, businessData, requestArguments);
            }
            catch (WorkflowException we) {
                throw we;
            }
            catch (System.Exception exc) {
                String err = "『工作流引擎』发送远程请求的过程中产生了异常。";
                System.Console.Error.WriteLine(err);
                msgProcessor.report(exc, err, item);
                throw new WorkflowEngineException(err, exc);
            }
        }

        /// <summary>
        /// 发起一个远程调用
        /// </summary>
        /// <param name="item">
        /// 远程调用工作项
        /// </param>
        /// <param name="msgProcessor">
        /// 消息处理器
        /// </param>
        /// <exception cref="WorkflowException">
        /// 远程过程发生失败
        /// </exception>
        public void invoke(RemoteSubflowItem item, IMessageProcessor msgProcessor) {
            System.Console.Out.WriteLine("『工作流引擎』准备发起一个远程子流程调用。。。");
            if (msgProcessor == null) {
                msgProcessor = fEngine.MessageProcessor;
            }
            {
                String err;
                // A missing setting leaves remote mode on. Only the exact value STRING_FALSE
                // refuses the call with 17825793, which is thrown without being reported.
                String enableRemote = msgProcessor.getConfiguration(CONFIGURATION_ENABLE_REMOTE);
                if ((Object) enableRemote != null && enableRemote.Equals(STRING_FALSE)) {
                    err = "『工作流引擎』【远程模式未启用】这可能是错误也可能是在执行导出操作";
                    System.Console.Error.WriteLine(err);
                    throw new WorkflowIdentifiedErrorException(17825793, 2, err, item);
                }
                // Server resolution comes first because its result supplies both the login
                // credentials written into the payload and the ID handed to the data collaborator.
                IServerInfo toServerInfo = getTransmissionServerInfo(item, msgProcessor);
                Workflow workflow = item.Workflow;
                sbyte[] data = buildInvokeData(item, toServerInfo, msgProcessor);
                sbyte[] businessData = null;
                IDictionary requestArguments = null;
                // Without a collaborator the gap is reported through msgProcessor.error with code
                // 18022402, but the invoke is still sent with null business data and arguments.
                if (fDataCollaborativer != null) {
                    businessData = fDataCollaborativer.getData(workflow, item.getProcessInstance(), item, toServerInfo.ID);
                    requestArguments = fDataCollaborativer.getRequestArguments(workflow, item.getProcessInstance(), item, toServerInfo.ID);
                }
                else {
                    err = "『工作流引擎』【数据协同器丢失】无法获取业务数据";
                    System.Console.Error.WriteLine(err);
                    msgProcessor.error(18022402, 2, err, item);
                }
                // Convert.ToBoolean returns false for a null string and throws FormatException for
                // text other than true or false in any letter case. An unset asyncSend_invoke
                // therefore means a synchronous send.
                bool async = System.Convert.ToBoolean(msgProcessor.getConfiguration(CONFIGURATION_ASYNC_SEND_INVOKE));
                this.sendRequest(ACTION_INVOKE, item, toServerInfo, async, data, businessData, requestArguments, msgProcessor);
                System.Console.Out.WriteLine("『工作流引擎』发起一个远程子流程调用完成");
            }
        }

        /// <summary>
        /// 构建Invoke数据
        /// </summary>
        /// <param name="item">
        /// 远程子流程工作项
        /// </param>
        /// <param name="serverInfo">
        /// 远程目标服务器信息
        /// </param>
        /// <param name="msgProcessor">
        /// 消息处理器
        /// </param>
        /// <returns>
        /// 用于数据交换的编码字节数组
        /// </returns>
        /// <exception cref="WorkflowException">
        /// 遇到错误
        /// </exception>
        internal sbyte[] buildInvokeData(RemoteSubflowItem item, IServerInfo serverInfo, IMessageProcessor msgProcessor) {
            if (msgProcessor == null) {
                msgProcessor = fEngine.MessageProcessor;
            }
            Node node = item.getActiveNode();
            // Repeats the binding check of getTransmissionServerInfo, so a node without a handler
            // fails here with 17956871 as well.
            if (node.BindingWorks.size() == 0 || StringUtils.isEmpty(node.BindingWorks.get_Renamed(0).Handler)) {
                String err = "『工作流引擎』【配置错误】工作项[" + item.getGuid() + "]的节点没有远程配置信息。";
                System.Console.Error.WriteLine(err);
                throw new WorkflowIdentifiedErrorException(17956871, 4, err, item);
            }
            ParameterMaps maps = node.BindingWorks.get_Renamed(0).ParameterMaps;
            String handle = node.BindingWorks.get_Renamed(0).Handler;
            String[] cut = handle.Split(new String[]{ "," }, StringSplitOptions.RemoveEmptyEntries);
            // The handler needs at least three non-empty comma-separated entries. With
            // "srvA,wf1,3", target is "wf1" and argument is "3". On the receiving side,
            // startInstance opens workflow "wf1" at version 3 after long.Parse.
            String serviceRef = cut[1];
            String argument = cut[2];
            ProcessInstance proc = item.getProcessInstance();
            // The provider is dereferenced directly. In invoke and doExport,
            // getTransmissionServerInfo has already thrown if it was missing.
            IServerInfo[] fromServerInfo = fServerInfoProvider.Local;
            // The local list must be non-empty and free of null entries, since the first entry's
            // ID becomes the sender ID and getUris reads every entry. Either fault raises
            // 17891332.
            if (fromServerInfo == null || fromServerInfo.Length == 0) {
                String err = "『工作流引擎』【无效数据】工作项[" + item.getGuid() + "]的远程调用被放弃，因为无法取得本地服务的信息，请检查服务器配置。";
                System.Console.Error.WriteLine(err);
                throw new WorkflowIdentifiedErrorException(17891332, 2, err, fServerInfoProvider);
            }
            for (int i = 0, imax = fromServerInfo.Length; i < imax; i++) {
                IServerInfo si = fromServerInfo[i];
                if (si == null) {
                    String err = "『工作流引擎』【无效数据】工作项[" + item.getGuid() + "]的远程调用被放弃，因为本地服务的信息中存在不合法值，请检查服务器配置。";
                    System.Console.Error.WriteLine(err);
                    throw new WorkflowIdentifiedErrorException(17891332, 2, err, fServerInfoProvider);
                }
            }
            TransmissionData data = new TransmissionData();
            data.action = ACTION_INVOKE;
            // The credentials belong to the target server. startInstance hands them to remoteLogin
            // on the receiving side.
            data.loginUser = serverInfo.UserName;
            data.loginPassword = serverInfo.Password;
            data.target = serviceRef;
            data.argument = argument;
            // The receiver stores serverID and serverUris in its RemoteSubflowCallInfo. Its finish
            // and notify messages are later addressed back to this server through them.
            data.serverID = fromServerInfo[0].ID;
            data.serverUris = RemoteWorkflowManager.getUris(fromServerInfo);
            // sponsor, process, node and item identify this calling work item. On the remote side,
            // item becomes callInfo.ItemID and returns as the target of the finish and notify
            // messages.
            data.sponsor = item.getLockedUser();
            data.process = item.ProcessGuid;
            data.node = item.ActiveNodeName;
            data.item = item.getGuid();
            data.async = item.getActiveNode().Async;
            data.dimList = item.Dimensions;
            data.inMap = new Hashtable();
            data.outMap = new Hashtable();
            ParameterMap[] ms = maps.toArray();
            for (int i = 0, imax = ms.Length; i < imax; i++) {
                ParameterMap m = ms[i];
                // IN and INOUT maps fill inMap keyed by WorkParam. OUT and INOUT maps fill outMap
                // further down, so an INOUT map appears in both.
                if (m.MapType == MapType.IN || m.MapType == MapType.INOUT) {
                    String parameterString = null;
                    // PARAMETER reads the named process parameter and casts it to String, so a
                    // non-string value makes the cast throw. CONSTANT sends the FlowParam text
                    // itself, and EXPRESSION evaluates FlowParam in the item's environment. Each
                    // result goes through encodeString.
                    if (m.ParamType == MapParameterType.PARAMETER) {
                        parameterString = RemoteDataManager.Default.encodeString((String) ((Object) proc.getParam(m.FlowParam, true)));
                    }
                    else if (m.ParamType == MapParameterType.CONSTANT) {
                        parameterString = RemoteDataManager.Default.encodeString(m.FlowParam);
                    }
                    else if (m.ParamType == MapParameterType.EXPRESSION) {
                        Object toCastObject = item.Env.evaluate(m.FlowParam, item, item.getProcessInstance());
                        {
                            String res = null;
                            // DateTime results use the fixed yyyy-MM-dd HH:mm:ss pattern with a
                            // 24-hour clock and no time zone. Other values use ToString, and a
                            // null result stays null before encoding.
                            if (toCastObject is System.DateTime) {
                                res = ((System.DateTime) toCastObject).ToString("yyyy-MM-dd HH:mm:ss");
                            }
                            else {
                                res = toCastObject == null ? null : toCastObject.ToString();
                            }
                            parameterString = RemoteDataManager.Default.encodeString(res);
                        }
                    }
                    // Any null, including an unhandled ParamType or a null from encodeString, is
                    // sent as an empty string. Every IN or INOUT WorkParam is therefore present in
                    // inMap.
                    if (parameterString == null) {
                        parameterString = "";
                    }
                    data.inMap[m.WorkParam] = parameterString;
                }
                if (m.MapType == MapType.OUT || m.MapType == MapType.INOUT) {
                    // Only PARAMETER outputs are recorded, mapping WorkParam to FlowParam. The
                    // receiver keeps this map as its call info's ParamOut, whose keys
                    // buildSendbackData and buildNotifyData later read.
                    if (m.ParamType == MapParameterType.PARAMETER) {
                        data.outMap[m.WorkParam] = m.FlowParam;
                    }
                }
            }
            // encode turns the filled TransmissionData into the bytes sent as workflowData;
            // decodeTransmissionData performs the reverse on the receiving side.
            sbyte[] workflowData = RemoteDataManager.Default.encode(data);
            return workflowData;
        }

        /// <summary>
        /// 开始远程流程实例
        /// </summary>
        /// <param name="data">
        /// 传输数据
        /// </param>
        /// <param name="businessData">
        /// 业务数据
        /// </param>
        /// <param name="requestArguments">
        /// 请求参数
        /// </param>
        /// <param name="msgProcessor">
        /// 消息处理器
        /// </param>
        /// <exception cref="WorkflowException">
        /// 遇到错误
        /// </exception>
        public void startInstance(TransmissionData data, sbyte[] businessData, IDictionary requestArguments, IMessageProcessor msgProcessor) {
            System.Console.Out.WriteLine("『工作流引擎』准备发起一个子流程实例。。。");
            if (msgProcessor == null) {
                msgProcessor = fEngine.MessageProcessor;
            }
            {
                String err;
                // The call info records the caller's server, URIs, sponsor, node, item, process,
                // async flag and out map. It serves as both the duplicate-check key and the info
                // attached to the new process.
                RemoteSubflowCallInfo callInfo = new RemoteSubflowCallInfo(data.serverID, data.serverUris, data.sponsor, data.node, data.item, data.process, data.async, data.outMap);
                WorkflowEnv env = fEngine.EnvFactory.createWorkflowEnv();
                // Authentication uses the credentials the caller copied from its target server
                // info. A failure raises 18153473 before any workflow is opened.
                if (!env.remoteLogin(data.loginUser, data.loginPassword)) {
                    err = "『工作流引擎』【未许可的子流程调用】身份验证失败：用户名\"" + data.loginUser + "\"";
                    System.Console.Error.WriteLine(err);
                    throw new WorkflowIdentifiedErrorException(18153473, 1, err, data);
                }
                String workflowRef = data.target;
                // argument carries the workflow version. It is parsed outside the try block, so
                // non-numeric text surfaces as a FormatException rather than as the 17825797 error
                // below.
                long version = long.Parse(data.argument);
                Workflow workflow = null;
                try {
                    // Any failure opening the workflow, whatever its type, becomes 17825797
                    // carrying the original exception's message.
                    workflow = fEngine.openWorkflowByGuid(workflowRef, version);
                }
                catch (System.Exception exc) {
                    err = "『工作流引擎』【流程配置错误】无效的流程（" + workflowRef + "," + version + "）:" + exc.Message;
                    System.Console.Error.WriteLine(err);
                    throw new WorkflowIdentifiedErrorException(17825797, 2, err, callInfo);
                }
                var storage = this.Engine.StorageManager.EngineStorage;
                if (storage == null) throw new WorkflowEngineException("没有获得工作流存储接口");
                // Looks for earlier processes of this workflow started by the same call. An
                // ACTIVE, SUSPENDED or INITIATED one refuses the request with 18087937, while
                // processes in any other state allow a new start. A resent invoke thus cannot
                // start a second live instance.
                IList processList = storage.findProcessByWorkflowAndSubflowCallInfo(workflow, callInfo);
                if (processList != null && processList.Count > 0) {
                    foreach (Process process in processList) {
                        switch (process.State.Value) {
                            case EnumProcessState.EnumValues.ACTIVE:
                            case EnumProcessState.EnumValues.SUSPENDED:
                            case EnumProcessState.EnumValues.INITIATED:
                                err = "『工作流引擎』【流程重复发起】目标流程已经存在（" + ((Process) processList[0]).Guid + "）";
                                System.Console.Error.WriteLine(err);
                                throw new WorkflowIdentifiedErrorException(18087937, 2, err, callInfo);
                        }
                    }
                }
                System.Console.Out.WriteLine("『工作流引擎』开始发起流程实例。。。");
                ProcessInstance proc = fEngine.createProcessInstance(workflow, env);
                // The call info is attached right after creation, so the process knows its caller
                // before parameters and business data are applied and before it starts.
                proc.setSubflowCallInfo(callInfo);
                System.Console.Out.WriteLine("『工作流引擎』开始同步参数。。。");
                Parameters ps = proc.Workflow.Parameters;
                com.miletra.dna.workflow.define.Parameter[] parameters = ps.toArray();
                // Only declared workflow parameters whose names appear in inMap are set, converted
                // from text by Parameter.getValue. Extra keys are ignored, and parameters without
                // a key are left untouched.
                for (int i = 0, imax = parameters.Length; i < imax; i++) {
                    com.miletra.dna.workflow.define.Parameter param = parameters[i];
                    String valueString = (String) data.inMap[param.Name];
                    if (valueString != null) proc.setParam(param.Name, param.getValue(valueString));
                }
                // An IList is used as it is; any other non-null dimension collection is copied
                // into a new ArrayList.
                if (data.dimList is IList) {
                    proc.AdditionalDimensions = (System.Collections.IList) data.dimList;
                }
                else if (data.dimList != null) {
                    proc.AdditionalDimensions = new System.Collections.ArrayList(data.dimList);
                }
                System.Console.Out.WriteLine("『工作流引擎』开始同步数据。。。");
                if (fDataCollaborativer != null) {
                    try {
                        // Business data is applied with no work item, since the process has not
                        // started yet and has no entry item.
                        fDataCollaborativer.setData(workflow, proc, null, data.serverID, businessData);
                    }
                    catch (WorkflowProcessedException wpe) {
                        // An already processed exception is rethrown as it is. Other workflow
                        // exceptions get code 18022403 unless they already carry an identified
                        // code, and non-workflow exceptions propagate unwrapped.
                        throw wpe;
                    }
                    catch (WorkflowException we) {
                        if (!(we is WorkflowIdentifiedErrorException)) {
                            we = new WorkflowIdentifiedErrorException(18022403, 2, we, callInfo);
                        }
                        throw we;
                    }
                }
                else {
                    err = "『工作流引擎』【数据协同器丢失】无法设置业务数据";
                    System.Console.Error.WriteLine(err);
                    // Without a collaborator the missing data is reported with 18022403, but the
                    // process still starts.
                    msgProcessor.error(18022403, 2, err, callInfo);
                }
                // The ready event goes out before start, so listeners see the process with
                // parameters and data set but no entry item. The started event follows only when
                // start returns an entry item, which is saved first.
                msgProcessor.nodity(new RemoteSubflowReadyStartEvent(callInfo.InstanceID, null, proc.Guid, proc, requestArguments));
                System.Console.Out.WriteLine("『工作流引擎』流程开始。。。");
                WorkItem entry = proc.start(msgProcessor);
                if (entry != null) {
                    entry.save(msgProcessor);
                    msgProcessor.nodity(new RemoteSubflowStartedEvent(callInfo.InstanceID, null, proc.Guid, proc, entry.getGuid(), entry, requestArguments));
                }
            }
        }

        /// <summary>
        /// 完成一个远程子流程调用
        /// </summary>
        /// <param name="item">
        /// 远程子流程调用工作项
        /// </param>
        /// <param name="msgProcessor">
        /// 消息处理器
        /// </param>
        /// <exception cref="WorkflowException">
        /// 远程过程发生失败
        /// </exception>
        public void sendback(FinishItem item, IMessageProcessor msgProcessor) {
            System.Console.Out.WriteLine("『工作流引擎』准备完成子流程调用。。。");
            if (msgProcessor == null) {
                msgProcessor = fEngine.MessageProcessor;
            }
            {
                String err;
                String enableRemote = msgProcessor.getConfiguration(CONFIGURATION_ENABLE_REMOTE);
                // Same switch as in invoke: only the exact STRING_FALSE value blocks the finish
                // message, and it is thrown without being reported.
                if ((Object) enableRemote != null && enableRemote.Equals(STRING_FALSE)) {
                    err = "『工作流引擎』【远程模式未启用】这可能是错误也可能是在执行导出操作";
                    System.Console.Error.WriteLine(err);
                    throw new WorkflowIdentifiedErrorException(17825793, 2, err, item);
                }
                Workflow workflow = item.Workflow;
                // The reply goes to the caller recorded on this process, so a process without
                // remote call info fails here with 17956865.
                IServerInfo toServerInfo = getTransmissionServerInfo(item, msgProcessor);
                sbyte[] data = buildSendbackData(item, toServerInfo, msgProcessor);
                sbyte[] businessData = null;
                IDictionary requestArguments = null;
                if (fDataCollaborativer != null) {
                    businessData = fDataCollaborativer.getData(workflow, item.getProcessInstance(), item, toServerInfo.ID);
                    requestArguments = fDataCollaborativer.getRequestArguments(workflow, item.getProcessInstance(), item, toServerInfo.ID);
                }
                else {
                    err = "『工作流引擎』【数据协同器丢失】无法设置业务数据";
                    System.Console.Error.WriteLine(err);
                    // Reported with 18022402 as in invoke; the finish message is still sent,
                    // without business data or request arguments.
                    msgProcessor.error(18022402, 2, err, item);
                }
                // Parsed the same way as for invoke, so an unset asyncSend_finish means a
                // synchronous send.
                bool async = System.Convert.ToBoolean(msgProcessor.getConfiguration(CONFIGURATION_ASYNC_SEND_FINISH));
                this.sendRequest(ACTION_FINISH, item, toServerInfo, async, data, businessData, requestArguments, msgProcessor);
                System.Console.Out.WriteLine("『工作流引擎』完成子流程调用完成。。。");
            }
        }

        /// <summary>
        /// 构建Sendback数据
        /// </summary>
        /// <param name="item">
        /// 远程子流程工作项
        /// </param>
        /// <param name="serverInfo">
        /// 远程目标服务器信息
        /// </param>
        /// <param name="msgProcessor">
        /// 消息处理器
        /// </param>
        /// <returns>
        /// 用于数据交换的编码字节数组
        /// </returns>
        /// <exception cref="WorkflowException">
        /// 遇到错误
        /// </exception>
        internal sbyte[] buildSendbackData(FinishItem item, IServerInfo serverInfo, IMessageProcessor msgProcessor) {
            if (msgProcessor == null) {
                msgProcessor = fEngine.MessageProcessor;
            }
            {
                String err;
                ProcessInstance proc = item.getProcessInstance();
                // The call info is checked again here, with the process rather than the item as
                // the error subject.
                RemoteSubflowCallInfo callInfo = (RemoteSubflowCallInfo) ((RemoteSubflowCallInfo) proc.getSubflowCallInfo());
                if (callInfo == null) {
                    err = "『工作流引擎』【放弃操作】工作项[" + item.getGuid() + "]的远程调用被放弃，因为该流程实例没有远程调用信息。";
                    System.Console.Error.WriteLine(err);
                    throw new WorkflowIdentifiedErrorException(17956865, 2, err, proc);
                }
                // Same local-server rules as in buildInvokeData: a non-empty list without null
                // entries, otherwise 17891332.
                IServerInfo[] fromServerInfo = fServerInfoProvider.Local;
                if (fromServerInfo == null || fromServerInfo.Length == 0) {
                    err = "『工作流引擎』【无效数据】工作项[" + item.getGuid() + "]的远程调用被放弃，因为无法取得本地服务的信息，请检查服务器配置。";
                    System.Console.Error.WriteLine(err);
                    throw new WorkflowIdentifiedErrorException(17891332, 2, err, fServerInfoProvider);
                }
                for (int i = 0, imax = fromServerInfo.Length; i < imax; i++) {
                    IServerInfo si = fromServerInfo[i];
                    if (si == null) {
                        err = "『工作流引擎』【无效数据】工作项[" + item.getGuid() + "]的远程调用被放弃，因为本地服务的信息中存在不合法值，请检查服务器配置。";
                        System.Console.Error.WriteLine(err);
                        throw new WorkflowIdentifiedErrorException(17891332, 2, err, fServerInfoProvider);
                    }
                }
                TransmissionData data = new TransmissionData();
                data.action = ACTION_FINISH;
                // target is the caller's work item guid recorded at startInstance. argument is
                // LastManualAction as text, which finish reads back with int.Parse as the
                // completion rate, so 2 travels as "2".
                data.target = callInfo.ItemID;
                data.argument = System.Convert.ToString(item.LastManualAction);
                data.serverID = fromServerInfo[0].ID;
                data.serverUris = RemoteWorkflowManager.getUris(fromServerInfo);
                data.loginUser = serverInfo.UserName;
                data.loginPassword = serverInfo.Password;
                data.sponsor = item.getLockedUser();
                data.process = item.ProcessGuid;
                data.node = item.ActiveNodeName;
                data.item = item.getGuid();
                data.async = item.getActiveNode().Async;
                data.dimList = item.Dimensions;
                data.inMap = new Hashtable();
                data.outMap = new Hashtable();
                IDictionary paramMap = callInfo.ParamOut;
                if (paramMap != null) {
                    {
                        // Each ParamOut key, taken through a SupportClass set built from its Keys,
                        // names a parameter of this subflow process. Its current value is sent
                        // back under the same key, cast to String, and a null value stays null.
                        SupportClass.SetSupport keys = new SupportClass.HashSetSupport(paramMap.Keys);
                        for (System.Collections.IEnumerator it = keys.GetEnumerator(); it.MoveNext(); ) {
                            Object nameObj = it.Current;
                            String valObj = ((String) proc.getParam((String) nameObj, true));
                            data.inMap[nameObj] = valObj;
                        }
                    }
                }
                sbyte[] workflowData = RemoteDataManager.Default.encode(data);
                return workflowData;
            }
        }

        /// <summary>
        /// 完成一个远程子流程调用
        /// </summary>
        /// <param name="data">
        /// 传输数据
        /// </param>
        /// <param name="businessData">
        /// 业务数据
        /// </param>
        /// <param name="requestArguments">
        /// 请求参数
        /// </param>
        /// <param name="msgProcessor">
        /// 消息处理器
        /// </param>
        /// <exception cref="WorkflowException">
        /// 远程过程发生失败
        /// </exception>
        public void finish(TransmissionData data, sbyte[] businessData, IDictionary requestArguments, IMessageProcessor msgProcessor) {
            System.Console.Out.WriteLine("『工作流引擎』开始完成一个子流程调用工作项。。。");
            if (msgProcessor == null) {
                msgProcessor = fEngine.MessageProcessor;
            }
            {
                String err;
                RemoteSubflowCallInfo callInfo = new RemoteSubflowCallInfo(data.serverID, data.serverUris, data.sponsor, data.node, data.item, data.process, data.async, data.outMap);
                WorkflowEnv env = fEngine.EnvFactory.createWorkflowEnv();
                // target is the caller's RemoteSubflowItem guid and argument the rate as text.
                // int.Parse throws on non-numeric text before any lookup.
                String itemID = data.target;
                int rate = int.Parse(data.argument);
                // The item is loaded in a fresh environment. An unknown guid or another item type
                // gives 17956866 and a non-active item gives 17956869, so a repeated finish for an
                // already completed item is refused.
                BaseWorkItem item = fEngine.StorageManager.EngineStorage.getWorkItemByGuid(itemID, env);
                if (!(item is RemoteSubflowItem)) {
                    err = "『工作流引擎』【流程请求错误】指定的节点不存在或者不是远程子流程调用节点：" + itemID;
                    System.Console.Error.WriteLine(err);
                    throw new WorkflowIdentifiedErrorException(17956866, 2, err, data);
                }
                if (item.getState() != EnumWorkItemState.ACTIVE) {
                    err = "『工作流引擎』【流程请求错误】指定的远程子流程调用节点不处于激活状态，可能已经被完成：" + itemID;
                    System.Console.Error.WriteLine(err);
                    throw new WorkflowIdentifiedErrorException(17956869, 2, err, data);
                }
                Workflow workflow = item.Workflow;
                ProcessInstance proc = item.getProcessInstance();
                System.Console.Out.WriteLine("『工作流引擎』开始同步参数。。。");
                // Returned values are written into the caller's process by parameter name, the
                // same way startInstance applies them. Only keys that match a declared parameter
                // name take effect.
                Parameters ps = proc.Workflow.Parameters;
                com.miletra.dna.workflow.define.Parameter[] parameters = ps.toArray();
                for (int i = 0, imax = parameters.Length; i < imax; i++) {
                    com.miletra.dna.workflow.define.Parameter param = parameters[i];
                    String valueString = (String) data.inMap[param.Name];
                    if (valueString != null) proc.setParam(param.Name, param.getValue(valueString));
                }
                if (data.dimList is IList) {
                    proc.AdditionalDimensions = (System.Collections.IList) data.dimList;
                }
                else if (data.dimList != null) {
                    proc.AdditionalDimensions = new System.Collections.ArrayList(data.dimList);
                }
                System.Console.Out.WriteLine("『工作流引擎』开始同步数据。。。");
                if (fDataCollaborativer != null) {
                    try {
                        // Business data is applied together with the waiting item. Exceptions are
                        // handled as in startInstance, except that the wrapped error names the
                        // item as subject.
                        fDataCollaborativer.setData(workflow, item.getProcessInstance(), item, data.serverID, businessData);
                    }
                    catch (WorkflowProcessedException wpe) {
                        throw wpe;
                    }
                    catch (WorkflowException we) {
                        if (!(we is WorkflowIdentifiedErrorException)) {
                            we = new WorkflowIdentifiedErrorException(18022403, 2, we, item);
                        }
                        throw we;
                    }
                }
                else {
                    // A missing collaborator is only written to the console. Nothing is reported
                    // to msgProcessor, and the item is still completed.
                    err = "『工作流引擎』【数据协同器丢失】无法设置业务数据";
                    System.Console.Error.WriteLine(err);
                }
                // The ready-complete event carries the sending subflow's process guid from the
                // payload. It is raised before complete, while the item is still active.
                msgProcessor.nodity(new RemoteSubflowItemReadyCompleteEvent(data.process, null, item.getGuid(), item.NodeType, item, requestArguments));
                System.Console.Out.WriteLine("『工作流引擎』完成远程子流程工作项。。。");
                // complete receives the rate that the subflow sent as its LastManualAction.
                item.complete(rate, msgProcessor);
            }
        }

        /// <summary>
        /// 解析传输数据
        /// </summary>
        /// <param name="workflowData">
        /// 工作流数据
        /// </param>
        /// <param name="msgProcessor">
        /// 消息处理器
        /// </param>
        /// <returns>
        /// 目标服务实例信息
        /// </returns>
        public TransmissionData decodeTransmissionData(sbyte[] workflowData, IMessageProcessor msgProcessor) {
            if (msgProcessor == null) {
                msgProcessor = fEngine.MessageProcessor;
            }
            System.Console.Out.WriteLine("『工作流引擎』开始解码流程数据。。。");
            TransmissionData data = null;
            try {
                // Workflow exceptions from decode pass through. Any other exception becomes
                // 18022401 with the original exception as subject, so a corrupt payload is
                // reported as a data exchange error.
                data = RemoteDataManager.Default.decode(workflowData);
            }
            catch (WorkflowException we) {
                throw we;
            }
            catch (System.Exception exc) {
                String err = "『工作流引擎』【数据交换错误】解析数据失败:" + exc.Message;
                System.Console.Error.WriteLine(err);
                throw new WorkflowIdentifiedErrorException(18022401, 1, err, exc);
            }
            return data;
        }

        /// <summary>
        /// 远程流程通知
        /// </summary>
        /// <param name="process">
        /// 流程
        /// </param>
        /// <param name="item">
        /// 工作项
        /// </param>
        /// <param name="problemID">
        /// 问题标识
        /// </param>
        /// <param name="problemMsg">
        /// 问题描述
        /// </param>
        /// <param name="exc">
        /// 问题异常
        /// </param>
        /// <param name="msgProcessor">
        /// 消息处理器
        /// </param>
        public void sendNotify(ProcessInstance process, WorkItem item, int problemID, String problemMsg, System.Exception exc, IMessageProcessor msgProcessor) {
            System.Console.Out.WriteLine("『工作流引擎』准备进行远程通知。。。");
            if (msgProcessor == null) {
                msgProcessor = fEngine.MessageProcessor;
            }
            {
                String err;
                String enableRemote = msgProcessor.getConfiguration(CONFIGURATION_ENABLE_REMOTE);
                if ((Object) enableRemote != null && enableRemote.Equals(STRING_FALSE)) {
                    err = "『工作流引擎』【远程模式未启用】这可能是错误也可能是在执行导出操作";
                    System.Console.Error.WriteLine(err);
                    // item may be null for a notification, so the error subject falls back to the
                    // process.
                    throw new WorkflowIdentifiedErrorException(17825793, 2, err, ((Object) item) == null?((Object) process):item);
                }
                // With no item, the workflow passed to the collaborator is null.
                Workflow workflow = item != null ? item.Workflow : null;
                IServerInfo toServerInfo = getTransmissionServerInfo(process, item, msgProcessor);
                sbyte[] data = buildNotifyData(process, item, toServerInfo, msgProcessor);
                sbyte[] businessData = null;
                IDictionary requestArguments = null;
                // Notify never sends business data; only request arguments are collected. A
                // missing collaborator is reported with 18022402 against the item, which may be
                // null.
                if (fDataCollaborativer != null) {
                    requestArguments = fDataCollaborativer.getRequestArguments(workflow, process, item, toServerInfo.ID);
                }
                else {
                    err = "『工作流引擎』【数据协同器丢失】无法设置业务数据";
                    System.Console.Error.WriteLine(err);
                    msgProcessor.error(18022402, 2, err, item);
                }
                // Parsed like the other async settings, so an unset asyncSend_notify means a
                // synchronous send.
                bool async = System.Convert.ToBoolean(msgProcessor.getConfiguration(CONFIGURATION_ASYNC_SEND_NOTIFY));
                this.sendRequest(ACTION_NODITY, item, toServerInfo, async, data, businessData, requestArguments, msgProcessor);
                System.Console.Out.WriteLine("『工作流引擎』远程通知完成。。。");
            }
        }

        /// <summary>
        /// 构建Notify数据
        /// </summary>
        /// <param name="process">
        /// 流程实例
        /// </param>
        /// <param name="item">
        /// 工作项
        /// </param>
        /// <param name="serverInfo">
        /// 远程目标服务器信息
        /// </param>
        /// <param name="msgProcessor">
        /// 消息处理器
        /// </param>
        /// <returns>
        /// 用于数据交换的编码字节数组
        /// </returns>
        /// <exception cref="WorkflowException">
        /// 遇到错误
        /// </exception>
        internal sbyte[] buildNotifyData(ProcessInstance process, WorkItem item, IServerInfo serverInfo, IMessageProcessor msgProcessor) {
            if (msgProcessor == null) {
                msgProcessor = fEngine.MessageProcessor;
            }
            {
                String err;
                RemoteSubflowCallInfo callInfo = (RemoteSubflowCallInfo) ((RemoteSubflowCallInfo) process.getSubflowCallInfo());
                if (callInfo == null) {
                    err = "『工作流引擎』【放弃操作】流程[" + process.Guid + "]的远程通知被放弃，因为该流程实例没有远程调用信息。";
                    System.Console.Error.WriteLine(err);
                    throw new WorkflowIdentifiedErrorException(17956865, 2, err, process);
                }
                IServerInfo[] fromServerInfo = fServerInfoProvider.Local;
                if (fromServerInfo == null || fromServerInfo.Length == 0) {
                    err = "『工作流引擎』【无效数据】流程[" + process.Guid + "]的远程通知被放弃，因为无法取得本地服务的信息，请检查服务器配置。";
                    System.Console.Error.WriteLine(err);
                    throw new WorkflowIdentifiedErrorException(17891332, 2, err, fServerInfoProvider);
                }
                for (int i = 0, imax = fromServerInfo.Length; i < imax; i++) {
                    IServerInfo si = fromServerInfo[i];
                    if (si == null) {
                        err = "『工作流引擎』【无效数据】流程[" + process.Guid + "]的远程通知被放弃，因为本地服务的信息中存在不合法值，请检查服务器配置。";
                        System.Console.Error.WriteLine(err);
                        throw new WorkflowIdentifiedErrorException(17891332, 2, err, fServerInfoProvider);
                    }
                }
                TransmissionData data = new TransmissionData();
                data.action = ACTION_NODITY;
                data.target = callInfo.ItemID;
                // argument is the state's name() text. responseNotify turns it back with
                // EnumProcessState.valueOf, so both sides must share the same state names.
                data.argument = System.Convert.ToString(process.State.name());
                data.serverID = fromServerInfo[0].ID;
                data.serverUris = RemoteWorkflowManager.getUris(fromServerInfo);
                data.loginUser = serverInfo.UserName;
                data.loginPassword = serverInfo.Password;
                // Without an item, the sponsor, node, item and dimension fields are null and async
                // is false. node here uses the active node's Name rather than ActiveNodeName.
                data.sponsor = item != null ? item.getLockedUser() : null;
                data.process = process.Guid;
                data.node = item != null ? item.getActiveNode().Name : null;
                data.item = item != null ? item.getGuid() : null;
                data.async = item != null ? item.getActiveNode().Async : false;
                data.dimList = item != null ? item.Dimensions : null;
                data.inMap = new Hashtable();
                data.outMap = new Hashtable();
                // ParamOut values are read from the process as in buildSendbackData, so each
                // notification also carries the current output values.
                IDictionary paramMap = callInfo.ParamOut;
                if (paramMap != null) {
                    {
                        SupportClass.SetSupport keys = new SupportClass.HashSetSupport(paramMap.Keys);
                        for (System.Collections.IEnumerator it = keys.GetEnumerator(); it.MoveNext(); ) {
                            Object nameObj = it.Current;
                            String valObj = (String) process.getParam((String) nameObj, true);
                            data.inMap[nameObj] = valObj;
                        }
                    }
                }
                sbyte[] workflowData = RemoteDataManager.Default.encode(data);
                return workflowData;
            }
        }

        /// <summary>
        /// 返回远程通知
        /// </summary>
        /// <param name="data">
        /// 传输数据
        /// </param>
        /// <param name="businessData">
        /// 业务数据
        /// </param>
        /// <param name="requestArguments">
        /// 请求参数
        /// </param>
        /// <param name="msgProcessor">
        /// 消息处理器
        /// </param>
        public void responseNotify(TransmissionData data, sbyte[] businessData, IDictionary requestArguments, IMessageProcessor msgProcessor) {
            System.Console.Out.WriteLine("『工作流引擎』开始处理收到的通知。。。");
            if (msgProcessor == null) {
                msgProcessor = fEngine.MessageProcessor;
            }
            {
                String err;
                WorkflowEnv env = fEngine.EnvFactory.createWorkflowEnv();
                String itemID = data.target;
                // valueOf runs before the item lookup, so an unknown state name fails before an
                // unknown item does.
                EnumProcessState state = EnumProcessState.valueOf(data.argument);
                BaseWorkItem item = fEngine.StorageManager.EngineStorage.getWorkItemByGuid(itemID, env);
                // Only the item type is checked, not its state. Nothing is changed here; the state
                // is only passed on to listeners in RemoteSubflowStateChangedEvent.
                if (!(item is RemoteSubflowItem)) {
                    err = "『工作流引擎』【流程请求错误】指定的节点不存在或者不是远程子流程调用节点：" + itemID;
                    System.Console.Error.WriteLine(err);
                    throw new WorkflowIdentifiedErrorException(17956866, 2, err, data);
                }
                msgProcessor.nodity(new RemoteSubflowStateChangedEvent(data.process, null, state, item.getGuid(), (RemoteSubflowItem) item, requestArguments));
                System.Console.Out.WriteLine("『工作流引擎』已完成对通知的处理。。。");
            }
        }

        /// <summary>
        /// 请求替代远程处理
        /// </summary>
        /// <param name="item">
        /// 远程子流程调用工作项
        /// </param>
        /// <param name="rate">
        /// 替代处理的结果代码
        /// </param>
        /// <param name="msg">
        /// 替代处理的结果说明
        /// </param>
        /// <param name="exc">
        /// 替代处理的结果异常
        /// </param>
        /// <param name="msgProcessor">
        /// 消息处理器
        /// </param>
        /// <returns>
        /// 请求成功则返回true否则返回false
        /// </returns>
        public bool forceFailed(RemoteSubflowItem item, int rate, String msg, System.Exception exc, IMessageProcessor msgProcessor) {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// 计算工作项的导出数据
        /// </summary>
        /// <param name="item">
        /// 工作项
        /// </param>
        /// <param name="msgProcessor">
        /// 消息处理器
        /// </param>
        /// <exception cref="WorkflowProcessedException">
        /// 导出数据的时候发生了一个已被处理的异常。
        /// </exception>
        /// <returns>
        /// 导出的数据
        /// </returns>
        public ExportedData doExport(WorkItem item, IMessageProcessor msgProcessor) {
            if (msgProcessor == null) {
                msgProcessor = fEngine.MessageProcessor;
            }
            ExportedData exportedData = null;
            // Unlike invoke and sendback, no enableRemote check is made and nothing is sent. The
            // payload is built the same way and returned to the caller.
            try {
                {
                    String action = null;
                    IServerInfo toServerInfo = null;
                    sbyte[] workflowData = null;
                    // The item type picks the action: RemoteSubflowItem exports an invoke and
                    // FinishItem a finish. Any other type fails with 17956868, naming its node
                    // type title.
                    if (item is RemoteSubflowItem) {
                        action = ACTION_INVOKE;
                        toServerInfo = getTransmissionServerInfo((RemoteSubflowItem) item, msgProcessor);
                        workflowData = buildInvokeData((RemoteSubflowItem) item, toServerInfo, msgProcessor);
                    }
                    else if (item is FinishItem) {
                        action = ACTION_FINISH;
                        toServerInfo = getTransmissionServerInfo((FinishItem) item, msgProcessor);
                        workflowData = buildSendbackData((FinishItem) item, toServerInfo, msgProcessor);
                    }
                    else {
                        String err = "『工作流引擎』【导出数据失败】不正确的工作项类型(" + item.getActiveNode().NodeType.Title + ")，应当为远程子流程调用或者结束类型";
                        System.Console.Error.WriteLine(err);
                        throw new WorkflowIdentifiedErrorException(17956868, 1, err, item);
                    }
                    Workflow workflow = item.Workflow;
                    ProcessInstance proc = item.getProcessInstance();
                    sbyte[] businessData = null;
                    IDictionary requestArguments = null;
                    if (fDataCollaborativer != null) {
                        businessData = fDataCollaborativer.getData(workflow, proc, item, toServerInfo.ID);
                        requestArguments = fDataCollaborativer.getRequestArguments(workflow, item.getProcessInstance(), item, toServerInfo.ID);
                    }
                    else {
                        String err = "『工作流引擎』【数据协同器丢失】无法设置业务数据";
                        System.Console.Error.WriteLine(err);
                        // A missing collaborator is reported here with 18022403, where invoke and
                        // sendback use 18022402.
                        msgProcessor.error(18022403, 2, err, item);
                    }
                    // doImport reads WorkflowData, BusinessData and RequestArguments back out of
                    // this object; the action, server ID, user and guids travel alongside them.
                    exportedData = new ExportedData(action, toServerInfo.ID, item.getLockedUser(), item.getGuid(), proc.Guid, workflowData, businessData, requestArguments);
                }
            }
            catch (WorkflowProcessedException wpe) {
                throw wpe;
            }
            catch (WorkflowIdentifiedErrorException wie) {
                msgProcessor.error(wie.ErrorID, wie.ErrorRate, wie.Message, item);
                throw new WorkflowProcessedException(wie);
            }
            catch (System.Exception exc) {
                msgProcessor.report(exc, exc.Message, item);
                throw new WorkflowProcessedException(exc);
            }
            return exportedData;
        }

        /// <summary>
        /// 处理一个已经导出的数据
        /// </summary>
        /// <param name="data">
        /// 已经导出的数据
        /// </param>
        /// <param name="msgProcessor">
        /// 消息处理器
        /// </param>
        /// <exception cref="WorkflowProcessedException">
        /// 导入数据的时候发生了一个已被处理的异常。
        /// </exception>
        public void doImport(ExportedData data, IMessageProcessor msgProcessor) {
            if (msgProcessor == null) {
                msgProcessor = fEngine.MessageProcessor;
            }
            try {
                // The payload is decoded and then dispatched on its action: invoke starts a
                // subflow and finish completes the waiting item. Any other action, notify
                // included, is ignored without error.
                TransmissionData td = decodeTransmissionData(data.WorkflowData, msgProcessor);
                if (ACTION_INVOKE.Equals(td.action)) {
                    startInstance(td, data.BusinessData, data.RequestArguments, msgProcessor);
                }
                else if (ACTION_FINISH.Equals(td.action)) {
                    finish(td, data.BusinessData, data.RequestArguments, msgProcessor);
                }
            }
            catch (WorkflowProcessedException wpe) {
                throw wpe;
            }
            catch (WorkflowIdentifiedErrorException wie) {
                // Same wrapping as in doExport, but the imported data object is the error subject
                // because there may be no local item.
                msgProcessor.error(wie.ErrorID, wie.ErrorRate, wie.Message, data);
                throw new WorkflowProcessedException(wie);
            }
            catch (System.Exception exc) {
                msgProcessor.report(exc, exc.Message, data);
                throw new WorkflowProcessedException(exc);
            }
        }

        /// <summary>
        /// 获取服务器集合中全部的url
        /// </summary>
        /// <param name="serverInfos">
        /// 服务器集合
        /// </param>
        /// <returns>
        /// 全部url组成的数组
        /// </returns>
        public static String[] getUris(IServerInfo[] serverInfos) {
            // Flattens the URIs of all servers in order and skips servers whose Uris is null.
            // Servers with ["u1","u2"], null and ["u3"] give ["u1","u2","u3"]. A null server entry
            // would throw here, which is why the builders reject null entries first.
            System.Collections.ArrayList list = new System.Collections.ArrayList(serverInfos.Length);
            for (int i = 0; i < serverInfos.Length; i++) {
                IServerInfo info = serverInfos[i];
                String[] uris = info.Uris;
                if (uris == null) {
                    continue;
                }
                for (int j = 0; j < uris.Length; j++) {
                    list.Add(uris[j]);
                }
            }
            return Utils.stringListToArray(list);
        }
    }
}
