/*
 * Stores and queries task type definitions in a parameter table, and counts the plan tasks that
 * refer to a type. Table names come from ParamTableProvider for the ParamType given at
 * construction, and every method gets a fresh IDao from the same provider. SQL is built with
 * StringBuilder, using ":" as a neutral placeholder prefix that is then swapped for
 * DatabaseHelper.ParameterToken of the current context. GetTaskTypeFieldString and
 * GetTaskTypeParams must stay aligned column for column. Lookups return a DataReaderProxy that is
 * turned into a TaskTypeDefine by implicit conversion, and the existence checks return raw counts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using CaltaFen.ROL.Definitions;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.TaskSetting
{
    class TaskTypeDAO: ITaskTypeDAO
    {
        /// <summary>
        /// Picks which physical tables the name properties resolve to; it is fixed for the object's
        /// lifetime.
        /// </summary>
        private readonly ParamType _paramType;
        public TaskTypeDAO(ParamType paramType)
        {
            _paramType = paramType;
        }

        /// <summary>
        /// Looked up on every access rather than cached.
        /// </summary>
        private string TaskTypeTableName
        {
            get
            {
                return ParamTableProvider.GetTableName(ParamTableType.TB_TaskTypeDefine,_paramType);
            }
        }
        private string PlanTaskTableName
        {
            get
            {
                return ParamTableProvider.GetTableName(ParamTableType.TB_PlanTask, _paramType);
            }
        }


        /// <summary>
        /// 实体类的字段名称的串
        /// </summary>
        /// <returns></returns>
        private string GetTaskTypeFieldString(int type, bool isParam, bool withId)
        {
            // Type 1 yields a list: with isParam true and withId true it gives ":TT_TaskTypeId,
            // :TT_Code, :TT_Title, :TT_Description, :TT_ParamSettingPageId, :TT_DllId", and with
            // isParam false each name is preceded by a space instead of ":". Type 0 yields
            // assignments such as "TT_Code=:TT_Code," and ends on TT_DllId without a comma. Any
            // other type returns an empty string.
            StringBuilder sb = new StringBuilder();
            if (type == 1) //select
            {
                // A space keeps the column list valid SQL when no parameter prefix is wanted.
                string paramToken = isParam ? ":" : " ";
                if (withId)
                    sb.Append(paramToken).Append("TT_TaskTypeId").Append(", ");
                sb.Append(paramToken).Append("TT_Code").Append(", ");
                sb.Append(paramToken).Append("TT_Title").Append(", ");
                sb.Append(paramToken).Append("TT_Description").Append(", ");
                sb.Append(paramToken).Append("TT_ParamSettingPageId").Append(", ");
                sb.Append(paramToken).Append("TT_DllId");
            }
            else if (type == 0) //update
            {
                if (withId)
                    sb.AppendFormat("{0}=:{0},", "TT_TaskTypeId");
                sb.AppendFormat("{0}=:{0},", "TT_Code");
                sb.AppendFormat("{0}=:{0},", "TT_Title");
                sb.AppendFormat("{0}=:{0},", "TT_Description");
                sb.AppendFormat("{0}=:{0},", "TT_ParamSettingPageId");
                sb.AppendFormat("{0}=:{0}", "TT_DllId");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds the parameters in the same order and with the same names as
        /// GetTaskTypeFieldString, with the ID first when withId is set; the names carry no prefix,
        /// which appears only in the SQL text.
        /// </summary>
        private IDaParameter[] GetTaskTypeParams(IDao dao, TaskTypeDefine entity, bool withId)
        {
            if (entity == null)
                throw new ArgumentNullException("entity");

            List<IDaParameter> l = new List<IDaParameter>();
            if (withId)
                l.Add(dao.CreateParameter("TT_TaskTypeId", DbType.Int32, entity.ID));
            l.Add(dao.CreateParameter("TT_Code", DbType.String, entity.TypeCode));
            l.Add(dao.CreateParameter("TT_Title", DbType.String, entity.Title));
            l.Add(dao.CreateParameter("TT_Description", DbType.String, entity.TaskTypeDescription));
            l.Add(dao.CreateParameter("TT_ParamSettingPageId", DbType.String, entity.ParamSettingPageId));
            l.Add(dao.CreateParameter("TT_DllId", DbType.String, entity.TaskTypeDllId));
            return l.ToArray();
        }

        /// <summary>
        /// 新增任务类型
        /// </summary>
        /// <param name="taskType"></param>
        public int AddTaskType(TaskTypeDefine taskType)
        {
            // A null argument is rejected before the sequence is touched.
            if (taskType == null)
                throw new ArgumentNullException("taskType");

            // An ID below 1 counts as unassigned, so the next value of the task-type sequence is
            // taken; a caller-supplied positive ID is inserted as is. The chosen ID is written
            // back to taskType and returned.
            if (taskType.ID < 1)
                taskType.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.TB_TaskTypeDefine);

            DatabaseHelper helper = new DatabaseHelper(AppUtils.CurrentContext);
            //检验
            taskType.CheckAndComplete();

            //构建sql
            StringBuilder sb = new StringBuilder();
            // Produces "insert into <table>(TT_TaskTypeId, TT_Code, ... TT_DllId) values(
            // :TT_TaskTypeId, :TT_Code, ... :TT_DllId)". The ID column is added by hand before the
            // list that lacks it, while the values list includes the ID, so both sides have six
            // entries.
            sb.Append("insert into ");
            sb.Append(TaskTypeTableName); 
            sb.Append("(");
            sb.Append("TT_TaskTypeId");
            sb.Append(",");
            sb.Append(GetTaskTypeFieldString(1, false, false));
            sb.Append(") values( ");
            sb.Append(GetTaskTypeFieldString(1, true, true));
            sb.Append(")");
            IDao dao = ParamTableProvider.GetDAO();
            // Every ":" in the text is replaced, so no literal colon may appear anywhere in this
            // SQL.
            dao.ExecuteNonQuery(
                sb.Replace(":", helper.ParameterToken).ToString(),
                GetTaskTypeParams(dao, taskType, true));
            return taskType.ID;
        }

        /// <summary>
        /// 更新任务类型
        /// </summary>
        /// <param name="taskType"></param>
        public void UpdateTaskType(TaskTypeDefine taskType)
        {
            if (taskType == null)
                throw new ArgumentNullException("taskType");

            //检验
            taskType.CheckAndComplete();


            StringBuilder sb = new StringBuilder();
            sb.Append( "update ");
            sb.Append(TaskTypeTableName);
            sb.Append(" set ");
            // The set clause also assigns TT_TaskTypeId to itself, so the parameter list must
            // include the ID to keep six placeholders matched with six parameters. The row is
            // chosen by the ID written into the text as a number.
            sb.Append( GetTaskTypeFieldString(0,true,true));
            sb.Append(" where ");
            sb.Append("TT_TaskTypeId");
            sb.Append(" = ");
            sb.Append(taskType.ID);

            IDao dao = ParamTableProvider.GetDAO();
            DatabaseHelper helper = new DatabaseHelper(AppUtils.CurrentContext);
            // As in the insert, the ":" tokens are swapped for the provider token here.
            dao.ExecuteNonQuery(
                sb.Replace(":", helper.ParameterToken).ToString(),
                GetTaskTypeParams(dao, taskType, true));
        }

        /// <summary>
        /// 根据主键删除任务类型
        /// </summary>
        /// <param name="taskTypeId"></param>
        public void DeleteTaskTypeById(int taskTypeId)
        {
            // The integer ID goes into the text as a literal, so no parameters are passed.
            StringBuilder sb = new StringBuilder();
            sb.Append("delete from ");
            sb.Append(TaskTypeTableName);
            sb.Append(" where ");
            sb.Append("TT_TaskTypeId");
            sb.Append(" = ");
            sb.Append(taskTypeId.ToString());

            IDao dao = ParamTableProvider.GetDAO();
            // Executed without a parameter array, unlike the delete by code.
            dao.ExecuteNonQuery(sb.ToString());
        }

        /// <summary>
        /// 根据任务类型代码删除任务类型
        /// </summary>
        /// <param name="taskTypeCode"></param>
        public void DeleteTaskTypeByCode(string taskTypeCode)
        {
            DatabaseHelper helper = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder sb = new StringBuilder();
            sb.Append("delete from ");
            sb.Append(TaskTypeTableName);
            sb.Append(" where ");
            // AppendFormat puts ":" before the second argument, giving "TT_Code = :TT_Code".
            // StringBuilder.Replace then rewrites every ":" in the whole builder to the provider
            // token.
            sb.AppendFormat("{1} = {0}{1}", ":", "TT_Code").Replace(":", helper.ParameterToken);

            IDao dao = ParamTableProvider.GetDAO();
            IDaParameter param1 = dao.CreateParameter("TT_Code", DbType.String, taskTypeCode);
            dao.ExecuteNonQuery(sb.ToString(), new IDaParameter[] { param1 });
        }

        /// <summary>
        /// 根据主键获取任务类型信息
        /// </summary>
        /// <param name="taskTypeId"></param>
        /// <returns></returns>
        public TaskTypeDefine GetTaskTypeById(int taskTypeId)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select ");
            sb.Append(GetTaskTypeFieldString(1, false,true));
            sb.Append(" from ");
            sb.Append(TaskTypeTableName);
            sb.Append(" where ");
            sb.Append("TT_TaskTypeId");
            sb.Append(" = ");
            sb.Append(taskTypeId.ToString());

            IDao dao = ParamTableProvider.GetDAO();
            using (IDataReader dr = dao.ExecuteReader(sb.ToString()))
            {
                // The implicit conversion to TaskTypeDefine runs as part of this return, before
                // the using block disposes the reader, so the entity is read while the reader is
                // still open.
                return new DataReaderProxy(dr);
            }
        }

        /// <summary>
        /// 根据任务类型代码获取任务类型信息
        /// </summary>
        /// <param name="taskTypeCode"></param>
        /// <returns></returns>
        public TaskTypeDefine GetTaskTypeByCode(string taskTypeCode)
        {
            DatabaseHelper helper = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder sb = new StringBuilder();
            sb.Append("select ");
            sb.Append(GetTaskTypeFieldString(1, false, true));
            sb.Append(" from ");
            sb.Append(TaskTypeTableName);
            sb.Append(" where ");
            sb.AppendFormat("{1} = {0}{1}", ":", "TT_Code").Replace(":", helper.ParameterToken);
            

            IDao dao = ParamTableProvider.GetDAO();
            IDaParameter param1 = dao.CreateParameter("TT_Code", DbType.String, taskTypeCode);
            using (IDataReader dr = dao.ExecuteReader(sb.ToString(),param1))
            {
                // Converted while the reader is still open, as in GetTaskTypeById.
                return new DataReaderProxy(dr);
            }
        }
        /// <summary>
        /// 根据任务类型名称获取任务类型信息
        /// </summary>
        /// <param name="taskTypeTitle"></param>
        /// <returns></returns>
        public TaskTypeDefine GetTaskTypeByTitle(string taskTypeTitle)
        {
            DatabaseHelper helper = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder sb = new StringBuilder();
            sb.Append("select ");
            sb.Append(GetTaskTypeFieldString(1, false, true));
            sb.Append(" from ");
            sb.Append(TaskTypeTableName);
            sb.Append(" where ");
            sb.AppendFormat("{1} = {0}{1}", ":", "TT_Title").Replace(":", helper.ParameterToken);


            IDao dao = ParamTableProvider.GetDAO();
            // The title is matched by equality through a bound parameter.
            IDaParameter param1 = dao.CreateParameter("TT_Title", DbType.String, taskTypeTitle);
            using (IDataReader dr = dao.ExecuteReader(sb.ToString(), param1))
            {
                return new DataReaderProxy(dr);
            }
        }

        /// <summary>
        /// 判断类型代码是否存在
        /// </summary>
        /// <param name="taskTypeCode"></param>
        public int JudgeCodeIsExist(string taskTypeCode)
        {
            DatabaseHelper helper = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder sb = new StringBuilder();
            sb.Append("select ");
            sb.Append(" count(*) ");
            sb.Append(" from ");
            sb.Append(TaskTypeTableName);
            sb.Append(" where ");
            sb.AppendFormat("{1} = {0}{1}", ":", "TT_Code").Replace(":", helper.ParameterToken);

            IDao dao = ParamTableProvider.GetDAO();
            IDaParameter param1 = dao.CreateParameter("TT_Code", DbType.String, taskTypeCode);
            // count(*) comes back as a provider-specific object and its text is parsed, so a
            // result that does not read as an int, such as "2.0", yields 0 instead of throwing.
            object dr = dao.ExecuteScalar(sb.ToString(), param1);
            int res = 0;
            if (!int.TryParse(dr.ToString(), out res))
            {
                return 0;
            }
            return res;
        }
        /// <summary>
        /// 判断任务类型名称是否存在
        /// </summary>
        /// <param name="taskTypeTitle"></param>
        public int JudgeTitleIsExist(string taskTypeTitle)
        {
            DatabaseHelper helper = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder sb = new StringBuilder();
            sb.Append("select ");
            sb.Append(" count(*) ");
            sb.Append(" from ");
            sb.Append(TaskTypeTableName);
            sb.Append(" where ");
            sb.AppendFormat("{1} = {0}{1}", ":", "TT_Title").Replace(":", helper.ParameterToken);

            IDao dao = ParamTableProvider.GetDAO();
            IDaParameter param1 = dao.CreateParameter("TT_Title", DbType.String, taskTypeTitle);
            // Returns the number of rows with exactly this title, or 0 when there are none or the
            // count text does not parse.
            object dr = dao.ExecuteScalar(sb.ToString(), param1);
            int res = 0;
            if (!int.TryParse(dr.ToString(), out res))
            {
                return 0;
            }
            return res;
        }

        /// <summary>
        /// 获取所有任务类型的信息
        /// </summary>
        /// <returns></returns>
        public List<TaskTypeDefine> GetAllTaskTypes()
        {
            // Unlike the single-row lookups, this maps columns by name through ToString, so a NULL
            // text column becomes an empty string by way of DBNull's ToString; rows come back in
            // ID order.
            List<TaskTypeDefine> ttList = new List<TaskTypeDefine>();
            StringBuilder sb = new StringBuilder();
            sb.Append("select ");
            sb.Append(GetTaskTypeFieldString(1,false,true));
            sb.Append(" from ");
            sb.Append(TaskTypeTableName);
            sb.Append(" order by ");
            sb.Append("TT_TaskTypeId");

            IDao dao = ParamTableProvider.GetDAO();
            using (IDataReader dr = dao.ExecuteReader(sb.ToString()))
            {
                while (dr.Read())
                {
                    TaskTypeDefine rtd = new TaskTypeDefine();
                    // The ID is parsed from the column's text, so a numeric value of any provider
                    // type works as long as it prints as a plain integer.
                    if (dr["TT_TaskTypeId"] != null)
                        rtd.ID = int.Parse(dr["TT_TaskTypeId"].ToString());
                    rtd.TypeCode = dr["TT_Code"].ToString();
                    rtd.Title = dr["TT_Title"].ToString();
                    rtd.TaskTypeDescription = dr["TT_Description"].ToString();
                    rtd.ParamSettingPageId = dr["TT_ParamSettingPageId"].ToString();
                    rtd.TaskTypeDllId = dr["TT_DllId"].ToString();
                    ttList.Add(rtd);
                }
            }

            return ttList;
        }

        /// <summary>
        /// 判断任务类型是否正在使用，根据任务类型ID查询计划任务表判断是否存在
        /// </summary>
        /// <param name="taskTypeId"></param>
        /// <returns></returns>
        public int JudgeTaskTypeIsInUse(int taskTypeId)
        {
            DatabaseHelper helper = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder sb = new StringBuilder();
            sb.Append("select ");
            sb.Append(" count(*) ");
            sb.Append(" from ");
            sb.Append(PlanTaskTableName);
            sb.Append(" where ");
            // Counts rows in the plan task table, not the task type table, whose PT_TaskTypeId
            // equals the given ID; the parameter is typed Int32.
            sb.AppendFormat("{1} = {0}{1}", ":", "PT_TaskTypeId").Replace(":", helper.ParameterToken);

            IDao dao = ParamTableProvider.GetDAO();
            IDaParameter param1 = dao.CreateParameter("PT_TaskTypeId", DbType.Int32, taskTypeId);
            object dr = dao.ExecuteScalar(sb.ToString(), param1);
            int res = 0;
            if (!int.TryParse(dr.ToString(), out res))
            {
                return 0;
            }
            return res;
        }


        /// <summary>
        /// 判断类型是否存在
        /// </summary>
        /// <param name="paramSetPageId">参数设置页面ID</param>
        /// <param name="implClassId">任务实现类的ID</param>
        /// <returns></returns>
        public int JudgeTaskTypeIsExist(string paramSetPageId, string implClassId)
        {
            DatabaseHelper helper = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder sb = new StringBuilder();
            sb.Append("select ");
            sb.Append(" count(*) ");
            sb.Append(" from ");
            sb.Append(TaskTypeTableName);
            sb.Append(" where ");
            sb.AppendFormat("{1} = {0}{1}", ":", "TT_ParamSettingPageId").Replace(":", helper.ParameterToken);
            sb.Append(" and ");
            // This placeholder still has the raw ":" because the earlier Replace ran before it was
            // appended; the second Replace at execution rewrites it, so both placeholders carry
            // the provider token before the query runs.
            sb.AppendFormat("{1} = {0}{1}", ":", "TT_DllId");
     
            

            IDao dao = ParamTableProvider.GetDAO();
            IDaParameter param1 = dao.CreateParameter("TT_ParamSettingPageId", DbType.String, paramSetPageId);
            IDaParameter param2 = dao.CreateParameter("TT_DllId", DbType.String, implClassId);
            // Counts rows that match both the settings page ID and the implementation ID; the two
            // parameters are passed in the same order as their placeholders.
            object dr = dao.ExecuteScalar(sb.Replace(":", helper.ParameterToken).ToString(), param1,param2);
            int res = 0;
            if (!int.TryParse(dr.ToString(), out res))
            {
                return 0;
            }
            return res;
        }

    }
}
