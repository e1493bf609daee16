/*
 * Builds SQL text that rolls values up a parent-child hierarchy held in an assistant table, which
 * has id, parent id and level columns. Fixed tables are updated in place; float tables get either
 * inserted rows or updates from grouped child rows. Each public Build*Sql returns an empty array
 * when there are no gather fields. Otherwise it starts with the base class's clear statements,
 * splits the job with SplitGatherTable, and turns each part into a template whose only open
 * placeholder {0} is a level. It formats that template once per level, from assTable.MaxLevel down
 * to 1, so the order of the returned array is part of the result.
 */
namespace CaltaFen.ROL.Gather
{
    using CaltaFen.Nep.Extensions;
    using CaltaFen.ROL.Definitions;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Holds no fields of its own. MaxsFieldSupport from the base class is the only state it
    /// changes, and only temporarily, in BuildFloatClassifySqlEx.
    /// </summary>
    internal class GroupGatherSqlGenerater : SqlGeneraterBase, ISqlGenerater
    {
        /// <summary>
        /// Trace with MaxLevel 3 and one part from SplitGatherTable: the clear statements come
        /// first, then the template formatted with 3, 2 and 1. The level-i update writes the rows
        /// whose key is the parent id of level-i assistant rows, so deeper parents are written
        /// before their own parents.
        /// </summary>
        public string[] BuildFixTableSql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            List<string> sql = new List<string>();
            // The early return also skips the clear statements, so a table with nothing to sum is
            // left untouched.
            if ((gtTable.GatherFields == null) || (gtTable.GatherFields.Count == 0))
            {
                return sql.ToArray();
            }

            sql.AddRange(this.BuildClearSqlForFixTable(gtTable, assTable, periodsValue, false));

            List<GatherTableInfo> gtTableList = this.SplitGatherTable(gtTable);
            foreach (GatherTableInfo subTable in gtTableList)
            {
                string sqlTemplate = this.BuildFixTableSqlFormat(subTable, assTable, periodsValue);

                // The loop stops at 1, so no statement is built for level 0.
                for (int i = assTable.MaxLevel; i >= 1; i--)
                {
                    sql.Add(string.Format(sqlTemplate, i));
                }
            }

            return sql.ToArray();
        }

        /// <summary>
        /// Produces one row-value update. The target's gather columns are set from a correlated
        /// select over the grouped child query st, matched on the key and, for period tables, also
        /// on the period. Only target rows that are the FieldPid of some assistant row at the
        /// templated level are changed.
        /// </summary>
        internal string BuildFixTableSqlFormat(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            StringBuilder sqlTemplate = new StringBuilder();
            sqlTemplate.Append(" update ");
            sqlTemplate.Append(gtTable.TargetTableName).Append(" tt ");
            sqlTemplate.Append(" set (");
            foreach (FieldDefine fieldInfo in gtTable.GatherFields)
            {
                sqlTemplate.AppendFormat(" tt.{0},", fieldInfo.FieldName);
            }
            // The trim expects at least one gather field, which the public callers check. With
            // none, it would cut the opening parenthesis instead of a comma.
            sqlTemplate.Length = sqlTemplate.Length - 1;//去末尾的,
            sqlTemplate.Append(" ) = ( ");
            sqlTemplate.Append(" select ");

            foreach (FieldDefine fieldInfo in gtTable.GatherFields)
            {
                sqlTemplate.AppendFormat(" st.{0},", fieldInfo.FieldName);
            }
            sqlTemplate.Length -= 1; // 去末尾的,

            sqlTemplate.Append(" from (");
            sqlTemplate.Append(this.BuildGroupSqlForChildren(gtTable, assTable, periodsValue, SqlType.st_Group, false, false));
            sqlTemplate.Append(" ) st ");
            sqlTemplate.Append(" where ");
            sqlTemplate.AppendFormat(" tt.{0} = st.{0} ", gtTable.BizField.FieldName);

            if (gtTable.PeriodField != null)
            {
                sqlTemplate.AppendFormat(" and tt.{0} = st.{0} ", gtTable.PeriodField.FieldName);
            }

            sqlTemplate.Append(" ) "); // update 
            sqlTemplate.Append(" where exists (");
            // "{0}" is passed as an argument, so AppendFormat writes it literally. It then
            // survives as the level placeholder that string.Format fills later. For the same
            // reason, nothing else spliced into the template may contain braces.
            sqlTemplate.AppendFormat("select 1 from {0} c3 where c3.{1}={2} ", assTable.Table, assTable.FieldLevel, "{0}");

            // 只更新本次会计期的数据
            if (gtTable.PeriodField != null)
            {
                // periodsValue is placed inside IN (...) as-is, so it must already be a SQL list
                // such as 1,2,3.
                sqlTemplate.AppendFormat(" and tt.{0} in ({1}) ", gtTable.PeriodField.FieldName, periodsValue);
            }
            sqlTemplate.AppendFormat(" and tt.{0} = c3.{1} ", gtTable.BizField.FieldName, assTable.FieldPid);
            sqlTemplate.Append(" ) ");

            return sqlTemplate.ToString();
        }

