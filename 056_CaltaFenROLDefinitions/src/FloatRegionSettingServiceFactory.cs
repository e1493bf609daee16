/*
 * Lazily binds one IFloatRegionSettingService through LateBindingManager and returns that same
 * object from every NewInstance call.
 */
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.Definitions
{
    public class FloatRegionSettingServiceFactory
    {
        #region Fields

        private static readonly object InitLock = new object();

        private static IFloatRegionSettingService instance = null;
        

        #endregion

        #region Methods

        /// <summary>
        /// 创建浮动区配置服务
        /// </summary>
        /// <returns>浮动区配置服务</returns>
        public static IFloatRegionSettingService NewInstance()
        {
            if (instance == null)
                lock (InitLock)
                {
                    // This second null test inside the lock keeps threads that raced past the
                    // first test from binding twice; a null binding result leaves the field null
                    // for a retry.
                    if (instance == null)
                    {
                        instance = LateBindingManager.NewBindingInstance<IFloatRegionSettingService>();
                    }
                }

            return instance;
        }

        #endregion
    }
}
