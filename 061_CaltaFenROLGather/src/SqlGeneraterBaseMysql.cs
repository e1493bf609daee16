/*
 * Builds MySQL statement text that rolls child rows up into parent rows along a hierarchy kept in
 * an assistant table, where each node links an id to a parent id and a level. The select builders
 * join the source table to the assistant table, rename the parent id to the business key, and then
 * either aggregate or copy the gather fields per period and classify fields. The clear builders
 * produce update, delete and insert statements that null, drop or create parent rows in the target
 * table. Most statements keep a literal {0} for the hierarchy level: the clear builders fill it
 * here by looping from MaxLevel down to 1, and the select builders return it unfilled.
 * SplitGatherTable cuts a table's gather fields into batches, and the static GetFieldValueSqlStr
 * overloads render value lists as SQL literals.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Gather
{
    /// <summary>
    /// Column and table names from GatherTableInfo and GatherAssistantTable are pasted into the SQL
    /// text as they stand. Filter strings are themselves format strings whose {0} takes the source
    /// alias.
    /// </summary>
    class SqlGeneraterBaseMysql
    {
        /// <summary>
        /// Batch size for SplitGatherTable. It must be positive, because it divides the field count
        /// there and a zero throws DivideByZeroException.
        /// </summary>
        public int MaxsFieldSupport { get; set; }
        /// <summary>
        /// Returns a select for one level, left as {0}, that maps every source row to the parent id
        /// of its assistant-table node. Unless listGather is set, it groups by that parent id plus
        /// the period and classify fields, so each parent gets one aggregated row. With listGather
        /// the rows stay ungrouped but ordered. When enableOrderField is set and an order field
        /// exists, the whole query is wrapped to add a sequence value to each row.
        /// </summary>
        protected string BuildGroupSqlForChildren(
            GatherTableInfo gtTable, GatherAssistantTable assTable,
            string periodValues, SqlType sqlType, bool enableOrderField, bool listGather = false)
        {
            StringBuilder sbBuilder = new StringBuilder();
            sbBuilder.Append(" select ");
            // The parent id is renamed to the business key, so output rows have the shape of the
            // parent's own rows.
            sbBuilder.AppendFormat(" c2.{0} as {1},", assTable.FieldPid, gtTable.BizField.FieldName);

            if (gtTable.PeriodField != null)
                sbBuilder.AppendFormat(" c1.{0},", gtTable.PeriodField.FieldName);
            if (gtTable.ClassifyFields != null)
                foreach (var item in gtTable.ClassifyFields)
                    sbBuilder.AppendFormat(" c1.{0},", item.FieldName);

            // isSum is the inverse of listGather. Grouped output uses aggregate expressions from
            // GetSumFieldStr. List output uses the row-level form, where the node's sign column
            // c2.FieldIsMinus multiplies numeric fields when assTable.IsMinus is set.
            sbBuilder.Append(GetFieldsConnectStr(gtTable.GatherFields, "c1", !listGather, assTable.IsMinus, "c2." + assTable.FieldIsMinus));

            sbBuilder.Append(" from ");
            // This is a left join, but the where clause tests a c2 column, and the null from an
            // unmatched row never passes that test. So only source rows with a node at the
            // requested level survive.
            sbBuilder.AppendFormat(" {0} c1 left join {1} c2 ", gtTable.SrcTableName, assTable.Table);
            sbBuilder.AppendFormat(" on c1.{0} = c2.{1} ", gtTable.BizField.FieldName, assTable.FieldId);
            sbBuilder.Append(" where ");
            // "{0}" is passed as an argument, so the output keeps a literal {0} for the level
            // instead of consuming it here.
            sbBuilder.AppendFormat(" c2.{0} = {1} ", assTable.FieldLevel, "{0}");
            if (gtTable.PeriodField != null)
                sbBuilder.AppendFormat(" and c1.{0} in ({1}) ", gtTable.PeriodField.FieldName, periodValues);

            if (null != gtTable.Filters && gtTable.Filters.Count > 0)
            {
                foreach (var item in gtTable.Filters)
                {
                    // Each filter is a format string whose {0} becomes the alias c1; for example
                    // "{0}.X = 1" turns into "c1.X = 1".
                    sbBuilder.Append(" and ").AppendFormat(item, "c1");
                }
            }

            if (gtTable.FilterHBRec)
            {
                // The subquery finds CCCT_SRCGUID values that occur on more than one source row
                // whose node sits at the same level and whose CCSS_ID matches a CFS_CTTSUBITEMS
                // row with CCSS_CLDED = 1. Its own level test also carries the {0} placeholder, so
                // one later format fills both.
                string strHB = string.Format("select h1.CCCT_SRCGUID, count(1) from {0} h1 where exists (select 1 from {1} h2 where h2.{2} = h1.{3} and h2.{4} = {5}) and exists (select 1 from CFS_CTTSUBITEMS h3 where h3.CCSS_ID = h1.CCSS_ID and h3.CCSS_CLDED = 1)  group by CCCT_SRCGUID having count(1) > 1",
                    gtTable.SrcTableName, assTable.Table, assTable.FieldId, gtTable.BizField.FieldName, assTable.FieldLevel, "{0}");

                // Source rows whose CCCT_SRCGUID falls in that set are left out of the gather
                // entirely.
                sbBuilder.Append(" and not exists (select CCCT_SRCGUID from (" + strHB + ") hb1 where hb1.CCCT_SRCGUID = c1.CCCT_SRCGUID )");
            }

            if (!listGather)
            {
                sbBuilder.Append(" group by ");
                sbBuilder.AppendFormat(" c2.{0},", assTable.FieldPid);

                if (gtTable.PeriodField != null)
                    sbBuilder.AppendFormat(" c1.{0},", gtTable.PeriodField.FieldName);
                if (gtTable.ClassifyFields != null)
                    foreach (var item in gtTable.ClassifyFields)
                        sbBuilder.AppendFormat(" c1.{0},", item.FieldName);

                // Each grouped column was appended with a trailing comma, and dropping the last
                // character removes the final one.
                sbBuilder.Length -= 1;
            }
            else
            {
                // List output is ordered by the node's order column, then the business key, then
                // the order field when present, which keeps the rows of each node together.
                sbBuilder.Append(" order by c2.").Append(assTable.FieldOrder);
                sbBuilder.Append(" , c1.").Append(gtTable.BizField.FieldName);
                if (gtTable.OrderField != null)
                    sbBuilder.Append(", c1.").Append(gtTable.OrderField.FieldName);
            }


            // The finished text becomes a derived table st, so that a sequence value can be
            // attached to each result row. The outer select repeats the columns by name without
            // aggregating them.
            if (enableOrderField && gtTable.OrderField != null)
            {
                string strColString = sbBuilder.ToString();
                sbBuilder.Length = 0;
                sbBuilder.Append(" select ");
                sbBuilder.Append(" st.").Append(gtTable.BizField.FieldName).Append(",");
                if (gtTable.PeriodField != null)
                    sbBuilder.Append(" st.").Append(gtTable.PeriodField.FieldName).Append(",");
                // The order field's value comes from GatherParamsGetter.GetMysqlSeqNext for the
                // target table and is evaluated once per outer row.
                sbBuilder.AppendFormat("{0} as {1},", GatherParamsGetter.GetMysqlSeqNext(gtTable.Table), gtTable.OrderField.FieldName);
                if (gtTable.ClassifyFields != null)
                {
                    foreach (var item in gtTable.ClassifyFields)
                    {
                        sbBuilder.Append(" st.").Append(item.FieldName).Append(",");
                    }
                }
                sbBuilder.Append(GetFieldsConnectStr(gtTable.GatherFields, "st", false, false, null));
                sbBuilder.Append(" from ");
                sbBuilder.Append("(").Append(strColString).Append(") st");
            }
            return sbBuilder.ToString();
        }

        /// <summary>
        /// Builds only a " where exists (...)" clause, not a full statement. The inner query
        /// produces the same parent-id, period and classify key rows as BuildGroupSqlForChildren,
        /// but without gather fields. The clause matches them against an outer table that must be
        /// aliased tt, and it leaves the level {0} unfilled.
        /// </summary>
        protected string BuildGroupSqlForChildrenWhereExists(
            GatherTableInfo gtTable, GatherAssistantTable assTable,
            string periodValues, SqlType sqlType, bool enableOrderField, bool listGather, string tablePre)
        {
            StringBuilder sbBuilder = new StringBuilder();
            sbBuilder.Append(" where exists ( select 1 from (");
            sbBuilder.Append(" select ");
            sbBuilder.AppendFormat(" c2.{0} as {1},", assTable.FieldPid, gtTable.BizField.FieldName);

            if (gtTable.PeriodField != null)
                sbBuilder.AppendFormat(" c1.{0},", gtTable.PeriodField.FieldName);
            if (gtTable.ClassifyFields != null)
                foreach (var item in gtTable.ClassifyFields)
                    sbBuilder.AppendFormat(" c1.{0},", item.FieldName);
            // Only key columns are selected here, so the trailing comma is trimmed at once instead
            // of being followed by gather fields.
            sbBuilder.Length -= 1;

            sbBuilder.Append(" from ");
            sbBuilder.AppendFormat(" {0} c1 left join {1} c2 ", gtTable.SrcTableName, assTable.Table);
            sbBuilder.AppendFormat(" on c1.{0} = c2.{1} ", gtTable.BizField.FieldName, assTable.FieldId);
            sbBuilder.Append(" where ");
            sbBuilder.AppendFormat(" c2.{0} = {1} ", assTable.FieldLevel, "{0}");
            if (gtTable.PeriodField != null)
                sbBuilder.AppendFormat(" and c1.{0} in ({1}) ", gtTable.PeriodField.FieldName, periodValues);

            if (null != gtTable.Filters && gtTable.Filters.Count > 0)
            {
                foreach (var item in gtTable.Filters)
                {
                    sbBuilder.Append(" and ").AppendFormat(item, "c1");
                }
            }

            // Applies the same duplicate CCCT_SRCGUID exclusion as the grouped select, with its
            // own {0} level placeholder.
            if (gtTable.FilterHBRec)
            {
                string strHB = string.Format("select h1.CCCT_SRCGUID, count(1) from {0} h1 where exists (select 1 from {1} h2 where h2.{2} = h1.{3} and h2.{4} = {5}) and exists (select 1 from CFS_CTTSUBITEMS h3 where h3.CCSS_ID = h1.CCSS_ID and h3.CCSS_CLDED = 1)  group by CCCT_SRCGUID having count(1) > 1",
                    gtTable.SrcTableName, assTable.Table, assTable.FieldId, gtTable.BizField.FieldName, assTable.FieldLevel, "{0}");

                sbBuilder.Append(" and not exists (select CCCT_SRCGUID from (" + strHB + ") hb1 where hb1.CCCT_SRCGUID = c1.CCCT_SRCGUID )");
            }

            // Grouping does not change which outer rows pass, because exists needs only one
            // matching key row. listGather only decides whether duplicate keys are collapsed
            // first.
            if (!listGather)
            {
                sbBuilder.Append(" group by ");
                sbBuilder.AppendFormat(" c2.{0},", assTable.FieldPid);

                if (gtTable.PeriodField != null)
                    sbBuilder.AppendFormat(" c1.{0},", gtTable.PeriodField.FieldName);
                if (gtTable.ClassifyFields != null)
                    foreach (var item in gtTable.ClassifyFields)
                        sbBuilder.AppendFormat(" c1.{0},", item.FieldName);

                sbBuilder.Length -= 1;
            }
            // Closes the derived table st. Each key column of st is compared with the same-named
            // column of tt, so an outer row passes only when its business key, its period and
            // every classify field all match some key row.
            sbBuilder.Append(") st ");
            sbBuilder.AppendFormat(" where st.{0} = tt.{0} ", gtTable.BizField.FieldName);
            if (gtTable.PeriodField != null)
                sbBuilder.AppendFormat(" and st.{0} = tt.{0} ", gtTable.PeriodField.FieldName);
            if (gtTable.ClassifyFields != null)
                foreach (var item in gtTable.ClassifyFields)
                    sbBuilder.AppendFormat(" and st.{0} = tt.{0}", item.FieldName);
            sbBuilder.Append(")");
            return sbBuilder.ToString();
        }

        /// <summary>
        /// Returns a select that copies, without aggregation, the source rows whose business key is
        /// itself the parent id of some node at level {0}. This lets a parent's own values be read
        /// alongside its children's totals.
        /// </summary>
        protected string BuildSelSqlForSelf(
            GatherTableInfo gtTable, GatherAssistantTable assTable,
            string periodValues, SqlType sqlType, bool enableOrderField, bool minusValue)
        {
            StringBuilder sbBuilder = new StringBuilder();
            sbBuilder.Append(" select ");
            sbBuilder.AppendFormat(" c4.{0} as {1},", assTable.FieldPid, gtTable.BizField.FieldName);

            if (gtTable.PeriodField != null)
                sbBuilder.AppendFormat(" c1.{0},", gtTable.PeriodField.FieldName);
            if (enableOrderField && gtTable.OrderField != null)
                sbBuilder.AppendFormat(" {0} as {1},", GatherParamsGetter.GetMysqlSeqNext(gtTable.Table), gtTable.OrderField.FieldName);
            if (gtTable.ClassifyFields != null)
                foreach (var item in gtTable.ClassifyFields)
                    sbBuilder.AppendFormat(" c1.{0},", item.FieldName);

            sbBuilder.Append(GetFieldsConnectStr(gtTable.GatherFields, "c1", false, false, null));

            sbBuilder.Append(" from ");
            sbBuilder.AppendFormat(" {0} c1 ", gtTable.SrcTableName);

            // Takes the distinct parent ids at the level. The distinct keeps the left join from
            // repeating a source row once for each child node.
            string sbPTableSql = string.Format("select distinct {0} from {1} where {2} = {3}", assTable.FieldPid, assTable.Table, assTable.FieldLevel, "{0}");
            // When a row matches, c4.FieldPid equals c1's business key, so selecting it as the key
            // yields the row's own key. The exists test below drops rows that have no match.
            sbBuilder.AppendFormat(" left join ({0}) c4 on c1.{1} = c4.{2}", sbPTableSql, gtTable.BizField.FieldName, assTable.FieldPid);
            sbBuilder.Append(" where ");
            if (gtTable.PeriodField != null)
                sbBuilder.AppendFormat(" c1.{0} in ({1}) and ", gtTable.PeriodField.FieldName, periodValues);
            // The exists clause repeats the level test and leaves a second {0}; one format call
            // fills both with the same value.
            sbBuilder.AppendFormat(" exists (select 1 from {0} c2 where c2.{1} = {2} ", assTable.Table, assTable.FieldLevel, "{0}");
            sbBuilder.AppendFormat(" and c2.{0} = c1.{1} ", assTable.FieldPid, gtTable.BizField.FieldName);
            sbBuilder.Append(")");
            // Filters come after the exists clause and are joined with "and", so the where clause
            // stays well formed whether or not the period test was emitted.
            if (null != gtTable.Filters && gtTable.Filters.Count > 0)
            {
                foreach (var item in gtTable.Filters)
                {
                    sbBuilder.Append(" and ").AppendFormat(item, "c1");
                }
            }
            return sbBuilder.ToString();
        }
        /// <summary>
        /// Returns one update followed by MaxLevel inserts for a target table that keeps its parent
        /// rows. The update nulls every gather field on target rows in the given periods whose
        /// business key is a parent id anywhere in the assistant table. Each insert creates the
        /// parent rows still missing for one level. With MaxLevel 3 the array holds the update,
        /// then the inserts for levels 3, 2 and 1; with MaxLevel below 1 only the update is
        /// returned.
        /// </summary>
        internal string[] BuildClearSqlForFixTable(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodValues,bool isMinus)
        {
            List<string> lsSql = new List<string>();
            StringBuilder sbBuilder = new StringBuilder();
            sbBuilder.Append(" update ");
            sbBuilder.Append(gtTable.TargetTableName).Append(" tt ");
            sbBuilder.Append(" set ");
            foreach (var item in gtTable.GatherFields)
            {
                sbBuilder.AppendFormat(" {0} = null,", item.FieldName);
            }
            sbBuilder.Length -= 1;
            sbBuilder.Append(" where ");
            if (gtTable.PeriodField != null)
                sbBuilder.AppendFormat(" {0} in ({1}) and ", gtTable.PeriodField.FieldName, periodValues);
            // There is no level test here, so parents at every level are cleared in one statement,
            // and it needs no formatting.
            sbBuilder.AppendFormat(" exists ( select 1 from {0} st where st.{1} = tt.{2} )",
                assTable.Table, assTable.FieldPid, gtTable.BizField.FieldName);
            lsSql.Add(sbBuilder.ToString());

            sbBuilder.Length = 0;

            sbBuilder.Append(" insert into ");

            sbBuilder.Append(gtTable.TargetTableName);
            sbBuilder.Append("(");
            sbBuilder.Append(gtTable.BizField.FieldName).Append(",");
            if (gtTable.PeriodField != null)
                sbBuilder.Append(gtTable.PeriodField.FieldName).Append(",");

            // Removes the comma after the last key column, which is the period field when present
            // and the business key otherwise.
            sbBuilder.Length -= 1;
            sbBuilder.Append(")");

            sbBuilder.Append(" select ");
            // Distinct collapses sibling rows into one row per parent id and period.
            sbBuilder.AppendFormat(" distinct t2.{0} ", assTable.FieldPid);
            if (gtTable.PeriodField != null)
                sbBuilder.AppendFormat(", t1.{0} ", gtTable.PeriodField.FieldName);

            sbBuilder.AppendFormat(" from {0} t1, {1} t2", gtTable.SrcTableName
                , assTable.Table);
            sbBuilder.Append(" where ");
            sbBuilder.Append("(");
            sbBuilder.AppendFormat(" t1.{0} = t2.{1} ", gtTable.BizField.FieldName, assTable.FieldId);
            sbBuilder.Append(")");
            sbBuilder.AppendFormat(" and t2.{0} = {1} ", assTable.FieldLevel, "{0}");

            if (gtTable.PeriodField != null)
                sbBuilder.AppendFormat(" and t1.{0} in ({1}) ", gtTable.PeriodField.FieldName, periodValues);

            // The not exists guard skips parents that already have a target row for that period,
            // so running the inserts again adds no duplicates.
            sbBuilder.Append(" and not exists(");
            sbBuilder.AppendFormat("select 1 from {0} t3 where t3.{1} = t2.{2} ",
                gtTable.TargetTableName, gtTable.BizField.FieldName, assTable.FieldPid);

            if (gtTable.PeriodField != null)
                sbBuilder.AppendFormat(" and t3.{0} = t1.{0}", gtTable.PeriodField.FieldName);
            sbBuilder.Append(")");
            string strRoot = sbBuilder.ToString();
            // The insert template is formatted once per level, with {0} replaced by the level
            // number, from the deepest level down to 1.
            for (int index = assTable.MaxLevel; index >= 1; index--)
                lsSql.Add(string.Format(strRoot, index));

            return lsSql.ToArray();
        }
        /// <summary>
        /// With an order field, the target's parent rows are deleted outright in one statement.
        /// Otherwise the three templates from BuildClearSqlForFloatTableEx are formatted for each
        /// level from MaxLevel down to 1, giving delete, update and insert for each level in turn.
        /// For MaxLevel 2 that makes six statements: the three for level 2, then the three for
        /// level 1.
        /// </summary>
        internal string[] BuildClearSqlForFloatTable(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodValues,bool isMinus)
        {
            List<string> lsSql = new List<string>();
            bool orderFieldIsExist = gtTable.OrderField != null;
            if (orderFieldIsExist)
            {
                lsSql.AddRange(BuildClearSqlForFloatTableSub(gtTable, assTable, periodValues));
                return lsSql.ToArray();
            }
            string[] strArr = BuildClearSqlForFloatTableEx(gtTable, assTable, periodValues);
            for (int index = assTable.MaxLevel; index >= 1; index--)
            {
                foreach (var item in strArr)
                {
                    lsSql.Add(string.Format(item, index));
                }
            }
            return lsSql.ToArray();
        }
        /// <summary>
        /// A single delete of target rows in the given periods whose business key is a parent id at
        /// any level. The unqualified business key in the exists test refers to the table being
        /// deleted from.
        /// </summary>
        private string[] BuildClearSqlForFloatTableSub(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodValues)
        {
            StringBuilder sbDest = new StringBuilder();
            sbDest.Append(" delete from ");
            sbDest.Append(gtTable.TargetTableName);
            sbDest.Append(" where ");
            if (gtTable.PeriodField != null)
                sbDest.AppendFormat(" {0} in ({1}) and ", gtTable.PeriodField.FieldName, periodValues);
            sbDest.AppendFormat(" exists ( select 1 from {0} st where st.{1} = {2})",
                    assTable.Table, assTable.FieldPid, gtTable.BizField.FieldName);
            return new string[] { sbDest.ToString() };
        }
        /// <summary>
        /// Returns three templates that may contain {0} for the level. PeriodField and
        /// ClassifyFields must be non-null, because both are used in several places without a
        /// check.
        /// </summary>
        private string[] BuildClearSqlForFloatTableEx(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodValues)
        {
            List<string> lsSql = new List<string>();
            StringBuilder sbDest = new StringBuilder();
            /** 丛表进行删除 **/
            sbDest.Append(" delete from ");
            sbDest.Append(gtTable.TargetTableName);
            sbDest.Append(" where ");
            sbDest.AppendFormat(" {0} in ({1}) ", gtTable.PeriodField.FieldName, periodValues);
            sbDest.Append(" and exists ");
            sbDest.AppendFormat("( select 1 from {0} st where st.{1} = {2} and st.{3} = {4})",
                assTable.Table, assTable.FieldPid, gtTable.BizField.FieldName, assTable.FieldLevel, "{0}");
            // The "not (...) in (...)" tuple test keeps target rows whose business key, period and
            // classify values still match some distinct parent combination taken from the source
            // at this level. Parent rows that match none are deleted.
            sbDest.AppendFormat(" and not (");
            sbDest.AppendFormat(" {0},", gtTable.BizField.FieldName);
            sbDest.AppendFormat(" {0},", gtTable.PeriodField.FieldName);
            if (gtTable.ClassifyFields.Count > 0)
            {
                foreach (var item in gtTable.ClassifyFields)
                {
                    sbDest.AppendFormat(" {0},", item.FieldName);
                }
            }
            // Trims the comma after the last tuple column. The tuple always has at least the
            // business key and the period, so the builder is never empty here.
            sbDest.Length -= 1;
            sbDest.Append(") in ( ");
            sbDest.Append(" select ");
            sbDest.AppendFormat(" st.{0},", gtTable.BizField.FieldName);
            sbDest.AppendFormat(" st.{0},", gtTable.PeriodField.FieldName);
            if (gtTable.ClassifyFields.Count > 0)
            {
                foreach (var item in gtTable.ClassifyFields)
                {
                    sbDest.AppendFormat(" st.{0},", item.FieldName);
                }
            }
            sbDest.Length -= 1;
            sbDest.Append(" from (");

            // The innermost query takes the distinct parent id, period and classify values of
            // source rows whose node is at the level. It renames the parent id to the business key
            // so its columns line up with the tuple above.
            sbDest.Append(" select ");
            sbDest.AppendFormat(" distinct t2.{0} as {1},", assTable.FieldPid, gtTable.BizField.FieldName);
            if (gtTable.PeriodField != null)
                sbDest.AppendFormat(" t1.{0},", gtTable.PeriodField.FieldName);
            if (gtTable.ClassifyFields.Count > 0)
            {
                foreach (var item in gtTable.ClassifyFields)
                {
                    sbDest.AppendFormat(" t1.{0},", item.FieldName);
                }
            }
            sbDest.Length -= 1;

            sbDest.AppendFormat(" from {0} t1, {1} t2", gtTable.SrcTableName
                , assTable.Table);
            sbDest.Append(" where ");
            sbDest.AppendFormat("(t1.{0} = t2.{1} )", gtTable.BizField.FieldName, assTable.FieldId);
            sbDest.AppendFormat(" and t2.{0} = {1} ", assTable.FieldLevel, "{0}");
            if (gtTable.PeriodField != null)
                sbDest.AppendFormat(" and t1.{0} in ({1}) ", gtTable.PeriodField.FieldName, periodValues);

            sbDest.Append(") st )");

            lsSql.Add(sbDest.ToString());

            /** 进行数据父记录的批量置空**/
            sbDest.Length = 0;
            sbDest.Append(" update ");
            sbDest.Append(gtTable.TargetTableName).Append(" tt ");
            sbDest.Append(" set ");
            foreach (var item in gtTable.GatherFields)
            {
                sbDest.AppendFormat(" {0} = null,", item.FieldName);
            }
            sbDest.Length -= 1;
            sbDest.Append(" where ");
            if (gtTable.PeriodField != null)
                sbDest.AppendFormat(" {0} in ({1}) and ", gtTable.PeriodField.FieldName, periodValues);
            // This update has no {0}, so the same statement runs once for every level, and each
            // run nulls the gather fields of parents at all levels.
            sbDest.AppendFormat(" exists ( select 1 from {0} st where st.{1} = tt.{2})", assTable.Table
                , assTable.FieldPid, gtTable.BizField.FieldName);
            lsSql.Add(sbDest.ToString());

            /** 进行数据父记录的批量填充**/
            sbDest.Length = 0;

            // The insert keys include the classify fields, so one parent can gain several rows per
            // period, one for each classify combination found among its children.
            sbDest.Append(" insert into ");

            sbDest.Append(gtTable.TargetTableName);
            sbDest.Append("(");
            sbDest.Append(gtTable.BizField.FieldName).Append(",");
            if (gtTable.PeriodField != null)
                sbDest.Append(gtTable.PeriodField.FieldName).Append(",");
            if (gtTable.ClassifyFields.Count > 0)
            {
                foreach (var item in gtTable.ClassifyFields)
                {
                    sbDest.Append(item.FieldName).Append(",");
                }
            }
            sbDest.Length -= 1;
            sbDest.Append(")");

            sbDest.Append(" select ");
            sbDest.AppendFormat(" distinct t2.{0},", assTable.FieldPid);
            if (gtTable.PeriodField != null)
                sbDest.AppendFormat(" t1.{0},", gtTable.PeriodField.FieldName);
            if (gtTable.ClassifyFields.Count > 0)
            {
                foreach (var item in gtTable.ClassifyFields)
                {
                    sbDest.AppendFormat(" t1.{0},", item.FieldName);
                }
            }
            sbDest.Length -= 1;

            sbDest.AppendFormat(" from {0} t1, {1} t2", gtTable.SrcTableName
                , assTable.Table);
            sbDest.Append(" where ");
            sbDest.AppendFormat("(t1.{0} = t2.{1} )", gtTable.BizField.FieldName, assTable.FieldId);
            sbDest.AppendFormat(" and t2.{0} = {1} ", assTable.FieldLevel, "{0}");

            if (gtTable.PeriodField != null)
                sbDest.AppendFormat(" and t1.{0} in ({1}) ", gtTable.PeriodField.FieldName, periodValues);

            // The not exists guard compares the business key, the period and each classify field,
            // so only combinations that have no target row yet are inserted.
            sbDest.Append(" and not exists(");
            sbDest.AppendFormat("select 1 from {0} t3 where t3.{1} = t2.{2} ", gtTable.TargetTableName
                , gtTable.BizField.FieldName, assTable.FieldPid);
            if (gtTable.PeriodField != null)
                sbDest.AppendFormat(" and t3.{0} = t1.{0}", gtTable.PeriodField.FieldName);
            if (gtTable.ClassifyFields.Count > 0)
            {
                foreach (var item in gtTable.ClassifyFields)
                {
                    sbDest.AppendFormat(" and t3.{0} = t1.{0}", item.FieldName);
                }
            }
            sbDest.Append(")");
            lsSql.Add(sbDest.ToString());
            return lsSql.ToArray();
        }
        /// <summary>
        /// Forwards with no name prefix. With the default arguments the result is a plain
        /// comma-separated column list.
        /// </summary>
        protected string GetFieldsConnectStr(IList<FieldDefine> gatherFields, string tablePre = null, bool isSum = false, bool isMinus = false, string xsFieldName = null)
        {
            return GetFieldsConnectStr(gatherFields, tablePre, null, isSum,isMinus, xsFieldName);
        }
        /// <summary>
        /// Renders the gather fields as a comma-separated select list. With isSum, each field goes
        /// through GetSumFieldStr. Otherwise fields are plain columns with the optional prefix,
        /// except when xsFieldName is given: then numeric fields gathered by sum or count are
        /// wrapped and renamed, and multiplied by xsFieldName when isMinus is set. Example: a
        /// summed Decimal field Amt with tablePre "c1", isMinus true and xsFieldName "c2.S" gives
        /// "(c1.Amt*c2.S) as Amt". gatherFields must not be empty, since the final trim would set
        /// the length to -1 and throw ArgumentOutOfRangeException.
        /// </summary>
        protected string GetFieldsConnectStr(IList<FieldDefine> gatherFields, string tablePre, string namePre, bool isSum, bool isMinus, string xsFieldName)
        {
            StringBuilder sbFields = new StringBuilder();
            if (isSum)
            {
                foreach (FieldDefine item in gatherFields)
                {
                    sbFields.Append(GetSumFieldStr(tablePre, item,isMinus,xsFieldName)).Append(",");
                }
            }else
            {
                // The prefix becomes "alias." or nothing, so a null or empty tablePre both give
                // bare column names.
                string strTable = (string.IsNullOrEmpty(tablePre) ? "" : tablePre + ".");
                if (string.IsNullOrEmpty(xsFieldName))
                {
                    foreach (FieldDefine item in gatherFields)
                    {
                        sbFields.Append(strTable);
                        sbFields.Append(item.FieldName);
                        sbFields.Append(",");
                    }
                }
                else
                {
                    foreach (FieldDefine item in gatherFields)
                    {
                        // Only Decimal, Int and Double fields gathered by RecordsCount or
                        // SumFieldValue are wrapped; any other field is emitted bare even when
                        // xsFieldName is set. With isMinus false the wrapper is just "(c1.Amt) as
                        // Amt".
                        if ((item.Type == FieldType.Decimal || item.Type == FieldType.Int || item.Type == FieldType.Double)
                            && (item.GatherType == FieldGatherType.RecordsCount || item.GatherType == FieldGatherType.SumFieldValue))
                            sbFields.AppendFormat("({1}{0}{2}) as {0}", item.FieldName, strTable,isMinus ? "*" + xsFieldName : "");
                        else
                        {
                            sbFields.Append(strTable);
                            sbFields.Append(item.FieldName);
                        }
                        sbFields.Append(",");
                    }
                }
            }
            // Removes the comma after the last field.
            sbFields.Length -= 1;
            return sbFields.ToString();
        }
        /// <summary>
        /// Returns copies made with CopyForm, each with its own list of at most MaxsFieldSupport
        /// gather fields in their original order. With 25 fields and a batch of 10, count is 2 and
        /// the loop yields slices of 10, 10 and 5. With 20 fields count is still 2, but the third
        /// slice is empty and is not added, so two pieces come back. An empty field list gives an
        /// empty result.
        /// </summary>
        public List<GatherTableInfo> SplitGatherTable(GatherTableInfo gtTable)
        {
            List<GatherTableInfo> lsResult = new List<GatherTableInfo>();
            int count = gtTable.GatherFields.Count / MaxsFieldSupport;
            for (int index = 0; index <= count; index++)
            {
                GatherTableInfo subTable = new GatherTableInfo();
                subTable.CopyForm(gtTable);
                subTable.GatherFields = new List<FieldDefine>();
                // picCount first holds where this slice would end. If that runs past the list, the
                // slice shrinks to what remains; otherwise it is a full batch.
                int picCount = MaxsFieldSupport * (index + 1);
                if (gtTable.GatherFields.Count < picCount)
                    picCount = gtTable.GatherFields.Count - index * MaxsFieldSupport;
                else
                    picCount = MaxsFieldSupport;
                subTable.GatherFields.AddRange(gtTable.GatherFields.GetRange(index * MaxsFieldSupport, picCount));
                if (subTable.GatherFields.Count > 0)
                    lsResult.Add(subTable);
            }
            return lsResult;
        }

        /// <summary>
        /// Builds one aggregate expression renamed to the field's own name, for example
        /// "Max(c1.Amt) as Amt". For sums, isMinus puts "*" and xsFieldName inside Sum, so each
        /// row's value is multiplied by its sign column before adding. For counts, isMinus instead
        /// negates the whole count with a leading minus. Any other gather type gives null.
        /// </summary>
        private string GetSumFieldStr(string tablePre, FieldDefine field, bool isMinus, string xsFieldName)
        {
            string tp = string.IsNullOrEmpty(tablePre) ? "" : tablePre + ".";
            switch (field.GatherType)
            {
                case FieldGatherType.Avg:
                    return string.Format("Avg({1}{0}) as {0}", field.FieldName, tp);
                case FieldGatherType.Max:
                    return string.Format("Max({1}{0}) as {0}", field.FieldName, tp);
                case FieldGatherType.Min:
                    return string.Format("Min({1}{0}) as {0}", field.FieldName, tp);
                case FieldGatherType.SumFieldValue:
                    if (isMinus)
                    {
                        return string.Format("Sum({1}{0}{2}) as {0}", field.FieldName, tp, isMinus ? "*" + xsFieldName : "");
                    }
                    return string.Format("Sum({1}{0}{2}) as {0}", field.FieldName, tp, isMinus ? "*" + xsFieldName : "");
                case FieldGatherType.RecordsCount:
                    return string.Format("{2}Count({1}{0}) as {0}", field.FieldName, tp, isMinus ? "-" : "");
                default:
                    return null;
            }
        }

        /// <summary>
        /// Doubles backslashes first and single quotes second, so "it's" becomes "it''s" and one
        /// backslash becomes two. The backslash step matters because MySQL by default treats a
        /// backslash as an escape inside string literals. A null value stays null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            if (value == null)
                return null;
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Text that parses as a decimal in invariant culture under NumberStyles.Float, which
        /// allows a sign, a decimal point and an exponent, is returned unquoted as given, such as
        /// "12.5" or "1e3". Anything else is escaped and wrapped in single quotes, so "abc" becomes
        /// 'abc'. A null value fails the parse and, because concatenating null adds nothing, comes
        /// out as ''.
        /// </summary>
        private static string ToSqlValue(string value)
        {
            decimal number;
            if (value != null && decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return value;
            return "'" + EscapeSqlLiteral(value) + "'";
        }

        /// <summary>
        /// Renders values as comma-separated SQL literals, without the surrounding "in (" and ")".
        /// Bool, DateTime, Usercode and Unicode values are always quoted. Decimal, Int, Double and
        /// String values go through ToSqlValue, so any of them that looks numeric stays bare. Other
        /// field types, a null field, and a null or empty list all give null.
        /// </summary>
        public static string GetFieldValueSqlStr(FieldDefine field, IList<string> values)
        {
            if (field == null || values == null || values.Count == 0)
                return null;
            int epSqlCount = 0;
            StringBuilder sbBuilder = new StringBuilder();
            switch (field.Type)
            {
                case FieldType.Bool:
                case FieldType.DateTime:
                case FieldType.Usercode:
                case FieldType.Unicode:
                    foreach (var strValue in values)
                    {
                        ++epSqlCount;
                        // Splits long lists. On the value that follows each full group, the last
                        // comma is dropped and ") or {0} in ( " is inserted, leaving a {0}
                        // placeholder for a later format. The counter restarts at 0 on that value,
                        // so the first group holds 900 values and each later group holds 901. For
                        // example, 1000 values give "v1, ... v900) or {0} in ( v901, ... v1000".
                        if (epSqlCount > 900)
                        {
                            epSqlCount = 0;
                            sbBuilder.Length -= 1;
                            sbBuilder.Append(") or {0} in ( ");
                        }
                        sbBuilder.AppendFormat(" '{0}',", EscapeSqlLiteral(strValue));
                    }
                    // Drops the comma after the final value. The list cannot be empty here,
                    // because empty input already returned.
                    sbBuilder.Length -= 1;
                    return sbBuilder.ToString();
                case FieldType.Decimal:
                case FieldType.Int:
                case FieldType.Double:
                case FieldType.String:
                    foreach (var strValue in values)
                    {
                        ++epSqlCount;
                        if (epSqlCount > 900)
                        {
                            epSqlCount = 0;
                            sbBuilder.Length -= 1;
                            sbBuilder.Append(") or {0} in ( ");
                        }
                        sbBuilder.AppendFormat(" {0},", ToSqlValue(strValue));
                    }
                    sbBuilder.Length -= 1;
                    return sbBuilder.ToString();
                default:
                    return null;
            }
        }
        /// <summary>
        /// Renders the same way as the overload above, except that values equal to exceptValue
        /// under string.Equals are skipped and not counted toward the group size. Only field is
        /// checked for null; values is enumerated directly. If the list is empty or every value is
        /// skipped, the builder stays empty and null is returned.
        /// </summary>
        public static string GetFieldValueSqlStr(FieldDefine field, IList<string> values,string exceptValue)
        {
            if (field == null)
                return null;
            int epSqlCount = 0;
            StringBuilder sbBuilder = new StringBuilder();
            switch (field.Type)
            {
                case FieldType.Bool:
                case FieldType.DateTime:
                case FieldType.Usercode:
                case FieldType.Unicode:
                    foreach (var strValue in values)
                    {
                        if (strValue.Equals(exceptValue)) continue;
                        ++epSqlCount;
                        if (epSqlCount > 900)
                        {
                            epSqlCount = 0;
                            sbBuilder.Length -= 1;
                            sbBuilder.Append(") or {0} in ( ");
                        }
                        sbBuilder.AppendFormat(" '{0}',", EscapeSqlLiteral(strValue));
                    }
                    // The empty check must come before the trailing comma is trimmed, since
                    // trimming an empty builder would set the length to -1 and throw.
                    if (sbBuilder.Length == 0)
                        return null;
                    sbBuilder.Length -= 1;
                    return sbBuilder.ToString();
                case FieldType.Decimal:
                case FieldType.Int:
                case FieldType.Double:
                case FieldType.String:
                    foreach (var strValue in values)
                    {
                        if (strValue.Equals(exceptValue)) continue;
                        ++epSqlCount;
                        if (epSqlCount > 900)
                        {
                            epSqlCount = 0;
                            sbBuilder.Length -= 1;
                            sbBuilder.Append(") or {0} in ( ");
                        }
                        sbBuilder.AppendFormat(" {0},", ToSqlValue(strValue));
                    }
                    if (sbBuilder.Length == 0)
                        return null;
                    sbBuilder.Length -= 1;
                    return sbBuilder.ToString();
                default:
                    return null;
            }
        }
    }
}
