/*
 * Lazily creates one shared ISplitSchemeRuntimeController through LateBindingManager. The check,
 * lock and second check keep concurrent first calls to a single instance, and NewRunTimeInstance
 * returns that same object on every later call.
 */
using System;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 分发方案管理工厂
    /// </summary>
    public class SplitSchemeManagerFactory
    {
        static readonly Object InitLock = new object();
        private static ISplitSchemeRuntimeController DefaultInstance = null;
        /// <summary>
        /// 获取分发方案运行时控制器
        /// </summary>
        /// <returns></returns>
        public static ISplitSchemeRuntimeController NewRunTimeInstance()
        {
            if (DefaultInstance == null)
            {
                lock (InitLock)
                {
                    if (DefaultInstance == null)
                    {
                        DefaultInstance = LateBindingManager.NewBindingInstance<ISplitSchemeRuntimeController>();
                    }
                }
            }
            return DefaultInstance;
        }
    }
}
