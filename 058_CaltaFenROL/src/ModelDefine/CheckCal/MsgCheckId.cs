/*
 * The message that carries the id of the loaded check. The Guid constructor leaves CheckBaseInfo
 * null, while the ICheckBaseInfo constructor takes its CheckGuid and keeps the object.
 */
using System;
using CaltaFen.ROL.FmlCheck;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    public class MsgCheckId
    {
        private readonly Guid _checkId;
        public readonly ICheckBaseInfo CheckBaseInfo;

        public Guid CheckId
        {
            get { return _checkId; }
        }

        public MsgCheckId(Guid id)
        {
            _checkId = id;
        }

        public MsgCheckId(ICheckBaseInfo checkBaseInfo)
        {
            // A null checkBaseInfo would throw NullReferenceException here.
            _checkId = checkBaseInfo.CheckGuid;
            CheckBaseInfo = checkBaseInfo;
        }
    }
}
