using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.CommonService
{
    /// <summary>
    /// 参数检查的范围在服务（webservice/CommonService.asmx）上的传输形式，与本地的 ParamCheckInfo 同形
    /// </summary>
    [Serializable]
    // 本地同名类型（基类）占用了服务命名空间中的类型名 ParamCheckInfo，传输类型以 ParamCheckInfoTransfer 为 XML 类型名
    [XmlType(TypeName = "ParamCheckInfoTransfer", Namespace = CommonService.ServiceNamespace)]
    public class ParamCheckInfo : CaltaFen.ROL.ParamCheck.ParamCheck.ParamCheckInfo
    {
    }
}
