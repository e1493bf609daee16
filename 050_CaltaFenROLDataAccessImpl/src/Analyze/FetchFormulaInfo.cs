/*
 * Holds a fetch expression with its X and Y position, plus an optional if-condition that is set
 * only through SetIfCondition.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Analyze
{
    using com.miletra.expression.executors;
    using com.miletra.expression.nodes;

    internal class FetchFormulaInfo
    {
        internal FetchFormulaInfo(Expression fetchExpression, int posX, int posY)
        {
            FetchExpression = fetchExpression;
            PosX = posX;
            PosY = posY;
        }

        internal Expression FetchExpression { get; private set; }

        internal EvalItem IfConditionEvalItem { get; private set; }

        internal RegionExecutor IfConditionExecutor { get; private set; }

        internal bool IfConditionIsFloat { get; private set; }

        internal int PosX { get; private set; }

        internal int PosY { get; private set; }

        /// <summary>
        /// Replaces the condition. A null eval item leaves IfConditionIsFloat false whatever was
        /// passed. The executor is stored regardless, since ClearIfCondition never resets it.
        /// </summary>
        internal void SetIfCondition(EvalItem ifConditionEvalItem, bool ifConditionIsFloat, RegionExecutor ifConditionExecutor)
        {
            ClearIfCondition();
            IfConditionEvalItem = ifConditionEvalItem;
            IfConditionIsFloat = ifConditionIsFloat;
            IfConditionExecutor = ifConditionExecutor;
            CheckClearIfCondition();
        }

        private void CheckClearIfCondition()
        {
            if (IfConditionEvalItem == null)
            {
                ClearIfCondition();
            }
        }

        private void ClearIfCondition()
        {
            IfConditionEvalItem = null;
            IfConditionIsFloat = false;
        }
    }
}
