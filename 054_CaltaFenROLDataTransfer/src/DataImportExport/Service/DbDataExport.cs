/*
 * Database-side IDataExport; Export throws NotSupportedException on every call.
 */
using System;
using CaltaFen.ROL.DataTransfer.DataImportExport.Interface;
using CaltaFen.ROL.DataTransfer.DataImportExport.Until;

namespace CaltaFen.ROL.DataTransfer.DataImportExport.Service
{
    public class DbDataExport : IDataExport
    {
        public void Export()
        {
            throw new NotSupportedException();
        }
    }
}
