/*
 * Connects to the authority integration by registering one EntityViewResourceCategory with integer
 * resource keys. The context argument is not used.
 */
using CaltaFen.Framework;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    public class EntityViewResourceRegistrar : IResIntegrateRegist
    {
        public void IntegrateRegist(com.miletra.authority.impl.AuthorityIntegration integration, IContext context)
        {
            integration.register(new EntityViewResourceCategory(com.miletra.authority.resources.ResourceKeyType.Integer));
        }
    }
}
