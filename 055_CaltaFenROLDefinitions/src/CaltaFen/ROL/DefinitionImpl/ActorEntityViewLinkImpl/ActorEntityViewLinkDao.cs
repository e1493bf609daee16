/*
 * Stores links from an actor and a task to an entity view id and a priority flag in
 * SYS_ACTORENTITYVIEWLINK. Three SQL strings are built once in the static constructor. ForceLink
 * sends a single block that counts the matching rows and then updates or inserts on the database
 * side. The two Get methods read rows, check each column and raise the nested data exception on
 * DBNull or non-integer values. The constant TN_ACTORENTITYGROUPLINK holds this view-link table
 * name.
 */
using System;
using System.Collections.Generic;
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
    /// Uses the IDao of the given context for every call and keeps no instance state.
    /// </summary>
    class ActorEntityViewLinkDao : IActorEntityViewLinkManager
    {
        #region 参与者分组常量
        /// <summary>
        /// Each column constant is also the parameter name bound by CreateParameter.
        /// </summary>
        private const string TN_ACTORENTITYGROUPLINK = "SYS_ACTORENTITYVIEWLINK";
        private const string FN_ACTORID = "ACTORID";
        private const string FN_TASKID = "TASKID";
        private const string FN_EVID = "EVID";
        private const string FN_PRIORITY = "PRIORITY";
        #endregion
        /// <summary>
        /// 参与者与实体视图关联关系出现数据存储异常异常
        /// </summary>
        class ActorEntityViewLinkDataException : ActorEntityViewLinkException
        {
            /// <summary>
            /// Thrown by both read methods when a column is DBNull or its text does not parse as an
            /// Int32.
            /// </summary>
            internal ActorEntityViewLinkDataException()
                : base("参与者与实体视图关联关系出现数据存储异常,请联系系统管理员。")
        {
        }
        }

        /// <summary>
        /// Readonly and assigned only in the static constructor, which resolves the parameter token
        /// through AppUtils.CurrentContext.
        /// </summary>
        private static readonly string SQL_FORCE;
        private static readonly string SQL_FINDBYACTOR;
        private static readonly string SQL_FINDBYTASK;
        static ActorEntityViewLinkDao()
        {
            SQL_FORCE = GenerateForceSql();
            SQL_FINDBYACTOR= GenerateFindByActorSql();
            SQL_FINDBYTASK = GenerateFindByTaskSql();
        }

        #region 生成SQL
        /// <summary>
        /// 生成强制关联SQL语句
        /// </summary>
        /// <returns>insert/update 多态语句</returns>
        private static string GenerateForceSql()
        {
            // Produces an anonymous block in PL/SQL syntax that counts the rows for the actor and
            // task. It updates EVID and PRIORITY on all matching rows when the count is above 0,
            // and inserts one row when the count is 0. ACTORID and TASKID each appear three times
            // and EVID and PRIORITY twice, while ForceLink passes four parameters, so the
            // statement relies on binding by name.
            DatabaseHelper helper = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder builder = new StringBuilder(512);
            builder.Append("begin");
            builder.Append(" declare recordNum number;");
            builder.Append(" begin");
            builder.Append(" select count(*) into recordNum from ");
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
            builder.Append(";");
            // recordNum is 0 for a new actor and task pair; any count of 1 or more takes the
            // update branch.
            builder.Append("if recordNum > 0 then");
            builder.Append(" update ");
            builder.Append(TN_ACTORENTITYGROUPLINK);
            builder.Append(" t set t.");
            builder.Append(FN_EVID);
            builder.Append(" =");
            builder.Append(helper.ParameterToken);
            builder.Append(FN_EVID);
            builder.Append(", t.");
            builder.Append(FN_PRIORITY);
            builder.Append(" =");
            builder.Append(helper.ParameterToken);
            builder.Append(FN_PRIORITY);
            builder.Append(" where t.");
            builder.Append(FN_ACTORID);
            builder.Append(" =");
            builder.Append(helper.ParameterToken);
            builder.Append(FN_ACTORID);
            builder.Append(" and t.");
            builder.Append(FN_TASKID);
            builder.Append(" =");
            builder.Append(helper.ParameterToken);
            builder.Append(FN_TASKID);
            builder.Append(";");
            builder.Append(" else ");
            // Unlike the group-link insert, this insert names its columns, so it does not depend
            // on the table's column order.
            builder.Append(" insert into ");
            builder.Append(TN_ACTORENTITYGROUPLINK);
            builder.Append("(");
            builder.Append(FN_ACTORID);
            builder.Append(", ");
            builder.Append(FN_TASKID);
            builder.Append(", ");
            builder.Append(FN_EVID);
            builder.Append(", ");
            builder.Append(FN_PRIORITY);
            builder.Append(")");
            builder.Append(" values (");
            builder.Append(helper.ParameterToken);
            builder.Append(FN_ACTORID);
            builder.Append(", ");
            builder.Append(helper.ParameterToken);
            builder.Append(FN_TASKID);
            builder.Append(", ");
            builder.Append(helper.ParameterToken);
            builder.Append(FN_EVID);
            builder.Append(", ");
            builder.Append(helper.ParameterToken);
            builder.Append(FN_PRIORITY);
            builder.Append(");");
            builder.Append(" end if;");
            // The two closing ends close the inner block that holds the declare and the outer
            // block.
            builder.Append(" end;");
            builder.Append(" end;");
            return builder.ToString();
        }

        /// <summary>
        /// 生成按参与者检索的SQL
        /// </summary>
        /// <returns></returns>
        private static string GenerateFindByActorSql()
        {
            // Columns come back as EVID then PRIORITY, matching reader indexes 0 and 1 in
            // GetRoleLinkedEntityView.
            DatabaseHelper helper = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder builder = new StringBuilder();
            builder.Append(" select t.");
            builder.Append(FN_EVID);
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


        /// <summary>
        /// 生成按任务检索的SQL
        /// </summary>
        /// <returns></returns>
        private static string GenerateFindByTaskSql()
        {
            // Filters only on TASKID and returns ACTORID, EVID, PRIORITY in that order, matching
            // indexes 0, 1 and 2 in GetTaskLinkedEntityView.
            StringBuilder builder = new StringBuilder();
            builder.Append(" select t.");
            builder.Append(FN_ACTORID);
            builder.Append(", t.");
            builder.Append(FN_EVID);
            builder.Append(", t.");
            builder.Append(FN_PRIORITY);
            builder.Append(" from ");
            builder.Append(TN_ACTORENTITYGROUPLINK);
            builder.Append(" t where t.");
            builder.Append(FN_TASKID);
            builder.Append(" =");
            builder.Append((new DatabaseHelper(AppUtils.CurrentContext)).ParameterToken);
            builder.Append(FN_TASKID);
            return builder.ToString();
        }
        #endregion

        #region IActorEntityViewLinkManager 成员

        /// <summary>
        /// roleKey is bound as ACTORID, so a role key is looked up in the same actor column. Only
        /// the first row is used, and null means no link exists.
        /// </summary>
        public ActorEntityViewLink GetRoleLinkedEntityView(IContext context, int taskId, int roleKey)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            IDao dao = context.Dao;
            IDaReader reader = dao.ExecuteReader(SQL_FINDBYACTOR,
                 dao.CreateParameter(FN_ACTORID, System.Data.DbType.Int32, roleKey),
                 dao.CreateParameter(FN_TASKID, System.Data.DbType.Int32, taskId));
            using (reader)
            {
                if (reader.Read())
                {
                    // DBNull, or text that does not parse as an integer, in either column raises
                    // the data exception instead of returning a partial link.
                    if (reader[0] is DBNull)
                    {
                        throw new ActorEntityViewLinkDataException();
                    }
                    int efid;
                    if (!Int32.TryParse(reader[0].ToString(), out efid))
                    {
                        throw new ActorEntityViewLinkDataException();
                    }
                    if (reader[1] is DBNull)
                    {
                        throw new ActorEntityViewLinkDataException();
                    }
                    int priority;
                    if (!Int32.TryParse(reader[1].ToString(), out priority))
                    {
                        throw new ActorEntityViewLinkDataException();
                    }

                    // Only a stored priority of exactly 1 maps to true.
                    return new ActorEntityViewLink(roleKey, taskId, efid, priority == 1);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns every link for the task as a new list, empty when no rows match. If any row
        /// fails a check, the exception leaves the method and the rows already read are not
        /// returned.
        /// </summary>
        public IList<ActorEntityViewLink> GetTaskLinkedEntityView(IContext context, int taskId)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            IDao dao = context.Dao;
            IList<ActorEntityViewLink> ret = new List<ActorEntityViewLink>();
            IDaReader reader = dao.ExecuteReader(SQL_FINDBYTASK,
                 dao.CreateParameter(FN_TASKID, System.Data.DbType.Int32, taskId));
            using (reader)
            {
                while (reader.Read())
                {
                    if (reader[0] is DBNull)
                    {
                        throw new ActorEntityViewLinkDataException();
                    }
                    int actorId;
                    if (!Int32.TryParse(reader[0].ToString(), out actorId))
                    {
                        throw new ActorEntityViewLinkDataException();
                    }
                    if (reader[1] is DBNull)
                    {
                        throw new ActorEntityViewLinkDataException();
                    }
                    // proid holds the EVID column and becomes the entity view id of the link.
                    int proid;
                    if (!Int32.TryParse(reader[1].ToString(), out proid))
                    {
                        throw new ActorEntityViewLinkDataException();
                    }
                    if (reader[2] is DBNull)
                    {
                        throw new ActorEntityViewLinkDataException();
                    }
                    int priority;
                    if (!Int32.TryParse(reader[2].ToString(), out priority))
                    {
                        throw new ActorEntityViewLinkDataException();
                    }
                    ret.Add(new ActorEntityViewLink(actorId, taskId, proid, priority == 1));
                }
            }
            return ret;
        }

        /// <summary>
        /// A single ExecuteNonQuery call sends the whole count-then-update-or-insert block, so this
        /// method does not read any rows itself.
        /// </summary>
        public void ForceLink(IContext context, ActorEntityViewLink actorEntityViewLink)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            IDao dao = context.Dao;
            dao.ExecuteNonQuery(SQL_FORCE,
                dao.CreateParameter(FN_ACTORID, System.Data.DbType.Int32, actorEntityViewLink.ActorId),
                dao.CreateParameter(FN_TASKID, System.Data.DbType.Int32, actorEntityViewLink.TaskId),
                dao.CreateParameter(FN_EVID, System.Data.DbType.Int32, actorEntityViewLink.EntityViewId),
                dao.CreateParameter(FN_PRIORITY, System.Data.DbType.Int32, actorEntityViewLink.Priority ? 1 : 0));
        }

        #endregion
    }
}
