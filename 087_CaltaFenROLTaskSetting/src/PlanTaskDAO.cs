/*
 * Reads and writes plan-task rows in a table whose name ParamTableProvider gives for the ParamType
 * passed to the constructor. Each statement is built as text with StringBuilder. Column lists come
 * from GetPlanTaskFieldString. Insert and update take their parameters from GetPlanTaskParams,
 * which emits them in the same column order. Each method gets its own IDao from
 * ParamTableProvider.GetDAO, and colon placeholders are rewritten to the current database's
 * ParameterToken. The group queries copy reader rows into PlanTaskDefine objects field by field,
 * and SwapPlanTask exchanges two tasks' Order values through two calls to UpdatePlanTask.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.Definitions;
using CaltaFen.Library.DAO;
using CaltaFen.Nep.DA;
using CaltaFen.Nep;
using com.miletra.util;
using System.Data;

namespace CaltaFen.ROL.TaskSetting
{
    /// <summary>
    /// 计划任务数据层，该类的数据操作方法均为事务操作
    /// </summary>
    internal class PlanTaskDAO : IPlanTaskDAO
    {
        /// <summary>
        /// 参数类型
        /// </summary>
        private readonly ParamType _paramType;

        #region 构造
        /// <summary>
        /// 构造方法，创建一个PlanTaskDAO实例
        /// </summary>
        public PlanTaskDAO(ParamType paramType)
        {
            // Set once here and read through PlanTaskTableName by every query, so one instance
            // always works against one table.
            _paramType = paramType;
        }
        #endregion

        /// <summary>
        /// 数据库表名
        /// </summary>
        private string PlanTaskTableName
        {
            get
            {
                // Looked up on every access, not cached, so each SQL statement asks
                // ParamTableProvider for the name again.
                return ParamTableProvider.GetTableName(ParamTableType.PlanTask, _paramType);
            }
        }

        /// <summary>
        /// 获取计划任务字段名字符串
        /// </summary>
        /// <param name="type">字符串类型
        /// (0：Update语句字段名 格式为 field1=:field1,field2=:field2,...)
        /// (1：Insert语句字段名 格式为 field1,field2,...)
        /// </param>
        /// <param name="isParam">是否获取方法参数名(Update,Insert)</param>
        /// <param name="withId">是否包含Id(Insert)</param>
        /// <returns>返回计划任务的字段名字符串</returns>
        private string GetPlanTaskFieldString(int type, bool isParam, bool withId)
        {
            // Any type other than 0 or 1 matches neither branch, so the builder stays empty and
            // the method returns an empty string.
            StringBuilder sb = new StringBuilder();
            #region "检查sql参数与数据库是否匹配，如果匹配则拼接语句"
            // A new DatabaseHelper is made on each call only to read ParameterToken for the
            // current context.
            DatabaseHelper dbh = new DatabaseHelper(AppUtils.CurrentContext);
            //Insert语句
            if (type == 1)
            {
                // With isParam false the prefix is a space, so names come out as " PT_TaskCode,
                // PT_TaskTitle, ...", which fits a select list or an insert column list. With
                // isParam true each name gets a colon that the final Replace turns into the real
                // token.
                string paramToken = isParam ? ":" : " ";
                
                // AddPlanTask passes false here for its column list because it writes
                // PT_PlanTaskId itself, while the select queries pass true so the id comes back in
                // the result.
                if (withId)
                {
                    sb.Append(paramToken).Append("PT_PlanTaskId").Append(", ");
                }
                sb.Append(paramToken).Append("PT_TaskCode").Append(", ");
                sb.Append(paramToken).Append("PT_TaskTitle").Append(", ");
                sb.Append(paramToken).Append("PT_Description").Append(", ");
                sb.Append(paramToken).Append("PT_TaskGroupId").Append(", ");
                sb.Append(paramToken).Append("PT_TaskTypeId").Append(", ");
                sb.Append(paramToken).Append("PT_TaskTypeSetInfo").Append(", ");
                sb.Append(paramToken).Append("PT_TaskOrder").Append(", ");
                sb.Append(paramToken).Append("PT_StartTime").Append(", ");
                sb.Append(paramToken).Append("PT_StopTime").Append(", ");
                sb.Append(paramToken).Append("PT_Account").Append(", ");
                sb.Append(paramToken).Append("PT_Password").Append(", ");
                sb.Append(paramToken).Append("PT_CycleType").Append(", ");
                sb.Append(paramToken).Append("PT_CycleTypeSetInfo").Append(", ");
                sb.Append(paramToken).Append("PT_IsUse").Append(", ");
                sb.Append(paramToken).Append("PT_IsRetry").Append(", ");
                sb.Append(paramToken).Append("PT_RetryCount").Append(", ");
                sb.Append(paramToken).Append("PT_RetryTime").Append(", ");
                sb.Append(paramToken).Append("PT_IsDelayAbort").Append(", ");
                // The last field has no trailing comma. Replace runs over the whole builder, so
                // every colon added above is converted; in column-name mode there are no colons
                // and nothing changes. Example with isParam true and withId false: ":PT_TaskCode,
                // :PT_TaskTitle, ..., :PT_DelayTime", which becomes "@PT_TaskCode, ..." if the
                // token is "@".
                sb.Append(paramToken).Append("PT_DelayTime").Replace(":", dbh.ParameterToken);
            }
            //Update语句
            else if (type == 0)
            {
                // With withId true the update also assigns PT_PlanTaskId from its own parameter,
                // so the parameter array passed with it must contain the id.
                if (withId)
                {
                    sb.AppendFormat("{0}=:{0},", "PT_PlanTaskId");
                }
                sb.AppendFormat("{0}=:{0},", "PT_TaskCode");
                sb.AppendFormat("{0}=:{0},", "PT_TaskTitle");
                sb.AppendFormat("{0}=:{0},", "PT_Description");
                sb.AppendFormat("{0}=:{0},", "PT_TaskGroupId");
                sb.AppendFormat("{0}=:{0},", "PT_TaskTypeId");
                sb.AppendFormat("{0}=:{0},", "PT_TaskTypeSetInfo");
                sb.AppendFormat("{0}=:{0},", "PT_TaskOrder");
                sb.AppendFormat("{0}=:{0},", "PT_StartTime");
                sb.AppendFormat("{0}=:{0},", "PT_StopTime");
                sb.AppendFormat("{0}=:{0},", "PT_Account");
                sb.AppendFormat("{0}=:{0},", "PT_Password");
                sb.AppendFormat("{0}=:{0},", "PT_CycleType");
                sb.AppendFormat("{0}=:{0},", "PT_CycleTypeSetInfo");
                sb.AppendFormat("{0}=:{0},", "PT_IsUse");
                sb.AppendFormat("{0}=:{0},", "PT_IsRetry");
                sb.AppendFormat("{0}=:{0},", "PT_RetryCount");
                sb.AppendFormat("{0}=:{0},", "PT_RetryTime");
                sb.AppendFormat("{0}=:{0},", "PT_IsDelayAbort");
                // Each entry is formatted as "PT_TaskCode=:PT_TaskCode,". After Replace with a
                // token of "@" it reads "PT_TaskCode=@PT_TaskCode,". Only the last entry has no
                // comma, so the set list ends cleanly before " where ".
                sb.AppendFormat("{0}=:{0}", "PT_DelayTime").Replace(":", dbh.ParameterToken);
            }
            #endregion
            return sb.ToString();
        }

        /// <summary>
        /// 获取计划任务sql参数数据
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="entity">计划任务实体</param>
        /// <param name="withId">是否包含Id(Insert)</param>
        /// <returns>返回计划任务的sql参数数据集合</returns>
        private IDaParameter[] GetPlanTaskParams(IDao dao, PlanTaskDefine entity, bool withId)
        {
            // Filled from entity.Order or a generated value before the PT_TaskOrder parameter is
            // created.
            string order = string.Empty;
            #region Check AgentParam
            //如果实体为空则抛出异常
            if (entity == null)
            {
                // Checked before any parameter is built, so a null entity fails before the list is
                // created.
                throw new ArgumentNullException("entity");
            }
            #endregion
            List<IDaParameter> paramsList = new List<IDaParameter>();
            if (withId)
            {
                // The id goes first so that, with withId true, the parameters follow the same
                // sequence as the field strings: PT_PlanTaskId followed by the 19 other columns,
                // 20 in all.
                paramsList.Add(dao.CreateParameter("PT_PlanTaskId", DbType.Int32, entity.ID));
            }
            // A null or empty Order gets a fresh value from OrderGenerator for this parameter
            // only. entity.Order is not assigned, so the caller's object keeps its empty Order
            // even though the row gets the generated one.
            order = string.IsNullOrEmpty(entity.Order) ? OrderGenerator.NewStringOrder() : entity.Order;
            paramsList.Add(dao.CreateParameter("PT_TaskCode", DbType.String, entity.TaskCode));
            paramsList.Add(dao.CreateParameter("PT_TaskTitle", DbType.String, entity.Title));
            paramsList.Add(dao.CreateParameter("PT_Description", DbType.String, entity.TaskDescription));
            paramsList.Add(dao.CreateParameter("PT_TaskGroupId", DbType.Int32, entity.TaskGroupID));
            paramsList.Add(dao.CreateParameter("PT_TaskTypeId", DbType.Int32, entity.TaskTypeID));
            paramsList.Add(dao.CreateParameter("PT_TaskTypeSetInfo", DbType.String, entity.TaskTypeSetInfo));
            paramsList.Add(dao.CreateParameter("PT_TaskOrder", DbType.String, order));
            paramsList.Add(dao.CreateParameter("PT_StartTime", DbType.DateTime, entity.TaskStartTime));
            paramsList.Add(dao.CreateParameter("PT_StopTime", DbType.DateTime, entity.TaskStopTime));
            paramsList.Add(dao.CreateParameter("PT_Account", DbType.String, entity.TaskAccount));
            // The password is passed through as the string held on the entity.
            paramsList.Add(dao.CreateParameter("PT_Password", DbType.String, entity.AccountPassword));
            paramsList.Add(dao.CreateParameter("PT_CycleType", DbType.String, entity.CycleType));
            paramsList.Add(dao.CreateParameter("PT_CycleTypeSetInfo", DbType.String, entity.CycleTypeSetInfo));
            // IsUse and the retry and delay flags are sent as Int32; the group readers read them
            // back with int.Parse.
            paramsList.Add(dao.CreateParameter("PT_IsUse", DbType.Int32, entity.IsUse));
            paramsList.Add(dao.CreateParameter("PT_IsRetry", DbType.Int32, entity.IsRetry));
            paramsList.Add(dao.CreateParameter("PT_RetryCount", DbType.Int32, entity.RetryCount));
            paramsList.Add(dao.CreateParameter("PT_RetryTime", DbType.Int32, entity.RetryTime));
            paramsList.Add(dao.CreateParameter("PT_IsDelayAbort", DbType.Int32, entity.IsDelayAbort));
            // The entity's DelayMinute is stored in the PT_DelayTime column.
            paramsList.Add(dao.CreateParameter("PT_DelayTime", DbType.Int32, entity.DelayMinute));
            return paramsList.ToArray();
        }

        /// <summary>
        /// 新增计划任务信息
        /// </summary>
        /// <param name="planTask">计划任务实体</param>
        /// <returns>新增计划任务的标识</returns>
        public int AddPlanTask(PlanTaskDefine planTask)
        {
            #region Check arguments
            if (planTask == null)
            {
                // Thrown before any sequence value is taken, so a null call uses up no id.
                throw new ArgumentNullException("planTask");
            }
            #endregion

            //未指定新建的计划任务Id则取Seq的值
            if (planTask.ID < 1)
            {
                //从数据库序列取值
                planTask.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.PlanTask);
            }
            // By this point an ID below 1 has been replaced by the next sequence value (for
            // example ID 0 becomes that value), while an ID of 1 or more is kept. CheckAndComplete
            // then runs on the entity before its properties are read into parameters.
            planTask.CheckAndComplete();

            #region  generate sql string
            // Produces "insert into <table>(PT_PlanTaskId, PT_TaskCode, ...) values(
            // :PT_PlanTaskId, :PT_TaskCode, ...)" with the colons already replaced by the database
            // token.
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(@"insert into ");
            sbSql.Append(PlanTaskTableName);
            sbSql.Append(@"(");
            sbSql.Append("PT_PlanTaskId");
            sbSql.Append(@",");
            // The explicit PT_PlanTaskId above plus this list without the id gives the same column
            // sequence as the value list built with the id on the next call.
            sbSql.Append(GetPlanTaskFieldString(1, false, false));
            sbSql.Append(@") values( ");
            // isParam and withId are both true, so the value list starts with the id placeholder
            // to line up with the column list.
            sbSql.Append(GetPlanTaskFieldString(1, true, true));
            sbSql.Append(@")");
            #endregion
            IDao dao = ParamTableProvider.GetDAO();

            // Passing withId true supplies all 20 parameters, matching the 20 placeholders in the
            // value list.
            dao.ExecuteNonQuery(sbSql.ToString(), GetPlanTaskParams(dao, planTask, true));
            // Returns either the caller's ID (1 or more) or the sequence value stored on the
            // entity above.
            return planTask.ID;
        }

        /// <summary>
        /// 根据id删除计划任务信息
        /// </summary>
        /// <param name="planTaskId">计划任务唯一标识</param>
        public void DeletePlanTaskById(int planTaskId)
        {
            #region  generate sql string
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(@"delete from ");
            sbSql.Append(PlanTaskTableName);
            sbSql.Append(" where ");
            sbSql.Append("PT_PlanTaskId");
            sbSql.Append(" = ");
            // The id is an int written straight into the text, so no parameter is needed. The row
            // count from ExecuteNonQuery is not checked, so an id with no row passes without
            // notice.
            sbSql.Append(planTaskId.ToString());
            #endregion
            IDao dao = ParamTableProvider.GetDAO();
            dao.ExecuteNonQuery(sbSql.ToString());
        }
        /// <summary>
        /// 根据Code删除计划任务信息
        /// </summary>
        /// <param name="planTaskCode"></param>
        public void DeletePlanTaskByCode(string planTaskCode)
        {
            #region  generate sql string
            DatabaseHelper dbh = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(@"delete from ");
            sbSql.Append(PlanTaskTableName);
            sbSql.Append(" where ");
            // {1} is used twice and {0} is the colon, giving "PT_TaskCode = :PT_TaskCode" before
            // Replace swaps in the token.
            sbSql.AppendFormat("{1} = {0}{1}", ":", "PT_TaskCode").Replace(":", dbh.ParameterToken);
            #endregion
            IDao dao = ParamTableProvider.GetDAO();
            // The parameter name has no token prefix; only the placeholder in the SQL text carries
            // it.
            IDaParameter param = dao.CreateParameter("PT_TaskCode", DbType.String, planTaskCode);
            dao.ExecuteNonQuery(sbSql.ToString(), new IDaParameter[] { param });
        }

        /// <summary>
        /// 修改计划任务信息
        /// </summary>
        /// <param name="planTask">计划任务实体</param>
        public void UpdatePlanTask(PlanTaskDefine planTask)
        {
            #region Check arguments
            if (planTask == null)
            {
                // Thrown before CheckAndComplete or any SQL is built.
                throw new ArgumentNullException("planTask");
            }
            #endregion
            // Unlike AddPlanTask there is no sequence step, so the entity's ID is used as it is in
            // the where clause.
            planTask.CheckAndComplete();
            #region  generate sql string
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("update ");
            sbSql.Append(this.PlanTaskTableName);
            sbSql.Append(" set ");
            // The set list includes PT_PlanTaskId, which is assigned its own current value from
            // the id parameter.
            sbSql.Append(GetPlanTaskFieldString(0, true, true));
            sbSql.Append(" where ");
            sbSql.Append("PT_PlanTaskId");
            sbSql.Append(" = ");
            // The id is written into the text as a literal, while the same id also goes in as the
            // PT_PlanTaskId parameter.
            sbSql.Append(planTask.ID);
            #endregion
            IDao dao = ParamTableProvider.GetDAO();
            // withId true is required here because the set list above contains the PT_PlanTaskId
            // placeholder.
            dao.ExecuteNonQuery(sbSql.ToString(), GetPlanTaskParams(dao, planTask, true));
        }

        /// <summary>
        /// 根据计划任务唯一标识获取计划任务信息
        /// </summary>
        /// <param name="planTaskId">计划任务唯一标识</param>
        /// <returns>返回指定获取的计划任务实体</returns>
        public PlanTaskDefine GetPlanTaskById(int planTaskId)
        {
            #region  generate sql string
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(@"select ");
            // The insert-style list in column-name mode serves as the select list: "
            // PT_PlanTaskId,  PT_TaskCode, ...", with no placeholders.
            sbSql.Append(this.GetPlanTaskFieldString(1, false, true));
            sbSql.Append(@" from ");
            sbSql.Append(PlanTaskTableName);
            sbSql.Append(" where ");
            sbSql.Append("PT_PlanTaskId");
            sbSql.Append(" = ");
            sbSql.Append(planTaskId.ToString());
            #endregion
            IDao dao = ParamTableProvider.GetDAO();
            // The reader is disposed when the using block ends.
            using (IDataReader reader = dao.ExecuteReader(sbSql.ToString()))
            {
                // The return expression is evaluated and converted to PlanTaskDefine before the
                // using block disposes the reader.
                return new DataReaderProxy(reader);
            }
        }
        /// <summary>
        /// 根据计划任务Code获取计划任务信息
        /// </summary>
        /// <param name="planTaskCode">计划任务code</param>
        /// <returns>返回指定获取的计划任务实体</returns>
        public PlanTaskDefine GetPlanTaskByCode(string planTaskCode)
        {
            #region  generate sql string
            // Same select shape as GetPlanTaskById, but the code is compared through a parameter
            // instead of a literal.
            DatabaseHelper dbh = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(@"select ");
            sbSql.Append(this.GetPlanTaskFieldString(1, false, true));
            sbSql.Append(@" from ");
            sbSql.Append(PlanTaskTableName);
            sbSql.Append(" where ");
            // Yields "PT_TaskCode = <token>PT_TaskCode" after Replace.
            sbSql.AppendFormat("{1} = {0}{1}", ":", "PT_TaskCode").Replace(":", dbh.ParameterToken);
            #endregion

            IDao dao = ParamTableProvider.GetDAO();
            IDaParameter param = dao.CreateParameter("PT_TaskCode", DbType.String, planTaskCode);

            // As in GetPlanTaskById, the result is built from the open reader before disposal.
            using (IDataReader reader = dao.ExecuteReader(sbSql.ToString(), new IDaParameter[] { param }))
            {
                return new DataReaderProxy(reader);
            }
        }

        /// <summary>
        /// 根据计划任务Title获取计划任务信息
        /// </summary>
        /// <param name="planTaskTitle">计划任务title</param>
        /// <returns>返回指定获取的计划任务实体</returns>
        public PlanTaskDefine GetPlanTaskByTitle(string planTaskTitle)
        {
            #region  generate sql string
            // Same as GetPlanTaskByCode except that the filter column is PT_TaskTitle.
            DatabaseHelper dbh = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(@"select ");
            sbSql.Append(this.GetPlanTaskFieldString(1, false, true));
            sbSql.Append(@" from ");
            sbSql.Append(PlanTaskTableName);
            sbSql.Append(" where ");
            sbSql.AppendFormat("{1} = {0}{1}", ":", "PT_TaskTitle").Replace(":", dbh.ParameterToken);
            #endregion

            IDao dao = ParamTableProvider.GetDAO();
            IDaParameter param = dao.CreateParameter("PT_TaskTitle", DbType.String, planTaskTitle);

            // The result is built from the open reader before the using block disposes it.
            using (IDataReader reader = dao.ExecuteReader(sbSql.ToString(), new IDaParameter[] { param }))
            {
                return new DataReaderProxy(reader);
            }
        }
        /// <summary>
        /// 根据计划任务Code判断code是否存在
        /// </summary>
        /// <param name="planTaskCode">计划任务code</param>
        /// <returns>返回计是否存在</returns>
        public int JudgeCodeIsExist(string planTaskCode)
        {
            #region  generate sql string
            // Counts matching rows instead of selecting columns, so the caller gets a number
            // rather than an entity.
            DatabaseHelper dbh = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(@"select ");
            sbSql.Append(" count(*) ");
            sbSql.Append(@" from ");
            sbSql.Append(PlanTaskTableName);
            sbSql.Append(" where ");
            sbSql.AppendFormat("{1} = {0}{1}", ":", "PT_TaskCode").Replace(":", dbh.ParameterToken);
            #endregion

            IDao dao = ParamTableProvider.GetDAO();
            IDaParameter param = dao.CreateParameter("PT_TaskCode", DbType.String, planTaskCode);

            // ExecuteScalar returns the single count(*) value as an object, which is read through
            // its text form.
            Object num = dao.ExecuteScalar(sbSql.ToString(), new IDaParameter[] { param });
            int count = 0;
            // If the text does not parse, TryParse leaves count at 0, so the method then reports
            // no match. A result of 2 or more means the code appears on several rows.
            int.TryParse(num.ToString(),out count);
            return count;
        }

        /// <summary>
        ///根据计划任务Title判断Title是否存在
        /// </summary>
        /// <param name="planTaskTitle">计划任务Title</param>
        /// <returns>返回计是否存在</returns>
        public int JudgeTitleIsExist(string planTaskTitle)
        {
            #region  generate sql string
            DatabaseHelper dbh = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(@"select ");
            sbSql.Append(" count(*) ");
            sbSql.Append(@" from ");
            sbSql.Append(PlanTaskTableName);
            sbSql.Append(" where ");
            sbSql.AppendFormat("{1} = {0}{1}", ":", "PT_TaskTitle").Replace(":", dbh.ParameterToken);
            #endregion

            IDao dao = ParamTableProvider.GetDAO();
            IDaParameter param = dao.CreateParameter("PT_TaskTitle", DbType.String, planTaskTitle);

            // Same count pattern as JudgeCodeIsExist, applied to the title column.
            Object num = dao.ExecuteScalar(sbSql.ToString(), new IDaParameter[] { param });
            int count = 0;
            // A value that does not parse gives 0, the same as no matching title.
            int.TryParse(num.ToString(), out count);
            return count;
        }

        #region "IPlanTaskDAO接口分层新增方法"
        /// <summary>
        /// 交换计划任务的order属性
        /// </summary>
        /// <param name="originalPlanTask">原始计划任务</param>
        /// <param name="targetPlanTask">目标计划任务</param>
        public void SwapPlanTask(PlanTaskDefine originalPlanTask, PlanTaskDefine targetPlanTask)
        {
            // Both arguments are checked before either object's Order is touched.
            if (originalPlanTask == null)
            {
                throw new ArgumentNullException("originalPlanTask");
            }
            if (targetPlanTask == null)
            {
                throw new ArgumentNullException("targetPlanTask");
            }
            #region 交换原始计划任务和目标计划任务
            // Both Order values are swapped in memory before either update runs. If the first
            // UpdatePlanTask throws, both objects already hold the swapped orders.
            string tempOrder = originalPlanTask.Order;
            originalPlanTask.Order = targetPlanTask.Order;
            targetPlanTask.Order = tempOrder;
            #endregion
            // Each update writes every field of its entity, not only PT_TaskOrder, so any other
            // unsaved change on these objects is written too.
            UpdatePlanTask(originalPlanTask);
            UpdatePlanTask(targetPlanTask);
        }
        #endregion
        #region "新增方法"
        /// <summary>
        /// 根据计划任务组Id获取计划任务集合
        /// </summary>
        /// <param name="taskGroupId">任务组Id</param>
        /// <returns>任务组中的所有计划任务</returns>
        public List<PlanTaskDefine> GetAllPlanTaskInGroup(int taskGroupId)
        {
            // Stays empty if the group has no rows.
            List<PlanTaskDefine> planTaskList = new List<PlanTaskDefine>();
            #region  generate sql string
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(@"select ");
            sbSql.Append(this.GetPlanTaskFieldString(1, false, true));
            sbSql.Append(@" from ");
            sbSql.Append(PlanTaskTableName);
            sbSql.Append(" where ");
            sbSql.Append("PT_TaskGroupId");
            sbSql.Append(" = ");
            // The group id is an int written as a literal. Rows are sorted by PT_TaskOrder as the
            // database compares strings, so for example "10" sorts before "9".
            sbSql.Append(taskGroupId);
            sbSql.Append(" order by ");
            sbSql.Append("PT_TaskOrder");
            #endregion
            IDao dao = ParamTableProvider.GetDAO();
            using (IDataReader reader = dao.ExecuteReader(sbSql.ToString()))
            {
                // Each row becomes a new PlanTaskDefine, added in the query's order.
                while (reader.Read())
                {
                    PlanTaskDefine planTask = new PlanTaskDefine();
                    // A database NULL comes back as DBNull, not null, so this check passes for it.
                    // int.Parse then receives DBNull's empty string.
                    if (reader["PT_PlanTaskId"] != null)
                    {
                        planTask.ID = int.Parse(reader["PT_PlanTaskId"].ToString());
                    }
                    planTask.TaskCode = reader["PT_TaskCode"].ToString();
                    planTask.Title = reader["PT_TaskTitle"].ToString();
                    planTask.TaskDescription = reader["PT_Description"].ToString();
                    if (reader["PT_TaskGroupId"] != null)
                    {
                        planTask.TaskGroupID = int.Parse(reader["PT_TaskGroupId"].ToString());
                    }
                    if (reader["PT_TaskTypeId"] != null)
                    {
                        planTask.TaskTypeID = int.Parse(reader["PT_TaskTypeId"].ToString());
                    }
                    planTask.TaskTypeSetInfo = reader["PT_TaskTypeSetInfo"].ToString();
                    planTask.Order = reader["PT_TaskOrder"].ToString();
                    // A NULL start or stop time reads as empty text, which DateTime.Parse rejects
                    // with a FormatException, and that ends the whole call.
                    planTask.TaskStartTime = DateTime.Parse(reader["PT_StartTime"].ToString());
                    planTask.TaskStopTime = DateTime.Parse(reader["PT_StopTime"].ToString());
                    planTask.TaskAccount = reader["PT_Account"].ToString();
                    planTask.AccountPassword = reader["PT_Password"].ToString();
                    planTask.CycleType = reader["PT_CycleType"].ToString();
                    planTask.CycleTypeSetInfo = reader["PT_CycleTypeSetInfo"].ToString();
                    // These four columns are parsed directly, so an empty value throws a
                    // FormatException, unlike the two delay columns below.
                    planTask.IsUse = int.Parse(reader["PT_IsUse"].ToString());
                    planTask.IsRetry = int.Parse(reader["PT_IsRetry"].ToString());
                    planTask.RetryCount = int.Parse(reader["PT_RetryCount"].ToString());
                    planTask.RetryTime = int.Parse(reader["PT_RetryTime"].ToString());
                    string IsDelayAbortStr = reader["PT_IsDelayAbort"].ToString();
                    // DBNull.ToString() is the empty string, so a NULL PT_IsDelayAbort becomes 0
                    // instead of throwing.
                    if (IsDelayAbortStr == "")
                    {
                        planTask.IsDelayAbort = 0;
                    }
                    else
                    {
                        planTask.IsDelayAbort = int.Parse(reader["PT_IsDelayAbort"].ToString());
                    }
                    // The same variable is reused for PT_DelayTime, and NULL again maps to 0
                    // minutes.
                    IsDelayAbortStr = reader["PT_DelayTime"].ToString();
                    if (IsDelayAbortStr == "")
                    {
                        planTask.DelayMinute = 0;
                    }
                    else
                    {
                        planTask.DelayMinute = int.Parse(reader["PT_DelayTime"].ToString());
                    }
                    planTaskList.Add(planTask);
                }
            }
            // The list is returned after the using block has disposed the reader.
            return planTaskList;
        }
        /// <summary>
        /// 根据计划任务组Id获取启用状态的计划任务集合
        /// </summary>
        /// <param name="taskGroupId">任务组Id</param>
        /// <returns>任务组中启用的所有计划任务</returns>
        public List<PlanTaskDefine> GetAllInUsePlanTaskInGroup(int taskGroupId)
        {
            // Same result shape as GetAllPlanTaskInGroup, narrowed by the extra conditions below.
            List<PlanTaskDefine> planTaskList = new List<PlanTaskDefine>();
            #region  generate sql string
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(@"select ");
            sbSql.Append(this.GetPlanTaskFieldString(1, false, true));
            sbSql.Append(@" from ");
            sbSql.Append(PlanTaskTableName);
            sbSql.Append(" where ");
            sbSql.Append("PT_TaskGroupId");
            sbSql.Append(" = ");
            sbSql.Append(taskGroupId);
            sbSql.Append(" and ");
            sbSql.Append("PT_CycleType");
            sbSql.Append(" <> ");
            // Rows whose PT_CycleType equals this literal are left out. The value is embedded in
            // the SQL text, not passed as a parameter.
            sbSql.Append("'登录时运行'");
            sbSql.Append(" and ");
            sbSql.Append("PT_IsUse");
            sbSql.Append(" = ");
            // Only rows whose PT_IsUse is 1 are returned; any other value, including 0, is
            // filtered out.
            sbSql.Append("1");
            sbSql.Append(" order by ");
            sbSql.Append("PT_TaskOrder");
            #endregion
            IDao dao = ParamTableProvider.GetDAO();
            using (IDataReader reader = dao.ExecuteReader(sbSql.ToString()))
            {
                // The column mapping repeats GetAllPlanTaskInGroup line for line, so a column
                // change must be made in both loops as well as in GetPlanTaskFieldString and
                // GetPlanTaskParams.
                while (reader.Read())
                {
                    PlanTaskDefine planTask = new PlanTaskDefine();
                    if (reader["PT_PlanTaskId"] != null)
                    {
                        planTask.ID = int.Parse(reader["PT_PlanTaskId"].ToString());
                    }
                    planTask.TaskCode = reader["PT_TaskCode"].ToString();
                    planTask.Title = reader["PT_TaskTitle"].ToString();
                    planTask.TaskDescription = reader["PT_Description"].ToString();
                    if (reader["PT_TaskGroupId"] != null)
                    {
                        planTask.TaskGroupID = int.Parse(reader["PT_TaskGroupId"].ToString());
                    }
                    if (reader["PT_TaskTypeId"] != null)
                    {
                        planTask.TaskTypeID = int.Parse(reader["PT_TaskTypeId"].ToString());
                    }
                    planTask.TaskTypeSetInfo = reader["PT_TaskTypeSetInfo"].ToString();
                    planTask.Order = reader["PT_TaskOrder"].ToString();
                    planTask.TaskStartTime = DateTime.Parse(reader["PT_StartTime"].ToString());
                    planTask.TaskStopTime = DateTime.Parse(reader["PT_StopTime"].ToString());
                    planTask.TaskAccount = reader["PT_Account"].ToString();
                    planTask.AccountPassword = reader["PT_Password"].ToString();
                    planTask.CycleType = reader["PT_CycleType"].ToString();
                    planTask.CycleTypeSetInfo = reader["PT_CycleTypeSetInfo"].ToString();
                    planTask.IsUse = int.Parse(reader["PT_IsUse"].ToString());
                    planTask.IsRetry = int.Parse(reader["PT_IsRetry"].ToString());
                    planTask.RetryCount = int.Parse(reader["PT_RetryCount"].ToString());
                    planTask.RetryTime = int.Parse(reader["PT_RetryTime"].ToString());
                    string IsDelayAbortStr = reader["PT_IsDelayAbort"].ToString();
                    if (IsDelayAbortStr == "")
                    {
                        planTask.IsDelayAbort = 0;
                    }
                    else
                    {
                        planTask.IsDelayAbort = int.Parse(reader["PT_IsDelayAbort"].ToString());
                    }
                    // As in the other loop, an empty PT_DelayTime gives a DelayMinute of 0.
                    IsDelayAbortStr = reader["PT_DelayTime"].ToString();
                    if (IsDelayAbortStr == "")
                    {
                        planTask.DelayMinute = 0;
                    }
                    else
                    {
                        planTask.DelayMinute = int.Parse(reader["PT_DelayTime"].ToString());
                    }
                    planTaskList.Add(planTask);
                }
            }
            // Returns an empty list when no row in the group passes the filters.
            return planTaskList;
        }
        #endregion
    }
}
