using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.FormulaService
{
    /// <summary>
    /// 公式脚本的编译错误在服务（webservice/FormulaService.asmx）上的传输形式，与本地的 CompilerError 同形
    /// </summary>
    [Serializable]
    // 本地同名类型（基类）占用了服务命名空间中的类型名 CompilerError，传输类型以 CompilerErrorTransfer 为 XML 类型名
    [XmlType(TypeName = "CompilerErrorTransfer", Namespace = FormulaService.ServiceNamespace)]
    public class CompilerError : System.CodeDom.Compiler.CompilerError
    {
    }
}
