using System;

namespace CaltaFen.ROL.Authority.SinlgPointLogin
{
    /// <summary>
    /// Token信息实体
    /// </summary>
    /// <remarks>
    /// 单点登陆用户信息存储类
    /// </remarks>
    public class TokenInfoServer
    {
        private string _token;
        private string _yhid;
        /// <summary>
        /// This is left at DateTime.MinValue unless it is filled from DL_Time. Insert and modify
        /// ignore it, because the database sets the time.
        /// </summary>
        private DateTime _date;
        /// <summary>
        /// Token值
        /// </summary>
        public string Token { get { return _token; } set { _token = value; } }
        /// <summary>
        /// 用户ID
        /// </summary>
        public string YH_ID { get { return _yhid; } set { _yhid = value; } }
        /// <summary>
        /// 时间
        /// </summary>
        public DateTime Date { get { return _date; } set { _date = value; } }
    }
}
