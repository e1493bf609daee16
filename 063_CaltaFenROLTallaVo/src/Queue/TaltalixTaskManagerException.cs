/*
 * An ApplicationException subtype for the task manager, with a message constructor and a
 * parameterless one.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.TallaVo.Queue
{
    /// <summary>
    /// Jio任务管理器异常类
    /// </summary>
    public class TaltalixTaskManagerException : ApplicationException
    {
        public TaltalixTaskManagerException(string msg)
            : base(msg)
        {
        }

        public TaltalixTaskManagerException()
            : base()
        { 
        }
    }
}
