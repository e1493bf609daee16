using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.DataService
{
    /// <summary>
    /// 枚举表的结构定义在服务（webservice/DataService.asmx）上的传输形式，与本地的 EnumDefineInfo 同形
    /// </summary>
    [Serializable]
    // 本地同名类型（基类）占用了服务命名空间中的类型名 EnumDefineInfo，传输类型以 EnumDefineInfoTransfer 为 XML 类型名
    [XmlType(TypeName = "EnumDefineInfoTransfer", Namespace = DataService.ServiceNamespace)]
    public class EnumDefineInfo : CaltaFen.ROL.Definitions.EnumDefineInfo
    {
    }
}
