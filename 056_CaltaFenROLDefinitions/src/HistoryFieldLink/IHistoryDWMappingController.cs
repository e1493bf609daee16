/*
 * Declares the controller contract for HistoryDWMappingDefine records: insert, update and delete,
 * each in a single and a batch form, plus a lookup keyed by a current and a target task code. Its
 * member signatures match IHistoryDWMappingDAO one for one.
 */
namespace CaltaFen.ROL.Definitions.HistoryFieldLink
{
    public interface IHistoryDWMappingController
    {
        void InsertDWMapping(HistoryDWMappingDefine dwMapping);
        void InsertDWMappings(System.Collections.Generic.IList<HistoryDWMappingDefine> dwMappings);
        void UpdateDWMapping(HistoryDWMappingDefine dwMapping);
        void UpdateDWMappings(System.Collections.Generic.IList<HistoryDWMappingDefine> dwMappings);
        void DeleteDWMapping(int dwMappingID);
        void DeleteDWMappings(System.Collections.Generic.IList<int> dwMappingIDs);
        void DeleteDWMappings(System.Collections.Generic.IList<HistoryDWMappingDefine> dwMappings);
        System.Collections.Generic.IList<HistoryDWMappingDefine> GetDWMappingsByTask(string curTskCode, string tarTskCode);
    }
}
