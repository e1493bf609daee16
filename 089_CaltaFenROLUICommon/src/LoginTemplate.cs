using System;

using CaltaFen.ROL.StaticNames;

namespace CaltaFen.ROL.UI.Common
{
    /// <summary>
    /// One stored login template or image: its bytes and type, its version, and whether it is the
    /// one currently in use.
    /// </summary>
    public class LoginTemplate
    {

        /// <summary>
        /// 模板ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 模板名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 模板类型
        /// </summary>
        public FileType Type { get; set; }

        /// <summary>
        /// 模板数据
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// 模板版本
        /// </summary>
        public double Version { get; set; }

        /// <summary>
        /// 是否为当前模板
        /// </summary>
        public bool IsCurrent { get; set; }

        /// <summary>
        /// 管理员客户端服务器Code
        /// </summary>
        public string ServerCode { get; set; }

        /// <summary>
        /// 最后更新时间
        /// </summary>
        public string UpdateTime { get; set; }
    }
}
