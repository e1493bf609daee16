/*
 * Sent by member name through XmlSerializer, so renaming a member breaks the exchange with the
 * server, and an unknown name fails deserialization.
 */
using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.FormulaService
{
    /// <summary>
    /// 公式变量的初始化方式（与服务端 VarInitType 同名同值）
    /// </summary>
    [Serializable]
    [XmlType(Namespace = FormulaService.ServiceNamespace)]
    public enum VarInitType
    {
        Const = 0x00,
        TypeDefault = 0x01,
        CustomerSupport = 0x02
    }
}
