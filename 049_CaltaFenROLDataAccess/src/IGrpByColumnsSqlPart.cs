using System.Collections.Generic;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    ///     group by 子句的一部分：单个列、列的列表、汇总组或组合。
    /// </summary>
    public interface IGrpByColumnsSqlPart
    {
        /// <summary>把本部分的 sql 依次交给访问者拼接。</summary>
        void DoVisit(IGrpByColumnsSqlPartVisitor grpByColumnsSqlPartVisitor);

        /// <summary>把本部分涉及的列索引加入集合。</summary>
        void CollectColumns(HashSet<int> collection);
    }
}
