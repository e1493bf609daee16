/*
 * Runs numbered SQL statements taken from the .sql resources embedded in an assembly. It
 * remembers, per resource name, the highest statement number reached in table SYS_DATABASEUPGRADE,
 * so each later run continues where the last one stopped. GetSql parses every resource into a map
 * of number to statement text. ExecuteSql picks the resources that fit the database type, runs the
 * statements above the stored number and saves progress after each one, whether it succeeded or
 * failed. It also collects a text log. When anything ran, that log goes to the context log and to
 * a timestamped file under rootPath\Log, and on an Oracle database that is not 11g every trigger
 * is recompiled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.IO;
using System.Data;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.DatabaseUpgrade
{
    public class Manage
    {
        /// <summary>
        /// Tracking-table setup depends on SYS_USERS. With no SYS_USERS the database counts as
        /// empty and the tracking table is created. With SYS_USERS present but no tracking table,
        /// the method throws instead of creating one.
        /// </summary>
        public static void Upgrade(string connectionString, string rootPath, IContext context)
        {
            //如果不存在SYS_USERS表，就是第一次执行脚本；就需要修改成后面两种结构
            if (!context.Dao.ExistsTable("SYS_USERS"))
            {
                string sql = "";
                if (context.Dao.DatabaseType == DatabaseType.Oracle)
                {
                    sql = "CREATE TABLE \"SYS_DATABASEUPGRADE\" (\"FILENAME\" VARCHAR2(100) NOT NULL ENABLE, \"LINE\" NUMBER(10,0) DEFAULT 0 NOT NULL ENABLE, \"UPDATETIME\" TIMESTAMP (3) DEFAULT sysdate NOT NULL ENABLE, CONSTRAINT \"PK_SYS_DA_FILENAME\" PRIMARY KEY (\"FILENAME\"))";
                }
                if (context.Dao.DatabaseType == DatabaseType.MySql)
                {
                    sql = "CREATE TABLE `sys_databaseupgrade` (   `FILENAME` varchar(100) NOT NULL,`LINE` decimal(10 , 0 ) NOT NULL,   `UPDATETIME` datetime(3) NOT NULL,  PRIMARY KEY (`FILENAME`))";
                }
                ((CaltaFen.Nep.DA.Impl.Dao.DdlOps)context.Dao.ForDdlOps()).ExcuteNoQuery(sql);
            }
            if (!context.Dao.ExistsTable("SYS_DATABASEUPGRADE"))
            {
                throw new Exception("请先将数据库脚本升级到2011年6月1日！");
            }
            ExecuteSql(rootPath, GetSql(), context);
        }

        /// <summary>
        /// Creates the tracking table whenever it is missing, then runs the scripts embedded in the
        /// given assembly instead of this library's own.
        /// </summary>
        public static void Upgrade(string connectionString, string rootPath, Assembly assembly, IContext context)
        {
            if (!context.Dao.ExistsTable("SYS_DATABASEUPGRADE"))
            {
                string sql = "";
                if (context.Dao.DatabaseType == DatabaseType.Oracle)
                {
                    sql = "CREATE TABLE \"SYS_DATABASEUPGRADE\" (\"FILENAME\" VARCHAR2(100) NOT NULL ENABLE, \"LINE\" NUMBER(10,0) DEFAULT 0 NOT NULL ENABLE, \"UPDATETIME\" TIMESTAMP (3) DEFAULT sysdate NOT NULL ENABLE, CONSTRAINT \"PK_SYS_DA_FILENAME\" PRIMARY KEY (\"FILENAME\"))";
                }
                if (context.Dao.DatabaseType == DatabaseType.MySql)
                {
                    sql = "CREATE TABLE `sys_databaseupgrade` (   `FILENAME` varchar(100) NOT NULL,`LINE` decimal(10 , 0 ) NOT NULL,   `UPDATETIME` datetime(3) NOT NULL,  PRIMARY KEY (`FILENAME`))";
                }
                ((CaltaFen.Nep.DA.Impl.Dao.DdlOps)context.Dao.ForDdlOps()).ExcuteNoQuery(sql);
            }
            ExecuteSql(rootPath, GetSql(assembly), context);
        }

        /// <summary>
        /// Parses the scripts embedded in the assembly that contains this class.
        /// </summary>
        public static Dictionary<string, Dictionary<int, string>> GetSql()
        {
            return GetSql(Assembly.GetExecutingAssembly());
        }

        static void ExecuteSql(string rootPath, Dictionary<string, Dictionary<int, string>> dict, IContext context)
        {
            StringBuilder logsb = new StringBuilder();

            var ops = (CaltaFen.Nep.DA.Impl.Dao.DdlOps)context.Dao.ForDdlOps();

            //判断是否是11g数据库，如果不是的话需要重新编译触发器
            var dao = context.Dao;
            bool is11g = false;
            if (dao.DatabaseType == DatabaseType.Oracle)
            {
                // Takes the first column of the first row of v$version and checks whether it
                // contains the 11g banner text. The result decides the trigger recompile after the
                // run.
                is11g = dao.ExecuteScalar("select * from v$version").ToString().Contains("Oracle Database 11g");
            }

            //首先获取库中最后一次执行的情况
            //如果没有记录，就是第一次执行，名称和行号都是null
            //如果不为null，就说明已经执行过升级。从该名称（对应上次的文件）的行号LINE开始执行升级
            //而且dict是按排好的顺序排列的
            var dtUpgrade = context.ForStepByStep().DoStep(c => c.Dao.ExecuteDataSet("select * from sys_databaseupgrade").Tables[0]);
            foreach (var item in dict)
            {
                // Each resource is matched to the database type by its name only. See
                // FileIsMatchDb.
                if (!FileIsMatchDb(item.Key, context.Dao.DatabaseType))
                    continue;

                DataRow[] dr = dtUpgrade.Select(string.Format("filename='{0}'", item.Key));
                int start = 0;
                // A resource with no progress row is new, so it starts at 0 and gets a row. The
                // MySQL table has no column defaults, so line and updatetime are given explicitly.
                // The Oracle table defaults LINE to 0 and UPDATETIME to sysdate.
                if (dr.Length == 0)
                {
                    if (dao.DatabaseType == DatabaseType.MySql)
                    {
                        context.ForStepByStep().DoStep(c => ((CaltaFen.Nep.DA.Impl.Dao.DdlOps)c.Dao.ForDdlOps()).ExcuteNoQuery(string.Format("insert into sys_databaseupgrade (filename , line , updatetime) values('{0}', 0, '{1}')", item.Key, DateTime.Now.ToString())));
                    }
                    if (dao.DatabaseType == DatabaseType.Oracle)
                    {
                        context.ForStepByStep().DoStep(c => ((CaltaFen.Nep.DA.Impl.Dao.DdlOps)c.Dao.ForDdlOps()).ExcuteNoQuery(string.Format("insert into sys_databaseupgrade (filename ) values('{0}')", item.Key)));
                    }
                }
                else
                {
                    // With a stored line of 12, statements 1 to 12 are skipped and only numbers
                    // above 12 run.
                    start = Convert.ToInt32(dr[0]["line"]);
                }
                //根据起始行开始执行剩下的SQL
                foreach (var t in item.Value.Where(t => t.Key > start))
                {
                    try
                    {
                        // Statement lines were joined with "\r\n" in GetSql. Here they are turned
                        // into "\n"-separated text before execution.
                        ops.ExcuteNoQuery(t.Value.Replace("\r\n", "\n"));
                        logsb.Append(string.Format("{0}：{1}\r\n{2} 执行成功\r\n", item.Key, t.Key, t.Value));
                    }
                    catch (Exception ex)
                    {
                        // A failure is only logged and the loop goes on. Progress is still set to
                        // this number below, so the failed statement is not tried again on a later
                        // run.
                        logsb.Append(string.Format("{0}：{1}\r\n{2} 执行失败，错误：{3}\r\n", item.Key, t.Key, t.Value, ex.Message));
                    }
                    //记录执行结果
                    string now = "";
                    // now holds an SQL expression, not a value, and is placed unquoted into the
                    // update.
                    switch (context.Dao.DatabaseType)
                    {
                        case DatabaseType.Oracle:
                            now = "sysdate";
                            break;
                        case DatabaseType.MySql:
                            now = "CURRENT_TIMESTAMP";
                            break;
                        default:
                            break;
                    }
                    // Progress is saved after every statement, so an interrupted run resumes after
                    // the last statement attempted.
                    ops.ExcuteNoQuery(string.Format("update sys_databaseupgrade set line={0},updatetime={2} where filename='{1}'", t.Key, item.Key, now));
                }
            }
            dtUpgrade.Dispose();
            //写入日志
            if (logsb.Length > 0)
            {
                // Logging, the log file and the trigger recompile happen only when at least one
                // statement was attempted.
                context.LogOutsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.DataBaseUpgrade, "数据库升级", logsb.ToString(), 1, "数据库升级"));
                string logPath = rootPath + "\\Log\\";
                if (!Directory.Exists(logPath))
                {
                    Directory.CreateDirectory(logPath);
                }
                // The file name carries the current time in yyyyMMddHHmmss form, so separate runs
                // write separate files.
                File.WriteAllText(string.Format("{0}DatabaseUpgrade{1}.txt", logPath, DateTime.Now.ToString("yyyyMMddHHmmss")), logsb.ToString());
                //重新编译触发器
                if (!is11g && context.Dao.DatabaseType == DatabaseType.Oracle)
                {
                    // Every trigger of the current Oracle user is recompiled, one ALTER TRIGGER
                    // ... COMPILE each.
                    foreach (DataRow dataRow in dao.ExecuteDataSet("select trigger_name from  user_triggers").Tables[0].Rows)
                    {
                        dao.ExecuteNonQuery(string.Format(" ALTER trigger {0} COMPILE", dataRow[0]));
                    }
                }
            }
        }

        /// <summary>
        /// Matching is by lowercase substring. A name containing "mysql" runs only on MySQL, and
        /// one containing "sqlserver" runs only on SQL Server. Every other name runs only on
        /// Oracle. Any other database type matches nothing.
        /// </summary>
        private static bool FileIsMatchDb(string fileName, DatabaseType databaseType)
        {
            switch (databaseType)
            {
                case DatabaseType.MySql:
                    if (fileName.ToLower().Contains("mysql"))
                        return true;
                    else
                        return false;
                case DatabaseType.SqlServer:
                    if (fileName.ToLower().Contains("sqlserver"))
                        return true;
                    else
                        return false;
                case DatabaseType.Oracle:
                    if (!fileName.ToLower().Contains("sqlserver") && !fileName.ToLower().Contains("mysql"))
                        return true;
                    else
                        return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only resource names ending in ".sql" are read, sorted by name and added in that order.
        /// Each gets its own number-to-statement map.
        /// </summary>
        static Dictionary<string, Dictionary<int, string>> GetSql(Assembly assembly)
        {
            Dictionary<string, Dictionary<int, string>> dict = new Dictionary<string, Dictionary<int, string>>();
            foreach (var item in assembly.GetManifestResourceNames().Where(t => t.EndsWith(".sql")).OrderBy(t => t))
            {
                Dictionary<int, string> sqlDict = new Dictionary<int, string>();
                dict.Add(item, sqlDict);
                var stream = assembly.GetManifestResourceStream(item);
                // The whole resource is read into a buffer in one Read call, starting from
                // position 0.
                byte[] bs = new byte[stream.Length];
                stream.Position = 0;
                stream.Read(bs, 0, bs.Length);
                // Lines are split on "\r\n" only, and empty lines are dropped from the statement
                // text.
                string[] str = Encoding.UTF8.GetString(bs).Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                //找出所有[]中的数字，以及对应的行号，并记录
                int i = -1;
                int n = 0;//记录当前行数，作为Dictionary的key.对应文件中的编号
                for (int j = 0; j < str.Length; j++)
                {
                    var tmp = str[j].Trim();
                    // A marker is a trimmed line with at least one character between "[" and "]".
                    // A marker whose content is not an integer makes int.Parse throw, and that
                    // exception is rethrown.
                    if (tmp.Length > 2 && tmp[0] == '[' && tmp[tmp.Length - 1] == ']')
                    {
                        try
                        {
                            int t = int.Parse(tmp.Substring(1, tmp.Length - 2));
                            // A statement is stored only when the next marker is reached, under
                            // the previous marker's number n. Lines before the first marker are
                            // never stored.
                            if (i != -1)
                            {
                                // This joins the lines strictly between the previous marker (index
                                // i) and this one (index j). For "[1]", "create a", "[2]", i is 0
                                // and j is 2, so statement 1 is "create a".
                                string value = string.Join("\r\n", str.Take(j).Skip(i + 1).ToArray());
                                if (sqlDict.ContainsKey(n))
                                {
                                    // A repeated number in one resource stops the whole parse with
                                    // an exception naming the resource.
                                    throw new Exception("数据库升级脚本【" + item + "】SQL编号重复，重复编号为【" + n.ToString() + "】");
                                }
                                sqlDict.Add(n, value);
                            }
                            n = t;
                            i = j;
                        }
                        catch
                        {
                            throw;
                        }
                    }
                }
                if (sqlDict.ContainsKey(n))
                {
                    throw new Exception("数据库升级脚本【" + item + "】SQL编号重复，重复编号为【" + n.ToString() + "】");
                }
                // After the last line, the text following the final marker is stored under its
                // number. A file with no marker stores everything under key 0, and ExecuteSql
                // never runs that because it only takes numbers above the stored line, which
                // starts at 0.
                sqlDict.Add(n, string.Join("\r\n", str.Skip(i + 1).ToArray()));
            }
            return dict;
        }
    }
}
