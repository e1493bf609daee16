/*
 * Extension attribute naming the AccessService type that AccessManager.Register creates through
 * its parameterless constructor.
 */
using System;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.BLL.BaseDataAccess
{
    public class AccessServiceRegistor : ExtensionAttribute
    {
        public AccessServiceRegistor(Type serviceType)
        {
            this.ServiceType = serviceType;
        }

        internal Type ServiceType
        {
            get;
            private set;
        }
    }
}
