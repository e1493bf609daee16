/*
 * Registers the JIO scheme resource category with the authority integration, built under its Code
 * with CACHE_LEVEL4 so that its control strings are cached.
 */
using com.miletra.authority.impl;
using com.miletra.authority.resources;
using CaltaFen.ROL.Authority;
using CaltaFen.Framework;
using CaltaFen.Nep;

namespace CaltaFen.ROL.TallaVo.Resource
{
    public class TaltalixResourceCatagaryRegister : IResIntegrateRegist
    {
        public void IntegrateRegist(AuthorityIntegration integration, IContext context)
        {
            TaltalixSchemeResource taltalixResource = new TaltalixSchemeResource(TaltalixSchemeResource.Code, ControlLevel.CACHE_LEVEL4);

            integration.register(taltalixResource);
        }
    }
}
