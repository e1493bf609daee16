/*
 * An immutable message that carries a check id and a formula id. It is set once through the
 * constructor, and the private setters are the only other writers.
 */
using System;
namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    public class MsgChangeFmlId
    {
        private Guid _CheckId;
        private int _FmlId;

        public MsgChangeFmlId(int fmlId, Guid checkId)
        {
            _FmlId = fmlId;
            _CheckId = checkId;
        }

        public Guid CheckId
        {
            get { return _CheckId; }
            private set { _CheckId = value; }
        }

        public int FmlId
        {
            get { return _FmlId; }
            private set { _FmlId = value; }
        }
    }
}
