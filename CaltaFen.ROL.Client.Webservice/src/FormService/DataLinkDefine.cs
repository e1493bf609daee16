using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.FormService
{
    /// <summary>
    /// 数据链接定义在服务（webservice/FormService.asmx）上的传输形式，与本地的 DataLinkDefine 同形
    /// </summary>
    [Serializable]
    [XmlType(Namespace = FormService.ServiceNamespace)]
    public class DataLinkDefine : CaltaFen.ROL.Definitions.DataLinkDefine
    {
    }
}
