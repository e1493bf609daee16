/*
 * The same as IDataVisitor, except that each callback also receives a caller-supplied TUserObj
 * alongside the value.
 */
namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 带一个用户参数的数值数据访问者：按数据的类型（整数、浮点、金额）分别处理一个值
    /// </summary>
    public interface IDataVisitor<TResult, TUserObj>
    {
        TResult OnInt(int value, TUserObj userObj);

        TResult OnFloat(double value, TUserObj userObj);

        TResult OnCurrency(decimal value, TUserObj userObj);
    }
}
