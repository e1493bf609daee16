using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.FormService
{
    /// <summary>
    /// 表单定义在服务（webservice/FormService.asmx）上的传输形式，与本地的 FormDefine 同形
    /// </summary>
    [Serializable]
    // 本地同名类型（基类）占用了服务命名空间中的类型名 FormDefine，传输类型以 FormDefineTransfer 为 XML 类型名
    [XmlType(TypeName = "FormDefineTransfer", Namespace = FormService.ServiceNamespace)]
    public class FormDefine : CaltaFen.ROL.Definitions.FormDefine
    {
    }
}
