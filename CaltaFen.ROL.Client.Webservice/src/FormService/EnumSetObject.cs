using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.FormService
{
    /// <summary>
    /// 枚举集数据链接及其表、数据项与表单在服务（webservice/FormService.asmx）上的传输形式，与本地的 EnumSetObject 同形
    /// </summary>
    [Serializable]
    // 本地同名类型（基类）占用了服务命名空间中的类型名 EnumSetObject，传输类型以 EnumSetObjectTransfer 为 XML 类型名
    [XmlType(TypeName = "EnumSetObjectTransfer", Namespace = FormService.ServiceNamespace)]
    public class EnumSetObject : CaltaFen.ROL.Definitions.Common.EnumSetObject
    {
    }
}
