/*
 * Three owner kinds with implicit values 0, 1 and 2, so reordering them changes their numbers.
 */
namespace CaltaFen.ROL.Client.FormulaMaker.Comm
{
    /// <summary>
    /// 字段拥有者的类型
    /// </summary>
    public enum FieldsOwnerType
    {
        fot_Form,
        fot_Group,
        fot_Table
    }
}
