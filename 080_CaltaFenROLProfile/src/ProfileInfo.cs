using System;

using CaltaFen.Framework.Asm;
using CaltaFen.Library.Cache;

namespace CaltaFen.ROL.Profile
{
    /// <summary>
    /// profilebase接口
    /// </summary>
    public interface IProfileBase
    {


        /// <summary>
        /// 用户ID
        /// </summary>
        int UserID
        {
            get;
            set;
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        string Section
        {
            get;
            set;
        }

        /// <summary>
        /// 是否序列化
        /// </summary>
        bool IsSerialize
        {
            get;
            set;
        }

        /// <summary>
        /// 序列化模式
        /// </summary>
        SerializeModes SerializeMode
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 对应表SYS_PROFILE的结构
    /// </summary>
    [Serializable]
    public class ProfileInfo : IProfileBase
    {
        #region IProfileBase 成员
        /// <summary>
        /// 用户ID
        /// </summary>
        public int UserID
        {
            get;
            set;
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        public string Section
        {
            get;
            set;
        }

        /// <summary>
        /// 是否序列化
        /// </summary>
        public bool IsSerialize
        {
            get;
            set;
        }

        /// <summary>
        /// 序列化模式
        /// </summary>
        public SerializeModes SerializeMode
        {
            get;
            set;
        }

        /// <summary>
        /// 数据内容
        /// </summary>
        public string Value
        {
            get;
            set;
        }
        #endregion
    }
}
