/*
 * Lazily creates one IFormBizControllerManager through LateBindingManager, caches it in a static
 * field and returns that same instance on every later call.
 */
using CaltaFen.Framework.Asm;


namespace CaltaFen.ROL.Definitions.Biz
{
	/// <summary>
    /// 业务控制器管理的实现工厂
    /// </summary>
   public class BizControllerManagerFactory
    {
        /// <summary>
        /// 获得一个实例
        /// </summary>
        /// <returns>业务控制器管理实例接口</returns>
        public static IFormBizControllerManager NewInstance()
        {
            // The test before the lock lets later calls skip locking. The test inside the lock
            // stops two racing threads from both creating an instance. If creation returns null,
            // the next call tries again.
            if (instance == null)
            {
                lock (initLock)
                {
                    if (instance == null)
                    {
                        instance = LateBindingManager.NewBindingInstance<IFormBizControllerManager>();
                    }
                }
            }
            return instance;
        }
       private static readonly object initLock = new object();
       private static IFormBizControllerManager instance = null;
    }
}
