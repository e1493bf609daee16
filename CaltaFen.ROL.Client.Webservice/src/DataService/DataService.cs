using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace CaltaFen.ROL.Client.Webservice.DataService
{
    /// <summary>
    /// 数据服务（webservice/DataService.asmx）的客户端代理：端口与更新文件信息。
    /// Callers point Url at their server: &lt;server&gt;/webservice/DataService.asmx.
    /// </summary>
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "DataServiceSoap", Namespace = DataService.ServiceNamespace)]
    public class DataService : SoapHttpClientProtocol
    {
        /// <summary>
        /// 服务的 XML 命名空间
        /// </summary>
        public const string ServiceNamespace = "http://tempuri.org/";

        public DataService()
        {
            Url = "http://localhost/webservice/DataService.asmx";
        }

        /// <summary>
        /// 取得某种协议（tcp、rtcp、http）的服务端口
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetPortByType", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetPortByType(string portType)
        {
            object[] results = Invoke("GetPortByType", new object[] { portType });
            return (string)results[0];
        }

        /// <summary>
        /// 取得服务端待更新的客户端文件数
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetUpDateFileCount", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int GetUpDateFileCount()
        {
            object[] results = Invoke("GetUpDateFileCount", new object[0]);
            return (int)results[0];
        }
    }
}
