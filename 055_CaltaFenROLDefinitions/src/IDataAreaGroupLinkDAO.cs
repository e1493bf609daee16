/*
 * Declares the links between data areas and data area groups: adding or removing one link,
 * removing all links of one group or area, and looking up from either side.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    internal interface IDataAreaGroupLinkDAO
    {
        void AddDataAreaToGroup(int dataAreaId, int dataAreaGroupId);
        void RemoveDataAreaFromGroup(int dataAreaId, int dataAreaGroupId);
        void RemoveAllLinkByGroupId(int dataAreaGroupId);
        void RemoveAllLinkByAreaId(int dataAreaId);
        List<int> GetAllDataAreaIDsByGroup(int dataAreaGroupId);
        List<DataAreaDefine> GetAllDataAreasByGroup(int dataAreaGroupId);
        List<int> GetAllGroupIDsByDataAreaId(int dataAreaId);
    }
}
