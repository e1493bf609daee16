/*
 * Carries the session id of the current request, so models can tell which client session they
 * serve.
 */
using System;

namespace CaltaFen.ROL.UI.Core.Engine
{
    /// <summary>
    /// 引擎处理请求时所在的会话：Id 为引擎交给客户端的会话号（SessionServer 所建），同一会话的各次请求相同。
    /// </summary>
    public class EngineSession
    {
        public EngineSession(String id)
        {
            Id = id;
        }

        /// <summary>会话号。</summary>
        public String Id { get; private set; }
    }
}
