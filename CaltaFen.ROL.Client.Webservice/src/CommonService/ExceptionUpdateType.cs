/*
 * Fix state of a found problem as bit flags 1, 2 and 4, so states can be OR-ed; no member is zero.
 */
using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.CommonService
{
    /// <summary>
    /// 问题的修复状态：未处理、手工修复、自动修复，与服务端同名枚举同形
    /// </summary>
    [Flags]
    [XmlType(Namespace = CommonService.ServiceNamespace)]
    public enum ExceptionUpdateType
    {
        UnHandler = 1,
        Manual = 2,
        Auto = 4,
    }
}
