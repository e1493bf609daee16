/*
 * Read-only sequence of names, counted and read by zero-based position; NameSet implements it.
 */
namespace com.miletra.expression.common
{
    /// <summary>
    /// 按序号读取的一组名称（如表别名）。
    /// </summary>
    public interface INameCollection
    {
        int Count { get; }

        string this[int index] { get; }
    }
}
