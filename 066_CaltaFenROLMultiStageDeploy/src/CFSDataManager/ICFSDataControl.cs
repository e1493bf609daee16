/*
 * Declares lookups a data-control implementation answers: string lists, and string maps for
 * parameter tables and for business tables scoped by task, periods, area and user.
 */
using System.Collections.Generic;
using CaltaFen.Nep;


namespace CaltaFen.ROL.MultiStageDeploy.CFSDataManager
{
    public interface ICFSDataControl
    {
        IList<string> GetAllSequences();

        Dictionary<string, string> GetBusTablesSubWhere(IContext context, int taskid, IList<string> periods, string dataArea, string dwSubWhere, int userID);

        Dictionary<string, string> GetParaTables();

        IList<string> GetParaTablesWithServerCode();
    }
}
