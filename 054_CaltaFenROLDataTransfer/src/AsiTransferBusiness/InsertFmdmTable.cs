/*
 * Buffers rows for a target table and, for each batch, first writes the row keys as entities into
 * the Dw table, then runs an entity update of the collected rows against _tableDefine. Rows come
 * in through the base class's AddColumnValue, AddDwzdmValue and AddEnd calls. Values of the
 * _dwmcFieldInfo column are also copied into _dwmcValues, which stays index-aligned with
 * _allDwzdm. ImportData calls ImportDw, which loads the Dw field definitions once, resolves each
 * key into dwdm, dwlx and sjdw values through an entity query, and runs UpdateEntity on the Dw
 * table. Keys rejected there go into InvalidEntitys, and those rows are left out of the second
 * UpdateEntity call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.DataTransfer.AscParamMap;
using CaltaFen.Nep;
using CaltaFen.ROL.DataTransfer.AscParam;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.DataTransfer.AsiTransferBusiness
{
    internal class InsertFmdmTable : InsertToTable
    {
        private readonly AsiSjEntityMap _asiSjEntityMap;
        private readonly bool _checkParent;
        private readonly int _entityUpdateMode;
        /// <summary>
        /// One entry per accepted row of the _dwmcFieldInfo column, in the same order as _allDwzdm;
        /// ImportDw reads _dwmcValues[i] next to _allDwzdm[i], so both lists must grow and shrink
        /// together.
        /// </summary>
        private readonly List<string> _dwmcValues = new List<string>();
        private readonly FieldDefine _dwmcFieldDefineValueSource;
        private readonly IAsiFieldInfo _dwmcFieldInfo;
        /// <summary>
        /// Dw table field definitions: InitDwFieldDefine loads them once and every later batch
        /// reuses them.
        /// </summary>
        private FieldDefine _dwmcFieldDefineInDw;
        private FieldDefine _dwzdmFieldDefineInDw;
        private FieldDefine _dwdmFieldDefineInDw;
        private FieldDefine _dwlxFieldDefineInDw;
        private FieldDefine _sjdwFieldDefineInDw;
        private TableDefine _dwTableDefine;
        private readonly int _taskId;
        private readonly string _period;
        private readonly string _dataArea;
        /// <summary>
        /// Column order of the row arrays built in ImportDw: dwzdm, dwdm, dwmc, dwlx, sjdw.
        /// </summary>
        private List<FieldDefine> _fielidDefines;
        private readonly IAsiFieldInfo _ascDwzdmFieldInfo;

        /// <summary>
        /// taskId, period and dataArea scope every entity query and UpdateEntity call;
        /// entityUpdateMode is cast to EntityUpdateModeEnum at update time; sjEntityMap may be
        /// null, and then parents come only from existing Dw rows.
        /// </summary>
        internal InsertFmdmTable(TableInfos tableInfos, IAsiFieldInfo dwmcFieldInfo, IAsiFieldInfo ascDwzdmFieldInfo, FieldDefine dwmcFieldDefineValueSource,int taskId, string period,string dataArea,int entityUpdateMode,AsiSjEntityMap sjEntityMap,bool checkParent)
            : base(tableInfos)
        {
            this._dwmcFieldDefineValueSource = dwmcFieldDefineValueSource;
            this._dwmcFieldInfo = dwmcFieldInfo;
            this._taskId = taskId;
            this._period = period;
            this._dataArea = dataArea;
            this._entityUpdateMode = entityUpdateMode;
            this._asiSjEntityMap = sjEntityMap;
            this._checkParent = checkParent;
            _ascDwzdmFieldInfo = ascDwzdmFieldInfo;
        }
        public override void AddColumnValue(AsiFieldInfoWithTableInfo asiFieldInfo, string value)
        {
            base.AddColumnValue(asiFieldInfo, value);
            // Reference comparison, so only values for this exact field info instance are copied;
            // the base call has already buffered the value like any other column.
            if (_dwmcFieldInfo == asiFieldInfo.FieldInfo)
            {
                _dwmcValues.Add(value);
            }
        }
        /// <summary>
        /// On an error row the base class drops the row's buffered values and, where one was added,
        /// its _allDwzdm entry; removing the last _dwmcValues entry here keeps the two lists the
        /// same length, provided the failing row's dwmc value was added.
        /// </summary>
        public override void AddEnd(bool hasError, IContext context)
        {
            if(hasError)
            {
                if (_dwmcValues.Count > 0)
                {
                    _dwmcValues.RemoveAt(_dwmcValues.Count -1);
                }
            }
            base.AddEnd(hasError, context);
        }
        /// <summary>
        /// Returns 0 without touching the database when no dwmc values are buffered. ImportDw runs
        /// first so that the Dw entities exist and any keys rejected there are already in
        /// InvalidEntitys when rows are filtered below.
        /// </summary>
        protected override int ImportData(IContext context)
        {
            if (_dwmcValues.Count == 0)
            {
                return 0;
            }
            ImportDw(context);
            // Positions of rows whose key is in InvalidEntitys; the set can also hold keys from
            // earlier batches, or from other importers that share it through SetInvalidEntitys.
            HashSet<int> invalidRowIndex = new HashSet<int>();
            for (int i = _allDwzdm.Count - 1; i >= 0; i--)
            {
                if (InvalidEntitys.Contains(_allDwzdm[i]))
                {
                    invalidRowIndex.Add(i);
                }
            }
            // Turns the per-column lists into one string array per row, ordered like
            // _asiFieldInfos, and skips invalid rows; e.g. with 3 rows and row 1 invalid, the
            // result holds rows 0 and 2.
            List<string[]> asiFieldInfoValues = new List<string[]>(_asiFieldInfos.Count);
            List<FieldDefine> fieldDefines = new List<FieldDefine>();
            int count = _allDwzdm.Count;
            for (int i = 0; i < count; i++)
            {
                if (!invalidRowIndex.Contains(i))
                {
                    string[] rowValues = new string[_asiFieldInfos.Count];
                    int index = 0;
                    foreach (AsiFieldInfoWithTableInfo asiFieldInfoWithTableInfo in _asiFieldInfos)
                    {
                        rowValues[index] = _values[asiFieldInfoWithTableInfo][i];
                        index++;
                    }
                    asiFieldInfoValues.Add(rowValues);
                }
            }
            // Field order passed to UpdateEntity matches the array order built above; the column
            // buffers are emptied here for the next batch.
            foreach (AsiFieldInfoWithTableInfo asiFieldInfoWithTableInfo in this._asiFieldInfos)
            {
                fieldDefines.Add(asiFieldInfoWithTableInfo.FieldDefine);
                _values[asiFieldInfoWithTableInfo].Clear();
            }

            // Batch size, counting rows that were already known to be invalid.
            count = this._allDwzdm.Count;
            this._allDwzdm.Clear();
            _dwmcValues.Clear();

            using (var importer = new UpdateEntity(_taskId, _period, _dataArea, _tableDefine, fieldDefines, asiFieldInfoValues, _checkParent))
            {
                InvalidEntityErrorInfos invalidEntityErrorInfos;
                importer.DoUpdateEntity((EntityUpdateModeEnum)_entityUpdateMode, context, out invalidEntityErrorInfos);
                if (invalidEntityErrorInfos != null)
                {
                    foreach (InvalidEntityValueInfo invalidEntityErrorInfo in invalidEntityErrorInfos)
                    {
                        LogUpdateEntityError(invalidEntityErrorInfo);
                        InvalidEntitys.Add(invalidEntityErrorInfo.EntityKey);
                    }
                }
                // Batch size minus the current size of the whole InvalidEntitys set, e.g. 500 rows
                // with 3 entries in the set gives 497; the result is added to the running total
                // and returned.
                int addCount = count - this.InvalidEntitys.Count;
                _addCount += addCount;
                return addCount;
            }
        }

        /// <summary>
        /// Reports only the update count, because this subclass's ImportData never calls
        /// DeleteDataInTable.
        /// </summary>
        protected override void LogImportTableFinished()
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Detail, ResAsiUpTransfer.UpdateForm, string.Format(ResAsiUpTransfer.UpdateEntityFinished, _tableDefine.TableName, _addCount, LogInfoForShow.GetTimeSpanStr(DateTime.Now - _startTime)));
            logInfo.IsShowInUi = false;
            this.Log(this, logInfo);
        }

        private void LogUpdateEntityError(InvalidEntityValueInfo invalidEntityErrorInfo)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Error, ResAsiUpTransfer.UpdateEntity, string.Format(ResAsiUpTransfer.UpdateEntityError, invalidEntityErrorInfo.EntityKey, invalidEntityErrorInfo.ErrorMsg));
            this.Log(this, logInfo);
        }

        /// <summary>
        /// Does its loading only once per instance: after _dwTableDefine is set it returns at once.
        /// Each field definition is fetched from XmlDataTransform for _taskId, and _fielidDefines
        /// is then built in the fixed order that ImportDw uses for its row arrays.
        /// </summary>
        private void InitDwFieldDefine(IContext context)
        {
            if (_dwTableDefine != null)
            {
                return;
            }
            if (_dwdmFieldDefineInDw == null)
            {
                _dwdmFieldDefineInDw = XmlDataTransform.GetDwDwdmFieldDefine(this._taskId, context);
            }
            if (_dwmcFieldDefineInDw == null)
            {
                _dwmcFieldDefineInDw = XmlDataTransform.GetDwDwmcFieldDefine(this._taskId, context);
            }
            if (_dwzdmFieldDefineInDw == null)
            {
                _dwzdmFieldDefineInDw = XmlDataTransform.GetDwDwzdmFieldDefine(this._taskId, context);
            }
            if (_dwlxFieldDefineInDw == null)
            {
                _dwlxFieldDefineInDw = XmlDataTransform.GetDwDwlxFieldDefine(this._taskId, context);
            }
            if (_sjdwFieldDefineInDw == null)
            {
                _sjdwFieldDefineInDw = XmlDataTransform.GetDwSjdwFieldDefine(_taskId, context);
            }
            if (_dwTableDefine == null)
            {
                _dwTableDefine = XmlDataTransform.GetDwTableDefine(_taskId, context);
            }
            _fielidDefines = new List<FieldDefine>(5);
            _fielidDefines.Add(_dwzdmFieldDefineInDw);
            _fielidDefines.Add(_dwdmFieldDefineInDw);
            _fielidDefines.Add(_dwmcFieldDefineInDw);
            _fielidDefines.Add(_dwlxFieldDefineInDw);
            _fielidDefines.Add(_sjdwFieldDefineInDw);
            // _bblxStrHash is static, so the first instance to reach this point fills it and every
            // later instance reuses it. It holds every entity key of the table that owns the field
            // referenced by the dwlx field.
            if (_bblxStrHash == null)
            {
                _bblxStrHash = new HashSet<string>();
                IDataDefinitionsRuntimeController sdCollection = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                FieldDefine _fden = sdCollection.QueryFieldDefine(_dwlxFieldDefineInDw.ReferField);
                // Throws ROLDataException when the referenced field, or the table that owns it,
                // cannot be found.
                if (_fden == null)
                {
                    throw new ROLDataException(string.Format("单位类型的引用指标【{0}】不存在。", _dwlxFieldDefineInDw.ReferField));
                }
                TableDefine _td = sdCollection.QueryTableDefine(_fden.OwnerTableID);
                if (_td == null)
                {
                    throw new ROLDataException(string.Format("报表类型指标【{0}】对应的报表类型存储表【{1}】不存在。", _fden.ID, _fden.OwnerTableID));
                }
                var entityViewDefine = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().GetDefaultEntityViewByTable(_td.ID);
                IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);

                entityQuery.DefaultTaskId = _taskId;
                entityQuery.EntityView = entityViewDefine;
                // Only the task is set on this query, so it reads all keys of that table's default
                // view.
                using (var entityTable = entityQuery.ExecuteReader(context))
                {
                    for (int i = 0; i < entityTable.Count; i++)
                    {
                        _bblxStrHash.Add(entityTable[i].EntityKey.ToString());
                    }
                }
            }
        }
        private EntityViewQuery _enttiyViewQuery;

        /// <summary>
        /// Holds the Dw table's default entity view and its key dimension for one task, period and
        /// data area, so that GetEntityQuery can build key-filtered queries again and again without
        /// looking them up each time.
        /// </summary>
        private class EntityViewQuery
        {
            private EntityViewDefine _entityView;
            private readonly int _taskId;
            private readonly string _period;
            private readonly string _dataArea;
            private readonly string _dwzdmDimension;

            /// <summary>
            /// Throws ArgumentException when the task has no Dw table or that table has no default
            /// view.
            /// </summary>
            internal EntityViewQuery(IContext context,int taskId,string peirod,string dataArea)
            {
                _taskId = taskId;
                _period = peirod;
                _dataArea = dataArea;

                TableDefine dwTableDefine = XmlDataTransform.GetDwTableDefine(taskId, context);
                if (dwTableDefine == null)
                {
                    throw new ArgumentException(string.Format("无法根据任务【{0}】查询到单位表。", taskId));
                }
                _entityView = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().GetDefaultEntityViewByTable(dwTableDefine.ID);
                if (_entityView == null)
                {
                    throw new ArgumentException(string.Format("无法查询到单位表【{0}】对应的默认视图。", dwTableDefine.ID));
                }
                _dwzdmDimension = XmlDataTransform.GetEntityDimension(_taskId, context);
            }

            /// <summary>
            /// Each call builds a new query that limits the key dimension to the given keys, sets
            /// the period master key and adds the dwdm, sjdw and dwlx columns that GetDwdmValues
            /// reads back.
            /// </summary>
            internal IEntityQuery GetEntityQuery(IContext context, List<string> dwzdms, FieldDefine dwdmField, FieldDefine dwlxfieldDefine, FieldDefine sjDwField)
            {
                IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);

                entityQuery.DefaultTaskId = this._taskId;
                entityQuery.EntityView = this._entityView;
                entityQuery.DataAreaCode = this._dataArea;
                entityQuery.MasterKeys = new com.miletra.expression.common.NameValueSet();
                entityQuery.MasterKeys["时期"] = this._period;
                entityQuery.SetDimensionFilterValueList(_dwzdmDimension, dwzdms);
                entityQuery.AddColumn(dwdmField);
                entityQuery.AddColumn(sjDwField);
                entityQuery.AddColumn(dwlxfieldDefine);

                return entityQuery;
            }
        }

        /// <summary>
        /// The Calculation formulas of the dwzdm field that GetDwdmValues accepts; in each one dwdm
        /// comes before dwlx, which matches the fallback split that takes the last character as
        /// dwlx.
        /// </summary>
        static InsertFmdmTable()
        {
            _DwzdmCalculationHash = new HashSet<string>();
            _DwzdmCalculationHash.Add("[DWDM]+[DWLX]");
            _DwzdmCalculationHash.Add("DW[DWDM]+DW[DWLX]");
            _DwzdmCalculationHash.Add("DW[DWDM]+[DWLX]");
            _DwzdmCalculationHash.Add("[DWDM]+DW[DWLX]");
        }
        private static readonly HashSet<string> _DwzdmCalculationHash;
        private static HashSet<string> _bblxStrHash;
        /// <summary>
        /// Returns the dwdm values and fills dwlx and sjdm, all three in the same order as
        /// allDwzdm. Throws NotSupportedException when the dwzdm field's Calculation is not in
        /// _DwzdmCalculationHash; a null or empty formula is shown with placeholder text in the
        /// message.
        /// </summary>
        private List<string> GetDwdmValues(List<string> allDwzdm, IContext context, out List<string> dwlx, out List<string> sjdm)
        {
            if (!_DwzdmCalculationHash.Contains(_dwzdmFieldDefineInDw.Calculation))
            {
                throw new NotSupportedException(string.Format("暂不支持主代码构成公式为【{0}】。", string.IsNullOrEmpty(_dwzdmFieldDefineInDw.Calculation) ? "空" : _dwzdmFieldDefineInDw.Calculation));
            }
            dwlx = new List<string>(allDwzdm.Count);
            sjdm = new List<string>(allDwzdm.Count);
            List<string> dwdmList = new List<string>(allDwzdm.Count);
            using (IEntityTable entityTable = GetEntityTable(context, allDwzdm))
            {
                foreach (string dwzdm in allDwzdm)
                {
                    IDataRow dataRow = entityTable.FindByEntityKey(dwzdm);
                    string dwlxValue;
                    string dwdmValue;
                    // Key not yet in the Dw table: the last character becomes dwlx and must be in
                    // _bblxStrHash, otherwise ArgumentException; the rest becomes dwdm. E.g.
                    // "1001A" gives dwlx "A" and dwdm "1001". An empty key makes Substring throw.
                    if (dataRow == null)
                    {
                        int length = dwzdm.Length - 1;
                        dwlxValue = dwzdm.Substring(length, 1);
                        if (!_bblxStrHash.Contains(dwlxValue))
                        {
                            throw new ArgumentException(string.Format("主代码【{0}】有误，其报表类型不合法。请检查单位映射配置。",dwzdm));
                        }
                        dwdmValue = dwzdm.Substring(0, length);
                    }
                    else
                    {
                        dwlxValue = dataRow.GetAsString(this._dwlxFieldDefineInDw);
                        dwdmValue = dataRow.GetAsString(_dwdmFieldDefineInDw);
                    }
                    string sjdmValue = string.Empty;
                    // The parent comes from _asiSjEntityMap when it maps this key; otherwise it is
                    // read from the existing Dw row, or left empty for a new key.
                    if (_asiSjEntityMap == null || !_asiSjEntityMap.TryGetRoSjdwEntityKeyByAscEntityKey(dwzdm, out sjdmValue))
                    {
                        sjdmValue = dataRow != null ? dataRow.GetAsString(_sjdwFieldDefineInDw) : string.Empty;
                    }
                    dwlx.Add(dwlxValue);
                    dwdmList.Add(dwdmValue);
                    sjdm.Add(sjdmValue);
                }
            }
            return dwdmList;
        }

        /// <summary>
        /// Creates the EntityViewQuery only once per instance; the caller owns the returned table
        /// and must dispose it.
        /// </summary>
        private IEntityTable GetEntityTable(IContext context, List<string> allDwzdm)
        {
            if (_enttiyViewQuery == null)
            {
                _enttiyViewQuery = new EntityViewQuery(context, _taskId, _period, _dataArea);
            }
            IEntityQuery entityQuery = _enttiyViewQuery.GetEntityQuery(context, allDwzdm, _dwdmFieldDefineInDw, _dwlxFieldDefineInDw, _sjdwFieldDefineInDw);
            return entityQuery.ExecuteReader(context);
        }

        /// <summary>
        /// Builds one five-value row per buffered key in _fielidDefines order and upserts them into
        /// the Dw table. It reads _dwmcValues[i] for each _allDwzdm[i], so both lists must have the
        /// same length. Rejected keys are added to InvalidEntitys and logged, and ImportData then
        /// leaves them out.
        /// </summary>
        private void ImportDw(IContext context)
        {
            InitDwFieldDefine(context);
            List<string> dwlxList;
            List<string> sjdmList;
            List<string> dwdmList = GetDwdmValues(_allDwzdm, context, out dwlxList, out sjdmList);

            List<string[]> asiFieldInfoValues = new List<string[]>(_allDwzdm.Count);
            for (int i = 0; i < _allDwzdm.Count; i++)
            {
                string[] rowValue = new string[5];
                rowValue[0] = _allDwzdm[i];
                rowValue[1] = dwdmList[i];
                rowValue[2] = _dwmcValues[i];
                rowValue[3] = dwlxList[i];
                rowValue[4] = sjdmList[i];
                asiFieldInfoValues.Add(rowValue);
            }
            using (var importer = new UpdateEntity(_taskId, _period, _dataArea, _dwTableDefine, _fielidDefines, asiFieldInfoValues, _checkParent))
            {
                importer.SetModuleName("Asi上传");
                InvalidEntityErrorInfos invalidEntityErrorInfos;
                importer.DoUpdateEntity((EntityUpdateModeEnum)_entityUpdateMode, context, out invalidEntityErrorInfos);
                if (invalidEntityErrorInfos != null)
                {
                    foreach (InvalidEntityValueInfo invalidEntityErrorInfo in invalidEntityErrorInfos)
                    {
                        InvalidEntitys.Add(invalidEntityErrorInfo.EntityKey);
                        LogUpdateEntityError(invalidEntityErrorInfo);
                    }
                }
            }
        }
    }
}
