using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.PrintTempletService
{
    /// <summary>
    /// 打印模板在服务（webservice/PrintTempletService.asmx）上的传输形式，与本地的 PrintTemplet 同形
    /// </summary>
    [Serializable]
    // 本地同名类型（基类）占用了服务命名空间中的类型名 PrintTemplet，传输类型以 PrintTempletTransfer 为 XML 类型名
    [XmlType(TypeName = "PrintTempletTransfer", Namespace = PrintTempletService.ServiceNamespace)]
    public class PrintTemplet : CaltaFen.ROL.Definitions.PrintTemplet
    {
    }
}
