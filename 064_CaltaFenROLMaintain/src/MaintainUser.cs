using System.Collections.Generic;
using System.Data;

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
            return new MaintainUsers { UserName = MaintainDao.Str(record, "MU_USERNAME"), Pwd = MaintainDao.Str(record, "MU_PWD") };
        }

        public bool CheckLogin(string code, string password)
        {
            object count = MaintainDao.Dao.ExecuteScalar("select count(*) from MAINTAIN_USERS where MU_USERNAME = :code and MU_PWD = :pwd",
                MaintainDao.Param("code", code), MaintainDao.Param("pwd", password ?? string.Empty));
            return System.Convert.ToInt32(count) > 0;
        }

        public List<MaintainUsers> SelectUsers()
        {
            return MaintainDao.Query("select " + Columns + " from MAINTAIN_USERS order by MU_USERNAME", Read);
        }

        public bool UpdateUser(MaintainUsers aUsers)
        {
            return MaintainDao.Dao.ExecuteNonQuery("update MAINTAIN_USERS set MU_PWD = :pwd where MU_USERNAME = :name",
                MaintainDao.Param("pwd", aUsers.Pwd ?? string.Empty), MaintainDao.Param("name", aUsers.UserName)) > 0;
        }

        public bool DeleteUser(string aUsersName)
        {
            return MaintainDao.Dao.ExecuteNonQuery("delete from MAINTAIN_USERS where MU_USERNAME = :name", MaintainDao.Param("name", aUsersName)) > 0;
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
            object count = MaintainDao.Dao.ExecuteScalar("select count(*) from MAINTAIN_USERS where MU_USERNAME = :name", MaintainDao.Param("name", aUser.UserName));
            if (System.Convert.ToInt32(count) > 0)
            {
                return false;
            }
            return MaintainDao.Dao.ExecuteNonQuery("insert into MAINTAIN_USERS (" + Columns + ") values (:name, :pwd)",
                MaintainDao.Param("name", aUser.UserName), MaintainDao.Param("pwd", aUser.Pwd ?? string.Empty)) > 0;
        }
    }
}
