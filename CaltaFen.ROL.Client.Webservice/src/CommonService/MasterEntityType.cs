/*
 * Kinds of parameter object as single-bit flags from 1 to 4096, so a set of kinds fits in one
 * value; 6, for example, is me_Table together with me_Field.
 */
using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.CommonService
{
    /// <summary>
    /// 参数对象的类别，与服务端同名枚举同形
    /// </summary>
    [Flags]
    // 本地同名类型经定义类型的成员进入同一服务的序列化，传输类型以 MasterEntityTypeTransfer 为 XML 类型名
    [XmlType(TypeName = "MasterEntityTypeTransfer", Namespace = CommonService.ServiceNamespace)]
    public enum MasterEntityType
    {
        /// <summary>
        /// me_None is bit 1, not zero, so a value of 0 names no member.
        /// </summary>
        me_None = 1,
        me_Table = 2,
        me_Field = 4,
        me_Formula = 8,
        me_PrintTemplet = 16,
        me_Task = 32,
        me_EntityView = 64,
        me_Form = 128,
        me_Region = 256,
        me_DataLink = 512,
        me_TaskLink = 1024,
        me_FormGroup = 2048,
        me_FormulaScheme = 4096,
    }
}
