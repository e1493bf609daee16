/*
 * Records import and export messages and errors, either as text in a file under the application's
 * log folder or as rows in the SYS_PARAMIMPORTEXPORTLOG table, chosen by the static StorageType
 * field, which starts as database storage. Static entry points create one shared instance on first
 * use, lock on it, and hand off to private instance methods that do the file or SQL work. Before
 * writing, WriteLog creates the log table and its id sequence if the table is missing. Database
 * rows are then inserted from a callback given to AsyncDo, with ids drawn from that sequence.
 * Clearing deletes the text file, empties the table, or removes rows at least twenty days old.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Data;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.Async;
using CaltaFen.Library.BPE;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.ImportAndExport.Common
{
    /// <summary>
    /// 导入与导出产生的记录与错误
    /// </summary>
    public class ImpExpLog
    {
        #region 变量定义

        /// <summary>
        /// Name of the text log, combined with the "log" folder under the application base
        /// directory.
        /// </summary>
        private const string _FileName = "error.log";

        //默认参数列名所对照的表名
        private const string TABLENAME_IELOG = "PARAMIMPORTEXPORTLOG";
        //导入导出日志表的序列名。
        private const string SEQ_IELOG = "IMPORTEXPORTLOG";
        //字段名
        private const string SI_ID = "SI_ID";
        private const string SI_LOGTYPE = "SI_LOGTYPE";
        private const string SI_TABLECODE = "SI_TABLECODE";
        private const string SI_OPERATETYPE = "SI_OPERATETYPE";
        private const string SI_DEALTYPE = "SI_DEALTYPE";
        private const string SI_INFO = "SI_INFO";
        private const string SI_DATE = "SI_DATE";

        /// <summary>
        /// Shared by every static entry point, created on the first call that finds it null, and
        /// used as the lock object; it holds no state of its own.
        /// </summary>
        static private ImpExpLog _Instance;

        //写Log的存储方式。
        static private StorageType StorageType= StorageType.st_DB;
        #endregion

        #region 写日志

        /// <summary>
        /// 写一条错误信息
        /// </summary>
        /// <param name="errMsg"></param>
        /// <param name="tableCode"></param>
        /// <param name="operateType"></param>
        /// <param name="dealType"></param>
        static public void WriteErrorLog(string errMsg, string tableCode, DealType dealType, OperateType operateType)
        {
            WriteLog(LogType.lt_Error, errMsg, tableCode, dealType, operateType);
        }
        /// <summary>
        /// 写一条记录信息
        /// </summary>
        /// <param name="recMsg"></param>
        /// <param name="tableCode"></param>
        /// <param name="operateType"></param>
        /// <param name="dealType"></param>
        static public void WriteRecLog(string recMsg, string tableCode, DealType dealType, OperateType operateType)
        {
            WriteLog(LogType.lt_Record, recMsg, tableCode, dealType, operateType);
        }

        /// <summary>
        /// 写一条Log(可以是记录、也可以是错误
        /// </summary>
        /// <param name="logType"></param>
        /// <param name="errMsg"></param>
        /// <param name="tableCode"></param>
        /// <param name="operateType"></param>
        /// <param name="dealType"></param>
        static public void WriteLog(LogType logType, string errMsg, string tableCode, DealType dealType, OperateType operateType)
        {
            // The table check below runs before the lock, so on a first write the table and its
            // sequence exist before any insert is scheduled.
            if (_Instance == null)
            {
                _Instance = new ImpExpLog();
            }
            //初始化表与序列
            IDao dao = AppUtils.CurrentContext.Dao;
            if (!dao.ExistsTable("SYS_" + TABLENAME_IELOG))
            {
                _Instance.InitTable();
            }

            // In database mode the lock covers only the handoff to AsyncDo; the insert itself runs
            // in the callback with the context AsyncDo supplies.
            lock (_Instance)
            {
                if(StorageType == StorageType.st_Txt)
                {
                    _Instance.WriteLog2Txt(logType, errMsg, tableCode);
                }
                else
                {
                    //异步执行日志记录
                    AppUtils.CurrentContext.AsyncDo(context =>
                    {
                        _Instance.WriteLog2DB(context, logType, errMsg, tableCode, dealType, operateType);
                    });
                }
            }            
        }
        
        #endregion

        #region 清除日志

        /// <summary>
        /// 清除所有的Log
        /// </summary>
        static public void ClearLog()
        {
            if (_Instance == null)
            {
                _Instance = new ImpExpLog();
            }
            lock (_Instance)
            {
                if(StorageType == StorageType.st_Txt)
                {
                    _Instance.ResetLog();
                }
                else
                {
                    _Instance.ClearLogTable();
                }
                
            }
        }
        static public void ClearLogForTwentyDaysAgo() 
        {
            if (_Instance == null) 
            {
                _Instance = new ImpExpLog();
            }
            lock (_Instance)
            {
                // Old-row cleanup runs only when StorageType equals the enum's default value; in
                // any other storage mode the call does nothing.
                if (StorageType == default(StorageType))
                {
                    _Instance.ClearLogFor20DaysAgoInTable();
                }
            }
        }

        /// <summary>
        /// 删除表，再创建
        /// 这是一种最简单的清除所有LOG的方式。
        /// </summary>
        static public void ResetTable()
        {
            if (_Instance == null)
            {
                _Instance = new ImpExpLog();
            }
            lock (_Instance)
            {
                // InitTable creates only when the table is missing, so if the table already exists
                // this call leaves the table and its rows unchanged.
                _Instance.InitTable();
            }
        }
        #endregion

        #region 私有方法

        #region 操作数据库

        /// <summary>
        /// 清除20天前的错误日志
        /// </summary>
        private void ClearLogFor20DaysAgoInTable() 
        {
            IDao dao = GetDAO();
            if (!dao.ExistsTable(GetTableName()))
            {
                InitTable();
            }
            StringBuilder sb = new StringBuilder();
            sb.Append(" delete from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            sb.Append(SI_DATE);
            sb.Append("<=");
            // Deletes rows whose SI_DATE is twenty days or more before the database's current
            // time, using a "sysdate-20" expression computed by the database.
            sb.Append("sysdate-20");
            dao.ExecuteNonQuery(sb.ToString());
        }

        /// <summary>
        /// 写错误日志
        /// </summary>
        private void WriteErrorLog2Txt(string errMsg)
        {
            WriteLog2Txt(LogType.lt_Error, errMsg, null);
        }
        /// <summary>
        /// 以log.txt文件形式写错误
        /// </summary>
        /// <param name="errMsg">错误信息</param>
        private void WriteLog2Txt(LogType logType, string errMsg, string extInfo)
        {
            string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
            //创建文件
            string fileName = Path.Combine(logPath, _FileName);
            // FileMode.Append opens the file for writing at its end, creating the file if it does
            // not exist, so each call adds one entry.
            FileStream fs = new FileStream(fileName, FileMode.Append);
            StreamWriter sw = new StreamWriter(fs);
            try
            {
                // The header holds the local time on a 12-hour clock with an AM/PM marker, then a
                // label chosen by log type: informational, warning, error, or "记录" for any other
                // type.
                sw.WriteLine("========" + DateTime.Now.ToString("M/d/yyyy hh:mm:ss tt") + (logType == LogType.lt_Informattion ? "信息" : (logType == LogType.lt_Warning ? "警告" : (logType == LogType.lt_Error ? "错误" : "记录"))) + "===========");
                sw.WriteLine(errMsg);
                if (!string.IsNullOrEmpty(extInfo))
                {
                    // When extra info is given, WriteLine("\r\n") writes a blank separator before
                    // it, in addition to its own line ending.
                    sw.WriteLine("\r\n");
                    sw.WriteLine(extInfo);
                }
            }
            catch { }
            finally
            {
                sw.Close();
                fs.Close();
            }
        }

        /// <summary>
        /// 重置Log,清除所有
        /// </summary>
        private void ResetLog()
        {
            //清空txt文件
            try
            {
                string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
                //删除txt文件
                string fileName = Path.Combine(logPath, _FileName);
                // Deleting the file is the whole reset; the next text write creates it again
                // through FileMode.Append.
                if (File.Exists(fileName))
                    File.Delete(fileName);
            }
            catch { }
        }

        #region 数据库

        /// <summary>
        /// 写Log信息到数据库。
        /// </summary>
        private void WriteLog2DB(IContext context, LogType logType, string errMsg, string tableCode, DealType dealType, OperateType operateType)
        {
            IDao dao = context.Dao;
            // Every placeholder below is this token followed by the column name, which matches the
            // names given to CreateParameter.
            string token = dao.DatabaseParameterToken;
            if (!dao.ExistsTable(GetTableName()))
            {
                //初始化表与序列
                InitTable();
            }
            StringBuilder sb = new StringBuilder();
            sb.Append(" insert into ");
            sb.Append(GetTableName());
            sb.Append("(");
            sb.Append(SI_ID).Append(",");
            sb.Append(SI_LOGTYPE).Append(",");
            sb.Append(SI_TABLECODE).Append(",");
            sb.Append(SI_OPERATETYPE).Append(",");
            sb.Append(SI_DEALTYPE).Append(",");
            sb.Append(SI_INFO).Append(",");
            sb.Append(SI_DATE);
            sb.Append(") values (");
            sb.Append(token).Append(SI_ID).Append(",");
            sb.Append(token).Append(SI_LOGTYPE).Append(",");
            sb.Append(token).Append(SI_TABLECODE).Append(",");
            sb.Append(token).Append(SI_OPERATETYPE).Append(",");
            sb.Append(token).Append(SI_DEALTYPE).Append(",");
            sb.Append(token).Append(SI_INFO).Append(",");
            sb.Append(token).Append(SI_DATE);
            sb.Append(")");

            IDaParameter[] args = new IDaParameter[7];
            // The id comes from a separate query on the log sequence, so writing a row takes two
            // round trips: one for the id, one for the insert.
            args[0] = dao.CreateParameter(SI_ID, DbType.Int32, GetNextVal());
            args[1] = dao.CreateParameter(SI_LOGTYPE, DbType.Int32, (int)logType);
            args[2] = dao.CreateParameter(SI_TABLECODE, DbType.String, tableCode);
            args[3] = dao.CreateParameter(SI_OPERATETYPE, DbType.Int32, (int)operateType);
            args[4] = dao.CreateParameter(SI_DEALTYPE, DbType.Int32, (int)dealType);
            // Messages longer than 1450 characters are cut to their first 1450; for example, a
            // 2000-character message is stored as its first 1450 characters, while a null message
            // is passed on as null.
            args[5] = dao.CreateParameter(SI_INFO, DbType.String, (errMsg != null && errMsg.Length > 1450) ? errMsg.Remove(1450) : errMsg);
            args[6] = dao.CreateParameter(SI_DATE, DbType.DateTime, DateTime.Now);

            dao.ExecuteNonQuery(sb.ToString(), args.ToArray());
        }

        /// <summary>
        /// 删除Log表的内容
        /// </summary>
        private void ClearLogTable()
        {
            IDao dao = GetDAO();
            if (!dao.ExistsTable(GetTableName()))
            {
                // With no table there is nothing to clear, so this returns without creating the
                // table.
                return;
            }
            GetDAO().ExecuteNonQuery(" delete from " + GetTableName());
        }

        /// <summary>
        /// 获取下一个序列值
        /// </summary>
        private int GetNextVal()
        {
            DatabaseHelper dbhelper = new DatabaseHelper(AppUtils.CurrentContext);
            // DatabaseHelper supplies the expression for the next value of SEQ_IMPORTEXPORTLOG; it
            // is selected from dual and the scalar result is parsed with int.Parse.
            return int.Parse(GetDAO().ExecuteScalar(" select " + dbhelper.GetNextSequenceValueSqlBySeqName("SEQ_" + SEQ_IELOG) + " from dual ").ToString());
        }

        /// <summary>
        /// 获取默认参数列表的表名
        /// </summary>
        /// <returns></returns>
        private string GetTableName()
        {
            return "SYS_" + TABLENAME_IELOG;
        }
        private IDao GetDAO() 
        {
            return AppUtils.CurrentContext.Dao;
        }
        /// <summary>
        /// 创建表
        /// </summary>
        /// <param name="tableName"></param>
        private void CreateLogTable(string tableName)
        {
            string sql = "";
            //Oracle数据库
            if (AppUtils.CurrentContext.Dao.DatabaseType == DatabaseType.Oracle)
            {
                // Oracle layout: a numeric id, small numeric codes for log, operate and deal
                // types, a 30-character table code, the message as a CLOB and a DATE.
                sql = "create table " + tableName + "( SI_ID        NUMBER(10) not null,SI_LOGTYPE        NUMBER(1),"
                    + "SI_TABLECODE         VARCHAR2(30),"
                    + "SI_OPERATETYPE     NUMBER(2),"
                    + "SI_DEALTYPE       NUMBER(1),"
                    + "SI_INFO        clob,"
                    + "SI_DATE        DATE"
                    + ")";
            }
            //如果是MySQL数据库
            if (AppUtils.CurrentContext.Dao.DatabaseType == DatabaseType.MySql)
            {
                // The MySQL statement uses a fixed table name and declares the primary key inline,
                // whereas Oracle adds it afterward with an ALTER.
                sql = "CREATE TABLE `sys_paramimportexportlog` ("
                    + "  `SI_ID` decimal(10,0) NOT NULL,"
                    + "  `SI_LOGTYPE` decimal(1,0) DEFAULT NULL,"
                    + "  `SI_TABLECODE` varchar(30,0) DEFAULT NULL,"
                    + "  `SI_OPERATETYPE` decimal(2,0) DEFAULT NULL,"
                    + "`SI_DEALTYPE` decimal(1,0) DEFAULT NULL,"
                    + "`SI_INFO` longtext DEFAULT NULL,"
                    + "  `SI_DATE` date DEFAULT NULL,"
                    + "  PRIMARY KEY (`SI_ID`)"
                    + ")";
            }
            GetDAO().ForDdlOps().DoCreate(sql);

            // The primary key on SI_ID is added only for Oracle, in a second DDL step after the
            // table exists.
            if (AppUtils.CurrentContext.Dao.DatabaseType == DatabaseType.Oracle)
            {
                //增加主键
                sql = "alter table " + tableName + " add constraint PK_" + tableName + " primary key (SI_ID )";
                GetDAO().ForDdlOps().DoAlter(sql);
            }
        }
        /// <summary>
        /// 创建序列
        /// </summary>
        /// <param name="seqName"></param>
        private void CreateSeq(string seqName)
        {
            if (AppUtils.CurrentContext.Dao.DatabaseType == DatabaseType.Oracle)
            {
                // The Oracle sequence starts at 1, steps by 1 and caches 20 values at a time.
                string sql = "create sequence " + seqName + " minvalue 1  maxvalue 9999999999999999999999999  start with 1  increment by 1  cache 20 ";
                GetDAO().ForDdlOps().DoCreate(sql);
                }
            //如果是MySQL
            if (AppUtils.CurrentContext.Dao.DatabaseType == DatabaseType.MySql)
            {
                StringBuilder sb = new StringBuilder();
                // Passes the name, minimum 1, maximum, start 1 and increment 1 to a seq_create
                // database function, matching the Oracle sequence's range and step.
                sb.AppendFormat("select seq_create({0},{1},{2},{3},{4})",seqName,1,"9999999999999999999999999",1,1);//minvalue,maxvalue,startwith,increment
                GetDAO().ExecuteNonQuery(sb.ToString());  
            }
        }
        /// <summary>
        /// 初始化表与序列
        /// </summary>
        private void InitTable()
        {
            // The table and its sequence are created together and only when the table is missing;
            // an existing table is taken as meaning the sequence exists too.
            if (!GetDAO().ExistsTable(GetTableName()))
            {
                //创建表
                CreateLogTable(GetTableName());
                //创建序列
                CreateSeq("SEQ_" + SEQ_IELOG);
            }
        }
        #endregion

        #endregion

        #endregion
    }
}
