/*
 * Supplies one shared IModuleButtonConfigRuntimeController, created on first use through
 * LateBindingManager and reused afterwards; ToolbarPlugin calls NewInstance for each query of
 * saved button configurations.
 */
namespace CaltaFen.ROL.UI.Common
{
    using System.Collections;
    using System.Collections.Generic;
    using CaltaFen.Framework.Asm;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.UI.Common;
    public class ModuleButtonConfigFactory
    {
       #region
        private static readonly object InitLock = new object();
        /// <summary>
        /// 按钮信息服务接口的默认实现
        /// </summary>
        private static IModuleButtonConfigRuntimeController DefaultInstance = null;
        #endregion

        static IDictionary<string, IDictionary<string, IList<ToolBarConfig>>> ToolBarConfigs
        {
            get;
            set;
        }

        public static IModuleButtonConfigRuntimeController NewInstance()
        {
            if (DefaultInstance == null)
            {
                // The second null check inside the lock lets only one thread create the instance
                // when several find it null at once; the outer check skips the lock after
                // creation.
                lock (InitLock)
                {
                    if (DefaultInstance == null)
                    {
                        DefaultInstance = LateBindingManager
                            .NewBindingInstance<IModuleButtonConfigRuntimeController>();
                    }
                }
            }

            return DefaultInstance;
        }

    }
}
