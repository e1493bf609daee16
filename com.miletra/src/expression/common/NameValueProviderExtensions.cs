/*
 * Extension method that lets any INameValueProvider give its dimension set through a
 * GetDimensions() call, returning its Dimensions property.
 */
namespace com.miletra.expression.common
{
    /// <summary>
    /// 按名称给值的对象（主键值等）的方法写法。
    /// </summary>
    public static class NameValueProviderExtensions
    {
        /// <summary>值所在的维度（同 Dimensions）</summary>
        public static DimensionSet GetDimensions(this INameValueProvider provider)
        {
            return provider.Dimensions;
        }
    }
}
