using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.PrintTempletService
{
    /// <summary>
    /// 打印模板在服务（webservice/PrintTempletService.asmx）上的传输形式，与本地的 PrintTemplet 同形
    /// </summary>
    [Serializable]
    [XmlType(Namespace = PrintTempletService.ServiceNamespace)]
    public class PrintTemplet : CaltaFen.ROL.Definitions.PrintTemplet
    {
    }
}
