/*
 * Carries one chunk of a downloaded file as a single serializable unit: its zero-based index, its
 * bytes and the length the sender declared for it.
 */
using System;

namespace CaltaFen.ROL.MultiStageDeploy.FileTransfor
{
    /// <summary>
    /// 将文件块的大小和文件块内容封装成一个类，便于统一传输
    /// </summary>
    [Serializable]
    public class DownLoadFileBlock
    {
        /// <summary>
        /// 文件块的索引，从0开始
        /// </summary>
        public Int64 LBlockIndex { get; set; }

        /// <summary>
        /// 文件块的内容
        /// </summary>
        public byte[] Content { get; set; }

        /// <summary>
        /// 文件块的长度
        /// </summary>
        public Int64 LBlockSize { get; set; }

        #region 补充属性

        public Int64 NextBlockIndex
        {
            // The index to ask for next: after block 4 arrives, NextBlockIndex is 5.
            get { return LBlockIndex + 1; }
        }

        #endregion
        public DownLoadFileBlock(Int64 iBlockIndex, byte[] content, Int64 lBlockSize)
        {
            LBlockIndex = iBlockIndex;
            LBlockSize = lBlockSize;
            this.Content = content;
        }

        /// <summary>
        /// 验证信息是否完整
        /// </summary>
        /// <returns></returns>
        public bool Check()
        {
            // True only when the received byte count equals the declared size, for example 4096
            // bytes against an LBlockSize of 4096. Content must be non-null.
            return Content.Length == LBlockSize;
        }
        public DownLoadFileBlock()
        {

        }
    }
}
