/*
 * Declares storage for QuerySelectItem fields, inserted one at a time but deleted and listed per
 * drag id.
 */
using System.Collections.Generic;
namespace CaltaFen.ROL.Query.DAO
{
    public interface IQuerySelectItemDAO
    {
        /// <summary>
        /// 插入一个字段
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        int InsertQuerySelectItem(QuerySelectItem item);
        /// <summary>
        /// Removes all items of the drag id in one call.
        /// </summary>
        void DeleteQuerySelectItemBydragId(int dragid);
        IList<QuerySelectItem> QuerySelectItemBydragId(int dragid);
        
    }

}
