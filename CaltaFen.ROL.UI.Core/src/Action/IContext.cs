using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.Core.Action
{
    /// <summary>
    /// 引擎请求的上下文：会话及随请求往返的用户数据。
    /// </summary>
    public interface IContext
    {
        /// <summary>随请求往返的用户数据。</summary>
        Dictionary<string, Object> UserData { get; }

        /// <summary>会话号。</summary>
        String SessionId { get; }
    }
}
