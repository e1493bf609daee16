/*
 * Stores and reads comment rows in SYS_COMMENT, and their links to work items and forms in
 * SYS_COMMENT_RELATION, through an IDao from the current context. Insert and update write the main
 * row with named parameters built by GetCommentParams. They then write one relation row per index
 * i, pairing WorkItemId[i] with Comment_FormIds[i]. Update first deletes all relation rows of the
 * comment, so the stored set always matches the arrays passed in. Queries build SQL text with
 * quoted values, and QueryBySql maps each row back to a Comment, running one extra relation query
 * per row to refill the two arrays.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Workflow.Report.Comment
{
    public class CommentDAO
    {
        /// <summary>
        /// Each constant is used both as a column name and as the name of its bind parameter,
        /// written with a leading colon in the SQL text.
        /// </summary>
        public const string TableName = "SYS_COMMENT";
        public const string Comment_Id = "Comment_Id";
        public const string ActionId = "ActionId";
        public const string WorkItemId = "WorkItemId";
        public const string TaskId = "TaskId";
        public const string Period = "Period";
        public const string DataAreaCode = "DataAreaCode";
        public const string Unit = "Unit";
        public const string GroupId = "GroupId";
        public const string Comment_Type = "Comment_Type";
        public const string Comment_Content = "Comment_Content";
        public const string Comment_FormIds = "Comment_FormIds";
        public const string Comment_CreateTime = "Comment_CreateTime";
        public const string Comment_Creator = "Comment_Creator";
        public const string Comment_NodeTitle = "Comment_NodeTitle";

        //关联
        public const string RELATIONtableName = "SYS_COMMENT_RELATION";
        /// <summary>
        /// Column of SYS_COMMENT_RELATION that holds the form id of a link; a null value is read
        /// back as 0.
        /// </summary>
        public const string FormId = "FormId";

        /// <summary>
        /// Taken from the current context at construction and used by all queries; the relation
        /// insert and delete helpers instead use the IDao passed to them.
        /// </summary>
        private IDao dao;

        public CommentDAO()
        {
            dao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null is returned as null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds the parameter set for the insert and update statements, with names matching their
        /// :Name placeholders. Comment_Id is added first only when withId is true. WorkItemId and
        /// Comment_FormIds are left out because they go to the relation table. A null comment
        /// raises ArgumentNullException.
        /// </summary>
        private IDaParameter[] GetCommentParams(IDao dao, Comment Comment,bool withId)
        {
            if (Comment == null)
            {
                throw new ArgumentNullException("Comment");
            }
            List<IDaParameter> ps = new List<IDaParameter>();

            if (withId)
            {
                ps.Add(dao.CreateParameter(Comment_Id, DbType.String, Comment.Comment_Id));
            }
            ps.Add(dao.CreateParameter(ActionId, DbType.Int32, Comment.ActionId));
            ps.Add(dao.CreateParameter(TaskId, DbType.Int32, Comment.TaskId));
            ps.Add(dao.CreateParameter(Period, DbType.String, Comment.Period));
            ps.Add(dao.CreateParameter(DataAreaCode, DbType.String, Comment.DataAreaCode));
            ps.Add(dao.CreateParameter(Unit, DbType.String, Comment.Unit));
            ps.Add(dao.CreateParameter(Comment_Type, DbType.Int32, Comment.Comment_Type));
            ps.Add(dao.CreateParameter(Comment_Content, DbType.String, Comment.Comment_Content));
            ps.Add(dao.CreateParameter(Comment_CreateTime, DbType.DateTime, Comment.Comment_CreateTime));
            ps.Add(dao.CreateParameter(Comment_Creator, DbType.String, Comment.Comment_Creator));
            ps.Add(dao.CreateParameter(Comment_NodeTitle, DbType.String, Comment.Comment_NodeTitle));
            ps.Add(dao.CreateParameter(GroupId, DbType.String, Comment.GroupId));

            return ps.ToArray();
        }

        #region commentEdit
        /// <summary>
        /// Assigns a new GUID string only when Comment_Id is null; an empty string is kept as the
        /// key. The assignment happens before the relation rows are built so that they carry the
        /// same id.
        /// </summary>
        public Comment InsertComment(Comment Comment)
        {
            if (Comment.Comment_Id == null)
            {
                Comment.Comment_Id = Guid.NewGuid().ToString();
            }
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(" insert into ");
            sb.Append(TableName);
            sb.Append("(");
            sb.Append(Comment_Id).Append(",");
            sb.Append(ActionId).Append(",");
            sb.Append(TaskId).Append(",");
            sb.Append(Period).Append(",");
            sb.Append(DataAreaCode).Append(",");
            sb.Append(Unit).Append(",");
            sb.Append(Comment_Type).Append(",");
            sb.Append(Comment_Content).Append(",");
            sb.Append(Comment_CreateTime).Append(",");
            sb.Append(Comment_Creator).Append(",");
            sb.Append(Comment_NodeTitle).Append(",");

            sb.Append(GroupId);
            sb.Append(")");



            sb.Append(" values ");
            sb.Append("(");
            // Every placeholder here must have a parameter of the same name in GetCommentParams,
            // so a new column needs changes in both places.
            sb.Append(string.Format(":{0},", Comment_Id));
            sb.Append(string.Format(":{0},", ActionId));
            sb.Append(string.Format(":{0},", TaskId));
            sb.Append(string.Format(":{0},", Period));
            sb.Append(string.Format(":{0},", DataAreaCode));
            sb.Append(string.Format(":{0},", Unit));
            sb.Append(string.Format(":{0},", Comment_Type));
            sb.Append(string.Format(":{0},", Comment_Content));
            sb.Append(string.Format(":{0},", Comment_CreateTime));
            sb.Append(string.Format(":{0},", Comment_Creator));
            sb.Append(string.Format(":{0},", Comment_NodeTitle));

            sb.Append(string.Format(":{0}", GroupId));
            sb.Append(")");

            //准备关联表的实体
            CommentRelation[] Relations = new CommentRelation[]{};
            //整理关联
            if (Comment.WorkItemId != null)
            {
                // Comment_FormIds is read at the same index as WorkItemId, so it must be at least
                // as long. When WorkItemId is null the array stays empty and no relation rows are
                // written.
                Relations = new CommentRelation[Comment.WorkItemId.Length];
                for (int i = 0; i < Comment.WorkItemId.Length; i++)
                {
                    Relations[i] = new CommentRelation(Comment.Comment_Id, Comment.WorkItemId[i], Comment.Comment_FormIds[i]);
                }		
            }
            //执行sql
            dao.ExecuteNonQuery(sb.ToString(), GetCommentParams(dao, Comment, true));
            //插入到关联表
            InsertCommentRelation(Relations, dao);

            return Comment;
        }

        /// <summary>
        /// Requires an existing key and throws when Comment_Id is null. Every column is overwritten
        /// from the object, including Comment_CreateTime and Comment_Creator, so callers must pass
        /// the full comment.
        /// </summary>
        public Comment UpdateComment(Comment Comment)
        {
            if (Comment.Comment_Id == null)
            {
                throw new Exception("批注无主键，不能进行修改操作!");
            }
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(" update ");
            sb.Append(TableName);
            sb.Append(" set ");
            sb.Append(string.Format(" {0}=:{0}, ", ActionId));
            sb.Append(string.Format(" {0}=:{0}, ", TaskId));
            sb.Append(string.Format(" {0}=:{0}, ", Period));
            sb.Append(string.Format(" {0}=:{0}, ", DataAreaCode));
            sb.Append(string.Format(" {0}=:{0}, ", Comment_NodeTitle));
            sb.Append(string.Format(" {0}=:{0}, ", Unit));
            sb.Append(string.Format(" {0}=:{0}, ", Comment_Type));
            sb.Append(string.Format(" {0}=:{0}, ", Comment_Content));
            sb.Append(string.Format(" {0}=:{0}, ", Comment_CreateTime));
            sb.Append(string.Format(" {0}=:{0}, ", GroupId));
            sb.Append(string.Format(" {0}=:{0} ", Comment_Creator));
            sb.Append(" where ");
            sb.Append(string.Format(" {0}=:{0}  ", Comment_Id));

            dao.ExecuteNonQuery(sb.ToString(), GetCommentParams(dao, Comment, true));

            //删除和插入关联
            CommentRelation[] Relations = new CommentRelation[] { };
            if (Comment.WorkItemId != null)
            {
                Relations = new CommentRelation[Comment.WorkItemId.Length];
                for (int i = 0; i < Comment.WorkItemId.Length; i++)
                {
                    Relations[i] = new CommentRelation(Comment.Comment_Id, Comment.WorkItemId[i], Comment.Comment_FormIds[i]);
                }
            }
            // Old links are always deleted. With a null WorkItemId the new array is empty, so the
            // comment ends up with no relation rows.
            DeleteCommentRelationByCommentId(Comment.Comment_Id, dao);

            InsertCommentRelation(Relations, dao);

            return Comment;
        }

        /// <summary>
        /// 根据Id获取单个批注
        /// </summary>
        /// <param name="CommentID"></param>
        /// <returns></returns>
        public Comment QueryCommentById(string CommentID)
        {
            // Returns the first matching row, or null when the id is not found.
            string sql = " SELECT * FROM  {0} WHERE  {1}='{2}' ";
            sql = string.Format(sql, TableName, Comment_Id, EscapeSqlValue(CommentID));
            List<Comment> Comments = QueryBySql(sql);
            return (Comments.Count == 0) ? null : Comments[0];
        }


        /// <summary>
        /// 根据实例任务相关条件查询批注信息
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="unit"></param>
        /// <param name="formId">加入条件是便于处理删除情况</param>
        /// <returns></returns>
        public List<Comment> QueryByContent( int taskId, string period, string dataAreaCode, string unit,int formId)
        {
            System.Text.StringBuilder strb = new System.Text.StringBuilder();
            strb.Append(string.Format(" select distinct {0}.* from  {0}  ", TableName));
            strb.Append(string.Format(" inner join SYS_COMMENT_RELATION on SYS_COMMENT_RELATION.COMMENT_ID= {0}.COMMENT_ID and  SYS_COMMENT_RELATION.FormID={1} ",TableName,formId));
            strb.Append(" where 1 = 1 ");
            // TaskId is always filtered. For period, dataAreaCode and unit, null means no filter
            // and, for the last two, an empty string means the column must be NULL. For example,
            // dataAreaCode "" and unit null add only "DataAreaCode is null".
            strb.Append(string.Format("  and  {0} =", TaskId)).Append(taskId.ToString()).Append(" ");
            if (period != null)
            {
                strb.Append(string.Format("  and  {0} ='{1}' ", Period, EscapeSqlValue(period)));
            }
            if (dataAreaCode != null)
            {
                if (dataAreaCode == "")
                {
                    strb.Append(string.Format("  and  {0} is null  ", DataAreaCode));
                }
                else
                {
                    strb.Append(string.Format("  and  {0} ='{1}' ", DataAreaCode, EscapeSqlValue(dataAreaCode)));
                }
            }
            if (unit != null)
            {
                if (unit == "")
                {
                    strb.Append(string.Format("  and  {0} is null  ", Unit));
                }
                else
                {
                    strb.Append(string.Format("  and  {0} ='{1}' ", Unit, EscapeSqlValue(unit)));
                }
            }
            // Rows with ActionId 0 are excluded; newest comments come first, and rows with the
            // same time are ordered by type descending.
            strb.Append(string.Format("  and  {0} <>0 ", ActionId));
            strb.Append(string.Format(" order by {0} desc ,{1} desc ", Comment_CreateTime, Comment_Type));

            return QueryBySql(strb.ToString());
        }

        /// <summary>
        /// groupId must not be null, since ToString is called on it; results are ordered by
        /// Comment_Type descending only.
        /// </summary>
        public List<Comment> QueryCommentsByGroupId(string groupId)
        {
            List<Comment> Comments = new List<Comment>();
            string sql = " select * from  {0} where  {1} ='{2}'  order by  {3} desc ";
            sql = string.Format(sql, TableName, GroupId, EscapeSqlValue(groupId.ToString()), Comment_Type);
            Comments = QueryBySql(sql);
            return Comments;
        }

        public List<Comment> QueryCommentsByWorkItemId(string workitemid)
        {
            List<Comment> Comments = new List<Comment>();
            // Joins on the relation table's WORKITEMID, so a comment linked to several work items
            // is returned for each of them; distinct keeps one copy per comment.
            string sql = " select distinct {0}.* from  {0}   inner join SYS_COMMENT_RELATION on SYS_COMMENT_RELATION.Comment_Id={0}.Comment_Id and  WORKITEMID='{1}'    order by  {2} desc ";
            sql = string.Format(sql, TableName, EscapeSqlValue(workitemid), Comment_Type);
            Comments = QueryBySql(sql);
            return Comments;
        }


        /// <summary>
        /// 根据实例任务相关条件查询批注信息
        /// </summary>
        /// <param name="actionid"></param>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public List<Comment> QueryByContent(int actionid , int taskId, string period, string dataAreaCode, string unit)
        {
            System.Text.StringBuilder strb = new System.Text.StringBuilder();
            strb.Append(string.Format(" select * from  {0}  ", TableName));
            strb.Append(" where 1 = 1 ");
            strb.Append(string.Format("  and  {0} =", TaskId)).Append(taskId.ToString()).Append(" ");
            if (period != null)
            {
                strb.Append(string.Format("  and  {0} ='{1}' ", Period, EscapeSqlValue(period)));
            }
            if (dataAreaCode != null)
            {
                if (dataAreaCode == "")
                {
                    strb.Append(string.Format("  and  {0} is null  ", DataAreaCode));
                }
                else
                {
                    strb.Append(string.Format("  and  {0} ='{1}' ", DataAreaCode, EscapeSqlValue(dataAreaCode)));
                }
            }
            if (unit != null)
            {
                if (unit == "")
                {
                    strb.Append(string.Format("  and  {0} is null  ", Unit));
                }
                else
                {
                    strb.Append(string.Format("  and  {0} ='{1}' ", Unit, EscapeSqlValue(unit)));
                }
            }
            strb.Append(string.Format("  and  {0} ={1}  ", ActionId, actionid));
            strb.Append(string.Format(" order by {0} desc ,{1} desc ", Comment_CreateTime, Comment_Type));

            return QueryBySql(strb.ToString());
        }

        /// <summary>
        /// Maps each row to a Comment and, for every row, reads its relation rows, so n comments
        /// cost n extra queries. Null ActionId and TaskId become 0. Comment_Type goes through
        /// Enum.Parse, which accepts either an enum name or its numeric text.
        /// </summary>
        private List<Comment> QueryBySql(string sql)
        {
            List<Comment> results = new List<Comment>();
            using (IDataReader reader = dao.ExecuteReader(sql))
            {
                while (reader.Read())
                {
                    Comment Comment = new Comment();
                    Comment.Comment_Id = Convert.ToString(reader[Comment_Id]);

                    Comment.ActionId = (Convert.IsDBNull(reader[ActionId])) ? 0 : int.Parse(reader[ActionId].ToString()); ;

                    //查询关联表
                    List<CommentRelation> Relations = GetRelationsByCommentId(Comment.Comment_Id);
                    Comment.Comment_FormIds = new int[Relations.Count];
                    Comment.WorkItemId = new string[Relations.Count];
                    // Fills both arrays at the same index, giving the parallel shape that
                    // InsertComment and UpdateComment expect.
                    for (int i = 0; i < Relations.Count; i++)
                    {
                        Comment.Comment_FormIds[i] = Relations[i].FormId;
                        Comment.WorkItemId[i] = Relations[i].WorkitemId;
                    }
                    Comment.TaskId = (Convert.IsDBNull(reader[TaskId])) ? 0 : int.Parse(reader[TaskId].ToString());
                    Comment.Period =Convert.ToString(reader[Period]);
                    Comment.DataAreaCode = Convert.ToString(reader[DataAreaCode]);
                    Comment.Unit = Convert.ToString(reader[Unit]);

                    Comment.Comment_NodeTitle = Convert.ToString(reader[Comment_NodeTitle]);

                    Comment.Comment_Type =(CommentType) Enum.Parse(typeof(CommentType),reader[Comment_Type].ToString());

                    Comment.Comment_Content = Convert.ToString(reader[Comment_Content]);

                    Comment.GroupId = Convert.ToString(reader[GroupId]);

                    Comment.Comment_CreateTime = Convert.ToDateTime(reader[Comment_CreateTime]);
                    Comment.Comment_Creator = Convert.ToString(reader[Comment_Creator]);

                    results.Add(Comment);
                }
            }
            return results;
        }


        /// <summary>
        /// Removes every relation row of the comment; the main SYS_COMMENT row is not touched.
        /// </summary>
        public void DeleteCommentRelationByCommentId(string commentId, IDao Dao)
        {
            string sql = "delete from SYS_COMMENT_RELATION where COMMENT_ID='" + EscapeSqlValue(commentId) + "'";
            Dao.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// An empty array returns without touching the database. Otherwise all inserts are sent as
        /// one begin ... end; block, so every link goes in a single call. FormId is written as a
        /// bare number, and only the two text values are quoted.
        /// </summary>
        public void InsertCommentRelation(CommentRelation[] commentRelations, IDao Dao)
        {
            if (commentRelations.Length == 0)
            {
                return;
            }
            StringBuilder orclSql = new StringBuilder();
            orclSql.Append("begin");
            orclSql.AppendLine();
            foreach (CommentRelation commentRelation in commentRelations)
            {
                orclSql.Append(@"insert into SYS_COMMENT_RELATION (COMMENT_ID,WORKITEMID ,formId ) values('" + EscapeSqlValue(commentRelation.CommentId) + "','" + EscapeSqlValue(commentRelation.WorkitemId) + "'," + commentRelation.FormId + ");");
            }
            orclSql.AppendLine();
            orclSql.Append(@"end;");
           
            // CRLF line breaks are reduced to LF before execution.
            Dao.ExecuteNonQuery(orclSql.ToString().Replace("\r\n","\n"));
            
        }

        /// <summary>
        /// Reads all links of one comment in database order; a null FormId becomes 0.
        /// </summary>
        public List<CommentRelation> GetRelationsByCommentId(string Comment_ID)
        {
            string strSql = " select * from  {0} where COMMENT_ID= '{1}'";
            strSql = string.Format(strSql, RELATIONtableName, EscapeSqlValue(Comment_ID)); ;
            List<CommentRelation> Relations = new List<CommentRelation>();
            using (IDataReader reader = dao.ExecuteReader(strSql.ToString()))
            {
                while (reader.Read())
                {
                    Relations.Add(new CommentRelation(
                        System.Convert.ToString(reader[Comment_Id]),
                        System.Convert.ToString(reader[WorkItemId]),
                        (Convert.IsDBNull(reader[FormId])) ? 0 : int.Parse(reader[FormId].ToString())));
                }
            }
            return Relations;
        }

        #endregion
    }

}
