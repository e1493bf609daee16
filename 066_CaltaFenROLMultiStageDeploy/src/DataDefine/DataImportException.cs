/*
 * Exception type that carries only a message string, passed unchanged to Exception.
 */
using System;

namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    public class DataImportException : Exception
    {
        public DataImportException(string errorInfo) : base(errorInfo)
        {
        }
    }
}
