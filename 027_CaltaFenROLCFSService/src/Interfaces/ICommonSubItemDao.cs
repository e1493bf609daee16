/*
 * Declares insert, delete, update and list for CommonSubItem rows; insert returns an int, and the
 * list is per entity id string.
 */
using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    public interface ICommonSubItemDao
    {
        int InsertCommonSubItem(CommonSubItem subItem);

        void DeleteCommonSubItem(int subItemId);

        void UpdateCommonSubItem(CommonSubItem subItem);

        IList<CommonSubItem> GetAllCommonSubItem(string entityId);
    }
}
