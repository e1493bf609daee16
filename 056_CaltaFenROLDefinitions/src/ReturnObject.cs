/*
 * Result holder with an error flag, its message and an untyped extra value; all three default to
 * false or null.
 */
using System;

namespace CaltaFen.ROL.Definitions
{
    [Serializable]
    public class ReturnObject
    {
        private bool _HasErr;
        private string _ErrMessage;

        public bool HasErr
        {
            get { return _HasErr; }
            set { _HasErr = value; }
        }

        public string ErrMessage
        {
            get { return _ErrMessage; }
            set { _ErrMessage = value; }
        }

        public object ExtInfo { get; set; }
    }
}
