/*
 * Keeps the SMS gateway settings as a single row in MAINTAIN_POSTSMS. Update inserts or rewrites
 * that row, GetPostMsg reads it back, and CheckUserInfo compares the given credentials with it.
 */
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Maintain.SMS
{
    /// <summary>
    /// 短信网关设置（ISetPostMsg 的服务端）：表 MAINTAIN_POSTSMS 的唯一一行。表名、列名为此处所定。
    /// </summary>
    public class SetPostMsg : ISetPostMsg
    {
        /// <summary>
        /// 保存设置：已有设置时改写，没有时新增
        /// </summary>
        public bool Update(PostSMS msg)
        {
            object count = DaoQuery.Scalar("select count(*) from MAINTAIN_POSTSMS");
            // With no row yet it inserts. Otherwise the update has no where clause and rewrites
            // every row, which keeps the single row current.
            string sql = System.Convert.ToInt32(count) > 0
                ? "update MAINTAIN_POSTSMS set PS_NETWORKAD = :ad, PS_PORTNUMBER = :port, PS_USERNAME = :name, PS_PASSWORD = :pwd"
                : "insert into MAINTAIN_POSTSMS (PS_NETWORKAD, PS_PORTNUMBER, PS_USERNAME, PS_PASSWORD) values (:ad, :port, :name, :pwd)";
            return DaoQuery.Execute(sql, DaoQuery.Param("ad", msg.NetWorkAd), DaoQuery.Param("port", msg.PortNumber),
                DaoQuery.Param("name", msg.UserName), DaoQuery.Param("pwd", msg.PassWord)) > 0;
        }

        /// <summary>
        /// 当前设置，未设置过时为 null
        /// </summary>
        public PostSMS GetPostMsg()
        {
            return DaoQuery.QueryOne("select PS_NETWORKAD, PS_PORTNUMBER, PS_USERNAME, PS_PASSWORD from MAINTAIN_POSTSMS", r => new PostSMS
            {
                NetWorkAd = DaoQuery.Str(r, "PS_NETWORKAD"),
                PortNumber = DaoQuery.Str(r, "PS_PORTNUMBER"),
                UserName = DaoQuery.Str(r, "PS_USERNAME"),
                PassWord = DaoQuery.Str(r, "PS_PASSWORD")
            });
        }

        /// <summary>
        /// 用户名、密码是否与所设的短信网关账号相同
        /// </summary>
        public bool CheckUserInfo(string aUserName, string aPassWD)
        {
            PostSMS msg = GetPostMsg();
            // A null password on either side counts as empty, but user names are compared exactly,
            // so a null name matches only a stored null.
            return msg != null && msg.UserName == aUserName && (msg.PassWord ?? string.Empty) == (aPassWD ?? string.Empty);
        }
    }
}
