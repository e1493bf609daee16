using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.BMBusinessService
{
    /// <summary>
    /// 数据字典（枚举）数据在业务建模服务（webservice/BMBusinessService.asmx）上的传输形式，与本地的 EnumClass 同形
    /// </summary>
    [Serializable]
    [XmlType(Namespace = BMBusinessService.ServiceNamespace)]
    public class EnumClass : CaltaFen.ROL.BM.BusinessInterface.EnumClass
    {
    }
}
