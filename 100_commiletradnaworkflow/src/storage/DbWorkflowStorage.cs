/*
 * Stores and reads the workflow definitions of one engine in two tables. Each definition is kept
 * as the XML the workflow saves, and Workflow.createWorkflow rebuilds it when read. Every
 * statement filters on the engine name given at construction, so instances with different names
 * never see each other's rows. The newer methods (deploy, open, remove, getState and setState) do
 * the SQL, and the older version API maps onto them: its major version is WF_VERSION and only
 * sub-version EMPTY_VERSION exists. Writes update first and insert when nothing matched; reads
 * that want the latest order by version descending and take the first row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CaltaFen.Nep.DA;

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
		/// <summary>
		/// Bound as the WF_ENGINE parameter in every statement, and set as the EngineID of each
		/// loaded workflow.
		/// </summary>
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
				// Sorted by guid and then version, so all versions of one workflow come together,
				// oldest first.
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
			// Set before save so the stored XML carries the version it is filed under; the same
			// number goes into WF_VERSION.
			workflow.Version = version;
			string xml = workflow.save();
			// Updates the existing row for this engine, guid and version. For example, deploying
			// version 2 of a guid a second time replaces its name, title and XML instead of adding
			// a row.
			int changed = Execute("update WF_WORKFLOW set WF_NAME=" + P("N") + ", WF_TITLE=" + P("T") + ", WF_XML=" + P("X")
				+ " where WF_ENGINE=" + P("E") + " and WF_GUID=" + P("G") + " and WF_VERSION=" + P("V"),
				Param("N", workflow.Name), Param("T", workflow.Title), Param("X", xml),
				Param("E", engineName), Param("G", GuidKey(workflow.Guid)), Param("V", version));
			// No row matched, so this version is new and gets inserted; through this method a guid
			// never gets two rows with the same version.
			if (changed == 0)
				Execute("insert into WF_WORKFLOW (WF_ENGINE, WF_GUID, WF_VERSION, WF_NAME, WF_TITLE, WF_XML) values ("
					+ P("E") + ", " + P("G") + ", " + P("V") + ", " + P("N") + ", " + P("T") + ", " + P("X") + ")",
					Param("E", engineName), Param("G", GuidKey(workflow.Guid)), Param("V", version),
					Param("N", workflow.Name), Param("T", workflow.Title), Param("X", xml));
		}

		/// <summary>A version of zero or less opens the latest; null when there is none.</summary>
		public virtual Workflow open(string guid, long version)
		{
			// With version 3 only that row can match; with 0 the rows come highest version first.
			DataTable table = version > 0
				? Query("select WF_XML from WF_WORKFLOW where WF_ENGINE=" + P("E") + " and WF_GUID=" + P("G") + " and WF_VERSION=" + P("V"),
					Param("E", engineName), Param("G", GuidKey(guid)), Param("V", version))
				: Query("select WF_XML from WF_WORKFLOW where WF_ENGINE=" + P("E") + " and WF_GUID=" + P("G") + " order by WF_VERSION desc",
					Param("E", engineName), Param("G", GuidKey(guid)));
			// Rows[0] is either the exact version or, from the descending query, the highest
			// stored one.
			return table.Rows.Count == 0 ? null : Load(table.Rows[0]);
		}

		/// <summary>The latest version of the workflow of that name when version is zero or less.</summary>
		public virtual Workflow OpenByName(string name, long version)
		{
			// Matches on WF_NAME instead of guid; in the latest case this is the highest version
			// among all rows of that name, whichever guid they belong to.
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
			// Removing a single version leaves the WF_WORKFLOWSTATE row in place. The result is
			// the number of workflow rows deleted.
			if (version > 0)
				return Execute("delete from WF_WORKFLOW where WF_ENGINE=" + P("E") + " and WF_GUID=" + P("G") + " and WF_VERSION=" + P("V"),
					Param("E", engineName), Param("G", GuidKey(guid)), Param("V", version));
			// The state row is deleted only when the whole guid goes, and before its workflow
			// rows.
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
			// State rows go before workflow rows, the same order remove uses.
			Execute("delete from WF_WORKFLOWSTATE where WF_ENGINE=" + P("E"), Param("E", engineName));
			Execute("delete from WF_WORKFLOW where WF_ENGINE=" + P("E"), Param("E", engineName));
		}

		/// <summary>0 (open) for a workflow whose state was never set.</summary>
		public virtual int getState(string guid)
		{
			DataTable table = Query("select WF_STATE from WF_WORKFLOWSTATE where WF_ENGINE=" + P("E") + " and WF_GUID=" + P("G"),
				Param("E", engineName), Param("G", GuidKey(guid)));
			// A missing row reads as 0, the same default StateOf applies inside queries.
			return table.Rows.Count == 0 ? 0 : Int(table.Rows[0][0]);
		}

		public virtual void setState(string guid, int state)
		{
			// Updates first, and the insert runs only when no state row exists yet, so there is at
			// most one state row per engine and guid through this method.
			if (Execute("update WF_WORKFLOWSTATE set WF_STATE=" + P("S") + " where WF_ENGINE=" + P("E") + " and WF_GUID=" + P("G"),
				Param("S", state), Param("E", engineName), Param("G", GuidKey(guid))) == 0)
				Execute("insert into WF_WORKFLOWSTATE (WF_ENGINE, WF_GUID, WF_STATE) values (" + P("E") + ", " + P("G") + ", " + P("S") + ")",
					Param("E", engineName), Param("G", GuidKey(guid)), Param("S", state));
		}

		// ---- the older API: versions are WF_VERSION, the major version; every stored one is of sub-version 0 (EMPTY_VERSION) ----

		/// <summary>A workflow of a guid not yet stored, as its version 1.</summary>
		public virtual void save(Workflow workflow)
		{
			// A null workflow skips this check and is then rejected by deploy; a guid with any
			// stored version is refused.
			if (workflow != null && getAllVersions(workflow.Guid).Count > 0)
				throw new StorageException("流程[" + workflow.Guid + "]已经存在");
			deploy(workflow, 1);
		}

		/// <summary>The latest version of the workflow is replaced by this one.</summary>
		public virtual void update(Workflow workflow)
		{
			// Latest throws when nothing is stored, so update never creates a first version (save
			// does). The new definition overwrites the highest stored version in place.
			deploy(workflow, Latest(workflow == null ? null : workflow.Guid).Version);
		}

		public virtual void close(string guid)
		{
			// The guid comes from the loaded workflow, and Latest throws for a guid with no stored
			// version.
			setState(Latest(guid).Guid, WorkflowStorage_Fields.CLOSE_STATE);
		}

		public virtual void open(string guid)
		{
			setState(Latest(guid).Guid, WorkflowStorage_Fields.OPEN_STATE);
		}

		public virtual void delete(string guid)
		{
			// Version 0 makes remove delete every version along with the state row.
			remove(Latest(guid).Guid, 0);
		}

		public virtual void delete(string guid, int majorVersion, int minorVersion)
		{
			// get runs first. The major-version test is needed as well, because get with 0 would
			// find the latest version while remove with 0 would delete every version.
			if (get(guid, majorVersion, minorVersion) == null || majorVersion <= 0)
				throw new StorageException("流程[" + guid + "]的版本" + majorVersion + "." + minorVersion + "不存在");
			remove(guid, majorVersion);
		}

		public virtual void deleteWorkflow(string guid, int majorVersion, int minVersion)
		{
			delete(guid, majorVersion, minVersion);
		}

		public virtual Workflow get(string guid)
		{
			return open(guid, 0);
		}

		/// <summary>A major version of zero or less gives the latest, as open does.</summary>
		public virtual Workflow get(string guid, int majorVersion, int minorVersion)
		{
			// Any sub-version other than EMPTY_VERSION returns null without querying.
			return minorVersion == WorkflowStorage_Fields.EMPTY_VERSION ? open(guid, majorVersion) : null;
		}

		private Workflow Latest(string guid)
		{
			// Version 0 asks open for the highest stored version.
			Workflow workflow = open(guid, 0);
			if (workflow == null)
				throw new StorageException("流程[" + guid + "]不存在");
			return workflow;
		}

		/// <summary>No category is kept, so none is found.</summary>
		public virtual WorkflowCategory getWorkflowCategory(string guid)
		{
			return null;
		}

		public virtual void saveWorkflowCategory(WorkflowCategory category)
		{
			throw Unkept("流程分类");
		}

		public virtual WorkflowCategory updateWorkflowCategory(string guid, WorkflowCategory category)
		{
			throw Unkept("流程分类");
		}

		public virtual void deleteWorkflowCategory(string guid)
		{
			throw Unkept("流程分类");
		}

		public virtual ArrayList queryAllWorkflows()
		{
			// A new ArrayList copied from AllWorkflows, holding every version of every guid.
			return new ArrayList(AllWorkflows);
		}

		public virtual ArrayList queryAllWorkflows(int majorVersion, int minorVersion)
		{
			// Category 0 keeps the category test from emptying the result.
			return Search(majorVersion, minorVersion, 0, -1);
		}

		/// <summary>The latest version of each workflow.</summary>
		public virtual ArrayList getAllLastVersionWorkflows()
		{
			// The subquery in LastVersions keeps only each guid's highest version, and the rows
			// are then ordered by guid.
			return Workflows(LastVersions + " order by w.WF_GUID", Param("E", engineName));
		}

		public virtual ArrayList getAllLastVersionOpenWorkflows()
		{
			// Adds the state filter; through StateOf, a guid with no state row counts as state 0.
			return Workflows(LastVersions + " and " + StateOf + "=" + P("S") + " order by w.WF_GUID",
				Param("E", engineName), Param("S", WorkflowStorage_Fields.OPEN_STATE));
		}

		private string LastVersions
		{
			// For each row w, the subquery finds the highest version stored for the same engine
			// and guid, so only that version's row passes.
			get { return "select w.WF_XML from WF_WORKFLOW w where w.WF_ENGINE=" + P("E") + " and w.WF_VERSION=(select max(v.WF_VERSION) from WF_WORKFLOW v where v.WF_ENGINE=w.WF_ENGINE and v.WF_GUID=w.WF_GUID)"; }
		}

		/// <summary>
		/// coalesce turns a missing state row into 0, so queries filter by state the same way
		/// getState reads it.
		/// </summary>
		private const string StateOf = "coalesce((select s.WF_STATE from WF_WORKFLOWSTATE s where s.WF_ENGINE=w.WF_ENGINE and s.WF_GUID=w.WF_GUID), 0)";

		public virtual ArrayList getAllWorkflowsByGuid(string guid)
		{
			return Workflows("select w.WF_XML from WF_WORKFLOW w where w.WF_ENGINE=" + P("E") + " and w.WF_GUID=" + P("G") + " order by w.WF_VERSION",
				Param("E", engineName), Param("G", GuidKey(guid)));
		}

		public virtual ArrayList getAllWorkflowsByName(string name)
		{
			// Several guids can share a name, so rows are ordered by guid and then version.
			return Workflows("select w.WF_XML from WF_WORKFLOW w where w.WF_ENGINE=" + P("E") + " and w.WF_NAME=" + P("N") + " order by w.WF_GUID, w.WF_VERSION",
				Param("E", engineName), Param("N", name));
		}

		/// <summary>A published workflow carries no category, so a category has none.</summary>
		public virtual ArrayList getWorkflowsByCategoryId(int category)
		{
			return new ArrayList();
		}

		public virtual ArrayList querySearchPageData(int majorVersion, int minorVersion, int categoryId, int flag, int pageIndex, int pageSize)
		{
			// Search runs over all matches, and the result is passed to Page with the page index
			// and size.
			return new ArrayList(Page(Search(majorVersion, minorVersion, categoryId, flag), pageIndex, pageSize));
		}

		public virtual int queryWorkflowCount(WorkflowSearchQueryParamHandler param)
		{
			// The number of all matching versions is handed to Pages together with the page size.
			return Pages(Search(param.MajorVersion, param.MinorVersion, param.CategoryId, param.Flag).Count, param.PageSize);
		}

		/// <summary>
		/// The stored versions that match: a major version of ALL_VERSION takes every one, a
		/// sub-version other than ALL_VERSION or EMPTY_VERSION none, a category (above 0) none, and a
		/// flag of OPEN_STATE or CLOSE_STATE the workflows in that state (another flag any state).
		/// </summary>
		private ArrayList Search(int majorVersion, int minorVersion, int categoryId, int flag)
		{
			if ((minorVersion != WorkflowStorage_Fields.ALL_VERSION && minorVersion != WorkflowStorage_Fields.EMPTY_VERSION) || categoryId > 0)
				return new ArrayList();
			string sql = "select w.WF_XML from WF_WORKFLOW w where w.WF_ENGINE=" + P("E");
			// Parameters are appended in step with the placeholders added to sql below.
			List<IDaParameter> parameters = new List<IDaParameter> { Param("E", engineName) };
			// For example, major version 3 with an OPEN_STATE flag gives engine = E and WF_VERSION
			// = 3 and StateOf = S, ordered by guid and version.
			if (majorVersion != WorkflowStorage_Fields.ALL_VERSION)
			{
				sql += " and w.WF_VERSION=" + P("V");
				parameters.Add(Param("V", majorVersion));
			}
			if (flag == WorkflowStorage_Fields.OPEN_STATE || flag == WorkflowStorage_Fields.CLOSE_STATE)
			{
				sql += " and " + StateOf + "=" + P("S");
				parameters.Add(Param("S", flag));
			}
			return Workflows(sql + " order by w.WF_GUID, w.WF_VERSION", parameters.ToArray());
		}

		/// <summary>A definition is kept as its XML in WF_WORKFLOW, not in files.</summary>
		public virtual ArrayList queryExternalFileNamesAndPath(string guid)
		{
			throw Unkept("流程定义文件");
		}

		public virtual string[] queryExternalFileNames(string guid)
		{
			throw Unkept("流程定义文件");
		}

		public virtual ArrayList queryXMLFileNames(string guid)
		{
			throw Unkept("流程定义文件");
		}

		public virtual ArrayList queryXMLFileSizes(string guid)
		{
			throw Unkept("流程定义文件");
		}

		private ArrayList Workflows(string sql, params IDaParameter[] parameters)
		{
			ArrayList list = new ArrayList();
			// Each row's XML becomes one Workflow, in the order the query returned the rows.
			foreach (DataRow row in Query(sql, parameters).Rows)
				list.Add(Load(row));
			return list;
		}

		private Workflow Load(DataRow row)
		{
			// Str reads the WF_XML column; EngineID is then set so the workflow carries the engine
			// it was read for.
			Workflow workflow = Workflow.createWorkflow(Str(row["WF_XML"]));
			workflow.EngineID = engineName;
			return workflow;
		}
	}
}
