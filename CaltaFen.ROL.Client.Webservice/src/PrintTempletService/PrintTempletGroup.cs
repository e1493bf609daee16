using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.PrintTempletService
{
    /// <summary>
    /// 打印模板分组（打印方案）在服务（webservice/PrintTempletService.asmx）上的传输形式，与本地的 PrintTempletGroup 同形
    /// </summary>
    [Serializable]
    // 本地同名类型（基类）占用了服务命名空间中的类型名 PrintTempletGroup，传输类型以 PrintTempletGroupTransfer 为 XML 类型名
    [XmlType(TypeName = "PrintTempletGroupTransfer", Namespace = PrintTempletService.ServiceNamespace)]
    public class PrintTempletGroup : CaltaFen.ROL.Definitions.PrintTempletGroup
    {
    }
}
