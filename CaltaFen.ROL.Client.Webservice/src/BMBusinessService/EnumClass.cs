using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.BMBusinessService
{
    /// <summary>
    /// 数据字典（枚举）数据在业务建模服务（webservice/BMBusinessService.asmx）上的传输形式，与本地的 EnumClass 同形
    /// </summary>
    [Serializable]
    // 本地同名类型（基类）占用了服务命名空间中的类型名 EnumClass，传输类型以 EnumClassTransfer 为 XML 类型名
    [XmlType(TypeName = "EnumClassTransfer", Namespace = BMBusinessService.ServiceNamespace)]
    public class EnumClass : CaltaFen.ROL.BM.BusinessInterface.EnumClass
    {
    }
}
