using System;

namespace CaltaFen.ROL.Authority.PwRetrieve
{
    /// <summary>
    /// 找回密码记录（表 RETRIEVEPWS 的一行），由找回密码管理按随机码存取。
    /// </summary>
    [Serializable]
    public class RetrievePassWord
    {
        /// <summary>
        /// 主键
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 随机码（验证码）
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 用户（表中为用户的标识）
        /// </summary>
        public int UserKey { get; set; }

        /// <summary>
        /// 过期时间
        /// </summary>
        public DateTime PostTime { get; set; }
    }
}
