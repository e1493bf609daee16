/*
 * Exception type with two constructors: one takes a message and one uses the base default.
 */
using System;

namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    public class MultiStageAuthException : Exception
    {
        public MultiStageAuthException(string msg)
            : base(msg)
        {

        }

        public MultiStageAuthException()
            : base()
        { }
    }
}
