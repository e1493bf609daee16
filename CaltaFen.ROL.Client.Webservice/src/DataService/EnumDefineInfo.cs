using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.DataService
{
    /// <summary>
    /// 枚举表的结构定义在服务（webservice/DataService.asmx）上的传输形式，与本地的 EnumDefineInfo 同形
    /// </summary>
    [Serializable]
    [XmlType(Namespace = DataService.ServiceNamespace)]
    public class EnumDefineInfo : CaltaFen.ROL.Definitions.EnumDefineInfo
    {
    }
}
