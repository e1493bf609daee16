using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.DataService
{
    /// <summary>
    /// 数据项分组在服务（webservice/DataService.asmx）上的传输形式，与本地的 FieldGroup 同形
    /// </summary>
    [Serializable]
    // 本地同名类型（基类）占用了服务命名空间中的类型名 FieldGroup，传输类型以 FieldGroupTransfer 为 XML 类型名
    [XmlType(TypeName = "FieldGroupTransfer", Namespace = DataService.ServiceNamespace)]
    public class FieldGroup : CaltaFen.ROL.Definitions.FieldGroup
    {
    }
}
