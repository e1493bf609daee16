/*
 * Reads and writes rows of `SYS_ErrorWorkDefine` by building SQL text and running it through the
 * `IDao` of the current context. String values pass through `EscapeSql`; the int fields `TaskId`
 * and `FormId` are written as bare numbers. Every read goes through `SqlExcute`, which maps result
 * columns by name into `ErrorWorkDefine` objects. The filtered queries always restrict by task id.
 * For the other filters, null means no filter and an empty string means the column IS NULL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace CaltaFen.ROL.Workflow.Report.StartWorkflow
{
    public class ErrorWorkDefineDAO
    {
        public const string TableName = "SYS_ErrorWorkDefine";
        public const string EW_ID = "EW_ID";
        public const string EW_TASKID = "EW_TASKID";
        public const string EW_PERIOD = "EW_PERIOD";
        public const string EW_DATAAREACODE = "EW_DATAAREACODE";
        public const string EW_UNIT = "EW_UNIT";
        public const string EW_FORMID = "EW_FORMID";
        public const string EW_ERROR = "EW_ERROR";

        /// <summary>
        /// Taken from the context current when this DAO is constructed and reused for every
        /// statement it runs.
        /// </summary>
        private CaltaFen.Nep.DA.IDao dao;

        public ErrorWorkDefineDAO()
        {
            dao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside its literal: `O'Neil` becomes `O''Neil`.
        /// Null stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Assigns a new GUID when `Id` is null and returns the same object with that id set. The
        /// column list below and the value list must stay in the same order.
        /// </summary>
        public ErrorWorkDefine InsertErrorWorkDefine(ErrorWorkDefine ErrorWorkDefine)
        {
            if (ErrorWorkDefine.Id == null)
            {
                ErrorWorkDefine.Id = Guid.NewGuid().ToString();
            }
            StringBuilder sql = new StringBuilder();
            sql.Append(" insert into ");
            sql.Append(TableName);

            sql.Append("(");
            sql.Append(EW_ID).Append(",");
            sql.Append(EW_DATAAREACODE).Append(",");
            sql.Append(EW_ERROR).Append(",");
            sql.Append(EW_FORMID).Append(",");
            sql.Append(EW_PERIOD).Append(",");
            sql.Append(EW_TASKID).Append(",");
            sql.Append(EW_UNIT);
            sql.Append(")");

            sql.Append(" values ");
            sql.Append("(");
            // Concatenating a null string yields `''`, so null string fields are written as empty
            // text.
            sql.Append(" '" + EscapeSql(ErrorWorkDefine.Id) + "',");
            sql.Append(" '" + EscapeSql(ErrorWorkDefine.DataAreaCode) + "',");
            sql.Append(" '" + EscapeSql(ErrorWorkDefine.Error) + "',");
            sql.Append((" " + ErrorWorkDefine.FormId) == null ? "null" : ErrorWorkDefine.FormId + ",");
            sql.Append(" '" + EscapeSql(ErrorWorkDefine.Period) + "',");
            sql.Append((" " + ErrorWorkDefine.TaskId) == null ? "null" : ErrorWorkDefine.TaskId + ",");
            sql.Append(" '" + EscapeSql(ErrorWorkDefine.Unit) + "'");
            sql.Append("  ) ");
            dao.ExecuteNonQuery(sql.ToString());

            return ErrorWorkDefine;
        }

        /// <summary>
        /// Requires an id and throws without one. It overwrites every column of the row matching
        /// `EW_ID`. If no row has that id, nothing changes; the affected-row count is not checked.
        /// </summary>
        public ErrorWorkDefine UpdateErrorWorkDefine(ErrorWorkDefine ErrorWorkDefine)
        {
            if (ErrorWorkDefine.Id == null)
            {
                throw new Exception("工作流错误无主键，不能进行修改操作!");
            }

            StringBuilder sql = new StringBuilder();
            sql.Append(" update ");
            sql.Append(TableName);
            sql.Append(" set ");
            sql.Append(EW_UNIT).Append("=");
            sql.Append("'" + EscapeSql(ErrorWorkDefine.Unit) + "'").Append(",");
            sql.Append(EW_TASKID).Append("=");
            sql.Append(ErrorWorkDefine.TaskId.ToString()).Append(",");
            sql.Append(EW_PERIOD).Append("=");
            sql.Append("'" + EscapeSql(ErrorWorkDefine.Period) + "'").Append(",");
            sql.Append(EW_FORMID).Append("=");
            sql.Append(ErrorWorkDefine.FormId.ToString()).Append(",");
            sql.Append(EW_ERROR).Append("=");
            sql.Append("'" + EscapeSql(ErrorWorkDefine.Error) + "'").Append(",");
            sql.Append(EW_DATAAREACODE).Append("=");
            sql.Append("'" + EscapeSql(ErrorWorkDefine.DataAreaCode) + "'");
            sql.Append(" where ");
            sql.Append(EW_ID).Append("=");
            sql.Append("'" + EscapeSql(ErrorWorkDefine.Id) + "'");
            dao.ExecuteNonQuery(sql.ToString());
            return ErrorWorkDefine;
        }

        /// <summary>
        /// Deletes by id; an id with no matching row deletes nothing.
        /// </summary>
        public void DeleteErrorWorkDefineById(string id)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" delete from ");
            sql.Append(TableName);
            sql.Append(" where ");
            sql.Append(EW_ID).Append("=");
            sql.Append(" '" + EscapeSql(id) + "' ");
            dao.ExecuteNonQuery(sql.ToString());
        }

        /// <summary>
        /// Runs any select and maps every returned row; the reader is disposed by `using` even if
        /// mapping throws. `FormId` and `TaskId` are parsed from their text with `int.Parse`.
        /// </summary>
        public List<ErrorWorkDefine> SqlExcute(string sql)
        {
            var list = new List<ErrorWorkDefine>();
            using (IDataReader datareader = dao.ExecuteReader(sql))
            {
                while (datareader.Read())
                {
                    ErrorWorkDefine po = new ErrorWorkDefine();
                    po.Id = datareader[EW_ID].ToString();
                    po.FormId = datareader[EW_FORMID] == null ? 0 : int.Parse(datareader[EW_FORMID].ToString());
                    po.TaskId = datareader[EW_TASKID] == null ? 0 : int.Parse(datareader[EW_TASKID].ToString());
                    po.Period = datareader[EW_PERIOD] == null ? null : datareader[EW_PERIOD].ToString();
                    po.DataAreaCode = datareader[EW_DATAAREACODE] == null ? null : datareader[EW_DATAAREACODE].ToString();
                    po.Unit = datareader[EW_UNIT] == null ? null : datareader[EW_UNIT].ToString();
                    po.Error = datareader[EW_ERROR] == null ? null : datareader[EW_ERROR].ToString();
                    list.Add(po);
                }
            }

            return list;
        }

        /// <summary>
        /// The `where 1 = 1` clause lets each filter be appended uniformly with `and`. The method
        /// returns the first matching row, or null when there is none.
        /// </summary>
        public ErrorWorkDefine QueryErrorWorkDefineById(string ErrorWorkDefineID)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(string.Format(" select * from  {0}  ", TableName));
            sql.Append(" where 1 = 1 ");
            sql.Append(string.Format("  and  {0} ='{1}' ", EW_ID, EscapeSql(ErrorWorkDefineID)));
            List<ErrorWorkDefine> list = SqlExcute(sql.ToString());
            if (list.Count <= 0)
            {
                return null;
            }
            else
            {
                return list[0];
            }
        }

        /// <summary>
        /// Example: `Query(3, null, "")` builds `select * from SYS_ErrorWorkDefine where 1 = 1 and
        /// EW_TASKID=3 and EW_DATAAREACODE is null`, with no period filter.
        /// </summary>
        public List<ErrorWorkDefine> Query(int taskId, string period, string dataAreaCode)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(string.Format(" select * from  {0}  ", TableName));
            sql.Append(" where 1 = 1 ");
            sql.Append(string.Format("  and  {0} =", EW_TASKID));
            sql.Append(taskId.ToString()).Append(" ");
            if (period != null)
                sql.Append(string.Format("  and  {0} ='{1}' ", EW_PERIOD, EscapeSql(period)));
            // Without braces, the inner if/else belongs to the outer null check, so the data area
            // filter is added only for non-null input.
            if (dataAreaCode != null)
                if (dataAreaCode == "")
                {
                    sql.Append(string.Format("  and  {0} is null  ", EW_DATAAREACODE));
                }
                else
                {
                    sql.Append(string.Format("  and  {0} ='{1}' ", EW_DATAAREACODE, EscapeSql(dataAreaCode)));
                }

            return SqlExcute(sql.ToString());
        }

        /// <summary>
        /// Same filters as the three-argument query, plus unit with the same rules: null means any
        /// unit, empty means null unit, any other value must match exactly.
        /// </summary>
        public List<ErrorWorkDefine> Query(int taskId, string period, string dataAreaCode, string unit)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(string.Format(" select * from  {0}  ", TableName));
            sql.Append(" where 1 = 1 ");
            sql.Append(string.Format("  and  {0} =", EW_TASKID));
            sql.Append(taskId.ToString()).Append(" ");
            if (period != null)
                sql.Append(string.Format("  and  {0} ='{1}' ", EW_PERIOD, EscapeSql(period)));

            if (dataAreaCode != null)
                if (dataAreaCode == "")
                {
                    sql.Append(string.Format("  and  {0} is null  ", EW_DATAAREACODE));
                }
                else
                {
                    sql.Append(string.Format("  and  {0} ='{1}' ", EW_DATAAREACODE, EscapeSql(dataAreaCode)));
                }

            if (unit != null)
                if (unit == "")
                {
                    sql.Append(string.Format("  and  {0} is null  ", EW_UNIT));
                }
                else
                {
                    sql.Append(string.Format("  and  {0} ='{1}' ", EW_UNIT, EscapeSql(unit)));
                }
            return SqlExcute(sql.ToString());
        }

        /// <summary>
        /// Selects every row with no filter.
        /// </summary>
        public List<ErrorWorkDefine> Query()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(string.Format(" select * from  {0}  ", TableName));
            sql.Append(" where 1 = 1 ");

            return SqlExcute(sql.ToString());
        }
    }
}
