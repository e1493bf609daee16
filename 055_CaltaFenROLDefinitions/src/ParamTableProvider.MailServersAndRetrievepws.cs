/*
 * Creates two parameter tables and one sequence, each only when the database object is missing.
 * Each table method builds a dictionary of column definitions, creates the table from it, then
 * joins the columns flagged IsKey into a primary-key constraint. The mail-server method then seeds
 * one default row through the DAO, while the retrieval table is left empty. The sequence method is
 * independent of both table methods and checks only for its own object.
 */
namespace CaltaFen.ROL.Definitions
{
    using CaltaFen.Library.DAO;
    using CaltaFen.Nep;
    using CaltaFen.Nep.DA;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;

    public partial class ParamTableProvider
    {
        /// <summary>
        /// 副邮件服务器信息
        /// </summary>
        private void CreateTableMailServers(string tableName)
        {
            // The early return makes repeated calls harmless: an existing table is left as it is,
            // and its seed row is not inserted a second time.
            if (DboManager.TableExsist(tableName)) return;
            // The dictionary is keyed by ColumnDbName, so Dictionary.Add throws if two definitions
            // share a column name.
            var tableFields = new Dictionary<string, FieldItem>();
            #region 设置主键
            // ID is the only column here flagged IsKey, so the primary-key constraint added later
            // covers ID alone.
            FieldItem PKField = new FieldItem()
            {
                ColumnDbName = "ID",
                ColumnName = "主键",
                DbDataType = DataType.INTEGER,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,//设置数量级为0
                AllowDBNull = false,
                IsKey = true,
            };
            tableFields.Add(PKField.ColumnDbName, PKField);
            #endregion
            #region 常用列设置
            var field1 = new FieldItem()
            {
                ColumnDbName = "SERVERNAME",
                ColumnName = "服务器名称",
                DbDataType = DataType.NVARCHAR,
                ColumnSize = 50,
                NumericPrecision = 0,
                NumericScale = 0,//设置数量级为0
                AllowDBNull = false,
                IsKey = false
            };
            tableFields.Add(field1.ColumnDbName, field1);

            var field2 = new FieldItem()
            {
                ColumnDbName = "SERVERPORT",
                ColumnName = "服务器端口号",
                DbDataType = DataType.INTEGER,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,//设置数量级为0
                AllowDBNull = false,
                IsKey = false
            };
            tableFields.Add(field2.ColumnDbName, field2);

            var field3 = new FieldItem()
            {
                ColumnDbName = "NAME",
                ColumnName = "服务器用户名",
                DbDataType = DataType.NVARCHAR,
                ColumnSize = 50,
                NumericPrecision = 10,
                NumericScale = 0,//设置数量级为0
                AllowDBNull = false,
                IsKey = false
            };
            tableFields.Add(field3.ColumnDbName, field3);

            var field4 = new FieldItem()
            {
                ColumnDbName = "PASSWORD",
                ColumnName = "服务器密码",
                DbDataType = DataType.NVARCHAR,
                ColumnSize = 50,
                NumericPrecision = 0,
                NumericScale = 0,//设置数量级为0
                AllowDBNull = false,
                IsKey = false
            };
            tableFields.Add(field4.ColumnDbName, field4);

            var field5 = new FieldItem()
            {
                ColumnDbName = "MAILADDRESS",
                ColumnName = "邮件标题",
                DbDataType = DataType.NVARCHAR,
                ColumnSize = 50,
                NumericPrecision = 0,
                NumericScale = 0,//设置数量级为0
                AllowDBNull = false,
                IsKey = false
            };
            tableFields.Add(field5.ColumnDbName, field5);

            // TEMPLATE, at 2000 characters, is the widest column, and it holds the seeded HTML
            // body.
            var field6 = new FieldItem()
            {
                ColumnDbName = "TEMPLATE",
                ColumnName = "邮件正文模板",
                DbDataType = DataType.NVARCHAR,
                ColumnSize = 2000,
                NumericPrecision = 0,
                NumericScale = 0,//设置数量级为0
                AllowDBNull = false,
                IsKey = false
            };
            tableFields.Add(field6.ColumnDbName, field6);
            #endregion
            // The table is created without keys first; the primary key is attached afterwards as a
            // named constraint through a TableDescribe carrying the same table name.
            DboManager.CreateTable(tableName, tableFields);
            var tabledesc = new TableDescribe { Name = tableName };

            string keysName = "";
            // Key columns are joined with trailing commas, for example "ID," for this table, which
            // TrimEnd turns into "ID".
            foreach (var item in tableFields)
            {
                if (item.Value.IsKey)
                {
                    keysName += item.Value.ColumnDbName + ",";
                }
            }
            // If no field were flagged IsKey, keysName stays empty and no constraint is added.
            if (!string.IsNullOrEmpty(keysName))
            {
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.Primary, tabledesc, keysName.TrimEnd(','));
            }

