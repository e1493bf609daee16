/*
 * Exception that carries synchronization context: user id, server code, sync code and ID, a
 * success flag, a sync type and an IsAsyn flag, each set through one of four constructors.
 */
using System;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    public class MultiStageErrorException : Exception
    {
        public MultiStageErrorException(string msg)
            : base(msg)
        {
            // The message-only constructors set the sync type to UnKnow and leave IsAsyn false.
            SynchType = SynchType.UnKnow;
        }

        public MultiStageErrorException()
            : base()
        {
            SynchType = SynchType.UnKnow;
        }

        public MultiStageErrorException(string msg, int userId, ServerCode requestServerCode, string synchCode, string synchId, SynchType synchType, bool success)
            : this(msg, synchId)
        {
            UserId = userId;
            SynchType = synchType;
            ServerCode = requestServerCode;
            SynchCode = synchCode;
            Success = success;
        }

        public MultiStageErrorException(string msg, string synchid)
            : base(msg)
        {
            // Supplying a sync ID also sets IsAsyn to true. The full constructor chains here
            // first, so it gets IsAsyn true and then overwrites SynchType, which this constructor
            // alone leaves at the enum default.
            SynchId = synchid;
            IsAsyn = true;
        }

        public int UserId
        {
            get;
            set;
        }

        public ServerCode ServerCode
        {
            get;
            set;
        }

        public string SynchCode
        {
            get;
            set;
        }

        public string SynchId
        {
            get;
            set;
        }

        public bool Success
        {
            get;
            set;
        }

        public bool IsAsyn
        {
            get;
            set;
        }

        public SynchType SynchType { get; set; }
    }
}
