/*
 * An unset value defaults to Error, the first member, not None.
 */
using System;

namespace CaltaFen.ROL.CFS.Service.Common
{
    public enum CfsParaHandlerResultType
    {
        Error,
        Exception,
        Message,
        None,
        Warning
    }
}
