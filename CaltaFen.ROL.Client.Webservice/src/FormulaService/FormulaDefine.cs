using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.FormulaService
{
    /// <summary>
    /// 公式定义在服务（webservice/FormulaService.asmx）上的传输形式，与本地的 FormulaDefine 同形
    /// </summary>
    [Serializable]
    // 本地同名类型（基类）占用了服务命名空间中的类型名 FormulaDefine，传输类型以 FormulaDefineTransfer 为 XML 类型名
    [XmlType(TypeName = "FormulaDefineTransfer", Namespace = FormulaService.ServiceNamespace)]
    public class FormulaDefine : CaltaFen.ROL.Definitions.FormulaDefine
    {
    }
}
