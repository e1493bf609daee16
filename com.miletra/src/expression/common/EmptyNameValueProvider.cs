/*
 * Stateless provider with no entries, exposed as one shared instance: Count is 0, any index lookup
 * throws, and every name lookup gives null.
 */
using System;

namespace com.miletra.expression.common
{
    /// <summary>
    /// 没有任何名称和值的 <see cref="INameValueProvider" />（唯一实例 <see cref="Instance" />）。
    /// </summary>
    public sealed class EmptyNameValueProvider : INameValueProvider
    {
        public static readonly EmptyNameValueProvider Instance = new EmptyNameValueProvider();

        private EmptyNameValueProvider()
        {
        }

        public int Count
        {
            get { return 0; }
        }

        public string GetName(int index)
        {
            // No valid index exists, so every call throws, including for index 0.
            throw new IndexOutOfRangeException("index: " + index);
        }

        object INameValueProvider.this[int index]
        {
            // Explicit interface members, so these indexers are reached only through
            // INameValueProvider.
            get { throw new IndexOutOfRangeException("index: " + index); }
        }

        object INameValueProvider.this[string name]
        {
            // Name lookups never fail; every name reads as null.
            get { return null; }
        }

        public DimensionSet Dimensions
        {
            get { return DimensionSet.Empty; }
        }
    }
}
