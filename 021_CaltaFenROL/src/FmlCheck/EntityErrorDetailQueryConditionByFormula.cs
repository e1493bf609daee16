/*
 * Builds the SQL and the matching parameter arrays for reading one check's error records per
 * entity. The query can be narrowed to one formula, a set of entity keys, chosen error kinds and
 * formulas that affect reports, and it can be paged. AppendWhere writes the shared filter for both
 * the row query and the count query, and GetParameters adds a parameter exactly where AppendWhere
 * writes a placeholder. Each SQL text must therefore run with its own parameter method: the count
 * query with GetParameters, the row query with GetEntityErrorInfoByFormulaParameters. Paging is
 * written only for Oracle and MySQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.FmlCheck
{
    /// <summary>
    /// 按公式查询某次审核结果中出错单位的条件：一个公式在各单位上的出错记录，可按单位、出错类别过滤并分页。
    /// 语句中的取值都以参数传入（参数由 GetParameters 给出）。
    /// </summary>
    public class EntityErrorDetailQueryConditionByFormula
    {
        /// <summary>
        /// 表示某次检查结果
        /// </summary>
        public readonly Guid CheckId;

        /// <summary>
        /// 公式ID取此值时查全部公式的出错记录（不按公式过滤）
        /// </summary>
        public const int AllFormula = -1;

        /// <summary>
        /// 公式ID
        /// </summary>
        public readonly int FmlId;

        /// <summary>
        /// 指当前查询单位过滤条件
        /// </summary>
        public readonly string[] EntityKeys;

        /// <summary>
        /// 查询的起始序号（从1开始）
        /// </summary>
        public readonly int StartIndex;

        /// <summary>
        /// 每页的行数；不大于0时不分页
        /// </summary>
        public readonly int PageCount;

        /// <summary>
        /// 过滤错误
        /// </summary>
        public readonly bool IsShowError;

        /// <summary>
        /// 过滤警告
        /// </summary>
        public readonly bool IsShowWarning;

        /// <summary>
        /// 过滤提示
        /// </summary>
        public readonly bool IsShowPrompt;

        /// <summary>
        /// 只查影响报表的公式
        /// </summary>
        public readonly bool IsInfluenceReport;

        /// <summary>
        /// Chooses the paging syntax and paging parameters. Any other type is accepted here and
        /// fails only when a paged row query is built.
        /// </summary>
        private readonly DatabaseType _databaseType;

        public EntityErrorDetailQueryConditionByFormula(DatabaseType databaseType, Guid checkId, int fmlId, string[] entityKeys,
            int startIndex, int pageCount, bool isShowError, bool isShowWarning, bool isShowPrompt, bool isInfluenceReport)
        {
            _databaseType = databaseType;
            CheckId = checkId;
            FmlId = fmlId;
            EntityKeys = entityKeys;
            StartIndex = startIndex;
            PageCount = pageCount;
            IsShowError = isShowError;
            IsShowWarning = isShowWarning;
            IsShowPrompt = isShowPrompt;
            IsInfluenceReport = isInfluenceReport;
        }

        private bool IsPaged
        {
            // Both must be positive, so StartIndex 0 with PageCount 20 returns all rows unpaged.
            get { return StartIndex > 0 && PageCount > 0; }
        }

        /// <summary>
        /// 计数语句的参数：审核ID、公式ID、各单位主代码
        /// </summary>
        public IDaParameter[] GetParameters(IDao dao)
        {
            List<IDaParameter> parameters = new List<IDaParameter>();
            // The GUID is written with format N, 32 hex digits with no hyphens, so check_id must
            // be stored in that form to match.
            parameters.Add(dao.CreateParameter("CHECKID", DbType.String, CheckId.ToString("N")));
            if (FmlId != AllFormula)
                parameters.Add(dao.CreateParameter("FMLID", DbType.Int32, FmlId));
            if (EntityKeys != null)
            {
                for (int i = 0; i < EntityKeys.Length; i++)
                {
                    // Names run EKEY0, EKEY1 and so on, matching the index AppendWhere writes for
                    // each key.
                    parameters.Add(dao.CreateParameter("EKEY" + i, DbType.String, EntityKeys[i]));
                }
            }
            return parameters.ToArray();
        }

        /// <summary>
        /// 出错记录查询的参数（分页时含起止行）
        /// </summary>
        public IDaParameter[] GetEntityErrorInfoByFormulaParameters(IDao dao)
        {
            // Starts from the same parameters as the count query so the filter placeholders line
            // up; paging parameters are appended after them.
            List<IDaParameter> parameters = new List<IDaParameter>(GetParameters(dao));
            if (IsPaged)
            {
                // StartIndex 21 and PageCount 10 give ROWFROM 21 and ROWTO 30 for Oracle, both
                // inclusive, and ROWSKIP 20 and ROWTAKE 10 for MySQL. Other database types get no
                // paging parameters.
                switch (_databaseType)
                {
                    case DatabaseType.Oracle:
                        parameters.Add(dao.CreateParameter("ROWFROM", DbType.Int32, StartIndex));
                        parameters.Add(dao.CreateParameter("ROWTO", DbType.Int32, StartIndex + PageCount - 1));
                        break;
                    case DatabaseType.MySql:
                        parameters.Add(dao.CreateParameter("ROWSKIP", DbType.Int32, StartIndex - 1));
                        parameters.Add(dao.CreateParameter("ROWTAKE", DbType.Int32, PageCount));
                        break;
                }
            }
            return parameters.ToArray();
        }

        private void AppendWhere(StringBuilder sql, string token)
        {
            sql.Append("where t.check_id = b.check_id and t.check_id = f.check_id and b.fml_id = f.fml_id ")
               .Append("and t.entity_key = b.entity_key ")
               .Append("and t.check_id = ").Append(token).Append("CHECKID ");
            if (FmlId != AllFormula)
                sql.Append("and b.fml_id = ").Append(token).Append("FMLID ");
            if (EntityKeys != null && EntityKeys.Length > 0)
            {
                // Oracle takes at most 1000 items in one IN list, so the keys go in groups joined
                // by OR.
                sql.Append("and (t.entity_key in (");
                for (int i = 0; i < EntityKeys.Length; i++)
                {
                    // At every thousandth key, the trailing comma is dropped and a new IN list is
                    // opened, so 2500 keys make lists of 1000, 1000 and 500.
                    if (i % 1000 == 0 && i != 0)
                    {
                        sql.Length -= ",".Length;
                        sql.Append(") or t.entity_key in (");
                    }
                    sql.Append(token).Append("EKEY").Append(i).Append(",");
                }
                // Removes the comma after the last key before closing both parentheses.
                sql.Length -= ",".Length;
                sql.Append(")) ");
            }
            // 出错类别：4 错误，2 警告，1 提示；一个也没有选时结果为空
            List<string> kinds = new List<string>();
            if (IsShowError)
            {
                kinds.Add("f.fml_kind = '4'");
            }
            if (IsShowPrompt)
            {
                kinds.Add("f.fml_kind = '1'");
            }
            if (IsShowWarning)
            {
                kinds.Add("f.fml_kind = '2'");
            }
            if (kinds.Count == 0)
            {
                // A kind condition is always added, so the parenthesised group below is never
                // empty SQL.
                kinds.Add("f.fml_kind = '-1'");
            }
            sql.Append("and (").Append(string.Join(" or ", kinds.ToArray())).Append(") ");
            if (IsInfluenceReport)
            {
                sql.Append("and f.ISINFLUENCEREPORT = '1' ");
            }
        }

        /// <summary>
        /// 查询该公式在各单位上的出错记录，按单位顺序、出错顺序排列
        /// </summary>
        public string GetEntityErrorInfoByFormulaSql(IDao dao)
        {
            // Read from the dao on each call, so the text fits the dao it will run on.
            string token = dao.DatabaseParameterToken;
            StringBuilder sql = new StringBuilder();
            sql.Append("select t.entity_key ENTITY_KEY, t.entity_title ENTITY_TITLE, b.fml_explain FML_EXPLAIN, ")
               .Append("f.fml_formid FML_FORMID, f.fml_formtitle FML_FORMTITLE, f.fml_kind FML_KIND, ")
               .Append("b.error_expr ERROR_EXPR, b.error_data ERROR_DATA, b.datakeyinfo DATAKEYINFO, ")
               .Append("b.fml_id FML_FORMULAID, b.error_guid ERROR_ID, b.wildcardnuminfo WILDCARDNUMINFO ")
               .Append("from sys_check_entity t, sys_check_errorinfo b, sys_check_formula f ");
            AppendWhere(sql, token);
            // The order clause is part of the text that the Oracle wrapper encloses and that
            // MySQL's limit follows.
            sql.Append("order by t.entity_order, b.error_order ");
            if (!IsPaged)
            {
                return sql.ToString();
            }
            switch (_databaseType)
            {
                case DatabaseType.Oracle:
                    // ROWNUM is given out before ORDER BY, so the numbering goes on the sorted
                    // inner query.
                    sql.Insert(0, "select * from (select rownum RN, C.* from (");
                    // With ROWFROM 21 and ROWTO 30, the inner filter keeps the first 30 sorted
                    // rows and the outer one keeps numbers 21 to 30.
                    sql.Append(") C where rownum <= ").Append(token).Append("ROWTO) where RN >= ").Append(token).Append("ROWFROM");
                    return sql.ToString();
                case DatabaseType.MySql:
                    sql.Append("limit ").Append(token).Append("ROWSKIP, ").Append(token).Append("ROWTAKE");
                    return sql.ToString();
                default:
                    // Reached only when paging was asked for on a database type other than Oracle
                    // or MySQL.
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", _databaseType));
            }
        }

        /// <summary>
        /// 统计该公式的出错记录数（NCOUNT），不分页
        /// </summary>
        public string GetEntityErrorCountByFormulaSql(IDao dao)
        {
            // Shares the filter with the row query but has no ORDER BY or paging, so it gives the
            // total across all pages.
            StringBuilder sql = new StringBuilder("select count(*) NCOUNT from sys_check_entity t, sys_check_errorinfo b, sys_check_formula f ");
            AppendWhere(sql, dao.DatabaseParameterToken);
            return sql.ToString();
        }
    }
}
