using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.query;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 运行时取值的数据节点（指标、变量、参数等），由 DynamicDataFinder 在解析时给出。
    /// </summary>
    public abstract class DynamicDataNode : Node
    {
        /// <summary>写入的字段标识，不写字段时为 0</summary>
        public int WriteUID { get; set; }

        /// <summary>读取的查询字段；不对应数据库字段的节点（变量、参数等）为 null</summary>
        public virtual QueryField QueryField
        {
            get { return null; }
        }

        /// <summary>列出读取的查询字段及所包含节点的字段</summary>
        protected override void ListDynamicFields(QueryFields fields)
        {
            fields.Add(QueryField);
            base.ListDynamicFields(fields);
        }

        public override bool ContainsDynamicData
        {
            get { return true; }
        }

        /// <summary>能否被赋值</summary>
        public virtual bool assignTest()
        {
            return false;
        }

        /// <summary>赋值</summary>
        public virtual void assignData(ExprExecContext context, AbstractData newValue)
        {
            throw new ExpressionException("<" + GetDescription(null) + ">不能被赋值");
        }

        public override bool canConvertToSQL(int databaseType)
        {
            return false;
        }
    }
}
