/*
 * Flag values for showing digital statistics as average, sum or both; All is 1|2 = 3.
 */
using System;
using CaltaFen.ROL.Survey.DAO;
using CaltaFen.ROL.Survey.Topic;
using Nep.CommonKit;

namespace CaltaFen.ROL.Survey.Statistical
{
    #region 枚举值处理
    
    [Flags]
    public enum DigitalDisplaytype
    {
        Average = 1,
        Sum = 2,
        All = Average | Sum,
        Default = Average
    };
    #endregion
}
