using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.CommonService
{
    /// <summary>
    /// 分段导出的结果在服务（webservice/CommonService.asmx）上的传输形式，与本地的 ExpReturnType 同形
    /// </summary>
    [Serializable]
    // 本地同名类型（基类）占用了服务命名空间中的类型名 ExpReturnType，传输类型以 ExpReturnTypeTransfer 为 XML 类型名
    [XmlType(TypeName = "ExpReturnTypeTransfer", Namespace = CommonService.ServiceNamespace)]
    public class ExpReturnType : CaltaFen.ROL.ImportAndExport.Common.ExpReturnType
    {
    }
}
