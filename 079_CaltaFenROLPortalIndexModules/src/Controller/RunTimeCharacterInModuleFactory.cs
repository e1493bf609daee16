/*
 * Hands out one shared role-module controller per process, built on first request through
 * LateBindingManager. Double-checked locking on a private lock object ensures concurrent first
 * callers bind only one instance. After that, every call returns the cached object without
 * locking.
 */
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.PortalIndexModules.Controller
{
    /// <summary>
    /// 角色模块配置管理工厂
    /// </summary>
    public class RunTimeCharacterInModuleFactory
    {
        private static readonly object InitLock = new object();

        private static IRunTimeCharacterInModuleController _defaultInstance;

        /// <summary>
        /// 创建角色模块配置管理
        /// </summary>
        /// <returns>角色模块配置管理</returns>
        public static IRunTimeCharacterInModuleController NewInstance()
        {
            if (_defaultInstance == null)
            {
                lock (InitLock)
                {
                    // Checked again inside the lock because another thread may have finished
                    // binding while this one waited.
                    if (_defaultInstance == null)
                    {
                        _defaultInstance = LateBindingManager
                            .NewBindingInstance<IRunTimeCharacterInModuleController>();
                    }
                }
            }

            return _defaultInstance;
        }
    }
}
