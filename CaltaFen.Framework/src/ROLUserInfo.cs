using System;
using System.Data;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.Framework
{
    /// <summary>
    /// What the system keeps of one user (SYS_USERS): key, login name, title and the contact data
    /// that messages are sent to. Looked up by key or by login name in the current context's
    /// database; an unknown user gives null.
    /// </summary>
    [Serializable]
    public class ROLUserInfo
    {
        public int Key { get; set; }

        /// <summary>The login name (UCODE).</summary>
        public string Name { get; set; }

        /// <summary>The user's title (UTITLE).</summary>
        public string Title { get; set; }

        public string MobliePhone { get; set; }

        public string Email { get; set; }

        /// <summary>The user of the key, or null.</summary>
        public static ROLUserInfo QueryUserInfo(int userKey)
        {
            return UserInfoQuery.QueryUserInfo(userKey);
        }

        /// <summary>The user of the login name, or null.</summary>
        public static ROLUserInfo QueryUserInfo(string userName)
        {
            return UserInfoQuery.QueryUserInfo(userName);
        }

        /// <summary>The look-ups of users in SYS_USERS.</summary>
        public static class UserInfoQuery
        {
            private const string TableName = "SYS_USERS";

            public static ROLUserInfo QueryUserInfo(int userKey)
            {
                return Query("UKEY", DbType.Int32, userKey);
            }

            public static ROLUserInfo QueryUserInfo(string userName)
            {
                if (string.IsNullOrEmpty(userName))
                {
                    return null;
                }
                return Query("UCODE", DbType.String, userName);
            }

            private static ROLUserInfo Query(string field, DbType type, object value)
            {
                IContext context = AppUtils.CurrentContext;
                string token = context.Dao.DatabaseParameterToken;
                string sql = string.Format("select UKEY, UCODE, UTITLE, UMOBILPHONE, UEMAIL from {0} where {1} = {2}p_value",
                    TableName, field, token);
                DataSet ds = context.Dao.ExecuteDataSet(sql, context.Dao.CreateParameter("p_value", type, value));
                if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                DataRow row = ds.Tables[0].Rows[0];
                return new ROLUserInfo
                {
                    Key = Convert.ToInt32(row["UKEY"]),
                    Name = Convert.ToString(row["UCODE"]),
                    Title = Convert.ToString(row["UTITLE"]),
                    MobliePhone = Convert.ToString(row["UMOBILPHONE"]),
                    Email = Convert.ToString(row["UEMAIL"])
                };
            }
        }
    }
}
