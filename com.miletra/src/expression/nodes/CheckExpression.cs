/*
 * An audit expression whose condition must hold. It extends Expression with an optional wildcard
 * position and with related items that are reported alongside a failure. The related items share
 * the check's read-field set and its query-field allocation. This lets their data be fetched and
 * ordered together with the condition.
 */
using System.Collections.Generic;
using com.miletra.expression.query;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 审核公式中的一条审核表达式，由 Parser.parseCheckExpression 得到：条件不成立即审核出错。
    /// WildcardValue 是通配位置（“行,列”），没有通配时为 null。
    /// </summary>
    public class CheckExpression : Expression
    {
        public CheckExpression(Node mainNode, string text)
            : base(mainNode, text)
        {
        }

        public CheckExpression(Node mainNode, string text, string wildcardValue)
            : base(mainNode, text)
        {
            // The Text-only constructor leaves WildcardValue null, which means there is no
            // wildcard.
            WildcardValue = wildcardValue;
        }

        /// <summary>审核表达式原文</summary>
        public string Expression
        {
            get { return Text; }
        }

        /// <summary>通配位置（“行,列”），没有通配时为 null</summary>
        public string WildcardValue { get; set; }

        /// <summary>相关数据项（审核出错时一并指出的数据），与审核条件一起分配查询字段，其字段计入读取字段</summary>
        public IList<Expression> RelatedItems { get; set; }

        protected override void CollectReadFieldUIDs(HashSet<int> uids)
        {
            base.CollectReadFieldUIDs(uids);
            // The base class runs this only once and caches the result in ReadFieldUIDs.
            // RelatedItems must therefore be set before ReadFieldUIDs is first read, or their
            // fields are missed.
            if (RelatedItems != null)
            {
                foreach (Expression item in RelatedItems)
                    uids.UnionWith(item.ReadFieldUIDs);
            }
        }

        protected override void AllocQueryFields(QueryAllocator allocator)
        {
            base.AllocQueryFields(allocator);
            if (RelatedItems != null)
            {
                // Each related item gets fields for its whole tree through AllocAllQueryFields,
                // after the condition's own allocation.
                foreach (Expression item in RelatedItems)
                    item.AllocAllQueryFields(allocator);
            }
        }
    }
}
