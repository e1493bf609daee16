/*
 * Declares insert, delete, update and list for CommonSiDetail rows; the delete and the list both
 * key on a sub item id and an entity id.
 */
using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    public interface ICommonSiDetailDao
    {
        int InsertCommonSiDetail(CommonSiDetail subItem);

        void DeleteCommonSiDetail(int siDetailId, string entityId, string subId);

        void UpdateCommonSiDetail(CommonSiDetail siDetail);

        IList<CommonSiDetail> GetAllCommonSiDetail(int subItemId, string entityId);
    }
}
