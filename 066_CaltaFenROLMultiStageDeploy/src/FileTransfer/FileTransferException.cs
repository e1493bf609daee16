using System;

namespace CaltaFen.ROL.MultiStageDeploy.FileTransfer
{
    /// <summary>
    /// 文件传输异常类
    /// </summary>
    public class FileTransferException : Exception
    {
        /// <summary>
        /// 不能连接目标服务器
        /// </summary>
        public const int ErrorConnect = 0;
        /// <summary>
        /// 文件不存在
        /// </summary>
        public const int FileNotExsits = 1;
        /// <summary>
        /// 保存文件出错
        /// </summary>
        public const int ErrorSave = 2;

        /// <summary>
        /// 异常类型
        /// </summary>
        public int ErrorType { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public FileTransferException(string msg)
            : base(msg)
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public FileTransferException(int type)
        {
            // The message is left as the base default. Only ErrorType tells callers what went
            // wrong.
            ErrorType = type;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="type"></param>
        /// <param name="msg"></param>
        public FileTransferException(int type,string msg)
            : base(msg)
        {
            ErrorType = type;
        }
    }
}
