using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.DataService
{
    /// <summary>
    /// 分组定义（分组与成员的关联）在服务（webservice/DataService.asmx）上的传输形式，与本地的 GroupDefine 同形
    /// </summary>
    [Serializable]
    [XmlType(Namespace = DataService.ServiceNamespace)]
    public class GroupDefine : CaltaFen.ROL.Definitions.GroupDefine
    {
    }
}
