/*
 * Runs the same lookups as the base parser data finder, but an ExpressionException thrown by any
 * overridden lookup becomes a null result instead of propagating. Other exception types still pass
 * through unchanged, so callers must handle null as well as any remaining exceptions.
 */
using com.miletra.expression;
using com.miletra.expression.nodes;
using com.miletra.lists;

namespace CaltaFen.ROL.DataAccess.Impl.Definitions
{
    public class AnalParserDataFinder : ParserDataFinder
    {
        /// <summary>
        /// Passes the cache and task id straight to the base finder and keeps no state of its own.
        /// </summary>
        public AnalParserDataFinder(DefinitionsCache cache, int taskId) : base(cache, taskId)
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
                // Only ExpressionException is caught here, and it becomes a null node.
                return null;
            }
        }

        public override DynamicDataNode findItem(int taskTag, string groupName, string itemName,
            string defaultGroupName)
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
                // On failure this returns null, not an empty array, so callers must check it
                // before indexing.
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
                // Gives the same null conversion for the list of matching columns.
                return null;
            }
        }

        public override IntList findMatchRows(int taskTag, string groupName, int colCoord)
        {
            try
            {
                return base.findMatchRows(taskTag, groupName, colCoord);
            }
            catch (ExpressionException)
            {
                // Gives the same null conversion for the list of matching rows.
                return null;
            }
        }
    }
}
