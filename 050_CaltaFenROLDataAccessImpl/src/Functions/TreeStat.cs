/*
 * Implements TREESTAT, which applies a statistic mode to an expression over the child units of a
 * given unit, down to a given level. TreeStatNode parses the mode and a constant, non-negative
 * level at construction, and reads dimension names from argument index 5 on. On evaluation it
 * reads the unit code and looks up that unit's child codes in the task's master entity view
 * through the entity data manager. It builds master keys with Stat.StatNode.BuildMasterKeys and
 * hands everything to the stater overload that also takes the child codes and the unit dimension
 * name.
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
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Functions {
    /// <summary>
    /// 统计指定组织的子组织。<br />
    /// TreeStat(@表达式,条件,统计模式,单位编码,统计级次,[使用维度1],[使用维度2],…)
    /// </summary>
    internal sealed class TreeStat : Function, FunctionNodeCreator {
        /// <summary>
        /// 初始化 TreeStat 类的新实例。
        /// </summary>
        internal TreeStat()
            : base("TREESTAT", "统计子节点数据", "其它函数") {
            Description = "按照指定的模式统计指定单位的指定级次下的符合指定条件的指定数据";
            appendParameter("Expression", "待统计数据的表达式", ResultTypes.Any);
            appendParameter("Condition", "条件表达式", ResultTypes.Boolean);
            appendParameter("Mode", "统计模式", ResultTypes.String, false, true);
            // The unit code accepts any type because it is passed to GetChildCodes as a plain
            // object key.
            appendParameter("UnitCode", "单位主代码", ResultTypes.Any);
            appendParameter("StatLevel", "子节点统计级次", ResultTypes.Integer);
            appendParameter("UsingDimNames", "要使用的维度的名称", ResultTypes.String, true, true);
            // Allows trailing arguments; every argument from index 5 on is read as a dimension
            // name.
            this.IsInfiniteParameter = true;
        }

        #region - FunctionNodeCreator 成员 -

        /// <summary>
        /// 根据给定的信息，创建定义在这个函数创建器中的节点对象。
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:在将外部参数分配给公共方法中定义的参数之前，验证这些参数")]
        public FunctionNode createFunctionNode(Token token, Function function, NodeList parameters) {
            return new TreeStatNode(token, function, parameters);
        }

        #endregion

        #region - TreeStatNode 类 -

        /// <summary>
        /// 统计子节点的值；对其子节点按照统计模式统计指定数据。
        /// </summary>
        private sealed class TreeStatNode : FunctionNode {

            private readonly StatMode _statMode;
            /// <summary>
            /// Fixed at construction and passed to GetChildCodes on every evaluation.
            /// </summary>
            private readonly int _statLevel;
            private readonly string[] _usingDimNames;
            private readonly int _usingDimCount;
            private string _groupName;

            /// <summary>
            /// 初始化 TreeStatNode 类的新实例。
            /// </summary>
            /// <param name="token">当前的记号对象，其中记录了当前节点的信息。</param>
            /// <param name="function">函数对象。</param>
            /// <param name="parameters">节点的参数列表。</param>
            internal TreeStatNode(Token token, Function function, NodeList parameters)
            : base(token, function) {
                // 统计模式
                Node statModeNode = parameters[2];
                // The mode is evaluated with a null execution context, so it has to be constant.
                if (statModeNode.ContainsDynamicData) {
                    throw new ExpressionException(statModeNode.Token, "统计模式中不应包含动态数据（指标、坐标等）");
                }
                string statMode = statModeNode.GetResult(null).AsString.ToUpper();
                if (!StatMode.TryParse(statMode, out _statMode)) {
                    throw new ExpressionException(statModeNode.Token, "无法识别的统计模式：" + statMode);
                }

                // 统计级次。
                Node statLevelNode = parameters[4];
                // The level is also evaluated with a null execution context, so dynamic data
                // cannot be allowed here.
                if (statLevelNode.ContainsDynamicData) {
                    throw new ExpressionException(statLevelNode.Token, "统计级次中不应包含动态数据（指标、坐标等）");
                }
                int statLevel;
                try {
                    statLevel = statLevelNode.GetResult(null).AsInt;
                }
                catch {
                    // Any failure converting the value to an integer becomes an expression error
                    // that points at the level argument.
                    throw new ExpressionException(statLevelNode.Token, "指定的统计级次参数不能转换为整数");
                }
                // Zero passes this check; only negative levels are rejected.
                if (statLevel < 0) {
                    throw new ExpressionException(statLevelNode.Token, "统计级次不能是负数：" + statLevel);
                }
                _statLevel = statLevel;

                // 评估使用的维度名称。
                int usingDimArgumentCount = parameters.Count - 5;
                var usingDimNames = new string[usingDimArgumentCount];
                int count = 0;
                for (int i = 0; i < usingDimArgumentCount; i++) {
                    Node dimNode = parameters[i + 5];
                    // As in Stat, the first omitted argument ends the dimension list.
                    if (dimNode is VoidNode) {
                        break;
                    }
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
                // Count yields an integer tally; every other mode keeps the expression's type.
                return _statMode == StatMode.Count ? 
                    ResultTypes.Integer : parameters[0].GetResultType();
            }

            [SuppressMessage("Microsoft.Design", "CA1031:不捕获一般异常类型")]
            public override AbstractData GetResult(ExprExecContext exprExecContext) {
                string expr = parameters[0].Token.data;
                string criteria = parameters[1].Token.data;
                // 取出要统计的单位的主键值。
                object unitKeyValue = parameters[3].GetResult(exprExecContext).AsObject;
                // A null unit code is an error here, whereas ISLEAF returns NULL for a null key;
                // an empty string is not checked.
                if (unitKeyValue == null) {
                    // ReSharper disable LocalizableElement
                    throw new Exception("指定的单位代码为空（null）");
                    // ReSharper restore LocalizableElement
                }

                var roleExecContext = (ROLExecContext)exprExecContext.GlobalContext;
                var context = roleExecContext.Context;
                int taskId = roleExecContext.TaskId;
                var definitionsCache = ROLDataUtils.GetDefinitionsCache(context);
                // 获取单位维度名称
                string unitDimName = ROLDataUtils.GetMasterDimName(context, taskId);
                var funcDataCaches = roleExecContext.FuncDataCaches;
                var entityDataManager = funcDataCaches.GetEntityDataManager();

                // 获取单位实体（主实体）
                EntityViewDefine unitEntityViewDefine = ROLDataUtils.GetMasterEntityViewDefine(context, taskId);
                // 获取子实体
                bool success;
                // _statLevel is passed as the depth argument of the child-code lookup.
                var unitChildrenKeyValues = entityDataManager.GetChildCodes(context, unitEntityViewDefine, unitKeyValue, _statLevel, out success);


                var outerMasterKeys = roleExecContext.MasterKeys;
                var currentDimValues = exprExecContext.CurrentDimValues;
                var stater = _statMode.DoVisit(StatMode2StaterVisitor.Instance);
                // Because the keys come from Stat's BuildMasterKeys, the same rules apply: named
                // dimensions must resolve, and with no names only 时期 is included, when it is
                // found.
                return stater.DoStat(definitionsCache,
                                      context, Stat.StatNode.BuildMasterKeys(_usingDimNames, _usingDimCount, currentDimValues, outerMasterKeys),
                                      expr, criteria, unitChildrenKeyValues, unitDimName, GetResultType(), taskId, _groupName);
            }
        }

        #endregion
    }
}
