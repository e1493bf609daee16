/*
 * Persists floating-region groups, schemes and settings in three tables, using parameterized SQL
 * built by hand and run on the current context's DAO. Each DAO picks its table from the ParamType
 * passed to its constructor and adds a DES_ prefix in design mode. The group and scheme DAOs also
 * make sure their ID sequence exists before any insert draws from it. The static field-string
 * builders emit column lists and name=:name fragments, and their column order must match the
 * ordinal reads in each GetDataFromReader. Settings have no sequence: the caller sets their IDs
 * and scheme IDs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.Exceptions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Shared helpers for the DAOs below: creating a sequence, fetching its next value, and
    /// choosing the separator between field fragments.
    /// </summary>
    internal class FloatRegionSettingDAOHelper
    {
        /// <summary>
        /// Creates the named sequence only when the database reports no object of that name, so
        /// every DAO constructor can call it repeatedly. A new sequence starts at 10000, steps by
        /// 1, has minimum 1 and is owned by the current DAO user.
        /// </summary>
        public static void CreateSEQ(string SEQName)
        {
            if (!DboManager.ObjectExsist(SEQName, DataBaseObjectType.Sequence))
            {
                DboManager.CreateSequence(new SequenceDescribe()
                {
                    Name = SEQName,                                   
                    Minvalue = "1",
                    Owner = AppUtils.CurrentContext.Dao.UserId,
                    StartWith = "10000",
                    IncrementBy = "1"
                });
            }
        }

        /// <summary>
        /// Draws the next value by selecting nextval from dual, which advances the sequence whether
        /// or not the caller inserts a row. The sequence must already exist, as CreateSEQ ensures,
        /// and the scalar result is converted to int.
        /// </summary>
        public static int GetSeqValueForNext(string SEQName)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            string sql = string.Format("select {0}.{1} from {2}", SEQName, "nextval", "dual");
            return Convert.ToInt32(dao.ExecuteScalar(sql)); 
        }
        /// <summary>
        /// Appends the separator between two name=:name fragments: " and " when the fragments form
        /// a WHERE clause, a comma when they form a SET list.
        /// </summary>
        public static void AddAndStr(StringBuilder fieldStr, bool hasAnd)
        {
            if (hasAnd)
            {
                fieldStr.Append(" and ");
            }
            else
            {
                fieldStr.Append(",");
            }
        }
    }

    /// <summary>
    /// 浮动设置分组的数据库访问
    /// </summary>
    public class FloatRegionGroupDAO : IFloatRegionGroupDAO
    {
        #region 构造，数据表名称获取

        /// <summary>
        /// Chooses between the design-time and the runtime table and stays fixed for the life of
        /// the instance.
        /// </summary>
        private readonly ParamType _paramType;
        /// <summary>
        /// Resolves the table name once and ensures the group ID sequence exists, so inserts and
        /// CreateFloatRegionGroup can draw from it at once.
        /// </summary>
        public FloatRegionGroupDAO(ParamType paramType)
        {
            this._paramType = paramType;
            tableName = GetTableName().Trim();
            FloatRegionSettingDAOHelper.CreateSEQ("SEQ_FloatRegionGroup");
            
        }

        string tableName;
        private string GetTableName()
        {
            // For example, Desgin gives DES_SYS_FloatRegionGroup and any other ParamType gives
            // SYS_FloatRegionGroup.
            return string.Format("{0}{1}", _paramType== ParamType.Desgin?"DES_":"", "SYS_FloatRegionGroup");
        }
        #endregion 构造，数据表名称获取

        #region private property

        /// <summary>
        /// The getter reads AppUtils.CurrentContext on every use, so each call runs against
        /// whatever context is current at that moment, not one captured at construction.
        /// </summary>
        private IContext Context
        {
            get { return AppUtils.CurrentContext; }
        }

        #endregion

        #region sql语句段


        /// <summary>
        /// Builds the group column list for SELECT and INSERT. With isParam false and withID true
        /// it gives " FRG_ID,  FRG_Title,  FRG_TaskId"; with isParam true it gives ":FRG_ID,
        /// :FRG_Title, :FRG_TaskId". GetDataFromReader reads the columns in this ID, Title, TaskId
        /// order by ordinal, so the two must change together.
        /// </summary>
        public static string GetSqlInsertFieldString(bool isParam,bool withID)
        {
            StringBuilder insertStr = new StringBuilder();
            string c = isParam ? ":" : " ";
            if (withID)
            {
                insertStr.Append(c).Append("FRG_ID").Append(", ");    
            }
            
            insertStr.Append(c).Append("FRG_Title").Append(", ");            
            insertStr.Append(c).Append("FRG_TaskId");
            return insertStr.ToString();
        }
        /// <summary>
        /// Builds name=:name pairs for Title and TaskId, preceded by ID when withID is true. With
        /// hasAnd true the pairs are joined by " and " for a WHERE clause, so (false, true) gives
        /// "FRG_Title=:FRG_Title and FRG_TaskId=:FRG_TaskId". With hasAnd false they are joined by
        /// commas for a SET list.
        /// </summary>
        public static string GetSqlUpdateFieldString(bool withID, bool hasAnd)
        {
            StringBuilder updateStr = new StringBuilder();
            if (withID)
            {
                updateStr.AppendFormat("{0}=:{0}", "FRG_ID");
                FloatRegionSettingDAOHelper.AddAndStr(updateStr, hasAnd);
            }
            updateStr.AppendFormat("{0}=:{0}", "FRG_Title");
            FloatRegionSettingDAOHelper.AddAndStr(updateStr, hasAnd);           
            updateStr.AppendFormat("{0}=:{0}", "FRG_TaskId");
            return updateStr.ToString();
        }
        #endregion

        #region create database parameter
        /// <summary>
        /// Names each parameter after its column and leaves out the ID when withId is false, so the
        /// array matches a lookup by title and task ID. A null entity is rejected before any
        /// parameter is made.
        /// </summary>
        private IDaParameter[] GetParams(IDao dao, FloatRegionGroup entity, bool withId)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            IDaParameter idPare=null;
            if (withId)
            {
                idPare = dao.CreateParameter("FRG_ID", DbType.Int32, entity.ID);
            }
            IDaParameter titlePare = dao.CreateParameter("FRG_Title", DbType.String, entity.Title);
            IDaParameter taskIdPare = dao.CreateParameter("FRG_TaskId", DbType.Int32, entity.TasId);
            return withId? new IDaParameter[]{idPare,titlePare,taskIdPare} :new IDaParameter[]{titlePare,taskIdPare};
        }


        #endregion

        #region IFloatRegionGroupDAO Members

        /// <summary>
        /// When the group's ID is below 1, takes an ID from the sequence and writes it back into
        /// the caller's object, then inserts ID, title and task ID. An ID of 1 or more is used as
        /// given, for example one already set by CreateFloatRegionGroup.
        /// </summary>
        public void InsertFloatRegionGroup(FloatRegionGroup floatRegionGroup)
        {
            if (floatRegionGroup == null)
            {
                throw new ArgumentNullException("FloatRegionGroup");
            }
            if (floatRegionGroup.ID<1)
            {
                floatRegionGroup.ID = FloatRegionSettingDAOHelper.GetSeqValueForNext("SEQ_FloatRegionGroup");
            }
            
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("insert into ");
            sqlBuilder.Append(tableName);
            sqlBuilder.Append("(");
            sqlBuilder.Append(GetSqlInsertFieldString(false,true));
            sqlBuilder.Append(") values( ");
            sqlBuilder.Append(GetSqlInsertFieldString(true, true));
            sqlBuilder.Append(" )");
            IDao dao = Context.Dao;
            dao.ExecuteNonQuery(sqlBuilder.ToString(), GetParams(dao, floatRegionGroup,true));
        }

        /// <summary>
        /// Returns an unsaved group whose ID is already drawn from the sequence, so the caller can
        /// use the ID before InsertFloatRegionGroup, which keeps it.
        /// </summary>
        public FloatRegionGroup CreateFloatRegionGroup()
        {
            FloatRegionGroup f= new FloatRegionGroup() ;
            f.ID = FloatRegionSettingDAOHelper.GetSeqValueForNext("SEQ_FloatRegionGroup");
            return f;
        }

        /// <summary>
        /// Finds a group by exact title and task ID, using the update fragment in and-mode as the
        /// WHERE clause. Only the first matching row is read, and the result is null when no row
        /// matches.
        /// </summary>
        public FloatRegionGroup GetFloatRegionGroupByNameInTask(string title, int taskId)
        {
            FloatRegionGroup item = null;
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" select ").Append(GetSqlInsertFieldString(false,true));
            sqlBuilder.Append(" from ").Append(tableName).Append(" where ");
            sqlBuilder.Append(GetSqlUpdateFieldString(false, true));                        
            IDao dao = Context.Dao;
            // A temporary entity carries the title and task ID into GetParams with withId false,
            // which yields exactly the two parameters the WHERE clause names.
            using (IDaReader reader = dao.ExecuteReader(sqlBuilder.ToString(), GetParams(dao, new FloatRegionGroup {Title = title,TasId = taskId },false)))
            {
                if (reader.Read())
                {
                    item = GetDataFromReader(reader);
                }
            }
            return item;
        }

        /// <summary>
        /// Returns every group of the task, or an empty list when the task has none.
        /// </summary>
        public IList<FloatRegionGroup> GetFloatRegionGroupByTaskId(int taskId)
        {
            IList<FloatRegionGroup> list = new List<FloatRegionGroup>();
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" select ").Append(GetSqlInsertFieldString(false, true));
            sqlBuilder.Append(" from ").Append(tableName).Append(" where ");
            sqlBuilder.AppendFormat("{0}=:{0}", "FRG_TaskId");            
            IDao dao = Context.Dao;
            IDaParameter taskIdPare = dao.CreateParameter("FRG_TaskId", DbType.Int32, taskId);
            using (IDaReader reader = dao.ExecuteReader(sqlBuilder.ToString(), new IDaParameter[] { taskIdPare }))
            {
                while(reader.Read())
                {
                    list.Add(GetDataFromReader(reader));
                }
            }
            return list;
        }

       

        /// <summary>
        /// Maps one row by ordinal (0 ID, 1 Title, 2 TaskId), matching GetSqlInsertFieldString.
        /// Numeric columns are read with GetDecimal and converted to int. A null title leaves Title
        /// at the entity's default.
        /// </summary>
        public static FloatRegionGroup GetDataFromReader(IDataReader reader)
        {
            FloatRegionGroup item = new FloatRegionGroup();
            item.ID = Convert.ToInt32(reader.GetDecimal(0));
            if (!reader.IsDBNull(1))
            {
                item.Title = reader.GetString(1);
            }
            item.TasId = Convert.ToInt32(reader.GetDecimal(2));
            return item;
        }

        /// <summary>
        /// Deletes the single group row with this ID and leaves its settings and region links
        /// alone; the service's DeleteReionGroups removes those first.
        /// </summary>
        public void DeleteReionGroup(int groupId)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("delete from ");
            sqlBuilder.Append(tableName);
            sqlBuilder.Append(" where ");
            sqlBuilder.AppendFormat("{0}=:{0}", "FRG_ID");
            IDao dao = Context.Dao;
            IDaParameter id = dao.CreateParameter("FRG_ID", DbType.Int32, groupId);
            dao.ExecuteNonQuery(sqlBuilder.ToString(), new IDaParameter[] { id });
        }

        #endregion
    }


    /// <summary>
    /// 浮动设置方案的数据访问
    /// </summary>
    public class FloatRegionSchemeDAO : IFloatRegionSchemeDAO
    {
        #region 构造，数据库表名称

        private readonly ParamType _paramType;
        string tableName;
        private IContext Context
        {
            get { return AppUtils.CurrentContext; }
        }
        private string GetTableName()
        {
            return string.Format("{0}{1}", _paramType == ParamType.Desgin ? "DES_" : "", "SYS_FloatRegionScheme");
        }

        /// <summary>
        /// Resolves DES_SYS_FloatRegionScheme or SYS_FloatRegionScheme and ensures the scheme
        /// sequence exists, in the same way as the group DAO but with FRS_ columns.
        /// </summary>
        public FloatRegionSchemeDAO(ParamType paramType)
        {
            this._paramType = paramType;
            tableName = GetTableName().Trim();
            FloatRegionSettingDAOHelper.CreateSEQ("SEQ_FloatRegionScheme");
        }
        #endregion 构造，数据库表名称
                

        #region sql语句段


        /// <summary>
        /// Same shape as the group column list but with FRS_ columns; this class's
        /// GetDataFromReader reads them in the ID, Title, TaskId order.
        /// </summary>
        public static string GetSqlInsertFieldString(bool isParam, bool withID)
        {
            StringBuilder insertStr = new StringBuilder();
            string c = isParam ? ":" : " ";
            if (withID)
            {
                insertStr.Append(c).Append("FRS_ID").Append(", ");
            }

            insertStr.Append(c).Append("FRS_Title").Append(", ");
            insertStr.Append(c).Append("FRS_TaskId");
            return insertStr.ToString();
        }
        /// <summary>
        /// The call (false, true) gives "FRS_Title=:FRS_Title and FRS_TaskId=:FRS_TaskId", which
        /// the lookup uses as its WHERE clause.
        /// </summary>
        public static string GetSqlUpdateFieldString(bool withID, bool hasAnd)
        {
            StringBuilder updateStr = new StringBuilder();
            if (withID)
            {
                updateStr.AppendFormat("{0}=:{0}", "FRS_ID");
                FloatRegionSettingDAOHelper.AddAndStr(updateStr, hasAnd);
            }
            updateStr.AppendFormat("{0}=:{0}", "FRS_Title");
            FloatRegionSettingDAOHelper.AddAndStr(updateStr, hasAnd);
            updateStr.AppendFormat("{0}=:{0}", "FRS_TaskId");
            return updateStr.ToString();
        }
        #endregion

        #region create database parameter
        private IDaParameter[] GetParams(IDao dao, FloatRegionScheme entity, bool withId)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            IDaParameter idPare = null;
            if (withId)
            {
                idPare = dao.CreateParameter("FRS_ID", DbType.Int32, entity.ID);
            }
            IDaParameter titlePare = dao.CreateParameter("FRS_Title", DbType.String, entity.Title);
            IDaParameter taskIdPare = dao.CreateParameter("FRS_TaskId", DbType.Int32, entity.TasId);
            return withId ? new IDaParameter[] { idPare, titlePare, taskIdPare } : new IDaParameter[] { titlePare, taskIdPare };
        }


        #endregion

        #region IFloatRegionSchemeDAO Members

        /// <summary>
        /// Takes an ID from the scheme sequence only when the ID is below 1 and writes it into the
        /// caller's object, then inserts the row.
        /// </summary>
        public void InsertFloatReigonScheme(FloatRegionScheme floatRegionScheme)
        {
            if (floatRegionScheme == null)
            {
                throw new ArgumentNullException("floatRegionScheme");
            }
            if (floatRegionScheme.ID < 1)
            {
                floatRegionScheme.ID = FloatRegionSettingDAOHelper.GetSeqValueForNext("SEQ_FloatRegionScheme");
            }
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("insert into ");
            sqlBuilder.Append(tableName);
            sqlBuilder.Append("(");
            sqlBuilder.Append(GetSqlInsertFieldString(false, true));
            sqlBuilder.Append(") values( ");
            sqlBuilder.Append(GetSqlInsertFieldString(true, true));
            sqlBuilder.Append(" )");
            IDao dao = Context.Dao;
            dao.ExecuteNonQuery(sqlBuilder.ToString(), GetParams(dao, floatRegionScheme,true));
        }

        public FloatRegionScheme CreateFloatRegionScheme()
        {
            FloatRegionScheme f = new FloatRegionScheme();
            f.ID = FloatRegionSettingDAOHelper.GetSeqValueForNext("SEQ_FloatRegionScheme");
            return f;
        }
        /// <summary>
        /// Returns the first scheme whose title and task ID both match, or null.
        /// </summary>
        public FloatRegionScheme GetFloatRegionSchemeByNameInTask(string title, int taskId)
        {
            FloatRegionScheme item = null;
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" select ").Append(GetSqlInsertFieldString(false, true));
            sqlBuilder.Append(" from ").Append(tableName).Append(" where ");
            sqlBuilder.Append(GetSqlUpdateFieldString(false, true));
            IDao dao = Context.Dao;
            using (IDaReader reader = dao.ExecuteReader(sqlBuilder.ToString(), GetParams(dao, new FloatRegionScheme {Title = title,TasId = taskId },false)))
            {
                if (reader.Read())
                {
                    item = GetDataFromReader(reader);
                }
            }
            return item;
        }

        public IList<FloatRegionScheme> GetFloatRegionSchemeByTask(int taskId)
        {
            IList<FloatRegionScheme> list = new List<FloatRegionScheme>();
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" select ").Append(GetSqlInsertFieldString(false, true));
            sqlBuilder.Append(" from ").Append(tableName).Append(" where ");
            sqlBuilder.AppendFormat("{0}=:{0}", "FRS_TaskId");
            IDao dao = Context.Dao;
            IDaParameter taskIdPare = dao.CreateParameter("FRS_TaskId", DbType.Int32, taskId);
            using (IDaReader reader = dao.ExecuteReader(sqlBuilder.ToString(), new IDaParameter[] { taskIdPare }))
            {
                while (reader.Read())
                {
                    list.Add(GetDataFromReader(reader));
                }
            }
            return list;
        }

        /// <summary>
        /// Deletes only the scheme row with this ID; settings whose FRT_SchemeID holds this value
        /// are not deleted by this call.
        /// </summary>
        public void RemoveFloatRegionScheme(int schemeId)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("delete from ");
            sqlBuilder.Append(tableName);
            sqlBuilder.Append(" where ");
            sqlBuilder.AppendFormat("{0}=:{0}", "FRS_ID");
            IDao dao = Context.Dao;
            IDaParameter id = dao.CreateParameter("FRS_ID", DbType.Int32, schemeId);
            dao.ExecuteNonQuery(sqlBuilder.ToString(), new IDaParameter[] { id });
        }

        /// <summary>
        /// Uses the same ordinal mapping as the group DAO: 0 ID, 1 Title (may be null), 2 TaskId.
        /// </summary>
        private FloatRegionScheme GetDataFromReader(IDataReader reader)
        {
            FloatRegionScheme item = new FloatRegionScheme();
            item.ID = Convert.ToInt32(reader.GetDecimal(0));
            if (!reader.IsDBNull(1))
            {
                item.Title = reader.GetString(1);
            }
            item.TasId = Convert.ToInt32(reader.GetDecimal(2));
            return item;
        }

        #endregion
    }

    /// <summary>
    /// Stores the individual settings of a scheme. Unlike the group and scheme DAOs it creates no
    /// sequence, so each setting must arrive with its Id and SchemeId set.
    /// </summary>
    public class FloatRegionSettingDAO:IFloatRegionSettingDAO
    {
        #region private field, contructor

        private readonly ParamType _paramType;
        string tableName;
        private IContext Context
        {
            get { return AppUtils.CurrentContext; }
        }
        private string GetTableName()
        {
            return string.Format("{0}{1}", _paramType == ParamType.Desgin ? "DES_" : "", "SYS_FloatRegionSetting");
        }
        /// <summary>
        /// Picks DES_SYS_FloatRegionSetting in design mode and SYS_FloatRegionSetting otherwise.
        /// </summary>
        public FloatRegionSettingDAO(ParamType paramType)
        {
            this._paramType = paramType;
            tableName = GetTableName().Trim();
        }
        #endregion construct

        #region sql string

        /// <summary>
        /// Seven-column list shared by INSERT and SELECT. GetDataFromReader reads ordinals 0 to 6
        /// in this order, with ShowGatherNumber at 5 and IsGroupSetting at 6.
        /// </summary>
        public static string GetSqlInsertFieldString(bool isParam)
        {
            StringBuilder paraStr = new StringBuilder();
            string c = isParam ? ":" : " ";
            paraStr.Append(c).Append("FRT_ID").Append(", ");
            paraStr.Append(c).Append("FRT_SchemeID").Append(", ");
            paraStr.Append(c).Append("FRT_GatherFields").Append(", ");
            paraStr.Append(c).Append("FRT_GatherSetting").Append(", ");
            paraStr.Append(c).Append("FRT_FilterCondition").Append(", ");
            paraStr.Append(c).Append("FRT_ShowGatherNumber").Append(", ");
            paraStr.Append(c).Append("FRT_IsGroupSetting");

            return paraStr.ToString();
        }

        /// <summary>
        /// SET list for the three text columns, the show-gather flag and the group flag. ID and
        /// scheme ID are left out because they identify the row. The group flag is also in the
        /// WHERE clause, so an update writes back the same value it matched on.
        /// </summary>
        public static string GetSqlUpdateFieldString()
        {
            StringBuilder updateStr = new StringBuilder();
            updateStr.AppendFormat("{0}=:{0},", "FRT_GatherFields");
            updateStr.AppendFormat("{0}=:{0},", "FRT_GatherSetting");
            updateStr.AppendFormat("{0}=:{0},", "FRT_FilterCondition");
            updateStr.AppendFormat("{0}=:{0},", "FRT_ShowGatherNumber");
            updateStr.AppendFormat("{0}=:{0}", "FRT_IsGroupSetting");
            return updateStr.ToString();
        }
        /// <summary>
        /// Identifies one setting by ID, scheme ID and group flag together: "FRT_ID=:FRT_ID and
        /// FRT_SchemeID=:FRT_SchemeID and FRT_IsGroupSetting=:FRT_IsGroupSetting".
        /// </summary>
        public static string GetSqlWhereCondition()
        {
            StringBuilder conditionStr = new StringBuilder();
            conditionStr.AppendFormat("{0}=:{0}", "FRT_ID").Append(" and ");
            conditionStr.AppendFormat("{0}=:{0}", "FRT_SchemeID").Append(" and ");
            conditionStr.AppendFormat("{0}=:{0}", "FRT_IsGroupSetting");
            return conditionStr.ToString();
        }
        #endregion

        #region protected/private method

        /// <summary>
        /// With isCondition true, returns only the three key parameters for the WHERE clause; with
        /// false, returns all seven for insert and update. Both booleans are stored as 1 or 0 in
        /// Int32 parameters.
        /// </summary>
        private IDaParameter[] GetParams(IDao dao, FloatRegionSetting entity, bool isCondition)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("FloatRegionSetting");
            }
            IDaParameter idPare = dao.CreateParameter("FRT_ID", DbType.Int32, entity.Id);
            IDaParameter schemeIdPare = dao.CreateParameter("FRT_SchemeID", DbType.Int32, entity.SchemeId);
            IDaParameter isGroupPare = dao.CreateParameter("FRT_IsGroupSetting", DbType.Int32,entity.IsGroupSetting?1:0);
            IDaParameter fieldsPare = dao.CreateParameter("FRT_GatherFields", DbType.String, entity.GatherFields);
            IDaParameter settingPare = dao.CreateParameter("FRT_GatherSetting", DbType.String, entity.GatherSetting);
            IDaParameter filterPare = dao.CreateParameter("FRT_FilterCondition", DbType.String, entity.FilterCondition);
            IDaParameter onlyGatherPare = dao.CreateParameter("FRT_ShowGatherNumber", DbType.Int32, entity.IsOnlyDisplayGatherNumber?1:0);
            return isCondition ? new IDaParameter[] { idPare, schemeIdPare, isGroupPare } : new IDaParameter[] { idPare, schemeIdPare, isGroupPare, fieldsPare, settingPare, filterPare, onlyGatherPare };
        }

        /// <summary>
        /// Reads ordinals 0 to 6 as laid out by GetSqlInsertFieldString. A null text column leaves
        /// the entity default in place. A flag counts as true only when it holds exactly 1, so 0 or
        /// 2 both read as false.
        /// </summary>
        private FloatRegionSetting GetDataFromReader(IDataReader reader)
        {
            FloatRegionSetting item = new FloatRegionSetting();
            item.Id = Convert.ToInt32(reader.GetDecimal(0));
            item.SchemeId = Convert.ToInt32(reader.GetDecimal(1));
            if (!reader.IsDBNull(2))
            {
                item.GatherFields = reader.GetString(2);
            }
            if (!reader.IsDBNull(3))
            {
                item.GatherSetting = reader.GetString(3);
            }
            if (!reader.IsDBNull(4))
            {
                item.FilterCondition = reader.GetString(4);
            }
            item.IsOnlyDisplayGatherNumber = reader.GetDecimal(5)== 1;
            item.IsGroupSetting = reader.GetDecimal(6) == 1;
            return item;
        }
        #endregion
        #region IFloatRegionSettingDAO Member

        /// <summary>
        /// Inserts the setting with the Id and SchemeId it already carries; no ID is generated
        /// here.
        /// </summary>
        public void InsertFloatRegionSetting(FloatRegionSetting floatRegionSetting)
        {
            if (floatRegionSetting == null)
            {
                throw new ArgumentNullException("floatRegionSetting");
            }
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("insert into ");
            sqlBuilder.Append(tableName);
            sqlBuilder.Append("(");
            sqlBuilder.Append(GetSqlInsertFieldString(false));
            sqlBuilder.Append(") values( ");
            sqlBuilder.Append(GetSqlInsertFieldString(true));
            sqlBuilder.Append(" )");
            IDao dao = Context.Dao;
            dao.ExecuteNonQuery(sqlBuilder.ToString(), GetParams(dao, floatRegionSetting,false));
        }

        /// <summary>
        /// Returns all settings of one scheme, group and non-group alike, or an empty list when
        /// there are none.
        /// </summary>
        public IList<FloatRegionSetting> GetFloatRegionSettingBySchemeId(int schemeId)
        {
            IList<FloatRegionSetting> list = new List<FloatRegionSetting>();
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" select ").Append(GetSqlInsertFieldString(false));
            sqlBuilder.Append(" from ").Append(tableName).Append(" where ");
            sqlBuilder.AppendFormat("{0}=:{0}", "FRT_SchemeID");
            IDao dao = Context.Dao;
            IDaParameter schemeIdPare = dao.CreateParameter("FRT_SchemeID", DbType.Int32, schemeId);
            using (IDaReader reader = dao.ExecuteReader(sqlBuilder.ToString(), new IDaParameter[] { schemeIdPare }))
            {
                while (reader.Read())
                {
                    list.Add(GetDataFromReader(reader));
                }
            }
            return list;
        }

        /// <summary>
        /// Builds the delete statement once and runs it once per setting, each time with that
        /// setting's ID, scheme ID and group flag. An empty list runs nothing.
        /// </summary>
        public void RemoveFloatRegionSettings(IList<FloatRegionSetting> settings)
        {
            StringBuilder delStr = new StringBuilder();
            delStr.Append(" delete from ");
            delStr.Append(tableName);
            delStr.Append(" where ");
            delStr.Append( GetSqlWhereCondition());
            IDao dao = Context.Dao;
            foreach (FloatRegionSetting setting in settings)
            {
                dao.ExecuteScalar(delStr.ToString(), GetParams(dao,setting,true));
            }
        }

        /// <summary>
        /// Runs one update per setting with all seven parameters. The setting's ID, scheme ID and
        /// group flag select the row and the remaining fields overwrite it, so a setting whose key
        /// matches no row changes nothing.
        /// </summary>
        public void UpdateFloatRegionSetting(IList<FloatRegionSetting> settings)
        {
            StringBuilder updateStr = new StringBuilder();
            updateStr.Append(" update ");
            updateStr.Append(tableName);            
            updateStr.Append(" set ");
            updateStr.Append(GetSqlUpdateFieldString());
            updateStr.Append(" where ");
            updateStr.Append(GetSqlWhereCondition());
            IDao dao = Context.Dao;
            foreach (FloatRegionSetting setting in settings)
            {
                dao.ExecuteNonQuery(updateStr.ToString(), GetParams(dao, setting,false));
            }
        }

        /// <summary>
        /// For each group ID, deletes the settings flagged as group settings whose FRT_ID equals
        /// that group ID. The literal =1 keeps any non-group setting that happens to share the
        /// number.
        /// </summary>
        public void RemoveFloatRegionSettingsByGroup(IList<int> groupIds)
        {
            foreach (int id in groupIds)
            {
                StringBuilder delStr = new StringBuilder();
                delStr.Append(" delete from ");
                delStr.Append(tableName);
                delStr.Append(" where ");
                delStr.Append("FRT_IsGroupSetting").Append("=1 ").Append(" and ");
                delStr.AppendFormat("{0}=:{0}", "FRT_ID");                
                IDao dao = Context.Dao;
                IDaParameter idpare = dao.CreateParameter("FRT_ID", DbType.Int32, id);                
                dao.ExecuteNonQuery(delStr.ToString(), new IDaParameter[]{idpare});
            }
        }

        #endregion


    }
}
