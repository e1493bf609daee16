/*
 * Implements LJ, which accumulates an expression over the periods of one year. LJNode fixes the
 * accumulation mode when it is constructed, and InitNode captures the parser's default group name.
 * On evaluation the node reads the current 时期 (period) key and builds one period string for each
 * period up to the current ordinal. It then runs a sum stater once per period by overwriting 时期 in
 * a key set built from the context's master keys. The per-period results are finally combined with
 * the stater chosen for the mode. The result type is Integer for Count and the expression's own
 * type otherwise.
 */
using System;
using com.miletra.expression;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.token;
using com.miletra.period;
using com.miletra.expression.data;
using CaltaFen.ROL.DataAccess.Functions;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Functions.Data;
using CaltaFen.ROL.DataAccess.Impl.Functions.Util;
using System.Diagnostics.CodeAnalysis;

namespace CaltaFen.ROL.DataAccess.Impl.Functions {
    /// <summary>
    /// 累加。<br/>
    /// LJ(表达式,起始期,模式)<br/>
    /// 需要隶属于时期维度。
    /// </summary>
    internal sealed class LJ : Function, FunctionNodeCreator {

        public LJ()
            : base("LJ", "累计", "其它函数") {
            Description = "按照指定的模式累计指定年度的指定数据";
            appendParameter("Expression", "待累计数据的表达式", ResultTypes.Any);
            // An omitted year means the current period's own year, ending at the current period
            // itself.
            appendParameter("Year", "年度", ResultTypes.Integer, true, true);
            // An omitted or empty mode defaults to Sum in the LJNode constructor.
            appendParameter("Mode", "累计模式", ResultTypes.String, true, true);
        }

        #region - FunctionNodeCreator 成员 -

        /// <summary>
        /// 根据给定的信息，创建定义在这个函数创建器中的节点对象。
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:在将外部参数分配给公共方法中定义的参数之前，验证这些参数")]
        public FunctionNode createFunctionNode(Token token, Function function, NodeList parameters) {
            return new LJNode(token, function, parameters);
        }

        #endregion

        #region - LJNode 类 -

        private sealed class LJNode : FunctionNode {

            /// <summary>
            /// Parsed once in the constructor, so every evaluation of this call uses the same mode.
            /// </summary>
            private readonly StatMode _statMode;
            /// <summary>
            /// Null until InitNode runs; it is passed to every stat call in GetResult.
            /// </summary>
            private string _groupName;

            public LJNode(Token token, Function function, NodeList parameters) :
                base(token, function) {

                Node statModeNode = parameters[2];
                // The mode argument was omitted.
                if (statModeNode is VoidNode) {
                    _statMode = StatMode.Sum;
                }
                else {
                    // The mode is evaluated below with a null execution context, so only constant
                    // text can be accepted.
                    if (statModeNode.ContainsDynamicData) {
                        throw new ExpressionException(statModeNode.Token,
                                                        "“累计模式”参数中不应包含动态数据（指标、坐标等）");

                    }
                    string statMode = statModeNode.GetResult(null).AsString;
                    // Empty text is treated the same as an omitted mode.
                    if (String.IsNullOrEmpty(statMode)) {
                        _statMode = StatMode.Sum;
                    }
                    else if (!StatMode.TryParse(statMode.ToUpper(), out _statMode) ) {
                        throw new ExpressionException(statModeNode.Token,
                                                           "无法识别的累计模式：" + statMode);
                    }
                }

                this.parameters = parameters;
            }

            public override void InitNode(GlobalParser globalParser) {
                _groupName = globalParser.DefaultGroupName;
            }

