/*
 * Sends parsed ASI field data to one insert handler per target table. AddAsiFieldInfoWithTableInfo
 * creates each handler the first time its table appears. It uses InsertFmdmTable for the table
 * whose ID matches the fmdm table and InsertToTable for all others, and relays each handler's
 * RecordLog through this class's event. Later calls send a column value to the handler for its
 * table, pass sq values, dwzdm values and line ends to every handler, and Finish completes each
 * handler's insert. A table's fields must be registered before values for that table are added.
 */
using CaltaFen.Framework;
using CaltaFen.JavaLib;
using CaltaFen.Library;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataTransfer;
using CaltaFen.ROL.DataTransfer.Interface;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.UI.Common;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using System.Collections.Generic;
using System.Data.Common;
using DataAccessDefaultDataAccessProvider = CaltaFen.ROL.DataAccess.DefaultDataAccessProvider;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.DataTransfer.AscParam;
using CaltaFen.ROL.DataTransfer.AscParamMap;

namespace CaltaFen.ROL.DataTransfer.AsiTransferBusiness
{
    /// <summary>
    /// 将数据插入对应表
    /// </summary>
    internal class InsertToTables
    {
        /// <summary>
        /// One handler per TableDefine key; later field infos with the same key reuse the handler
        /// already stored.
        /// </summary>
        readonly Dictionary<TableDefine, InsertToTable> _insertToTables = new Dictionary<TableDefine, InsertToTable>();
        private readonly TableDefine _fmdmTableDefine;
        private readonly FieldDefine _dwmcFieldDefineValueSource;
        private readonly IAsiFieldInfo _dwmcFieldInfo;
        private readonly int _taskId;
        private readonly string _period;
        private readonly string _dataArea;
        private readonly int _entityUpdateMode;
        private readonly AsiSjEntityMap _sjEntityMap;
        private readonly bool _checkParent;
        private readonly IAsiFieldInfo _ascDwzdmFieldInfo;

        /// <summary>
        /// These values are only kept here and are passed on when the InsertFmdmTable handler is
        /// created.
        /// </summary>
        public InsertToTables(TableDefine fmdmTableDefine, IAsiFieldInfo dwmcFieldInfo, 
            IAsiFieldInfo ascDwzdmFieldInfo,
            FieldDefine dwmcFieldDefineValueSource, int taskId, string period, string dataArea, 
            int entityUpdateMode, AsiSjEntityMap sjEntityMap,bool checkParent)
        {
            _fmdmTableDefine = fmdmTableDefine;
            _dwmcFieldInfo = dwmcFieldInfo;
            _dwmcFieldDefineValueSource = dwmcFieldDefineValueSource;
            _taskId = taskId;
            _period = period;
            _dataArea = dataArea;
            _entityUpdateMode = entityUpdateMode;
            _sjEntityMap = sjEntityMap;
            _checkParent = checkParent;
            _ascDwzdmFieldInfo = ascDwzdmFieldInfo;
        }

        internal void AddAsiFieldInfoWithTableInfo(AsiFieldInfoWithTableInfo asiFieldInfo)
        {
            InsertToTable insertToTable;
            if (!_insertToTables.TryGetValue(asiFieldInfo.TableInfos.TableDefine, out insertToTable))
            {
                // The fmdm table is matched by ID rather than by object, so an equal ID selects
                // the special handler even when the TableDefine instance differs.
                if (asiFieldInfo.TableInfos.TableDefine.ID == _fmdmTableDefine.ID)
                {
                    insertToTable = new InsertFmdmTable(asiFieldInfo.TableInfos, _dwmcFieldInfo,_ascDwzdmFieldInfo,
                        _dwmcFieldDefineValueSource, _taskId, _period, _dataArea, _entityUpdateMode, _sjEntityMap,_checkParent);
                    // Subscribing right after construction lets log entries from either handler
                    // type reach subscribers of this class's RecordLog.
                    insertToTable.RecordLog += InsertTableOnRecordLog;
                }
                else
                {
                    insertToTable = new InsertToTable(asiFieldInfo.TableInfos);
                    insertToTable.RecordLog += InsertTableOnRecordLog;
                }
                _insertToTables.Add(asiFieldInfo.TableInfos.TableDefine, insertToTable);
            }
            insertToTable.AddAsiFieldInfoWithTableInfo(asiFieldInfo);
        }

        /// <summary>
        /// Passes the handler's own sender through unchanged, so subscribers can tell which table
        /// handler raised the entry.
        /// </summary>
        private void InsertTableOnRecordLog(object sender, LogInfoForShow logInfo)
        {
            RecordLog?.Invoke(sender, logInfo);
        }

        internal event RecordLogInfo RecordLog;

        internal void AddAsiFieldInfoValues(AsiFieldInfoWithTableInfo asiFieldInfo,string value)
        {
            // Indexes the dictionary directly, so a value for a table whose fields were never
            // registered throws KeyNotFoundException.
            _insertToTables[asiFieldInfo.TableInfos.TableDefine].AddColumnValue(asiFieldInfo,value);
        }

        internal void AddSqValue(string value)
        {
            foreach (var kvp in _insertToTables)
            {
                kvp.Value.AddSqValue(value);
            }
        }

        internal void LineEnd(bool hasError,IContext context)
        {
            // A new set is created for each line and passed by reference to every handler in turn
            // before its AddEnd. Any change one handler makes to it, or any set it swaps in, is
            // seen by the handlers after it in dictionary enumeration order.
            HashSet<string> lastInvalidEntitys = new HashSet<string>();
            foreach (var kvp in _insertToTables)
            { 
                kvp.Value.SetInvalidEntitys(ref lastInvalidEntitys);
                kvp.Value.AddEnd(hasError,context);
            }
        }

        internal void AddAsiFieldInfoEnd()
        {
            foreach (var kvp in _insertToTables)
            {
                kvp.Value.AddAsiFieldInfoEnd();
            }
        }

        /// <summary>
        /// This overload sends the same dwzdm value to every handler, while the overload below
        /// sends it only to the handler for the field's table.
        /// </summary>
        internal void AddDwzdmValue(string dwzdmValue)
        {
            foreach (var insertToTable in _insertToTables.Values)
            {
                insertToTable.AddDwzdmValue(dwzdmValue);
            }
        }

        public void AddDwzdmValue(AsiFieldInfoWithTableInfo fieldInfo, string value)
        {
            // Like AddAsiFieldInfoValues, this throws KeyNotFoundException if the field's table
            // has no handler yet.
            _insertToTables[fieldInfo.TableInfos.TableDefine].AddDwzdmValue(fieldInfo,value);
        }

        /// <summary>
        /// Calls FinishInsert on every handler with the same context, after all lines have been
        /// added.
        /// </summary>
        public void Finish(IContext context)
        {
            foreach (var insertToTable in _insertToTables.Values)
            {
                insertToTable.FinishInsert(context);
            }
        }
    }
}
