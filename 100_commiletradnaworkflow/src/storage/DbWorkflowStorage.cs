using System;
using System.Data;

using IList = System.Collections.IList;
using ArrayList = System.Collections.ArrayList;
using Workflow = com.miletra.dna.workflow.define.Workflow;

namespace com.miletra.dna.workflow.storage
{
	/// <summary>
	/// The published workflows of one engine (WF_WORKFLOW: one row a guid and version, the
	/// definition as its XML; WF_WORKFLOWSTATE: a workflow's state).
	/// </summary>
	public class DbWorkflowStorage : DbStorage, WorkflowStorage
	{
		private readonly string engineName;

		public DbWorkflowStorage(string engineName)
		{
			this.engineName = engineName;
		}

		public virtual IList AllWorkflows
		{
			get
			{
				IList list = new ArrayList();
				foreach (DataRow row in Query("select WF_XML from WF_WORKFLOW where WF_ENGINE=" + P("E") + " order by WF_GUID, WF_VERSION",
					Param("E", engineName)).Rows)
					list.Add(Load(row));
				return list;
			}
		}

		public virtual void deploy(Workflow workflow, long version)
		{
			if (workflow == null || string.IsNullOrEmpty(workflow.Guid))
				throw new StorageException("发布的流程没有标识");
			workflow.Version = version;
			string xml = workflow.save();
			int changed = Execute("update WF_WORKFLOW set WF_NAME=" + P("N") + ", WF_TITLE=" + P("T") + ", WF_XML=" + P("X")
				+ " where WF_ENGINE=" + P("E") + " and WF_GUID=" + P("G") + " and WF_VERSION=" + P("V"),
				Param("N", workflow.Name), Param("T", workflow.Title), Param("X", xml),
				Param("E", engineName), Param("G", GuidKey(workflow.Guid)), Param("V", version));
			if (changed == 0)
				Execute("insert into WF_WORKFLOW (WF_ENGINE, WF_GUID, WF_VERSION, WF_NAME, WF_TITLE, WF_XML) values ("
					+ P("E") + ", " + P("G") + ", " + P("V") + ", " + P("N") + ", " + P("T") + ", " + P("X") + ")",
					Param("E", engineName), Param("G", GuidKey(workflow.Guid)), Param("V", version),
					Param("N", workflow.Name), Param("T", workflow.Title), Param("X", xml));
		}

		/// <summary>A version of zero or less opens the latest; null when there is none.</summary>
		public virtual Workflow open(string guid, long version)
		{
			DataTable table = version > 0
				? Query("select WF_XML from WF_WORKFLOW where WF_ENGINE=" + P("E") + " and WF_GUID=" + P("G") + " and WF_VERSION=" + P("V"),
					Param("E", engineName), Param("G", GuidKey(guid)), Param("V", version))
				: Query("select WF_XML from WF_WORKFLOW where WF_ENGINE=" + P("E") + " and WF_GUID=" + P("G") + " order by WF_VERSION desc",
					Param("E", engineName), Param("G", GuidKey(guid)));
			return table.Rows.Count == 0 ? null : Load(table.Rows[0]);
		}

		/// <summary>The latest version of the workflow of that name when version is zero or less.</summary>
		public virtual Workflow OpenByName(string name, long version)
		{
			DataTable table = version > 0
				? Query("select WF_XML from WF_WORKFLOW where WF_ENGINE=" + P("E") + " and WF_NAME=" + P("N") + " and WF_VERSION=" + P("V"),
					Param("E", engineName), Param("N", name), Param("V", version))
				: Query("select WF_XML from WF_WORKFLOW where WF_ENGINE=" + P("E") + " and WF_NAME=" + P("N") + " order by WF_VERSION desc",
					Param("E", engineName), Param("N", name));
			return table.Rows.Count == 0 ? null : Load(table.Rows[0]);
		}

		/// <summary>A version of zero or less removes every version.</summary>
		public virtual int remove(string guid, long version)
		{
			if (version > 0)
				return Execute("delete from WF_WORKFLOW where WF_ENGINE=" + P("E") + " and WF_GUID=" + P("G") + " and WF_VERSION=" + P("V"),
					Param("E", engineName), Param("G", GuidKey(guid)), Param("V", version));
			Execute("delete from WF_WORKFLOWSTATE where WF_ENGINE=" + P("E") + " and WF_GUID=" + P("G"), Param("E", engineName), Param("G", GuidKey(guid)));
			return Execute("delete from WF_WORKFLOW where WF_ENGINE=" + P("E") + " and WF_GUID=" + P("G"), Param("E", engineName), Param("G", GuidKey(guid)));
		}

		public virtual IList getAllVersions(string guid)
		{
			IList list = new ArrayList();
			foreach (DataRow row in Query("select WF_VERSION from WF_WORKFLOW where WF_ENGINE=" + P("E") + " and WF_GUID=" + P("G") + " order by WF_VERSION",
				Param("E", engineName), Param("G", GuidKey(guid))).Rows)
				list.Add(Convert.ToInt64(row[0]));
			return list;
		}

		public virtual void clear()
		{
			Execute("delete from WF_WORKFLOWSTATE where WF_ENGINE=" + P("E"), Param("E", engineName));
			Execute("delete from WF_WORKFLOW where WF_ENGINE=" + P("E"), Param("E", engineName));
		}

		/// <summary>0 (open) for a workflow whose state was never set.</summary>
		public virtual int getState(string guid)
		{
			DataTable table = Query("select WF_STATE from WF_WORKFLOWSTATE where WF_ENGINE=" + P("E") + " and WF_GUID=" + P("G"),
				Param("E", engineName), Param("G", GuidKey(guid)));
			return table.Rows.Count == 0 ? 0 : Int(table.Rows[0][0]);
		}

		public virtual void setState(string guid, int state)
		{
			if (Execute("update WF_WORKFLOWSTATE set WF_STATE=" + P("S") + " where WF_ENGINE=" + P("E") + " and WF_GUID=" + P("G"),
				Param("S", state), Param("E", engineName), Param("G", GuidKey(guid))) == 0)
				Execute("insert into WF_WORKFLOWSTATE (WF_ENGINE, WF_GUID, WF_STATE) values (" + P("E") + ", " + P("G") + ", " + P("S") + ")",
					Param("E", engineName), Param("G", GuidKey(guid)), Param("S", state));
		}

		private Workflow Load(DataRow row)
		{
			Workflow workflow = Workflow.createWorkflow(Str(row["WF_XML"]));
			workflow.EngineID = engineName;
			return workflow;
		}
	}
}
