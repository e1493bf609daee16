/*
 * Generates SQL text that rolls rows of a source table up a hierarchy kept in an assistant table,
 * mapping each child id to its parent id, and prepares a target table to receive the results. The
 * select builders join source rows to the assistant table and keep the rows at one level. They
 * then either aggregate the gather fields per parent, period and classify fields, or list them in
 * order; GetFieldsConnectStr and GetSumFieldStr render the field list. The clear builders return
 * ordered arrays of update, delete and insert statements that null out, remove or create target
 * rows. Most returned text keeps a literal {0} where the hierarchy level goes, so callers pass it
 * through string.Format once per level; the clear builders do that themselves from MaxLevel down
 * to 1.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Globalization;
using CaltaFen.ROL.DefinitionImpl;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Gather
{
    /// <summary>
    /// Its only state is MaxsFieldSupport; each builder reads GatherTableInfo and
    /// GatherAssistantTable definitions and returns SQL text.
    /// </summary>
    class SqlGeneraterBase
    {
        /// <summary>
        /// Builds the select that maps each source row c1 to the parent id of its assistant row c2
        /// at level {0}, output under the biz field's name so results line up with target rows.
        /// With listGather false the gather fields are aggregated and grouped by parent, period and
        /// classify fields. With listGather true rows stay unaggregated and are ordered by c2's
        /// order field, the biz field and the optional order field. The result still holds {0} and
        /// must be formatted with a level.
        /// </summary>
        protected string BuildGroupSqlForChildren(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodValues, SqlType sqlType, bool enableOrderField,bool listGather){
            StringBuilder sb = new StringBuilder();
            //拼装查询语句
            sb.Append(" select ");
            // Aliasing the parent id as the biz field name is what rolls a child up: a child with
            // id 7 whose assistant row has parent 3 is reported with biz value 3.
            sb.AppendFormat(" c2.{0} as {1},", assTable.FieldPid, gtTable.BizField.FieldName);
            //加时期分组
            if (gtTable.PeriodField != null)
                sb.AppendFormat(" c1.{0},", gtTable.PeriodField.FieldName);
            //加分类字段分组
            if (gtTable.ClassifyFields!=null)
                foreach (FieldDefine classField in gtTable.ClassifyFields)
                    sb.AppendFormat(" c1.{0},", classField.FieldName);
            //加汇总字段
            sb.Append(GetFieldsConnectStr(gtTable.GatherFields, "c1", !listGather, assTable.IsMinus, "c2." + assTable.FieldIsMinus));

            //加from
            sb.Append(" from ");
            // Written as a left join, but the level condition on c2 in the where clause rejects
            // rows where c2 is null, so only source rows with an assistant match at the level
            // survive.
            sb.AppendFormat(" {0} c1 left join {1} c2 ", gtTable.SrcTableName, assTable.Table);
            sb.AppendFormat(" on c1.{0} = c2.{1} ", gtTable.BizField.FieldName, assTable.FieldId);

            //加where
            sb.Append(" where ");
            //层次条件
            sb.AppendFormat(" c2.{0} = {1} ", assTable.FieldLevel, "{0}");
            //时期
            if (gtTable.PeriodField != null){
                // periodValues is inserted verbatim inside in (...), so the caller must supply
                // ready SQL literals separated by commas.
                sb.AppendFormat(" and c1.{0} in ({1}) ", gtTable.PeriodField.FieldName, periodValues);
            }
            //其它过滤条件
            if(gtTable.Filters!=null && gtTable.Filters.Count>0)
                foreach (string filter in gtTable.Filters)
                    sb.Append(" and ").AppendFormat(filter, "c1"); 
            //处理换班人员重复值问题
            if (gtTable.FilterHBRec) {
                // Finds CCCT_SRCGUID values that occur on more than one source row whose biz field
                // matches an assistant row at the same level {0} and whose CCSS_ID has a
                // CFS_CTTSUBITEMS row with CCSS_CLDED = 1; the not exists below then drops every
                // source row carrying such a value, not only the extra copies.
                string hBRecSql = string.Format("select h1.CCCT_SRCGUID, count(1) from {0} h1 where exists (select 1 from {1} h2 where h2.{2} = h1.{3} and h2.{4} = {5}) and exists (select 1 from CFS_CTTSUBITEMS h3 where h3.CCSS_ID = h1.CCSS_ID and h3.CCSS_CLDED = 1) " +
                " group by CCCT_SRCGUID having count(1) > 1", gtTable.SrcTableName, assTable.Table, assTable.FieldId, gtTable.BizField.FieldName, assTable.FieldLevel, "{0}");
                sb.Append(" and not exists (select CCCT_SRCGUID from (" + hBRecSql + ") hb1 where hb1.CCCT_SRCGUID = c1.CCCT_SRCGUID )");
            }

            // The group-by list repeats the non-aggregated select columns (parent id, period,
            // classify fields) so the aggregate query is valid.
            if(!listGather){
                //加汇总分组
                sb.Append(" group by ");
                sb.AppendFormat(" c2.{0},", assTable.FieldPid);
                //汇总分组：加时期
                if (gtTable.PeriodField != null)
                    sb.AppendFormat(" c1.{0},", gtTable.PeriodField.FieldName);
                //汇总分组：加分类字段
                if (gtTable.ClassifyFields != null)
                    foreach (FieldDefine classField in gtTable.ClassifyFields)
                        sb.AppendFormat(" c1.{0},", classField.FieldName);
                // Removes the trailing comma left by the last group-by column.
                sb.Length -= 1;
            } else {
                //加序号
                //源表id
                sb.Append(" order by c2.").Append(assTable.FieldOrder);
                sb.Append(" , c1.").Append(gtTable.BizField.FieldName);
                if (gtTable.OrderField != null){
                    sb.Append(", c1.").Append(gtTable.OrderField.FieldName);
                }
            }

            //给序号字段赋值
            if (enableOrderField && gtTable.OrderField != null)
            {
                // Wraps the finished query as a derived table so a sequence value can be added per
                // output row; the outer select uses bare column names because the inner aliases
                // become the derived table's columns.
                string sqlValue = sb.ToString();
                sb.Length = 0;
                sb.Append(" select ");
                sb.Append(gtTable.BizField.FieldName).Append(",");
                //时期
                if (gtTable.PeriodField != null)
                    sb.Append(gtTable.PeriodField.FieldName).Append(",");
                //序号字段
                sb.AppendFormat("{0} as {1},", GatherParamsGetter.GetSeqNext(gtTable.Table), gtTable.OrderField.FieldName);
                //分类字段
                if (gtTable.ClassifyFields != null)
                    foreach (CaltaFen.ROL.Definitions.FieldDefine field in gtTable.ClassifyFields)
                        sb.Append(field.FieldName).Append(",");
                //汇总字段
                sb.Append(GetFieldsConnectStr(gtTable.GatherFields, null, false, false,null));

                sb.Append(" from ");
                sb.Append("(").Append(sqlValue).Append(")");
            }
            
            return sb.ToString();
        }
        /// <summary>
        /// Builds a where clause for a statement whose target alias is tt, keeping only target rows
        /// whose biz, period and classify values match a key from the same child-to-parent mapping
        /// as BuildGroupSqlForChildren at level {0}. The inner query selects only key columns, no
        /// gather fields, and groups them unless listGather is true. The text keeps {0} for the
        /// level.
        /// </summary>
        protected string BuildGroupSqlForChildrenWhereExists(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodValues, SqlType sqlType, bool enableOrderField,bool listGather,string tablePre)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" where exists ( select 1 from (");

            sb.Append(" select ");
            sb.AppendFormat(" c2.{0} as {1},", assTable.FieldPid, gtTable.BizField.FieldName);
            //加时期分组
            if (gtTable.PeriodField != null)
                sb.AppendFormat(" c1.{0},", gtTable.PeriodField.FieldName);
            //加分类字段分组
            if (gtTable.ClassifyFields != null)
                foreach (FieldDefine classField in gtTable.ClassifyFields)
                    sb.AppendFormat(" c1.{0},", classField.FieldName);
            // Trims the comma after the last key column, since no gather fields follow.
            sb.Length -= 1;
            
            //加from
            sb.Append(" from ");
            sb.AppendFormat(" {0} c1 left join {1} c2 ", gtTable.SrcTableName, assTable.Table);
            sb.AppendFormat(" on c1.{0} = c2.{1} ", gtTable.BizField.FieldName, assTable.FieldId);

            //加where
            sb.Append(" where ");
            //层次条件
            sb.AppendFormat(" c2.{0} = {1} ", assTable.FieldLevel, "{0}");
            //时期
            if (gtTable.PeriodField != null)
            {
                sb.AppendFormat(" and c1.{0} in ({1}) ", gtTable.PeriodField.FieldName, periodValues);
            }
            //其它过滤条件
            if (gtTable.Filters != null && gtTable.Filters.Count > 0)
                foreach (string filter in gtTable.Filters)
                    sb.Append(" and ").AppendFormat(filter, "c1");


            //处理换班人员重复值问题
            if (gtTable.FilterHBRec)
            {
                string hBRecSql = string.Format("select h1.CCCT_SRCGUID, count(1) from {0} h1 where exists (select 1 from {1} h2 where h2.{2} = h1.{3} and h2.{4} = {5}) and exists (select 1 from CFS_CTTSUBITEMS h3 where h3.CCSS_ID = h1.CCSS_ID and h3.CCSS_CLDED = 1) " +
                " group by CCCT_SRCGUID having count(1) > 1", gtTable.SrcTableName, assTable.Table, assTable.FieldId, gtTable.BizField.FieldName, assTable.FieldLevel, "{0}");
                // Same duplicate exclusion as in BuildGroupSqlForChildren, so the keys here match
                // the rows that query would aggregate.
                sb.Append(" and not exists (select CCCT_SRCGUID from (" + hBRecSql + ") hb1 where hb1.CCCT_SRCGUID = c1.CCCT_SRCGUID )");
            }

            if (!listGather)
            {
                //加汇总分组
                sb.Append(" group by ");
                sb.AppendFormat(" c2.{0},", assTable.FieldPid);
                //汇总分组：加时期
                if (gtTable.PeriodField != null)
                    sb.AppendFormat(" c1.{0},", gtTable.PeriodField.FieldName);
                //汇总分组：加分类字段
                if (gtTable.ClassifyFields != null)
                    foreach (FieldDefine classField in gtTable.ClassifyFields)
                        sb.AppendFormat(" c1.{0},", classField.FieldName);
                sb.Length -= 1;
            }
            // Closes the derived table st; the correlation below compares its keys with the outer
            // tt columns of the same names.
            sb.Append(") st ");
            
            //源表id
            sb.AppendFormat(" where st.{0} = tt.{0} ", gtTable.BizField.FieldName);
            //时期
            if (gtTable.PeriodField != null)
                sb.AppendFormat(" and st.{0} = tt.{0} ", gtTable.PeriodField.FieldName);
            //分类字段
            if (gtTable.ClassifyFields != null)
                foreach (FieldDefine classField in gtTable.ClassifyFields)
                    sb.AppendFormat(" and st.{0} = tt.{0}", classField.FieldName);
            // Closes the exists opened at the start of the clause.
            sb.Append(")");
            return sb.ToString();
        }
        /// <summary>
        /// Selects source rows whose own biz value is a parent id at level {0}, keeping them at
        /// their own key rather than rolling them up; nothing is aggregated, and a sequence value
        /// can fill the order field. The exists condition requires a matching parent id, and since
        /// c4 holds distinct parent ids, the left join finds exactly one c4 row, so c4's parent id
        /// equals c1's biz value.
        /// </summary>
        protected string BuildSelSqlForSelf(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodValues, SqlType sqlType, bool enableOrderField, bool minusValue)
        {
            StringBuilder sb = new StringBuilder();
            //拼装查询语句
            sb.Append(" select ");
            sb.AppendFormat(" c4.{0} as {1},", assTable.FieldPid, gtTable.BizField.FieldName);
            //加时期
            if (gtTable.PeriodField != null)
                sb.AppendFormat(" c1.{0},", gtTable.PeriodField.FieldName);
            //加序号
            if (enableOrderField && gtTable.OrderField != null)
                sb.AppendFormat(" {0} as {1},", GatherParamsGetter.GetSeqNext(gtTable.Table), gtTable.OrderField.FieldName);
            //加分类字段
            if (gtTable.ClassifyFields != null)
                foreach (CaltaFen.ROL.Definitions.FieldDefine field in gtTable.ClassifyFields)
                    sb.AppendFormat(" c1.{0},", field.FieldName);
            //加汇总字段
            sb.Append(GetFieldsConnectStr(gtTable.GatherFields, "c1", false, false,null));
            //加from
            sb.Append(" from ");
            sb.AppendFormat(" {0} c1 ", gtTable.SrcTableName);
            // Built with "{0}" as an argument so the inner level condition also keeps the
            // placeholder for the caller's later format.
            string innerSql = string.Format("select distinct {0} from {1} where {2} = {3}",assTable.FieldPid, assTable.Table, assTable.FieldLevel, "{0}");
            sb.AppendFormat(" left join ({0}) c4 on c1.{1} = c4.{2}", innerSql, gtTable.BizField.FieldName, assTable.FieldPid);
            //加where
            sb.Append(" where ");
            //时期
            if (gtTable.PeriodField != null)
            {
                // Ends with "and" so the exists condition below completes the where clause with or
                // without a period field.
                sb.AppendFormat(" c1.{0} in ({1}) and ", gtTable.PeriodField.FieldName, periodValues);
            }
            //c2层次条件
            sb.AppendFormat(" exists (select 1 from {0} c2 where c2.{1} = {2} ", assTable.Table, assTable.FieldLevel, "{0}");
            sb.AppendFormat(" and c2.{0} = c1.{1} ",assTable.FieldPid,gtTable.BizField.FieldName);
            sb.Append(")");
            //加其它过滤条件
            if (gtTable.Filters != null && gtTable.Filters.Count > 0)
                foreach (string filter in gtTable.Filters)
                    sb.Append(" and ").AppendFormat(filter, "c1");
            // Filters are appended after the exists is closed, so they restrict c1 and not the
            // assistant subquery.
            return sb.ToString();
        }
        /// <summary>
        /// Returns 1 + MaxLevel statements to run in order. First comes an update that nulls every
        /// gather field on target rows, within the periods, whose biz value is any parent id in the
        /// assistant table. Then one insert per level, from MaxLevel down to 1, creates rows for
        /// parent/period pairs found in the source at that level but missing from the target. With
        /// MaxLevel 3 the array is update, insert 3, insert 2, insert 1.
        /// </summary>
        internal string[] BuildClearSqlForFixTable(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodValues, bool isMinus){
            List<string> retList = new List<string>();
            StringBuilder sb = new StringBuilder();

            sb.Append(" update ");
            sb.Append(gtTable.TargetTableName).Append(" tt ");
            sb.Append(" set ");
            foreach (FieldDefine fieldDefine in gtTable.GatherFields)
                sb.AppendFormat(" {0} = null,", fieldDefine.FieldName);
            // Drops the comma after the last assignment.
            sb.Length -= 1;
            sb.Append(" where ");
            if (gtTable.PeriodField != null)
                sb.AppendFormat(" {0} in ({1}) and ", gtTable.PeriodField.FieldName, periodValues);
            // Not tied to a level, so this statement has no {0} and is added without formatting.
            sb.AppendFormat(" exists ( select 1 from {0} st where st.{1} = tt.{2} )", assTable.Table, assTable.FieldPid, gtTable.BizField.FieldName);
            retList.Add(sb.ToString());

            sb.Length = 0;
            sb.Append(" insert into ");
            sb.Append(gtTable.TargetTableName);
            sb.Append("(");
            sb.Append(gtTable.BizField.FieldName).Append(",");
            if (gtTable.PeriodField != null)
                sb.Append(gtTable.PeriodField.FieldName).Append(",");
            // Drops the trailing comma, whether the column list ends after the biz field or the
            // period field.
            sb.Length -= 1;
            sb.Append(")");
            sb.Append(" select ");
            // distinct collapses the children of one parent into a single row per parent and
            // period.
            sb.AppendFormat(" distinct t2.{0} ", assTable.FieldPid);
            if (gtTable.PeriodField != null)
                sb.AppendFormat(", t1.{0} ", gtTable.PeriodField.FieldName);
            sb.AppendFormat(" from {0} t1, {1} t2", gtTable.SrcTableName, assTable.Table);
            sb.Append(" where ");
            sb.Append("(");
            sb.AppendFormat(" t1.{0} = t2.{1} ", gtTable.BizField.FieldName, assTable.FieldId);
            sb.Append(")");
            sb.AppendFormat(" and t2.{0} = {1} ", assTable.FieldLevel, "{0}");
            if (gtTable.PeriodField != null)
                sb.AppendFormat(" and t1.{0} in ({1}) ", gtTable.PeriodField.FieldName, periodValues);
            // The not exists skips parent/period pairs the target already holds, so the insert
            // adds only missing rows.
            sb.Append(" and not exists(");
            sb.AppendFormat("select 1 from {0} t3 where t3.{1} = t2.{2} ", gtTable.TargetTableName, gtTable.BizField.FieldName, assTable.FieldPid);
            if (gtTable.PeriodField != null)
                sb.AppendFormat(" and t3.{0} = t1.{0}", gtTable.PeriodField.FieldName);
            sb.Append(")");
            // The template still holds {0} in the level condition; each format call below replaces
            // it with one level number.
            string sqlPlaceHolder = sb.ToString();
            for (int i = assTable.MaxLevel; i >= 1; i--)
                retList.Add(string.Format(sqlPlaceHolder, i));
            return retList.ToArray();
        }
        /// <summary>
        /// With an order field set, returns a single delete of target rows whose biz value is any
        /// parent id. Otherwise it expands the three templates from BuildClearSqlForFloatTableEx
        /// for each level from MaxLevel down to 1, keeping each level's delete, update and insert
        /// together. With MaxLevel 2 the result is delete 2, update, insert 2, delete 1, update,
        /// insert 1, six statements in all.
        /// </summary>
        internal string[] BuildClearSqlForFloatTable(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodValues,bool isMinus){
            List<string> values = new List<string>();
            bool isSubTableMode = gtTable.OrderField != null;
            if (isSubTableMode)
            {
                values.AddRange(BuildClearSqlForFloatTableSub(gtTable, assTable, periodValues));
                return values.ToArray();
            }
            string[] deleteSqls = BuildClearSqlForFloatTableEx(gtTable, assTable, periodValues);
            for (int i = assTable.MaxLevel; i >= 1; i--){
                foreach (string ds in deleteSqls)
                    values.Add(string.Format(ds, i));
            }
            return values.ToArray();
        }
        /// <summary>
        /// Deletes, within the periods when a period field exists, every target row whose biz value
        /// is a parent id at any level of the assistant table; no {0} is emitted.
        /// </summary>
        private string[] BuildClearSqlForFloatTableSub(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodValues){
            StringBuilder sb = new StringBuilder();
            sb.Append(" delete from ");
            sb.Append(gtTable.TargetTableName).Append(" tt ");
            sb.Append(" where ");
            if (gtTable.PeriodField != null)
                sb.AppendFormat(" tt.{0} in ({1}) and ", gtTable.PeriodField.FieldName, periodValues);
            sb.AppendFormat(" exists ( select 1 from {0} st where st.{1} = tt.{2})", assTable.Table, assTable.FieldPid, gtTable.BizField.FieldName);

            return new string[] { sb.ToString() };
        }
        /// <summary>
        /// Produces three level templates. A delete removes target rows for parents at level {0}
        /// whose (biz, period, classify...) tuple no longer occurs in the source mapped to that
        /// level. An update nulls gather fields on target rows whose biz value is any parent id. An
        /// insert adds tuples found in the source but absent from the target. PeriodField and
        /// ClassifyFields are read without null checks, so both must be set.
        /// </summary>
        private string[] BuildClearSqlForFloatTableEx(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodValues){
            List<string> retValues = new List<string>();
            StringBuilder sb = new StringBuilder();
            sb.Append(" delete from ");
            sb.Append(gtTable.TargetTableName).Append(" tt ");
            sb.Append(" where ");
            sb.AppendFormat(" tt.{0} in ({1}) ", gtTable.PeriodField.FieldName, periodValues);
            sb.Append(" and exists ");
            sb.AppendFormat("( select 1 from {0} st where st.{1} = tt.{2} and st.{3} = {4})", assTable.Table, assTable.FieldPid, gtTable.BizField.FieldName, assTable.FieldLevel, "{0}");
            // Row-value comparison: the tuple of tt columns is matched against tuples from the
            // select below, so both lists must hold the same columns in the same order.
            sb.AppendFormat(" and not (");
            sb.AppendFormat(" tt.{0},", gtTable.BizField.FieldName);
            sb.AppendFormat(" tt.{0},", gtTable.PeriodField.FieldName);
            if (gtTable.ClassifyFields.Count > 0)
                foreach (FieldDefine field in gtTable.ClassifyFields)
                    sb.AppendFormat(" tt.{0},", field.FieldName);
            // Removes the comma after the last tuple column before the list is closed.
            sb.Length -= 1;
            sb.Append(") in ( ");

            sb.Append(" select ");
            sb.AppendFormat(" distinct t2.{0},", assTable.FieldPid);
            if (gtTable.PeriodField != null)
                sb.AppendFormat(" t1.{0},", gtTable.PeriodField.FieldName);
            if (gtTable.ClassifyFields.Count > 0)
                foreach (FieldDefine field in gtTable.ClassifyFields)
                    sb.AppendFormat(" t1.{0},", field.FieldName);
            sb.Length -= 1;
            sb.AppendFormat(" from {0} t1, {1} t2", gtTable.SrcTableName, assTable.Table);
            sb.Append(" where ");
            sb.AppendFormat("(t1.{0} = t2.{1} )", gtTable.BizField.FieldName, assTable.FieldId);
            sb.AppendFormat(" and t2.{0} = {1} ", assTable.FieldLevel, "{0}");
            if (gtTable.PeriodField != null)
                sb.AppendFormat(" and t1.{0} in ({1}) ", gtTable.PeriodField.FieldName, periodValues);
            sb.Append(")");
            retValues.Add(sb.ToString());

            sb.Length = 0;
            sb.Append(" update ");
            sb.Append(gtTable.TargetTableName).Append(" tt ");
            sb.Append(" set ");
            foreach (FieldDefine fieldDefine in gtTable.GatherFields)
                sb.AppendFormat(" {0} = null,", fieldDefine.FieldName);
            sb.Length -= 1;
            sb.Append(" where ");
            if (gtTable.PeriodField != null)
                sb.AppendFormat(" {0} in ({1}) and ", gtTable.PeriodField.FieldName, periodValues);
            // This update has no {0}, so formatting leaves it unchanged and the same statement is
            // repeated once per level.
            sb.AppendFormat(" exists ( select 1 from {0} st where st.{1} = tt.{2})", assTable.Table, assTable.FieldPid, gtTable.BizField.FieldName);
            retValues.Add(sb.ToString());

            sb.Length = 0;
            sb.Append(" insert into ");
            sb.Append(gtTable.TargetTableName);
            sb.Append("(");
            sb.Append(gtTable.BizField.FieldName).Append(",");
            if (gtTable.PeriodField != null)
                sb.Append(gtTable.PeriodField.FieldName).Append(",");
            if (gtTable.ClassifyFields.Count > 0)
                foreach (FieldDefine field in gtTable.ClassifyFields)
                    sb.Append(field.FieldName).Append(",");
            sb.Length -= 1;
            sb.Append(")");
            sb.Append(" select ");
            sb.AppendFormat(" distinct t2.{0},", assTable.FieldPid);
            if (gtTable.PeriodField != null)
                sb.AppendFormat(" t1.{0},", gtTable.PeriodField.FieldName);
            if (gtTable.ClassifyFields.Count > 0)
                foreach (FieldDefine field in gtTable.ClassifyFields)
                    sb.AppendFormat(" t1.{0},", field.FieldName);

            sb.Length -= 1;
            sb.AppendFormat(" from {0} t1, {1} t2", gtTable.SrcTableName, assTable.Table);
            sb.Append(" where ");
            sb.AppendFormat("(t1.{0} = t2.{1} )", gtTable.BizField.FieldName, assTable.FieldId);
            sb.AppendFormat(" and t2.{0} = {1} ", assTable.FieldLevel, "{0}");
            if (gtTable.PeriodField != null)
                sb.AppendFormat(" and t1.{0} in ({1}) ", gtTable.PeriodField.FieldName, periodValues);
            sb.Append(" and not exists(");
            sb.AppendFormat("select 1 from {0} t3 where t3.{1} = t2.{2} ", gtTable.TargetTableName, gtTable.BizField.FieldName, assTable.FieldPid);
            if (gtTable.PeriodField != null)
                sb.AppendFormat(" and t3.{0} = t1.{0}", gtTable.PeriodField.FieldName);
            // Classify fields are part of the key, so a parent gets one target row per period and
            // classify combination.
            if (gtTable.ClassifyFields.Count > 0)
                foreach (FieldDefine field in gtTable.ClassifyFields)
                    sb.AppendFormat(" and t3.{0} = t1.{0}", field.FieldName);
            sb.Append(")");
            retValues.Add(sb.ToString());
            return retValues.ToArray();
        }
        /// <summary>
        /// Delegates to the full overload with namePre set to null.
        /// </summary>
        protected string GetFieldsConnectStr(IList<FieldDefine> gatherFields, string tablePre, bool isSum, bool isMinus, string xsFieldName = null) {
            return GetFieldsConnectStr(gatherFields, tablePre,null, isSum, isMinus, xsFieldName);
        }
        /// <summary>
        /// Renders the gather fields as a comma-separated select list. With isSum, each field
        /// becomes an aggregate from GetSumFieldStr. Otherwise the bare column is used, prefixed by
        /// tablePre when given. When xsFieldName is supplied, numeric sum or count fields are
        /// wrapped as (prefix.F*xsFieldName) as F if isMinus is set, or as (prefix.F) as F if not.
        /// Example: tablePre c1, money field AMT with sum, isMinus true and xsFieldName c2.X give
        /// (c1.AMT*c2.X) as AMT.
        /// </summary>
        protected string GetFieldsConnectStr(IList<FieldDefine> gatherFields, string tablePre, string namePre, bool isSum, bool isMinus, string xsFieldName){
            StringBuilder sb = new StringBuilder();
            if (isSum){
                foreach (FieldDefine field in gatherFields)
                    sb.Append(GetSumFieldStr(tablePre, field, isMinus, xsFieldName)).Append(",");
            }
            else {
                string preStr = string.IsNullOrEmpty(tablePre) ? "" : tablePre + ".";
                if (string.IsNullOrEmpty(xsFieldName)) {
                    foreach (FieldDefine field in gatherFields) {
                        sb.Append(preStr);
                        sb.Append(field.FieldName);
                        sb.Append(",");
                    }
                }
                else {
                    foreach (FieldDefine field in gatherFields) {
                        if (field.Type == FieldType.integer || field.Type == FieldType.floats || field.Type == FieldType.money) {
                            if (field.GatherType == FieldGatherType.count || field.GatherType == FieldGatherType.sum) {
                                sb.AppendFormat("({1}{0}{2}) as {0}", field.FieldName, preStr, isMinus ? "*" + xsFieldName : "");
                                sb.Append(",");
                                continue;
                            }
                        }
                        sb.Append(preStr);
                        sb.Append(field.FieldName);
                        sb.Append(",");
                    }
                }
            }
            // Drops the trailing comma; gatherFields must hold at least one field, since
            // shortening an empty builder throws.
            sb.Length -= 1;
            return sb.ToString();
        }
        /// <summary>
        /// Cuts the gather fields into chunks of at most MaxsFieldSupport, each returned as a
        /// GatherTableInfo built by CopyForm from gtTable and given a new GatherFields list holding
        /// just that chunk. With 25 fields and a limit of 10, i runs from 0 to 2 and yields fields
        /// 0-9, 10-19 and 20-24. MaxsFieldSupport must be positive, since zero makes the division
        /// throw.
        /// </summary>
        public List<GatherTableInfo> SplitGatherTable(GatherTableInfo gtTable)
        {
            List<GatherTableInfo> retList = new List<GatherTableInfo>();
            // The loop runs Count/MaxsFieldSupport + 1 times; when Count is an exact multiple, the
            // last pass gets an empty range that the check below skips, so 20 fields with a limit
            // of 10 give two chunks, not three.
            for (int i = 0; i <= gtTable.GatherFields.Count / MaxsFieldSupport; i++)
            {
                GatherTableInfo g1 = new GatherTableInfo();
                g1.CopyForm(gtTable);
                g1.GatherFields = new List<FieldDefine>();
                int c1 = MaxsFieldSupport * (i+1);
                if (gtTable.GatherFields.Count < c1)
                {
                    // Last partial chunk: the fields left after i full chunks.
                    c1 = gtTable.GatherFields.Count - i * MaxsFieldSupport;
                }
                else
                {
                    c1 = MaxsFieldSupport;
                }
                g1.GatherFields.AddRange(gtTable.GatherFields.GetRange(i * MaxsFieldSupport, c1)); ;
                if (g1.GatherFields.Count > 0)
                    retList.Add(g1);
            }
            return retList;
        }
        /// <summary>
        /// Renders one aggregate. Avg, Max and Min ignore the minus settings. Sum multiplies the
        /// column by xsFieldName when isMinus is set. Count is negated with a leading minus sign
        /// when isMinus is set. Any other gather type returns null.
        /// </summary>
        private string GetSumFieldStr(string tablePre, FieldDefine field, bool isMinus, string xsFieldName)
        {
            string preStr = string.IsNullOrEmpty(tablePre) ? "" : tablePre + ".";
            switch (field.GatherType)
            {
                case FieldGatherType.avg:
                    return string.Format("Avg({1}{0}) as {0}", field.FieldName, preStr);
                case FieldGatherType.max:
                    return string.Format("Max({1}{0}) as {0}", field.FieldName, preStr);
                case FieldGatherType.min:
                    return string.Format("Min({1}{0}) as {0}", field.FieldName, preStr);
                case FieldGatherType.sum:
                    if (isMinus)
                        return string.Format("Sum({1}{0}{2}) as {0}", field.FieldName, preStr, isMinus ? "*" + xsFieldName : "");
                    else
                        return string.Format("Sum({1}{0}{2}) as {0}", field.FieldName, preStr, isMinus ? "*" + xsFieldName : "");
                case FieldGatherType.count:
                    return string.Format("{2}Count({1}{0}) as {0}", field.FieldName, preStr, isMinus ? "-" : "");
                default:
                    return null;
            }
        }
        /// <summary>
        /// Renders values as the body of an SQL IN list without its outer parentheses. Text-like
        /// types are single-quoted with embedded quotes doubled; numeric types are checked by
        /// NumericSqlLiteral and written unquoted. When the counter passes 900 a new list opens
        /// with ") or {0} in ( ", so the caller wraps the result in "F in (" and ")" and formats
        /// {0} with the column name. Returns null for a null field, null or empty values, or an
        /// unsupported type.
        /// </summary>
        public static string GetFieldValueSqlStr(FieldDefine field, IList<string> values)
        {
            if (field == null || values == null || values.Count == 0)
                return null;
            int fieldAddedCount = 0;
            StringBuilder inBuffer = new StringBuilder();
            switch (field.Type)
            {
                case FieldType.date:
                case FieldType.dateTime:
                case FieldType.year:
                case FieldType.text:
                    foreach (string v in values){
                        fieldAddedCount += 1;
                        // The counter restarts at 0 on a split, before the current value is
                        // appended, so the first list holds 900 values and the 901st value opens
                        // the second list.
                        if (fieldAddedCount > 900){
                            fieldAddedCount = 0;
                            // Removes the comma after the last value of the list being closed.
                            inBuffer.Length -= 1;
                            inBuffer.Append(") or {0} in ( ");
                        }
                        // Doubling single quotes keeps a value such as O'Neil as one literal,
                        // 'O''Neil'; a null entry is written as the empty literal ''.
                        inBuffer.AppendFormat(@" '{0}',", v == null ? null : v.Replace("'", "''"));
                    }
                    inBuffer.Length -= 1;
                    return inBuffer.ToString();
                case FieldType.integer:
                case FieldType.floats:
                case FieldType.money:
                case FieldType.time:
                    foreach (string v in values)
                    {
                        fieldAddedCount += 1;
                        if (fieldAddedCount > 900)
                        {
                            fieldAddedCount = 0;
                            inBuffer.Length -= 1;
                            inBuffer.Append(") or {0} in ( ");
                        }
                        inBuffer.AppendFormat(@" {0},", NumericSqlLiteral(v));
                    }
                    inBuffer.Length -= 1;
                    return inBuffer.ToString();
                default:
                    return null;
            }
        }
        /// <summary>
        /// Renders values like the two-argument overload, but skips every value equal to
        /// exceptValue and returns null when nothing is left. values must not be null and must hold
        /// no null entries, since Equals is called on each entry.
        /// </summary>
        public static string GetFieldValueSqlStr(FieldDefine field, IList<string> values, string exceptValue)
        {
            if (field == null)
                return null;
            int fieldAddedCount = 0;
            StringBuilder inBuffer = new StringBuilder();
            switch (field.Type)
            {
                case FieldType.date:
                case FieldType.dateTime:
                case FieldType.year:
                case FieldType.text:
                    foreach (string v in values)
                    {
                        if (v.Equals(exceptValue)) continue;
                        fieldAddedCount += 1;
                        if (fieldAddedCount > 900)
                        {
                            fieldAddedCount = 0;
                            inBuffer.Length -= 1;
                            inBuffer.Append(") or {0} in ( ");
                        }
                        inBuffer.AppendFormat(@" '{0}',", v.Replace("'", "''"));
                    }
                    // Reached when every value matched exceptValue or values was empty; returning
                    // here avoids shortening an empty builder.
                    if (inBuffer.Length == 0)
                        return null;
                    inBuffer.Length -= 1;
                    return inBuffer.ToString();
                case FieldType.integer:
                case FieldType.floats:
                case FieldType.money:
                case FieldType.time:
                    foreach (string v in values)
                    {
                        if (v.Equals(exceptValue)) continue;
                        fieldAddedCount += 1;
                        if (fieldAddedCount > 900)
                        {
                            fieldAddedCount = 0;
                            inBuffer.Length -= 1;
                            inBuffer.Append(") or {0} in ( ");
                        }
                        inBuffer.AppendFormat(@" {0},", NumericSqlLiteral(v));
                    }
                    if (inBuffer.Length == 0)
                        return null;
                    inBuffer.Length -= 1;
                    return inBuffer.ToString();
                default:
                    return null;
            }
        }
        /// <summary>
        /// Validates without reformatting: the value must parse as a decimal under the invariant
        /// culture with NumberStyles.Float, which allows a sign, a decimal point, an exponent and
        /// surrounding white space. Otherwise a FormatException is thrown. The original string is
        /// returned, so the SQL gets exactly the text the caller passed.
        /// </summary>
        private static string NumericSqlLiteral(string v)
        {
            decimal parsed;
            if (v == null || !decimal.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
                throw new FormatException("Value is not a number: " + v);
            return v;
        }
        /// <summary>
        /// Upper bound on gather fields per chunk in SplitGatherTable; as an auto-property it
        /// starts at 0, so it must be set before splitting.
        /// </summary>
        public int MaxsFieldSupport{
            get;
            set;
        }       
    }
}
