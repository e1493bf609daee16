/*
 * Keeps a capped history of reporting-data versions for each task, data area and master-key set,
 * and records, reconciles and compares per-version change records for fixed-table cells and
 * floating-table rows. Version creation reads the entity's upload state from DataUploadManager,
 * removes the oldest versions so the count stays within DataMultSysOption.DataMultiVerMaxNum,
 * inserts the new version with a title and logs each step inside the caller's transaction. Writing
 * an increment record first propagates it to every other version of the same master keys and then
 * merges it with any record already on its own version. The comparison methods format stored
 * values through the form's data updater, compare them with current field values, and return
 * per-link diff objects, per-region insert/delete/modify counts or plain counts. Version and
 * increment records are read and written only through the single _dataMultiVerManager instance
 * held by the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using com.miletra.expression.common;
using CaltaFen.Nep;
using CaltaFen.NepDB;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.IDM;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 数据多版本BLL服务类
    /// </summary>
    public class DataMultiVerServices : IDataMultiVerServices
    {
        #region 成员变量
        /// <summary>
        /// 多版本的Manager
        /// </summary>
        private readonly IDataMultiVerManager _dataMultiVerManager = new DataMultiVerManager();
        #endregion

        #region IDataMultiVerServices 成员

        /// <summary>
        /// 特约作业成功后，若产生新的版本，则生成新的版本
        /// </summary>
        /// <returns></returns>
        public DataVersionDefine CreateDataVersionDirectly(int taskId, string dataAreaCode, NameValueSet entityKeys, IContext context)
        {
            // Any taskId below 1 is rejected at once. A null or empty dataAreaCode is turned into
            // string.Empty, so every manager and upload lookup below gets a non-null area code.
            if (taskId < 1)
            {
                throw new Exception("缺少参数任务Id！");
            }
            if (string.IsNullOrEmpty(dataAreaCode))
            {
                dataAreaCode = string.Empty;
            }
            // GetEntityFieldKey gives a field name (false asks for the entity field, true for the
            // period field), and the value stored under that name in entityKeys replaces it.
            // entityId and period therefore hold a key first and a value afterwards. When the task
            // has no such field, the variable stays null or empty.
            string entityId = DataInputCommon.GetEntityFieldKey(context, taskId, false);
            if (!string.IsNullOrEmpty(entityId))
            {
                entityId = entityKeys[entityId].ToString();
            }
            string period = DataInputCommon.GetEntityFieldKey(context, taskId, true);
            if (!string.IsNullOrEmpty(period))
            {
                period = entityKeys[period].ToString();
            }
            try
            {
                // The whole trim, create and log block runs only when ExistContinuousUpload
                // returns false. Otherwise nothing is created, and the method just returns the
                // current newest version further down.
                if (!DataUploadManager.Instance.ExistContinuousUpload(taskId, period, dataAreaCode, entityId))
                {
                    int verCount = _dataMultiVerManager.GetDataVersionsCount(taskId, dataAreaCode, entityKeys.ToString());
                    // The trim makes room for the version created below. With DataMultiVerMaxNum 5
                    // and verCount 7, returnCount is 7 - 5 + 1 = 3, the three oldest versions are
                    // deleted, 4 remain, and the insert brings the count back to 5. With verCount
                    // 4 nothing is deleted.
                    if (verCount >= DataMultSysOption.DataMultiVerMaxNum)
                    {
                        int returnCount = verCount - DataMultSysOption.DataMultiVerMaxNum + 1;
                        // GetOldestDataVersionDefines returns an empty list when fewer versions
                        // exist than were requested, and then no deletion and no log entry happen.
                        List<DataVersionDefine> oldestVersions = GetOldestDataVersionDefines(taskId, dataAreaCode, entityKeys.ToString(), returnCount);
                        foreach (DataVersionDefine dataVersionDefine in oldestVersions)
                        {
                            // DeleteDataVersionDefine removes the version's fixed and floating
                            // increment records before it removes the version row itself.
                            DeleteDataVersionDefine(dataVersionDefine);

                            #region 进行日志的记录

                            StringBuilder strSpaceCaption = new StringBuilder();
                            strSpaceCaption.Append("由于版本数量控制，删除历史版本。");
                            // Each removed version gets its own log entry, written with
                            // LogInsideTransaction on the caller's context. The entry carries the
                            // task, area, entity value, period value and the deleted VersionId,
                            // and the user Id comes from the ROL context resolved from context.
                            int userId = Nep.Context.GetRolContext(context).UserID;
                            LogInfo logInfo = LogUtils.NewLogInfo(LogKind.Information, strSpaceCaption.ToString(), string.Format("任务:'{0}',数据分区:'{1}',单位:'{2}',时期:'{3}',删除版本'{4}'", taskId, dataAreaCode, entityId, period, dataVersionDefine.VersionId), userId, "数据多版本", taskId, dataAreaCode);
                            context.LogInsideTransaction(logInfo);

                            #endregion
                        }
                    }

                    //执行多版本填报对象的创建，版本时添加填报上传次数
                    DataVersionDefine dataVersionDefine1 = _dataMultiVerManager.CreateDataVersionDefine(taskId, dataAreaCode, entityKeys.ToString(), context);
                    // operateTimes is the number of Upload operations recorded for this entity and
                    // period. A count of 3 gives the title "数据版本<3>", and 0 or less gives "原始数据".
                    // The title is set before InsertDataVersionDefine, which updates instead of
                    // inserting when the manager reports that the version already exists.
                    int operateTimes = DataUploadManager.Instance.GetEntityOperateTimes(taskId, period, dataAreaCode, entityId, RolDataState.Upload);
                    string strSpaceTitle = operateTimes > 0 ? string.Format("数据版本<{0}>", operateTimes) : "原始数据";
                    dataVersionDefine1.VersionTitle = strSpaceTitle;
                    InsertDataVersionDefine(dataVersionDefine1);

                    #region 进行日志的记录

                    StringBuilder builder = new StringBuilder();
                    builder.Append("产生新的版本。");
                    // The creation is logged in the same transaction as the trim entries above, so
                    // the log shows the deletions first and then the new VersionId.
                    int userID = Nep.Context.GetRolContext(context).UserID;
                    LogInfo logInfo1 = LogUtils.NewLogInfo(LogKind.Information, builder.ToString(), string.Format("任务:'{0}',数据分区:'{1}',单位:'{2}',时期:'{3}',产生新版本'{4}'", taskId, dataAreaCode, entityId, period, dataVersionDefine1.VersionId), userID, "数据多版本", taskId, dataAreaCode);
                    context.LogInsideTransaction(logInfo1);

                    #endregion
                }

                // Whether or not a version was created, the result is element 0 of the manager's
                // list, which this class treats everywhere as the newest version. A null or empty
                // list gives null.
                List<DataVersionDefine> dataVersionDefineList = _dataMultiVerManager.GetAllDataVersionDefinesDesc(taskId, dataAreaCode, entityKeys.ToString());
                if (dataVersionDefineList != null && dataVersionDefineList.Count > 0)
                {
                    return dataVersionDefineList[0];
                }
                return null;
            }
            catch (Exception ex)
            {
                // Any failure, including one raised while logging, is rethrown as a plain
                // Exception carrying only the original message. The original exception is not
                // attached, so callers cannot see its type or stack trace.
                throw new Exception("创建新版本时产生错误，错误原因为：\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// 创建单个多版本数据填报对象
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="dataAreaCode">区域Code</param>
        /// <param name="entityKeys">主代码集合</param>
        /// <param name="context">rol 上下文</param>
        /// <returns></returns>
        public DataVersionDefine CreateDataVersionDefine(int taskId, string dataAreaCode, NameValueSet entityKeys, IContext context)
        {
            // These are the same argument rules as in CreateDataVersionDirectly: taskId must be at
            // least 1, and a missing area code becomes string.Empty.
            if (taskId < 1)
            {
                throw new Exception("缺少参数任务Id！");
            }
            if (string.IsNullOrEmpty(dataAreaCode))
            {
                dataAreaCode = string.Empty;
            }

            // The entity and period values are resolved from entityKeys in the same way as in
            // CreateDataVersionDirectly, because DataUploadManager identifies the entity by these
            // plain values rather than by the key set.
            string entityId = DataInputCommon.GetEntityFieldKey(context, taskId, false);
            if (!string.IsNullOrEmpty(entityId))
            {
                entityId = entityKeys[entityId].ToString();
            }
            string period = DataInputCommon.GetEntityFieldKey(context, taskId, true);
            if (!string.IsNullOrEmpty(period))
            {
                period = entityKeys[period].ToString();
            }

            // The upload state decides everything that follows. Only Back and Upload go on, and
            // any other state returns null without creating, trimming or logging anything.
            RolDataState state = DataUploadManager.Instance.GetCurrentState(taskId, period, dataAreaCode, entityId);

            if (state != RolDataState.Back && state != RolDataState.Upload)
            {
                return null;
            }

            //当前状态为已驳回时
            if (state == RolDataState.Back)
            {
                // For a rejected entity no new version is made. The newest existing version is
                // returned, or null when none exists, and nothing is trimmed or logged on this
                // path.
                List<DataVersionDefine> dataVersionDefineList = _dataMultiVerManager.GetAllDataVersionDefinesDesc(taskId, dataAreaCode, entityKeys.ToString());
                if (dataVersionDefineList != null && dataVersionDefineList.Count > 0)
                {
                    return dataVersionDefineList[0];
                }
                return null;
            }

            //当前状态为已上传时
            if (state == RolDataState.Upload)
            {
                // The Upload path mirrors CreateDataVersionDirectly: it trims with the same
                // verCount - max + 1 rule, creates, titles, inserts and logs, and it does so only
                // when no continuous upload is reported.
                if (!DataUploadManager.Instance.ExistContinuousUpload(taskId, period, dataAreaCode, entityId))
                {
                    int verCount = _dataMultiVerManager.GetDataVersionsCount(taskId, dataAreaCode, entityKeys.ToString());
                    if (verCount >= DataMultSysOption.DataMultiVerMaxNum)
                    {
                        int returnCount = verCount - DataMultSysOption.DataMultiVerMaxNum + 1;
                        List<DataVersionDefine> oldestVersions = GetOldestDataVersionDefines(taskId, dataAreaCode, entityKeys.ToString(), returnCount);
                        foreach (DataVersionDefine dataVersionDefine in oldestVersions)
                        {
                            DeleteDataVersionDefine(dataVersionDefine);

                            #region 进行日志的记录

                            StringBuilder strSpaceCaption = new StringBuilder();
                            strSpaceCaption.Append("由于版本数量控制，删除历史版本。");
                            int userId = Nep.Context.GetRolContext(context).UserID;
                            LogInfo logInfo = LogUtils.NewLogInfo(LogKind.Information, strSpaceCaption.ToString(), string.Format("任务:'{0}',数据分区:'{1}',单位:'{2}',时期:'{3}',删除版本'{4}'", taskId, dataAreaCode, entityId, period, dataVersionDefine.VersionId), userId, "数据多版本", taskId, dataAreaCode);
                            context.LogInsideTransaction(logInfo);

                            #endregion
                        }
                    }

                    //执行多版本填报对象的创建，版本时添加填报上传次数
                    DataVersionDefine dataVersionDefine1 = _dataMultiVerManager.CreateDataVersionDefine(taskId, dataAreaCode, entityKeys.ToString(), context);


                    int operateTimes = DataUploadManager.Instance.GetEntityOperateTimes(taskId, period, dataAreaCode, entityId, RolDataState.Upload);
                    // The title is "第{0}次" followed by the text of StaticName.Upload, with
                    // operateTimes filled in, so 2 gives "第2次" followed by that text. Unlike
                    // CreateDataVersionDirectly, a count of 0 gets no special title here.
                    dataVersionDefine1.VersionTitle = string.Format("第{0}次" + StaticName.Upload, operateTimes);
                    InsertDataVersionDefine(dataVersionDefine1);

                    #region 进行日志的记录

                    StringBuilder builder = new StringBuilder();
                    builder.Append("产生新的版本。");
                    int userID = Nep.Context.GetRolContext(context).UserID;
                    LogInfo logInfo1 = LogUtils.NewLogInfo(LogKind.Information, builder.ToString(), string.Format("任务:'{0}',数据分区:'{1}',单位:'{2}',时期:'{3}',产生新版本'{4}'", taskId, dataAreaCode, entityId, period, dataVersionDefine1.VersionId), userID, "数据多版本", taskId, dataAreaCode);
                    context.LogInsideTransaction(logInfo1);

                    #endregion
                }

                // Both branches of the Upload path end by returning the newest version, so a
                // caller gets the newly created version or, when none was created, the one that
                // already existed.
                List<DataVersionDefine> dataVersionDefineList = _dataMultiVerManager.GetAllDataVersionDefinesDesc(taskId, dataAreaCode, entityKeys.ToString());
                if (dataVersionDefineList != null && dataVersionDefineList.Count > 0)
                {
                    return dataVersionDefineList[0];
                }
                return null;
            }

            return null;
        }

        /// <summary>
        /// 根据版本Id获取版本对象
        /// </summary>
        /// <returns></returns>
        public DataVersionDefine GetDataVersionDefine(int versionId)
        {
            // Looks a version up by its Id through the manager. The private helpers below use the
            // same lookup to recover a version's task, data area and master keys.
            return _dataMultiVerManager.GetDataVersionDefine(versionId);
        }

        /// <summary>
        /// 创建多版本数据填报对象
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="dataAreaCode">区域Code</param>
        /// <param name="period">时期</param>
        /// <param name="entityKeys">主代码集合</param>
        /// <param name="rolContext">rol 上下文</param>
        /// <returns></returns>
        public List<DataVersionDefine> CreateDataVersionDefines(int taskId, string dataAreaCode, string period, string[] entityKeys, IContext rolContext)
        {
            // Besides the task and area rules, this batch form needs a non-empty period and at
            // least one entity key, and it throws when either is missing.
            if (taskId < 1)
            {
                throw new Exception("缺少参数任务Id！");
            }
            if (string.IsNullOrEmpty(dataAreaCode))
            {
                dataAreaCode = string.Empty;
            }
            if (string.IsNullOrEmpty(period))
            {
                throw new Exception("缺少参数时期！");
            }
            if (entityKeys.Length == 0)
            {
                throw new Exception("单位主代码集合为空！");
            }
            List<DataVersionDefine> returnDataDefines = new List<DataVersionDefine>();
            // For each entity, a two-entry NameValueSet is built (entity field name mapped to the
            // entity code, period field name mapped to period), and the state-gated public
            // CreateDataVersionDefine is called. The result has one element per input key, in the
            // same order, and holds null where an entity was neither rejected nor uploaded.
            for (int i = 0; i < entityKeys.Length; i++)
            {
                NameValueSet tempKeys = new NameValueSet();
                string entityKey = DataInputCommon.GetEntityFieldKey(rolContext, taskId, false);
                tempKeys[entityKey] = entityKeys[i];
                string periodKey = DataInputCommon.GetEntityFieldKey(rolContext, taskId, true);
                tempKeys[periodKey] = period;
                returnDataDefines.Add(CreateDataVersionDefine(taskId, dataAreaCode, tempKeys, rolContext));
            }
            return returnDataDefines;
        }

        /// <summary>
        /// 根据版本Index获取多版本数据填报对象
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="dataAreaCode">区域Code</param>
        /// <param name="masterKeys">业务主键</param>
        /// <param name="versionIndex">版本Index</param>
        /// <returns></returns>
        public DataVersionDefine GetDataVersionDefine(int taskId, string dataAreaCode, string masterKeys, int versionIndex)
        {
            // versionIndex is the ordinal stored on each version. IsExistVerdionId and QueryData
            // step forward through a version chain by asking for VersionIndex + 1 until this
            // lookup yields no version.
            return _dataMultiVerManager.GetDataVersionDefine(taskId, dataAreaCode, masterKeys, versionIndex);
        }

        /// <summary>
        /// 获取多版本数据填报对象中最新的单个数据填报对象
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="dataAreaCode">区域Code</param>
        /// <param name="masterKeys">业务主键</param>
        /// <returns></returns>
        public DataVersionDefine GetNewestDataVersionDefine(int taskId, string dataAreaCode, string masterKeys)
        {
            // GetAllDataVersionDefines throws when taskId or masterKeys is missing and otherwise
            // returns the manager's newest-first list. Element 0 is the result, and an empty list
            // gives null.
            List<DataVersionDefine> dataVersionDefineList = GetAllDataVersionDefines(taskId, dataAreaCode, masterKeys);
            if (dataVersionDefineList.Count > 0)
            {
                return dataVersionDefineList[0];
            }
            return null;
        }

        /// <summary>
        /// 根据业务主键获取最早的N个版本
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="dataAreaCode">区域Code</param>
        /// <param name="masterKeys">业务主键</param>
        /// <param name="returnCount">返回的最早版本数量</param>
        /// <returns></returns>
        public List<DataVersionDefine> GetOldestDataVersionDefines(int taskId, string dataAreaCode, string masterKeys, int returnCount)
        {
            // Versions are read from the tail of the newest-first list. For five versions [v5..v1]
            // and returnCount 2, the method adds dataSet[4] and then dataSet[3], that is v1 then
            // v2, oldest first. A returnCount larger than the count, or one of 0 or less, gives an
            // empty list.
            List<DataVersionDefine> returnList = new List<DataVersionDefine>();
            List<DataVersionDefine> dataSet = GetAllDataVersionDefines(taskId, dataAreaCode, masterKeys);
            if (dataSet.Count >= returnCount)
            {
                for (int i = 0; i < returnCount; i++)
                {
                    returnList.Add(dataSet[dataSet.Count - i - 1]);
                }
            }
            return returnList;
        }

        /// <summary>
        /// 根据条件获取所有的数据填报对象
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="dataAreaCode">区域Code</param>
        /// <param name="masterKeys">业务主键</param>
        /// <returns></returns>
        public List<DataVersionDefine> GetAllDataVersionDefines(int taskId, string dataAreaCode, string masterKeys)
        {
            // masterKeys is the serialized key set that identifies the entity and period. Without
            // it the lookup has no scope, so the method throws, while an empty area code is
            // allowed and normalised.
            if (taskId < 1)
            {
                throw new Exception("缺少参数任务Id！");
            }
            if (string.IsNullOrEmpty(dataAreaCode))
            {
                dataAreaCode = string.Empty;
            }
            if (string.IsNullOrEmpty(masterKeys))
            {
                throw new Exception("缺少参数业务主键！");
            }
            List<DataVersionDefine> dataVersionDefineList = _dataMultiVerManager.GetAllDataVersionDefinesDesc(taskId, dataAreaCode, masterKeys);
            return dataVersionDefineList;
        }

        /// <summary>
        /// 根据条件获取除去最新得数据填报对象，其他不是最新的数据填报对象
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="dataAreaCode">区域Code</param>
        /// <param name="masterKeys">业务主键</param>
        /// <returns></returns>
        public List<DataVersionDefine> GetAllDataVersionDefinesExceptNewest(int taskId, string dataAreaCode, string masterKeys)
        {
            // Element 0 is removed only when there are at least two versions. With exactly one
            // version, that version is returned unchanged. RemoveAt changes the list the manager
            // returned in place.
            List<DataVersionDefine> dataVersionDefineList = GetAllDataVersionDefines(taskId, dataAreaCode, masterKeys);
            if (dataVersionDefineList != null && dataVersionDefineList.Count > 1)
            {
                dataVersionDefineList.RemoveAt(0);
            }
            return dataVersionDefineList;
        }

        /// <summary>
        /// 查询固定表中当前版本相对于之前之前版本有过变化后的增量记录
        /// </summary>
        /// <param name="mPreDataVersionDefines">当前版本之前的数据填报版本对象集合</param>
        /// <param name="includeCurrent">是否包含当前值</param>
        /// <returns>查询得到的差异对象</returns>
        public List<FixedDataDiffDefine> GetFixedDiffFromCurrDataVersion(IContext rolContext, DataVersionDefine[] mPreDataVersionDefines, bool includeCurrent)
        {
            // Passing null for the current version leaves only the earlier versions' Ids to drive
            // the comparison.
            return GetFixedDiffFromCurrDataVersion(rolContext, null, mPreDataVersionDefines, includeCurrent);
        }

        /// <summary>
        /// 查询固定表中当前版本相对于之前之前版本有过变化后的增量记录
        /// </summary>
        /// <param name="mDataVersionDefineCurr">当前的数据填报版本对象</param>
        /// <param name="mPreDataVersionDefines">当前版本之前的数据填报版本对象集合</param>
        /// <param name="includeCurrent">是否包含当前值</param>
        /// <returns>查询得到的差异对象</returns>
        public List<FixedDataDiffDefine> GetFixedDiffFromCurrDataVersion(IContext rolContext, DataVersionDefine mDataVersionDefineCurr, DataVersionDefine[] mPreDataVersionDefines, bool includeCurrent)
        {
            //将对象集合转化为Id集合
            List<int> tempArray = new List<int>();
            // Ids keep the array order. FilterFixedDataIncrmt fills missing values from the last
            // Id to the first and, when includeCurrent is set, uses the Id at index 0 as the
            // comparison version for single-entry diffs.
            foreach (DataVersionDefine tempver in mPreDataVersionDefines)
            {
                tempArray.Add(tempver.VersionId);
            }

            return GetFixedDiffFromCurrDataVersion(rolContext, tempArray.ToArray(), includeCurrent);
        }

        /// <summary>
        /// 查询固定表中当前版本相对于之前之前版本有过变化后的增量记录
        /// </summary>
        /// <param name="mDataVersionDefineIds">当前版本之前的数据填报版本Id集合</param>
        /// <param name="includeCurrent">是否包含当前值</param>
        /// <returns>查询得到的差异对象</returns>
        public List<FixedDataDiffDefine> GetFixedDiffFromCurrDataVersion(IContext rolContext, int[] mDataVersionDefineIds, bool includeCurrent)
        {
            // Increment records for these Ids are fetched with the manager's boolean argument set
            // to true. They go, together with the same Ids, to FilterFixedDataIncrmt, which builds
            // one FixedDataDiffDefine per (FormId, DataRegionId, DataLinkId) and keeps only those
            // whose values differ.
            List<FixedDataIncrmtDefine> dataSet = _dataMultiVerManager.GetFixedTableIncrmtDefines(mDataVersionDefineIds, true);

            return FilterFixedDataIncrmt(rolContext, dataSet, mDataVersionDefineIds, includeCurrent);
        }

        /// <summary>
        /// 若差异对象中没有指定版本的数据，则从后续版本的增量记录或当前数据中补齐
        /// </summary>
        /// <param name="rolContext">rol 上下文</param>
        /// <param name="versionId">版本Id</param>
        /// <param name="fixedDataDiffDefine">差异对象</param>
        private void IsExistVerdionId(IContext rolContext, int versionId, FixedDataDiffDefine fixedDataDiffDefine)
        {
            // The data link's LinkExpression is parsed with Int32.Parse as a field Id, so a
            // non-numeric expression throws FormatException. These definition and version lookups
            // run before the early return below, even when the version is already present.
            IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            DataLinkDefine dataLinkDefine = controller.QueryDataLinkDefine(fixedDataDiffDefine.DataLinkId);
            IDataDefinitionsRuntimeController dataController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            FieldDefine fieldDefine = dataController.QueryFieldDefine(Int32.Parse(dataLinkDefine.LinkExpression));
            GetFieldData getFieldData = new GetFieldData();
            DataVersionDefine currVersion = _dataMultiVerManager.GetDataVersionDefine(versionId);
            // When the diff already holds a value for this version there is nothing to fill, and
            // returning here keeps the later Add calls from meeting an existing key.
            if (fixedDataDiffDefine.DiffData.ContainsKey(versionId))
            {
                return;
            }

            // The value for this version is taken from the OriginalData of the next version's
            // increment record (VersionIndex + 1) for the same form, region and link. This lookup
            // does not take DimensionData into account.
            DataVersionDefine nextVersion = _dataMultiVerManager.GetDataVersionDefine(currVersion.TaskId, currVersion.DataAreaCode, currVersion.MasterKeys, currVersion.VersionIndex + 1);
            if (nextVersion != null)
            {
                FixedDataIncrmtDefine nextIncrmt = _dataMultiVerManager.GetFixedTableIncrmtDefine(nextVersion.VersionId, fixedDataDiffDefine.FormId, fixedDataDiffDefine.DataRegionId, fixedDataDiffDefine.DataLinkId);
                if (nextIncrmt != null && !string.IsNullOrEmpty(nextIncrmt.OriginalData))
                {
                    string txtData = FormatData(rolContext, versionId, fixedDataDiffDefine.DataLinkId, fixedDataDiffDefine.FormId, nextIncrmt.OriginalData);
                    fixedDataDiffDefine.DiffData.Add(versionId, txtData);
                    return;
                }
                // When the next version has no usable record, QueryData keeps walking forward and
                // returns the first non-empty OriginalData or string.Empty. Even an empty result
                // is formatted and added, so the version always gets an entry on this path.
                string queryData = QueryData(rolContext, versionId, nextVersion.VersionIndex, fieldDefine, currVersion, fixedDataDiffDefine);
                queryData = FormatData(rolContext, versionId, fixedDataDiffDefine.DataLinkId, fixedDataDiffDefine.FormId, queryData);
                fixedDataDiffDefine.DiffData.Add(versionId, queryData);
                return;
            }

            // With no next version, the stored field value from the first row that GetFieldData
            // returns is used. When fieldDefine is null or no rows come back, the version is left
            // without an entry.
            if (fieldDefine != null)
            {
                IDataTable table = getFieldData.GetDataTable(rolContext, currVersion.DataAreaCode, currVersion.TaskId, currVersion.MasterKeys, fieldDefine);
                if (table != null && table.Count > 0)
                {
                    string currData = FormatData(rolContext, versionId, fixedDataDiffDefine.DataLinkId, fixedDataDiffDefine.FormId, table[0].GetAsString(fieldDefine));
                    fixedDataDiffDefine.DiffData.Add(versionId, currData);
                }
            }
        }

        /// <summary>
        /// 查询指定版本下数据连接的当前值并加入差异对象
        /// </summary>
        /// <param name="rolContext">rol 上下文</param>
        /// <param name="versionId">版本Id</param>
        /// <param name="fixedDataDiffDefine">差异对象</param>
        private void QueryCurrentData(IContext rolContext, int versionId, FixedDataDiffDefine fixedDataDiffDefine)
        {
            // The current stored value is read for the version's task, area and master keys,
            // formatted with FormatData, and added under versionId. Callers check ContainsKey
            // first because Add is used. When the field cannot be resolved or no row is found,
            // nothing is added, so the diff can still lack that version afterwards.
            IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            DataLinkDefine dataLinkDefine = controller.QueryDataLinkDefine(fixedDataDiffDefine.DataLinkId);
            IDataDefinitionsRuntimeController dataController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            FieldDefine fieldDefine = dataController.QueryFieldDefine(Int32.Parse(dataLinkDefine.LinkExpression));
            GetFieldData getFieldData = new GetFieldData();
            DataVersionDefine dataVersionDefine1 = _dataMultiVerManager.GetDataVersionDefine(versionId);
            if (fieldDefine != null)
            {
                IDataTable table = getFieldData.GetDataTable(rolContext, dataVersionDefine1.DataAreaCode, dataVersionDefine1.TaskId, dataVersionDefine1.MasterKeys, fieldDefine);
                if (table != null && table.Count > 0)
                {
                    string currData = FormatData(rolContext, versionId, fixedDataDiffDefine.DataLinkId, fixedDataDiffDefine.FormId, table[0].GetAsString(fieldDefine));
                    fixedDataDiffDefine.DiffData.Add(versionId, currData);
                }
            }
        }

        /// <summary>
        /// 依次向后续版本查找增量记录中的原始数据
        /// </summary>
        /// <returns>找到的原始数据，找不到时为空串</returns>
        private string QueryData(IContext rolContext, int versionId, int versionIndex, FieldDefine fieldDefine, DataVersionDefine currVer, FixedDataDiffDefine fixedDataDiffDefine)
        {
            // The search is recursive. Starting at versionIndex 2, it checks index 3, then 4, and
            // so on, until a record with non-empty OriginalData turns up or the index lookup gives
            // no version. rolContext, versionId and fieldDefine are only passed along, and the
            // recursion depth equals the number of later versions checked.
            DataVersionDefine nextVersion = _dataMultiVerManager.GetDataVersionDefine(currVer.TaskId, currVer.DataAreaCode, currVer.MasterKeys, versionIndex + 1);
            if (nextVersion == null)
            {
                return string.Empty;
            }
            FixedDataIncrmtDefine nextIncrmt = _dataMultiVerManager.GetFixedTableIncrmtDefine(nextVersion.VersionId, fixedDataDiffDefine.FormId, fixedDataDiffDefine.DataRegionId, fixedDataDiffDefine.DataLinkId);
            if (nextIncrmt != null && !string.IsNullOrEmpty(nextIncrmt.OriginalData))
            {
                return nextIncrmt.OriginalData;
            }
            return QueryData(rolContext, versionId, nextVersion.VersionIndex, fieldDefine, nextVersion, fixedDataDiffDefine);
        }

        /// <summary>
        /// 获取版本在集合中的位置
        /// </summary>
        /// <returns>位置，找不到时为-1</returns>
        private int GetVersionIndex(List<DataVersionDefine> dataSet, DataVersionDefine currVer)
        {
            // Matching uses ReferenceEquals, so a DataVersionDefine that holds the same data but
            // was loaded separately is not found and yields -1.
            for (int i = 0; i < dataSet.Count; i++)
            {
                if (ReferenceEquals(dataSet[i], currVer))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 判断是否存在对应的差异数据
        /// </summary>
        /// <param name="dataSet"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool IsExist(IEnumerable<FixedDataDiffDefine> dataSet, FixedDataDiffDefine data)
        {
            // A fixed diff is identified by the (DataLinkId, DataRegionId, FormId) triple, the
            // same key used when grouping fixed increment records into diff objects.
            foreach (FixedDataDiffDefine dataIncrmt in dataSet)
            {
                //在列表中找到此标识的一条数据后
                if (dataIncrmt.DataLinkId == data.DataLinkId && dataIncrmt.DataRegionId == data.DataRegionId && dataIncrmt.FormId == data.FormId)
                {
                    //返回true
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 判断是否存在对应的差异数据
        /// </summary>
        /// <param name="dataSet"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool IsExist(IEnumerable<FloatDataDiffDefine> dataSet, FloatDataDiffDefine data)
        {
            foreach (FloatDataDiffDefine dataIncrmt in dataSet)
            {
            }
            return false;
        }

        /// <summary>
        /// 查询浮动表中当前版本相对于之前版本的变化
        /// </summary>
        /// <param name="mPreDataVersionDefines">当前版本之前的数据填报版本对象集合</param>
        /// <returns>查询得到的差异对象</returns>
        public List<FloatDataDiffDefine> GetFloatDiffFromCurrDataVersion(DataVersionDefine[] mPreDataVersionDefines)
        {
            // Passing null for the current version means only the Ids of mPreDataVersionDefines
            // decide the counts.
            return GetFloatDiffFromCurrDataVersion(null, mPreDataVersionDefines);
        }

        /// <summary>
        /// 查询浮动表中当前版本相对于之前版本的变化
        /// </summary>
        /// <param name="mDataVersionDefineCurr">当前的数据填报版本对象</param>
        /// <param name="mDataVersionDefinePres">当前版本之前的数据填报版本对象集合</param>
        /// <returns>查询得到的差异对象</returns>
        public List<FloatDataDiffDefine> GetFloatDiffFromCurrDataVersion(DataVersionDefine mDataVersionDefineCurr, DataVersionDefine[] mDataVersionDefinePres)
        {
            //将对象集合转化为Id集合
            List<int> tempArray = new List<int>();
            // The Ids keep the array order, which becomes the order in which the per-version count
            // dictionaries are added to each group's DiffData.
            foreach (DataVersionDefine tempver in mDataVersionDefinePres)
            {
                tempArray.Add(tempver.VersionId);
            }

            return GetFloatDiffFromCurrDataVersion(tempArray.ToArray());
        }

        /// <summary>
        /// 查询浮动表中当前版本相对于之前版本的变化
        /// </summary>
        /// <param name="mDataVersionDefineIds">数据填报版本Id集合</param>
        /// <returns>查询得到的差异对象</returns>
        public List<FloatDataDiffDefine> GetFloatDiffFromCurrDataVersion(int[] mDataVersionDefineIds)
        {
            List<FloatDataDiffDefine> returnDiffDefines = new List<FloatDataDiffDefine>();

            // The first pass builds one FloatDataDiffDefine per distinct (FormId, DataRegionId)
            // pair, in order of first appearance in the fetched records. The records are fetched
            // with the manager's boolean argument set to false.
            List<FloatDataIncrmtDefine> dataSet = _dataMultiVerManager.GetFloatTableIncrmtDefines(mDataVersionDefineIds, false);

            foreach (FloatDataIncrmtDefine tempDistReport in dataSet)
            {
                if (!IsExist(returnDiffDefines, tempDistReport.FormId, tempDistReport.DataRegionId))
                {
                    FloatDataDiffDefine tempDiffDefine = new FloatDataDiffDefine();
                    tempDiffDefine.FormId = tempDistReport.FormId;
                    tempDiffDefine.DataRegionId = tempDistReport.DataRegionId;
                    returnDiffDefines.Add(tempDiffDefine);
                }
            }

            // Every group gets one count dictionary for every requested Id, even when that version
            // has no records for the group, in which case all three counts are 0. For example, Ids
            // [7, 9] and two groups give four count dictionaries.
            foreach (int verId in mDataVersionDefineIds)
            {
                foreach (FloatDataDiffDefine temp in returnDiffDefines)
                {
                    temp.DiffData.Add(verId, GetFormDataRegionVersionDetail(dataSet, temp.FormId, temp.DataRegionId, verId));
                }
            }

            return returnDiffDefines;
        }

        /// <summary>
        /// 获取版本的统计增量的情况
        /// </summary>
        /// <param name="dataSet">数据集</param>
        /// <param name="formId">报表ID</param>
        /// <param name="dataRegionId">区域ID</param>
        /// <param name="versionId">版本序号</param>
        /// <returns></returns>
        private Dictionary<string, int> GetFormDataRegionVersionDetail(List<FloatDataIncrmtDefine> dataSet, int formId, int dataRegionId, int versionId)
        {
            // Only records that match form, region and version all at once are counted, and an
            // OperateType other than Insert, Delete or Modify adds to no counter. Two Insert
            // records and one Delete record for form 10, region 3, version 7 give InsertedCount 2,
            // DeletedCount 1 and ModifiedCount 0.
            int InsertedCount = 0;
            int DeletedCount = 0;
            int ModifiedCount = 0;
            foreach (FloatDataIncrmtDefine data in dataSet)
            {
                if (data.FormId == formId && data.DataRegionId == dataRegionId && data.VersionId == versionId)
                {
                    if (data.OperateType == OperateType.Insert)
                    {
                        InsertedCount++;
                    }
                    if (data.OperateType == OperateType.Delete)
                    {
                        DeletedCount++;
                    }
                    if (data.OperateType == OperateType.Modify)
                    {
                        ModifiedCount++;
                    }
                }
            }
            // The three key strings are fixed and identical to the ones FilterFloatIncrementData
            // produces, so consumers can read both kinds of result the same way.
            Dictionary<string, int> returnData = new Dictionary<string, int>();
            returnData.Add("InsertedCount", InsertedCount);
            returnData.Add("DeletedCount", DeletedCount);
            returnData.Add("ModifiedCount", ModifiedCount);
            return returnData;
        }

        /// <summary>
        /// 判断是否存在对应的差异数据
        /// </summary>
        /// <param name="dataSet"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        private bool IsExist(List<FloatDataDiffDefine> dataSet, int formId, int dataRegionId)
        {
            // A float diff group is identified by FormId and DataRegionId alone, so every row
            // change in one region of one form falls into a single group.
            foreach (FloatDataDiffDefine data in dataSet)
            {
                if (data.FormId == formId && data.DataRegionId == dataRegionId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 根据固定表增量记录查询当前数据与指定数据变化记录
        /// </summary>
        /// <param name="mDataVersionDefineOriginal">原始数据填报版本</param>
        /// <param name="mDataVersionDefine">当前数据填报版本</param>
        /// <returns>变化的增量数据</returns>
        public List<FixedDataIncrmtDefine> GetFixedDiffFromDataVersions(DataVersionDefine mDataVersionDefineOriginal, DataVersionDefine mDataVersionDefine)
        {
            // All fixed increment records of both versions are loaded with the manager's boolean
            // argument set to false. Nothing is filtered against current values here.
            List<FixedDataIncrmtDefine> originalDatas = _dataMultiVerManager.GetAllFixedTableIncrmtDefinesByVersionId(mDataVersionDefineOriginal.VersionId, false);

            List<FixedDataIncrmtDefine> currentDatas = _dataMultiVerManager.GetAllFixedTableIncrmtDefinesByVersionId(mDataVersionDefine.VersionId, false);

            List<FixedDataIncrmtDefine> returnList = new List<FixedDataIncrmtDefine>();

            // Every original record is compared with every current record, so the cost is the
            // product of the two list sizes. A match needs equal FormId, DataRegionId and
            // DataLinkId (DimensionData is not compared) and different OriginalData. Cells present
            // in only one version, or with equal data, are left out.
            foreach (FixedDataIncrmtDefine originalData in originalDatas)
            {
                foreach (FixedDataIncrmtDefine currentData in currentDatas)
                {
                    if (originalData.FormId == currentData.FormId && originalData.DataRegionId == currentData.DataRegionId && originalData.DataLinkId == currentData.DataLinkId && originalData.OriginalData != currentData.OriginalData)
                    {
                        //数据发生变化
                        returnList.Add(originalData);
                        // Each change adds two entries, the original record first and then the
                        // current one, so the result is a flat list of pairs. An original that
                        // matches several current records appears once per match.
                        returnList.Add(currentData);
                    }
                }
            }

            return returnList;
        }

        /// <summary>
        /// 根据浮动表增量记录查询当前数据与指定数据变化记录
        /// </summary>
        /// <param name="mDataVersionDefineOriginal">原始数据填报版本</param>
        /// <param name="mDataVersionDefine">当前数据填报版本</param>
        /// <returns>变化的增量数据</returns>
        public List<FloatDataIncrmtDefine> GetFloatDiffFromDataVersions(DataVersionDefine mDataVersionDefineOriginal, DataVersionDefine mDataVersionDefine)
        {
            // The floating-table records of both versions are loaded unfiltered, in the same way
            // as the fixed version of this comparison.
            List<FloatDataIncrmtDefine> originalDatas = _dataMultiVerManager.GetAllFloatTableIncrmtDefinesByVersionId(mDataVersionDefineOriginal.VersionId, false);

            List<FloatDataIncrmtDefine> currentDatas = _dataMultiVerManager.GetAllFloatTableIncrmtDefinesByVersionId(mDataVersionDefine.VersionId, false);

            List<FloatDataIncrmtDefine> returnList = new List<FloatDataIncrmtDefine>();

            foreach (FloatDataIncrmtDefine originalData in originalDatas)
            {
                foreach (FloatDataIncrmtDefine currentData in currentDatas)
                {
                    // Rows are matched by FormId, DataRegionId and RowKeys. A pair is reported
                    // when either the operate type or OriginalData differs, so a row marked Insert
                    // in one version and Modify in the other is reported even when the data is
                    // equal.
                    if (originalData.FormId == currentData.FormId && originalData.DataRegionId == currentData.DataRegionId && originalData.RowKeys == currentData.RowKeys && (originalData.OperateType != currentData.OperateType || originalData.OriginalData != currentData.OriginalData))
                    {
                        //数据发生变化
                        returnList.Add(originalData);
                        returnList.Add(currentData);
                    }
                }
            }

           return returnList;
        }
        
        /// <summary>
        /// 更新数据多版本填报对象
        /// </summary>
        /// <param name="mDataVersionDefine"></param>
        /// <returns></returns>
        public bool UpdateDataVersionDefine(DataVersionDefine mDataVersionDefine)
        {
            return _dataMultiVerManager.UpdateDataVersionDefine(mDataVersionDefine);
        }

        /// <summary>
        /// 新增数据多版本填报对象
        /// </summary>
        /// <param name="mDataVersionDefine"></param>
        /// <returns></returns>
        public bool InsertDataVersionDefine(DataVersionDefine mDataVersionDefine)
        {
            // This is an upsert. When the manager already reports the version as existing, it is
            // updated instead, so calling the method twice with the same version does not
            // duplicate it.
            if (_dataMultiVerManager.IsExistDataVersionDefine(mDataVersionDefine))
            {
                return _dataMultiVerManager.UpdateDataVersionDefine(mDataVersionDefine);
            }

            return _dataMultiVerManager.InsertDataVersionDefine(mDataVersionDefine);
        }

        /// <summary>
        /// 删除数据多版本填报对象
        /// </summary>
        /// <param name="mDataVersionDefine"></param>
        /// <returns></returns>
        public bool DeleteDataVersionDefine(DataVersionDefine mDataVersionDefine)
        {
            // Child records are removed first, fixed increments and then floating ones, and only
            // then the version row. The result is the manager's result for that last delete.
            _dataMultiVerManager.DeleteFixedTableIncrmtDefines(mDataVersionDefine.VersionId);
            _dataMultiVerManager.DeleteFloatTableIncrmtDefines(mDataVersionDefine.VersionId);
            return _dataMultiVerManager.DeleteDataVersionDefine(mDataVersionDefine);
        }

        /// <summary>
        /// 批量删除数据多版本填报对象
        /// </summary>
        /// <param name="mDataVersionDefines"></param>
        /// <returns></returns>
        public bool DeleteDataVersionDefines(List<DataVersionDefine> mDataVersionDefines)
        {
            // All Ids are collected so each increment table is cleared in one batch call before
            // the versions themselves are deleted. An empty list passes empty Id arrays along.
            List<int> tempVerIds = new List<int>();
            foreach (DataVersionDefine verDefine in mDataVersionDefines)
            {
                tempVerIds.Add(verDefine.VersionId);
            }
            _dataMultiVerManager.DeleteFixedTableIncrmtDefines(tempVerIds.ToArray());
            _dataMultiVerManager.DeleteFloatTableIncrmtDefines(tempVerIds.ToArray());
            return _dataMultiVerManager.DeleteDataVersionDefines(mDataVersionDefines);
        }

        /// <summary>
        /// 删除业务主键对应的所有数据多版本填报对象
        /// </summary>
        /// <param name="taskId">任务id</param>
        /// <param name="dataAreaCode">数据区域</param>
        /// <param name="masterKeys">单位参数</param>
        /// <returns>是否删除成功</returns>
        public bool DeleteAllDataVersionDefinesByMasterKeys(int taskId, string dataAreaCode, string masterKeys)
        {
            // The same argument rules apply as for reading versions: taskId must be at least 1 and
            // masterKeys is required, while the area code may be empty.
            if (taskId < 1)
            {
                throw new Exception("缺少参数任务Id！");
            }
            if (string.IsNullOrEmpty(dataAreaCode))
            {
                dataAreaCode = string.Empty;
            }
            if (string.IsNullOrEmpty(masterKeys))
            {
                throw new Exception("缺少参数业务主键！");
            }
            // Every version of this task, area and master-key set is removed together with its
            // fixed and floating increment records through DeleteDataVersionDefines.
            List<DataVersionDefine> dataVersionDefineList = _dataMultiVerManager.GetAllDataVersionDefinesDesc(taskId, dataAreaCode, masterKeys);
            return DeleteDataVersionDefines(dataVersionDefineList);

        }

        /// <summary>
        /// 删除业务主键对应的所有数据多版本填报对象
        /// </summary>
        /// <param name="taskId">任务id</param>
        /// <param name="masterKeys">单位参数</param>
        /// <returns>是否删除成功</returns>
        public bool DeleteAllDataVersionDefinesByMasterKeys(int taskId, string masterKeys)
        {
            // This overload takes no data area and uses the manager's lookup that accepts only the
            // task and the master keys.
            if (taskId < 1)
            {
                throw new Exception("缺少参数任务Id！");
            }
            if (string.IsNullOrEmpty(masterKeys))
            {
                throw new Exception("缺少参数业务主键！");
            }
            List<DataVersionDefine> dataVersionDefineList = _dataMultiVerManager.GetDataVersionDefinesDesc(taskId, masterKeys);
            return DeleteDataVersionDefines(dataVersionDefineList);

        }

        /// <summary>
        /// 批量插入数据多版本填报对象
        /// </summary>
        /// <param name="mDataVersionDefines"></param>
        /// <returns></returns>
        public bool InsertDataVersionDefines(List<DataVersionDefine> mDataVersionDefines)
        {
            return _dataMultiVerManager.InsertDataVersionDefines(mDataVersionDefines);
        }

        /// <summary>
        /// 根据数据版本对象判断此版本的对象是否为正在修改的最新版本（草稿状态）
        /// </summary>
        /// <param name="mDataVersionDefine">多版本填报对象</param>
        /// <returns></returns>
        public bool IsNewestDataRecord(DataVersionDefine mDataVersionDefine)
        {
            // Compares the given object with == against element 0 of the newest-first list for its
            // own task, area and master keys. An empty or null list gives false.
            List<DataVersionDefine> dataVersionDefineList = _dataMultiVerManager.GetAllDataVersionDefinesDesc(mDataVersionDefine.TaskId, mDataVersionDefine.DataAreaCode, mDataVersionDefine.MasterKeys);
            return dataVersionDefineList != null && dataVersionDefineList.Count > 0 && mDataVersionDefine == dataVersionDefineList[0];
        }

        /// <summary>
        /// 根据数据版本Id判断此版本的对象是否为正在修改的最新版本（草稿状态）
        /// </summary>
        /// <param name="mVersionId">多版本填报对象Id</param>
        /// <returns></returns>
        public bool IsNewestDataRecord(int mVersionId)
        {
            // The version is loaded by Id first to get its task, area and master keys. If that
            // lookup yields null, reading its properties throws NullReferenceException.
            DataVersionDefine dataVersionDefine = _dataMultiVerManager.GetDataVersionDefine(mVersionId);
            List<DataVersionDefine> dataVersionDefineList = _dataMultiVerManager.GetAllDataVersionDefinesDesc(dataVersionDefine.TaskId, dataVersionDefine.DataAreaCode, dataVersionDefine.MasterKeys);
            return dataVersionDefineList != null && dataVersionDefineList.Count > 0 && dataVersionDefine == dataVersionDefineList[0];
        }
        #endregion

        #region 固定表增量定义接口

        /// <summary>
        /// 创建一个固定表增量定义对象
        /// </summary>
        /// <param name="versionId">版本Id</param>
        /// <param name="formId">表单Id</param>
        /// <param name="dataRegionId">数据区域Id</param>
        /// <param name="dataLinkId">数据链接Id</param>
        /// <param name="originalData">原始数据值</param>
        /// <returns></returns>
        public FixedDataIncrmtDefine CreateFixedTableIncrmtDefine(int versionId, int formId, int dataRegionId, int dataLinkId, string originalData)
        {
            // versionId, formId and dataLinkId must each be at least 1, while dataRegionId is not
            // checked, so 0 is accepted. The method only validates and then delegates to the
            // manager.
            if (versionId < 1)
            {
                throw new Exception("缺少参数版本Id！");
            }
            if (formId < 1)
            {
                throw new Exception("缺少参数表单Id！");
            }
            if (dataLinkId < 1)
            {
                throw new Exception("缺少参数数据链接Id！");
            }
            return _dataMultiVerManager.CreateFixedTableIncrmtDefine(versionId, formId, dataRegionId, dataLinkId, originalData);
        }

        /// <summary>
        /// 根据版本Id，表单Id，数据区域Id，链接Id获取固定表增量定义对象
        /// </summary>
        /// <param name="versionId">版本Id</param>
        /// <param name="formId">表单Id</param>
        /// <param name="dataRegionId">数据区域Id</param>
        /// <param name="dataLinkId">链接Id</param>
        /// <returns></returns>
        public FixedDataIncrmtDefine GetFixedTableIncrmtDefine(int versionId, int formId, int dataRegionId, int dataLinkId)
        {
            return _dataMultiVerManager.GetFixedTableIncrmtDefine(versionId, formId, dataRegionId, dataLinkId);
        }

        /// <summary>
        /// 根据版本Id，表单Id，数据区域Id，链接Id，维度信息获取固定表增量定义对象
        /// </summary>
        /// <param name="versionId">版本Id</param>
        /// <param name="formId">表单Id</param>
        /// <param name="dataRegionId">数据区域Id</param>
        /// <param name="dataLinkId">链接Id</param>
        /// <param name="dimensionData">维度信息</param>
        /// <returns></returns>
        public FixedDataIncrmtDefine GetFixedTableIncrmtDefine(int versionId, int formId, int dataRegionId, int dataLinkId, string dimensionData)
        {
            // The lookup with DimensionData is the one InsertFixedTableIncrmtDefine uses to find
            // the matching record for the same cell on other versions.
            return _dataMultiVerManager.GetFixedTableIncrmtDefine(versionId, formId, dataRegionId, dataLinkId, dimensionData);
        }

        /// <summary>
        /// 根据版本Id，表单Id，数据区域Id获取固定表数据区域的增量对象并排除与上一版本相同的数据
        /// </summary>
        /// <param name="versionId">版本Id</param>
        /// <param name="formId">表单Id</param>
        /// <param name="dataRegionId">数据区域Id</param>
        /// <returns></returns>
        public Dictionary<int, FixedDataIncrmtDefine> GetFixedTableIncrmtDefines(IContext rolContext, int versionId, int formId, int dataRegionId)
        {
            // The records are fetched with the manager's boolean argument set to true and then
            // passed through the single-version FilterFixedDataIncrmt. That filter drops every
            // record whose formatted OriginalData equals the current stored value for versionId.
            List<FixedDataIncrmtDefine> dataSetOriginal = _dataMultiVerManager.GetFixedTableIncrmtDefines(versionId, formId, dataRegionId, true);
            //判断新增数据是否与上一版本的数据相同，增量过滤
            List<FixedDataIncrmtDefine> dataSet = FilterFixedDataIncrmt(rolContext, dataSetOriginal, versionId, false);
            Dictionary<int, FixedDataIncrmtDefine> returnDatas = new Dictionary<int, FixedDataIncrmtDefine>();
            foreach (FixedDataIncrmtDefine data in dataSet)
            {
                // The result is keyed by DataLinkId. The filter keeps only the first record per
                // (form, region, link), and form and region are fixed here, so every key is
                // unique.
                returnDatas.Add(data.DataLinkId, data);
            }

            return returnDatas;
        }

        /// <summary>
        /// 根据版本Id，表单Id获取固定表所有数据区域的增量对象并排除与上一版本相同的数据
        /// </summary>
        /// <param name="versionId">版本Id</param>
        /// <param name="formId">表单Id</param>
        /// <returns></returns>
        public Dictionary<int, FixedDataIncrmtDefine> GetFixedTableIncrmtDefines(IContext rolContext, int versionId, int formId)
        {
            // This form-wide overload fetches with the boolean argument set to false and also keys
            // by DataLinkId across every region. The same DataLinkId must not survive filtering in
            // two regions, or Dictionary.Add throws ArgumentException.
            List<FixedDataIncrmtDefine> dataSetOriginal = _dataMultiVerManager.GetFixedTableIncrmtDefines(versionId, formId, false);
            List<FixedDataIncrmtDefine> dataSet = FilterFixedDataIncrmt(rolContext, dataSetOriginal, versionId, false);
            Dictionary<int, FixedDataIncrmtDefine> returnDatas = new Dictionary<int, FixedDataIncrmtDefine>();
            foreach (FixedDataIncrmtDefine data in dataSet)
            {
                returnDatas.Add(data.DataLinkId, data);
            }
            return returnDatas;
        }

        /// <summary>
        /// 根据版本Id获取当前版本下的所有固定表变化记录,把已回退版本的全部记录全部展示
        /// </summary>
        /// <param name="rolContext"></param>
        /// <param name="versionId"></param>
        /// <returns></returns>
        public List<FixedDataIncrmtDefine> GetAllFixedTableIncrmtDefinesByVersionId(IContext rolContext, int versionId)
        {
            // Returns every fixed record of the version, except those whose formatted original
            // value equals the version's current stored value.
            List<FixedDataIncrmtDefine> dataSet1 = _dataMultiVerManager.GetAllFixedTableIncrmtDefinesByVersionId(versionId, false);
            return FilterFixedDataIncrmt(rolContext, dataSet1, versionId, false);
        }

        /// <summary>
        /// 插入一个固定表增量定义对象
        /// </summary>
        /// <param name="mNewFixedTableIncrmtDefine">固定表增量定义对象</param>
        /// <returns></returns>
        public bool InsertFixedTableIncrmtDefine(IContext rolContext, FixedDataIncrmtDefine mNewFixedTableIncrmtDefine)
        {
            CaltaFen.Nep.DA.IDao accessor = rolContext.Dao;
            try
            {
                bool returnBool = false;
                // The target version must exist. When it does not, the method returns false and
                // writes nothing, not even to other versions.
                DataVersionDefine dataVersionDefine = _dataMultiVerManager.GetDataVersionDefine(mNewFixedTableIncrmtDefine.VersionId);
                if (dataVersionDefine == null)
                {
                    return false;
                }
                // GetAllDataVersionDefinesExcept gives every other version of the same task, area
                // and master keys. For each one, data1 copies the new record onto that version,
                // with DataFromVerId pointing back to the version that produced the change.
                List<DataVersionDefine> dataVersionDefines = _dataMultiVerManager.GetAllDataVersionDefinesExcept(dataVersionDefine.TaskId, dataVersionDefine.DataAreaCode, dataVersionDefine.MasterKeys, mNewFixedTableIncrmtDefine.VersionId);
                foreach (DataVersionDefine tempVer in dataVersionDefines)
                {
                    FixedDataIncrmtDefine tempObj = _dataMultiVerManager.GetFixedTableIncrmtDefine(tempVer.VersionId, mNewFixedTableIncrmtDefine.FormId, mNewFixedTableIncrmtDefine.DataRegionId, mNewFixedTableIncrmtDefine.DataLinkId, mNewFixedTableIncrmtDefine.DimensionData);
                    FixedDataIncrmtDefine data1 = new FixedDataIncrmtDefine { VersionId = tempVer.VersionId, FormId = mNewFixedTableIncrmtDefine.FormId, DataRegionId = mNewFixedTableIncrmtDefine.DataRegionId, DataLinkId = mNewFixedTableIncrmtDefine.DataLinkId, DimensionData = mNewFixedTableIncrmtDefine.DimensionData, OriginalData = mNewFixedTableIncrmtDefine.OriginalData, DataFromVerId = mNewFixedTableIncrmtDefine.VersionId };

                    // When the other version has no record for this cell, the copy is inserted. An
                    // existing record is never overwritten. Instead, it is checked against that
                    // version's current value and may be removed.
                    if (!_dataMultiVerManager.IsExistFixedTableIncrmtDefines(data1))
                    {
                        _dataMultiVerManager.InsertFixedTableIncrmtDefine(data1);
                    }
                    else
                    {
                        // The existing record is deleted when its OriginalData equals the other
                        // version's current value, or when both are null. For example, a stored
                        // "100" against a current "100" is deleted, while "90" against "100" is
                        // kept.
                        string currDatas = GetDataLinkCurrData(rolContext, mNewFixedTableIncrmtDefine.DataLinkId, tempVer.VersionId);
                        if (currDatas != null && tempObj.OriginalData != null && tempObj.OriginalData == currDatas)
                        {
                            _dataMultiVerManager.DeleteFixedTableIncrmtDefine(tempObj);
                        }

                        if (currDatas == null && tempObj.OriginalData == null)
                        {
                            _dataMultiVerManager.DeleteFixedTableIncrmtDefine(tempObj);
                        }
                    }
                }

                //如果已经存在变化则返回成功
                if (_dataMultiVerManager.IsExistFixedTableIncrmtDefines(mNewFixedTableIncrmtDefine))
                {
                    returnBool = true;
                }
                else
                {
                    // On its own version, an existing record stays untouched and counts as
                    // success, so the first OriginalData stored for a cell and version survives
                    // later edits. Otherwise the new record is inserted and the manager's result
                    // is returned.
                    returnBool = _dataMultiVerManager.InsertFixedTableIncrmtDefine(mNewFixedTableIncrmtDefine);
                }
                return returnBool;
            }
            catch (Exception ex)
            {
                // Errors are first marked on the context with MarkException and then rethrown as a
                // plain Exception that carries only the original message.
                rolContext.MarkException(ex);
                throw new Exception("保存固定表增量记录时出错，\r\n出错信息为：" + ex.Message);
            }
        }

        /// <summary>
        /// 批量插入固定表增量定义对象
        /// </summary>
        /// <param name="mFixedTableIncrmtDefines">固定表增量定义对象集合</param>
        /// <returns></returns>
        public bool InsertFixedTableIncrmtDefines(IContext rolContext, List<FixedDataIncrmtDefine> mFixedTableIncrmtDefines)
        {
            bool isSuccess = false;
            CaltaFen.Nep.DA.IDao accessor = rolContext.Dao;
            try
            {
                // Records are processed one by one, and the boolean result of each call is not
                // kept. The method returns true whenever the loop ends without an exception, which
                // includes an empty list. A failure part-way leaves the earlier records already
                // processed.
                foreach (FixedDataIncrmtDefine mFixedTableIncrmtDefine in mFixedTableIncrmtDefines)
                {
                    InsertFixedTableIncrmtDefine(rolContext, mFixedTableIncrmtDefine);
                }
                isSuccess = true;
            }
            catch (Exception ex)
            {
                rolContext.MarkException(ex);
                throw new Exception("进行批量插入增量记录时产生错误，错误原因为：\r\n" + ex.Message);
            }
            return isSuccess;
        }

        public List<FixedDataIncrmtDefine> QueryFixedDataIncrmtDefines(int dataVersionId, int dataLinkId)
        {
            // Returns the manager's records for one version and data link as they are stored,
            // without formatting or comparison against current values.
            return _dataMultiVerManager.QueryFixedDataIncrmtDefines(dataVersionId, dataLinkId);
        }
        #endregion

        #region 浮动表增量定义接口

        /// <summary>
        /// 创建一个浮动表增量定义对象
        /// </summary>
        /// <param name="versionId">版本Id</param>
        /// <param name="formId">表单Id</param>
        /// <param name="dataRegionId">数据区域Id</param>
        /// <param name="rowKeys">浮动行主键</param>
        /// <param name="operateType">操作类型</param>
        /// <param name="dataFromVerId">数据来源ID</param>
        /// <param name="originalData">原先数据</param>
        /// <returns></returns>
        public FloatDataIncrmtDefine CreateFloatTableIncrmtDefine(int versionId, int formId, int dataRegionId, string rowKeys, OperateType operateType, int dataFromVerId, string originalData)
        {
            // A floating record needs versionId, formId and dataRegionId of at least 1 and a
            // non-empty rowKeys string. Any of these missing throws before the manager is called.
            if (versionId < 1)
            {
                throw new Exception("缺少参数版本Id！");
            }
            if (formId < 1)
            {
                throw new Exception("缺少参数表单Id！");
            }
            if (dataRegionId < 1)
            {
                throw new Exception("缺少参数数据区域Id！");
            }
            if (string.IsNullOrEmpty(rowKeys))
            {
                throw new Exception("缺少参数浮动行主键！");
            }
            return _dataMultiVerManager.CreateFloatTableIncrmtDefine(versionId, formId, dataRegionId, rowKeys, operateType, dataFromVerId, originalData);
        }

        /// <summary>
        /// 根据版本Id，表单Id，数据区域Id，浮动行主键获取浮动表增量定义对象
        /// </summary>
        /// <param name="versionId">版本Id</param>
        /// <param name="formId">表单Id</param>
        /// <param name="dataRegionId">数据区域Id</param>
        /// <param name="rowKeys">浮动行主键</param>
        /// <returns></returns>
        public FloatDataIncrmtDefine GetFloatTableIncrmtDefine(int versionId, int formId, int dataRegionId, string rowKeys)
        {
            return _dataMultiVerManager.GetFloatTableIncrmtDefine(versionId, formId, dataRegionId, rowKeys);
        }

        /// <summary>
        /// 根据版本Id，表单Id，数据区域Id获取浮动表增量定义对象
        /// </summary>
        /// <param name="versionId">版本Id</param>
        /// <param name="formId">表单Id</param>
        /// <param name="dataRegionId">数据区域Id</param>
        /// <returns></returns>
        public Dictionary<string, FloatDataIncrmtDefine> GetFloatTableIncrmtDefines(int versionId, int formId, int dataRegionId)
        {
            // The result is keyed by RowKeys, so two records with the same row key in this region
            // would make Dictionary.Add throw ArgumentException. Records are fetched with the
            // manager's boolean argument set to false.
            List<FloatDataIncrmtDefine> dataSet = _dataMultiVerManager.GetFloatTableIncrmtDefines(versionId, formId, dataRegionId, false);
            Dictionary<string, FloatDataIncrmtDefine> returnDatas = new Dictionary<string, FloatDataIncrmtDefine>();
            foreach (FloatDataIncrmtDefine data in dataSet)
            {
                returnDatas.Add(data.RowKeys, data);
            }

            return returnDatas;
        }

        /// <summary>
        /// 根据版本Id，表单Id获取浮动表增量定义对象
        /// </summary>
        /// <param name="versionId">版本Id</param>
        /// <param name="formId">表单Id</param>
        /// <returns></returns>
        public Dictionary<string, FloatDataIncrmtDefine> GetFloatTableIncrmtDefines(int versionId, int formId)
        {
            // At form level the records of all regions share one dictionary, so RowKeys must also
            // be unique across regions for Add to succeed.
            List<FloatDataIncrmtDefine> dataSet = _dataMultiVerManager.GetFloatTableIncrmtDefines(versionId, formId, false);
            Dictionary<string, FloatDataIncrmtDefine> returnDatas = new Dictionary<string, FloatDataIncrmtDefine>();
            foreach (FloatDataIncrmtDefine data in dataSet)
            {
                returnDatas.Add(data.RowKeys, data);
            }

            return returnDatas;
        }

        /// <summary>
        /// 根据版本Id获取当前版本下的所有浮动表变化记录
        /// </summary>
        /// <param name="versionId"></param>
        /// <returns></returns>
        public List<FloatDataIncrmtDefine> GetAllFloatTableIncrmtDefinesByVersionId(int versionId)
        {
            // Unlike the fixed-table counterpart, floating records are returned unfiltered,
            // without comparison against current data.
            return _dataMultiVerManager.GetAllFloatTableIncrmtDefinesByVersionId(versionId, false);
        }

        /// <summary>
        /// 插入一个浮动表增量定义对象
        /// </summary>
        /// <param name="mNewFloatTableIncrmtDefine">浮动表增量定义对象</param>
        /// <returns></returns>
        public bool InsertFloatTableIncrmtDefine(IContext rolContext, FloatDataIncrmtDefine mNewFloatTableIncrmtDefine)
        {
            // An Unknown operate type is rejected before the try block, so this exception reaches
            // the caller directly, without MarkException and without the wrapping message.
            if (mNewFloatTableIncrmtDefine.OperateType == OperateType.Unknown)
            {
                throw new Exception("当前新增数据的操作类型不明确，请确认！");
            }

            CaltaFen.Nep.DA.IDao accessor = rolContext.Dao;
            try
            {
                bool returnBool = false;
                // When the version is not found, propagation to other versions is skipped, but the
                // record is still merged or stored on its own version below.
                DataVersionDefine dataVersionDefine = _dataMultiVerManager.GetDataVersionDefine(mNewFloatTableIncrmtDefine.VersionId);
                if (dataVersionDefine != null)
                {
                    List<DataVersionDefine> dataVersionDefineList = _dataMultiVerManager.GetAllDataVersionDefinesExcept(dataVersionDefine.TaskId, dataVersionDefine.DataAreaCode, dataVersionDefine.MasterKeys, mNewFloatTableIncrmtDefine.VersionId);
                    foreach (DataVersionDefine tempVer in dataVersionDefineList)
                    {
                        FloatDataIncrmtDefine tempObj = _dataMultiVerManager.GetFloatTableIncrmtDefine(tempVer.VersionId, mNewFloatTableIncrmtDefine.FormId, mNewFloatTableIncrmtDefine.DataRegionId, mNewFloatTableIncrmtDefine.RowKeys);
                        // The copy keeps the new record's row key, operate type and OriginalData,
                        // and DataFromVerId records the version the change came from.
                        FloatDataIncrmtDefine data1 = new FloatDataIncrmtDefine { VersionId = tempVer.VersionId, FormId = mNewFloatTableIncrmtDefine.FormId, DataRegionId = mNewFloatTableIncrmtDefine.DataRegionId, RowKeys = mNewFloatTableIncrmtDefine.RowKeys, DataFromVerId = mNewFloatTableIncrmtDefine.VersionId, OperateType = mNewFloatTableIncrmtDefine.OperateType, OriginalData = mNewFloatTableIncrmtDefine.OriginalData };

                        // Another version with no record for this row simply receives the copy.
                        if (tempObj == null)
                        {
                            _dataMultiVerManager.InsertFloatTableIncrmtDefine(data1);
                        }
                        else
                        {
                            // A new Modify changes the other version only when it already holds an
                            // Insert or a Delete and the new OriginalData is not null. That record
                            // keeps its type and takes the new OriginalData, while an existing
                            // Modify is left as it is.
                            if (mNewFloatTableIncrmtDefine.OperateType == OperateType.Modify)
                            {
                                if ((tempObj.OperateType == OperateType.Insert || tempObj.OperateType == OperateType.Delete) && mNewFloatTableIncrmtDefine.OriginalData != null)
                                {
                                    tempObj.OriginalData = mNewFloatTableIncrmtDefine.OriginalData;
                                    _dataMultiVerManager.UpdateFloatTableIncrmtDefine(tempObj);
                                }
                            }
                            else if (mNewFloatTableIncrmtDefine.OperateType == OperateType.Delete)
                            {
                                // A new Delete removes an existing Modify or Insert record on the
                                // other version, and an existing Delete is left as it is.
                                if (tempObj.OperateType == OperateType.Modify)
                                {
                                    _dataMultiVerManager.DeleteFloatTableIncrmtDefine(tempObj);
                                }
                                else if (tempObj.OperateType == OperateType.Insert)
                                {
                                    _dataMultiVerManager.DeleteFloatTableIncrmtDefine(tempObj);
                                }
                            }
                            else if (mNewFloatTableIncrmtDefine.OperateType == OperateType.Insert)
                            {
                                // A new Insert removes an existing Delete and turns an existing
                                // Modify into an Insert while keeping its OriginalData. An
                                // existing Insert is left as it is.
                                if (tempObj.OperateType == OperateType.Delete)
                                {
                                    _dataMultiVerManager.DeleteFloatTableIncrmtDefine(tempObj);
                                }
                                else if (tempObj.OperateType == OperateType.Modify)
                                {
                                    tempObj.OperateType = mNewFloatTableIncrmtDefine.OperateType;
                                    _dataMultiVerManager.UpdateFloatTableIncrmtDefine(tempObj);
                                }
                            }
                            else
                            {
                                // Any other operate type is thrown inside the try block, so it is
                                // marked on the context and wrapped like other failures.
                                throw new Exception("当前新增数据的操作类型不明确，请确认！");
                            }
                        }
                    }
                }
                if (_dataMultiVerManager.IsExistFloatTableIncrmtDefines(mNewFloatTableIncrmtDefine))
                {
                    FloatDataIncrmtDefine originalData = _dataMultiVerManager.GetFloatTableIncrmtDefine(mNewFloatTableIncrmtDefine.VersionId, mNewFloatTableIncrmtDefine.FormId, mNewFloatTableIncrmtDefine.DataRegionId, mNewFloatTableIncrmtDefine.RowKeys);
                    // On its own version, a Delete followed by an Insert, or an Insert followed by
                    // a Delete, cancels out. The stored record for that row is removed and the
                    // manager's delete result is returned. A row inserted and then deleted within
                    // one version therefore leaves no record.
                    if ((originalData.OperateType == OperateType.Delete && mNewFloatTableIncrmtDefine.OperateType == OperateType.Insert) || (originalData.OperateType == OperateType.Insert && mNewFloatTableIncrmtDefine.OperateType == OperateType.Delete))
                    {
                        returnBool = _dataMultiVerManager.DeleteFloatTableIncrmtDefines(mNewFloatTableIncrmtDefine.VersionId, mNewFloatTableIncrmtDefine.FormId, mNewFloatTableIncrmtDefine.DataRegionId, mNewFloatTableIncrmtDefine.RowKeys);
                    }
                    else if (originalData.OperateType == OperateType.Insert && mNewFloatTableIncrmtDefine.OperateType == OperateType.Modify)
                    {
                        // An Insert followed by a Modify stays an Insert, and its OriginalData is
                        // replaced by the serialized current values of the row that
                        // GetCurrentString reads.
                        mNewFloatTableIncrmtDefine.OperateType = OperateType.Insert;
                        mNewFloatTableIncrmtDefine.OriginalData = GetCurrentString(rolContext, dataVersionDefine, mNewFloatTableIncrmtDefine);
                        returnBool = _dataMultiVerManager.UpdateFloatTableIncrmtDefine(mNewFloatTableIncrmtDefine);
                    }
                    else if (originalData.OperateType == OperateType.Modify && mNewFloatTableIncrmtDefine.OperateType == OperateType.Delete)
                    {
                        // A Modify followed by a Delete overwrites the stored record with the new
                        // one, which turns it into a Delete.
                        returnBool = _dataMultiVerManager.UpdateFloatTableIncrmtDefine(mNewFloatTableIncrmtDefine);
                    }
                    else
                    {
                        // Every other combination, such as Modify then Modify or Insert then
                        // Insert, keeps the first stored record and reports success.
                        returnBool = true;
                    }
                }
                else
                {
                    // The first change recorded for this row on this version is inserted as given.
                    returnBool = _dataMultiVerManager.InsertFloatTableIncrmtDefine(mNewFloatTableIncrmtDefine);
                }
                return returnBool;
            }
            catch (Exception ex)
            {
                rolContext.MarkException(ex);
                throw new Exception("保存浮动表增量记录时出错，\r\n出错信息为：" + ex.Message);
            }

        }

        /// <summary>
        /// 获取浮动行当前数据的序列化串，出错时返回增量对象的原始数据
        /// </summary>
        /// <param name="rolContext">rol 上下文</param>
        /// <param name="mcurrDataVersionDefine">当前数据填报版本</param>
        /// <param name="mFloatDataIncrmtDefine">浮动表增量定义对象</param>
        /// <returns></returns>
        private string GetCurrentString(IContext rolContext, DataVersionDefine mcurrDataVersionDefine, FloatDataIncrmtDefine mFloatDataIncrmtDefine)
        {
            string returnData;
            try
            {
                // The query condition is built from the version's task, data area, form and the
                // entity keys parsed from MasterKeys, so the row is read from the current data of
                // that entity and period.
                DataInputCondition condition = new DataInputCondition();
                condition.Context = rolContext;
                // The period field key is resolved to its value read from MasterKeys.
                string period = DataInputCommon.GetEntityFieldKey(rolContext, mcurrDataVersionDefine.TaskId, true);
                NameValueSet entityKeys = new NameValueSet();
                entityKeys.ParseString(mcurrDataVersionDefine.MasterKeys);
                if (!string.IsNullOrEmpty(period))
                {
                    period = entityKeys[period].ToString();
                }
                condition.Period = period;
                condition.EntityKeys = entityKeys;
                condition.FormId = mFloatDataIncrmtDefine.FormId;
                condition.DataAreaCode = mcurrDataVersionDefine.DataAreaCode;
                condition.TaskId = mcurrDataVersionDefine.TaskId;
                IDesignTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController();
                // The region definition comes from the design-time controller. The same condition
                // and region give both the readonly table and an updater, and the updater's
                // RowDimensions are needed to parse the serialized RowKeys before FindRow.
                DataRegionDefine dataRegionDefine = viewController.QueryDataRegionDefine(mFloatDataIncrmtDefine.DataRegionId);
                IReadonlyTable table = DataInputCommon.GetData(condition, dataRegionDefine);
                IDataUpdator updator = DataInputCommon.GetDataUpdator(condition, dataRegionDefine);
                DimValueSet rowKeys = new DimValueSet(updator.RowDimensions);
                rowKeys.ParseString(mFloatDataIncrmtDefine.RowKeys);
                IDataRow row = table.FindRow(rowKeys);
                Dictionary<string, object> floadData = new Dictionary<string, object>();
                if (row != null)
                {
                    // Every field of the updater that has a data link and a non-null string value
                    // goes into the dictionary, keyed by the link ID as text. When the row is not
                    // found, an empty dictionary is serialized.
                    for (int i = 0; i < updator.FieldsInfo.FieldCount; i++)
                    {
                        DataLinkDefine dataLink = updator.FieldsInfo.GetDataLink(i);
                        if (dataLink != null && row.GetAsString(dataLink) != null)
                        {
                            floadData.Add(dataLink.ID.ToString(), row.GetAsString(dataLink));
                        }
                    }
                }
                FloadDataDesc dataDesc = new FloadDataDesc { FloadData = floadData };
                returnData = DataSerializer.Serialize(dataDesc);
            }
            catch
            {
                // Any failure while reading or serializing falls back to the OriginalData already
                // on the increment record, so the merge in InsertFloatTableIncrmtDefine always has
                // a value to store.
                returnData = mFloatDataIncrmtDefine.OriginalData;
            }
            return returnData;
        }

        /// <summary>
        /// 批量插入浮动表增量定义对象
        /// </summary>
        /// <param name="mFloatTableIncrmtDefines">浮动表增量定义对象集合</param>
        /// <returns></returns>
        public bool InsertFloatTableIncrmtDefines(IContext rolContext, List<FloatDataIncrmtDefine> mFloatTableIncrmtDefines)
        {
            bool isSuccess = false;
            CaltaFen.Nep.DA.IDao accessor = rolContext.Dao;
            try
            {
                // isSuccess is only set inside the loop, so an empty list returns false, while a
                // non-empty list that finishes without an exception returns true whatever each
                // call returned. A failure marks the context and rethrows with the wrapping
                // message.
                foreach (FloatDataIncrmtDefine mFloatTableIncrmtDefine in mFloatTableIncrmtDefines)
                {
                    InsertFloatTableIncrmtDefine(rolContext, mFloatTableIncrmtDefine);
                    isSuccess = true;
                }
            }
            catch (Exception ex)
            {
                rolContext.MarkException(ex);
                isSuccess = false;
                throw new Exception("进行批量插入增量记录时产生错误，错误原因为：\r\n" + ex.Message);
            }
            return isSuccess;
        } 
        #endregion

        #region 根据表单Id查询增量数据
        /// <summary>
        /// 查询固定表中当前版本相对于之前之前版本有过变化后的增量记录
        /// </summary>
        /// <param name="mDataVersionDefinePres">当前版本之前的数据填报版本对象集合</param>
        /// <param name="formId">表单Id</param>
        /// <param name="includeCurrent">是否包含当前值</param>
        /// <returns>查询得到的差异对象</returns>
        public List<FixedDataDiffDefine> GetFixedDiffFromCurrDataVersion(IContext rolContext, DataVersionDefine[] mDataVersionDefinePres, int formId, bool includeCurrent)
        {
            // This wrapper passes null for the current version, so only the earlier versions' Ids
            // and the form filter reach the comparison.
            return GetFixedDiffFromCurrDataVersion(rolContext, null,
            mDataVersionDefinePres, formId, includeCurrent);
        }

        /// <summary>
        /// 查询固定表中当前版本相对于之前之前版本有过变化后的增量记录
        /// </summary>
        /// <param name="mDataVersionDefineCurr">当前的数据填报版本对象</param>
        /// <param name="mDataVersionDefinePres">当前版本之前的数据填报版本对象集合</param>
        /// <param name="formId">表单Id</param>
        /// <param name="includeCurrent">是否包含当前值</param>
        /// <returns>查询得到的差异对象</returns>
        public List<FixedDataDiffDefine> GetFixedDiffFromCurrDataVersion(IContext rolContext, DataVersionDefine mDataVersionDefineCurr, DataVersionDefine[] mDataVersionDefinePres, int formId, bool includeCurrent)
        {
            List<int> tempArray = new List<int>();
            // Ids keep the array order, which FilterFixedDataIncrmt relies on: index 0 is the
            // comparison version, and missing values are filled from the last Id to the first.
            foreach (DataVersionDefine tempver in mDataVersionDefinePres)
            {
                tempArray.Add(tempver.VersionId);
            }

            return GetFixedDiffFromCurrDataVersion(rolContext, tempArray.ToArray(), formId, includeCurrent);
        }

        /// <summary>
        /// 查询固定表中当前版本相对于之前之前版本有过变化后的增量记录
        /// </summary>
        /// <param name="mDataVersionDefineIds">当前版本之前的数据填报版本Id集合</param>
        /// <param name="formId">表单Id</param>
        /// <param name="includeCurrent">是否包含当前值</param>
        /// <returns>查询得到的差异对象</returns>
        public List<FixedDataDiffDefine> GetFixedDiffFromCurrDataVersion(IContext rolContext, int[] mDataVersionDefineIds, int formId, bool includeCurrent)
        {
            // Only records of formId are fetched, with the manager's boolean argument set to true,
            // before the same multi-version filter runs as in the overload without a form.
            List<FixedDataIncrmtDefine> dataSet = _dataMultiVerManager.GetFixedTableIncrmtDefines(mDataVersionDefineIds, formId, true);
            return FilterFixedDataIncrmt(rolContext, dataSet, mDataVersionDefineIds, includeCurrent);
        }

        /// <summary>
        /// 查询浮动表中当前版本相对于之前版本的变化
        /// </summary>
        /// <param name="mDataVersionDefinePres">当前版本之前的数据填报版本对象集合</param>
        /// <param name="formId">表单Id</param>
        /// <returns>查询得到的差异对象</returns>
        public List<FloatDataDiffDefine> GetFloatDiffFromCurrDataVersion(DataVersionDefine[] mDataVersionDefinePres, int formId)
        {
            return GetFloatDiffFromCurrDataVersion(null, mDataVersionDefinePres, formId);
        }

        /// <summary>
        /// 查询浮动表中当前版本相对于之前版本的变化
        /// </summary>
        /// <param name="mDataVersionDefineCurr">当前的数据填报版本对象</param>
        /// <param name="mDataVersionDefinePres">当前版本之前的数据填报版本对象集合</param>
        /// <param name="formId">表单Id</param>
        /// <returns>查询得到的差异对象</returns>
        public List<FloatDataDiffDefine> GetFloatDiffFromCurrDataVersion(DataVersionDefine mDataVersionDefineCurr, DataVersionDefine[] mDataVersionDefinePres, int formId)
        {
            //将对象集合转化为Id集合
            List<int> tempArray = new List<int>();
            // Version objects are reduced to their Ids in array order, and the per-form count
            // builder is called with them.
            foreach (DataVersionDefine tempver in mDataVersionDefinePres)
            {
                tempArray.Add(tempver.VersionId);
            }

            return GetFloatDiffFromCurrDataVersion(tempArray.ToArray(), formId);
        }

        /// <summary>
        /// 查询浮动表中当前版本相对于之前版本的变化
        /// </summary>
        /// <param name="mDataVersionDefineIds">数据填报版本Id集合</param>
        /// <returns>查询得到的差异对象</returns>
        public List<FloatDataDiffDefine> GetFloatDiffFromCurrDataVersion(int[] mDataVersionDefineIds, int formId)
        {
            List<FloatDataDiffDefine> returnDiffDefines = new List<FloatDataDiffDefine>();
            // Works like the overload without a form, but only records of formId are fetched, so
            // every group it returns carries that FormId.
            List<FloatDataIncrmtDefine> dataSet = _dataMultiVerManager.GetFloatTableIncrmtDefines(mDataVersionDefineIds, formId, false);
            foreach (FloatDataIncrmtDefine tempDistReport in dataSet)
            {
                if (!this.IsExist(returnDiffDefines, tempDistReport.FormId, tempDistReport.DataRegionId))
                {
                    FloatDataDiffDefine tempDiffDefine = new FloatDataDiffDefine();
                    tempDiffDefine.FormId = tempDistReport.FormId;
                    tempDiffDefine.DataRegionId = tempDistReport.DataRegionId;
                    returnDiffDefines.Add(tempDiffDefine);
                }
            }

            foreach (int verId in mDataVersionDefineIds)
            {
                foreach (FloatDataDiffDefine temp in returnDiffDefines)
                {
                    temp.DiffData.Add(verId, GetFormDataRegionVersionDetail(dataSet, temp.FormId, temp.DataRegionId, verId));
                }
            }

            return returnDiffDefines;
        }

        public IDictionary<string, object> QueryIncrementInfoByFormId(IContext rolContext, int taskId, string dataAreaCode, string masterKeys, int formId, bool includeCurrent)
        {
            // The result has two fixed keys. "FixedData" holds an int, the number of fixed cells
            // whose values differ across versions or from current data, and "FloatData" holds the
            // insert/delete/modify counts per data region.
            Dictionary<string, object> returnData = new Dictionary<string, object>();

            List<FixedDataIncrmtDefine> fixedData = _dataMultiVerManager.GetFixedTableIncrmtDefinesByFormId(taskId, dataAreaCode, masterKeys, formId, false);

            // The fixed records here are fetched with the manager's boolean argument set to false,
            // and FilterFixedIncrementData reduces them to a count rather than diff objects.
            returnData.Add("FixedData", FilterFixedIncrementData(rolContext, fixedData, includeCurrent));

            List<FloatDataIncrmtDefine> floatData = _dataMultiVerManager.GetFloatTableIncrmtDefinesByFormId(taskId, dataAreaCode, masterKeys, formId, false);
            // The floating counts are summed over all versions of this form, not split per
            // version.
            returnData.Add("FloatData", FilterFloatIncrementData(floatData));
            return returnData;

        }
        public IDictionary<string, object> QueryIncrementInfoByFormId(IContext rolContext, int taskId, string dataAreaCode, string masterKeys, int formId, bool includeCurrent, int[] versionIds)
        {
            Dictionary<string, object> returnData = new Dictionary<string, object>();

            // In this overload only records whose VersionId is in versionIds are kept, using LINQ
            // Contains on the array. The same Ids go to the fixed filter, so missing values are
            // filled only for them, and index 0 is the includeCurrent comparison version.
            List<FixedDataIncrmtDefine> fixedDataAll = _dataMultiVerManager.GetFixedTableIncrmtDefinesByFormId(taskId, dataAreaCode, masterKeys, formId, false);
            List<FixedDataIncrmtDefine> fixedData = new List<FixedDataIncrmtDefine>();
            foreach (FixedDataIncrmtDefine data in fixedDataAll)
            {
                if (versionIds.Contains(data.VersionId))
                {
                    fixedData.Add(data);
                }
            }
            returnData.Add("FixedData", FilterFixedIncrementData(rolContext, fixedData, includeCurrent, versionIds));

            List<FloatDataIncrmtDefine> floatDataAll = _dataMultiVerManager.GetFloatTableIncrmtDefinesByFormId(taskId, dataAreaCode, masterKeys, formId, false);
            List<FloatDataIncrmtDefine> floatData = new List<FloatDataIncrmtDefine>();
            foreach (FloatDataIncrmtDefine data in floatDataAll)
            {
                if (versionIds.Contains(data.VersionId))
                {
                    floatData.Add(data);
                }
            }
            // The floating counts cover only records of the selected versions.
            returnData.Add("FloatData", FilterFloatIncrementData(floatData));
            return returnData;

        }

        public IDictionary<int, IDictionary<string, object>> QueryIncrementInfoByEntityKeys(IContext rolContext, int taskId, string dataAreaCode, string masterKeys, bool includeCurrent)
        {
            Dictionary<int, IDictionary<string, object>> returnData = new Dictionary<int, IDictionary<string, object>>();
            List<int> formIds = new List<int>();
            // Form Ids are collected from fixed records and then from floating ones, without
            // duplicates and in order of first appearance. These fetches use the boolean argument
            // true, and they only decide which forms appear, because each form is fetched again by
            // QueryIncrementInfoByFormId.
            List<FixedDataIncrmtDefine> fixedData = _dataMultiVerManager.GetFixedTableIncrmtDefinesByEntityKeys(taskId, dataAreaCode, masterKeys, true);
            foreach (FixedDataIncrmtDefine data in fixedData)
            {
                if (!formIds.Contains(data.FormId))
                {
                    formIds.Add(data.FormId);
                }
            }
            List<FloatDataIncrmtDefine> floatData = _dataMultiVerManager.GetFloatTableIncrmtDefinesByEntityKeys(taskId, dataAreaCode, masterKeys, true);
            foreach (FloatDataIncrmtDefine data in floatData)
            {
                if (!formIds.Contains(data.FormId))
                {
                    formIds.Add(data.FormId);
                }
            }
            foreach (int formId in formIds)
            {
                // Each form Id occurs only once in formIds, so Add never meets a duplicate key.
                returnData.Add(formId, QueryIncrementInfoByFormId(rolContext, taskId, dataAreaCode, masterKeys, formId, includeCurrent));
            }
            return returnData;
        }
        public IDictionary<int, IDictionary<string, object>> QueryIncrementInfoByEntityKeys(IContext rolContext, int taskId, string dataAreaCode, string masterKeys, bool includeCurrent, int[] versionIds)
        {
            Dictionary<int, IDictionary<string, object>> returnData = new Dictionary<int, IDictionary<string, object>>();
            List<int> formIds = new List<int>();
            // Only records in versionIds decide which forms appear, so a form whose changes all
            // belong to other versions is left out of the result.
            List<FixedDataIncrmtDefine> fixedDataAll = _dataMultiVerManager.GetFixedTableIncrmtDefinesByEntityKeys(taskId, dataAreaCode, masterKeys, true);
            List<FixedDataIncrmtDefine> fixedData = new List<FixedDataIncrmtDefine>();
            foreach (FixedDataIncrmtDefine data in fixedDataAll)
            {
                if (versionIds.Contains(data.VersionId))
                {
                    fixedData.Add(data);
                }
            }
            foreach (FixedDataIncrmtDefine data in fixedData)
            {
                if (!formIds.Contains(data.FormId))
                {
                    formIds.Add(data.FormId);
                }
            }
            List<FloatDataIncrmtDefine> floatDataAll = _dataMultiVerManager.GetFloatTableIncrmtDefinesByEntityKeys(taskId, dataAreaCode, masterKeys, true);
            List<FloatDataIncrmtDefine> floatData = new List<FloatDataIncrmtDefine>();
            foreach (FloatDataIncrmtDefine data in floatDataAll)
            {
                if (versionIds.Contains(data.VersionId))
                {
                    floatData.Add(data);
                }
            }
            foreach (FloatDataIncrmtDefine data in floatData)
            {
                if (!formIds.Contains(data.FormId))
                {
                    formIds.Add(data.FormId);
                }
            }
            foreach (int formId in formIds)
            {
                // Each form is queried with the same versionIds, so the per-form results use the
                // same version filter as the form selection above.
                returnData.Add(formId, QueryIncrementInfoByFormId(rolContext, taskId, dataAreaCode, masterKeys, formId, includeCurrent, versionIds));
            }
            return returnData;
        }

        private int FilterFixedIncrementData(IContext rolContext, List<FixedDataIncrmtDefine> dataSet, bool includeCurrent)
        {
            // The version Ids are taken from the records in order of first appearance, so records
            // of versions 9, 7, 9 give [9, 7]. The first Id becomes the comparison version for
            // single-entry diffs when includeCurrent is set.
            List<int> versionIds = new List<int>();
            foreach (FixedDataIncrmtDefine incrment in dataSet)
            {
                if (!versionIds.Contains(incrment.VersionId))
                {
                    versionIds.Add(incrment.VersionId);
                }
            }
            int result = 0;
            List<FixedDataDiffDefine> diffDatas = FilterFixedDataIncrmt(rolContext, dataSet, versionIds.ToArray(), includeCurrent);
            foreach (FixedDataDiffDefine defien in diffDatas)
            {
                // The loop counts the diff objects one by one, which gives the same number as
                // diffDatas.Count.
                result++;
            }
            return result;
        }
        private int FilterFixedIncrementData(IContext rolContext, List<FixedDataIncrmtDefine> dataSet, bool includeCurrent, int[] verIdList)
        {
            // The caller's Ids are used as given, in their own order, instead of being derived
            // from the records.
            List<FixedDataDiffDefine> diffDatas = FilterFixedDataIncrmt(rolContext, dataSet, verIdList.ToArray(), includeCurrent);
            return diffDatas.Count;
        }
        private IDictionary<int, IDictionary<string, int>> FilterFloatIncrementData(IList<FloatDataIncrmtDefine> dataSet)
        {
            Dictionary<int, IDictionary<string, int>> returnData = new Dictionary<int, IDictionary<string, int>>();
            List<int> dataRegionIds = new List<int>();
            // Regions are listed in order of first appearance, and the counts of each region are
            // summed over every version in dataSet. Region 3 with Insert on v7, Insert on v9 and
            // Modify on v9 gives Inserted 2, Deleted 0 and Modified 1.
            foreach (FloatDataIncrmtDefine incrment in dataSet)
            {
                if (!dataRegionIds.Contains(incrment.DataRegionId))
                {
                    dataRegionIds.Add(incrment.DataRegionId);
                }
            }
            foreach (int dataRegionId in dataRegionIds)
            {
                IDictionary<string, int> tempData = new Dictionary<string, int>();
                int InsertedCount = 0;
                int DeletedCount = 0;
                int ModifiedCount = 0;
                foreach (FloatDataIncrmtDefine incrment in dataSet)
                {
                    if (incrment.DataRegionId == dataRegionId)
                    {
                        if (incrment.OperateType == OperateType.Insert)
                        {
                            InsertedCount++;
                        }
                        if (incrment.OperateType == OperateType.Delete)
                        {
                            DeletedCount++;
                        }
                        if (incrment.OperateType == OperateType.Modify)
                        {
                            ModifiedCount++;
                        }
                    }
                }
                tempData.Add("InsertedCount", InsertedCount);
                tempData.Add("DeletedCount", DeletedCount);
                tempData.Add("ModifiedCount", ModifiedCount);
                returnData.Add(dataRegionId, tempData);
            }
            return returnData;
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// 创建数据多版本填报对象，此方法使用此类的逻辑，在改类中使用，外部慎用
        /// </summary>
        /// <returns></returns>
        private DataVersionDefine CreateDataVersionDefine(int taskId, string dataAreaCode, string period, NameValueSet entityKey, IContext rolContext)
        {
            // Here the period is supplied by the caller, and only the entity value is resolved
            // from entityKey through the task's entity field name.
            string entityId = DataInputCommon.GetEntityFieldKey(rolContext, taskId, false);
            if (!string.IsNullOrEmpty(entityId))
            {
                entityId = entityKey[entityId].ToString();
            }
            // A new version is created and stored only when ExistContinuousUpload returns true.
            // This path sets no title and writes no log entries.
            if (DataUploadManager.Instance.ExistContinuousUpload(taskId, period, dataAreaCode, entityId))
            {
                int verCount = _dataMultiVerManager.GetDataVersionsCount(taskId, dataAreaCode, entityKey.ToString());
                // The trim starts only when the count is strictly above the cap. With
                // DataMultiVerMaxNum 5 and verCount 7, returnCount is 2, the two oldest are
                // deleted, 5 remain, and the insert follows. With verCount 5 nothing is deleted.
                if (verCount > DataMultSysOption.DataMultiVerMaxNum)
                {
                    int returnCount = verCount - DataMultSysOption.DataMultiVerMaxNum;
                    List<DataVersionDefine> oldestVersions = GetOldestDataVersionDefines(taskId, dataAreaCode, entityKey.ToString(), returnCount);
                    foreach (DataVersionDefine dataVersionDefine in oldestVersions)
                    {
                        DeleteDataVersionDefine(dataVersionDefine);
                    }
                }
                DataVersionDefine dataVersionDefine1 = _dataMultiVerManager.CreateDataVersionDefine(taskId, dataAreaCode, entityKey.ToString(), rolContext);
                InsertDataVersionDefine(dataVersionDefine1);
            }
            // The method ends by returning the newest version, or null when none exists, whether
            // or not one was created above.
            List<DataVersionDefine> dataVersionDefineList = _dataMultiVerManager.GetAllDataVersionDefinesDesc(taskId, dataAreaCode, entityKey.ToString());
            if (dataVersionDefineList != null && dataVersionDefineList.Count > 0)
            {
                return dataVersionDefineList[0];
            }
            return null;

        }

        /// <summary>
        /// 判断是否存在对应的差异数据
        /// </summary>
        /// <param name="dataSet"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool IsExistReduntantData(List<FixedDataIncrmtDefine> dataSet, FixedDataIncrmtDefine data)
        {
            // Only FormId, DataRegionId and DataLinkId are compared. VersionId and DimensionData
            // are ignored, so records of different versions for the same cell count as duplicates.
            foreach (FixedDataIncrmtDefine tempData in dataSet)
            {
                if (tempData.FormId == data.FormId && tempData.DataRegionId == data.DataRegionId && tempData.DataLinkId == data.DataLinkId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 根据条件增量过滤所有的固定表增量记录
        /// </summary>
        /// <returns></returns>
        private List<FixedDataIncrmtDefine> FilterFixedDataIncrmt(IContext rolContext, List<FixedDataIncrmtDefine> dataSet, int versionId, bool includeCurrent)
        {
            // Deduplication keeps the first record per cell in dataSet order. Because versions are
            // not compared, the version of that first record decides which OriginalData is
            // checked.
            List<FixedDataIncrmtDefine> returnDiffs = new List<FixedDataIncrmtDefine>();
            List<FixedDataIncrmtDefine> uniquelist = new List<FixedDataIncrmtDefine>();
            foreach (FixedDataIncrmtDefine tempDistReport in dataSet)
            {
                if (!IsExistReduntantData(uniquelist, tempDistReport))
                {
                    uniquelist.Add(tempDistReport);
                }
            }
            foreach (FixedDataIncrmtDefine tempDistReport in uniquelist)
            {
                // Each survivor's OriginalData, formatted for its own version, is compared with
                // the current stored value of versionId. A record is kept when the two differ or
                // when exactly one is null: "12" against "15" is kept, "15" against "15" is
                // dropped, and two nulls are dropped.
                string currData = GetDataLinkCurrData(rolContext, tempDistReport.DataLinkId, versionId);

                string originalData = FormatData(rolContext, tempDistReport.VersionId, tempDistReport.DataLinkId, tempDistReport.FormId, tempDistReport.OriginalData);

                //历史数据的结果与当前结果不同时记录
                if (originalData != null && currData != null)
                {
                    if (!originalData.Equals(currData))
                    {
                        returnDiffs.Add(tempDistReport);
                    }
                }
                else if (originalData != null && currData == null)
                {
                    returnDiffs.Add(tempDistReport);
                }
                else if (originalData == null && currData != null)
                {
                    returnDiffs.Add(tempDistReport);
                }
            }
            return returnDiffs;
        }

        /// <summary>
        /// 根据条件筛选固定表相应数据信息
        /// </summary>
        /// <param name="dataSet">数据集</param>
        /// <param name="mDataVersionDefineIds">数据版本Id</param>
        /// <param name="includeCurrent">是否包括当前版本</param>
        /// <returns></returns>
        private List<FixedDataDiffDefine> FilterFixedDataIncrmt(IContext rolContext, List<FixedDataIncrmtDefine> dataSet, int[] mDataVersionDefineIds, bool includeCurrent)
        {
            // First step: one FixedDataDiffDefine is built per distinct cell (form, region, link),
            // in order of first appearance.
            List<FixedDataDiffDefine> returnList = new List<FixedDataDiffDefine>();
            List<FixedDataIncrmtDefine> uniquelist = new List<FixedDataIncrmtDefine>();
            foreach (FixedDataIncrmtDefine tempDistReport in dataSet)
            {
                if (!IsExistReduntantData(uniquelist, tempDistReport))
                {
                    uniquelist.Add(tempDistReport);
                }
            }

            foreach (FixedDataIncrmtDefine data in uniquelist)
            {
                FixedDataDiffDefine data1 = new FixedDataDiffDefine();
                data1.DataLinkId = data.DataLinkId;
                data1.DataRegionId = data.DataRegionId;
                data1.FormId = data.FormId;
                if (!IsExist(returnList, data1))
                {
                    returnList.Add(data1);
                }
            }

            // Second step: every record, not only the deduplicated ones, writes its version's
            // value into the matching diff. When the field is non-nullable and OriginalData is
            // empty, the raw value is stored without FormatData.
            foreach (FixedDataIncrmtDefine data in dataSet)
            {
                foreach (FixedDataDiffDefine data1 in returnList)
                {
                    if (data.DataLinkId == data1.DataLinkId && data.DataRegionId == data1.DataRegionId && data.FormId == data1.FormId)
                    {
                        //首先判断dataLink对应的字段是否可以为空，若可以为空判断数据值是否为空，若当前字段类型是说不能为空，但是调整后将字段设置为可为空，存储时也可为空
                        IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                        FieldDefine fieldDefine = controller.QueryFieldDefine(data.DataLinkId);
                        if (fieldDefine != null)
                        {
                            if (fieldDefine.Nullable == false && string.IsNullOrEmpty(data.OriginalData))
                            {
                                data1.DiffData.Add(data.VersionId, data.OriginalData);
                                continue;
                            }
                        }

                        string txtData = FormatData(rolContext, data.VersionId, data.DataLinkId, data.FormId, data.OriginalData);
                        data1.DiffData.Add(data.VersionId, txtData);
                    }
                }
            }

            // Third step: requested versions that still have no value get the current stored value
            // through QueryCurrentData, going from the last Id to the first. When no row is found,
            // QueryCurrentData adds nothing, so the version stays without an entry.
            for (int i = mDataVersionDefineIds.Length - 1; i >= 0; i--)
            {
                foreach (FixedDataDiffDefine data in returnList)
                {
                    if (!data.DiffData.ContainsKey(mDataVersionDefineIds[i]))
                    {
                        QueryCurrentData(rolContext, mDataVersionDefineIds[i], data);
                    }
                }
            }
            List<FixedDataDiffDefine> tempDatas = new List<FixedDataDiffDefine>();
            foreach (FixedDataDiffDefine data in returnList)
            {
                bool isExcept = true;

                //如果当前只有一个版本的数据，说明这个数据发生了变化
                if (data.DiffData.Count == 1)
                {
                    // A diff with a single value is kept outright unless includeCurrent is set.
                    // With includeCurrent, the value is compared with the current value for
                    // mDataVersionDefineIds[0], so the Id array must then hold at least one
                    // element.
                    if (includeCurrent)
                    {
                        string currData = GetDataLinkCurrData(rolContext, data.DataLinkId, mDataVersionDefineIds[0]);
                        // Two values differ when both are non-null and unequal, or when one is
                        // null and the other non-empty, so null and "" count as equal. An entry
                        // "10" against a current "12" keeps the diff, and an entry null against a
                        // current "" drops it.
                        if ((data.DiffData.ElementAt(0).Value != null && currData != null && data.DiffData.ElementAt(0).Value != currData) || (data.DiffData.ElementAt(0).Value != null && !string.IsNullOrEmpty(data.DiffData.ElementAt(0).Value) && currData == null) || (data.DiffData.ElementAt(0).Value == null && currData != null && !string.IsNullOrEmpty(currData)))
                        {
                            tempDatas.Add(data);
                        }
                    }
                    else
                    {
                        tempDatas.Add(data);
                    }
                }
                else
                {
                    // With several values, each one is compared with the first value under the
                    // same null and empty rule, and any difference keeps the diff. For example,
                    // {5:"10", 7:"12"} is kept.
                    for (int i = 0; i < data.DiffData.Count; i++)
                    {
                        if ((data.DiffData.ElementAt(i).Value != null && data.DiffData.ElementAt(0).Value != null && data.DiffData.ElementAt(i).Value != data.DiffData.ElementAt(0).Value) || ((data.DiffData.ElementAt(i).Value != null && !string.IsNullOrEmpty(data.DiffData.ElementAt(i).Value)) && (data.DiffData.ElementAt(0).Value == null)) || (data.DiffData.ElementAt(i).Value == null && data.DiffData.ElementAt(0).Value != null && !string.IsNullOrEmpty(data.DiffData.ElementAt(0).Value)))
                        {
                            isExcept = false;
                        }
                    }
                    if (isExcept)
                    {
                        // When all stored values are equal and includeCurrent is set, each one is
                        // compared with the current value of every requested version, and the
                        // first difference keeps the diff. {5:"10", 7:"10"} with a current "12" is
                        // kept, while without includeCurrent it is dropped.
                        if (includeCurrent)
                        {
                            foreach (int verId in mDataVersionDefineIds)
                            {
                                string currData = GetDataLinkCurrData(rolContext, data.DataLinkId, verId);
                                for (int i = 0; i < data.DiffData.Count; i++)
                                {
                                    if ((data.DiffData.ElementAt(i).Value != null && currData != null && data.DiffData.ElementAt(i).Value != currData) || (data.DiffData.ElementAt(i).Value != null && !string.IsNullOrEmpty(data.DiffData.ElementAt(i).Value) && currData == null) || (data.DiffData.ElementAt(i).Value == null && currData != null && !string.IsNullOrEmpty(currData)))
                                    {
                                        isExcept = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (!isExcept)
                    {
                        tempDatas.Add(data);
                    }
                }
            }
            return tempDatas;
        }

        /// <summary>
        /// 获取数据连接当期的值
        /// </summary>
        /// <param name="dataLinkId"></param>
        /// <returns></returns>
        private string GetDataLinkCurrData(IContext rolContext, int dataLinkId, int versionId)
        {
            // LinkExpression is parsed with Int32.Parse, so a non-numeric expression throws
            // FormatException. The value comes from the first row GetFieldData returns for the
            // version's area, task and master keys, and is string.Empty when the field is not
            // found or no rows come back.
            IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            DataLinkDefine dataLinkDefine = controller.QueryDataLinkDefine(dataLinkId);

            IDataDefinitionsRuntimeController dataController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            FieldDefine fieldDefine = dataController.QueryFieldDefine(Int32.Parse(dataLinkDefine.LinkExpression));

            GetFieldData getFieldData = new GetFieldData();
            DataVersionDefine dataVersionDefine1 = _dataMultiVerManager.GetDataVersionDefine(versionId);
            string currentState = string.Empty;
            if (fieldDefine != null)
            {
                IDataTable table = getFieldData.GetDataTable(rolContext, dataVersionDefine1.DataAreaCode, dataVersionDefine1.TaskId, dataVersionDefine1.MasterKeys, fieldDefine);
                if (table != null && table.Count > 0)
                {
                    currentState = table[0].GetAsString(fieldDefine);
                }
            }
            return currentState;
        }

        /// <summary>
        /// 格式化报表数据
        /// </summary>
        /// <param name="formId">表单Id</param>
        /// <param name="originalData">原始数据</param>
        /// <returns>处理后的数据</returns>
        private string FormatData(IContext rolContext, int versionId, int dataLinkId, int formId, string originalData)
        {
            // The raw string is written into a scratch inserted row of an updater built over all
            // data links of the form, for the version's task, area and master keys, and read back.
            // The text is then rendered the way that row renders the field. A non-numeric
            // LinkExpression returns the raw value unchanged.
            IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            IDataDefinitionsRuntimeController dataController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            DataLinkDefine dataLinkDefine = controller.QueryDataLinkDefine(dataLinkId);
            int id = 0;
            FieldDefine field = new FieldDefine();
            if (!Int32.TryParse(dataLinkDefine.LinkExpression, out id))
            {
                return originalData;
            }
            // An id of 0 or less skips the field lookup, and the nullable check below then reads a
            // new, empty FieldDefine.
            if (id > 0)
            {
                field = dataController.QueryFieldDefine(id);
            }
            //字段不可为空且原始数据为空时直接返回
            if (field.Nullable == false && string.IsNullOrEmpty(originalData))
            {
                return originalData;
            }
            IList<DataLinkDefine> dataLinkDefines = controller.GetAllLinksInForm(formId);
            IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(rolContext);
            DataVersionDefine dataVersionDefine1 = _dataMultiVerManager.GetDataVersionDefine(versionId);
            dataQuery.DataAreaCode = dataVersionDefine1.DataAreaCode;
            dataQuery.DefaultTaskId = dataVersionDefine1.TaskId;
            NameValueSet masterKeys = new NameValueSet();
            masterKeys.ParseString(dataVersionDefine1.MasterKeys);
            dataQuery.MasterKeys = masterKeys;
            foreach (DataLinkDefine dataLink in dataLinkDefines)
            {
                dataQuery.AddColumn(dataLink);
            }
            IDataUpdator updator = dataQuery.OpenForUpdate(rolContext);
            IDataRow newRow = updator.AddInsertedRow();
            int index = newRow.FieldsInfo.IndexOf(dataLinkDefine);
            // The value is written only when the link is among the row's fields, is writable for
            // an insert, and the row allows writes. Otherwise the raw string is returned. Within
            // this method the inserted row is used only to read the formatted text back.
            if (index >= 0 && newRow.FieldsInfo.GetCanWrite(index, true) && newRow.CanWriteRecord)
            {
                newRow.SetAsString(dataLinkDefine, originalData);
                return newRow.GetAsString(dataLinkDefine);
            }
            return originalData;

        }

        /// <summary>
        /// 转换后保留指定位数的小数
        /// </summary>
        /// <param name="fractionDigits">保留位数</param>
        /// <returns></returns>
        private string GetFieldFractionDigits(byte fractionDigits)
        {
            // Builds a string of fractionDigits zeros: 3 gives "000" and 0 gives an empty string.
            string saveVal = string.Empty;
            for (int i = 0; i < fractionDigits; i++)
            {
                saveVal += "0";
            }
            return saveVal;
        }
        #endregion
    }
}
