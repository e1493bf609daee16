/*
 * Publishes an existing Engine over .NET Remoting: clients reach this object remotely and call
 * GetEngine, which hands back the engine by reference.
 */
using System;

namespace CaltaFen.ROL.UI.Core
{
    /// <summary>
    /// 引擎服务：把一个引擎发布给远程客户端。
    /// </summary>
    public class EngineServer : MarshalByRefObject
    {
        private readonly Engine.Engine _engine;

        /// <summary>发布给定的引擎</summary>
        public EngineServer(Engine.Engine engine)
        {
            _engine = engine;
        }

        /// <summary>取发布的引擎。</summary>
        public Engine.Engine GetEngine()
        {
            return _engine;
        }

        /// <summary>远程对象不过期。</summary>
        public override Object InitializeLifetimeService()
        {
            // A null lease keeps the published object alive for as long as the process runs.
            return null;
        }
    }
}
