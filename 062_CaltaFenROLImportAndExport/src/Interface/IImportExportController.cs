/*
 * Defines the import and export job operations: exports return an ExpReturnType, while imports
 * take raw bytes with three counts and return a Guid.
 */
using System;
using CaltaFen.ROL.ParamCheck;
using CaltaFen.ROL.ImportAndExport.Common;

namespace CaltaFen.ROL.ImportAndExport.Interface
{
    public interface IImportExportController
    {
        ExpReturnType ExportParam(bool isDesign);

        Guid ImportParam(byte[] importData, int currentCount, int readLength, int totalCount);

        ExpReturnType ExportAllTables();

        Guid ImportAllTables(byte[] importData, int currentCount, int readLength, int totalCount);

        /// <summary>
        /// Takes a job Guid such as the one returned by an import.
        /// </summary>
        void SendStopImpExpRequest(Guid jobID);

        ParamCheck.ParamCheck.JobStateWapper GetImpExpJobState(Guid jobID);

        ExpReturnType GetExportResult(int currentNum, bool isBackup);
    }
}
