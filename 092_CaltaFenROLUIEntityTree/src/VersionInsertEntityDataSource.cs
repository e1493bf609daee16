/*
 * Supplies import rows taken from records of a version table for the import process. Each
 * constructor loads every record of a view without its row filter, either the version table's
 * default view or a caller-given view. It then keeps the records matching the given keys, in key
 * order. GetMasterKeySet turns a record's entity selection info into the master key set of the row
 * to create. InitRow writes nothing, logic checks are always skipped and displace mode is always
 * off, so imported rows carry only their master keys. Dispose releases the loaded table.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;

using com.miletra.expression.common;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class VersionInsertEntityDataSource : IInsertEntityDataSource, IDisposable
    {
        public VersionInsertEntityDataSource(IContext context, int tableId, int versionTableId, string[] allKeys)
        {
            _context = context;
            _TableId = tableId;
            _VersionTableId = versionTableId;

            _queryVersionDate = TableDefine.DateVersionForAll;

            EntityViewDefine versionDefaultView = EntityUtil.GetDefaultView(_VersionTableId);

            _versionTable = QueryNoFilterTable(versionDefaultView, _context, this._queryVersionDate);

            _allVersionRows = new List<IDataRow>();
            foreach (var key in allKeys)
            {
                // Looked up in the order of allKeys, so row index i corresponds to allKeys[i].
                // Count includes every key.
                _allVersionRows.Add(_versionTable.FindByEntityKey(key));
            }
        }

        public VersionInsertEntityDataSource(IContext context, int tableId, int versionTableId, string[] allKeys, int viewId)
        {
            _context = context;
            _TableId = tableId;
            _VersionTableId = versionTableId;

            _queryVersionDate = TableDefine.DateVersionForAll;

            //20150818修改添加 根据传递进来的视图查询虚拟基层单位表信息
            EntityViewDefine dataVersionEntityViewDefine = EntityUtil.GetEntityViewDefine(viewId);
            
            // Unlike the first constructor, this one reads the records through the view given by
            // viewId instead of the version table's default view.
            _versionTable = QueryNoFilterTable(dataVersionEntityViewDefine, _context, this._queryVersionDate);

            _allVersionRows = new List<IDataRow>();
            foreach (var item in allKeys)
            {
                _allVersionRows.Add(_versionTable.FindByEntityKey(item));
            }
        }

        public int Count
        {
            get
            {
                return this._allVersionRows.Count;
            }
        }

        int _TableId;
        int _VersionTableId;
        IContext _context;
        DateTime _queryVersionDate;
        IEntityTable _versionTable;
        IList<IDataRow> _allVersionRows;

        public void InitRow(int index, IDataRow dataRow, bool isNew)
        {
        }

        //取得实体字段
        FieldDefine _GetVersionFieldById(int fieldId)
        {
            // Ids of zero or below return null without scanning. Otherwise the fields are scanned
            // in order and the first definition with a matching ID is returned, or null if none
            // matches.
            if (fieldId <= 0)
            {
                return null;
            }
            IFieldsInfo fieldsInfo = this._versionTable.FieldsInfo;
            for (int i = 0; i < fieldsInfo.FieldCount; i++)
            {
                FieldDefine define = fieldsInfo.GetFieldDefine(i);
                if (define != null && define.ID == fieldId)
                {
                    return define;
                }
            }
            return null;
        }

        public DimValueSet GetMasterKeySet(int rowIndex)
        {
            NameValueSet entitySelectInfo = new NameValueSet();
            // The record's EntitySelectInfo string is parsed as name/value pairs and converted to
            // the dimension values used as the new row's master key.
            entitySelectInfo.ParseString(this._allVersionRows[rowIndex].EntitySelectInfo);
            DimValueSet dimset = entitySelectInfo.ToDimValueSet();
            return dimset;
        }

        public bool IgnoreLogicCheck
        {
            get { return true; }
        }

        public bool IsDisplaceMode
        {
            get { return false; }
        }

        public void Dispose()
        {
            if (this._versionTable != null)
            {
                this._versionTable.Dispose();
            }
        }

        private static IEntityTable QueryNoFilterTable(EntityViewDefine entityViewDefine, IContext context, DateTime queryVersionDate)
        {
            // A view without a row filter is read with ExecuteReader. Otherwise a copy with the
            // filter cleared is run with ExecuteQuery, leaving the passed definition unchanged.
            if (string.IsNullOrEmpty(entityViewDefine.RowFilterExpr))
            {
                IEntityQuery defaultEntityQuery = EntityUtil.NewEntityQuery(context, entityViewDefine, queryVersionDate);
                return defaultEntityQuery.ExecuteReader(context);
            }
            else
            {
                EntityViewDefine noFilterVersionDefaultView = new EntityViewDefine();
                noFilterVersionDefaultView.CopyFrom(entityViewDefine);
                noFilterVersionDefaultView.RowFilterExpr = null;

                entityViewDefine = noFilterVersionDefaultView;
                IEntityQuery unFilterlQuery = EntityUtil.NewEntityQuery(context, entityViewDefine, queryVersionDate);
                IEntityTable unFilteredVersionView = unFilterlQuery.ExecuteQuery(context);
                return unFilteredVersionView;
            }
        }
    }
}
