/*
 * Prepares the condition of an if-then-else node inside an analysis function so it can filter
 * statistic items. SetCondition compiles the condition, and its negation for the else branch, into
 * region executors on the shared network, keeping the last eval item of each as the value to test.
 * PositionConditon then selects the then pair or the else pair as current. AppandToStatItem
 * attaches the selected item either to one stat item, when the condition spans region dimensions,
 * or to all stat items of the function. Call SetCondition, then PositionConditon, before
 * AppandToStatItem.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze
{
using com.miletra.expression.common;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.query;
using com.miletra.expression.token;
using com.miletra.expression.operators;

    /// <summary>
    /// if-then-else公式的处理
    /// </summary>
    /// <remarks>
    ///  FC_VALUE('20110202',if(s==10 then BASEDATA(),DATAENTRY()), FC_SUM(if(p=='10' then s else m)))
    /// </remarks>
    class IfCondition
    {
        /// <summary>
        /// Executor and result item for the then branch. They stay null when the then node is
        /// static data.
        /// </summary>
        private RegionExecutor _ifExecutor;
        /// <summary>
        /// Executor and result item for the negated condition used by the else branch. They stay
        /// null when the else node is static data.
        /// </summary>
        private RegionExecutor _ifNotExecutor;
        private EvalItem _ifEvalItem;
        private EvalItem _ifNotEvalItem;

        /// <summary>
        /// 当前执行器
        /// </summary>
        public RegionExecutor CurrentExecutor { get; private set; }

        /// <summary>
        /// 当前执行项
        /// </summary>
        public EvalItem CurrentEvalItem { get; private set; }

        /// <summary>
        /// 当前条件是否浮动的
        /// </summary>
        public bool CurrentConditionIsFloat { get; private set; }




        /// <summary>
        /// Condition是否是变量，默认值
        /// </summary>
        internal bool IfConditionIsVariable{get;private set;}

        /// <summary>
        /// Resets both branches and the current selection so nothing from a previous if node
        /// survives into SetCondition.
        /// </summary>
        private void ClearCondition()
        {
            _ifExecutor = null;
            _ifNotExecutor = null;
            _ifEvalItem = null;
            _ifNotEvalItem = null;

            CurrentExecutor = null;
            CurrentEvalItem = null;
            CurrentConditionIsFloat = false;

        }

        internal void SetCondition(IfThenElseNode ifThenElaseNode, ExprExecNetwork network, QueryAllocator allocator)
        {
            Node ifCondition = ifThenElaseNode.IfNode;
            Node thenNode = ifThenElaseNode.ThenNode;
            Node elseNode = ifThenElaseNode.ElseNode;

            this.ClearCondition();

            // A static-data branch needs no condition, so no executor is built for it.
            if (!(thenNode is StaticDataNode))
            {
                Expression condition = new Expression(ifCondition);
                condition.AllocAllQueryFields(allocator);
                _ifExecutor = network.ArrangeEvalExpressionForRegion(condition);
                // The last evaluator arranged for the expression holds the value of the whole
                // condition.
                _ifEvalItem = _ifExecutor.EvalExecutor[_ifExecutor.EvalExecutor.Count - 1];
            }

            if (!(elseNode is StaticDataNode))
            {
                // The else branch runs on the negated condition: a Not operator whose real operand
                // is the original condition, with VoidNode filling the second slot.
                OperatorNode notNode = new OperatorNode(new Token(@"!", 0), new Not());
                notNode.setOperand(ifCondition, VoidNode.VOID);
                Expression ConditionNot = new Expression(notNode);
                ConditionNot.AllocAllQueryFields(allocator);
                _ifNotExecutor = network.ArrangeEvalExpressionForRegion(ConditionNot);
                _ifNotEvalItem = _ifNotExecutor.EvalExecutor[_ifNotExecutor.EvalExecutor.Count - 1];
            }
        }

        /// <summary>
        /// 将当前的
        /// </summary>
        /// <param name="analNode"></param>
        public void AppandToStatItem(AnalFunctionNode analNode, StatItem statItem, List<RegionExecutor> fixConditionRegions)
        {
            if (CurrentExecutor != null)
            {
                // A condition with region dimensions varies per region, so it is bound only to the
                // stat item being built.
                if (CurrentConditionIsFloat)
                {
                    statItem.AppendCondition(CurrentEvalItem);
                }
                else
                {
                    // A fixed condition applies to every stat item of the function, and its
                    // executor is also added to fixConditionRegions.
                    for (int i = 0, len = analNode.StatItems.Count; i < len; i++)
                    {
                        analNode.StatItems[i].AppendCondition(CurrentEvalItem);
                    }

                    if (fixConditionRegions == null)
                    {
                        fixConditionRegions = new List<RegionExecutor>();
                    }
                    fixConditionRegions.Add(CurrentExecutor);
                }
            }
        }

        public void PositionConditon(bool isForThen)
        {
            this.CurrentExecutor = isForThen ? _ifExecutor : _ifNotExecutor;
            this.CurrentEvalItem = isForThen ? _ifEvalItem : _ifNotEvalItem;

            if (CurrentExecutor != null)
            {
                // A condition counts as floating when its executor has any region dimension. With
                // no executor the flag keeps its old value, which AppandToStatItem then ignores.
                this.CurrentConditionIsFloat = CurrentExecutor.RegionDimensions.Count > 0;
            }
        }
    }
}
