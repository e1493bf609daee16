/*
 * Wraps the design-time data finder's lookups so that each of the five overridden queries calls
 * the base implementation and turns an ExpressionException into a null result. Other exceptions
 * still propagate, so callers must treat null as a failed lookup.
 */
using CaltaFen.ROL.DataAccess.Impl.DesignTime.Cache;
using com.miletra.expression;
using com.miletra.lists;
using com.miletra.expression.nodes;

namespace CaltaFen.ROL.DataAccess.Impl.DesignTime.FormulaParser
{
    internal class AnalParserDesignDataFinder : DesignParserDataFinder
    {
        /// <summary>
        /// Passes the task id and definitions provider straight to the base finder and keeps no
        /// state of its own.
        /// </summary>
        internal AnalParserDesignDataFinder(int taskId, DesignDefinitionsProvider cache)
            : base(taskId, cache)
        {
        }

        public override DynamicDataNode findItem(int taskTag, string groupName, int rowCoord, int colCoord)
        {
            try
            {
                return base.findItem(taskTag, groupName, rowCoord, colCoord);
            }
            catch (ExpressionException)
            {
                // A coordinate lookup that the base rejects with an ExpressionException yields
                // null instead of an error.
                return null;
            }
        }

        public override DynamicDataNode findItem(int taskTag, string groupName, string itemName, string defaultGroupName)
        {
            try
            {
                return base.findItem(taskTag, groupName, itemName, defaultGroupName);
            }
            catch (ExpressionException)
            {
                return null;
            }
        }

        public override IntList[] findAllColRows(int taskTag, string groupName)
        {
            try
            {
                return base.findAllColRows(taskTag, groupName);
            }
            catch (ExpressionException)
            {
                // Callers get null rather than an exception when the base cannot resolve the
                // group.
                return null;
            }
        }

        public override IntList findMatchCols(int taskTag, string groupName, int rowCoord)
        {
            try
            {
                return base.findMatchCols(taskTag, groupName, rowCoord);
            }
            catch (ExpressionException)
            {
                return null;
            }
        }

        /// <summary>
        /// The same pattern applies to row matches by column: an ExpressionException becomes null.
        /// </summary>
        public override IntList findMatchRows(int taskTag, string groupName, int colCoord)
        {
            try
            {
                return base.findMatchRows(taskTag, groupName, colCoord);
            }
            catch (ExpressionException)
            {
                return null;
            }
        }
    }
}
