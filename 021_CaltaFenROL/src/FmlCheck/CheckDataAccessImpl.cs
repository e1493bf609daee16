/*
 * Stores and reads formula check results in relational tables. Each check has one header row in
 * sys_check, plus rows for the formulas it ran, the entities it checked, each error it found and
 * the explanations users wrote for errors. Write methods take the objects a check produces and
 * bulk-insert them through the shared Dao, using Oracle-style named placeholders that are
 * rewritten for MySQL just before running. Read methods build SQL text, run it through the same
 * Dao and map each row into info objects or nested dictionaries used for statistics and paging.
 * Only Oracle and MySQL are handled; every dialect switch throws DatabaseException for any other
 * database type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.Extensions;
using CaltaFen.Library.DAO;
using System.Diagnostics.CodeAnalysis;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.SystemOption;
using com.miletra.period;
using com.miletra.expression.common;
using com.miletra.util;
using CaltaFen.ROL.BLL.FmlCheck;
namespace CaltaFen.ROL.FmlCheck
{
    public class CheckDataAccessImpl : ICheckDataAccess
    {
        /// <summary>
        /// Table and column names of the check header. ReadCheckBaseInfo, ReadAllCheckInfo,
        /// GetCheckBaseInfoByErrorId and QueryCheck read these columns and WriteCheckBaseInfo
        /// writes them, so a rename has to be made on both the reading and the writing side.
        /// </summary>
        private const string TableSysCheck = "SYS_CHECK";

        /// <summary>
        /// CHECK_ID is the check key in the detail tables. It holds the same 32-digit hex text that
        /// sys_check keeps in CHECK_GUID, because every Guid in this class is written with
        /// ToString("N").
        /// </summary>
        private const string FieldCheckId = "CHECK_ID";

        private const string FieldCheckTime = "CHECK_TIME";

        private const string FieldCheckTaskId = "CHECK_TASKID";

        private const string FieldCheckDesc = "CHECK_DESC";

        private const string FieldFmlSchemeId = "FML_SCHEMEID";

        private const string FieldFmlSchemeTitle = "FML_SCHEMETITLE";

        private const string FieldFmlVersion ="FML_VERSION";

        private const string FieldCheckGuid = "CHECK_GUID";

        /// <summary>
        /// ENTITY_STATIC and FORM_STATIC are carried as plain strings in both directions; nothing
        /// in this class parses them.
        /// </summary>
        private const string FieldENTITY_STATIC = "ENTITY_STATIC";

        private const string FieldFORM_STATIC = "FORM_STATIC";

        private const string FieldCHECK_PERIOD = "CHECK_PERIOD";

        private const string FieldCheck_fmlType = "CHECK_FMLTYPE";

        private const string FieldCheck_UserId = "CHECK_USERID";

        /// <summary>
        /// FML_SCHEMEIDS may be NULL. Readers then fall back to FML_SCHEMEID, by the rule shown in
        /// ReadCheckBaseInfo.
        /// </summary>
        private const string FieldFmlSchemeIds = "FML_SCHEMEIDS";

        private const string FieldCheckDataAreaCode = "CHECK_DATAAREACODE";
    


        /// <summary>
        /// Columns of sys_check_formula, with one row per formula run in a check.
        /// WriteCheckFormulaInfo fills them, and the statistics queries join them to error rows on
        /// both CHECK_ID and FML_ID.
        /// </summary>
        private const string TableSysCheckFormula = "SYS_CHECK_FORMULA";

        private const string FieldFmlId = "FML_ID";

        private const string FieldFmlFormId = "FML_FORMID";

        private const string FieldFmlFormTitle = "FML_FORMTITLE";

        private const string FieldFmlKind = "FML_KIND";

        /// <summary>
        /// IsInfluenceReport is read with Convert.ToBoolean and written as 1 or 0 by
        /// WriteCheckFormulaInfo.
        /// </summary>
        private const string FieldInfluReprot = "IsInfluenceReport";



        /// <summary>
        /// Columns of sys_check_errorinfo, with one row per error. ENTITY_KEY, FML_ID, DATAKEYINFO
        /// and WILDCARDNUMINFO are the four values that link an error row to rows in the
        /// explanation table.
        /// </summary>
        private const string TableSysCheckErrorInfo ="SYS_CHECK_ERRORINFO";

        private const string FieldErrorInfoId ="ERRORINFO_ID";

        private const string FieldErrorGuid ="ERROR_GUID";

        private const string FieldDataKeyInfo ="DATAKEYINFO";

        private const string FieldErrorOrder ="ERROR_ORDER";

        private const string FieldErrorData ="ERROR_DATA";

        private const string FieldErrorExpr ="ERROR_EXPR";

        private const string FieldFmlExplain ="FML_EXPLAIN";


        /// <summary>
        /// The explanation table has no check id column. Its rows are found by the four link values
        /// plus UCODE and ADDTIME, so an explanation is shared by every check that reports the same
        /// error.
        /// </summary>
        private const string TableSysCheckErrorExplain = "SYS_CHECK_ERROREXPLAIN";

        private const string FieldErrorDesc ="ERROR_DESC";

        private const string FieldWildcardNumInfo ="WILDCARDNUMINFO";

        /// <summary>
        /// ADDTIME is compared as the text yyyy-MM-dd HH:mm:ss in the update and delete statements,
        /// so WriteCheckExplain has to store it in exactly that format.
        /// </summary>
        private const string FieldAddTime ="ADDTIME";

        private const string FieldUserCode ="UCODE";

        /// <summary>
        /// Columns of sys_check_entity, with one row per entity in a check. Each row holds the
        /// entity's error, warning and prompt counts and ENTITY_ORDER, its position in the entity
        /// tree as computed by SequenceEntity.
        /// </summary>
        private const string TableSysCheckEntity = "SYS_CHECK_ENTITY";
        
        private const string FieldEntityKey = "ENTITY_KEY";

        private const string FieldEntityTitle ="ENTITY_TITLE";

        private const string FieldDataVersion ="DATA_VERSION";

        private const string FieldErrorCount ="ERRORCOUNT";

        private const string FieldWarnningCount ="WARNNINGCOUNT";

        private const string FieldPromptCount ="PROMPTCOUNT";

        private const string FieldEntityOrder ="ENTITY_ORDER";

        /// <summary>
        /// Column name of the temporary entity table that CreateEntityTmpTable creates. The same
        /// text is used as its bulk parameter name on both databases.
        /// </summary>
        public const string TmpFieldEntityKey = "DWZDM";



        /// <summary>
        /// Every statement in this class runs through this Dao. SetDao replaces it, which also
        /// changes the DatabaseType that each dialect switch reads.
        /// </summary>
        private IDao _Dao =null;

        public IDao GetDao
        {
            get { return _Dao; }
        }

        /// <summary>
        /// Runtime formula definitions controller, created when the instance is built.
        /// GetFormulaCode uses it to turn formula ids into formula codes.
        /// </summary>
        readonly IFormulaDefinitionsController formulaControllers = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();

        public CheckDataAccessImpl(IDao dao)
        {
            _Dao = dao;
        }

        /// <summary>
        /// Reads the task and period of a stored check and loads that task's entity tree for the
        /// period. ReadCheckBaseInfo returns null when no header has this GUID, and the result is
        /// dereferenced at once, so the check record has to exist before this is called.
        /// </summary>
        public IEntityTable GetEntityTable(Guid checkId, IContext iContext)
        {
            ICheckBaseInfo baseInfo = this.ReadCheckBaseInfo(checkId);
            int taskId = baseInfo.TaskId;
            string periodCode = baseInfo.PeriodCode;
            return this.GetEntityTableByTaskId(taskId, periodCode, iContext);
        }

        private string GetPeriodCodeByTitle(string periodTitle)
        {
            PeriodWrapper pw = new PeriodWrapper();
            pw.parseTitleString(periodTitle);
            return pw.ToString();
        }

        public void SetDao(IDao _dao)
        {
            this._Dao = _dao;
        }

        #region ICheckDataAccess 成员

        /// <summary>
        /// Removes one check. The header row is matched on CHECK_GUID; its entity, error and
        /// formula rows are matched on CHECK_ID. The explanation table is not touched, so
        /// explanations remain for later checks that report the same errors. Setting Length to 0
        /// empties the builder between statements.
        /// </summary>
        public void DealCheckRecord(Guid checkId)
        {
            StringBuilder sqlString = new StringBuilder();
            sqlString.Append("delete from sys_check where ").Append(FieldCheckGuid);
            sqlString.Append(" = '").Append(checkId.ToString("N")).Append("'");
            this._Dao.ExecuteNonQuery(sqlString.ToString());
            sqlString.Length = 0;
            sqlString.Append("delete from SYS_CHECK_ENTITY where CHECK_ID ='").Append(checkId.ToString("N")).Append("'");
            this._Dao.ExecuteNonQuery(sqlString.ToString());
            sqlString.Length = 0;
             sqlString.Append("delete from sys_check_errorinfo where CHECK_ID = '").Append(checkId.ToString("N")).Append("'");
             this._Dao.ExecuteNonQuery(sqlString.ToString());
             sqlString.Length = 0;
             sqlString.Append("delete from sys_check_formula where CHECK_ID='").Append(checkId.ToString("N")).Append("'");
             this._Dao.ExecuteNonQuery(sqlString.ToString());
             sqlString.Length = 0;
        }

        /// <summary>
        /// Empties every check table. sys_check_state and sys_check_detail are deleted only when
        /// ExistsTable reports them, so the method also runs on databases without those two tables.
        /// The explanation table is left as it is.
        /// </summary>
        public void DealAllCheckRecord()
        {
            StringBuilder sqlString = new StringBuilder();
            sqlString.Append("delete from sys_check");
            this._Dao.ExecuteNonQuery(sqlString.ToString());
            sqlString.Length = 0;
            sqlString.Append("delete from SYS_CHECK_ENTITY");
            this._Dao.ExecuteNonQuery(sqlString.ToString());
            sqlString.Length = 0;
            sqlString.Append("delete from sys_check_errorinfo");
            this._Dao.ExecuteNonQuery(sqlString.ToString());
            sqlString.Length = 0;
            sqlString.Append("delete from sys_check_formula");
            this._Dao.ExecuteNonQuery(sqlString.ToString());
            sqlString.Length = 0;
            if (_Dao.ExistsTable("sys_check_state"))
            {
                sqlString.Append("delete from sys_check_state");
                this._Dao.ExecuteNonQuery(sqlString.ToString());
            }
            sqlString.Length = 0;
            if (_Dao.ExistsTable("sys_check_detail"))
            {
                sqlString.Append("delete from sys_check_detail");
                this._Dao.ExecuteNonQuery(sqlString.ToString());
            }
            sqlString.Length = 0;
        }

        public void DealAllCheckRecordByUser(string uCode)
        {
        }

        /// <summary>
        /// Renames a check by rewriting CHECK_DESC. The title passes through SqlText, so any single
        /// quote in it is doubled and stays inside the SQL literal.
        /// </summary>
        public void UpdataCheckTitle(Guid checkId, string title)
        {
            StringBuilder sqlString = new StringBuilder();
            sqlString.Append("update sys_check set check_desc ='").Append(SqlText(title)).Append("' where ").Append(FieldCheckGuid);
            sqlString.Append(" = '").Append(checkId.ToString("N")).Append("'");
            this._Dao.ExecuteNonQuery(sqlString.ToString());
        }

        /// <summary>
        /// Thin wrapper over the Dao reader. Each caller in this class disposes the reader through
        /// using or finally.
        /// </summary>
        private IDataReader ExcuteReader(string sql)
        {
            return this._Dao.ExecuteReader(sql);
        }

        /// <summary>
        /// 转义SQL文本中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Example: O'Hara becomes O''Hara, which the database reads back as the single-quoted
            // name. A null value stays null, and StringBuilder.Append adds nothing for a null
            // string.
            return value == null ? null : value.Replace("'", "''");
        }

        #region 底层数据访问实现，根据审核结果ID查询审核基本信息
        /// <summary>
        /// 根据审核结果ID查询审核基本信息
        /// </summary>
        /// <param name="checkId">审核结果ID</param>
        /// <returns>审核基本信息</returns>
        public ICheckBaseInfo ReadCheckBaseInfo(Guid checkId)
        {
            // The GUID is written in N format, 32 hex digits without hyphens. This matches how
            // WriteCheckBaseInfo stores CHECK_GUID.
            StringBuilder sqlString = new StringBuilder("select * from sys_check where ");
            sqlString.Append(FieldCheckGuid).Append(" = '");
            sqlString.Append(checkId.ToString("N")).Append("'");

            IDataReader dataReader = null;
            ICheckBaseInfo baseInfo = null;

            try
            {
                dataReader = this.ExcuteReader(sqlString.ToString());
                // Only the first matching row is mapped. The method returns null when no row is
                // found.
                if (dataReader.Read())//如果找到了这条记录
                {
                    int taskId = Convert.ToInt32(dataReader[FieldCheckTaskId]);
                    // CHECK_TIME goes through ToString and then DateTime.Parse, so it is read back
                    // using the current culture's date format.
                    DateTime checkTime = DateTime.Parse(dataReader[FieldCheckTime].ToString());
                    string checkDesc = dataReader[FieldCheckDesc].ToString();
                    int formulaSchemeId = Convert.ToInt32(dataReader[FieldFmlSchemeId]);
                    string formulaSchemeTitle = dataReader[FieldFmlSchemeTitle].ToString();
                    string formulaSchemeVersion = dataReader[FieldFmlVersion].ToString();//增加版本号
                    string fmlType = dataReader[FieldCheck_fmlType].ToString();
                    string entityStaticCount = dataReader[FieldENTITY_STATIC].ToString();
                    string checkPeriod = dataReader[FieldCHECK_PERIOD].ToString();
                    string formStaticCount = dataReader[FieldFORM_STATIC].ToString();
                    // A NULL CHECK_USERID becomes user id 0.
                    int userId = Convert.ToInt32((dataReader[FieldCheck_UserId] is System.DBNull ? ((object)0) : dataReader[FieldCheck_UserId]));
                    string dataAreaCode = dataReader[FieldCheckDataAreaCode].ToString();
                    // A NULL FML_SCHEMEIDS gives the single scheme id as text. Otherwise the
                    // stored list is used only when FML_SCHEMEID is not 0. Example: scheme 7 with
                    // a NULL list gives "7"; scheme 0 with list "3,5" gives "0"; scheme 7 with
                    // list "7,9" gives "7,9".
                    string formSchemeIds = dataReader[FieldFmlSchemeIds] is DBNull ? formulaSchemeId.ToString() : (formulaSchemeId != 0 ? dataReader[FieldFmlSchemeIds].ToString() : formulaSchemeId.ToString());
                    baseInfo = new CheckBaseInfoImpl(checkId, checkTime, taskId, checkDesc,
                        formulaSchemeId, formulaSchemeTitle, formulaSchemeVersion, userId, dataAreaCode, formSchemeIds)
                    {
                        FormStaticCount = formStaticCount,
                        EntityStaticCount = entityStaticCount,
                        CheckPeriod = checkPeriod,
                        fmlType = fmlType
                    };
                }
            }
            finally
            {
                // The reader is disposed even when one of the conversions above throws.
                if (dataReader != null)
                {
                    dataReader.Dispose();
                }
            }

            return baseInfo;
        }
        #endregion

        #region 根据审核结果ID查询审核公式信息 使用datatable查询语句会出现异常 该方法改回使用datareader
        /// <summary>
        /// 根据审核结果ID查询审核公式信息
        /// </summary>
        /// <returns></returns>
        public IList<ICheckFormulaInfo> ReadCheckFormulaInfo(Guid checkId)
        {
            // Reads every formula row of the check. An empty list is returned when there are none.
            // FML_ID, FML_FORMID, FML_KIND and IsInfluenceReport must not be NULL, because Convert
            // throws on DBNull.
            StringBuilder sqlString = new StringBuilder("select * from sys_check_formula where ");
            sqlString.Append(FieldCheckId).Append(" = '");
            sqlString.Append(checkId.ToString("N")).Append("'");
            IDataReader dataReader = null;
            List<ICheckFormulaInfo> checkFormulaInfoList = null;

            using (dataReader = this.ExcuteReader(sqlString.ToString()))
            {
                checkFormulaInfoList = new List<ICheckFormulaInfo>();
                while (dataReader.Read())
                {
                    checkFormulaInfoList.Add(new CheckFormulaInfoImpl(checkId,Convert.ToInt32(dataReader[FieldFmlId]), Convert.ToInt32(dataReader[FieldFmlFormId]), dataReader[FieldFmlFormTitle].ToString(), (FormulaCheckKind)Convert.ToInt32(dataReader[FieldFmlKind]),Convert.ToBoolean(dataReader[FieldInfluReprot])));
                }
            }
            return checkFormulaInfoList;

        }
        #endregion

        /// <summary>
        /// 读取审核错误信息
        /// </summary>
        /// <returns>审核错误信息</returns>
        public IList<ICheckErrorInfo> ReadCheckErrorInfo(Guid checkId)
        {
            // The inner join with sys_formula keeps only error rows whose FML_ID still exists
            // there. Rows are ordered by the error rows' fml_order column.
            StringBuilder sqlString = new StringBuilder("select t.* from sys_check_errorinfo t,sys_formula t1 where t.check_id='");
            sqlString.Append(checkId.ToString("N")).Append("'");
            sqlString.Append(" and t.fml_id = t1.fml_id order by t.fml_order ");

            List<ICheckErrorInfo> checkErrorInfoList = null;
            IDataReader dataReader = null;

            using (dataReader = this.ExcuteReader(sqlString.ToString()))
            {
                checkErrorInfoList = new List<ICheckErrorInfo>();
                while (dataReader.Read())
                {
                    // ERROR_GUID is stored in N format, and the Guid constructor accepts that form
                    // when it is read back.
                    checkErrorInfoList.Add(new CheckErrorInfoImpl(
                        new Guid(dataReader[FieldErrorGuid].ToString()),
                        checkId,
                        dataReader[FieldDataKeyInfo].ToString(),
                        Convert.ToInt32(dataReader[FieldFmlId]),
                        dataReader[FieldErrorExpr].ToString(),
                        Convert.ToInt32(dataReader[FieldErrorOrder]),
                        dataReader[FieldErrorData].ToString(),
                        dataReader[FieldFmlExplain].ToString(),
                        dataReader[FieldEntityKey].ToString(),
                        dataReader[FieldWildcardNumInfo].ToString()));
                }
            }
            return checkErrorInfoList;
        }

        /// <summary>
        /// 读取某次审核的出错记录上已有的错误解释：解释按单位、公式、维度组合与通配符下标对应出错记录
        /// </summary>
        public IList<ICheckErrorExplain> ReadCheckErrorExplain(Guid checkId)
        {
            // The check id is bound as a parameter rather than written into the text. The
            // placeholder is the Dao's DatabaseParameterToken followed by CHECKID, so it suits
            // whichever database the Dao serves.
            string token = this._Dao.DatabaseParameterToken;
            StringBuilder sqlString = new StringBuilder("select distinct e.* from ");
            sqlString.Append(TableSysCheckErrorExplain).Append(" e, ").Append(TableSysCheckErrorInfo).Append(" t where t.check_id = ").Append(token).Append("CHECKID");
            // An explanation belongs to the check when all four link columns match one of the
            // check's error rows. Distinct removes repeats when several error rows share the same
            // four values, and the newest ADDTIME comes first.
            sqlString.Append(" and e.ENTITY_KEY = t.ENTITY_KEY and e.FML_ID = t.FML_ID and e.DATAKEYINFO = t.DATAKEYINFO and e.WILDCARDNUMINFO = t.WILDCARDNUMINFO order by e.ADDTIME desc");

            List<ICheckErrorExplain> explains = new List<ICheckErrorExplain>();
            using (IDataReader dataReader = this._Dao.ExecuteReader(sqlString.ToString(), this._Dao.CreateParameter("CHECKID", DbType.String, checkId.ToString("N"))))
            {
                while (dataReader.Read())
                {
                    // A NULL UCODE, ADDTIME or ERROR_DESC becomes an empty string,
                    // DateTime.MinValue or an empty string, so one incomplete explanation does not
                    // stop the read.
                    string userCode = dataReader[FieldUserCode] is DBNull ? string.Empty : dataReader[FieldUserCode].ToString();
                    DateTime addTime = dataReader[FieldAddTime] is DBNull ? DateTime.MinValue : Convert.ToDateTime(dataReader[FieldAddTime]);
                    string errorDesc = dataReader[FieldErrorDesc] is DBNull ? string.Empty : dataReader[FieldErrorDesc].ToString();
                    explains.Add(new CheckErrorExplainInfo(dataReader[FieldDataKeyInfo].ToString(), Convert.ToInt32(dataReader[FieldFmlId]), errorDesc,
                        dataReader[FieldEntityKey].ToString(), dataReader[FieldWildcardNumInfo].ToString(), addTime, userCode));
                }
            }
            return explains;
        }

        /// <summary>
        /// 读取审核实体
        /// </summary>
        /// <returns></returns>
        public IList<ICheckEntityInfo> ReadCheckEntityInfo(EntityErrorDetailQueryCondition entityErrorCondition)
        {
            // The SQL comes entirely from the condition object. Its result must contain
            // ENTITY_KEY, ENTITY_TITLE, DATA_VERSION and the three count columns. The check id is
            // taken from the condition, not from the rows.
            IDataReader dataReader = null;
            List<ICheckEntityInfo> checkEntityInfoList = null;
            using (dataReader = this.ExcuteReader(entityErrorCondition.GetSql()))
            {
                checkEntityInfoList = new List<ICheckEntityInfo>();
                while (dataReader.Read())
                {
                    checkEntityInfoList.Add(new CheckEntityInfoImpl(entityErrorCondition.CheckId,dataReader[FieldEntityKey].ToString(), dataReader[FieldEntityTitle].ToString(), dataReader[FieldDataVersion].ToString(), Convert.ToInt32(dataReader[FieldErrorCount]), Convert.ToInt32(dataReader[FieldWarnningCount]), Convert.ToInt32(dataReader[FieldPromptCount])));
                }
            }

            return checkEntityInfoList;
        }


        /// <summary>
        /// 实体错误列表记录
        /// </summary>
        /// <param name="errorDetailQueryCondition"></param>
        /// <returns></returns>
        public int GetEntityCount(EntityErrorDetailQueryCondition errorDetailQueryCondition)
        {
            // Reads NCOUNT from the first row of the condition's count query. Returns 0 when the
            // query yields no row.
            IDataReader dataReader = null;
            int totalCount = 0;
            using (dataReader = this.ExcuteReader(errorDetailQueryCondition.GetQueryTotalEntityCountSql()))
            {
                if (dataReader.Read())
                {
                    totalCount = Convert.ToInt32(dataReader["NCOUNT"]);
                }
            }

            return totalCount;
        }

        /// <summary>
        /// 读取所有对象信息 历史审核查询
        /// </summary>
        /// <returns></returns>
        public IList<ICheckBaseInfo> ReadAllCheckInfo()
        {
            // All headers are sorted newest first inside a subquery, and the cut is made outside
            // it. On Oracle the ROWNUM filter applies to the already sorted rows; on MySQL LIMIT
            // applies to the same derived table.
            StringBuilder sqlString = new StringBuilder("select * from ( select * from sys_check order by check_time desc) a ");

            // 查最近40条审核记录
            switch (this._Dao.DatabaseType)
            {
                case DatabaseType.Oracle :
                    sqlString.Append("where rownum < 40  ");
                    break;
                case DatabaseType.MySql :
                    sqlString.Append("LIMIT 40");
                    break;
                default :
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", this._Dao.DatabaseType));
            }
           

            IDataReader dataReader = null;
            List<ICheckBaseInfo> checkBaseInfoList = null;
            using (dataReader = this.ExcuteReader(sqlString.ToString()))
            {
                checkBaseInfoList = new List<ICheckBaseInfo>();
                while (dataReader.Read())
                {
                    // Uses the same scheme id fallback as ReadCheckBaseInfo: a NULL list or scheme
                    // id 0 gives the single id as text.
                    int formulaSchemeId = Convert.ToInt32(dataReader[FieldFmlSchemeId]);
                    string formulaSchemeIds = (dataReader[FieldFmlSchemeIds] is DBNull ? formulaSchemeId.ToString() : (formulaSchemeId != 0 ? dataReader[FieldFmlSchemeIds].ToString() : formulaSchemeId.ToString()));
                    checkBaseInfoList.Add(new CheckBaseInfoImpl(new Guid(dataReader[FieldCheckGuid].ToString()), DateTime.Parse(dataReader[FieldCheckTime].ToString()), Convert.ToInt32(dataReader[FieldCheckTaskId]), dataReader[FieldCheckDesc].ToString(), formulaSchemeId, dataReader[FieldFmlSchemeTitle].ToString(), dataReader[FieldFmlVersion].ToString(),Convert.ToInt32(dataReader[FieldCheck_UserId] is System.DBNull ? ((object)0) : dataReader[FieldCheck_UserId]), dataReader[FieldCheckDataAreaCode].ToString(), formulaSchemeIds)
                    {
                        FormStaticCount = dataReader[FieldFORM_STATIC].ToString(),
                        EntityStaticCount = dataReader[FieldENTITY_STATIC].ToString(),
                        CheckPeriod = dataReader[FieldCHECK_PERIOD].ToString(),
                        fmlType = dataReader[FieldCheck_fmlType].ToString()
                    });
                }
            }

            return checkBaseInfoList;
        }

        /// <summary>
        /// 读取所有对象信息 历史审核查询
        /// </summary>
        /// <returns></returns>
        public IList<ICheckBaseInfo> ReadAllCheckInfo(int userId)
        {

            // Includes the user's own checks and checks with no user recorded, where CHECK_USERID
            // is NULL or empty. The user id is formatted into the SQL as a quoted literal.
            StringBuilder sqlString = new StringBuilder(string.Format("select * from ( select * from sys_check t where t.CHECK_USERID = '{0}' or t.CHECK_USERID is null or t.CHECK_USERID = '' order by check_time desc) a", userId));

            // 查最近40条审核记录
            switch (this._Dao.DatabaseType)
            {
                case DatabaseType.Oracle:
                    sqlString.Append(" where rownum < 40 ");
                    break;
                case DatabaseType.MySql:
                    sqlString.Append(" LIMIT 40 ");
                    break;
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", this._Dao.DatabaseType));
            }
           

            IDataReader dataReader = null;
            List<ICheckBaseInfo> checkBaseInfoList = null;
            using (dataReader = this.ExcuteReader(sqlString.ToString()))
            {
                checkBaseInfoList = new List<ICheckBaseInfo>();
                while (dataReader.Read())
                {
                    int formulaSchemeId = Convert.ToInt32(dataReader[FieldFmlSchemeId]);
                    string formulaSchemeIds = (dataReader[FieldFmlSchemeIds] is DBNull ? formulaSchemeId.ToString() : (formulaSchemeId != 0 ? dataReader[FieldFmlSchemeIds].ToString() : formulaSchemeId.ToString()));
                    checkBaseInfoList.Add(new CheckBaseInfoImpl(
                        new Guid(dataReader[FieldCheckGuid].ToString()),
                        DateTime.Parse(dataReader[FieldCheckTime].ToString()),
                        Convert.ToInt32(dataReader[FieldCheckTaskId]),
                        dataReader[FieldCheckDesc].ToString(),
                        formulaSchemeId,
                        dataReader[FieldFmlSchemeTitle].ToString(),
                        dataReader[FieldFmlVersion].ToString(), Convert.ToInt32(dataReader[FieldCheck_UserId] is System.DBNull ? ((object)0) : dataReader[FieldCheck_UserId]),
                        dataReader[FieldCheckDataAreaCode].ToString(),
                        formulaSchemeIds)
                    {
                        FormStaticCount = dataReader[FieldFORM_STATIC].ToString(),
                        EntityStaticCount = dataReader[FieldENTITY_STATIC].ToString(),
                        CheckPeriod = dataReader[FieldCHECK_PERIOD].ToString(),
                        fmlType = dataReader[FieldCheck_fmlType].ToString()
                    }

                   );
                }
            }

            return checkBaseInfoList;

        }

        /// <summary>
        /// 得到当前最近的审核结果
        /// </summary>
        /// <returns></returns>
        public Guid GetLatestCheckId(int userId)
        {
            // Returns the GUID of the newest check that belongs to this user or has no user. The
            // ORDER BY sits in the subquery, so ROWNUM = 1 or LIMIT 1 picks the newest row. When
            // no such check exists, an ApplicationException is thrown instead of returning a
            // value.
            StringBuilder sqlString = new StringBuilder("select CHECK_GUID from (select CHECK_GUID from sys_check where (CHECK_USERID = ");
            sqlString.Append(userId).AppendLine(" or CHECK_USERID is null or CHECK_USERID = '' ) order by check_time desc) a ");
            // 查一条审核记录
            switch (this._Dao.DatabaseType)
            {
                case DatabaseType.Oracle :
                    sqlString.Append("where rownum=1");
                    break;
                case DatabaseType.MySql :
                    sqlString.Append("LIMIT 1");
                    break;
                default :
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", this._Dao.DatabaseType));
            }
            IDataReader dataReader = null;
            using (dataReader = this.ExcuteReader(sqlString.ToString()))
            {
                if (dataReader.Read())
                {
                    return new Guid(dataReader[FieldCheckGuid].ToString());
                }
                else
                {
                    throw new ApplicationException("没有获取最近的checkId");
                }
            }
        }


        #region  使用批量更新命令，把审核基本信息描出 暂时未使用
        /// <summary>
        /// 查询审核基本信息
        /// </summary>
        /// <returns></returns>
        public IList<ICheckBaseInfo> QueryCheckInfoByTime()
        {
            return null;

        }

        /// <summary>
        /// 查询审核基本信息
        /// </summary>
        /// <returns></returns>
        public IList<ICheckBaseInfo> QueryCheckInfo()
        {
            return null;
        }
        #endregion

        /// <summary>
        /// 写入审核记录
        /// </summary>
        /// <param name="checkBaseInfo">记录存储
        /// <returns>操作的结果</returns>
        public void WriteCheckBaseInfo(ICheckBaseInfo checkBaseInfo)
        {
            // Null input is ignored. Every value, numbers included, is written as a quoted
            // literal, and the text fields pass through SqlText.
            if (checkBaseInfo == null)
            {
                return;
            }

            StringBuilder sqlString = new StringBuilder("insert into sys_check(");
            sqlString.Append(FieldCheckGuid).Append(",");
            sqlString.Append(FieldCheckTime).Append(",");
            sqlString.Append(FieldCheckTaskId).Append(",");
            sqlString.Append(FieldCheckDesc).Append(",");
            sqlString.Append(FieldFmlSchemeId).Append(",");
            sqlString.Append(FieldFmlSchemeTitle).Append(",");
            sqlString.Append(FieldENTITY_STATIC).Append(",");
            sqlString.Append(FieldFORM_STATIC).Append(",");
            sqlString.Append(FieldCHECK_PERIOD).Append(",");
            sqlString.Append(FieldCheck_fmlType).Append(",");
            sqlString.Append(FieldCheck_UserId).Append(",");
            sqlString.Append(FieldCheckDataAreaCode).Append(",");
            sqlString.Append(FieldFmlSchemeIds).Append(",");
            sqlString.Append(FieldFmlVersion).Append(") ");
            // CHECK_GUID is stored in N format, matching the lookups elsewhere in this class.
            sqlString.Append("values('").Append(checkBaseInfo.CheckGuid.ToString("N")).Append("',");
            switch (_Dao.DatabaseType)
            {
                case DatabaseType.Oracle:
                    // CheckTime is appended using its default ToString, and the database then
                    // parses it with the given pattern. The process culture therefore has to
                    // format dates as year-month-day hour:minute:second for the insert to succeed.
                    sqlString.Append("to_date('").Append(checkBaseInfo.CheckTime).Append("','yyyy-mm-dd hh24:mi:ss'),'");
                    break;
                case DatabaseType.MySql:
                    sqlString.Append("Str_to_date('").Append(checkBaseInfo.CheckTime).Append("','%Y-%m-%d %H:%i:%s'),'");
                    break;
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", this._Dao.DatabaseType));
            }
            sqlString.Append(checkBaseInfo.TaskId).Append("','");
            sqlString.Append(SqlText(checkBaseInfo.CheckDesc)).Append("','");
            sqlString.Append(checkBaseInfo.FormulaSchemeId).Append("','");
            sqlString.Append(SqlText(checkBaseInfo.FormulaSchemeTitle)).Append("','");
            sqlString.Append(checkBaseInfo.EntityStaticCount).Append("','");
            sqlString.Append(checkBaseInfo.FormStaticCount).Append("','");
            sqlString.Append(SqlText(checkBaseInfo.CheckPeriod)).Append("','");
            sqlString.Append(SqlText(checkBaseInfo.fmlType)).Append("','");
            sqlString.Append(checkBaseInfo.UserId).Append("','");
            sqlString.Append(SqlText(checkBaseInfo.DataAreaCode)).Append("','");
            sqlString.Append(checkBaseInfo.FormulaSchemeIds).Append("','");
            sqlString.Append(SqlText(checkBaseInfo.FormulaSchemeVersion)).Append("')");

            // Exactly one inserted row is expected; any other count throws ApplicationException.
            int count =_Dao.ExecuteNonQuery(sqlString.ToString());
            if (count != 1)
            {
                throw new ApplicationException("插入审核基本信息出错");
            }
        }

        /// <summary>
        /// Insert statements in this class are written with Oracle-style :name placeholders. For
        /// Oracle they pass through unchanged. For MySQL every colon becomes a question mark, so
        /// values(:checkId,:fmlId) becomes values(?checkId,?fmlId). Because every colon is
        /// replaced, the SQL given here may contain colons only in placeholders.
        /// </summary>
        private string GetInsertSqlFromOracleSql(string oracleSql)
        {
            switch (_Dao.DatabaseType)
            {
                case DatabaseType.Oracle:
                    return oracleSql;
                case DatabaseType.MySql:
                    if (string.IsNullOrEmpty(oracleSql))
                    {
                        throw new ArgumentNullException("oracleSql");
                    }
                    return oracleSql.Replace(":", "?");
       			default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", this._Dao.DatabaseType));
            }
        }

        /// <summary>
        /// 写入审核公式信息
        /// </summary>
        /// <param name="checkFormulaInfos">审核公式信息</param>
        public void WriteCheckFormulaInfo(IList<ICheckFormulaInfo> checkFormulaInfos)
        {
            // Null or empty input writes nothing.
            if (checkFormulaInfos ==null|| checkFormulaInfos.Count <= 0)
            {
                return;
            }
            string checkIdParameterName = "checkId";
            string procedureIdParameterName = "fmlId";
            string planIdParameterName = "fmlFormId";
            string planTitleParameterName = "fmlFormTitle";
            string fmlKindParameterName = "fmlFormulaKind";
            string fmlInlPrtParameterName = "fmlFormulaReport";
            StringBuilder sqlString = new StringBuilder("Insert into ");
            sqlString.Append(TableSysCheckFormula).Append("(");
            sqlString.Append(FieldCheckId).Append(",");
            sqlString.Append(FieldFmlId).Append(",");
            sqlString.Append(FieldFmlFormId).Append(",");
            sqlString.Append(FieldFmlFormTitle).Append(",");
            sqlString.Append(FieldFmlKind).Append(",").Append(FieldInfluReprot).Append(") ");
            // The placeholders follow the column list one for one. The parameter names declared
            // above must match the BulkValuesParameter names given below.
            sqlString.Append("values(:").Append(checkIdParameterName);
            sqlString.Append(",:").Append(procedureIdParameterName);
            sqlString.Append(",:").Append(planIdParameterName);
            sqlString.Append(",:").Append(planTitleParameterName);
            sqlString.Append(",:").Append(fmlKindParameterName).Append(",:").Append(fmlInlPrtParameterName).Append(")");

            // The bulk insert works column by column: there is one array per column, and index i
            // of every array together forms row i. Example: two formulas give arrays of length 2
            // and two inserted rows.
            int checkFormulaInfoCount = checkFormulaInfos.Count;
            string[] checkIdParameterValue = new string[checkFormulaInfoCount];
            int[] procedureIdParameterValue = new int[checkFormulaInfoCount];
            int[] planIdParameterValue = new int[checkFormulaInfoCount];
            string[] planTitleParameterValue = new string[checkFormulaInfoCount];
            int[] fmlKindParameterValue = new int[checkFormulaInfoCount];
            int[] fmlInfluReportParameterValue = new int[checkFormulaInfoCount];


            int i = 0;
            foreach (ICheckFormulaInfo checkFormulaInfo in checkFormulaInfos)
            {
                checkIdParameterValue[i] =checkFormulaInfo.CheckId.ToString("N");
                procedureIdParameterValue[i] = checkFormulaInfo.FormulaId;
                planIdParameterValue[i] = checkFormulaInfo.FmlFormId;
                planTitleParameterValue[i] = checkFormulaInfo.FmlFormTitle;
                fmlKindParameterValue[i] = (int)checkFormulaInfo.fmlKind;
                // The bool is sent as Int32 1 or 0, which ReadCheckFormulaInfo reads back with
                // Convert.ToBoolean.
                fmlInfluReportParameterValue[i] = checkFormulaInfo.IsInfluenceReport ? 1 : 0;
                i++;
            }
            BulkValuesParameter[] bulkValuesParameters = new BulkValuesParameter[6];
            bulkValuesParameters[0] = new BulkValuesParameter(checkIdParameterName, System.Data.DbType.String, checkIdParameterValue);
            bulkValuesParameters[1] = new BulkValuesParameter(procedureIdParameterName, System.Data.DbType.Int32, procedureIdParameterValue);
            bulkValuesParameters[2] = new BulkValuesParameter(planIdParameterName, System.Data.DbType.Int32, planIdParameterValue);
            bulkValuesParameters[3] = new BulkValuesParameter(planTitleParameterName, System.Data.DbType.String, planTitleParameterValue);
            bulkValuesParameters[4] = new BulkValuesParameter(fmlKindParameterName, System.Data.DbType.Int32, fmlKindParameterValue);
            bulkValuesParameters[5] = new BulkValuesParameter(fmlInlPrtParameterName, System.Data.DbType.Int32, fmlInfluReportParameterValue);
            // The whole list goes to the database in one bulk call, after the SQL is converted to
            // the current dialect.
            IBulkOps bulkOps = _Dao.ForBulkOps();
            bulkOps.ExecuteNonQuery(GetInsertSqlFromOracleSql(sqlString.ToString()), bulkValuesParameters);
        }

        /// <summary>
        /// Walks the entity tree depth first and numbers only the entities found in
        /// checkEntityInfos, in the order they are visited. Entities outside the check still have
        /// their children visited, so a checked grandchild under an unchecked child is numbered.
        /// Example: root A (checked) with unchecked child B, whose child C is checked, then root D
        /// (checked), gives A=1, C=2, D=3. sequence is passed by ref so the count carries across
        /// branches and levels.
        /// </summary>
        private void TraverseEntityTree(IEntityTable entityTable, IList<IDataRow> entityTables, Dictionary<string, ICheckEntityInfo> checkEntityInfos, Dictionary<string, int> sequenceEntityInfos, ref int sequence)
        {
            // The walk returns for a null child list, or when the table as a whole has no rows.
            if (entityTables==null||entityTable.Count == 0)
            {
                return;
            }
            foreach (IDataRow childRow in entityTables)
            {
                if (checkEntityInfos.ContainsKey(childRow.EntityKey.ToString()))
                {
                    // Dictionary.Add throws if the same entity key is visited twice.
                    sequenceEntityInfos.Add(childRow.EntityKey.ToString(), sequence++);
                }
                
                TraverseEntityTree(entityTable, entityTable.GetChildRows(childRow.EntityKey.ToString()), checkEntityInfos, sequenceEntityInfos, ref sequence);
            }
        }

        /// <summary>
        /// Builds the map from entity key to tree position that becomes ENTITY_ORDER.
        /// entityKeySet.Add throws ArgumentException if checkEntityInfos holds the same entity key
        /// twice.
        /// </summary>
        private Dictionary<string, int> SequenceEntity(IContext context, int taskId, string period, string dataArea, IList<ICheckEntityInfo> checkEntityInfos)
        {
            Dictionary<string, ICheckEntityInfo> entityKeySet = new Dictionary<string, ICheckEntityInfo>();
            Dictionary<string, int> entitysSequence = new Dictionary<string, int>();
            foreach (var checkInfo in checkEntityInfos)
            {
                entityKeySet.Add(checkInfo.EntityKey, checkInfo);
            }
            IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
            // Authority filtering is off and all rows are loaded, so the numbering follows the
            // full entity tree for the period, whatever the current user's rights.
            entityQuery.FilterRowByAuthority = false;
            entityQuery.AuthorityOperations = DataAccess.Authority.EntityOperations.None;
            entityQuery.MasterKeys = new NameValueSet();
            // The period is passed as a master key under the name written here.
            entityQuery.MasterKeys["时期"] = period;
            entityQuery.LoadMode = EntityLoadMode.AllRows;
            EntityViewDefine entityDefine = GetEntityViewDefine(taskId, context);
            entityQuery.EntityView = entityDefine;

            using (var entityTable = entityQuery.ExecuteReader(context))
            {
                // The full tree is built first so the walk below can start from GetRootRows and
                // descend through GetChildRows. Numbering starts at 1.
                entityTable.BuildFullTree();
                int sequence =1;
                TraverseEntityTree(entityTable, entityTable.GetRootRows(), entityKeySet, entitysSequence ,ref sequence);
                return entitysSequence;
            }
        }

        /// <summary>
        /// 写入审核实体信息
        /// </summary>
        /// <param name="checkEntityInfos">审核实体信息</param>
        public void WriteCheckEntityInfo(IContext context, int taskId,string period,string dataArea, IList<ICheckEntityInfo> checkEntityInfos)
        {
            // Null or empty input writes nothing and also skips the entity tree query.
            if (checkEntityInfos == null || checkEntityInfos.Count <= 0)
            {
                return;
            }

            // Positions are computed before the insert, from the task's entity view and the
            // period, so each row can carry its tree position.
            Dictionary<string,int> entitysSequence = SequenceEntity(context,taskId,period,dataArea,checkEntityInfos);

            string checkIdParameterName = "checkId";
            string entityKeyParameterName = "entityKey";
            string entityTitleParameterName = "entityTitle";
            string dataVersionParameterName = "dataVersion";
            string errorCountParameterName = "errorCount";
            string warningCountParameterName = "warningCount";
            string promptCountParameterName = "promptCount";
            string entityOrderParameterName = "entityOrder";

            StringBuilder sqlString = new StringBuilder("Insert into ");
            sqlString.Append(TableSysCheckEntity).Append("(");
            sqlString.Append(FieldCheckId).Append(",");
            sqlString.Append(FieldEntityKey).Append(",");
            sqlString.Append(FieldEntityTitle).Append(",");
            sqlString.Append(FieldDataVersion).Append(",");
            sqlString.Append(FieldErrorCount).Append(",");
            sqlString.Append(FieldWarnningCount).Append(",");
            sqlString.Append(FieldPromptCount).Append(",");
            sqlString.Append(FieldEntityOrder).Append(") ");
            sqlString.Append("values(:").Append(checkIdParameterName);
            sqlString.Append(",:").Append(entityKeyParameterName);
            sqlString.Append(",:").Append(entityTitleParameterName);
            sqlString.Append(",:").Append(dataVersionParameterName);
            sqlString.Append(",:").Append(errorCountParameterName);
            sqlString.Append(",:").Append(warningCountParameterName);
            sqlString.Append(",:").Append(promptCountParameterName);
            sqlString.Append(",:").Append(entityOrderParameterName).Append(")");

            int checkEntityInfoCount = checkEntityInfos.Count;
            string[] checkIdParameterValue = new string[checkEntityInfoCount];
            string[] entityKeyParameterValue = new string[checkEntityInfoCount];
            string[] entityTitleParameterValue = new string[checkEntityInfoCount];
            string[] dataVersionParameterValue = new string[checkEntityInfoCount];
            int[] errorCountParameterValue = new int[checkEntityInfoCount];
            int[] warnningCountParameterValue = new int[checkEntityInfoCount];
            int[] promptCountParameterValue = new int[checkEntityInfoCount];
            int[] entityOrderParameterValue = new int[checkEntityInfoCount];

            int i = 0;
            foreach (ICheckEntityInfo checkEntityInfo in checkEntityInfos)
            {
                checkIdParameterValue[i] = checkEntityInfo.CheckId.ToString("N");
                entityKeyParameterValue[i] = checkEntityInfo.EntityKey;
                entityTitleParameterValue[i] = checkEntityInfo.EntityTitle;
                dataVersionParameterValue[i] = checkEntityInfo.DataVersion;
                errorCountParameterValue[i] = checkEntityInfo.ErrorCount;
                warnningCountParameterValue[i] = checkEntityInfo.WarningCount;
                promptCountParameterValue[i] = checkEntityInfo.PromptCount;
                // An entity not found in the tree keeps order 0, the default value of the int
                // array. Example: keys X and Y, where only Y is in the tree at position 4, give
                // orders 0 and 4.
                if (entitysSequence.ContainsKey(checkEntityInfo.EntityKey))
                {
                    entitysSequence.TryGetValue(checkEntityInfo.EntityKey, out entityOrderParameterValue[i]);
                }
                i++;
            }
            BulkValuesParameter[] bulkValuesParameters = new BulkValuesParameter[8];
            bulkValuesParameters[0] = new BulkValuesParameter(checkIdParameterName, System.Data.DbType.String, checkIdParameterValue);
            bulkValuesParameters[1] = new BulkValuesParameter(entityKeyParameterName, System.Data.DbType.String, entityKeyParameterValue);
            bulkValuesParameters[2] = new BulkValuesParameter(entityTitleParameterName, System.Data.DbType.String, entityTitleParameterValue);
            bulkValuesParameters[3] = new BulkValuesParameter(dataVersionParameterName, System.Data.DbType.String, dataVersionParameterValue);
            bulkValuesParameters[4] = new BulkValuesParameter(errorCountParameterName, System.Data.DbType.Int32, errorCountParameterValue);
            bulkValuesParameters[5] = new BulkValuesParameter(warningCountParameterName, System.Data.DbType.Int32, warnningCountParameterValue);
            bulkValuesParameters[6] = new BulkValuesParameter(promptCountParameterName, System.Data.DbType.Int32, promptCountParameterValue);
            bulkValuesParameters[7] = new BulkValuesParameter(entityOrderParameterName, System.Data.DbType.Int32, entityOrderParameterValue);
            IBulkOps bulkOps = _Dao.ForBulkOps();
            bulkOps.ExecuteNonQuery(GetInsertSqlFromOracleSql(sqlString.ToString()), bulkValuesParameters);
        }

        /// <summary>
        /// 写入审核错误信息
        /// </summary>
        /// <param name="checkErrorInfos">审核错误信息</param>
        public void WriteCheckErrorInfo(IList<ICheckErrorInfo> checkErrorInfos)
        {
            // Null or empty input writes nothing.
            if (checkErrorInfos == null ||checkErrorInfos.Count <= 0)
            {
                return;
            }
            string checkIdParameterName ="checkId";
            string checkErrorGuidParameterName = "errorguid";
            string dataKeyInfoParameterName = "dataKeyInfo";
            string fmlIdParameterName ="fmlId";
            string entityKeyParameterName = "entityKey";
            string errorExprParameterName = "errorExpr";
            string errorOrderParameterName = "errorOrder";
            string fmlExplainParameterName = "fmlExplain";
            string wildcardnuminfoParameterName = "wildcardnuminfo";
            string errorDataParameterName = "errorData";
            StringBuilder sqlString = new StringBuilder("Insert into ");
            sqlString.Append(TableSysCheckErrorInfo).Append("(");
            sqlString.Append(FieldCheckId).Append(",");
            sqlString.Append(FieldErrorGuid).Append(",");
            sqlString.Append(FieldEntityKey).Append(",");
            sqlString.Append(FieldDataKeyInfo).Append(",");
            sqlString.Append(FieldFmlId).Append(",");
            sqlString.Append(FieldErrorExpr).Append(",");
            sqlString.Append(FieldErrorOrder).Append(",");
            sqlString.Append(FieldFmlExplain).Append(",");
            sqlString.Append(FieldWildcardNumInfo).Append(",");
            sqlString.Append(FieldErrorData).Append(") ");
            // The placeholder order follows the column list, so the entityKey placeholder is
            // third, matching ENTITY_KEY.
            sqlString.Append("values(:").Append(checkIdParameterName);
            sqlString.Append(",:").Append(checkErrorGuidParameterName);
            sqlString.Append(",:").Append(entityKeyParameterName);
            sqlString.Append(",:").Append(dataKeyInfoParameterName);
            sqlString.Append(",:").Append(fmlIdParameterName);
            sqlString.Append(",:").Append(errorExprParameterName);
            sqlString.Append(",:").Append(errorOrderParameterName);
            sqlString.Append(",:").Append(fmlExplainParameterName);
            sqlString.Append(",:").Append(wildcardnuminfoParameterName);
            sqlString.Append(",:").Append(errorDataParameterName).Append(")");
            int checkErrorInfoCount = checkErrorInfos.Count;
            string[] checkIdParameterValue =new string[checkErrorInfoCount];
            string[] checkErrorGuidParameterValue = new string[checkErrorInfoCount];
            string[] dataKeyInfoParameterValue = new string[checkErrorInfoCount];
            int[] fmlIdParameterValue = new int[checkErrorInfoCount];
            string[] errorExprParameterValue = new string[checkErrorInfoCount];
            int[] errorOrderParameterValue = new int[checkErrorInfoCount];
            string[] errorDataParameterValue = new string[checkErrorInfoCount];
            string[] fmlExplainParameterValue = new string[checkErrorInfoCount];
            string[] wildcardnuminfoParameterValue = new string[checkErrorInfoCount];
            string[] entitykeyParameterValue = new string[checkErrorInfoCount];
            int i = 0;
            // Each error adds one element, at the same index, to each of the ten column arrays.
            foreach (ICheckErrorInfo checkErrorInfo in checkErrorInfos)
            {
                checkIdParameterValue[i] = checkErrorInfo.CheckId.ToString("N");
                checkErrorGuidParameterValue[i] = checkErrorInfo.ErrorId.ToString("N");
                entitykeyParameterValue[i] = checkErrorInfo.EntityKey;
                dataKeyInfoParameterValue[i] = checkErrorInfo.DataKeyInfo;
                fmlIdParameterValue[i] = checkErrorInfo.FormulaId;
                errorExprParameterValue[i] =checkErrorInfo.ErrorExpr;
                errorOrderParameterValue[i] = checkErrorInfo.ErrorOrder;
                fmlExplainParameterValue[i] = checkErrorInfo.FmlExplain;
                wildcardnuminfoParameterValue[i] = checkErrorInfo.WildcardNumInfo;
                errorDataParameterValue[i] = checkErrorInfo.ErrorData;
                i++;
            }
            BulkValuesParameter[] bulkValuesParameters = new BulkValuesParameter[10];
            bulkValuesParameters[0] = new BulkValuesParameter(checkIdParameterName, System.Data.DbType.String, checkIdParameterValue);
            bulkValuesParameters[1] = new BulkValuesParameter(checkErrorGuidParameterName, System.Data.DbType.String, checkErrorGuidParameterValue);
            bulkValuesParameters[2] = new BulkValuesParameter(entityKeyParameterName, System.Data.DbType.String, entitykeyParameterValue);
            bulkValuesParameters[3] = new BulkValuesParameter(dataKeyInfoParameterName, System.Data.DbType.String, dataKeyInfoParameterValue);
            bulkValuesParameters[4] = new BulkValuesParameter(fmlIdParameterName, System.Data.DbType.Int32, fmlIdParameterValue);
            bulkValuesParameters[5] = new BulkValuesParameter(errorExprParameterName, System.Data.DbType.String, errorExprParameterValue);
            bulkValuesParameters[6] = new BulkValuesParameter(errorOrderParameterName, System.Data.DbType.Int32, errorOrderParameterValue);
            bulkValuesParameters[7] = new BulkValuesParameter(fmlExplainParameterName, System.Data.DbType.String, fmlExplainParameterValue);
            bulkValuesParameters[8] = new BulkValuesParameter(wildcardnuminfoParameterName, System.Data.DbType.String, wildcardnuminfoParameterValue);
            bulkValuesParameters[9] = new BulkValuesParameter(errorDataParameterName, System.Data.DbType.String, errorDataParameterValue);
            IBulkOps bulkOps = _Dao.ForBulkOps();

            bulkOps.ExecuteNonQuery(GetInsertSqlFromOracleSql(sqlString.ToString()), bulkValuesParameters);
        }

        /// <summary>
        /// 写入审核解释信息
        /// </summary>
        /// <param name="checkErrorExplains">审核解释信息</param>
        public void WriteCheckExplain(IList<ICheckErrorExplain> checkErrorExplains)
        {
            // Null or empty input writes nothing.
            if (checkErrorExplains ==null||checkErrorExplains.Count <= 0)
            {
                return;
            }
            string dataKeyInfoParameterName = "dataKeyInfo";
            string fmlIdParameterName = "fmlId";
            string errorDescParameterName = "errorDesc";
            string entityKeyParameterName = "entityKeys";
            string wildcardnuminfoParameterName = "wildcardnuminfos";
            string userCodeParameterName = "ucode";
            string addTimeParameterName = "addtime";
            StringBuilder sqlString = new StringBuilder("Insert into ");
            sqlString.Append(TableSysCheckErrorExplain).Append("(");
            sqlString.Append(FieldDataKeyInfo).Append(",");
            sqlString.Append(FieldFmlId).Append(",");
            sqlString.Append(FieldEntityKey).Append(",");
            sqlString.Append(FieldWildcardNumInfo).Append(",");
            sqlString.Append(FieldUserCode).Append(",");
            sqlString.Append(FieldAddTime).Append(",");
            sqlString.Append(FieldErrorDesc).Append(") ");
            sqlString.Append("values(:").Append(dataKeyInfoParameterName);
            sqlString.Append(",:").Append(fmlIdParameterName);
            sqlString.Append(",:").Append(entityKeyParameterName);
            sqlString.Append(",:").Append(wildcardnuminfoParameterName);
            sqlString.Append(",:").Append(userCodeParameterName);
            sqlString.Append(",:").Append(addTimeParameterName);
            sqlString.Append(",:").Append(errorDescParameterName).Append(")");
            int checkErrorExplainCount = checkErrorExplains.Count;
            string[] dataKeyInfoParameterValue = new string[checkErrorExplainCount];
            int[] fmlIdParameterValue = new int[checkErrorExplainCount];
            string[] errorDescParameterValue = new string[checkErrorExplainCount];
            string[] entityKeyParameterValue = new string[checkErrorExplainCount];
            string[] wildcardnuminfoParameterValue = new string[checkErrorExplainCount];
            string[] addTimeParameterValue = new string[checkErrorExplainCount];
            string[] userCodeParameterValue = new string[checkErrorExplainCount];
            int i = 0;
            foreach (ICheckErrorExplain checkErrorExplain in checkErrorExplains)
            {
                dataKeyInfoParameterValue[i] = checkErrorExplain.DataKeyInfo;
                fmlIdParameterValue[i] = checkErrorExplain.FormulaId;
                errorDescParameterValue[i] = checkErrorExplain.ErrorDesc;
                entityKeyParameterValue[i] = checkErrorExplain.EntityKey;
                wildcardnuminfoParameterValue[i] = checkErrorExplain.WildcardNumInfo;
                // AddTime is stored as text in the yyyy-MM-dd HH:mm:ss format that the update and
                // delete methods use to find the row, so these formats must stay identical.
                // Fractions of a second are dropped by this format.
                addTimeParameterValue[i] = checkErrorExplain.AddTime.ToString("yyyy-MM-dd HH:mm:ss");
                userCodeParameterValue[i] = checkErrorExplain.UserCode;
                i++;
            }
            BulkValuesParameter[] bulkValuesParameters = new BulkValuesParameter[7];
            bulkValuesParameters[0] = new BulkValuesParameter(dataKeyInfoParameterName, System.Data.DbType.String, dataKeyInfoParameterValue);
            bulkValuesParameters[1] = new BulkValuesParameter(fmlIdParameterName, System.Data.DbType.Int32, fmlIdParameterValue);
            bulkValuesParameters[2] = new BulkValuesParameter(entityKeyParameterName, System.Data.DbType.String, entityKeyParameterValue);
            bulkValuesParameters[3] = new BulkValuesParameter(wildcardnuminfoParameterName, System.Data.DbType.String, wildcardnuminfoParameterValue);
            bulkValuesParameters[6] = new BulkValuesParameter(errorDescParameterName, System.Data.DbType.String, errorDescParameterValue);
            bulkValuesParameters[5] = new BulkValuesParameter(addTimeParameterName, System.Data.DbType.String, addTimeParameterValue);
            bulkValuesParameters[4] = new BulkValuesParameter(userCodeParameterName, System.Data.DbType.String, userCodeParameterValue);
            IBulkOps bulkOps = _Dao.ForBulkOps();
            bulkOps.ExecuteNonQuery(GetInsertSqlFromOracleSql(sqlString.ToString()), bulkValuesParameters);
        }
        /// <summary>
        /// 修改审核解释信息
        /// </summary>
        /// <param name="checkErrorExplains">审核解释信息</param>
        public void UpdataCheckExplain(ICheckErrorExplain checkErrorExplain)
        {
            
            // Rewrites the description, add time and user code of every explanation that matches
            // the four link values, whichever user wrote it. It throws only when no row matches;
            // updating more than one row is accepted.
            StringBuilder sqlString = new StringBuilder("update sys_check_errorexplain set error_desc='");
            sqlString.Append(SqlText(checkErrorExplain.ErrorDesc)).Append("',ADDTIME='").Append(checkErrorExplain.AddTime.ToString("yyyy-MM-dd HH:mm:ss"));
            sqlString.Append("',UCODE='").Append(SqlText(checkErrorExplain.UserCode)).Append("' where DATAKEYINFO='").Append(SqlText(checkErrorExplain.DataKeyInfo)).Append("' and FML_ID='");
            sqlString.Append(checkErrorExplain.FormulaId).Append("' and ENTITY_KEY='");
            sqlString.Append(SqlText(checkErrorExplain.EntityKey)).Append("'");
            sqlString.Append(" and WILDCARDNUMINFO='").Append(SqlText(checkErrorExplain.WildcardNumInfo)).Append("' ");
            int count = _Dao.ExecuteNonQuery(sqlString.ToString());
            if (count < 1)
            {
                throw new ApplicationException("修改错误解释表出错，影响数据不为1");
            }
        }
        /// <summary>
        /// 修改审核解释信息
        /// </summary>
        /// <param name="checkErrorExplains">审核解释信息</param>
        public void UpdataCheckExplain(ICheckErrorExplain checkErrorExplain,ICheckErrorExplain checkOldErrorExplain)
        {
            // Without the old explanation, falls back to the four-value update above.
            if (checkOldErrorExplain == null)
            {
                UpdataCheckExplain(checkErrorExplain);
                return;
            }
            StringBuilder sqlString = new StringBuilder("update sys_check_errorexplain set error_desc='");
            sqlString.Append(SqlText(checkErrorExplain.ErrorDesc)).Append("',ADDTIME='").Append(checkErrorExplain.AddTime.ToString("yyyy-MM-dd HH:mm:ss"));
            sqlString.Append("',UCODE='").Append(SqlText(checkErrorExplain.UserCode)).Append("' where DATAKEYINFO='").Append(SqlText(checkErrorExplain.DataKeyInfo)).Append("' and FML_ID='");
            sqlString.Append(checkErrorExplain.FormulaId).Append("' and ENTITY_KEY='");
            sqlString.Append(SqlText(checkErrorExplain.EntityKey)).Append("'");
            // The old user code and the old add time text narrow the match to the one explanation
            // being edited. A row count other than 1 throws.
            sqlString.Append(" and WILDCARDNUMINFO='").Append(SqlText(checkErrorExplain.WildcardNumInfo)).Append("' and UCODE='").Append(SqlText(checkOldErrorExplain.UserCode)).Append("' and ADDTIME='");
            sqlString.Append(checkOldErrorExplain.AddTime.ToString("yyyy-MM-dd HH:mm:ss")).Append("' ");

            int count = _Dao.ExecuteNonQuery(sqlString.ToString());
            if (count != 1)
            {
                throw new ApplicationException("修改错误解释表出错，影响数据不为1");
            }
        }


        /// <summary>
        /// 删除审核解释信息
        /// </summary>
        /// <param name="checkErrorExplains">审核解释信息</param>
        public void DeleteCheckExplain(ICheckErrorExplain checkErrorExplain)
        {
            // Removes one explanation, identified by the four link values plus its user code and
            // its add time text. The row count must be exactly 1.
            StringBuilder sqlString = new StringBuilder("delete from sys_check_errorexplain where datakeyinfo='");
            sqlString.Append(SqlText(checkErrorExplain.DataKeyInfo)).Append("' and entity_key='").Append(SqlText(checkErrorExplain.EntityKey)).Append("' and FML_ID='");
            sqlString.Append(checkErrorExplain.FormulaId).Append("' and ").Append(" WILDCARDNUMINFO='").Append(SqlText(checkErrorExplain.WildcardNumInfo)).Append("' and UCODE='");
            sqlString.Append(SqlText(checkErrorExplain.UserCode)).Append("' and ADDTIME='").Append(checkErrorExplain.AddTime.ToString("yyyy-MM-dd HH:mm:ss")).Append("' ");
            int count = _Dao.ExecuteNonQuery(sqlString.ToString());
            if (count != 1)
            {
                throw new ApplicationException("修改错误解释表出错，影响数据不为1");
            }
        }

        /// <summary>
        /// 删除审核解释信息
        /// </summary>
        /// <param name="checkErrorExplains">审核解释信息</param>
        public void DeleteCheckExplainOld(ICheckErrorExplain checkErrorExplain)
        {
            
            // Removes every explanation that matches the four link values, whoever wrote it. It
            // throws only when nothing was removed.
            StringBuilder sqlString = new StringBuilder("delete from sys_check_errorexplain where datakeyinfo='");
            sqlString.Append(SqlText(checkErrorExplain.DataKeyInfo)).Append("' and entity_key='").Append(SqlText(checkErrorExplain.EntityKey)).Append("' and FML_ID='");
            sqlString.Append(checkErrorExplain.FormulaId).Append("' and ").Append(" WILDCARDNUMINFO='").Append(SqlText(checkErrorExplain.WildcardNumInfo));
            sqlString.Append("'");
            int count = _Dao.ExecuteNonQuery(sqlString.ToString());
            if (count <1)
            {
                throw new ApplicationException("修改错误解释表出错，影响数据不为1");
            }
        }

        /// <summary>
        /// Each call returns a new random GUID; the database is not consulted.
        /// </summary>
        public Guid GetCheckId()
        {
            return Guid.NewGuid();
        }

        /// <summary>
        /// Returns a fresh random GUID on each call, in the same way as GetCheckId.
        /// </summary>
        public Guid GetErrorId()
        {
            return Guid.NewGuid();
        }

        /// <summary>
        /// 根据错误ID查询错误解释所需的参数
        /// </summary>
        public string[] GetErrorExplainParam(Guid errorId, string userCode)
        {
            // Finds the error row and its formula row within the same check. It then left-joins
            // any explanations on the four link values and keeps only the newest by ADDTIME. The
            // left join keeps the error even when it has no explanation; the explanation columns
            // then come back NULL.
            StringBuilder sqlString = new StringBuilder("select e.* from (");
            sqlString.Append("SELECT  C.ENTITY_KEY ENTITY_KEY,C.FML_FORMID FML_FORMID,C.FML_FORMTITLE FML_FORMTITLE,  ");
            sqlString.Append("D.ERROR_DESC ERROR_DESC ,C.ERROR_EXPR ERROR_EXPR,C.DATAKEYINFO DATAKEYINFO, ");
            sqlString.Append("C.FML_ID FML_ID ,C.WILDCARDNUMINFO WILDCARDNUMINFO ,D.UCODE,D.ADDTIME ");
            sqlString.Append("FROM ( ");
            sqlString.Append("SELECT ENTITY_KEY,B.FML_FORMID FML_FORMID,B.FML_FORMTITLE FML_FORMTITLE,  ");
            sqlString.Append("ERROR_EXPR,DATAKEYINFO,A.FML_ID FML_ID ,A.WILDCARDNUMINFO WILDCARDNUMINFO ");
            sqlString.Append("FROM SYS_CHECK_ERRORINFO A,SYS_CHECK_FORMULA B  ");
            sqlString.Append("WHERE A.FML_ID = B.FML_ID AND A.CHECK_ID = B.CHECK_ID AND A.ERROR_GUID = '").Append(errorId.ToString("N")).Append("') C LEFT JOIN SYS_CHECK_ERROREXPLAIN D ");
            sqlString.Append("ON D.FML_ID = C.FML_ID AND D.DATAKEYINFO = C.DATAKEYINFO AND D.ENTITY_KEY = C.ENTITY_KEY ");
            sqlString.Append(" AND D.WILDCARDNUMINFO = C.WILDCARDNUMINFO order by D.ADDTIME DESC) e ");
            switch (this._Dao.DatabaseType)
            {
                case DatabaseType.Oracle:
                    sqlString.Append("where rownum<=1  ");
                    break;
                case DatabaseType.MySql:
                    sqlString.Append("LIMIT 1");
                    break;
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", this._Dao.DatabaseType));
            }

            // The ten slots follow the SELECT's column order: entity key, form id, form title,
            // error description, error expression, data key info, formula id, wildcard info, user
            // code and add time. If no row is found, every slot stays null. NULL columns become
            // empty strings.
            string[] explainParams = new string[10];
            using (IDataReader dataReader = this.ExcuteReader(sqlString.ToString()))
            {
                if (dataReader.Read())
                {
                    for (int i = 0; i < 10; i++)
                    {
                        if (dataReader[i] == null || dataReader[i] is DBNull)
                        {
                            explainParams[i] = "";
                        }
                        else
                        {
                            explainParams[i] = dataReader[i].ToString();
                        }
                    }
                }
            }
            return explainParams;
        }

        /// <summary>
        /// 根据错误ID查询审核基本信息
        /// </summary>
        public ICheckBaseInfo GetCheckBaseInfoByErrorId(Guid errorId)
        {
            // Finds the check that owns an error through a subquery on ERROR_GUID. The header is
            // then mapped with the same rules as ReadCheckBaseInfo; the result is null when
            // nothing matches.
            StringBuilder sqlString = new StringBuilder("select * from sys_check t where t.CHECK_GUID = ( select t1.CHECK_ID from sys_check_errorinfo t1 where t1.ERROR_GUID = '");
            sqlString.Append(errorId.ToString("N")).Append("' )");

            ICheckBaseInfo baseInfo = null;
            using (IDataReader dataReader = this.ExcuteReader(sqlString.ToString()))
            {
                if (dataReader.Read())
                {
                    int taskId = Convert.ToInt32(dataReader[FieldCheckTaskId]);
                    DateTime checkTime = DateTime.Parse(dataReader[FieldCheckTime].ToString());
                    string checkDesc = dataReader[FieldCheckDesc].ToString();
                    int formulaSchemeId = Convert.ToInt32(dataReader[FieldFmlSchemeId]);
                    string formulaSchemeTitle = dataReader[FieldFmlSchemeTitle].ToString();
                    string formulaSchemeVersion = dataReader[FieldFmlVersion].ToString();
                    string fmlType = dataReader[FieldCheck_fmlType].ToString();
                    string entityStaticCount = dataReader[FieldENTITY_STATIC].ToString();
                    string checkPeriod = dataReader[FieldCHECK_PERIOD].ToString();
                    string formStaticCount = dataReader[FieldFORM_STATIC].ToString();
                    // The check GUID comes from the row here, since the caller supplies only the
                    // error id.
                    Guid checkGuid = new Guid(dataReader[FieldCheckGuid].ToString());
                    int userId = Convert.ToInt32((dataReader[FieldCheck_UserId] is System.DBNull ? ((object)0) : dataReader[FieldCheck_UserId]));
                    string dataAreaCode = dataReader[FieldCheckDataAreaCode].ToString();
                    string formSchemeIds = dataReader[FieldFmlSchemeIds] is DBNull ? formulaSchemeId.ToString() : (formulaSchemeId != 0 ? dataReader[FieldFmlSchemeIds].ToString() : formulaSchemeId.ToString());
                    baseInfo = new CheckBaseInfoImpl(checkGuid, checkTime, taskId, checkDesc,
                        formulaSchemeId, formulaSchemeTitle, formulaSchemeVersion, userId, dataAreaCode, formSchemeIds)
                    {
                        FormStaticCount = formStaticCount,
                        EntityStaticCount = entityStaticCount,
                        CheckPeriod = checkPeriod,
                        fmlType = fmlType
                    };
                }
            }
            return baseInfo;
        }

        /// <summary>
        /// Reads the condition's total error count. A missing row or a NULL NCOUNT gives 0.
        /// </summary>
        public int GetEntityErrorInfoCount(EntityErrorDetailQueryCondition entityQueryCondition)
        {
            int totalCount = 0;
            using (IDataReader dataReader = this.ExcuteReader(entityQueryCondition.GetQueryTotalErrorCountSql()))
            {
                if (dataReader.Read())
                {
                    totalCount = dataReader["NCOUNT"] is DBNull ? 0 : Convert.ToInt32(dataReader["NCOUNT"]);
                }
            }
            return totalCount;
        }

        /// <summary>
        /// Returns the formula's code from the runtime definitions. When no definition is found it
        /// returns the id as text, so an unknown id 42 gives "42".
        /// </summary>
        private string GetFormulaCode(int fmlId)
        {
            FormulaDefine formulaDefine = formulaControllers.QueryFormulaDefine(fmlId);
            if (formulaDefine != null)
            {
                return formulaDefine.Code;
            }
            return fmlId.ToString();
        }

        /// <summary>
        /// Each result row becomes an entity, form and formula error triple, which is passed to
        /// AddEntityErrorInfo of a new manager. The SQL and its columns come from the condition.
        /// GetFormulaCode queries the formula controller once for each row.
        /// </summary>
        public IEntityErrorManager GetEntityErrorInfo(EntityErrorDetailQueryCondition entityQueryCondition)
        {
            IEntityErrorManager errorManager = new EntityErrorManagerImpl();
            using (IDataReader dataReader = this.ExcuteReader(entityQueryCondition.GetAllEntityInfoSql()))
            {
                while (dataReader.Read())
                {
                    string entityKey = dataReader[FieldEntityKey].ToString();
                    string entityTitle = dataReader[FieldEntityTitle].ToString();
                    int formId = Convert.ToInt32(dataReader[FieldFmlFormId]);
                    string formTitle = dataReader[FieldFmlFormTitle].ToString();
                    int fmlKind = Convert.ToInt32(dataReader[FieldFmlKind]);
                    string errorExpr = dataReader[FieldErrorExpr].ToString();
                    string errorData = dataReader[FieldErrorData].ToString();
                    string fmlExplain = dataReader[FieldFmlExplain].ToString();
                    string dataKeyInfo = dataReader[FieldDataKeyInfo].ToString();
                    int fmlId = Convert.ToInt32(dataReader[FieldFmlId]);
                    Guid errorGuid = new Guid(dataReader[FieldErrorGuid].ToString());
                    string wildcardNumInfo = dataReader[FieldWildcardNumInfo].ToString();
                    string formulaCode = GetFormulaCode(fmlId);
                    IFormErrorInfo formErrorInfo = new FormErrorInfoImpl(formId, formTitle);
                    IFormulaErrorInfo formulaErrorInfo = new FormulaErrorInfoImpl(errorGuid, fmlId, fmlKind, errorData, errorExpr, fmlExplain, dataKeyInfo, wildcardNumInfo, formulaCode);
                    IEntityErrorInfo entityErrorInfo = new EntityErrorInfoImpl(entityQueryCondition.CheckId, entityKey, entityTitle);
                    errorManager.AddEntityErrorInfo(entityErrorInfo, formErrorInfo, formulaErrorInfo);
                }
            }
            return errorManager;
        }

        /// <summary>
        /// The condition builds the SQL and is given the Dao. NCOUNT of the first row is returned,
        /// or 0 when there is no row.
        /// </summary>
        public int GetFormErrorInfoCount(FormErrorDetailQueryCondition condition)
        {
            int totalCount = 0;
            using (IDataReader dataReader = this.ExcuteReader(condition.GetFormErrorInfoCountSql(_Dao)))
            {
                if (dataReader.Read())
                {
                    totalCount = Convert.ToInt32(dataReader["NCOUNT"]);
                }
            }
            return totalCount;
        }

        /// <summary>
        /// Maps each row to a triple in the same way as GetEntityErrorInfo, using SQL from the form
        /// condition.
        /// </summary>
        public IEntityErrorManager GetFormErrorInfo(FormErrorDetailQueryCondition condition)
        {
            IEntityErrorManager errorManager = new EntityErrorManagerImpl();
            using (IDataReader dataReader = this.ExcuteReader(condition.GetFormErrorInfoSql(_Dao)))
            {
                while (dataReader.Read())
                {
                    string entityTitle = dataReader[FieldEntityTitle].ToString();
                    int formId = Convert.ToInt32(dataReader[FieldFmlFormId]);
                    string formTitle = dataReader[FieldFmlFormTitle].ToString();
                    int fmlKind = Convert.ToInt32(dataReader[FieldFmlKind]);
                    string errorExpr = dataReader[FieldErrorExpr].ToString();
                    string errorData = dataReader[FieldErrorData].ToString();
                    Guid errorGuid = new Guid(dataReader[FieldErrorGuid].ToString());
                    string entityKey = dataReader[FieldEntityKey].ToString();
                    int fmlId = Convert.ToInt32(dataReader[FieldFmlId]);
                    string fmlExplain = dataReader[FieldFmlExplain].ToString();
                    string dataKeyInfo = dataReader[FieldDataKeyInfo].ToString();
                    string wildcardNumInfo = dataReader[FieldWildcardNumInfo].ToString();
                    IFormErrorInfo formErrorInfo = new FormErrorInfoImpl(formId, formTitle);
                    string formulaCode = GetFormulaCode(fmlId);
                    IFormulaErrorInfo formulaErrorInfo = new FormulaErrorInfoImpl(errorGuid, fmlId, fmlKind, errorData, errorExpr, fmlExplain, dataKeyInfo, wildcardNumInfo, formulaCode);
                    IEntityErrorInfo entityErrorInfo = new EntityErrorInfoImpl(condition.CheckId, entityKey, entityTitle);
                    errorManager.AddEntityErrorInfo(entityErrorInfo, formErrorInfo, formulaErrorInfo);
                }
            }
            return errorManager;
        }

        /// <summary>
        /// 查询实体最近一次审核出错的公式
        /// </summary>
        public List<FormulaDefine> GetVerifyErrorFormula(IContext context, int taskId, string period, string dataArea, string entityKey, int fmlSchemeId, out List<int> canntFindFormulaIds)
        {
            // An empty dataArea selects checks without an area. This is an IS NULL test on Oracle,
            // which stores an empty string literal as NULL, and an equality with an empty literal
            // on MySQL.
            string areaCondition;
            if (string.IsNullOrEmpty(dataArea))
            {
                switch (this._Dao.DatabaseType)
                {
                    case DatabaseType.Oracle:
                        areaCondition = "check_dataareacode is null ";
                        break;
                    case DatabaseType.MySql:
                        areaCondition = "check_dataareacode = '' ";
                        break;
                    default:
                        throw new DatabaseException(string.Format("不支持的数据库类型{0}", this._Dao.DatabaseType));
                }
            }
            else
            {
                areaCondition = string.Format("check_dataareacode = '{0}'", SqlText(dataArea));
            }
            // The user id comes from the ROL context, so only the current user's checks are
            // searched.
            ROLContext rolContext = Context.GetRolContext(context);
            StringBuilder sqlString = new StringBuilder(128);
            sqlString.Append("select fm.fml_id,fm.fml_formid from sys_check_formula fm,(");
            sqlString.Append("select distinct aaa.fml_id as fml_id,aaa.check_id as check_id from sys_check_errorinfo aaa where   ");
            sqlString.Append(" aaa.entity_key = '").Append(SqlText(entityKey));
            // The subqueries pick this user's checks for the task, scheme and area, newest first.
            // Oracle numbers the sorted rows as rnum and keeps rnum = 1; MySQL keeps LIMIT 1. The
            // errors of that single newest check for the entity give distinct formula ids, which
            // are joined to sys_check_formula for their form ids.
            sqlString.Append("' and aaa.check_id =( select check_guid from (select aa.*");
            if (DatabaseType.Oracle == this._Dao.DatabaseType)
            {
                sqlString.Append(", rownum as rnum");
            }
            sqlString.Append(" from ( select a.check_guid from sys_check a where a.check_taskid = '").Append(taskId);
            sqlString.Append("' and a.check_userid='").Append(rolContext.UserID);
            sqlString.Append("' and a.fml_schemeId=").Append(fmlSchemeId);
            sqlString.Append(" and a.").Append(areaCondition);
            // The period filter is a substring match on CHECK_PERIOD, so any check whose period
            // text contains the given period qualifies.
            sqlString.Append(" and a.check_period like '%").Append(SqlText(period)).Append("%' order by a.check_time desc  ) aa) bb ");
            switch (this._Dao.DatabaseType)
            {
                case DatabaseType.Oracle:
                    sqlString.Append("where rnum = 1");
                    break;
                case DatabaseType.MySql:
                    sqlString.Append("LIMIT 1");
                    break;
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", this._Dao.DatabaseType));
            }
            sqlString.Append(") )  tt where fm.fml_id = tt.fml_id and fm.check_id = tt.check_id");

            List<FormulaDefine> formulaDefines = new List<FormulaDefine>();
            IFormulaDefinitionsController formulaController = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            canntFindFormulaIds = new List<int>(0);
            // Each formula id is looked up first in the runtime formula definitions and then as a
            // system formula. Ids found in neither place are returned through canntFindFormulaIds
            // instead of the result list.
            using (IDataReader dataReader = this.ExcuteReader(sqlString.ToString()))
            {
                while (dataReader.Read())
                {
                    int fmlId = Convert.ToInt32(dataReader[0]);
                    FormulaDefine formulaDefine = formulaController.QueryFormulaDefine(fmlId);
                    if (formulaDefine != null)
                    {
                        formulaDefines.Add(formulaDefine);
                    }
                    else
                    {
                        formulaDefine = simpleAccess.QuerySystemFormula(fmlId);
                        if (formulaDefine == null)
                        {
                            canntFindFormulaIds.Add(fmlId);
                        }
                        else
                        {
                            formulaDefines.Add(formulaDefine);
                        }
                    }
                }
            }
            return formulaDefines;
        }

        /// <summary>
        /// 查询多个实体最近一次审核出错的公式
        /// </summary>
        public IDictionary<string, List<FormulaDefine>> GetVerifyErrorFormula(IContext context, int taskId, string period, string dataArea, List<string> entityKeys, int fmlSchemeId, out List<int> canntFindFormulaIds)
        {
            // Uses the same newest-check search as the single-entity overload, but for a list of
            // entities. GenerateAreaWhereSql splits the entity filter into IN groups of at most
            // 1000 keys.
            string areaCondition;
            if (string.IsNullOrEmpty(dataArea))
            {
                switch (this._Dao.DatabaseType)
                {
                    case DatabaseType.Oracle:
                        areaCondition = "check_dataareacode is null ";
                        break;
                    case DatabaseType.MySql:
                        areaCondition = "check_dataareacode = '' ";
                        break;
                    default:
                        throw new DatabaseException(string.Format("不支持的数据库类型{0}。", this._Dao.DatabaseType));
                }
            }
            else
            {
                areaCondition = string.Format("check_dataareacode = '{0}'", SqlText(dataArea));
            }
            ROLContext rolContext = Context.GetRolContext(context);
            StringBuilder sqlString = new StringBuilder(128);
            sqlString.Append("select cc.check_id, entity_id, fml_id,fml_formid, sys_check_entity.entity_order from ( select fm.fml_id,fm.fml_formid,entity_id,fm.check_id from sys_check_formula fm,(");
            sqlString.Append("select distinct aaa.fml_id as fml_id,aaa.check_id as check_id,aaa.entity_key as entity_id from sys_check_errorinfo aaa where   ");
            sqlString.Append(GenerateAreaWhereSql(entityKeys, "aaa", "entity_key"));
            sqlString.Append(" and aaa.check_id =( select check_guid from (select aa.*");
            if (DatabaseType.Oracle == this._Dao.DatabaseType)
            {
                sqlString.Append(", rownum as rnum");
            }
            sqlString.Append(" from ( select a.check_guid from sys_check a where a.check_taskid = '").Append(taskId);
            sqlString.Append("' and a.check_userid='").Append(rolContext.UserID);
            sqlString.Append("' and a.fml_schemeId=").Append(fmlSchemeId);
            sqlString.Append(" and a.").Append(areaCondition);
            sqlString.Append(" and a.check_period like '%").Append(SqlText(period)).Append("%' order by a.check_time desc  ) aa) bb");
            switch (this._Dao.DatabaseType)
            {
                case DatabaseType.Oracle:
                    sqlString.Append(" where rnum = 1");
                    break;
                case DatabaseType.MySql:
                    sqlString.Append(" LIMIT 1");
                    break;
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", this._Dao.DatabaseType));
            }
            // The left join to sys_check_entity supplies ENTITY_ORDER, and rows are read in
            // ascending entity order. Each entity's list is therefore filled in the tree order
            // recorded when the check was written.
            sqlString.Append(") )  tt where fm.fml_id = tt.fml_id and fm.check_id = tt.check_id) cc left join sys_check_entity on cc.entity_id = sys_check_entity.entity_key and cc.check_id = sys_check_entity.check_id order by sys_check_entity.entity_order asc");

            IFormulaDefinitionsController formulaController = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            canntFindFormulaIds = new List<int>(0);
            // Maps each entity key to the formula definitions that had errors for that entity in
            // its newest check.
            IDictionary<string, List<FormulaDefine>> entityFormulas = new Dictionary<string, List<FormulaDefine>>();
            using (IDataReader dataReader = this.ExcuteReader(sqlString.ToString()))
            {
                while (dataReader.Read())
                {
                    // The as cast yields null for a NULL entity_id, and such rows are skipped.
                    string entityId = dataReader["entity_id"] as string;
                    if (entityId == null)
                    {
                        continue;
                    }
                    if (!entityFormulas.ContainsKey(entityId))
                    {
                        entityFormulas.Add(entityId, new List<FormulaDefine>());
                    }
                    List<FormulaDefine> formulaDefines = entityFormulas[entityId];
                    int fmlId = Convert.ToInt32(dataReader["fml_id"]);
                    FormulaDefine formulaDefine = formulaController.QueryFormulaDefine(fmlId);
                    if (formulaDefine != null)
                    {
                        formulaDefines.Add(formulaDefine);
                    }
                    else
                    {
                        formulaDefine = simpleAccess.QuerySystemFormula(fmlId);
                        if (formulaDefine == null)
                        {
                            canntFindFormulaIds.Add(fmlId);
                        }
                        else
                        {
                            formulaDefines.Add(formulaDefine);
                        }
                    }
                }
            }
            return entityFormulas;
        }

        /// <summary>
        /// Builds a parenthesised OR of IN lists, each holding at most 1000 quoted values. Example:
        /// 2500 keys with alias aaa give (aaa.entity_key in (1000 keys) or aaa.entity_key in (1000
        /// keys) or aaa.entity_key in (500 keys)). An empty list yields just ().
        /// </summary>
        private static string GenerateAreaWhereSql(List<string> valueList, string tableAlias, string fieldName)
        {
            StringBuilder whereSql = new StringBuilder();
            int index = 0;
            whereSql.Append("(");
            while (index < valueList.Count)
            {
                // index is a multiple of 1000 at the top of each pass, so OR is added before every
                // group except the first.
                if (index >= 1000)
                {
                    whereSql.Append(" or ");
                }
                if (string.IsNullOrEmpty(tableAlias))
                {
                    whereSql.Append(fieldName);
                }
                else
                {
                    whereSql.Append(tableAlias);
                    whereSql.Append(".");
                    whereSql.Append(fieldName);
                }
                whereSql.Append(" in (");
                for (int count = 0; index < valueList.Count && count < 1000; count++, index++)
                {
                    whereSql.Append("'").Append(SqlText(valueList[index])).Append("'");
                    whereSql.Append(",");
                }
                // Drops the comma after the group's last value.
                whereSql.Length = whereSql.Length - ",".Length;
                whereSql.Append(")");
            }
            whereSql.Append(")");
            return whereSql.ToString();
        }

        /// <summary>
        /// 按公式类型统计审核错误
        /// </summary>
        public Dictionary<int, Dictionary<int, List<string[]>>> GetStaticsFormulaInfo(Guid checkId, Dictionary<int, int> staticCount)
        {
            // Counts error rows per formula and error expression for one check. The derived table
            // adds the form order and formula order through left joins, so formulas absent from
            // sys_formdefine or sys_formula are still counted. Rows sort by formula kind
            // descending, then by the smallest form order and formula order.
            StringBuilder sqlString = new StringBuilder();
            sqlString.Append("select f.fml_id FML_ID,count(*) CNUMBER,b.error_expr ERROR_EXPR,max(f.fml_kind) FML_KIND ");
            sqlString.Append("from sys_check_errorinfo b, ( select c.* , e.fm_order,d.fml_order from sys_check_formula   c left join sys_formdefine e on c.fml_formid = e.fm_id left join sys_formula d on c.fml_id = d.fml_id ) f ");
            sqlString.Append("where f.fml_id = b.fml_id  and f.check_id = b.check_id and f.check_id = '").Append(checkId.ToString("N")).Append("'");
            sqlString.Append(" group by f.fml_id,b.error_expr ");
            sqlString.Append("order by fml_kind desc,");
            switch (this._Dao.DatabaseType)
            {
                case DatabaseType.Oracle:
                    // Oracle places NULL orders first explicitly. MySQL already sorts NULLs first
                    // in ascending order, so both dialects return rows in the same order.
                    sqlString.Append("min(f.fm_order) nulls first,min(f.fml_order) nulls first");
                    break;
                case DatabaseType.MySql:
                    sqlString.Append("min(f.fm_order),min(f.fml_order)");
                    break;
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", this._Dao.DatabaseType));
            }

            // The result is keyed by formula kind, then formula id, and holds a list of [error
            // expression, count] pairs. staticCount belongs to the caller and is added to, not
            // reset. Example: rows (formula 5, kind 2, expr A, 3) and (formula 5, kind 2, expr B,
            // 1) give result[2][5] = [[A, 3], [B, 1]] and add 4 to staticCount[2].
            Dictionary<int, Dictionary<int, List<string[]>>> kindFormulas = new Dictionary<int, Dictionary<int, List<string[]>>>();
            using (IDataReader dataReader = this.ExcuteReader(sqlString.ToString()))
            {
                while (dataReader.Read())
                {
                    int fmlId = Convert.ToInt32(dataReader[FieldFmlId]);
                    int errorNumber = Convert.ToInt32(dataReader["CNUMBER"]);
                    string errorExpr = dataReader[FieldErrorExpr].ToString();
                    int fmlKind = Convert.ToInt32(dataReader[FieldFmlKind]);
                    Dictionary<int, List<string[]>> formulas = null;
                    if (!kindFormulas.TryGetValue(fmlKind, out formulas))
                    {
                        Dictionary<int, List<string[]>> newFormulas = new Dictionary<int, List<string[]>>();
                        List<string[]> errors = new List<string[]>();
                        errors.Add(new string[] { errorExpr, errorNumber.ToString() });
                        newFormulas.Add(fmlId, errors);
                        kindFormulas.Add(fmlKind, newFormulas);
                    }
                    else
                    {
                        List<string[]> errors = null;
                        if (!formulas.TryGetValue(fmlId, out errors))
                        {
                            errors = new List<string[]>();
                            errors.Add(new string[] { errorExpr, errorNumber.ToString() });
                            formulas.Add(fmlId, errors);
                        }
                        else
                        {
                            errors.Add(new string[] { errorExpr, errorNumber.ToString() });
                        }
                    }
                    if (!staticCount.ContainsKey(fmlKind))
                    {
                        staticCount.Add(fmlKind, 0);
                    }
                    staticCount[fmlKind] = staticCount[fmlKind] + errorNumber;
                }
            }
            return kindFormulas;
        }

        /// <summary>
        /// 按报表统计审核错误
        /// </summary>
        public Dictionary<string, Dictionary<int, List<string[]>>> GetStaticsFormInfo(Guid checkId, Dictionary<string, int> staticCount)
        {
            // Counts per formula and expression as GetStaticsFormulaInfo does, but groups the
            // result by form. Form id, title and kind are taken with max because the GROUP BY is
            // on formula id and expression.
            StringBuilder sqlString = new StringBuilder();
            sqlString.Append("select max(f.fml_formid) FML_FORMID,max(f.fml_formtitle) FML_FORMTITLE,max(f.fml_kind) FML_KIND,");
            sqlString.Append("b.error_expr ERROR_EXPR,b.fml_id FML_ID,count(f.fml_formid) FNUMBER ");
            sqlString.Append("from sys_check_errorinfo b,( select c.* , e.fm_order,d.fml_order from sys_check_formula c left join sys_formdefine e on c.fml_formid = e.fm_id left join sys_formula d on c.fml_id=d.fml_id) f ");
            sqlString.Append("where b.fml_id = f.fml_id and b.check_id = f.check_id and b.check_id = '").Append(checkId.ToString("N")).Append("' ");
            sqlString.Append("group by b.fml_id,b.error_expr ");
            sqlString.Append("order by fml_kind desc, ");
            switch (this._Dao.DatabaseType)
            {
                case DatabaseType.Oracle:
                    sqlString.Append("min(f.fm_order) nulls first,min(f.fml_order) nulls first");
                    break;
                case DatabaseType.MySql:
                    sqlString.Append("min(f.fm_order),min(f.fml_order)");
                    break;
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", this._Dao.DatabaseType));
            }

            Dictionary<string, Dictionary<int, List<string[]>>> formFormulas = new Dictionary<string, Dictionary<int, List<string[]>>>();
            IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            using (IDataReader dataReader = this.ExcuteReader(sqlString.ToString()))
            {
                while (dataReader.Read())
                {
                    int fmlId = Convert.ToInt32(dataReader[FieldFmlId]);
                    int formId = Convert.ToInt32(dataReader[FieldFmlFormId]);
                    int errorNumber = Convert.ToInt32(dataReader["FNUMBER"]);
                    string formTitle = dataReader[FieldFmlFormTitle].ToString();
                    int fmlKind = Convert.ToInt32(dataReader[FieldFmlKind]);
                    string errorExpr = dataReader[FieldErrorExpr].ToString();
                    // The form key is [code]title, using the form code from the view controller,
                    // or [0]title when the form id is 0. Example: form code F1 titled Assets gives
                    // [F1]Assets. Rows with the same key are merged, and staticCount[key] adds up
                    // their counts.
                    StringBuilder formKeyBuilder = new StringBuilder("");
                    if (formId != 0)
                    {
                        formKeyBuilder.Append("[").Append(viewController.QueryFormById(formId).Code).Append("]");
                    }
                    else
                    {
                        formKeyBuilder.Append("[").Append(0).Append("]");
                    }
                    formKeyBuilder.Append(formTitle);
                    string formKey = formKeyBuilder.ToString();
                    Dictionary<int, List<string[]>> formulas = null;
                    if (!formFormulas.TryGetValue(formKey, out formulas))
                    {
                        string[] error = new string[] { errorExpr, fmlKind.ToString(), errorNumber.ToString() };
                        List<string[]> errors = new List<string[]>(1);
                        errors.Add(error);
                        formulas = new Dictionary<int, List<string[]>>();
                        formulas.Add(fmlId, errors);
                        formFormulas.Add(formKey, formulas);
                    }
                    else
                    {
                        List<string[]> errors = null;
                        if (!formFormulas[formKey].TryGetValue(fmlId, out errors))
                        {
                            errors = new List<string[]>(1);
                            errors.Add(new string[] { errorExpr, fmlKind.ToString(), errorNumber.ToString() });
                            formulas.Add(fmlId, errors);
                        }
                        else
                        {
                            errors.Add(new string[] { errorExpr, fmlKind.ToString(), errorNumber.ToString() });
                        }
                    }
                    if (!staticCount.ContainsKey(formKey))
                    {
                        staticCount.Add(formKey, 0);
                    }
                    staticCount[formKey] = staticCount[formKey] + errorNumber;
                }
            }
            return formFormulas;
        }

        /// <summary>
        /// 统计每种公式类型的出错实体数
        /// </summary>
        public Dictionary<int, int> GetEachFmlTypeEntityCount(Guid checkId)
        {
            // Counts, for each formula kind, the distinct entities with at least one error. An
            // entity with errors under two kinds is counted once in each. GROUP BY gives one row
            // per kind; a repeated kind would throw ApplicationException.
            StringBuilder sqlString = new StringBuilder();
            sqlString.Append("SELECT COUNT(ENTITY_KEY) ENTITYCOUNT,FML_KIND ");
            sqlString.Append("FROM( ");
            sqlString.Append("SELECT DISTINCT A.ENTITY_KEY,B.FML_KIND ");
            sqlString.Append("FROM SYS_CHECK_ERRORINFO A,SYS_CHECK_FORMULA B ");
            sqlString.Append("WHERE A.CHECK_ID=B.CHECK_ID AND  A.FML_ID = B.FML_ID AND  ");
            sqlString.Append("A.CHECK_ID='").Append(checkId.ToString("N")).Append("') C ");
            sqlString.Append("GROUP BY FML_KIND ");
            Dictionary<int, int> kindCounts = new Dictionary<int, int>();
            using (IDataReader dataReader = this.ExcuteReader(sqlString.ToString()))
            {
                while (dataReader.Read())
                {
                    int entityCount = Convert.ToInt32(dataReader["ENTITYCOUNT"]);
                    int fmlKind = Convert.ToInt32(dataReader[FieldFmlKind]);
                    if (kindCounts.ContainsKey(fmlKind))
                    {
                        throw new ApplicationException("此公式类型应该已经包含，数据查询出错");
                    }
                    kindCounts.Add(fmlKind, entityCount);
                }
            }
            return kindCounts;
        }

        /// <summary>
        /// 统计每种公式类型的错误数
        /// </summary>
        public Dictionary<int, int> GetEachFmlTypeFmlCount(Guid checkId)
        {
            // Counts error rows per formula kind, with no distinct step. The same check for a
            // repeated kind applies.
            StringBuilder sqlString = new StringBuilder();
            sqlString.Append("SELECT COUNT(*) FCOUNT,B.FML_KIND FML_KIND  ");
            sqlString.Append("FROM SYS_CHECK_ERRORINFO A,SYS_CHECK_FORMULA B ");
            sqlString.Append("WHERE A.CHECK_ID = B.CHECK_ID AND A.FML_ID = B.FML_ID AND A.CHECK_ID = '").Append(checkId.ToString("N")).Append("' ");
            sqlString.Append("GROUP BY FML_KIND ");
            Dictionary<int, int> kindCounts = new Dictionary<int, int>();
            using (IDataReader dataReader = this.ExcuteReader(sqlString.ToString()))
            {
                while (dataReader.Read())
                {
                    int formulaCount = Convert.ToInt32(dataReader["FCOUNT"]);
                    int fmlKind = Convert.ToInt32(dataReader[FieldFmlKind]);
                    if (kindCounts.ContainsKey(fmlKind))
                    {
                        throw new ApplicationException("此公式类型应该已经包含，数据查询出错");
                    }
                    kindCounts.Add(fmlKind, formulaCount);
                }
            }
            return kindCounts;
        }

        /// <summary>
        /// Maps form id to [title, error count] from the condition's query. Dictionary.Add throws
        /// if the query returns the same form id twice.
        /// </summary>
        public Dictionary<int, string[]> GetErrorForm(FormErrorDetailQueryCondition condition)
        {
            Dictionary<int, string[]> errorForms = new Dictionary<int, string[]>();
            using (IDataReader dataReader = this.ExcuteReader(condition.GetErrorForm()))
            {
                while (dataReader.Read())
                {
                    int formId = Convert.ToInt32(dataReader[FieldFmlFormId]);
                    string formTitle = dataReader[FieldFmlFormTitle].ToString();
                    string errorCount = dataReader["NCOUNT"].ToString();
                    errorForms.Add(formId, new string[] { formTitle, errorCount });
                }
            }
            return errorForms;
        }

        /// <summary>
        /// Maps formula id to [error expression, kind, explanation, count]. The kind is kept as the
        /// column's text rather than converted to a number.
        /// </summary>
        public Dictionary<int, string[]> GetFmlErrorByForm(FormErrorDetailQueryCondition condition)
        {
            Dictionary<int, string[]> formulaErrors = new Dictionary<int, string[]>();
            using (IDataReader dataReader = this.ExcuteReader(condition.GetFmlErrorByForm()))
            {
                while (dataReader.Read())
                {
                    string fmlKind = dataReader[FieldFmlKind].ToString();
                    int fmlId = Convert.ToInt32(dataReader[FieldFmlId]);
                    string errorExpr = dataReader[FieldErrorExpr].ToString();
                    string fmlExplain = dataReader[FieldFmlExplain].ToString();
                    string errorCount = dataReader["NCOUNT"].ToString();
                    formulaErrors.Add(fmlId, new string[] { errorExpr, fmlKind, fmlExplain, errorCount });
                }
            }
            return formulaErrors;
        }

        /// <summary>
        /// 按公式分组分页查询审核结果
        /// </summary>
        public Dictionary<string, Dictionary<int, string[]>> GetResultGroupByFml(Guid checkId, int startIndex, int findCount)
        {
            // Groups one check's errors by formula. NCOUNT counts the distinct combinations of
            // entity and error details under each formula, and the other columns take the max
            // value per formula. Rows are sorted by FML_ID before paging, and startIndex is
            // 1-based.
            StringBuilder sqlString = new StringBuilder();
            sqlString.Append("select * from (").Append("SELECT C.*");
            // On Oracle the rownum alias nn is added in this select. The filter appended in the
            // switch below closes the parentheses that remain open.
            if (DatabaseType.Oracle == this._Dao.DatabaseType)
            {
                sqlString.Append(",rownum nn");
            }
            sqlString.Append(" FROM( ");
            sqlString.Append("SELECT FML_ID,COUNT(ENTITY_KEY) NCOUNT,  MAX(ERROR_EXPR) ERROR_EXPR,MAX(FML_FORMID) FML_FORMID, ");
            sqlString.Append("MAX(FML_FORMTITLE) FML_FORMTITLE,MAX(FML_KIND) FML_KIND,MAX(FML_EXPLAIN) FML_EXPLAIN  ");
            sqlString.Append("FROM( ");
            sqlString.Append("SELECT DISTINCT A.FML_ID,A.ENTITY_KEY,A.ERROR_EXPR,B.FML_FORMID,B.FML_FORMTITLE,B.FML_KIND,A.FML_EXPLAIN  ");
            sqlString.Append("FROM SYS_CHECK_ERRORINFO A,Sys_Check_Formula B   ");
            sqlString.Append("WHERE A.CHECK_ID = B.CHECK_ID AND A.FML_ID = B.FML_ID AND A.CHECK_ID = '").Append(checkId.ToString("N")).Append("'");
            sqlString.Append(")F ");
            sqlString.Append("GROUP BY FML_ID  ");
            sqlString.Append("ORDER BY FML_ID ) C ");
            switch (this._Dao.DatabaseType)
            {
                case DatabaseType.Oracle:
                    // Oracle paging numbers the sorted rows in an inner query and keeps rows
                    // startIndex through startIndex + findCount - 1. For example, startIndex 11
                    // and findCount 10 gives ROWNUM <= 20 and nn >= 11, which is rows 11 to 20.
                    // The MySQL branch passes startIndex - 1 as the offset and findCount as the
                    // row count to LIMIT.
                    sqlString.Append("WHERE ROWNUM <= ").Append(startIndex + findCount - 1).Append(") ").Append("where nn >= ").Append(startIndex);
                    break;
                case DatabaseType.MySql:
                    // MySQL LIMIT takes an offset and then a row count; the 1-based startIndex
                    // becomes a 0-based offset.
                    sqlString.Append(") D LIMIT ").Append(startIndex - 1).Append(",").Append(findCount);
                    break;
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", this._Dao.DatabaseType));
            }

            Dictionary<string, Dictionary<int, string[]>> formResults = new Dictionary<string, Dictionary<int, string[]>>();
            StringBuilder formKey = new StringBuilder();
            using (IDataReader dataReader = this.ExcuteReader(sqlString.ToString()))
            {
                while (dataReader.Read())
                {
                    formKey.Remove(0, formKey.Length);
                    int formId = Convert.ToInt32(dataReader[FieldFmlFormId]);
                    string formTitle = dataReader[FieldFmlFormTitle].ToString();
                    string errorExpr = dataReader[FieldErrorExpr].ToString();
                    int fmlKind = Convert.ToInt32(dataReader[FieldFmlKind]);
                    int errorCount = Convert.ToInt32(dataReader["NCOUNT"]);
                    int fmlId = Convert.ToInt32(dataReader[FieldFmlId]);
                    string fmlExplain = dataReader[FieldFmlExplain].ToString();
                    // The grouping key is [form id] followed by a space and the title, so form 12
                    // titled Assets gives "[12] Assets". The builder is cleared at the top of each
                    // row and reused.
                    formKey.Append("[").Append(formId).Append("] ").Append(formTitle);
                    Dictionary<int, string[]> formulaResults = null;
                    if (!formResults.TryGetValue(formKey.ToString(), out formulaResults))
                    {
                        formulaResults = new Dictionary<int, string[]>();
                        formResults.Add(formKey.ToString(), formulaResults);
                    }
                    formulaResults.Add(fmlId, new string[] { errorExpr, fmlKind.ToString(), errorCount.ToString(), fmlExplain });
                }
            }
            return formResults;
        }

        /// <summary>
        /// Runs the condition's SQL with bound parameters. Its result names the error id column
        /// ERROR_ID and the formula id column FML_FORMULAID. Each row is passed to the manager as a
        /// triple.
        /// </summary>
        public IEntityErrorManager GetEntityErrorByFml(EntityErrorDetailQueryConditionByFormula condition)
        {
            IEntityErrorManager errorManager = new EntityErrorManagerImpl();
            using (IDataReader dataReader = this._Dao.ExecuteReader(condition.GetEntityErrorInfoByFormulaSql(_Dao), condition.GetEntityErrorInfoByFormulaParameters(_Dao)))
            {
                while (dataReader.Read())
                {
                    string entityTitle = dataReader[FieldEntityTitle].ToString();
                    int formId = Convert.ToInt32(dataReader[FieldFmlFormId]);
                    string formTitle = dataReader[FieldFmlFormTitle].ToString();
                    int fmlKind = Convert.ToInt32(dataReader[FieldFmlKind]);
                    string errorExpr = dataReader[FieldErrorExpr].ToString();
                    string errorData = dataReader[FieldErrorData].ToString();
                    Guid errorId = new Guid(dataReader["ERROR_ID"].ToString());
                    string entityKey = dataReader[FieldEntityKey].ToString();
                    string fmlExplain = dataReader[FieldFmlExplain].ToString();
                    string dataKeyInfo = dataReader[FieldDataKeyInfo].ToString();
                    string wildcardNumInfo = dataReader[FieldWildcardNumInfo].ToString();
                    int fmlId = Convert.ToInt32(dataReader["FML_FORMULAID"]);
                    string formulaCode = GetFormulaCode(fmlId);
                    IFormErrorInfo formErrorInfo = new FormErrorInfoImpl(formId, formTitle);
                    IFormulaErrorInfo formulaErrorInfo = new FormulaErrorInfoImpl(errorId, fmlId, fmlKind, errorData, errorExpr, fmlExplain, dataKeyInfo, wildcardNumInfo, formulaCode);
                    IEntityErrorInfo entityErrorInfo = new EntityErrorInfoImpl(condition.CheckId, entityKey, entityTitle);
                    errorManager.AddEntityErrorInfo(entityErrorInfo, formErrorInfo, formulaErrorInfo);
                }
            }
            return errorManager;
        }

        /// <summary>
        /// Count query that goes with GetEntityErrorByFml, bound with the condition's
        /// GetParameters. Returns 0 when no row comes back.
        /// </summary>
        public int GetEntityErrorByFmlCount(EntityErrorDetailQueryConditionByFormula condition)
        {
            int totalCount = 0;
            IDataReader dataReader = null;
            using (dataReader = this._Dao.ExecuteReader(condition.GetEntityErrorCountByFormulaSql(_Dao), condition.GetParameters(_Dao)))
            {
                if (dataReader.Read())
                {
                    totalCount = Convert.ToInt32(dataReader["NCOUNT"]);
                }
            }
            return totalCount;
        }

        /// <summary>
        /// true returns the explanations of every user through GetErrorExplain; false returns only
        /// the newest one through GetErrorExplainLatest.
        /// </summary>
        public Dictionary<string, CheckErrorExplainInfo> GetErrorExplain(string entityKey, int fmlId, string dataKeyInfo, string wildcardNumInfo, bool getAllUserExplain)
        {
            if (getAllUserExplain)
            {
                return GetErrorExplain(entityKey, fmlId, dataKeyInfo, wildcardNumInfo);
            }
            return GetErrorExplainLatest(entityKey, fmlId, dataKeyInfo, wildcardNumInfo);
        }

        /// <summary>
        /// 查询所有用户的错误解释
        /// </summary>
        public Dictionary<string, CheckErrorExplainInfo> GetErrorExplain(string entityKey, int fmlId, string dataKeyInfo, string wildcardNumInfo)
        {
            // The cache lookup takes no entity key, and any non-null result is returned without
            // querying the table.
            Dictionary<string, CheckErrorExplainInfo> cachedExplains = ErrorExplainCacheManager.GetErrorExplainLatest(AppUtils.CurrentContext, fmlId, dataKeyInfo, wildcardNumInfo);
            if (cachedExplains != null)
            {
                return cachedExplains;
            }
            StringBuilder sqlString = new StringBuilder("SELECT * FROM SYS_CHECK_ERROREXPLAIN ");
            sqlString.Append("WHERE DATAKEYINFO = '").Append(SqlText(dataKeyInfo)).Append("' AND ENTITY_KEY='").Append(SqlText(entityKey)).Append("' AND FML_ID='").Append(fmlId).Append("' AND WILDCARDNUMINFO='").Append(SqlText(wildcardNumInfo)).Append("' ORDER BY ADDTIME Desc");
            Dictionary<string, CheckErrorExplainInfo> explains = new Dictionary<string, CheckErrorExplainInfo>();
            using (IDataReader dataReader = this.ExcuteReader(sqlString.ToString()))
            {
                while (dataReader.Read())
                {
                    string userCode = dataReader[FieldUserCode] is DBNull ? string.Empty : dataReader[FieldUserCode].ToString();
                    DateTime addTime = dataReader[FieldAddTime] is DBNull ? DateTime.MinValue : Convert.ToDateTime(dataReader[FieldAddTime]);
                    string errorDesc = dataReader[FieldErrorDesc] is DBNull ? string.Empty : dataReader[FieldErrorDesc].ToString();
                    CheckErrorExplainInfo explainInfo = new CheckErrorExplainInfo(dataKeyInfo, fmlId, errorDesc, entityKey, wildcardNumInfo, addTime, userCode);
                    // The key is the user code, a semicolon, and the add time's default ToString.
                    // Dictionary.Add throws if two rows have both the same user and the same time
                    // text.
                    string explainKey = userCode + ";" + addTime;
                    explains.Add(explainKey, explainInfo);
                }
            }
            return explains;
        }

        /// <summary>
        /// 查询最新的错误解释
        /// </summary>
        public Dictionary<string, CheckErrorExplainInfo> GetErrorExplainLatest(int fmlId, string dataKeyInfo, string wildCardNumInfo)
        {
            // Checks the cache first, then reads the single newest explanation for this formula,
            // data key info and wildcard info, across all entities and users. The result holds at
            // most one entry, keyed by user code.
            Dictionary<string, CheckErrorExplainInfo> cachedExplains = ErrorExplainCacheManager.GetErrorExplainLatest(AppUtils.CurrentContext, fmlId, dataKeyInfo, wildCardNumInfo);
            if (cachedExplains != null)
            {
                return cachedExplains;
            }
            StringBuilder sqlString = new StringBuilder("SELECT c.* FROM ( select * from SYS_CHECK_ERROREXPLAIN ");
            sqlString.Append("WHERE DATAKEYINFO = '").Append(SqlText(dataKeyInfo)).Append("' AND FML_ID='").Append(fmlId).Append("' AND WILDCARDNUMINFO='").Append(SqlText(wildCardNumInfo)).Append("' ORDER BY ADDTIME desc ) c ");
            switch (this._Dao.DatabaseType)
            {
                case DatabaseType.Oracle:
                    sqlString.Append("where rownum <= 1  ");
                    break;
                case DatabaseType.MySql:
                    sqlString.Append("LIMIT 1");
                    break;
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", this._Dao.DatabaseType));
            }
            Dictionary<string, CheckErrorExplainInfo> explains = new Dictionary<string, CheckErrorExplainInfo>();
            using (IDataReader dataReader = this.ExcuteReader(sqlString.ToString()))
            {
                if (dataReader.Read())
                {
                    string userCode = dataReader[FieldUserCode] is DBNull ? string.Empty : dataReader[FieldUserCode].ToString();
                    DateTime addTime = dataReader[FieldAddTime] is DBNull ? DateTime.MinValue : Convert.ToDateTime(dataReader[FieldAddTime]);
                    string errorDesc = dataReader[FieldErrorDesc] is DBNull ? string.Empty : dataReader[FieldErrorDesc].ToString();
                    string entityKey = dataReader[FieldEntityKey] is DBNull ? string.Empty : dataReader[FieldEntityKey].ToString();
                    CheckErrorExplainInfo explainInfo = new CheckErrorExplainInfo(dataKeyInfo, fmlId, errorDesc, entityKey, wildCardNumInfo, addTime, userCode);
                    explains.Add(userCode, explainInfo);
                }
            }
            return explains;
        }

        /// <summary>
        /// The entity key is not passed on, so the lookup uses only the formula, data key info and
        /// wildcard info.
        /// </summary>
        public Dictionary<string, CheckErrorExplainInfo> GetErrorExplainLatest(string entityKey, int fmlId, string dataKeyInfo, string wildCardNumInfo)
        {
            return GetErrorExplainLatest(fmlId, dataKeyInfo, wildCardNumInfo);
        }

        /// <summary>
        /// Returns the EndDate of the task's duration definition for the period.
        /// GetEntityTableByTaskId uses this as the entity query's version date.
        /// </summary>
        public static DateTime GetPeriodBeginDay(string period, int taskId)
        {
            DateTime periodDay = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, period).EndDate;
            return periodDay;
        }

        /// <summary>
        /// A null task means the current user has no rights to it or it does not exist. Both cases
        /// raise ROLDataException naming the user id.
        /// </summary>
        public static EntityViewDefine GetPeriodViewDefine(int taskId, IContext context)
        {
            IRunTimeViewCtlWithAuthority viewController = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            TaskDefine taskDefine = viewController.QueryTaskDefine(taskId);
            if (taskDefine == null)
            {
                throw new ROLDataException(string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", Context.GetRolContext(context).UserID, taskId));
            }
            return GetPeriodViewDefine(taskDefine, context);
        }

        /// <summary>
        /// Scans the task's master entities and stops at the first one whose table is a period
        /// entity. If none is, the loop ends holding the last view queried, and that view is
        /// returned. ROLDataException is raised only when the task has no master entities.
        /// </summary>
        public static EntityViewDefine GetPeriodViewDefine(TaskDefine taskDefine, IContext rolContext)
        {
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(rolContext);
            int[] masterEntityIds = taskDefine.MasterEntitiesID;
            IDataDefinitionsManager dataDefinitionsManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityViewController = dataDefinitionsManager.GetEntityViewRuntimeController();
            EntityViewDefine entityView = null;
            for (int i = 0; i < masterEntityIds.Length; i++)
            {
                entityView = entityViewController.QueryEntityView(masterEntityIds[i]);
                if (simpleAccess.IsPeriodEntity(entityView.TableID))
                {
                    break;
                }
            }
            if (entityView == null)
            {
                throw new ROLDataException(string.Format("未查询到任务{0}对应的时期主控实体", taskDefine.Title));
            }
            return entityView;
        }

        /// <summary>
        /// Loads the task through the authority-checked controller, then picks its entity view. An
        /// absent or forbidden task raises ROLDataException.
        /// </summary>
        public static EntityViewDefine GetEntityViewDefine(int taskId, IContext context)
        {
            IRunTimeViewCtlWithAuthority viewController = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            TaskDefine taskDefine = viewController.QueryTaskDefine(taskId);
            ROLContext rolContext = Context.GetRolContext(context);
            if (taskDefine == null)
            {
                throw new ROLDataException(string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", rolContext.UserID, taskId));
            }
            return GetEntityViewDefine(taskDefine, context);
        }

        /// <summary>
        /// Works like GetPeriodViewDefine in reverse: it returns the first master entity view whose
        /// table is not a period entity. A master entity id without a view throws. If every master
        /// entity is a period entity, the last view is returned, because entityView is non-null
        /// after any pass.
        /// </summary>
        public static EntityViewDefine GetEntityViewDefine(TaskDefine taskDefine, IContext context)
        {
            if (taskDefine == null)
            {
                throw new ArgumentNullException("taskDefine");
            }
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            int[] masterEntityIds = taskDefine.MasterEntitiesID;
            if (masterEntityIds == null || masterEntityIds.Length == 0)
            {
                throw new ROLDataException(string.Format("任务{0}没有设置主控实体", taskDefine.Title));
            }
            IDataDefinitionsManager dataDefinitionsManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityViewController = dataDefinitionsManager.GetEntityViewRuntimeController();
            EntityViewDefine entityView = null;
            for (int i = 0; i < masterEntityIds.Length; i++)
            {
                entityView = entityViewController.QueryEntityView(masterEntityIds[i]);
                if (entityView == null)
                {
                    throw new ROLDataException(string.Format("无法查询到主控实体视图{0}", masterEntityIds[i]));
                }
                if (!simpleAccess.IsPeriodEntity(entityView.TableID))
                {
                    break;
                }
            }
            if (entityView == null)
            {
                throw new ROLDataException("没有查找非时期主控实体");
            }
            return entityView;
        }

        /// <summary>
        /// Returns the master dimension name of the task's non-period entity view.
        /// </summary>
        public static string GetEntityDimension(int taskId, IContext rolContext)
        {
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(rolContext);
            EntityViewDefine entityView = GetEntityViewDefine(taskId, rolContext);
            return simpleAccess.GetMasterDimensionName(entityView.ID);
        }

        /// <summary>
        /// Loads the task's entity tree, filtered by the current user's authority and with CSS
        /// data. When a period is given, the version date is that period's end date from
        /// GetPeriodBeginDay.
        /// </summary>
        public IEntityTable GetEntityTableByTaskId(int taskId, string period, IContext iContext)
        {
            EntityViewDefine entityView = GetEntityViewDefine(taskId, iContext);
            IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(iContext);
            entityQuery.LoadMode = EntityLoadMode.TreeRows;
            entityQuery.FilterRowByAuthority = true;
            entityQuery.EntityView = entityView;
            entityQuery.LoadEntityCss = true;
            if (!string.IsNullOrEmpty(period))
            {
                entityQuery.QueryVersionDate = GetPeriodBeginDay(period, taskId);
            }
            return entityQuery.ExecuteReader(iContext);
        }

        public IEntityErrorManager GetEntityErrorWithErrorExplain(List<string> entityKeyInfo, int start, int count)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Forwards the data key info list to the temp-table lookup. Null or empty input yields
        /// null.
        /// </summary>
        public List<string> GetEntitysWithErrorExplain(List<string> entityKeyInfo, string period)
        {
            return GetEntitysInErrorExplain(entityKeyInfo, period);
        }

        /// <summary>
        /// Chooses one of two lookups by size. When fewer explanation rows contain the period than
        /// the table has entities, those explanations are read and filtered in memory with FindRow.
        /// Otherwise every row's EntitySelectInfo is written to a temp table and matched in SQL.
        /// Example: 30 explanations and 5000 entities take the in-memory path. Null is returned for
        /// an empty table, when no explanation matches the period, or when the filter leaves
        /// nothing.
        /// </summary>
        public List<string> GetEntitysWithErrorExplain(IEntityTable entityTable, string period)
        {
            if (entityTable.Count == 0)
            {
                return null;
            }
            int totalCount = GetEntitysTotalCountInErrorExplain(period);
            if (totalCount == 0)
            {
                return null;
            }
            if (totalCount < entityTable.Count)
            {
                List<string> entityKeyInfos = GetEntitysInErrorExplain(period);
                entityKeyInfos = FilterEntitysWithEntityTable(entityTable, entityKeyInfos);
                if (entityKeyInfos == null || entityKeyInfos.Count == 0)
                {
                    return null;
                }
                return entityKeyInfos;
            }
            List<string> entitySelectInfos = new List<string>(entityTable.Count);
            for (int i = 0; i < entityTable.Count; i++)
            {
                entitySelectInfos.Add(entityTable[i].EntitySelectInfo);
            }
            return GetEntitysInErrorExplain(entitySelectInfos, period);
        }

        /// <summary>
        /// Writes the keys to a new temp table under one batch id. It returns, sorted, the distinct
        /// DATAKEYINFO values that contain the period text and appear in that batch. Null or empty
        /// input returns null.
        /// </summary>
        private List<string> GetEntitysInErrorExplain(List<string> entityKeyInfos, string period)
        {
            if (entityKeyInfos == null || entityKeyInfos.Count <= 0)
            {
                return null;
            }
            string tempTableName = CreateEntityTempTable(_Dao);
            new TempTableDropper(tempTableName);
            string insertId = InsertEntityTempTable(entityKeyInfos, _Dao, tempTableName);
            // The subselect on t.id limits the temp table to the rows inserted by this call.
            StringBuilder sqlString = new StringBuilder("select distinct DATAKEYINFO from sys_check_errorexplain t1 where t1.datakeyinfo like '%");
            sqlString.Append(SqlText(period)).Append("%' and t1.datakeyinfo in ");
            sqlString.Append("(select datakeyinfo from ").Append(tempTableName).Append(" t where t.id = '").Append(insertId).Append("')");
            sqlString.Append(" order by datakeyinfo ");
            List<string> dataKeyInfos = new List<string>(entityKeyInfos.Count);
            using (IDataReader dataReader = this.ExcuteReader(sqlString.ToString()))
            {
                while (dataReader.Read())
                {
                    dataKeyInfos.Add(dataReader[FieldDataKeyInfo].ToString());
                }
            }
            return dataKeyInfos;
        }

        /// <summary>
        /// Returns every distinct DATAKEYINFO that contains the period text, sorted, with no entity
        /// filter.
        /// </summary>
        private List<string> GetEntitysInErrorExplain(string period)
        {
            string sqlString = string.Format("select distinct DATAKEYINFO from sys_check_errorexplain t10 where t10.datakeyinfo like '%{0}%' order by datakeyinfo", SqlText(period));
            List<string> dataKeyInfos = new List<string>();
            using (IDataReader dataReader = this.ExcuteReader(sqlString))
            {
                while (dataReader.Read())
                {
                    dataKeyInfos.Add(dataReader[FieldDataKeyInfo].ToString());
                }
            }
            return dataKeyInfos;
        }

        /// <summary>
        /// Keeps only the keys for which entityTable.FindRow finds a row, in input order. Null or
        /// empty input returns null.
        /// </summary>
        private List<string> FilterEntitysWithEntityTable(IEntityTable entityTable, List<string> entityKeyInfos)
        {
            if (entityKeyInfos == null || entityKeyInfos.Count == 0)
            {
                return null;
            }
            List<string> filteredKeyInfos = new List<string>(entityKeyInfos.Count);
            foreach (string entityKeyInfo in entityKeyInfos)
            {
                if (entityTable.FindRow(entityKeyInfo) != null)
                {
                    filteredKeyInfos.Add(entityKeyInfo);
                }
            }
            return filteredKeyInfos;
        }

        /// <summary>
        /// Parses a key-value string into a NameValueSet and returns the value stored under the
        /// dimension name.
        /// </summary>
        public static string GetEntityKeyByKeyValue(string entityKeyValue, string entityDimension)
        {
            NameValueSet keyValues = new NameValueSet();
            keyValues.ParseString(entityKeyValue);
            return keyValues[entityDimension].ToString();
        }

        /// <summary>
        /// Builds a key-value string holding the entity key under the dimension name and the period
        /// under the period key. GetEntityKeyByKeyValue reads the entity part back out.
        /// </summary>
        public static string GetKeyValueByKeyPeriod(string entityKey, string period, string entityDimension)
        {
            NameValueSet keyValues = new NameValueSet();
            keyValues[entityDimension] = entityKey;
            keyValues["时期"] = period;
            return keyValues.ToString();
        }

        /// <summary>
        /// Counts explanation rows, not distinct keys, whose DATAKEYINFO contains the period text;
        /// returns 0 when no row comes back. GetEntitysWithErrorExplain compares this count with
        /// the table size.
        /// </summary>
        private int GetEntitysTotalCountInErrorExplain(string period)
        {
            string sqlString = string.Format("select count(*) COUNT from sys_check_errorexplain t9 where t9.datakeyinfo like '%{0}%'", SqlText(period));
            int totalCount = 0;
            using (IDataReader dataReader = this.ExcuteReader(sqlString))
            {
                if (dataReader.Read())
                {
                    totalCount = Convert.ToInt32(dataReader["COUNT"]);
                }
            }
            return totalCount;
        }

        /// <summary>
        /// Counts groups of data key info, formula id and error data where an explanation and an
        /// error row share the data key info and formula id, and the key belongs to this call's
        /// temp-table batch.
        /// </summary>
        public int GetEntityErrorCountWithErrorExplain(List<string> entityKeyInfo)
        {
            string tempTableName = CreateEntityTempTable(_Dao);
            string insertId = InsertEntityTempTable(entityKeyInfo, _Dao, tempTableName);
            StringBuilder sqlString = new StringBuilder(500);
            sqlString.Append(" select count(*) RESULTCOUNT from ( ");
            sqlString.Append(" select  d3.datakeyinfo  ");
            sqlString.Append(" from sys_check_errorexplain d3,sys_check_errorinfo d4,").Append(tempTableName).Append(" d5  ");
            sqlString.Append(" where d3.datakeyinfo = d4.datakeyinfo and d3.fml_id = d4.fml_id  ");
            // d5.id limits the temp table to the batch inserted just above.
            sqlString.Append(" and d3.datakeyinfo = d5.datakeyinfo and d5.id = '").Append(insertId).Append("' ");
            sqlString.Append(" group by d3.datakeyinfo,d3.fml_id,d4.error_data ");
            sqlString.Append(" ) a ");
            int resultCount = 0;
            using (IDataReader dataReader = this.ExcuteReader(sqlString.ToString()))
            {
                if (dataReader.Read())
                {
                    resultCount = Convert.ToInt32(dataReader["RESULTCOUNT"]);
                }
            }
            return resultCount;
        }

        /// <summary>
        /// Creates a uniquely named two-column table: ID holds the batch id from
        /// InsertEntityTempTable, and DATAKEYINFO holds up to 200 characters. The name is passed to
        /// TempTableDropper.DropTempTablesOnTransactionCompleted with the given Dao.
        /// </summary>
        private string CreateEntityTempTable(IDao dao)
        {
            string tableName = "EntityTmp" + OrderGenerator.NewStringOrder(11);
            string createSql;
            switch (_Dao.DatabaseType)
            {
                case DatabaseType.Oracle:
                    createSql = string.Format("Create Table {0} (ID varchar2(12),DATAKEYINFO varchar2(200)) ", tableName);
                    break;
                case DatabaseType.MySql:
                    createSql = string.Format("Create Table {0} (ID varchar(12),DATAKEYINFO varchar(200)) ", tableName);
                    break;
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", this._Dao.DatabaseType));
            }
            IDdlOps ddlOps = dao.ForDdlOps();
            ddlOps.DoCreate(createSql);
            TempTableDropper tableDropper = new TempTableDropper(tableName);
            tableDropper.DropTempTablesOnTransactionCompleted(dao);
            return tableName;
        }

        /// <summary>
        /// Gives every inserted row the same newly generated id and returns it, so later queries
        /// can select exactly this batch with id equal to the returned value, even if the table
        /// holds other rows. Null or empty input inserts nothing and returns null.
        /// </summary>
        public string InsertEntityTempTable(List<string> entityKeyInfos, IDao dao, string entityTmpTableName)
        {
            if (entityKeyInfos == null || entityKeyInfos.Count == 0)
            {
                return null;
            }
            string insertId = OrderGenerator.NewStringOrder();
            string entityKeyParameterName = "entityKeyParam";
            string idParameterName = "Ids";
            StringBuilder sqlString = new StringBuilder("Insert into ");
            sqlString.Append(entityTmpTableName).Append("(ID,DATAKEYINFO) ");
            sqlString.Append("values(:").Append(idParameterName);
            sqlString.Append(",:").Append(entityKeyParameterName).Append(")");
            string[] idParameterValue = new string[entityKeyInfos.Count];
            for (int i = 0; i < entityKeyInfos.Count; i++)
            {
                idParameterValue[i] = insertId;
            }
            BulkValuesParameter[] bulkValuesParameters = new BulkValuesParameter[2];
            // The arrays work column by column: element i of both arrays forms row i.
            bulkValuesParameters[0] = new BulkValuesParameter(entityKeyParameterName, System.Data.DbType.String, entityKeyInfos.ToArray());
            bulkValuesParameters[1] = new BulkValuesParameter(idParameterName, System.Data.DbType.String, idParameterValue);
            IBulkOps bulkOps = _Dao.ForBulkOps();
            bulkOps.ExecuteNonQuery(GetInsertSqlFromOracleSql(sqlString.ToString()), bulkValuesParameters);
            return insertId;
        }

        /// <summary>
        /// 查询审核相关信息
        /// </summary>
        /// <param name="querycondition">查询条件</param>
        /// <returns>审核相关信息</returns>
        public List<ICheckBaseInfo> QueryCheck(int taskId, string period, string dataArea, int fmlId, List<string> entityKeys, List<string> userIds, IList<string> taskIdStrRanges)
        {
            // Builds optional filters, each an empty string when its input is absent, and appends
            // only the non-empty ones. The area filter is always applied.
            string tmpEntityTable = string.Empty;
            string tmpUserTable = string.Empty;
            string tmpTaskInCheck = string.Empty;
            string entityCondition = string.Empty;
                if (entityKeys != null && entityKeys.Count != 0)
                {
                    entityCondition = GetEntityCondition(entityKeys.ToArray(), out tmpEntityTable);
                }
            string userCondition = string.Empty;
            if (userIds != null && userIds.Count != 0)
            {
                userCondition = GetUserCondition(userIds, out tmpUserTable);
            }

            string fmlCondition = string.Empty;
            // A scheme id of 0 means no scheme filter. Otherwise a check matches when FML_SCHEMEID
            // equals it or FML_SCHEMEIDS contains it as text.
            if (fmlId != 0)
            {
                fmlCondition = string.Format(" (t1.fml_schemeid = '{0}' or t1.fml_schemeids like '%{0}%') ", fmlId);
            }

            string taskIdCondition = string.Empty;
            // A taskId of 0 or -1 means no single task. Checks then have to fall within
            // taskIdStrRanges, and an empty range list applies no task filter.
            if (taskId != 0 && taskId != -1)
            {
                taskIdCondition = string.Format(" t1.check_taskid = '{0}' ", taskId);
            }
            else if (taskIdStrRanges.Count > 0)
            {
                // Each task id string is quoted and escaped, so 3 and 8 become '3','8'.
                var ids = String.Join(",", taskIdStrRanges.Select(id => "'" + SqlText(id) + "'").ToArray());
                taskIdCondition = string.Format(" t1.check_taskid in ({0}) ",ids);
            }

            string periodCondition = string.Empty;
            if (!string.IsNullOrEmpty(period))
            {
                periodCondition = string.Format(" t1.check_period like '%{0}%' ", SqlText(period));
            }


            string areaCondition = string.Empty;
            // An empty dataArea selects checks without an area: IS NULL on Oracle, equality with
            // an empty literal on MySQL.
            if (string.IsNullOrEmpty(dataArea))
            {
                switch (this._Dao.DatabaseType)
                {
                    case DatabaseType.Oracle:
                        areaCondition = " t1.check_dataareacode is null ";
                        break;
                    case DatabaseType.MySql:
                        areaCondition = " t1.check_dataareacode = '' ";
                        break;
                    default:
                        throw new DatabaseException(string.Format("不支持的数据库类型{0}",this._Dao.DatabaseType));
                }
            }
            else
            {
                areaCondition = string.Format(" t1.check_dataareacode = '{0}' ", SqlText(dataArea));
            }

          
                
        
            StringBuilder queryCheckCondition = new StringBuilder("select * from ( select a.* ");
            if (DatabaseType.Oracle == this._Dao.DatabaseType)
            {
                queryCheckCondition.Append(",rownum countNum");
            }
            queryCheckCondition.Append(" from (");
            queryCheckCondition.Append(" select * from sys_check t1 ");
            queryCheckCondition.Append(" where ").Append(areaCondition);
            if (!string.IsNullOrEmpty(taskIdCondition))
            {
                queryCheckCondition.Append(" and ").Append(taskIdCondition);
            }

            if (!string.IsNullOrEmpty(periodCondition))
            {
                queryCheckCondition.Append(" and ").Append(periodCondition);
            }


            if (!string.IsNullOrEmpty(fmlCondition))
            {
                queryCheckCondition.Append(" and ").Append(fmlCondition);
            }

            if (!string.IsNullOrEmpty(userCondition))
            {
                queryCheckCondition.Append(" and t1.check_userid in (").Append(userCondition).Append(") ");
            }
            // 实体查询，需要有实体的筛选，否则，绝对不需要用到这个连接查询，从\而影响性能。
            if (!string.IsNullOrEmpty(entityCondition))
            {
                queryCheckCondition.Append(" and t1.CHECK_GUID in (");
                queryCheckCondition.Append("select distinct t2.check_id from sys_check_entity t2 ");
                queryCheckCondition.Append(" where t2.entity_key in (").Append(entityCondition).Append("))");
            }


            // The row limit is the ShowCheckCount of the task's check system option. On Oracle,
            // countNum numbers the sorted rows and the filter keeps that many.
            CheckSysOption checkOption = new CheckSysOption(taskId);//设置查看的审核记录条数
            queryCheckCondition.Append(" order by t1.CHECK_TIME desc) a ) b ");
            switch (this._Dao.DatabaseType)
            {
                case DatabaseType.Oracle:

                    queryCheckCondition.Append("where countNum <= '").Append(checkOption.ShowCheckCount).Append("'");
                    break;
                case DatabaseType.MySql:
                    queryCheckCondition.Append("LIMIT ").Append(checkOption.ShowCheckCount);
                    break;
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", this._Dao.DatabaseType));
            }

           


            IDataReader dataReader = null;
            List<ICheckBaseInfo> checkBaseInfos = new List<ICheckBaseInfo>();
            using (dataReader = this.ExcuteReader(queryCheckCondition.ToString()))
            {
                while (dataReader.Read())
                {
                    Guid checkGuid = new Guid(dataReader[FieldCheckGuid].ToString());
                    DateTime checkTime = DateTime.Parse(dataReader[FieldCheckTime].ToString());
                    string checkDesc = dataReader[FieldCheckDesc].ToString();
                    int formulaSchemeId = Convert.ToInt32(dataReader[FieldFmlSchemeId]);
                    string formulaSchemeTitle = dataReader[FieldFmlSchemeTitle].ToString();
                    string formulaSchemeVersion = dataReader[FieldFmlVersion].ToString();
                    string fmlType = dataReader[FieldCheck_fmlType].ToString();
                    string entityStaticCount = dataReader[FieldENTITY_STATIC].ToString();
                    string checkPeriod = dataReader[FieldCHECK_PERIOD].ToString();
                    string formStaticCount = dataReader[FieldFORM_STATIC].ToString();
                    int userId = Convert.ToInt32((dataReader[FieldCheck_UserId] is System.DBNull ? ((object)0) : dataReader[FieldCheck_UserId]));
                    // taskId is overwritten with each row's task id. This happens after
                    // CheckSysOption has already used the parameter.
                    taskId = Convert.ToInt32(dataReader[FieldCheckTaskId]);
                    string formSchemeIds = dataReader[FieldFmlSchemeIds] is DBNull ? formulaSchemeId.ToString() : (formulaSchemeId != 0 ? dataReader[FieldFmlSchemeIds].ToString() : formulaSchemeId.ToString());


                    // Each result stores the dataArea passed in, not the row's CHECK_DATAAREACODE.
                    // When dataArea is not empty, the area filter makes the two equal.
                    CheckBaseInfoImpl baseInfo = new CheckBaseInfoImpl(checkGuid, checkTime, taskId, checkDesc,
                        formulaSchemeId, formulaSchemeTitle, formulaSchemeVersion, userId, dataArea, formSchemeIds)
                    {
                        FormStaticCount = formStaticCount,
                        EntityStaticCount = entityStaticCount,
                        CheckPeriod = checkPeriod,
                        fmlType = fmlType
                    };
                    checkBaseInfos.Add(baseInfo);
                }
            }
            return checkBaseInfos;
        }

        /// <summary>
        /// Returns the body of an IN list. Under 100 keys, the keys are inlined as quoted literals,
        /// so A01 and B02 give 'A01','B02' padded with spaces. From 100 keys on, they go into a
        /// temp table, and a subselect on its DWZDM column is returned along with the table name.
        /// </summary>
        private string GetEntityCondition(string[] entityKeys, out string tmpEntityTableName)
        {
            tmpEntityTableName = string.Empty;

            if (entityKeys == null || entityKeys.Length == 0)
            {
                return string.Empty;
            }
            StringBuilder entityConditionString = new StringBuilder(" ");
            if (entityKeys.Length < 100)
            {
                foreach (string entityKey in entityKeys)
                {
                    entityConditionString.Append("'").Append(SqlText(entityKey)).Append("',");
                }
                // Removes the comma after the last key.
                entityConditionString.Length -= 1;
            }
            else
            {
                tmpEntityTableName = CreateEntityTmpTable(entityKeys.ToList(), _Dao);
                entityConditionString.Append(" select DWZDM from ").Append(tmpEntityTableName);
            }
            entityConditionString.Append(" ");
            return entityConditionString.ToString();
        }

        /// <summary>
        /// Handles user ids in the same way: under 100 they are inlined as quoted literals,
        /// otherwise a subselect on UKEY of a temporary user table is returned.
        /// </summary>
        private string GetUserCondition(List<string> userInfos, out string tmpUserTableName)
        {
            tmpUserTableName = string.Empty;

            if (userInfos == null || userInfos.Count == 0)
            {
                return string.Empty;
            }
            StringBuilder userConditionString = new StringBuilder(" ");
            if (userInfos.Count < 100)
            {
                foreach (string userInfo in userInfos)
                {
                    userConditionString.Append("'").Append(SqlText(userInfo)).Append("',");
                }
                userConditionString.Length -= 1;
            }
            else
            {
                tmpUserTableName = CreateUserTmpTable(userInfos, _Dao);
                userConditionString.Append(" select UKEY from ").Append(tmpUserTableName);
            }
            userConditionString.Append(" ");
            return userConditionString.ToString();
        }

        /// <summary>
        /// 创建实体临时表
        /// </summary>
        /// <param name="list">实体编码</param>
        /// <param name="dao"></param>
        /// <returns>临时表名</returns>
        public static string CreateEntityTmpTable(List<string> list, IDao dao)
        {
            // Creates an empty table with the DWZDM column of DW, since WHERE 1=0 copies the
            // structure but no rows. The name is handed to
            // TempTableDropper.DropTempTablesOnTransactionCompleted, and then the keys are
            // bulk-inserted. The placeholder is :DWZDM on Oracle and ?DWZDM on MySQL. A null or
            // empty list returns the empty table.
            string orderGen = OrderGenerator.NewStringOrder();
            string tableName ="TmpEntity_"+ orderGen;
            string createSql =string.Format( "Create Table {0} as select DWZDM from DW where 1=0 ",tableName);
            IDdlOps ddlOps = dao.ForDdlOps();
            ddlOps.DoCreate(createSql);
            TempTableDropper tableDropper = new TempTableDropper(tableName);
            tableDropper.DropTempTablesOnTransactionCompleted(dao);
            if (list == null || list.Count == 0)
            {
                return tableName;
            }
            BulkValuesParameter[] bulkValuesParameters = new BulkValuesParameter[1];
            string[] entityKeyParameterValue = new string[list.Count];
            entityKeyParameterValue = list.ToArray();
            StringBuilder insertSql =new StringBuilder();
            switch (dao.DatabaseType)
            {
                case DatabaseType.Oracle:
                    insertSql.Append(" insert into ");
                    insertSql.Append(tableName);
                    insertSql.Append("( DWZDM ) values( :DWZDM )");
                    bulkValuesParameters[0]= new BulkValuesParameter(TmpFieldEntityKey, System.Data.DbType.String, entityKeyParameterValue);
                    break;
                case DatabaseType.MySql:
                    insertSql.Append("INSERT INTO ").Append(tableName).Append("( DWZDM ) VALUES ( ?DWZDM )");
                    bulkValuesParameters[0] = new BulkValuesParameter(TmpFieldEntityKey, System.Data.DbType.String, entityKeyParameterValue);
                    break;
                default:
                        throw new DatabaseException(string.Format("不支持的数据类型{0}",dao.DatabaseType));
            }
            IBulkOps bulkOps = dao.ForBulkOps();
            bulkOps.ExecuteNonQuery(insertSql.ToString(), bulkValuesParameters);
            return tableName;
        }

        /// <summary>
        /// 创建用户临时表
        /// </summary>
        /// <param name="list">用户id</param>
        /// <param name="dao"></param>
        /// <returns>临时表名</returns>
        private static string CreateUserTmpTable(List<string> list, IDao dao)
        {
            // Follows the same steps as CreateEntityTmpTable, using the UKEY column of sys_users.
            // The placeholder prefix is chosen per database here rather than through
            // GetInsertSqlFromOracleSql.
            string orderGen = OrderGenerator.NewStringOrder();
            string tableName = "TmpUser_" + orderGen;
            string createSql = string.Format("Create  Table {0} as select UKEY from sys_users where 1=0 ", tableName);
            IDdlOps ddlOps = dao.ForDdlOps();
            ddlOps.DoCreate(createSql);
            TempTableDropper tableDropper = new TempTableDropper(tableName);
            tableDropper.DropTempTablesOnTransactionCompleted(dao);
            if (list == null || list.Count == 0)
            {
                return tableName;
            }
            string fieldEntityKey = "UKEY";
            StringBuilder insertSql = new StringBuilder();
            switch (dao.DatabaseType)
            {
                case DatabaseType.Oracle:
                    insertSql.Append(" insert into ");
                    insertSql.Append(tableName);
                    insertSql.Append("( UKEY ) values( :").Append(fieldEntityKey).Append(" )");
                    break;
                case DatabaseType.MySql:
                    insertSql.Append(" insert into ");
                    insertSql.Append(tableName);
                    insertSql.Append("( UKEY ) values( ?").Append(fieldEntityKey).Append(" )");
                    break;
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}",dao.DatabaseType));
            }
            string[] presinOrderListStr = new string[list.Count];
            presinOrderListStr = list.ToArray();
            BulkValuesParameter[] bulkValuesParameters = new BulkValuesParameter[1];
            bulkValuesParameters[0] = new BulkValuesParameter(fieldEntityKey, System.Data.DbType.String, presinOrderListStr);
            IBulkOps bulkOps = dao.ForBulkOps();
            bulkOps.ExecuteNonQuery(insertSql.ToString(), bulkValuesParameters);
            return tableName;
        }
        #endregion

    }
}
