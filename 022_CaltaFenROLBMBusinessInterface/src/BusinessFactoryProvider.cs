/*
 * Hands out one shared IBusinessFactory, created through LateBindingManager on the first call and
 * returned unchanged on later calls.
 */
using CaltaFen.Framework.Asm;
using CaltaFen.Framework.Common;

using BusinessInterface.Define;

namespace CaltaFen.ROL.BM.BusinessInterface
{
    /// <summary>
    /// 类说明：业务类的生成器
    /// </summary>    
    public class BusinessFactoryProvider
    {
        private static IBusinessFactory DefaultInstance = null;
        /// <summary>
        /// 生成默认的接口类
        /// </summary>
        /// <returns>IBusinessFactory</returns>
        public static IBusinessFactory NewInstance()
        {
            // If creation yields null, the field stays null and the next call tries again.
            if (DefaultInstance == null)
            {
                DefaultInstance = CaltaFen.Framework.Asm.LateBindingManager.NewBindingInstance<IBusinessFactory>();
            }
            return DefaultInstance;
        }
    }
}
