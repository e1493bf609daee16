/*
 * Stores Commission records: add, update, remove by GUID, and queries by GUID, by consigner and
 * agent, by a filter string, or by validity at a date.
 */
namespace com.miletra.dna.workflow.storage
{
	using System;

	using IList = System.Collections.IList;

	public interface CommissionStorage
	{
		void add(Commission commission);

		void update(Commission commission);

		void remove(string guid);

		IList queryValid(string consigner, string agent, DateTime date);

		IList queryByUser(string consigner, string agent);

		IList queryByFilter(string filter);

		Commission queryByGuid(string guid);
	}
}
