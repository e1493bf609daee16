using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.FormService
{
    /// <summary>
    /// 表单分组在服务（webservice/FormService.asmx）上的传输形式，与本地的 FormGroup 同形
    /// </summary>
    [Serializable]
    [XmlType(Namespace = FormService.ServiceNamespace)]
    public class FormGroup : CaltaFen.ROL.Definitions.FormGroup
    {
    }
}
