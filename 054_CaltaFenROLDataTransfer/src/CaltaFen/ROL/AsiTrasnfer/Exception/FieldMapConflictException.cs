/*
 * Exception for field-mapping conflicts, built either by wrapping an inner exception or from the
 * conflicting field code plus a flag choosing which system's mapping is duplicated.
 */
using System;

namespace CaltaFen.ROL.AsiTrasnfer.Exception
{
    public class FieldMapConflictException : ApplicationException
    {
        public FieldMapConflictException(string errorMsg, System.Exception innerException)
            : base(errorMsg, innerException)
        {
        }

        /// <summary>
        /// The flag picks the message prefix, "JQRN" when true or the other-system label when
        /// false, placed before the bracketed field code.
        /// </summary>
        public FieldMapConflictException(string conflictFieldCode, bool isJqrnFieldMultiConfiged)
            : base(string.Format("{1}指标【{0}】的映射关系已经进行了配置",conflictFieldCode,isJqrnFieldMultiConfiged?"JQRN":"其他系统"))
        {
            
        }
    }
}
