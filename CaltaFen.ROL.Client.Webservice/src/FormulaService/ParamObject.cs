using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.FormulaService
{
    /// <summary>
    /// 调用参数（是否设计期、用户权限环）在服务（webservice/FormulaService.asmx）上的传输形式，与本地的 ParamObject 同形
    /// </summary>
    [Serializable]
    // 本地同名类型（基类）占用了服务命名空间中的类型名 ParamObject，传输类型以 ParamObjectTransfer 为 XML 类型名
    [XmlType(TypeName = "ParamObjectTransfer", Namespace = FormulaService.ServiceNamespace)]
    public class ParamObject : CaltaFen.ROL.Definitions.ParamObject
    {
    }
}
