/*
 * Holds one parsed expression around the root of its syntax tree, plus the data needed to schedule
 * it. The read-field UIDs and variable codes are gathered from the tree the first time they are
 * needed and cached. This lets them outlive releaseParsingInfo. The write UID is taken from the
 * tree by RetriveWriteUID or set by the caller. SortExpressions uses the write and read sets to
 * order expressions so that writers run before readers. After query fields are allocated, a shared
 * expression can freeze its field list so that referencing formulas reuse it.
 */
using System.Collections.Generic;
using System.Text;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.query;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 解析得到的一个完整表达式，MainNode 是语法树的根。
    /// </summary>
    public class Expression : Node
    {
        /// <summary>
        /// Filled only once. ExpandReadFieldUIDs later adds to this same set.
        /// </summary>
        private HashSet<int> _readFieldUIDs;
        private HashSet<string> _varCodes;
        /// <summary>
        /// Once set, ListDynamicFields returns these saved fields instead of walking the tree.
        /// </summary>
        private QueryFields _sharedDynamicFields;

        /// <summary>空表达式（值为 VOID），如只为占一个执行区域</summary>
        public static readonly Expression VoidExpression = new Expression(VoidNode.VOID);

        public Expression(Node mainNode)
            : this(mainNode, null)
        {
        }

        /// <summary>
        /// The node takes its token from the root. A null root gives a null token.
        /// </summary>
        public Expression(Node mainNode, string text)
            : base(mainNode == null ? null : mainNode.Token)
        {
            MainNode = mainNode;
            Text = text;
        }

        /// <summary>语法树的根</summary>
        [JsConstruct(0)]
        public Node MainNode { get; set; }

        /// <summary>表达式原文</summary>
        public string Text { get; private set; }

        /// <summary>使用者附加的信息（如公式标识、公式定义）</summary>
        public object ExtraInfo { get; set; }

        /// <summary>说明（审核公式出错时的提示）</summary>
        public string Description { get; set; }

        /// <summary>写入的字段标识，由 RetriveWriteUID 从语法树取得，也可由使用者指定</summary>
        public int WriteFieldUID { get; set; }

        /// <summary>没有内容的表达式（如两个分号之间的空语句）</summary>
        public bool IsEmpty
        {
            get { return MainNode == null || MainNode is VoidNode; }
        }

        /// <summary>读取的字段标识：首次取用时从语法树收集，之后保存（解析信息释放后仍可用）</summary>
        public HashSet<int> ReadFieldUIDs
        {
            get
            {
                // CollectReadFieldUIDs is virtual and runs only on this first access, so an
                // override's inputs must be ready before then.
                if (_readFieldUIDs == null)
                {
                    HashSet<int> uids = new HashSet<int>();
                    CollectReadFieldUIDs(uids);
                    _readFieldUIDs = uids;
                }
                return _readFieldUIDs;
            }
        }

        /// <summary>收集读取的字段标识，缺省是语法树读取的</summary>
        protected virtual void CollectReadFieldUIDs(HashSet<int> uids)
        {
            if (MainNode != null)
                MainNode.GetReadFieldUIDs(uids);
        }

        /// <summary>写入的字段也被本表达式读取（如 A = A + 1）</summary>
        /// <summary>表达式本身就是赋值（不在条件分支中），执行时总会写入</summary>
        public bool IsAlwaysWrite
        {
            get
            {
                OperatorNode op = MainNode as OperatorNode;
                // This is true only when the root itself is an assignment. An assignment nested
                // under a condition does not count.
                return op != null && op.Operator.isAssign();
            }
        }

        public bool SelfReadWrite
        {
            // Example: in "A = A + 1" with A's UID as WriteFieldUID, the right side reads A, so
            // this is true. With no write UID (0), it is always false.
            get { return WriteFieldUID != 0 && ReadFieldUIDs.Contains(WriteFieldUID); }
        }

        /// <summary>引用的变量代码：首次取用时从语法树收集，之后保存</summary>
        public ICollection<string> VarCodes
        {
            get
            {
                if (_varCodes == null)
                {
                    HashSet<string> codes = new HashSet<string>();
                    CollectVarCodes(MainNode, codes);
                    _varCodes = codes;
                }
                return _varCodes;
            }
        }

        /// <summary>
        /// Walks every child through ChildCount and GetChild. Variables that appear as assignment
        /// targets are therefore included too.
        /// </summary>
        private static void CollectVarCodes(Node node, HashSet<string> codes)
        {
            if (node == null)
                return;
            VariableDataNode varNode = node as VariableDataNode;
            if (varNode != null)
                codes.Add(varNode.VarCode);
            for (int i = 0, n = node.ChildCount; i < n; i++)
                CollectVarCodes(node.GetChild(i), codes);
        }

        /// <summary>从语法树取得写入的字段标识（第一个），没有写入时为 0</summary>
        public void RetriveWriteUID()
        {
            HashSet<int> uids = new HashSet<int>();
            if (MainNode != null)
                MainNode.GetWriteFieldUIDs(uids);
            // Any earlier value, including one set by the caller, is replaced. With several write
            // UIDs, the one kept is whichever the set enumerates first.
            WriteFieldUID = 0;
            foreach (int uid in uids)
            {
                WriteFieldUID = uid;
                break;
            }
        }

        /// <summary>
        /// 按先后关系排序（稳定）：写入某字段的表达式排在读取该字段的表达式之前（不计自身的读写）；
        /// 互相依赖（成环）的表达式保持原有的先后。getAider 供表达式的描述使用，排序不用它。
        /// </summary>
        public static void SortExpressions(object getAider, List<Expression> expressions)
        {
            // Fewer than two expressions need no ordering. A null list is left alone.
            if (expressions == null || expressions.Count < 2)
                return;
            int n = expressions.Count;
            // 各表达式在它之前必须执行的表达式数
            int[] pending = new int[n];
            List<int>[] successors = new List<int>[n];
            for (int i = 0; i < n; i++)
                successors[i] = new List<int>();
            // An edge i to j is added when j reads the field that i writes. j equal to i is
            // skipped, so a self-read does not block an expression. WriteFieldUID must already be
            // set, or an expression makes no edges.
            for (int i = 0; i < n; i++)
            {
                int uid = expressions[i].WriteFieldUID;
                if (uid == 0)
                    continue;
                for (int j = 0; j < n; j++)
                {
                    if (j != i && expressions[j].ReadFieldUIDs.Contains(uid))
                    {
                        successors[i].Add(j);
                        pending[j]++;
                    }
                }
            }
            List<Expression> sorted = new List<Expression>(n);
            bool[] done = new bool[n];
            // Each round picks one expression, so the loop runs n times and each search is O(n).
            while (sorted.Count < n)
            {
                // 取原顺序中第一个不再等待的表达式；都在等待（成环）时取第一个未排的
                int next = -1;
                // The lowest unsorted index that has nothing pending is chosen. This keeps the
                // original order among independent expressions. Example: [B = A + 1, A = 5] has an
                // edge from index 1 to index 0, so A = 5 is placed first.
                for (int i = 0; i < n; i++)
                {
                    if (!done[i] && pending[i] == 0)
                    {
                        next = i;
                        break;
                    }
                }
                // When every remaining expression still waits on another, the lowest unsorted
                // index is forced. For "X = Y" and "Y = X", X is forced first, which frees Y, and
                // the original order is kept.
                if (next < 0)
                {
                    for (int i = 0; i < n && next < 0; i++)
                    {
                        if (!done[i])
                            next = i;
                    }
                }
                // A forced expression can keep a nonzero pending count. The done flag is what
                // stops it from being picked again.
                done[next] = true;
                sorted.Add(expressions[next]);
                foreach (int j in successors[next])
                    pending[j]--;
            }
            // The caller's list is rewritten in place, so existing references to it see the new
            // order.
            expressions.Clear();
            expressions.AddRange(sorted);
        }

        /// <summary>
        /// 读取字段加入分配得到的各查询字段（查询全部维度），须在 AllocAllQueryFields 之后调用。
        /// </summary>
        public void ExpandReadFieldUIDs(QueryAllocator queryAllocator)
        {
            // This adds to the cached ReadFieldUIDs set itself, so every later reader of
            // ReadFieldUIDs also sees these UIDs. Null fields and UID 0 are skipped.
            HashSet<int> uids = ReadFieldUIDs;
            foreach (QueryField field in QueryFields)
            {
                if (field != null && field.UID != 0)
                    uids.Add(field.UID);
            }
        }

        /// <summary>
        /// 共用的表达式（数据链接、计算指标，被别的公式以 ExpressionDataNode 引用）读取的查询字段：
        /// 须在 AllocAllQueryFields 之后调用，第一次调用时列出并保存，此后表达式列出的就是保存的字段。
        /// </summary>
        public QueryFields GetSharedDynamicFields()
        {
            // Only the first call lists fields. Later calls return the same saved object, even if
            // allocation has changed since.
            if (_sharedDynamicFields == null)
                _sharedDynamicFields = QueryFields;
            return _sharedDynamicFields;
        }

        protected override void ListDynamicFields(QueryFields fields)
        {
            // After GetSharedDynamicFields, a formula that lists this expression's fields gets the
            // saved list instead of a fresh walk of the tree.
            if (_sharedDynamicFields != null)
                fields.AddRange(_sharedDynamicFields);
            else
                base.ListDynamicFields(fields);
        }

        public override void releaseParsingInfo()
        {
            // 读取字段在释放前收集，之后仍可取用
            HashSet<int> uids = ReadFieldUIDs;
            // Reading ReadFieldUIDs and VarCodes before the base release fills their caches while
            // the tree information is still present. The locals exist only to force that.
            ICollection<string> codes = VarCodes;
            base.releaseParsingInfo();
        }

        public override string JsType
        {
            get { return "Expression"; }
        }

        public override bool canConvertToJS()
        {
            return MainNode != null && base.canConvertToJS();
        }

        /// <summary>
        /// 能否作为界面表达式在浏览器端运行：能转换为 JS，不写入字段，结果是逻辑值（界面据以显示）。
        /// </summary>
        public bool canConvertToInterfaceJS()
        {
            if (!canConvertToJS())
                return false;
            HashSet<int> uids = new HashSet<int>();
            MainNode.GetWriteFieldUIDs(uids);
            // A write may be reported by a nested node, so both the write set and the root type
            // are checked. The root must also return a boolean. canConvertToJS already guarantees
            // a non-null root.
            return uids.Count == 0 && !(MainNode is AssignNode) && MainNode.GetResultType() == DataType.BOOLEAN;
        }

        public override int ChildCount
        {
            get { return 1; }
        }

        public override Node GetChild(int index)
        {
            if (index != 0)
                throw new System.ArgumentOutOfRangeException("index");
            return MainNode;
        }

        public override AbstractData GetResult(ExprExecContext exprExecContext)
        {
            // An empty root evaluates to VOID. A VoidNode root is left to evaluate itself.
            return MainNode == null ? VoidData.VOID : MainNode.GetResult(exprExecContext);
        }

        public override int GetResultType()
        {
            return MainNode == null ? DataType.VOID : MainNode.GetResultType();
        }

        public override void generateSQLExpression(int databaseType, StringBuilder sqlBuffer, bool useNvlCalc, bool isAssign)
        {
            MainNode.generateSQLExpression(databaseType, sqlBuffer, useNvlCalc, isAssign);
        }

        public override string GetDescription(object getAider)
        {
            return MainNode.GetDescription(getAider);
        }

        public override string ToString()
        {
            // Text is null when the expression was built without text, and then ToString returns
            // null.
            return Text;
        }
    }
}
