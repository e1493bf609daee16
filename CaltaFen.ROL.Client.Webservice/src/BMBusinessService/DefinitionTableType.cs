/*
 * Names the kinds of definition table. XmlSerializer exchanges each value by member name, not by
 * number, so members can be reordered, but renaming or removing one breaks agreement with the
 * service.
 */
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.BMBusinessService
{
    /// <summary>
    /// 参数定义表的类别（服务的传输形式，成员与本地同名）
    /// </summary>
    // 本地同名类型经定义类型的成员进入同一服务的序列化，传输类型以 DefinitionTableTypeTransfer 为 XML 类型名
    [XmlType(TypeName = "DefinitionTableTypeTransfer", Namespace = BMBusinessService.ServiceNamespace)]
    public enum DefinitionTableType
    {
        dtt_Task,
        dtt_FormGroup,
        dtt_Form,
        dtt_DataRegion,
        dtt_DataLink,
        dtt_Field,
        dtt_Table,
        dtt_FieldGroup,
        dtt_Formula,
        dtt_FormulaScheme,
        dtt_Print,
        dtt_PrintGroup,
        dtt_FormGroupLink,
        dtt_FieldGroupLink,
        dtt_EntityView
    }
}
