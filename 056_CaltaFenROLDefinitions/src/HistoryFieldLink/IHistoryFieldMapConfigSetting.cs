/*
 * Declares settings storage for history field mapping: a list of special strings to ignore, read
 * and saved as one list, and EqualStringsDefine groups that are inserted, updated and deleted one
 * at a time, with deletion by Guid group ID.
 */
using System;

namespace CaltaFen.ROL.Definitions.HistoryFieldLink
{
    public interface IHistoryFieldMapConfigSetting
    {
        System.Collections.Generic.IList<string> GetAllIgnoreSpecialString();
        void SaveIgnoreSpecialString(System.Collections.Generic.IList<string> spStrings);
        System.Collections.Generic.IList<EqualStringsDefine> GetAllEqualStrings();
        void InsertEqualStringsDefine(EqualStringsDefine equalStrings);
        void UpdateEqualStringsDefine(EqualStringsDefine equalStrings);
        void DeleteEqualStringsDefine(System.Guid groupID);
    }
}
