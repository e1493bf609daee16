/*
 * Declares storage operations for CaliberGroup records: insert, update, delete and fetch by int
 * id, plus list queries.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Query.Caliber;

namespace CaltaFen.ROL.Query.DAO
{
    public interface ICaliberGroupDAO
    {
        int InsertCaliberGroup(CaliberGroup caliberGroup);

        void UpdateCaliberGroup(CaliberGroup caliberGroup);

        void DeleteCaliberGroupById(int caliberGroupId);

        CaliberGroup QueryCaliberGroupById(int caliberGroupId);

        List<CaliberGroup> QueryAllCaliberGroups();

        /// <summary>
        /// Lists the child groups of the given parent id.
        /// </summary>
        List<CaliberGroup> QueryCaliberGroupsByParentId(int parentId);
    }
}
