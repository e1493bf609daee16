using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.Core.Client
{
    /// <summary>
    /// 引擎的应答：状态、会话、各域模型设置的值和要在客户端执行的表达式。
    /// </summary>
    [Serializable]
    public class Response
    {
        /// <summary>对应请求的请求号。</summary>
        public String Id { get; set; }

        /// <summary>200 为成功。</summary>
        public Int32 StatusCode { get; set; }

        /// <summary>状态文本；出错时为 "Error :消息\r\n堆栈"。</summary>
        public String Status { get; set; }

        /// <summary>会话号。</summary>
        public String SessionId { get; set; }

        /// <summary>用户数据。</summary>
        public Dictionary<String, Object> UserData { get; set; }

        /// <summary>处理后的域。</summary>
        public Domain[] Domains { get; set; }

        /// <summary>要在客户端执行的表达式。</summary>
        public String Expressions { get; set; }
    }
}
