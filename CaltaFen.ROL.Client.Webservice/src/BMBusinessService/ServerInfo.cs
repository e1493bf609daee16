using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.BMBusinessService
{
    /// <summary>
    /// 服务器信息在业务建模服务（webservice/BMBusinessService.asmx）上的传输形式，与本地的 ServerInfo 同形
    /// </summary>
    [Serializable]
    // 本地同名类型（基类）占用了服务命名空间中的类型名 ServerInfo，传输类型以 ServerInfoTransfer 为 XML 类型名
    [XmlType(TypeName = "ServerInfoTransfer", Namespace = BMBusinessService.ServiceNamespace)]
    public class ServerInfo : CaltaFen.ROL.BM.BusinessInterface.ServerInfo
    {
    }
}
