/*
 * Creates the user table under the given name the first time it is requested, then seeds it with
 * one administrator row. Column definitions are gathered in a dictionary keyed by database column
 * name and passed to DboManager.CreateTable. A primary key is then built from the columns flagged
 * IsKey, and a unique constraint is put on the user code column. The seed row is a single literal
 * insert run through the current context's step-by-step helper. If the table already exists
 * nothing runs, so later edits to the column list never reach databases where the table is
 * present.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;


namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {
        /*创建系统用户表*/
        private void CreateTableUsers(string tableName)
        {
            // This early return also skips the constraints and the seed insert, so the admin row
            // is written only in the call that actually creates the table.
            if (DboManager.TableExsist(tableName))
                return;

            // Keyed by ColumnDbName, so a second column with the same database name makes Add
            // throw ArgumentException before any table is created.
            Dictionary<string, FieldItem> fields = new Dictionary<string, FieldItem>();

            //{"列英文名"，"列中文名","列数据类型","列长度","小数位","不允许空","是否主键"},
            FieldItem field = new FieldItem() { ColumnDbName = "UKEY", ColumnName = "主键", DbDataType = DataType.Int, ColumnSize = 0, NumericPrecision = 10, NumericScale = 0, AllowDBNull = false, IsKey = true };
            // UKEY is the only column with IsKey set, so it alone forms the primary key built
            // below.
            fields.Add(field.ColumnDbName, field);
            field = new FieldItem() { ColumnDbName = "UCODE", ColumnName = "用户代码", DbDataType = DataType.VarChar, ColumnSize = 50, NumericPrecision = 0, NumericScale = 0, AllowDBNull = false, IsKey = false };
            fields.Add(field.ColumnDbName, field);
            // Keeps a reference to the UCODE definition so the unique constraint further down can
            // use its column name after field has moved on.
            FieldItem codeField = field;
            field = new FieldItem() { ColumnDbName = "UTITLE", ColumnName = "用户名称", DbDataType = DataType.VarChar, ColumnSize = 600, NumericPrecision = 0, NumericScale = 0, AllowDBNull = false, IsKey = false };
            fields.Add(field.ColumnDbName, field);
            field = new FieldItem() { ColumnDbName = "UPASSWORD", ColumnName = "用户密码", DbDataType = DataType.VarChar, ColumnSize = 100, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            fields.Add(field.ColumnDbName, field);
            field = new FieldItem() { ColumnDbName = "UORDER", ColumnName = "存储顺序", DbDataType = DataType.VarChar, ColumnSize = 10, NumericPrecision = 0, NumericScale = 0, AllowDBNull = false, IsKey = false };
            fields.Add(field.ColumnDbName, field);
            field = new FieldItem() { ColumnDbName = "UACTIVESTARTTIME", ColumnName = "开始生效时间", DbDataType = DataType.DateTime, ColumnSize = 0, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            fields.Add(field.ColumnDbName, field);
            field = new FieldItem() { ColumnDbName = "UACTIVESTOPTIME", ColumnName = "失效时间", DbDataType = DataType.DateTime, ColumnSize = 0, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            fields.Add(field.ColumnDbName, field);
            // The two flag columns use precision 1, while the other Int columns below leave
            // precision at 0.
            field = new FieldItem() { ColumnDbName = "UISLOCKED", ColumnName = "是否锁定", DbDataType = DataType.Int, ColumnSize = 0, NumericPrecision = 1, NumericScale = 0, AllowDBNull = false, IsKey = false };
            fields.Add(field.ColumnDbName, field);
            field = new FieldItem() { ColumnDbName = "ULOGINLOCKED", ColumnName = "是否允许登录", DbDataType = DataType.Int, ColumnSize = 0, NumericPrecision = 1, NumericScale = 0, AllowDBNull = false, IsKey = false };
            fields.Add(field.ColumnDbName, field);
            field = new FieldItem() { ColumnDbName = "UMEMBERLINK", ColumnName = "用户联系", DbDataType = DataType.VarChar, ColumnSize = 1000, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            fields.Add(field.ColumnDbName, field);
            field = new FieldItem() { ColumnDbName = "UBINDCLIENT", ColumnName = "绑定IP", DbDataType = DataType.VarChar, ColumnSize = 20, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            fields.Add(field.ColumnDbName, field);
            field = new FieldItem() { ColumnDbName = "ULOCKTIME", ColumnName = "锁定时间", DbDataType = DataType.DateTime, ColumnSize = 0, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            fields.Add(field.ColumnDbName, field);
            field = new FieldItem() { ColumnDbName = "ULOGINERRORTIMES", ColumnName = "连续错误登录次数", DbDataType = DataType.Int, ColumnSize = 0, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            fields.Add(field.ColumnDbName, field);
            field = new FieldItem() { ColumnDbName = "UALLOWCHANGEPWD", ColumnName = "是否允许用户修改密码", DbDataType = DataType.Int, ColumnSize = 0, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            fields.Add(field.ColumnDbName, field);
            // Non-null, so every insert must supply it; the seed row fills it with the lowercase
            // form of the code.
            field = new FieldItem() { ColumnDbName = "UCODE_SMALL", ColumnName = "用户登录名的小写存储", DbDataType = DataType.VarChar, ColumnSize = 50, NumericPrecision = 0, NumericScale = 0, AllowDBNull = false, IsKey = false };
            fields.Add(field.ColumnDbName, field);
            field = new FieldItem() { ColumnDbName = "UMOBILPHONE", ColumnName = "手机号码", DbDataType = DataType.VarChar, ColumnSize = 20, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            fields.Add(field.ColumnDbName, field);
            field = new FieldItem() { ColumnDbName = "UEMAIL", ColumnName = "电子邮箱地址", DbDataType = DataType.VarChar, ColumnSize = 50, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            fields.Add(field.ColumnDbName, field);
            field = new FieldItem() { ColumnDbName = "UTYPE", ColumnName = "用户分类", DbDataType = DataType.Int, ColumnSize = 0, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            fields.Add(field.ColumnDbName, field);

            //添加多阶段字段
            field = new FieldItem() { ColumnDbName = "SERVERCODE", ColumnName = "服务器代码", DbDataType = DataType.VarChar, ColumnSize = 20, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            fields.Add(field.ColumnDbName, field);
            // Nullable TimeStamp column; the seed row fills it with SYSTIMESTAMP.
            field = new FieldItem() { ColumnDbName = "UPDATETIME", ColumnName = "时间戳", DbDataType = DataType.TimeStamp, ColumnSize = 0, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            fields.Add(field.ColumnDbName, field);

            //创建表
            DboManager.CreateTable(tableName, fields);

            // The descriptor carries only the table name, which is all the constraint calls below
            // receive about the table.
            TableDescribe table = new TableDescribe() { Name = tableName };
            string key = "";
            foreach (KeyValuePair<string, FieldItem> item in fields)
            {
                // Collects key columns as a comma list with a trailing comma, e.g. one key column
                // gives "UKEY," and TrimEnd turns it into "UKEY"; two would give "A,B".
                if (item.Value.IsKey) key = key + item.Value.ColumnDbName + ",";
            }
            // Stays empty only if no column is flagged IsKey, in which case no primary key is
            // added.
            if (!string.IsNullOrEmpty(key))
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, table, key.TrimEnd(','));

            // codeField always holds "UCODE" here, so the unique constraint on the user code is
            // always added, named by GetIndexName.
            if (!string.IsNullOrEmpty(codeField.ColumnDbName))
                DboManager.AddConstraint(GetIndexName(tableName, codeField.ColumnDbName), ConstraintType.UniqueKey, table, codeField.ColumnDbName);

            //造数  
            if (DboManager.TableExsist(tableName))
            {
                //超级管理员
                string sql = "insert into " + tableName + " (UKEY,UCODE,UTITLE,UPASSWORD,UORDER,UACTIVESTARTTIME,UACTIVESTOPTIME,UISLOCKED,ULOGINLOCKED,UMEMBERLINK,UBINDCLIENT,ULOCKTIME,ULOGINERRORTIMES, " +
                "ucode_small, UTYPE, SERVERCODE, UPDATETIME " +
                ")  " +
                                        " values(" + 1 + ",'admin','超级管理员','" + PassWordEncrypt.DesEncryptMethod("Admin") + "','0',to_date('2000-01-01','yyyy-mm-dd'),to_date('9999-01-01','yyyy-mm-dd'),0,0,null,null,to_date('2000-01-01 1:0:0','yyyy-mm-dd hh:mi:ss'),0, 'admin', 1, '', SYSTIMESTAMP)";

                // The insert runs inside the DoStep callback on the DAO from GetDAO, using
                // database functions to_date and SYSTIMESTAMP. It names its columns explicitly and
                // leaves UALLOWCHANGEPWD, UMOBILPHONE and UEMAIL null, so any new non-null column
                // added above must also be added to this statement or the seed insert will fail.
                AppUtils.CurrentContext.ForStepByStep().DoStep(e => { GetDAO().ExecuteNonQuery(sql); });


            }
        }

    }
}
