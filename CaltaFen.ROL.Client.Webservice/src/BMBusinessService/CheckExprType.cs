/*
 * Lists the expression kinds a formula syntax check can ask for. The serializer writes each value
 * as its member name, so renaming a member changes the value sent over the wire.
 */
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.BMBusinessService
{
    /// <summary>
    /// 公式语法检查的表达式类别（服务的传输形式，成员与本地同名）
    /// </summary>
    // 本地同名类型经定义类型的成员进入同一服务的序列化，传输类型以 CheckExprTypeTransfer 为 XML 类型名
    [XmlType(TypeName = "CheckExprTypeTransfer", Namespace = BMBusinessService.ServiceNamespace)]
    public enum CheckExprType
    {
        et_Evaluate,
        et_Condition,
        et_Check,
        et_Calculate,
        et_Balance
    }
}
