/*
 * Stores maintenance accounts in MAINTAIN_USERS through DaoQuery with named parameters, one row
 * per user name. Login counts rows that match both name and password. Updates and deletes report
 * whether any row changed. Inserts are refused for an empty name or one that already exists.
 */
using System.Collections.Generic;
using System.Data;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Maintain
{
    /// <summary>
    /// 维护台账号（IMaintainUser 的服务端）：表 MAINTAIN_USERS，用户名为主键，密码按明文存取
    /// （MaintainUsers.Pwd 即以明文传递）。表名、列名为此处所定。
    /// </summary>
    public class MaintainUser : IMaintainUser
    {
        private const string Columns = "MU_USERNAME, MU_PWD";

        private static MaintainUsers Read(IDataRecord record)
        {
            return new MaintainUsers { UserName = DaoQuery.Str(record, "MU_USERNAME"), Pwd = DaoQuery.Str(record, "MU_PWD") };
        }

        public bool CheckLogin(string code, string password)
        {
            // A null password is compared as an empty string; any positive count means the login
            // succeeds.
            object count = DaoQuery.Scalar("select count(*) from MAINTAIN_USERS where MU_USERNAME = :code and MU_PWD = :pwd",
                DaoQuery.Param("code", code), DaoQuery.Param("pwd", password ?? string.Empty));
            // Convert.ToInt32 accepts whichever numeric type the provider returns for count(*).
            return System.Convert.ToInt32(count) > 0;
        }

        public List<MaintainUsers> SelectUsers()
        {
            return DaoQuery.Query("select " + Columns + " from MAINTAIN_USERS order by MU_USERNAME", Read);
        }

        public bool UpdateUser(MaintainUsers aUsers)
        {
            // Only the password changes; the user name picks the row, so a user cannot be renamed
            // here.
            return DaoQuery.Execute("update MAINTAIN_USERS set MU_PWD = :pwd where MU_USERNAME = :name",
                DaoQuery.Param("pwd", aUsers.Pwd ?? string.Empty), DaoQuery.Param("name", aUsers.UserName)) > 0;
        }

        public bool DeleteUser(string aUsersName)
        {
            return DaoQuery.Execute("delete from MAINTAIN_USERS where MU_USERNAME = :name", DaoQuery.Param("name", aUsersName)) > 0;
        }

        /// <summary>
        /// 新增账号；用户名为空或已有同名账号时不增加，返回 false
        /// </summary>
        public bool InsertUser(MaintainUsers aUser)
        {
            if (aUser == null || string.IsNullOrEmpty(aUser.UserName))
            {
                return false;
            }
            // Checks for the name first, so a duplicate returns false before reaching the insert.
            object count = DaoQuery.Scalar("select count(*) from MAINTAIN_USERS where MU_USERNAME = :name", DaoQuery.Param("name", aUser.UserName));
            if (System.Convert.ToInt32(count) > 0)
            {
                return false;
            }
            return DaoQuery.Execute("insert into MAINTAIN_USERS (" + Columns + ") values (:name, :pwd)",
                DaoQuery.Param("name", aUser.UserName), DaoQuery.Param("pwd", aUser.Pwd ?? string.Empty)) > 0;
        }
    }
}
