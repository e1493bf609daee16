/*
 * Holds one row of the transfer-task table as an object whose values are set only by its
 * constructors, plus a factory that turns reader rows into such objects. Each constructor assigns
 * the plain properties first. It then derives three values: the display title, the server-adjusted
 * directory and the 32-digit GUID string. Both derivations compare ServerCode with the local
 * server's code from MSDManagerFactory, so a task from another server gets its server title in the
 * display text and its server code inside the directory. The factory reads every column by the
 * field names that TaltalixTaskTableHelper declares and builds objects through the constructor
 * that takes a default scheme.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.MultiStageDeploy;

namespace CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixTask
{
    /// <summary>
    /// 任务的基础信息【包含基本信息等】（外部用到的，请从不可变性方面着手设计）
    /// </summary>
    public class TaltalixTaskBaseInfo : ITableData
    {
        /// <summary>
        /// These three values are computed once in a constructor, and the getters only return them.
        /// </summary>
        private readonly string _displayTitle;
        private readonly string _guidStr;
        private readonly string _relatedDir;

        /// <summary>
        /// 任务Guid标识
        /// </summary>
        public Guid TaskGuid { get; private set; }

        /// <summary>
        /// 本地服务器标识
        /// </summary>
        public string ServerCode { get; private set; }

        /// <summary>
        /// 任务标识
        /// </summary>
        public string TaskFlag { get; private set; }

        /// <summary>
        /// 任务名称
        /// </summary>
        public string TaskTitle { get; private set; }

        /// <summary>
        /// 数据包标识
        /// </summary>
        public string FileFlag { get; private set; }

        /// <summary>
        ///上报年度
        /// </summary>
        public int TaskYear { get; private set; }

        /// <summary>
        /// 存储的目录路径名称
        /// </summary>
        private string TaskDir { get; set; }

        /// <summary>
        /// 平台任务文件名称
        /// </summary>
        public string TaltalixFile { get; private set; }

        /// <summary>
        /// 上报方式
        /// </summary>
        public string PeriodFormat { get; private set; }

        /// <summary>
        /// 默认执行方案
        /// </summary>
        public Guid DefaultScheme { get; private set; }

        /// <summary>
        /// 使用当前服务器
        /// </summary>
        /// <param name="taskGuid">平台任务Guid标识</param>
        /// <param name="serverCode">服务器编码</param>
        /// <param name="taskFlag">平台任务标识</param>
        /// <param name="taskTitle">平台任务名称</param>
        /// <param name="fileFlag">文件标识</param> 
        /// <param name="taskYear">平台任务年度</param>
        /// <param name="taskDir">存储本地的目录</param>
        /// <param name="periodFormat">上报方式</param>
        public TaltalixTaskBaseInfo(Guid taskGuid, string serverCode, string taskFlag, string taskTitle, string fileFlag,
            int taskYear, string taskDir, string periodFormat)
        {
            TaskGuid = taskGuid;
            ServerCode = serverCode;
            TaskFlag = taskFlag;
            TaskTitle = taskTitle;
            FileFlag = fileFlag;
            TaskYear = taskYear;
            TaskDir = taskDir;
            // This constructor never sets DefaultScheme, so it stays Guid.Empty and
            // HasDefaultScheme returns false.
            PeriodFormat = periodFormat;
            // These calls must come after ServerCode, TaskFlag, TaskTitle and TaskDir are
            // assigned, because both builders read those properties and would otherwise see nulls.
            _displayTitle = CreateDisplayTitle(); 
            _relatedDir = CreateRelatedPath();
            // Format "N" gives 32 hex digits with no hyphens or braces.
            _guidStr = taskGuid.ToString("N");

        }

        /// <summary>
        /// 数据库中取数据使用
        /// </summary>
        /// <param name="taskGuid"></param>
        /// <param name="serverCode"></param>
        /// <param name="taskFlag"></param>
        /// <param name="taskTitle"></param>
        /// <param name="fileFlag"></param>
        /// <param name="taskYear"></param>
        /// <param name="taskRelatedPath"></param>
        /// <param name="periodFormat"></param>
        /// <param name="defaultScheme"></param>
        public TaltalixTaskBaseInfo(Guid taskGuid, string serverCode, string taskFlag, string taskTitle, string fileFlag,
          int taskYear, string taskRelatedPath, string periodFormat, Guid defaultScheme)
        {
            TaskGuid = taskGuid;
            ServerCode = serverCode;
            TaskFlag = taskFlag;
            TaskTitle = taskTitle;
            FileFlag = fileFlag;
            TaskYear = taskYear;
            // The stored path goes into TaskDir unchanged; the server code is inserted only into
            // the derived _relatedDir.
            TaskDir = taskRelatedPath;
            PeriodFormat = periodFormat;
            _displayTitle = CreateDisplayTitle();
            _relatedDir = CreateRelatedPath();
            _guidStr = taskGuid.ToString("N");
            DefaultScheme = defaultScheme;
        }

        /// <summary>
        /// 使用当前服务器
        /// </summary>
        /// <param name="taskFlag">平台任务标识</param>
        /// <param name="taskTitle">平台任务名称</param>
        /// <param name="fileFlag">文件标识</param>
        /// <param name="taskYear">平台任务年度</param>
        /// <param name="taskRelatedPath">存储本地的目录</param>
        /// <param name="periodFormat">上报方式</param>
        /// <param name="defaultScheme">默认方案标识</param>
        public TaltalixTaskBaseInfo(string taskFlag, string taskTitle, string fileFlag, int taskYear,
            string taskRelatedPath,string periodFormat, Guid defaultScheme)
        {
            // A fresh GUID and the local server's code make this a task of the current server, so
            // its display title has no server suffix and its related path equals taskRelatedPath.
            TaskGuid = Guid.NewGuid();
            ServerCode = MSDManagerFactory.GetDataManageInstance().LocalServer.Code.ToString();
            TaskFlag = taskFlag;
            TaskTitle = taskTitle;
            FileFlag = fileFlag;
            TaskYear = taskYear;
            PeriodFormat = periodFormat;
            TaskDir = taskRelatedPath;
            _displayTitle = CreateDisplayTitle();
            _relatedDir = CreateRelatedPath();
            // This reads the TaskGuid property because this constructor has no guid parameter.
            _guidStr = TaskGuid.ToString("N");
            DefaultScheme = defaultScheme;

        }

        /// <summary>
        /// 构建显示名称
        /// </summary>
        private string CreateDisplayTitle()
        {
            // A local task gets "flag|title". For any other server, the server is looked up by its
            // code and its title is appended. For example, flag "T01", title "Report" and server
            // title "North" give "T01|Report[North]".
            if (MSDManagerFactory.GetDataManageInstance().LocalServer.Code.ToString() == ServerCode)
            {
                return TaskFlag + "|" + TaskTitle;
            }
            var server = MSDManagerFactory.GetDataManageInstance().ServerManager.FindServer(new CaltaFen.ROL.Definitions.ServerCode(ServerCode));
            return String.Format("{0}|{1}[{2}]", TaskFlag, TaskTitle,server.Title);
        }

        /// <summary>
        /// 获取Dir相关
        /// </summary>
        /// <returns></returns>
        private string CreateRelatedPath()
        {
            // A local task keeps its stored directory as is.
            if (MSDManagerFactory.GetDataManageInstance().LocalServer.Code.ToString() == ServerCode)
            {
                return TaskDir;
            }
            var sb = new StringBuilder(TaskDir);
            // This inserts the server code at character index 10, so TaskDir must be at least 10
            // characters long or Insert throws ArgumentOutOfRangeException. For example,
            // "ABCDEFGHIJ/x" with code "07" becomes "ABCDEFGHIJ07/x".
            sb.Insert(10, ServerCode);
            return sb.ToString();
        }


        public string GetDisplayTitle()
        {
            return _displayTitle;
        }

        /// <summary>
        /// 获取Guid字符串
        /// </summary>
        /// <returns></returns>
        public string GetGuidStr()
        {
            return _guidStr;
        }

        /// <summary>
        /// 获取相关任务目录
        /// </summary>
        /// <returns></returns>
        public string GetRelatedTaskDir()
        {
            // For a task from another server, this differs from GetDbRelatedTaskDir by the
            // inserted server code.
            return _relatedDir;
        }

        /// <summary>
        /// 获取文件目录
        /// </summary>
        /// <returns></returns>
        internal string GetDbRelatedTaskDir()
        {
            // Returns the unmodified path. TaltalixTaskTableHelper.GetAllParams writes this form
            // to the PATH column, so the value written back carries no inserted server code.
            return TaskDir;
        }

        /// <summary>
        /// 是否存在默认方案
        /// </summary>
        /// <returns></returns>
        public bool HasDefaultScheme()
        {
             // Guid.Empty is treated as no default scheme.
             return DefaultScheme != Guid.Empty;
        }

    }

    /// <summary>
    /// 获取JioTaskBaseInfo工厂
    /// </summary>
    internal class TaltalixTaskBaseInfoFactory : ITableDataFactory
    {
        public ITableData CreateTableData(IDaReader dataReader, Table table)
        {
            // Reads at most one row, leaves any further rows unread, and returns null when the
            // reader has no row.
            if (dataReader.Read())
            {
                return NewTaskBaseInfoInstance(dataReader);
            }
            return null;
        }

        public IList<ITableData> CreateTableDatas(IDaReader dataReader, Table table)
        {
            var dataList = new List<ITableData>();
            // Collects every remaining row; an empty reader yields an empty list, not null.
            while (dataReader.Read())
            {
                dataList.Add(NewTaskBaseInfoInstance(dataReader));
            }
            return dataList;
        }

        private TaltalixTaskBaseInfo NewTaskBaseInfoInstance(IDaReader reader)
        {
            // GUID columns are stored as binary. The value is cast to byte[] and must hold exactly
            // 16 bytes for the Guid constructor; this is the reverse of the ToByteArray calls used
            // when writing.
            Guid taskGuid = new Guid((byte[])reader[TaltalixTaskTableHelper.FieldTaskGuid.Name]);
            string taskFlag = reader[TaltalixTaskTableHelper.FieldTaskFlag.Name].ToString();
            string taskTitle = reader[TaltalixTaskTableHelper.FieldTaskTitle.Name].ToString();
            string serverCode = reader[TaltalixTaskTableHelper.FieldServerCode.Name].ToString();
            //相对目录名称JIO/TaltalixUpload目录、TALTALIX/TaltalixDownload目录
            string taskDir = reader[TaltalixTaskTableHelper.FieldPath.Name].ToString();
            string fileFlag = reader[TaltalixTaskTableHelper.FieldFileFlag.Name].ToString();
            string periodFormat = reader[TaltalixTaskTableHelper.FieldPeriodFormat.Name].ToString();
            // Convert.ToInt32 accepts whichever numeric type the reader returns for TASKYEAR.
            int taskYear = Convert.ToInt32(reader[TaltalixTaskTableHelper.FieldTaskYear.Name]);
            Guid defaultScheme = new Guid((byte[])reader[TaltalixTaskTableHelper.FieldDefaultScheme.Name]);
            // This uses the database constructor, so taskDir becomes the raw TaskDir and the
            // related path is derived again from serverCode.
            return new TaltalixTaskBaseInfo(taskGuid, serverCode, taskFlag, taskTitle, fileFlag, taskYear, taskDir, periodFormat, defaultScheme);
        }
    }

}
