/*
 * Reads and writes gather template rows in a parameter table whose name depends on the ParamType
 * given at construction. Queries are built as SQL text with numbers inlined. The implicit
 * DataReaderProxy conversions turn the results into objects and expect the column order GetParaStr
 * produces with the ID. Insert and update pass values as parameters from
 * GetGatherTempletDefineParams, whose order must match the placeholders GetParaStr writes.
 */
namespace CaltaFen.ROL.Gather
{
    using CaltaFen.Nep;
    using CaltaFen.Nep.DA;
    using CaltaFen.ROL.Collection;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.Gather.Sql;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;

    public class GatherTempletDAO
    {
        /// <summary>
        /// Supplies the Dao for all statements and the parameter prefix used in placeholders.
        /// </summary>
        private IContext _context;
        /// <summary>
        /// Selects which table GatherTempletTableName resolves to.
        /// </summary>
        private ParamType _type;

        public GatherTempletDAO(IContext context, ParamType type)
        {
            this._type = type;
            this._context = context;
        }

        /// <summary>
        /// Returns the given user's non-default templates for one task, as a list that is empty
        /// when none match.
        /// </summary>
        public List<GatherTempletDefine> GetAllTempletByUser(int userId, int taskId)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("select ");
            builder.Append(this.GetParaStr(1, false, true));
            builder.Append(" from ");
            builder.Append(this.GatherTempletTableName);
            builder.Append(" where ");
            builder.AppendFormat("{0}={1} ", "GT_User", userId);
            builder.Append("and ");
            builder.AppendFormat("{0}={1} ", "GT_TaskId", taskId);
            builder.Append("and ");
            builder.AppendFormat("{0}={1} ", "GT_IsDefault", 0);
            using (IDataReader reader = this._context.Dao.ExecuteReader(builder.ToString()))
            {
                // The conversion reads every row before the using block disposes the reader.
                return (GatherTempletDefineList) new DataReaderProxy(reader);
            }
        }

