using System;
using CaltaFen.Nep.DA;

using IList = System.Collections.IList;
using ArrayList = System.Collections.ArrayList;
using WorkflowEngine = com.miletra.dna.workflow.engine.WorkflowEngine;
using WorkflowEnv = com.miletra.dna.workflow.engine.WorkflowEnv;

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
		private readonly WorkflowEngine engine;

		public DbWorkflowQueryService(WorkflowEngine engine)
		{
			this.engine = engine;
		}

		private DbEngineStorage Storage
		{
			get { return new DbEngineStorage(engine); }
		}

		private string UserItems
		{
			get { return " and exists (select po.PO_GUID from WF_PARTICIPANT po where po.WI_GUID=i.WI_GUID and (po.PO_USER=" + P("U") + " or po.PO_COMMISSION=" + P("C") + "))"; }
		}

		public virtual IList getUserWorkItems(string userGuid, int state, WorkflowEnv env)
		{
			DbEngineStorage storage = Storage;
			return storage.Items(storage.ItemsFrom + UserItems + " and i.WI_STATE=" + P("S") + " order by i.WI_STARTTIME", env,
				Param("ENGINE", engine.Name), Param("U", userGuid), Param("C", userGuid), Param("S", state));
		}

		public virtual IList queryWorkItems(string filter, WorkflowEnv env)
		{
			DbEngineStorage storage = Storage;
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
			return storage.Items(storage.ItemsFrom + UserItems + " and p.PI_WORKFLOWGUID=" + P("WG") + " and i.WI_NODENAME=" + P("N")
				+ " and i.WI_STATE=" + P("S") + " order by i.WI_STARTTIME", env, Param("ENGINE", engine.Name), Param("U", userGuid),
				Param("C", userGuid), Param("WG", GuidKey(workflowGuid)), Param("N", nodeName), Param("S", state));
		}

		/// <summary>An empty sponsor takes the processes of every sponsor.</summary>
		public virtual IList getInstances(string sponsorGuid, int state, WorkflowEnv env)
		{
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
			return new PagedQuery(() => getUserWorkItems(userGuid, state, env));
		}

		public virtual IWorkItemQuery openWorkItemQuery(string filter, WorkflowEnv env)
		{
			return new PagedQuery(() => queryWorkItems(filter, env));
		}

		public virtual IWorkItemQuery openWorkItemQuery(string filter, string userGuid, WorkflowEnv env)
		{
			return new PagedQuery(() => queryUserWorkItems(filter, userGuid, env));
		}

		public virtual IWorkItemQuery openWorkItemQuery(string userGuid, string workflowGuid, string nodeName, int state, WorkflowEnv env)
		{
			return new PagedQuery(() => getNodeWorkItems(userGuid, workflowGuid, nodeName, state, env));
		}

		public virtual IProcessQuery openProcessQuery(string sponsorGuid, int state, WorkflowEnv env)
		{
			return new PagedQuery(() => getInstances(sponsorGuid, state, env));
		}

		public virtual IProcessQuery openProcessQuery(string filter, WorkflowEnv env)
		{
			return new PagedQuery(() => queryInstances(filter, env));
		}

		private static string Where(string filter)
		{
			return string.IsNullOrEmpty(filter) ? string.Empty : " and (" + filter + ")";
		}

		/// <summary>
		/// A query read a page at a time: each page is read afresh, so a page shows the records as
		/// they stand when it is loaded. Pages count from 0.
		/// </summary>
		private sealed class PagedQuery : IWorkItemQuery, IProcessQuery
		{
			private readonly Func<IList> read;
			private int pageRecordCount = 20; // value chosen here

			internal PagedQuery(Func<IList> read)
			{
				this.read = read;
			}

			public int PageRecordCount
			{
				get { return pageRecordCount; }
				set { pageRecordCount = value; }
			}

			public int TotalRecordCount
			{
				get { return read().Count; }
			}

			public int PageCount
			{
				get { return (TotalRecordCount + pageRecordCount - 1) / pageRecordCount; }
			}

			public IList loadPage(int pageIndex)
			{
				IList all = read();
				IList page = new ArrayList();
				for (int i = pageIndex * pageRecordCount; i >= 0 && i < all.Count && i < (pageIndex + 1) * pageRecordCount; i++)
					page.Add(all[i]);
				return page;
			}
		}
	}
}
