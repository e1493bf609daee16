/*
 * An application exception with only a parameterless constructor and a message constructor,
 * carrying no inner exception or extra data.
 */
using System;

namespace CaltaFen.ROL.BLL.FormOperation
{
    /// <summary>
    /// 表达式引用循环链异常
    /// </summary>
    public class FieldRefExistLoopException : System.ApplicationException
    {
        public FieldRefExistLoopException()
        {
        }

        public FieldRefExistLoopException(string message)
            : base(message)
        {
        }

    }
}
