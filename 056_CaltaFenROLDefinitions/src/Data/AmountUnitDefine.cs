/*
 * Holds one amount unit as a code, a display title and a numeric value, all set by the
 * constructor; the setters are internal, so only this assembly can change them afterwards.
 */
using System;

namespace CaltaFen.ROL.Definitions.Data
{
    public class AmountUnitDefine
    {
        /// <summary>
        /// 金额单位编号
        /// </summary>
        public String Code { get; internal set; }
        /// <summary>
        /// 金额单位名称
        /// </summary>
        public String Title { get; internal set; }
        /// <summary>
        /// 金额单位值
        /// </summary>
        public double Value { get; internal set; } 

        public AmountUnitDefine(String code,String title,double value)
        {
            Code = code;
            Title = title;
            Value = value;
        }
    }
}
