/*
 * Exposes the SMS gateway settings as web service operations that read, update or check them
 * through a new maintenance-layer SetPostMsg created inside Do.
 */
using System.Web.Services;
using CaltaFen.ROL.Maintain.SMS;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 短信网关设置服务（webservice/SetPostMsg.asmx，客户端接口 ISetPostMsg），转到 064 的 SetPostMsg
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class SetPostMsg : CaltaFen.Nep.Web.Services.WebService
    {
        private static ISetPostMsg Settings
        {
            get { return new CaltaFen.ROL.Maintain.SMS.SetPostMsg(); }
        }

        [WebMethod]
        public bool Update(PostSMS msg)
        {
            return Do(ctx => Settings.Update(msg));
        }

        [WebMethod]
        public PostSMS GetPostMsg()
        {
            return Do(ctx => Settings.GetPostMsg());
        }

        [WebMethod]
        public bool CheckUserInfo(string aUserName, string aPassWD)
        {
            // The user name and password are forwarded as given, and the manager's bool is the
            // reply.
            return Do(ctx => Settings.CheckUserInfo(aUserName, aPassWD));
        }
    }
}
