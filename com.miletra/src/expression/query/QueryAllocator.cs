/*
 * Hands out QueryTable and QueryField objects and integer UIDs, deduplicating at two levels.
 * AllocTable maps a key built from table name, period modifier, restriction and optional dimension
 * translation to one table with a generated alias. Alloc then maps alias plus upper-cased field
 * name, plus an LJ marker, to one field. Field, SQL-expression and lookup UIDs all come from the
 * shared _lastUID counter, which only grows and skips any UID held by an allocated or traced
 * field. Allocation takes a lock on the instance, and nothing is ever removed from the
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using com.miletra.expression.common;
using com.miletra.period;

namespace com.miletra.expression.query
{
    /// <summary>
    /// 分配查询表与查询字段。表名、时期修正、维度限定相同的字段落在同一个 QueryTable；
    /// 同一表中的同名字段只分配一次，得到同一个 UID。
    /// </summary>
    public class QueryAllocator
    {
        /// <summary>
        /// Keyed by the full table key built in AllocTable. Its Count also drives alias numbering,
        /// which works because entries are never removed.
        /// </summary>
        private readonly Dictionary<string, QueryTable> _tables = new Dictionary<string, QueryTable>(StringComparer.Ordinal);
        /// <summary>
        /// Case-insensitive, so GetTableByAlias("t1") finds table T1.
        /// </summary>
        private readonly Dictionary<string, QueryTable> _tablesByAlias = new Dictionary<string, QueryTable>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Keyed by alias + "." + upper-cased field name, with "#LJ" appended for cumulative
        /// fields. For example, "T1.AMOUNT" and "T1.AMOUNT#LJ" are two separate fields with two
        /// UIDs.
        /// </summary>
        private readonly Dictionary<string, QueryField> _fields = new Dictionary<string, QueryField>(StringComparer.Ordinal);
        private readonly Dictionary<int, QueryField> _fieldsByUID = new Dictionary<int, QueryField>();
        /// <summary>
        /// UID to field for GetTracedQueryField. A traced UID may differ from the UID of the field
        /// it points to when PreserveField hit an existing field.
        /// </summary>
        private readonly Dictionary<int, QueryField> _tracedFields = new Dictionary<int, QueryField>();
        /// <summary>
        /// Keyed by alias + "|" + SQL text, compared ordinally and case-sensitively.
        /// </summary>
        private readonly Dictionary<string, QuerySqlExpr> _sqlExprs = new Dictionary<string, QuerySqlExpr>(StringComparer.Ordinal);
        /// <summary>
        /// Key packs a (keyUID, valueUID) pair into one long; see AllocLookupUID.
        /// </summary>
        private readonly Dictionary<long, int> _lookupUIDs = new Dictionary<long, int>();
        /// <summary>
        /// Last UID handed out by the counter. It starts at 0, so the first automatic UID is 1.
        /// </summary>
        private int _lastUID;

        /// <summary>分配表的全部维度下、没有修正和限定的字段</summary>
        public QueryField AllocField(string tableName, string fieldName, int dataType, DimensionSet tableDimensions)
        {
            // The builder carries no modifier, restriction or translation, so the field lands on
            // the table keyed by name alone. For example, table "sales" gets key "SALES[][]".
            return AllocField(new QueryFieldBuilder(tableName, fieldName, dataType, tableDimensions));
        }

        public QueryField AllocField(IQueryField field)
        {
            // UID 0 means no preferred UID, so Alloc takes the next free counter value.
            return Alloc(field, 0);
        }

        /// <summary>
        /// 以指定的 UID 预分配字段，并可由 GetTracedQueryField 按该 UID 找到。
        /// 相同的查询已经分配过时返回已有的字段，其 UID 与 uid 不同。
        /// </summary>
        public QueryField PreserveField(IQueryField field, int uid)
        {
            // Alloc keeps uid only when it is positive and unused; otherwise the field gets a
            // counter UID. It is still registered under the requested uid on the next line.
            QueryField queryField = Alloc(field, uid);
            _tracedFields[uid] = queryField;
            return queryField;
        }

        /// <summary>登记字段，以便按 UID 找回</summary>
        public void TraceQueryField(QueryField queryField)
        {
            lock (this)
            {
                // A later registration under the same UID replaces the earlier one.
                _tracedFields[queryField.UID] = queryField;
            }
        }

        /// <summary>按 UID 找回登记过的字段，没有时为 null</summary>
        public QueryField GetTracedQueryField(int uid)
        {
            lock (this)
            {
                QueryField queryField;
                // An unknown UID leaves the out value null, which is what the caller receives.
                _tracedFields.TryGetValue(uid, out queryField);
                return queryField;
            }
        }

        /// <summary>按别名找查询表，没有时为 null</summary>
        public QueryTable GetTableByAlias(string alias)
        {
            lock (this)
            {
                QueryTable table;
                _tablesByAlias.TryGetValue(alias, out table);
                return table;
            }
        }

        /// <summary>
        /// 把累计字段按时期展开为各期的字段。时点数给出两项：本期与上年末期，累计值为两者之差；
        /// 其它数据给出本年第一期到本期的各期，累计值为各项之和。
        /// </summary>
        public List<QueryField> ExpandLjQueryField(QueryField ljField, string period, bool isTime)
        {
            PeriodWrapper current = new PeriodWrapper(period);
            List<string> periods = new List<string>();
            // Time-point data needs only the current period and the prior year's last period. All
            // other data lists every period of the year up to the current one, in ascending order.
            if (isTime)
            {
                periods.Add(period);
                PeriodWrapper lastYearEnd = new PeriodWrapper(current.Year, current.Type, current.Period);
                // Steps back Period times, at least once; with period 3 that is three priorPeriod
                // calls. The Max guard keeps a zero period from skipping the loop and returning
                // the current period unchanged.
                for (int i = 0; i < Math.Max(1, current.Period); i++)
                    lastYearEnd.priorPeriod();
                periods.Add(lastYearEnd.ToString());
            }
            else
            {
                // Rebuilds periods 1 to Period-1 of the same year and type, then appends the
                // current period string as given. For period 4 this gives 1, 2, 3 and the original
                // string; for period 1 only the original string.
                for (int i = 1; i < current.Period; i++)
                    periods.Add(PeriodWrapper.makePeriodString(current.Year, current.Type, i));
                periods.Add(period);
            }

            List<QueryField> result = new List<QueryField>(periods.Count);
            foreach (string p in periods)
            {
                PeriodWrapper wrapper = new PeriodWrapper(p);
                // Each entry gets a fresh modifier holding a year item and a period item from the
                // wrapper. Every period therefore has its own table key and its own QueryTable.
                PeriodModifier modifier = new PeriodModifier();
                modifier.parsePeriodModifier("Y" + wrapper.Year.ToString(CultureInfo.InvariantCulture));
                modifier.parsePeriodModifier("P" + wrapper.Period.ToString(CultureInfo.InvariantCulture));

                // The builder starts with no modifier, so the year/period modifier replaces
                // ljField's own modifier rather than adding to it. IsLj stays false, so the
                // expanded fields are stored under ordinary keys, not the "#LJ" key of ljField.
                QueryFieldBuilder builder = new QueryFieldBuilder(ljField.TableName, ljField.FieldName, ljField.DataType, ljField.TableDimensions);
                builder.CombinePeriodModifier(modifier);
                builder.CombineRestriction(ljField.DimensionRestriction);
                // The same table and field name always return the same QueryField, so expanding a
                // field twice yields the same UIDs.
                result.Add(AllocField(builder));
            }
            return result;
        }

        /// <summary>
        /// 分配查询表上的 SQL 表达式列：同一表上相同的表达式只分配一次，UID 与查询字段不重复。
        /// </summary>
        /// <summary>
        /// 关联取值（以 keyUID 字段的值为键，取 valueUID 字段的值）的标识：同一对字段得到同一标识，
        /// 与查询字段、SQL 表达式列的 UID 不重复。
        /// </summary>
        public int AllocLookupUID(int keyUID, int valueUID)
        {
            lock (this)
            {
                // keyUID fills the high 32 bits and valueUID the low 32. The uint cast stops a
                // negative valueUID from sign-extending over the high half. For example, (3, 7)
                // gives 0x0000000300000007, and (7, 3) is a different key.
                long key = ((long)keyUID << 32) | (uint)valueUID;
                int uid;
                if (!_lookupUIDs.TryGetValue(key, out uid))
                {
                    // Uses the same skip loop as Alloc, so a lookup UID never equals an allocated
                    // or traced field UID at the time it is issued.
                    do
                    {
                        _lastUID++;
                    } while (_fieldsByUID.ContainsKey(_lastUID) || _tracedFields.ContainsKey(_lastUID));
                    uid = _lastUID;
                    _lookupUIDs.Add(key, uid);
                }
                return uid;
            }
        }

        public QuerySqlExpr AllocSqlExpr(QueryTable table, string sqlExpr, int dataType)
        {
            lock (this)
            {
                // dataType is not part of the key, so a repeat request returns the first
                // expression with its original data type.
                string key = table.Alias + "|" + sqlExpr;
                QuerySqlExpr expr;
                if (!_sqlExprs.TryGetValue(key, out expr))
                {
                    do
                    {
                        _lastUID++;
                    } while (_fieldsByUID.ContainsKey(_lastUID) || _tracedFields.ContainsKey(_lastUID));
                    expr = new QuerySqlExpr(_lastUID, table, sqlExpr, dataType);
                    _sqlExprs.Add(key, expr);
                }
                return expr;
            }
        }

        private QueryField Alloc(IQueryField field, int uid)
        {
            // The cumulative flag comes only from a builder or an allocated field. Any other
            // IQueryField, such as QuerySqlExpr, counts as non-cumulative.
            bool isLj = field is QueryFieldBuilder && ((QueryFieldBuilder)field).IsLj
                || field is QueryField && ((QueryField)field).IsLj;
            lock (this)
            {
                QueryFieldBuilder builder = field as QueryFieldBuilder;
                QueryField allocated = field as QueryField;
                // Translation comes from the builder, or from the table of an already allocated
                // field so that re-allocating it keeps the same table key. Other implementations
                // get none.
                string translateDimension = builder != null ? builder.TranslateDimension : allocated != null ? allocated.Table.TranslateDimension : null;
                string translateField = builder != null ? builder.TranslateField : allocated != null ? allocated.Table.TranslateField : null;
                QueryTable table = AllocTable(field.TableName, field.TableDimensions, field.PeriodModifier, field.DimensionRestriction,
                    translateDimension, translateField);
                // Field names are upper-cased here, so "Amount" and "AMOUNT" in one table are a
                // single field. The first spelling seen is kept as FieldName.
                string key = table.Alias + "." + field.FieldName.ToUpperInvariant() + (isLj ? "#LJ" : "");
                QueryField queryField;
                // An existing field is returned as is, even when a uid was requested and differs
                // from its UID.
                if (_fields.TryGetValue(key, out queryField))
                    return queryField;

                // A requested uid is used only if it is positive and not held by an allocated
                // field. Otherwise the counter advances past every UID used by allocated or traced
                // fields.
                if (uid <= 0 || _fieldsByUID.ContainsKey(uid))
                {
                    do
                    {
                        _lastUID++;
                    } while (_fieldsByUID.ContainsKey(_lastUID) || _tracedFields.ContainsKey(_lastUID));
                    uid = _lastUID;
                }
                queryField = new QueryField(uid, table, field.FieldName, field.DataType, isLj);
                _fields.Add(key, queryField);
                _fieldsByUID.Add(uid, queryField);
                return queryField;
            }
        }

        private QueryTable AllocTable(string tableName, DimensionSet tableDimensions, PeriodModifier periodModifier, NameValueSet dimensionRestriction,
            string translateDimension, string translateField)
        {
            // An empty modifier is treated as none, so a field with an empty modifier shares the
            // table of a field without one.
            if (periodModifier != null && periodModifier.IsEmpty)
                periodModifier = null;
            if (periodModifier != null)
            {
                // 复制一份，表不随调用方之后的修改而变
                PeriodModifier copy = new PeriodModifier();
                // The copy is made by re-parsing the comma-separated ToString output item by item.
                foreach (string item in periodModifier.ToString().Split(','))
                    copy.parsePeriodModifier(item);
                periodModifier = copy;
            }
            // An empty restriction likewise becomes null, so it produces the same key as no
            // restriction.
            if (dimensionRestriction != null && dimensionRestriction.Count == 0)
                dimensionRestriction = null;
            string key = QueryTable.MakeKey(tableName, periodModifier, dimensionRestriction);
            // Translation is appended after the MakeKey part, e.g. "SALES[][][ORG->F1]". The same
            // table with and without translation therefore becomes two tables.
            if (translateDimension != null)
                key += "[" + translateDimension + "->" + translateField + "]";
            QueryTable table;
            if (!_tables.TryGetValue(key, out table))
            {
                // Aliases run T1, T2, and so on in creation order.
                string alias = "T" + (_tables.Count + 1).ToString(CultureInfo.InvariantCulture);
                // tableDimensions from the first request for a key are kept, and a later request
                // with the same key but other dimensions gets this table unchanged. The
                // restriction is cloned so that later changes by the caller do not reach the
                // table.
                table = new QueryTable(tableName, tableDimensions, periodModifier,
                    dimensionRestriction == null ? null : dimensionRestriction.Clone(), alias);
                table.TranslateDimension = translateDimension;
                table.TranslateField = translateField;
                _tables.Add(key, table);
                _tablesByAlias.Add(alias, table);
            }
            return table;
        }
    }
}
