/*
 * Reads and writes rows in SYS_ACTORENTITYGROUPLINK that tie an actor id and a task id to an
 * entity group id and a priority flag. The static constructor builds the insert, update and find
 * SQL once, using the database helper's parameter token. ForceLink runs the find query to decide
 * between insert and update. GetUserLinkedEntityGroup runs the same find query and turns the first
 * row into an ActorEntityGroupLink. The flag is stored as the integer 1 or 0, and only a stored
 * value of 1 reads back as true.
 */
using System;
using System.Data;
using System.Text;
using CaltaFen.ROL.Definitions.Data;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Library;
using CaltaFen.ROL;
using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.DefinitionImpl.ActorEntityViewLinkImpl
{
    /// <summary>
    /// Works directly through the IDao of the context it is given and keeps no instance state, so
    /// all SQL text is static.
    /// </summary>
    class ActorEntityGroupLinkDao : IActorEntityGroupLinkManager
    {
        #region 参与者分组常量
        /// <summary>
        /// The column constants double as parameter names, so the placeholders in the SQL and the
        /// names given to CreateParameter match.
        /// </summary>
        private const string TN_ACTORENTITYGROUPLINK = "SYS_ACTORENTITYGROUPLINK";
        private const string FN_ACTORID = "ACTORID";
        private const string FN_TASKID = "TASKID";
        private const string FN_EGID = "EGID";
        private const string FN_PRIORITY = "PRIORITY";
        #endregion

        /// <summary>
        /// 参与者与实体分组关联关系出现数据存储异常
        /// </summary>
        class ActorEntityGroupLinkDataException : ActorEntityGroupLinkException
        {
            /// <summary>
            /// Raised whenever a fetched column is DBNull or its text does not parse as an Int32.
            /// </summary>
            internal ActorEntityGroupLinkDataException() : base("参与者与实体分组关联关系出现数据存储异常,请联系系统管理员。")
            {
            }
        }

        /// <summary>
        /// Set once in the static constructor; if building any of them throws, the type fails to
        /// initialize.
        /// </summary>
        private static string SQL_INSERT;
        private static string SQL_UPDATE;
        private static string SQL_FIND;

        static ActorEntityGroupLinkDao()
        {
            SQL_INSERT = GenerateSqlInsert();
            SQL_UPDATE = GenerateSqlUpdate();
            SQL_FIND = GenerateFindSql();
        }

        #region 生成SQL

        /// <summary>
        /// Positional insert with no column list, so the table's column order must be ACTORID,
        /// TASKID, EGID, PRIORITY; with a token of ':' the text reads "insert into
        /// SYS_ACTORENTITYGROUPLINK values(:ACTORID,:TASKID,:EGID,:PRIORITY)".
        /// </summary>
        private static string GenerateSqlInsert()
        {
            DatabaseHelper helper = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder builder = new StringBuilder();
            // insert into SYS_ACTORENTITYGROUPLINK values({0}ACTORID,{0}TASKID,{0}EGID,{0}PRIORITY)
            builder.AppendFormat("insert into {1} values({0}{2},{0}{3},{0}{4},{0}{5})", helper.ParameterToken, TN_ACTORENTITYGROUPLINK,
                FN_ACTORID, FN_TASKID, FN_EGID, FN_PRIORITY);
            return builder.ToString();
        }

        /// <summary>
        /// The key columns are set to their own values and also used in the where clause, so the
        /// ACTORID and TASKID parameters each appear twice; every row matching the actor and task
        /// is updated.
        /// </summary>
        private static string GenerateSqlUpdate()
        {
            DatabaseHelper helper = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder builder = new StringBuilder();
            // update SYS_ACTORENTITYGROUPLINK set ACTORID={0}ACTORID,TASKID={0}TASKID,EGID={0}EGID,PRIORITY={0}PRIORITY where ACTORID={0}ACTORID and TASKID={0}TASKID
            builder.AppendFormat("update {1} set {2}={0}{2},{3}={0}{3},{4}={0}{4},{5}={0}{5} where {2}={0}{2} and {3}={0}{3}", helper.ParameterToken, TN_ACTORENTITYGROUPLINK,
                FN_ACTORID, FN_TASKID, FN_EGID, FN_PRIORITY);
            return builder.ToString();
        }

        /// <summary>
        /// Selects EGID first and PRIORITY second, which is why readers use index 0 for the group
        /// id and index 1 for the priority.
        /// </summary>
        private static string GenerateFindSql()
        {
            DatabaseHelper helper = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder builder = new StringBuilder();
            // select t.EGID, t.PRIORITY from SYS_ACTORENTITYGROUPLINK t where t.ACTORID ={0}ACTORID and t.TASKID ={0}TASKID
            builder.Append(" select t.");
            builder.Append(FN_EGID);
            builder.Append(", t.");
            builder.Append(FN_PRIORITY);
            builder.Append(" from ");
            builder.Append(TN_ACTORENTITYGROUPLINK);
            builder.Append(" t where t.");
            builder.Append(FN_ACTORID);
            builder.Append(" =");
            builder.Append(helper.ParameterToken);
            builder.Append(FN_ACTORID);
            builder.Append(" and t.");
            builder.Append(FN_TASKID);
            builder.Append(" =");
            builder.Append(helper.ParameterToken);
            builder.Append(FN_TASKID);
            return builder.ToString();
        }

        #endregion

        #region IActorEntityGroupLinkManager 成员

        /// <summary>
        /// Upsert in two steps: a lookup by actor and task, then either an insert or an update with
        /// all four values.
        /// </summary>
        public void ForceLink(IContext context, ActorEntityGroupLink actorEntityGroupLink)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            IDao dao = context.Dao;
            IDaParameter[] prms = new IDaParameter[2];
            prms[0] = dao.CreateParameter(FN_ACTORID, System.Data.DbType.Int32, actorEntityGroupLink.ActorId);
            prms[1] = dao.CreateParameter(FN_TASKID, System.Data.DbType.Int32, actorEntityGroupLink.TaskId);
            bool isInsert = false;
            using (IDaReader reader = dao.ExecuteReader(SQL_FIND, prms))
            {
                // isInsert is true only when the find query returns no row; the using block closes
                // the reader before the write runs.
                isInsert = !reader.Read();
            }
            // The write needs a new set of four parameters, because the key parameters are bound
            // again next to EGID and PRIORITY.
            prms = new IDaParameter[4];
            prms[0] = dao.CreateParameter(FN_ACTORID, System.Data.DbType.Int32, actorEntityGroupLink.ActorId);
            prms[1] = dao.CreateParameter(FN_TASKID, System.Data.DbType.Int32, actorEntityGroupLink.TaskId);
            prms[2] = dao.CreateParameter(FN_EGID, System.Data.DbType.Int32, actorEntityGroupLink.EntityGroupId);
            // The bool is stored as 1 for true and 0 for false.
            prms[3] = dao.CreateParameter(FN_PRIORITY, System.Data.DbType.Int32, actorEntityGroupLink.Priority ? 1 : 0);
            if (isInsert)
            {
                dao.ExecuteNonQuery(SQL_INSERT, prms);
            }
            else
            {
                dao.ExecuteNonQuery(SQL_UPDATE, prms);
            }
        }

        /// <summary>
        /// userKey is bound as ACTORID. Only the first matching row is read, and null is returned
        /// when there is none.
        /// </summary>
        public ActorEntityGroupLink GetUserLinkedEntityGroup(IContext context, int taskId, int userKey)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            IDao dao = context.Dao;
            IDaReader reader = dao.ExecuteReader(SQL_FIND,
                 dao.CreateParameter(FN_ACTORID, System.Data.DbType.Int32, userKey),
                 dao.CreateParameter(FN_TASKID, System.Data.DbType.Int32, taskId));
            using (reader)
            {
                if (reader.Read())
                {
                    // Each column is checked for DBNull and then parsed from its string form, so a
                    // value whose text is not an integer, such as "7.5", also raises the data
                    // exception.
                    if (reader[0] is DBNull)
                    {
                        throw new ActorEntityGroupLinkDataException();
                    }
                    int egid;
                    if (!Int32.TryParse(reader[0].ToString(), out egid))
                    {
                        throw new ActorEntityGroupLinkDataException();
                    }
                    if (reader[1] is DBNull)
                    {
                        throw new ActorEntityGroupLinkDataException();
                    }
                    int priority;
                    if (!Int32.TryParse(reader[1].ToString(), out priority))
                    {
                        throw new ActorEntityGroupLinkDataException();
                    }
                    // Example: EGID 7 and PRIORITY 1 give a link (userKey, taskId, 7, true), while
                    // PRIORITY 0 or 2 gives false.
                    return new ActorEntityGroupLink(userKey, taskId, egid, priority == 1);
                }
            }
            return null;
        }

        #endregion
    }
}
