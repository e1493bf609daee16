/*
 * Reads and writes one mail server configuration row in the SYS_MAILSERVERS table.
 * MailServerManage is created on first use and shared; it passes each interface call unchanged to
 * one MailServerDao. That DAO builds its four parameterized SQL statements once, in its
 * constructor, and then binds values from a MailServer object on each call. Writes are split in
 * two: connection settings (host, port, account, password) and message settings (title, template)
 * are changed by separate statements, so saving one leaves the other alone. The insert must run
 * before either update has a row to change, and every write targets ID 1.
 */
using System;
using System.Data;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Authority.Actors
{
    public class MailServerManage : IMailServerManage
    {
        private readonly MailServerDao _dao = new MailServerDao();
        /// <summary>
        /// Created the first time Instance is read and reused after that, so every caller shares
        /// one MailServerDao and its prepared SQL text.
        /// </summary>
        private static IMailServerManage _maneger;

        public static IMailServerManage Instance
        {
            get
            {
                if (_maneger == null)
                {
                    _maneger = new MailServerManage();
                }
                return _maneger;
            }
        }

        #region Methods of IMailServerManage 成员

        public bool InsertMailServers(MailServer mailServer)
        {
            return _dao.InsertMailServers(mailServer);
        }

        public bool UpdateMailServers(MailServer mailServer)
        {
            return _dao.UpdateMailServers(mailServer);
        }

        public bool UpdateMailTemplate(MailServer mailServer)
        {
            return _dao.UpdateMailTemplate(mailServer);
        }

        public MailServer FindById(int id)
        {
           return _dao.FindById(id);
        }

        #endregion

    }
    /// <summary>
    /// Serializable carrier for one configuration row. Each property maps to the column with the
    /// same upper-case name in the DAO's SQL.
    /// </summary>
    [System.Serializable]
    public class MailServer
    {
        private int _id;
        private string _serverName;
        private int _serverPort;
        private string _name;
        private string _passWord;
        private string _mailTitle;
        private string _template;
       
        /// <summary>
        /// 记录标识，主键
        /// </summary>
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 服务器名称或主机ip
        /// </summary>
        public string ServerName
        {
            get { return _serverName; }
            set { _serverName = value; }
        }
        /// <summary>
        /// 端口
        /// </summary>
        public int ServerPort
        {
            get { return _serverPort; }
            set { _serverPort = value; }
        }
        /// <summary>
        /// 发件人邮箱账号
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// 发件人邮箱密码
        /// </summary>
        public string PassWord
        {
            get { return _passWord; }
            set { _passWord = value; }
        }
        /// <summary>
        /// 邮件标题
        /// </summary>
        public string MailTitle
        {
            get { return _mailTitle; }
            set { _mailTitle = value; }
        }
        /// <summary>
        /// 邮件正文模版
        /// </summary>
        public string Template
        {
            get { return _template; }
            set { _template = value; }
        }
    }
    /// <summary>
    /// Builds its SQL once per instance and runs it through the current context's IDao. Each
    /// placeholder is the parameter token followed by the column name, which matches the names
    /// passed to CreateParameter.
    /// </summary>
    public class MailServerDao
    {
        private const string TableName = "SYS_MAILSERVERS";
        /// <summary>
        /// Static, so the token fetched by the first DatabaseHelper is reused by every DAO instance
        /// for the life of the process. A null or empty result is not cached, and the next read
        /// looks it up again.
        /// </summary>
        private static string _parameterToken;
        private readonly string _sqlInsert;
        private readonly string _sqlUpdateMailServers;
        private readonly string _sqlUpdateMailTemplate;
        private readonly string _sqlFindById;

        private static Library.DAO.DatabaseHelper Helper
        {
            // Every access builds a new helper bound to the current application context.
            get { return new Library.DAO.DatabaseHelper(AppUtils.CurrentContext); }
        }

        private string ParameterToken
        {
            get
            {
                if (!string.IsNullOrEmpty(_parameterToken))
                    return _parameterToken;
                _parameterToken = Helper.ParameterToken;
                return _parameterToken;
            }
        }

        /// <summary>
        /// The Generate methods read ParameterToken, so the token is fixed into the SQL text when
        /// the DAO is constructed.
        /// </summary>
        public MailServerDao()
        {
            _sqlInsert = GenerateSqlInsert();
            _sqlUpdateMailServers = GenerateSqlUpdateMailServers();
            _sqlUpdateMailTemplate = GenerateSqlUpdateMailTemplate();
            _sqlFindById = GenerateSqlFindById();
        }

        private string GenerateSqlInsert()
        {
            var sqlBuilder = new System.Text.StringBuilder();
            // No column list is given, so the seven values fill the table's columns in their
            // declared order: ID, SERVERNAME, SERVERPORT, NAME, PASSWORD, MAILTITLE, TEMPLATE.
            sqlBuilder.AppendFormat("insert into {0} ", TableName).AppendFormat(
                " values({0}ID, {0}SERVERNAME, {0}SERVERPORT, {0}NAME, {0}PASSWORD, {0}MAILTITLE, {0}TEMPLATE) ", ParameterToken);
            return sqlBuilder.ToString();
        }

        private string GenerateSqlUpdateMailServers()
        {
            var sqlBuilder = new System.Text.StringBuilder();
            // Touches only the connection columns, so MAILTITLE and TEMPLATE keep their stored
            // values.
            sqlBuilder.AppendFormat("update {0} ", TableName).AppendFormat(
              " set SERVERNAME={0}SERVERNAME, SERVERPORT={0}SERVERPORT, ", ParameterToken).AppendFormat(
                  " NAME={0}NAME, PASSWORD={0}PASSWORD ", ParameterToken).AppendFormat(
                      " where ID={0}ID", ParameterToken);
            return sqlBuilder.ToString();
        }

        private string GenerateSqlUpdateMailTemplate()
        {
            var sqlBuilder = new System.Text.StringBuilder();
            // Touches only the title and template columns. It is the counterpart of the
            // server-settings update, which leaves these two alone.
            sqlBuilder.AppendFormat("update {0} ", TableName).AppendFormat(
              " set MAILTITLE={0}MAILTITLE, TEMPLATE={0}TEMPLATE " +
              " where ID={0}ID", ParameterToken);
            return sqlBuilder.ToString();
        }

        private string GenerateSqlFindById()
        {
            var sqlBuilder = new System.Text.StringBuilder();
            sqlBuilder.AppendFormat("select * from {0} ", TableName).AppendFormat(
                " where ID={0}ID", ParameterToken);
            return sqlBuilder.ToString();
        }

        /// <summary>
        /// 写邮箱服务器配置
        /// </summary>
        /// <param name="mailServer"></param>
        /// <returns></returns>
        public bool InsertMailServers(MailServer mailServer)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            // The row is always written with ID 1 and a blank title and template, whatever
            // mailServer.Id holds. Title and template are filled later through UpdateMailTemplate.
            IDaParameter id = dao.CreateParameter("ID", DbType.Int32, 1);
            IDaParameter serverName = dao.CreateParameter("SERVERNAME", DbType.String, mailServer.ServerName);
            IDaParameter serverPort = dao.CreateParameter("SERVERPORT", DbType.Int32, mailServer.ServerPort);
            IDaParameter name = dao.CreateParameter("NAME", DbType.String, mailServer.Name);
            IDaParameter passWord = dao.CreateParameter("PASSWORD", DbType.String, mailServer.PassWord);
            IDaParameter mailTitle = dao.CreateParameter("MAILTITLE", DbType.String, string.Empty);
            IDaParameter template = dao.CreateParameter("TEMPLATE", DbType.String, string.Empty);
            // Returns true whenever ExecuteNonQuery returns; the affected-row count is never read.
            dao.ExecuteNonQuery(_sqlInsert, id, serverName, serverPort, name, passWord, mailTitle, template);
            return true;
        }

        /// <summary>
        /// 修改邮件服务器配置
        /// </summary>
        /// <param name="mailServer"></param>
        /// <returns></returns>
        public bool UpdateMailServers(MailServer mailServer)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            // Targets the row with ID 1 whatever mailServer.Id holds, which is the row
            // InsertMailServers creates.
            IDaParameter id = dao.CreateParameter("ID", DbType.Int32, 1);
            IDaParameter serverName = dao.CreateParameter("SERVERNAME", DbType.String, mailServer.ServerName);
            IDaParameter serverPort = dao.CreateParameter("SERVERPORT", DbType.Int32, mailServer.ServerPort);
            IDaParameter name = dao.CreateParameter("NAME", DbType.String, mailServer.Name);
            IDaParameter passWord = dao.CreateParameter("PASSWORD", DbType.String, mailServer.PassWord);
            dao.ExecuteNonQuery(_sqlUpdateMailServers, id, serverName, serverPort, name, passWord);
            return true;
        }

        /// <summary>
        /// 修改邮件模版
        /// </summary>
        /// <param name="mailServer"></param>
        /// <returns></returns>
        public bool UpdateMailTemplate(MailServer mailServer)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            // Also fixed to ID 1, the same row the server-settings update writes.
            IDaParameter id = dao.CreateParameter("ID", DbType.Int32, 1);
            IDaParameter mailTitle = dao.CreateParameter("MAILTITLE", DbType.String, mailServer.MailTitle);
            IDaParameter template = dao.CreateParameter("TEMPLATE", DbType.String, mailServer.Template);
            dao.ExecuteNonQuery(_sqlUpdateMailTemplate, id, mailTitle, template);
            return true;
        }

        public MailServer FindById(int id)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter idd = dao.CreateParameter("ID", DbType.String, id);
            // The using block disposes the reader on both the found and the not-found paths.
            using (IDaReader reader = dao.ExecuteReader(_sqlFindById, idd))
            {
                if (reader.Read())
                {
                    // Only the first row is read. DBNull text columns become empty strings, and
                    // SERVERPORT becomes 0 when it is null or DBNull, so callers always get
                    // non-null text fields. Id comes from the argument, not from the row.
                    var defineMap = new MailServer()
                    {
                        Id = id,
                        ServerName = reader["SERVERNAME"] is System.DBNull ? string.Empty : reader["SERVERNAME"].ToString(),
                        ServerPort = reader["SERVERPORT"] == null || reader["SERVERPORT"] is System.DBNull ? 0 : Convert.ToInt32(reader["SERVERPORT"]),
                        Name = reader["NAME"] is System.DBNull ? string.Empty : reader["NAME"].ToString(),
                        PassWord = reader["PASSWORD"] is System.DBNull ? string.Empty : reader["PASSWORD"].ToString(),
                        MailTitle = reader["MAILTITLE"] is System.DBNull ? string.Empty : reader["MAILTITLE"].ToString(),
                        Template = reader["TEMPLATE"] is System.DBNull ? string.Empty : reader["TEMPLATE"].ToString()
                    };
                    return defineMap;
                }
            }
            // Null when no row has the given ID, for example before InsertMailServers has run.
            return null;
        }
    }
}
