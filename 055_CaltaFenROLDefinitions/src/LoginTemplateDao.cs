/*
 * Reads and writes login template rows in a parameter table whose name ParamTableProvider picks
 * from the SmartLoginTemplate table type and the ParamType given at construction. Each method
 * builds its SQL with a StringBuilder, prefixes placeholder names with a DatabaseHelper's
 * ParameterToken, and runs the SQL on the current context's IDao. GetParameters supplies named
 * values, and Read turns result rows into LoginTemplate objects. The context is fetched from
 * AppUtils on every access, so the instance holds no connection or helper. QueryTemplatesVersion
 * is a lighter query that groups templates by directory and name without their binary data.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;

using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.Definitions
{
    public class LoginTemplateDao : ILoginTemplateDao
    {
        /// <summary>
        /// 参数的类型
        /// </summary>
        private readonly ParamType _paramType;

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="paramType">参数的类型</param>
        public LoginTemplateDao(ParamType paramType)
        {
            _paramType = paramType;
        }

        /// <summary>
        /// 获取当前上下文
        /// </summary>
        private IContext Context
        {
            get
            {
                return AppUtils.CurrentContext;
            }
        }

        /// <summary>
        /// 数据库操作帮助类
        /// </summary>
        private DatabaseHelper Helper
        {
            // A new DatabaseHelper is built on each read of this property, so every ParameterToken
            // use creates its own helper for the same context.
            get
            {
                return new DatabaseHelper(Context);
            }
        }

        /// <summary>
        /// 获取表名
        /// </summary>
        /// <returns>表名</returns>
        private string GetTableName()
        {
            // The name depends only on the fixed table type and _paramType, so every query from
            // one instance targets the same table.
            return ParamTableProvider.GetTableName(ParamTableType.SmartLoginTemplate, _paramType);
        }

        /// <summary>
        /// 为操作准备参数
        /// </summary>
        /// <param name="dao">数据访问对象</param>
        /// <param name="template">登录界面数据</param>
        /// <param name="operation">操作类型</param>
        /// <returns>参数集合</returns>
        private IDaParameter[] GetParameters(IDao dao, LoginTemplate template, DaoOperation operation)
        {
            // Callers that need only the id pass Delete and get a one-slot array; every other
            // operation gets all eight parameters.
            int parametersSize = operation == DaoOperation.Delete ? 1 : 8;
            IDaParameter[] parameters = new IDaParameter[parametersSize];

            //SLT_ID
            parameters[0] = dao.CreateParameter();
            // Parameters are matched by name, so their order here need not follow the column order
            // in the SQL.
            parameters[0].DbType = DbType.Int32;
            parameters[0].ParameterName = "SLT_ID";
            parameters[0].Value = template.Id;

            if (operation == DaoOperation.Delete)
            {
                return parameters;
            }

            //SLT_NAME
            parameters[1] = dao.CreateParameter();
            parameters[1].DbType = DbType.String;
            parameters[1].ParameterName = "SLT_NAME";
            parameters[1].Value = template.Name;

            //SLT_TYPE
            parameters[2] = dao.CreateParameter();
            parameters[2].DbType = DbType.Int32;
            parameters[2].ParameterName = "SLT_TYPE";
            // The enum is stored as its integer value, and Read casts it back.
            parameters[2].Value = (int)template.FileType;

            //SLT_DATA
            parameters[3] = dao.CreateParameter();
            parameters[3].DbType = DbType.Binary;
            parameters[3].ParameterName = "SLT_DATA";
            parameters[3].Value = template.Data;

            //SLT_ISCURRENT
            parameters[4] = dao.CreateParameter();
            parameters[4].DbType = DbType.Int32;
            parameters[4].ParameterName = "SLT_ISCURRENT";
            // true becomes 1 and false becomes 0. Read reverses this with Convert.ToBoolean, where
            // any non-zero number reads as true.
            parameters[4].Value = Convert.ToInt32(template.IsCurrent);

            //SLT_ISDEFAULT
            parameters[5] = dao.CreateParameter();
            parameters[5].DbType = DbType.Int32;
            parameters[5].ParameterName = "SLT_ISDEFAULT";
            parameters[5].Value = Convert.ToInt32(template.IsDefault);

            //SLT_DIRECTORY
            parameters[6] = dao.CreateParameter();
            parameters[6].DbType = DbType.String;
            parameters[6].ParameterName = "SLT_DIRECTORY";
            parameters[6].Value = template.Directory;

            //SLT_VERSION
            parameters[7] = dao.CreateParameter();
            parameters[7].DbType = DbType.String;
            parameters[7].ParameterName = "SLT_VERSION";
            // "f1" keeps one decimal digit, so 3 is stored as "3.0" and 2.5 as "2.5"; finer values
            // are rounded.
            parameters[7].Value = template.Version.ToString("f1");

            return parameters;
        }

        /// <summary>
        /// 插入一条登录界面数据
        /// </summary>
        /// <param name="template">登录界面对象</param>
        public int Insert(LoginTemplate template)
        {
            IDao dao = Context.Dao;

            // An id of zero or less takes the next sequence value. That value is written back into
            // the caller's template, so the template carries the stored id afterwards.
            if (template.Id <= 0)
            {
                template.Id = ParamTableProvider.GetSeqValueForNext(ParamTableType.SmartLoginTemplate);
            }

            StringBuilder sqlString = new StringBuilder();
            sqlString.Append(" insert into ");
            sqlString.Append(GetTableName());
            sqlString.Append("(");
            sqlString.Append("SLT_ID").Append(",");
            sqlString.Append("SLT_NAME").Append(",");
            sqlString.Append("SLT_TYPE").Append(",");
            sqlString.Append("SLT_DATA").Append(",");
            sqlString.Append("SLT_VERSION").Append(",");
            sqlString.Append("SLT_ISCURRENT").Append(",");
            sqlString.Append("SLT_ISDEFAULT").Append(",");
            sqlString.Append("SLT_DIRECTORY");
            sqlString.Append(")");
            sqlString.Append(" values ");
            sqlString.Append("(");
            // The placeholder names match the ParameterName values set in GetParameters.
            sqlString.Append(Helper.ParameterToken).Append("SLT_ID").Append(",");
            sqlString.Append(Helper.ParameterToken).Append("SLT_NAME").Append(",");
            sqlString.Append(Helper.ParameterToken).Append("SLT_TYPE").Append(",");
            sqlString.Append(Helper.ParameterToken).Append("SLT_DATA").Append(",");
            sqlString.Append(Helper.ParameterToken).Append("SLT_VERSION").Append(",");
            sqlString.Append(Helper.ParameterToken).Append("SLT_ISCURRENT").Append(",");
            sqlString.Append(Helper.ParameterToken).Append("SLT_ISDEFAULT").Append(",");
            sqlString.Append(Helper.ParameterToken).Append("SLT_DIRECTORY");
            sqlString.Append(")");

            // Returns whatever ExecuteNonQuery reports for the statement.
            return dao.ExecuteNonQuery(sqlString.ToString(), GetParameters(dao, template, DaoOperation.Insert));
        }

        /// <summary>
        /// 更新一条登录界面数据
        /// </summary>
        /// <param name="template">登录界面对象</param>
        public int Update(LoginTemplate template)
        {
            StringBuilder sqlString = new StringBuilder();
            sqlString.Append(" update ");
            sqlString.Append(GetTableName());
            sqlString.Append(" set ");
            // Every column except SLT_ID is overwritten, including SLT_DATA, so callers pass a
            // template with all fields filled. The row is matched on SLT_ID.
            sqlString.Append("SLT_NAME").Append("=");
            sqlString.Append(Helper.ParameterToken).Append("SLT_NAME").Append(",");
            sqlString.Append("SLT_TYPE").Append("=");
            sqlString.Append(Helper.ParameterToken).Append("SLT_TYPE").Append(",");
            sqlString.Append("SLT_DATA").Append("=");
            sqlString.Append(Helper.ParameterToken).Append("SLT_DATA").Append(",");
            sqlString.Append("SLT_VERSION").Append("=");
            sqlString.Append(Helper.ParameterToken).Append("SLT_VERSION").Append(",");
            sqlString.Append("SLT_ISCURRENT").Append("=");
            sqlString.Append(Helper.ParameterToken).Append("SLT_ISCURRENT").Append(",");
            sqlString.Append("SLT_ISDEFAULT").Append("=");
            sqlString.Append(Helper.ParameterToken).Append("SLT_ISDEFAULT").Append(",");
            sqlString.Append("SLT_DIRECTORY").Append("=");
            sqlString.Append(Helper.ParameterToken).Append("SLT_DIRECTORY");
            sqlString.Append(" where ");
            sqlString.Append("SLT_ID").Append("=");
            sqlString.Append(Helper.ParameterToken).Append("SLT_ID");

            IDao dao = Context.Dao;
            return dao.ExecuteNonQuery(sqlString.ToString(), GetParameters(dao, template, DaoOperation.Update));
        }

        /// <summary>
        /// 删除一条登录界面数据
        /// </summary>
        /// <param name="id">登录界面ID</param>
        public int Delete(int id)
        {
            StringBuilder sqlString = new StringBuilder();
            sqlString.Append(" delete from ");
            sqlString.Append(GetTableName());
            sqlString.Append(" where ");
            sqlString.Append("SLT_ID").Append("=");
            // The id is written into the SQL as its decimal text, so 42 gives "where SLT_ID=42",
            // and no parameters are passed.
            sqlString.Append(id);

            IDao dao = Context.Dao;
            return dao.ExecuteNonQuery(sqlString.ToString());
        }

        /// <summary>
        /// 查询全部登录界面数据
        /// </summary>
        /// <returns>全部登录界面数据列表</returns>
        public IList<LoginTemplate> QueryAllTemplates()
        {
            StringBuilder sqlString = new StringBuilder();
            sqlString.Append(" select ").Append("*").Append(" from ");
            sqlString.Append(GetTableName());
            // Rows come back with the highest SLT_ID first.
            sqlString.Append(" order by ").Append("SLT_ID").Append(" desc ");

            IDao dao = Context.Dao;

            IList<LoginTemplate> loginTemplateList = new List<LoginTemplate>();
            // The reader is disposed once Read has consumed it, and the empty list created above
            // is replaced by Read's result.
            using (IDataReader dataReader = dao.ExecuteReader(sqlString.ToString()))
            {
                loginTemplateList = Read(dataReader);
            }
            return loginTemplateList;
        }

        /// <summary>
        /// Maps every remaining row of the reader to a LoginTemplate; the caller owns and disposes
        /// the reader.
        /// </summary>
        private IList<LoginTemplate> Read(IDataReader dataReader)
        {
            IList<LoginTemplate> loginTemplateList = new List<LoginTemplate>();
            while (dataReader.Read())
            {
                LoginTemplate lo = new LoginTemplate();
                // Values go through ToString before conversion, so a database NULL in these
                // integer columns becomes "" and makes Convert.ToInt32 throw.
                lo.Id = Convert.ToInt32(dataReader["SLT_ID"].ToString());
                lo.Name = dataReader["SLT_NAME"].ToString();
                lo.FileType = (TemplateFileType)Convert.ToInt32(dataReader["SLT_TYPE"].ToString());
                lo.IsDefault = Convert.ToBoolean(Convert.ToInt32(dataReader["SLT_ISDEFAULT"].ToString()));
                lo.IsCurrent = Convert.ToBoolean(Convert.ToInt32(dataReader["SLT_ISCURRENT"].ToString()));
                lo.Directory = dataReader["SLT_DIRECTORY"].ToString();
                lo.Version = Convert.ToDouble(dataReader["SLT_VERSION"]);
                int byteIndex = dataReader.GetOrdinal("SLT_DATA");
                // A NULL value reads as DBNull, whose text is empty, so rows without data skip
                // this block and leave Data unset.
                if (!string.IsNullOrEmpty(dataReader["SLT_DATA"].ToString()) && dataReader["SLT_DATA"].ToString().Length > 0)
                {
                    byte[] data = null;
                    var retSize = (Int64)0;
                    // With a null buffer, GetBytes returns the field's full length in bytes
                    // instead of copying; 2048 for a 2 KB file, for example. That length then
                    // sizes the array that the second call fills.
                    retSize = dataReader.GetBytes(byteIndex, 0, data, 0, 1);
                    // A zero-length value leaves Data unset, the same as NULL.
                    if(retSize >= 1)
                    {
                        data = new byte[retSize];
                        dataReader.GetBytes(byteIndex, 0, data, 0, (int)retSize);
                        lo.Data = data;
                    }
                }
                loginTemplateList.Add(lo);
            }
            return loginTemplateList;
        }

        /// <summary>
        /// 根据登录界面ID查询登录界面数据
        /// </summary>
        /// <param name="id">登录界面ID</param>
        /// <returns>登录界面对象</returns>
        public LoginTemplate GetTemplateById(int id)
        {
            StringBuilder sqlString = new StringBuilder();
            sqlString.Append(" select ").Append("*").Append(" from "); 
            sqlString.Append(GetTableName());
            sqlString.Append(" where ");
            sqlString.Append("SLT_ID").Append("=");
            sqlString.Append(Helper.ParameterToken).Append("SLT_ID");

            IDao dao = Context.Dao;
            // A temporary template that carries only the id supplies the SLT_ID parameter.
            LoginTemplate template = new LoginTemplate();
            template.Id = id;

            IList<LoginTemplate> loginTemplateList = new List<LoginTemplate>();
            using (IDataReader dataReader = dao.ExecuteReader(sqlString.ToString(), GetParameters(dao, template, DaoOperation.Query)))
            {
                loginTemplateList = Read(dataReader);
            }
            // No match gives null; if several rows share the id, only the first is returned.
            if (loginTemplateList.Count <= 0)
            {
                return null;
            }

            return loginTemplateList[0];
        }

        /// <summary>
        /// 获取二进制数据
        /// </summary>
        /// <param name="id">登录界面ID</param>
        /// <returns>登录界面文件的二进制数据</returns>
        public byte[] GetTemplateData(int id)
        {
            StringBuilder sqlString = new StringBuilder();
            sqlString.Append(" select ").Append("SLT_DATA").Append(" from ");
            sqlString.Append(GetTableName());
            sqlString.Append(" where ");
            sqlString.Append("SLT_ID").Append("=");
            sqlString.Append(Helper.ParameterToken).Append("SLT_ID");

            IDao dao = Context.Dao;
            LoginTemplate template = new LoginTemplate();
            template.Id = id;
            byte[] data = null;
            // Passing Delete makes GetParameters return only the SLT_ID parameter, which matches
            // the single placeholder.
            using (IDataReader dataReader = dao.ExecuteReader(sqlString.ToString(), GetParameters(dao, template, DaoOperation.Delete)))
            {
                // If several rows match, the last one with data wins; no row, or no data, returns
                // null.
                while (dataReader.Read())
                {
                    int byteIndex = dataReader.GetOrdinal("SLT_DATA");
                    if (!string.IsNullOrEmpty(dataReader["SLT_DATA"].ToString()) && dataReader["SLT_DATA"].ToString().Length > 0)
                    {
                        byte[] colData = null;
                        var retSize = (Int64)0;
                        // This is the same length probe as in Read: a null buffer returns the
                        // total size, which sizes the copy below.
                        retSize = dataReader.GetBytes(byteIndex, 0, colData, 0, 1);
                        if (retSize >= 1)
                        {
                            colData = new byte[retSize];
                            dataReader.GetBytes(byteIndex, 0, colData, 0, (int)retSize);
                            data = colData;
                        }
                    }
                }
            }
            return data;
        }


        /// <summary>
        /// 查询所有登录界面的文件与其对应的版本
        /// </summary>
        /// <returns></returns>
        public IDictionary<string, IDictionary<string, LoginTemplate>> QueryTemplatesVersion()
        {
            // SLT_DATA and the flag columns are left out, so the returned templates carry only id,
            // name, type, version and directory.
            StringBuilder sqlString = new StringBuilder();
            sqlString.Append(" select ");
            sqlString.Append("SLT_ID").Append(",");
            sqlString.Append("SLT_NAME").Append(",");
            sqlString.Append("SLT_TYPE").Append(",");
            sqlString.Append("SLT_VERSION").Append(",");
            sqlString.Append("SLT_DIRECTORY");
            sqlString.Append(" from ");
            sqlString.Append(GetTableName());
            sqlString.Append(" order by ").Append("SLT_ID").Append(" desc ");

            IDao dao = Context.Dao;

            IDictionary<string, IDictionary<string, LoginTemplate>> directoryToTemplates = new Dictionary<string, IDictionary<string, LoginTemplate>>();
            using (IDataReader dataReader = dao.ExecuteReader(sqlString.ToString()))
            {
                while (dataReader.Read())
                {
                    var directory = dataReader["SLT_DIRECTORY"].ToString();
                    IDictionary<string, LoginTemplate> loginTemplateDic = null;
                    LoginTemplate lo = new LoginTemplate();

                    var name = dataReader["SLT_NAME"].ToString();


                    // For a new directory, TryGetValue leaves loginTemplateDic null, and the next
                    // check replaces it with a fresh inner map.
                    directoryToTemplates.TryGetValue(directory, out loginTemplateDic);
                    if (loginTemplateDic == null)
                    {
                        loginTemplateDic = new Dictionary<string, LoginTemplate>();
                    }
                    var version = Convert.ToDouble(dataReader["SLT_VERSION"]);
                    TemplateFileType fileType = (TemplateFileType)Convert.ToInt32(dataReader["SLT_TYPE"]);

                    lo.Id = Convert.ToInt32(dataReader["SLT_ID"]);
                    lo.Name = name;
                    lo.Directory = directory;
                    lo.Version = version;
                    lo.FileType = fileType;

                    // Rows arrive by SLT_ID descending, so for a name repeated in one directory,
                    // the row with the highest id is kept. With ids 7 and 4 for the same directory
                    // and name, 7 is kept.
                    if (!loginTemplateDic.ContainsKey(name))
                    {
                        loginTemplateDic.Add(name, lo);
                    }

                    // The map is written back on every row so that a newly created inner map is
                    // registered; for an existing map, this reassigns the same object.
                    directoryToTemplates[directory] = loginTemplateDic;
                }
            }
            return directoryToTemplates;
        }
    }
}
