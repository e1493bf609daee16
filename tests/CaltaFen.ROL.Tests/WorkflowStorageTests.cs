/*
 * Runs the data-input workflow through its services in an SQLite session. Definitions are
 * deployed, versioned, replaced and closed, and a process is started for a task, period and unit.
 * Its work items are then listed per participant and completed until the process ends. InSession
 * prepares the session with the NamedUsers strategy registered under 9730 and the workflow tables
 * created, logged in as admin. Upload builds a straight five-node definition whose manual nodes
 * take their users from the strategy's comma-separated expression. The remaining tests cover
 * definition saving and loading, subflow info encoding, unit lookup for starting workflows, and
 * library registration, without a session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Workflow;
using CaltaFen.ROL.Workflow.Participant;
using CaltaFen.ROL.Workflow.Report.StartWorkflow;
using CaltaFen.ROL.Workflow.Report.Workflow;
using com.miletra.dna.workflow;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.engine.object_Renamed;
using com.miletra.dna.workflow.orgauth;
using com.miletra.dna.workflow.storage;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The data-input workflow of the server (097's services over 100's engine and its database
    /// storage, Site/schema.sql's section "100's workflow storage"), in a session over
    /// the tests' SQLite database, through the callers of 097 and 098 (the engine service, 098's
    /// WfStartHelper and WorkflowController, a work item completed as ActionBATRunner completes it).
    /// </summary>
    public class WorkflowStorageTests
    {
        /// <summary>A participant strategy as the program registers them: the users named in the expression.</summary>
        public class NamedUsers : IParticipantStrategy
        {
            public string Name { get { return "named users"; } }
            /// <summary>
            /// Must equal 9730, the number InSession registers and Node puts on every participant;
            /// otherwise the manual nodes find no strategy.
            /// </summary>
            public int Id { get { return 9730; } }
            public int ParameterTypes { get { return ParticipantStrategyParameterType.GetParameterTypes(2); } }
            public IList execute(object env, WorkflowEngine engine, ProcessInstance process, string expr)
            {
                // Splits on commas and drops empty parts, so "admin,bob" gives two users and ","
                // gives none, which is how the no-participant test builds a node that nobody can
                // take.
                return expr.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(u => (object)new NamedUser(u)).ToList();
            }
            public string toString(com.miletra.dna.workflow.define.Workflow workflow, string expr) { return expr; }
            /// <summary>
            /// Reuses execute with no engine or process, since the split needs only the expression.
            /// </summary>
            public IList<User> ParsePotentialUsers(object env, string expr) { return execute(env, null, null, expr).Cast<User>().ToList(); }
        }

        public class NamedUser : User
        {
            /// <summary>
            /// A user that is only a name: Guid and Title both return it, so participants are
            /// compared by that same string.
            /// </summary>
            public NamedUser(string name) { Name = name; }
            public string Guid { get { return Name; } }
            public string Name { get; private set; }
            public string Title { get { return Name; } }
            public int Level { get { return 0; } }
            public string EMail { get { return string.Empty; } }
            public string getProperty(string name) { return null; }
        }

        /// <summary>
        /// Every deployment, query and start here names the controller's data-input engine.
        /// </summary>
        private static string Engine { get { return WorkflowController.DataInputEngineName; } }

        /// <summary>The work as admin in a session whose database has the workflow tables, with the strategy above registered.</summary>
        private static void InSession(Action<IContext> work)
        {
            // The context must be started before the engine scope and the SQLite session are
            // opened inside it.
            RolContextTests.EnsureStarted();
            SendersProfilesPluginsAndParticipantTests.WithEngine(() =>
            {
                var manager = new ParticipantStrategyManager();
                // The strategy is registered for this test only and removed in finally, so a
                // failing test cannot leave it registered for the next one.
                var registor = new ParticipantStrategyRegistor(9730, typeof(NamedUsers));
                manager.Register(typeof(NamedUsers).Assembly, registor);
                try
                {
                    SendersProfilesPluginsAndParticipantTests.InSqliteSession(ctx =>
                    {
                        // Only a CREATE TABLE at the very start of a statement is rewritten, to
                        // lower-case keywords split over two lines; other statements run as they
                        // are.
                        foreach (string statement in CfsServiceTests.SchemaSection("100's workflow storage"))
                            ctx.Dao.ExecuteNonQuery(Regex.Replace(statement, "^CREATE TABLE", "create\ntable"));
                        // The tests act as admin, who also appears as a participant and, below, as
                        // the sponsor of started processes.
                        ctx.Session.Login("admin");
                        work(ctx);
                    });
                }
                finally
                {
                    manager.UnRegister(typeof(NamedUsers).Assembly, registor);
                }
            });
        }

        /// <summary>start - route - fill (the given users) - check (admin) - finish.</summary>
        private static com.miletra.dna.workflow.define.Workflow Upload(Guid guid, string fillers)
        {
            // Each call builds a new definition; deploying two with the same guid gives two
            // versions of one workflow.
            var workflow = new com.miletra.dna.workflow.define.Workflow(Engine);
            workflow.Guid = guid.ToString();
            workflow.Name = "upload";
            workflow.Title = "上报";
            Node previous = null;
            // Nodes are chained in array order: each is linked to the one before it by a
            // transition named previous-next, recorded on the workflow and on both nodes.
            foreach (var node in new[] { Node("start", NodeType.START, null), Node("route", NodeType.ROUTE, null), Node("fill", NodeType.MANUAL, fillers),
                Node("check", NodeType.MANUAL, "admin"), Node("finish", NodeType.FINISH, null) })
            {
                workflow.Nodes.add(node);
                if (previous != null)
                {
                    var transition = new Transition { Name = previous.Name + "-" + node.Name, HeadNode = previous, TailNode = node };
                    workflow.Transitions.add(transition);
                    previous.OutTransitions.add(transition);
                    node.InTransitions.add(transition);
                }
                previous = node;
            }
            return workflow;
        }

        private static Node Node(string name, NodeType type, string users)
        {
            var node = new Node { Name = name, Title = name, NodeType = type };
            // Only nodes given users get a participant, which includes whoever the strategy
            // returns for the expression.
            if (users != null)
                node.Participants.add(new com.miletra.dna.workflow.define.Participant { Mode = ParticipantMode.INCLUDE, Stratege = 9730, Expression = users });
            return node;
        }

        [Fact]
        public void PublishedWorkflow_IsReadBackByItsLatestOrGivenVersion_AndADisabledOneIsRefused()
        {
            InSession(ctx =>
            {
                var service = ServiceFactory.WorkflowEngineService();
                var guid = Guid.NewGuid();
                service.DeployWorkflow(Engine, Upload(guid, "admin"));
                var second = Upload(guid, "admin");
                second.Title = "上报（二）";
                // Deploying the same guid again makes version 2 with the new title, while version
                // 1 stays readable by its number.
                service.DeployWorkflow(Engine, second);

                var latest = service.OpenWorkflow(Engine, guid);
                Assert.Equal(2, latest.Version);
                Assert.Equal("上报（二）", latest.Title);
                Assert.Equal(new[] { "start", "route", "fill", "check", "finish" }, latest.Nodes.toArray().Select(n => n.Name).ToArray());
                // The first out transition of fill still leads to check, so the links survive
                // storage.
                Assert.Equal("check", latest.Nodes.find("fill").OutTransitions.get_Renamed(0).TailNode.Name);
                Assert.Equal("上报", service.OpenWorkflow(Engine, guid, 1).Title);
                Assert.Equal("上报（二）", service.QueryWorkflowInfosByGroup(Engine, ServiceFactory.DefaultWorkflowGroupId).Single().Title);
                // A group id never used lists nothing.
                Assert.Empty(service.QueryWorkflowInfosByGroup(Engine, Guid.NewGuid()));

                string failed;
                // Replacing needs an earlier published definition with the same guid; an unknown
                // guid is refused, with the reason in failed.
                Assert.False(service.TryReplaceLastWorkflow(Engine, Upload(Guid.NewGuid(), "admin"), out failed));
                Assert.Equal("工作流尚未发布，无法替换", failed);
                // Replacing changes the content of the last version in place: the title goes back
                // to the first one's while the version number stays 2.
                Assert.True(service.TryReplaceLastWorkflow(Engine, Upload(guid, "admin"), out failed));
                Assert.Equal("上报", service.OpenWorkflow(Engine, guid).Title);
                Assert.Equal(2, service.OpenWorkflow(Engine, guid).Version);

                // Setting the stored state to closed makes later opens throw instead of returning
                // the definition.
                service.GetWorkflowEngine(Engine).StorageManager.WorkflowStorage.setState(guid.ToString(), WorkflowStorage_Fields.CLOSE_STATE);
                var refused = Assert.Throws<WorkflowEngineException>(() => service.OpenWorkflow(Engine, guid));
                Assert.Contains("已经被禁用", refused.Message);
            });
        }

        [Fact]
        public void ProcessStartedForATaskUnitAndPeriod_ListsItsWorkItemForTheParticipant_AndStartsOnce()
        {
            InSession(ctx =>
            {
                var guid = Guid.NewGuid();
                // Two users in the expression give the fill node two participants.
                ServiceFactory.WorkflowEngineService().DeployWorkflow(Engine, Upload(guid, "admin,bob"));
                var controller = new WorkflowController();
                var helper = new WfStartHelper(controller.GetWorkflowEngineByName(Engine), controller.GetWorkflow(Engine, guid.ToString()),
                    ServiceFactory.MessageService().NewMessageProcessorToLog(Engine));

                // A start is keyed by task id, period, an empty third key and unit code; the same
                // keys are used throughout the test.
                Assert.False(controller.HasWfStarted(900, "2026Y", "", "U1"));
                BoolResult started = helper.StartWf(900, "2026Y", "", "U1", "单位一");
                Assert.True(started);
                Assert.True(controller.HasWfStarted(900, "2026Y", "", "U1"));
                // A second start with the same keys is refused with a message instead of creating
                // another process.
                BoolResult again = helper.StartWf(900, "2026Y", "", "U1", "单位一");
                Assert.False(again);
                Assert.Contains("已经启动", again.Message);

                IList<KeyValuePair<ProcessInstance, IDictionary<string, string>>> mapping;
                // Only a participant of the right unit sees the item: U2, or carol as the user,
                // get nothing below.
                List<WorkItem> items = controller.QueryActiveWorkItems(900, "2026Y", "", "U1", "admin", guid.ToString(), out mapping);
                var item = Assert.Single(items);
                Assert.Equal("fill", item.getActiveNode().Name);
                Assert.Equal(new[] { "admin", "bob" }, item.getParticipant().Cast<ParticipantObject>().Select(p => p.Userguid).ToArray());
                // The mapping carries the unit title given to StartWf for each process.
                Assert.Equal("单位一", Assert.Single(mapping).Value["unitTitle"]);
                Assert.Equal("admin", mapping[0].Key.Sponsor);
                Assert.Empty(controller.QueryActiveWorkItems(900, "2026Y", "", "U2", "admin", guid.ToString(), out mapping));
                Assert.Empty(controller.QueryActiveWorkItems(900, "2026Y", "", "U1", "carol", guid.ToString(), out mapping));
                // The unit's process info lists the completed route item as well as the active
                // fill item, in that order.
                Assert.Equal(new[] { "route", "fill" }, controller.QueryUnitProcessInfo(900, "2026Y", guid.ToString(), "U1").Select(i => i.getActiveNode().Name).ToArray());
                Assert.Equal(new[] { "admin", "bob" }, ServiceFactory.ParticipantService().QueryWorkItemParticipants(new Guid(item.getGuid())).Select(p => p.Userguid).ToArray());
            });
        }

        [Fact]
        public void AManualNodeWithNoParticipant_StopsTheStart_AndLeavesTheProcessSuspended()
        {
            InSession(ctx =>
            {
                var guid = Guid.NewGuid();
                // The expression "," yields no users, so the fill node has nobody to take it.
                ServiceFactory.WorkflowEngineService().DeployWorkflow(Engine, Upload(guid, ","));
                var controller = new WorkflowController();
                var helper = new WfStartHelper(controller.GetWorkflowEngineByName(Engine), controller.GetWorkflow(Engine, guid.ToString()),
                    ServiceFactory.MessageService().NewMessageProcessorToLog(Engine));

                var refused = Assert.ThrowsAny<WorkflowException>(() => helper.StartWf(900, "2026Y", "", "U1", "单位一"));
                Assert.Contains("没有可执行的参与者", refused.ToString());
                // (the route item was done and stored before the next node found no one; the engine
                // then suspends the process, which stays living: a second start is refused)
                var route = Assert.Single(ServiceFactory.WorkItemService().QueryWorkflowWorkItems(Engine, guid, null));
                Assert.Equal(EnumWorkItemState.SUSPENDED, route.getState());
                Assert.Equal(EnumProcessState.SUSPENDED, route.getProcessInstance().State);
                Assert.True(controller.HasWfStarted(900, "2026Y", "", "U1"));
            });
        }

        [Fact]
        public void CompletingTheWorkItems_MovesTheProcessOnToItsEnd()
        {
            InSession(ctx =>
            {
                var guid = Guid.NewGuid();
                ServiceFactory.WorkflowEngineService().DeployWorkflow(Engine, Upload(guid, "admin"));
                var controller = new WorkflowController();
                var messages = ServiceFactory.MessageService().NewMessageProcessorToLog(Engine);
                new WfStartHelper(controller.GetWorkflowEngineByName(Engine), controller.GetWorkflow(Engine, guid.ToString()), messages)
                    .StartWf(900, "2026Y", "", "U1", "单位一");
                IList<KeyValuePair<ProcessInstance, IDictionary<string, string>>> mapping;
                var fill = controller.QueryActiveWorkItems(900, "2026Y", "", "U1", "admin", guid.ToString(), out mapping).Single();
                var processGuid = new Guid(fill.getProcessInstance().Guid);

                // as ActionBATRunner completes the items of an action
                controller.QueryWorkItem(fill.getGuid()).complete(1, messages);
                // Items come back in creation order: route and fill are done, and check is now
                // active.
                var items = ServiceFactory.WorkItemService().QueryProcessWorkItems(Engine, processGuid);
                Assert.Equal(new[] { "route:完成", "fill:完成", "check:激活" }, items.Select(i => i.getActiveNode().Name + ":" + i.getState()).ToArray());
                // The action id passed to complete is stored on the fill item.
                Assert.Equal(1, items[1].getActionId());
                Assert.Equal("fill", Assert.Single(controller.QueryCompletedWorkItems(900, "2026Y", "", "U1", "admin", guid.ToString())).getActiveNode().Name);
                // The process stays active while check is still pending.
                Assert.Equal(EnumProcessState.ACTIVE, ServiceFactory.ProcessService().QueryProcess(Engine, processGuid).State);

                var check = ServiceFactory.WorkItemService().QueryProcessWorkItems(Engine, processGuid, EnumWorkItemState.ACTIVE).Single();
                check.complete(1, messages);
                Assert.Equal(EnumProcessState.COMPLETED, ServiceFactory.ProcessService().QueryProcess(Engine, processGuid).State);
                // A completed process no longer counts as started for these keys.
                Assert.False(controller.HasWfStarted(900, "2026Y", "", "U1"));
                Assert.Empty(ServiceFactory.WorkItemService().QueryActiveWorkItemsBy(Engine, "admin"));
                Assert.NotEmpty(controller.GetWorkflowEngineByName(Engine).Logger.AllLogs);

                // Deleting the process also removes its work items.
                ServiceFactory.ProcessService().DeleteProcessForAll(Engine, new List<Guid> { processGuid });
                Assert.Empty(ServiceFactory.WorkItemService().QueryProcessWorkItems(Engine, processGuid));
            });
        }

        [Fact]
        public void ADefinitionWithADimensionAndAnUnconnectedTransition_IsSavedAndReadBack()
        {
            var workflow = Upload(Guid.NewGuid(), "admin");
            workflow.Dimensions.add(new Dimension { Name = "unit", Title = "单位", DataType = ParameterType.STRING });
            // A transition with a head but no tail node, which save must write and load must read
            // back with a null tail.
            workflow.Transitions.add(new Transition { Name = "fill-", HeadNode = workflow.Nodes.find("fill") });
            var stream = new System.IO.MemoryStream();
            workflow.save(stream);

            var back = new com.miletra.dna.workflow.define.Workflow(Engine);
            back.load(new System.IO.MemoryStream(stream.ToArray()));
            Assert.Equal(1, back.Dimensions.size());
            Assert.Equal(ParameterType.STRING, back.Dimensions.find("unit").DataType);
            Assert.Null(back.Transitions.find("fill-").TailNode);
        }

        [Fact]
        public void TheProcessResult_IsTheManualActionNearestTheFinish()
        {
            InSession(ctx =>
            {
                var guid = Guid.NewGuid();
                ServiceFactory.WorkflowEngineService().DeployWorkflow(Engine, Upload(guid, "admin"));
                var controller = new WorkflowController();
                var messages = ServiceFactory.MessageService().NewMessageProcessorToLog(Engine);
                new WfStartHelper(controller.GetWorkflowEngineByName(Engine), controller.GetWorkflow(Engine, guid.ToString()), messages)
                    .StartWf(900, "2026Y", "", "U1", "单位一");
                IList<KeyValuePair<ProcessInstance, IDictionary<string, string>>> mapping;
                var fill = controller.QueryActiveWorkItems(900, "2026Y", "", "U1", "admin", guid.ToString(), out mapping).Single();
                var processGuid = new Guid(fill.getProcessInstance().Guid);
                controller.QueryWorkItem(fill.getGuid()).complete(DefaultAction.EnumValues.SUBMIT, messages);
                ServiceFactory.WorkItemService().QueryProcessWorkItems(Engine, processGuid, EnumWorkItemState.ACTIVE).Single().complete(DefaultAction.EnumValues.ACCEPT, messages);
                // The process result is the action of the last manual item completed: ACCEPT on
                // check, not SUBMIT on fill.
                Assert.Equal(DefaultAction.EnumValues.ACCEPT, ServiceFactory.ProcessService().QueryProcess(Engine, processGuid).Result);
            });
        }

        [Fact]
        public void ASubflowCallInfoWithNoOutParameters_IsDecodedFromItsEncoding()
        {
            // An empty Hashtable of out parameters must decode to an empty collection.
            var info = SubflowCallInfo.decode(SubflowCallInfo.encode(new SubflowCallInfo("admin", "fill", "item", "process", false, new Hashtable())));
            Assert.Equal("process", info.InstanceID);
            Assert.Empty(info.ParamOut);
        }

        /// <summary>
        /// 098's start-workflow step takes the units to start for from the unit table the user may
        /// see: a parent outside it is left out, not listed as an empty row.
        /// </summary>
        [Fact]
        public void StartWorkflowUnits_LeaveOutParentsMissingFromTheUnitTable()
        {
            // Each fake answers member calls by name; U2's row reports the parent path U0, U1.
            var unit = FakeInterface.Of<CaltaFen.ROL.DataAccess.IDataRow>((name, args) => name == "get_ParentsEntityKeyDataPath" ? new[] { "U0", "U1" } : null);
            var top = FakeInterface.Of<CaltaFen.ROL.DataAccess.IDataRow>((name, args) => null);
            // The table finds only U2 and U0; U1 is absent from it.
            var table = FakeInterface.Of<CaltaFen.ROL.DataAccess.IEntityTable>((name, args) =>
                name != "FindByEntityKey" ? null : (string)args[0] == "U2" ? unit : (string)args[0] == "U0" ? top : null);
            // The single-parent variant returns nothing, and the all-parents variant returns only
            // U0's row: U1, which the table lacks, is left out instead of being listed as an empty
            // row.
            Assert.Empty(new CaltaFen.ROL.Workflow.Report.Workflow.AutoWorkItemHandler.SureUnitsTypeParent().GetUnits("U2", table, null));
            Assert.Same(top, Assert.Single(new CaltaFen.ROL.Workflow.Report.Workflow.AutoWorkItemHandler.SureUnitsTypeParents().GetUnits("U2", table, null)));
        }

        /// <summary>
        /// The library registers 098's participant strategies and auto work item handlers, which the
        /// server's engines take (ParticipantStrategies, the handlers handed to an engine when it is set up).
        /// </summary>
        [Fact]
        public void TheReportWorkflowsStrategiesAndHandlers_AreRegisteredByTheLibrary()
        {
            // The client extensions must be started before the strategies and handlers can be
            // looked up.
            WindowRegistrationTests.StartClientExtensions();
            // Strategy ids 1002 and 1009 resolve to these types.
            Assert.IsType<CaltaFen.ROL.Workflow.Report.Participant.Impl.PsGivenUser>(new ParticipantStrategies(null).getStrategy(1002));
            Assert.IsType<CaltaFen.ROL.Workflow.Report.Participant.Impl.Ps_WorkFlowEntity_Roles>(new ParticipantStrategies(null).getStrategy(1009));
            // The names are sorted before comparing, so registration order does not matter.
            Assert.Equal(new[] { "Initialize", "ShortMessage", "StartWorkflow" },
                CaltaFen.ROL.Workflow.Handler.AutoWorkItemHandlerManager.GetAllAutoWorkItemHandlers().Select(h => h.Name).OrderBy(n => n).ToArray());
        }
    }
}
