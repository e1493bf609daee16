/*
 * Serializable record of a mutual-exclusion entry for a server: id, disabled flag, mutex type,
 * server, operator id, and creation and update times. Each property wraps a private field with no
 * checks or other logic.
 */
using System;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    /// <summary>
    /// 服务器互斥信息类
    /// </summary>
    [Serializable]
    public class ServerMutex
    {
        private int id;
        /// <summary>
        /// ID
        /// </summary>
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Defaults to false, so a new instance is not disabled until this is set.
        /// </summary>
        private bool disabled;
        /// <summary>
        /// 是否无效互斥
        /// </summary>
        public bool Disabled
        {
            get { return disabled; }
            set { disabled = value; }
        }

        private MutexType mutexType;
        /// <summary>
        /// 互斥类型
        /// </summary>
        public MutexType MutexType
        {
            get { return mutexType; }
            set { mutexType = value; }
        }

        /// <summary>
        /// Holds the Server reference exactly as given.
        /// </summary>
        private Server server;
        /// <summary>
        /// 互斥服务器
        /// </summary>
        public Server Server
        {
            get { return server; }
            set { server = value; }
        }

        private int userid;
        /// <summary>
        /// 操作人ID
        /// </summary>
        public int Userid
        {
            get { return userid; }
            set { userid = value; }
        }

        /// <summary>
        /// MadeTime and UpdateTime default to DateTime.MinValue until assigned. Nothing here keeps
        /// UpdateTime at or after MadeTime.
        /// </summary>
        private DateTime madeTime;
        /// <summary>
        /// 生成时间
        /// </summary>
        public DateTime MadeTime
        {
            get { return madeTime; }
            set { madeTime = value; }
        }

        private DateTime updateTime;
        /// <summary>
        /// 最后更新时间
        /// </summary>
        public DateTime UpdateTime
        {
            get { return updateTime; }
            set { updateTime = value; }
        }
    }
}
