/*
 * Reads and writes rows of one database table whose name comes from NoticeTableProvider, chosen by
 * the NoticeParamType given at construction. Each public method builds its SQL text in a
 * StringBuilder with Oracle-style colon placeholders, gets a data-access object, binds parameters
 * and runs the statement. Writes get their data-access object from NoticeTableProvider.GetDAO,
 * reads from GetCharacterNoticeDAO, and the two static parameter helpers build parameters through
 * AppUtils.CurrentContext.Dao. The reads map each row into a FileDataDownLoad. Only
 * GetFileDataById selects the stored file bytes; every other query lists its columns without
 * fddl_filebinary.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlTypes;
using System.Collections.Generic;

using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.Nep.Configuration;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.UI;
using CaltaFen.ROL.PortalIndexModules.FileDownManage;

namespace CaltaFen.ROL.PortalIndexModules.DAO
{
    public class FileDataDownLoadDAO : IFileDataDownLoadDAO
    {
        /// <summary>
        /// Selects which table variant GetTableName resolves to; it is set once in a constructor
        /// and read on every query, so one instance always targets the same table.
        /// </summary>
        private readonly NoticeParamType _paramType;

        /// <summary>
        /// 初始化 FileDataDownLoadDAO 类的实例
        /// </summary>
        public FileDataDownLoadDAO()
        {
            // The parameterless constructor targets the runtime table variant.
            this._paramType = NoticeParamType.qpt_Runtime;
        }

        /// <summary>
        /// Lets callers point the same SQL at another table variant by passing a different
        /// NoticeParamType.
        /// </summary>
        public FileDataDownLoadDAO(NoticeParamType paramType)
        {
            this._paramType = paramType;
        }


        #region 得到表名
        /// <summary>
        /// Resolved on each call rather than cached, so every statement in this class uses the name
        /// NoticeTableProvider returns for the stored parameter type at that moment.
        /// </summary>
        private string GetTableName()
        {
            return NoticeTableProvider.GetTableName(NoticeTableType.qt_FileDataDownLoad, _paramType);
        }
        #endregion

        #region 新增,修改,删除

        /// <summary>
        /// 插入一个资料下载信息
        /// </summary>
        /// <param name="fileDataDownLoad">资料下载信息</param>
        /// <returns>资料下载信息Id</returns>
        public int InsertFileDataDownLoad(FileDataDownLoad fileDataDownLoad)
        {
            // The same dao instance is used for the sequence lookup, for parameter creation and
            // for execution, so all three run through one data-access object.
            IDao dao = NoticeTableProvider.GetDAO();
            // A caller-supplied positive ID is kept as is; zero or a negative ID takes the next
            // value from the sequence NoticeTableProvider gives for this table type. For example,
            // ID 0 with a next sequence value of 42 inserts the row as 42, and 42 is returned.
            if (fileDataDownLoad.ID <= 0)
            {
                fileDataDownLoad.ID = NoticeTableProvider.GetSeqValueForNext(dao, NoticeTableType.qt_FileDataDownLoad);
            }
            // The column list and the placeholder list below must stay in the same order and
            // count; the parameter names built by GetInsertParams match these placeholders one for
            // one.
            StringBuilder sql = new StringBuilder();
            sql.Append(" insert into ");
            sql.Append(GetTableName());
            sql.Append("(");
            sql.Append("fddl_id").Append(",");
            sql.Append("fddl_title").Append(",");
            sql.Append("fddl_description").Append(",");
            sql.Append("fddl_createdate").Append(",");
            sql.Append("fddl_filename").Append(",");
            sql.Append("fddl_filebinary").Append(",");
            sql.Append("fddl_userid").Append(",");
            sql.Append("showmoduleid").Append(",");
            sql.Append("fddl_downloadcount");
            sql.Append(")");
            sql.Append(" values ");

            // Each placeholder is the column name with a colon prefix, which is the name
            // GetInsertParams gives the matching parameter.
            sql.Append("(");
            sql.Append(":" + "fddl_id").Append(",");
            sql.Append(":" + "fddl_title").Append(",");
            sql.Append(":" + "fddl_description").Append(",");
            sql.Append(":" + "fddl_createdate").Append(",");
            sql.Append(":" + "fddl_filename").Append(",");
            sql.Append(":" + "fddl_filebinary").Append(",");
            sql.Append(":" + "fddl_userid").Append(",");
            sql.Append(":" + "showmoduleid").Append(",");
            sql.Append(":" + "fddl_downloadcount");
            sql.Append(")");

            // The file bytes are sent as a Binary parameter together with the other columns in one
            // statement.
            dao.ExecuteNonQuery(sql.ToString(), GetInsertParams(dao, fileDataDownLoad));
            // Only reached when the ID is still zero or negative after the sequence step above;
            // the scalar from the current-sequence query is then parsed and returned as the ID.
            if (fileDataDownLoad.ID <= 0)
            {
                object obj = dao.ExecuteScalar(NoticeTableProvider.GetSqlForCurSeq(NoticeTableType.qt_CharacterNotice));
                return int.Parse(obj.ToString());
            }
            return fileDataDownLoad.ID;
        }


        /// <summary>
        /// 修改一个资料下载信息
        /// </summary>
        /// <param name="fileDataDownLoad">资料下载信息对象</param>
        public void UpdateFileDataDownLoad(FileDataDownLoad fileDataDownLoad)
        {
            // Rewrites every column, the file bytes and the download count included, so the caller
            // must pass a fully populated object; any property left at its default overwrites the
            // stored value.
            StringBuilder sql = new StringBuilder();
            sql.Append(" update ");
            sql.Append(GetTableName());
            sql.Append(" set ");
            // The ID column is also in the set list, with the same placeholder as the where
            // clause, so the row keeps the ID it is matched by.
            sql.Append("fddl_id").Append("=");
            sql.Append(":" + "fddl_id").Append(",");
            sql.Append("fddl_title").Append("=");
            sql.Append(":" + "fddl_title").Append(",");
            sql.Append("fddl_description").Append("=");
            sql.Append(":" + "fddl_description").Append(",");
            sql.Append("fddl_createdate").Append("=");
            sql.Append(":" + "fddl_createdate").Append(",");
            sql.Append("fddl_filename").Append("=");
            sql.Append(":" + "fddl_filename").Append(",");
            sql.Append("fddl_filebinary").Append("=");
            sql.Append(":" + "fddl_filebinary").Append(",");
            sql.Append("fddl_userid").Append("=");
            sql.Append(":" + "fddl_userid").Append(",");
            sql.Append("showmoduleid").Append("=");
            sql.Append(":" + "showmoduleid").Append(",");
            sql.Append("fddl_downloadcount").Append("=");
            sql.Append(":" + "fddl_downloadcount");
            // The row is matched by fddl_id; an ID with no row updates nothing and raises no error
            // here.
            sql.Append(" where ");
            sql.Append("fddl_id").Append("=");
            sql.Append(":" + "fddl_id");
            // GetUpdateParams binds the same nine parameters as the insert, and the :fddl_id
            // parameter serves both the set list and the where clause.
            IDao dao = NoticeTableProvider.GetDAO();
            dao.ExecuteNonQuery(sql.ToString(), GetUpdateParams(dao, fileDataDownLoad));
        }

        /// <summary>
        /// 根据资料下载信息Id更新下载量
        /// </summary>
        public void UpdateFileDataDownLoadCount(int fileDataDownLoadId)
        {
            // Increments the counter inside the database in a single statement instead of reading,
            // adding one and writing back in code.
            StringBuilder sql = new StringBuilder();
            sql.Append(" update ");
            sql.Append(GetTableName());
            sql.Append(" set ");
            sql.Append("fddl_downloadcount").Append("=");
            // The new value is computed from the column itself, so an increment from another
            // request that lands in between is not overwritten.
            sql.Append("fddl_downloadcount+1");
            sql.Append(" where ");
            // The ID is appended as an int literal rather than bound as a parameter; an ID
            // matching no row leaves the table unchanged.
            sql.Append("fddl_id=" + fileDataDownLoadId);
            IDao dao = NoticeTableProvider.GetDAO();
            dao.ExecuteNonQuery(sql.ToString());
        }

        /// <summary>
        /// 删除资料下载信息
        /// </summary>
        /// <param name="fileDataDownLoadId">资料下载信息Id</param>
        public void DeleteFileDataDownLoad(int fileDataDownLoadId)
        {
            // Deletes by ID with one bound parameter; a missing ID deletes nothing.
            StringBuilder sql = new StringBuilder();
            sql.Append(" delete from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.Append("fddl_id").Append("=");
            sql.Append(":" + "fddl_id");
            IDao dao = NoticeTableProvider.GetDAO();
            // The parameter comes from the static GetIdParam, which creates it through
            // AppUtils.CurrentContext.Dao, while the statement runs on the dao from
            // NoticeTableProvider.GetDAO.
            dao.ExecuteNonQuery(sql.ToString(), GetIdParam("fddl_id", fileDataDownLoadId));
        }
        #endregion

        #region 查询

        /// <summary>
        /// 查找所有的资料下载信息
        /// </summary>
        /// <returns>资料下载信息集合</returns>
        public List<FileDataDownLoad> GetAllFileDataDownLoad()
        {
            // Returns an empty list, never null, when the table has no rows.
            List<FileDataDownLoad> lst = new List<FileDataDownLoad>();
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            // fddl_filebinary is left out, so FileBinary stays unset on every object in this list;
            // only GetFileDataById loads the bytes.
            sql.Append("FDDL_ID, FDDL_TITLE, FDDL_DESCRIPTION, FDDL_CREATEDATE, FDDL_FILENAME, FDDL_USERID, FDDL_DOWNLOADCOUNT,ShowModuleID ");
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" order by ");
            // Newest first: rows with later create dates come earlier in the list.
            sql.Append("fddl_createdate");
            sql.Append(" desc ");
            // Reads go through GetCharacterNoticeDAO, while inserts, updates and deletes use
            // GetDAO.
            IDao dao = NoticeTableProvider.GetCharacterNoticeDAO();
            using (IDataReader dr = dao.ExecuteReader(sql.ToString()))
            {
                // The reader is disposed by the using block even if parsing a row throws.
                while (dr.Read())
                {
                    FileDataDownLoad ls = new FileDataDownLoad();
                    ls.Title = dr["fddl_title"].ToString();
                    ls.Description = dr["fddl_description"].ToString();
                    ls.FileName = dr["fddl_filename"].ToString();

                    if (dr["fddl_id"] != null)
                    {
                        ls.ID = int.Parse(dr["fddl_id"].ToString());
                    }
                    // The module and user IDs are parsed only when the column holds a value; for a
                    // database null the property keeps its default.
                    if (dr["showmoduleid"] != null && dr["showmoduleid"] != DBNull.Value)
                    {
                        ls.ShowModuleId = int.Parse(dr["showmoduleid"].ToString());
                    }

                    if (dr["fddl_downloadcount"] != null)
                    {
                        ls.DownLoadCount = int.Parse(dr["fddl_downloadcount"].ToString());
                    }

                    if (dr["fddl_userid"] != null && dr["fddl_userid"] != DBNull.Value)
                    {
                        ls.UserId = int.Parse(dr["fddl_userid"].ToString());
                    }
                    // The date is converted through its string form with DateTime.Parse, so the
                    // text the provider produces for the column must be parseable in the current
                    // culture.
                    if (dr["fddl_createdate"] != null && dr["fddl_createdate"] != DBNull.Value)
                    {
                        ls.CreateDate = DateTime.Parse(dr["fddl_createdate"].ToString());
                    }
                    lst.Add(ls);
                }
            }
            return lst;
        }

        /// <summary>
        /// 根据资料下载信息Id获得下一条资料下载信息
        /// </summary>
        /// <param name="fileDataDownLoadId">资料下载信息Id</param>
        /// <returns>资料下载信息对象</returns>
        public FileDataDownLoad GetNextFileDataDownLoad(int fileDataDownLoadId)
        {
            // Stays null when no row follows the given ID, and that null is returned to the
            // caller.
            FileDataDownLoad ls = null;
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append("FDDL_ID, FDDL_TITLE, FDDL_DESCRIPTION, FDDL_CREATEDATE, FDDL_FILENAME, FDDL_USERID, FDDL_DOWNLOADCOUNT,ShowModuleID ");
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            // The Oracle rownum=1 filter caps the result at one row.
            sql.Append(" rownum=1 and  ");
            sql.Append("fddl_id");
            // The subquery finds the smallest ID greater than the given one. With IDs 3, 7 and 9,
            // passing 7 returns row 9, and passing 9 makes the subquery yield null, so no row
            // matches and null is returned. Order is by ID, not by create date.
            sql.Append(" = (select min(fddl_id) from " + GetTableName() + " where fddl_id > ");
            sql.Append(":" + "fddl_id").Append(")");
            IDao dao = NoticeTableProvider.GetCharacterNoticeDAO();
            using (IDataReader dr = dao.ExecuteReader(sql.ToString(), GetIdParam("fddl_id", fileDataDownLoadId)))
            {
                // At most one row comes back because of rownum=1, so this loop runs zero or one
                // times.
                while (dr.Read())
                {
                    ls = new FileDataDownLoad();
                    ls.Title = dr["fddl_title"].ToString();
                    ls.Description = dr["fddl_description"].ToString();
                    ls.FileName = dr["fddl_filename"].ToString();

                    if (dr["fddl_id"] != null)
                    {
                        ls.ID = int.Parse(dr["fddl_id"].ToString());
                    }
                    if (dr["showmoduleid"] != null && dr["showmoduleid"] != DBNull.Value)
                    {
                        ls.ShowModuleId = int.Parse(dr["showmoduleid"].ToString());
                    }

                    if (dr["fddl_downloadcount"] != null)
                    {
                        ls.DownLoadCount = int.Parse(dr["fddl_downloadcount"].ToString());
                    }

                    if (dr["fddl_userid"] != null)
                    {
                        ls.UserId = int.Parse(dr["fddl_userid"].ToString());
                    }
                    if (dr["fddl_createdate"] != null)
                    {
                        ls.CreateDate = DateTime.Parse(dr["fddl_createdate"].ToString());
                    }
                }
            }
            // Like the other single-row reads, the result has no file bytes, since fddl_filebinary
            // is not selected.
            return ls;
        }

        /// <summary>
        /// 根据资料下载信息Id获得上一条资料下载信息
        /// </summary>
        /// <param name="fileDataDownLoadId">资料下载信息Id</param>
        /// <returns>资料下载信息对象</returns>
        public FileDataDownLoad GetPrevFileDataDownLoad(int fileDataDownLoadId)
        {
            // Null is returned when no row has a smaller ID.
            FileDataDownLoad ls = null;
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append("FDDL_ID, FDDL_TITLE, FDDL_DESCRIPTION, FDDL_CREATEDATE, FDDL_FILENAME, FDDL_USERID, FDDL_DOWNLOADCOUNT,ShowModuleID ");
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.Append(" rownum=1 and  ");
            sql.Append("fddl_id");
            // The subquery finds the largest ID below the given one. With IDs 3, 7 and 9, passing
            // 7 returns row 3 and passing 3 returns null.
            sql.Append(" = (select max(fddl_id) from " + GetTableName() + " where fddl_id < ");
            sql.Append(":" + "fddl_id").Append(")");
            IDao dao = NoticeTableProvider.GetCharacterNoticeDAO();
            using (IDataReader dr = dao.ExecuteReader(sql.ToString(), GetIdParam("fddl_id", fileDataDownLoadId)))
            {
                while (dr.Read())
                {
                    ls = new FileDataDownLoad();
                    ls.Title = dr["fddl_title"].ToString();
                    ls.Description = dr["fddl_description"].ToString();
                    ls.FileName = dr["fddl_filename"].ToString();

                    if (dr["fddl_id"] != null)
                    {
                        ls.ID = int.Parse(dr["fddl_id"].ToString());
                    }

                    if (dr["fddl_downloadcount"] != null)
                    {
                        ls.DownLoadCount = int.Parse(dr["fddl_downloadcount"].ToString());
                    }

                    if (dr["fddl_userid"] != null)
                    {
                        ls.UserId = int.Parse(dr["fddl_userid"].ToString());
                    }
                    if (dr["showmoduleid"] != null && dr["showmoduleid"] != DBNull.Value)
                    {
                        ls.ShowModuleId = int.Parse(dr["showmoduleid"].ToString());
                    }

                    if (dr["fddl_createdate"] != null)
                    {
                        ls.CreateDate = DateTime.Parse(dr["fddl_createdate"].ToString());
                    }
                }
            }
            // Returns the previous record by ID order, or null when the given ID is the smallest
            // or the table is empty.
            return ls;
        }




        /// <summary>
        /// 根据资料下载信息Id获得资料下载信息信息
        /// </summary>
        /// <param name="fileDataDownLoadId">资料下载信息Id</param>
        /// <returns>资料下载信息对象</returns>
        public FileDataDownLoad GetOneFileDataDownLoadInfo(int fileDataDownLoadId)
        {
            // Null means no row has this ID.
            FileDataDownLoad ls = null;
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append("FDDL_ID, FDDL_TITLE, FDDL_DESCRIPTION, FDDL_CREATEDATE, FDDL_FILENAME, FDDL_USERID, FDDL_DOWNLOADCOUNT,ShowModuleID ");
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.Append("fddl_id");
            sql.Append("=");
            sql.Append(":" + "fddl_id");
            // The reader is opened with the ID bound as an Int32 parameter named fddl_id, matching
            // the placeholder above.
            IDao dao = NoticeTableProvider.GetCharacterNoticeDAO();
            using (IDataReader dr = dao.ExecuteReader(sql.ToString(), GetIdParam("fddl_id", fileDataDownLoadId)))
            {
                // Because fddl_id is matched exactly, this loop normally reads at most one row.
                while (dr.Read())
                {
                    ls = new FileDataDownLoad();
                    ls.Title = dr["fddl_title"].ToString();
                    ls.Description = dr["fddl_description"].ToString();
                    ls.FileName = dr["fddl_filename"].ToString();

                    if (dr["fddl_id"] != null)
                    {
                        ls.ID = int.Parse(dr["fddl_id"].ToString());
                    }
                    if (dr["showmoduleid"] != null && dr["showmoduleid"]!= DBNull.Value)
                    {
                        ls.ShowModuleId = int.Parse(dr["showmoduleid"].ToString());
                    }

                    if (dr["fddl_downloadcount"] != null)
                    {
                        ls.DownLoadCount = int.Parse(dr["fddl_downloadcount"].ToString());
                    }

                    if (dr["fddl_userid"] != null)
                    {
                        ls.UserId = int.Parse(dr["fddl_userid"].ToString());
                    }
                    if (dr["fddl_createdate"] != null)
                    {
                        ls.CreateDate = DateTime.Parse(dr["fddl_createdate"].ToString());
                    }
                }
            }
            // The returned object carries metadata only; use GetFileDataById when the file bytes
            // are needed.
            return ls;
        }

        /// <summary>
        /// 根据资料下载信息标题获得一条资料下载信息
        /// </summary>
        /// <param name="title">资料下载信息标题</param>
        /// <returns>资料下载信息对象</returns>
        public FileDataDownLoad GetOneFileDataDownLoadByTitle(string title)
        {
            // Null is returned when no row has exactly this title.
            FileDataDownLoad ls = null;
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append("FDDL_ID, FDDL_TITLE, FDDL_DESCRIPTION, FDDL_CREATEDATE, FDDL_FILENAME, FDDL_USERID, FDDL_DOWNLOADCOUNT,ShowModuleID");
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.Append("fddl_title");
            sql.Append("=");
            // The placeholder is named ls_title here, and GetTitleParam is given the same name so
            // the binding matches.
            sql.Append(":" + "ls_title");

            IDao dao = NoticeTableProvider.GetCharacterNoticeDAO();
            using (IDataReader dr = dao.ExecuteReader(sql.ToString(), GetTitleParam("ls_title", title)))
            {
                // If several rows share the title, each pass replaces ls, so the last row the
                // reader returns is the one handed back.
                while (dr.Read())
                {
                    ls = new FileDataDownLoad();
                    ls.Title = dr["fddl_title"].ToString();
                    ls.Description = dr["fddl_description"].ToString();
                    ls.FileName = dr["fddl_filename"].ToString();

                    if (dr["fddl_id"] != null)
                    {
                        ls.ID = int.Parse(dr["fddl_id"].ToString());
                    }

                    if (dr["fddl_downloadcount"] != null)
                    {
                        ls.DownLoadCount = int.Parse(dr["fddl_downloadcount"].ToString());
                    }

                    if (dr["fddl_userid"] != null)
                    {
                        ls.UserId = int.Parse(dr["fddl_userid"].ToString());
                    }
                    if (dr["showmoduleid"] != null && dr["showmoduleid"] != DBNull.Value)
                    {
                        ls.ShowModuleId = int.Parse(dr["showmoduleid"].ToString());
                    }

                    if (dr["fddl_createdate"] != null)
                    {
                        ls.CreateDate = DateTime.Parse(dr["fddl_createdate"].ToString());
                    }
                }
            }
            return ls;
        }

        /// <summary>
        /// 根据资料下载信息Id获得一个资料下载信息
        /// </summary>
        /// <param name="fileDataDownLoadId">资料下载信息Id</param>
        /// <returns>资料下载信息对象</returns>
        public FileDataDownLoad GetFileDataById(int fileDataDownLoadId)
        {
            // The only read that loads the stored file bytes, which is why it selects every
            // column.
            FileDataDownLoad ls = null;
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            // Selecting all columns brings in fddl_filebinary, which the other queries leave out.
            sql.Append("*");
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.Append("fddl_id");
            sql.Append("=");
            sql.Append(":" + "fddl_id");

            IDao dao = NoticeTableProvider.GetCharacterNoticeDAO();
            using (IDataReader dr = dao.ExecuteReader(sql.ToString(), GetIdParam("fddl_id", fileDataDownLoadId)))
            {
                while (dr.Read())
                {
                    ls = new FileDataDownLoad();
                    ls.Title = dr["fddl_title"].ToString();
                    ls.Description = dr["fddl_description"].ToString();
                    ls.FileName = dr["fddl_filename"].ToString();

                    if (dr["fddl_id"] != null)
                    {
                        ls.ID = int.Parse(dr["fddl_id"].ToString());
                    }

                    // The column ordinal is looked up once because GetBytes takes an index, not a
                    // name.
                    int ordFile = dr.GetOrdinal("fddl_filebinary");

                    // A database null converts to an empty string, so this skips the byte read
                    // when the column is null and leaves FileBinary unset.
                    if (!string.IsNullOrEmpty(dr["fddl_filebinary"].ToString()) && dr["fddl_filebinary"].ToString().Length > 0)
                    {
                        // The bytes are read in two passes: first a call with a null buffer to
                        // learn the field length, then a read into an array of exactly that size.
                        byte[] filedate = null;
                        long filebyte = 0;

                        //创建byte数组 用以存储大数据 
                        filebyte = dr.GetBytes(ordFile, 0, filedate, 0, 1);

                        // A zero-length value leaves FileBinary unset instead of assigning an
                        // empty array.
                        if (filebyte >= 1)
                        {
                            // Sized from the length found above; for a 2048-byte file the array
                            // holds 2048 bytes.
                            filedate = new byte[filebyte];
                            // Reads from field offset 0 into buffer offset 0, filling the whole
                            // array in one call.
                            dr.GetBytes(ordFile, 0, filedate, 0, (int)filebyte);
                            ls.FileBinary = filedate;
                        }
                    }
                    if (dr["showmoduleid"] != null && dr["showmoduleid"] != DBNull.Value)
                    {
                        ls.ShowModuleId = int.Parse(dr["showmoduleid"].ToString());
                    }

                    if (dr["fddl_downloadcount"] != null)
                    {
                        ls.DownLoadCount = int.Parse(dr["fddl_downloadcount"].ToString());
                    }

                    if (dr["fddl_userid"] != null)
                    {
                        ls.UserId = int.Parse(dr["fddl_userid"].ToString());
                    }
                    if (dr["fddl_createdate"] != null)
                    {
                        ls.CreateDate = DateTime.Parse(dr["fddl_createdate"].ToString());
                    }
                }
            }
            return ls;
        }

        #endregion

       

        #region 获得所有的新增、修改的参数
        /// <summary>
        /// 有所有的新增、修改的参数
        /// </summary>
        private IDaParameter[] GetInsertParams(IDao dao, FileDataDownLoad fileDataDownLoad)
        {
            // Builds one parameter per insert column, in the order of the insert statement, each
            // named like its placeholder without the colon.
            List<IDaParameter> lst = new List<IDaParameter>();

            IDaParameter id = dao.CreateParameter();
            id.DbType = DbType.Int32;
            id.ParameterName = "fddl_id";
            id.Value = fileDataDownLoad.ID;
            lst.Add(id);

            IDaParameter fddl_title = dao.CreateParameter();
            fddl_title.DbType = DbType.String;
            fddl_title.ParameterName = "fddl_title";
            fddl_title.Value = fileDataDownLoad.Title;
            lst.Add(fddl_title);

            IDaParameter fddl_description = dao.CreateParameter();
            fddl_description.DbType = DbType.String;
            fddl_description.ParameterName = "fddl_description";
            fddl_description.Value = fileDataDownLoad.Description;
            lst.Add(fddl_description);

            IDaParameter fddl_createdate = dao.CreateParameter();
            fddl_createdate.DbType = DbType.DateTime;
            fddl_createdate.ParameterName = "fddl_createdate";
            fddl_createdate.Value = fileDataDownLoad.CreateDate;
            lst.Add(fddl_createdate);

            IDaParameter fddl_filename = dao.CreateParameter();
            fddl_filename.DbType = DbType.String;
            fddl_filename.ParameterName = "fddl_filename";
            fddl_filename.Value = fileDataDownLoad.FileName;
            lst.Add(fddl_filename);

            // Typed as Binary so the byte array is sent as raw data; a null FileBinary is passed
            // through as the parameter value unchanged.
            IDaParameter fddl_filebinary = dao.CreateParameter();
            fddl_filebinary.DbType = DbType.Binary;
            fddl_filebinary.ParameterName = "fddl_filebinary";
            fddl_filebinary.Value = fileDataDownLoad.FileBinary;
            lst.Add(fddl_filebinary);

            IDaParameter fddl_userid = dao.CreateParameter();
            fddl_userid.DbType = DbType.Int32;
            fddl_userid.ParameterName = "fddl_userid";
            fddl_userid.Value = fileDataDownLoad.UserId;
            lst.Add(fddl_userid);

            IDaParameter showmoduleid = dao.CreateParameter();
            showmoduleid.DbType = DbType.Int32;
            showmoduleid.ParameterName = "showmoduleid";
            showmoduleid.Value = fileDataDownLoad.ShowModuleId;
            lst.Add(showmoduleid);

            IDaParameter fddl_downloadcount = dao.CreateParameter();
            fddl_downloadcount.DbType = DbType.Int32;
            fddl_downloadcount.ParameterName = "fddl_downloadcount";
            fddl_downloadcount.Value = fileDataDownLoad.DownLoadCount;
            lst.Add(fddl_downloadcount);

            // The array order follows the column order in InsertFileDataDownLoad; a new column
            // needs a placeholder there and a parameter here.
            return lst.ToArray();
        }
       
        /// <summary>
        /// Builds the same nine parameters as GetInsertParams; UpdateFileDataDownLoad uses the
        /// fddl_id one for both its set list and its where clause.
        /// </summary>
        private IDaParameter[] GetUpdateParams(IDao dao, FileDataDownLoad fileDataDownLoad)
        {
            List<IDaParameter> lst = new List<IDaParameter>();

            IDaParameter id = dao.CreateParameter();
            id.DbType = DbType.Int32;
            id.ParameterName = "fddl_id";
            id.Value = fileDataDownLoad.ID;
            lst.Add(id);

            IDaParameter fddl_title = dao.CreateParameter();
            fddl_title.DbType = DbType.String;
            fddl_title.ParameterName = "fddl_title";
            fddl_title.Value = fileDataDownLoad.Title;
            lst.Add(fddl_title);

            IDaParameter fddl_description = dao.CreateParameter();
            fddl_description.DbType = DbType.String;
            fddl_description.ParameterName = "fddl_description";
            fddl_description.Value = fileDataDownLoad.Description;
            lst.Add(fddl_description);

            IDaParameter fddl_createdate = dao.CreateParameter();
            fddl_createdate.DbType = DbType.DateTime;
            fddl_createdate.ParameterName = "fddl_createdate";
            fddl_createdate.Value = fileDataDownLoad.CreateDate;
            lst.Add(fddl_createdate);

            IDaParameter fddl_filename = dao.CreateParameter();
            fddl_filename.DbType = DbType.String;
            fddl_filename.ParameterName = "fddl_filename";
            fddl_filename.Value = fileDataDownLoad.FileName;
            lst.Add(fddl_filename);

            IDaParameter fddl_filebinary = dao.CreateParameter();
            fddl_filebinary.DbType = DbType.Binary;
            fddl_filebinary.ParameterName = "fddl_filebinary";
            fddl_filebinary.Value = fileDataDownLoad.FileBinary;
            lst.Add(fddl_filebinary);

            IDaParameter fddl_userid = dao.CreateParameter();
            fddl_userid.DbType = DbType.Int32;
            fddl_userid.ParameterName = "fddl_userid";
            fddl_userid.Value = fileDataDownLoad.UserId;
            lst.Add(fddl_userid);

            IDaParameter showmoduleid = dao.CreateParameter();
            showmoduleid.DbType = DbType.Int32;
            showmoduleid.ParameterName = "showmoduleid";
            showmoduleid.Value = fileDataDownLoad.ShowModuleId;
            lst.Add(showmoduleid);

            IDaParameter fddl_downloadcount = dao.CreateParameter();
            fddl_downloadcount.DbType = DbType.Int32;
            fddl_downloadcount.ParameterName = "fddl_downloadcount";
            fddl_downloadcount.Value = fileDataDownLoad.DownLoadCount;
            lst.Add(fddl_downloadcount);

            return lst.ToArray();
        }
        #endregion

        #region 定义常用属性

        /// <summary>
        /// Creates a single Int32 parameter named fieldName. It is built through
        /// AppUtils.CurrentContext.Dao, so it needs a current context to exist when it is called.
        /// </summary>
        public static IDaParameter GetIdParam(string fieldName, int filedatadownloadId)
        {
            IDaParameter param = AppUtils.CurrentContext.Dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = fieldName;
            param.Value = filedatadownloadId;
            return param;
        }

        /// <summary>
        /// Builds a String parameter for the title lookup; fieldName must match the placeholder
        /// without its colon, here ls_title.
        /// </summary>
        public static IDaParameter GetTitleParam(string fieldName, string title)
        {
            IDaParameter param = AppUtils.CurrentContext.Dao.CreateParameter();
            param.DbType = DbType.String;
            param.ParameterName = fieldName;
            param.Value = title;
            return param;
        }

        #endregion
    }
}
