/*
 * An ApplicationException subclass with a message constructor and a parameterless one; it adds no
 * members of its own.
 */
using System;

namespace CaltaFen.ROL.CS.DataInput.MenuScriptBase
{
    /// <summary>
    /// 菜单操作异常
    /// </summary>
    public class MenuOperException : ApplicationException
    {
        public MenuOperException(string msg) : base(msg)
        {

        }

        public MenuOperException()
        {

        }
    }
}
