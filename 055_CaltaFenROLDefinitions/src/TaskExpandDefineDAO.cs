/*
 * Stores and loads rows that describe a task by its integer task id: a file prefix, a sign,
 * versions, a split count, period type and structure, two binary payloads, a server code and an
 * update time. Each public method builds its SQL text from the shared column-list builders and
 * binds values as named parameters whose names equal the column names. It then runs the statement
 * through the Dao of the current context. Reads pass every row to DataReader2TaskExpandDefine,
 * which copies only non-null columns, so unset columns keep the entity's defaults. Single inserts
 * and updates share one parameter builder, while the batch insert turns the entity list into one
 * value array per column and runs through ForBulkOps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using CaltaFen.ROL.DataAccess;
using System.Linq.Expressions;
using CaltaFen.Nep.DA;
using CaltaFen.Nep;
using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 任务扩展信息定义数据库操作实现类
    /// </summary>
    internal class TaskExpandDefineDAO : ITaskExpandDefineDAO
    {
        /// <summary>
        /// Read on every access rather than cached, so each statement uses whatever context
        /// AppUtils reports as current at that moment. Each public method copies Context.Dao into a
        /// local once and then uses that same dao both to create its parameters and to execute the
        /// command, so the parameters and the command always come from one data access object.
        /// </summary>
        private IContext Context
        {
            get
            {
                // The class keeps no connection or transaction field of its own; everything about
                // the database session comes from the context returned here.
                return AppUtils.CurrentContext;
            }
        }
        private DatabaseHelper Helper
        {
            get
            {
                // A new object comes back each time, so two reads of Helper in one method give two
                // separate helpers; the callers keep only the token string from it.
                return new DatabaseHelper(Context);
            }
        }
        /// <summary>
        /// Set only by the constructor and never reassigned anywhere in this class.
        /// </summary>
        private ParamType _paramType;
        /// <summary>
        /// Takes the parameter type for this instance and stores it. The constructor opens nothing
        /// and runs no SQL, because the context, the helper and the table name are all looked up
        /// again each time a statement is built.
        /// </summary>
        public TaskExpandDefineDAO(ParamType type)
        {
            _paramType = type;
        }

        /// <summary>
        /// 查询所有任务扩展信息定义数据
        /// </summary>
        public List<TaskExpandDefine> GetAllTaskExpandDefines()
        {
            // new StringBuilder
            StringBuilder strSQL = new StringBuilder();

            // 添加SELECT SQL文
            strSQL.Append(" SELECT "); 

            // TaskExpandDefine表字段列表
            strSQL.Append(GetTaskExpandDefineSqlStrOfInsert(false, null));

            // 添加FROM SQL文
            strSQL.Append(" FROM "); 

            // 添加表名
            strSQL.Append(TaskExpandDefineTableName);

            // 添加IDao
            IDao dao = Context.Dao;

            // 添加任务扩展信息定义查询的集合对象
            List<TaskExpandDefine> returnValue = new List<TaskExpandDefine>();

            // 获得结果集
            using (IDataReader dataReader = dao.ExecuteReader(strSQL.ToString()))
            {

                // 循环读取结果集
                while (dataReader.Read())
                {

                    // 初始化任务扩展信息定义实体
                    TaskExpandDefine taskExpandDefine = new TaskExpandDefine();

                    // 设置任务扩展信息定义实体
                    DataReader2TaskExpandDefine(dataReader, ref taskExpandDefine);

                    // 添加任务扩展信息定义实体
                    returnValue.Add(taskExpandDefine);
                }
            }

            // 返回任务扩展信息定义实体
            return returnValue;
        }

        /// <summary>
        /// 将datareader数据映射到TaskExpandDefine
        /// </summary>
        public static void DataReader2TaskExpandDefine(IDataReader dataReader, ref TaskExpandDefine taskExpandDefine)
        {
            // 判断任务ID为空的场合
            if (dataReader["TED_TASKID"] != null && dataReader["TED_TASKID"] != System.DBNull.Value)
            {

                // 任务ID
                taskExpandDefine.TaskId = Convert.ToInt32(dataReader["TED_TASKID"].ToString());
            }

            // 判断任务文件前缀为空的场合
            if (dataReader["TED_TASKFILEFIX"] != null && dataReader["TED_TASKFILEFIX"] != System.DBNull.Value)
            {

                // 任务文件前缀
                taskExpandDefine.TaskFileFix = Convert.ToString(dataReader["TED_TASKFILEFIX"]);
            }

            // 判断编号前缀为空的场合
            if (dataReader["TED_TASKSIGN"] != null && dataReader["TED_TASKSIGN"] != System.DBNull.Value)
            {

                // 编号前缀
                taskExpandDefine.TaskSign = Convert.ToString(dataReader["TED_TASKSIGN"]);
            }

            // 判断参数版本为空的场合
            if (dataReader["TED_PARAVERSION"] != null && dataReader["TED_PARAVERSION"] != System.DBNull.Value)
            {

                // 参数版本
                taskExpandDefine.ParaVersion = Convert.ToString(dataReader["TED_PARAVERSION"]);
            }

            // 判断拆分数量为空的场合
            if (dataReader["TED_SPLITCOUNT"] != null && dataReader["TED_SPLITCOUNT"] != System.DBNull.Value)
            {

                // 拆分数量
                taskExpandDefine.SplitCount = Convert.ToInt32(dataReader["TED_SPLITCOUNT"].ToString());
            }

            // 判断迭代器版本为空的场合
            if (dataReader["TED_TOOLVERSION"] != null && dataReader["TED_TOOLVERSION"] != System.DBNull.Value)
            {

                // 迭代器版本
                taskExpandDefine.ToolVerion = Convert.ToString(dataReader["TED_TOOLVERSION"]);
            }

            // 判断周期类型结构字符串为空的场合
            if (dataReader["TED_PERIODSTRUCT"] != null && dataReader["TED_PERIODSTRUCT"] != System.DBNull.Value)
            {

                // 周期类型结构字符串
                taskExpandDefine.PeriodStruct = Convert.ToString(dataReader["TED_PERIODSTRUCT"]);
            }

            // 判断任务周期类型为空的场合
            if (dataReader["TED_PERIODTYPE"] != null && dataReader["TED_PERIODTYPE"] != System.DBNull.Value)
            {

                // 任务周期类型
                taskExpandDefine.PeriodType = Convert.ToString(dataReader["TED_PERIODTYPE"]);
            }

            // 判断任务JIO数据为空的场合
            if (dataReader["TED_JIODATA"] != null && dataReader["TED_JIODATA"] != System.DBNull.Value)
            {

                // 获得指定列的字节数
                int size = (int)dataReader.GetBytes(8, 0, null, 0, 0);

                // 返回大于0的场合
                if (size > 0)
                {

                    // 定义读取到的byte[]
                    byte[] returnValue = new byte[size];

                    // 读取datareader中byte[]数据
                    dataReader.GetBytes(8, 0, returnValue, 0, size);

                    // datareader中byte[]数据
                    taskExpandDefine.TaltalixData = returnValue;
                }

            }

            // 判断任务参数缓存为空的场合
            if (dataReader["TED_DATA"] != null && dataReader["TED_DATA"] != System.DBNull.Value)
            {

                // 获得指定列的字节数
                int size = (int)dataReader.GetBytes(9, 0, null, 0, 0);

                // 返回大于0的场合
                if (size > 0)
                {
                    // 定义读取到的byte[]
                    byte[] returnValue = new byte[size];

                    // 读取datareader中byte[]数据
                    dataReader.GetBytes(9, 0, returnValue, 0, size);

                    // datareader中byte[]数据
                    taskExpandDefine.Data = returnValue;
                }
            }

            // 判断服务器编码为空的场合
            if (dataReader["SERVERCODE"] != null && dataReader["SERVERCODE"] != System.DBNull.Value)
            {

                // 服务器编码
                taskExpandDefine.ServerCode = Convert.ToString(dataReader["SERVERCODE"]);
            }

            // 判断更新时间为空的场合
            if (dataReader["UPDATETIME"] != null && dataReader["UPDATETIME"] != System.DBNull.Value)
            {

                // 更新时间
                taskExpandDefine.UpdateTime = DateTime.Parse(dataReader["UPDATETIME"].ToString());
            }
        }

        /// <summary>
        ///  根据任务ID查询
        /// </summary>
        /// <param name="taskId">任务ID</param>
        public TaskExpandDefine QueryTaskExpandDefineByTaskId(int taskId)
        {

            // new StringBuilder
            StringBuilder strSQL = new StringBuilder();

            // 添加SELECT SQL文
            strSQL.Append(" SELECT ");
          
            // TaskExpandDefine表字段列表
            strSQL.Append(GetTaskExpandDefineSqlStrOfInsert(false, null));

            // 添加FROM SQL文
            strSQL.Append(" FROM ");

            // 添加表名
            strSQL.Append(TaskExpandDefineTableName);

            // 添加WHERE SQL文
            strSQL.Append(" WHERE ");

            // 添加任务ID判断条件
            strSQL.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "TED_TASKID");

            // 添加ORDER BY SQL文
            strSQL.Append(" ORDER BY ");

            // 添加任务ID排序
            strSQL.Append("TED_TASKID");

            // 添加IDao
            IDao dao = Context.Dao;

            // 任务ID参数
            IDaParameter para = dao.CreateParameter("TED_TASKID", DbType.Int32, taskId);

            // 获得结果集
            using (IDataReader dataReader = dao.ExecuteReader(strSQL.ToString(), new IDaParameter[] { para }))
            {

                // 判断是否存在记录
                if (dataReader.Read())
                {

                    //定义任务扩展信息定义实体
                    TaskExpandDefine taskExpandDefine = new TaskExpandDefine();

                    //封装datareader到任务扩展信息定义实体
                    DataReader2TaskExpandDefine(dataReader, ref taskExpandDefine);

                    //返回任务扩展信息定义实体
                    return taskExpandDefine;
                }
            }

            // 返回null
            return null;
        }

        /// <summary>
        /// 插入
        /// </summary>
        public bool AddTaskExpandDefine(TaskExpandDefine taskExpandDefine)
        {

            // new StringBuilder
            StringBuilder strSQL = new StringBuilder();

            // 添加INSERT INTO SQL文
            strSQL.Append(" INSERT INTO ");

            // 添加表名
            strSQL.Append(TaskExpandDefineTableName);

            // 添加INSERT列表SQL文
            strSQL.Append("(");

            // 添加参数列表
            strSQL.Append(GetTaskExpandDefineSqlStrOfInsert(false, null));

            // 添加VALUES SQL文
            strSQL.Append(") VALUES (");

            // 添加参数列表
            strSQL.Append(GetTaskExpandDefineSqlStrOfInsert(true,null));

            // 添加VALUES SQL文
            strSQL.Append(")");

            // 添加IDao
            IDao dao = Context.Dao;

            // 返回影响行数
            return dao.ExecuteNonQuery(strSQL.ToString(), GetTaskExpandDefineParas(dao, taskExpandDefine)) > 0;
        }

        /// <summary>
        /// 批量插入
        /// </summary>
        public bool InsertTaskExpandDefines(TaskExpandDefine[] taskExpandDefines)
        {

            // new StringBuilder
            StringBuilder strSQL = new StringBuilder();

            // 添加INSERT INTO SQL文
            strSQL.Append(" INSERT INTO ");

            // 添加表名
            strSQL.Append(TaskExpandDefineTableName);

            // 添加INSERT列表SQL文
            strSQL.Append("(");

            // 添加参数列表
            strSQL.Append(GetTaskExpandDefineSqlStrOfInsert(false, null));

            // 添加VALUES SQL文
            strSQL.Append(") VALUES (");

            // 添加参数列表
            strSQL.Append(GetTaskExpandDefineSqlStrOfInsert(true, null));

            // 添加VALUES SQL文
            strSQL.Append(")");

            // 获取IDaO
            IDao dao = Context.Dao;

            // 插入任务扩展信息
            bool returnvalue = dao.ForBulkOps().ExecuteNonQuery(strSQL.ToString(), GetTaskExpandDefineParas(dao, taskExpandDefines.ToList())) > 0;

            // 返回插入结果
            return returnvalue;
        }

        /// <summary>
        ///  删除
        /// </summary>
        /// <param name="taskExpandDefine">任务扩展信息定义实体</param>
        public bool DelTaskExpandDefine(TaskExpandDefine taskExpandDefine)
        {

            // new StringBuilder
            StringBuilder strSQL = new StringBuilder();

            // 添加DELETE FROM SQL文
            strSQL.Append(" DELETE FROM ");

            // 添加表名
            strSQL.Append(TaskExpandDefineTableName);

            // 添加WHERE SQL文
            strSQL.Append(" WHERE ");

            // 添加ID判断条件
            strSQL.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "TED_TASKID");

            // 添加IDao
            IDao dao = Context.Dao;

            // 任务ID参数
            IDaParameter para = dao.CreateParameter("TED_TASKID", DbType.Int32, taskExpandDefine.TaskId);

            // 返回影响行数
            return dao.ExecuteNonQuery(strSQL.ToString(), new IDaParameter[] { para }) > 0;
        }

        /// <summary>
        ///  删除
        /// </summary>
        /// <param name="taskId">任务ID</param>
        public bool DelTaskExpandDefineByTaskId(int taskId)
        {

            // new StringBuilder
            StringBuilder strSQL = new StringBuilder();

            // 添加DELETE FROM SQL文
            strSQL.Append(" DELETE FROM ");

            // 添加表名
            strSQL.Append(TaskExpandDefineTableName);

            // 添加WHERE SQL文
            strSQL.Append(" WHERE ");

            // 添加ID判断条件
            strSQL.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "TED_TASKID");

            // 添加IDao
            IDao dao = Context.Dao;

            // 任务ID参数
            IDaParameter para = dao.CreateParameter("TED_TASKID", DbType.Int32, taskId);

            // 返回影响行数
            return dao.ExecuteNonQuery(strSQL.ToString(), new IDaParameter[] { para }) > 0;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public bool UpdateTaskExpandDefine(TaskExpandDefine taskExpandDefine)
        {

            // new StringBuilder
            StringBuilder strSQL = new StringBuilder();

            // 添加UPDATE SQL文
            strSQL.Append(" UPDATE ");

            // 添加表名
            strSQL.Append(TaskExpandDefineTableName);

            // 添加SET SQL文
            strSQL.Append(" SET ");

            // 添加SET字段列表
            strSQL.Append(GetTaskExpandDefineSqlStrOfUpdate(null));

            // 添加WHRER
            strSQL.Append(" WHERE ");

            // 添加ID判断条件
            strSQL.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "TED_TASKID");

            // 添加IDao
            IDao dao = Context.Dao;

            // 返回影响行数
            return dao.ExecuteNonQuery(strSQL.ToString(), GetTaskExpandDefineParas(dao, taskExpandDefine)) > 0;
        }

        /// <summary>
        /// 数据库表名
        /// </summary>
        private string TaskExpandDefineTableName
        {
            get
            {
                // The name is looked up from ParamTableProvider on every access, with
                // ParamTableType.TaskExpandDefineTable and ParamType.Static as the key. Every
                // SELECT, INSERT, UPDATE and DELETE in this class appends the result directly into
                // the SQL text, so the provider's value must be a plain table name that can stand
                // in that position.
                return ParamTableProvider.GetTableName(ParamTableType.TaskExpandDefineTable, ParamType.Static);
            }
        }

        /// <summary>
        /// TaskExpandDefine表字段列表
        /// </summary>
        public static string GetTaskExpandDefineSqlStrOfUpdate(string tableNamePre)
        {
            // 数据库字符串
            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();

            // 参数Parameter符号
            string ParameterToken = new DatabaseHelper(AppUtils.CurrentContext).ParameterToken;

            // 表名前缀
            string tableNamePreC = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";

            // 任务ID
            strSQL.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreC, ParameterToken, "TED_TASKID");

            // 任务文件前缀
            strSQL.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreC, ParameterToken, "TED_TASKFILEFIX");

            // 编号前缀
            strSQL.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreC, ParameterToken, "TED_TASKSIGN");

            // 参数版本
            strSQL.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreC, ParameterToken, "TED_PARAVERSION");

            // 拆分数量
            strSQL.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreC, ParameterToken, "TED_SPLITCOUNT");

            // 迭代器版本
            strSQL.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreC, ParameterToken, "TED_TOOLVERSION");

            // 周期类型结构字符串
            strSQL.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreC, ParameterToken, "TED_PERIODSTRUCT");

            // 任务周期类型
            strSQL.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreC, ParameterToken, "TED_PERIODTYPE");

            // 任务JIO数据
            strSQL.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreC, ParameterToken, "TED_JIODATA");

            // 任务参数缓存
            strSQL.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreC, ParameterToken, "TED_DATA");

            // 服务器编码
            strSQL.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreC, ParameterToken, "SERVERCODE");

            // 更新时间
            strSQL.AppendFormat(" {0}{2}={1}{2} ", tableNamePreC, ParameterToken, "UPDATETIME");

            // The result is twelve "column = placeholder" pairs joined by commas, with no comma
            // after the last pair, so UpdateTaskExpandDefine can append " WHERE " straight after
            // it. With a token of @ and a null or empty prefix, the first pair is "
            // TED_TASKID=@TED_TASKID, ". With the prefix t, it is " t.TED_TASKID=@TED_TASKID, ".
            // The placeholder names must match the names used in GetTaskExpandDefineParas, because
            // UpdateTaskExpandDefine binds that same array to this SET list and to its WHERE
            // clause.
            return strSQL.ToString();
        }

        /// <summary>
        /// TaskExpandDefine插入表字段列表
        /// </summary>
        public static string GetTaskExpandDefineSqlStrOfInsert(bool paramMode, string tableNamePre)
        {
            // 数据库字符串
            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();

            // 参数
            string param = paramMode ? new DatabaseHelper(AppUtils.CurrentContext).ParameterToken : string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";

            // 任务ID
            strSQL.Append(param).Append("TED_TASKID").Append(",");

            // 任务文件前缀
            strSQL.Append(param).Append("TED_TASKFILEFIX").Append(",");

            // 编号前缀
            strSQL.Append(param).Append("TED_TASKSIGN").Append(",");

            // 参数版本
            strSQL.Append(param).Append("TED_PARAVERSION").Append(",");

            // 拆分数量
            strSQL.Append(param).Append("TED_SPLITCOUNT").Append(",");

            // 迭代器版本
            strSQL.Append(param).Append("TED_TOOLVERSION").Append(",");

            // 周期类型结构字符串
            strSQL.Append(param).Append("TED_PERIODSTRUCT").Append(",");

            // 任务周期类型
            strSQL.Append(param).Append("TED_PERIODTYPE").Append(",");

            // 任务JIO数据
            strSQL.Append(param).Append("TED_JIODATA").Append(",");

            // 任务参数缓存
            strSQL.Append(param).Append("TED_DATA").Append(",");

            // 服务器编码
            strSQL.Append(param).Append("SERVERCODE").Append(",");

            // 更新时间
            strSQL.Append(param).Append("UPDATETIME");

            // The same twelve names serve three uses: the SELECT list, the INSERT column list, and
            // the VALUES list when paramMode is true. In parameter mode every name gets the token
            // and tableNamePre is ignored, so the output looks like
            // @TED_TASKID,@TED_TASKFILEFIX,...,@UPDATETIME for a token of @. Otherwise each name
            // gets the optional "prefix." form. The order matters for reads, because
            // DataReader2TaskExpandDefine fetches TED_JIODATA and TED_DATA by ordinals 8 and 9,
            // which are their zero-based positions here. Inserting or moving a name before them
            // would make GetBytes read the wrong columns.
            return strSQL.ToString();
        }

        /// <summary>
        /// 得到数据库命令所有参数
        /// </summary>
        public static IDaParameter[] GetTaskExpandDefineParas(IDao dao, TaskExpandDefine taskExpandDefine)
        {
            // Each parameter name must equal the column name exactly, because the SQL text refers
            // to every value as the parameter token followed by the column name. For example,
            // TED_TASKID becomes the token plus "TED_TASKID". The update statement reuses this
            // same array, so TED_TASKID feeds both the SET clause and the WHERE clause with one
            // value. A record's task id therefore can never be changed through
            // UpdateTaskExpandDefine; it only selects the row. The binary entries pass TaltalixData and
            // Data as they are, and a null array is handed to CreateParameter unchanged.
            IDaParameter[] param = new IDaParameter[]{
                dao.CreateParameter( "TED_TASKID",DbType.Int32, taskExpandDefine.TaskId ),   	//语法:CreateParameter(参数名,数据类型,参数值)	DataType为数据类型,如：Int64
                dao.CreateParameter( "TED_TASKFILEFIX",DbType.String, taskExpandDefine.TaskFileFix ),   	//语法:CreateParameter(参数名,数据类型,参数值)	DataType为数据类型,如：Int64
                dao.CreateParameter( "TED_TASKSIGN",DbType.String, taskExpandDefine.TaskSign ),   	//语法:CreateParameter(参数名,数据类型,参数值)	DataType为数据类型,如：Int64
                dao.CreateParameter( "TED_PARAVERSION",DbType.String, taskExpandDefine.ParaVersion ),   	//语法:CreateParameter(参数名,数据类型,参数值)	DataType为数据类型,如：Int64
                dao.CreateParameter( "TED_SPLITCOUNT",DbType.Int32, taskExpandDefine.SplitCount ),   	//语法:CreateParameter(参数名,数据类型,参数值)	DataType为数据类型,如：Int64
                dao.CreateParameter( "TED_TOOLVERSION",DbType.String, taskExpandDefine.ToolVerion ),   	//语法:CreateParameter(参数名,数据类型,参数值)	DataType为数据类型,如：Int64
                dao.CreateParameter( "TED_PERIODSTRUCT",DbType.String, taskExpandDefine.PeriodStruct ),   	//语法:CreateParameter(参数名,数据类型,参数值)	DataType为数据类型,如：Int64
                dao.CreateParameter( "TED_PERIODTYPE",DbType.String, taskExpandDefine.PeriodType ),   	//语法:CreateParameter(参数名,数据类型,参数值)	DataType为数据类型,如：Int64
                dao.CreateParameter( "TED_JIODATA",DbType.Binary, taskExpandDefine.TaltalixData ),   	//语法:CreateParameter(参数名,数据类型,参数值)	DataType为数据类型,如：Int64
                dao.CreateParameter( "TED_DATA",DbType.Binary, taskExpandDefine.Data ),   	//语法:CreateParameter(参数名,数据类型,参数值)	DataType为数据类型,如：Int64
                dao.CreateParameter( "SERVERCODE",DbType.String, taskExpandDefine.ServerCode ),   	//语法:CreateParameter(参数名,数据类型,参数值)	DataType为数据类型,如：Int64
                dao.CreateParameter( "UPDATETIME",DbType.DateTime, taskExpandDefine.UpdateTime ),   	//语法:CreateParameter(参数名,数据类型,参数值)	DataType为数据类型,如：Int64
            };
            // A new array of twelve parameters is built on every call, one for each column in the
            // builders above, and each value is read straight from the entity's properties. If the
            // entity is null, the first property read throws NullReferenceException before any SQL
            // runs. AddTaskExpandDefine and UpdateTaskExpandDefine both pass this array unchanged
            // to ExecuteNonQuery and return true when at least one row was affected. An update
            // whose task id matches no row therefore returns false rather than throwing.
            return param;
        }

        /// <summary>
        /// 得到批量插入数据库命令所有参数
        /// </summary>
        public static BulkValuesParameter[] GetTaskExpandDefineParas(IDao dao, List<TaskExpandDefine> taskExpandDefines)
        {
            // 数量
            int count = taskExpandDefines.Count;

            // 任务ID
            int[] TED_TASKID = new int[count];

            // 任务文件前缀
            string[] TED_TASKFILEFIX = new string[count];

            // 编号前缀
            string[] TED_TASKSIGN = new string[count];

            // 参数版本
            string[] TED_PARAVERSION = new string[count];

            // 拆分数量
            int[] TED_SPLITCOUNT = new int[count];

            // 迭代器版本
            string[] TED_TOOLVERSION = new string[count];

            // 周期类型结构字符串
            string[] TED_PERIODSTRUCT = new string[count];

            // 任务周期类型
            string[] TED_PERIODTYPE = new string[count];

            // 任务JIO数据
            byte[][] TED_JIODATA = new byte[count][];

            // 任务参数缓存
            byte[][] TED_DATA = new byte[count][];

            // 服务器编码
            string[] SERVERCODE = new string[count];

            // 更新时间
            DateTime[] UPDATETIME = new DateTime[count];

            // 循环每个实体
            for (int i = 0; i < count; i++)
            {

                // 任务ID
                TED_TASKID[i] = taskExpandDefines[i].TaskId;

                // 任务文件前缀
                TED_TASKFILEFIX[i] = taskExpandDefines[i].TaskFileFix;

                // 编号前缀
                TED_TASKSIGN[i] = taskExpandDefines[i].TaskSign;

                // 参数版本
                TED_PARAVERSION[i] = taskExpandDefines[i].ParaVersion;

                // 拆分数量
                TED_SPLITCOUNT[i] = taskExpandDefines[i].SplitCount;

                // 迭代器版本
                TED_TOOLVERSION[i] = taskExpandDefines[i].ToolVerion;

                // 周期类型结构字符串
                TED_PERIODSTRUCT[i] = taskExpandDefines[i].PeriodStruct;

                // 任务周期类型
                TED_PERIODTYPE[i] = taskExpandDefines[i].PeriodType;

                // 任务JIO数据
                TED_JIODATA[i] = taskExpandDefines[i].TaltalixData;

                // 任务参数缓存
                TED_DATA[i] = taskExpandDefines[i].Data;

                // 服务器编码
                SERVERCODE[i] = taskExpandDefines[i].ServerCode;

                // 更新时间
                UPDATETIME[i] = taskExpandDefines[i].UpdateTime;
            }

            // 批量传入Insert参数
            BulkValuesParameter[] param = new BulkValuesParameter[]{
                new BulkValuesParameter( "TED_TASKID",DbType.Int32, TED_TASKID ),
                new BulkValuesParameter( "TED_TASKFILEFIX",DbType.String, TED_TASKFILEFIX ),
                new BulkValuesParameter( "TED_TASKSIGN",DbType.String, TED_TASKSIGN ),
                new BulkValuesParameter( "TED_PARAVERSION",DbType.String, TED_PARAVERSION ),
                new BulkValuesParameter( "TED_SPLITCOUNT",DbType.Int32, TED_SPLITCOUNT ),
                new BulkValuesParameter( "TED_TOOLVERSION",DbType.String, TED_TOOLVERSION ),
                new BulkValuesParameter( "TED_PERIODSTRUCT",DbType.String, TED_PERIODSTRUCT ),
                new BulkValuesParameter( "TED_PERIODTYPE",DbType.String, TED_PERIODTYPE ),
                new BulkValuesParameter( "TED_JIODATA",DbType.Binary, TED_JIODATA ),
                new BulkValuesParameter( "TED_DATA",DbType.Binary, TED_DATA ),
                new BulkValuesParameter( "SERVERCODE",DbType.String, SERVERCODE ),
                new BulkValuesParameter( "UPDATETIME",DbType.DateTime, UPDATETIME ),
            };

            // 返回数组
            return param;
        }
    }
}
