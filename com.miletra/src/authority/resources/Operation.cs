/*
 * Immutable operation descriptor holding an index, a title and the indexes of the operations it
 * depends on.
 */
using System;

namespace com.miletra.authority.resources
{
    /// <summary>
    /// 对资源的一种操作（如查看、填报）；授予它时也须授予它所依赖的操作。
    /// </summary>
    [Serializable]
    public class Operation
    {
        private readonly int[] _dependOns;

        public Operation(int index, string title, params int[] dependOns)
        {
            Index = index;
            Title = title;
            // An explicit null passed for the params array becomes an empty array, so DependOns
            // never returns null.
            _dependOns = dependOns ?? new int[0];
        }

        /// <summary>在操作集中的序号</summary>
        public int Index { get; private set; }

        public string Title { get; private set; }

        /// <summary>依赖的操作序号</summary>
        public int[] DependOns
        {
            // Returns a copy, so callers cannot change the stored dependencies.
            get { return (int[])_dependOns.Clone(); }
        }

        public override string ToString()
        {
            return Title;
        }
    }
}
