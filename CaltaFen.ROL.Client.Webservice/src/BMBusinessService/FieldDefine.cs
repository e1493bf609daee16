using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.BMBusinessService
{
    /// <summary>
    /// 数据项定义在业务建模服务（webservice/BMBusinessService.asmx）上的传输形式，与本地的 FieldDefine 同形
    /// </summary>
    [Serializable]
    [XmlType(Namespace = BMBusinessService.ServiceNamespace)]
    public class FieldDefine : CaltaFen.ROL.Definitions.FieldDefine
    {
    }
}
