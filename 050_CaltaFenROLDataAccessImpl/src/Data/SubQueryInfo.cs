/*
 * Per-subquery build state: two SQL buffers, temp-table and sum-merge flags, translation target
 * and rank-by text; neither buffer is created here.
 */
using System.Text;
using com.miletra.expression.query;

namespace CaltaFen.ROL.DataAccess.Impl.Data
{
    public class SubQueryInfo
    {
        public StringBuilder SqlBuffer;
        public StringBuilder SqlLoopDimensions;
        public bool UseTempTable;
        public bool IsSumMerge;
        public QueryField TranslateField;
        public string TranslateDimension;
        public string RankByFields;
    }
}
