/*
 * Counts the rows of a given table whose field refers to an enum code, by building a count query
 * and running it as a scalar through the context's DAO.
 */
using CaltaFen.JavaLib.control;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model;
using System;
using CaltaFen.ROL.UI.Model.Controls;

namespace CaltaFen.ROL.BasicBizServices
{
    /// <summary>
    /// 枚举管理画面,针对MultiText处理业务不同
    /// </summary>
    public class EnumDataManageOperation
    {
        public static int GetRefrenceCount(string tableName, string fieldName, string enumCode, DataLinkEditMode dataLinkEditMode, IContext context)
        {
            IDao dao = context.Dao;
            string sql = GetSqlString(tableName, fieldName, enumCode, dataLinkEditMode, context);

            using (IDaCommand command = dao.CreateCommand(sql))
            {
                // The scalar count is converted to an int, and the command is disposed once it has
                // run.
                int result = Convert.ToInt32(dao.ExecuteScalar(command));
                return result;
            }
        }
        private static string GetSqlString(string tableName, string fieldName, string enumCode, DataLinkEditMode dataLinkEditMode, IContext context)
        {
            // Single quotes inside the code are doubled so that the code stays within the quoted
            // SQL literal.
            string safeEnumCode = enumCode == null ? null : enumCode.Replace("'", "''");
            if (dataLinkEditMode == DataLinkEditMode.MultiText)
            {
                // A MultiText field can hold several codes in one string, so this branch counts
                // rows where the code appears anywhere in the field; for example, the code 01 also
                // matches a field holding 101.
                return string.Format("select count(*) from {0} where instr( {1},'{2}' )", tableName, fieldName, safeEnumCode);
            }
            else
            {
                return string.Format("select count(*) from {0} where {1}='{2}' ", tableName, fieldName, safeEnumCode);
            }
        }
    }
}
