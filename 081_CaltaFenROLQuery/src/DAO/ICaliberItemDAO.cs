/*
 * Declares storage operations for CaliberItem records: insert, update, delete and fetch by int id.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Query.Caliber;

namespace CaltaFen.ROL.Query.DAO
{
    public interface ICaliberItemDAO
    {
        int InsertCaliberItem(CaliberItem caliberItem);

        void UpdateCaliberItem(CaliberItem caliberItem);

        void DeleteCaliberItemById(int caliberItemId);

        CaliberItem QueryCaliberItemById(int caliberItemId);

        /// <summary>
        /// No unfiltered listing is declared; items are listed only per owning caliber id.
        /// </summary>
        List<CaliberItem> QueryAllCaliberItemsByCaliberId(int caliberId);
    }
}
