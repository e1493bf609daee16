/*
 * Stores and loads print templates in the table that ParamTableProvider names for the ParamType
 * given to the constructor. Every method builds its SQL text by hand around fragments from
 * PrintTempletDaoHelper. Each binds values through parameters named after the columns and runs the
 * statement on the Dao of the current application context. Queries reuse the insert column list as
 * their SELECT list, which keeps the row layout that DataReader2PrintTemplet reads by ordinal.
 * Apart from the ParamType, no state is kept between calls; the context and a DatabaseHelper are
 * fetched again on each use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;

using System.Data;
using System.Data.Common;

namespace CaltaFen.ROL.Definitions
{
    class PrintTempletLocalDAO : IPrintTempletDAO
    {
        /// <summary>
        /// Fixed at construction; it is the only input that decides which table GetTableName
        /// returns.
        /// </summary>
        ParamType _ParamType;

        #region 属性

        /// <summary>
        /// Read from AppUtils.CurrentContext on every access, so each call uses whatever context is
        /// current at that moment.
        /// </summary>
        IContext Context
        {
            get
            {
                return AppUtils.CurrentContext;
            }
        }

        /// <summary>
        /// Creates a new DatabaseHelper on every access; the methods read it once into a local and
        /// take the parameter token from that.
        /// </summary>
        DatabaseHelper Helper
        {
            get
            {
                return new DatabaseHelper(Context);
            }
        }

        #endregion
        #region 构造

        public PrintTempletLocalDAO(ParamType paramType)
        {
            this._ParamType = paramType;
        }

        #endregion

        #region 库表

        /// <summary>
        /// Asks ParamTableProvider for the print template table that matches this instance's
        /// ParamType.
        /// </summary>
        string GetTableName()
        {
            return ParamTableProvider.GetTableName(ParamTableType.PrintTemplet, this._ParamType);
        }

        #endregion

        #region API

        /// <summary>
        /// Assigns the next sequence value when pt.ID is below 1 (for example 0 for a new
        /// template), then inserts all ten columns including PT_ID and PT_ORDER. The ID is written
        /// back into pt and returned. GetFieldParas may also write a new Order into pt when it was
        /// empty.
        /// </summary>
        public int InsertPrintTemplet(PrintTemplet pt)
        {
            if (pt.ID < 1)
            {
                pt.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.PrintTemplet);
            }
            StringBuilder sb = new StringBuilder();

            sb.Append("insert into ");
            sb.Append(GetTableName());
            sb.Append("(");
           
            sb.Append(PrintTempletDaoHelper.GetSqlStrOfInsert(false, true, null));
            sb.Append(") values (");
            // The same column names are emitted again with the parameter token in front, giving
            // the VALUES placeholders.
            sb.Append(PrintTempletDaoHelper.GetSqlStrOfInsert(true, true, null));
            sb.Append(")");

            IDao dao = Context.Dao;
            dao.ExecuteNonQuery(sb.ToString(), PrintTempletDaoHelper.GetFieldParas(dao, pt, true, true));
            return pt.ID;
        }

        /// <summary>
        /// Overwrites every column, PT_ID and PT_ORDER included, of the row whose PT_ID equals
        /// pt.ID; the single PT_ID parameter serves both the SET list and the WHERE clause. An
        /// empty pt.Order is replaced by a newly generated one before the update. The affected row
        /// count is not checked.
        /// </summary>
        public void UpdatePrintTemplet(PrintTemplet pt)
        {
            DatabaseHelper helper = this.Helper;

            StringBuilder sb = new StringBuilder();
            sb.Append("update ");
            sb.Append(GetTableName());
            sb.Append(" set ");

          
            sb.Append(PrintTempletDaoHelper.GetSqlStrOfUpdate(true, null, true));

            sb.Append(" where ");
            // This placeholder is named PT_ID, the same as the parameter GetFieldParas creates.
            sb.AppendFormat(" {1}={0}{1} ", helper.ParameterToken, "PT_ID");

            IDao dao = Context.Dao;
            dao.ExecuteNonQuery(sb.ToString(), PrintTempletDaoHelper.GetFieldParas(dao, pt, true, true));
        }

        /// <summary>
        /// Removes the rows whose PT_ID equals ptId.
        /// </summary>
        public void DeletePrintTempletById(int ptId)
        {
            DatabaseHelper helper = this.Helper;
            IDao dao = Context.Dao;
            StringBuilder sb = new StringBuilder();
            sb.Append("delete from ");
            sb.Append(GetTableName());
            sb.Append(" where ");

            sb.AppendFormat(" {1} = {0}{1} ", helper.ParameterToken, "PT_ID");
            IDaParameter p = dao.CreateParameter("PT_ID", DbType.Int32, ptId);

            dao.ExecuteNonQuery(sb.ToString(), new IDaParameter[] { p});
        }

        /// <summary>
        /// Deletes only rows where both the form id and the group id match;
        /// DelAllPrintTempletByFormId drops the group condition.
        /// </summary>
        public void DeletePrintTempletByFormId(int groupId,int formId)
        {
            DatabaseHelper helper = this.Helper;
            IDao dao = Context.Dao;
            StringBuilder sb = new StringBuilder();
            sb.Append("delete from ").Append(GetTableName());
            sb.Append(" where ");

            sb.AppendFormat(" {1} = {0}{1} and {2} = {0}{2}",
                helper.ParameterToken,
                "PT_FORM_ID", "PT_GROUP_ID");

            IDaParameter[] ps = new IDaParameter[2];
            ps[0] = dao.CreateParameter("PT_GROUP_ID", DbType.Int32, groupId);
            ps[1] = dao.CreateParameter("PT_FORM_ID", DbType.Int32, formId);

            dao.ExecuteNonQuery(sb.ToString(), ps);
        }


        /// <summary>
        /// Removes every template in the group.
        /// </summary>
        public void DeletePrintTempletByGroup(int groupId)
        {
            DatabaseHelper helper = this.Helper;
           
            IDao dao = Context.Dao;
            StringBuilder sb = new StringBuilder();
            sb.Append("delete from ").Append(GetTableName());
            sb.Append(" where ");

            sb.AppendFormat(" {1} = {0}{1} "
                ,helper.ParameterToken, "PT_GROUP_ID");
            IDaParameter p = dao.CreateParameter("PT_GROUP_ID", DbType.Int32, groupId);

            dao.ExecuteNonQuery(sb.ToString(), new IDaParameter[] { p });
        }

        /// <summary>
        /// Removes every template for the form, across all groups.
        /// </summary>
        public void DelAllPrintTempletByFormId(int formId)
        {
            DatabaseHelper helper = this.Helper;
            IDao dao = Context.Dao;
            StringBuilder sb = new StringBuilder();
            sb.Append("delete from ").Append(GetTableName());
            sb.Append(" where ");

            sb.AppendFormat(" {1} = {0}{1} ",
                helper.ParameterToken,"PT_FORM_ID");

            IDaParameter p = dao.CreateParameter("PT_FORM_ID", DbType.Int32, formId);
            dao.ExecuteNonQuery(sb.ToString(), new IDaParameter[] { p });
        }

        #region 查询


        /// <summary>
        /// Selects by PT_ID and maps only the first row returned, or returns null when nothing
        /// matches. The using block disposes the reader before the method returns.
        /// </summary>
        public PrintTemplet QueryPrintTempletById(int ptId)
        {
            DatabaseHelper helper = this.Helper;
            PrintTemplet rt = null;

            StringBuilder sb = new StringBuilder();

            sb.Append(" select ");
            // The insert column list doubles as the SELECT list, so its ordinals match what
            // DataReader2PrintTemplet expects.
            sb.Append(PrintTempletDaoHelper.GetSqlStrOfInsert(false, true, null));
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");

            sb.AppendFormat(" {1}={0}{1} ", helper.ParameterToken, "PT_ID");
            IDao dao = Context.Dao;

            IDaParameter p = dao.CreateParameter("PT_ID",
                        DbType.Int32, ptId);

            using (IDataReader reader = dao.ExecuteReader(sb.ToString(),
                new IDaParameter[] { p }))
            {
                if (reader.Read())
                {
                    rt = new PrintTemplet();
                    PrintTempletDaoHelper.DataReader2PrintTemplet(reader, ref rt);
                }
            }
            return rt;
        }

        /// <summary>
        /// Returns the first row matching both group and form, or null when none match; any further
        /// matching rows are ignored.
        /// </summary>
        public PrintTemplet QueryPrintTempletByFromId(int groupId, int formId)
        {
            DatabaseHelper helper = this.Helper;

            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append(PrintTempletDaoHelper.GetSqlStrOfInsert(false, true, null));
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            sb.AppendFormat(" {1}={0}{1} and ", helper.ParameterToken, "PT_GROUP_ID");

            sb.AppendFormat(" {1}={0}{1} ", helper.ParameterToken, "PT_FORM_ID");

            IDao dao = Context.Dao;

            IDaParameter[] ps = new IDaParameter[2];
            ps[0] = dao.CreateParameter("PT_GROUP_ID",
                        DbType.Int32, groupId);
            ps[1] = dao.CreateParameter("PT_FORM_ID",
                     DbType.Int32, formId);
            using (IDataReader reader = dao.ExecuteReader(sb.ToString(),
                ps))
            {
                if (reader.Read())
                {
                    PrintTemplet rt = new PrintTemplet();
                    PrintTempletDaoHelper.DataReader2PrintTemplet(reader, ref rt);
                    return rt;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns all templates of the group in reader order, or an empty list when none match.
        /// </summary>
        public List<PrintTemplet> GetPrintTempletByGroup(int groupId)
        {
            DatabaseHelper helper = this.Helper;
            

            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append(PrintTempletDaoHelper.GetSqlStrOfInsert(false, true, null));
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");

            sb.AppendFormat(" {1}={0}{1} ", helper.ParameterToken, "PT_GROUP_ID");
            IDao dao = Context.Dao;

            IDaParameter p = dao.CreateParameter("PT_GROUP_ID", DbType.Int32, groupId);

            List<PrintTemplet> rts = new List<PrintTemplet>();
            using (IDataReader reader = dao.ExecuteReader(sb.ToString(),
                new IDaParameter[] { p }))
            {
                while (reader.Read())
                {
                    PrintTemplet pt = new PrintTemplet();
                    PrintTempletDaoHelper.DataReader2PrintTemplet(reader, ref pt);
                    rts.Add(pt);
                }
            }
            return rts;
        }

        /// <summary>
        /// Runs the same query as GetPrintTempletByGroup. PT_PRINT_DATA is still selected and
        /// transferred, but the mapper discards it, so each returned template has a null PrintData.
        /// </summary>
        public List<PrintTemplet> GetPrintTempletByGroupWithoutPrintData(int printTempletGroupId)
        {
            DatabaseHelper helper = this.Helper;

            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append(PrintTempletDaoHelper.GetSqlStrOfInsert(false, true, null));
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");

            sb.AppendFormat(" {1}={0}{1} ", helper.ParameterToken, "PT_GROUP_ID");
            IDao dao = Context.Dao;

            IDaParameter p = dao.CreateParameter("PT_GROUP_ID", DbType.Int32, printTempletGroupId);

            List<PrintTemplet> rts = new List<PrintTemplet>();
            using (IDataReader reader = dao.ExecuteReader(sb.ToString(),
                new IDaParameter[] { p }))
            {
                while (reader.Read())
                {
                    PrintTemplet pt = new PrintTemplet();
                    PrintTempletDaoHelper.DataReader2PrintTemplet(reader, true, ref pt);
                    rts.Add(pt);
                }
            }
            return rts;
        }

        #endregion
        /// <summary>
        /// Deletes every row of this instance's table, with no condition.
        /// </summary>
        public void DeleteAllPrintTemplet()
        {
            IDao dao = Context.Dao;
            StringBuilder sb = new StringBuilder();
           
            sb.Append(" delete from ");
            sb.Append(GetTableName());
            dao.ExecuteNonQuery(sb.ToString());

        }

        /**
         * 根据服务器列表获取所有模板信息，从应用服务器更新数据时，可能会用到
         * */
        public List<PrintTemplet> GetAllPrintTempletByServer(List<Server> servers)
        {
            // A null or empty list is rejected with an exception, which also means the do-while
            // below runs at least once with a valid index. Each server adds one OR condition with
            // its own numbered parameter. For two servers, the WHERE clause compares SERVERCODE
            // with SERVERCODE0 or SERVERCODE1, bound to servers[0].Code and servers[1].Code.
            if (servers == null || servers.Count == 0)
            {
                throw new Exception("没有输入服务器信息！");
            }
            DatabaseHelper helper = this.Helper;
            StringBuilder sb = new StringBuilder();
            sb.Append("select ");
            sb.Append(PrintTempletDaoHelper.GetSqlStrOfInsert(false, true, null));
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            int i = 0;
            List<IDaParameter> ps = new List<IDaParameter>();
            IDao dao = Context.Dao;
            do
            {
                if (i != 0)
                {
                    sb.Append(" or ");
                }
                // The placeholder is the token, the column name and the index, matching the
                // parameter named SERVERCODE plus i on the next line.
                sb.AppendFormat(" {0}={1}{0}{2} ", "SERVERCODE", helper.ParameterToken, i);
                ps.Add(dao.CreateParameter("SERVERCODE" + i, DbType.String, servers[i].Code));
            } while (servers.Count > ++i);

            List<PrintTemplet> pts = new List<PrintTemplet>();
            using (IDataReader reader = dao.ExecuteReader(sb.ToString(),
                ps.ToArray()))
            {
                while (reader.Read())
                {
                    PrintTemplet pt = new PrintTemplet();
                    PrintTempletDaoHelper.DataReader2PrintTemplet(reader, ref pt);
                    pts.Add(pt);
                }
            }

            return pts;
        }

        #endregion

    }
}
