/*
 * Records, for each change made to a form, an increment row that tells how to undo that change
 * when an older version is restored. ProcessVersionIncrement passes each fixed cell to
 * onFixedDataChanged, which hands it to HistoryDataDAO. It then passes each float row to
 * onFloatDataChanged, which picks a recovery operation from the row's change type. Float
 * increments live in T_FLOATINCREMENT, keyed by version, form, region and row id, and the private
 * helpers insert, update, delete and query them through the DAO from AppUtils.CurrentContext. When
 * a float row is deleted after increments already exist for it, the versions holding that row are
 * walked newest first and their increments are rewritten so that restoring them re-adds the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;

using CaltaFen.ROL.DataAccess;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataState;

namespace CaltaFen.ROL.DataState.HistoryVersion
{
    /// <summary>
    /// 历史数据处理类
    /// </summary>
    /// <remarks>
    /// 当表单数据发生修改时，为了保持历史数据的完整性，
    /// 需要记录该表单的增量数据及其版本恢复时的处理策略。
    /// </remarks>
    public class HistoryDataManager : IHistoryData
    {
        /// <summary>
        /// 实例
        /// </summary>
        private static IHistoryData _Instance = new HistoryDataManager();
        /// <summary>
        /// 获取实例
        /// </summary>
        public static IHistoryData Instance
        {
            // The single instance comes from the static field initialiser, and the private
            // constructor prevents any other instance from being created.
            get
            {
                return _Instance;
            }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        private HistoryDataManager()
        {

        }

        /// <summary>
        /// 固定表发生修改后的相应方法
        /// </summary>
        public void onFixedDataChanged(FixedFormData data)
        {
            // Only the string form of the version GUID is stored, so data.Version must be set;
            // each call inserts a new row.
            HistoryDataDAO.Instance.AddFixedFormData(data.Version.VersionGuid.ToString(),data.FormID, data.RegionID, data.DataLinkID, data.DataValue);
        }

        /// <summary>
        /// 浮动表发生修改后的相应方法
        /// </summary>
        public void onFloatDataChanged(FloatFormData record)
        {
            // Each change type maps to the operation that undoes it: an added row is recovered by
            // deleting it, a modified row by writing back its stored values, and a deleted row by
            // adding it again.
            switch (record.ChangedType)
            {
                case DataChangedType.Added:
                    //添加增量
                    this.AddFloatIncrement(record, RecoverOperateType.Delete);
                    break;
                // A Modify increment is inserted only when the current version holds no increment
                // yet for this form, region and row; otherwise no new increment row is written
                // here.
                case DataChangedType.Modified:
                    //修改
                    if (!this.IsFloatIncrementExistsInCurrentVersion(record))
                    {
                        this.AddFloatIncrement(record, RecoverOperateType.Modify);
                    }
                    else
                    {
                        //更新所有之前的版本
                        this.UpdateHistoryVersion(record);
                    }
                    break;
                // With no increment in the current version, a single Add increment is stored, so
                // restoring that version brings the row back.
                case DataChangedType.Deleted:
                    //如果是删除某行，需要修改所有可能已经记录的行为恢复为添加（其实是因为之前没有修改前的数据）
                    if (!this.IsFloatIncrementExistsInCurrentVersion(record))
                    {
                        this.AddFloatIncrement(record, RecoverOperateType.Add);
                    }
                    else
                    {
                        //获取当前版本增量的变更类型
                        string incrementguid = Guid.NewGuid().ToString();
                        // If the latest increment of the row in the current version reads as
                        // Added, that increment row is deleted; if it reads as Modified, its
                        // recovery becomes Add; NoChange, which is returned when no row is found,
                        // leaves it as it is.
                        DataChangedType lastchangedtype = this.GetLastChangedTypeInCurrentVersion(record, out incrementguid);
                        if (lastchangedtype == DataChangedType.Added)
                        {
                            //将该记录全部删除
                            this.DeleteFloatIncrement(record, incrementguid);
                        }
                        else if (lastchangedtype == DataChangedType.Modified)
                        {
                            //将本层将最后修改的记录的恢复策略转换为恢复添加
                            this.UpdateFloatIncrement(record, incrementguid, RecoverOperateType.Add);
                        }
                        //更新所有之前的版本
                        this.UpdateHistoryVersion(record);
                    }
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// 存储浮动表数据，会自动调用固定表数据和浮动表数据变更后的处理事件
        /// </summary>
        public void ProcessVersionIncrement(VersionForm form)
        {
            //处理固定表数据
            FixedFormData[] fixeddatas = form.GetAllFixedData();
            // Fixed data is processed before float data; an exception from any item stops the
            // loop, so the remaining items, including every float row, are skipped.
            foreach (FixedFormData fixedata in fixeddatas)
            {
                this.onFixedDataChanged(fixedata);
            }

            //处理浮动表数据
            FloatFormData[] floatdatas = form.GetAllFloatData();
            // Float rows are handled one at a time in array order, and each change is written
            // before the next is checked, so later changes to the same row see the increments
            // stored by earlier ones.
            foreach (FloatFormData floatdata in floatdatas)
            {
                this.onFloatDataChanged(floatdata);
            }
        }


        /// <summary>
        /// 更新历史版本记录
        /// </summary>
        /// <param name="record"></param>
        private void UpdateHistoryVersion(FloatFormData record)
        {
            // Versions come back ordered by V_NUMBER descending, so the walk starts at the most
            // recent version and moves backwards.
            HistoryVersion[] versions = this.GetRelationHistoryVersions(record.FormID, record.RegionID, record.FloatRowID);
            //逐步回退
            foreach (HistoryVersion version in versions)
            {
                // Earlier versions are rewritten only for rows whose change type is Deleted.
                if (record.ChangedType == DataChangedType.Deleted)
                {
                    string floatincreateguid = Guid.NewGuid().ToString();
                    // A Modify increment found in a version is switched to Add, because the row no
                    // longer exists and restoring that version must recreate it. Otherwise, a
                    // Delete increment marks the version in which the row was added; it is
                    // removed, and the break stops the walk there. Example: with versions V5, V4
                    // and V3, a Modify increment in V5 becomes Add, a Delete increment in V4 is
                    // removed, and V3 is never visited.
                    if (this.IsFloatRecordChangedInVersion(record, version, out floatincreateguid))
                    {
                        //需要将已经变更的记录的恢复策略变为恢复添加
                        this.UpdateFloatIncrement(record, floatincreateguid, RecoverOperateType.Add);
                    }
                    else if (this.IsFloatRecordAddedInVersion(record, version, out floatincreateguid))
                    {
                        //使该条记录全部删除
                        this.DeleteFloatIncrement(record, floatincreateguid);
                        //及其之前的记录都不需要更新了
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 添加浮动表的增量信息
        /// </summary>
        /// <param name="record"></param>
        /// <param name="recoverType"></param>
        private void AddFloatIncrement(FloatFormData record, RecoverOperateType recoverType)
        {
            // The statement uses colon-prefixed named placeholders, matched by the names passed to
            // CreateParameter.
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append("Insert Into T_FLOATINCREMENT ");
            builder.Append(" (F_ID,F_VERSIONID,F_FORMID,F_REGIONID,F_ROWID,F_RECOVEROPERATE,F_INCREASETIME,F_RECORD)");
            builder.Append(" Values (:ID,:VERSIONID,:FORMID,:REGIONID,:ROWID,:RECOVEROPERATE,:INCREASETIME,:RECORD)");

            IDao dao = AppUtils.CurrentContext.Dao;
            string sql = builder.ToString();

            IDaParameter[] ps = new IDaParameter[8];
            // Each increment gets a new GUID as F_ID, and the update and delete helpers later use
            // that id to address exactly this row.
            ps[0] = dao.CreateParameter("ID", DbType.String, Guid.NewGuid().ToString());
            ps[1] = dao.CreateParameter("VERSIONID", DbType.String, record.Version.VersionGuid.ToString());
            ps[2] = dao.CreateParameter("FORMID", DbType.Int32, record.FormID);
            ps[3] = dao.CreateParameter("REGIONID", DbType.String, record.RegionID);
            ps[4] = dao.CreateParameter("ROWID", DbType.String, record.FloatRowID);
            ps[5] = dao.CreateParameter("RECOVEROPERATE", DbType.Int32, (int)recoverType);
            // F_INCREASETIME holds local time, and GetLastChangedTypeInCurrentVersion sorts on it
            // to find the most recent increment of a row.
            ps[6] = dao.CreateParameter("INCREASETIME", DbType.DateTime, DateTime.Now);
            // The row's field values are flattened by GetStoreString into one string column, and
            // the string-based FloatFormData constructor parses them back.
            ps[7] = dao.CreateParameter("RECORD", DbType.String, record.GetStoreString());

            try
            {
                dao.ExecuteNonQuery(sql, ps.ToArray());
            }
            catch (Exception e)
            {
                // Any database error is rethrown with a message, and the original exception is
                // kept as InnerException.
                throw new Exception("增加浮动表增量时出错。", e);
            }
        }

        /// <summary>
        /// 更新浮动表的增量信息
        /// </summary>
        private void UpdateFloatIncrement(FloatFormData record, string incrementguid, RecoverOperateType newRecoverType)
        {
            IDao dao = AppUtils.CurrentContext.Dao;

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Only the recovery operation changes; the version, row ids, time and stored values
            // stay as they were inserted.
            builder.Append("Update T_FLOATINCREMENT Set F_RECOVEROPERATE = :RECOVEROPERATE Where F_ID = :ID");

            IDaParameter p_rtype = dao.CreateParameter("RECOVEROPERATE", System.Data.DbType.Int32, (int)newRecoverType);
            IDaParameter p_guid = dao.CreateParameter("ID", System.Data.DbType.String, incrementguid);

            try
            {
                dao.ExecuteNonQuery(builder.ToString(), new IDaParameter[] { p_rtype, p_guid });
            }
            catch (Exception e)
            {
                throw new Exception("修改浮动表增量时出错。", e);
            }
        }

        /// <summary>
        /// 删除浮动表的增量信息
        /// </summary>
        private void DeleteFloatIncrement(FloatFormData record, string incrementguid)
        {
            IDao dao = AppUtils.CurrentContext.Dao;

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append("Delete From T_FLOATINCREMENT Where F_ID = :ID");

            IDaParameter p_guid = dao.CreateParameter("ID", System.Data.DbType.String, incrementguid);

            try
            {
                dao.ExecuteNonQuery(builder.ToString(), new IDaParameter[] { p_guid });
            }
            catch (Exception e)
            {
                throw new Exception("删除浮动表增量时出错。", e);
            }
        }

        /// <summary>
        /// 某一浮动记录在当前版本中是否存在增量信息
        /// </summary>
        private bool IsFloatIncrementExistsInCurrentVersion(FloatFormData record)
        {
            IDao dao = AppUtils.CurrentContext.Dao;

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append("SELECT COUNT(*) FROM T_FLOATINCREMENT WHERE F_VERSIONID = :VERSIONID AND F_FORMID = :FORMID AND F_REGIONID = :REGIONID AND F_ROWID = :ROWID");

            IDaParameter p_versionid = dao.CreateParameter("VERSIONID", DbType.String, record.Version.VersionGuid.ToString());
            IDaParameter p_formid = dao.CreateParameter("FORMID", DbType.Int32, record.FormID);
            IDaParameter p_regionid = dao.CreateParameter("REGIONID", DbType.String, record.RegionID);
            IDaParameter p_rowid = dao.CreateParameter("ROWID", DbType.String, record.FloatRowID);

            // The COUNT(*) result is parsed through its string form, so the check works whatever
            // numeric type the provider returns for it.
            object obj = dao.ExecuteScalar(builder.ToString(), p_versionid, p_formid, p_regionid, p_rowid);

            return int.Parse(obj.ToString()) > 0;
        }

        /// <summary>
        /// 获取指定浮动行记录在当前版本中最后一次增量信息的数据修改类型
        /// </summary>
        private DataChangedType GetLastChangedTypeInCurrentVersion(FloatFormData record,out string guid)
        {
            //查询最后一次Increase记录
            IDao dao = AppUtils.CurrentContext.Dao;
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Rows are sorted by F_INCREASETIME descending and only the first is read, so the most
            // recent increment of the row in the current version decides the result.
            builder.Append("SELECT F_ID,F_RECOVEROPERATE FROM T_FLOATINCREMENT WHERE F_VERSIONID = :VERSIONID AND F_FORMID = :FORMID AND F_REGIONID = :REGIONID AND F_ROWID = :ROWID ORDER BY F_INCREASETIME DESC");

            IDaParameter p_versionid = dao.CreateParameter("VERSIONID", DbType.String, record.Version.VersionGuid.ToString());
            IDaParameter p_formid = dao.CreateParameter("FORMID", DbType.Int32, record.FormID);
            IDaParameter p_regionid = dao.CreateParameter("REGIONID", DbType.String, record.RegionID);
            IDaParameter p_rowid = dao.CreateParameter("ROWID", DbType.String, record.FloatRowID);

            IDataReader reader = dao.ExecuteReader(builder.ToString(), p_versionid, p_formid, p_regionid, p_rowid);

            // When no row exists, guid receives a fresh random value and the result is NoChange,
            // so callers must check the returned type before using the id.
            guid = Guid.NewGuid().ToString();
            DataChangedType changedtype = DataChangedType.NoChange;

            if (reader.Read())
            {
                guid = reader[0].ToString();
                //将RecoverType转换为ChangedType
                changedtype = (DataChangedType)int.Parse(reader[1].ToString());
            }

            // The reader is closed before returning, and the out value is assigned whether or not
            // a row was read.
            reader.Close();

            return changedtype;
        }

        /// <summary>
        /// 判断某一浮动行在某一版本中是否为新增行
        /// </summary>
        private bool IsFloatRecordAddedInVersion(FloatFormData record,HistoryVersion version,out string incrementguid)
        {
            // A version FormID of 0 is accepted for any form; a non-zero value must equal the
            // record's FormID, or an exception is thrown before any query runs.
            if (version.FormID != 0 && version.FormID != record.FormID)
            {
                throw new Exception("所选浮动行数据与版本不匹配。");
            }

            // When no matching increment is found, the string of Guid.Empty is what the caller
            // receives.
            incrementguid = Guid.Empty.ToString();            

            bool isadd = false;

            IDao dao = AppUtils.CurrentContext.Dao;

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append("SELECT F_ID FROM T_FLOATINCREMENT WHERE F_VERSIONID = :VERSIONID AND F_FORMID = :FORMID AND F_REGIONID = :REGIONID AND F_ROWID = :ROWID AND F_RECOVEROPERATE = :RECOVEROPERATE");

            IDaParameter p_versionid = dao.CreateParameter("VERSIONID", DbType.String, version.VersionGuid.ToString());
            IDaParameter p_formid = dao.CreateParameter("FORMID", DbType.Int32, record.FormID);
            IDaParameter p_regionid = dao.CreateParameter("REGIONID", DbType.String, record.RegionID);
            IDaParameter p_rowid = dao.CreateParameter("ROWID", DbType.String, record.FloatRowID);
            // A Delete recovery marks a row that was added in that version, which is why this
            // query detects additions.
            IDaParameter p_recovertype = dao.CreateParameter("RECOVEROPERATE", DbType.Int32, (int)RecoverOperateType.Delete);

            IDataReader reader = dao.ExecuteReader(builder.ToString(), p_versionid, p_formid, p_regionid, p_rowid, p_recovertype);


            // Only the first matching row is read; the query has no ORDER BY, so if several rows
            // match, which one comes first is not fixed.
            if (reader.Read())
            {
                incrementguid = reader[0].ToString();
                isadd = true;
            }

            reader.Close();

            return isadd;
        }

        /// <summary>
        /// 判断某一浮动行记录在某一版本是否已经发生了变化
        /// </summary>
        private bool IsFloatRecordChangedInVersion(FloatFormData record, HistoryVersion version, out string incrementguid)
        {
            if (version.FormID != 0 && version.FormID != record.FormID)
            {
                throw new Exception("所选浮动行数据与版本不匹配。");
            }

            incrementguid = Guid.Empty.ToString();
            bool ischanged = false;

            IDao dao = AppUtils.CurrentContext.Dao;

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append("SELECT F_ID FROM T_FLOATINCREMENT WHERE F_VERSIONID = :VERSIONID AND F_FORMID = :FORMID AND F_REGIONID = :REGIONID AND F_ROWID = :ROWID AND F_RECOVEROPERATE = :RECOVEROPERATE");

            IDaParameter p_versionid = dao.CreateParameter("VERSIONID", DbType.String, version.VersionGuid.ToString());
            IDaParameter p_formid = dao.CreateParameter("FORMID", DbType.Int32, record.FormID);
            IDaParameter p_regionid = dao.CreateParameter("REGIONID", DbType.String, record.RegionID);
            IDaParameter p_rowid = dao.CreateParameter("ROWID", DbType.String, record.FloatRowID);
            // A Modify recovery marks a row whose values were changed in that version.
            IDaParameter p_recovertype = dao.CreateParameter("RECOVEROPERATE", DbType.Int32, (int)RecoverOperateType.Modify);

            IDataReader reader = dao.ExecuteReader(builder.ToString(), p_versionid, p_formid, p_regionid, p_rowid, p_recovertype);

            if (reader.Read())
            {
                incrementguid = reader[0].ToString();
                ischanged = true;
            }

            reader.Close();

            return ischanged;
        }


        /// <summary>
        /// 获取所有包含该模块的版本数据（不包括当前最新版本），考虑到回退过程中可能有多个版本变更，需要可以支持回退到堆栈中的前N个版本
        /// </summary>
        private HistoryVersion[] GetRelationHistoryVersions(int formid, string regionid, string rowid)
        {
            List<HistoryVersion> versions = new List<HistoryVersion>();
            IDao dao = AppUtils.CurrentContext.Dao;
            //逆序遍历版本记录
            System.Text.StringBuilder version_query = new System.Text.StringBuilder();
            // Selects every version that holds at least one increment for this form, region and
            // row, whatever its recovery operation, newest first by V_NUMBER.
            version_query.Append("SELECT * FROM T_VERSION WHERE V_ID IN (SELECT F_VERSIONID FROM T_FLOATINCREMENT WHERE F_FORMID = :FORMID AND F_REGIONID = :REGIONID AND F_ROWID = :ROWID) ORDER BY V_NUMBER DESC");
            IDaParameter p_formid = dao.CreateParameter("FORMID", DbType.Int32, formid);
            IDaParameter p_regionid = dao.CreateParameter("REGIONID", DbType.String, regionid);
            IDaParameter p_rowid = dao.CreateParameter("ROWID", DbType.String, rowid);
            IDataReader reader = dao.ExecuteReader(version_query.ToString(), new IDaParameter[] { p_formid, p_regionid, p_rowid });

            try
            {
                while (reader.Read())
                {
                    // SELECT * is read by position, so the column order of T_VERSION must match
                    // HistoryVersion's constructor arguments: a GUID, two integers, two strings,
                    // an integer and a date.
                    HistoryVersion version = new HistoryVersion(new Guid(reader[0].ToString()), int.Parse(reader[1].ToString()), int.Parse(reader[2].ToString()),
                        reader[3].ToString(), reader[4].ToString(), int.Parse(reader[5].ToString()), DateTime.Parse(reader[6].ToString()));
                    versions.Add(version);
                }
            }
            catch (Exception e)
            {
                // A malformed GUID, integer or date aborts the whole read with a wrapped
                // exception, and the finally block still closes the reader.
                throw new Exception("读取版本信息时出错。", e);
            }
            finally
            {
                reader.Close();
            }

            return versions.ToArray();
        }
    }
}
