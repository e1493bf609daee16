/*
 * Evaluates a grade-warning function. Parameter 0 is the value to grade, parameter 1 is the base
 * warning level, and the remaining parameters come in threshold/level pairs. ExtractParameters can
 * build the sorted threshold table once when no argument holds dynamic data; otherwise GetResult
 * rebuilds the table on each call from the execution context. FindWarningLevel picks the level of
 * the greatest threshold not above the value, stores it in LastWarningLevel and returns true only
 * for level 0. GradeWarningResults later reads that stored level through GetLastWarningLevel, so
 * the expression must be evaluated before a check error is traced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.miletra.expression.nodes;
using com.miletra.expression.token;
using com.miletra.expression.functions;
using com.miletra.expression.executors;
using com.miletra.expression.data;
using com.miletra.expression.common;

namespace CaltaFen.ROL.Definitions.Expression.Functions
{
    /// <summary>
    /// Function node whose boolean result tells whether the graded value reached no warning; the
    /// level it found is kept for later reading.
    /// </summary>
    public class GradeWarningNode : FunctionNode
    {
        public GradeWarningNode(Token token, Function function)
            : base(token, function)
        { }

        /// <summary>
        /// Level used when the value is below every threshold or no thresholds exist; taken from
        /// parameter 1, or 0 when that parameter is omitted.
        /// </summary>
        private int _warningLevel0;
        /// <summary>
        /// Threshold-to-level table built by ExtractParameters; it stays null when any argument is
        /// dynamic, and GetResult then builds its own table on each call.
        /// </summary>
        private SortedList<double, int> _warningLevels = null;

        public override bool ContainsDynamicData
        {
            get
            {
                // Reported as dynamic whatever the arguments are, so the node's result is not
                // treated as constant.
                return true;
            }
        }

        /// <summary>
        /// 如果所有参数都不是容器的话，构造警戒映射列表
        /// </summary>
        public void ExtractParameters()
        {
            // Both the checking loop and the build below start at parameter 1; parameter 0 is the
            // graded value and is read only in GetResult.
            bool canExtract = true;
            int n;
            for (int i = 1, m = base.Parameters.Count; i < m; i++)
            {
                Node subNode = base.Parameters[i]; //这儿不能用table，可能是空节(error:54)

                if (ReferenceEquals(subNode, VoidNode.Omitted))
                {
                    // Omitting parameter 1 or 2 is rejected, since a base level and at least one
                    // threshold are needed; later omissions are allowed and end the pair list.
                    if (i < 3)
                    {
                        throw new com.miletra.expression.ExpressionException("分级预警审核参数太少");
                    }
                }
                else if (((NodeContainer)subNode).ContainsDynamicData)
                {
                    // One dynamic argument is enough to skip precomputation, but the loop keeps
                    // going so an omitted parameter 1 or 2 is still reported.
                    canExtract = false;
                }
            }
            if (canExtract)
            {
                // Arguments are evaluated with a null context here because none of them holds
                // dynamic data.
                _warningLevels = new SortedList<double, int>(5);
                n = 1;
                int count = base.Parameters.Count;
                Node warnNode = base.Parameters[n++];
                _warningLevel0 = ReferenceEquals(warnNode, VoidNode.Omitted) ? 0 : warnNode.GetResult(null).AsInt;
                // Reads pairs of a threshold and then its level; a missing trailing level counts
                // as 0 and a repeated threshold overwrites the earlier level. Example: arguments
                // (x, 0, 10, 1, 20, 2) give base level 0 and the table {10:1, 20:2}.
                while (n < count)
                {
                    warnNode = base.Parameters[n++];
                    if (ReferenceEquals(warnNode, VoidNode.Omitted))
                    {
                        break;
                    }
                    double base0 = warnNode.GetResult(null).AsFloat;
                    warnNode = n < count ? base.Parameters[n++] : VoidNode.Omitted;
                    int level = ReferenceEquals(warnNode, VoidNode.Omitted) ? 0 : warnNode.GetResult(null).AsInt;
                    _warningLevels[base0] = level;
                }
            }
        }

        public override int GetResultType()
        {
            return 4;
        }

        /// <summary>
        /// Binary search over the sorted thresholds for the last key not greater than warningValue.
        /// Take the table {10:1, 20:2} with base level 0. Value 15 ends with l=1, steps back to
        /// index 0 and gives level 1. Value 5 ends with l=0, steps back to -1 and gives the base
        /// level. Value 20 matches exactly at index 1 and gives level 2.
        /// </summary>
        private AbstractData FindWarningLevel(SortedList<double, int> warningLevels, double warningValue)
        {
            IList<double> warnings = warningLevels.Keys;
            // Starting at -1 makes an empty table count as a miss, so l becomes -1 and the base
            // level is used.
            int cmp = -1;
            int l = 0, u = warnings.Count - 1, i = -1;
            while (l <= u)
            {
                i = (l + u) >> 1;                          //取[l, u]的中点
                cmp = Math.Sign(warningValue - warnings[i]);
                if (cmp > 0)
                {
                    l = i + 1;                              //在[i + 1, u]中查找key
                }
                else if (cmp < 0)
                {
                    u = i - 1;                              //在[l, i - 1]中查找key
                }
                else
                {
                    l = i;
                    break;
                }
            }
            // On a miss, l is the insertion point, which is the index of the first larger key, and
            // stepping back lands on the largest smaller key. An exact hit keeps its own index, so
            // a value equal to a threshold takes that threshold's level.
            if (!0.Equals(cmp))
            {
                l--;
            }
            if (l < 0)
            {
                // Each call overwrites LastWarningLevel, which GetLastWarningLevel and
                // GradeWarningResults read afterwards.
                LastWarningLevel = _warningLevel0;
            }
            else if (l < warningLevels.Count)
            {
                LastWarningLevel = warningLevels.Values[l];
            }
            else
            {
                LastWarningLevel = warningLevels.Values[warningLevels.Count - 1];
            }
            // True means no warning (level 0); any non-zero level, negative ones included, gives
            // false.
            return LastWarningLevel == 0 ? BoolData.TRUE : BoolData.FALSE;
        }

        public override AbstractData GetResult(ExprExecContext expExecContext)
        {
            // The graded value is evaluated on every call, even when the table is cached.
            double warningValue = base.Parameters[0].GetResult(expExecContext).AsFloat;
            if (_warningLevels != null)
            {
                return FindWarningLevel(_warningLevels, warningValue);
            }
            else
            {
                // Dynamic path: a fresh table is built on each call from the current context, and
                // _warningLevel0 is overwritten each time as well.
                var warningLevels = new SortedList<double, int>(5);
                int i = 1, n = base.Parameters.Count;
                Node warnNode = base.Parameters[i++];
                _warningLevel0 = ReferenceEquals(warnNode, VoidNode.Omitted) ? 0 : warnNode.GetResult(expExecContext).AsInt;
                while (i < n)
                {
                    warnNode = base.Parameters[i++];
                    if (ReferenceEquals(warnNode, VoidNode.Omitted))
                    {
                        break;
                    }
                    AbstractData warnValue = warnNode.GetResult(expExecContext);
                    warnNode = i < n ? base.Parameters[i++] : VoidNode.Omitted;
                    // A null threshold drops its pair, but its level parameter has already been
                    // consumed, so the next pair stays aligned.
                    if (!warnValue.isNull)
                    {
                        int level = ReferenceEquals(warnNode, VoidNode.Omitted) ? 0 : warnNode.GetResult(expExecContext).AsInt;
                        warningLevels[warnValue.AsFloat] = level;
                    }
                }
                return FindWarningLevel(warningLevels, warningValue);
            }
        }

        /// <summary>
        /// Level from the most recent evaluation of this node; 0 before any evaluation.
        /// </summary>
        public int LastWarningLevel { get; private set; }

        /// <summary>
        /// Accepts the node itself, or an IF whose one branch is void and whose other branch
        /// qualifies, checked recursively. An IF with two non-void branches throws when both sides
        /// are grade-warning nodes and otherwise yields false.
        /// </summary>
        public static bool IsGradeWarningNode(Node node)
        {
            if (node is GradeWarningNode)
            {
                return true;
            }
            if (node is IfThenElseNode)
            {
                IfThenElseNode ifElseNode = (IfThenElseNode)node;
                if (ifElseNode.IsElseVoid())
                {
                    return IsGradeWarningNode(ifElseNode.ThenNode);
                }
                else if (ifElseNode.IsThenVoid())
                {
                    return IsGradeWarningNode(ifElseNode.ElseNode);
                }
                else if (IsGradeWarningNode(ifElseNode.ThenNode) && IsGradeWarningNode(ifElseNode.ElseNode))
                {
                    throw new com.miletra.expression.ExpressionException("预警审核公式不支持IF THEN ELSE");
                }
            }
            return false;
        }

        /// <summary>
        /// Follows the same IF shape as IsGradeWarningNode; any other node gives 0.
        /// </summary>
        public static int GetLastWarningLevel(Node node)
        {
            if (node is GradeWarningNode)
            {
                return ((GradeWarningNode)node).LastWarningLevel;
            }
            if (node is IfThenElseNode)
            {
                IfThenElseNode ifElseNode = (IfThenElseNode)node;
                if (ifElseNode.IsElseVoid())
                {
                    return GetLastWarningLevel(ifElseNode.ThenNode);
                }
                else if (ifElseNode.IsThenVoid())
                {
                    return GetLastWarningLevel(ifElseNode.ElseNode);
                }
            }
            // This also covers an IF with two non-void branches, which IsGradeWarningNode rejects.
            return 0;
        }
    }

    /// <summary>
    /// Record of one failed check: its warning level, the dimension values in effect, the
    /// expression and the error data text.
    /// </summary>
    public class GradeWarningInfo
    {
        public int WarningLevel;
        public INameValueProvider CurrentDimValues;
        public CheckExpression Expression;
        public string ErrorData;
    }

    public class GradeWarningResults
    {
        /// <summary>
        /// 用于判断字段是否绑定业务含义
        /// </summary>
        private IRunTimeViewController _viewController;

        public GradeWarningResults()
        {
            // This controller is used only to test whether a field UID has a data link definition.
            _viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            _warningInfos = new Dictionary<int, GradeWarningInfo>();            
        }

        /// <summary>
        /// Keyed by field UID from the expression's ReadFieldUIDs; a later trace for the same key
        /// replaces the earlier entry.
        /// </summary>
        private readonly Dictionary<int, GradeWarningInfo> _warningInfos = null;

        /// <summary>
        /// 分级预警结果存储，键数据链接id
        /// </summary>
        public Dictionary<int, GradeWarningInfo> WarningInfos
        {
            get
            {
                return _warningInfos;
            }
        }        

        /// <summary>
        /// 在没有从数据库中获取当前值且无法从审核变量中计算出值时，跟踪所有的当前对象参数，保存预警等级，
        /// 使得二次审核语句中有当前对象参数时能获取到当前值并跟踪报错
        /// </summary>
        /// <param name="currentDimValues"></param>
        /// <param name="expression"></param>
        /// <param name="errorData"></param>
        public void TraceCheckError(INameValueProvider currentDimValues, CheckExpression expression, string errorData)
        {            
            // Created lazily, so nothing is built when no read field is linked; all linked fields
            // of one call then share this single instance.
            GradeWarningInfo errorInfo = null;
            //将审核公式和数据分发给所有参与审核的字段，以便在取值时即报告预警等级
            foreach (int linkKey in expression.ReadFieldUIDs)
            {
                if (_viewController.QueryDataLinkDefine(linkKey) != null)
                {
                    if (errorInfo == null)
                    {
                        // The level is read from the expression's main node, so it reflects that
                        // node's most recent evaluation, or 0 if it was never evaluated.
                        errorInfo = new GradeWarningInfo
                        {
                            WarningLevel = GradeWarningNode.GetLastWarningLevel(expression.MainNode),
                            CurrentDimValues = currentDimValues,
                            Expression = expression,
                            ErrorData = errorData
                        };  
                    }
                    _warningInfos[linkKey] = errorInfo;
                }
            } 
        }       
    }
}