        public string[] BuildFloatClassifySql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            // With no OrderField, rows are updated in place through BuildFloatClassifySqlEx. With
            // one, new rows are inserted through BuildFloatClassifySqlFormat.
            if (gtTable.OrderField == null)
            {
                return this.BuildFloatClassifySqlEx(gtTable, assTable, periodsValue);
            }

            List<string> sql = new List<string>();
            if ((gtTable.GatherFields == null) || (gtTable.GatherFields.Count == 0))
            {
                return sql.ToArray();
            }

            sql.AddRange(this.BuildClearSqlForFloatTable(gtTable, assTable, periodsValue, false));

            List<GatherTableInfo> gtTableList = this.SplitGatherTable(gtTable);
            foreach (GatherTableInfo subTable in gtTableList)
            {
                string sqlTemplate = this.BuildFloatClassifySqlFormat(subTable, assTable, periodsValue);

                for (int i = assTable.MaxLevel; i >= 1; i--)
                {
                    sql.Add(string.Format(sqlTemplate, i));
                }
            }

            return sql.ToArray();
        }

        /// <summary>
        /// Insert-select matches columns by position. This list (key, optional period, optional
        /// order, classify fields, then gather fields) has to line up with the child query
        /// requested below with the insert flag set.
        /// </summary>
        internal string BuildFloatClassifySqlFormat(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            StringBuilder sqlTemplate = new StringBuilder();
            sqlTemplate.Append(" insert into ");
            sqlTemplate.Append(gtTable.TargetTableName).Append(" tt ");
            sqlTemplate.Append(" (");

            sqlTemplate.Append(" tt.").Append(gtTable.BizField.FieldName).Append(",");

            if (gtTable.PeriodField != null)
            {
                sqlTemplate.Append(" tt.").Append(gtTable.PeriodField.FieldName).Append(",");
            }

            if (gtTable.OrderField != null)
            {
                sqlTemplate.Append(" tt.").Append(gtTable.OrderField.FieldName).Append(",");
            }

            if (gtTable.ClassifyFields != null)
            {
                foreach (FieldDefine fieldInfo in gtTable.ClassifyFields)
                {
                    sqlTemplate.Append(" tt.").Append(fieldInfo.FieldName).Append(",");
                }
            }

            sqlTemplate.Append(this.GetFieldsConnectStr(gtTable.GatherFields, "tt", false, false));
            sqlTemplate.Append(") ");

            // 下级子分组汇总
            sqlTemplate.Append(this.BuildGroupSqlForChildren(gtTable, assTable, periodsValue, SqlType.st_Group, true, false));

            return sqlTemplate.ToString();
        }

        /// <summary>
        ///  方法1：
        /// 创建的临时表，没有自动生成值表的OrderField用字段，不能生成时序字段
        /// </summary>
        /// <param name="gtTable"></param>
        /// <param name="assTable"></param>
        /// <param name="periodsValue"></param>
        /// <returns></returns>
        public string[] BuildFloatClassifySqlEx(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            List<string> sql = new List<string>();
            if ((gtTable.GatherFields == null) || (gtTable.GatherFields.Count == 0))
            {
                return sql.ToArray();
            }

            sql.AddRange(this.BuildClearSqlForFloatTable(gtTable, assTable, periodsValue, false));

            // Saves the current limit so the finally block can restore it. The value 450 applies
            // only while this method splits and builds, and the restore also runs when an
            // exception escapes, so later calls on this instance see the original limit.
            int oMaxsFieldSupport = this.MaxsFieldSupport;
            try
            {
                this.MaxsFieldSupport = 450;
                List<GatherTableInfo> gtTableList = this.SplitGatherTable(gtTable); // 限制字段数，使用字段条数
                foreach (GatherTableInfo subTable in gtTableList)
                {
                    string sqlTemplate = this.BuildFloatClassifySqlFormatEx(subTable, assTable, periodsValue);

                    for (int i = assTable.MaxLevel; i >= 1; i--)
                    {
                        sql.Add(string.Format(sqlTemplate, i));
                    }
                }

                return sql.ToArray();
            }
            finally
            {
                this.MaxsFieldSupport = oMaxsFieldSupport;
            }
        }

        /// <summary>
        /// Uses the same row-value update as the fixed-table form, but adds each classify field to
        /// the correlation, so a target row takes only the sums of its own category. The closing
        /// WHERE comes from BuildGroupSqlForChildrenWhereExists with alias st rather than from a c3
        /// exists clause.
        /// </summary>
        internal string BuildFloatClassifySqlFormatEx(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            StringBuilder sqlTemplate = new StringBuilder();

            sqlTemplate.Append(" update ");
            sqlTemplate.Append(gtTable.TargetTableName).Append(" tt ");
            sqlTemplate.Append(" set (");
            foreach (FieldDefine fieldInfo in gtTable.GatherFields)
            {
                sqlTemplate.AppendFormat(" tt.{0},", fieldInfo.FieldName);
            }
            sqlTemplate.Length = sqlTemplate.Length - 1;//去末尾的,
            sqlTemplate.Append(" ) = ( ");
            sqlTemplate.Append(" select ");

            foreach (FieldDefine fieldInfo in gtTable.GatherFields)
            {
                sqlTemplate.AppendFormat(" st.{0},", fieldInfo.FieldName);
            }
            sqlTemplate.Length -= 1; // 去末尾的,

            sqlTemplate.Append(" from (");
            sqlTemplate.Append(this.BuildGroupSqlForChildren(gtTable, assTable, periodsValue, SqlType.st_Group, false, false));
            sqlTemplate.Append(" ) st ");
            sqlTemplate.Append(" where ");
            sqlTemplate.AppendFormat(" tt.{0} = st.{0} ", gtTable.BizField.FieldName);

            if (gtTable.PeriodField != null)
            {
                sqlTemplate.AppendFormat(" and tt.{0} = st.{0} ", gtTable.PeriodField.FieldName);
            }

            if (gtTable.ClassifyFields != null && gtTable.ClassifyFields.Count > 0)
            {
                foreach (FieldDefine fieldInfo in gtTable.ClassifyFields)
                {
                    sqlTemplate.AppendFormat(" and tt.{0} = st.{0} ", fieldInfo.FieldName);
                }
            }
            sqlTemplate.Append(" ) "); // update 

            // 注意此where条件不是update语句的而是下级汇总中调整前的，无需调整年度分组类别汇总
            sqlTemplate.Append(this.BuildGroupSqlForChildrenWhereExists(gtTable, assTable, periodsValue, SqlType.st_Group, false, false, "st"));

            return sqlTemplate.ToString();
        }

        public string[] BuildFloatCalcSql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            // Calculated float tables take the classify path unchanged, including its choice
            // between update and insert on OrderField.
            return this.BuildFloatClassifySql(gtTable, assTable, periodsValue);
        }

        public string[] BuildFloatListSql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            List<string> sql = new List<string>();
            if ((gtTable.GatherFields == null) || (gtTable.GatherFields.Count == 0))
            {
                return sql.ToArray();
            }

            sql.AddRange(this.BuildClearSqlForFloatTable(gtTable, assTable, periodsValue, false));

            List<GatherTableInfo> gtTableList = this.SplitGatherTable(gtTable);
            foreach (GatherTableInfo subTable in gtTableList)
            {
                string sqlTemplate = this.BuildFloatListSqlFormat(subTable, assTable, periodsValue);

                for (int i = assTable.MaxLevel; i >= 1; i--)
                {
                    sql.Add(string.Format(sqlTemplate, i));
                }
            }

            return sql.ToArray();
        }

        /// <summary>
        /// Like the classify insert, except that classify columns come from GetFieldsConnectStr and
        /// the child query is requested with both flags true. The column list still has to match
        /// that query position by position.
        /// </summary>
        internal string BuildFloatListSqlFormat(GatherTableInfo gt, GatherAssistantTable assTable, string periodsValue)
        {
            StringBuilder sqlTemplate = new StringBuilder();

            sqlTemplate.Append(" insert into ");
            sqlTemplate.Append(gt.TargetTableName).Append(" tt ");
            sqlTemplate.Append(" (");

            sqlTemplate.Append(" tt.").Append(gt.BizField.FieldName).Append(",");
            if (gt.PeriodField != null)
            {
                sqlTemplate.Append(" tt.").Append(gt.PeriodField.FieldName).Append(",");
            }

            if (gt.OrderField != null)
            {
                sqlTemplate.Append(" tt.").Append(gt.OrderField.FieldName).Append(",");
            }

            if (gt.ClassifyFields != null && gt.ClassifyFields.Count > 0)
            {
                sqlTemplate.Append(this.GetFieldsConnectStr(gt.ClassifyFields, "tt", false, false)).Append(",");
            }
            sqlTemplate.Append(this.GetFieldsConnectStr(gt.GatherFields, "tt", false, false));
            sqlTemplate.Append(") ");

            // 下级汇总
            sqlTemplate.Append(this.BuildGroupSqlForChildren(gt, assTable, periodsValue, SqlType.st_Group, true, true));

            return sqlTemplate.ToString();
        }

        public string[] BuildFloatLevelClassifySql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            List<string> sql = new List<string>();
            if ((gtTable.GatherFields == null) || (gtTable.GatherFields.Count == 0))
            {
                return sql.ToArray();
            }

            sql.AddRange(this.BuildClearSqlForFloatTable(gtTable, assTable, periodsValue, false));

            // Uses the same clear, split and deepest-first level loop as the other builders. All
            // level-specific work is in BuildFloatLevelClassifySqlFormat.
            List<GatherTableInfo> gtTableList = this.SplitGatherTable(gtTable);
            foreach (GatherTableInfo subTable in gtTableList)
            {
                string sqlTemplate = this.BuildFloatLevelClassifySqlFormat(subTable, assTable, periodsValue);

                for (int i = assTable.MaxLevel; i >= 1; i--)
                {
                    sql.Add(string.Format(sqlTemplate, i));
                }
            }

            return sql.ToArray();
        }

        /// <summary>
        /// Builds an insert plus a select distinct over a derived table. That table groups source
        /// rows by parent id, period and classify-code prefixes. ClassifyLevels must be non-null
        /// even without classify fields, because it is summed first, and it needs one entry per
        /// classify field. A non-null ClassifyFields must have at least one entry, because index 0
        /// is read for the GROUP BY.
        /// </summary>
        internal string BuildFloatLevelClassifySqlFormat(GatherTableInfo gt, GatherAssistantTable assTable, string periodsValue)
        {
            StringBuilder sqlTemplate = new StringBuilder();
            Int32 total = 0;
            // total counts every prefix length across all classify fields; only a total above 1
            // adds a rollup. For example, [[2,4,6]] gives 3 and [[4]] gives 1.
            foreach (List<int> levelListItem in gt.ClassifyLevels)
            {
                total += levelListItem.Count;
            }

            sqlTemplate.Append(" insert into ");
            sqlTemplate.Append(gt.TargetTableName);
            sqlTemplate.Append("(");
            sqlTemplate.Append(gt.BizField.FieldName).Append(",");
            if (gt.PeriodField != null)
            {
                sqlTemplate.Append(gt.PeriodField.FieldName).Append(",");
            }

            if (gt.OrderField != null)
            {
                sqlTemplate.Append(gt.OrderField.FieldName).Append(",");
            }

            if (gt.ClassifyFields != null)
            {
                foreach (FieldDefine fieldInfo in gt.ClassifyFields)
                {
                    sqlTemplate.Append(fieldInfo.FieldName).Append(",");
                }
            }

            sqlTemplate.Append(this.GetFieldsConnectStr(gt.GatherFields, null, false, false));
            sqlTemplate.Append(")");

            String insertSql = sqlTemplate.ToString();
            sqlTemplate.Length = 0;

            sqlTemplate.Append(" select distinct ");
            sqlTemplate.Append(gt.BizField.FieldName).Append(",");
            if (gt.PeriodField != null)
            {
                sqlTemplate.Append(gt.PeriodField.FieldName).Append(",");
            }

            // In the outer select, each classify field uses as many codeN columns as it has
            // levels, or one when it has 0 or 1. For levels [2,4,6] starting at code1 this yields
            // NVL(NVL(code3, code2), code1), which picks the longest prefix that is not null, and
            // codeLevel moves on to 4.
            Int32 codeLevel = 1;
            if ((gt.ClassifyFields != null))
            {
                for (int i = 0; i < gt.ClassifyFields.Count; i++)
                {
                    // 分类字段不拆分等级
                    if (gt.ClassifyLevels[i].Count.To<Int32>() <= 1)
                    {
                        sqlTemplate.AppendFormat(" code{0} as {1},", codeLevel++, gt.ClassifyFields[i].FieldName);
                        continue;
                    }

                    // 分类字段拆分等级
                    for (int n = 1; n < gt.ClassifyLevels[i].Count; n++)
                    {
                        sqlTemplate.Append("NVL(");
                    }

                    sqlTemplate.AppendFormat("code{0}", codeLevel + (gt.ClassifyLevels[i].Count - 1));
                    for (int j = gt.ClassifyLevels[i].Count - 1; j > 0; j--)
                    {
                        sqlTemplate.AppendFormat(", code{0})", codeLevel + (j - 1));
                    }

                    sqlTemplate.Append(" as ").Append(gt.ClassifyFields[i].FieldName).Append(",");

                    codeLevel += gt.ClassifyLevels[i].Count;
                }
            }

            sqlTemplate.Append(this.GetFieldsConnectStr(gt.GatherFields, null, false, false));

            sqlTemplate.Append(" from ");
            sqlTemplate.Append("(");


            sqlTemplate.Append(" select ");
            sqlTemplate.AppendFormat(" t2.{0} as {1},", assTable.FieldPid, gt.BizField.FieldName);

            if (gt.PeriodField != null)
            {
                sqlTemplate.Append(" t1.").Append(gt.PeriodField.FieldName).Append(",");
            }

            // The inner select numbers its codes by the same counts, so each codeN read by the
            // outer NVL exists here. A field with no levels, or with one level equal to its Size,
            // is taken whole. Otherwise each level gives one prefix, e.g. substr(t1.f, 1, 2) as
            // code1 through substr(t1.f, 1, 6) as code3.
            Int32 subLevel = 1;
            if ((gt.ClassifyFields != null))
            {
                for (int i = 0; i < gt.ClassifyFields.Count; i++)
                {
                    if (gt.ClassifyLevels[i].Count < 1 || (gt.ClassifyLevels[i].Count == 1 && gt.ClassifyLevels[i][0] == gt.ClassifyFields[i].Size))
                    {
                        sqlTemplate.AppendFormat("t1.{0} as code{1},", gt.ClassifyFields[i].FieldName, subLevel++);
                    }
                    else
                    {
                        for (int j = 0; j < gt.ClassifyLevels[i].Count; j++)
                        {
                            sqlTemplate.AppendFormat(" substr(t1.{0}, 1, {1}) as code{2},", gt.ClassifyFields[i].FieldName, gt.ClassifyLevels[i][j], subLevel++);
                        }
                    }
                }
            }

            sqlTemplate.Append(this.GetFieldsConnectStr(gt.GatherFields, "t1", true, false));
            sqlTemplate.Append(" from ");
            sqlTemplate.Append(gt.SrcTableName);
            // Joins the source key to the assistant id. Rows are grouped under t2.FieldPid, which
            // becomes the key written to the target.
            sqlTemplate.AppendFormat(" t1 left join {0} t2 ", assTable.Table);
            sqlTemplate.AppendFormat(" on t1.{0} = t2.{1} ", gt.BizField.FieldName, assTable.FieldId);

            // 汇总其本身
            sqlTemplate.Append(" where ");
            // As in the fixed-table template, "{0}" is an argument here, so it stays as the level
            // placeholder.
            sqlTemplate.AppendFormat(" t2.{0} = {1} ", assTable.FieldLevel, "{0}");

            if (gt.Filters != null && gt.Filters.Count > 0)
            {
                foreach (string item in gt.Filters)
                {
                    // Each filter is itself a format string whose {0} becomes the source alias,
                    // e.g. "{0}.X = 1" becomes "t1.X = 1". Its braces are used up here and so do
                    // not clash with the level placeholder.
                    sqlTemplate.Append(" and ").AppendFormat(item, "t1");
                }
            }

            sqlTemplate.Append(" group by ");
            sqlTemplate.Append(" t2.").Append(assTable.FieldPid).Append(",");
            if (gt.PeriodField != null)
            {
                sqlTemplate.Append(" t1.").Append(gt.PeriodField.FieldName).Append(",");
            }

            // 分类字段START
            if ((gt.ClassifyFields != null))
            {
                // The first field's first prefix, or the whole field, stays in the fixed GROUP BY,
                // so rollup never makes a total without it. It is the same expression as code1 in
                // the inner select.
                if (gt.ClassifyLevels[0].Count < 1 || (gt.ClassifyLevels[0].Count == 1 && gt.ClassifyFields[0].Size == gt.ClassifyLevels[0][0]))
                {
                    sqlTemplate.Append(" t1.").Append(gt.ClassifyFields[0].FieldName).Append(",");
                }
                else
                {
                    sqlTemplate.AppendFormat(" substr(t1.{0}, 1, {1}),", gt.ClassifyFields[0].FieldName, gt.ClassifyLevels[0][0]);
                }
            }
            // 分类字段END

            //按级次汇总也用rollup汇总分类字段的所有层级组合，在非第1级分类字段时，首次要前移一级汇总（否则会出现与一级分类字段的组合汇总）
            if (total > 1 && gt.ClassifyFields != null)
            {
                // Trace for one field with levels [2,4,6]: GROUP BY pid, period, substr(f,1,2),
                // rollup(substr(f,1,4), substr(f,1,6)). This yields groups at 6, 4 and 2
                // characters. Rolled-up codes are null, so the outer NVL falls back to the shorter
                // prefix.
                sqlTemplate.Append(" rollup(");
                for (int i = 0; i < gt.ClassifyFields.Count; i++)
                {
                    if (i == 0 && gt.ClassifyLevels[0].Count < 2) // 第一个一定不参与rollup的是首要是第一个字段且层级不参与分级处理的
                    {
                        continue;
                    }

                    if (gt.ClassifyLevels[i].Count < 1)
                    {
                        sqlTemplate.Append(" t1.").Append(gt.ClassifyFields[i].FieldName).Append(",");
                    }
                    else
                    {
                        // Level 0 of the first field is already fixed in the GROUP BY, so its
                        // rollup starts at the second prefix; later fields start at their first.
                        int lasIndex = 0;
                        if (i != 0)
                        {
                            lasIndex = 0;
                        }
                        else
                        {
                            lasIndex = 1;
                        }

                        for (int j = lasIndex; j < gt.ClassifyLevels[i].Count; j++)
                        {
                            sqlTemplate.AppendFormat(" substr(t1.{0}, 1, {1}),", gt.ClassifyFields[i].FieldName, gt.ClassifyLevels[i][j]);
                        }
                    }
                }

                // Every field after the first adds at least one column, and a first field that
                // reaches this point has two or more levels. So the rollup list is never empty
                // when its last comma is trimmed here.
                sqlTemplate.Length -= 1;
                sqlTemplate.Append("),");
            }

            // Removes the last comma, then the closing parenthesis ends the derived table.
            sqlTemplate.Length -= 1;
            sqlTemplate.Append(")");

            String subSql = sqlTemplate.ToString();
            // With an OrderField, the distinct query is wrapped in another select that adds
            // GetSeqNext(gt.Table) as the order column. It sits between period and classify
            // fields, the same position the insert list gives it.
            if (gt.OrderField != null)
            {
                sqlTemplate.Length = 0;
                sqlTemplate.Append(" select ");
                sqlTemplate.Append(gt.BizField.FieldName).Append(",");
                if (gt.PeriodField != null)
                {
                    sqlTemplate.Append(gt.PeriodField.FieldName).Append(",");
                }

                sqlTemplate.AppendFormat("{0} as {1},", GatherParamsGetter.GetSeqNext(gt.Table), gt.OrderField.FieldName);
                if (gt.ClassifyFields != null)
                {
                    foreach (FieldDefine fieldInfo in gt.ClassifyFields)
                    {
                        sqlTemplate.Append(fieldInfo.FieldName).Append(",");
                    }
                }

                sqlTemplate.Append(this.GetFieldsConnectStr(gt.GatherFields, null, false, false));
                sqlTemplate.Append(" from ");
                sqlTemplate.Append("(").Append(subSql).Append(")");

                subSql = sqlTemplate.ToString();
            }

            return insertSql + subSql;
        }

        public string[] BuildFloatLevelListSql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue)
        {
            List<string> sql = new List<string>();
            if ((gtTable.GatherFields == null) || (gtTable.GatherFields.Count == 0))
            {
                return sql.ToArray();
            }

            sql.AddRange(this.BuildClearSqlForFloatTable(gtTable, assTable, periodsValue, false));

            List<GatherTableInfo> gtTableList = this.SplitGatherTable(gtTable);
            foreach (GatherTableInfo subTable in gtTableList)
            {
                // Uses the same clear, split and deepest-first level loop; the statement itself
                // comes from BuildFloatLevelListSqlFormat.
                string sqlTemplate = this.BuildFloatLevelListSqlFormat(subTable, assTable, periodsValue);

                for (int i = assTable.MaxLevel; i >= 1; i--)
                {
                    sql.Add(string.Format(sqlTemplate, i));
                }
            }

            return sql.ToArray();
        }

        /// <summary>
        /// The list form of the level insert has the same column list, outer NVL codes and inner
        /// prefix codes, but no GROUP BY or rollup. Each source row at the level therefore yields
        /// one row under its parent, and select distinct drops exact duplicates. Gather columns are
        /// taken from t1 with the third flag false.
        /// </summary>
        internal string BuildFloatLevelListSqlFormat(GatherTableInfo gt, GatherAssistantTable assTable, string periodsValue)
        {
            StringBuilder sqlTemplate = new StringBuilder();

            sqlTemplate.Append(" insert into ");
            sqlTemplate.Append(gt.TargetTableName);
            sqlTemplate.Append("(");
            sqlTemplate.Append(gt.BizField.FieldName).Append(",");
            if (gt.PeriodField != null)
            {
                sqlTemplate.Append(gt.PeriodField.FieldName).Append(",");
            }

            if (gt.OrderField != null)
            {
                sqlTemplate.Append(gt.OrderField.FieldName).Append(",");
            }

            if (gt.ClassifyFields != null)
            {
                foreach (FieldDefine fieldInfo in gt.ClassifyFields)
                {
                    sqlTemplate.Append(fieldInfo.FieldName).Append(",");
                }
            }

            sqlTemplate.Append(this.GetFieldsConnectStr(gt.GatherFields, null, false, false));
            sqlTemplate.Append(")");

            string insertSql = sqlTemplate.ToString();
            sqlTemplate.Length = 0;

            sqlTemplate.Append(" select distinct ");
            sqlTemplate.Append(gt.BizField.FieldName).Append(",");
            if (gt.PeriodField != null)
            {
                sqlTemplate.Append(gt.PeriodField.FieldName).Append(",");
            }

            Int32 codeLevel = 1;
            if ((gt.ClassifyFields != null))
            {
                for (int i = 0; i < gt.ClassifyFields.Count; i++)
                {
                    // 分类字段不拆分等级
                    if (gt.ClassifyLevels[i].Count.To<Int32>() <= 1)
                    {
                        sqlTemplate.AppendFormat(" code{0} as {1},", codeLevel++, gt.ClassifyFields[i].FieldName);
                        continue;
                    }

                    // 分类字段拆分等级
                    for (int n = 1; n < gt.ClassifyLevels[i].Count; n++)
                    {
                        sqlTemplate.Append("NVL(");
                    }

                    sqlTemplate.AppendFormat("code{0}", codeLevel + (gt.ClassifyLevels[i].Count - 1));
                    for (int j = gt.ClassifyLevels[i].Count - 1; j > 0; j--)
                    {
                        sqlTemplate.AppendFormat(", code{0})", codeLevel + (gt.ClassifyLevels[i].Count - 1 - j));
                    }

                    sqlTemplate.Append(" as ").Append(gt.ClassifyFields[i].FieldName).Append(",");

                    codeLevel += gt.ClassifyLevels[i].Count;
                }
            }

            sqlTemplate.Append(this.GetFieldsConnectStr(gt.GatherFields, null, false, false));
            sqlTemplate.Append(" from ");
            sqlTemplate.Append("(");

            sqlTemplate.Append(" select ");
            sqlTemplate.AppendFormat(" t2.{0} as {1},", assTable.FieldPid, gt.BizField.FieldName);

            if (gt.PeriodField != null)
            {
                sqlTemplate.Append(" t1.").Append(gt.PeriodField.FieldName).Append(",");
            }

            Int32 subLevel = 1;
            if ((gt.ClassifyFields != null))
            {
                for (int i = 0; i < gt.ClassifyFields.Count; i++)
                {
                    if (gt.ClassifyLevels[i].Count < 1 || (gt.ClassifyLevels[i].Count == 1 && gt.ClassifyLevels[i][0] == gt.ClassifyFields[i].Size))
                    {
                        sqlTemplate.AppendFormat("t1.{0} as code{1},", gt.ClassifyFields[i].FieldName, subLevel++);
                    }
                    else
                    {
                        for (int j = 0; j < gt.ClassifyLevels[i].Count; j++)
                        {
                            sqlTemplate.AppendFormat(" substr(t1.{0}, 1, {1}) as code{2},", gt.ClassifyFields[i].FieldName, gt.ClassifyLevels[i][j], subLevel++);
                        }
                    }
                }
            }

            sqlTemplate.Append(this.GetFieldsConnectStr(gt.GatherFields, "t1", false, false));
            sqlTemplate.Append(" from ");
            sqlTemplate.Append(gt.SrcTableName);
            sqlTemplate.AppendFormat(" t1 left join {0} t2 ", assTable.Table);
            sqlTemplate.AppendFormat(" on t1.{0} = t2.{1} ", gt.BizField.FieldName, assTable.FieldId);

            // 汇总其本身
            sqlTemplate.Append(" where ");
            sqlTemplate.AppendFormat(" t2.{0} = {1} ", assTable.FieldLevel, "{0}");

            if (gt.Filters != null && gt.Filters.Count > 0)
            {
                foreach (string item in gt.Filters)
                {
                    sqlTemplate.Append(" and ").AppendFormat(item, "t1");
                }
            }

            // Closes the derived table. Unlike the grouped form, there is no trailing comma to
            // trim, because the clause ends with the WHERE conditions.
            sqlTemplate.Append(")");
            string subSql = sqlTemplate.ToString();
            // Uses the same order-column wrapper as the classify form, in the same column
            // position.
            if (gt.OrderField != null)
            {
                sqlTemplate.Length = 0;
                sqlTemplate.Append(" select ");
                sqlTemplate.Append(gt.BizField.FieldName).Append(",");
                if (gt.PeriodField != null)
                {
                    sqlTemplate.Append(gt.PeriodField.FieldName).Append(",");
                }

                sqlTemplate.AppendFormat("{0} as {1},", GatherParamsGetter.GetSeqNext(gt.Table), gt.OrderField.FieldName);
                if (gt.ClassifyFields != null)
                {
                    foreach (FieldDefine fieldInfo in gt.ClassifyFields)
                    {
                        sqlTemplate.Append(fieldInfo.FieldName).Append(",");
                    }
                }

                sqlTemplate.Append(this.GetFieldsConnectStr(gt.GatherFields, null, false, false));

                sqlTemplate.Append(" from ");
                sqlTemplate.Append("(").Append(subSql).Append(")");

                subSql = sqlTemplate.ToString();
            }

            return insertSql + subSql;
        }
    }
}
