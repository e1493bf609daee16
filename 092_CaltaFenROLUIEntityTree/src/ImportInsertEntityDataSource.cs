/*
 * Turns an uploaded text or Excel file into rows for inserting entity data into one table. A
 * constructor loads the whole stream through Import with an EntityFormDataAdapter, taking the
 * format from the file name or from the caller. It also builds a FieldDefineHelper for the table's
 * default view at the query version date. InitRow copies one imported row's filled columns into a
 * data row through that helper. GetMasterKeySet builds the key for master-level logic checks.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormDataIO;
using CaltaFen.ROL.UI.Model.Types;
using System;
using System.IO;
using System.Linq;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class ImportInsertEntityDataSource : IInsertEntityDataSource, IDisposable
    {
        public readonly IImport Import;

        private readonly bool _IsDisplaceMode;
        private readonly DateTime _queryVersionDate;
        private readonly TableDefine _tableDefine;
        private FieldDefineHelper _fieldDefineHelper;
        private IContext _context;

        /// <summary>
        /// Write-only; updates this class's context and the helper's together so both use the same
        /// one.
        /// </summary>
        public IContext SetContext
        {
            set
            {
                _context = value;
                _fieldDefineHelper.SetContext = value;
            }
        }

        /// <summary>
        /// The format comes from the text after the last dot, compared case-insensitively: "a.XLS"
        /// gives EXCEL, "b.xlsx" gives NEW_EXCEL and "c.txt" gives TEXT. A name of three characters
        /// or fewer, or any other extension, throws before anything is read.
        /// </summary>
        public ImportInsertEntityDataSource(TableDefine tableDefine, UploadFileStream.Section fileSection, bool isDisplaceMode, DateTime GetQueryVersionDate, IContext context)
        {
            FileType type = FileType.NODEFINED;
            if (fileSection.FileName.Length > 3)
            {
                string[] nameSplit = fileSection.FileName.Split('.');
                // Without a dot the whole name counts as the extension, so it falls through to the
                // exception.
                string extName = nameSplit[fileSection.FileName.Split('.').Length - 1];
                if (extName.ToLower() == "xls") { type = FileType.EXCEL; }
                else if (extName.ToLower() == "txt") { type = FileType.TEXT; }
                else if (extName.ToLower() == "xlsx") { type = FileType.NEW_EXCEL; }
            }
            if (type == FileType.NODEFINED) { throw new Exception("对不起，文件格式不正确。请选择.txt或.xls或.xlsx文件。"); }
            // The file is loaded in full here, so any exception from loading propagates out of the
            // constructor.
            Import = new Import(new EntityFormDataAdapter());
            Import.LoadFromStream(fileSection.DataStream, type);

            _IsDisplaceMode = isDisplaceMode;
            _queryVersionDate = GetQueryVersionDate;
            _tableDefine = tableDefine;
            _context = context;
            _fieldDefineHelper = new FieldDefineHelper(context, EntityUtil.GetDefaultView(tableDefine.ID), GetQueryVersionDate);
        }

        /// <summary>
        /// Same setup, but the caller supplies the file type, so the file name is never checked.
        /// </summary>
        public ImportInsertEntityDataSource(TableDefine tableDefine, Stream fileStream, bool isDisplaceMode, FileType fileType, DateTime GetQueryVersionDate, IContext context) {
            Import = new Import(new EntityFormDataAdapter());
            Import.LoadFromStream(fileStream, fileType);
            _queryVersionDate = GetQueryVersionDate;
            _context = context;

            _IsDisplaceMode = isDisplaceMode;
            _tableDefine = tableDefine;
            _fieldDefineHelper = new FieldDefineHelper(context, EntityUtil.GetDefaultView(tableDefine.ID), GetQueryVersionDate);
        }

            /// <summary>
            /// Returns null when the import has no row collection, otherwise the row at index.
            /// </summary>
            public IFormDataRow GetRowByIndex(int index)
        {
            var rows = Import.Rows;
            if (rows != null)
            {
                return rows[index];
            }
            return null;
        }
        
        /// <summary>
        /// Recreated from the stored context, table and date whenever it has been set to null.
        /// </summary>
        public FieldDefineHelper FieldDefineHelper
        {
            get
            {
                if (_fieldDefineHelper != null)
                {
                    return _fieldDefineHelper;
                }
                else
                {
                    _fieldDefineHelper = new FieldDefineHelper(_context,
                        EntityUtil.GetDefaultView(_tableDefine.ID),
                        _queryVersionDate);
                }
                return _fieldDefineHelper;
            }
            set
            {
                _fieldDefineHelper = value;
            }
        }

        public int Count
        {
            get { return Import.Rows.Count; }
        }

        /// <summary>
        /// Writes only the columns the imported row has data for, so other fields of dataRow keep
        /// their values. Each column name is matched to a field of dataRow, the text is mapped
        /// through GetEnumValue, and SetValue stores it with the version date and the isNew flag.
        /// </summary>
        public void InitRow(int index, IDataRow dataRow, bool isNew)
        {
            var row = Import.Rows[index];
            FieldDefineHelper.SetContext = _context;
            for (int i = 0; i < Import.FieldNames.Length; i++)
            {
                string fieldName = Import.FieldNames[i];
                if (row.HasData(fieldName))
                {
                    var fieldDefine = FieldDefineHelper.FindFieldDefine(dataRow.FieldsInfo, fieldName);
                    string val = FieldDefineHelper.GetEnumValue(fieldDefine, row.GetAsString(fieldName));
                    FieldDefineHelper.SetValue(dataRow, _tableDefine, fieldDefine, val, _queryVersionDate, isNew, _context);
                }
            }
        }

        /// <summary>
        /// 获取或设置上下级逻辑检查相关的字段名
        /// </summary>
        public string MasterFieldName { get; set; }


        /// <summary>
        /// MasterFieldName must be set first. When the first business-key field's Calculation has
        /// two or more terms joined by '+' or '*', the first two term names are taken from inside
        /// their brackets: "[Code]+[Year]" gives Code and Year. Both columns must exist and be
        /// non-empty in the row, or an exception names the missing column.
        /// </summary>
        public com.miletra.expression.common.DimValueSet GetMasterKeySet(int rowIndex)
        {
            var fnvs = new com.miletra.expression.common.NameValueSet();
            FieldDefine fd = EntityUtil.GetFieldDefine(_tableDefine.BizKeyFieldsID[0]);
            if (!string.IsNullOrEmpty(fd.Calculation))
            {
                var calcs =fd.Calculation.Split('+', '*');
                string calc1 = null;
                string calc2 = null;

                if (calcs.Length > 1)
                {
                    calc1 = calcs[0].Contains("[") ? calcs[0].Split('[', ']')[1] : calcs[0];
                    calc2 = calcs[1].Contains("[") ? calcs[1].Split('[', ']')[1] : calcs[1];

                    if (!Import.FieldNames.Contains(calc1))
                    {
                        throw new Exception(string.Format("缺少必要的列 {0} ", calc1));
                    }

                    if (!Import.FieldNames.Contains(calc2))
                    {
                        throw new Exception(string.Format("缺少必要的列 {0} ", calc2));
                    }

                    if (string.IsNullOrEmpty(Import.Rows[rowIndex].GetAsString(calc1)))
                    {
                        throw new Exception(string.Format("必要的列 {0} 不可为空", calc1));
                    }

                    if (string.IsNullOrEmpty(Import.Rows[rowIndex].GetAsString(calc2)))
                    {
                        throw new Exception(string.Format("必要的列 {0} 不可为空", calc2));
                    }
                }

                // If the row has no MasterFieldName value, the key is the two term values joined;
                // "A01" and "X" give "A01X".
                if (!Import.FieldNames.Contains(MasterFieldName) || string.IsNullOrEmpty(Import.Rows[rowIndex].GetAsString(MasterFieldName)))
                {
                    fnvs[MasterFieldName] = Import.Rows[rowIndex].GetAsString(calc1) + Import.Rows[rowIndex].GetAsString(calc2);
                    return fnvs.ToDimValueSet();
                }
            }

            // With no Calculation, or when the row already has the column filled, the key is that
            // column's value.
            fnvs[MasterFieldName] = Import.Rows[rowIndex].GetAsString(MasterFieldName);
            return fnvs.ToDimValueSet();
        }

        /// <summary>
        /// Logic checks are never skipped for imported data.
        /// </summary>
        public bool IgnoreLogicCheck
        {
            get { return false; }
        }

        public bool IsDisplaceMode
        {
            get { return _IsDisplaceMode; }
        }

        /// <summary>
        /// Releases nothing.
        /// </summary>
        public void Dispose()
        {
            
        }
    }
}
