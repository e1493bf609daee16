using System.Collections.Generic;
using System.Text;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.parsing;
using com.miletra.expression.token;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 表达式语法树的节点。
    /// </summary>
    public abstract class Node : NodeContainer
    {
        protected Node()
        {
        }

        protected Node(Token token)
        {
            Token = token;
        }

        /// <summary>节点对应的词法单元</summary>
        public Token Token { get; set; }

        /// <summary>计算节点的值</summary>
        public abstract AbstractData GetResult(ExprExecContext exprExecContext);

        /// <summary>结果的数据类型（DataType）</summary>
        public abstract int GetResultType();

        /// <summary>
        /// 解析完成后由解析器调用，子类在此检查参数或准备数据。
        /// </summary>
        public virtual void InitNode(GlobalParser globalParser)
        {
        }

        /// <summary>
        /// 由包含本节点的容器调用。
        /// </summary>
        public virtual void InitContext(NodeContainer nodeContainer, ExprGlobalContext context)
        {
        }

        /// <summary>是否引用了需要运行时取数的数据（如指标、变量）</summary>
        public virtual bool ContainsDynamicData
        {
            get
            {
                for (int i = 0, n = ChildCount; i < n; i++)
                {
                    Node child = GetChild(i);
                    if (child != null && child.ContainsDynamicData)
                        return true;
                }
                return false;
            }
        }

        /// <summary>能否转换为 SQL 表达式：所有子节点都能转换时才能</summary>
        public virtual bool canConvertToSQL(int databaseType)
        {
            for (int i = 0, n = ChildCount; i < n; i++)
            {
                Node child = GetChild(i);
                if (child != null && !child.canConvertToSQL(databaseType))
                    return false;
            }
            return true;
        }

        /// <summary>浏览器端（JS）重建本节点所用的类名；为 null 时本节点不能转换为 JS</summary>
        public virtual string JsType
        {
            get { return null; }
        }

        /// <summary>能否转换为 JS 对象：本节点有 JS 类名且所有子节点都能转换时才能</summary>
        public virtual bool canConvertToJS()
        {
            if (JsType == null)
                return false;
            for (int i = 0, n = ChildCount; i < n; i++)
            {
                Node child = GetChild(i);
                if (child != null && !child.canConvertToJS())
                    return false;
            }
            return true;
        }

        /// <summary>生成 SQL 表达式</summary>
        public virtual void generateSQLExpression(int databaseType, StringBuilder sqlBuffer, bool useNvlCalc, bool isAssign)
        {
            throw new ExpressionException("表达式<" + (Token == null ? GetType().Name : Token.data) + ">不能转换为SQL");
        }

        /// <summary>生成判断本节点为空的 SQL</summary>
        public virtual void generateSQLIsNull(int databaseType, StringBuilder sqlBuffer, bool fixNvlCalcNull)
        {
            sqlBuffer.Append('(');
            generateSQLExpression(databaseType, sqlBuffer, false, false);
            sqlBuffer.Append(" IS NULL)");
        }

        /// <summary>收集读取的字段标识</summary>
        public virtual void GetReadFieldUIDs(HashSet<int> uids)
        {
            for (int i = 0, n = ChildCount; i < n; i++)
            {
                Node child = GetChild(i);
                if (child != null)
                    child.GetReadFieldUIDs(uids);
            }
        }

        /// <summary>收集写入的字段标识</summary>
        public virtual void GetWriteFieldUIDs(HashSet<int> uids)
        {
            for (int i = 0, n = ChildCount; i < n; i++)
            {
                Node child = GetChild(i);
                if (child != null)
                    child.GetWriteFieldUIDs(uids);
            }
        }

        /// <summary>执行标识：标识相同的节点可以合并执行；null 表示单独执行</summary>
        public virtual string GetExecuteIdentifier()
        {
            return null;
        }

        /// <summary>执行时代替本节点计算的节点（可以是更简单的节点），缺省是本节点</summary>
        public virtual Node getRunningAgent()
        {
            return this;
        }

        /// <summary>释放只在解析时需要的信息</summary>
        public virtual void releaseParsingInfo()
        {
            for (int i = 0, n = ChildCount; i < n; i++)
            {
                Node child = GetChild(i);
                if (child != null)
                    child.releaseParsingInfo();
            }
        }

        /// <summary>节点的文字描述</summary>
        public virtual string GetDescription(object getAider)
        {
            return Token == null ? string.Empty : Token.data;
        }
    }
}
