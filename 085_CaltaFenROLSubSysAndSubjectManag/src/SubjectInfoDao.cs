/*
 * Reads and writes rows of the SYS_SUBJECTINFO table, where each row maps a data link ID to a
 * semicolon-separated string of linked data link IDs. Every method takes the IDao to use from its
 * caller, so the connection and any transaction belong to the caller. Database errors are
 * swallowed and turned into a result: false for writes and existence checks, an empty list or an
 * empty SubjectInfoDefine for reads. Reads use column positions, with index 0 as DATALINKID and
 * index 1 as LINKFIELDS.
 */
namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    using System.Data;
    using System;
    using System.Collections.Generic;

    using CaltaFen.Nep.DA;

    /// <summary>
    /// 主题独立信息数据访问类
    /// </summary>
    class SubjectInfoDao
    {
        #region Add

        /// <summary>
        /// 添加主题独立信息
        /// </summary>
        public bool InsertSubjectInfo(IDao dao, SubjectInfoDefine subjectInfoDefine)
        {
            // A null entity is treated as a failed insert and is not an error.
            if (subjectInfoDefine == null)
            {
                return false;
            }

            // Check runs before the try block, so a DataLinkId of 0 raises Check's exception to
            // the caller instead of returning false.
            subjectInfoDefine.Check();
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            // There is no column list, so the values go in the table's column order; this depends
            // on DATALINKID being first and LINKFIELDS second, the same order the readers use.
            sql.Append("insert into SYS_SUBJECTINFO values(:DATALINKID, :LINKFIELDS)");

            IDaParameter dataLinkIdParameter = dao.CreateParameter("DATALINKID", DbType.Int32, subjectInfoDefine.DataLinkId);
            IDaParameter linkFieldsParameter = dao.CreateParameter("LINKFIELDS", DbType.String, subjectInfoDefine.LinkFields);
            try
            {
                // Any failure, such as a duplicate DATALINKID rejected by the database, is caught
                // and reported only as false.
                dao.ExecuteNonQuery(sql.ToString(), dataLinkIdParameter, linkFieldsParameter);
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// 更新主题独立信息
        /// </summary>
        public bool UpdateSubjectInfo(IDao dao, SubjectInfoDefine subjectInfoDefine)
        {
            if (subjectInfoDefine == null)
            {
                return false;
            }

            // As in the insert, the zero-ID exception from Check is raised outside the try block
            // and reaches the caller.
            subjectInfoDefine.Check();
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.Append("update SYS_SUBJECTINFO set LINKFIELDS=:LINKFIELDS ");
            sql.Append("where DATALINKID=:DATALINKID");

            IDaParameter dataLinkIdParameter = dao.CreateParameter("DATALINKID", DbType.Int32, subjectInfoDefine.DataLinkId);
            IDaParameter linkFieldsParameter = dao.CreateParameter("LINKFIELDS", DbType.String, subjectInfoDefine.LinkFields);
            try
            {
                // The method returns true even when no row has this DATALINKID, because the
                // affected-row count is not checked.
                dao.ExecuteNonQuery(sql.ToString(), dataLinkIdParameter, linkFieldsParameter);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 更新主题独立信息
        /// </summary>
        public bool UpdateSubjectInfo(IDao dao, int dataLinkId, string linkFields)
        {
            // This overload does not call Check, so a zero ID is rejected here by returning false
            // instead of throwing; linkFields may be null and is passed through unchanged.
            if (dataLinkId == 0)
            {
                return false;
            }

            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.Append("update SYS_SUBJECTINFO set LINKFIELDS=:LINKFIELDS ");
            sql.Append("where DATALINKID=:DATALINKID");

            IDaParameter dataLinkIdParameter = dao.CreateParameter("DATALINKID", DbType.Int32, dataLinkId);
            IDaParameter linkFieldsParameter = dao.CreateParameter("LINKFIELDS", DbType.String, linkFields);
            try
            {
                dao.ExecuteNonQuery(sql.ToString(), dataLinkIdParameter, linkFieldsParameter);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Delete

        /// <summary>
        /// 删除主题独立信息
        /// </summary>
        public bool DeleteSubjectInfo(IDao dao, SubjectInfoDefine subjectInfoDefine)
        {
            if (subjectInfoDefine == null)
            {
                return false;
            }

            // Only DataLinkId is used; LinkFields on the entity plays no part in the delete.
            subjectInfoDefine.Check();
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.Append("delete from SYS_SUBJECTINFO where DATALINKID=:DATALINKID");

            IDaParameter dataLinkIdParameter = dao.CreateParameter("DATALINKID", DbType.Int32, subjectInfoDefine.DataLinkId);
            try
            {
                dao.ExecuteNonQuery(sql.ToString(), dataLinkIdParameter);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 删除主题独立信息
        /// </summary>
        public bool DeleteSubjectInfo(IDao dao, int dataLinkId)
        {
            // A zero ID returns false without running any SQL, which matches the zero checks in
            // the other ID-based methods.
            if (dataLinkId == 0)
            {
                return false;
            }

            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.Append("delete from SYS_SUBJECTINFO where DATALINKID=:DATALINKID");

            IDaParameter dataLinkIdParameter = dao.CreateParameter("DATALINKID", DbType.Int32, dataLinkId);
            try
            {
                dao.ExecuteNonQuery(sql.ToString(), dataLinkIdParameter);
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Query

        /// <summary>
        /// 获取所有主题独立信息
        /// </summary>
        /// <returns>实体主题独立信息集合</returns>
        public IList<SubjectInfoDefine> GetAllSubjectInfo(IDao dao)
        {
            // Rows are added as they are read; if an exception stops the loop, the partly filled
            // list is dropped and an empty list is returned instead.
            List<SubjectInfoDefine> sectionDifines = new List<SubjectInfoDefine>();
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.Append("select * from SYS_SUBJECTINFO order by DATALINKID asc");

            try
            {
                using (IDaReader reader = dao.ExecuteReader(sql.ToString()))
                {
                    while (reader.Read())
                    {
                        var subject = new SubjectInfoDefine();
                        // The value goes through ToString before the Int32 conversion, so any
                        // numeric column type is accepted; a null ID gives an empty string, the
                        // conversion throws, and that makes the whole read return an empty list.
                        subject.DataLinkId = Convert.ToInt32(reader[0].ToString());
                        // A NULL LINKFIELDS becomes an empty string, so callers can test it with
                        // string.IsNullOrEmpty instead of checking for DBNull.
                        subject.LinkFields = reader[1] is DBNull ? string.Empty : reader[1].ToString();
                        sectionDifines.Add(subject);
                    }
                }

                return sectionDifines;
            }
            catch
            {
                return new List<SubjectInfoDefine>();
            }
        }

        /// <summary>
        /// 获取主题独立信息
        /// </summary>
        /// <param name="dataLinkId">数据链接ID</param>
        /// <returns>实体主题独立信息</returns>
        public SubjectInfoDefine QuerySubjectInfo(IDao dao, int dataLinkId)
        {
            // A zero ID, a missing row and a database error all give a new SubjectInfoDefine with
            // DataLinkId 0 and LinkFields null, so callers can spot "not found" by the 0 ID.
            if (dataLinkId == 0)
            {
                return new SubjectInfoDefine();
            }

            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.Append("select * from SYS_SUBJECTINFO where DATALINKID=:DATALINKID");

            IDaParameter dataLinkIdParameter = dao.CreateParameter("DATALINKID", DbType.Int32, dataLinkId);

            try
            {
                using (IDaReader reader = dao.ExecuteReader(sql.ToString(), dataLinkIdParameter))
                {
                    if (!reader.Read())
                    {
                        return new SubjectInfoDefine();
                    }

                    // Only the first matching row is used; any further rows with the same
                    // DATALINKID are ignored.
                    return new SubjectInfoDefine
                    {
                        DataLinkId = Convert.ToInt32(reader[0].ToString()),
                        LinkFields = reader[1] is DBNull ? string.Empty : reader[1].ToString()
                    };
                }
            }
            catch
            {
                return new SubjectInfoDefine();
            }
        }

        /// <summary>
        /// 主题独立信息是否存在
        /// </summary>
        /// <returns>true-存在   false-不存在</returns>
        public bool IsSubjectInfoExist(IDao dao, int dataLinkId)
        {
            // A zero ID is reported as absent without querying.
            if (dataLinkId == 0)
            {
                return false;
            }

            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.Append("select COUNT(*) from SYS_SUBJECTINFO where DATALINKID=:DATALINKID");

            IDaParameter dataLinkIdParameter = dao.CreateParameter("DATALINKID", DbType.Int32, dataLinkId);

            try
            {
                object count = dao.ExecuteScalar(sql.ToString(), dataLinkIdParameter);
                int intCount = 0;
                // The scalar is parsed from its string form so any numeric type returned by the
                // provider works; for example a count of 1 gives true and 0 gives false, and a
                // null scalar throws in ToString, is caught, and gives false.
                return int.TryParse(count.ToString(), out intCount) && intCount > 0;
            }
            catch
            {
                return false;
            }
        }

        #endregion
    }
}
