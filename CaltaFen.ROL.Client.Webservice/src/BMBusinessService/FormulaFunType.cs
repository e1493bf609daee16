/*
 * Classifies the items of a formula function list. Values travel as member names, so these names
 * must match the ones the service uses exactly.
 */
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.BMBusinessService
{
    /// <summary>
    /// 公式函数项的类别（服务的传输形式，成员与本地同名）
    /// </summary>
    // 本地同名类型经定义类型的成员进入同一服务的序列化，传输类型以 FormulaFunTypeTransfer 为 XML 类型名
    [XmlType(TypeName = "FormulaFunTypeTransfer", Namespace = BMBusinessService.ServiceNamespace)]
    public enum FormulaFunType
    {
        fft_None,
        fft_Common,
        fft_Function,
        fft_Operation,
        fft_SystemVar,
        fft_Other
    }
}
