using com.miletra.expression.nodes;

namespace com.miletra.expression.parsing
{
    /// <summary>
    /// 子解析器：解析器遇到名称时，先按注册顺序交给各子解析器（如兼容旧版写法的解析器）。
    /// 子解析器能识别时返回节点，并把 parsingToken 的当前位置留在它读过的最后一个单元上；
    /// 不能识别时返回 null，解析器再交给数据查找器。
    /// </summary>
    public interface LocalParser
    {
        /// <param name="globalParser">调用的解析器（缺省任务、分组、变量、正在解析参数的函数）</param>
        /// <param name="parsingToken">词法单元序列，当前单元是 current 所在的单元</param>
        /// <param name="current">当前的名称</param>
        /// <param name="previousNode">紧挨在前面的节点（如 名称$ 中 $ 前的数据项），没有时为 null</param>
        Node parseNext(GlobalParser globalParser, TokenList parsingToken, string current, Node previousNode);
    }
}
