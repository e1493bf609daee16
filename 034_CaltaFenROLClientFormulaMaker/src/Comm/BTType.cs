/*
 * Three relation values fixed at 0 to 2, so bt_Null is the default value of the enum.
 */
namespace CaltaFen.ROL.Client.FormulaMaker.Comm
{
    /// <summary>
    /// 比对关系类型
    /// </summary>
    public enum BTType
    {
        bt_Null = 0,
        bt_Add = 1,
        bt_Sub = 2
    };
}
