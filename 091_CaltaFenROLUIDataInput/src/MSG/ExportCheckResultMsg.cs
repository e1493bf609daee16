/*
 * A serializable message naming the operation whose check results are to be exported and the
 * export type; the viewer fills the export type from its command arguments.
 */
using System;

namespace CaltaFen.ROL.UI.DataInput.MSG
{
    [Serializable]
    public class ExportCheckResultMsg
    {
        public ExportCheckResultMsg(string operationType, string exportType)
        {
            OperationType = operationType;
            ExportType = exportType;
        }

        public string OperationType
        {
            get;
            set;
        }

        public string ExportType
        {
            get;
            set;
        }
    }
}
