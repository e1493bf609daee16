/*
 * Implements STAT, which applies a statistic mode to an expression over the data that meets a
 * condition. StatNode fixes the mode and the list of dimension names when it is constructed, and
 * InitNode captures the default group name. On evaluation the expression and condition are passed
 * as source text to the stater chosen by the mode, together with a master-key set from
 * BuildMasterKeys. BuildMasterKeys is shared with TreeStat. It looks up each named dimension in
 * the current dimension values, falls back to the outer master keys, and throws if a named
 * dimension has no value. With no dimension names it only tries 时期 and leaves it out when no value
 * is found.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using com.miletra.expression;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.token;
using CaltaFen.ROL.DataAccess.Functions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Functions.Data;
using CaltaFen.ROL.DataAccess.Impl.Functions.Util;
using com.miletra.expression.data;

namespace CaltaFen.ROL.DataAccess.Impl.Functions {
    /// <summary>
    /// 统计；ComputeIf
    /// Stat(@表达式,条件,[统计模式],[统计维度1],[统计维度2],…)
    /// 
    /// 统计维度：可以提供一组维度参数，指定具体通过哪些维度来统计。
    /// 如果没提供，则按照默认方式查找到时期与单位维度，并分别作为主键值与维度值来使用。主键值与维度值作为统计条件出现。
    /// 如果提供了一个或多个维度，则将每一个维度的值（维度名称+维度值编码）加入到主键值对象。
    /// </summary>
    internal sealed class Stat : Function, FunctionNodeCreator {
        /// <summary>
        /// 初始化 Stat 类的新实例。
        /// </summary>
        internal Stat()
            : base("STAT", "统计数据", "其它函数") {
            Description = "按照指定的模式统计符合指定条件的指定数据";
            appendParameter("Expression", "待统计数据的表达式", ResultTypes.Any);
            appendParameter("Condition", "条件表达式", ResultTypes.Boolean);
            appendParameter("Mode", "统计模式", ResultTypes.String, false, true);
            appendParameter("UsingDimNames", "要使用的维度的名称", ResultTypes.String, true, true);
            // Allows trailing arguments beyond the declared ones; the constructor reads every
            // argument from index 3 on as a dimension name.
            this.IsInfiniteParameter = true;
        }

        #region - FunctionNodeCreator 成员 -

        /// <summary>
        /// 根据给定的信息，创建定义在这个函数创建器中的节点对象。
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:在将外部参数分配给公共方法中定义的参数之前，验证这些参数")]
        public FunctionNode createFunctionNode(Token token, Function function, NodeList parameters) {
            return new StatNode(token, function, parameters);
        }

        #endregion

        #region - StatNode 类 -

        /// <summary>
        /// 统计。
        /// </summary>
        internal sealed class StatNode : FunctionNode {

            private readonly StatMode _statMode;
            private readonly string[] _usingDimNames;
            private readonly int _usingDimCount;
            private string _groupName;

            /// <summary>
            /// 初始化 StatNode 类的新实例。
            /// </summary>
            /// <param name="token">当前的记号对象，其中记录了当前节点的信息。</param>
            /// <param name="function">函数对象。</param>
            /// <param name="parameters">节点的参数列表。</param>
            internal StatNode(Token token, Function function, NodeList parameters)
            : base(token, function) {

                // 统计模式
                Node statModeNode = parameters[2];
                // The mode is evaluated below with a null execution context, so it has to be
                // constant.
                if (statModeNode.ContainsDynamicData) {
                    throw new ExpressionException(statModeNode.Token, "统计模式中不应包含动态数据（指标、坐标等）");
                }
                // Unlike LJ, there is no default for an empty mode: the text must parse to a known
                // mode.
                string statMode = statModeNode.GetResult(null).AsString.ToUpper();
                if (!StatMode.TryParse(statMode, out _statMode)) {
                    throw new ExpressionException(statModeNode.Token, "无法识别的统计模式：" + statMode);
                }

                // 评估使用的维度名称。
                int usingDimArgumentCount = parameters.Count - 3;
                var usingDimNames = new string[usingDimArgumentCount];
                int count = 0;
                for (int i = 0; i < usingDimArgumentCount; i++) {
                    Node dimNode = parameters[i + 3];
                    // The first omitted argument ends the list, so for the arguments ("单位",
                    // omitted, "X") only "单位" is used.
                    if (dimNode is VoidNode) {
                        break;
                    }
                    // Dimension names are evaluated with a null context as well, so they are meant
                    // to be constant text.
                    usingDimNames[count++] = dimNode.GetResult(null).AsString;
                }
                _usingDimNames = usingDimNames;
                _usingDimCount = count;
                this.parameters = parameters;
            }

            public sealed override void InitNode(GlobalParser globalParser) {
                // Must run before GetResult, which passes _groupName to the stater.
                _groupName = globalParser.DefaultGroupName;
            }

            /// <summary>
            /// Restores the tokens after the base release, because GetResult reads the expression
            /// and condition text from parameters[0] and parameters[1].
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
                children = parameters;
                for (int i = 0; i < childrenTokens.Length; i++) {
                    children[i].Token = childrenTokens[i];
                }
            }

            public override int GetResultType() {
                return _statMode == StatMode.Count ?
                    ResultTypes.Integer : parameters[0].GetResultType();
            }

            [SuppressMessage("Microsoft.Design", "CA1031:不捕获一般异常类型")]
            public override AbstractData GetResult(ExprExecContext exprExecContext) {
                string expr = parameters[0].Token.data;
                // The condition is passed as text for the stater to evaluate, not evaluated here
                // as a Boolean.
                string criteria = parameters[1].Token.data;
                var roleExecContext = (ROLExecContext)exprExecContext.GlobalContext;
                var context = roleExecContext.Context;
                var outerMasterKeys = roleExecContext.MasterKeys;
                var currentDimValues = exprExecContext.CurrentDimValues;

                // Picks the stater that matches the mode fixed at construction.
                var stater = _statMode.DoVisit(StatMode2StaterVisitor.Instance);
                var definitionsCache = ROLDataUtils.GetDefinitionsCache(context);
                return stater.DoStat(
                    definitionsCache,
                    context, BuildMasterKeys(_usingDimNames, _usingDimCount, currentDimValues, outerMasterKeys),
                    expr, criteria, GetResultType(), roleExecContext.TaskId, _groupName);
            }

            /// <summary>
            /// Values in the current dimension context take precedence over the outer master keys,
            /// and only the requested dimensions, or 时期 alone, are copied into the new set.
            /// </summary>
            internal static com.miletra.expression.common.NameValueSet 
                BuildMasterKeys(string[] usingDimNames, int usingDimCount, com.miletra.expression.common.INameValueProvider currentDimValues,
                com.miletra.expression.common.DimValueSet outerMasterKeys) {
                var masterKeys = new com.miletra.expression.common.NameValueSet();
                // This branch applies when at least one dimension name was given.
                if (usingDimCount > 0) {
                    for (int i = 0; i < usingDimCount; i++) {
                        string dimName = usingDimNames[i];
                        object dimCodeValue = null;
                        bool success = true;
                        try {
                            dimCodeValue = currentDimValues[dimName];
                            if (dimCodeValue == null) {
                                // Marks that the fallback has been tried here. If the outer lookup
                                // itself throws, the catch does not retry it, the value stays
                                // null, and the error below is raised.
                                success = false;
                                dimCodeValue = outerMasterKeys[dimName];
                            }
                        }
                        catch (Exception) {
                            // 如果有确定指标则会触发执行计算，此时的 masterKeys 还没有一个完整系统坐标，因此获取不到正确的值
                            if (success) {
                                // Reached when the current-value lookup threw. A second exception
                                // thrown here is not caught.
                                dimCodeValue = outerMasterKeys[dimName];
                            }
                        }
                        if (dimCodeValue == null) {
                            // Every named dimension needs a value, either from the current
                            // dimension values or from the outer master keys.
                            throw new ExpressionException("在执行环境中无法找到指定维度[" + dimName + "]所对应的值。");
                        }
                        masterKeys[dimName] = dimCodeValue;
                    }
                }
                else {
                    // With no dimension names, only 时期 is looked up, and every lookup error in
                    // this branch is swallowed.
                    object dimCodeValue = null;
                    bool success = true;
                    try {
                        dimCodeValue = currentDimValues["时期"];
                        if (dimCodeValue == null) {
                            success = false;
                            dimCodeValue = outerMasterKeys["时期"];
                        }
                    }
                    catch (Exception) {
                        // 如果有确定指标则会触发执行计算，此时的 masterKeys 还没有一个完整系统坐标，因此获取不到正确的值
                        try {
                            if (success) {
                                dimCodeValue = outerMasterKeys["时期"];
                            }
                        }
                        catch (Exception) { }
                    }
                    // If no period is found, the returned set is simply empty instead of raising
                    // an error.
                    if (dimCodeValue != null) {
                        masterKeys["时期"] = dimCodeValue;
                    }
                }
                return masterKeys;
            }
        }

        #endregion
    }
}
