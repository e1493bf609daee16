/*
 * Builds the SQL used to check gathered data: for each split of the gather table, its own values
 * are joined to the grouped values of its children, and only rows where a gather field differs are
 * kept. The resulting statement is a format template, expanded once for each tree level from
 * MaxLevel down to 1. Fixed and float-calc tables reuse the classify builder, and the list and
 * level variants produce no check statements.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;


namespace CaltaFen.ROL.Gather
{
    /// <summary>
    /// 核对时的SQL语句构造
    /// </summary>
    class CheckSqlGenerater : SqlGeneraterBase, ISqlGenerater
    {
        /// <summary>
        /// Prefix for columns taken from the tt sub-query (BuildSelSqlForSelf); PreStrOfChildValue
        /// prefixes columns from the st sub-query (BuildGroupSqlForChildren).
        /// </summary>
        public const string PreStrOfPValue = "P_";
        public const string PreStrOfChildValue = "C_";

        /// <summary>
        /// Fixed tables are checked in exactly the same way as float classify tables.
        /// </summary>
        public string[] BuildFixTableSql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            return BuildFloatClassifySql(gtTable, assTable, periodsValue);
        }

        #region 浮动分类
        public string[] BuildFloatClassifySql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            List<String> resultList = new List<string>();

            StringBuilder sb = new StringBuilder();
            string commonSql = null;

            // Produces one group of statements per split table, and sb is cleared at the start of
            // each pass.
            foreach(var t in SplitGatherTable(gtTable))
            {
                sb.Length = 0;
                sb.Append(" select ");
                
                // The full outer join may leave either side null, so key columns take whichever
                // side exists.
                sb.AppendFormat(" NVL(tt.{0}, st.{0}) as {0},", t.BizField.FieldName);
                if (t.PeriodField != null)
                {
                    sb.AppendFormat(" NVL(tt.{0}, st.{0}) as {0},", t.PeriodField.FieldName);
                }
                if (t.ClassifyFields != null)
                {
                    foreach (FieldDefine fd in t.ClassifyFields)
                    {
                        sb.AppendFormat(" NVL(tt.{0}, st.{0}) as {0},", fd.FieldName);
                    }
                }

                foreach (FieldDefine fd in t.GatherFields)
                {
                    // A missing side counts as 0, so a value present on only one side is compared
                    // against zero. Example: for field X this emits P_X from tt and C_X from st.
                    sb.AppendFormat(" NVL(tt.{0}, 0) as {1}{0}, NVL(st.{0}, 0) as {2}{0},", fd.FieldName, PreStrOfPValue, PreStrOfChildValue);
                }

                // Drops the trailing comma left by the last column.
                sb.Length -= 1;

                sb.Append(" from ");
                sb.Append("(");
                // Both sub-queries are built with SqlType.st_Check and the same two false flags,
                // and they are joined on the business key, the period and every classify field.
                sb.AppendFormat(
                    "({0}) tt full outer join ({1}) st ",
                    BuildSelSqlForSelf(t, assTable, periodsValue, SqlType.st_Check, false, false),
                    BuildGroupSqlForChildren(t, assTable, periodsValue, SqlType.st_Check, false, false));
                sb.AppendFormat(" on tt.{0} = st.{0} ", t.BizField.FieldName);
                
                if (t.PeriodField != null)
                {
                    sb.AppendFormat(" and tt.{0} = st.{0} ", t.PeriodField.FieldName);
                }
                if (t.ClassifyFields != null)
                {
                    foreach (FieldDefine fd in t.ClassifyFields)
                    {
                        sb.AppendFormat(" and tt.{0} = st.{0} ", fd.FieldName);
                    }
                }
                sb.Append(")");

                //where
                sb.Append(" where ");
                // Keeps a row when any gather field differs between the two sides; each term ends
                // in "or ".
                foreach (FieldDefine fd in t.GatherFields)
                {
                    sb.AppendFormat(" NVL(tt.{0}, 0) <> NVL(st.{0}, 0) or ", fd.FieldName);
                }
                // Removes the final "or " (three characters), leaving a single space before the
                // end.
                sb.Length -= 3;

                commonSql = sb.ToString();

                // The select list is already formatted, so the level number fills format
                // placeholders carried in the sub-query text. Example: MaxLevel 3 gives statements
                // for levels 3, 2 and 1, in that order.
                for (int i = assTable.MaxLevel; i >= 1; i--)
                {
                    resultList.Add(string.Format(commonSql, i));
                }
            }
            return resultList.ToArray();
        }
        #endregion

        #region 浮动计算
        public string[] BuildFloatCalcSql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            return BuildFloatClassifySql(gtTable, assTable, periodsValue);
        }
        #endregion

        /// <summary>
        /// List and level-based float tables return an empty array, so no check runs for them.
        /// </summary>
        public string[] BuildFloatListSql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            return new string[0];
        }
        public string[] BuildFloatLevelClassifySql(GatherTableInfo gtTable,GatherAssistantTable assTable, string periodsValue)
        {
            return new string[0];
        }
        public string[] BuildFloatLevelListSql(GatherTableInfo gtTable,GatherAssistantTable assTable, string periodsValue)
        {
            return new string[0];
        }
    }
}
