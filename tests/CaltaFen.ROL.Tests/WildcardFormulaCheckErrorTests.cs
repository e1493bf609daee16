using System;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.FmlCheck.CheckBusiness;
using CaltaFen.ROL.FmlRun;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Formula checking (part 021): a check error of a formula written with wildcards is shown
    /// with the formula as it was run for the erring cell, the row and column of the wildcard
    /// value put in place of each '*', and a reference that names only a row given the column.
    /// </summary>
    public class WildcardFormulaCheckErrorTests
    {
        [Fact]
        public void CheckErrorShowsTheWildcardFormulaForTheErringCell()
        {
            string shown = CheckErrorProcessBase.GetFmlReplaceByWild("[*,B]+[A,*]=[C]", "3,2");

            Assert.Equal("[3,B]+[A,2]=[C,2]", shown);
        }

        [Fact]
        public void CheckErrorShowsAShortWildcardFormulaWithTwoDigitRowAndColumn()
        {
            Assert.Equal("[12,34]", CheckErrorProcessBase.GetFmlReplaceByWild("[*]", "12,34"));
        }

        [Fact]
        public void FormulaWithoutWildcardPositionIsShownAsWritten()
        {
            Assert.Equal("[A,*]>0", CheckErrorProcessBase.GetFmlReplaceByWild("[A,*]>0", "0,0"));
            Assert.Equal("[A,*]>0", CheckErrorProcessBase.GetFmlReplaceByWild("[A,*]>0", null));
        }

        /// <summary>
        /// The count of units in a check's results is a bare COUNT: an ORDER BY on a column beside
        /// it is refused by Oracle and by MySQL's strict grouping.
        /// </summary>
        [Fact]
        public void CheckUnitCountQueryHasNoOrderBy()
        {
            foreach (DatabaseType type in new[] { DatabaseType.Oracle, DatabaseType.MySql })
            {
                string sql = new EntityErrorDetailQueryCondition(type, Guid.NewGuid(), new[] { "U1" }, -1, -1, true, true, true, false)
                    .GetQueryTotalEntityCountSql();
                Assert.DoesNotContain("order by", sql, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
