/*
 * Carries the session a request comes from; only the constructor sets the id, since the setter is
 * private.
 */
using System;

namespace CaltaFen.ROL.UI.Core
{
    /// <summary>
    /// 请求的传输信息：发出请求的会话。
    /// </summary>
    [Serializable]
    public class Request
    {
        /// <summary>构造请求</summary>
        /// <param name="sessionId">会话号，首次请求为 null</param>
        public Request(String sessionId)
        {
            // Stored as given, null included; nothing here checks or trims it.
            SessionId = sessionId;
        }

        /// <summary>会话号。</summary>
        public String SessionId { get; private set; }
    }
}
