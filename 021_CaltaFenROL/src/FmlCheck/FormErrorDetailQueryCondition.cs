/*
 * Builds SQL text for a check result's error views organised by form. One pair of queries counts
 * and pages the error rows of one form. Another pages the forms with their formula counts, and a
 * third pages the formulas of one form with how many entities fail each. The constructor fixes
 * every filter and paging value. Each public method appends fixed text, then the private Add
 * helpers in turn, and finally Oracle ROWNUM nesting or a MySQL LIMIT chosen by the database type,
 * throwing for any other type. Entity filtering can create a temporary table through the passed
 * DAO; the builders without a DAO argument only produce text.
 */
using System;
using System.Linq;
using System.Text;

using CaltaFen.Library.Log;
using CaltaFen.Library.DAO;

using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.FmlCheck
{
    public class FormErrorDetailQueryCondition
    {
        /// <summary>
        /// Chooses the paging syntax and whether backslashes are doubled in literals; the builders
        /// handle only Oracle and MySql.
        /// </summary>
        private readonly DatabaseType _databaseType;
        /// <summary>
        /// 表示某次检查结果
        /// </summary>
        public readonly Guid CheckId;

        /// <summary>
        /// 表示当前列表时查询的起始序号
        /// </summary>
        //起始序号
        public readonly int StartIndex;

        /// <summary>
        /// 当前列表查询的行数
        /// </summary>
        public readonly int PageCount;

        /// <summary>
        /// 当前列表对应的表格
        /// </summary>
        public readonly int FormId;
        /// <summary>
        /// 指当前查询单位过滤条件
        /// </summary>
        public readonly string[] EntityKeys;

        /// <summary>
        /// 过滤单位错误条件
        /// </summary>
        public readonly bool IsShowError;

        /// <summary>
        /// 过滤单位警告条件
        /// </summary>
        public readonly bool IsShowWarning;

        /// <summary>
        /// 过滤单位提示条件
        /// </summary>
        public readonly bool IsShowPrompt;

        /// <summary>
        /// 影响报表的标志
        /// </summary>
        public readonly bool IsShowInfluReport;

        /// <summary>
        /// StartIndex is 1-based: the builders turn it into ROWNUM-number &gt;= StartIndex on
        /// Oracle and an offset of StartIndex - 1 on MySQL, with PageCount rows per page.
        /// </summary>
        public FormErrorDetailQueryCondition(DatabaseType databaseType, Guid checkId, int formId, string[] entityKeys, int startIndex
             , int pageCount, bool isShowError, bool isShowWarning, bool isShowPrompt, bool isShowInfluReport)
        {
            _databaseType = databaseType;
            CheckId = checkId;
            FormId = formId;
            EntityKeys = entityKeys;
            StartIndex = startIndex;
            PageCount = pageCount;
            IsShowError = isShowError;
            IsShowWarning = isShowWarning;
            IsShowPrompt = isShowPrompt;
            IsShowInfluReport = isShowInfluReport;
        }

        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// MySQL string literals treat backslash as an escape, so it is doubled there before quotes
        /// are doubled; e.g. a\b'c becomes a\\b''c on MySQL and a\b''c on Oracle.
        /// </summary>
        private string EscapeLiteral(string value)
        {
            if (value != null && _databaseType == DatabaseType.MySql)
            {
                value = value.Replace("\\", "\\\\");
            }
            return EscapeSqlValue(value);
        }

        /// <summary>
        /// Appends one bracketed OR group of formula kinds: error is '4', prompt '1', warning '2'.
        /// With error and warning set the text is and ( f.fml_kind = '4' or f.fml_kind ='2' ). With
        /// no flag set it appends a test for kind '-1', which none of the flags selects.
        /// </summary>
        private void AddShowTypeByFormula(StringBuilder sql, string aliasName)
        {
            // Records whether the bracket is already open, so later kinds join with or instead of
            // opening another bracket.
            bool isFirstCondition = false;
            if (IsShowError)
            {
                sql.Append("and ( ").Append(aliasName).Append(".fml_kind = '4' ");//查询条件为错误
                isFirstCondition = true;
            }

            if (IsShowPrompt)
            {
                if (isFirstCondition)
                {
                    sql.Append("or ");
                }
                else
                {
                    sql.Append("and ( ");
                }
                sql.Append(aliasName).Append(".fml_kind ='1' ");//查询条件为提示
                isFirstCondition = true;
            }

            if (IsShowWarning)
            {
                if (isFirstCondition)
                {
                    sql.Append("or ");
                }
                else
                {
                    sql.Append("and ( ");
                }
                sql.Append(aliasName).Append(".fml_kind ='2' ");//查询条件为警告
                isFirstCondition = true;
            }

            if (isFirstCondition)
            {
                sql.Append(") ");
            }
            else
            {
                sql.Append("and ( ").Append(aliasName).Append(".fml_kind = '-1' ) ");
            }
        }

        /// <summary>
        /// Count-based filter on an entity summary alias: each selected kind adds its own And, so
        /// every selected count must be positive; nothing is appended when no flag is set.
        /// </summary>
        private void AddShowType(StringBuilder sql, string aliasName)
        {
            if (IsShowError)
            {
                sql.Append("And ").Append(aliasName).Append(".Errorcount > '0' ");//查询条件为错误
            }

            if (IsShowPrompt)
            {
                sql.Append("And ").Append(aliasName).Append(".promptcount > '0' ");//查询条件为提示
            }

            if (IsShowWarning)
            {
                sql.Append("And ").Append(aliasName).Append(".warnningcount > '0' ");//查询条件为警告
            }
        }

        /// <summary>
        /// Starts its condition without a leading AND, so each caller's fixed text ends with AND;
        /// the Guid is written in N format, 32 hex digits without hyphens.
        /// </summary>
        private void AddCheckId(StringBuilder sql, string aliasName)
        {
            sql.Append(aliasName).Append(".Check_id = '").Append(CheckId.ToString("N")).Append("' ");
        }

        /// <summary>
        /// A negative FormId means no form filter; otherwise the id is compared as a quoted
        /// literal.
        /// </summary>
        private void AddFormId(StringBuilder sql, string aliasName)
        {
            if (FormId < 0)
            {
                return;
            }
            sql.Append("AND ").Append(aliasName).Append(".FML_FORMID = '").Append(FormId).Append("' ");
        }

        /// <summary>
        /// Adds no filter for null or empty keys. Under 100 keys they are inlined as escaped
        /// literals. With 100 or more, CheckDataAccessImpl.CreateEntityTmpTable places them in a
        /// temporary table that a subquery then reads.
        /// </summary>
        private void AddEntity(StringBuilder sql, IDao dao, string aliasName)
        {
            if (EntityKeys == null||EntityKeys.Length==0)
            {
                return;
            }

            var childSql = new StringBuilder(" ");
            if (EntityKeys.Length < 100)
            {
                foreach (var item in EntityKeys)
                {
                    childSql.Append("'").Append(EscapeLiteral(item)).Append("',");
                }
                // Removes the trailing comma left by the loop: 'A','B', becomes 'A','B'.
                childSql.Length--;
            }
            else
            {

                var tmpTableName = CheckDataAccessImpl.CreateEntityTmpTable(EntityKeys.ToList(), dao);

                childSql.Append(" select DWZDM from ").Append(tmpTableName);               
        
            }


            sql.Append(" and ").Append(aliasName).Append(".ENTITY_KEY in ( ").Append(childSql).Append(" ) ");

        }

        private void AddInfluReport(StringBuilder sql, string alisName)
        {
            if (IsShowInfluReport)
            {
                sql.Append(" AND ").Append(alisName).Append(".ISINFLUENCEREPORT = '1' ");
            }
        }

        /// <summary>
        /// Counts error rows joined to their formula rows by check and formula id. The filters
        /// match the detail query, except that this count skips the form filter for a negative
        /// FormId.
        /// </summary>
        public string GetFormErrorInfoCountSql(IDao dao)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT COUNT(*) NCOUNT ")
                .Append("FROM SYS_CHECK_FORMULA f,SYS_CHECK_ERRORINFO t ")
                .Append("WHERE t.CHECK_ID = f.CHECK_ID AND t.FML_ID = f.FML_ID  AND ");
            // Like the detail query, this count filters units, here on the error table alias t.
            AddCheckId(sql, "f");
            AddFormId(sql, "f");
            AddEntity(sql, dao, "t");
            AddShowTypeByFormula(sql, "f");
            AddInfluReport(sql, "f");
            return sql.ToString();
        }

        /// <summary>
        /// Pages one form's error rows for the check, joined with entity titles and formula data;
        /// the inner query sorts by entity key, then formula order, with formulas lacking an order
        /// placed first on Oracle.
        /// </summary>
        public string GetFormErrorInfoSql(IDao dao)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("select * from( ")
                .Append("select ");
            // Oracle numbers rows here as ENUMBER; ROWNUM in this middle select is assigned after
            // the inner sort, so numbering follows that order. MySQL gets no such column and pages
            // with LIMIT.
            if (DatabaseType.Oracle == _databaseType)
            {
                sql.Append("rownum ENUMBER,");
            }
                
            sql.Append(" ENTITY_TITLE,FML_ID,FML_FORMID,FML_FORMTITLE,FML_KIND,ISINFLUENCEREPORT,ERROR_EXPR,ERROR_GUID ,ERROR_DATA,ENTITY_KEY,FML_EXPLAIN,DATAKEYINFO ,WILDCARDNUMINFO ")
                .Append("from ")
                .Append("( ")
                .Append("select b.entity_title ENTITY_TITLE, a.fml_explain FML_EXPLAIN, c.fml_id FML_ID,a.ERROR_GUID ERROR_GUID,  ")
                .Append("c.fml_formid FML_FORMID,c.fml_formtitle FML_FORMTITLE,c.fml_kind FML_KIND,c.ISINFLUENCEREPORT ISINFLUENCEREPORT,")
                .Append("a.error_expr ERROR_EXPR,a.error_data ERROR_DATA,a.ERROR_GUID ERROR_ID,a.entity_key ENTITY_KEY,a.datakeyinfo DATAKEYINFO,a.WILDCARDNUMINFO WILDCARDNUMINFO  ")
                .Append("from sys_check_errorinfo a,sys_check_entity b,(select f.*,d.fml_order from sys_check_formula f left join sys_formula d on f.fml_id = d.fml_id ) c ")
                .Append("where a.check_id = b.check_id and a.check_id = c.check_id  and ")
                .Append("b.entity_key = a.entity_key and  ")
                .Append("a.fml_id=c.fml_id and  a.check_id = '").Append(CheckId.ToString("N")).Append("' ")
                .Append(" and c.fml_formid = '").Append(FormId).Append("' ");
            AddEntity(sql, dao, "b");
            AddShowTypeByFormula(sql, "c");
            AddInfluReport(sql, "c");

            switch (_databaseType)
            {
                case DatabaseType.Oracle:
                    sql.Append("order by  b.entity_key,c.fml_order nulls first ")
                        .Append(") ");
                    // A page spans StartIndex to StartIndex + PageCount - 1: StartIndex 11 and
                    // PageCount 10 keep rownum <= 20, then ENUMBER >= 11, giving rows 11 to 20.
                    // Without two positive values the outer bracket is closed and all rows return.
                    if (StartIndex > 0 && PageCount > 0)
                    {
                        sql.Append("where rownum <= '").Append(StartIndex + PageCount - 1).Append("') ")
                            .Append("where ENUMBER >= '").Append(StartIndex).Append("'");
                    }
                    else
                    {
                        sql.Append(")");
                    }
                    return sql.ToString();

                case DatabaseType.MySql:
                    sql.Append("ORDER BY b.entity_key, c.fml_order )fff ) D ");
                    // LIMIT takes a zero-based offset, so StartIndex 11 and PageCount 10 give
                    // LIMIT 10,10, the same rows 11 to 20 as on Oracle.
                    if (StartIndex > 0 && PageCount > 0)
                    {
                        sql.Append("LIMIT ").Append(StartIndex - 1).Append(",").Append(PageCount);
                    }

                    return sql.ToString();

                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", _databaseType));
            }
        }

        /// <summary>
        /// Pages the forms that have formulas in this check, one row per form with its title and
        /// formula count as NCOUNT, ordered by form id; FormId and entity keys are not applied
        /// here.
        /// </summary>
        public string GetErrorForm()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT * FROM(  ")
                .Append("SELECT ");
            if (DatabaseType.Oracle == _databaseType)
            {
                sql.Append("ROWNUM RN,");
            }
            sql.Append("A.* ")
                .Append("FROM(  ")
                .Append("SELECT FML_FORMID,MAX(FML_FORMTITLE) FML_FORMTITLE,COUNT(FML_FORMID) NCOUNT ")
                .Append("FROM SYS_CHECK_FORMULA f WHERE f.check_id = '").Append(CheckId.ToString("N")).Append("' ");
            AddShowTypeByFormula(sql, "f");
            AddInfluReport(sql, "f");
            sql.Append("GROUP BY FML_FORMID ")
                .Append("ORDER BY FML_FORMID) A ");
            // Paging is appended even for negative values; the block below replaces this text when
            // both values are negative.
            switch (_databaseType)
            {
                case DatabaseType.Oracle:
                    sql.Append("WHERE ROWNUM <=  ").Append(StartIndex + PageCount - 1).Append(") ")
                        .Append("WHERE RN >=  ").Append(StartIndex);
                    break;

                case DatabaseType.MySql:
                    sql.Append(" ) B LIMIT ")
                        .Append(StartIndex - 1).Append(",").Append(PageCount);
                    break;

                default:
                    throw new DatabaseException(string.Format("不支持的数据类型{0}", _databaseType));
            }
            // Only when StartIndex and PageCount are both negative is the query rebuilt without
            // paging; if only one is negative the paged text is returned.
            if (StartIndex < 0 && PageCount < 0)
            {
                sql = new StringBuilder();
                sql.Append("SELECT * FROM (  ")
                    .Append("SELECT ");
                if (DatabaseType.Oracle == _databaseType)
                {
                    sql.Append("ROWNUM RN,");
                }

                sql.Append("A.* ")
                    .Append("FROM(  ")
                    .Append("SELECT FML_FORMID,MAX(FML_FORMTITLE) FML_FORMTITLE,COUNT(FML_FORMID) NCOUNT ")
                    .Append("FROM SYS_CHECK_FORMULA f WHERE f.check_id = '").Append(CheckId.ToString("N")).Append("' ");
                AddShowTypeByFormula(sql, "f");
                AddInfluReport(sql, "f");
                sql.Append("GROUP BY FML_FORMID ")
                    .Append("ORDER BY FML_FORMID) A ) B");
            }
            return sql.ToString();
        }

        /// <summary>
        /// Pages the formulas of one form that produced errors in this check. NCOUNT is the number
        /// of distinct entities failing each formula, and MAX picks one explanation, expression and
        /// kind per formula id.
        /// </summary>
        public string GetFmlErrorByForm()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT * FROM  ")
                .Append("( ")
                .Append("SELECT ");
            if (DatabaseType.Oracle == _databaseType)
            {
                sql.Append("ROWNUM RN,");
            }

            sql.Append("C.* FROM ")
                .Append("( ")
                .Append("SELECT COUNT(DISTINCT A.ENTITY_KEY) NCOUNT ,A.FML_ID FML_ID, ")
                .Append("MAX(A.FML_EXPLAIN) FML_EXPLAIN,MAX(A.ERROR_EXPR) ERROR_EXPR,MAX(f.FML_KIND) FML_KIND ")
                .Append("FROM SYS_CHECK_ERRORINFO A,SYS_CHECK_FORMULA f ")
                .Append("WHERE A.CHECK_ID = f.CHECK_ID AND A.FML_ID = f.FML_ID AND A.CHECK_ID ='")
                .Append(CheckId.ToString("N")).Append("' AND f.FML_FORMID = '").Append(FormId).Append("' ");
            AddShowTypeByFormula(sql, "f");
            AddInfluReport(sql, "f");
            sql.Append("GROUP BY A.FML_ID ")
                .Append("ORDER BY A.FML_ID ")
                .Append(") C ");
            // Paging is unconditional here and uses the same arithmetic as GetFormErrorInfoSql;
            // rows are numbered in A.FML_ID order.
            switch (_databaseType)
            {
                case DatabaseType.Oracle:
                    sql.Append("WHERE ROWNUM <= ").Append(StartIndex + PageCount - 1).Append(") ")
                        .Append("WHERE RN >=").Append(StartIndex);
                    return sql.ToString();

                case DatabaseType.MySql:
                    sql.Append(") D Limit ").Append(StartIndex - 1).Append(",").Append(PageCount);
                    return sql.ToString();

                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", _databaseType));
            }
        }
    }
}
