/*
 * Supplies process-wide single instances of the data definitions manager and the parameter
 * publisher. Each is created on first request through LateBindingManager and reused afterwards.
 * Both factory methods share one lock object, so their first-time creations wait on each other.
 */
using System;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 数据定义管理组件工厂类。
    /// </summary>
    public class DataDefinitionsManagerFactory
    {
        /// <summary>
        /// 构建接口实例。
        /// </summary>
        /// <returns></returns>
        public static IDataDefinitionsManager NewInstance()
        {
            // The unlocked check skips the lock once the instance exists. The second check inside
            // the lock stops two threads that both saw null from each building an instance.
            if( DefaultInstance == null )
            {
                lock (InitLock)
                {
                    if (DefaultInstance == null)
                    {
                        DefaultInstance = LateBindingManager.NewBindingInstance<IDataDefinitionsManager>();
                    }                    
                }
            }

            return DefaultInstance;
        }

        private static readonly Object InitLock = new Object();
        private static IDataDefinitionsManager DefaultInstance = null;

        private static IParameterPublish _publisher;
        /// <summary>
        /// 参数发布接口。
        /// </summary>
        /// <returns></returns>
        public static IParameterPublish NewPublisher()
        {
            if (_publisher == null)
            {
                lock (InitLock)
                {
                    if (_publisher == null)
                    {
                        _publisher = LateBindingManager.NewBindingInstance<IParameterPublish>();
                    }
                }
            }

            return _publisher;
        }
    }
}
