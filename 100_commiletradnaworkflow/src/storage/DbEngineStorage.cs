/*
 * Persists one workflow engine's runtime state in relational tables, building every statement from
 * P placeholders and binding values through the Param, DateParam, Execute and Query helpers of
 * DbStorage. Writes turn objects into parameter arrays, and reads go through Processes and
 * ToProcess, Items and Participants, TimeEvents and Dimensions, which rebuild engine objects row
 * by row. Rows belong to an engine through WF_PROCESS.PI_ENGINE, so queries over items and time
 * events join back to the process to filter on the engine's name. Deletes remove dependent rows
 * before the rows they point to.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CaltaFen.Nep.DA;

using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.engine.object_Renamed;
using IList = System.Collections.IList;
using ArrayList = System.Collections.ArrayList;

namespace com.miletra.dna.workflow.storage
{
	/// <summary>
	/// The runtime storage of one engine: process instances (WF_PROCESS) and their parameters
	/// (WF_PARAMETER), work items (WF_WORKITEM) with their participants (WF_PARTICIPANT), links
	/// (WF_ITEMRELATION) and dimensions (WF_DIMENSION), and time events (WF_TIMEEVENT). It is its
	/// own factory: each use of the engine's storage gets a new one over the current session.
	/// </summary>
	public class DbEngineStorage : DbStorage, EngineStorage, EngineStorageFactory
	{
		/// <summary>
		/// Supplies the name that scopes queries to this engine and the factory for new WorkflowEnv
		/// objects.
		/// </summary>
		private readonly WorkflowEngine engine;

		public DbEngineStorage(WorkflowEngine engine)
		{
			this.engine = engine;
		}

		public virtual EngineStorage EngineStorage
		{
			// Returns a new instance on each read, bound to the same engine.
			get { return new DbEngineStorage(engine); }
		}

		protected WorkflowEngine Engine
		{
			get { return engine; }
		}

		private const string ItemColumns = "i.WI_GUID, i.PI_GUID, i.WI_NODENAME, i.WI_NODETYPE, i.WI_STARTTIME, i.WI_FINISHTIME, i.WI_WORKREF, i.WI_WORKCATEGORY, i.WI_LOCKEDUSER, i.WI_STATE, i.WI_STATEMESSAGE, i.WI_ACTIONID, i.WI_RELATEDDATA, i.WI_MEMO, i.WI_PREVGUID";

		/// <summary>The items of this engine's processes, i being the item and p its process.</summary>
		protected internal string ItemsFrom
		{
			// Callers append conditions with " and ..." and must bind ENGINE to the engine's name;
			// the selected columns are the ones Items reads.
			get { return "select " + ItemColumns + " from WF_WORKITEM i inner join WF_PROCESS p on p.PI_GUID=i.PI_GUID where p.PI_ENGINE=" + P("ENGINE"); }
		}

		// ---- process instances ----

		public virtual void addProcessInstance(ProcessInstance process)
		{
			// Subflow call info is stored as encoded text, or null when the process has none;
			// ToProcess decodes it back.
			SubflowCallInfo info = process.getSubflowCallInfo();
			// The workflow guid is stored in GuidKey form, which is the form findProcessByWorkflow
			// searches for; a null state is stored as INITIATED.
			Execute("insert into WF_PROCESS (PI_GUID, PI_ENGINE, PI_WORKFLOWGUID, PI_WORKFLOWVERSION, PI_SPONSOR, PI_STARTTIME, PI_FINISHTIME, PI_OVERTIME,"
				+ " PI_STARTITEM, PI_STATE, PI_RESULT, PI_WORKREF, PI_IGNORECOMMISSION, PI_SUBFLOWCALLINFO) values (" + P("G") + ", " + P("ENGINE") + ", "
				+ P("WG") + ", " + P("WV") + ", " + P("SP") + ", " + P("ST") + ", " + P("FT") + ", " + P("OT") + ", " + P("SI") + ", " + P("S") + ", "
				+ P("R") + ", " + P("WR") + ", " + P("IC") + ", " + P("SC") + ")",
				Param("G", process.Guid), Param("ENGINE", engine.Name), Param("WG", GuidKey(process.WorkflowGuid)), Param("WV", process.WorkflowVersion),
				Param("SP", process.Sponsor), DateParam("ST", process.StartTime), DateParam("FT", process.FinishTime), Param("OT", process.Overtime),
				Param("SI", process.StartWorkItem), Param("S", StateOf(process.State)), Param("R", process.Result), Param("WR", process.WorkRef),
				Param("IC", process.IgnoreCommission), Param("SC", info == null ? null : SubflowCallInfo.encode(info)));
		}

		/// <summary>A guid that no process of this engine has gives a StorageException.</summary>
		public virtual ProcessInstance getProcessInstanceByGuid(string guid, WorkflowEnv env)
		{
			DataTable table = Query("select * from WF_PROCESS where PI_GUID=" + P("G") + " and PI_ENGINE=" + P("ENGINE"),
				Param("G", guid), Param("ENGINE", engine.Name));
			if (table.Rows.Count == 0)
				throw new StorageException("流程实例[" + guid + "]不存在");
			return ToProcess(table.Rows[0], env);
		}

		public virtual void modifyProcessInstance(ProcessInstance process)
		{
			SubflowCallInfo info = process.getSubflowCallInfo();
			// PI_ENGINE is not part of the update, so a process keeps the engine it was inserted
			// with.
			Execute("update WF_PROCESS set PI_WORKFLOWGUID=" + P("WG") + ", PI_WORKFLOWVERSION=" + P("WV") + ", PI_SPONSOR=" + P("SP")
				+ ", PI_STARTTIME=" + P("ST") + ", PI_FINISHTIME=" + P("FT") + ", PI_OVERTIME=" + P("OT") + ", PI_STARTITEM=" + P("SI")
				+ ", PI_STATE=" + P("S") + ", PI_RESULT=" + P("R") + ", PI_WORKREF=" + P("WR") + ", PI_IGNORECOMMISSION=" + P("IC")
				+ ", PI_SUBFLOWCALLINFO=" + P("SC") + " where PI_GUID=" + P("G"),
				Param("WG", GuidKey(process.WorkflowGuid)), Param("WV", process.WorkflowVersion), Param("SP", process.Sponsor),
				DateParam("ST", process.StartTime), DateParam("FT", process.FinishTime), Param("OT", process.Overtime),
				Param("SI", process.StartWorkItem), Param("S", StateOf(process.State)), Param("R", process.Result), Param("WR", process.WorkRef),
				Param("IC", process.IgnoreCommission), Param("SC", info == null ? null : SubflowCallInfo.encode(info)), Param("G", process.Guid));
		}

		/// <summary>The process with its parameters and its items with all that hangs on them.</summary>
		public virtual void deleteProcessInstance(string guid)
		{
			// Each item goes through deleteWorkItem, which clears its participants, dimensions,
			// time events and links, before the parameters and then the process row are removed.
			foreach (DataRow row in Query("select WI_GUID from WF_WORKITEM where PI_GUID=" + P("G"), Param("G", guid)).Rows)
				deleteWorkItem(Str(row[0]));
			Execute("delete from WF_PARAMETER where PI_GUID=" + P("G"), Param("G", guid));
			Execute("delete from WF_PROCESS where PI_GUID=" + P("G"), Param("G", guid));
		}

		/// <summary>
		/// COMPLETED and TERMINIATED also set PI_FINISHTIME to the local current time; every other
		/// state leaves it as it is.
		/// </summary>
		public virtual void setProcessInstanceStatus(string guid, EnumProcessState status)
		{
			// a process leaving for good keeps the time it ended
			if (status == EnumProcessState.COMPLETED || status == EnumProcessState.TERMINIATED)
				Execute("update WF_PROCESS set PI_STATE=" + P("S") + ", PI_FINISHTIME=" + P("FT") + " where PI_GUID=" + P("G"),
					Param("S", status.Value), Param("FT", DateTime.Now), Param("G", guid));
			else
				Execute("update WF_PROCESS set PI_STATE=" + P("S") + " where PI_GUID=" + P("G"), Param("S", status.Value), Param("G", guid));
		}

		public virtual EnumProcessState getProcessInstanceStatus(string guid)
		{
			// Looks up by guid alone and maps the stored value back through findByValue.
			DataTable table = Query("select PI_STATE from WF_PROCESS where PI_GUID=" + P("G"), Param("G", guid));
			if (table.Rows.Count == 0)
				throw new StorageException("流程实例[" + guid + "]不存在");
			return EnumProcessState.findByValue(Int(table.Rows[0][0]));
		}

		/// <summary>The items not yet done (inactive, active, suspended) are set aside (IGNORE).</summary>
		public virtual void terminiateProcessItems(string guid)
		{
			// The state values are written into the SQL as numbers. Items in any other state keep
			// their state and finish time, and all affected items get the same finish time.
			Execute("update WF_WORKITEM set WI_STATE=" + P("S") + ", WI_FINISHTIME=" + P("FT") + " where PI_GUID=" + P("G")
				+ " and WI_STATE in (" + EnumWorkItemState.INACTIVE.Value + ", " + EnumWorkItemState.ACTIVE.Value + ", " + EnumWorkItemState.SUSPENDED.Value + ")",
				Param("S", EnumWorkItemState.IGNORE.Value), Param("FT", DateTime.Now), Param("G", guid));
		}

		// ---- work items ----

		public virtual void addWorkItem(BaseWorkItem item)
		{
			// The item row is inserted first, then one WF_PARTICIPANT row per participant.
			Execute("insert into WF_WORKITEM (WI_GUID, PI_GUID, WI_NODENAME, WI_NODETYPE, WI_STARTTIME, WI_FINISHTIME, WI_WORKREF, WI_WORKCATEGORY,"
				+ " WI_LOCKEDUSER, WI_STATE, WI_STATEMESSAGE, WI_ACTIONID, WI_RELATEDDATA, WI_MEMO, WI_PREVGUID) values (" + P("G") + ", " + P("PG") + ", "
				+ P("NN") + ", " + P("NT") + ", " + P("ST") + ", " + P("FT") + ", " + P("WR") + ", " + P("WC") + ", " + P("LU") + ", " + P("S") + ", "
				+ P("SM") + ", " + P("A") + ", " + P("RD") + ", " + P("M") + ", " + P("PV") + ")", ItemParams(item));
			SaveParticipants(item);
		}

		public virtual void addOrUpdateWorkItem(BaseWorkItem item)
		{
			// Chooses insert or update by whether a row with this guid exists, without regard to
			// engine.
			if (Query("select WI_GUID from WF_WORKITEM where WI_GUID=" + P("G"), Param("G", item.getGuid())).Rows.Count == 0)
				addWorkItem(item);
			else
				modifyWorkItem(item);
		}

		public virtual void modifyWorkItem(BaseWorkItem item)
		{
			Execute("update WF_WORKITEM set PI_GUID=" + P("PG") + ", WI_NODENAME=" + P("NN") + ", WI_NODETYPE=" + P("NT") + ", WI_STARTTIME=" + P("ST")
				+ ", WI_FINISHTIME=" + P("FT") + ", WI_WORKREF=" + P("WR") + ", WI_WORKCATEGORY=" + P("WC") + ", WI_LOCKEDUSER=" + P("LU")
				+ ", WI_STATE=" + P("S") + ", WI_STATEMESSAGE=" + P("SM") + ", WI_ACTIONID=" + P("A") + ", WI_RELATEDDATA=" + P("RD")
				+ ", WI_MEMO=" + P("M") + ", WI_PREVGUID=" + P("PV") + " where WI_GUID=" + P("G"), ItemParams(item));
			// Participants are replaced as a whole: the old rows are deleted and the current list
			// inserted, so a participant without a Guid gets a fresh PO_GUID on every modify.
			Execute("delete from WF_PARTICIPANT where WI_GUID=" + P("G"), Param("G", item.getGuid()));
			SaveParticipants(item);
		}

		/// <summary>
		/// Shared by addWorkItem and modifyWorkItem; values are matched to placeholders by name.
		/// </summary>
		private IDaParameter[] ItemParams(BaseWorkItem item)
		{
			DateTime finish = item.getFinishTime();
			NodeType type = item.NodeType;
			// A null node type is stored as 0 and a null state as INACTIVE. A finish time equal to
			// the fixed DateTime constructed in this array is passed to DateParam as
			// DateTime.MinValue instead.
			return new IDaParameter[] {
				Param("G", item.getGuid()), Param("PG", item.ProcessGuid), Param("NN", item.ActiveNodeName),
				Param("NT", type == null ? 0 : type.Value), DateParam("ST", item.getStartTime()),
				DateParam("FT", finish == new DateTime(2999, 1, 1) ? DateTime.MinValue : finish), Param("WR", item.WorkRef),
				Param("WC", item.WorkCategory), Param("LU", item.getLockedUser()), Param("S", StateOf(item.getState())),
				Param("SM", item.StateMessage), Param("A", item.getActionId()), Param("RD", item.RelatedData), Param("M", item.Memo),
				Param("PV", item.PrevWorkItemGuid) };
		}

		private void SaveParticipants(BaseWorkItem item)
		{
			IList participants = item.getParticipant();
			// A null list saves no participants.
			if (participants == null)
				return;
			foreach (ParticipantObject participant in participants)
			{
				// A participant without a Guid is stored under a new one that is not written back
				// to the object. Because updateParticipantObject matches on PO_GUID, that row can
				// be updated only through an object read back from storage.
				Execute("insert into WF_PARTICIPANT (PO_GUID, WI_GUID, WF_GUID, PO_USER, PO_COMMISSION, PO_ACTION, PO_STARTTIME, PO_FINISHTIME) values ("
					+ P("G") + ", " + P("WI") + ", " + P("WF") + ", " + P("U") + ", " + P("C") + ", " + P("A") + ", " + P("ST") + ", " + P("FT") + ")",
					Param("G", participant.Guid ?? System.Guid.NewGuid().ToString("N")), Param("WI", item.getGuid()), Param("WF", participant.WorkflowGuid),
					Param("U", participant.Userguid), Param("C", participant.Commission), Param("A", participant.Action),
					DateParam("ST", participant.StartTime), DateParam("FT", participant.FinishTime));
			}
		}

		public virtual void addItemRalation(string prevItemGuid, string nextItemGuid)
		{
			// The link is inserted only when the same prev/next pair is not already stored, so
			// repeated calls leave one row.
			if (Query("select WI_NEXTGUID from WF_ITEMRELATION where WI_PREVGUID=" + P("P") + " and WI_NEXTGUID=" + P("N"),
				Param("P", prevItemGuid), Param("N", nextItemGuid)).Rows.Count == 0)
				Execute("insert into WF_ITEMRELATION (WI_PREVGUID, WI_NEXTGUID) values (" + P("P") + ", " + P("N") + ")",
					Param("P", prevItemGuid), Param("N", nextItemGuid));
		}

		public virtual void delItemRalation(string prevItemGuid, string nextItemGuid)
		{
			Execute("delete from WF_ITEMRELATION where WI_PREVGUID=" + P("P") + " and WI_NEXTGUID=" + P("N"), Param("P", prevItemGuid), Param("N", nextItemGuid));
		}

		public virtual List<string> QueryItemRalation(string prevItemGuid)
		{
			List<string> next = new List<string>();
			// The guids of the items linked after the given one, in the order the database returns
			// them; empty when there are none.
			foreach (DataRow row in Query("select WI_NEXTGUID from WF_ITEMRELATION where WI_PREVGUID=" + P("P"), Param("P", prevItemGuid)).Rows)
				next.Add(Str(row[0]));
			return next;
		}

		/// <summary>A guid that no item of this engine has gives a StorageException.</summary>
		public virtual BaseWorkItem getWorkItemByGuid(string guid, WorkflowEnv env)
		{
			// The item is returned with its participants already loaded.
			IList items = Items(ItemsFrom + " and i.WI_GUID=" + P("G"), env, Param("ENGINE", engine.Name), Param("G", guid));
			if (items.Count == 0)
				throw new StorageException("工作项[" + guid + "]不存在");
			return (BaseWorkItem)items[0];
		}

		public virtual void deleteWorkItem(string guid)
		{
			// Dependents go first: participants, dimensions, time events, then links where the
			// item is at either end, and the item row last.
			Execute("delete from WF_PARTICIPANT where WI_GUID=" + P("G"), Param("G", guid));
			Execute("delete from WF_DIMENSION where WI_GUID=" + P("G"), Param("G", guid));
			Execute("delete from WF_TIMEEVENT where WI_GUID=" + P("G"), Param("G", guid));
			// The guid is bound under two names, one for each side of the link.
			Execute("delete from WF_ITEMRELATION where WI_PREVGUID=" + P("G") + " or WI_NEXTGUID=" + P("N"), Param("G", guid), Param("N", guid));
			Execute("delete from WF_WORKITEM where WI_GUID=" + P("G"), Param("G", guid));
		}

		public virtual void setWorkItemStatus(string guid, EnumWorkItemState status)
		{
			// Only the state changes; the finish time and lock stay as they are.
			Execute("update WF_WORKITEM set WI_STATE=" + P("S") + " where WI_GUID=" + P("G"), Param("S", status.Value), Param("G", guid));
		}

		public virtual EnumWorkItemState getWorkItemStatus(string guid)
		{
			DataTable table = Query("select WI_STATE from WF_WORKITEM where WI_GUID=" + P("G"), Param("G", guid));
			if (table.Rows.Count == 0)
				throw new StorageException("工作项[" + guid + "]不存在");
			return EnumWorkItemState.findByValue(Int(table.Rows[0][0]));
		}

		/// <summary>The time a lock is taken is kept, so that one held too long can be freed.</summary>
		public virtual void setWorkItemLocker(string guid, string user)
		{
			// A null or empty user clears the lock and passes DateTime.MinValue as its time; any
			// other user stamps the local current time.
			Execute("update WF_WORKITEM set WI_LOCKEDUSER=" + P("U") + ", WI_LOCKTIME=" + P("T") + " where WI_GUID=" + P("G"),
				Param("U", user), string.IsNullOrEmpty(user) ? DateParam("T", DateTime.MinValue) : Param("T", DateTime.Now), Param("G", guid));
		}

		public virtual IList getActiveItems(string processGuid, WorkflowEnv env)
		{
			return getItemsByStatus(processGuid, EnumWorkItemState.ACTIVE, env);
		}

		public virtual IList getItemsByStatus(string processGuid, EnumWorkItemState status, WorkflowEnv env)
		{
			// Ordered by start time, earliest first.
			return Items(ItemsFrom + " and i.PI_GUID=" + P("G") + " and i.WI_STATE=" + P("S") + " order by i.WI_STARTTIME", env,
				Param("ENGINE", engine.Name), Param("G", processGuid), Param("S", status.Value));
		}

		/// <summary>The items done with (neither waiting nor active), in the order they started.</summary>
		public virtual IList getHistoryItems(string processGuid, WorkflowEnv env)
		{
			// Only INACTIVE and ACTIVE are excluded, so SUSPENDED and IGNORE items are returned
			// here as well.
			return Items(ItemsFrom + " and i.PI_GUID=" + P("G") + " and i.WI_STATE not in (" + EnumWorkItemState.INACTIVE.Value + ", "
				+ EnumWorkItemState.ACTIVE.Value + ") order by i.WI_STARTTIME", env, Param("ENGINE", engine.Name), Param("G", processGuid));
		}

		public virtual IList findNextItems(BaseWorkItem item)
		{
			// Follows WF_ITEMRELATION from the item to its successors and reuses the item's own
			// Env for the results.
			return Items(ItemsFrom + " and i.WI_GUID in (select WI_NEXTGUID from WF_ITEMRELATION where WI_PREVGUID=" + P("G") + ") order by i.WI_STARTTIME",
				item.Env, Param("ENGINE", engine.Name), Param("G", item.getGuid()));
		}

		public virtual IList findPrevItems(BaseWorkItem item)
		{
			// The reverse direction: the items linked before this one.
			return Items(ItemsFrom + " and i.WI_GUID in (select WI_PREVGUID from WF_ITEMRELATION where WI_NEXTGUID=" + P("G") + ") order by i.WI_STARTTIME",
				item.Env, Param("ENGINE", engine.Name), Param("G", item.getGuid()));
		}

		public virtual IList findItemsByNodeName(string nodeName, string processGuid, WorkflowEnv env)
		{
			return Items(ItemsFrom + " and i.PI_GUID=" + P("G") + " and i.WI_NODENAME=" + P("N") + " order by i.WI_STARTTIME", env,
				Param("ENGINE", engine.Name), Param("G", processGuid), Param("N", nodeName));
		}

		public virtual IList findItemsByStatus(EnumWorkItemState status)
		{
			// Covers all processes of this engine; the returned items share one new WorkflowEnv.
			return Items(ItemsFrom + " and i.WI_STATE=" + P("S") + " order by i.WI_STARTTIME", NewEnv(),
				Param("ENGINE", engine.Name), Param("S", status.Value));
		}

		public virtual IList findProcessByWorkflow(Workflow workflow)
		{
			// Matches the workflow guid in GuidKey form and the exact version; the returned
			// processes share one new WorkflowEnv.
			return Processes("select * from WF_PROCESS where PI_ENGINE=" + P("ENGINE") + " and PI_WORKFLOWGUID=" + P("WG") + " and PI_WORKFLOWVERSION=" + P("WV")
				+ " order by PI_STARTTIME", NewEnv(), Param("ENGINE", engine.Name), Param("WG", GuidKey(workflow.Guid)), Param("WV", workflow.Version));
		}

		public virtual IList findProcessByWorkflowAndSubflowCallInfo(Workflow workflow, SubflowCallInfo info)
		{
			// Matches on the encoded text of info, so a process is found only when its stored info
			// encodes to exactly the same string.
			return Processes("select * from WF_PROCESS where PI_ENGINE=" + P("ENGINE") + " and PI_WORKFLOWGUID=" + P("WG") + " and PI_WORKFLOWVERSION=" + P("WV")
				+ " and PI_SUBFLOWCALLINFO=" + P("SC") + " order by PI_STARTTIME", NewEnv(), Param("ENGINE", engine.Name), Param("WG", GuidKey(workflow.Guid)),
				Param("WV", workflow.Version), Param("SC", SubflowCallInfo.encode(info)));
		}

		// ---- parameters ----

		public virtual void saveParameter(string pName, string pValue, string processGuid)
		{
			// Tries the update first; when Execute reports that no row changed, the parameter is
			// inserted instead.
			if (Execute("update WF_PARAMETER set PM_VALUE=" + P("V") + " where PI_GUID=" + P("G") + " and PM_NAME=" + P("N"),
				Param("V", pValue), Param("G", processGuid), Param("N", pName)) == 0)
				addParameter(pName, pValue, processGuid);
		}

		/// <summary>Null for a parameter the process does not have.</summary>
		public virtual string readParameter(string pName, string processGuid)
		{
			DataTable table = Query("select PM_VALUE from WF_PARAMETER where PI_GUID=" + P("G") + " and PM_NAME=" + P("N"), Param("G", processGuid), Param("N", pName));
			// The first value when several rows share the name.
			return table.Rows.Count == 0 ? null : Str(table.Rows[0][0]);
		}

		public virtual void addParameter(string pName, string pValue, string processGuid)
		{
			Execute("insert into WF_PARAMETER (PI_GUID, PM_NAME, PM_VALUE) values (" + P("G") + ", " + P("N") + ", " + P("V") + ")",
				Param("G", processGuid), Param("N", pName), Param("V", pValue));
		}

		/// <summary>Every parameter stored for the process, by name (those set by force included).</summary>
		public virtual IDictionary<string, string> readParameters(string processGuid)
		{
			IDictionary<string, string> parameters = new Dictionary<string, string>();
			foreach (DataRow row in Query("select PM_NAME, PM_VALUE from WF_PARAMETER where PI_GUID=" + P("G"), Param("G", processGuid)).Rows)
				parameters[Str(row[0])] = Str(row[1]);
			return parameters;
		}

		// ---- time events ----

		public virtual IList AllTimeEvent
		{
			// Joined through the work item and its process so that only this engine's time events
			// are listed, earliest next execution first.
			get { return TimeEvents("select e.* from WF_TIMEEVENT e" + OfEngine + " order by e.TE_NEXTEXEC", Param("ENGINE", engine.Name)); }
		}

		public virtual IList needExecTimeEvents()
		{
			// Due events are those whose next execution is at or before the local current time.
			return TimeEvents("select e.* from WF_TIMEEVENT e" + OfEngine + " and e.TE_NEXTEXEC<=" + P("NOW") + " order by e.TE_NEXTEXEC",
				Param("ENGINE", engine.Name), Param("NOW", DateTime.Now));
		}

		/// <summary>
		/// Starts with the joins and the engine condition, so callers add further conditions with "
		/// and " and must bind ENGINE.
		/// </summary>
		private string OfEngine
		{
			get { return " inner join WF_WORKITEM i on i.WI_GUID=e.WI_GUID inner join WF_PROCESS p on p.PI_GUID=i.PI_GUID where p.PI_ENGINE=" + P("ENGINE"); }
		}

		public virtual void addTimeEvent(TimeEventObject teo)
		{
			Execute("insert into WF_TIMEEVENT (TE_GUID, WI_GUID, TE_NAME, TE_EXECTIMES, TE_NEXTEXEC) values (" + P("G") + ", " + P("W") + ", " + P("N") + ", "
				+ P("X") + ", " + P("T") + ")", Param("G", teo.Guid), Param("W", teo.WorkItemGuid), Param("N", teo.Name), Param("X", teo.ExecTimes),
				DateParam("T", teo.NextExec));
		}

		/// <summary>Null for a guid that no time event has.</summary>
		public virtual TimeEventObject getTimeEvent(string guid)
		{
			// Looks up by guid without the engine join.
			IList events = TimeEvents("select e.* from WF_TIMEEVENT e where e.TE_GUID=" + P("G"), Param("G", guid));
			return events.Count == 0 ? null : (TimeEventObject)events[0];
		}

		public virtual void updateTimeEvent(TimeEventObject teo)
		{
			// Rewrites every column except TE_GUID, which selects the row.
			Execute("update WF_TIMEEVENT set WI_GUID=" + P("W") + ", TE_NAME=" + P("N") + ", TE_EXECTIMES=" + P("X") + ", TE_NEXTEXEC=" + P("T")
				+ " where TE_GUID=" + P("G"), Param("W", teo.WorkItemGuid), Param("N", teo.Name), Param("X", teo.ExecTimes),
				DateParam("T", teo.NextExec), Param("G", teo.Guid));
		}

		public virtual void delTimeEvent(string guid)
		{
			Execute("delete from WF_TIMEEVENT where TE_GUID=" + P("G"), Param("G", guid));
		}

		private IList TimeEvents(string sql, params IDaParameter[] parameters)
		{
			IList list = new ArrayList();
			foreach (DataRow row in Query(sql, parameters).Rows)
			{
				TimeEventObject teo = new TimeEventObject();
				teo.Guid = Str(row["TE_GUID"]);
				teo.WorkItemGuid = Str(row["WI_GUID"]);
				teo.Name = Str(row["TE_NAME"]);
				teo.ExecTimes = Int(row["TE_EXECTIMES"]);
				teo.NextExec = Date(row["TE_NEXTEXEC"]);
				list.Add(teo);
			}
			return list;
		}

		/// <summary>
		/// Frees the locks of active items held longer than their process's overtime, in hours
		/// (value chosen here); a process without an overtime keeps its locks.
		/// </summary>
		public virtual void unlockOverTimeItems()
		{
			// Only ACTIVE items with a recorded lock time, in processes with a positive
			// PI_OVERTIME, are examined.
			foreach (DataRow row in Query("select i.WI_GUID, i.WI_LOCKTIME, p.PI_OVERTIME from WF_WORKITEM i inner join WF_PROCESS p on p.PI_GUID=i.PI_GUID"
				+ " where p.PI_ENGINE=" + P("ENGINE") + " and i.WI_STATE=" + P("S") + " and i.WI_LOCKTIME is not null and p.PI_OVERTIME>0",
				Param("ENGINE", engine.Name), Param("S", EnumWorkItemState.ACTIVE.Value)).Rows)
			{
				// A lock is freed once its lock time plus the overtime is past: an item locked at
				// 09:00 with overtime 2 is freed on the first run after 11:00. setWorkItemLocker
				// with null also resets the lock time.
				if (Date(row[1]).AddHours(Int(row[2])) < DateTime.Now)
					setWorkItemLocker(Str(row[0]), null);
			}
		}

		// ---- dimensions ----

		public virtual void addDimension(DimensionObject dimension)
		{
			// The data type is stored by its Title, or null when the dimension has none.
			Execute("insert into WF_DIMENSION (WI_GUID, DM_NAME, DM_VALUE, DM_TYPE) values (" + P("W") + ", " + P("N") + ", " + P("V") + ", " + P("T") + ")",
				Param("W", dimension.WorkitemGuid), Param("N", dimension.Name), Param("V", dimension.Value),
				Param("T", dimension.DataType == null ? null : dimension.DataType.Title));
		}

		public virtual void saveDimension(DimensionObject dimension)
		{
			// Updates an existing row only: when the item has no dimension of that name, nothing
			// changes, so addDimension must come first.
			Execute("update WF_DIMENSION set DM_VALUE=" + P("V") + ", DM_TYPE=" + P("T") + " where WI_GUID=" + P("W") + " and DM_NAME=" + P("N"),
				Param("V", dimension.Value), Param("T", dimension.DataType == null ? null : dimension.DataType.Title),
				Param("W", dimension.WorkitemGuid), Param("N", dimension.Name));
		}

		/// <summary>Null for a dimension the work item does not have.</summary>
		public virtual DimensionObject readDimension(string dName, string workitemGuid)
		{
			// The first row when several match.
			IList dimensions = Dimensions("select * from WF_DIMENSION where WI_GUID=" + P("W") + " and DM_NAME=" + P("N"), Param("W", workitemGuid), Param("N", dName));
			return dimensions.Count == 0 ? null : (DimensionObject)dimensions[0];
		}

		public virtual IList getWorkItemDimensions(string workitemGuid)
		{
			return Dimensions("select * from WF_DIMENSION where WI_GUID=" + P("W") + " order by DM_NAME", Param("W", workitemGuid));
		}

		private IList Dimensions(string sql, params IDaParameter[] parameters)
		{
			IList list = new ArrayList();
			foreach (DataRow row in Query(sql, parameters).Rows)
			{
				DimensionObject dimension = new DimensionObject();
				dimension.WorkitemGuid = Str(row["WI_GUID"]);
				dimension.Name = Str(row["DM_NAME"]);
				dimension.Value = Str(row["DM_VALUE"]);
				string type = Str(row["DM_TYPE"]);
				// The stored title is mapped back to a type through findByTitle.
				dimension.DataType = type == null ? null : ParameterType.findByTitle(type);
				list.Add(dimension);
			}
			return list;
		}

		public virtual void updateParticipantObject(ParticipantObject po)
		{
			// Matched on PO_GUID; the row's work item and workflow guids stay unchanged.
			Execute("update WF_PARTICIPANT set PO_USER=" + P("U") + ", PO_COMMISSION=" + P("C") + ", PO_ACTION=" + P("A") + ", PO_STARTTIME=" + P("ST")
				+ ", PO_FINISHTIME=" + P("FT") + " where PO_GUID=" + P("G"), Param("U", po.Userguid), Param("C", po.Commission), Param("A", po.Action),
				DateParam("ST", po.StartTime), DateParam("FT", po.FinishTime), Param("G", po.Guid));
		}

		// ---- reading rows back ----

		protected WorkflowEnv NewEnv()
		{
			// Each call creates a new WorkflowEnv from the engine's factory.
			return engine.EnvFactory.createWorkflowEnv();
		}

		private static int StateOf(EnumProcessState state)
		{
			// A process without a state is stored as INITIATED.
			return state == null ? EnumProcessState.INITIATED.Value : state.Value;
		}

		private static int StateOf(EnumWorkItemState state)
		{
			// A work item without a state is stored as INACTIVE.
			return state == null ? EnumWorkItemState.INACTIVE.Value : state.Value;
		}

		/// <summary>Process instances from rows of WF_PROCESS.</summary>
		protected internal IList Processes(string sql, WorkflowEnv env, params IDaParameter[] parameters)
		{
			IList list = new ArrayList();
			foreach (DataRow row in Query(sql, parameters).Rows)
				list.Add(ToProcess(row, env));
			return list;
		}

		private ProcessInstance ToProcess(DataRow row, WorkflowEnv env)
		{
			// Without a given env, each process gets a new one of its own.
			ProcessInstance process = new ProcessInstance(env ?? NewEnv(), engine);
			process.Guid = Str(row["PI_GUID"]);
			process.WorkflowGuid = Str(row["PI_WORKFLOWGUID"]);
			// Converted directly, so a null version in the row makes this throw.
			process.WorkflowVersion = Convert.ToInt64(row["PI_WORKFLOWVERSION"]);
			process.Sponsor = Str(row["PI_SPONSOR"]);
			process.StartTime = Date(row["PI_STARTTIME"]);
			process.FinishTime = Date(row["PI_FINISHTIME"]);
			process.Overtime = Int(row["PI_OVERTIME"]);
			process.StartWorkItem = Str(row["PI_STARTITEM"]);
			process.State = EnumProcessState.findByValue(Int(row["PI_STATE"]));
			process.Result = Int(row["PI_RESULT"]);
			process.WorkRef = Str(row["PI_WORKREF"]);
			process.IgnoreCommission = Int(row["PI_IGNORECOMMISSION"]) != 0;
			string info = Str(row["PI_SUBFLOWCALLINFO"]);
			// Null or empty stored text leaves the process without subflow call info.
			if (!string.IsNullOrEmpty(info))
				process.setSubflowCallInfo(SubflowCallInfo.decode(info));
			return process;
		}

		/// <summary>Work items from rows of ItemColumns, each with its participants.</summary>
		protected internal IList Items(string sql, WorkflowEnv env, params IDaParameter[] parameters)
		{
			IList list = new ArrayList();
			// When no env is given, one new env is made for the whole list and shared by all its
			// items.
			if (env == null)
				env = NewEnv();
			foreach (DataRow row in Query(sql, parameters).Rows)
			{
				// The concrete work item type follows the stored node type.
				BaseWorkItem item = BaseWorkItem.createWorkItem(NodeType.findByValue(Int(row["WI_NODETYPE"])), env, engine);
				item.setGuid(Str(row["WI_GUID"]));
				item.ProcessGuid = Str(row["PI_GUID"]);
				item.ActiveNodeName = Str(row["WI_NODENAME"]);
				item.setStartTime(Date(row["WI_STARTTIME"]));
				item.setFinishTime(Date(row["WI_FINISHTIME"]));
				item.WorkRef = Str(row["WI_WORKREF"]);
				item.WorkCategory = Str(row["WI_WORKCATEGORY"]);
				item.setLockedUser(Str(row["WI_LOCKEDUSER"]));
				item.setState(EnumWorkItemState.findByValue(Int(row["WI_STATE"])));
				item.StateMessage = Str(row["WI_STATEMESSAGE"]);
				item.setActionId(Int(row["WI_ACTIONID"]));
				item.RelatedData = Str(row["WI_RELATEDDATA"]);
				item.Memo = Str(row["WI_MEMO"]);
				item.PrevGuid = Str(row["WI_PREVGUID"]);
				// Participants are loaded with one extra query per item.
				item.setParticipant(Participants(item.getGuid()));
				list.Add(item);
			}
			return list;
		}

		private IList Participants(string workItemGuid)
		{
			IList list = new ArrayList();
			// Ordered by user guid.
			foreach (DataRow row in Query("select * from WF_PARTICIPANT where WI_GUID=" + P("W") + " order by PO_USER", Param("W", workItemGuid)).Rows)
			{
				ParticipantObject participant = new ParticipantObject();
				participant.Guid = Str(row["PO_GUID"]);
				participant.WorkItemGuid = Str(row["WI_GUID"]);
				participant.WorkflowGuid = Str(row["WF_GUID"]);
				participant.Userguid = Str(row["PO_USER"]);
				participant.Commission = Str(row["PO_COMMISSION"]);
				participant.Action = Int(row["PO_ACTION"]);
				participant.StartTime = Date(row["PO_STARTTIME"]);
				participant.FinishTime = Date(row["PO_FINISHTIME"]);
				list.Add(participant);
			}
			return list;
		}
	}
}
