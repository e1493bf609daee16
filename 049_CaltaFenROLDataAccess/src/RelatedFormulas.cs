/*
 * Immutable record of the formula IDs involved in reads and writes, plus whether distributing the
 * write formulas involves an auto-executed formula.
 */
using com.miletra.lists;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>公式读写涉及的公式信息</summary>
    public class RelatedFormulas
    {
        /// <summary>读涉及的公式列表</summary>
        public readonly ReadOnlyList<int> ReadFormulaIds;
        /// <summary>写涉及的公式列表</summary>
        public readonly ReadOnlyList<int> WriteFormulaIds;
        /// <summary>写公式分配过程中是否存在自动执行公式</summary>
        public readonly bool HasAutoExecWrite;

        public RelatedFormulas(ReadOnlyList<int> readFormulas, ReadOnlyList<int> writeFormulas, bool hasAutoExecWrite)
        {
            // Stores the lists as given, without copying them or checking for null.
            ReadFormulaIds = readFormulas;
            WriteFormulaIds = writeFormulas;
            HasAutoExecWrite = hasAutoExecWrite;
        }
    }
}
