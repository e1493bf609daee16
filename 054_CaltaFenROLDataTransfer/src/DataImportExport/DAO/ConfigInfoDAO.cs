/*
 * Reads and writes intermediate-database connection settings in SYS_DATAIMPORTCONFIG through the
 * current application context's Dao. The SQL is built as text, with single quotes doubled by
 * Escape. GetConfigInfo loads one row into a full ConfigInfo, and GetConfigInfoList returns only
 * the schema for each row of a manufacturer. InsertConfigInfo and UpdateConfigInfo(ConfigInfo)
 * write the settings and report success as more than zero affected rows.
 */
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataTransfer.DataImportExport.Until;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace CaltaFen.ROL.DataTransfer.DataImportExport.DAO
{
    public class ConfigInfoDAO
    {
        private const string TableName = "SYS_DATAIMPORTCONFIG";
        private IDao _dao;
        protected IDao Dao
        {
            // Resolved on every access, so each call uses whichever context is current at that
            // moment.
            get { return AppUtils.CurrentContext.Dao; }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string Escape(object value)
        {
            // Doubles single quotes so a value cannot end the SQL literal: a'b becomes a''b. A
            // null value becomes an empty string, so it is stored as '' rather than NULL.
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 插入中间库信息
        /// 默认一条中间库配置信息,有修改的用修改
        /// </summary>
        /// <param name="configInfo"></param>
        /// <returns></returns>
        public bool InsertConfigInfo(ConfigInfo configInfo)
        {
            try
            {
                StringBuilder builder = new StringBuilder()
                .Append(string.Format("insert into {0} (CF_IMPORTMODE, CF_USERNAME, CF_PASSWORD,CF_IP,CF_DATABASE,CF_SCHEMA,CF_MANU,CF_DATAMODE)", TableName));
                // The eight values follow the column order above. Enum values are written as their
                // names through ToString, and GetConfigInfo parses them back with Enum.Parse,
                // ignoring case.
                builder.Append(string.Format(" values('{0}', '{1}','{2}','{3}','{4}','{5}','{6}','{7}')", Escape(configInfo.ImportType), Escape(configInfo.UserName), Escape(configInfo.PassWord), Escape(configInfo.Ip), Escape(configInfo.DataBase), Escape(configInfo.Schema), Escape(configInfo.Manufacturers), Escape(configInfo.DoDataType)));

                var result = Dao.ExecuteNonQuery(builder.ToString());//插入中间库信息
                return result > 0;
            }
            catch (System.Exception)
            {
                // Any failure, including an SQL error, surfaces as a new Exception carrying only
                // this fixed message.
                throw new Exception("中间库信息写入失败!");
            }
        }

        /// <summary>
        /// 置为默认
        /// </summary>
        /// <returns></returns>
        public bool UpdateConfigInfo(ConfigFile configFile)
        {
            try
            {
               
                return false;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// 根据厂商标识查询出每个模式多条配置信息
        /// </summary>
        /// <param name="manu"></param>
        /// <returns></returns>
        public List<ConfigInfo> GetConfigInfoList(string manu)
        {
            try
            {
                List<ConfigInfo> infolist = new List<ConfigInfo>();
                // The manufacturer is escaped before being placed in the literal, like every other
                // value this class writes.
                string sql = string.Format("SELECT * FROM SYS_DATAIMPORTCONFIG WHERE CF_MANU='{0}' ", Escape(manu));
                using (DataSet ds = Dao.ExecuteDataSet(sql))
                {
                    DataTable dt = ds.Tables[0];
                    foreach (DataRow dr in dt.Rows)
                    {
                        ConfigInfo info = new ConfigInfo();
                        // Only CF_SCHEMA is copied; the other properties keep whatever the
                        // parameterless ConfigInfo constructor gives them.
                        info.Schema = dr["CF_SCHEMA"].ToString();
                        infolist.Add(info);
                    }
                }

                return infolist;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取具体的中间库信息
        /// </summary>
        /// <returns></returns>
        public ConfigInfo GetConfigInfo()
        {
            try
            {
                //拿确定默认的那一行
                string sql = "SELECT *  FROM SYS_DATAIMPORTCONFIG WHERE ROWNUM = 1";

                // ROWNUM = 1 is Oracle syntax that limits the result to one row. There is no ORDER
                // BY, so the row is whichever one the database returns first.
                using (DataSet ds = Dao.ExecuteDataSet(sql))
                {
                    if (ds != null)
                    {
                        DataTable dt = ds.Tables[0];
                        foreach (DataRow dr in dt.Rows)
                        {
                            string userName = System.Convert.ToString(dr["CF_USERNAME"]); //用户名
                            string passWord = System.Convert.ToString(dr["CF_PASSWORD"]); //密码
                            string ip = System.Convert.ToString(dr["CF_IP"]); //地址
                            string dataBase = System.Convert.ToString(dr["CF_DATABASE"]); //数据库
                            // An import mode or data mode text that is not a defined name throws
                            // here, and the catch below turns that into null.
                            ImportType importType = (ImportType)Enum.Parse(typeof(ImportType), dr["CF_IMPORTMODE"].ToString(), true);//导入方式
                            string manu = dr["CF_MANU"].ToString(); 
                            DoDataType doDataType = (DoDataType)Enum.Parse(typeof(DoDataType), dr["CF_DATAMODE"].ToString(), true);
                            string schema = dr["CF_SCHEMA"].ToString(); //数据库
                            ConfigInfo info = new ConfigInfo(importType, userName, passWord, ip, dataBase, schema, manu, doDataType);
                            // Returns on the first row; an empty result falls through to null.
                            return info;
                        }
                    }
                }
                return null;
            }
            catch (Exception)
            {
                // Any exception, including a connection failure, also yields null, the same result
                // as an empty table.
                return null;
            }
        }

        /// <summary>
        /// 更新中间库信息
        /// </summary>
        /// <param name="configInfo">要更新的数据库实体</param>
        /// <returns>是否更新成功</returns>
        public bool UpdateConfigInfo(ConfigInfo configInfo)
        {
            //修改库配置
            string sql = string.Format("Update SYS_DATAIMPORTCONFIG Set CF_USERNAME='{0}', CF_PASSWORD='{1}',CF_IP='{2}',CF_DATABASE='{3}',CF_SCHEMA='{4}',CF_DATAMODE='{5}' ",
                 Escape(configInfo.UserName), Escape(configInfo.PassWord), Escape(configInfo.Ip), Escape(configInfo.DataBase), Escape(configInfo.Schema), Escape(configInfo.DoDataType));
            // The statement has no WHERE clause, so it rewrites every row of the table. Import
            // mode and manufacturer are left unchanged.
            var result = Dao.ExecuteNonQuery(sql);

            return result > 0;
        }
    }
}
