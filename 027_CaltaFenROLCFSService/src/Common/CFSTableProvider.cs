/*
 * Maps each CfsTableType to its physical table name and to an Oracle-style sequence name, and
 * builds the "select … from dual" text that the sequence helpers run through an IDao. It also
 * derives names for adjustment tables, subject tables and primary keys, builds DAO parameter
 * arrays, and swaps the sort values of two rows. GetSuperRolContext and ClearCanAct form a pair.
 * The first saves the caller's authority tickets for a table's resource keys and swaps in
 * CfsAuthorityTicketImpl objects. The second puts the saved tickets back in the same order. The
 * only shared state is the DW resource key, which is computed once and cached in a static field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using System.Data;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.CFS.Service.Interfaces;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using com.miletra.authority;
using DbType = System.Data.DbType;

namespace CaltaFen.ROL.CFS.Service.Common
{
    public class CFSTableProvider
    {
        /// <summary>
        /// 获取表明
        /// </summary>
        /// <param name="tableType"></param>
        /// <returns></returns>
        public static string GetTableName(CfsTableType tableType)
        {
            // Every supported CfsTableType maps to exactly one table name, and any other value
            // throws NotImplementedException. When you add a type, also add it to GetSeqName if it
            // has a sequence.
            switch (tableType)
            {
                case CfsTableType.CldCompanies:
                    return "CFS_CldCompanies";
                case CfsTableType.CldCompSolution:
                    return "CFS_CldCompSolution";
                case CfsTableType.CldRuleDetail:
                    return "CFS_CldRuleDetail";
                case CfsTableType.CldRuleGroup:
                    return "CFS_CldRuleGroup";
                case CfsTableType.CldRules:
                    return "CFS_CLDRules";
                case CfsTableType.CldSysInfo:
                    return "CFS_CldSysInfo";
                case CfsTableType.CldTableList:
                    return "CFS_CldTableList";
                case CfsTableType.CommonSiDetail:
                    return "CFS_CommonSiDetail";
                case CfsTableType.CommonSubItem:
                    return "CFS_CommonSubItem";
                case CfsTableType.CompCldStatus:
                    return "CFS_CompCldStatus";
                case CfsTableType.CttSubItems:
                    return "CFS_CttSubItems";
                case CfsTableType.InderEctComp:
                    return "CFS_InderEctComp";
                // SegmentReport and StDetail have table names here but no case in GetSeqName, so
                // every sequence helper throws NotImplementedException for these two types.
                case CfsTableType.SegmentReport:
                    return "CFS_SegmentReport";
                case CfsTableType.StDetail:
                    return "CFS_StDetail";
                case CfsTableType.SegmentRpt:
                    return "CFS_SegmentRpt";
                case CfsTableType.SegmentRptDetail:
                    return "CFS_SRDetail";
                case CfsTableType.QueryCaliber:
                    return "CFS_QUERYCALIBER";
                case CfsTableType.QueryCaliberItem:
                    return "CFS_QUERYCALIBERITEM";
                case CfsTableType.WorkPaperTable:
                    return "CFS_WorkPaperTable";
                case CfsTableType.WptDetail:
                    return "CFS_WptDetail";
                case CfsTableType.Cfs_srdata:
                    return "cfs_srdata";
                case CfsTableType.Cfs_srcontent:
                    return "cfs_srcontent";
                default:
                    throw new NotImplementedException("不支持的参数表类型");
            }
        }

        /// <summary>
        /// 根据表名在源数据表中查找对应的源数据表ID
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static int GetTableID(IDao dao, string tableName)
        {
            // The name is embedded as a literal with single quotes doubled, so a name containing '
            // still forms valid SQL. A null name is looked up as an empty code.
            string sql = "select td_id from sys_tabledefine td where td.td_code='" + (tableName ?? string.Empty).Replace("'", "''") + "'";

            // Any failure, whether in the query or in converting td_id, is swallowed and the
            // method falls through to -1.
            try
            {
                using (IDaReader reader = dao.ExecuteReader(sql))
                {
                    // Only the first row counts; the method returns from inside the loop, so any
                    // further matching rows are ignored.
                    while (reader.Read())
                    {
                        return Convert.ToInt32(reader[0].ToString());
                    }
                }
            }
            catch (System.Exception ex)
            {
            	
            }
           

            // Reached when no row matches or the lookup failed; callers must treat -1 as "not
            // defined".
            return -1;
        }



        /// <summary>
        /// 主键约束的命名规范
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static string GetParmaryKeyName(string tableName)
        {
            // Example: "CFS_CldRules" gives "PK_CFS_CldRules".
            return "PK_" + tableName;
        }

        /// <summary>
        /// 索引的命名规范
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static string GetIndexName(string tableName, string indexName)
        {
            return "";
        }

        /// <summary>
        /// 获取项目参数表的自增字段在语句中的表达
        /// </summary>
        /// <param name="tableType"></param>
        /// <returns></returns>
        public static string GetSeqFieldForNext(CfsTableType tableType)
        {
            // Produces a fragment for use inside another statement. For example, CldRules gives
            // "seq_CFS_CLDRULES.nextval", which advances the sequence each time the statement
            // runs.
            return GetSeqName(tableType) + ".nextval";
        }

        /// <summary>
        /// 获取项目参数表的自增字段在语句中的表达
        /// </summary>
        /// <param name="tableType"></param>
        /// <returns></returns>
        public static string GetSeqFieldForCur(CfsTableType tableType)
        {
            // Example: CldRules gives "seq_CFS_CLDRULES.currval". Oracle only accepts currval
            // after nextval has been used in the same session.
            return GetSeqName(tableType) + ".currval";
        }

        /// <summary>
        /// 获取获取currval的语句
        /// </summary>
        /// <param name="tableType"></param>
        /// <returns></returns>
        public static string GetSqlForCurSeq(CfsTableType tableType)
        {
            // Example: CldRules gives "select seq_CFS_CLDRULES.currval from dual". It fails in
            // Oracle unless nextval was read earlier in the same session.
            return string.Format("select {0}.{1} from {2}",
                                 GetSeqName(tableType), "currval", "dual");
        }

        /// <summary>
        /// 获取获取nextval的语句
        /// </summary>
        /// <param name="tableType"></param>
        /// <returns></returns>
        public static string GetSqlForNextSeq(CfsTableType tableType)
        {
            // Each execution of this query consumes one sequence value, even if the caller then
            // discards it.
            return string.Format("select {0}.{1} from {2}",
                                 GetSeqName(tableType), "nextval", "dual");
        }

        /// <summary>
        /// 获取自增序列的nextval
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="tableType"></param>
        /// <returns></returns>
        public static int GetSeqValueForNext(IDao dao, CfsTableType tableType)
        {
            // Runs the nextval query and converts the scalar with Convert.ToInt32. A sequence
            // value beyond the int range throws OverflowException instead of wrapping.
            return Convert.ToInt32(dao.ExecuteScalar(GetSqlForNextSeq(tableType)));
        }

        /// <summary>
        /// 获取自增序列的nextval
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="tableType"></param>
        /// <returns></returns>
        public static int GetSeqValueForNextEx(IDao dao, CfsTableType tableType)
        {
            // Runs the same nextval query as GetSeqValueForNext, so each call also consumes one
            // value.
            return Convert.ToInt32(dao.ExecuteScalar(GetSqlForNextSeq(tableType)));
        }

        /// <summary>
        /// 获取自增序列的currval
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="tableType"></param>
        /// <returns></returns>
        public static int GetSeqValueForCur(IDao dao, CfsTableType tableType)
        {
            // Reads the session's current value without advancing it, so it returns the same
            // number that the last nextval in this session handed out.
            return Convert.ToInt32(dao.ExecuteScalar(GetSqlForCurSeq(tableType)));
        }

        /// <summary>
        /// 获取表对应的自增序列的名称
        /// </summary>
        /// <param name="tableType"></param>
        /// <returns></returns>
        private static string GetSeqName(CfsTableType tableType)
        {
            // Table types listed in GetTableName but missing here reach the default and throw.
            switch (tableType)
            {
                case CfsTableType.CldCompanies:
                    return "seq_CFS_CLDCOMPANIES";
                case CfsTableType.CldCompSolution:
                    return "seq_CFS_CLDCOMPSOLUTION";
                case CfsTableType.CldRuleDetail:
                    return "seq_CFS_CLDRULEDETAIL";
                case CfsTableType.CldRuleGroup:
                    return "seq_CFS_CLDRULEGROUP";
                case CfsTableType.CldRules:
                    return "seq_CFS_CLDRULES";
                case CfsTableType.CldSysInfo:
                    return "seq_CFS_CLDSYSINFO";
                case CfsTableType.CldTableList:
                    return "seq_CFS_CLDTABLELIST";
                case CfsTableType.CommonSiDetail:
                    return "seq_CFS_COMMONSIDETAIL";
                case CfsTableType.CommonSubItem:
                    return "seq_CFS_COMMONSUBITEM";
                case CfsTableType.CompCldStatus:
                    return "seq_CFS_COMPCLDSTATUS";
                case CfsTableType.CttSubItems:
                    return "seq_CFS_CTTSUBITEMS";
                case CfsTableType.InderEctComp:
                    return "seq_CFS_INDERECTCOMP";
                case CfsTableType.SegmentRpt:
                    return "seq_CFS_SEGMENTRPT";
                case CfsTableType.SegmentRptDetail:
                    return "seq_CFS_SRDETAIL";
                case CfsTableType.QueryCaliber:
                    return "seq_CFS_QUERYCALIBER";
                case CfsTableType.QueryCaliberItem:
                    return "seq_CFS_QUERYCALIBERITEM";
                case CfsTableType.WorkPaperTable:
                    return "seq_CFS_WORKPAPERTABLE";
                case CfsTableType.WptDetail:
                    return "seq_CFS_WPTDETAIL";
                case CfsTableType.Cfs_srdata:
                    return "seq_cfs_srdata";
                case CfsTableType.Cfs_srcontent:
                    return "seq_cfs_srcontent";
                default:
                    throw new NotImplementedException("不支持的参数表类型");
            }
        }

        /// <summary>
        /// 获取Dao参数数组
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="fieldParams"></param>
        /// <returns></returns>
        public static IDaParameter[] GetParam(IDao dao, List<FieldParam<object>> fieldParams)
        {
            // The array has the same length and order as fieldParams; an empty list gives an empty
            // array.
            IDaParameter[] daParameters = new IDaParameter[fieldParams.Count];
            for (int i = 0; i < fieldParams.Count; i++)
            {
                // Each parameter is created by the supplied dao, so its type matches that
                // connection's provider.
                IDaParameter param = dao.CreateParameter();
                param.DbType = fieldParams[i].FieldDbType;
                param.ParameterName = fieldParams[i].FieldName;
                param.Value = fieldParams[i].FieldValue;
                daParameters[i] = param;
            }
            return daParameters;
        }

        public static string GetAdjName(int taskID)
        {
            // Task IDs below 100000 use the long prefix. For example, 99999 gives
            // "CFS_ADJUSTMENT_99999" and 100000 gives "CFS_AJM_100000". Negative IDs also take the
            // first form.
            if (taskID < 100000)
            {
                return "CFS_ADJUSTMENT_" + taskID;
            }
            else
            {
                return "CFS_AJM_" + taskID;
            }
        }

        /// <summary>
        /// An empty string means "not yet resolved". Once set, the value stays for the life of the
        /// process.
        /// </summary>
        private static string _dwResKey = string.Empty;

        private static string DWResKey
        {
            get
            {
                // The first read looks up the table whose code is "DW" and its default entity
                // view, then caches the result. Later reads skip the lookup, so a change to those
                // definitions after the first read is not picked up.
                if (string.IsNullOrEmpty(_dwResKey))
                {
                    IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
                    IDataDefinitionsRuntimeController dataDefinitionsRuntimeController = manager.GetRuntimeController();
                    TableDefine table = dataDefinitionsRuntimeController.QueryTableDefineByCode("DW");
                    IEntityViewRuntimeController entityViewRuntimeController = manager.GetEntityViewRuntimeController();
                    EntityViewDefine entityViewDefine = entityViewRuntimeController.GetDefaultEntityViewByTable(table.ID);
                    // The key is "et_" followed by the entity view ID. For example, view 42 gives
                    // "et_42".
                    _dwResKey = "et_" + entityViewDefine.ID;
                }
                return _dwResKey;
            }
        }

        /// <summary>
        /// Collects the distinct authority resource keys that guard a table's business-key fields.
        /// The ClearCanAct restore relies on this method returning the same keys in the same order
        /// as it did in GetSuperRolContext.
        /// </summary>
        private static List<string> GetDwResKey(TableDefine table, IContext rolContext)
        {
            List<string> keys = new List<string>();
            // A null table yields an empty list, so only sys_fields and the DW key get replaced.
            if(table != null)
            {
                
                IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
                IDataDefinitionsRuntimeController dataDefinitionsRuntimeController = manager.GetRuntimeController();
                IEntityViewRuntimeController entityViewRuntimeController = manager.GetEntityViewRuntimeController();
                ISimpleAccess dataAccessProvider = DefaultDataAccessProvider.NewSimpleAccess(rolContext);
                IDataDefinitionsRuntimeController runtimeController = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                foreach (int fieldId in table.BizKeyFieldsID)
                {
                    FieldDefine field = runtimeController.QueryFieldDefine(fieldId);
                    string resKey = null;
                    FieldDefine fd = field;
                    // Follows the field's ReferField chain until it finds a field whose owner
                    // table is registered as a resource category "et_<ownerTableID>". The first
                    // registered owner along the chain wins.
                    while(resKey == null)
                    {
                        if(((com.miletra.authority.resources.ResourceRegistry)com.miletra.authority.Integration.Default).getResourceCategory("et_" + fd.OwnerTableID) != null)
                        {
                            resKey = "et_" + fd.OwnerTableID;
                        }
                        // A ReferField of 0 ends the chain. If no owner table was registered,
                        // resKey stays null and this field adds no key.
                        if(fd.ReferField == 0)
                        {
                            break;
                        }
                        fd = dataDefinitionsRuntimeController.QueryFieldDefine(fd.ReferField);
                    }
                    // Two key fields that lead to the same owner table add that key only once.
                    if(resKey != null && !keys.Contains(resKey))
                    {
                        keys.Add(resKey);
                    }
                }
            }
            return keys;
        }

        /// <summary>
        /// Returns the saved tickets in a fixed order: one for each key from GetDwResKey, then
        /// sys_fields if it is not among those keys, then the DW key if it is not among them. Each
        /// of these slots is replaced by a new CfsAuthorityTicketImpl. The returned object must be
        /// handed unchanged to ClearCanAct.
        /// </summary>
        public static object GetSuperRolContext(TableDefine table, string dataArea, IContext rolContext)
        {

            List<string> keys = GetDwResKey(table, rolContext);
            List<object> resutKeys = new List<object>();
            foreach (string key in keys)
            {
                // The existing ticket is read before it is replaced, so it can be restored later.
                resutKeys.Add(rolContext.GetRolContext().GetAuthorityTicket(key));
                rolContext.GetRolContext().SetAuthorityTicket(key, new CfsAuthorityTicketImpl());
            }
            // sys_fields is always replaced, but it is appended only once, even when a business
            // key already resolved to it.
            if (!keys.Contains("sys_fields"))
            {
                AuthorityTicket sys_fields_resKey = rolContext.GetRolContext().GetAuthorityTicket("sys_fields");
                rolContext.GetRolContext().SetAuthorityTicket("sys_fields", new CfsAuthorityTicketImpl());
                resutKeys.Add(sys_fields_resKey);
            }
            // The DW key is added last. ClearCanAct reads it from the same position.
            if (!keys.Contains(DWResKey))
            {
                AuthorityTicket dw_resKey = rolContext.GetRolContext().GetAuthorityTicket(DWResKey);
                rolContext.GetRolContext().SetAuthorityTicket(DWResKey, new CfsAuthorityTicketImpl());
                resutKeys.Add(dw_resKey);
            }

            return resutKeys;
        }

        public static void ClearCanAct(TableDefine table,string dataArea, IContext rolContext, object currentresKey)
        {
            // The cast expects the list that GetSuperRolContext returned; any other object throws
            // InvalidCastException.
            System.Collections.IList currents = (System.Collections.IList)currentresKey;
            List<string> keys = GetDwResKey(table, rolContext);
            // i walks the saved list in the order it was filled. If GetDwResKey now returns a
            // different set of keys, tickets would be restored to the wrong keys.
            int i = 0;
            foreach (string key in keys)
            {
                
                rolContext.GetRolContext().SetAuthorityTicket(key,(AuthorityTicket)(currents[i++]));
            }
            if (!keys.Contains("sys_fields"))
            {
                rolContext.GetRolContext().SetAuthorityTicket("sys_fields", (AuthorityTicket)(currents[i++]));
            }
            if (!keys.Contains(DWResKey))
            {
                rolContext.GetRolContext().SetAuthorityTicket(DWResKey, (AuthorityTicket)(currents[i++]));
            }
        }

        /// <summary>
        /// 获取科目表名称
        /// </summary>
        /// <param name="cldSystem"></param>
        /// <param name="paramtype"></param>
        /// <returns></returns>
        public static string GetSubjectTableName(CldSystem cldSystem,CfsParamType paramtype)
        {
            string name = "";
            // A null system or a non-positive ID gives an empty name instead of throwing.
            if (cldSystem!=null&&cldSystem.CldSysId>0)
            {
                // For example, system 12 at design time gives "DES_CFS_SUB_12", and at run time
                // gives "CFS_SUB_12".
                name = (paramtype == CfsParamType.cfs_DesignTime ? "DES_" : "") + "CFS_SUB_" + cldSystem.CldSysId;
            }
            return name;
        }
        /// <summary>
        /// 获取科目表名称
        /// </summary>
        /// <param name="cldsystemId"></param>
        /// <param name="paramtype"></param>
        /// <returns></returns>
        public static string GetSubjectTableNameByTaskAndCldSystemId(int cldsystemId,  CfsParamType paramtype)
        {
            string name = "";
            // Same naming as GetSubjectTableName, but taking the ID directly. An ID of 0 or less
            // gives "".
            if (cldsystemId > 0)
            {
                name = (paramtype == CfsParamType.cfs_DesignTime ? "DES_" : "") + "CFS_SUB_" + cldsystemId;
            }
            return name;
        }

        /// <summary>
        /// 给定表名，进行原地上移或者下移一个位置
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="primaryKey">当前顺序所在字段</param>
        /// <param name="columnName">#顺序字段#</param>
        public static void UpDown(IDao dao, int pre,int next,  string tableName, string primaryKey, string columnName)
        {
            if (dao.ExistsTable(tableName))
            {
                // The key value is inserted without quotes, so primaryKey must be a numeric
                // column.
                string selectSql = @"select " + columnName + " from " + tableName + " where " + primaryKey + "={0}";
                // Both sort values are read before either update, so the second update still
                // writes the original value of the first row.
                string preSortId = dao.ExecuteScalar(string.Format(selectSql, pre)).ToString();
                string nextSortId = dao.ExecuteScalar(string.Format(selectSql, next)).ToString();

                // The two updates swap the values. For example, if row pre has sort "3" and row
                // next has "4", pre becomes "4" and next becomes "3". The values are written as
                // quoted strings with single quotes doubled.
                string updateSql = @"update " + tableName + " set " + columnName + "='{0}' where " + primaryKey + "={1}";
                dao.ExecuteNonQuery(string.Format(updateSql, nextSortId.Replace("'", "''"), pre));
                dao.ExecuteNonQuery(string.Format(updateSql, preSortId.Replace("'", "''"),next));
            }
            else
            {
                // A table that does not exist raises an exception instead of being skipped.
                throw new Exception(string.Format("表{0}不存在", tableName));
            }
        }
    }
}
