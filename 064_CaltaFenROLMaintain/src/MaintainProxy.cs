/*
 * Hands out remote service instances for the tenant, group, link, SMS and maintenance-user
 * interfaces through Communicate.Proxy.GetInstance. Every factory first calls TryLogin, which logs
 * in with the CenterServiceConfig name, password and url only while the shared flag is false. A
 * refused login throws, so that factory returns no instance.
 */
using System;
using CaltaFen.ROL.Maintain.Tenant;
using CaltaFen.ROL.Maintain.SMS;
using CaltaFen.ROL.Communicate;
namespace CaltaFen.ROL.Maintain
{
    public class MaintainProxy
    {
        /// <summary>
        /// Shared by the whole process. After the first successful login, later factory calls skip
        /// the login step; after a refused one, the next call logs in again.
        /// </summary>
        static bool logined = false;

        static void TryLogin()
        {
            if (!logined)
            {
                LoginResult result = CaltaFen.ROL.Communicate.Proxy.Login(CenterServiceConfig.Name, CenterServiceConfig.Password, CenterServiceConfig.Url);
                logined = result.Result;
                if (!result.Result)
                {
                    // The exception carries the message from LoginResult, so callers see the
                    // reason the service gave.
                    throw new Exception(result.Message);
                }
            }
        }

        public static IRoTenantManager CreateRoTenantManager()
        {
            TryLogin();
            // Login must come first; GetInstance is only reached once the flag is true.
            return Communicate.Proxy.GetInstance<IRoTenantManager>();
        }

        public static ISendingMsg CreateSendingMsg()
        {
            TryLogin();
            return Communicate.Proxy.GetInstance<ISendingMsg>();
        }
        public static ISetPostMsg CreatePostMsg() 
        {
            TryLogin();
            return Communicate.Proxy.GetInstance<ISetPostMsg>();
        }

        public static IRoTenantGroupManager CreateRoTenantGroupManager()
        {
            TryLogin();
            return Communicate.Proxy.GetInstance<IRoTenantGroupManager>();
        }

        public static IRoTenantGroupLinkManager CreateRoTenantGroupLinkManager()
        {
            TryLogin();
            return Communicate.Proxy.GetInstance<IRoTenantGroupLinkManager>();
        }

        public static IMaintainUser CreateMaintainUser()
        {
            TryLogin();
            return Communicate.Proxy.GetInstance<IMaintainUser>();
        }
    }
}
