/*
 * Declares the links between fields and field groups: adding or removing one link, bulk removal by
 * group, table, task, field or all links, lookups of IDs or definitions from either side, and a
 * full listing as GroupDefine values.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    internal interface IFieldGroupLinkDAO
    {
        void AddFieldToGroup(int fieldId, int fieldGroupId);
        void RemoveFieldFromGroup(int fieldId, int fieldGroupId);
        void RemoveAllLinkByGroupId(int fieldGroupId);
        void ForceRemoveAllLinkByGroupId(int fieldGroupId);
        void RemoveAllLinkByTableId(int tableId);
        void RemoveAllLinkByTaskId(int taskId);

        /**
         * 作用：清空所有的分组与定义的链接关系。
         * 通常在重新同步的时候调用。
         */
        void RemoveAllLinks();

        void RemoveAllLinkByFieldId(int fieldId);
        List<int> GetAllFieldIDsByGroup(int fieldGroupId);
        List<FieldDefine> GetAllFieldsByGroup(int fieldGroupId);
        List<int> GetAllGroupIDsByFieldId(int fieldId);

        List<GroupDefine> GetAllFieldGroupLink();
    }
}
