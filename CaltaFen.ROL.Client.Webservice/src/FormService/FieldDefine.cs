using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.FormService
{
    /// <summary>
    /// 数据项定义在服务（webservice/FormService.asmx）上的传输形式，与本地的 FieldDefine 同形
    /// </summary>
    [Serializable]
    [XmlType(Namespace = FormService.ServiceNamespace)]
    public class FieldDefine : CaltaFen.ROL.Definitions.FieldDefine
    {
    }
}
