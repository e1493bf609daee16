/*
 * One callback per numeric kind, each taking that kind's CLR value and returning TResult.
 */
namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 数值数据的访问者：按数据的类型（整数、浮点、金额）分别处理一个值
    /// </summary>
    public interface IDataVisitor<TResult>
    {
        TResult OnInt(int value);

        TResult OnFloat(double value);

        TResult OnCurrency(decimal value);
    }
}
