/*
 * Builds SQL text for the entity-oriented views of a check result. These are a page of distinct
 * entities whose errors match the kind and report filters, the matching entity and error-row
 * totals, and a paged list of every error row with entity and formula details. Filters are fixed
 * in the constructor except SearchStr, which can be set afterwards and is used by the page and
 * both count queries. Private helpers append AND-joined fragments after fixed text ending in AND.
 * Paging comes last, because the Oracle form wraps the finished text by inserting a prefix at its
 * start.
 */
using System;
using System.Linq;
using System.Text;

using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.FmlRun
{
    public class EntityErrorDetailQueryCondition
    {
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
        /// 报表公式条件
        /// </summary>
        public readonly bool IsInfluenceReport;

        /// <summary>
        /// Selects ROWNUM wrapping or LIMIT paging and backslash doubling in MySQL literals; other
        /// types throw where paging is built.
        /// </summary>
        private readonly DatabaseType _databaseType;
  

        public EntityErrorDetailQueryCondition(DatabaseType databaseType, Guid checkId, string[] entityKeys, int startIndex, int pageCount,
            bool isShowError, bool isShowWarning, bool isShowPrompt,bool isInfluenceReport)
        {
            _databaseType = databaseType;
            CheckId = checkId;
            EntityKeys = entityKeys;
            StartIndex = startIndex;
            PageCount = pageCount;
            IsShowError = isShowError;
            IsShowWarning = isShowWarning;
            IsShowPrompt = isShowPrompt;
            IsInfluenceReport=isInfluenceReport;
        }

        /// <summary>
        /// 单位标题检索关键字
        /// </summary>
        public string SearchStr { get; set; }

        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// On MySQL, backslashes are doubled before single quotes, since MySQL literals treat
        /// backslash as an escape; Oracle only gets quote doubling.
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
        /// Splits keys into IN lists of at most 1000, joined by or inside one bracket so the OR
        /// group does not mix with the surrounding ANDs; e.g. 2500 keys give lists of 1000, 1000
        /// and 500.
        /// </summary>
        private void AddEntityKeys(StringBuilder sb)
        {
            if (EntityKeys == null || EntityKeys.Length == 0)
            {
                return;
            }
            #region 处理数条以上的情况
            sb.Append("and (t.ENTITY_KEY in (");
            for (int i = 0; i < EntityKeys.Length; i++)
            {
                // At each multiple of 1000 after the first key, the trailing comma is removed and
                // the current list closed before a new one opens.
                if (i % 1000 == 0 && i!=0)
                {
                    sb.Length -= ",".Length;
                    sb.Append(") or t.ENTITY_KEY in (");
                }
                sb.Append("'").Append(EscapeLiteral(EntityKeys[i])).Append("',");
            }
            sb.Length -= ",".Length;
            sb.Append(")) ");
            #endregion
        }

        /// <summary>
        /// Substring match on the entity title; only quotes and, on MySQL, backslashes are escaped,
        /// so % and _ in SearchStr still act as LIKE wildcards.
        /// </summary>
        private void AddQueryStr(StringBuilder sb)
        {
            if (string.IsNullOrEmpty(SearchStr))
            {
                return;
            }
            sb.Append(" AND t.ENTITY_TITLE like('%").Append(EscapeLiteral(SearchStr)).Append("%') ");
        }

        /// <summary>
        /// Written without a leading AND because the queries' fixed text ends in AND; N format
        /// gives 32 hex digits without hyphens.
        /// </summary>
        private void AddCheckId(StringBuilder sb)
        {
            sb.Append("t.Check_id = '").Append(CheckId.ToString("N")).Append("' ");
        }

        /// <summary>
        /// Must run after every other fragment. On Oracle it closes the text and then inserts the
        /// ROWNUM wrapper at position 0, so rows are numbered after the inner ORDER BY. StartIndex
        /// 21 with PageCount 20 keeps ROWNUM &lt;= 40 and RN &gt;= 21, rows 21 to 40.
        /// </summary>
        private void AddStartEndStr(StringBuilder sb)
        {
            switch (_databaseType)
            {
                //Oracle   
                case DatabaseType.Oracle:
                    // A PageCount of zero or less drops the upper bound, yet RN >= StartIndex
                    // still applies, so StartIndex 1 returns everything.
                    if (PageCount <= 0)
                    {
                        sb.Append(") C ) ");
                    }
                    else
                    {
                        sb.Append(") C WHERE ROWNUM <='").Append(StartIndex + PageCount - 1).Append("') ");
                    }
                    sb.Insert(0, "SELECT * FROM (SELECT ROWNUM RN,C.* FROM ( ");
                    sb.Append("WHERE RN >='").Append(StartIndex).Append("' ");
                    break;

                //MySql
                case DatabaseType.MySql:
                    // MySQL pages only for a positive PageCount, with offset StartIndex - 1.
                    if (PageCount > 0)
                    {
                        sb.Append(" LIMIT ").Append(StartIndex - 1).Append(",").Append(PageCount);
                    }
            		break;

                //不支持数据库
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", _databaseType));
            }
        }

        /// <summary>
        /// Selected kinds '4' (error), '1' (prompt) and '2' (warning) are joined by or inside one
        /// bracket; with no flag set it appends a test for kind '-1', which none of the flags
        /// selects.
        /// </summary>
        private void AddShowTypeByFormula(StringBuilder sql)
        {
            bool isFirstCondition = false;
            if (IsShowError)
            {
                sql.Append("and ( f.fml_kind = '4' ");//查询条件为错误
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
                sql.Append("f.fml_kind ='1' ");//查询条件为提示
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
                sql.Append("f.fml_kind ='2' ");//查询条件为警告
                isFirstCondition = true;
            }
            if (isFirstCondition)
            {
                sql.Append(") ");
            }
            else
            {
                sql.Append("and ( f.fml_kind = '-1' ) ");
            }

        }

        private void AddInfluReport(StringBuilder sql)
        {
            if (IsInfluenceReport)
            {
                sql.Append(" AND f.ISINFLUENCEREPORT = '1' ");//表示是影响报表的
            }
        }

        /// <summary>
        /// Count-based filter on the entity row: selected kinds are ORed, so any positive count
        /// matches; with no flag set it keeps only entities whose three counts are all zero.
        /// </summary>
        private void AddShowType(StringBuilder sb)
        {
            bool ifFirstCondation = false;
            if (IsShowError)
            {
                sb.Append("And( t.errorcount > '0' ");//查询条件为错误
                ifFirstCondation = true;
            }

            if (IsShowPrompt)
            {
                sb.Append(ifFirstCondation ? "OR t.promptcount > '0' " : "AND( t.promptcount > '0' ");//查询条件为提示
                ifFirstCondation =true;
            }

            if (IsShowWarning)
            {
                sb.Append(ifFirstCondation?"OR t.warnningcount > '0' ":"AND( t.warnningcount > '0' ");//查询条件为警告
                ifFirstCondation =true;
            }

            sb.Append(ifFirstCondation?") ":"AND ( t.errorcount = '0' and t.warnningcount = '0' and t.promptcount = '0' ) ");//不满足任何条件话则为安全         
        }

        /// <summary>
        /// Appended before AddStartEndStr so the sort sits inside the Oracle wrapper and before the
        /// MySQL LIMIT.
        /// </summary>
        private void AddOrder(StringBuilder sb)
        {
            sb.Append("Order by ENTITY_ORDER ");
        }

        /// <summary>
        /// DISTINCT covers the whole select list, so the join across formula and error rows
        /// collapses to one row per entity with its summary columns; helpers run in a fixed order,
        /// paging last.
        /// </summary>
        public string GetSql()
        {
            StringBuilder sb = new StringBuilder(@"select distinct (t.entity_key),t.data_version,t.entity_title,t.errorcount,t.promptcount,t.warnningcount,t.check_id,t.entity_order from sys_check_formula f,sys_check_errorinfo er,sys_check_entity t where er.check_id = t.check_id and er.check_id = f.check_id and t.entity_key = er.entity_key and er.fml_id = f.fml_id AND ");


            AddCheckId(sb);
            AddQueryStr(sb);
            AddEntityKeys(sb);
            AddShowTypeByFormula(sb);
            AddInfluReport(sb);
   
            AddOrder(sb);
            AddStartEndStr(sb);
            return sb.ToString();
        }

        /// <summary>
        /// Total for the entity pager: counts distinct entity keys under the same filters as
        /// GetSql, without order or paging.
        /// </summary>
        public string GetQueryTotalEntityCountSql()
        {
            StringBuilder sql = new StringBuilder(@"select count(distinct t.entity_key) NCOUNT from sys_check_formula f, sys_check_errorinfo er, sys_check_entity t where er.check_id = t.check_id and er.check_id = f.check_id and t.entity_key = er.entity_key and er.fml_id = f.fml_id AND ");

            AddCheckId(sql);             
            AddQueryStr(sql);
            AddEntityKeys(sql);
            AddShowTypeByFormula(sql);
            AddInfluReport(sql);

            return sql.ToString();
        }

        /// <summary>
        /// Counts joined error rows rather than entities under the same filters; an entity with
        /// three matching error rows adds three.
        /// </summary>
        public string GetQueryTotalErrorCountSql()
        {
            StringBuilder sql = new StringBuilder(@"select count(*) NCOUNT from sys_check_formula f, sys_check_errorinfo er, sys_check_entity t where er.check_id = t.check_id and er.check_id = f.check_id and t.entity_key = er.entity_key and er.fml_id = f.fml_id AND ");
            AddCheckId(sql);
            AddQueryStr(sql);
            AddEntityKeys(sql);
            AddShowTypeByFormula(sql);
            AddInfluReport(sql);

            return sql.ToString();
        }

        /// <summary>
        /// 查询所有的单位基本信息
        /// </summary>
        /// <returns></returns>
        public string GetAllEntityInfoSql()
        {
            // Lists every matching error row with entity, form and formula details, sorted by
            // entity order, form order and formula order; SearchStr is not applied here.
            StringBuilder sql = new StringBuilder();
            sql.Append("select * from(").Append("select ");
            // On Oracle, RNUMBER is assigned in the middle select after the inner sort, so it
            // follows that order.
            if(DatabaseType.Oracle==_databaseType){
                sql.Append("rownum RNUMBER,");
            }
            sql.Append("ENTITY_KEY,ENTITY_TITLE,FML_EXPLAIN, ")
                .Append("  FML_FORMID,FML_FORMTITLE,FML_KIND,ISINFLUENCEREPORT,")
                .Append("ERROR_EXPR,ERROR_DATA,DATAKEYINFO,FML_ID,ERROR_GUID,WILDCARDNUMINFO ")
                .Append("from (")
                .Append("select t.entity_key ENTITY_KEY,t.entity_title ENTITY_TITLE, b.fml_explain FML_EXPLAIN, ")
                .Append("f.fml_formid FML_FORMID,f.fml_formtitle FML_FORMTITLE,f.fml_kind FML_KIND,f.ISINFLUENCEREPORT ISINFLUENCEREPORT,")
                .Append("b.error_expr ERROR_EXPR,b.error_data ERROR_DATA,b.datakeyinfo DATAKEYINFO,b.fml_id FML_ID,b.ERROR_GUID ERROR_GUID,b.WILDCARDNUMINFO WILDCARDNUMINFO ")
                .Append("from sys_check_entity t,sys_check_errorinfo b,( select c.* , e.fm_order,d.fml_order from sys_check_formula c left join sys_formdefine e on c.fml_formid = e.fm_id left join sys_formula d on c.fml_id = d.fml_id ) f ")
                .Append("where t.check_id = b.check_id and t.check_id = f.check_id and b.fml_id = f.fml_id and b.check_id = f.check_id  ")
                .Append("and t.entity_key = b.entity_key and ");

            AddCheckId(sql);
            AddEntityKeys(sql);
            AddShowTypeByFormula(sql);
            AddInfluReport(sql);

            switch (_databaseType)
            {
                case DatabaseType.Oracle:
                    sql.Append("order by t.entity_order, f.fm_order nulls first, f.fml_order nulls first)) ");
                    // Keeps RNUMBER between StartIndex and StartIndex + PageCount - 1, e.g. 11 to
                    // 20 for StartIndex 11 and PageCount 10; without two positive values every row
                    // returns.
                    if (StartIndex > 0 && PageCount > 0)
                    {
                        sql.Append("where RNUMBER between ' ").Append(StartIndex).Append("' ")
                           .Append(" and '").Append(StartIndex + PageCount - 1).Append("'");
                    }

                    return sql.ToString();

                case DatabaseType.MySql:
                    sql.Append("ORDER BY t.entity_order, f.fm_order, f.fml_order )fff)ff ");
                    // Offset StartIndex - 1 with PageCount rows gives the same page as the Oracle
                    // range.
                    if (StartIndex > 0 && PageCount > 0)
                    {
                        sql.Append("LIMIT ").Append(StartIndex - 1).Append(",").Append(PageCount);
                    }

                    return sql.ToString();

                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", _databaseType));
            }
        }
    }
}
