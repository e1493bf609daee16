/*
 * Wraps a fixed list of enum code strings as an expression node that gives the list to its
 * consumer through IExternalListProvider. The node itself cannot be evaluated or turned into SQL:
 * GetResult always throws, and canConvertToSQL always returns false.
 */
using System.Collections.Generic;
using com.miletra.expression.nodes;
using com.miletra.expression.token;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.DataAccess.Impl.Definitions
{
    public class EnumCodeListNode : com.miletra.expression.nodes.Node, IExternalListProvider
    {
        /// <summary>
        /// Held as passed in. GetSortedList returns this same list, so the order the caller gave is
        /// the order consumers see.
        /// </summary>
        private readonly List<string> _enumCodes;
        public EnumCodeListNode(Token token, List<string> enumCodes)
            : base(token)
        {
            _enumCodes = enumCodes;
        }
        public override int GetResultType()
        {
            return 2;
        }
        public override AbstractData GetResult(ExprExecContext context)
        {
            throw new ExtensionException("EnumCodeListNode节点不能执行");
        }
        public override bool canConvertToSQL(int databaseType)
        {
            return false;
        }
        public List<string> GetSortedList()
        {
            return _enumCodes;
        }
    }
}