        /// <summary>
        /// An ID below 1 is replaced with the next sequence value and written back into templet, so
        /// the caller's object carries the new ID; the same ID is returned.
        /// </summary>
        public int InsertTemplet(GatherTempletDefine templet)
        {
            if (templet.ID < 1)
            {
                templet.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.GatherTemplet);
            }
            StringBuilder builder = new StringBuilder();
            builder.Append("insert into ");
            builder.Append(this.GatherTempletTableName);
            builder.Append("(");
            builder.Append("GT_ID");
            builder.Append(",");
            // The column list gets GT_ID here and the other seven columns from GetParaStr. The
            // values list gets all eight placeholders, the same eight the parameter array holds,
            // in the same order.
            builder.Append(this.GetParaStr(1, false, false));
            builder.Append(") values(");
            builder.Append(this.GetParaStr(1, true, true));
            builder.Append(")");
            SqlExecute.CommitSql(this._context, builder.ToString(), this.GetGatherTempletDefineParams(templet, true));
            return templet.ID;
        }

        /// <summary>
        /// Returns the first row with the default flag set for the task, or null when there is
        /// none.
        /// </summary>
        public GatherTempletDefine QueryDefaultTemplet(int taskId)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("select ");
            builder.Append(this.GetParaStr(1, false, true));
            builder.Append(" from ");
            builder.Append(this.GatherTempletTableName);
            builder.Append(" where ");
            builder.AppendFormat("{0}={1} ", "GT_TaskId", taskId);
            builder.Append("and ");
            builder.AppendFormat("{0}={1} ", "GT_IsDefault", 1);
            using (IDataReader reader = this._context.Dao.ExecuteReader(builder.ToString()))
            {
                return (GatherTempletDefine) new DataReaderProxy(reader);
            }
        }

        /// <summary>
        /// Deletes by ID alone; the task and default flag are not checked.
        /// </summary>
        public void DeleteTemplet(GatherTempletDefine templet)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(" delete from ");
            builder.Append(this.GatherTempletTableName);
            builder.Append(" where ");
            builder.Append("GT_ID");
            builder.Append(" = ");
            builder.Append(templet.ID);
            SqlExecute.CommitSql(this._context, builder.ToString());
        }

        /// <summary>
        /// Type 1 gives a comma-separated column list, with each name preceded by the parameter
        /// prefix when isParam is set and by a space otherwise. Type 0 gives name=prefixname
        /// assignments for an update. Any other type yields an empty string. withID puts GT_ID
        /// first in both.
        /// </summary>
        private string GetParaStr(int type, bool isParam, bool withID)
        {
            StringBuilder builder = new StringBuilder();
            if (type == 1)
            {
                string str = isParam ? SqlHelper.GetParamPre(this._context) : " ";
                if (withID)
                {
                    builder.Append(str).Append("GT_ID").Append(", ");
                }
                builder.Append(str).Append("GT_Order").Append(", ");
                builder.Append(str).Append("GT_TaskId").Append(", ");
                builder.Append(str).Append("GT_Name").Append(", ");
                builder.Append(str).Append("GT_XML").Append(", ");
                builder.Append(str).Append("GT_Description").Append(", ");
                builder.Append(str).Append("GT_User").Append(", ");
                builder.Append(str).Append("GT_IsDefault");
            }
            else if (type == 0)
            {
                string paramPre = SqlHelper.GetParamPre(this._context);
                if (withID)
                {
                    // With prefix p the entry reads GT_ID=pGT_ID, so each placeholder carries its
                    // column's name.
                    builder.AppendFormat("{0}={1}{0},", "GT_ID", paramPre);
                }
                builder.AppendFormat("{0}={1}{0},", "GT_Order", paramPre);
                builder.AppendFormat("{0}={1}{0},", "GT_TaskId", paramPre);
                builder.AppendFormat("{0}={1}{0},", "GT_Name", paramPre);
                builder.AppendFormat("{0}={1}{0},", "GT_XML", paramPre);
                builder.AppendFormat("{0}={1}{0},", "GT_Description", paramPre);
                builder.AppendFormat("{0}={1}{0},", "GT_User", paramPre);
                builder.AppendFormat("{0}={1}{0}", "GT_IsDefault", paramPre);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Builds eight parameters with the ID first, or seven without it; keep the sequence
        /// identical to GetParaStr's column order.
        /// </summary>
        private IDaParameter[] GetGatherTempletDefineParams(GatherTempletDefine define, bool withId)
        {
            IDaParameter[] parameterArray;
            int index = 0;
            if (withId)
            {
                parameterArray = new IDaParameter[] { null, null, null, null, null, null, null, null };
                parameterArray[index++] = this._context.Dao.CreateParameter("GT_ID", DbType.Int32, define.ID);
            }
            else
            {
                parameterArray = new IDaParameter[] { null, null, null, null, null, null, null };
            }
            // An empty Order gets a freshly generated order string for this statement only;
            // define.Order is left unchanged.
            string str = string.IsNullOrEmpty(define.Order) ? com.miletra.util.OrderGenerator.NewStringOrder() : define.Order;
            parameterArray[index++] = this._context.Dao.CreateParameter("GT_Order", DbType.String, str);
            parameterArray[index++] = this._context.Dao.CreateParameter("GT_TaskId", DbType.Int32, define.TaskId);
            parameterArray[index++] = this._context.Dao.CreateParameter("GT_Name", DbType.String, define.TempleteName);
            // The XML is stored as UTF-8 bytes, the encoding the DataReaderProxy conversions
            // decode with; a null TempleteXml makes GetBytes throw ArgumentNullException.
            parameterArray[index++] = this._context.Dao.CreateParameter("GT_XML", DbType.Binary, Encoding.GetEncoding("UTF-8").GetBytes(define.TempleteXml));
            parameterArray[index++] = this._context.Dao.CreateParameter("GT_Description", DbType.String, define.Description);
            parameterArray[index++] = this._context.Dao.CreateParameter("GT_User", DbType.Int32, define.UserId);
            parameterArray[index++] = this._context.Dao.CreateParameter("GT_IsDefault", DbType.Int32, define.IsDefault);
            return parameterArray;
        }

        /// <summary>
        /// Looks up a non-default template by ID within a task; a default template with that ID is
        /// not returned, and no match gives null.
        /// </summary>
        public GatherTempletDefine QueryTemplet(int id, int taskId)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("select ");
            builder.Append(this.GetParaStr(1, false, true));
            builder.Append(" from ");
            builder.Append(this.GatherTempletTableName);
            builder.Append(" where ");
            builder.AppendFormat("{0}={1} ", "GT_ID", id);
            builder.Append("and ");
            builder.AppendFormat("{0}={1} ", "GT_TaskId", taskId);
            builder.Append("and ");
            builder.AppendFormat("{0}={1} ", "GT_IsDefault", 0);
            using (IDataReader reader = this._context.Dao.ExecuteReader(builder.ToString()))
            {
                return (GatherTempletDefine) new DataReaderProxy(reader);
            }
        }

        /// <summary>
        /// Matches by name across all tasks and users, returning the first non-default row or null.
        /// A null name is searched as an empty string, and single quotes are doubled, so a'b
        /// becomes 'a''b' in the literal.
        /// </summary>
        public GatherTempletDefine QueryTempletByTitle(string name)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("select ");
            builder.Append(this.GetParaStr(1, false, true));
            builder.Append(" from ");
            builder.Append(this.GatherTempletTableName);
            builder.Append(" where ");
            builder.AppendFormat("{0}='{1}' ", "GT_Name", (name ?? string.Empty).Replace("'", "''"));
            builder.Append("and ");
            builder.AppendFormat("{0}={1} ", "GT_IsDefault", 0);
            using (IDataReader reader = this._context.Dao.ExecuteReader(builder.ToString()))
            {
                return (GatherTempletDefine) new DataReaderProxy(reader);
            }
        }

        /// <summary>
        /// Rewrites every column of the row with templet.ID, including GT_ID itself, which is set
        /// to the same ID from the parameters.
        /// </summary>
        public void UpdateTemplet(GatherTempletDefine templet)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("update ");
            builder.Append(this.GatherTempletTableName);
            builder.Append(" set ");
            builder.Append(this.GetParaStr(0, true, true));
            builder.Append(" where ");
            builder.Append("GT_ID");
            builder.Append(" = ");
            builder.Append(templet.ID);
            SqlExecute.CommitSql(this._context, builder.ToString(), this.GetGatherTempletDefineParams(templet, true));
        }

        /// <summary>
        /// Resolved anew on each access from the table type and the _type given to the constructor.
        /// </summary>
        private string GatherTempletTableName =>
            ParamTableProvider.GetTableName(ParamTableType.GatherTemplet, this._type);
    }
}