            // The seed row is written only when the table is confirmed to exist after creation.
            if (DboManager.TableExsist(tableName))
            {
                var sql = new StringBuilder();
                // The insert has no column list, so values bind by position in column creation
                // order; the sixth parameter, MAILTITLE, fills the sixth column, MAILADDRESS.
                sql.Append(string.Format("insert into {0} ", tableName));
                sql.Append(string.Format(" values(:ID, :SERVERNAME, :SERVERPORT, :NAME, :PASSWORD, "));
                sql.Append(string.Format(" :MAILTITLE, :TEMPLATE) "));
                // Parameter names are passed without the colon prefix that appears in the SQL
                // text.
                IDao dao = GetDAO();
                var para1 = dao.CreateParameter("ID", DbType.Int32, 1);
                var para2 = dao.CreateParameter("SERVERNAME", DbType.String, "smtp.gmail.com");
                var para3 = dao.CreateParameter("SERVERPORT", DbType.Int32, 587);
                var para4 = dao.CreateParameter("NAME", DbType.String, "mailtest@mail.example");
                var para5 = dao.CreateParameter("PASSWORD", DbType.String, "<PASSWORD>");
                var para6 = dao.CreateParameter("MAILTITLE", DbType.String, "密码确认邮件");
                // The body keeps brace placeholders such as {UserName}, {SiteName}, {Url} and
                // {Domain}; they are stored unreplaced.
                var para7 = dao.CreateParameter("TEMPLATE", DbType.String, "<div style=\"border: 1px solid rgb(98, 187, 221);padding: 8px 10px 30px; line-height: 28px; background-color: rgb(255, 255, 255); width: 780px; color: rgb(102, 102, 102); font-size: 12px;\"><ul><li>{UserName}，您好！感谢您使用{SiteName}。</li><li>您提交了取回密码的申请，请点击下面的链接，然后根据页面提示完成密码重设。</li><li><a href=\"{Url}\" target=\"_blank\">{Url}</a></li><li>邮件来自站点：{SiteName}(<a href=\"{Domain}\" target=\"_blank\">{Domain}</a>)</li> </ul></div> <p> </p>");
                // The insert runs inside the step callback of the current context's step runner,
                // and the lambda argument e is not used.
                AppUtils.CurrentContext.ForStepByStep().DoStep(e =>
                {
                    dao.ExecuteNonQuery(sql.ToString(), para1, para2, para3, para4, para5, para6, para7);
                });
            }
        }
        /// <summary>
        /// Builds the retrieval table the same way as the mail-server table, but inserts no seed
        /// row.
        /// </summary>
        private void CreateTableRetrievepws(string tableName)
        {
            if (DboManager.TableExsist(tableName)) return;
            var tableFields = new Dictionary<string, FieldItem>();
            #region 设置字段
            FieldItem SXTDESCField = new FieldItem()
            {
                ColumnDbName = "RETRIEVEID",
                ColumnName = "主键",
                DbDataType = DataType.INTEGER,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,//设置数量级为0
                AllowDBNull = false,
                IsKey = false
            };
            tableFields.Add(SXTDESCField.ColumnDbName, SXTDESCField);

            // RETRIEVEVALIDCODE is the only key column, so the primary key is the 32-character
            // code, and RETRIEVEID carries no key constraint.
            FieldItem XMMCField = new FieldItem()
            {
                ColumnDbName = "RETRIEVEVALIDCODE",
                ColumnName = "随机数",
                DbDataType = DataType.NVARCHAR,
                ColumnSize = 32,
                NumericPrecision = 0,
                NumericScale = 0,//设置数量级为0
                AllowDBNull = false,
                IsKey = true
            };
            tableFields.Add(XMMCField.ColumnDbName, XMMCField);

            FieldItem DBLXField = new FieldItem()
            {
                ColumnDbName = "RETRIEVEUSERNAME",
                ColumnName = "用户名",
                DbDataType = DataType.INTEGER,
                ColumnSize = 50,
                NumericPrecision = 10,
                NumericScale = 0,//设置数量级为0
                AllowDBNull = false,
                IsKey = false
            };
            tableFields.Add(DBLXField.ColumnDbName, DBLXField);

            // RETRIEVEPOSTTIME is a non-null TIMESTAMP, so every inserted row needs a time value.
            FieldItem BZField = new FieldItem()
            {
                ColumnDbName = "RETRIEVEPOSTTIME",
                ColumnName = "过期时间",
                DbDataType = DataType.TIMESTAMP,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,//设置数量级为0
                AllowDBNull = false,
                IsKey = false
            };
            tableFields.Add(BZField.ColumnDbName, BZField);
            #endregion
            DboManager.CreateTable(tableName, tableFields);
            var tabledesc = new TableDescribe { Name = tableName };

            string keysName = "";
            foreach (var item in tableFields)
            {
                if (item.Value.IsKey)
                {
                    keysName += item.Value.ColumnDbName + ",";
                }
            }
            // With one key flagged, keysName becomes "RETRIEVEVALIDCODE," and is trimmed to
            // "RETRIEVEVALIDCODE" before the constraint is added.
            if (!string.IsNullOrEmpty(keysName))
            {
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.Primary, tabledesc, keysName.TrimEnd(','));
            }
        }
        /// <summary>
        /// Creates the SEQ_SYS_RETRIEVEPWS sequence with default settings, without checking whether
        /// any table exists.
        /// </summary>
        private void CreateSeqRetrievepws()
        {
            var seq = new SequenceDescribe { Name = "SEQ_SYS_RETRIEVEPWS" };
            // Looking the object up by both name and SEQUENCE type makes repeated calls skip
            // creation instead of failing on an existing sequence.
            if (DboManager.ObjectExsist(seq.Name, DataBaseObjectType.SEQUENCE)) return;
            DboManager.CreateSequence(seq);
        }
    }
}
