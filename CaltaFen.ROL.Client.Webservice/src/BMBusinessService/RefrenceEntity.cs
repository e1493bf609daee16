/*
 * Flags for the entity kinds a data item reference check covers. Values combine with |: re_Field |
 * re_DataLink is 1 + 8 = 9. Each flag is then tested with &.
 */
using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.BMBusinessService
{
    /// <summary>
    /// 检查数据项引用的实体类别（可组合）（服务的传输形式，成员与本地同名）
    /// </summary>
    [Flags]
    // 本地同名类型经定义类型的成员进入同一服务的序列化，传输类型以 RefrenceEntityTransfer 为 XML 类型名
    [XmlType(TypeName = "RefrenceEntityTransfer", Namespace = BMBusinessService.ServiceNamespace)]
    public enum RefrenceEntity
    {
        re_Field = 1,
        re_Table = 2,
        re_EntityView = 4,
        re_DataLink = 8
    }
}
