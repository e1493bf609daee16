/*
 * Reads, writes and deletes the extra information attached to an entity and form through a
 * data-state information DAO. Every record is identified by task, period, area, entity key, form
 * and information type. The area is always the fixed UpLoadArea constant, not the caller's
 * dataAreaCode. Writes are upserts: an existing record is updated, otherwise a new one is
 * inserted. The write and delete methods always return true.
 */
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState.Dao;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataState.Type;
using CaltaFen.ROL.StaticNames;

namespace CaltaFen.ROL.DataState.DataUploadManageImpl
{
    /// <summary>
    /// DataUploadExtend方法实现类
    /// </summary>
    internal class DataUploadExtendImpl : DataUploadImpl, IDataUploadExtend
    {
        /// <summary>
        /// Used as the area argument in every DAO call here, so records are keyed only by task,
        /// period, entity, form and information type.
        /// </summary>
        internal const string UpLoadArea = "";
        /// <summary>
        /// Created once per instance in the constructor and shared by all three methods.
        /// </summary>
        private readonly DataStateInformationDao _dataStateInformationDao;

        /// <summary>
        /// 构造方法
        /// </summary>
        internal DataUploadExtendImpl()
        {
            this._dataStateInformationDao = new DataStateInformationDao();
        }

        /// <summary>
        /// 强制插入一个实体附加信息
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="entityKey"></param>
        /// <param name="formId"></param>
        /// <param name="informationType"></param>
        /// <param name="information"></param>
        /// <returns></returns>
        public bool ForceInsertDataStateInformation(int taskId, string period, string dataAreaCode, string entityKey, int formId, int informationType, string information)
        {
            // Checking existence first makes this an upsert, so calling it twice with the same key
            // updates the record instead of adding a second one.
            if (this._dataStateInformationDao.Exists(taskId, period, DataUploadExtendImpl.UpLoadArea, entityKey, formId, informationType))
            {
                this._dataStateInformationDao.Update(taskId, period, DataUploadExtendImpl.UpLoadArea, entityKey, formId, informationType, information);
                return true;
            }
            // A new record starts with state Original and check state UnKnow, plus a fixed
            // grouping text. The information type and text are set afterward because the
            // constructor does not take them.
            InsertRecord insertRecord = new InsertRecord(entityKey, formId, RolDataState.Original, null, CheckState.UnKnow, "这里不需要分组标识");
            insertRecord.InformationType = informationType;
            insertRecord.Information = information;

            this._dataStateInformationDao.Insert(taskId, period, DataUploadExtendImpl.UpLoadArea, insertRecord);
            return true;
        }

        /// <summary>
        /// 读取实体和表单的附加信息
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="entityKey"></param>
        /// <param name="formId"></param>
        /// <param name="informationType"></param>
        /// <returns></returns>
        public string GetDataStateInformation(int taskId, string period, string dataAreaCode, string entityKey, int formId, int informationType)
        {
            return this._dataStateInformationDao.Read(taskId, period, DataUploadExtendImpl.UpLoadArea, entityKey, formId, informationType);
        }

        /// <summary>
        /// 物理删除一个实体的附加信息
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="entityKey"></param>
        /// <param name="formId"></param>
        /// <param name="informationType"></param>
        /// <returns></returns>
        public bool DeleteDataStateInformation(int taskId, string period, string dataAreaCode, string entityKey, int formId, int informationType)
        {
            // Returns true whatever the DAO did, so callers cannot tell whether a record was
            // actually removed.
            this._dataStateInformationDao.Delete(taskId, period, DataUploadExtendImpl.UpLoadArea, entityKey, formId, informationType);
            return true;
        }
    }
}
