using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.Core.Client
{
    /// <summary>
    /// 客户端发给引擎的内容请求：一组域及其模型。
    /// </summary>
    [Serializable]
    public class Request
    {
        /// <summary>请求号。</summary>
        public String Id { get; set; }

        /// <summary>GET 为首次加载，POST 为回发。</summary>
        public String HttpMethod { get; set; }

        /// <summary>请求的域。</summary>
        public Domain[] Domains { get; set; }

        /// <summary>随请求往返的用户数据。</summary>
        public Dictionary<String, Object> UserData { get; set; }
    }
}
