/*
 * Persists audit-check error explanations in one table. UpdateExplainInfo loads the newest stored
 * row of each data-key, formula and wildcard group for one user code, and matches stored and
 * incoming items by KeyStr. Matches go to Update, which restamps the row and replaces its
 * description; the rest go to a bulk Insert. DeleteOldErrorExplain removes rows by entity key and
 * period text and skips entity keys flagged as invalid. ErrorExplainInfo is the incoming item and
 * ErrorExplainInfoEx the stored form; both build KeyStr through the same static method, which is
 * what lets the two sides match.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess;



namespace CaltaFen.ROL.DataTransfer.ErrorExplain
{
    public class ErrorExplainDao
    {
        /// <summary>
        /// Named-parameter prefix, added both in the SQL text and in the parameter names so that
        /// the two agree.
        /// </summary>
        private const string SQL_PARAM_MARK = ":";

        /// <summary>
        /// Supplies the Dao for every query and command in this class; set once by the constructor.
        /// </summary>
        private IContext _rolContext;

        public ErrorExplainDao(IContext rolContext)
        {
            _rolContext = rolContext;
        }

        /// <summary>
        /// 更新错误原因表
        /// 如果非最新模板审核结果（在数据库中存在相同的错误），那么只更新审核时间
        /// </summary>
        /// <param name="errorExplainInfos"></param>
        public void UpdateExplainInfo(List<ErrorExplainInfo> errorExplainInfos,string ucode)
        {
            // A null list throws, while an empty list returns before any database access.
            if (errorExplainInfos == null)
            {
                throw new ArgumentNullException("errorExplainInfos");
            }
            if (errorExplainInfos.Count == 0)
            {
                return;
            }

            // Half the count is only an initial capacity; either list can grow to hold every item.
            List<ErrorExplainInfoEx> insertInfos = new List<ErrorExplainInfoEx>(errorExplainInfos.Count / 2);
            List<ErrorExplainInfoEx> updateInfos = new List<ErrorExplainInfoEx>(errorExplainInfos.Count / 2);
            // Stored rows are read once, so the split between insert and update is made against
            // the table as it was before this call. Two incoming items with the same KeyStr that
            // is not yet stored are therefore both inserted.
            var infoDic = GetLatestCheckErrorInfo(GetTableName(), ucode);

            foreach (var info in errorExplainInfos)
            {
                ErrorExplainInfoEx oldInfo;
                if (infoDic.TryGetValue(info.KeyStr, out oldInfo))
                {
                    //这里时间取旧时间
                    var updateInfo = new ErrorExplainInfoEx(info, ucode, oldInfo.AddTime);
                    // The old AddTime is how Update finds the stored row in its WHERE clause; the
                    // new ADDTIME is taken from the clock inside Update.
                    updateInfos.Add(updateInfo);
                }
                else
                {
                    // Insert does not write this AddTime; it stamps its own current time.
                    var insertInfo = new ErrorExplainInfoEx(info, ucode, DateTime.Now);
                    insertInfos.Add(insertInfo);
                }
            }

            // Each helper runs only for a non-empty list, which Update needs because it executes
            // its first row before looking at the count.
            if (updateInfos.Count > 0)
            {
                Update(updateInfos);
            }
            if (insertInfos.Count > 0)
            {
                Insert(insertInfos);
            }
        }

        /// <summary>
        ///   删除指定实体的错误解释信息
        /// </summary>
        /// <param name="entityKeys"></param>
        public void DeleteOldErrorExplain(IList<string> entityKeys,InvalidEntityErrorInfos invalidEntityErrorInfos, string period)
        {
            // A null key list does nothing; a null invalidEntityErrorInfos means no key is
            // excluded.
            if (entityKeys == null)
            {
                return;
            }
            var deletEntityKey = new List<string>(entityKeys.Count);
            var infosIsNull = invalidEntityErrorInfos == null;
            //  从entityKeys剔除出非法实体的实体键
            foreach (var entityKey in entityKeys)
            {
                // Keys that IsEntityKeyExist reports are left out of the delete, so explanations
                // for those entities remain.
                if (infosIsNull || !invalidEntityErrorInfos.IsEntityKeyExist(entityKey))
                {
                    deletEntityKey.Add(entityKey);
                }
            }
            
            if (deletEntityKey.Count == 0)
            {
                return;
            }

            // The period goes into the SQL text rather than a parameter, so single quotes are
            // doubled. It is matched as a substring of DATAKEYINFO: period "P1" also matches rows
            // whose key contains "P10".
            var safePeriod = (period ?? string.Empty).Replace("'", "''");
            StringBuilder sb = new StringBuilder();
            sb.Append(" delete from ").Append(GetTableName()).Append(" where ENTITY_KEY = :EntityKey and DATAKEYINFO like '%").Append(safePeriod).Append("%'");
          
            // The remaining keys are passed as one array for :EntityKey and the statement is sent
            // once through the bulk-operations Dao.
            var paramValues = new BulkValuesParameter(SQL_PARAM_MARK + "EntityKey", DbType.String, deletEntityKey.ToArray());
            _rolContext.Dao.ForBulkOps().ExecuteNonQuery(sb.ToString(), new[] { paramValues });
        }

        /// <summary>
        /// 批量插入
        /// </summary>
        /// <param name="insertInfos"></param>
        private void Insert(List<ErrorExplainInfoEx> insertInfos)
        {
            // :表示sql参数

            var pDataKeyInfo = SQL_PARAM_MARK + "dataKeyInfo";
            // Each name here must match its placeholder below, and the values list follows the
            // same order as the column list.
            var pFmid = SQL_PARAM_MARK + "fmlId";
            var pErrorDesc = SQL_PARAM_MARK + "errorDesc";
            var pWildnumberInfos = SQL_PARAM_MARK + "wildcardnuminfos";
            var pUcode = SQL_PARAM_MARK + "ucode";
            var pAddtime = SQL_PARAM_MARK + "addtime";
            var pEntityKey = SQL_PARAM_MARK + "entityKey";
            var sb = new StringBuilder(256);

            sb.Append("insert into ").Append(GetTableName()).Append(" ( ");
            sb.Append(" ADDTIME ,");
            sb.Append("  ERROR_DESC ,");
            sb.Append("  FML_ID  ,");
            sb.Append("  UCODE , ");
            sb.Append("  DATAKEYINFO  ,");
            sb.Append("  WILDCARDNUMINFO , ");
            sb.Append(" ENTITY_KEY ) ");
            sb.Append(" values (").Append(pAddtime);
            sb.Append(",").Append(pErrorDesc);
            sb.Append(",").Append(pFmid);
            sb.Append(",").Append(pUcode);
            sb.Append(",").Append(pDataKeyInfo);
            sb.Append(",").Append(pWildnumberInfos);
            sb.Append(",").Append(pEntityKey);
            sb.Append(")");


            // Parallel arrays: index i of each array holds the values of insertInfos[i], and the
            // bulk call inserts one row per index.
            int arraySize = insertInfos.Count;

            var bul_addtime_array = new string[arraySize];
            var bul_errorinfo_array = new string[arraySize];
            var bul_frmId_array = new int[arraySize];
            var bul_ucode_array = new string[arraySize];
            var bul_entitykey_array = new string[arraySize];
            var bul_datakeyinfo_array = new string[arraySize];
            var bul_wildcardInfo_array = new string[arraySize];

            int index = 0;
            foreach (var insertInfo in insertInfos)
            {
                // ADDTIME is the current clock as a "yyyy-MM-dd HH:mm:ss" string, so all rows of
                // one call get nearly the same time.
                bul_addtime_array[index] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                bul_errorinfo_array[index] = insertInfo.ErrorInfo;
                bul_frmId_array[index] = insertInfo.FmlId;
                bul_ucode_array[index] = insertInfo.UserCode;
                bul_entitykey_array[index] = insertInfo.EntityKey;
                bul_datakeyinfo_array[index] = insertInfo.DataKeyInfo;
                bul_wildcardInfo_array[index] = insertInfo.WildCardInfo;
                index++;
            }

            // Each BulkValuesParameter binds one whole array to one placeholder; FML_ID is the
            // only Int32 value and the rest are strings.
            var rolBulkParams = new BulkValuesParameter[]
            {
                new BulkValuesParameter(pAddtime,DbType.String,bul_addtime_array),
                new BulkValuesParameter(pErrorDesc,DbType.String,bul_errorinfo_array),
                new BulkValuesParameter(pFmid,DbType.Int32,bul_frmId_array),
                new BulkValuesParameter(pUcode,DbType.String,bul_ucode_array),
                new BulkValuesParameter(pDataKeyInfo,DbType.String,bul_datakeyinfo_array),
                new BulkValuesParameter(pWildnumberInfos,DbType.String,bul_wildcardInfo_array),
                new BulkValuesParameter(pEntityKey,DbType.String,bul_entitykey_array),
            };

            var bulckSql = _rolContext.Dao.ForBulkOps();
            bulckSql.ExecuteNonQuery(sb.ToString(), rolBulkParams);
        }

        /// <summary>
        /// 批量更新
        /// </summary>
        /// <param name="updateInfos"></param>
        private void Update(List<ErrorExplainInfoEx> updateInfos)
        {
            // :代表sql参数
            var pDataKeyInfo = SQL_PARAM_MARK + "dataKeyInfo";
            // The statement sets a new ADDTIME and ERROR_DESC and finds the row by FML_ID, UCODE,
            // the old ADDTIME, DATAKEYINFO and WILDCARDNUMINFO; ENTITY_KEY is neither matched nor
            // changed.
            var pFmid = SQL_PARAM_MARK + "fmlId";
            var pErrorDesc = SQL_PARAM_MARK + "errorDesc";
            var pWildnumberInfos = SQL_PARAM_MARK + "wildcardnuminfos";
            var pUcode = SQL_PARAM_MARK + "ucode";
            var pAddtime = SQL_PARAM_MARK + "addtime";
            var pOldAddtime = SQL_PARAM_MARK + "addTimeOld";
            var sb = new StringBuilder(256);

            sb.Append("update ").Append(GetTableName()).Append(" set ");
            sb.Append(" ADDTIME = ").Append(pAddtime);
            sb.Append(" , ERROR_DESC = ").Append(pErrorDesc);
            sb.Append(" where FML_ID = ").Append(pFmid);
            sb.Append(" and UCODE = ").Append(pUcode);
            sb.Append(" and ADDTIME =").Append(pOldAddtime);
            sb.Append(" and DATAKEYINFO = ").Append(pDataKeyInfo);
            sb.Append(" and WILDCARDNUMINFO = ").Append(pWildnumberInfos);


            int arraySize = updateInfos.Count;
            var bul_addtime_array = new string[arraySize];
            var bul_errorinfo_array = new string[arraySize];
            var bul_frmId_array = new int[arraySize];
            var bul_ucode_array = new string[arraySize];
            // The old time uses the same seconds-precision layout that Insert writes, so any
            // fraction of a second is dropped.
            var bul_oldAddtime_array = new string[arraySize];
            var bul_datakeyinfo_array = new string[arraySize];
            var bul_wildcardInfo_array = new string[arraySize];
            int index = 0;
            foreach (var insertInfo in updateInfos)
            {
                bul_addtime_array[index] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                bul_errorinfo_array[index] = insertInfo.ErrorInfo;
                bul_frmId_array[index] = insertInfo.FmlId;
                bul_ucode_array[index] = insertInfo.UserCode;
                bul_oldAddtime_array[index] = insertInfo.AddTime.ToString("yyyy-MM-dd HH:mm:ss");
                bul_datakeyinfo_array[index] = insertInfo.DataKeyInfo;
                bul_wildcardInfo_array[index] = insertInfo.WildCardInfo;
                index++;
            }

            // The first row creates the command and its parameters, and the loop below reuses that
            // command, changing only the parameter values. At least one item is required because
            // index 0 is read unconditionally.
            index = 0;
            var p = _rolContext.Dao;

            var rolParams = new List<IDaParameter>();
            rolParams.Add(p.CreateParameter(pAddtime,DbType.String,bul_addtime_array[index]));
            rolParams.Add(p.CreateParameter(pErrorDesc, DbType.String, bul_errorinfo_array[index]));
            rolParams.Add(p.CreateParameter(pFmid, DbType.Int32, bul_frmId_array[index]));
            rolParams.Add(p.CreateParameter(pUcode, DbType.String, bul_ucode_array[index]));
            rolParams.Add(p.CreateParameter(pOldAddtime, DbType.String, bul_oldAddtime_array[index]));
            rolParams.Add(p.CreateParameter(pDataKeyInfo, DbType.String, bul_datakeyinfo_array[index]));
            rolParams.Add(p.CreateParameter(pWildnumberInfos, DbType.String, bul_wildcardInfo_array[index]));
            var cmd = p.CreateCommand(sb.ToString(), rolParams.ToArray());
            
            p.ExecuteNonQuery(cmd);
            index++;
            // Rows execute one by one, one round trip each: for 3 items, index 0 runs above and
            // indexes 1 and 2 run here.
            for (; index < updateInfos.Count; index++)
            {
                ((IDataParameter)cmd.Parameters[pAddtime]).Value = bul_addtime_array[index];
                ((IDataParameter)cmd.Parameters[pErrorDesc]).Value = bul_errorinfo_array[index];
                ((IDataParameter)cmd.Parameters[pFmid]).Value = bul_frmId_array[index];
                ((IDataParameter)cmd.Parameters[pUcode]).Value = bul_ucode_array[index];
                ((IDataParameter)cmd.Parameters[pOldAddtime]).Value = bul_oldAddtime_array[index];
                ((IDataParameter)cmd.Parameters[pDataKeyInfo]).Value = bul_datakeyinfo_array[index];
                ((IDataParameter)cmd.Parameters[pWildnumberInfos]).Value = bul_wildcardInfo_array[index];
                p.ExecuteNonQuery(cmd);
            }
        }





        /// <summary>
        /// 取得最近一次检查的错误信息 条件：按审核类型、实体key和 公式 编号、通配符编号 分组，如果有相同的错误，则最新的保留，旧的删除
        /// 
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="uCode"></param>
        /// <returns></returns>
        private Dictionary<string, ErrorExplainInfoEx> GetLatestCheckErrorInfo(string tableName, string uCode)
        {
            // uCode is embedded as a quoted literal with single quotes doubled; a null uCode
            // becomes an empty literal.
            var safeUCode = (uCode ?? string.Empty).Replace("'", "''");
            var sb = new StringBuilder(256);
            // The subquery finds the latest ADDTIME of each DATAKEYINFO, FML_ID, WILDCARDNUMINFO
            // and UCODE group for this user, and the join returns the full rows with that time, so
            // older rows of a group are not read.
            sb.Append(" select t.* ")
              .Append(" from ").Append(tableName).Append(" t  ")
               .Append(" inner join ( ")
                  .Append(" select t1.DATAKEYINFO,t1.FML_ID,t1.WILDCARDNUMINFO,t1.UCODE,max(t1.ADDTIME) MAXADDTIME ")
                  .Append(" from ").Append(tableName).Append(" t1 ")
                  .Append(" where t1.UCODE = '").Append(safeUCode).Append("' ")
                  .Append(" group by t1.DATAKEYINFO,t1.FML_ID,t1.WILDCARDNUMINFO,t1.UCODE ")
               .Append(" ) t2 ")
               .Append(" on ( t.DATAKEYINFO = t2.DATAKEYINFO and t.FML_ID = t2.FML_ID and ")
               .Append(" t.UCODE = '").Append(safeUCode).Append("' and ")
               .Append(" t.WILDCARDNUMINFO = t2.WILDCARDNUMINFO and t.UCODE = t2.UCODE and t.ADDTIME = t2.MAXADDTIME) ");

            var dic = new Dictionary<string, ErrorExplainInfoEx>();

            using (var reader = _rolContext.Dao.ExecuteReader(sb.ToString()))
            {
                while (reader.Read())
                {
                    //取出三个字段作为唯一key
                    string dataKeyInfo = reader["DATAKEYINFO"] is DBNull ? string.Empty : reader["DATAKEYINFO"].ToString();
                    int fmlId = reader["FML_ID"] is DBNull ? 0 : Convert.ToInt32(reader["FML_ID"]);
                    string entityKey = reader["ENTITY_KEY"] is DBNull ? string.Empty : reader["ENTITY_KEY"].ToString();
                    string wildCardInfo = reader["WILDCARDNUMINFO"] is DBNull ? string.Empty : reader["WILDCARDNUMINFO"].ToString();
                    string ucode = reader["UCODE"] is DBNull ? string.Empty : reader["UCODE"].ToString();
                    // DBNull values fall back to empty strings, 0 or DateTime.MinValue, so a
                    // stored null ADDTIME becomes MinValue, the old time that Update later matches
                    // on.
                    DateTime addTime = reader["ADDTIME"] is DBNull ? DateTime.MinValue : Convert.ToDateTime(reader["ADDTIME"]);
                    string errorDesc = reader["ERROR_DESC"] is DBNull ? string.Empty : reader["ERROR_DESC"].ToString();
                    var info = new ErrorExplainInfoEx(ucode, addTime, fmlId, errorDesc, wildCardInfo, dataKeyInfo, entityKey);
                    // KeyStr leaves out UCODE and ENTITY_KEY; when several rows share a key, for
                    // example rows tied on the latest ADDTIME, the last one read is kept.
                    dic[info.KeyStr] = info;
                }
            }
            return dic;
        }

        /// <summary>
        /// 返回错误叙述表名称。
        /// </summary>
        /// <returns></returns>
        private string GetTableName()
        {
            // Every statement in this class, deletes included, targets this one table.
            return "sys_check_errorexplain";
        }
    }

    /// <summary>
    /// Stored form of an explanation; all setters are private, so values come only from the two
    /// constructors.
    /// </summary>
    public class ErrorExplainInfoEx
    {
        /// <summary>
        /// Used when reading rows back; KeyStr is recomputed from the values read.
        /// </summary>
        public ErrorExplainInfoEx(string userCode, DateTime addTime, int fmlId, string errorInfo, string wildCardInfo, string dataKeyInfo, string entityKey)
        {
            UserCode = userCode;
            AddTime = addTime;
            FmlId = fmlId;
            ErrorInfo = errorInfo;
            WildCardInfo = wildCardInfo;
            DataKeyInfo = dataKeyInfo;
            EntityKey = entityKey;
            KeyStr = GetKeyStr(DataKeyInfo, FmlId, WildCardInfo);
        }

        /// <summary>
        /// Used when saving an incoming item: values come from info, and the user code and add time
        /// come from the caller. KeyStr is copied from info, which builds it with the same
        /// GetKeyStr, so both constructors agree for equal data.
        /// </summary>
        public ErrorExplainInfoEx(ErrorExplainInfo info,string userCode,DateTime addTime)
        {

            UserCode = userCode;
            AddTime = addTime;
            FmlId = info.FmlId;
            ErrorInfo = info.ErrorInfo;
            WildCardInfo = info.wildCardInfo;
            DataKeyInfo = info.DataKeyInfo;
            EntityKey = info.EntityKey;
            KeyStr = info.KeyStr;
        }

        /// <summary>
        /// 审核结果的用户编码
        /// </summary>
        public string UserCode { get; private set; }

        /// <summary>
        /// 审核操作的时间
        /// </summary>
        public DateTime AddTime { get; private set; }

        /// <summary>
        /// 审核的公式的编号
        /// </summary>
        public int FmlId { get; private set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorInfo { get; private set; }

        /// <summary>
        /// 错误组合通配符的编号信息
        /// </summary>
        public string WildCardInfo { get; private set; }

        /// <summary>
        /// 审核错误数据的键信息
        /// </summary>
        public string DataKeyInfo { get; private set; }

        /// <summary>
        /// 实体所对应的ID
        /// </summary>
        public string EntityKey { get; private set; }

        /// <summary>
        /// 用作去重的关键字
        /// </summary>
        public string KeyStr { get; private set; }

        /// <summary>
        /// Concatenates without a separator: data key "K1", formula 23 and wildcard "w" give
        /// "K123w". A null string part contributes nothing.
        /// </summary>
        public static string GetKeyStr(string dataKeyInfo, int fmlId, string wildCardInfo)
        {
            return dataKeyInfo + fmlId.ToString() + wildCardInfo;
        }

      
    }





    /// <summary>
    /// The isUpper flag is fixed at construction and decides whether FmlExpr is upper-cased.
    /// </summary>
    public class ErrorExplainInfo
    {
        private string _fmlCode;
        private string _fmlExpr;
        private readonly bool _isUpper;
        public ErrorExplainInfo(bool isUpper)
        {
            _isUpper = isUpper;
        }

        /// <summary>
        /// Values are assigned through the setters, so FmlExpr is recased by this instance's
        /// isUpper flag while FmlCode stays upper-case. KeyStr follows because it is computed on
        /// read.
        /// </summary>
        public ErrorExplainInfo(ErrorExplainInfo info,bool isUpper)
        { 
            _isUpper = isUpper;
            FmlCode = info.FmlCode;
            ErrorInfo = info.ErrorInfo;
            FormCode = info.FormCode;
            EntityKey = info.EntityKey;
            Period = info.Period;
            Fdhbm = info.Fdhbm;
            FmlExpr = info.FmlExpr;
            FmlId = info.FmlId;
            wildCardInfo = info.wildCardInfo;
            DataKeyInfo = info.DataKeyInfo;
            FormId = info.FormId;
        }

        /// <summary>
        /// 公式的编码
        /// </summary>
        public string FmlCode
        {
            get { return _fmlCode; }
            set
            {
                // Null or empty becomes string.Empty; any other value is stored upper-cased
                // whatever isUpper is, so "ab1" reads back as "AB1".
                if (string.IsNullOrEmpty(value))
                {
                    _fmlCode = string.Empty;
                    return;
                }
                _fmlCode = value.ToUpper();
            }
        }

        /// <summary>
        /// 提示信息描述：主要是单位名称等
        /// </summary>
        public string ErrorInfo { get; set; }

        /// <summary>
        /// 错误数据关联表的编码（当公式配置含有表名称时才能用到）
        /// </summary>
        public string FormCode { get; set; }

        /// <summary>
        /// 实体唯一标识（错误数据的实体标识）
        /// </summary>
        public string EntityKey { get; set; }

        /// <summary>
        /// 出现错误的时期
        /// </summary>
        public string Period { get; set; }

        /// <summary>
        /// 错误的sql语句
        /// </summary>
        public string Fdhbm { get; set; }

        /// <summary>
        /// 公式表达式
        /// </summary>
        public string FmlExpr
        {
            get { return _fmlExpr; }
            set
            {
                // Null or empty becomes string.Empty; otherwise the text is upper-cased only when
                // isUpper was true at construction.
                if (string.IsNullOrEmpty(value))
                {
                    _fmlExpr = string.Empty;
                    return;
                }
                _fmlExpr = _isUpper ? value.ToUpper() : value;
            }
        }

        /// <summary>
        /// 出现错误的公式ID
        /// </summary>
        public int FmlId { get; set; }

        /// <summary>
        /// 通配符编号
        /// </summary>
        public string wildCardInfo { get; set; }

        /// <summary>
        /// 检查的错误数据的键
        /// </summary>
        public string DataKeyInfo { get; set; }

        public int FormId { get; set; }

        /// <summary>
        /// 用作去重的关键字
        /// </summary>
        public string KeyStr
        {
            // Computed on every read, so it reflects later changes to DataKeyInfo, FmlId or
            // wildCardInfo; EntityKey and FormCode play no part in it.
            get { return ErrorExplainInfoEx.GetKeyStr(DataKeyInfo,FmlId,wildCardInfo); }
        }





    }
}
