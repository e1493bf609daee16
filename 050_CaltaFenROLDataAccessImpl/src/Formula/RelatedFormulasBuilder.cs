/*
 * Collects, during relation building, the IDs of formulas that read and write one field, plus an
 * auto-execute flag. BuildRelatedFormula fills these fields directly, and GetRelatedFormulas then
 * freezes them.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.DataAccess.Impl.Formula
{
    /// <summary>
    /// 取数公式关系缓存
    /// 有任务加载过程中需要被填充，不应为外部所见
    /// </summary>
    internal class RelatedFormulasBuilder
    {
        internal List<int> _readFormulas = new List<int>();
        internal List<int> _writeFormulas = new List<int>();
        internal bool _hasAutoExecWrite;

        /// <summary>
        /// Called once per field after all formulas are listed. It de-duplicates both lists and
        /// processes the read list against the write list before wrapping both as read-only.
        /// </summary>
        internal RelatedFormulas GetRelatedFormulas()
        {
            com.miletra.lists.ReadOnlyList<int>.RemoveDuplicated(_readFormulas);
            com.miletra.lists.ReadOnlyList<int>.RemoveDuplicated(_writeFormulas);
            com.miletra.lists.ReadOnlyList<int>.ListExceptWith(_readFormulas, _writeFormulas);
            return new RelatedFormulas(
                new com.miletra.lists.ReadOnlyList<int>(_readFormulas),
                new com.miletra.lists.ReadOnlyList<int>(_writeFormulas),
                _hasAutoExecWrite
                );
        }
    }
}
