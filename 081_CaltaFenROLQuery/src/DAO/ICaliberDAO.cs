/*
 * Declares storage operations for CaliberDefine records: insert, update, delete and fetch by int
 * id, plus list queries.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Query.Caliber;

namespace CaltaFen.ROL.Query.DAO
{
    public interface ICaliberDAO
    {
        int InsertCaliber(CaliberDefine caliberDefine);

        void UpdateCaliber(CaliberDefine caliberDefine);

        void DeleteCaliberById(int caliberDefineId);

        CaliberDefine QueryCaliberById(int caliberDefineId);

        List<CaliberDefine> QueryAllCalibers();

        /// <summary>
        /// Filters by a group id rather than by a caliber id.
        /// </summary>
        List<CaliberDefine> QueryCalibersByGroupId(int groupId);
    }
}
