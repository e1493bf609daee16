using System.Collections.Generic;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 给出一组已排序的值（如枚举代码）的节点，供列表判断（InList 等）直接二分查找，而不计算节点。
    /// </summary>
    public interface IExternalListProvider
    {
        /// <summary>按序数排好的值</summary>
        List<string> GetSortedList();
    }
}
