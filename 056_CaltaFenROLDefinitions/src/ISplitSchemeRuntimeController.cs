/*
 * Exposes at runtime the same seven split scheme operations as ISplitSchemeDao, member for member,
 * with delete taking a parameter named id instead of sid.
 */
using System.Collections.Generic;
namespace CaltaFen.ROL.Definitions
{
    public interface ISplitSchemeRuntimeController
    {
        int InsertScheme(ISplitSchemeDefine schemeDefine);
        int UpdateScheme(ISplitSchemeDefine schemeDefine);
        int DeleteScheme(int id);
        ISplitSchemeDefine QueryOneSchemeByTitle(string title);
        ISplitSchemeDefine QueryOneSchemeById(int id);
        IList<ISplitSchemeDefine> QueryAllSplitScheme();
        IList<ISplitSchemeDefine> QueryAllSplitSchemeByTask(int taskId);
    }
}
