/*
 * Holds the settings for one data source: remoting access names, timeout, cache and connection
 * modes, server address and remoting transport. Every member is a plain auto-property with no
 * validation. InitInstance and ResetCache have empty bodies, so setting these values has no effect
 * within this class.
 */
using System;

namespace CaltaFen.ROL.DataModel.Impl
{
    /// <summary>
    /// 数据源
    /// </summary>
    public class SourceProperty
    {
        /// <summary>
        /// 如果采用Remoting方式获取时,指定Remoting的访问名称
        /// 暂只记录此登记
        /// </summary>
        public string RemotingAppName { get; set; }

        /// <summary>
        /// 如果采用Remoting方式获取时,指定Remoting的访问名称
        /// 暂只记录此登记
        /// </summary>
        public string RemotingSessionName { get; set; }

        /// <summary>
        /// 如果采用Remoting方式获取时,指定Remoting的访问名称
        /// 暂只记录此登记
        /// </summary>
        public string RemotingDefineName { get; set; }

        /// <summary>
        /// 如果采用Remoting方式获取时,指定Remoting的访问名称
        /// 暂只记录此登记
        /// </summary>
        public string RemotingEnitiyName { get; set; }
        /// <summary>
        /// 用于备份的错误信息(为了配合XML序列化)
        /// </summary>
        public string ErrMessage { get; set; }

        #region GetData时使用
        /// <summary>
        /// 获取数据时的等待时间
        /// </summary>
        public TimeSpan Timeout
        {
            // When Timeout is not set it is TimeSpan.Zero.
            get;
            set;
        }
        #endregion GetData使用

        #region Cache时使用
        /// <summary>
        /// 是否缓存数据
        /// </summary>
        public CacheMode CacheMode
        {
            // Enum-typed properties that are not set hold the member whose value is 0.
            get;
            set;
        }

        /// <summary>
        /// 缓存的刷新模式
        /// </summary>
        public ConnectMode ConnectMode
        {
            get;
            set;
        }

        /// <summary>
        /// 缓存数据的地址
        /// </summary>
        public string ServerAddress
        {
            // ServerAddress is a free-form string, and its format is not checked.
            get;
            set;
        }

        /// <summary>
        /// 指定远程方式
        /// </summary>
        public RemotingMode RemotingMode { get; set; }


        /// <summary>
        /// 每个源的规则
        /// </summary>
        public bool EnableCache
        {
            // EnableCache is a separate flag from CacheMode, and nothing here keeps the two
            // consistent.
            get;
            set;
        }

        public CacheUpdateMode CacheUpdateMode
        {
            get;
            set;
        }
        /// <summary>
        /// CacheSize is private, so only code inside this class can set it, and the uint type rules
        /// out negative sizes.
        /// </summary>
        private uint CacheSize
        {
            get;
            set;
        }

        private void InitInstance()
        {
        }


        #endregion Cache使用

        #region 公开方法缓存管理

        /// <summary>
        /// ResetCache has an empty body and changes no state.
        /// </summary>
        public void ResetCache()
        {
        }

        #endregion
    }
}
