/*
 * Answers queries over one engine's processes and work items by building SQL text and handing it,
 * with named parameters, to a fresh DbEngineStorage, which turns the rows into Process or work
 * item objects. Every query is bound to the engine's name. Caller filters and sort terms are
 * pasted into the text as given. Paging reads the whole result and then cuts one page from it. The
 * open*Query methods wrap a query in a PagedQuery that re-runs it on every count or page, while
 * the service itself answers the paged interfaces over all of the engine's processes and items.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep.DA;

using IList = System.Collections.IList;
using ArrayList = System.Collections.ArrayList;
using WorkflowEngine = com.miletra.dna.workflow.engine.WorkflowEngine;
using WorkflowEnv = com.miletra.dna.workflow.engine.WorkflowEnv;
using BaseWorkItem = com.miletra.dna.workflow.engine.BaseWorkItem;
using EnumProcessState = com.miletra.dna.workflow.engine.EnumProcessState;
using EnumWorkItemState = com.miletra.dna.workflow.engine.EnumWorkItemState;
using Process = com.miletra.dna.workflow.engine.Process;
using User = com.miletra.dna.workflow.orgauth.User;

namespace com.miletra.dna.workflow.storage
{
	/// <summary>
	/// The queries over one engine's runtime storage (DbEngineStorage's tables). A filter is SQL
	/// over the work item's columns (alias i, WF_WORKITEM) and its process's (alias p, WF_PROCESS),
	/// or over the process's alone for the process queries; a user's work items are those whose
	/// participant (or its agent) the user is.
	/// </summary>
	public class DbWorkflowQueryService : DbStorage, WorkflowQueryService
	{
		/// <summary>
		/// Its Name scopes every query to this engine through the ENGINE parameter.
		/// </summary>
		private readonly WorkflowEngine engine;

		public DbWorkflowQueryService(WorkflowEngine engine)
		{
			this.engine = engine;
		}

		private DbEngineStorage Storage
		{
			// Builds a new storage on each access, so methods keep it in a local when they need
			// both its ItemsFrom text and its Items reader from one instance.
			get { return new DbEngineStorage(engine); }
		}

		private string UserItems
		{
			// Uses two parameters, U and C, which every caller binds to the same user guid. An
			// item counts as the user's when any of its participants names the user in PO_USER or
			// in PO_COMMISSION.
			get { return " and exists (select po.PO_GUID from WF_PARTICIPANT po where po.WI_GUID=i.WI_GUID and (po.PO_USER=" + P("U") + " or po.PO_COMMISSION=" + P("C") + "))"; }
		}

		public virtual IList getUserWorkItems(string userGuid, int state, WorkflowEnv env)
		{
			DbEngineStorage storage = Storage;
			// ENGINE, U, C and S must all be bound, because ItemsFrom, UserItems and the state
			// test refer to them; items come back oldest start time first.
			return storage.Items(storage.ItemsFrom + UserItems + " and i.WI_STATE=" + P("S") + " order by i.WI_STARTTIME", env,
				Param("ENGINE", engine.Name), Param("U", userGuid), Param("C", userGuid), Param("S", state));
		}

		public virtual IList queryWorkItems(string filter, WorkflowEnv env)
		{
			DbEngineStorage storage = Storage;
			// A null or empty filter returns every work item of the engine.
			return storage.Items(storage.ItemsFrom + Where(filter) + " order by i.WI_STARTTIME", env, Param("ENGINE", engine.Name));
		}

		public virtual IList queryUserWorkItems(string filter, string userGuid, WorkflowEnv env)
		{
			DbEngineStorage storage = Storage;
			return storage.Items(storage.ItemsFrom + UserItems + Where(filter) + " order by i.WI_STARTTIME", env,
				Param("ENGINE", engine.Name), Param("U", userGuid), Param("C", userGuid));
		}

		public virtual IList getNodeWorkItems(string userGuid, string workflowGuid, string nodeName, int state, WorkflowEnv env)
		{
			DbEngineStorage storage = Storage;
			// The workflow guid is bound in the form GuidKey gives it, while the node name and
			// state are bound as passed.
			return storage.Items(storage.ItemsFrom + UserItems + " and p.PI_WORKFLOWGUID=" + P("WG") + " and i.WI_NODENAME=" + P("N")
				+ " and i.WI_STATE=" + P("S") + " order by i.WI_STARTTIME", env, Param("ENGINE", engine.Name), Param("U", userGuid),
				Param("C", userGuid), Param("WG", GuidKey(workflowGuid)), Param("N", nodeName), Param("S", state));
		}

		/// <summary>An empty sponsor takes the processes of every sponsor.</summary>
		public virtual IList getInstances(string sponsorGuid, int state, WorkflowEnv env)
		{
			// Null and empty both drop the sponsor test, rather than matching a blank sponsor.
			if (string.IsNullOrEmpty(sponsorGuid))
				return Storage.Processes("select * from WF_PROCESS p where p.PI_ENGINE=" + P("ENGINE") + " and p.PI_STATE=" + P("S")
					+ " order by p.PI_STARTTIME", env, Param("ENGINE", engine.Name), Param("S", state));
			return Storage.Processes("select * from WF_PROCESS p where p.PI_ENGINE=" + P("ENGINE") + " and p.PI_STATE=" + P("S")
				+ " and p.PI_SPONSOR=" + P("SP") + " order by p.PI_STARTTIME", env, Param("ENGINE", engine.Name), Param("S", state), Param("SP", sponsorGuid));
		}

		public virtual IList queryInstances(string filter, WorkflowEnv env)
		{
			return Storage.Processes("select * from WF_PROCESS p where p.PI_ENGINE=" + P("ENGINE") + Where(filter) + " order by p.PI_STARTTIME", env,
				Param("ENGINE", engine.Name));
		}

		public virtual IWorkItemQuery openWorkItemQuery(string userGuid, int state, WorkflowEnv env)
		{
			// The lambda captures the arguments, so each count or page load re-runs the same query
			// against the rows as they stand at that moment.
			return new PagedQuery(engine, () => getUserWorkItems(userGuid, state, env));
		}

		public virtual IWorkItemQuery openWorkItemQuery(string filter, WorkflowEnv env)
		{
			return new PagedQuery(engine, () => queryWorkItems(filter, env));
		}

		public virtual IWorkItemQuery openWorkItemQuery(string filter, string userGuid, WorkflowEnv env)
		{
			return new PagedQuery(engine, () => queryUserWorkItems(filter, userGuid, env));
		}

		public virtual IWorkItemQuery openWorkItemQuery(string userGuid, string workflowGuid, string nodeName, int state, WorkflowEnv env)
		{
			return new PagedQuery(engine, () => getNodeWorkItems(userGuid, workflowGuid, nodeName, state, env));
		}

		public virtual IProcessQuery openProcessQuery(string sponsorGuid, int state, WorkflowEnv env)
		{
			return new PagedQuery(engine, () => getInstances(sponsorGuid, state, env));
		}

		public virtual IProcessQuery openProcessQuery(string filter, WorkflowEnv env)
		{
			return new PagedQuery(engine, () => queryInstances(filter, env));
		}

		private static string Where(string filter)
		{
			// The parentheses keep an or inside the filter under the engine condition: "a=1 or
			// b=2" becomes " and (a=1 or b=2)".
			return string.IsNullOrEmpty(filter) ? string.Empty : " and (" + filter + ")";
		}

		// ---- the service read as a query: the engine's processes (IProcessQuery), its work items (IWorkItemQuery) ----

		private int pageRecordCount = 20; // value chosen here

		public virtual int PageRecordCount
		{
			// Shared by both explicit paged interfaces on this service; each PagedQuery inherits
			// its own copy, starting at 20.
			get { return pageRecordCount; }
			set { pageRecordCount = value; }
		}

		int IProcessQuery.TotalRecordCount
		{
			// Reads every process of the engine and counts them, so each access runs the full
			// query, with a null env passed on.
			get { return queryInstances(null, null).Count; }
		}

		int IProcessQuery.PageCount
		{
			// PageCount and loadPage each read the list again, so the count and a page can
			// disagree if rows change between calls.
			get { return Pages(queryInstances(null, null).Count, pageRecordCount); }
		}

		IList IProcessQuery.loadPage(int pageIndex)
		{
			return Page(queryInstances(null, null), pageIndex, pageRecordCount);
		}

		int IWorkItemQuery.TotalRecordCount
		{
			get { return queryWorkItems(null, null).Count; }
		}

		int IWorkItemQuery.PageCount
		{
			get { return Pages(queryWorkItems(null, null).Count, pageRecordCount); }
		}

		IList IWorkItemQuery.loadPage(int pageIndex)
		{
			return Page(queryWorkItems(null, null), pageIndex, pageRecordCount);
		}

		// ---- the older API's process queries. The tables key processes, items and users by guid or
		// code, so what names them by an integer id is refused; a process has no type or attachments.
		// A state of ALL_STATE (or none) takes every state, unless strict; sort conditions (nvps) are
		// terms over p placed into the query as given. ----

		public virtual Process findByID(int id)
		{
			// Throws whatever Unkept builds; processes are found by guid through findByGuid
			// instead.
			throw Unkept("流程实例的整数ID");
		}

		public virtual Process findByGuid(string guid)
		{
			// Returns null when no process has the guid; the process is read with a null env.
			return First(Processes(" and p.PI_GUID=" + P("G"), null, Param("G", guid)));
		}

		public virtual EnumProcessState getProcessStatus(int id)
		{
			throw Unkept("流程实例的整数ID");
		}

		public virtual IList query(string workflowName)
		{
			return query(workflowName, null);
		}

		public virtual byte[] downloadProcess(int processId, string name)
		{
			throw Unkept("流程附件");
		}

		public virtual Process findByWorkItemID(int workItemID)
		{
			throw Unkept("工作项的整数ID");
		}

		public virtual Process findByWorkItemGuid(string workItemGuid)
		{
			// Reaches the process through the work item's PI_GUID.
			return First(Processes(" and p.PI_GUID in (select i.PI_GUID from WF_WORKITEM i where i.WI_GUID=" + P("W") + ")", null, Param("W", workItemGuid)));
		}

		public virtual Process findByHysteresisRecordID(int hysteresisRecordID)
		{
			throw Unkept("迟滞事件的整数ID");
		}

		/// <summary>A hysteresis record is a time event (WF_TIMEEVENT) of one of the process's items.</summary>
		public virtual Process findByHysteresisRecordGuid(string hysteresisRecordGuid)
		{
			return First(Processes(OfTimeEvent, null, Param("H", hysteresisRecordGuid)));
		}

		private string OfTimeEvent
		{
			// Joins each time event to its work item and takes that item's process; the caller
			// must bind H.
			get { return " and p.PI_GUID in (select i.PI_GUID from WF_WORKITEM i inner join WF_TIMEEVENT e on e.WI_GUID=i.WI_GUID where e.TE_GUID=" + P("H") + ")"; }
		}

		public virtual IList query(string workflowName, int type)
		{
			throw Unkept("流程类型");
		}

		public virtual IList query(string workflowName, EnumProcessState state)
		{
			return query(workflowName, state, IProcessQuery_Fields.ALLPAGE_INDEX, 0, null);
		}

		public virtual IList query(EnumProcessState state, bool strict)
		{
			return query(state, strict, IProcessQuery_Fields.ALLPAGE_INDEX, 0);
		}

		public virtual IList query(EnumProcessState state, int type)
		{
			throw Unkept("流程类型");
		}

		public virtual IList query(int pageIndex, int pageSize)
		{
			return query(pageIndex, pageSize, null);
		}

		public virtual IList query(int pageIndex, int pageSize, IList nvps)
		{
			// An empty condition with no state test, which yields every process of the engine,
			// sorted by nvps or else by start time.
			return Page(Processes(string.Empty, nvps), pageIndex, pageSize);
		}

		public virtual IList query(string workflowName, int pageIndex, int pageSize)
		{
			return query(workflowName, pageIndex, pageSize, null);
		}

		public virtual IList query(string workflowName, int pageIndex, int pageSize, IList nvps)
		{
			return query(workflowName, null, pageIndex, pageSize, nvps);
		}

		public virtual IList query(string workflowName, int type, int pageIndex, int pageSize)
		{
			throw Unkept("流程类型");
		}

		public virtual IList query(string workflowName, int type, int pageIndex, int pageSize, IList nvps)
		{
			throw Unkept("流程类型");
		}

		public virtual IList query(string workflowName, EnumProcessState state, int pageIndex, int pageSize)
		{
			return query(workflowName, state, pageIndex, pageSize, null);
		}

		/// <summary>A workflow name null or empty finds none.</summary>
		public virtual IList query(string workflowName, EnumProcessState state, int pageIndex, int pageSize, IList nvps)
		{
			// Returns a new empty list before any SQL runs.
			if (string.IsNullOrEmpty(workflowName))
				return new ArrayList();
			// The list starts with N, and State may append S, so it must be turned into an array
			// only after State has run.
			List<IDaParameter> parameters = new List<IDaParameter> { Param("N", workflowName) };
			// Arguments are evaluated left to right, so the condition text, including State's
			// append of S, is built before parameters.ToArray() is taken. The name matches every
			// WF_WORKFLOW row of this engine that carries it.
			return Page(Processes(" and p.PI_WORKFLOWGUID in (select w.WF_GUID from WF_WORKFLOW w where w.WF_ENGINE=p.PI_ENGINE and w.WF_NAME=" + P("N") + ")"
				+ State(state, false, parameters), nvps, parameters.ToArray()), pageIndex, pageSize);
		}

		public virtual IList query(EnumProcessState state, int pageIndex, int pageSize)
		{
			return query(state, pageIndex, pageSize, null);
		}

		public virtual IList query(EnumProcessState state, int pageIndex, int pageSize, IList nvps)
		{
			List<IDaParameter> parameters = new List<IDaParameter>();
			return Page(Processes(State(state, false, parameters), nvps, parameters.ToArray()), pageIndex, pageSize);
		}

		public virtual IList query(EnumProcessState state, bool strict, int pageIndex, int pageSize)
		{
			List<IDaParameter> parameters = new List<IDaParameter>();
			// Unlike the other state queries, no nvps is taken, and strict is passed on to State.
			return Page(Processes(State(state, strict, parameters), null, parameters.ToArray()), pageIndex, pageSize);
		}

		public virtual IList query(int type, int pageIndex, int pageSize)
		{
			throw Unkept("流程类型");
		}

		public virtual IList query(int type, int pageIndex, int pageSize, IList nvps)
		{
			throw Unkept("流程类型");
		}

		public virtual IList query(int type, EnumProcessState state, int pageIndex, int pageSize)
		{
			throw Unkept("流程类型");
		}

		public virtual IList query(int type, EnumProcessState state, int pageIndex, int pageSize, IList nvps)
		{
			throw Unkept("流程类型");
		}

		public virtual int CountFinishedProcess(int userID)
		{
			throw Unkept("用户的整数ID");
		}

		public virtual IList QueryFinishedByUser(int userID, int start, int pageSize)
		{
			throw Unkept("用户的整数ID");
		}

		public virtual int CountFinishByUser(int userID)
		{
			throw Unkept("用户的整数ID");
		}

		public virtual IList QueryFinishByUser(int userID, int start, int pageSize)
		{
			throw Unkept("用户的整数ID");
		}

		public virtual int QueryForPaginationCount(ProcessQueryParamHandler param)
		{
			// Returns the number of pages for the filter and page size, not the number of records.
			return Pages(Processes(Where(param.Filter), null).Count, param.PageSize);
		}

		public virtual IList QueryForPagination(ProcessQueryParamHandler param)
		{
			return Page(Processes(Where(param.Filter), null), param.PageIndex, param.PageSize);
		}

		/// <summary>The engine's processes that the condition (over p) selects, in the order asked.</summary>
		private IList Processes(string condition, IList nvps, params IDaParameter[] parameters)
		{
			List<IDaParameter> all = new List<IDaParameter> { Param("ENGINE", engine.Name) };
			all.AddRange(parameters);
			// The caller's parameters follow ENGINE, and the env given to Storage.Processes is
			// always null here.
			return Storage.Processes("select * from WF_PROCESS p where p.PI_ENGINE=" + P("ENGINE") + condition + OrderBy(nvps, "p.PI_STARTTIME"), null, all.ToArray());
		}

		private string State(EnumProcessState state, bool strict, List<IDaParameter> parameters)
		{
			// A null state is taken as ALL_STATE.
			int value = state == null ? WorkflowQueryService_Fields.ALL_STATE : state.Value;
			// Non-strict ALL_STATE adds no test, while strict ALL_STATE filters on PI_STATE equal
			// to the ALL_STATE value itself.
			if (!strict && value == WorkflowQueryService_Fields.ALL_STATE)
				return string.Empty;
			// Always named S, so a caller's condition must not bind S as well.
			parameters.Add(Param("S", value));
			return " and p.PI_STATE=" + P("S");
		}

		private static string OrderBy(IList nvps, string order)
		{
			// A null or empty nvps falls back to the given default order.
			if (nvps == null || nvps.Count == 0)
				return " order by " + order;
			List<string> terms = new List<string>();
			foreach (object term in nvps)
				terms.Add(Convert.ToString(term));
			// Each term is written as its string form and joined, so ["p.PI_STATE",
			// "p.PI_STARTTIME desc"] gives " order by p.PI_STATE, p.PI_STARTTIME desc".
			return " order by " + string.Join(", ", terms.ToArray());
		}

		private static T First<T>(IList list) where T : class
		{
			// Returns null for an empty list; otherwise it returns the first element cast to T,
			// and the cast throws if that element is not a T.
			return list.Count == 0 ? null : (T)list[0];
		}

		private static Process First(IList list)
		{
			return First<Process>(list);
		}

		// ---- the older API's sub-processes (started as a subflow: PI_SUBFLOWCALLINFO set), the
		// others (SubstanceProcess) and node work items ----

		private const string Subflow = " and p.PI_SUBFLOWCALLINFO is not null";
		/// <summary>
		/// Together with Subflow, this splits every process between the sub-process finders and the
		/// substance-process finders.
		/// </summary>
		private const string NoSubflow = " and p.PI_SUBFLOWCALLINFO is null";

		public virtual Process findSubProcessById(int id)
		{
			throw Unkept("流程实例的整数ID");
		}

		public virtual Process findSubProcessByGuid(string guid)
		{
			// A guid of a process that was not started as a subflow yields null.
			return First(Processes(" and p.PI_GUID=" + P("G") + Subflow, null, Param("G", guid)));
		}

		public virtual Process findSubProcessByHysteresisRecordID(int hysteresisRecordID)
		{
			throw Unkept("迟滞事件的整数ID");
		}

		public virtual Process findSubProcessByHysteresisRecordGuid(string hysteresisRecordGuid)
		{
			return First(Processes(OfTimeEvent + Subflow, null, Param("H", hysteresisRecordGuid)));
		}

		public virtual Process findSubstanceProcessById(int id)
		{
			throw Unkept("流程实例的整数ID");
		}

		public virtual Process findSubstanceProcessByGuid(string guid)
		{
			return First(Processes(" and p.PI_GUID=" + P("G") + NoSubflow, null, Param("G", guid)));
		}

		public virtual Process findSubstanceProcessByHysteresisRecordID(int hysteresisRecordID)
		{
			throw Unkept("迟滞事件的整数ID");
		}

		public virtual Process findSubstanceProcessByHysteresisRecordGuid(string hysteresisRecordGuid)
		{
			return First(Processes(OfTimeEvent + NoSubflow, null, Param("H", hysteresisRecordGuid)));
		}

		public virtual BaseWorkItem findWorkItemById(int id)
		{
			throw Unkept("工作项的整数ID");
		}

		public virtual BaseWorkItem findWorkItemByGuid(string guid)
		{
			DbEngineStorage storage = Storage;
			// No participant test applies here: any item of the engine with that guid is returned.
			return First<BaseWorkItem>(storage.Items(storage.ItemsFrom + " and i.WI_GUID=" + P("G"), null, Param("ENGINE", engine.Name), Param("G", guid)));
		}

		public virtual BaseWorkItem findWorkItemByHysteresisRecordId(int hysteresisRecordID)
		{
			throw Unkept("迟滞事件的整数ID");
		}

		public virtual BaseWorkItem findWorkItemByHysteresisRecordGuid(string hysteresisRecordGuid)
		{
			DbEngineStorage storage = Storage;
			return First<BaseWorkItem>(storage.Items(storage.ItemsFrom + " and i.WI_GUID in (select e.WI_GUID from WF_TIMEEVENT e where e.TE_GUID=" + P("H") + ")",
				null, Param("ENGINE", engine.Name), Param("H", hysteresisRecordGuid)));
		}

		/// <summary>The user's items not yet done: waiting, active or suspended.</summary>
		public virtual BaseWorkItem[] findPendingWorkItems(User userParticipant)
		{
			DbEngineStorage storage = Storage;
			// The three state values are written into the text as numbers rather than parameters,
			// and U and C again both take the user's guid.
			IList items = storage.Items(storage.ItemsFrom + UserItems + " and i.WI_STATE in (" + EnumWorkItemState.INACTIVE.Value + ", " + EnumWorkItemState.ACTIVE.Value
				+ ", " + EnumWorkItemState.SUSPENDED.Value + ") order by i.WI_STARTTIME", null, Param("ENGINE", engine.Name),
				Param("U", userParticipant.Guid), Param("C", userParticipant.Guid));
			BaseWorkItem[] pending = new BaseWorkItem[items.Count];
			// Copies into an array of the exact size, which is empty when the user has nothing
			// pending.
			items.CopyTo(pending, 0);
			return pending;
		}

		public virtual BaseWorkItem[] query(int processId, string activityName, string beforeState, string afterState, User performer)
		{
			throw Unkept("流程实例的整数ID");
		}

		public virtual BaseWorkItem[] query(int processId, int activityId, string beforeState, string afterState, User performer)
		{
			throw Unkept("流程实例的整数ID");
		}

		public virtual IList querySubProcess(int pageIndex, int pageSize)
		{
			return querySubProcess(pageIndex, pageSize, null);
		}

		public virtual IList querySubProcess(int pageIndex, int pageSize, IList nvps)
		{
			return Page(Processes(Subflow, nvps), pageIndex, pageSize);
		}

		public virtual IList querySubstanceProcess(int pageIndex, int pageSize)
		{
			return querySubstanceProcess(pageIndex, pageSize, null);
		}

		public virtual IList querySubstanceProcess(int pageIndex, int pageSize, IList nvps)
		{
			return Page(Processes(NoSubflow, nvps), pageIndex, pageSize);
		}

		public virtual int QueryForPaginationCount(NodeWorkItemQueryParamHandler param)
		{
			// The filter is over the aliases i and p, as in queryWorkItems, and the result is a
			// page count.
			return Pages(queryWorkItems(param.Filter, null).Count, param.PageSize);
		}

		public virtual IList QueryForPagination(NodeWorkItemQueryParamHandler param)
		{
			return Page(queryWorkItems(param.Filter, null), param.PageIndex, param.PageSize);
		}

		/// <summary>
		/// A query read a page at a time: each page is read afresh, so a page shows the records as
		/// they stand when it is loaded. Pages count from 0. The older API's finders are the
		/// service's, over the same engine.
		/// </summary>
		private sealed class PagedQuery : DbWorkflowQueryService, IWorkItemQuery, IProcessQuery
		{
			/// <summary>
			/// Re-run on every access, so the query holds no rows of its own.
			/// </summary>
			private readonly Func<IList> read;

			/// <summary>
			/// Base construction ties the inherited finders and PageRecordCount to the same engine.
			/// </summary>
			internal PagedQuery(WorkflowEngine engine, Func<IList> read) : base(engine)
			{
				this.read = read;
			}

			/// <summary>
			/// Because PagedQuery lists both interfaces again, these public members take the place
			/// of the base class's explicit ones for IWorkItemQuery and IProcessQuery.
			/// </summary>
			public int TotalRecordCount
			{
				get { return read().Count; }
			}

			public int PageCount
			{
				// Runs the query for the record count and passes it, with this query's page size,
				// to Pages.
				get { return Pages(TotalRecordCount, PageRecordCount); }
			}

			public IList loadPage(int pageIndex)
			{
				// Each call reads the full result again and cuts the page numbered pageIndex from
				// it, counting from 0.
				return Page(read(), pageIndex, PageRecordCount);
			}
		}
	}
}
