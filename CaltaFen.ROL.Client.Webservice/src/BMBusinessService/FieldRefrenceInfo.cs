using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.BMBusinessService
{
    /// <summary>
    /// 数据项的引用情况在业务建模服务（webservice/BMBusinessService.asmx）上的传输形式，与本地的 FieldRefrenceInfo 同形
    /// </summary>
    [Serializable]
    // 本地同名类型（基类）占用了服务命名空间中的类型名 FieldRefrenceInfo，传输类型以 FieldRefrenceInfoTransfer 为 XML 类型名
    [XmlType(TypeName = "FieldRefrenceInfoTransfer", Namespace = BMBusinessService.ServiceNamespace)]
    public class FieldRefrenceInfo : CaltaFen.ROL.BM.BusinessInterface.FieldRefrenceInfo
    {
    }
}
