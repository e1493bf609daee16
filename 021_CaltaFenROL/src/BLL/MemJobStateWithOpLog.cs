/*
 * Extends the in-memory job state with a settable title and a list of operation log entries.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess.State;

namespace CaltaFen.ROL.BLL
{
    public class MemJobStateWithOpLog : MemJobState
    {
        /// <summary>
        /// The title goes only to the base constructor; this class's Title and OpLogList stay null
        /// until assigned.
        /// </summary>
        public MemJobStateWithOpLog(Guid guid, String title) : base(guid, title) { }

        public String Title { get; set; }

        public List<OpLog> OpLogList { get; set; }
    }
}
