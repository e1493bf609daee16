using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.FormulaService
{
    /// <summary>
    /// 公式方案在服务（webservice/FormulaService.asmx）上的传输形式，与本地的 FormulaSchemeDefine 同形
    /// </summary>
    [Serializable]
    // 本地同名类型（基类）占用了服务命名空间中的类型名 FormulaSchemeDefine，传输类型以 FormulaSchemeDefineTransfer 为 XML 类型名
    [XmlType(TypeName = "FormulaSchemeDefineTransfer", Namespace = FormulaService.ServiceNamespace)]
    public class FormulaSchemeDefine : CaltaFen.ROL.Definitions.FormulaSchemeDefine
    {
    }
}
