/*
 * Stores, reads and deletes survey topics in a table that TopicTableProvider picks from the
 * TopicParamType given to the constructor. Each method builds SQL text with ":name" placeholders
 * and runs it through the IDao of the current context, fetched again on every call. A row is
 * addressed by tp_id together with VERIFYSTATUS: 0 marks the approved row, and a nonzero value
 * drawn from the topic sequence marks a row awaiting verification. TopicDefineDaoHelper fixes the
 * shared column order. The select statements in TopicDAO rely on GetSqlStrOfInsert producing
 * columns in the same order as the ordinals that DataReader2Field reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;


namespace CaltaFen.ROL.Survey.DAO
{
    public class TopicDAO : ITopicDAO
    {
        /// <summary>
        /// Passed with pt_TopicDefine to TopicTableProvider every time a statement is built, so
        /// every statement of one instance targets the same table variant.
        /// </summary>
        private readonly TopicParamType _paramType;

        /// <summary>
        /// Read from AppUtils.CurrentContext on each access, so each method uses the Dao of
        /// whatever context is current when it runs, not one captured at construction.
        /// </summary>
        private IContext Context
        {
            get { return AppUtils.CurrentContext; }
        }

        #region 构造方法

        /// <summary>
        /// Defaults to the runtime table variant.
        /// </summary>
        public TopicDAO()
        {
            _paramType = TopicParamType.pt_Runtime;
        }

        public TopicDAO(TopicParamType paramType)
        {
            _paramType = paramType;
        }

        #endregion

        #region Private

        /// <summary>
        /// Resolved again for every statement rather than cached in a field.
        /// </summary>
        private string GetTableName()
        {
            return TopicTableProvider.GetTableName(TopicTableType.pt_TopicDefine, _paramType);            
        }

        #endregion


        /// <summary>
        /// Validation comes first, so a topic that fails CheckAndComplete draws no sequence
        /// numbers. Returns the tp_id that was written: the caller's ID when it is positive,
        /// otherwise a freshly drawn one.
        /// </summary>
        public int InsertTopicDefine(TopicDefine topicDefine, bool needVerify)
        {
            topicDefine.CheckAndComplete();
            IDao dao = Context.Dao;

            // An ID of zero or below counts as unassigned and is replaced from the pt_TopicDefine
            // sequence. The new value is written back onto the passed object, so the caller sees
            // it too.
            if (topicDefine.ID <= 0)
            {
                topicDefine.ID = TopicTableProvider.GetSeqValueForNext(TopicTableType.pt_TopicDefine);
            }
            // A topic that needs verification takes the next value of the same sequence as its
            // VERIFYSTATUS, and an approved topic is stored with 0. Example: with an unassigned ID
            // and the sequence giving 41 then 42, the row gets tp_id 41 and VERIFYSTATUS 42.
            int curVerifyCode = needVerify ? TopicTableProvider.GetSeqValueForNext(TopicTableType.pt_TopicDefine) : 0;

            // GetInsertTopics supplies the nine values in this same column order under these same
            // names, so a column added here needs a matching parameter there.
            StringBuilder sb = new StringBuilder();
            sb.Append(" insert into ");
            sb.Append(this.GetTableName());
            sb.Append("(");
            sb.Append("tp_id").Append(",");
            sb.Append("tp_order").Append(",");
            sb.Append("tp_title").Append(",");
            sb.Append("tp_desc").Append(",");
            sb.Append("SERVERCODE").Append(",");
            sb.Append("UPDATETIME").Append(",");
            sb.Append("tp_topictype").Append(",");
            sb.Append("tp_topicdata").Append(",");
            sb.Append("VERIFYSTATUS");
            sb.Append(")");
            sb.Append(" values ");
            sb.Append("(");
            sb.Append(":").Append("tp_id").Append(",");
            sb.Append(":").Append("tp_order").Append(",");
            sb.Append(":").Append("tp_title").Append(",");
            sb.Append(":").Append("tp_desc").Append(",");
            sb.Append(":").Append("SERVERCODE").Append(",");
            sb.Append(":").Append("UPDATETIME").Append(",");
            sb.Append(":").Append("tp_topictype").Append(",");
            sb.Append(":").Append("tp_topicdata").Append(",");
            sb.Append(":").Append("VERIFYSTATUS");
            sb.Append(")");

            dao.ExecuteNonQuery(sb.ToString(), GetInsertTopics(dao, topicDefine, curVerifyCode));
            return topicDefine.ID;
        }

        /// <summary>
        /// The row is matched by the topic's ID and its VerifyCode. If no row has that pair, the
        /// statement changes nothing, and this method does not check the affected count.
        /// </summary>
        public void UpdateTopicDefine(TopicDefine topicDefine, int verifyId)
        {
            topicDefine.CheckAndComplete();

            StringBuilder sb = new StringBuilder();
            sb.Append(" update ");
            sb.Append(this.GetTableName());
            sb.Append(" set ");
            sb.Append("tp_order").Append("=");
            sb.Append(":").Append("tp_order").Append(",");
            sb.Append("tp_title").Append("=");
            sb.Append(":").Append("tp_title").Append(",");
            sb.Append("tp_desc").Append("=");
            sb.Append(":").Append("tp_desc").Append(",");
            sb.Append("tp_topictype").Append("=");
            sb.Append(":").Append("tp_topictype").Append(",");
            sb.Append("SERVERCODE").Append("=");
            sb.Append(":").Append("SERVERCODE").Append(",");
            sb.Append("UPDATETIME").Append("=");
            sb.Append(":").Append("UPDATETIME").Append(",");
            sb.Append("tp_topicdata").Append("=");
            sb.Append(":").Append("tp_topicdata").Append(",");
            // VERIFYSTATUS is set to the same VerifyCode it is matched on, so an update never
            // moves a topic between pending and approved.
            sb.Append("VERIFYSTATUS").Append("=");
            sb.Append(":").Append("VERIFYSTATUS");
            sb.Append(" where ");
            sb.Append("tp_id").Append("=");
            sb.Append(":").Append("tp_id");
            sb.Append(" and ");
            sb.Append("VERIFYSTATUS").Append("=");
            sb.Append(":").Append("VERIFYSTATUS");

            IDao dao = Context.Dao;
            // GetUpdateTopics yields ten values: the eight SET values, then tp_id and a second
            // VERIFYSTATUS for the WHERE clause, in the order the placeholders appear above.
            dao.ExecuteNonQuery(sb.ToString(), GetUpdateTopics(dao, topicDefine));
        }

        /// <summary>
        /// 直接删除审核过的题目
        /// </summary>
        /// <param name="topicId"></param>
        public void DeleteVerifyedTopicDefine(int topicId)
        {
            // GetTopicKeys is called with 0 for VERIFYSTATUS, so only the approved row is removed.
            // Any row with the same tp_id and a nonzero VERIFYSTATUS stays in place.
            StringBuilder sb = new StringBuilder();
            sb.Append(" delete from ");
            sb.Append(this.GetTableName());
            sb.Append(" where ");
            sb.Append("tp_id").Append("=");
            sb.Append(":").Append("tp_id");
            sb.Append(" and ");
            sb.Append("VERIFYSTATUS").Append("=");
            sb.Append(":").Append("VERIFYSTATUS");

            IDao dao = Context.Dao;
            dao.ExecuteNonQuery(sb.ToString(), GetTopicKeys(dao, topicId, 0));
        }

        /// <summary>
        /// Removes only the row whose VERIFYSTATUS equals verifyId. Passing 0 acts the same as
        /// DeleteVerifyedTopicDefine.
        /// </summary>
        public void DeleteNotVerifyedTopicDefine(int topicId, int verifyId)
        {
            StringBuilder sb = new StringBuilder();    
            sb.Append(" delete from ");
            sb.Append(this.GetTableName());
            sb.Append(" where ");
            sb.Append("tp_id").Append("=");
            sb.Append(":").Append("tp_id");
            sb.Append(" and ");
            sb.Append("VERIFYSTATUS").Append("=");
            sb.Append(":").Append("VERIFYSTATUS");

            IDao dao = Context.Dao;
            dao.ExecuteNonQuery(sb.ToString(), GetTopicKeys(dao, topicId, verifyId));
            
        }

        /// <summary>
        /// 删除题目表中的所有题目
        /// </summary>
        public void DeleteAllTopicDefines()
        {
            // There is no WHERE clause, so approved and pending rows alike are removed from the
            // table chosen by _paramType.
            StringBuilder sb = new StringBuilder();
            sb.Append(" delete from ");
            sb.Append(this.GetTableName());
            IDao dao = Context.Dao;
            dao.ExecuteNonQuery(sb.ToString());
        }

        //根据题目Id和待审核编号querytopic
        public TopicDefine QueryTopicById(int topicId, int verify)
        {
            // Stays null when no row matches.
            TopicDefine topicDefine = null;
            IDao dao = Context.Dao;
            StringBuilder builder = new StringBuilder();
            builder.Append(" select ");
            // GetSqlStrOfInsert with includeId gives the nine columns in the order that
            // DataReader2Field reads by ordinal. Reordering either side breaks the mapping.
            builder.Append(TopicDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
            builder.Append(" from ");
            builder.Append(this.GetTableName());
            builder.Append(" where ");
            builder.Append("tp_id").Append("=");
            builder.Append(":").Append("tp_id");
            builder.Append(" and ");
            builder.Append("VERIFYSTATUS").Append("=");
            builder.Append(":").Append("VERIFYSTATUS");
            builder.Append(" order by ").Append("tp_order");

            using (IDataReader dataReader = dao.ExecuteReader(builder.ToString(), GetTopicKeys(dao, topicId, verify)))
            {
                // A new object is made for each row, so when several rows match, the last one in
                // tp_order is returned.
                while (dataReader.Read())
                {
                    topicDefine = new TopicDefine();
                    TopicDefineDaoHelper.DataReader2Field(dataReader, ref topicDefine);
                }
            }
            return topicDefine;
        }

        /// <summary>
        /// Counts rows with exactly this title across approved and pending rows, and returns that
        /// number rather than a topic.
        /// </summary>
        public int QueryTopicByTitle(string title)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(" select ");
            builder.Append(" count ");
            builder.Append("(");
            builder.Append("*");
            builder.Append(")");
            builder.Append(" from ");
            builder.Append(this.GetTableName());
            builder.Append(" where ");
            builder.Append("tp_title").Append("=");
            builder.Append(":").Append("tp_title");

            IDao dao = Context.Dao;
            // ExecuteScalar's result is converted through its string form, so any numeric type the
            // provider returns for count(*) parses as long as it prints as a whole number.
            int count = int.Parse(dao.ExecuteScalar(builder.ToString(), GetTopicTitleParam(dao, title)).ToString());
            return count;
        }  
      
        /// <summary>
        /// 查询主题表中的题目信息
        /// </summary>
        /// <returns>题目列表</returns>
        public List<TopicDefine> GetAllTopicDefines()
        {
            // Returns approved and pending rows together, sorted by tp_order. An empty table gives
            // an empty list, not null.
            List<TopicDefine> list = new List<TopicDefine>();

            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append(TopicDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
            sb.Append(" from ");
            sb.Append(this.GetTableName());
            sb.Append(" order by ").Append("tp_order");
            
            IDao dao = Context.Dao;   
            using (IDataReader records = dao.ExecuteReader(sb.ToString()))
            {
                while (records.Read())
                {
                    TopicDefine topic = new TopicDefine();
                    TopicDefineDaoHelper.DataReader2Field(records, ref topic);
                    list.Add(topic);
                }
            }
            return list;
        }

        /// <summary>
        /// 查询所有待审核或已审核的题目
        /// </summary>
        /// <param name="needVerify">是待审核题目还是已审核题目</param>
        /// <returns></returns>
        public List<TopicDefine> GetAllTopicDefines(bool needVerify)
        {
            List<TopicDefine> list = new List<TopicDefine>();

            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append(TopicDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
            sb.Append(" from ");
            sb.Append(this.GetTableName());
            sb.Append(" where ");
            // needVerify true selects pending rows, whose VERIFYSTATUS is not 0. False selects
            // approved rows, whose VERIFYSTATUS equals 0.
            if (needVerify)
            {
                sb.Append("VERIFYSTATUS").Append("!=");
            }
            else
            {
                sb.Append("VERIFYSTATUS").Append("=");
            }
            sb.Append(":").Append("VERIFYSTATUS");
            sb.Append(" order by ").Append("tp_order");

            IDao dao = Context.Dao;
            // Both branches compare against the same value 0; only the operator differs.
            IDaParameter para = dao.CreateParameter("VERIFYSTATUS", DbType.Int32, 0);
            using (IDataReader records = dao.ExecuteReader(sb.ToString(), para))
            {
                while (records.Read())
                {
                    TopicDefine topic = new TopicDefine();
                    TopicDefineDaoHelper.DataReader2Field(records, ref topic);
                    list.Add(topic);
                }
            }
            return list;
        }

        /// <summary>
        /// 在“题目克隆”功能中用到，避免二进制数据读取后，一直变大
        /// </summary>
        /// <returns></returns>
        public List<TopicDefine> GetAllTopicDefinesExceptBinaryData()
        {
            // Runs the same query as GetAllTopicDefines and still selects tp_topicdata, but never
            // reads it.
            List<TopicDefine> list = new List<TopicDefine>();

            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append(TopicDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
            sb.Append(" from ");
            sb.Append(this.GetTableName());
            sb.Append(" order by ");
            sb.Append("tp_order");

            IDao dao = Context.Dao;
            using (IDataReader records = dao.ExecuteReader(sb.ToString()))
            {
                while (records.Read())
                {
                    TopicDefine topic = new TopicDefine();
                    // With filterBinaryData true, DataReader2Field skips ordinal 7, so TopicData
                    // stays null on every returned object.
                    TopicDefineDaoHelper.DataReader2Field(records, ref topic, true);
                    list.Add(topic);
                }
            }
            return list;
        }

        #region Private 

        /// <summary>
        /// The sequence argument becomes VERIFYSTATUS: 0 for an approved topic, or the drawn verify
        /// value.
        /// </summary>
        private IDaParameter[] GetInsertTopics(IDao dao, TopicDefine topic, int sequence)
        {
            IDaParameter[] paras = new IDaParameter[9];
            IDaParameter para = dao.CreateParameter();
            para.DbType = DbType.Int32;
            para.ParameterName = "tp_id";
            para.Value = topic.ID;
            paras[0] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.String; 
            para.ParameterName = "tp_order";
            // A null or empty Order is replaced with a newly generated order string. The generated
            // value only goes to the database and is not set back on the topic.
            para.Value = string.IsNullOrEmpty(topic.Order) ? com.miletra.util.OrderGenerator.NewStringOrder() : topic.Order;
            paras[1] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.String; 
            para.ParameterName = "tp_title";
            para.Value = topic.Title;
            paras[2] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.String;
            para.ParameterName = "tp_desc";
            para.Value = topic.Description;
            paras[3] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.String; 
            para.ParameterName = "SERVERCODE";
            para.Value = topic.ServerCode;
            paras[4] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.DateTime; 
            para.ParameterName = "UPDATETIME";
            para.Value = topic.UpdateTime;
            paras[5] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.Int32;
            para.ParameterName = "tp_topictype";
            para.Value = topic.TopicType;
            paras[6] = para;
            para = dao.CreateParameter(); 
            para.DbType = DbType.Binary;
            para.ParameterName = "tp_topicdata";
            para.Value = topic.TopicData;
            paras[7] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.Decimal;
            para.ParameterName = "VERIFYSTATUS";
            para.Value = sequence;
            paras[8] = para;
            return paras;
        }

        /// <summary>
        /// Its entries follow the placeholder order of UpdateTopicDefine's statement, SET values
        /// first and key values last.
        /// </summary>
        private IDaParameter[] GetUpdateTopics(IDao dao, TopicDefine topic)
        {
            IDaParameter[] paras = new IDaParameter[10];
            IDaParameter para = dao.CreateParameter();
            para.DbType = DbType.String;
            para.ParameterName = "tp_order";
            // Uses the same fallback as on insert, so an update can give a fresh order to a topic
            // stored without one.
            para.Value = string.IsNullOrEmpty(topic.Order) ? com.miletra.util.OrderGenerator.NewStringOrder() : topic.Order;
            paras[0] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.String; 
            para.ParameterName = "tp_title";
            para.Value = topic.Title;
            paras[1] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.String; 
            para.ParameterName = "tp_desc";
            para.Value = topic.Description;
            paras[2] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.Int32; 
            para.ParameterName = "tp_topictype";
            para.Value = topic.TopicType;
            paras[3] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.String; 
            para.ParameterName = "SERVERCODE";
            para.Value = topic.ServerCode;
            paras[4] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.DateTime; 
            para.ParameterName = "UPDATETIME";
            para.Value = topic.UpdateTime;
            paras[5] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.Binary; 
            para.ParameterName = "tp_topicdata";
            para.Value = topic.TopicData;
            paras[6] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.Int32;
            para.ParameterName = "VERIFYSTATUS";
            para.Value = topic.VerifyCode;
            paras[7] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.Int32;
            para.ParameterName ="tp_id";
            para.Value = topic.ID;
            paras[8] = para;
            // This second VERIFYSTATUS value feeds the WHERE clause and equals the one set above.
            para = dao.CreateParameter();
            para.DbType = DbType.Int32;
            para.ParameterName = "VERIFYSTATUS";
            para.Value = topic.VerifyCode;
            paras[9] = para;
            return paras;
        }

        /// <summary>
        /// 获取主键
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="id"></param>
        /// <param name="sequence"></param>
        /// <returns></returns>
        private IDaParameter[] GetTopicKeys(IDao dao, int id, int sequence)
        {
            IDaParameter[] paras = new IDaParameter[2];
            IDaParameter para = dao.CreateParameter();
            para.DbType = DbType.Int32;
            para.ParameterName = "tp_id";
            para.Value = id;
            paras[0] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.Int32;
            para.ParameterName = "VERIFYSTATUS";
            para.Value = sequence;
            paras[1] = para;
            return paras;
        }

        private IDaParameter GetTopicTitleParam(IDao dao, string title)
        {
            IDaParameter para = dao.CreateParameter();
            para.DbType = DbType.String;
            para.ParameterName = "tp_title";
            para.Value = title;
            return para;
        }
        #endregion 

    }

    /// <summary>
    /// These static helpers share one column order: id, title, description, topic type, server
    /// code, update time, order, topic data, verify status.
    /// </summary>
    public class TopicDefineDaoHelper
    {
        /// <summary>
        /// Builds a "col=:col" assignment list for every column except tp_order, putting the
        /// optional table prefix on the left side only. Example: includeId true with prefix "t"
        /// starts " t.tp_id=:tp_id,  t.tp_title=:tp_title, " and ends "
        /// t.VERIFYSTATUS=:VERIFYSTATUS " with no trailing comma.
        /// </summary>
        public static string GetSqlStrOfUpdate(bool includeId, string tableNamePre)
        {
            StringBuilder builder = new StringBuilder();
            string key = ":";
            string pre = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";

            //主键
            if (includeId)
            {
                builder.AppendFormat(" {0}{2}={1}{2}, ", pre, key, "tp_id");
            }
            builder.AppendFormat(" {0}{2}={1}{2}, ", pre, key, "tp_title"); 
            builder.AppendFormat(" {0}{2}={1}{2}, ", pre, key, "tp_desc");
            builder.AppendFormat(" {0}{2}={1}{2}, ", pre, key, "tp_topictype");       
            builder.AppendFormat(" {0}{2}={1}{2}, ", pre, key, "SERVERCODE");
            builder.AppendFormat(" {0}{2}={1}{2}, ", pre, key, "UPDATETIME");
            builder.AppendFormat(" {0}{2}={1}{2}, ", pre, key, "tp_topicdata");
            builder.AppendFormat(" {0}{2}={1}{2} ", pre, key, "VERIFYSTATUS");
            return builder.ToString();
        }

        /// <summary>
        /// When paraMode is true, each name gets a ":" prefix to form a placeholder and
        /// tableNamePre is ignored. Otherwise names get an optional "prefix." qualifier. Example:
        /// (false, true, null) yields the tp_id-to-VERIFYSTATUS list that TopicDAO selects.
        /// </summary>
        public static string GetSqlStrOfInsert(bool paraMode, bool includeId, string tableNamePre)
        {
            StringBuilder builder = new StringBuilder();
            string pre = paraMode ? ":" : (string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".");

            //主键
            if (includeId)
            {
                builder.Append(pre).Append("tp_id").Append(",");
            }
            builder.Append(pre).Append("tp_title").Append(",");
            builder.Append(pre).Append("tp_desc").Append(",");
            builder.Append(pre).Append("tp_topictype").Append(",");
            builder.Append(pre).Append("SERVERCODE").Append(",");
            builder.Append(pre).Append("UPDATETIME").Append(",");
            builder.Append(pre).Append("tp_order").Append(",");
            builder.Append(pre).Append("tp_topicdata").Append(",");
            builder.Append(pre).Append("VERIFYSTATUS");
            return builder.ToString();
        }

        /// <summary>
        /// Returns the parameters in the same relative order as GetSqlStrOfInsert but never
        /// includes VERIFYSTATUS. The result has 8, 7, 7 or 6 entries depending on the two flags.
        /// Unlike TopicDAO's insert path, an empty Order is passed through unchanged.
        /// </summary>
        public static IDaParameter[] GetFieldParas(IDao dao, TopicDefine topicDefine, bool includeId, bool includeOrder)
        {
            //主键
            IDaParameter paraId = null;
            if (includeId)
            {
                paraId = dao.CreateParameter("tp_id", DbType.Int32, topicDefine.ID);
            }
            IDaParameter paratp_title = dao.CreateParameter("tp_title", DbType.String, topicDefine.Title);
            IDaParameter paratp_desc = dao.CreateParameter("tp_desc", DbType.String, topicDefine.Description);
            IDaParameter paratp_topictype = dao.CreateParameter("tp_topictype", DbType.Int32, topicDefine.TopicType);
            IDaParameter paraSERVERCODE = dao.CreateParameter("SERVERCODE", DbType.String, topicDefine.ServerCode);
            IDaParameter paraUPDATETIME = dao.CreateParameter("UPDATETIME", DbType.DateTime, topicDefine.UpdateTime);
            IDaParameter paratp_topicdata = dao.CreateParameter("tp_topicdata", DbType.Binary, topicDefine.TopicData);

            //order
            IDaParameter paratp_order = null;
            if (includeOrder)
            {
                paratp_order = dao.CreateParameter("tp_order", DbType.String, topicDefine.Order);
            }

            //组合返回值
            IDaParameter[] paras;
            if (includeId && includeOrder)
            {
                paras = new IDaParameter[] { 
                    paraId, paratp_title, paratp_desc, paratp_topictype,
                    paraSERVERCODE, paraUPDATETIME, paratp_order, paratp_topicdata    
                };
            }
            else if (includeId)
            {
                paras = new IDaParameter[] { 
                    paraId, paratp_title, paratp_desc, paratp_topictype, 
                    paraSERVERCODE, paraUPDATETIME, paratp_topicdata
                };
            }
            else if (includeOrder)
            {
                paras = new IDaParameter[] { 
                    paratp_title, paratp_desc, paratp_topictype, 
                    paraSERVERCODE, paraUPDATETIME, paratp_order, paratp_topicdata
                };
            }
            else
            {
                paras = new IDaParameter[] { 
                    paratp_title, paratp_desc, paratp_topictype, 
                    paraSERVERCODE, paraUPDATETIME, paratp_topicdata
                };
            }

            return paras;  
        }

        /// <summary>
        /// Reads the binary column as well.
        /// </summary>
        public static void DataReader2Field(IDataReader dataReader, ref TopicDefine topicDefine)
        {
            DataReader2Field(dataReader, ref topicDefine, false);
        }

        /// <summary>
        /// Expects the column order of GetSqlStrOfInsert with includeId. A null column leaves the
        /// existing property value untouched. ID, TopicType and VerifyCode are read as decimals and
        /// converted to int.
        /// </summary>
        public static void DataReader2Field(IDataReader dataReader, ref TopicDefine topicDefine, bool filterBinaryData)
        {
            if (!dataReader.IsDBNull(0))
            {
                topicDefine.ID = Convert.ToInt32(dataReader.GetDecimal(0));
            }
            if (!dataReader.IsDBNull(1))
            {
                topicDefine.Title = dataReader.GetString(1);
            }
            if (!dataReader.IsDBNull(2))
            {
                topicDefine.Description = dataReader.GetString(2);
            }
            if (!dataReader.IsDBNull(3))
            {
                topicDefine.TopicType = Convert.ToInt32(dataReader.GetDecimal(3));
            }
            if (!dataReader.IsDBNull(4))
            {
                topicDefine.ServerCode = dataReader.GetString(4);
            }
            if (!dataReader.IsDBNull(5))
            {
                topicDefine.UpdateTime = dataReader.GetDateTime(5);
            }
            if (!dataReader.IsDBNull(6))
            {
                topicDefine.Order = dataReader.GetString(6);
            }
            // Ordinal 8 is VERIFYSTATUS. The binary column at 7 is handled last, and only when
            // filterBinaryData is false.
            if (!dataReader.IsDBNull(8))
            {
                topicDefine.VerifyCode = Convert.ToInt32(dataReader.GetDecimal(8));
            }
            if (!filterBinaryData && !dataReader.IsDBNull(7))
            {
                // GetBytes with a null buffer returns the field's total length, which sizes the
                // array for the second call that copies the whole value. A zero-length value
                // leaves TopicData as it was.
                long size = dataReader.GetBytes(7, 0, null, 0, 0);
                if (size > 0)
                {
                    byte[] bytes = new byte[size];
                    dataReader.GetBytes(7, 0, bytes, 0, (int)size);
                    topicDefine.TopicData = bytes;
                }
            }
        }
    }
}
