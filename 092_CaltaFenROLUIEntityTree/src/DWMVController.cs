/*
 * Reads and rewrites the dw rows that share one dwzdm, each row being one dated version bounded by
 * sys_ver_begin and sys_ver_end, and checks those periods for reversed ranges or overlaps. A
 * lazily created singleton reads the DW table definition once to learn whether dated versions are
 * supported; when they are not, the date checks and extension methods return early without
 * touching data. QueryTables turns rows into Table objects that carry every column in Others, and
 * ChangeData checks those names against the live columns, deletes all rows of the code and
 * re-inserts one row per Table through buildInsertSql. MergeVersionTime chains these two to fold
 * adjacent versions, and the batch methods loop the single-code ones and count the successes.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls.Resources;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.Data;
using CaltaFen.Library.DAO;
namespace CaltaFen.ROL.UI.EntityTree
{
    public class DWMVController
    {
        public const string MaxDate = "8999-12-31";
        /// <summary>
        /// Placeholders are {0} the code, {1} the SQL date literal of the current begin and {2} the
        /// new one, so only rows whose begin equals the old value move; ExBgTime and UpdateBgTime
        /// both fill it.
        /// </summary>
        private const string updateSql = "update dw set sys_ver_begin =  {2}  where dwzdm='{0}' and sys_ver_begin = {1}";
        /// <summary>
        /// Same shape as updateSql but matches and sets sys_ver_end; ExEdTime fills it.
        /// </summary>
        private const string updateEndSql = "update dw set sys_ver_end = {2} where dwzdm='{0}' and sys_ver_end = {1}";
        private static DWMVController _instance = null;
        private static readonly object syn = new object();
        /// <summary>
        /// Set by the constructor from the DW table definition; when false, queries skip ordering
        /// by sys_ver_end and the date checks and extensions do nothing.
        /// </summary>
        public bool SupportDatedVersion;

        private DWMVController() {
            IDataDefinitionsManager ddm = DataDefinitionsManagerFactory.NewInstance();
            IDataDefinitionsRuntimeController ddc= ddm.GetRuntimeController();
            TableDefine td = ddc.QueryTableDefineByCode("DW");
            SupportDatedVersion = td.SupportDatedVersion;
        }

        /// <summary>
        /// Double-checked locking: the outer test skips the lock once the instance exists, and the
        /// inner test stops two threads that both passed the outer test from each building an
        /// instance.
        /// </summary>
        public static DWMVController GetInstance() {
            if (_instance == null)
            {
                lock (syn)
                {
                    if (_instance == null)
                    {
                        _instance = new DWMVController();
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null passes through unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Re-emits any text DateTime.Parse accepts as yyyy-MM-dd so ToDateSql always gets one
        /// layout, e.g. "2020-3-5 00:00:00" becomes "2020-03-05"; unparsable text throws
        /// FormatException.
        /// </summary>
        private static string NormalizeDate(string value)
        {
            return value == null ? null : DateTime.Parse(value).ToString("yyyy-MM-dd");
        }

        private static HashSet<string> QueryColumnNames(IDao dao)
        {
            HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // The always-false condition returns no rows but still exposes the column set; names
            // are compared ignoring case, so "dwmc" and "DWMC" match.
            using (IDaReader reader = dao.ExecuteReader("select * from dw where 1 = 0"))
            {
                for (int i = 0; i < reader.FieldCount; ++i)
                {
                    names.Add(reader.GetName(i));
                }
            }
            return names;
        }

       /// <summary>
       /// 检查出错误的单位
       /// </summary>
       /// <param name="tables"></param>
       /// <returns></returns>
        public TimeError CheckDate(List<Table> tables)
        {
            if (!SupportDatedVersion) {//如果单位表不支持多版本
                return TimeError.None;
            }
            // Rows are compared in list order, which QueryTables and CheckDateAdept sort by
            // sys_ver_end; flags are OR-ed, so one unit can report Duplicate and Reverse together.
            TimeError te = TimeError.None;
            
            if (tables == null || tables.Count == 0) {
                return te;
            }

            // The loop starts at index 1, so the first row gets its own reversal test here.
            Table table = tables[0];

            // An equal start and end counts as reversed, e.g. 2020-01-01 to 2020-01-01.
            if (DateTime.Parse(table.StartTime) >= DateTime.Parse(table.EndTime))
            {
                te |= TimeError.Reverse;
            }

            for (int i = 1; i < tables.Count; ++i) {

                if (DateTime.Parse(tables[i].StartTime) >= DateTime.Parse(tables[i].EndTime))
                {
                    te |= TimeError.Reverse;
                }

                // A start equal to the previous end as text, or any later start, passes; anything
                // earlier overlaps. Previous end 2020-06-30 with start 2020-06-30 passes, start
                // 2020-06-01 sets Duplicate, and a gap such as start 2020-08-01 is not flagged.
                // The text test relies on both sides sharing the yyyy-MM-dd form.
                if (!table.EndTime.Equals(tables[i].StartTime) 
                    && !(DateTime.Parse(tables[i].StartTime) > DateTime.Parse(table.EndTime)))
                {
                    te |= TimeError.Duplicate;
                }

                // Each row is compared only with its immediate predecessor.
                table = tables[i];
            }

            return te;
        }

        /// <summary>
        /// 查询某单位的所有版本信息
        /// </summary>
        /// <param name="dwzdm"></param>
        /// <param name="sjdw"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public List<Table> QueryTables(String dwzdm, FieldDefine sjdw, IContext context) {
            // Without a parent field definition the parent column is taken to be SJDW.
            String sjdwCode;
            if (sjdw != null)
            {
                sjdwCode = sjdw.Code;
            }
            else {
                sjdwCode = "SJDW";
            }
            IDao dao = context.Dao;
            // Ordering by sys_ver_end gives CheckDate and MergeVersionTime the versions in
            // chronological order.
            String sql = "select * from dw where dwzdm = '" + EscapeSql(dwzdm) + "'"  + (SupportDatedVersion ? " order by sys_ver_end": "");

            List<Table> tables = new List<Table>();
            using (IDaReader reader = dao.ExecuteReader(sql))
            {
                // Column names are read once in reader order; Others keeps this order and
                // buildInsertSql writes the columns back in it.
                List<String> columnNames = new List<String>();
                for (int i = 0; i < reader.FieldCount; ++i)
                {
                    columnNames.Add(reader.GetName(i));
                }
                while (reader.Read())
                {
                    Table table = new Table();

                    table.Others = new String[columnNames.Count][];
                    for (int i = 0; i < columnNames.Count; ++i)
                    {
                      // Each pair is [column name, value text]; a database null becomes an empty
                      // string through DBNull.ToString.
                      String[] info =  table.Others[i] = new String[2];
                      info[0] = columnNames[i];
                      info[1] = reader.GetValue(i).ToString();
                      // Version columns are reformatted to yyyy-MM-dd, dropping any time of day,
                      // so they compare equal with StartTime and EndTime.
                      if (columnNames[i].ToUpper().Equals("SYS_VER_BEGIN") || columnNames[i].ToUpper().Equals("SYS_VER_END"))
                      {
                          info[1] = Convert.ToDateTime(info[1]).ToString("yyyy-MM-dd");
                      }
                    }

                    table.Title = reader["DWMC"].ToString();

                    // Unversioned tables leave StartTime and EndTime null.
                    if (SupportDatedVersion)
                    {
                        table.StartTime = Convert.ToDateTime(reader["SYS_VER_BEGIN"]).ToString("yyyy-MM-dd");

                        table.EndTime = Convert.ToDateTime(reader["SYS_VER_END"]).ToString("yyyy-MM-dd");
                    }
                    table.SJDW = reader[sjdwCode].ToString();
                    tables.Add(table);
               }
            }

            // Parent names are looked up after the reader is closed, one extra query per row.
            foreach (Table t in tables)
            {
               t.SJTitle = QueryTitleByCode(t.SJDW, context);
            }

          

            return tables;
        }
        /// <summary>
        /// 单位代码查询单位名称
        /// </summary>
        /// <param name="code"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public String QueryTitleByCode(string code, IContext context) {
            IDao dao = context.Dao;
            // Only the first row's DWMC is used, which with versioning is the earliest-ending
            // version; "/" is returned when no row has that code.
            String sql = "select DWMC from dw where dwzdm = '" + EscapeSql(code) + "'" + (SupportDatedVersion ?" order by sys_ver_end" : "");

            using (IDaReader reader = dao.ExecuteReader(sql))
            {
                while (reader.Read())
                {

                    String title = reader[0].ToString();

                    return title;
                }
            }
            return "/";
        }

        /// <summary>
        /// 保存改变的信息
        /// </summary>
        /// <param name="DWZDM"></param>
        /// <param name="newtables"></param>
        /// <param name="context"></param>
        public void ChangeData(String DWZDM, Table[] newtables, FieldDefine sjdw, IContext context)
        {
            // Same parent-column fallback as QueryTables.
            String sjdwCode;
            if (sjdw != null)
            {
                sjdwCode = sjdw.Code;
            }
            else {
                sjdwCode = "SJDW";
            }
            IDao dao = context.Dao;
            // Every name in Others is checked against the live columns before the delete, so an
            // unknown, null or short entry throws ArgumentException while the rows are still
            // intact.
            HashSet<string> columnNames = QueryColumnNames(dao);
            foreach (Table t in newtables)
            {
                foreach (String[] info in t.Others)
                {
                    if (info == null || info.Length < 2 || info[0] == null || !columnNames.Contains(info[0]))
                    {
                        throw new ArgumentException("未知的单位表字段：" + (info == null || info.Length == 0 ? "" : info[0]));
                    }
                }
            }
            // All versions of the code are removed and then one row per Table is inserted, so the
            // stored rows become exactly newtables; an empty array leaves the code with no rows.
            String sql = "delete from dw where dwzdm = '" + EscapeSql(DWZDM) + "'";
            dao.ExecuteNonQuery(sql);

            foreach (Table t in newtables) {
                dao.ExecuteNonQuery(buildInsertSql(t, sjdwCode, context));
            }
        }

        /// <summary>
        /// Builds one insert statement whose column list is the names in Others, in order. Values
        /// come from the edited properties where they apply: DWMC from Title, the version columns
        /// from StartTime and EndTime, the parent column from SJDW; every other column uses its
        /// Others text. For example, Others [["DWZDM","001"],["DWMC","old"]] with Title "new" gives
        /// insert into dw ( DWZDM , DWMC ) values ( '001' , 'new' ).
        /// </summary>
        private String buildInsertSql(Table table, String sjdw, IContext context)
        {
            DatabaseHelper helper = new DatabaseHelper(context);

            StringBuilder sb = new StringBuilder();
            sb.Append("insert into dw ( ");

            int length = table.Others.Length;

            for (int i = 0; i < length; ++i)
            {
                if (i > 0)
                {
                    sb.Append(" , ");
                }
                sb.Append(table.Others[i][0]);
            }

            sb.Append(" ) values ( ");

            for (int i = 0; i < length; ++i)
            {
                if (i > 0)
                {
                    sb.Append(" , ");
                }
                if (table.Others[i][0].ToUpper().Equals("DWMC"))
                {
                    sb.Append("'" + EscapeSql(table.Title) + "'");
                }
                else if (table.Others[i][0].ToUpper().Equals("SYS_VER_BEGIN"))
                {
                    // The date goes through NormalizeDate and then ToDateSql, and the result is
                    // appended unquoted because it is already a SQL expression.
                    String dateSql = helper.ToDateSql(NormalizeDate(table.StartTime), DateFormatString.Oralce, false);
                    sb.Append(dateSql);
                }
                else if (table.Others[i][0].ToUpper().Equals("SYS_VER_END"))
                {
                    String dateSql = helper.ToDateSql(NormalizeDate(table.EndTime), DateFormatString.Oralce, false);
                    sb.Append(dateSql);
                }
                else if (table.Others[i][0].ToUpper().Equals(sjdw))
                {
                    sb.Append("'" + EscapeSql(table.SJDW) + "'");
                }
                else
                {
                    // Every remaining column is written as a quoted text literal, whatever its
                    // type.
                    sb.Append("'" + EscapeSql(table.Others[i][1]) + "'");
                }
            }
            sb.Append(" )");

            return sb.ToString();
        }

        /// <summary>
        /// 查询所有单位
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public String[] QueryAlldwzdm(IContext context)
        {
            IDao dao = context.Dao;
            // One entry per unit however many versions it has.
            String sql = "select distinct(dwzdm) from dw";

            List<String> alldwzdm = new List<string>();

            using (IDaReader reader = dao.ExecuteReader(sql))
            {
                while (reader.Read())
                {
                    alldwzdm.Add(reader[0].ToString());
                }
            }

            return alldwzdm.ToArray();
        }


        /// <summary>
        /// 检查所有单位
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public List<String> CheckDate(String[] dwzdm, IContext context) {
            // Turns each unit's flags into messages, Duplicate first and then Reverse, joined by
            // commas after the unit key; only units that have errors appear.
            List<KeyValuePair<String, TimeError>> KeyValuePairs = CheckDateAdept(dwzdm, context);
            List<string> dwes = new List<string>();
            List<string> re;
            int teInt;
            foreach (KeyValuePair<string,TimeError> kvp in KeyValuePairs)
            {
                re = new List<string>();
                teInt = Convert.ToInt32(kvp.Value);
                if ((teInt & Convert.ToInt32(TimeError.Duplicate)) > 0) {
                    re.Add(DWMVConst.TimeErrorDuplicate);
                }
                if ((teInt & Convert.ToInt32(TimeError.Reverse)) > 0) {
                    re.Add(DWMVConst.TimeErrorReverse);
                }
                dwes.Add(kvp.Key + "  错误类型：" + string.Join(",", re.ToArray()));                                          
            }
            return dwes;
        }
        /// <summary>
        /// 批量校验方法
        /// </summary>
        /// <param name="dwzdm"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public List<KeyValuePair<string, TimeError>> CheckDateAdept(String[] dwzdm, IContext context)
        {
            // Runs one query per code and fills only Title and the dates, which is all CheckDate
            // reads.
            List<KeyValuePair<string, TimeError>> KeyValuePairs = new List<KeyValuePair<string, TimeError>>();
            IDao dao = context.Dao;
            var sqlstr = "select * from dw where dwzdm = '{0}'" + (SupportDatedVersion ? " order by sys_ver_end" : "");
            foreach (String s in dwzdm)
            {
                var sql = string.Format(sqlstr, EscapeSql(s));
                List<Table> tables = new List<Table>();
                TimeError te;
                using (IDaReader reader = dao.ExecuteReader(sql))
                {
                    while (reader.Read())
                    {
                        Table table = new Table();

                        table.Title = reader["DWMC"].ToString();
                        if (SupportDatedVersion)
                        {
                            table.StartTime = Convert.ToDateTime(reader["SYS_VER_BEGIN"]).ToString("yyyy-MM-dd");

                            table.EndTime = Convert.ToDateTime(reader["SYS_VER_END"]).ToString("yyyy-MM-dd");
                        }

                        tables.Add(table);
                    }
                }

                // Only units whose check finds an error are added to the result.
                if ((te = CheckDate(tables)) != TimeError.None)
                {
                    string title= null;
                    try
                    {
                        // The key uses the title of the last row, the latest-ending version, e.g.
                        // "001 | Name".
                        title = tables[tables.Count - 1].Title;
                    }
                    catch (Exception)
                    {
                      
                    }                   
                    KeyValuePairs.Add(new KeyValuePair<string, TimeError>(s + " | " + title, te));
                }
            }
            return KeyValuePairs;
        }



        /// <summary>
        /// 拓展单位版本起始时间 提前到指定时间
        /// </summary>
        /// <param name="DWZDM"></param>
        /// <param name="time"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public bool ExBgTime(string DWZDM, string time, IContext context) {
            // Moves a unit's earliest begin back to time. For example, with earliest begin
            // 2020-01-01 and time 2019-01-01, rows beginning 2020-01-01 get 2019-01-01 and true is
            // returned.
            if (!SupportDatedVersion) {
                return false;
            }
            IDao dao = context.Dao;

            // Ascending by begin, so the first row read holds the earliest begin.
            String sql = "select * from dw where dwzdm = '" + EscapeSql(DWZDM) + "' order by sys_ver_begin";

            string maxTime = "";
            using (IDaReader reader = dao.ExecuteReader(sql))
            {
                while (reader.Read())
                {
                    maxTime = Convert.ToDateTime(reader["SYS_VER_BEGIN"]).ToString("yyyy-MM-dd");
                    break;
                }
            }

            // A code with no rows gives false.
            if (String.IsNullOrEmpty(maxTime))
            {
                return false;
            }

            // The begin only moves earlier; a time equal to or after the current earliest begin
            // gives false.
            if (DateTime.Parse(time) >= DateTime.Parse(maxTime)) {
                return false;
            }

            DatabaseHelper helper = new DatabaseHelper(context);
            String dateSql = helper.ToDateSql(maxTime, DateFormatString.Oralce, false);
            String sqlangdTime = helper.ToDateSql(time, DateFormatString.Oralce, false);

            // Arguments fill updateSql as {0} code, {1} old begin, {2} new begin.
            dao.ExecuteNonQuery(String.Format(updateSql, EscapeSql(DWZDM), dateSql, sqlangdTime));

            return true;
        }




        /// <summary>
        /// 保证一个单位不出现时间断层
        /// </summary>
        /// <param name="dwzdm"></param>
        /// <param name="viewId"></param>
         /// <returns></returns>
        public bool MergeVersionTime(String[] dwzdm,  int viewId, IContext context)
        {
            // Merges versions with the same title and parent that touch or overlap, then rewrites
            // the unit through ChangeData; it returns true whenever it finishes.
            foreach (String dw in dwzdm)
            {
               
                List<Table> alltables = QueryTables(dw, GetParentField(viewId), context);
                // Units with fewer than two versions are neither merged nor rewritten; every other
                // unit is rewritten even if nothing merges.
                if (alltables.Count < 2)
                    continue;
                //建立字典 如果单位名称和上级单位一致 则需要修正为同一条数据:title+sjdw 
                var groups = alltables.GroupBy(table => string.Format("{0}{1}",table.Title,table.SJDW));
                //如果聚合后的条目已经大于了1.则表明这个单位名称和上级单位代码都一致 这样的
                var duplicateGroups = groups.Where(g => g.Count() > 1);
                foreach (var years in duplicateGroups)
                {

                    //将这些年份按照时间由小到大排序
                    var orderedyears = years.OrderBy(x => x.EndTime);
                    // For versions A 2018–2019, B 2019–2020 and C 2020–2021 in one group: at i=1,
                    // B takes start 2018 and A is removed; at i=2, B ends 2020, which is not
                    // before C's start, so C takes 2018 and B is removed, leaving C 2018–2021.
                    // Versions separated by a gap stay apart.
                    for (int i = 1; i < orderedyears.Count(); i++)
                    {
                        //如果发现比前面大的值 则修正开始日期
                        var nowyear = orderedyears.ElementAt(i - 1);
                        var nextyear = orderedyears.ElementAt(i);
                        //如果听另一个的结束时间比他大 则合并它们
                        if (System.DateTime.Compare(DateTime.Parse(nowyear.EndTime), DateTime.Parse(nextyear.StartTime)) >= 0)
                        {
                            nextyear.StartTime = nowyear.StartTime;
                            // Only alltables loses the row; the grouping still holds it, so the
                            // next comparison can read the extended version.
                            alltables.Remove(nowyear);
                        }
                    }
                }
             
                Table[] newtables = alltables.ToArray();
                ChangeData(dw, newtables, GetParentField(viewId), context);
            }
            return true;
        }


        /// <summary>
        /// 拓展多个单位版本起始时间 提前到指定时间
        /// </summary>
        /// <param name="DWZDM"></param>
        /// <param name="time"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public int ExBgTime(string[] DWZDM, string time, IContext context)
        {
            // Counts the units whose begin actually moved.
            int i = 0;
            foreach (string dw in DWZDM) {
                if (ExBgTime(dw, time, context)) {
                    ++i;
                }
            }
            return i;
        }

        /// <summary>
        /// 统一最早时间
        /// </summary>
        /// <param name="time"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public int UpdateBgTime(string time, IContext context)
        {
            if (!SupportDatedVersion)
            {
                return 0;
            }

            int result = 0;
            IDao dao = context.Dao;
            // One grouped query gives the earliest begin of every unit.
            String sql = "select dwzdm, min(sys_ver_begin) from dw group by dwzdm";
            String dwzdm;
            DateTime dateTime;
            List<KeyValuePair<string, DateTime>> dwMinTimes = new List<KeyValuePair<string, DateTime>>();
            using (IDaReader reader = dao.ExecuteReader(sql))
            {
                while (reader.Read())
                {
                    dwzdm = reader[0].ToString();
                    dateTime = Convert.ToDateTime(reader[1]);
                    dwMinTimes.Add(new KeyValuePair<string, DateTime>(dwzdm, dateTime));
                }
            }

            // Only units starting later than time are changed; each one gets its own update, and
            // the count of units changed is returned.
            IEnumerable<KeyValuePair<string, DateTime>> list = dwMinTimes.Where(kvp => kvp.Value > Convert.ToDateTime(time));

            foreach (KeyValuePair<string, DateTime> kvp in list) {
                ++result;

                DatabaseHelper helper = new DatabaseHelper(context);
                String dateSql = helper.ToDateSql(kvp.Value.ToString("yyyy-MM-dd"), DateFormatString.Oralce, false);
                String sqlangdTime = helper.ToDateSql(time, DateFormatString.Oralce, false);

                dao.ExecuteNonQuery(String.Format(updateSql, EscapeSql(kvp.Key) , dateSql, sqlangdTime));
            }

            return result;
        }

        /// <summary>
        /// 拓展单位结束时间 延后到指定时间
        /// </summary>
        /// <param name="DWZDM"></param>
        /// <param name="time"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public bool ExEdTime(string DWZDM, string time, IContext context)
        {
            if (!SupportDatedVersion)
            {
                return false;
            }
            IDao dao = context.Dao;

            // Descending by end, so the first row read holds the latest end.
            String sql = "select * from dw where dwzdm = '" + EscapeSql(DWZDM) + "' order by sys_ver_end desc";

            string maxTime = "";
            using (IDaReader reader = dao.ExecuteReader(sql))
            {
                while (reader.Read())
                {
                    maxTime = Convert.ToDateTime(reader["SYS_VER_END"]).ToString("yyyy-MM-dd");
                    break;
                }
            }

            if (String.IsNullOrEmpty(maxTime))
            {
                return false;
            }

            // The end only moves later. For example, latest end 2020-12-31 and time 2025-12-31
            // sets rows ending 2020-12-31 to 2025-12-31; an equal or earlier time gives false.
            if (DateTime.Parse(time) <= DateTime.Parse(maxTime))
            {
                return false;
            }

            DatabaseHelper helper = new DatabaseHelper(context);
            String dateSql = helper.ToDateSql(maxTime, DateFormatString.Oralce, false);
            String sqlangdTime = helper.ToDateSql(time, DateFormatString.Oralce, false);

            dao.ExecuteNonQuery(String.Format(updateEndSql, EscapeSql(DWZDM), dateSql, sqlangdTime));

            return true;
        }

        /// <summary>
        /// 拓展多个单位结束时间 延后到指定时间
        /// </summary>
        /// <param name="DWZDM"></param>
        /// <param name="time"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public int UpdateEdTime(string[] DWZDM, string time, IContext context)
        {
            // Counts the units whose end actually moved.
            int i = 0;
            foreach (string dw in DWZDM)
            {
                if (ExEdTime(dw, time, context))
                {
                    ++i;
                }
            }
            return i;
        }
        /// <summary>
        /// 获取父节点字段
        /// </summary>
        /// <param name="entityViewId"></param>
        /// <returns></returns>
        public FieldDefine GetParentField(int entityViewId)
        {
            // Follows the entity view's ParentPointerFieldID to its field definition, whose Code
            // names the parent column that QueryTables and ChangeData use.
            IDataDefinitionsManager ddm = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewDesigntimeController EV_controller = ddm.GetEntityViewDesignTimeController();
            EntityViewDefine evd = EV_controller.QueryEntityView(entityViewId);

            IDataDefinitionsDesignController controller = ddm.GetDesignTimeController();

            return controller.QueryFieldDefine(evd.ParentPointerFieldID);
        }

        /// <summary>
        /// Returns the begin of the version containing current, or current itself when versions are
        /// off, current is DateVersionForAll, or no version matches.
        /// </summary>
        public DateTime GetCurrentBeginTime(string dwzdm, DateTime current, IContext context) {
            if (!SupportDatedVersion)
            {
                return current;
            }

            if (current != TableDefine.DateVersionForAll)
            {

                DatabaseHelper helper = new DatabaseHelper(context);
                IDao dao = context.Dao;

                string currstr = current.ToString("yyyy-MM-dd");
                String dateSql = helper.ToDateSql(currstr, DateFormatString.Oralce, false);

                // Periods are half-open, begin <= current < end: with a version 2020-01-01 to
                // 2021-01-01, 2020-06-15 gives 2020-01-01, while 2021-01-01 falls outside it.
                string sql = "select sys_ver_begin from dw where dwzdm='" + EscapeSql(dwzdm) + "' and sys_ver_begin<= " + dateSql + " and sys_ver_end>" + dateSql;

                using (IDaReader reader = dao.ExecuteReader(sql)) {

                    while (reader.Read()) {
                        DateTime begin = Convert.ToDateTime(reader[0]);
                        return begin;
                    }
                }
            }
            return current;
        }
    }
}