            /// <summary>
            /// Saves this node's token and every child's token before the base release, then puts
            /// them back afterwards. GetResult depends on this, because it reads
            /// parameters[0].Token.data as the expression text.
            /// </summary>
            public sealed override void releaseParsingInfo() {
                Token token = Token;
                NodeList children = parameters;
                Token[] childrenTokens = new Token[children.Count];
                for (int i = 0; i < childrenTokens.Length; i++) {
                    childrenTokens[i] = children[i].Token;
                }
                base.releaseParsingInfo();
                Token = token;
                // The argument list is read again after the base call, so the tokens are restored
                // onto the list the node holds at that point.
                children = parameters;
                for (int i = 0; i < childrenTokens.Length; i++) {
                    children[i].Token = childrenTokens[i];
                }
            }

            public override int GetResultType() {
                // Count yields an integer tally whatever the expression's type; every other mode
                // keeps the expression's type.
                return _statMode == StatMode.Count ?
                    ResultTypes.Integer : parameters[0].GetResultType();
            }

            [SuppressMessage("Microsoft.Design", "CA1031:不捕获一般异常类型")]
            public override AbstractData GetResult(ExprExecContext exprExecContext) {
                int type = GetResultType();

                var roleExecContext = (ROLExecContext)exprExecContext.GlobalContext;
                // The loop below overwrites 时期 in this new set, not in roleExecContext.MasterKeys.
                var masterKeys = new com.miletra.expression.common.NameValueSet(roleExecContext.MasterKeys);
                // 计算当前时期; 用于确定本年累计时，计算第一期。
                string currPeriod = (string) masterKeys["时期"];
                // Without a current period there is nothing to accumulate, so a typed null is
                // returned.
                if (String.IsNullOrEmpty(currPeriod)) {
                    return AbstractData.getNullValue(type);
                }

                var periods = CalcPeriods(exprExecContext, currPeriod, parameters[1]);
                int length = periods.Length;
                // The expression is passed as its source text, and the stater evaluates it under
                // each period's keys.
                string expr = parameters[0].Token.data;
                var context = roleExecContext.Context;
                var definitionsCache = ROLDataUtils.GetDefinitionsCache(context);
                var results = new AbstractData[length];

                // Each single period is always summed with no condition. The chosen mode is
                // applied only when the per-period results are combined at the end.
                var stater = StatMode2StaterVisitor.Instance.DoSum();
                int taskId = roleExecContext.TaskId;
                string groupName = _groupName;
                // If the current period is the 4th of its year, four stat calls run, for periods 1
                // through 4.
                for (int i = 0; i < length; i++) {
                    masterKeys["时期"] = periods[i];
                    results[i] = stater.DoStat(definitionsCache, context, masterKeys, expr, null, type, taskId, groupName);

                }

                var visitor = StatMode2StaterVisitor.Instance;
                var mode = _statMode.DoVisit(visitor);
                // Combines the per-period values; with Count, for example, the results array holds
                // one entry per period.
                return mode.DoStat(results, type);
            }

            /// <summary>
            /// The array length equals the current period's ordinal within its year, so only
            /// periods up to and including the current one are produced.
            /// </summary>
            private static string[] CalcPeriods(ExprExecContext context, string currPeriod, Node yearNode) {

                var period = new PeriodWrapper(currPeriod);
                int periodType = period.Type;
                int periodCount = period.Period;
                string[] periods = new string[periodCount];

                if (yearNode is VoidNode) {
                    // 缺省所有期
                    int year = period.Year;
                    // The last slot reuses the current period string unchanged; slots before it
                    // are built from the year, period type and ordinal.
                    periods[periodCount - 1] = currPeriod;
                    for (int i = 1; i < periodCount; i++) {
                        periods[i - 1] = PeriodWrapper.makePeriodString(year, periodType, i);
                    }
                }
                else {
                    // The year is evaluated with the execution context, so unlike the mode it may
                    // depend on dynamic data.
                    int year = yearNode.GetResult(context).AsInt;
                    // With an explicit year and a current ordinal of 3, this yields periods 1, 2
                    // and 3 of that year, of the same period type.
                    for (int i = 1; i <= periodCount; i++) {
                        periods[i - 1] = PeriodWrapper.makePeriodString(year, periodType, i);
                    }
                }
                return periods;
            }
        }

        #endregion
    }
}
