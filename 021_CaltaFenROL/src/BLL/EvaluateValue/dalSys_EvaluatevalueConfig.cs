/*
 * Reads and writes rows of the SYS_EVALUATEVALUECONFIG table, where each row links a unite unit,
 * an evaluate unit and an un-evaluate unit inside one task, by building SQL text and running it
 * through a shared dao. Every string value placed in SQL first passes through SafeValue, and the
 * column-name constants serve both for building statements and for reading result columns back
 * into Sys_EvaluatevalueConfiginfo models. Rows within a task are listed in Eu_Timestamp order,
 * and UpdateTwoEuTimestamp swaps two rows' timestamps, which swaps their places in that list. The
 * check methods count matching rows so callers can refuse a save before calling Add or Update.
 * CreateTableSYS_EVALUATEVALUECONFIG creates the table when it does not exist yet.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Collections.Generic;

namespace CaltaFen.ROL.BLL.EvaluateValue
{
    /// <summary>
    /// 数据访问类:SYS_EVALUATEVALUECONFIG
    /// </summary>
    public class dalSys_EvaluatevalueConfig
    {
        #region  BasicMethod

        /// <summary>
        /// Data access object taken from the current application context when the instance is
        /// built; every query and statement in this class runs through it.
        /// </summary>
        private CaltaFen.Nep.DA.IDao dao;
        public dalSys_EvaluatevalueConfig()
        { dao = CaltaFen.Nep.AppUtils.CurrentContext.Dao; }
        /// <summary>
        /// Table name used by the insert, update, delete and table-creation code; the select
        /// statements spell the table name out themselves.
        /// </summary>
        public const string ConstTableName = "SYS_EVALUATEVALUECONFIG";
        #region base
        /// <summary>
        /// Column names, used both to build SQL text and as keys when reading a DataRow or
        /// IDataReader, so a rename here must match the aliases in the select lists.
        /// </summary>
        public const string EuConfigid = "Eu_Configid";
        public const string Uniteunit = "Uniteunit";
        public const string Evaluateunit = "Evaluateunit";
        public const string UnEvaluateunit = "UnEvaluateunit";
        public const string TaskId = "TaskId";
        public const string DataAreaCode = "DataAreaCode";
        public const string EuTimestamp = "Eu_Timestamp";
        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SafeValue(string value)
        {
            // Doubles each single quote so that the value stays inside the quoted SQL literal it
            // is placed in, e.g. O'Neil becomes O''Neil; null passes through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        #region Exists
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool CheckunitAlreadyUsed(string uniteUnit, string evaluateUnit, string unEvaluateunit, string configId)
        {
            // Escapes the three unit values once here because each is placed into the query three
            // times below.
            uniteUnit = SafeValue(uniteUnit);
            evaluateUnit = SafeValue(evaluateUnit);
            unEvaluateunit = SafeValue(unEvaluateunit);
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from SYS_EVALUATEVALUECONFIG");
            strSql.Append(" where  1=1 ");
            // Matches any row where any of the three unit columns equals any of the three given
            // values, which is nine comparisons in all; e.g. inputs A, B, C match a stored row
            // whose UnEvaluateunit is A.
            strSql.Append(" and  (Uniteunit='" + uniteUnit + "' or Evaluateunit='" + uniteUnit + "' or UnEvaluateunit='" + uniteUnit + "'  ");
            strSql.Append(" or   Uniteunit='" + evaluateUnit + "' or Evaluateunit='" + evaluateUnit + "' or UnEvaluateunit='" + evaluateUnit + "'  ");
            strSql.Append(" or   Uniteunit='" + unEvaluateunit + "' or Evaluateunit='" + unEvaluateunit + "' or UnEvaluateunit='" + unEvaluateunit + "'  )");
            // When a config id is given, that row is left out of the count, so a row being edited
            // does not count as a clash with itself.
            if (!string.IsNullOrEmpty(configId))
            {
                strSql.Append(" and Eu_Configid<>'" + SafeValue(configId) + "'");
            }

            // The count comes back as an object and is compared as text; any value other than "0"
            // means at least one other row already uses one of the units.
            if (dao.ExecuteScalar(strSql.ToString()).ToString() != "0")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool CheckunitAlreadyUsedInTask(string uniteUnit, string evaluateUnit, string unEvaluateunit, int taskId, string configId)
        {
            uniteUnit = SafeValue(uniteUnit);
            evaluateUnit = SafeValue(evaluateUnit);
            unEvaluateunit = SafeValue(unEvaluateunit);
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from SYS_EVALUATEVALUECONFIG");
            strSql.Append(" where  1=1 ");
            // Same nine-way unit check as CheckunitAlreadyUsed, limited to one task; the integer
            // task id is formatted straight into the SQL without quotes.
            strSql.Append(string.Format(" and  taskid =  {0} ", taskId));
            strSql.Append(" and  (Uniteunit='" + uniteUnit + "' or Evaluateunit='" + uniteUnit + "' or UnEvaluateunit='" + uniteUnit + "'  ");
            strSql.Append(" or   Uniteunit='" + evaluateUnit + "' or Evaluateunit='" + evaluateUnit + "' or UnEvaluateunit='" + evaluateUnit + "'  ");
            strSql.Append(" or   Uniteunit='" + unEvaluateunit + "' or Evaluateunit='" + unEvaluateunit + "' or UnEvaluateunit='" + unEvaluateunit + "'  )");
            if (!string.IsNullOrEmpty(configId))
            {
                strSql.Append(" and Eu_Configid<>'" + SafeValue(configId) + "'");
            }

            if (dao.ExecuteScalar(strSql.ToString()).ToString() != "0")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion  Exists

        #region  Method
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public void Add(Sys_EvaluatevalueConfiginfo model)
        {
            StringBuilder strSql = new StringBuilder();
            StringBuilder strSql1 = new StringBuilder();
            StringBuilder strSql2 = new StringBuilder();
            // Builds the column list and the values list side by side, each entry followed by a
            // comma, so both lists always hold the same number of entries in the same order; a
            // null string property is left out of both lists, so the insert never writes that
            // column.
            if (model.EuConfigid != null)
            {
                strSql1.Append(EuConfigid);
                strSql1.Append(",");
                strSql2.Append("'" + SafeValue(model.EuConfigid) + "'");
                strSql2.Append(",");
            }
            if (model.Uniteunit != null)
            {
                strSql1.Append(Uniteunit);
                strSql1.Append(",");
                strSql2.Append("'" + SafeValue(model.Uniteunit) + "'");
                strSql2.Append(",");
            }
            if (model.Evaluateunit != null)
            {
                strSql1.Append(Evaluateunit);
                strSql1.Append(",");
                strSql2.Append("'" + SafeValue(model.Evaluateunit) + "'");
                strSql2.Append(",");
            }
            if (model.UnEvaluateunit != null)
            {
                strSql1.Append(UnEvaluateunit);
                strSql1.Append(",");
                strSql2.Append("'" + SafeValue(model.UnEvaluateunit) + "'");
                strSql2.Append(",");
            }
            // A default timestamp is replaced by the current time on the passed model itself, so
            // the caller sees the stamped value after Add; this timestamp sets the row's place in
            // GetModelList order.
            if (model.Eu_timestamp == default(DateTime)) { model.Eu_timestamp = DateTime.Now; }
            strSql1.Append(EuTimestamp);
            strSql1.Append(",");
            // Formats the timestamp with two fractional digits and hands it to the database's
            // to_timestamp with a matching format mask, so the stored value keeps hundredths of a
            // second.
            strSql2.Append("to_timestamp('" + model.Eu_timestamp.ToString("yyyy-MM-dd HH:mm:ss.ff") + "','yyyy-mm-dd hh24:mi:ssxff')");
            strSql2.Append(",");
            if (model.DataAreaCode != null)
            {
                strSql1.Append(DataAreaCode);
                strSql1.Append(",");
                strSql2.Append("'" + SafeValue(model.DataAreaCode) + "'");
                strSql2.Append(",");
            }
            // TaskId is always written, as a bare number; because it and Eu_Timestamp are always
            // present, both lists are never empty when their last comma is stripped.
            strSql1.Append(TaskId);
            strSql1.Append(",");
            strSql2.Append(model.TaskID);
            strSql2.Append(",");
            strSql.Append(" insert into ");
            strSql.Append(ConstTableName);
            strSql.Append("(");
            // Remove(Length - 1) drops the trailing comma left by the last appended entry.
            strSql.Append(strSql1.ToString().Remove(strSql1.Length - 1));
            strSql.Append(")");
            strSql.Append(" values ");
            strSql.Append("(");
            strSql.Append(strSql2.ToString().Remove(strSql2.Length - 1));
            strSql.Append(")");
            dao.ExecuteNonQuery(strSql.ToString());
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public void Update(Sys_EvaluatevalueConfiginfo model)
        {
            // Builds a set list from the model in the same way as Add, skipping null string
            // properties, and finds the row by Eu_Configid.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" update ");
            strSql.Append(ConstTableName);
            strSql.Append(" set ");
            if (model.EuConfigid != null)
            {
                strSql.Append(EuConfigid).Append("=");
                strSql.Append("'" + SafeValue(model.EuConfigid) + "'");
                strSql.Append(",");
            }
            if (model.Uniteunit != null)
            {
                strSql.Append(Uniteunit).Append("=");
                strSql.Append("'" + SafeValue(model.Uniteunit) + "'");
                strSql.Append(",");
            }
            if (model.Evaluateunit != null)
            {
                strSql.Append(Evaluateunit).Append("=");
                strSql.Append("'" + SafeValue(model.Evaluateunit) + "'");
                strSql.Append(",");
            }
            if (model.UnEvaluateunit != null)
            {
                strSql.Append(UnEvaluateunit).Append("=");
                strSql.Append("'" + SafeValue(model.UnEvaluateunit) + "'");
                strSql.Append(",");
            }
            if (model.DataAreaCode != null)
            {
                strSql.Append(DataAreaCode).Append("=");
                strSql.Append("'" + SafeValue(model.DataAreaCode) + "'");
                strSql.Append(",");
            }

            // Unlike Add, the timestamp is written as given, with no replacement of a default
            // value, so callers should pass the model's current timestamp to keep its place in the
            // order.
            strSql.Append(EuTimestamp).Append("=");
            strSql.Append("to_timestamp('" + model.Eu_timestamp.ToString("yyyy-MM-dd HH:mm:ss.ff") + "','yyyy-mm-dd hh24:mi:ssxff')");
            strSql.Append(",");

            strSql.Append(TaskId).Append("=");
            strSql.Append(model.TaskID);
            strSql.Append(",");

            // TaskId is always the last assignment, so the last comma in the text is its trailing
            // one and is removed before the where clause.
            int n = strSql.ToString().LastIndexOf(",");
            strSql.Remove(n, 1);
            strSql.Append(" where Eu_Configid='" + SafeValue(model.EuConfigid) + "'  ");
            dao.ExecuteNonQuery(strSql.ToString());
        }
        /// <summary>
        /// 删除一条数据
        /// </summary>
        public void Delete(string Eu_configid)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append(" delete from ");
            strSql.Append(ConstTableName);
            strSql.Append(" where ");
            // Removes every row with the given config id; no existence check is made first.
            strSql.Append("   Eu_Configid='" + SafeValue(Eu_configid) + "'");
            dao.ExecuteNonQuery(strSql.ToString());
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public Sys_EvaluatevalueConfiginfo GetModel(string Eu_configid)
        {
            StringBuilder strSql = new StringBuilder();
            // The timestamp is selected as text under the alias eu_timestamp, which matches the
            // EuTimestamp constant used to read it back, and is turned back into a DateTime by
            // Convert.ToDateTime.
            strSql.Append(@"select Eu_Configid,Uniteunit,Evaluateunit,UnEvaluateunit,TaskId,DataAreaCode,to_char(eu_timestamp,'yyyy-mm-dd   hh24:mi:ssxff') as  eu_timestamp 
              from sys_evaluatevalueconfig
             ");
            strSql.Append(" where sys_evaluatevalueconfig.Eu_Configid='" + SafeValue(Eu_configid) + "'  ");
            Sys_EvaluatevalueConfiginfo model = new Sys_EvaluatevalueConfiginfo();
            DataSet ds = dao.ExecuteDataSet(strSql.ToString());
            // Only the first returned row is used; when no row matches, null is returned rather
            // than an empty model.
            if (ds.Tables[0].Rows.Count > 0)
            {

                model.EuConfigid = ds.Tables[0].Rows[0][EuConfigid].ToString();
                model.Uniteunit = ds.Tables[0].Rows[0][Uniteunit].ToString();
                model.Evaluateunit = ds.Tables[0].Rows[0][Evaluateunit].ToString();
                model.UnEvaluateunit = ds.Tables[0].Rows[0][UnEvaluateunit].ToString();
                // A null TaskId is read as 0; the string columns go through ToString, so a
                // database null becomes an empty string.
                model.TaskID = ds.Tables[0].Rows[0][TaskId] == DBNull.Value ? 0 : Convert.ToInt32(ds.Tables[0].Rows[0][TaskId]);
                model.DataAreaCode = ds.Tables[0].Rows[0][DataAreaCode].ToString();
                model.Eu_timestamp = Convert.ToDateTime(ds.Tables[0].Rows[0][EuTimestamp]);
                return model;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet GetList(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  Eu_Configid,Uniteunit,Evaluateunit,UnEvaluateunit,TaskId,DataAreaCode,to_char(eu_timestamp,'yyyy-mm-dd   hh24:mi:ssxff') as  eu_timestamp  ");
            strSql.Append(" FROM SYS_EVALUATEVALUECONFIG ");
            // strWhere is appended as raw SQL with no escaping, so callers must pass finished
            // condition text; it must not be null, since Trim is called on it, and blank text
            // returns every row.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            return dao.ExecuteDataSet(strSql.ToString());
        }

        /// <summary>
        /// 按任务查询数据列表
        /// </summary>
        public List<Sys_EvaluatevalueConfiginfo> GetModelList(int TaskID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  ");
            strSql.Append(" Eu_Configid,Uniteunit,Evaluateunit,UnEvaluateunit,TaskId,DataAreaCode,to_char(eu_timestamp,'yyyy-mm-dd   hh24:mi:ssxff') as  eu_timestamp ");
            strSql.Append(" from SYS_EVALUATEVALUECONFIG ");
            // Rows come back oldest timestamp first; this order is what UpdateTwoEuTimestamp
            // changes when it swaps two rows' timestamps.
            strSql.Append(" where  TaskId=" + TaskID);
            strSql.Append(" order by   eu_timestamp asc");
            List<Sys_EvaluatevalueConfiginfo> modelList = new List<Sys_EvaluatevalueConfiginfo>();
            // The reader is disposed by the using block after all rows have been copied into
            // models.
            using (IDataReader dr = dao.ExecuteReader(strSql.ToString()))
            {
                while (dr.Read())
                {
                    Sys_EvaluatevalueConfiginfo model = new Sys_EvaluatevalueConfiginfo();
                    model.EuConfigid = dr[EuConfigid].ToString();
                    model.Uniteunit = dr[Uniteunit].ToString();
                    model.Evaluateunit = dr[Evaluateunit].ToString();
                    model.UnEvaluateunit = dr[UnEvaluateunit].ToString();
                    model.TaskID = dr[TaskId] == DBNull.Value ? 0 : Convert.ToInt32(dr[TaskId]);
                    model.DataAreaCode = dr[DataAreaCode].ToString();
                    // Here a null timestamp becomes the current time, while GetModel,
                    // GetModelByConfigs and GetModelByCondition pass the column straight to
                    // Convert.ToDateTime.
                    model.Eu_timestamp = dr[EuTimestamp] is DBNull ? DateTime.Now : Convert.ToDateTime(dr[EuTimestamp]);
                    modelList.Add(model);
                }
            }
            return modelList;
        }

        /// <summary>
        /// 按Eu_Config获取对象信息
        /// </summary>
        public List<Sys_EvaluatevalueConfiginfo> GetModelByConfigs(string[] configs)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  ");
            strSql.Append(" Eu_Configid,Uniteunit,Evaluateunit,UnEvaluateunit,TaskId,DataAreaCode,to_char(eu_timestamp,'yyyy-mm-dd   hh24:mi:ssxff')  as  eu_timestamp ");
            strSql.Append(" from SYS_EVALUATEVALUECONFIG ");
            // Each id is quoted and escaped, then the quoted ids are grouped into comma-joined
            // chunks of under 1000 characters each.
            var configList = GetValueOfInForLongString(configs.Select(c => "'" + SafeValue(c) + "'").ToList());
            strSql.Append(" where   1=1 ");
            strSql.Append(" and ");
            strSql.Append(" ( ");
            // Each chunk becomes its own "Eu_Configid in (...)" test and the tests are joined with
            // or, so, for example, two chunks give "( Eu_Configid in (...) or Eu_Configid in (...)
            // )".
            strSql.Append(string.Join(" or ", configList.Select(e => " Eu_Configid in (" + e + ") ").ToArray()));
            strSql.Append(" )");

            List<Sys_EvaluatevalueConfiginfo> modelList = new List<Sys_EvaluatevalueConfiginfo>();
            using (IDataReader dr = dao.ExecuteReader(strSql.ToString()))
            {
                while (dr.Read())
                {
                    Sys_EvaluatevalueConfiginfo model = new Sys_EvaluatevalueConfiginfo();
                    model.EuConfigid = dr[EuConfigid].ToString();
                    model.Uniteunit = dr[Uniteunit].ToString();
                    model.Evaluateunit = dr[Evaluateunit].ToString();
                    model.UnEvaluateunit = dr[UnEvaluateunit].ToString();
                    model.TaskID = dr[TaskId] == DBNull.Value ? 0 : Convert.ToInt32(dr[TaskId]);
                    model.DataAreaCode = dr[DataAreaCode].ToString();
                    model.Eu_timestamp = Convert.ToDateTime(dr[EuTimestamp]);

                    modelList.Add(model);
                }
            }
            return modelList;
        }


        /// <summary>
        /// 添加in 查询，并符合长字符串值范围的配置数量
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<string> GetValueOfInForLongString(List<string> list)
        {
            // Upper bound, in characters, on the text of one chunk, counting the comma that would
            // follow the next item.
            int maxValue = 1000;
            List<string> strSplitList = new List<string>();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < list.Count; i++)
            {
                // Tests whether adding the next item and a comma would reach the limit; e.g. with
                // 995 characters already in the chunk and a five-character item, 995 + 5 + 1 =
                // 1001 is at least 1000, so the chunk is closed and the item starts a new one.
                if ((sb + list[i] + ",").Length >= maxValue)
                {
                    // The finished chunk is stored and a new builder starts with the current item,
                    // with no leading comma.
                    strSplitList.Add(sb.ToString());
                    sb = new StringBuilder();
                    sb.Append(list[i]);
                    // If the item that began the new chunk is also the last one, that chunk is
                    // stored here, because the loop ends after this pass.
                    if (i == list.Count - 1)
                    {
                        strSplitList.Add(sb.ToString());
                    }
                }
                else
                {
                    // A comma goes before every item except the very first; after a chunk break i
                    // is no longer 0, so the second item in a new chunk still gets its comma.
                    if (i != 0)
                    {
                        sb.Append(",");
                    }
                    sb.Append(list[i]);
                    // The last item closes the open chunk; e.g. the three items 'a', 'b', 'c' give
                    // one chunk 'a','b','c'.
                    if (i == list.Count - 1)
                    {
                        strSplitList.Add(sb.ToString());
                    }
                }
            }
            return strSplitList;
        }


        /// <summary>
        /// 按Condition获取对象信息
        /// </summary>
        public List<Sys_EvaluatevalueConfiginfo> GetModelByCondition(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  ");
            strSql.Append(" Eu_Configid,Uniteunit,Evaluateunit,UnEvaluateunit,TaskId,DataAreaCode,to_char(eu_timestamp,'yyyy-mm-dd   hh24:mi:ssxff')  as  eu_timestamp ");
            strSql.Append(" from SYS_EVALUATEVALUECONFIG ");
            // As in GetList, strWhere is raw SQL appended as given; it must not be null, and blank
            // text selects every row.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            List<Sys_EvaluatevalueConfiginfo> modelList = new List<Sys_EvaluatevalueConfiginfo>();

            using (IDataReader dr = dao.ExecuteReader(strSql.ToString()))
            {
                while (dr.Read())
                {
                    Sys_EvaluatevalueConfiginfo model = new Sys_EvaluatevalueConfiginfo();
                    model.EuConfigid = dr[EuConfigid].ToString();
                    model.Uniteunit = dr[Uniteunit].ToString();
                    model.Evaluateunit = dr[Evaluateunit].ToString();
                    model.UnEvaluateunit = dr[UnEvaluateunit].ToString();
                    model.TaskID = dr[TaskId] == DBNull.Value ? 0 : Convert.ToInt32(dr[TaskId]);
                    model.DataAreaCode = dr[DataAreaCode].ToString();
                    model.Eu_timestamp = Convert.ToDateTime(dr[EuTimestamp]);

                    modelList.Add(model);
                }
            }
            return modelList;
        }
        /// <summary>
        /// 检查是否已经存在相同关系的约束
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool checkForUpdate(Sys_EvaluatevalueConfiginfo info)
        {
            // Requires all three unit columns to match at once within the same task, leaving out
            // the row whose id is on the model, so the model's own row is not counted.
            string str = @"    Uniteunit='{0}' and  Evaluateunit   ='{1}' and  UnEvaluateunit   ='{2}' and  Eu_Configid<>'{3}' and TaskId={4} ";
            str = string.Format(str, SafeValue(info.Uniteunit), SafeValue(info.Evaluateunit), SafeValue(info.UnEvaluateunit), SafeValue(info.EuConfigid), info.TaskID);
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  ");
            strSql.Append(" count(1) ");
            strSql.Append(" from SYS_EVALUATEVALUECONFIG ");
            strSql.Append(" where " + str);
            // The return is inverted from the Check methods: true means no other row in the task
            // has the same three units, so the save may go ahead.
            if (dao.ExecuteScalar(strSql.ToString()).ToString() == "0")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 检查是否已经存在相同删除被评价对象的约束
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool checkUnEvaluateunitForUpdate(Sys_EvaluatevalueConfiginfo info)
        {
            // Checks only UnEvaluateunit within the task, again leaving out the model's own row.
            string str = @"      UnEvaluateunit   ='{0}' and  Eu_Configid<>'{1}' and TaskId={2} ";
            str = string.Format(str, SafeValue(info.UnEvaluateunit), SafeValue(info.EuConfigid), info.TaskID);
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  ");
            strSql.Append(" count(1) ");
            strSql.Append(" from SYS_EVALUATEVALUECONFIG ");
            strSql.Append(" where " + str);
            // Returns true when no other row in the task uses this un-evaluate unit, false when
            // one does.
            if (dao.ExecuteScalar(strSql.ToString()).ToString() == "0")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 更新两条记录的Eu_Timestamp							
        /// </summary>
        /// <param name="Finfo"></param>
        /// <param name="Sinfo"></param>
        /// <returns></returns>
        public bool UpdateTwoEuTimestamp(Sys_EvaluatevalueConfiginfo Finfo, Sys_EvaluatevalueConfiginfo Sinfo)
        {
            StringBuilder sb = new StringBuilder();
            // Both updates are wrapped in one begin/end block so that they go to the database in a
            // single call.
            sb.Append("begin ");
            sb.AppendLine();
            sb.Append("update ");
            sb.Append(ConstTableName);
            sb.Append("  set ");
            // First's timestamp is written onto Second's row, and below Second's timestamp onto
            // First's row, which swaps the two rows' places in the timestamp order that
            // GetModelList returns.
            sb.Append("  Eu_Timestamp=to_timestamp('" + Finfo.Eu_timestamp.ToString("yyyy-MM-dd HH:mm:ss.ff") + "','yyyy-mm-dd hh24:mi:ssxff') ");
            sb.Append(" where ");
            sb.Append(" Eu_Configid= '" + SafeValue(Sinfo.EuConfigid) + "' ;");
            sb.AppendLine();
            sb.Append("update ");
            sb.Append(ConstTableName);
            sb.Append("  set ");
            sb.Append("  Eu_Timestamp=to_timestamp('" + Sinfo.Eu_timestamp.ToString("yyyy-MM-dd HH:mm:ss.ff") + "','yyyy-mm-dd hh24:mi:ssxff') ");
            sb.Append(" where ");
            sb.Append(" Eu_Configid= '" + SafeValue(Finfo.EuConfigid) + "' ;");
            sb.AppendLine();
            sb.Append("end;");
            // Any exception from the block is caught and turned into false; the result of the call
            // itself is not used.
            try
            {
                dao.ExecuteNonQuery(sb.ToString()).ToString();
                return true;
            }
            catch (Exception)
            {

                return false;
            }
        }



        /// <summary> 创建SYS_EVALUATEVALUECONFIG
        /// </summary>
        public bool CreateTableSYS_EVALUATEVALUECONFIG()
        {
            // If the table already exists, nothing is created and the call counts as a success.
            if (CaltaFen.Library.DAO.DboManager.TableExsist(dalSys_EvaluatevalueConfig.ConstTableName))
            {
                return true;
            }

            // Field definitions keyed by column name; a repeated column name would make
            // Dictionary.Add throw before the try block is reached.
            Dictionary<string, CaltaFen.Library.DAO.FieldItem> dict = new Dictionary<string, CaltaFen.Library.DAO.FieldItem>();
            CaltaFen.Library.DAO.FieldItem item = new CaltaFen.Library.DAO.FieldItem();
            item = new CaltaFen.Library.DAO.FieldItem();
            item.ColumnDbName = dalSys_EvaluatevalueConfig.EuConfigid;
            item.ColumnName = "";
            item.DbDataType = CaltaFen.Library.DAO.DataType.Char;
            // Config id is a character column of size 72; the three unit columns below use size
            // 100 and DataAreaCode uses size 2.
            item.ColumnSize = 72;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = false;
            item.IsUnique = false;
            item.IsKey = false;
            dict.Add(item.ColumnDbName, item);

            item = new CaltaFen.Library.DAO.FieldItem();
            item.ColumnDbName = dalSys_EvaluatevalueConfig.Uniteunit;
            item.ColumnName = "";
            item.DbDataType = CaltaFen.Library.DAO.DataType.Char;
            item.ColumnSize = 100;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = false;
            item.IsUnique = false;
            item.IsKey = false;
            dict.Add(item.ColumnDbName, item);

            item = new CaltaFen.Library.DAO.FieldItem();
            item.ColumnDbName = dalSys_EvaluatevalueConfig.Evaluateunit;
            item.ColumnName = "";
            item.DbDataType = CaltaFen.Library.DAO.DataType.Char;
            item.ColumnSize = 100;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = false;
            item.IsUnique = false;
            item.IsKey = false;
            dict.Add(item.ColumnDbName, item);

            item = new CaltaFen.Library.DAO.FieldItem();
            item.ColumnDbName = dalSys_EvaluatevalueConfig.UnEvaluateunit;
            item.ColumnName = "";
            item.DbDataType = CaltaFen.Library.DAO.DataType.Char;
            item.ColumnSize = 100;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = false;
            item.IsUnique = false;
            item.IsKey = false;
            dict.Add(item.ColumnDbName, item);
            item = new CaltaFen.Library.DAO.FieldItem();
            item.ColumnDbName = dalSys_EvaluatevalueConfig.TaskId;
            item.ColumnName = "";
            // TaskId is the only numeric column, declared as Decimal with size 10 and scale 0,
            // which is why the readers convert it with Convert.ToInt32.
            item.DbDataType = CaltaFen.Library.DAO.DataType.Decimal;
            item.ColumnSize = 10;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = false;
            item.IsUnique = false;
            item.IsKey = false;
            dict.Add(item.ColumnDbName, item);

            item = new CaltaFen.Library.DAO.FieldItem();
            item.ColumnDbName = dalSys_EvaluatevalueConfig.DataAreaCode;
            item.ColumnName = "";
            item.DbDataType = CaltaFen.Library.DAO.DataType.Char;
            item.ColumnSize = 2;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = false;
            item.IsUnique = false;
            item.IsKey = false;
            dict.Add(item.ColumnDbName, item);

            item = new CaltaFen.Library.DAO.FieldItem();
            item.ColumnDbName = dalSys_EvaluatevalueConfig.EuTimestamp;
            item.ColumnName = "";
            // Eu_Timestamp uses the TimeStamp type, which fits the to_timestamp values written by
            // Add, Update and UpdateTwoEuTimestamp.
            item.DbDataType = CaltaFen.Library.DAO.DataType.TimeStamp;
            item.ColumnSize = 0;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = false;
            item.IsUnique = false;
            item.IsKey = false;
            dict.Add(item.ColumnDbName, item);



            try
            {
                CaltaFen.Library.DAO.DboManager.CreateTable(dalSys_EvaluatevalueConfig.ConstTableName, dict);
                CaltaFen.Library.DAO.TableDescribe ts = new CaltaFen.Library.DAO.TableDescribe();
                ts.Name = dalSys_EvaluatevalueConfig.ConstTableName;

                List<string> keyNameList = new List<string>();
                // Collects the columns flagged as keys; every field above has IsKey set to false,
                // so the list stays empty and no primary key constraint is added.
                foreach (var kv in dict)
                {
                    if (kv.Value.IsKey)
                        keyNameList.Add(kv.Value.ColumnDbName);
                }
                string keys = String.Join(", ", keyNameList.ToArray());

                // A primary key constraint is only added when at least one key column was found.
                if (!String.IsNullOrEmpty(keys))
                    CaltaFen.Library.DAO.DboManager.AddConstraint("PK_SYS_EVALUATEVALUECONFIG", CaltaFen.Library.DAO.ConstraintType.PrimaryKey, ts, keys);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion  Method
        #endregion  BasicMethod
    }
}
