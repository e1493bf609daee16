/*
 * Applies a batch of string rows to one entity storage table for a task, period and data area.
 * Depending on an update mode, it adds new units or new versions, updates existing rows in place,
 * or skips them. DoUpdateEntity or DoAddNewDw hand the rows to UpdateEntityByMode, which pulls
 * each row's key from the business-key column and passes the valid rows to UpdateEntityMode.
 * UpdateEntityMode queries the table for the period, writes the writable cells and commits,
 * retrying once without the rows whose parent values were rejected. On the unit table, keys
 * missing from every version then get owner authority. Results collect in LogInfos, the shared
 * _hasErrorInfo flag decides the boolean result, and Dispose releases a cached all-version query
 * table.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.miletra.expression.common;
using CaltaFen.Framework;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 实体数据更新接口类
    /// </summary>
    public class UpdateEntity:IDisposable
    {
        #region 属性
        
        /// <summary>
        /// 过程中输出日志对象
        /// </summary>
        private readonly List<LogInfoForShow> _logInfos = new List<LogInfoForShow>();

        /// <summary>
        /// 过程中输出日志对象
        /// </summary>
        public ICollection<LogInfoForShow> LogInfos
        {
            // Returns the live list, so entries added by later calls appear to a caller already
            // holding it; entries are only ever appended, never cleared.
            get { return _logInfos; }
        }

        /// <summary>
        /// 任务id
        /// </summary>
        private readonly int _taskId;

        /// <summary>
        /// 时期
        /// </summary>
        private readonly string _period;

        /// <summary>
        /// 查询列对象集合
        /// </summary>
        private readonly IList<FieldDefine> _fieldDefines;        

        /// <summary>
        /// 每行的更新值对象
        /// </summary>
        private readonly List<string[]> _updateRows;

        /// <summary>
        /// 表定义
        /// </summary>
        private readonly TableDefine _entityTableDefine;

        private readonly StringBuilder _errorMsgBuilder = new StringBuilder();

        /// <summary>
        /// 数据区
        /// </summary>
        private readonly string _dataArea;

        /// <summary>
        /// 模块名
        /// </summary>
        private string _moduleName;

        private readonly string _entityTableCode;

        /// <summary>
        /// Set to true by any rejected row, failed cell write or failed commit, and never reset to
        /// false, so once set every later DoUpdateEntity or DoAddNewDw on this instance reports
        /// failure.
        /// </summary>
        private bool _hasErrorInfo;

        /// <summary>
        /// Decides whether UpdateEntityByMode grants owner authority for newly added keys;
        /// DoUpdateEntity sets it by comparing the table code with the unit table's code, while
        /// DoAddNewDw sets it to true outright.
        /// </summary>
        private bool _isDw;

        /// <summary>
        /// Copied into the queried table's CheckParentExists before rows are written; mode 5
        /// overwrites it with false, and that value stays for any later call on this instance.
        /// </summary>
        private bool _isCheckParentExist;

        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="taskId">任务id</param>
        /// <param name="period">时期</param>
        /// <param name="entityTableCode">实体表标识</param>
        /// <param name="fieldDefines">指标列表</param>
        /// <param name="updateRows">实体行的更新值列表 每一列也包含时期字段，其中列的顺序与参数中fieldDefines指标列表的顺序一致</param>
        /// <param name="isCheckEntityParent">是否检查实体的父节点</param>
        public UpdateEntity(int taskId, string period,string dataArea,
                            string entityTableCode, IList<FieldDefine> fieldDefines, List<string[]> updateRows,
                            bool isCheckEntityParent)
        {
            // Validation runs before the table lookup so an invalid task id or empty code never
            // reaches the definitions manager.
            CheckArgument(taskId, period, entityTableCode, fieldDefines, updateRows);
            this._taskId = taskId;
            this._period = period;
            this._dataArea = dataArea;
            this._entityTableCode = entityTableCode;
            this._fieldDefines = fieldDefines;
            this._updateRows = updateRows;
            // Resolves the table definition by code within the task; later queries use its ID to
            // find the default entity view.
            this._entityTableDefine = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefineByCodeInTask(
                        this._taskId, this._entityTableCode);
            this._isCheckParentExist = isCheckEntityParent;
            // A code unknown to the task fails here with a NullReferenceException carrying the
            // task id and code, before any query is built.
            if (this._entityTableDefine == null)
            {
                throw new NullReferenceException(string.Format("无法查询到任务{0}中的存储表{1}", this._taskId, this._entityTableCode));
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="taskId">任务id</param>
        /// <param name="period">时期</param>
        /// <param name="entityTable">实体存储表</param>
        /// <param name="fieldDefines">指标列表</param>
        /// <param name="updateRows">实体行的更新值列表 每一列也包含时期字段，其中列的顺序与参数中fieldDefines指标列表的顺序一致</param>
        /// <param name="isCheckEntityParent"></param>
        public UpdateEntity(int taskId, string period, string dataArea,TableDefine entityTable, IList<FieldDefine> fieldDefines, List<string[]> updateRows, bool isCheckEntityParent)
        {
            // entityTable.Code is read before CheckArgument runs, so a null entityTable fails with
            // a NullReferenceException rather than an ArgumentException.
            CheckArgument(taskId, period, entityTable.Code, fieldDefines, updateRows);
            this._taskId = taskId;
            this._period = period;
            this._dataArea = dataArea;
            this._entityTableCode = entityTable.Code;
            this._fieldDefines = fieldDefines;
            this._updateRows = updateRows;
            // The supplied definition is stored without any lookup in the task, so nothing here
            // ties it to taskId.
            this._entityTableDefine = entityTable;
            this._isCheckParentExist = isCheckEntityParent;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="taskId">任务id</param>
        /// <param name="period">时期</param>
        /// <param name="entityTable">实体存储表</param>
        /// <param name="fieldDefines">指标列表</param>
        /// <param name="updateRows">实体行的更新值列表 每一列也包含时期字段，其中列的顺序与参数中fieldDefines指标列表的顺序一致</param>
        public UpdateEntity(int taskId, string period, string dataArea,TableDefine entityTable, IList<FieldDefine> fieldDefines, List<string[]> updateRows)
        {
            CheckArgument(taskId, period, entityTable.Code, fieldDefines, updateRows);
            this._taskId = taskId;
            this._period = period;
            this._dataArea = dataArea;
            this._entityTableCode = entityTable.Code;
            this._fieldDefines = fieldDefines;
            this._updateRows = updateRows;
            this._entityTableDefine = entityTable;
            // This overload takes no flag and turns the parent-existence check on.
            this._isCheckParentExist = true;
        }
        #endregion

        /// <summary>
        /// 设置是否检查父单位
        /// </summary>
        /// <param name="isCheckEntityParent"></param>
        public void SetCheckEntityParents(bool isCheckEntityParent)
        {
            // Takes effect on the next update call; mode 5 still overrides it with false.
            this._isCheckParentExist = isCheckEntityParent;
        }

        /// <summary>
        /// 设置导入模块名称
        /// </summary>
        /// <param name="moduleName"></param>
        public void SetModuleName(string moduleName)
        {
            // Passed to the log entries built afterwards that take a module name; entries already
            // created keep the earlier value.
            this._moduleName = moduleName;
        }

        #region 用来记录新单位，当单位存在模式为4：存在则更新单位，不存在不增加单位时的测试验证

        /// <summary>
        /// Keys of rows skipped in mode 4 because no row for the period matched; it fills as
        /// UpdateEntityMode runs and is never cleared.
        /// </summary>
        private HashSet<string> _newEntityWhenMode4 = new HashSet<string>();

        /// <summary>
        /// Any mode other than UpdateExistEntityButNotAddNewEntity throws ArgumentException; the
        /// returned set is the live field, so later runs keep adding to it.
        /// </summary>
        public HashSet<string> NewEntitysWhenMode4(EntityUpdateModeEnum mode)
        {
            if (EntityUpdateModeEnum.UpdateExistEntityButNotAddNewEntity != mode)
            {
                throw new ArgumentException("更新模式不正确，无法获取新增单位。");
            }
            return _newEntityWhenMode4;
        }

        /// <summary>
        /// 记录需要新增的单位，用于测试验证
        /// </summary>
        /// <param name="entityKey"></param>
        private void AddNewEntitysWhenMode4(string entityKey)
        {
            // Each key is kept once, so a key repeated across rows or met again during a
            // parent-error retry appears a single time.
            if (!_newEntityWhenMode4.Contains(entityKey))
            {
                _newEntityWhenMode4.Add(entityKey);
            }
        }
        #endregion

        #region 校验参数正确性

        /// <summary>
        /// 校验参数正确性
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="entityTableCode"></param>
        /// <param name="fieldDefines"></param>
        /// <param name="updateRows"></param>
        private void CheckArgument(int taskId, string period, string entityTableCode, IList<FieldDefine> fieldDefines,
                                  List<string[]> updateRows)
        {
            // Task ids must be positive; zero and negative values are rejected.
            if (taskId <= 0)
            {
                throw new ArgumentException(
                    string.Format("任务Id：{0} 不合法", taskId), "taskId");
            }
            if (string.IsNullOrEmpty(period))
            {
                throw new ArgumentException("时期值为空", "period");
            }
            if (string.IsNullOrEmpty(entityTableCode))
            {
                throw new ArgumentException("存储表标识为空", "entityTableCode");
            }
            // At least one field and one row are required, so updateRows[0] and the last-field
            // lookup below cannot hit an empty list.
            if (fieldDefines == null || fieldDefines.Count == 0)
            {
                throw new ArgumentException("查询的指标列表有误，为空或者个数为0", "fieldDefines");
            }
            if (updateRows == null || updateRows.Count == 0)
            {
                throw new ArgumentException("实体的更新值列表有误，为空或者个数为0", "updateRows");
            }
            // Only the first row's width is checked. It must equal the field count unless the last
            // field has value type fv_InputOrder, in which case any width passes; for example five
            // fields ending in an input-order field accept rows of four values, the missing cell
            // reads as null, and being input-order it is not written.
            if (fieldDefines.Count != updateRows[0].Length
                && fieldDefines[fieldDefines.Count - 1].ValueType != FieldValueType.fv_InputOrder)
            {
                throw new ArgumentException(
                    string.Format(
                        "查询列的个数{0}与实际值的个数{1}不一致，并且最后一个指标{2}不是fv_InputOrder类型指标",
                        fieldDefines.Count, updateRows[0].Length, fieldDefines[fieldDefines.Count - 1].ID));
            }
        }
        #endregion

        #region 增加新单位
        /// <summary>
        /// 增加新的单位
        /// </summary>
        /// <param name="context">Context对象</param>
        /// <param name="entityError">失败行</param>
        /// <returns>返回是否顺利更新全部数据行</returns>
        public bool DoAddNewDw(IContext context, out InvalidEntityErrorInfos entityError)
        {
            // Marks the run as a unit-table update whatever the table code is, so newly added
            // units receive owner authority afterwards.
            this._isDw = true;
            // Mode 3 adds rows whose key has no row for the period and leaves existing rows
            // untouched.
            entityError = UpdateEntityByMode(3, context);

            // The flag covers the whole run, including rows rejected for a missing key before any
            // write.
            if (!_hasErrorInfo)
            {
                LogUpdateEntitySuccess(context);
            }
            else
            {
                LogUpdateEntityFinishWithWaring(context);
            }
            return !this._hasErrorInfo;
        } 
        #endregion

        #region 公开方法
        /// <summary>
        /// 更新实体主数据。注：新增进业务字典等，修改过业务单位会造成日志重复
        /// </summary>
        /// <param name="entityUpdateStyle">更新实体主数据样式 ：0为只检查是否存在，若存在返回1，若不存在返回0；
        /// 1为更新实体，不存在则增加新实体：不追加版本；
        /// 2为强制更新实体，存在则强制增加实体：追加版本
        /// 3为增加新单位：如果已存在则不追加版本，如果不存在则新增加单位
        /// 4为存在则更新实体信息不追加版本，不存在则不做任何操作
        /// 5更新业务单位的非主键字段</param>
        /// <param name="entityErrorInfos">返回实体更新错误信息</param>
        /// <param name="context">Context对象</param>
        /// <returns>返回是否顺利更新全部数据行</returns>
        public bool DoUpdateEntity(EntityUpdateModeEnum entityUpdateStyle,IContext context,out InvalidEntityErrorInfos entityErrorInfos)
        {
            // 如果是缓冲 MonthImport
            if (EntityUpdateModeEnum.UpdateWithoutFmdm == entityUpdateStyle)
            {
                // This mode returns success with an empty error set before the context is even
                // checked, so no query, write or log happens.
                entityErrorInfos = new InvalidEntityErrorInfos();
                return true;
            }

            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            // _isDw is recomputed on each call from whether the target table is the unit table.
            TableDefine dwTableDefine=DataInputCommon.GetDwTableDefine();
            _isDw = (_entityTableCode == dwTableDefine.Code);
            //如果是更新单位表，并且当前更新方式是不更新除单位以外的业务单位信息
            if (_isDw && entityUpdateStyle == EntityUpdateModeEnum.UpdateFmdmEntityButNotDwEntity)
            {
                // On the unit table this mode changes nothing and reports success with an empty
                // error set.
                entityErrorInfos = new InvalidEntityErrorInfos();
                return true;
            }
            // The enum is narrowed to byte and widened again to int, so its numeric value selects
            // the branch in UpdateEntityMode's switch.
            entityErrorInfos =UpdateEntityByMode((byte)entityUpdateStyle, context);
            // A success or finished-with-errors summary is appended for the UI; the return value
            // is the inverse of the error flag.
            if (!_hasErrorInfo)
            {
                LogUpdateEntitySuccess(context);
            }
            else
            {
                LogUpdateEntityFinishWithWaring(context);
            }
            return !this._hasErrorInfo;
        }
        #endregion

        #region 日志记录
        /// <summary>
        /// 记录日志下，当前行的行健在存储表中没有找到对应的可以操作的行
        /// </summary>
        /// <param name="dimValueSet">当前行的行键</param>
        private void LogCanntFindNewEntityToSetAuth(DimValueSet dimValueSet)
        {
            // Written to the database log but not shown in the UI, and built without a module name
            // or user id.
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Log,
                                 ResImportEntity.ImportEntity, string.Format(
                                 ResImportEntity.CanntFindNewEntityToSetAuth, dimValueSet.ToString()));
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = false;
            _logInfos.Add(logInfo);
        }

        /// <summary>
        /// 记录日志：当前行的XX指标存在问题
        /// </summary>
        /// <param name="eachRowKeyData"></param>
        /// <param name="entityTableCode"></param>
        /// <param name="fieldDefine"></param>
        /// <param name="rowColValue"></param>
        /// <param name="exception"></param>
        /// <param name="userId"></param>
        private void LogSetFieldValueHasException(DimValueSet eachRowKeyData,string entityTableCode,FieldDefine fieldDefine,string rowColValue,Exception exception,int userId)
        {
            // A per-cell failure goes to the database log with the table code, row key, field ID
            // and code, the raw value and the exception message; it is hidden from the UI.
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Warning, ResImportEntity.ImportEntity,
                string.Format(ResImportEntity.SetValueHasException, new object[]{
                    entityTableCode,eachRowKeyData,fieldDefine.ID.ToString(),fieldDefine.Code,rowColValue,exception.Message}),
                    _moduleName,userId);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = false;
            _logInfos.Add(logInfo);
        }

        /// <summary>
        /// 记录日志：修改XX存储表，提交修改数据到数据库时发生问题
        /// </summary>
        /// <param name="entityTableCode">表名</param>
        /// <param name="exception">异常对象</param>
        /// <param name="userId">操作人</param>
        private void LogCommitTableHasException(string entityTableCode, Exception exception, int userId)
        {
            // Logged before UpdateEntityMode wraps the error in an ApplicationException, so the
            // database log keeps the original message while the exception propagates.
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Warning, ResImportEntity.ImportEntity,
                string.Format(ResImportEntity.CommitTableHasException,entityTableCode,exception.Message),_moduleName,userId);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = false;
            _logInfos.Add(logInfo);
        }

        /// <summary>
        /// 记录日志：列值的个数不正确，处理成更新单位代码的主代码列位置上的代码值时发生了越界
        /// </summary>
        /// <param name="eachRowValues">当前行的值列表</param>
        /// <param name="dwzdmIndex">主代码列位置</param>
        /// <param name="userId">操作人</param>
        private void LogDwzdmValueIsEmpty(string[] eachRowValues, int dwzdmIndex, int userId)
        {
            // Formats resource DwzdmIndexLowerTotalColLen with the row's values joined by single
            // spaces, the row length and the key index; TryGetEachRowKeyData calls this when the
            // key cell is null or empty.
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Error | LogKind.Log, ResImportEntity.ImportEntity,
                string.Format(ResImportEntity.DwzdmIndexLowerTotalColLen, string.Join(" ", eachRowValues),
                eachRowValues.Length,dwzdmIndex), _moduleName, userId);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = false;
            _logInfos.Add(logInfo);
        }

        /// <summary>
        /// 记录日志：处理成更新单位代码的主代码列位置上的代码值 --> 主代码列位置上的值为空
        /// </summary>
        /// <param name="eachRowValues">当前行的值列表</param>
        /// <param name="dwzdmIndex">主代码列位置</param>
        /// <param name="userId">操作人</param>
        private void LogDwzdmLengthLowerTotalColLenth(string[] eachRowValues, int dwzdmIndex,int userId)
        {
            // Formats resource DwzdmIsEmptyInColumn with the row's values joined by spaces and the
            // key index; TryGetEachRowKeyData calls this when the row is too short to reach the
            // key column.
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Error | LogKind.Log, ResImportEntity.ImportEntity,
                string.Format(ResImportEntity.DwzdmIsEmptyInColumn, string.Join(" ", eachRowValues),dwzdmIndex)
                ,_moduleName,userId);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = false;
            _logInfos.Add(logInfo);
        }

        /// <summary>
        /// 记录日志：导致存储表 XXX 中无法增加并且自动添加实体的情况 -->完成 --> 有警告
        /// </summary>
        /// <param name="context"></param>
        private void LogUpdateEntityFinishWithWaring(IContext context)
        {
            // Summary entry naming the table, shown in the UI but not stored in the database,
            // built with LogKind.Error and the context's user id.
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Error,
                ResImportEntity.ImportEntity,
                string.Format(ResImportEntity.UpdateEntityFinishedWithError, _entityTableCode),
                _moduleName, Context.GetRolContext(context).UserID);
            logInfo.IsLogToDb = false;
            logInfo.IsShowInUi = true;
            _logInfos.Add(logInfo);
        }

        /// <summary>
        /// 记录日志：成功更新实体数据行。
        /// </summary>
        /// <param name="context"></param>
        private void LogUpdateEntitySuccess(IContext context)
        {
            // Summary entry shown in the UI only; it names no table and is appended once per run
            // that ends without errors.
            LogInfoForShow logStatus2 = new LogInfoForShow(LogKind.Error, ResImportEntity.ImportEntity,
                                                           ResImportEntity.UpdateEntitySuccess, _moduleName, Context.GetRolContext(context).UserID);
            logStatus2.IsLogToDb = false;
            logStatus2.IsShowInUi = true;
            _logInfos.Add(logStatus2);
        }
        #endregion

        #region 单位数据更新

        /// <summary>
        /// 根据存储方式 更新单位
        /// </summary>
        /// <param name="updateMode"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        private InvalidParentEntityValueErrorInfos UpdateEntityByMode(int updateMode, IContext context)
        {
            // Mode 0 does nothing and yields null error info, so DoUpdateEntity hands back a null
            // out value and reports success unless the flag was already set.
            if (updateMode == 0)
            {
                return null;
            }

            // The three lists stay in step: index i in each refers to the same source row, and
            // UpdateEntityMode relies on that alignment when it filters and writes.
            List<DimValueSet> rowKeyDatas = new List<DimValueSet>(_updateRows.Count);
            List<string> entityKeys = new List<string>(_updateRows.Count);
            List<string[]> entityValues = new List<string[]>(_updateRows.Count);
            foreach (string[] eachRowValues in _updateRows)
            {
                DimValueSet eachRowKeyData = null;
                string entityKey;
                // Rows with no usable key are logged and dropped here, so they never reach the
                // query or the write loop.
                if (TryGetEachRowKeyData(eachRowValues, context, out eachRowKeyData, out entityKey))
                {
                    rowKeyDatas.Add(eachRowKeyData);
                    entityKeys.Add(entityKey);
                    entityValues.Add(eachRowValues);
                }
            }
            // Stays empty outside UpdateFmdmEntityButNotDwEntity mode; in that mode existing rows
            // are rewritten only when their key is in this set.
            HashSet<string> canAlterUnit = new HashSet<string>();
            List<string> addUnit = new List<string>();
            // The permitted-unit list is read once, before any write, so units added during this
            // run are not in it.
            if ((int)EntityUpdateModeEnum.UpdateFmdmEntityButNotDwEntity == updateMode)
            {
                TaltalixUpLoadAddUnitDbManager jiouploadunit = new TaltalixUpLoadAddUnitDbManager(context.Dao);
                canAlterUnit = jiouploadunit.SelectAllRow();
            }
            List<DimValueSet> rowWaitingSetAuth;
            // Passing null as errorInfos marks the first attempt; a second parent error inside the
            // nested retry then throws instead of retrying again.
            InvalidParentEntityValueErrorInfos errorInfos = UpdateEntityMode(updateMode, context, rowKeyDatas, entityKeys, entityValues, null, out rowWaitingSetAuth, canAlterUnit,ref addUnit);
            if (_isDw)
            {
                // Grants run after all commits, and rowWaitingSetAuth comes from the last retry,
                // so rows excluded for parent errors get no grant.
                foreach (DimValueSet rowKeyData in rowWaitingSetAuth)
                {
                    SetEntityAuthority(rowKeyData, context);
                }
                // Reset once after all grants rather than after each row.
                ROLContext.ResetAllAuthorityTickets();
            }
            // Records the units added in this run in the permitted list, leaving out any whose key
            // appears in the parent-error set.
            if ((int)EntityUpdateModeEnum.UpdateFmdmEntityButNotDwEntity == updateMode)
            {
                List<string> savedUnits = new List<string>();
                foreach (string unit in addUnit)
                {
                    // errorInfos is null when no parent error occurred, and then every added unit
                    // is kept.
                    if (errorInfos == null || !errorInfos.IsEntityKeyExist(unit))
                    {
                        savedUnits.Add(unit);
                    }
                }
                TaltalixUpLoadAddUnitDbManager addUnitManager = new TaltalixUpLoadAddUnitDbManager(context.Dao);
                // Delete runs before insert on the same list, so rows matching these values are
                // removed before the list is written.
                addUnitManager.DeleteRowBySetValue(savedUnits);
                addUnitManager.InsertRow(savedUnits);
            }
            return errorInfos;
        }
        /// <summary>
        /// 更新单位表数据
        /// </summary>
        /// <param name="updateMode"></param>
        /// <param name="context"></param>
        /// <param name="rowKeyDatas"></param>
        /// <param name="entityKeys"></param>
        /// <param name="entityValues"></param>
        /// <param name="errorInfos"></param>
        /// <param name="rowWaitingSetAuth"></param>
        /// <param name="canAlterUnit">单位允许修改内容列表</param>
        /// <returns></returns>
        private InvalidParentEntityValueErrorInfos UpdateEntityMode(int updateMode, IContext context,List<DimValueSet> rowKeyDatas,
            List<string> entityKeys, List<string[]> entityValues, InvalidParentEntityValueErrorInfos errorInfos, 
            out List<DimValueSet> rowWaitingSetAuth, HashSet<string> canAlterUnit, ref List<string> addUnit)
        {
            // A zero mode returns the incoming error info unchanged with an empty authority list.
            if (updateMode == 0)
            {
                rowWaitingSetAuth = new List<DimValueSet>(0);
                return errorInfos;
            }
            #region 提出需要更新的行
            // The first pass drops rows whose key is already in errorInfos; on the first attempt
            // errorInfos is null and every row passes. Example: on a retry after keys B and D
            // failed, rows A to E shrink to A, C and E.
            List<DimValueSet> needUpdateRowKeyDatas = new List<DimValueSet>(_updateRows.Count);
            List<string> needUpdateEntityKeysList = new List<string>(_updateRows.Count);
            List<string[]> needUpdateEntitysValue = new List<string[]>(_updateRows.Count);
            int indexOfAllRowValue = -1;
            // indexOfAllRowValue tracks the position in entityKeys so the matching entries of
            // rowKeyDatas and entityValues are picked.
            foreach (string eachKeyDataRow in entityKeys)
            {
                indexOfAllRowValue++;
                if (!IsRowInErrorRows(eachKeyDataRow, errorInfos))
                {
                    needUpdateRowKeyDatas.Add(rowKeyDatas[indexOfAllRowValue]);
                    needUpdateEntityKeysList.Add(eachKeyDataRow);
                    needUpdateEntitysValue.Add(entityValues[indexOfAllRowValue]);
                }
            }
            // If every row is excluded, nothing is queried or committed.
            if (needUpdateRowKeyDatas.Count == 0)
            {
                rowWaitingSetAuth = new List<DimValueSet>(0);
                return errorInfos;
            }
            #endregion

            // Filled by the existence check below and read by UpdateEntityByMode for the authority
            // grants.
            rowWaitingSetAuth = new List<DimValueSet>(_updateRows.Count);
            #region 记录单位权限，用于设置单位权限记录
            // Existence is checked against every version, with no period filter. A unit that
            // exists in any period is not treated as new and gets no owner grant. Only keys absent
            // from all versions reach SetEntityAuthority, and none in mode 4, which adds no units.
            IEntityTable allEntityTable = GetEntityTableWithAllVersion(context);
            // The lookup uses the row key against a table cached for the instance, so it reflects
            // the rows present when that table was first loaded, not commits made since.
            foreach (DimValueSet rowKeyData in needUpdateRowKeyDatas)
            {
                IDataRow dataRow = allEntityTable.FindRow(rowKeyData);
                if (dataRow == null && updateMode != (int)EntityUpdateModeEnum.UpdateExistEntityButNotAddNewEntity)
                {
                    rowWaitingSetAuth.Add(rowKeyData);
                }
            }
            #endregion

            // Unlike the all-version table, this query is limited to the batch keys and the
            // instance period, and it is the table that receives the writes and the commit.
            IEntityTable entityTable = GetEntityTable(context, needUpdateEntityKeysList, (EntityUpdateModeEnum)updateMode);
            // hasNewVerion picks which CommitChanges overload runs; hasParentError triggers the
            // retry once the table is disposed.
            bool hasNewVerion = false;
            bool hasParentError = false;
            
                try
                {
                    // Mode 5 always disables the parent check, overriding the value from the
                    // constructor or setter.
                    if (5 == updateMode)
                    {
                        this._isCheckParentExist = false;
                    }
                    // Set before any row changes, so the table has one parent-check setting for
                    // the whole batch.
                    entityTable.CheckParentExists = this._isCheckParentExist;
                    indexOfAllRowValue = -1;

                    foreach (DimValueSet eachRowKeyData in needUpdateRowKeyDatas)
                    {
                        indexOfAllRowValue++;
                        // Builds a key holding exactly the table's row dimensions, copying each
                        // dimension's value from the row key.
                        DimValueSet keys = new DimValueSet(entityTable.RowDimensions);
                        for (int i = 0, len = keys.Count; i < len; i++)
                        {
                            keys[keys.Dimensions[i]] = eachRowKeyData[keys.Dimensions[i]];
                        }
                        // isRowExist reflects the period-filtered table, unlike the all-version
                        // check above, and also supplies isInsert for the field permission check.
                        IDataRow unitDataRow = entityTable.FindRow(keys);
                        bool isRowExist = (unitDataRow != null);

                        // The mode decides per row whether to add a version, update in place or
                        // skip; a continue skips the cell writes for that row.
                        switch (updateMode)
                        {
                            // Mode 2 adds a version for every row, whether or not it already
                            // exists.
                            case 2:
                                unitDataRow = entityTable.X_AddEntityVersionAndModifyDeleteOldVersionsByPeriod(keys);
                                hasNewVerion = true;
                                break;
                            // Mode 1 adds a version only for missing rows; existing rows are
                            // updated in place with the table's UpdateVersion set to the invalid
                            // marker.
                            case 1:
                                if (!isRowExist)
                                {
                                    unitDataRow = entityTable.X_AddEntityVersionAndModifyDeleteOldVersionsByPeriod(keys);
                                    hasNewVerion = true;
                                }
                                else
                                {
                                    (entityTable as IDataTable).UpdateVersion = TableDefine.DateVersionInvalidValue;
                                }
                                break;
                            // Existing rows are written only when their key is in canAlterUnit;
                            // missing rows are added with a version and remembered in addUnit.
                            case (int)EntityUpdateModeEnum.UpdateFmdmEntityButNotDwEntity:
                                if (isRowExist)
                                {
                                    //当行存在时 只更新单位内容不增加单位数据
                                    if (!canAlterUnit.Contains(keys[GetEntityDimension(context)].ToString()))
                                    {
                                        // Existing but not permitted: the row is skipped with no
                                        // log entry and no error flag.
                                        continue;
                                    }
                                    else
                                    {
                                        (entityTable as IDataTable).UpdateVersion = TableDefine.DateVersionInvalidValue;
                                    }
                                }
                                else
                                {
                                    //当行不存在时 增加单位and增加头版本
                                    addUnit.Add(keys[GetEntityDimension(context)].ToString());
                                    // addUnit travels by ref through any retry, and
                                    // UpdateEntityByMode later removes keys found in the
                                    // parent-error set.
                                    unitDataRow = entityTable.X_AddEntityVersionAndModifyDeleteOldVersionsByPeriod(keys);
                                    hasNewVerion = true;
                                }
                                break;
                            // Mode 3 skips rows that already exist for the period and adds the
                            // rest.
                            case 3:
                                if (isRowExist)
                                {
                                    continue;
                                }
                                unitDataRow = entityTable.X_AddEntityVersionAndModifyDeleteOldVersionsByPeriod(keys);
                                hasNewVerion = true;
                                break;
                            // Existing rows are updated in place; missing rows are recorded for
                            // NewEntitysWhenMode4 and skipped.
                            case (int)EntityUpdateModeEnum.UpdateExistEntityButNotAddNewEntity:
                                if (isRowExist)
                                {
                                    (entityTable as IDataTable).UpdateVersion = TableDefine.DateVersionInvalidValue;
                                }
                                else
                                {
                                    AddNewEntitysWhenMode4(keys[GetEntityDimension(context)].ToString());
                                    continue;
                                }
                                break;
                            //只更新单位内容不增加新单位
                            //case 5: (duplicate label of mode 5 above; this block's meaning is mode 4's, handled above)
                                if (isRowExist)
                                {
                                }
                                else
                                    continue;
                                break;
                            // Any other value throws ArgumentException before the commit, and the
                            // finally block still disposes the table.
                            default:
                                throw new ArgumentException("实体更新模式值不合法", "updateMode");
                        }

                        // needUpdateEntitysValue is aligned with needUpdateRowKeyDatas, so the
                        // same index gives this row's values.
                        string[] eachRowValues = needUpdateEntitysValue[indexOfAllRowValue];
                        for (int indexOfRowColDefines = 0; indexOfRowColDefines < _fieldDefines.Count; indexOfRowColDefines++)
                        {
                            FieldDefine fielDefineOfPerCol = _fieldDefines[indexOfRowColDefines];
                            // Cells past the end of the row read as null; this happens when rows
                            // are shorter than the field list, which CheckArgument allows when the
                            // last field is input-order.
                            string rowColValue = indexOfRowColDefines < eachRowValues.Length ? eachRowValues[indexOfRowColDefines] : null;
                            // isInsert is true for rows that did not exist, so the field's
                            // permission is checked as an insert rather than an update.
                            if (IsFieldCanWrite(unitDataRow, fielDefineOfPerCol, !isRowExist))
                            {
                                try
                                {
                                    // Date and datetime cells are normalized to fixed text formats
                                    // before SetAsString; cells of other types pass through
                                    // unchanged.
                                    if (fielDefineOfPerCol.Type == FieldType.ftDate)
                                    {
                                        DateTime dt;
                                        // A value that will not parse whole is cut to its first
                                        // ten characters and parsed again, so a date followed by
                                        // trailing text is accepted; a null or shorter value
                                        // throws and is logged below.
                                        if (!DateTime.TryParse(rowColValue, out dt))
                                        {
                                            rowColValue = rowColValue.Substring(0, 10);
                                            dt = DateTime.Parse(rowColValue);
                                        }
                                        // The output is year, month and day joined by literal
                                        // hyphens, whatever date separator the current culture
                                        // uses.
                                        rowColValue = dt.ToString("yyyy'-'MM'-'dd");
                                    }
                                    else if (fielDefineOfPerCol.Type == FieldType.ftDateTime)
                                    {
                                        // Datetime cells get no truncation fallback: a failed
                                        // parse goes straight to the catch.
                                        DateTime dt = DateTime.Parse(rowColValue);
                                        // HH is the 24-hour clock, and the unquoted colons are the
                                        // culture's time separator, unlike the quoted hyphens.
                                        rowColValue = dt.ToString("yyyy'-'MM'-'dd HH:mm:ss");
                                    }
                                    unitDataRow.SetAsString(fielDefineOfPerCol, rowColValue);
                                }
                                catch (Exception e)
                                {
                                    // A failed cell sets the error flag and is logged, but the
                                    // loop moves on to the next cell and the row is still
                                    // committed.
                                    _hasErrorInfo = true;
                                    LogSetFieldValueHasException(eachRowKeyData, _entityTableCode, fielDefineOfPerCol, rowColValue, e, Context.GetRolContext(context).UserID);
                                }
                            }
                        }

                    }

                    // The commit runs once for the whole batch, after every row and cell has been
                    // processed.
                    try
                    {
                        // When any version was added, the period and task id are passed to the
                        // commit.
                        if (hasNewVerion)
                        {
                            entityTable.CommitChanges(true, true, this._period, this._taskId);
                        }
                        else
                        {
                            entityTable.CommitChanges(true, true);
                        }
                    }
                    catch (InvalidParentEntityValueException ipe)
                    {
                        // The first parent error creates the error set; a retry arrives with a
                        // non-null set, so a second parent error throws instead of looping.
                        if (errorInfos == null)
                        {
                            errorInfos = new InvalidParentEntityValueErrorInfos();
                        }
                        else
                        {
                            throw new ApplicationException("连续两次因为父节点设置错误导致提交单位更新失败，请检查EntityTableImpl.CheckOneRow方法是否正确");
                        }
                        _hasErrorInfo = true;
                        hasParentError = true;
                        // Keys rejected by the commit join errorInfos, and the retry below leaves
                        // them out. Example: five rows with two bad parents retry as three; if
                        // those commit, the two keys are returned and the run reports false.
                        errorInfos.Combine((InvalidEntityErrorInfos)ipe.EntityErrorInfos);
                    }
                    catch (Exception e)
                    {
                        // Any other commit failure sets the flag, is logged and is rethrown as
                        // ApplicationException, so neither a retry nor the authority grants
                        // follow.
                        _hasErrorInfo = true;
                        string allMsg = string.Format("在表{0}进行提交时，发生如下异常：{1}，请检查JIO中的FMDM表相关数据", _entityTableCode, e.Message);
                        LogCommitTableHasException(_entityTableCode, e, Context.GetRolContext(context).UserID);
                        throw new ApplicationException(allMsg);
                    }
                }
                finally
                {
                    // Only the period-filtered table is disposed here; the cached all-version
                    // table lives on until Dispose.
                    if (entityTable != null)
                    {
                        entityTable.Dispose();
                    }
                }
                // The retry runs after disposal with a fresh query for the surviving rows, and its
                // out list replaces rowWaitingSetAuth.
                if (hasParentError)
                {
                    return UpdateEntityMode(updateMode, context, needUpdateRowKeyDatas, needUpdateEntityKeysList, needUpdateEntitysValue, errorInfos,
                                            out rowWaitingSetAuth, canAlterUnit,ref addUnit);
                }
                return errorInfos;
        }

        #endregion

        #region 处理实体
        #region 获取主体的每一行的实体标识对象
        /// <summary>
        /// Reads the cell at the business-key column and wraps it as a dimension value set on the
        /// entity dimension; it returns false, after logging why, when the row is too short or the
        /// cell is empty.
        /// </summary>
        private bool TryGetEachRowKeyData(string[] eachRowValues, IContext context, out DimValueSet entityKeyData, out string entityKey)
        {
            // The column index is computed once per instance from _fieldDefines.
            int dwzdmIndex = GetDwzdmIndex();
            entityKeyData = null;
            entityKey = null;

            //当前行的长度小于 具有实体主键性质的指标培植的索引值
            if (eachRowValues.Length <= dwzdmIndex)
            {
                // Example: with the key at index 3, a row of three values has no cell 3 and is
                // rejected.
                _hasErrorInfo = true;
                _errorMsgBuilder.Length = 0;
                _errorMsgBuilder
                    .Append("更新单位列值：")
                    .Append(string.Join(" ", eachRowValues))
                    .Append(" 有误：")
                    .Append("单位的列值个数")
                    .Append(eachRowValues.Length).Append("不正确，与主代码位置").Append(dwzdmIndex)
                    .Append("有冲突，无法获取实体代码！");
                LogDwzdmLengthLowerTotalColLenth(eachRowValues, dwzdmIndex, Context.GetRolContext(context).UserID);
                return false;
            }
            entityKey = eachRowValues[dwzdmIndex];
            // Null and empty keys are rejected; whitespace-only keys pass.
            if (string.IsNullOrEmpty(entityKey))
            {
                _hasErrorInfo = true;
                _errorMsgBuilder.Length = 0;
                _errorMsgBuilder.Append("更新单位列值：").Append(string.Join(" ", eachRowValues))
                    .Append(" 有误：").Append("列值").Append(dwzdmIndex).Append("处对应的主代码值为空！");
                LogDwzdmValueIsEmpty(eachRowValues, dwzdmIndex, Context.GetRolContext(context).UserID);
                return false;
            }
            // Only the entity dimension is set, so the key carries no period value.
            NameValueSet bizKeyData = new NameValueSet();
            bizKeyData[GetEntityDimension(context)] = entityKey;
            entityKeyData = bizKeyData.ToDimValueSet();
            return true;
        } 
        #endregion
        #region 设置某个实体的访问授权

        /// <summary>
        /// 设置某个实体的访问授权
        /// </summary>
        /// <param name="eachRowKeyData"></param>
        /// <param name="context"></param>
        private void SetEntityAuthority(DimValueSet eachRowKeyData, IContext context)
        {
            // Failures are caught and logged so that one failed grant does not stop the grants for
            // the remaining rows.
            try
            {
                EntityViewDefine roundEntityView =
                    DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController()
                        .GetDefaultEntityViewByTable(this._entityTableDefine.ID);
                // The resource category comes from the table's default entity view and the
                // instance data area; when none is found the grant is skipped without a log entry.
                com.miletra.authority.resources.ResourceCategory dataAuthority = DataAuthority.GetTableResource(roundEntityView, _dataArea);
                if (dataAuthority != null)
                {
                    ROLContext rolContext = Context.GetRolContext(context);
                    // Forces the owner control string for the current user on this entity key.
                    dataAuthority.ControlStringManager.forceControlString(rolContext.UserID,
                                                                          eachRowKeyData[GetEntityDimension(context)],
                                                                          dataAuthority.OperationSet.GetOwnerControlString());
                }
            }
            catch (Exception exceptionOfSetAuth)
            {
                LogSetEntityAuthorityFailure(context, eachRowKeyData, exceptionOfSetAuth);
            }
        }

        /// <summary>
        /// 设置收到授权失败，，记录到单位基础数据
        /// </summary>
        /// <param name="context"></param>
        /// <param name="eachRowKeyData"></param>
        /// <param name="exceptionOfSetAuth"></param>
        private void LogSetEntityAuthorityFailure(IContext context, DimValueSet eachRowKeyData, Exception exceptionOfSetAuth)
        {
            // Unlike the per-cell warnings, this entry is both stored in the database and shown in
            // the UI.
            LogInfoForShow log = new LogInfoForShow(LogKind.Warning,
                                  ResImportEntity.ImportEntity, string.Format(
                                  ResImportEntity.SetEntityAuthorityWithEx, eachRowKeyData, exceptionOfSetAuth.Message), _moduleName, Context.GetRolContext(context).UserID);
            log.IsLogToDb = true;
            log.IsShowInUi = true;
            _logInfos.Add(log);
        }

        #endregion
        #region 判断指标是否可以写入
        /// <summary>
        /// 判断指标是否可以写入
        /// </summary>
        /// <param name="dataRow">数据行对象</param>
        /// <param name="fieldDefine">指标对象</param>
        /// <param name="isInsert">当前操作是插入单位数据，不检查单位主键</param>
        /// <returns></returns>
        private bool IsFieldCanWrite(IDataRow dataRow, FieldDefine fieldDefine, bool isInsert)
        {
            //单位主键不能写入
            if (fieldDefine.ID == _fieldDefines[GetDwzdmIndex()].ID)
            {
                // The business-key column is not written, since it identifies the row.
                return false;
            }
            //计算类单位别指标不能写入
            if (!string.IsNullOrEmpty(fieldDefine.Calculation))
            {
                // Fields with a calculation expression are skipped.
                return false;
            }

            // A field missing from the queried row throws ArgumentException; this call sits
            // outside the per-cell catch, so the error leaves UpdateEntityMode after the table is
            // disposed.
            int fieldIndex = dataRow.FieldsInfo.IndexOf(fieldDefine);
            if (fieldIndex == -1)
            {
                throw new ArgumentException(
                    string.Format("在查询数据行{1}中没有查找指标{0}", fieldDefine.ID, dataRow.RowKeyData));
            }
            //没有写入权限不能写入
            if (!dataRow.FieldsInfo.GetCanWrite(fieldIndex, isInsert))
            {
                // Checked after the key and calculation tests, so permission is only asked for
                // fields that pass them.
                return false;
            }
            //当指标类型为时期指标和单位主键时 不允许写入
            if (fieldDefine.ValueType == FieldValueType.fv_Period
                || fieldDefine.ValueType == FieldValueType.fv_InputOrder)
            {
                // Period and input-order fields are skipped even when writable.
                return false;
            }

            return true;
        }
        #endregion
        #region 查询单位对象
        /// <summary>
        /// 查询单位对象
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityKeys"></param>
        /// <param name="entityUpdateEnum">单位更新枚举</param>
        /// <returns></returns>
        private IEntityTable GetEntityTable(IContext context, List<string> entityKeys, EntityUpdateModeEnum entityUpdateEnum)
        {
            // Dimension names are resolved once per instance and reused.
            string dwzdmDim = GetEntityDimension(context);
            string periodDim = GetPeriodDimension(context);

            IEntityQuery eachQuery = DefaultDataAccessProvider.NewEntityQuery(context);
            // In UpdateFmdmEntityButNotDwEntity mode calculated fields stay out of the query;
            // IsFieldCanWrite rejects them before looking them up in the row, so their absence
            // raises no error.
            foreach (FieldDefine fieldDefine in _fieldDefines)
            {
                // MonthImport 更新单位时排除基期、预算指标
                if (entityUpdateEnum != EntityUpdateModeEnum.UpdateFmdmEntityButNotDwEntity)
                {
                    eachQuery.AddColumn(fieldDefine);
                } else {
                    if (string.IsNullOrEmpty(fieldDefine.Calculation))
                    {
                        eachQuery.AddColumn(fieldDefine);
                    }
                }
            }

            eachQuery.DataAreaCode = this._dataArea;//指定了数据区 获取实体授权时，一定会以当前的实体表为单位
            // Rows are limited to the batch keys on the entity dimension and to the instance
            // period through the master keys.
            eachQuery.SetDimensionFilterValueList(dwzdmDim, entityKeys);
            eachQuery.MasterKeys = new NameValueSet();
            eachQuery.MasterKeys[periodDim] = this._period;
            // Authority filtering is off, so rows the current user cannot see are still found and
            // updated.
            eachQuery.FilterRowByAuthority = false;
            //不需要根据当前用户过滤数据
            EntityViewDefine eachView = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController()
                .GetDefaultEntityViewByTable(this._entityTableDefine.ID);
            // A table with no default entity view cannot be queried, so the method throws before
            // executing.
            if (eachView == null)
            {
                throw new
                    NullReferenceException(
                    string.Format("无法查询到存储表{0}对应的默认实体视图", this._entityTableDefine.ID));
            }
            eachQuery.EntityView = eachView;
            IEntityTable table = eachQuery.ExecuteQuery(context);
            return table;
        }

        /// <summary>
        /// Cached all-version query, built on first use and released only by Dispose.
        /// </summary>
        private IEntityTable _allEntityTableWithVersion;

        /// <summary>
        /// 查询全部版本的实体表数据
        /// 存储表的时期限制去掉
        /// </summary>
        /// <returns></returns>
        private IEntityTable GetEntityTableWithAllVersion(IContext context)
        {
            // Loaded once per instance, so later calls and retries check existence against the
            // same snapshot.
            if (this._allEntityTableWithVersion == null)
            {

                IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
                entityQuery.DataAreaCode = this._dataArea;//指定了数据区 获取实体授权时，一定会以当前的实体表为单位
                EntityViewDefine eachView = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController()
                    .GetDefaultEntityViewByTable(this._entityTableDefine.ID);
                if (eachView == null)
                {
                    throw new
                        NullReferenceException(
                            string.Format("无法查询到存储表{0}对应的默认实体视图", (this._entityTableDefine as BaseDefine).ID));
                }
                entityQuery.EntityView = eachView;
                // No columns, key filter or master keys are set, so the query covers every row of
                // the view across all versions; it is only used for row lookup by key.
                entityQuery.QueryVersionDate = TableDefine.DateVersionForAll;
                this._allEntityTableWithVersion = entityQuery.ExecuteQuery(context);
            }
            return this._allEntityTableWithVersion;
        }

        /// <summary>
        /// 根据主键获取实体表
        /// </summary>
        /// <param name="context"></param>
        /// <param name="masterKeys"></param>
        /// <returns></returns>
        private IEntityTable GetEntityTable(IContext context, NameValueSet masterKeys)
        {
            // Adds every field as a column and filters by the given master keys instead of a key
            // list; authority filtering and version date are not set here.
            IEntityQuery eachQuery = DefaultDataAccessProvider.NewEntityQuery(context);
            foreach (FieldDefine fieldDefine in this._fieldDefines)
            {
                eachQuery.AddColumn(fieldDefine);
            }

            eachQuery.DataAreaCode = this._dataArea;//指定了数据区 获取实体授权时，一定会以当前的实体表为单位
            eachQuery.MasterKeys = masterKeys;
            EntityViewDefine eachView = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController()
                .GetDefaultEntityViewByTable(this._entityTableDefine.ID);
            if (eachView == null)
            {
                throw new
                    NullReferenceException(
                    string.Format("无法查询到存储表{0}对应的默认实体视图", this._entityTableDefine.ID));
            }
            eachQuery.EntityView = eachView;
            IEntityTable table = eachQuery.ExecuteQuery(context);
            return table;
        }
        #endregion
        #region 查询单位代码的列索引

        /// <summary>
        /// 查询DWZDM的索引值
        /// </summary>
        /// <returns></returns>
        private int GetDwzdmIndex()
        {
            // -1 marks the index as not yet computed.
            if (this._dwzdmIndex == -1)
            {
                // Asks for the table's non-period business-key field; a table without one throws.
                FieldDefine fieldDefine = DataInputCommon.GetDwzdmFieldInBizkey(this._entityTableCode);
                if (fieldDefine == null)
                {
                    throw new ApplicationException(string.Format("存储表{0}没有非时期实体主键", this._entityTableCode));
                }
                int intIndex = 0;
                bool isSetIndex = false;
                // The index is that field's position in _fieldDefines, matched by ID. Example:
                // fields period, code and name with code as the key give index 1.
                foreach (FieldDefine eachField in this._fieldDefines)
                {
                    if (eachField.ID == fieldDefine.ID)
                    {
                        isSetIndex = true;
                        break;
                    }
                    intIndex++;
                }
                // Throws when the key field is missing from _fieldDefines, so callers never
                // receive -1.
                if (!isSetIndex)
                {
                    throw new ApplicationException(string.Format("查询的指标列表有误，没有非时期主键指标"));
                }
                this._dwzdmIndex = intIndex;
            }
            return this._dwzdmIndex;
        } 
        #endregion

        #region 命名属性
        /// <summary>
        /// Holds -1 until GetDwzdmIndex computes it.
        /// </summary>
        private int _dwzdmIndex = -1;
        /// <summary>
        /// 维度代号
        /// </summary>
        private string _entityDimension;
        /// <summary>
        /// 时期维度
        /// </summary>
        private string _periodDimension;
        #region 单位代号对应对象
        /// <summary>
        /// Resolved from the task on first use and cached, so the first context passed decides the
        /// value for the instance; GetPeriodDimension uses the same helper with true.
        /// </summary>
        private string GetEntityDimension(IContext context)
        {
            // An empty resolved name counts as unset and is looked up again on the next call.
            if (string.IsNullOrEmpty(this._entityDimension))
            {
                this._entityDimension = DataInputCommon.GetEntityDimName(context, this._taskId, false);
            }
            return this._entityDimension;
        }
        #endregion
        #region 时期代号获取方式
        /// <summary>
        /// Cached the same way as the entity dimension; it is used to set the period master key in
        /// GetEntityTable.
        /// </summary>
        private string GetPeriodDimension(IContext context)
        {
            if (string.IsNullOrEmpty(this._periodDimension))
            {
                this._periodDimension = DataInputCommon.GetEntityDimName(context, this._taskId, true);
            }
            return this._periodDimension;
        }
        #endregion
        /// <summary>
        /// 判断行是否已经错误行
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="errorInfos"></param>
        /// <returns></returns>
        private bool IsRowInErrorRows(string entityKey, InvalidParentEntityValueErrorInfos errorInfos)
        {
            // A null set means no row has failed yet.
            if (errorInfos == null)
            {
                return false;
            }
            return errorInfos.IsEntityKeyExist(entityKey);
        } 
        #endregion

        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Releases the cached all-version table and clears the field, so a second call does
        /// nothing and a later update would query the table again.
        /// </summary>
        public void Dispose()
        {
            if (_allEntityTableWithVersion != null)
            {
                _allEntityTableWithVersion.Dispose();
                _allEntityTableWithVersion = null;
            }
        }

        #endregion
    }
}
