/*
 * Stores split scheme definitions: insert, update and delete return ints, and lookups run by
 * title, by id, across all schemes or by task.
 */
using System.Collections.Generic;
namespace CaltaFen.ROL.Definitions
{
    public interface ISplitSchemeDao
    {
        int InsertScheme(ISplitSchemeDefine schemeDefine);
        int UpdateScheme(ISplitSchemeDefine schemeDefine);
        int DeleteScheme(int sid);
        ISplitSchemeDefine QueryOneSchemeByTitle(string title);
        ISplitSchemeDefine QueryOneSchemeById(int id);
        IList<ISplitSchemeDefine> QueryAllSplitScheme();
        IList<ISplitSchemeDefine> QueryAllSplitSchemeByTask(int taskId);
    }
}
