/*
 * Lists the data types a formula variable may have; values are explicit and non-contiguous, and
 * XmlSerializer exchanges member names, including 常量, exactly as written.
 */
using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.FormulaService
{
    /// <summary>
    /// 公式变量的数据类型（与服务端 VariableType 同名同值）
    /// </summary>
    [Serializable]
    [XmlType(Namespace = FormulaService.ServiceNamespace)]
    public enum VariableType
    {
        Void = 0x00,
        String = 0x02,
        Int = 0x03,
        Bool = 0x04,
        DateTime = 0x06,
        Currency = 0x0E,
        常量 = 0x01
    }
}
