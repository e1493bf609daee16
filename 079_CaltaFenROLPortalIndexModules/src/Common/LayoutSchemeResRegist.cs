/*
 * Registers layout scheme resources with the authority integration. Each call creates a fresh
 * RunTimeCharacterNoticeController and passes it the ROL context derived from the given context.
 */
using com.miletra.authority.impl;
using CaltaFen.Framework;
using CaltaFen.Nep;

namespace CaltaFen.ROL.PortalIndexModules.Common
{
    public class LayoutSchemeResRegist : IResIntegrateRegist
    {
        public void IntegrateRegist(AuthorityIntegration integration, IContext context)
        {
            RunTimeCharacterNoticeController contoller = new RunTimeCharacterNoticeController();
            contoller.RegistLayoutSchemeResource(integration, Nep.Context.GetRolContext(context));
        }
    }
}
