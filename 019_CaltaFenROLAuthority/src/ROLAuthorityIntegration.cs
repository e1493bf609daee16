/*
 * Keeps Integration.Default set to an authority integration whose actor manager is MyActorManager
 * and whose resource kinds come from every IResIntegrateRegist found by late binding.
 * InitDefaultIntegration builds it only when none exists, while ReSetInstance always builds a
 * fresh one and swaps it in. Both go through SyncRoot, so two threads never build and assign at
 * the same time.
 */
using CaltaFen.Framework;
using CaltaFen.Framework.Asm;
using CaltaFen.Nep;
using com.miletra.authority;
using com.miletra.authority.impl;

namespace CaltaFen.ROL.Authority
{
    /// <summary>
    /// 系统的权限集成：作为 Integration.Default，由各模块的 IResIntegrateRegist 登记资源类别。
    /// 定义变化后（如发布问卷、修改实体主键）用 ReSetInstance 重建，资源类别随之重新登记。
    /// </summary>
    public class ROLAuthorityIntegration : AuthorityIntegration
    {
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// 还没有默认集成时建立它。
        /// </summary>
        public static void InitDefaultIntegration()
        {
            lock (SyncRoot)
            {
                if (Integration.Default == null)
                {
                    Integration.Default = NewIntegration();
                }
            }
        }

        /// <summary>
        /// 以新建的集成替换默认集成，各资源类别重新登记。
        /// </summary>
        public static void ReSetInstance()
        {
            lock (SyncRoot)
            {
                Integration.Default = NewIntegration();
            }
        }

        private static ROLAuthorityIntegration NewIntegration()
        {
            var integration = new ROLAuthorityIntegration();
            integration.ActorManager = new ActorManage.MyActorManager();
#pragma warning disable 618
            IContext context = AppUtils.CurrentContext;
#pragma warning restore 618
            foreach (IResIntegrateRegist regist in LateBindingManager.BindingInstances<IResIntegrateRegist>())
            {
                // Each registrar receives the integration while it is still local to this method,
                // so Default is never seen half-registered.
                regist.IntegrateRegist(integration, context);
            }
            return integration;
        }
    }
}
