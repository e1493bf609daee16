using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.BMBusinessService
{
    /// <summary>
    /// 服务器信息在业务建模服务（webservice/BMBusinessService.asmx）上的传输形式，与本地的 ServerInfo 同形
    /// </summary>
    [Serializable]
    [XmlType(Namespace = BMBusinessService.ServiceNamespace)]
    public class ServerInfo : CaltaFen.ROL.BM.BusinessInterface.ServerInfo
    {
    }
}
