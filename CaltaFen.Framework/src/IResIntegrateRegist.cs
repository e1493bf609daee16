/*
 * Contract for a module to register its resource categories and their policies on the given
 * AuthorityIntegration, using the given context.
 */
using com.miletra.authority.impl;
using CaltaFen.Nep;

namespace CaltaFen.Framework
{
    /// <summary>
    /// 资源集成登记：各模块在权限集成中登记自己的资源类别及其策略。
    /// </summary>
    public interface IResIntegrateRegist
    {
        void IntegrateRegist(AuthorityIntegration integration, IContext context);
    }
}
