/*
 * Three small message payloads for the export flow: a finish status, the option flags with their
 * text values, and the task id for initialising the options. Each is set once in its constructor
 * and exposed through getter-only properties.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass
{
    public class MsgExportFinish
    {
        private int _FinishStatus;
        public int FinishStatus
        {
            get { return _FinishStatus; }
        }

        public MsgExportFinish(int status)
        {
            _FinishStatus = status;
        }
    }

    public class MsgExportOption
    {
        private Dictionary<string, bool> _Status;
        private Dictionary<string, string> _TxtStatus;
        public Dictionary<string, bool> Status
        {
            get { return _Status; }
        }
        public Dictionary<string, string> TxtStatus
        {
            get { return _TxtStatus; }
        }

        /// <summary>
        /// Both dictionaries are kept by reference, so later changes made by the caller show
        /// through Status and TxtStatus.
        /// </summary>
        public MsgExportOption(Dictionary<string, bool> staus, Dictionary<string, string> txtStatus)
        {
            _Status = staus;
            _TxtStatus = txtStatus;
        }
    }

    public class MsgExportOptionInit
    {
        private int _TaskId;


        public int TaskId
        {
            get { return _TaskId; }
        }
        public MsgExportOptionInit(int taskId)
        {
            _TaskId = taskId;
        }
    }
}
