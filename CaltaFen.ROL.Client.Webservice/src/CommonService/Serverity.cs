using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.CommonService
{
    /// <summary>
    /// 检查问题的严重程度，与服务端同名枚举同形
    /// </summary>
    [Flags]
    [XmlType(Namespace = CommonService.ServiceNamespace)]
    public enum Serverity
    {
        None = 0,
        Suggestion = 2,
        Warning = 4,
        Critical = 8,
        Fatal = 16,
    }
}
