/*
 * Message carrying a check-result id, which is set only through the constructor because the setter
 * is private.
 */
using System;

namespace CaltaFen.ROL.ModelDefine.CheckCal.Check.DataSet
{


    /// <summary>
    /// 消息：审核结果变更
    /// </summary>
    public class MsgCheckResultChange
    {
        public Guid _CheckId { get; private set; }
        public MsgCheckResultChange(Guid id)
        {
            this._CheckId = id;
        }
    }
}
