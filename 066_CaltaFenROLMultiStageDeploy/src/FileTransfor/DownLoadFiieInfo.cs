using System;
using System.Web.Services.Protocols;

namespace CaltaFen.ROL.MultiStageDeploy.FileTransfor
{
    /// <summary>
    /// 描述下载文件的相应信息
    /// </summary>
    [Serializable]
    public class DownLoadFiieInfo
    {
        /// <summary>
        /// 文件所占的总的数据块的个数
        /// </summary>
        public Int64 BlockCount { get; set; }

        /// <summary>
        /// 文件是否存在
        /// </summary>
        public bool Exsits { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public DownLoadFiieInfo(bool exsits, Int64 blockCount)
        {
            // Stores the block count as given. Nothing checks that it fits the Exsits flag.
            BlockCount = blockCount;
            Exsits = exsits;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public DownLoadFiieInfo()
        {
        }
    }
}
