/*
 * Base for a chain of field-matching handlers. Each handler holds the next handler, a formula map
 * context, a match strategy and a flag for formula mapping. Subclasses implement the two
 * GetMapField overloads, one of which takes the strategy by ref so an implementation can change
 * it.
 */
using CaltaFen.ROL.Definitions.HistoryFieldLink;

namespace CaltaFen.ROL.Definitions
{
    public abstract class FieldMapChain
    {
        public FieldMapChain handler;//持有的下一个责任对象
        public IFormulaMapContext _context;//公式映射上下文
        public FieldMapStrategyEnum MapStrategy;//字段匹配策略
        public bool HasFormulaMap;//是否进行了公式的映射
        /// <summary>
        /// 对于导航匹配至相应级次的与其他公式的匹配的相似程度
        /// 其他情况暂时为0
        /// </summary>
        public float FinalMatchSize { set; get; }
        public abstract FieldDefine GetMapField(FieldDefine field, object[] sourceFields, IFormulaMapContext context, ref FieldMapStrategyEnum mapStrategy);
        public abstract FieldDefine GetMapField(FieldDefine field, object[] sourceFields, IFormulaMapContext context);

        /// <summary>
        /// Handlers are linked by passing the next handler in at construction.
        /// </summary>
        public FieldMapChain(FieldMapChain handler)
        {
            this.handler = handler;
        }
    }
}
