using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.DataService
{
    /// <summary>
    /// 分组定义（分组与成员的关联）在服务（webservice/DataService.asmx）上的传输形式，与本地的 GroupDefine 同形
    /// </summary>
    [Serializable]
    // 本地同名类型（基类）占用了服务命名空间中的类型名 GroupDefine，传输类型以 GroupDefineTransfer 为 XML 类型名
    [XmlType(TypeName = "GroupDefineTransfer", Namespace = DataService.ServiceNamespace)]
    public class GroupDefine : CaltaFen.ROL.Definitions.GroupDefine
    {
    }
}
