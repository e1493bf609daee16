/*
 * Severity levels as single-bit values that can be OR-ed together; None is zero, so it stands for
 * no level being set.
 */
using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.CommonService
{
    /// <summary>
    /// 检查问题的严重程度，与服务端同名枚举同形
    /// </summary>
    [Flags]
    // 本地同名类型经定义类型的成员进入同一服务的序列化，传输类型以 ServerityTransfer 为 XML 类型名
    [XmlType(TypeName = "ServerityTransfer", Namespace = CommonService.ServiceNamespace)]
    public enum Serverity
    {
        None = 0,
        Suggestion = 2,
        Warning = 4,
        Critical = 8,
        Fatal = 16,
    }
}
