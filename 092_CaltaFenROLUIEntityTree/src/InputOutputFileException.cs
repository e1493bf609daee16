using System;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 文设读写
    /// </summary>
    public class InputOutputFileException : Exception
    {
        /// <summary>
        /// 读写错误定义
        /// </summary>
        /// <param name="message">错误信息</param>
        public InputOutputFileException(string message)
            : base(message)
        {
        }
    }
}
