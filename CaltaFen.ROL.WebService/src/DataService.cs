using System.Configuration;
using System.Web.Services;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 数据服务（webservice/DataService.asmx）
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class DataService : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// 服务端发布远程对象（EngineServer.rem 等）所用协议的端口：配置项 "RemotingPort.协议"
        /// </summary>
        [WebMethod]
        public string GetPortByType(string portType)
        {
            return ConfigurationManager.AppSettings["RemotingPort." + portType];
        }
    }
}
