using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.CommonService
{
    /// <summary>
    /// 直接复制发布的参数范围在服务（webservice/CommonService.asmx）上的传输形式，与本地的 DirectCopyCollection 同形
    /// </summary>
    [Serializable]
    // 本地同名类型（基类）占用了服务命名空间中的类型名 DirectCopyCollection，传输类型以 DirectCopyCollectionTransfer 为 XML 类型名
    [XmlType(TypeName = "DirectCopyCollectionTransfer", Namespace = CommonService.ServiceNamespace)]
    public class DirectCopyCollection : CaltaFen.ROL.Definitions.DirectCopyCollection
    {
    }
}
