/*
 * Forwards account login checks, and listing, updating, deleting and inserting maintain-users, to
 * a maintain-user implementation, each inside Do.
 */
using System.Collections.Generic;
using System.Web.Services;
using CaltaFen.ROL.Maintain;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 维护台账号服务（webservice/MaintainUser.asmx，客户端接口 IMaintainUser），转到 064 的 MaintainUser
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class MaintainUser : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// Built anew on every read, so each web method works with its own instance.
        /// </summary>
        private static IMaintainUser Users
        {
            get { return new CaltaFen.ROL.Maintain.MaintainUser(); }
        }

        [WebMethod]
        public bool CheckLogin(string code, string password)
        {
            // The context from Do is not passed on; the implementation gets only the code and the
            // password.
            return Do(ctx => Users.CheckLogin(code, password));
        }

        [WebMethod]
        public List<MaintainUsers> SelectUsers()
        {
            return Do(ctx => Users.SelectUsers());
        }

        [WebMethod]
        public bool UpdateUser(MaintainUsers aUsers)
        {
            return Do(ctx => Users.UpdateUser(aUsers));
        }

        [WebMethod]
        public bool DeleteUser(string aUsersName)
        {
            return Do(ctx => Users.DeleteUser(aUsersName));
        }

        [WebMethod]
        public bool InsertUser(MaintainUsers aUser)
        {
            return Do(ctx => Users.InsertUser(aUser));
        }
    }
}
