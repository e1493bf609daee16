/*
 * Stores Commission records in WF_COMMISSION through the DbStorage helpers. Writes bind every
 * column from one shared parameter list, and reads turn each selected row into a Commission in
 * Read. The validity query reuses the user query and then filters its rows in memory by the
 * enabled flag and the period.
 */
using System;
using System.Data;
using CaltaFen.Nep.DA;

using IList = System.Collections.IList;
using ArrayList = System.Collections.ArrayList;

namespace com.miletra.dna.workflow.storage
{
	/// <summary>
	/// The delegations of work from a consigner to an agent (WF_COMMISSION).
	/// </summary>
	public class DbCommissionStorage : DbStorage, CommissionStorage
	{
		/// <summary>
		/// Read maps these columns by name, so every select lists them.
		/// </summary>
		private const string Columns = "CM_GUID, CM_WORKFLOWGUID, CM_CONSIGNER, CM_AGENT, CM_STARTDATE, CM_EXPIRYDATE, CM_ENABLED";

		public virtual void add(Commission commission)
		{
			// A missing Guid is generated as 32 hex digits and written onto the passed object
			// before the insert.
			if (string.IsNullOrEmpty(commission.Guid))
				commission.Guid = System.Guid.NewGuid().ToString("N");
			Execute("insert into WF_COMMISSION (" + Columns + ") values (" + P("G") + ", " + P("W") + ", " + P("C") + ", " + P("A") + ", "
				+ P("S") + ", " + P("E") + ", " + P("EN") + ")", Params(commission));
		}

		public virtual void update(Commission commission)
		{
			Execute("update WF_COMMISSION set CM_WORKFLOWGUID=" + P("W") + ", CM_CONSIGNER=" + P("C") + ", CM_AGENT=" + P("A") + ", CM_STARTDATE=" + P("S")
				+ ", CM_EXPIRYDATE=" + P("E") + ", CM_ENABLED=" + P("EN") + " where CM_GUID=" + P("G"), Params(commission));
		}

		public virtual void remove(string guid)
		{
			Execute("delete from WF_COMMISSION where CM_GUID=" + P("G"), Param("G", guid));
		}

		/// <summary>The enabled delegations whose period holds the date; a null consigner or agent is any.</summary>
		public virtual IList queryValid(string consigner, string agent, DateTime date)
		{
			IList valid = new ArrayList();
			foreach (Commission commission in queryByUser(consigner, agent))
			{
				// Both bounds are inclusive and compared as full DateTime values, times included:
				// a delegation that expires at 09:00 is not valid at 09:30 the same day.
				if (commission.Enabled && commission.StartDate <= date && commission.ExpiryDate >= date)
					valid.Add(commission);
			}
			return valid;
		}

		/// <summary>A null consigner or agent is any.</summary>
		public virtual IList queryByUser(string consigner, string agent)
		{
			// Each filter value is bound twice, once for the null test and once for the match. For
			// example, a null agent with consigner "u1" returns all of u1's delegations to anyone.
			return Read("select " + Columns + " from WF_COMMISSION where (" + P("C1") + " is null or CM_CONSIGNER=" + P("C2") + ") and ("
				+ P("A1") + " is null or CM_AGENT=" + P("A2") + ") order by CM_STARTDATE",
				Param("C1", consigner), Param("C2", consigner), Param("A1", agent), Param("A2", agent));
		}

		/// <summary>The filter is SQL over WF_COMMISSION's columns, placed into the query as given.</summary>
		public virtual IList queryByFilter(string filter)
		{
			return Read("select " + Columns + " from WF_COMMISSION" + (string.IsNullOrEmpty(filter) ? string.Empty : " where " + filter) + " order by CM_STARTDATE");
		}

		/// <summary>Null for a guid that no delegation has.</summary>
		public virtual Commission queryByGuid(string guid)
		{
			IList list = Read("select " + Columns + " from WF_COMMISSION where CM_GUID=" + P("G"), Param("G", guid));
			// The first row when several match.
			return list.Count == 0 ? null : (Commission)list[0];
		}

		private IDaParameter[] Params(Commission commission)
		{
			// Shared by insert and update; values are matched to placeholders by name.
			return new IDaParameter[] { Param("G", commission.Guid), Param("W", commission.WorkflowGuid), Param("C", commission.Consigner),
				Param("A", commission.Agent), DateParam("S", commission.StartDate), DateParam("E", commission.ExpiryDate), Param("EN", commission.Enabled) };
		}

		private IList Read(string sql, params IDaParameter[] parameters)
		{
			IList list = new ArrayList();
			foreach (DataRow row in Query(sql, parameters).Rows)
			{
				Commission commission = new Commission();
				commission.Guid = Str(row["CM_GUID"]);
				commission.WorkflowGuid = Str(row["CM_WORKFLOWGUID"]);
				commission.Consigner = Str(row["CM_CONSIGNER"]);
				commission.Agent = Str(row["CM_AGENT"]);
				commission.StartDate = Date(row["CM_STARTDATE"]);
				commission.ExpiryDate = Date(row["CM_EXPIRYDATE"]);
				// Any nonzero CM_ENABLED counts as enabled.
				commission.Enabled = Int(row["CM_ENABLED"]) != 0;
				list.Add(commission);
			}
			return list;
		}
	}
}
