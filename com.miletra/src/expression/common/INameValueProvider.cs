/*
 * Read-only ordered name–value pairs, read by position or by name, together with the dimension set
 * that their names form.
 */
namespace com.miletra.expression.common
{
    /// <summary>
    /// 一组按名称（维度）给出的值，如主键值。
    /// </summary>
    public interface INameValueProvider
    {
        int Count { get; }

        string GetName(int index);

        object this[int index] { get; }

        /// <summary>按名称取值，没有该名称时为 null</summary>
        object this[string name] { get; }

        DimensionSet Dimensions { get; }
    }
}
