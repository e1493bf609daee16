/*
 * Exception type with a single constructor that hands its message to Exception.
 */
using System;

namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    public class DataRollBackException : Exception
    {
        public DataRollBackException(string errorInfo) : base(errorInfo)
        {
        }
    }
}
