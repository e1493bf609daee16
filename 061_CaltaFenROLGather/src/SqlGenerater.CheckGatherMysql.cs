/*
 * Builds MySQL check queries that compare, for each key of a gather table, the values stored on
 * the parent's own row with the totals grouped from its children. BuildFloatClassifySql does the
 * work for the fixed, classify and calc kinds, and the list and level kinds return no statements.
 * For each part returned by SplitGatherTable it builds one template, then formats that template
 * once per level, from the assistant table's MaxLevel down to 1.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Gather;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.Nep.Extensions;


namespace CaltaFen.ROL.Gather
{
    internal class CheckSqlGeneraterMysql : SqlGeneraterBaseMysql, ISqlGenerater
    {

        /// <summary>
        /// Prefix for the alias of each parent-side value column, so a gather field x comes back as
        /// P_x next to its child-side total C_x.
        /// </summary>
        public const string PreStrOfPValue = "P_";
        public const string PreStrOfChildValue = "C_";

        public string[] BuildFixTableSql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            return BuildFloatClassifySql(gtTable, assTable, periodsValue);
        }

        public string[] BuildFloatClassifySql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            List<string> ret = new List<string>();

            StringBuilder sb = new StringBuilder();

            List<GatherTableInfo> gtList = this.SplitGatherTable(gtTable);
            foreach (GatherTableInfo gt in gtList)
            {
                // The builder is reused for each split part, so it is emptied before each template
                // is built.
                sb.Length = 0;
                sb.Append(" select distinct ");
                // Key columns come from tt first, then from st1, then from st2, so every row of
                // the union gets its key values.
                sb.AppendFormat(" IFNULL(IFNULL(tt.{0}, st1.{0}), st2.{0}) as {0},", gt.BizField.FieldName);

                if(gt.PeriodField != null)
                {
                    sb.AppendFormat(" IFNULL(IFNULL(tt.{0}, st1.{0}), st2.{0}) as {0},", gt.PeriodField.FieldName);
                }

                if (gt.ClassifyFields != null)
                {
                    foreach (FieldDefine f in gt.ClassifyFields)
                    {
                        sb.AppendFormat(" IFNULL(IFNULL(tt.{0}, st1.{0}), st2.{0}) as {0},", f.FieldName);
                    }
                }

                foreach (FieldDefine f in gt.GatherFields)
                {
                    // A missing side counts as zero, so a key with children but no own row reports
                    // P_x = 0 and the children's total as C_x.
                    sb.AppendFormat(" IFNULL(st1.{0}, 0) as {1}{0},", f.FieldName, PreStrOfPValue);
                    sb.AppendFormat(" IFNULL(st2.{0}, 0) as {1}{0},", f.FieldName, PreStrOfChildValue);
                }
                // Drops the comma left by the last select column.
                sb.Length--;

                sb.Append(" from ");

                string selForSrc = this.BuildSelSqlForSelf(
                    gt, assTable, periodsValue, SqlType.st_Check, false, false);
                string selForTarget = this.BuildGroupSqlForChildren(
                    gt, assTable, periodsValue, SqlType.st_Check, false);
                // The union gives tt every key found among the parent's own rows or the grouped
                // child rows. st1 joins the own values back and st2 the child totals, both as left
                // joins, so a key that is present on only one side still shows up.
                sb.AppendFormat("({0} union {1}) tt left join ({0}) st1 ", selForSrc, selForTarget);

                sb.AppendFormat(" on tt.{0} = st1.{0} ", gt.BizField.FieldName);
                if(gt.PeriodField != null)
                {
                    sb.AppendFormat(" and tt.{0} = st1.{0} ", gt.PeriodField.FieldName);
                }
                if(gt.ClassifyFields != null)
                {
                    foreach (FieldDefine f in gt.ClassifyFields)
                    {
                        sb.AppendFormat(" and tt.{0} = st1.{0} ", f.FieldName);
                    }
                }

                sb.AppendFormat(" left join ({0}) st2 ", selForTarget);
                sb.AppendFormat(" on tt.{0} = st2.{0} ", gt.BizField.FieldName);
                if (gt.PeriodField != null)
                {
                    sb.AppendFormat(" and tt.{0} = st2.{0} ", gt.PeriodField.FieldName);
                }
                if (gt.ClassifyFields != null)
                {
                    foreach (FieldDefine f in gt.ClassifyFields)
                    {
                        sb.AppendFormat(" and tt.{0} = st2.{0} ", f.FieldName);
                    }
                }


                sb.Append(" where ");
                foreach(FieldDefine f in gt.GatherFields)
                {
                    // A row is kept when any gather field differs. For example, own x = 100
                    // against children x = 90 is returned, while a key whose fields all match on
                    // both sides is filtered out.
                    sb.AppendFormat(" IFNULL(st1.{0}, 0) <> IFNULL(st2.{0}, 0) or ", f.FieldName);
                }
                // Removes the trailing "or " of the last condition.
                sb.Length -= 3;

                string selTemp = sb.ToString();

                // string.Format puts the level into each {0} of the template, giving one statement
                // per level, from MaxLevel down to 1.
                for (int level = assTable.MaxLevel; level >= 1; level--)
                {
                    ret.Add(string.Format(selTemp, level));
                }
            }

            return ret.ToArray();
        }

        public string[] BuildFloatCalcSql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            return BuildFloatClassifySql(gtTable, assTable, periodsValue);
        }

        /// <summary>
        /// The list and level kinds produce no check statements, so callers get an empty array for
        /// them.
        /// </summary>
        public string[] BuildFloatListSql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            return new string[0];
        }

        public string[] BuildFloatLevelClassifySql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            return new string[0];
        }

        public string[] BuildFloatLevelListSql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            return new string[0];
        }
    }
}
