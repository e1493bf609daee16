/*
 * Defines the expression function that sets a query's master key from a key name and a value, plus
 * the node holding both. Only the query name parameter is registered with isNotRecordWrite; Key
 * and Value are appended without that argument. The node captures arguments 1 and 2 in its
 * constructor and passes itself to the visitor's OnSetMasterKey.
 */
using System;
using com.miletra.expression.nodes;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery
{
    /// <summary>
    /// 设置查询的主键的函数
    /// </summary>
    internal sealed class DQ_SetMasterKey : EBDQ_DefiningFunction
    {
        internal DQ_SetMasterKey()
            : base("DQ_SetMasterKey", "设置查询的主键")
        {
            Description = "设置查询的主键";
            appendParameter("QueryName", "查询的名称", isNotRecordWrite: true);
            appendParameter("Key", "主键名称");
            appendParameter("Value", "主键值");
        }

        protected override EBDQ_DefiningFunctionNode CreateDefiningFunctionNode(Token token, NodeList parameters)
        {
            return new DQ_SetMasterKeyNode(token, this, parameters);
        }
    }

    /// <summary>
    /// 设置查询的主键的函数节点
    /// </summary>
    internal sealed class DQ_SetMasterKeyNode : EBDQ_DefiningFunctionNode
    {
        private readonly string _key;
        private readonly string _value;

        internal DQ_SetMasterKeyNode(Token token, EBDQ_DefiningFunction definingFunction, NodeList parameters)
            : base(token, definingFunction, parameters)
        {
            _key = GetArgumentX(1);
            // Arguments are read by position: 0 is the query name, 1 the key and 2 the value.
            _value = GetArgumentX(2);
        }

        internal string Key
        {
            get
            {
                return _key;
            }
        }

        internal string Value
        {
            get
            {
                return _value;
            }
        }

        internal override void DoVisit(IEBDQDefiningFuncVisitor visitor)
        {
            visitor.OnSetMasterKey(this);
        }

        public override bool Equals(object obj)
        {
            //是否引用同一个对象
            if (obj == this) return true;
            DQ_SetMasterKeyNode func = obj as DQ_SetMasterKeyNode;
            // Equality compares only the key name, so two nodes that set different values for the
            // same key count as equal.
            return func != null && string.Equals(_key, func._key);
        }

        public override int GetHashCode()
        {
            // Hashes the key alone, matching what Equals compares.
            return _key.GetHashCode();
        }
    }

}
