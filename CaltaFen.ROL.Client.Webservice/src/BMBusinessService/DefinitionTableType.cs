using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.BMBusinessService
{
    /// <summary>
    /// 参数定义表的类别（服务的传输形式，成员与本地同名）
    /// </summary>
    [XmlType(Namespace = BMBusinessService.ServiceNamespace)]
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
