using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.CommonService
{
    /// <summary>
    /// 数据项定义在服务（webservice/CommonService.asmx）上的传输形式，与本地的 FieldDefine 同形
    /// </summary>
    [Serializable]
    // 本地同名类型（基类）占用了服务命名空间中的类型名 FieldDefine，传输类型以 FieldDefineTransfer 为 XML 类型名
    [XmlType(TypeName = "FieldDefineTransfer", Namespace = CommonService.ServiceNamespace)]
    public class FieldDefine : CaltaFen.ROL.Definitions.FieldDefine
    {
    }
}
