/*
 * Defines the field value categories in the form the data service's XML carries. The serializer
 * writes each member by its name, so renaming a member changes the message even though its number,
 * with the gap after 3, stays the same.
 */
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.DataService
{
    /// <summary>
    /// 数据项的值类别（服务的传输形式，成员与本地 FieldValueType 同名同值）
    /// </summary>
    // 本地同名类型经定义类型的成员进入同一服务的序列化，传输类型以 FieldValueTypeTransfer 为 XML 类型名
    [XmlType(TypeName = "FieldValueTypeTransfer", Namespace = DataService.ServiceNamespace)]
    public enum FieldValueType
    {
        fv_Default = 0,
        fv_TimePoint = 1,
        fv_Periodic = 2,
        fv_Percentage = 3,
        fv_InputOrder = 10,
        fv_PeriodValue = 11,
        fv_RowVersion = 12,
        fv_BizKeyOrder = 13,
        fv_VersionDate = 14
    }
}
