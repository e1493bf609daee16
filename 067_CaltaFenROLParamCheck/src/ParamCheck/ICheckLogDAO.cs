/*
 * Data-access contract for check log records: creating, clearing or deleting the log table, and
 * inserting, reading, updating and deleting logs by Id, by job Guid or all at once.
 */
using System;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.ParamCheck.ParamCheck
{


    public interface ICheckLogDAO
    {
        void CreateCheckLogTable();

        Boolean ClearCheckLogTable();

        bool DeleteCheckLogTable();

        Boolean InsertCheckLog(CheckLog checkLog);

        Boolean InsertCheckLogs(System.Collections.Generic.List<CheckLog> checkLogs);
        CheckLog GetCheckLogById(Int32 LogId);

        System.Collections.Generic.List<CheckLog> GetCheckLogs(Guid mJobId);

        Boolean DeleteCheckLog(Int32 LogId);

        Boolean UpdateCheckLog(CheckLog checkLog);


        Boolean DeleteCheckLogByJobID(Guid jobID);

        Boolean DeleteAllCheckLogs();
    }
}
