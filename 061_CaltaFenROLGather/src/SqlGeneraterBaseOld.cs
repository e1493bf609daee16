/*
 * Builds SQL text that gathers values from a source table into a target table along a parent–child
 * hierarchy held in an assistant table, one level at a time. The select builders return statements
 * that still contain a "{0}" slot for the level number. The clear builders fill that slot
 * themselves with string.Format, looping from assTable.MaxLevel down to 1. Plus and minus variants
 * differ in which assistant column stands in for the business key: the parent id or the minus id,
 * with Sum and Count values negated on the minus side. Shared helpers build the gather column
 * lists, split gather fields into chunks of MaxsFieldSupport, and turn values into SQL literals.
 */
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CaltaFen.ROL.Gather
{
    /// <summary>
    /// The only state is MaxsFieldSupport; every builder reads nothing but its arguments, so one
    /// instance can serve several tables that share that limit.
    /// </summary>
    internal class SqlGeneraterBaseOld
    {
        /// <summary>
        /// Chunk size for SplitGatherTable. It must be positive, because it is used there as a
        /// divisor, and each chunk holds at most this many gather fields.
        /// </summary>
        public int MaxsFieldSupport { get; set; }

        #region Build重要方法

        /// <summary>
        /// Builds the select that rolls children up into their parent. Source rows c1 are joined to
        /// assistant rows c2 on the business key, and c2's parent id (or its minus id for
        /// SqlType.st_Minus) is output under the business field's name, so result rows look like
        /// target rows of the parent. The returned text keeps a "{0}" level slot. With listGather
        /// false the gather fields are aggregated and grouped; with true they are listed raw and
        /// ordered.
        /// </summary>
        protected string BuildSelSqlForChildren(GatherTableInfo gtTable, GatherAssistantTable assTable,
            string periodValues, SqlType sqlType, bool enableOrderField, bool minusValue, bool listGather)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" select ");
            var fieldPid = "";
            fieldPid = assTable.FieldPid;
            // For minus statements the minus id replaces the parent id, both in the output column
            // and in the group by below.
            if (sqlType == SqlType.st_Minus)
            {
                fieldPid = assTable.FieldMinusID;
            }
            sqlBuilder.AppendFormat(" c2.{0} as {1},", fieldPid, gtTable.BizField.FieldName);
            // Period and classify columns pass through unchanged, so each output row stays keyed
            // by parent, period and classify values.
            if (gtTable.PeriodField != null)
            {
                sqlBuilder.AppendFormat(" c1.{0},", gtTable.PeriodField.FieldName);
            }
            if (gtTable.ClassifyFields != null)
            {
                foreach (FieldDefine field in gtTable.ClassifyFields)
                {
                    sqlBuilder.AppendFormat(" c1.{0},", field.FieldName);
                }
            }
            // Aggregates only when not listing. Each column is aliased to its field name, which
            // lets the order-field wrapper below select the columns by plain name.
            sqlBuilder.Append(GetFieldsConnectStr(gtTable.GatherFields, "c1", !listGather, minusValue));
            sqlBuilder.Append(" from ");
            sqlBuilder.AppendFormat(" {0} c1 left join {1} c2 ", gtTable.SrcTableName, assTable.Table);
            sqlBuilder.AppendFormat(" on c1.{0} = c2.{1} ", gtTable.BizField.FieldName, assTable.FieldId);
            sqlBuilder.Append(" where ");
            // The literal "{0}" is passed as the argument, so the placeholder itself lands in the
            // SQL to be replaced by a level number later.
            sqlBuilder.AppendFormat(" c2.{0} = {1} ", assTable.FieldLevel, "{0}");
            if (gtTable.PeriodField != null)
            {
                sqlBuilder.AppendFormat(" and c1.{0} in ({1}) ", gtTable.PeriodField.FieldName, periodValues);
            }
            // Minus rows need an assistant row that has a minus id and is not itself marked minus
            // (FieldIsMinus <> 1). Plus rows need an assistant row with no minus id, so the two
            // sets cannot overlap.
            if (sqlType == SqlType.st_Minus)
            {
                sqlBuilder.AppendFormat(" and exists (select 1 from {0} c3 where c3.{1} = c2.{1} and c3.{2} = c2.{2})",
                    assTable.Table, assTable.FieldLevel, assTable.FieldPid);
                sqlBuilder.AppendFormat(" and c2.{0} <> 1 ", assTable.FieldIsMinus);
                sqlBuilder.AppendFormat(" and c2.{0} is not null ", assTable.FieldMinusID);
            }
            else
            {
                sqlBuilder.AppendFormat(" and c2.{0} is null ", assTable.FieldMinusID);
            }
            // 添加过滤器的相关过滤条件
            if (gtTable.Filters != null && gtTable.Filters.Count > 0)
            {
                foreach (string filter in gtTable.Filters)
                {
                    // Each filter is a format string whose "{0}" becomes the source alias; for
                    // example "{0}.STATUS = 1" becomes "c1.STATUS = 1".
                    sqlBuilder.Append(" and ").AppendFormat(filter, "c1");
                }
            }
            // Drops source rows whose CCCT_SRCGUID occurs more than once among rows at this level
            // that have a CFS_CTTSUBITEMS entry with CCSS_CLDED = 1. The inner query carries its
            // own "{0}" level slot, which is filled together with the outer one.
            if (gtTable.FilterHBRec)
            {
                string hbSql = "select h1.CCCT_SRCGUID, count(1) from {0} h1 where exists (select 1 from {1} h2 where h2.{2} = h1.{3} and h2.{4} = {5}) and exists (select 1 from CFS_CTTSUBITEMS h3 where h3.CCSS_ID = h1.CCSS_ID and h3.CCSS_CLDED = 1) "
                    +" group by CCCT_SRCGUID having count(1) > 1";
                hbSql = string.Format(hbSql, gtTable.SrcTableName, assTable.Table, assTable.FieldId, gtTable.BizField.FieldName, assTable.FieldLevel, "{0}");
                sqlBuilder.Append(" and not exists (select CCCT_SRCGUID from (" + hbSql + ") hb1 where hb1.CCCT_SRCGUID = c1.CCCT_SRCGUID )");
            }
            // The group by repeats the non-aggregated select columns in the same order. The
            // trailing-comma trim that closes it is safe because c2's id column is always written
            // first.
            if (!listGather)
            {
                sqlBuilder.Append(" group by ");
                sqlBuilder.AppendFormat(" c2.{0},", fieldPid);
                if (gtTable.PeriodField != null)
                {
                    sqlBuilder.AppendFormat(" c1.{0},", gtTable.PeriodField.FieldName);
                }
                if (gtTable.ClassifyFields != null)
                {
                    foreach (FieldDefine field in gtTable.ClassifyFields)
                    {
                        sqlBuilder.AppendFormat(" c1.{0},", field.FieldName);
                    }
                }
                sqlBuilder.Length -= 1;
            }
            else
            {
                // Listed rows come out in assistant order, then by business key, then by the
                // table's own order field when there is one.
                sqlBuilder.Append(" order by c2." + assTable.FieldOrder);
                sqlBuilder.Append(" , c1." + gtTable.BizField.FieldName);
                if (gtTable.OrderField != null)
                {
                    sqlBuilder.Append(" , c1." + gtTable.OrderField.FieldName);
                }
            }
            // Wraps the whole statement as a subquery so each row gets a fresh value from
            // GatherParamsGetter.GetSeqNext for the order field. The outer columns take no alias
            // prefix and no aggregation, because the inner query has already named and summed
            // them.
            if (enableOrderField && gtTable.OrderField != null)
            {
                string tempSql = sqlBuilder.ToString();
                sqlBuilder.Length = 0;
                sqlBuilder.Append(" select ");
                sqlBuilder.Append(gtTable.BizField.FieldName).Append(",");
                if (gtTable.PeriodField != null)
                {
                    sqlBuilder.Append(gtTable.PeriodField.FieldName).Append(",");
                }
                sqlBuilder.AppendFormat("{0} as {1},", GatherParamsGetter.GetSeqNext(gtTable.Table), gtTable.OrderField.FieldName);
                if (gtTable.ClassifyFields != null)
                {
                    foreach (FieldDefine field in gtTable.ClassifyFields)
                    {
                        sqlBuilder.Append(field.FieldName).Append(",");
                    }
                }
                sqlBuilder.Append(GetFieldsConnectStr(gtTable.GatherFields, null, false, false));
                sqlBuilder.Append(" from ");
                sqlBuilder.Append("(").Append(tempSql).Append(")");
            }
            return sqlBuilder.ToString();
        }

        /// <summary>
        /// Builds the select for values a parent row holds itself. Source rows whose business key
        /// is a parent id at level "{0}" are taken unaggregated, with gather fields negated for
        /// minus. For SqlType.st_Minus the business key is swapped for the matching minus id
        /// through the c4 join, so the row is written against the minus entry.
        /// </summary>
        protected string BuildSelSqlForSelf(GatherTableInfo gtTable, GatherAssistantTable assTable,
            string periodValues, SqlType sqlType, bool enableOrderField, bool minusValue)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" select ");
            if (sqlType == SqlType.st_Minus)
            {
                sqlBuilder.AppendFormat(" c4.{0} as {1},", assTable.FieldMinusID, gtTable.BizField.FieldName);
            }
            else
            {
                sqlBuilder.AppendFormat(" c1.{0},", gtTable.BizField.FieldName);
            }
            if (gtTable.PeriodField != null)
            {
                sqlBuilder.AppendFormat(" c1.{0},", gtTable.PeriodField.FieldName);
            }
            if (enableOrderField && gtTable.OrderField != null)
            {
                // The sequence value goes straight into this select, since there is no aggregation
                // that would need a wrapper.
                sqlBuilder.AppendFormat(" {0} as {1},", GatherParamsGetter.GetSeqNext(gtTable.Table), gtTable.OrderField.FieldName);
            }
            if (gtTable.ClassifyFields != null)
            {
                foreach (FieldDefine field in gtTable.ClassifyFields)
                {
                    sqlBuilder.AppendFormat(" c1.{0},", field.FieldName);
                }
            }
            sqlBuilder.Append(GetFieldsConnectStr(gtTable.GatherFields, "c1", false, minusValue));
            sqlBuilder.Append(" from ");
            sqlBuilder.AppendFormat(" {0} c1 ", gtTable.SrcTableName);
            string tempSql;
            if (sqlType == SqlType.st_Minus)
            {
                // Distinct collapses repeated (parent id, minus id) pairs at the level, so a
                // parent with a single minus id joins to one c4 row.
                tempSql = string.Format("select distinct {0}, {1} from {2} where {3} = {4}", assTable.FieldPid,
                    assTable.FieldMinusID, assTable.Table, assTable.FieldLevel, "{0}");
                sqlBuilder.AppendFormat(" left join ({0}) c4 on c1.{1} = c4.{2}", tempSql, gtTable.BizField.FieldName, assTable.FieldPid);
            }
            sqlBuilder.Append(" where ");
            if (gtTable.PeriodField != null)
            {
                // The period test comes first and ends in "and", so the exists clause can follow
                // it; without a period field the where clause starts with exists.
                sqlBuilder.AppendFormat(" c1.{0} in ({1}) and ", gtTable.PeriodField.FieldName, periodValues);
            }
            sqlBuilder.AppendFormat(" exists (select 1 from {0} c2 where c2.{1} = {2} ",
                assTable.Table, assTable.FieldLevel, "{0}");
            // Produces "is not null" for minus and "is  null" otherwise.
            sqlBuilder.AppendFormat(" and c2.{0} is {1} null", assTable.FieldMinusID, sqlType == SqlType.st_Minus ? "not" : "");
            sqlBuilder.AppendFormat(" and c2.{0} = c1.{1} ",
                assTable.FieldPid, gtTable.BizField.FieldName);
            sqlBuilder.Append(")");
            // 添加过滤器的相关过滤条件
            if (gtTable.Filters != null && gtTable.Filters.Count > 0)
            {
                foreach (string filter in gtTable.Filters)
                {
                    // Filters are applied as in BuildSelSqlForChildren, with c1 as the source
                    // alias.
                    sqlBuilder.Append(" and ").AppendFormat(filter, "c1");
                }
            }
            return sqlBuilder.ToString();
        }

        /// <summary>
        /// Prepares fixed-table target rows before gathering. One update nulls every gather field
        /// on rows whose business key is a parent (or minus) id in the assistant table. Then one
        /// insert per level, from MaxLevel down to 1, adds a row for each parent or minus id that
        /// the source reaches at that level and the target still lacks for the period. Rows are
        /// matched by business key and period only.
        /// </summary>
        internal string[] BuildClearSqlForFixTable(GatherTableInfo gtTable, GatherAssistantTable assTable,
            string periodValues, bool isMinus)
        {
            List<string> sqlList = new List<string>();

            StringBuilder tempBuilder = new StringBuilder();
            tempBuilder.Append(" update ");
            tempBuilder.Append(gtTable.TargetTableName).Append(" tt ");
            tempBuilder.Append(" set ");
            // gtTable.GatherFields must hold at least one field, because the trim that follows
            // assumes one "= null," was written.
            foreach (FieldDefine tfield in gtTable.GatherFields)
            {
                tempBuilder.AppendFormat(" {0} = null,", tfield.FieldName);
            }
            tempBuilder.Length -= 1;
            tempBuilder.Append(" where ");
            if (gtTable.PeriodField != null)
            {
                tempBuilder.AppendFormat(" {0} in ({1}) and ", gtTable.PeriodField.FieldName, periodValues);
            }
            // For plus, the business key is compared with the parent id and only assistant rows
            // without a minus id count. For minus, it is compared with the minus id and only rows
            // that have one count.
            tempBuilder.AppendFormat(" exists ( select 1 from {0} st where st.{1} = tt.{2} and st.{3} is {4} null)", assTable.Table,
                isMinus ? assTable.FieldMinusID : assTable.FieldPid, gtTable.BizField.FieldName, assTable.FieldMinusID,
                isMinus? " not " : "");
            sqlList.Add(tempBuilder.ToString());

            tempBuilder.Length = 0;
            tempBuilder.Append(" insert into ");
            tempBuilder.Append(gtTable.TargetTableName);
            tempBuilder.Append("(");
            tempBuilder.Append(gtTable.BizField.FieldName).Append(",");
            if (gtTable.PeriodField != null)
            {
                tempBuilder.Append(gtTable.PeriodField.FieldName).Append(",");
            }
            // Drops the trailing comma whether or not the period column was added.
            tempBuilder.Length -= 1;
            tempBuilder.Append(")");
            tempBuilder.Append(" select ");
            tempBuilder.AppendFormat(" distinct t2.{0},", isMinus ? assTable.FieldMinusID : assTable.FieldPid);
            if (gtTable.PeriodField != null)
            {
                tempBuilder.AppendFormat(" t1.{0},", gtTable.PeriodField.FieldName);
            }
            tempBuilder.Length -= 1;
            tempBuilder.AppendFormat(" from {0} t1, {1} t2", gtTable.SrcTableName, assTable.Table);
            tempBuilder.Append(" where ");
            tempBuilder.Append("(");
            tempBuilder.AppendFormat(" t1.{0} = t2.{1} ", gtTable.BizField.FieldName, assTable.FieldId);
            // For minus, a source row matches when its key is either the child id or the parent
            // id, so a parent's own values also lead to a minus row.
            if (isMinus)
            {
                tempBuilder.AppendFormat(" or t1.{0} = t2.{1} ", gtTable.BizField.FieldName, assTable.FieldPid);
            }
            tempBuilder.Append(")");
            tempBuilder.AppendFormat(" and t2.{0} = {1} ", assTable.FieldLevel, "{0}");
            tempBuilder.AppendFormat(" and t2.{0} is {1} null", assTable.FieldMinusID, isMinus ? " not " : "");
            if (gtTable.PeriodField != null)
            {
                tempBuilder.AppendFormat(" and t1.{0} in ({1}) ", gtTable.PeriodField.FieldName, periodValues);
            }
            tempBuilder.Append(" and not exists(");
            tempBuilder.AppendFormat("select 1 from {0} t3 where t3.{1} = t2.{2} ",
                gtTable.TargetTableName, gtTable.BizField.FieldName, isMinus ? assTable.FieldMinusID : assTable.FieldPid);
            if (gtTable.PeriodField != null)
            {
                tempBuilder.AppendFormat(" and t3.{0} = t1.{0}", gtTable.PeriodField.FieldName);
            }
            tempBuilder.Append(")");

            string tempSql = tempBuilder.ToString();
            // With MaxLevel 3 the list holds the update followed by inserts for levels 3, 2 and 1.
            // A MaxLevel below 1 leaves only the update.
            for (int i = assTable.MaxLevel; i >= 1; i--)
            {
                sqlList.Add(string.Format(tempSql, i));
            }

            return sqlList.ToArray();
        }

        /// <summary>
        /// Chooses how floating-table targets are cleared. With an order field, target rows are
        /// only deleted, plus then minus, once across all levels. Otherwise each level gets the
        /// delete, null-update and insert trio from BuildClearSqlForFloatTableEx.
        /// </summary>
        internal string[] BuildClearSqlForFloatTable(GatherTableInfo gtTable, GatherAssistantTable assTable,
            string periodValues, bool isMinus)
        {
            List<string> sqlList = new List<string>();
            bool groupByOrder = gtTable.OrderField != null;
            if (groupByOrder)
            {
                sqlList.AddRange(BuildClearSqlForFloatTableSub(gtTable, assTable, periodValues, false));
                if (isMinus)
                {
                    sqlList.AddRange(BuildClearSqlForFloatTableSub(gtTable, assTable, periodValues, true));
                }

                // 顺序出现的浮动表和固定表不一致，不能按顺序进行更新
                return sqlList.ToArray();
            }
            string[] plusSqlBox;
            string[] minusSqlBox;
            // Without minus, statements run level by level from MaxLevel down, and each level's
            // trio keeps its order: delete, update, insert.
            if (!isMinus)
            {
                plusSqlBox = BuildClearSqlForFloatTableEx(gtTable, assTable, periodValues, false);
                for (int i = assTable.MaxLevel; i >= 1; i--)
                {
                    foreach (string tempSql in plusSqlBox)
                    {
                        sqlList.Add(string.Format(tempSql, i));
                    }
                }
                return sqlList.ToArray();
            }

            // With minus, plus and minus statements alternate by position within each level. For
            // MaxLevel 2 that gives plus delete, minus delete, plus update, minus update, plus
            // insert, minus insert at level 2, then the same six at level 1.
            plusSqlBox = BuildClearSqlForFloatTableEx(gtTable, assTable, periodValues, false);
            minusSqlBox = BuildClearSqlForFloatTableEx(gtTable, assTable, periodValues, true);
            for (int i = assTable.MaxLevel; i >= 1; i--)
            {
                for (int j = 0; j < plusSqlBox.Length; j++)
                {
                    sqlList.Add(string.Format(plusSqlBox[j], i));
                    sqlList.Add(string.Format(minusSqlBox[j], i));
                }

            }
            return sqlList.ToArray();
        }

        /// <summary>
        /// Deletes every target row in the periods whose business key is a parent id (or, for
        /// minus, a minus id) in the assistant table. The text has no level slot, so the result is
        /// used unformatted.
        /// </summary>
        private string[] BuildClearSqlForFloatTableSub(GatherTableInfo gtTable, GatherAssistantTable assTable,
            string periodValues, bool isMinus)
        {
            StringBuilder tempBuilder = new StringBuilder();
            tempBuilder.Append(" delete from ");
            tempBuilder.Append(gtTable.TargetTableName).Append(" tt ");
            tempBuilder.Append(" where ");
            if (gtTable.PeriodField != null)
            {
                tempBuilder.AppendFormat(" tt.{0} in ({1}) and ", gtTable.PeriodField.FieldName, periodValues);
            }
            tempBuilder.AppendFormat(" exists ( select 1 from {0} st where st.{1} = tt.{2} and st.{3} is {4} null)", assTable.Table,
                isMinus ? assTable.FieldMinusID : assTable.FieldPid, gtTable.BizField.FieldName,
                assTable.FieldMinusID, isMinus ? " not " : "");

            List<string> sqlList = new List<string>();
            sqlList.Add(tempBuilder.ToString());

            return sqlList.ToArray();
        }

        /// <summary>
        /// Returns three statements, each with a "{0}" level slot. The first deletes target rows at
        /// that level whose (business key, period, classify fields) tuple the source no longer
        /// produces. The second nulls all gather fields on matching rows, and the third inserts
        /// tuples the target lacks. PeriodField and ClassifyFields must be non-null here, since
        /// both are dereferenced directly.
        /// </summary>
        private string[] BuildClearSqlForFloatTableEx(GatherTableInfo gtTable, GatherAssistantTable assTable,
            string periodValues, bool isMinus)
        {
            List<string> sqlList = new List<string>();

            StringBuilder tempBuilder = new StringBuilder();
            tempBuilder.Append(" delete from ");
            tempBuilder.Append(gtTable.TargetTableName).Append(" tt ");
            tempBuilder.Append(" where ");
            tempBuilder.AppendFormat(" tt.{0} in ({1}) ", gtTable.PeriodField.FieldName, periodValues);
            tempBuilder.Append(" and exists ");
            tempBuilder.AppendFormat("( select 1 from {0} st where st.{1} = tt.{2} and st.{3} is {4} null and st.{5} = {6})",
                assTable.Table,
                isMinus ? assTable.FieldMinusID : assTable.FieldPid, gtTable.BizField.FieldName, assTable.FieldMinusID,
                isMinus ? " not " : "", assTable.FieldLevel, "{0}");
            // A row-value comparison: the target tuple is tested against the distinct tuples the
            // source would generate at this level.
            tempBuilder.AppendFormat(" and not (");
            tempBuilder.AppendFormat(" tt.{0},", gtTable.BizField.FieldName);
            tempBuilder.AppendFormat(" tt.{0},", gtTable.PeriodField.FieldName);
            if (gtTable.ClassifyFields.Count > 0)
            {
                foreach (FieldDefine classfiyField in gtTable.ClassifyFields)
                {
                    tempBuilder.AppendFormat(" tt.{0},", classfiyField.FieldName);
                }
            }
            tempBuilder.Length -= 1;
            tempBuilder.Append(") in ( ");

            tempBuilder.Append(" select ");
            tempBuilder.AppendFormat(" distinct t2.{0},", isMinus ? assTable.FieldMinusID : assTable.FieldPid);
            if (gtTable.PeriodField != null)
            {
                tempBuilder.AppendFormat(" t1.{0},", gtTable.PeriodField.FieldName);
            }
            if (gtTable.ClassifyFields.Count > 0)
            {
                foreach (FieldDefine classfiyField in gtTable.ClassifyFields)
                {
                    tempBuilder.AppendFormat(" t1.{0},", classfiyField.FieldName);
                }
            }
            tempBuilder.Length -= 1;
            tempBuilder.AppendFormat(" from {0} t1, {1} t2", gtTable.SrcTableName, assTable.Table);
            tempBuilder.Append(" where ");
            // For minus, source rows count when keyed by the child id or the parent id, but not
            // when the key already equals the minus id.
            if (isMinus)
            {
                tempBuilder.AppendFormat("( (t1.{0} = t2.{1} or t1.{0} = t2.{2}) " +
                                         "and t1.{0} <> t2.{3})", gtTable.BizField.FieldName, assTable.FieldId,
                     assTable.FieldPid, assTable.FieldMinusID);
            }
            else
            {
                tempBuilder.AppendFormat("(t1.{0} = t2.{1} )", gtTable.BizField.FieldName, assTable.FieldId);
            }
            tempBuilder.AppendFormat(" and t2.{0} = {1} ", assTable.FieldLevel, "{0}");
            tempBuilder.AppendFormat(" and t2.{0} is {1} null", assTable.FieldMinusID, isMinus ? " not " : "");
            if (gtTable.PeriodField != null)
            {
                tempBuilder.AppendFormat(" and t1.{0} in ({1}) ", gtTable.PeriodField.FieldName, periodValues);
            }
            tempBuilder.Append(")");
            sqlList.Add(tempBuilder.ToString());



            tempBuilder.Length = 0;
            tempBuilder.Append(" update ");
            tempBuilder.Append(gtTable.TargetTableName).Append(" tt ");
            tempBuilder.Append(" set ");
            foreach (FieldDefine tfield in gtTable.GatherFields)
            {
                tempBuilder.AppendFormat(" {0} = null,", tfield.FieldName);
            }
            tempBuilder.Length -= 1;
            tempBuilder.Append(" where ");
            if (gtTable.PeriodField != null)
            {
                tempBuilder.AppendFormat(" {0} in ({1}) and ", gtTable.PeriodField.FieldName, periodValues);
            }
            // This update has no level slot, so formatting leaves it unchanged and it is repeated
            // at every level.
            tempBuilder.AppendFormat(" exists ( select 1 from {0} st where st.{1} = tt.{2} and st.{3} is {4} null)", assTable.Table,
                isMinus ? assTable.FieldMinusID : assTable.FieldPid, gtTable.BizField.FieldName, assTable.FieldMinusID,
                isMinus ? " not " : "");
            sqlList.Add(tempBuilder.ToString());





            tempBuilder.Length = 0;
            tempBuilder.Append(" insert into ");
            tempBuilder.Append(gtTable.TargetTableName);
            tempBuilder.Append("(");
            tempBuilder.Append(gtTable.BizField.FieldName).Append(",");
            if (gtTable.PeriodField != null)
            {
                tempBuilder.Append(gtTable.PeriodField.FieldName).Append(",");
            }
            if (gtTable.ClassifyFields.Count > 0)
            {
                foreach (FieldDefine classfiyField in gtTable.ClassifyFields)
                {
                    tempBuilder.Append(classfiyField.FieldName).Append(",");
                }
            }
            tempBuilder.Length -= 1;
            tempBuilder.Append(")");

            tempBuilder.Append(" select ");
            tempBuilder.AppendFormat(" distinct t2.{0},", isMinus ? assTable.FieldMinusID : assTable.FieldPid);
            if (gtTable.PeriodField != null)
            {
                tempBuilder.AppendFormat(" t1.{0},", gtTable.PeriodField.FieldName);
            }
            if (gtTable.ClassifyFields.Count > 0)
            {
                foreach (FieldDefine classfiyField in gtTable.ClassifyFields)
                {
                    tempBuilder.AppendFormat(" t1.{0},", classfiyField.FieldName);
                }
            }
            tempBuilder.Length -= 1;
            tempBuilder.AppendFormat(" from {0} t1, {1} t2", gtTable.SrcTableName, assTable.Table);
            tempBuilder.Append(" where ");
            if (isMinus)
            {
                tempBuilder.AppendFormat("( (t1.{0} = t2.{1} or t1.{0} = t2.{2}) " +
                                         "and t1.{0} <> t2.{3})", gtTable.BizField.FieldName, assTable.FieldId,
                    assTable.FieldPid, assTable.FieldMinusID);
            }
            else
            {
                tempBuilder.AppendFormat("(t1.{0} = t2.{1} )", gtTable.BizField.FieldName, assTable.FieldId);
            }
            tempBuilder.AppendFormat(" and t2.{0} = {1} ", assTable.FieldLevel, "{0}");
            tempBuilder.AppendFormat(" and t2.{0} is {1} null", assTable.FieldMinusID, isMinus ? " not " : "");
            if (gtTable.PeriodField != null)
            {
                tempBuilder.AppendFormat(" and t1.{0} in ({1}) ", gtTable.PeriodField.FieldName, periodValues);
            }
            // The not-exists test compares business key, period and every classify field, so the
            // insert adds only tuples the target does not yet have.
            tempBuilder.Append(" and not exists(");
            tempBuilder.AppendFormat("select 1 from {0} t3 where t3.{1} = t2.{2} ",
                gtTable.TargetTableName, gtTable.BizField.FieldName, isMinus ? assTable.FieldMinusID : assTable.FieldPid);
            if (gtTable.PeriodField != null)
            {
                tempBuilder.AppendFormat(" and t3.{0} = t1.{0}", gtTable.PeriodField.FieldName);
            }
            if (gtTable.ClassifyFields.Count > 0)
            {
                foreach (FieldDefine classfiyField in gtTable.ClassifyFields)
                {
                    tempBuilder.AppendFormat(" and t3.{0} = t1.{0}", classfiyField.FieldName);
                }
            }
            tempBuilder.Append(")");
            sqlList.Add(tempBuilder.ToString());
            return sqlList.ToArray();
        }

        #endregion

        #region 通用方法

        #region 获得基础日志字段SQL---GetFieldsConnectStr
        /// <summary>
        /// 获取汇总字段串的通用方法，参考以下传值方法调用
        /// </summary>
        /// <param name="gatherFields">汇总字段集合</param>
        /// <param name="tablePre">表前缀</param>
        /// <param name="isSum">是否sum（true sum，false不做聚合）</param>
        /// <param name="isMinus">是否是差集</param>
        /// <returns></returns>
        protected string GetFieldsConnectStr(IList<FieldDefine> gatherFields, string tablePre,bool isSum, bool isMinus)
        {
            // Passes a null name prefix, so aliases come only from aggregation or minus negation.
            return GetFieldsConnectStr(gatherFields, tablePre, null, isSum, isMinus);
        }

        /// <summary>
        /// 获取汇总字段串的通用方法，参考以下传值方法调用
        /// </summary>
        /// <param name="gatherFields">汇总字段集合</param>
        /// <param name="tablePre">表前缀</param>
        /// <param name="namePre">字段前缀</param>
        /// <param name="isSum">是否sum（true sum，false不做聚合）</param>
        /// <param name="isMinus">是否是差集</param>
        /// <returns></returns>
        protected string GetFieldsConnectStr(IList<FieldDefine> gatherFields, string tablePre, string namePre,
            bool isSum, bool isMinus)
        {
            StringBuilder gatherBuilder = new StringBuilder();
            // With isSum, each field becomes an aggregate from GetSumFieldStr aliased to its own
            // name; the name prefix is ignored on this path.
            if (isSum)
            {
                foreach (FieldDefine field in gatherFields)
                {
                    gatherBuilder.Append(GetSumFieldStr(tablePre, field, isMinus)).Append(",");
                }
            }
            else
            {
                // Without isSum, fields are listed raw. Under minus, numeric (int, float, tinyint)
                // Count and Sum fields get a leading minus sign; for example, AMT with prefix c1
                // gives "-c1.AMT as AMT".
                string pre = string.IsNullOrEmpty(tablePre) ? "" : tablePre + ".";
                foreach (FieldDefine field in gatherFields)
                {
                    if (isMinus)
                    {
                        if (field.Type == FieldType.it_Int || field.Type == FieldType.it_Float
                            || field.Type == FieldType.it_TinyInt)
                        {
                            if (field.GatherType == FieldGatherType.gt_Count ||
                                field.GatherType == FieldGatherType.gt_Sum)
                            {
                                gatherBuilder.Append("-");
                            }
                        }
                    }
                    gatherBuilder.Append(pre);
                    gatherBuilder.Append(field.FieldName);
                    // An alias is added whenever a minus Count or Sum field was written, so the
                    // negated expression keeps the field name. A name prefix forces an alias on
                    // every field; for example, namePre "S_" gives "c1.AMT as S_AMT".
                    if ((isMinus && (field.GatherType == FieldGatherType.gt_Count || field.GatherType == FieldGatherType.gt_Sum)) 
                        || !string.IsNullOrEmpty(namePre))
                    {
                        gatherBuilder.Append(" as ");
                        if (!string.IsNullOrEmpty(namePre))
                            gatherBuilder.Append(namePre);
                        gatherBuilder.Append(field.FieldName);
                    }
                    gatherBuilder.Append(",");
                }
            }
            // Removes the last comma, so gatherFields must hold at least one field.
            gatherBuilder.Length -= 1;
            return gatherBuilder.ToString();
            
        }
        #endregion

        /// <summary>
        /// Splits the gather fields into tables of at most MaxsFieldSupport fields, each a CopyForm
        /// copy of gtTable with its own field list. With 25 fields and a limit of 10, the loop runs
        /// for i = 0, 1, 2 and takes 10, 10 and 5 fields. With 20 fields the third pass computes 0
        /// and is dropped by the count check.
        /// </summary>
        public List<GatherTableInfo> SplitGatherTable(GatherTableInfo gtTable)
        {
            List<GatherTableInfo> tableList = new List<GatherTableInfo>();
            for (int i = 0; i <= (gtTable.GatherFields.Count / MaxsFieldSupport); i++)
            {
                GatherTableInfo tempTable = new GatherTableInfo();
                tempTable.CopyForm(gtTable);
                tempTable.GatherFields = new List<FieldDefine>();
                //获取每个表的需要汇总字段数量
                int gatherFieldsCount = MaxsFieldSupport * (i + 1);
                if (gtTable.GatherFields.Count < gatherFieldsCount)
                {
                    gatherFieldsCount = gtTable.GatherFields.Count - (i * MaxsFieldSupport);
                }
                else
                {
                    gatherFieldsCount = MaxsFieldSupport;
                }
                tempTable.GatherFields.AddRange(gtTable.GatherFields.GetRange(i * MaxsFieldSupport, gatherFieldsCount));
                if (tempTable.GatherFields.Count > 0)
                {
                    tableList.Add(tempTable);
                }
            }
            return tableList;
        }

        /// <summary>
        /// Wraps the column in the aggregate named by the field's gather type and aliases it back
        /// to the field name. Only Sum and Count are negated for minus, giving for example
        /// "-Sum(c1.AMT) as AMT". Any other gather type gives null.
        /// </summary>
        private string GetSumFieldStr(string tablePre, FieldDefine field, bool isMinus)
        {
            string pre = string.IsNullOrEmpty(tablePre) ? "" : tablePre + ".";
            switch (field.GatherType)
            {
                case FieldGatherType.gt_Avg:
                    return string.Format("Avg({1}{0}) as {0}", field.FieldName, pre);
                case FieldGatherType.gt_Max:
                    return string.Format("Max({1}{0}) as {0}", field.FieldName, pre);
                case FieldGatherType.gt_Min:
                    return string.Format("Min({1}{0}) as {0}", field.FieldName, pre);
                case FieldGatherType.gt_Sum:
                    return string.Format("{2}Sum({1}{0}) as {0}", field.FieldName, pre, isMinus ? "-" : "");
                case FieldGatherType.gt_Count:
                    return string.Format("{2}Count({1}{0}) as {0}", field.FieldName, pre, isMinus ? "-" : "");
                default:
                    return null;
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example,
        /// a'b becomes a''b. Null stays null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns one value as SQL text: string, date and time types are escaped and quoted, and
        /// every other type is returned as given. A null field gives null.
        /// </summary>
        public static string GetFieldValueSqlStr(FieldDefine field, string value)
        {
            if (field == null)
                return null;
            switch (field.Type)
            {
                case FieldType.it_String:
                case FieldType.it_DateTime:
                case FieldType.it_Time:
                case FieldType.it_Date:
                    return string.Format("'{0}'", EscapeSqlValue(value));
                case FieldType.it_Float:
                case FieldType.it_TinyInt:
                case FieldType.it_SmallInt:
                case FieldType.it_Int:
                    return value;
                default:
                    return value;
            }
        }

        /// <summary>
        /// Joins values into a comma-separated list for an IN clause, quoting string and date types
        /// and leaving numbers bare. Just before the 901st value, the list is closed and reopened
        /// as ") or {0} in (", which leaves "{0}" for a column name and adds no outer parentheses.
        /// Because count restarts at 0 with that value already placed, the next break comes before
        /// value 1802. A null field and null or empty values give null.
        /// </summary>
        public static string GetFieldValueSqlStr(FieldDefine field, IList<string> values)
        {
            if (field == null || values == null || values.Count == 0)
                return null;
            int count = 0;
            StringBuilder builder = new StringBuilder();
            switch (field.Type)
            {
                case FieldType.it_String:
                case FieldType.it_DateTime:
                case FieldType.it_Time:
                case FieldType.it_Date:
                    foreach (string v in values)
                    {
                        count++;
                        if (count > 900)
                        {//1000以上报错，为了避免设置900
                            count = 0;
                            builder.Length -= 1;
                            builder.Append(") or {0} in ( ");
                        }
                        builder.AppendFormat(" '{0}',", EscapeSqlValue(v));
                    }
                    builder.Length -= 1;
                    return builder.ToString();
                case FieldType.it_Float:
                case FieldType.it_TinyInt:
                case FieldType.it_SmallInt:
                case FieldType.it_Int:
                    foreach (string v in values)
                    {
                        count++;
                        if (count > 900)
                        {//1000以上报错，为了避免设置900
                            count = 0;
                            builder.Length -= 1;
                            builder.Append(") or {0} in ( ");
                        }
                        builder.AppendFormat(" {0},", v);
                    }
                    builder.Length -= 1;
                    return builder.ToString();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Like the list overload but skips exceptValue. There is no null check on values; an empty
        /// list, or one whose every value is skipped, returns null as the list overload does.
        /// </summary>
        public static string GetFieldValueSqlStr(FieldDefine field, IList<string> values, string exceptValue)
        {
            // Uses the same grouping as the list overload, but skipped values do not advance the
            // counter, so only included values count toward each group.
            if (field == null)
                return null;
            int count = 0;
            StringBuilder builder = new StringBuilder();
            switch (field.Type)
            {
                case FieldType.it_String:
                case FieldType.it_DateTime:
                case FieldType.it_Time:
                case FieldType.it_Date:
                    foreach (string v in values)
                    {
                        // string.Equals makes the skip exact and case-sensitive.
                        if (!v.Equals(exceptValue))
                        {
                            count++;
                            if (count > 900)
                            {//1000以上报错，为了避免设置900
                                count = 0;
                                builder.Length -= 1;
                                builder.Append(") or {0} in ( ");
                            }
                            builder.AppendFormat(" '{0}',", EscapeSqlValue(v));
                        }
                    }
                    if (builder.Length == 0)
                        return null;
                    builder.Length -= 1;
                    return builder.ToString();
                case FieldType.it_Float:
                case FieldType.it_TinyInt:
                case FieldType.it_SmallInt:
                case FieldType.it_Int:
                    foreach (string v in values)
                    {
                        if (!v.Equals(exceptValue))
                        {
                            count++;
                            if (count > 900)
                            {//1000以上报错，为了避免设置900
                                count = 0;
                                builder.Length -= 1;
                                builder.Append(") or {0} in ( ");
                            }
                            builder.AppendFormat(" {0},", v);
                        }
                    }
                    if (builder.Length == 0)
                        return null;
                    builder.Length -= 1;
                    return builder.ToString();
                default:
                    return null;
            }
        }
        #endregion
    }
}
