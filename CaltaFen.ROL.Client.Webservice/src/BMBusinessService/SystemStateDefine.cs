using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.BMBusinessService
{
    /// <summary>
    /// 系统状态（服务的传输形式，成员与本地 UI.Model.SystemStateDefine 同名）
    /// </summary>
    [XmlType(TypeName = "SystemStateDefineTransfer", Namespace = BMBusinessService.ServiceNamespace)]
    public enum SystemStateDefine
    {
        // value chosen here: the one named state (0, the default); the serializer needs a member to build the BMBusinessService proxy at all
        Normal = 0
    }
}
