/*
 * Business-layer manager for data versions and for the per-version change records of fixed and
 * floating regions. Almost every method forwards its arguments to one DAO instance and returns its
 * result unchanged. The creation methods are the exceptions. CreateDataVersionDefine fills a new
 * version model from a sequence id and the current highest index, and the Create…IncrmtDefine
 * factories build increment models in memory; none of these store anything, so callers must pass
 * the result to an Insert method afterwards. The …ByEntityKeys and …ByFormId queries first list
 * the versions for a task, area and key string, then fetch the increments for those version ids.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;
using CaltaFen.ROL.UI.Model;
using com.miletra.expression.sql;
using CaltaFen.ROL.UI.Controls.Web;
using com.miletra.expression.runtime;
using CaltaFen.Nep;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 数据多版本管理类
    /// </summary>
    class DataMultiVerManager : IDataMultiVerManager
    {

        /// <summary>
        /// The single DAO instance is created with the manager and used by every method, so all
        /// reads and writes share it for the manager's lifetime.
        /// </summary>
        private IDataMultiVerDAO _dataMultiVerDAO = new DataMultiVerDAO();

        /// <summary>
        /// 获取该任务所有版本数量
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="dataAreaCode">数据区域编码</param>
        /// <param name="masterKeys">业务主键</param>
        /// <returns></returns>
        public int GetDataVersionsCount(int taskId, string dataAreaCode, string masterKeys)
        {
            // The count comes straight from the DAO for this task, area and master-key string.
            return _dataMultiVerDAO.GetVersionCount(taskId, dataAreaCode, masterKeys);
        }

        /// <summary>
        /// 获取最大版本号
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="dataAreaCode">数据区域编码</param>
        /// <param name="masterKeys">业务主键</param>
        /// <returns></returns>
        public int GetMaxVersionIndex(int taskId, string dataAreaCode, string masterKeys)
        {
            // This is the same DAO call that CreateDataVersionDefine uses to choose the next
            // index.
            return _dataMultiVerDAO.GetMaxVersionIndex(taskId, dataAreaCode, masterKeys);
        }

        /// <summary>
        /// 创建数据版本设置定义
        /// </summary>
        /// <param name="taskId">任务ID号</param>
        /// <param name="dataAreaCode">数据区域编码</param>
        /// <param name="masterKeys">区域业务键值组合</param>
        /// <returns></returns>
        public DataVersionDefine CreateDataVersionDefine(int taskId, string dataAreaCode, string masterKeys, CaltaFen.Nep.IContext rolContext)
        {
            // The method only builds a model and does not insert it. A caller stores it with
            // InsertDataVersionDefine or InsertDataVersionDefines.
            DataVersionDefine mmodel = new DataVersionDefine();
            // VersionId is a global key drawn from the parameter-table sequence. It is separate
            // from VersionIndex, which is numbered within one task, area and key combination.
            mmodel.VersionId = ParamTableProvider.GetSeqValueForNext(ParamTableType.VersionId);
            mmodel.TaskId = taskId;
            mmodel.DataAreaCode = dataAreaCode;
            mmodel.MasterKeys = masterKeys;
            // The index is one past the current maximum. For example, if the DAO reports 3 for
            // these keys, the new version gets index 4. The maximum is read at build time, so two
            // models built before either is inserted get the same index.
            mmodel.VersionIndex = _dataMultiVerDAO.GetMaxVersionIndex(taskId, dataAreaCode, masterKeys) + 1;
            // The local server time is used, not UTC.
            mmodel.VersionTime = DateTime.Now;
            // The title is derived from the index; index 4 gives "第4版本".
            mmodel.VersionTitle = string.Format("第{0}版本", mmodel.VersionIndex);
            return mmodel;
        }

        /// <summary>
        /// 批量新建版本
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="entityKeys"></param>
        /// <returns></returns>
        public List<DataVersionDefine> CreateDataVersionDefines(int taskId, string dataAreaCode, string period, string[] entityKeys, CaltaFen.Nep.IContext rolContext)
        {
            // The method returns one model per entity key, in the same order. An empty array gives
            // an empty list.
            List<DataVersionDefine> lstMModel = new List<DataVersionDefine>();
            for (int i = 0; i < entityKeys.Length; i++)
            {
                // A fresh set is used for each entity, and its ToString output becomes that
                // version's master-key string.
                NameValueSet item = new NameValueSet();
                // The false and true flags select the entity field key and the period field key.
                // Both depend only on the context and task, so every pass resolves the same two
                // keys.
                string entityFieldKey = DataInputCommon.GetEntityFieldKey(rolContext, taskId, false);
                item[entityFieldKey] = entityKeys[i];
                string periodFieldKey = DataInputCommon.GetEntityFieldKey(rolContext, taskId, true);
                item[periodFieldKey] = period;
                // Each model queries the maximum index separately. Since nothing is inserted
                // inside the loop, models whose key strings match would receive the same index.
                lstMModel.Add(this.CreateDataVersionDefine(taskId, dataAreaCode, item.ToString(), rolContext));
            }
            return lstMModel;
        }

        /// <summary>
        /// 根据版本ID获取数据版本
        /// </summary>
        /// <param name="versionId"></param>
        /// <returns></returns>
        public DataVersionDefine GetDataVersionDefine(int versionId)
        {
            // The version is looked up by its global VersionId rather than by task and index.
            return _dataMultiVerDAO.GetDataVersionDefine(versionId);
        }

        /// <summary>
        /// 获取数据版本设置定义
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="dataAreaCode">数据区域编码</param>
        /// <param name="masterKeys">当前数据版本的区域业务键值编码</param>
        /// <param name="versionIndex">当前版本索引号</param>
        /// <returns></returns>
        public DataVersionDefine GetDataVersionDefine(int taskId, string dataAreaCode, string masterKeys, int versionIndex)
        {
            // This lookup is by the composite of task, area, master keys and the per-key index, as
            // numbered by CreateDataVersionDefine.
            return _dataMultiVerDAO.GetDataVersionDefine(taskId, dataAreaCode, masterKeys, versionIndex);
        }

        /// <summary>
        /// 获取所有数据版本设置定义
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="dataAreaCode">数据区域编码</param>
        /// <param name="masterKeys">当前数据版本的区域业务键值编码</param>
        /// <returns></returns>
        public List<DataVersionDefine> GetAllDataVersionDefinesDesc(int taskId, string dataAreaCode, string masterKeys)
        {
            // This forwards to the same DAO query that the …ByEntityKeys and …ByFormId methods use
            // to collect version ids.
            return _dataMultiVerDAO.GetDataVersionDefinesDesc(taskId, dataAreaCode, masterKeys);
        }

        /// <summary>
        /// 根据业务键获取最新版本信息(倒序)
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="masterKeys"></param>
        /// <returns></returns>
        public List<DataVersionDefine> GetDataVersionDefinesDesc(int taskId, string masterKeys)
        {
            // This overload omits the data area code, so the DAO matches on task and master keys
            // only.
            return _dataMultiVerDAO.GetDataVersionDefinesDesc(taskId, masterKeys);
        }

        /// <summary>
        /// 获取所有数据版本设置定义
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="dataAreaCode">数据区域编码</param>
        /// <param name="masterKeys">当前数据版本的区域业务键值编码</param>
        /// <param name="versionId">数据版本号</param>
        /// <returns></returns>
        public List<DataVersionDefine> GetAllDataVersionDefinesExcept(int taskId, string dataAreaCode, string masterKeys, int versionId)
        {
            // The versionId is handed to the DAO's GetDataVersionDefines; how that id narrows the
            // result is decided there.
            return _dataMultiVerDAO.GetDataVersionDefines(taskId, dataAreaCode, masterKeys, versionId);
        }

        /// <summary>
        /// 获取版本之间的固定区域增量
        /// </summary>
        /// <param name="mDataVersionDefineOriginal">原始版本</param>
        /// <param name="mDataVersionDefine">目标版本</param>
        /// <returns></returns>
        public List<FixedDataIncrmtDefine> GetFixedDiffFromDataVersions(DataVersionDefine mDataVersionDefineOriginal, DataVersionDefine mDataVersionDefine)
        {
            // The increments are read by the target version's VersionId alone, with IsAll passed
            // as false.
            return _dataMultiVerDAO.GetFixedTableIncrmtDefines(mDataVersionDefine.VersionId, false);
        }

        /// <summary>
        /// 获取版本之间的浮动区域增量
        /// </summary>
        /// <param name="mDataVersionDefineOriginal">原始版本</param>
        /// <param name="mDataVersionDefine">目标版本</param>
        /// <returns></returns>
        public List<FloatDataIncrmtDefine> GetFloatDiffFromDataVersions(DataVersionDefine mDataVersionDefineOriginal, DataVersionDefine mDataVersionDefine)
        {
            // As with the fixed diff, the floating increments are read by the target version's id
            // with IsAll false.
            return _dataMultiVerDAO.GetFloatTableIncrmtDefines(mDataVersionDefine.VersionId, false);
        }

        /// <summary>
        /// 更新数据版本设置定义
        /// </summary>
        /// <param name="mDataVersionDefine"></param>
        /// <returns></returns>
        public bool UpdateDataVersionDefine(DataVersionDefine mDataVersionDefine)
        {
            // The result is whatever success flag the DAO returns for the update.
            return _dataMultiVerDAO.UpdateDataVersion(mDataVersionDefine);
        }

        /// <summary>
        /// 插入数据版本信息
        /// </summary>
        /// <param name="mDataVersionDefine">模型</param>
        /// <returns></returns>
        public bool InsertDataVersionDefine(DataVersionDefine mDataVersionDefine)
        {
            // The model is usually one built by CreateDataVersionDefine, whose VersionId and
            // VersionIndex were assigned there.
            return _dataMultiVerDAO.InsertDataVersion(mDataVersionDefine);
        }

        /// <summary>
        /// 删除数据版本
        /// </summary>
        /// <param name="mDataVersionDefine"></param>
        /// <returns></returns>
        public bool DeleteDataVersionDefine(DataVersionDefine mDataVersionDefine)
        {
            // Deleting a version here does not touch its fixed or floating increments; those have
            // their own delete methods keyed by version id.
            return _dataMultiVerDAO.DeleteDataVersion(mDataVersionDefine);
        }

        /// <summary>
        /// This is the batch form of DeleteDataVersionDefine, with the whole list handed to the DAO
        /// in one call.
        /// </summary>
        public bool DeleteDataVersionDefines(List<DataVersionDefine> mDataVersionDefines)
        {
            return _dataMultiVerDAO.DeleteDataVersions(mDataVersionDefines);
        }

        /// <summary>
        /// This is the batch insert, typically for the list from CreateDataVersionDefines.
        /// </summary>
        public bool InsertDataVersionDefines(List<DataVersionDefine> mDataVersionDefines)
        {
            return _dataMultiVerDAO.InsertDataVersions(mDataVersionDefines);
        }

        /// <summary>
        /// 判读是否存在数据版本
        /// </summary>
        /// <param name="mDataVersionDefine">数据版本模型对象</param>
        /// <returns></returns>
        public bool IsExistDataVersionDefine(DataVersionDefine mDataVersionDefine)
        {
            // IsExistDataRecord is overloaded on the DAO. This call resolves by the
            // DataVersionDefine parameter type, while the increment checks below use the same name
            // with increment types.
            return _dataMultiVerDAO.IsExistDataRecord(mDataVersionDefine);
        }

        /// <summary>
        /// 创建固定区域增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <param name="dataLinkId"></param>
        /// <param name="originalData"></param>
        /// <returns></returns>
        public FixedDataIncrmtDefine CreateFixedTableIncrmtDefine(int versionId, int formId, int dataRegionId, int dataLinkId, string originalData)
        {
            // The factory only builds a model and does not store it. OriginalData is assigned only
            // when non-null, so a null argument leaves the model's own default in place.
            FixedDataIncrmtDefine model = new FixedDataIncrmtDefine() { VersionId = versionId, FormId = formId, DataRegionId = dataRegionId, DataLinkId = dataLinkId };
            if (originalData != null)
            {
                model.OriginalData = originalData;
            }
            return model;
        }

        /// <summary>
        /// 创建固定区域增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <param name="dataLinkId"></param>
        /// <param name="dimensionData"></param>
        /// <param name="originalData"></param>
        /// <returns></returns>
        public FixedDataIncrmtDefine CreateFixedTableIncrmtDefine(int versionId, int formId, int dataRegionId, int dataLinkId, string dimensionData, string originalData)
        {
            // This overload differs from the one above only by also setting DimensionData. That
            // field becomes part of the lookup key in the matching five-argument
            // GetFixedTableIncrmtDefine.
            FixedDataIncrmtDefine model = new FixedDataIncrmtDefine() { VersionId = versionId, FormId = formId, DataRegionId = dataRegionId, DataLinkId = dataLinkId, DimensionData = dimensionData};
            if (originalData != null)
            {
                model.OriginalData = originalData;
            }
            return model;
        }

        /// <summary>
        /// 获取固定区域增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <param name="dataLinkId"></param>
        /// <returns></returns>
        public FixedDataIncrmtDefine GetFixedTableIncrmtDefine(int versionId, int formId, int dataRegionId, int dataLinkId)
        {
            // The single fixed increment is identified by version, form, region and data link.
            return _dataMultiVerDAO.GetFixedTableIncrmtDefine(versionId, formId, dataRegionId, dataLinkId);
        }

        /// <summary>
        /// 获取固定区域增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <param name="dataLinkId"></param>
        /// <param name="dimensionData"></param>
        /// <returns></returns>
        public FixedDataIncrmtDefine GetFixedTableIncrmtDefine(int versionId, int formId, int dataRegionId, int dataLinkId, string dimensionData)
        {
            // The dimension string is added to the key, for links that have more than one
            // dimension value.
            return _dataMultiVerDAO.GetFixedTableIncrmtDefine(versionId, formId, dataRegionId, dataLinkId, dimensionData);
        }

        /// <summary>
        /// 获取指定区域的固定增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        public List<FixedDataIncrmtDefine> GetFixedTableIncrmtDefines(int versionId, int formId, int dataRegionId, bool IsAll)
        {
            // The region-scoped query passes IsAll through unchanged to the DAO.
            return _dataMultiVerDAO.GetFixedTableIncrmtDefines(versionId, formId, dataRegionId, IsAll);
        }

        /// <summary>
        /// 获取版本指定表单的固定区域增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public List<FixedDataIncrmtDefine> GetFixedTableIncrmtDefines(int versionId, int formId, bool IsAll)
        {
            // The form-scoped query covers all regions of the form within one version.
            return _dataMultiVerDAO.GetFixedTableIncrmtDefines(versionId, formId, IsAll);
        }

        /// <summary>
        /// 获取指定版本集合的指定表单的固定区域增量定义
        /// </summary>
        /// <param name="versionIds"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public List<FixedDataIncrmtDefine> GetFixedTableIncrmtDefines(int[] versionIds, int formId, bool IsAll)
        {
            // The same form query runs across several versions in one call.
            return _dataMultiVerDAO.GetFixedTableIncrmtDefines(versionIds, formId, IsAll);
        }

        /// <summary>
        /// 获取版本的所有固定区域增量定义
        /// </summary>
        /// <param name="versionIds"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        public List<FixedDataIncrmtDefine> GetFixedTableIncrmtDefines(int[] versionIds, bool IsAll)
        {
            // This is the multi-version query that GetFixedTableIncrmtDefinesByEntityKeys feeds.
            return _dataMultiVerDAO.GetFixedTableIncrmtDefines(versionIds, IsAll);
        }

        /// <summary>
        /// 获取设定业务键值的固定区域增量定义
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="masterKeys"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        public List<FixedDataIncrmtDefine> GetFixedTableIncrmtDefinesByEntityKeys(int taskId, string dataAreaCode, string masterKeys, bool IsAll)
        {
            // The versions are fetched only to obtain their ids; no other fields of the
            // definitions are used.
            List<DataVersionDefine> datadefines = _dataMultiVerDAO.GetDataVersionDefinesDesc(taskId, dataAreaCode, masterKeys);
            List<int> versionIds = new List<int>();
            foreach (DataVersionDefine define in datadefines)
            {
                // Duplicates are dropped while first-seen order is kept, so ids 10, 12, 12 give
                // [10, 12]. Contains is a linear scan, so cost grows with the square of the
                // version count.
                if (!versionIds.Contains(define.VersionId))
                {
                    versionIds.Add(define.VersionId);
                }
            }
            // If no versions exist, an empty array is passed and the result depends on the DAO.
            return _dataMultiVerDAO.GetFixedTableIncrmtDefines(versionIds.ToArray(), IsAll);
        }

        /// <summary>
        /// 获取设定业务键值和表单的固定区域增量定义
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="masterKeys"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public List<FixedDataIncrmtDefine> GetFixedTableIncrmtDefinesByFormId(int taskId, string dataAreaCode, string masterKeys, int formId, bool IsAll)
        {
            // This follows the same id-collection steps as GetFixedTableIncrmtDefinesByEntityKeys,
            // then filters by form.
            List<DataVersionDefine> datadefines = _dataMultiVerDAO.GetDataVersionDefinesDesc(taskId, dataAreaCode, masterKeys);
            List<int> versionIds = new List<int>();
            foreach (DataVersionDefine define in datadefines)
            {
                if (!versionIds.Contains(define.VersionId))
                {
                    versionIds.Add(define.VersionId);
                }
            }
            // The distinct ids and formId go to the multi-version, form-scoped overload.
            return _dataMultiVerDAO.GetFixedTableIncrmtDefines(versionIds.ToArray(), formId, IsAll);
        }

        /// <summary>
        /// 获取版本的所有固定区域增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        public List<FixedDataIncrmtDefine> GetAllFixedTableIncrmtDefinesByVersionId(int versionId, bool IsAll)
        {
            // All fixed increments of one version are returned regardless of form or region,
            // subject to IsAll.
            return _dataMultiVerDAO.GetFixedTableIncrmtDefines(versionId, IsAll);
        }

        /// <summary>
        /// 插入固定区域增量
        /// </summary>
        /// <param name="mFixedTableIncrmtDefine"></param>
        /// <returns></returns>
        public bool InsertFixedTableIncrmtDefine(FixedDataIncrmtDefine mFixedTableIncrmtDefine)
        {
            // The increment is stored as given; the version it names is not checked here.
            return _dataMultiVerDAO.InsertFixedIncrement(mFixedTableIncrmtDefine);
        }

        /// <summary>
        /// 删除固定区域增量
        /// </summary>
        /// <param name="mFixedTableIncrmtDefine"></param>
        /// <returns></returns>
        public bool DeleteFixedTableIncrmtDefine(FixedDataIncrmtDefine mFixedTableIncrmtDefine)
        {
            // The DAO decides which columns of the model identify the row to delete.
            return _dataMultiVerDAO.DeleteFixedIncrement(mFixedTableIncrmtDefine);
        }

        /// <summary>
        /// 插入固定区域增量
        /// </summary>
        /// <param name="mFixedTableIncrmtDefines"></param>
        /// <returns></returns>
        public bool InsertFixedTableIncrmtDefines(List<FixedDataIncrmtDefine> mFixedTableIncrmtDefines)
        {
            // This batch insert is the path used when a change tracer saves its collected records.
            return _dataMultiVerDAO.InsertFixedIncrements(mFixedTableIncrmtDefines);
        }

        /// <summary>
        /// 删除固定区域增量
        /// </summary>
        /// <param name="mFixedTableIncrmtDefines"></param>
        /// <returns></returns>
        public bool DeleteFixedTableIncrmtDefines(List<FixedDataIncrmtDefine> mFixedTableIncrmtDefines)
        {
            // This is the list form of DeleteFixedTableIncrmtDefine.
            return _dataMultiVerDAO.DeleteFixedIncrements(mFixedTableIncrmtDefines);
        }

        /// <summary>
        /// 删除固定区域增量
        /// </summary>
        /// <param name="versionId"></param>
        /// <returns></returns>
        public bool DeleteFixedTableIncrmtDefines(int versionId)
        {
            // All fixed increments of one version are removed by its id.
            return _dataMultiVerDAO.DeleteFixedIncrements(versionId);
        }
        /// <summary>
        /// 删除固定区域增量
        /// </summary>
        /// <param name="versionIds"></param>
        /// <returns></returns>
        public bool DeleteFixedTableIncrmtDefines(int[] versionIds)
        {
            // Fixed increments for every listed version are removed in one DAO call.
            return _dataMultiVerDAO.DeleteFixedIncrements(versionIds);
        }

        /// <summary>
        /// 固定数据增量是否存在
        /// </summary>
        /// <param name="mFixedTableIncrmtDefine"></param>
        /// <returns></returns>
        public bool IsExistFixedTableIncrmtDefines(FixedDataIncrmtDefine mFixedTableIncrmtDefine)
        {
            // The DAO's IsExistDataRecord overload for FixedDataIncrmtDefine is selected by
            // parameter type.
            return _dataMultiVerDAO.IsExistDataRecord(mFixedTableIncrmtDefine);
        }

        /// <summary>
        /// Fixed increments are queried by version id and data link id, across forms and regions.
        /// </summary>
        public List<FixedDataIncrmtDefine> QueryFixedDataIncrmtDefines(int dataVersionId,int dataLinkId)
        { 
             return _dataMultiVerDAO.QueryFixedDataIncrmtDefines(dataVersionId,dataLinkId);
        }
     #region 浮动表
        /// <summary>
        /// 创建浮动区域增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <param name="rowKeys"></param>
        /// <param name="operateType"></param>
        /// <param name="dataFromVerId"></param>
        /// <param name="originalData"></param>
        /// <returns></returns>
        public FloatDataIncrmtDefine CreateFloatTableIncrmtDefine(int versionId,int formId, int dataRegionId, string rowKeys, OperateType operateType, int dataFromVerId,string originalData)
        {
            // Unlike fixed increments, a floating one is keyed by row keys and carries the
            // operation type and the version the data came from. OriginalData is set only when
            // non-null.
            FloatDataIncrmtDefine model = new FloatDataIncrmtDefine() { VersionId = versionId,  FormId=formId, DataRegionId = dataRegionId, RowKeys = rowKeys, DataFromVerId = dataFromVerId,  OperateType = operateType };
            if (originalData != null)
            {
                model.OriginalData = originalData;
            }
            return model;
        }

        /// <summary>
        /// 获取浮动区域增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <param name="rowKeys"></param>
        /// <returns></returns>
        public FloatDataIncrmtDefine GetFloatTableIncrmtDefine(int versionId, int formId, int dataRegionId, string rowKeys)
        {
            // The lookup key is version, form, region and the row-key string.
            return _dataMultiVerDAO.GetFloatTableIncrmtDefine(versionId,formId, dataRegionId, rowKeys);
        }

        /// <summary>
        /// 获取选定区域和版本的浮动增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        public List<FloatDataIncrmtDefine> GetFloatTableIncrmtDefines(int versionId, int formId, int dataRegionId, bool IsAll)
        {
            // The query covers one region of one form within one version, with IsAll forwarded.
            return _dataMultiVerDAO.GetFloatTableIncrmtDefines(versionId, formId, dataRegionId, IsAll);
        }

        /// <summary>
        /// 获取版本指定表单的浮动区域增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public List<FloatDataIncrmtDefine> GetFloatTableIncrmtDefines(int versionId, int formId, bool IsAll)
        {
            // The query covers the whole form within one version.
            return _dataMultiVerDAO.GetFloatTableIncrmtDefines(versionId, formId, IsAll);
        }

        /// <summary>
        /// 获取版本的指定表单的浮动区域增量定义
        /// </summary>
        /// <param name="versionIds"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public List<FloatDataIncrmtDefine> GetFloatTableIncrmtDefines(int[] versionIds, int formId, bool IsAll)
        {
            // The same form query runs over several versions at once.
            return _dataMultiVerDAO.GetFloatTableIncrmtDefines(versionIds, formId, IsAll);
        }

        /// <summary>
        /// 获取版本的的浮动区域增量定义
        /// </summary>
        /// <param name="versionIds"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        public List<FloatDataIncrmtDefine> GetFloatTableIncrmtDefines(int[] versionIds, bool IsAll)
        {
            // This multi-version query is fed by GetFloatTableIncrmtDefinesByEntityKeys.
            return _dataMultiVerDAO.GetFloatTableIncrmtDefines(versionIds, IsAll);
        }

        /// <summary>
        /// 获取版本的的浮动区域增量定义
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="masterKeys"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        public List<FloatDataIncrmtDefine> GetFloatTableIncrmtDefinesByEntityKeys(int taskId, string dataAreaCode, string masterKeys, bool IsAll)
        {
            // Only the version ids are taken from these definitions.
            List<DataVersionDefine> datadefines = _dataMultiVerDAO.GetDataVersionDefinesDesc(taskId, dataAreaCode,masterKeys);
            List<int> versionIds = new List<int>();
            foreach (DataVersionDefine define in datadefines)
            {
                // Duplicate ids are dropped with a linear Contains check, keeping first-seen
                // order.
                if (!versionIds.Contains(define.VersionId))
                {
                    versionIds.Add(define.VersionId);
                }
            }
            // The distinct ids go to the multi-version query with IsAll forwarded.
            return _dataMultiVerDAO.GetFloatTableIncrmtDefines(versionIds.ToArray(), IsAll);
        }

        /// <summary>
        /// 获取版本的的浮动区域增量定义
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="masterKeys"></param>
        /// <param name="formId"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        public List<FloatDataIncrmtDefine> GetFloatTableIncrmtDefinesByFormId(int taskId, string dataAreaCode, string masterKeys, int formId, bool IsAll)
        {
            // This repeats the distinct-id collection and adds a form filter.
            List<DataVersionDefine> datadefines = _dataMultiVerDAO.GetDataVersionDefinesDesc(taskId, dataAreaCode, masterKeys);
            List<int> versionIds = new List<int>();
            foreach (DataVersionDefine define in datadefines)
            {
                if (!versionIds.Contains(define.VersionId))
                {
                    // An id is added only on first sight, so each version is queried once.
                    versionIds.Add(define.VersionId);
                }
            }
            // The form-scoped multi-version overload receives the collected ids.
            return _dataMultiVerDAO.GetFloatTableIncrmtDefines(versionIds.ToArray(), formId, IsAll);
        }

        /// <summary>
        /// 获取版本的所有浮动区域增量定义
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        public List<FloatDataIncrmtDefine> GetAllFloatTableIncrmtDefinesByVersionId(int versionId, bool IsAll)
        {
            // All floating increments of one version are returned, subject to IsAll.
            return _dataMultiVerDAO.GetFloatTableIncrmtDefines(versionId, IsAll);
        }
        /// <summary>
        /// 插入浮动区域增量
        /// </summary>
        /// <param name="mFloatTableIncrmtDefine"></param>
        /// <returns></returns>
        public bool InsertFloatTableIncrmtDefine(FloatDataIncrmtDefine mFloatTableIncrmtDefine)
        {
            // A single floating increment is inserted as built by CreateFloatTableIncrmtDefine or
            // the caller.
            return _dataMultiVerDAO.InsertFloatTableIncrement(mFloatTableIncrmtDefine);
        }

        /// <summary>
        /// 删除浮动区域增量
        /// </summary>
        /// <param name="mFloatTableIncrmtDefine"></param>
        /// <returns></returns>
        public bool DeleteFloatTableIncrmtDefine(FloatDataIncrmtDefine mFloatTableIncrmtDefine)
        {
            // The DAO decides which model fields identify the row to delete.
            return _dataMultiVerDAO.DeleteFloatTableIncrement(mFloatTableIncrmtDefine);
        }

        /// <summary>
        /// 插入浮动区域增量
        /// </summary>
        /// <param name="mFloatTableIncrmtDefines"></param>
        /// <returns></returns>
        public bool InsertFloatTableIncrmtDefines(List<FloatDataIncrmtDefine> mFloatTableIncrmtDefines)
        {
            // The list is inserted in one DAO call.
            return _dataMultiVerDAO.InsertFloatTableIncrements(mFloatTableIncrmtDefines);
        }

        /// <summary>
        /// 删除浮动区域增量
        /// </summary>
        /// <param name="mFloatTableIncrmtDefines"></param>
        /// <returns></returns>
        public bool DeleteFloatTableIncrmtDefines(List<FloatDataIncrmtDefine> mFloatTableIncrmtDefines)
        {
            // This is the list form of DeleteFloatTableIncrmtDefine.
            return _dataMultiVerDAO.DeleteFloatTableIncrements(mFloatTableIncrmtDefines);
        }

        /// <summary>
        /// 删除浮动区域增量
        /// </summary>
        /// <param name="versionId"></param>
        /// <returns></returns>
        public bool DeleteFloatTableIncrmtDefines(int versionId)
        {
            // Every floating increment of the version is removed.
            return _dataMultiVerDAO.DeleteFloatTableIncrements(versionId);
        }
        /// <summary>
        /// 删除浮动区域增量
        /// </summary>
        /// <param name="versionIds"></param>
        /// <returns></returns>
        public bool DeleteFloatTableIncrmtDefines(int[] versionIds)
        {
            // Floating increments of all listed versions are removed together.
            return _dataMultiVerDAO.DeleteFloatTableIncrements(versionIds);
        }

        /// <summary>
        /// 删除浮动区域增量
        /// </summary>
        /// <param name="versionId"></param>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        public bool DeleteFloatTableIncrmtDefines(int versionId,int formId, int dataRegionId,string rowKeys)
        {
            // Despite the plural name, this forwards to the DAO's single-row delete keyed by
            // version, form, region and row keys.
            return _dataMultiVerDAO.DeleteFloatTableIncrement(versionId, formId,dataRegionId,rowKeys);
        }

        /// <summary>
        /// The floating increment is updated as given; the DAO decides which fields are written.
        /// </summary>
        public bool UpdateFloatTableIncrmtDefine(FloatDataIncrmtDefine mFloatTableIncrmtDefine)
        {
            return _dataMultiVerDAO.UpdateFloatTableIncrement(mFloatTableIncrmtDefine);
        }

        /// <summary>
        /// 判断是否存在浮动区域增量
        /// </summary>
        /// <param name="mFloatTableIncrmtDefine"></param>
        /// <returns></returns>
        public bool IsExistFloatTableIncrmtDefines(FloatDataIncrmtDefine mFloatTableIncrmtDefine)
        {
            // The IsExistDataRecord overload for FloatDataIncrmtDefine is chosen by parameter
            // type.
            return _dataMultiVerDAO.IsExistDataRecord(mFloatTableIncrmtDefine);
        }
        #endregion
    }
}
