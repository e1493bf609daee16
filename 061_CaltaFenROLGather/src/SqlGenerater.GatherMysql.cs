/*
 * Generates the MySQL statements that roll child values up into a gather target table, with one
 * ISqlGenerater method per table kind. Each public method returns the table's clear statements
 * first. For every part returned by SplitGatherTable, it then adds one template formatted once per
 * level, from the assistant table's MaxLevel down to 1. The fixed kind, and floating tables
 * without an order field, update existing target rows from grouped child data; the other floating
 * kinds insert new rows. The level kinds cut classify codes into prefixes, one per configured
 * level, and group by those prefixes.
 */
using System;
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
    internal class GroupGatherSqlGeneraterMysql : SqlGeneraterBaseMysql, ISqlGenerater
    {
        public string[] BuildFixTableSql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            List<string> ret = new List<string>();
            // With no gather fields there is nothing to copy, so not even the clear statements are
            // returned.
            if (gtTable.GatherFields == null || gtTable.GatherFields.Count == 0)
            {
                return ret.ToArray();
            }
            // The clear statements sit at the front of the array, ahead of every per-level update.
            ret.AddRange(BuildClearSqlForFixTable(gtTable, assTable, periodsValue, false));

            List<GatherTableInfo> gtList = this.SplitGatherTable(gtTable);
            foreach (GatherTableInfo gt in gtList)
            {
                string selTemp = BuildFixTableSqlFormat(gt, assTable, periodsValue);
                // Each template holds a {0} for the level, and string.Format fills it in once per
                // level. With MaxLevel 3, a split part yields statements for levels 3, 2 and 1, in
                // that order.
                for (int level = assTable.MaxLevel; level >= 1; level--)
                {
                    ret.Add(string.Format(selTemp, level));
                }
            }

            return ret.ToArray();
        }

        internal string BuildFixTableSqlFormat(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            StringBuilder sb = new StringBuilder();

            // Builds a multi-table update in which target rows tt are joined to the grouped child
            // rows st and overwritten field by field.
            sb.Append(" update ");
            sb.Append(gtTable.TargetTableName).Append(" tt, ");
            sb.Append("(");
            sb.Append(this.BuildGroupSqlForChildren(
                gtTable, assTable, periodsValue, SqlType.st_Group, false));
            sb.Append(") st ");

            sb.Append(" set ");
            foreach (FieldDefine f in gtTable.GatherFields)
            {
                sb.AppendFormat(" tt.{0} = st.{0},", f.FieldName);
            }
            // Drops the comma after the last assignment.
            sb.Length -= 1;

            sb.Append(" where ");
            // Rows match on the business key and, when present, on the period. Classify fields
            // take no part in this match.
            sb.AppendFormat(" tt.{0} = st.{0} ", gtTable.BizField.FieldName);
            if (gtTable.PeriodField != null)
            {
                sb.AppendFormat(" and tt.{0} = st.{0} ", gtTable.PeriodField.FieldName);
            }

            return sb.ToString();
        }

        public string[] BuildFloatClassifySql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            // Without an order field, the Ex path is taken, and it updates rows matched on their
            // key and classify columns instead of inserting them.
            if (gtTable.OrderField == null)
            {
                //order字段为空为按不有序表格处理，采用新的集成策略
                return BuildFloatClassifySqlEx(gtTable, assTable, periodsValue);
            }

            List<string> ret = new List<string>();
            if (gtTable.GatherFields == null || gtTable.GatherFields.Count == 0)
            {
                return ret.ToArray();
            }
            // The clear statements come before every insert in the returned array.
            ret.AddRange(BuildClearSqlForFloatTable(gtTable, assTable, periodsValue, false));

            List<GatherTableInfo> gtList = this.SplitGatherTable(gtTable);
            foreach (GatherTableInfo gt in gtList)
            {

                string selTemp = this.BuildFloatClassifySqlFormat(gt, assTable, periodsValue);
                for (int level = assTable.MaxLevel; level >= 1; level--)
                {
                    ret.Add(string.Format(selTemp, level));
                }
            }
            return ret.ToArray();
        }

        internal string BuildFloatClassifySqlFormat(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            StringBuilder sb = new StringBuilder();

            // The columns are listed as business key, period, order, classify fields, then gather
            // fields. The select appended after them has to supply values in the same positions.
            sb.Append(" insert into ");
            sb.Append(gtTable.TargetTableName);
            sb.Append(" (");
            sb.Append(" ").Append(gtTable.BizField.FieldName).Append(",");
            if (gtTable.PeriodField != null)
            {
                sb.Append(" ").Append(gtTable.PeriodField.FieldName).Append(",");
            }
            if (gtTable.OrderField != null)
            {
                sb.Append(" ").Append(gtTable.OrderField.FieldName).Append(",");
            }
            if (gtTable.ClassifyFields != null)
            {
                foreach (FieldDefine f in gtTable.ClassifyFields)
                {
                    sb.Append(" ").Append(f.FieldName).Append(",");
                }
            }
            sb.Append(this.GetFieldsConnectStr(gtTable.GatherFields, "", false, false));
            sb.Append(") ");

            sb.Append(this.BuildGroupSqlForChildren(
                gtTable, assTable, periodsValue, SqlType.st_Group, true));

            return sb.ToString();
        }

        //It's designed for resolving the issue about SQL max expression number is not enough!! 
        public string[] BuildFloatClassifySqlEx(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            List<string> ret = new List<string>();
            if (gtTable.GatherFields == null || gtTable.GatherFields.Count == 0)
            {
                return ret.ToArray();
            }
            ret.AddRange(BuildClearSqlForFloatTable(gtTable, assTable, periodsValue, false));

            //backup the current config
            int tempCount = MaxsFieldSupport;
            // MaxsFieldSupport is shared state, so it is saved first and restored in finally, even
            // when splitting or building throws.
            try
            {
                //将行变量最多支持到450，降低日志记录长度
                MaxsFieldSupport = 450;

                // SplitGatherTable is called while the limit is 450, so the parts built here
                // follow that limit rather than the saved one.
                List<GatherTableInfo> gtList = this.SplitGatherTable(gtTable);
                foreach (GatherTableInfo gt in gtList)
                {
                    string selTemp = this.BuildFloatClassifySqlFormatEx(gt, assTable, periodsValue);
                    for (int level = assTable.MaxLevel; level >= 1; level--)
                    {
                        ret.Add(string.Format(selTemp, level));
                    }
                }
                // The finally block still runs after this return, so the old limit is back in
                // place before the caller gets the array.
                return ret.ToArray();
            }
            finally
            {
                //回复变量配置
                MaxsFieldSupport = tempCount;
            }
        }

        internal string BuildFloatClassifySqlFormatEx(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            StringBuilder sb = new StringBuilder();

            // update tbl1, (select xx from xx group by xx) as tbl2 set tbl1.xx = tbl2.xx where tbl1.xx = tbl2.xx
            sb.Append(" update ");
            sb.Append(gtTable.TargetTableName).Append(" tt, ");
            sb.Append("(");
            sb.Append(this.BuildGroupSqlForChildren(
                gtTable, assTable, periodsValue, SqlType.st_Group, false));
            sb.Append(") st ");

            // Each gather field of the target is set from the same-named column of the grouped
            // child rows, and the trailing comma is cut afterwards.
            sb.Append(" set ");
            foreach (FieldDefine f in gtTable.GatherFields)
            {
                sb.AppendFormat(" tt.{0} = st.{0},", f.FieldName);
            }
            sb.Length -= 1;

            sb.Append(" where ");
            sb.AppendFormat(" tt.{0} = st.{0} ", gtTable.BizField.FieldName);
            if (gtTable.PeriodField != null)
            {
                sb.AppendFormat(" and tt.{0} = st.{0} ", gtTable.PeriodField.FieldName);
            }
            // Unlike BuildFixTableSqlFormat, the match also covers every classify field, so each
            // classify combination updates only its own target row.
            if (gtTable.ClassifyFields != null && gtTable.ClassifyFields.Count > 0)
            {
                foreach (FieldDefine f in gtTable.ClassifyFields)
                {
                    sb.AppendFormat(" and tt.{0} = st.{0} ", f.FieldName);
                }
            }

            return sb.ToString();
        }

        public string[] BuildFloatCalcSql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            // Calc tables use the same statements as classify tables, including the switch to the
            // Ex path when there is no order field.
            return BuildFloatClassifySql(gtTable, assTable, periodsValue);
        }

        public string[] BuildFloatListSql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            List<string> ret = new List<string>();
            if (gtTable.GatherFields == null || gtTable.GatherFields.Count == 0)
            {
                return ret.ToArray();
            }
            // The clear statements again come first, then the per-level inserts for each split
            // part.
            ret.AddRange(BuildClearSqlForFloatTable(gtTable, assTable, periodsValue, false));
            List<GatherTableInfo> gtList = this.SplitGatherTable(gtTable);
            foreach (GatherTableInfo gt in gtList)
            {
                string selTemp = this.BuildFloatListSqlFormat(gt, assTable, periodsValue);
                for (int level = assTable.MaxLevel; level >= 1; level--)
                {
                    ret.Add(string.Format(selTemp, level));
                }
            }
            return ret.ToArray();
        }

        internal string BuildFloatListSqlFormat(GatherTableInfo gt, GatherAssistantTable assTable, string periodsValue)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(" insert into ");
            sb.Append(gt.TargetTableName);
            sb.Append(" (");
            // The insert columns follow the same order as in the classify insert: business key,
            // period, order, classify, then gather fields.
            sb.Append(gt.BizField.FieldName).Append(",");
            if (gt.PeriodField != null)
            {
                sb.Append(gt.PeriodField.FieldName).Append(",");
            }
            if (gt.OrderField != null)
            {
                sb.Append(gt.OrderField.FieldName).Append(",");
            }
            if (gt.ClassifyFields != null && gt.ClassifyFields.Count > 0)
            {
                sb.Append(this.GetFieldsConnectStr(gt.ClassifyFields)).Append(",");
            }
            sb.Append(this.GetFieldsConnectStr(gt.GatherFields));
            sb.Append(") ");
            // The extra trailing true is the only difference from the call made by the classify
            // insert.
            sb.Append(this.BuildGroupSqlForChildren(
                gt, assTable, periodsValue, SqlType.st_Group, true, true));

            return sb.ToString();
        }

        public string[] BuildFloatLevelClassifySql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            List<string> ret = new List<string>();
            if (gtTable.GatherFields == null || gtTable.GatherFields.Count == 0)
            {
                return ret.ToArray();
            }
            ret.AddRange(BuildClearSqlForFloatTable(gtTable, assTable, periodsValue, false));

            List<GatherTableInfo> gtList = this.SplitGatherTable(gtTable);
            foreach (GatherTableInfo gt in gtList)
            {
                string selTemp = this.BuildFloatLevelClassifySqlFormat(gt, assTable, periodsValue);
                for (int level = assTable.MaxLevel; level >= 1; level--)
                {
                    ret.Add(string.Format(selTemp, level));
                }
            }

            return ret.ToArray();
        }
        /// <summary>
        /// Builds "insert into target(columns)" followed by a select in three layers. The innermost
        /// layer reads source rows at the level {0}, relabels them with their parent id and turns
        /// each classify field into one code column per level prefix. The middle layer folds those
        /// code columns back into each classify field. An optional outer layer adds the order
        /// value.
        /// </summary>
        internal string BuildFloatLevelClassifySqlFormat(GatherTableInfo gt, GatherAssistantTable assTable, string periodsValue)
        {
            StringBuilder sb = new StringBuilder();

            // Adds up the level counts of all classify fields. For two fields with levels [2,4]
            // and [3] this gives 3, and any total above 1 turns on the rollup below.
            int totalLevelCount = 0;
            foreach (List<int> levelCounts in gt.ClassifyLevels)
            {
                totalLevelCount += levelCounts.Count;
            }

            sb.Append(" insert into ");
            sb.Append(gt.TargetTableName);
            sb.Append("(");
            sb.Append(gt.BizField.FieldName).Append(",");
            if (gt.PeriodField != null)
            {
                sb.Append(gt.PeriodField.FieldName).Append(",");
            }
            if (gt.OrderField != null)
            {
                sb.Append(gt.OrderField.FieldName).Append(",");
            }
            if (gt.ClassifyFields != null)
            {
                foreach (FieldDefine f in gt.ClassifyFields)
                {
                    sb.Append(f.FieldName).Append(",");
                }
            }
            sb.Append(this.GetFieldsConnectStr(gt.GatherFields));
            sb.Append(")");

            // ret keeps the insert header, while the builder is reused for the select that is
            // appended to it at the end.
            string ret = sb.ToString();

            sb.Length = 0;
            sb.Append(" select distinct ");
            sb.Append(gt.BizField.FieldName).Append(",");
            if (gt.PeriodField != null)
            {
                sb.Append(gt.PeriodField.FieldName).Append(",");
            }

            int fieldIdx = 1;
            if (gt.ClassifyFields != null)
            {
                for (int i = 0; i < gt.ClassifyFields.Count; i++)
                {
                    // A field with zero or one level gets exactly one code column from the inner
                    // select, so that column is copied as it is and fieldIdx moves on by one.
                    if (gt.ClassifyLevels[i].Count() <= 1)
                    {   //如果只有一个级次（或最末级）层次，则直接等于原数据。
                        sb.AppendFormat(" code{0} as {1},", fieldIdx++, gt.ClassifyFields[i].FieldName);
                    }
                    else
                    {
                        //IFnull(IFnull(IFnull(level1, level2), level3)..., levelN)
                        for (int j = 1; j < gt.ClassifyLevels[i].Count; j++)
                        {
                            // Nests the code columns of one field. For example, with 3 levels
                            // starting at code1 this builds IFNULL(IFNULL(code3, code2), code1).
                            // fieldIdx then moves on by 3.
                            sb.Append("IFNULL(");
                        }
                        sb.AppendFormat("code{0}", fieldIdx + gt.ClassifyLevels[i].Count - 1);
                        for (int j = gt.ClassifyLevels[i].Count - 1; j > 0; j--)
                        {
                            sb.AppendFormat(", code{0})", fieldIdx + j - 1);
                        }
                        sb.Append(" as ").Append(gt.ClassifyFields[i].FieldName).Append(",");

                        // Moves past all code columns of this field, so the numbering stays in
                        // step with the inner select, which emits one code column per level.
                        fieldIdx += gt.ClassifyLevels[i].Count;
                    }
                }
            }
            sb.Append(this.GetFieldsConnectStr(gt.GatherFields));

            sb.Append(" from ");
            sb.Append("(");

            sb.Append(" select ");
            // Each source row is reported under its parent id from the assistant table, so
            // grouping sums the children into their parent.
            sb.AppendFormat(" t2.{0} as {1},", assTable.FieldPid, gt.BizField.FieldName);
            if (gt.PeriodField != null)
            {
                sb.Append(" t1.").Append(gt.PeriodField.FieldName).Append(",");
            }

            fieldIdx = 1;
            if (gt.ClassifyFields != null)
            {
                for (int i = 0; i < gt.ClassifyFields.Count; i++)
                {
                    //只要最末级或则没有设置时，直接按原值传递
                    if (gt.ClassifyLevels[i].Count < 1 ||
                        (gt.ClassifyLevels[i].Count == 1 && gt.ClassifyLevels[i][0] == gt.ClassifyFields[i].Size))
                    {
                        // A field with no levels, or with one level equal to its full Size, passes
                        // its raw value through as a single code column.
                        sb.AppendFormat("t1.{0} as code{1},", gt.ClassifyFields[i].FieldName, fieldIdx++);
                    }
                    else
                    {
                        for (int j = 0; j < gt.ClassifyLevels[i].Count; j++)
                        {
                            // Otherwise each level becomes a prefix of the code. With levels
                            // [2,4,6], the code 010203 gives 01, 0102 and 010203 as three code
                            // columns.
                            sb.AppendFormat(" substring(t1.{0}, 1, {1}) as code{2},",
                                gt.ClassifyFields[i].FieldName, gt.ClassifyLevels[i][j], fieldIdx++);
                        }
                    }
                }
            }

            sb.Append(this.GetFieldsConnectStr(gt.GatherFields, "t1", true, false));

            sb.Append(" from ");
            sb.Append(gt.SrcTableName);
            sb.AppendFormat(" t1 left join {0} t2 ", assTable.Table);

            // The where clause on t2's level also drops source rows that found no assistant entry
            // in this left join, since their t2 columns are NULL.
            sb.AppendFormat(" on t1.{0} = t2.{1} ", gt.BizField.FieldName, assTable.FieldId);

            sb.Append(" where ");
            // "{0}" is written in as literal text so that the later string.Format puts the level
            // number here.
            sb.AppendFormat(" t2.{0} = {1} ", assTable.FieldLevel, "{0}");
            if (gt.Filters != null && gt.Filters.Count > 0)
            {
                foreach (string filter in gt.Filters)
                {
                    // Each filter is itself a format string, and its {0} receives the alias t1.
                    sb.Append(" and ").AppendFormat(filter, "t1");
                }
            }

            sb.Append(" group by ");
            // Grouping starts with the parent id and the period, so sums never mix parents or
            // periods.
            sb.Append(" t2.").Append(assTable.FieldPid).Append(",");
            if (gt.PeriodField != null)
            {
                sb.Append(" t1.").Append(gt.PeriodField.FieldName).Append(",");
            }

            if (gt.ClassifyFields != null)
            {
                // The first classify field is grouped by its raw value when it has no level or a
                // single full-length level, and otherwise by its first-level prefix.
                if (gt.ClassifyLevels[0].Count < 1
                    || (gt.ClassifyLevels[0].Count == 1 && gt.ClassifyFields[0].Size == gt.ClassifyLevels[0][0]))
                {
                    sb.Append(" t1.").Append(gt.ClassifyFields[0].FieldName).Append(",");
                }
                else
                {
                    sb.AppendFormat(" substring(t1.{0}, 1, {1}),",
                        gt.ClassifyFields[0].FieldName, gt.ClassifyLevels[0][0]);
                }
            }

            if (totalLevelCount > 1 && gt.ClassifyFields != null)
            {
                sb.Append(" rollup(");
                for (int i = 0; i < gt.ClassifyFields.Count; i++)
                {
                    // The first field enters the rollup only when it has two or more levels, and
                    // then only from its second level on, because its first level is already in
                    // the plain group by. Rows that roll up a finer prefix carry NULL there, and
                    // the IFNULL chain above then falls back to the next coarser code.
                    if (i != 0 || gt.ClassifyLevels[0].Count >= 2)
                    {
                        if (gt.ClassifyLevels[i].Count < 1)
                        {
                            sb.Append(" t1.").Append(gt.ClassifyFields[i].FieldName).Append(",");
                        }
                        else
                        {
                            int startLevel = (i == 0) ? 1 : 0;
                            for (int j = startLevel; j < gt.ClassifyLevels[i].Count; j++)
                            {
                                sb.AppendFormat(" substring(t1.{0}, 1, {1}),",
                                    gt.ClassifyFields[i].FieldName, gt.ClassifyLevels[i][j]);
                            }
                        }
                    }
                }
            }

            // Removes the trailing comma of the last group-by or rollup item.
            sb.Length -= 1;

            // This closes the rollup list when one was emitted, and always the derived table
            // opened after "from". The outer query needs a closed derived table in both cases.
            sb.Append(totalLevelCount > 1 && gt.ClassifyFields != null ? "))" : ")");

            string sel = sb.ToString();
            // With an order field, the select is wrapped once more so that the order column, taken
            // from GetMysqlSeqNext's expression, sits after the period and lines up with the
            // insert column list.
            if (gt.OrderField != null)
            {
                sb.Length = 0;
                sb.Append(" select ");
                sb.Append(gt.BizField.FieldName).Append(",");
                if (gt.PeriodField != null)
                {
                    sb.Append(gt.PeriodField.FieldName).Append(",");
                }
                sb.AppendFormat("{0} as {1},", GatherParamsGetter.GetMysqlSeqNext(gt.Table), gt.OrderField.FieldName);
                if (gt.ClassifyFields != null)
                {
                    foreach (FieldDefine f in gt.ClassifyFields)
                    {
                        sb.Append(f.FieldName).Append(",");
                    }
                }
                sb.Append(this.GetFieldsConnectStr(gt.GatherFields));
                sb.Append(" from ");
                sb.Append("(").Append(sel).Append(")");
                sel = sb.ToString();
            }

            // The insert header and the select are joined into a single template that still holds
            // the {0} level placeholder.
            return ret + sel;
        }


        public string[] BuildFloatLevelListSql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            List<string> ret = new List<string>();
            if (gtTable.GatherFields == null || gtTable.GatherFields.Count == 0)
            {
                return ret.ToArray();
            }
            // As with the other kinds, the clear statements come first, followed by the per-level
            // inserts, deepest level first.
            ret.AddRange(BuildClearSqlForFloatTable(gtTable, assTable, periodsValue, false));

            List<GatherTableInfo> gtList = this.SplitGatherTable(gtTable);
            foreach (GatherTableInfo gt in gtList)
            {
                string selTemp = this.BuildFloatLevelListSqlFormat(gt, assTable, periodsValue);
                for (int level = assTable.MaxLevel; level >= 1; level--)
                {
                    ret.Add(string.Format(selTemp, level));
                }
            }

            return ret.ToArray();
        }
        /// <summary>
        /// Has the same shape as BuildFloatLevelClassifySqlFormat, but the inner select has no
        /// group by or rollup, so each source row at the level becomes one inserted row under its
        /// parent id.
        /// </summary>
        internal string BuildFloatLevelListSqlFormat(GatherTableInfo gt, GatherAssistantTable assTable, string periodsValue)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(" insert into ");
            sb.Append(gt.TargetTableName);
            sb.Append("(");
            sb.Append(gt.BizField.FieldName).Append(",");
            if (gt.PeriodField != null)
            {
                sb.Append(gt.PeriodField.FieldName).Append(",");
            }
            if (gt.OrderField != null)
            {
                sb.Append(gt.OrderField.FieldName).Append(",");
            }
            if (gt.ClassifyFields != null)
            {
                foreach (FieldDefine f in gt.ClassifyFields)
                {
                    sb.Append(f.FieldName).Append(",");
                }
            }
            sb.Append(this.GetFieldsConnectStr(gt.GatherFields));
            sb.Append(")");

            string ret = sb.ToString();

            sb.Length = 0;
            sb.Append(" select distinct ");
            sb.Append(gt.BizField.FieldName).Append(",");
            if (gt.PeriodField != null)
            {
                sb.Append(gt.PeriodField.FieldName).Append(",");
            }

            // Code columns are numbered from 1 in the same way as in the inner select below, so
            // each classify field reads back its own code columns.
            int fieldIdx = 1;
            if (gt.ClassifyFields != null)
            {
                for (int i = 0; i < gt.ClassifyFields.Count; i++)
                {
                    if (gt.ClassifyLevels[i].Count() <= 1)
                    {
                        sb.AppendFormat(" code{0} as {1},", fieldIdx++, gt.ClassifyFields[i].FieldName);
                    }
                    else
                    {
                        //IFnull(IFnull(IFnull(level1, level2), level3)..., levelN)
                        for (int j = 1; j < gt.ClassifyLevels[i].Count; j++)
                        {
                            sb.Append("IFNULL(");
                        }
                        sb.AppendFormat("code{0}", fieldIdx + gt.ClassifyLevels[i].Count - 1);
                        for (int j = gt.ClassifyLevels[i].Count - 1; j > 0; j--)
                        {
                            sb.AppendFormat(", code{0})", fieldIdx + gt.ClassifyLevels[i].Count - 1 - j);
                        }
                        sb.Append(" as ").Append(gt.ClassifyFields[i].FieldName).Append(",");

                        // Moves past all of this field's code columns, keeping the numbering in
                        // step with the inner select.
                        fieldIdx += gt.ClassifyLevels[i].Count;
                    }
                }
            }
            sb.Append(this.GetFieldsConnectStr(gt.GatherFields));

            sb.Append(" from ");
            sb.Append("(");

            sb.Append(" select ");
            // Source rows are relabelled with the parent id from the assistant table, so each
            // child row is inserted under its parent.
            sb.AppendFormat(" t2.{0} as {1},", assTable.FieldPid, gt.BizField.FieldName);
            if (gt.PeriodField != null)
            {
                sb.Append(" t1.").Append(gt.PeriodField.FieldName).Append(",");
            }

            fieldIdx = 1;
            if (gt.ClassifyFields != null)
            {
                for (int i = 0; i < gt.ClassifyFields.Count; i++)
                {
                    //只要最末级或则没有设置时，直接按原值传递
                    if (gt.ClassifyLevels[i].Count < 1 ||
                        (gt.ClassifyLevels[i].Count == 1 && gt.ClassifyLevels[i][0] == gt.ClassifyFields[i].Size))
                    {
                        sb.AppendFormat("t1.{0} as code{1},", gt.ClassifyFields[i].FieldName, fieldIdx++);
                    }
                    else
                    {
                        for (int j = 0; j < gt.ClassifyLevels[i].Count; j++)
                        {
                            sb.AppendFormat(" substring(t1.{0}, 1, {1}) as code{2},",
                                gt.ClassifyFields[i].FieldName, gt.ClassifyLevels[i][j], fieldIdx++);
                        }
                    }
                }
            }

            // Passes false as the third argument, where the level classify version passes true.
            sb.Append(this.GetFieldsConnectStr(gt.GatherFields, "t1", false, false));

            sb.Append(" from ");
            sb.Append(gt.SrcTableName);
            sb.AppendFormat(" t1 left join {0} t2 ", assTable.Table);

            sb.AppendFormat(" on t1.{0} = t2.{1} ", gt.BizField.FieldName, assTable.FieldId);

            sb.Append(" where ");
            // The literal "{0}" is replaced with the level when the template is formatted.
            sb.AppendFormat(" t2.{0} = {1} ", assTable.FieldLevel, "{0}");
            if (gt.Filters != null && gt.Filters.Count > 0)
            {
                foreach (string filter in gt.Filters)
                {
                    sb.Append(" and ").AppendFormat(filter, "t1");
                }
            }

            // Only the derived table is closed here, since no rollup list is opened in this
            // version.
            sb.Append(")");

            string sel = sb.ToString();
            if (gt.OrderField != null)
            {
                sb.Length = 0;
                sb.Append(" select ");
                sb.Append(gt.BizField.FieldName).Append(",");
                if (gt.PeriodField != null)
                {
                    sb.Append(gt.PeriodField.FieldName).Append(",");
                }
                // The order column is placed after the period, matching its position in the insert
                // column list.
                sb.AppendFormat("{0} as {1},", GatherParamsGetter.GetMysqlSeqNext(gt.Table), gt.OrderField.FieldName);
                if (gt.ClassifyFields != null)
                {
                    foreach (FieldDefine f in gt.ClassifyFields)
                    {
                        sb.Append(f.FieldName).Append(",");
                    }
                }
                sb.Append(this.GetFieldsConnectStr(gt.GatherFields));
                sb.Append(" from ");
                sb.Append("(").Append(sel).Append(")");
                sel = sb.ToString();
            }

            return ret + sel;
        }

    }
}
