using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.FormService
{
    /// <summary>
    /// 数据区域定义在服务（webservice/FormService.asmx）上的传输形式，与本地的 DataRegionDefine 同形
    /// </summary>
    [Serializable]
    [XmlType(Namespace = FormService.ServiceNamespace)]
    public class DataRegionDefine : CaltaFen.ROL.Definitions.DataRegionDefine
    {
    }
}
