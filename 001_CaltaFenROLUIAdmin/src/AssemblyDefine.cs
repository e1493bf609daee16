using System;
using CaltaFen.ROL.UI.Core;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.UI.Admin
{
    /// <summary>
    /// 程序集定义
    /// </summary>
    [Serializable]
    public class AssemblyDefine
    {
        /// <summary>
        /// 程序集名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 版本号
        /// </summary>
        public Version Version { get; set; }

        /// <summary>
        /// 是否应用
        /// </summary>
        public bool Apply { get; set; }

        /// <summary>
        /// 数据内容
        /// </summary>
        public byte[] Data { get; set; }
    }
}
