using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.BMBusinessService
{
    /// <summary>
    /// 公式函数项的类别（服务的传输形式，成员与本地同名）
    /// </summary>
    [XmlType(Namespace = BMBusinessService.ServiceNamespace)]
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
