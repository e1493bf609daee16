using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Authority
{
    public enum ParaDataType
    {
        Int = 1,
        String = 2,
        DateTime = 3,
        List = 4,
        Boolean = 5,
        Formula = 6
    }
}
