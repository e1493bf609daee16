using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.DataService
{
    /// <summary>
    /// 数据项的值类别（服务的传输形式，成员与本地 FieldValueType 同名同值）
    /// </summary>
    [XmlType(Namespace = DataService.ServiceNamespace)]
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
