/*
 * Declares the transfer enum of check-object kinds as single-bit flags, so several kinds combine
 * into one value.
 */
using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.CommonService
{
    /// <summary>
    /// 检查对象的类别，与服务端同名枚举同形
    /// </summary>
    [Flags]
    // 本地同名类型经定义类型的成员进入同一服务的序列化，传输类型以 ObjTypeTransfer 为 XML 类型名
    [XmlType(TypeName = "ObjTypeTransfer", Namespace = CommonService.ServiceNamespace)]
    public enum ObjType
    {
        /// <summary>
        /// None has its own bit rather than zero, so None | Form gives 5.
        /// </summary>
        None = 1,
        Field = 2,
        Form = 4,
        Formula = 8,
    }
}
