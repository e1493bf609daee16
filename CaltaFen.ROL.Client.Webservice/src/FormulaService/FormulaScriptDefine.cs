using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.FormulaService
{
    /// <summary>
    /// 任务的公式脚本在服务（webservice/FormulaService.asmx）上的传输形式，与本地的 FormulaScriptDefine 同形
    /// </summary>
    [Serializable]
    // 本地同名类型（基类）占用了服务命名空间中的类型名 FormulaScriptDefine，传输类型以 FormulaScriptDefineTransfer 为 XML 类型名
    [XmlType(TypeName = "FormulaScriptDefineTransfer", Namespace = FormulaService.ServiceNamespace)]
    public class FormulaScriptDefine : CaltaFen.ROL.Definitions.FormulaScriptDefine
    {
    }
}
