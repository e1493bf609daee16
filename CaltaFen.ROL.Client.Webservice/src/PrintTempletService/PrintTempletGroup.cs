using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.PrintTempletService
{
    /// <summary>
    /// 打印模板分组（打印方案）在服务（webservice/PrintTempletService.asmx）上的传输形式，与本地的 PrintTempletGroup 同形
    /// </summary>
    [Serializable]
    [XmlType(Namespace = PrintTempletService.ServiceNamespace)]
    public class PrintTempletGroup : CaltaFen.ROL.Definitions.PrintTempletGroup
    {
    }
}
