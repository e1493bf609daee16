/*
 * Reads exported definition tables back from text files and turns each row into a definition
 * object. Each public method creates its own TextFileLoader, loads one file, walks the data rows
 * and reads every cell through the caller's column-name list by fixed position. Cells become ints
 * through ConvertToInt, flags through an exact "1" test, and most enums through an int-to-byte
 * step. Most readers wrap each object in its import holder and key it by ID. Some columns name a
 * side file in the same directory; GetSideFilePath checks that name, and ConvertString or
 * File.ReadAllBytes loads the file. No state is kept between calls, and any cell or file that
 * fails throws and discards the rows already read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.ParamIO.Common;
using CaltaFen.ROL.Definitions.BusinessConfig;
using System.IO;

namespace CaltaFen.ROL.ParamIO.TextManager
{
    /// <summary>
    /// 文本文件管理类
    /// </summary>
    public class TxtController
    {
        /// <summary>
        /// 从文本文件读列表
        /// </summary>
        /// <param name="FilePath">文件路径</param>
        /// <param name="colNames">列名</param>
        /// <returns>列表</returns>
        public static Dictionary<int, TableDefineForImport> GetTableDefineFromTXT(string FilePath, List<string> colNames)
        {
            // Keyed by the ID column. Dictionary.Add throws ArgumentException on a repeated ID.
            // Because an empty ID cell converts to 0, two rows with blank IDs also collide and
            // abort the whole read.
            Dictionary<int, TableDefineForImport> _dic = new Dictionary<int, TableDefineForImport>();
            // Every call builds a fresh loader, so the static readers share nothing. LoadTextFile
            // must run before GetRowCount or GetCell is used.
            TextFileLoader txtLoader = new TextFileLoader();
            txtLoader.LoadTextFile(FilePath);
            // Rows are addressed from 1 through GetRowCount() inclusive. When the loader reports
            // no rows the loop body never runs and an empty dictionary is returned.
            for (int i = 1; i <= txtLoader.GetRowCount(); i++)
            {
                // 解析表格值 数据表、字段、标签、索引
                TableDefineForImport Temp = new TableDefineForImport();
                TableDefine tabledef = new TableDefine();

                // colNames is used by position, not by name: entry 0 must name the ID column,
                // entry 1 the task column, and so on. This reader touches index 22, so the list
                // needs at least 23 entries or indexing throws ArgumentOutOfRangeException.
                tabledef.ID = ConvertToInt(txtLoader.GetCell(colNames[0], i));
                tabledef.TaskId = ConvertToInt(txtLoader.GetCell(colNames[1], i));
                tabledef.Title = txtLoader.GetCell(colNames[2], i);
                tabledef.Order = txtLoader.GetCell(colNames[3], i);
                tabledef.Code = txtLoader.GetCell(colNames[4], i);
                tabledef.Description = txtLoader.GetCell(colNames[5], i);
                tabledef.TableName = txtLoader.GetCell(colNames[6], i);
                // The cell passes through int and then byte before the enum cast. "3" gives 3 and
                // then TableKind 3, and an empty cell gives 0. "300" parses as an int but makes
                // Convert.ToByte throw OverflowException, as does any negative value.
                tabledef.Kind = (TableKind)Convert.ToByte(ConvertToInt(txtLoader.GetCell(colNames[7], i)));
                // Only the exact text "1" sets the flag. "0", "true", " 1", "2" and an empty cell
                // all give false, and every flag column in this class follows the same rule.
                tabledef.UseDataAreas = (txtLoader.GetCell(colNames[8], i) == "1" ? true : false) == true;
                tabledef.AllowBalanceGather = (txtLoader.GetCell(colNames[9], i) == "1" ? true : false) == true;
                tabledef.HugeRecord = (txtLoader.GetCell(colNames[10], i) == "1" ? true : false) == true;
                tabledef.OwnerGroupID = ConvertToInt(txtLoader.GetCell(colNames[11], i));
                // Same int-then-byte path as Kind, so the accepted range is 0 to 255.
                tabledef.GatherType = (TableGatherType)Convert.ToByte(ConvertToInt(txtLoader.GetCell(colNames[12], i)));
                tabledef.RowIDFieldID = ConvertToInt(txtLoader.GetCell(colNames[13], i));
                tabledef.PeriodFieldID = ConvertToInt(txtLoader.GetCell(colNames[14], i));
                tabledef.BizKeyFieldsStr = txtLoader.GetCell(colNames[15], i);
                tabledef.VersionFlag = txtLoader.GetCell(colNames[16], i);
                tabledef.NeedSynchronize = (txtLoader.GetCell(colNames[17], i) == "1" ? true : false) == true;
                tabledef.DictTreeStruct = txtLoader.GetCell(colNames[18], i);
                tabledef.SupportDatedVersion = (txtLoader.GetCell(colNames[19], i) == "1" ? true : false) == true;
                tabledef.ServerCode = txtLoader.GetCell(colNames[20], i);
                // DimensionName comes from position 22, and position 21 feeds no property of
                // TableDefine. Its entry in colNames is still required because the list is indexed
                // by position.
                tabledef.DimensionName = txtLoader.GetCell(colNames[22], i);
                Temp.TableDefine = tabledef;

                _dic.Add(tabledef.ID, Temp);
            }

            return _dic;
        }

        /// <summary>
        /// 从文本文件读列表
        /// </summary>
        /// <param name="FilePath">文件路径</param>
        /// <param name="colNames">列名</param>
        /// <returns>列表</returns>
        public static Dictionary<int, FieldGroupForImport> GetFieldGroupTXT(string FilePath, List<string> colNames)
        {

            // Field groups keyed by ID. ParentID is stored as read, with no check that the parent
            // also appears in the file.
            Dictionary<int, FieldGroupForImport> dataGatherRules = new Dictionary<int, FieldGroupForImport>();
            TextFileLoader txtLoader = new TextFileLoader();
            txtLoader.LoadTextFile(FilePath);
            for (int i = 1; i <= txtLoader.GetRowCount(); i++)
            {
                FieldGroupForImport temp = new FieldGroupForImport();
                FieldGroup _task = new FieldGroup();
                // Reads positions 0 to 6, so colNames needs at least 7 entries.
                _task.ID = ConvertToInt(txtLoader.GetCell(colNames[0], i));
                _task.TaskId = ConvertToInt(txtLoader.GetCell(colNames[1], i));
                _task.ParentID = ConvertToInt(txtLoader.GetCell(colNames[2], i));
                _task.Order = txtLoader.GetCell(colNames[3], i);
                _task.Title = txtLoader.GetCell(colNames[4], i);
                _task.Description = txtLoader.GetCell(colNames[5], i);
                _task.ServerCode = txtLoader.GetCell(colNames[6], i);

                temp.FieldGroup = _task;
                dataGatherRules.Add(_task.ID, temp);
            }

            return dataGatherRules;
        }

        /// <summary>
        /// 从文本文件读列表
        /// </summary>
        /// <param name="FilePath">文件路径</param>
        /// <param name="colNames">列名</param>
        /// <returns>列表</returns>
        public static Dictionary<int, FieldDefineForImport> GetFieldDefineFromTXT(string FilePath, List<string> colNames)
        {
            // Keyed by field ID. A repeated ID throws from Add inside the try block and leaves the
            // method through the catch.
            Dictionary<int, FieldDefineForImport> dicField = new Dictionary<int, FieldDefineForImport>();
            TextFileLoader txtLoader = new TextFileLoader();

            txtLoader.LoadTextFile(FilePath);
            for (int i = 1; i <= txtLoader.GetRowCount(); i++)
            {
                FieldDefineForImport tempField = new FieldDefineForImport();
                FieldDefine fieldDef = new FieldDefine();
                try
                {
                    fieldDef.ID = ConvertToInt(txtLoader.GetCell(colNames[0], i));
                    fieldDef.Title = txtLoader.GetCell(colNames[1], i);
                    fieldDef.Code = txtLoader.GetCell(colNames[2], i);
                    fieldDef.Description = txtLoader.GetCell(colNames[3], i);
                    // FieldType is cast straight from the int with no byte step. Any int is
                    // therefore accepted, including values that match no named member.
                    fieldDef.Type = (FieldType)ConvertToInt(txtLoader.GetCell(colNames[4], i));
                    fieldDef.Size = ConvertToInt(txtLoader.GetCell(colNames[5], i));
                    fieldDef.Nullable = (txtLoader.GetCell(colNames[6], i) == "1" ? true : false) == true;
                    fieldDef.FixedSize = (txtLoader.GetCell(colNames[7], i) == "1" ? true : false) == true;
                    fieldDef.GlobalUnique = (txtLoader.GetCell(colNames[8], i) == "1" ? true : false) == true;
                    fieldDef.Temporary = (txtLoader.GetCell(colNames[9], i) == "1" ? true : false) == true;
                    fieldDef.IsMoneyMeasure = (txtLoader.GetCell(colNames[10], i) == "1" ? true : false) == true;
                    fieldDef.NeedSynchronize = (txtLoader.GetCell(colNames[11], i) == "1" ? true : false) == true;
                    // Unlike the ConvertToInt columns, byte.Parse has no empty-cell default. "2"
                    // gives 2, but a blank cell throws FormatException and "256" throws
                    // OverflowException, aborting the read.
                    fieldDef.FractionDigits = byte.Parse(txtLoader.GetCell(colNames[12], i));       // byte
                    // ValueType and GatherType use the int-then-byte path, so an empty cell gives
                    // 0 and values above 255 throw.
                    fieldDef.ValueType = (FieldValueType)Convert.ToByte(ConvertToInt(txtLoader.GetCell(colNames[13], i)));
                    fieldDef.GatherType = (FieldGatherType)Convert.ToByte(ConvertToInt(txtLoader.GetCell(colNames[14], i)));
                    fieldDef.AllowUndDeineCode = (txtLoader.GetCell(colNames[15], i) == "1" ? true : false) == true;
                    fieldDef.AllowMultSelect = (txtLoader.GetCell(colNames[16], i) == "1" ? true : false) == true;
                    fieldDef.AllowNotLeafNodeRefer = (txtLoader.GetCell(colNames[17], i) == "1" ? true : false) == true;
                    fieldDef.ShowFormat = txtLoader.GetCell(colNames[18], i);
                    fieldDef.DefaultValue = txtLoader.GetCell(colNames[19], i);
                    fieldDef.Verification = txtLoader.GetCell(colNames[20], i);
                    fieldDef.Calculation = txtLoader.GetCell(colNames[21], i);
                    // OwnerTableID and ReferField hold plain int IDs. Nothing here checks them
                    // against the tables or fields returned by the other readers.
                    fieldDef.OwnerTableID = ConvertToInt(txtLoader.GetCell(colNames[22], i));
                    fieldDef.ReferField = ConvertToInt(txtLoader.GetCell(colNames[23], i));
                    fieldDef.TableName = txtLoader.GetCell(colNames[24], i);
                    fieldDef.FieldName = txtLoader.GetCell(colNames[25], i);
                    fieldDef.Order = txtLoader.GetCell(colNames[26], i);
                    // The highest position read is 27, so colNames needs 28 entries.
                    fieldDef.ServerCode = txtLoader.GetCell(colNames[27], i);
                    tempField.FieldDefine = fieldDef;
                    dicField.Add(fieldDef.ID, tempField);

                }
                catch (Exception)
                {
                    // The bare throw passes the original exception object and type on to the
                    // caller.
                    throw;
                }
            }

            return dicField;
        }

        /// <summary>
        /// 从文本文件读列表
        /// </summary>
        /// <param name="FilePath">文件路径</param>
        /// <param name="colNames">列名</param>
        /// <returns>列表</returns>
        public static Dictionary<int, TaskDefineForImport> GetTaskDefineFromTXT(string FilePath, List<string> colNames)
        {
            Dictionary<int, TaskDefineForImport> dataGatherRules = new Dictionary<int, TaskDefineForImport>();
            TextFileLoader txtLoader = new TextFileLoader();
            txtLoader.LoadTextFile(FilePath);

            // 解析路径
            string path = FilePath.Substring(0, FilePath.LastIndexOf("\\") + 1);

            for (int i = 1; i <= txtLoader.GetRowCount(); i++)
            {
                TaskDefineForImport temp = new TaskDefineForImport();
                TaskDefine _task = new TaskDefine();
                _task.ID = ConvertToInt(txtLoader.GetCell(colNames[0], i));
                _task.Order = txtLoader.GetCell(colNames[1], i);
                _task.Title = txtLoader.GetCell(colNames[2], i);
                _task.Description = txtLoader.GetCell(colNames[3], i);
                _task.EntitiesID = txtLoader.GetCell(colNames[4], i);
                _task.FromPeriod = txtLoader.GetCell(colNames[5], i);
                _task.ToPeriod = txtLoader.GetCell(colNames[6], i);
                // RunOptions uses the int-then-byte path, so the cell must hold 0 to 255 or be
                // empty.
                _task.RunOptions = (TaskRunOptions)Convert.ToByte(ConvertToInt(txtLoader.GetCell(colNames[7], i)));
                _task.TaskFileFix = txtLoader.GetCell(colNames[8], i);
                _task.WorkingGuide = txtLoader.GetCell(colNames[9], i);
                _task.TaskSign = txtLoader.GetCell(colNames[10], i);
                // SubmitCheckLevel is cast from int without the byte step, so any int value
                // passes.
                _task.SubmitCheckLevel = (TaskSubmitCheckLevel)ConvertToInt(txtLoader.GetCell(colNames[11], i));
                _task.TaskPeriodOffset = ConvertToInt(txtLoader.GetCell(colNames[12], i));
                _task.ServerCode = txtLoader.GetCell(colNames[13], i);
                // Position 14 is not read; GroupName comes from 15. The highest position read is
                // 19, so colNames needs 20 entries.
                _task.GroupName = txtLoader.GetCell(colNames[15], i);
                _task.UseAnal = (txtLoader.GetCell(colNames[16], i) == "1" ? true : false) == true;
                _task.AnalSoureTaskId = ConvertToInt(txtLoader.GetCell(colNames[17], i));
                // Cell 18 holds a file name rather than the value. That file, beside the main one,
                // is read as text and its whole content becomes TaskExtensionProperty. A missing
                // file throws FileNotFoundException and ends the read.
                _task.TaskExtensionProperty = ConvertString(GetSideFilePath(path,
                    txtLoader.GetCell(colNames[18], i)));
                _task.BigDataChanged = (txtLoader.GetCell(colNames[19], i) == "1" ? true : false) == true;

                temp.TaskDefine = _task;

                dataGatherRules.Add(_task.ID, temp);
            }

            return dataGatherRules;
        }

        /// <summary>
        /// Here the stored value is the definition itself, not an import wrapper. Rows are keyed by
        /// Id, and Code is parsed as an int rather than kept as text.
        /// </summary>
        public static Dictionary<int, TaskLinkDefine> GetTaskLinkDefineFromTXT(String FilePath, List<String> colNames)
        {
            Dictionary<int, TaskLinkDefine> taskDefDic = new Dictionary<int, TaskLinkDefine>();
            TextFileLoader txtLoader = new TextFileLoader();
            txtLoader.LoadTextFile(FilePath);
            for (int i = 1; i <= txtLoader.GetRowCount(); i++)
            {
                TaskLinkDefine temp = new TaskLinkDefine();
                temp.Id = ConvertToInt(txtLoader.GetCell(colNames[0], i));
                temp.Code = ConvertToInt(txtLoader.GetCell(colNames[1], i));
                temp.TaskId = ConvertToInt(txtLoader.GetCell(colNames[2], i));
                temp.LinkTaskId = ConvertToInt(txtLoader.GetCell(colNames[3], i));
                temp.DataArea = txtLoader.GetCell(colNames[4], i);
                temp.LinkDataArea = txtLoader.GetCell(colNames[5], i);
                temp.PeriodOffiset = txtLoader.GetCell(colNames[6], i);
                temp.CurrentFormula = txtLoader.GetCell(colNames[7], i);
                temp.LinkFormula = txtLoader.GetCell(colNames[8], i);
                temp.ServerCode = txtLoader.GetCell(colNames[9], i);
                // Position 10 is not read. IsLinkPeriod comes from 11 and Description from 12, so
                // colNames needs 13 entries.
                temp.IsLinkPeriod = (txtLoader.GetCell(colNames[11], i) == "1" ? true : false) == true;
                temp.Description = txtLoader.GetCell(colNames[12], i);
                taskDefDic.Add(temp.Id, temp);
            }

            return taskDefDic;
        }

        /// <summary>
        /// 从文本文件读列表
        /// </summary>
        /// <param name="FilePath">文件路径</param>
        /// <param name="colNames">列名</param>
        /// <returns>列表</returns>
        public static Dictionary<int, FormGroupForImport> GetFormGroupFromTXT(string FilePath, List<string> colNames)
        {
            Dictionary<int, FormGroupForImport> dataGatherRules = new Dictionary<int, FormGroupForImport>();
            TextFileLoader txtLoader = new TextFileLoader();
            txtLoader.LoadTextFile(FilePath);
            for (int i = 1; i <= txtLoader.GetRowCount(); i++)
            {
                FormGroupForImport temp = new FormGroupForImport();
                FormGroup _task = new FormGroup();
                _task.ID = ConvertToInt(txtLoader.GetCell(colNames[0], i));
                _task.TaskId = ConvertToInt(txtLoader.GetCell(colNames[1], i));
                _task.ParentID = ConvertToInt(txtLoader.GetCell(colNames[2], i));
                _task.Order = txtLoader.GetCell(colNames[3], i);
                _task.Title = txtLoader.GetCell(colNames[4], i);
                // Position 5 is not read; Description and ServerCode come from 6 and 7, so
                // colNames needs 8 entries.
                _task.Description = txtLoader.GetCell(colNames[6], i);
                _task.ServerCode = txtLoader.GetCell(colNames[7], i);

                temp.FormGroup = _task;
                dataGatherRules.Add(_task.ID, temp);
            }

            return dataGatherRules;
        }

        /// <summary>
        /// 从文本文件读列表
        /// </summary>
        /// <param name="FilePath">文件路径</param>
        /// <param name="colNames">列名</param>
        /// <returns>列表</returns>
        public static Dictionary<int, FormDefineForImport> GetFormDefineFromTXT(string FilePath, List<string> colNames)
        {
            Dictionary<int, FormDefineForImport> dataGatherRules = new Dictionary<int, FormDefineForImport>();
            TextFileLoader txtLoader = new TextFileLoader();
            txtLoader.LoadTextFile(FilePath);
            // Same directory derivation as the task reader. Three columns of each row name binary
            // files stored beside this file.
            string path = FilePath.Substring(0, FilePath.LastIndexOf("\\") + 1);

            for (int i = 1; i <= txtLoader.GetRowCount(); i++)
            {
                FormDefineForImport temp = new FormDefineForImport();

                FormDefine _task = new FormDefine();
                try
                {
                    // The ID comes from position 2. Positions 0 and 1 name the binary and
                    // spreadsheet files read on the next two lines.
                    _task.ID = ConvertToInt(txtLoader.GetCell(colNames[2], i));
                    // File.ReadAllBytes loads each side file whole into memory. An empty name cell
                    // makes the joined path the directory itself, which cannot be read as a file,
                    // so that row throws.
                    _task.BinaryData = File.ReadAllBytes(GetSideFilePath(path, txtLoader.GetCell(colNames[0], i)));
                    _task.XlsData = File.ReadAllBytes(GetSideFilePath(path, txtLoader.GetCell(colNames[1], i)));
                    _task.TaskId = ConvertToInt(txtLoader.GetCell(colNames[3], i));
                    
                    _task.Title = txtLoader.GetCell(colNames[4], i);
                    _task.Order = txtLoader.GetCell(colNames[5], i);
                    _task.Code = txtLoader.GetCell(colNames[6], i);
                    _task.SubTitle = txtLoader.GetCell(colNames[7], i);
                    _task.Description = txtLoader.GetCell(colNames[8], i);
                    _task.SerialNumber = txtLoader.GetCell(colNames[9], i);
                    _task.MeasureUnit = txtLoader.GetCell(colNames[10], i);
                    _task.ActiveCondition = txtLoader.GetCell(colNames[11], i);
                    _task.FillingGuide = txtLoader.GetCell(colNames[12], i);
                    _task.TextData = txtLoader.GetCell(colNames[13], i);
                    _task.VersionFlag = txtLoader.GetCell(colNames[14], i);
                    // FormType is cast from int without the byte step.
                    _task.FormType = (FormType)(ConvertToInt(txtLoader.GetCell(colNames[15], i)));
                    _task.ServerCode = txtLoader.GetCell(colNames[16], i);
                    // Position 17 is not read; FetchCondition comes from 18.
                    _task.FetchCondition = txtLoader.GetCell(colNames[18], i);
                    // AnalData is also a side file, so every row needs three readable files: the
                    // names at positions 0, 1 and 19.
                    _task.AnalData = File.ReadAllBytes(GetSideFilePath(path, txtLoader.GetCell(colNames[19], i)));
                    _task.FormulaShare = (txtLoader.GetCell(colNames[20], i) == "1" ? true : false) == true;
                    _task.BigDataChanged = (txtLoader.GetCell(colNames[21], i) == "1" ? true : false) == true;
                    temp.FormDefine = _task;

                    dataGatherRules.Add(_task.ID, temp);
                }
                catch (Exception ex)
                {
                    // The new Exception carries only the message. Callers see a plain Exception
                    // rather than FileNotFoundException, ArgumentException or OverflowException,
                    // and no inner exception is attached.
                    throw new Exception(ex.Message);
                }
            }

            return dataGatherRules;
        }

        /// <summary>
        /// 从文本文件读列表
        /// </summary>
        /// <param name="FilePath">文件路径</param>
        /// <param name="colNames">列名</param>
        /// <returns>列表</returns>
        public static List<GroupDefineForImport> GetFormGroupLinkFromTXT(string FilePath, List<string> colNames)
        {
            // A list rather than a dictionary, so repeated parent and child pairs are all kept and
            // no key collision can throw.
            List<GroupDefineForImport> dataGatherRules = new List<GroupDefineForImport>();
            TextFileLoader txtLoader = new TextFileLoader();
            txtLoader.LoadTextFile(FilePath);
            for (int i = 1; i <= txtLoader.GetRowCount(); i++)
            {
                GroupDefineForImport temp = new GroupDefineForImport();
                GroupDefine _task = new GroupDefine();
                // Each row links a child group at position 1 to its parent at position 0; the
                // parent column comes first.
                _task.ParentID = ConvertToInt(txtLoader.GetCell(colNames[0], i));
                _task.ID = ConvertToInt(txtLoader.GetCell(colNames[1], i));
                temp.GroupDefine = _task;
                dataGatherRules.Add(temp);
            }

            return dataGatherRules;
        }

        public static Dictionary<int, DataRegionDefineForImport> GetDataRegionFromTXT(String FilePath, List<String> colNames)
        {
            // Region definitions keyed by region ID. A duplicate ID, or two blank IDs that both
            // become 0, throws from Add.
            Dictionary<int, DataRegionDefineForImport> retDataRegionDefDic = new Dictionary<int, DataRegionDefineForImport>();
            TextFileLoader txtLoader = new TextFileLoader();
            txtLoader.LoadTextFile(FilePath);
            for (int i = 1; i <= txtLoader.GetRowCount(); i++)
            {
                DataRegionDefineForImport temp = new DataRegionDefineForImport();
                DataRegionDefine _def = new DataRegionDefine();

                _def.ID = ConvertToInt(txtLoader.GetCell(colNames[0], i));
                // Title comes from position 2 and Order from position 1, the reverse of their
                // order here. The data-link and entity-view readers use the same layout.
                _def.Title = txtLoader.GetCell(colNames[2], i);
                _def.Order = txtLoader.GetCell(colNames[1], i);
                _def.FormID = ConvertToInt(txtLoader.GetCell(colNames[3], i));
                // RegionKind uses the int-then-byte path, so values above 255 throw
                // OverflowException.
                _def.RegionKind = (DataRegionKind)Convert.ToByte(ConvertToInt(txtLoader.GetCell(colNames[4], i)));
                _def.SingleTableID = ConvertToInt(txtLoader.GetCell(colNames[5], i));
                _def.FullDeleteByForm = (txtLoader.GetCell(colNames[6], i) == "1" ? true : false) == true;
                _def.FormHasDataProof = (txtLoader.GetCell(colNames[7], i) == "1" ? true : false) == true;
                _def.ListPageSize = ConvertToInt(txtLoader.GetCell(colNames[8], i));
                // The four bounds at positions 9 to 12 are stored as plain ints. Nothing checks
                // that left is below right or top below bottom.
                _def.RegionLeft = ConvertToInt(txtLoader.GetCell(colNames[9], i));
                _def.RegionTop = ConvertToInt(txtLoader.GetCell(colNames[10], i));
                _def.RegionRight = ConvertToInt(txtLoader.GetCell(colNames[11], i));
                _def.RegionBottom = ConvertToInt(txtLoader.GetCell(colNames[12], i));
                _def.BindingExpression = txtLoader.GetCell(colNames[13], i);
                _def.FilterCondition = txtLoader.GetCell(colNames[14], i);
                _def.InputOrderFieldID = ConvertToInt(txtLoader.GetCell(colNames[15], i));
                _def.SortFieldsList = txtLoader.GetCell(colNames[16], i);
                // An empty cell gives 0 rows through ConvertToInt.
                _def.RowsInFloatRegion = ConvertToInt(txtLoader.GetCell(colNames[17], i));
                _def.GatherFields = txtLoader.GetCell(colNames[18], i);
                _def.GetherSetting = txtLoader.GetCell(colNames[19], i);
                _def.ServerCode = txtLoader.GetCell(colNames[20], i);

                temp.DataRegionDefine = _def;
                retDataRegionDefDic.Add(_def.ID, temp);
            }

            return retDataRegionDefDic;
        }

        public static Dictionary<int, DataLinkDefineForImport> GetDataLinkFromTXT(String FilePath, List<String> colNames)
        {
            Dictionary<int, DataLinkDefineForImport> retDataLinkDefDic = new Dictionary<int, DataLinkDefineForImport>();
            TextFileLoader txtLoader = new TextFileLoader();
            txtLoader.LoadTextFile(FilePath);
            for (int i = 1; i <= txtLoader.GetRowCount(); i++)
            {
                // Each row is parsed inside its own try block. Any failure still ends the whole
                // method through the catch below.
                try
                {

                    DataLinkDefineForImport temp = new DataLinkDefineForImport();
                    DataLinkDefine _def = new DataLinkDefine();

                    // Title and Order use the same reversed positions as the region reader.
                    _def.ID = ConvertToInt(txtLoader.GetCell(colNames[0], i));
                    _def.Title = txtLoader.GetCell(colNames[2], i);
                    _def.Order = txtLoader.GetCell(colNames[1], i);
                    // DataRegionID points at a region ID from GetDataRegionFromTXT, but nothing
                    // here checks that the region exists.
                    _def.DataRegionID = ConvertToInt(txtLoader.GetCell(colNames[3], i));
                    _def.LinkExpression = txtLoader.GetCell(colNames[4], i);
                    _def.BindingExpression = txtLoader.GetCell(colNames[5], i);
                    _def.PosX = ConvertToInt(txtLoader.GetCell(colNames[6], i));
                    _def.PosY = ConvertToInt(txtLoader.GetCell(colNames[7], i));
                    _def.ColNum = ConvertToInt(txtLoader.GetCell(colNames[8], i));
                    _def.RowNum = ConvertToInt(txtLoader.GetCell(colNames[9], i));
                    _def.SelectorViewID = ConvertToInt(txtLoader.GetCell(colNames[10], i));
                    // EditMode and EnumStyle both use the int-then-byte path, limiting them to 0
                    // to 255.
                    _def.EditMode = (DataLinkEditMode)Convert.ToByte(ConvertToInt(txtLoader.GetCell(colNames[11], i)));
                    _def.EnumStyle = (DataLinkEnumStyle)Convert.ToByte(ConvertToInt(txtLoader.GetCell(colNames[12], i)));
                    _def.FormMaked = (txtLoader.GetCell(colNames[13], i) == "1" ? true : false) == true;
                    _def.ServerCode = txtLoader.GetCell(colNames[14], i);
                    // Position 15 is not read. The three flags come from 16 to 18, so colNames
                    // needs 19 entries.
                    _def.UseRowCond = (txtLoader.GetCell(colNames[16], i) == "1" ? true : false) == true;
                    _def.UseColCond = (txtLoader.GetCell(colNames[17], i) == "1" ? true : false) == true;
                    _def.FilterEnumItemByAuthority = (txtLoader.GetCell(colNames[18], i) == "1" ? true : false) == true;

                    temp.DataLinkDefine = _def;
                    retDataLinkDefDic.Add(_def.ID, temp);
                }
                catch (Exception ex)
                {
                    // As in the form reader, the caller receives a plain Exception with only the
                    // original message.
                    throw new Exception(ex.Message);
                }
            }

            return retDataLinkDefDic;
        }

        /// <summary>
        /// 从文本文件读列表
        /// </summary>
        /// <param name="FilePath">文件路径</param>
        /// <param name="colNames">列名</param>
        /// <returns>列表</returns>
        public static Dictionary<int, EntityViewDefineForImport> GetEntityViewFromTXT(string FilePath, List<string> colNames)
        {
            Dictionary<int, EntityViewDefineForImport> dataGatherRules = new Dictionary<int, EntityViewDefineForImport>();
            TextFileLoader txtLoader = new TextFileLoader();
            txtLoader.LoadTextFile(FilePath);
            for (int i = 1; i <= txtLoader.GetRowCount(); i++)
            {
                EntityViewDefineForImport temp = new EntityViewDefineForImport();
                EntityViewDefine _task = new EntityViewDefine();
                _task.ID = ConvertToInt(txtLoader.GetCell(colNames[0], i));
                _task.Title = txtLoader.GetCell(colNames[2], i);
                // Order again comes from position 1 and Title from 2.
                _task.Order = txtLoader.GetCell(colNames[1], i);
                _task.TableID = ConvertToInt(txtLoader.GetCell(colNames[3], i));
                _task.IsDefault = (txtLoader.GetCell(colNames[4], i) == "1" ? true : false) == true;
                _task.IconId = ConvertToInt(txtLoader.GetCell(colNames[5], i));
                _task.CaptionFieldsStr = txtLoader.GetCell(colNames[6], i);
                // Both parent-pointer IDs become 0 when their cells are empty.
                _task.ParentPointerFieldID = ConvertToInt(txtLoader.GetCell(colNames[7], i));
                _task.ParentPrefixCodeFieldID = ConvertToInt(txtLoader.GetCell(colNames[8], i));
                _task.SortFieldsList = txtLoader.GetCell(colNames[9], i);
                _task.RowFilterExpr = txtLoader.GetCell(colNames[10], i);
                // CacheMode uses the int-then-byte path.
                _task.CacheMode = (EntityCacheMode)Convert.ToByte(ConvertToInt(txtLoader.GetCell(colNames[11], i)));
                _task.AllowUserSigns = (txtLoader.GetCell(colNames[12], i) == "1" ? true : false) == true;
                _task.ServerCode = txtLoader.GetCell(colNames[13], i);
                temp.EntityViewDefine = _task;

                dataGatherRules.Add(_task.ID, temp);
            }

            return dataGatherRules;
        }

        public static Dictionary<int, FormulaSchemeDefineForImport> GetFormulaSchemeFromTXT(string FilePath,
            List<string> colNames)
        {
            Dictionary<int, FormulaSchemeDefineForImport> dataGatherRules = new Dictionary<int, FormulaSchemeDefineForImport>();
            TextFileLoader txtLoader = new TextFileLoader();
            txtLoader.LoadTextFile(FilePath);
            for (int i = 1; i <= txtLoader.GetRowCount(); i++)
            {
                FormulaSchemeDefineForImport temp = new FormulaSchemeDefineForImport();
                FormulaSchemeDefine _task = new FormulaSchemeDefine();
                // Columns run ID, Order, Description, Title, then the task ID at position 4.
                _task.ID = ConvertToInt(txtLoader.GetCell(colNames[0], i));
                _task.Order = txtLoader.GetCell(colNames[1], i);
                _task.Description = txtLoader.GetCell(colNames[2], i);
                _task.Title = txtLoader.GetCell(colNames[3], i);
                _task.TaskID = ConvertToInt(txtLoader.GetCell(colNames[4], i));
                // Six flags at positions 5 to 10, each true only for the exact text "1".
                _task.AutoExecute = (txtLoader.GetCell(colNames[5], i) == "1" ? true : false) == true;
                _task.UseCalculate = (txtLoader.GetCell(colNames[6], i) == "1" ? true : false) == true;
                _task.UseCheck = (txtLoader.GetCell(colNames[7], i) == "1" ? true : false) == true;
                _task.UseBalance = (txtLoader.GetCell(colNames[8], i) == "1" ? true : false) == true;
                _task.UseFinacialExtract = (txtLoader.GetCell(colNames[9], i) == "1" ? true : false) == true;
                _task.ListInMenu = (txtLoader.GetCell(colNames[10], i) == "1" ? true : false) == true;
                _task.ServerCode = txtLoader.GetCell(colNames[11], i);

                temp.FormulaSchemeDefine = _task;
                dataGatherRules.Add(_task.ID, temp);
            }

            return dataGatherRules;
        }

        public static Dictionary<int, FormulaDefineForImport> GetFormulaFromTXT(string FilePath, List<string> colNames)
        {
            Dictionary<int, FormulaDefineForImport> retFormulaDefDic = new Dictionary<int, FormulaDefineForImport>();
            TextFileLoader txtLoader = new TextFileLoader();
            txtLoader.LoadTextFile(FilePath);
            for (int i = 1; i <= txtLoader.GetRowCount(); i++)
            {
                FormulaDefineForImport temp = new FormulaDefineForImport();
                FormulaDefine _def = new FormulaDefine();

                // Keyed by formula ID. SchemeID at position 3 refers to IDs from
                // GetFormulaSchemeFromTXT, and no check is made that the scheme exists.
                _def.ID = ConvertToInt(txtLoader.GetCell(colNames[0], i));
                _def.Order = txtLoader.GetCell(colNames[1], i);
                _def.Title = txtLoader.GetCell(colNames[2], i);
                _def.SchemeID = ConvertToInt(txtLoader.GetCell(colNames[3], i));
                _def.FormID = ConvertToInt(txtLoader.GetCell(colNames[4], i));
                _def.Code = txtLoader.GetCell(colNames[5], i);
                _def.Expression = txtLoader.GetCell(colNames[6], i);
                _def.Description = txtLoader.GetCell(colNames[7], i);
                _def.DataItems = txtLoader.GetCell(colNames[8], i);
                _def.AdjustItems = txtLoader.GetCell(colNames[9], i);
                _def.AutoExecute = (txtLoader.GetCell(colNames[10], i) == "1" ? true : false) == true;
                _def.UseCalculate = (txtLoader.GetCell(colNames[11], i) == "1" ? true : false) == true;
                // CheckType uses the int-then-byte path, so it must be 0 to 255.
                _def.CheckType = (FormulaCheckKind)Convert.ToByte(ConvertToInt(txtLoader.GetCell(colNames[12], i)));
                _def.UseBalance = (txtLoader.GetCell(colNames[13], i) == "1" ? true : false) == true;
                _def.ServerCode = txtLoader.GetCell(colNames[14], i);

                // 公式层级, 是否提交校验条件
                _def.FormulaLevelCode = txtLoader.GetCell(colNames[16], i);
                // Position 15 is not read. SubmitCheckStrategy is cast from int with no byte step,
                // so any int value is accepted.
                _def.SubmitCheckStrategy =(SubmitCheckStrategy) ConvertToInt(txtLoader.GetCell(colNames[17], i));

                temp.FormulaDefine = _def;
                retFormulaDefDic.Add(_def.ID, temp);
            }

            return retFormulaDefDic;
        }

        public static Dictionary<int, PrintTempletGroupForImport> GetPrintTempletGroupFromTXT(string FilePath, List<string> colNames)
        {
            Dictionary<int, PrintTempletGroupForImport> retPrintTempletGroupDic = new Dictionary<int, PrintTempletGroupForImport>();
            TextFileLoader txtLoader = new TextFileLoader();
            txtLoader.LoadTextFile(FilePath);
            // Directory of the main file, used to find the side file named at position 12.
            string path = FilePath.Substring(0, FilePath.LastIndexOf("\\") + 1);
            for (int i = 1; i <= txtLoader.GetRowCount(); i++)
            {
                PrintTempletGroupForImport temp = new PrintTempletGroupForImport();
                PrintTempletGroup _def = new PrintTempletGroup();

                _def.ID = ConvertToInt(txtLoader.GetCell(colNames[0], i));
                _def.Order = txtLoader.GetCell(colNames[1], i);
                _def.ParentID = ConvertToInt(txtLoader.GetCell(colNames[2], i));
                _def.Title = txtLoader.GetCell(colNames[3], i);
                _def.CurGroup = (txtLoader.GetCell(colNames[4], i) == "1" ? true : false) == true;
                _def.Description = txtLoader.GetCell(colNames[5], i);
                _def.Version = txtLoader.GetCell(colNames[6], i);
                _def.PrintData = txtLoader.GetCell(colNames[7], i);
                _def.ServerCode = txtLoader.GetCell(colNames[8], i);
                // Position 9 is not read; ActiveCondition comes from 10.
                _def.ActiveCondition = txtLoader.GetCell(colNames[10], i);
                _def.BigDataChanged = (txtLoader.GetCell(colNames[11], i) == "1" ? true : false) == true;
                // GatherCoverData is loaded from the side file named at position 12. PrintData at
                // position 7 is kept as the cell text itself.
                _def.GatherCoverData = ConvertString(GetSideFilePath(path, txtLoader.GetCell(colNames[12], i)));
                _def.TaskId = ConvertToInt(txtLoader.GetCell(colNames[13], i));

                temp.PrintTempletGroup = _def;
                retPrintTempletGroupDic.Add(_def.ID, temp);
            }

            return retPrintTempletGroupDic;
        }

        public static Dictionary<int, PrintTempletForImport> GetPrintTempletFromTXT(string FilePath, List<string> colNames)
        {
            Dictionary<int, PrintTempletForImport> retPrintTempletDefDic = new Dictionary<int, PrintTempletForImport>();
            TextFileLoader txtLoader = new TextFileLoader();
            txtLoader.LoadTextFile(FilePath);
            // Directory of the main file, used for the two side-file columns of each row.
            string path = FilePath.Substring(0, FilePath.LastIndexOf("\\") + 1);
            for (int i = 1; i <= txtLoader.GetRowCount(); i++)
            {
                PrintTempletForImport temp = new PrintTempletForImport();
                PrintTemplet _def = new PrintTemplet();

                _def.ID = ConvertToInt(txtLoader.GetCell(colNames[0], i));
                _def.Order = txtLoader.GetCell(colNames[1], i);
                _def.TempletGroupId = ConvertToInt(txtLoader.GetCell(colNames[2], i));
                _def.Title = txtLoader.GetCell(colNames[3], i);
                _def.FormId = ConvertToInt(txtLoader.GetCell(colNames[4], i));
                // In this reader PrintData and PrintLabels are both side-file contents, unlike the
                // group reader where PrintData is inline text.
                _def.PrintData = ConvertString(GetSideFilePath(path, txtLoader.GetCell(colNames[5], i)));
                _def.PrintLabels = ConvertString(GetSideFilePath(path, txtLoader.GetCell(colNames[6], i)));
                _def.ServerCode = txtLoader.GetCell(colNames[7], i);
                // Position 8 is not read; the flag comes from 9, so colNames needs 10 entries.
                _def.BigDataChanged = (txtLoader.GetCell(colNames[9], i) == "1" ? true : false) == true;

                temp.PrintTemplet = _def;
                retPrintTempletDefDic.Add(_def.ID, temp);
            }

            return retPrintTempletDefDic;
        }

        /// <summary>
        /// 公式脚本
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="colNames">列名</param>
        /// <returns>列表</returns>
        public static Dictionary<int, FormulaScriptForImport> GetFormulaScriptFromTXT(string filePath, List<string> colNames)
        {
            Dictionary<int, FormulaScriptForImport> retScriptDefDic = new Dictionary<int, FormulaScriptForImport>();
            TextFileLoader txtLoader = new TextFileLoader();
            txtLoader.LoadTextFile(filePath);
            // Derived the same way as in the other readers, from the last backslash of filePath.
            string path = filePath.Substring(0, filePath.LastIndexOf("\\") + 1);
            for (int i = 1; i <= txtLoader.GetRowCount(); i++)
            {
                FormulaScriptForImport temp = new FormulaScriptForImport();
                FormulaScriptDefine _def = new FormulaScriptDefine();

                _def.TaskId = ConvertToInt(txtLoader.GetCell(colNames[0], i));
                // The script file is read as raw bytes with no text decoding.
                _def.Script = File.ReadAllBytes(GetSideFilePath(path, txtLoader.GetCell(colNames[1], i)));

                temp.Script = _def;
                // Keyed by TaskId, so the file may hold one script per task. A second row for the
                // same task, or two blank task cells, throws ArgumentException.
                retScriptDefDic.Add(_def.TaskId, temp);
            }
            return retScriptDefDic;
        }

        /// <summary>
        /// 业务配置数据集
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="colNames">列名</param>
        /// <returns>列表</returns>
        public static Dictionary<int, BusinessConfigForImport> GetBusinessConfigFromTXT(string filePath, List<string> colNames)
        {
            Dictionary<int, BusinessConfigForImport> retConfigDefDic = new Dictionary<int, BusinessConfigForImport>();
            TextFileLoader txtLoader = new TextFileLoader();
            txtLoader.LoadTextFile(filePath);
            // Directory used to find the configuration text named at position 3.
            string path = filePath.Substring(0, filePath.LastIndexOf("\\") + 1);
            for (int i = 1; i <= txtLoader.GetRowCount(); i++)
            {
                BusinessConfigForImport temp = new BusinessConfigForImport();
                BusinessConfigIOProxy _def = new BusinessConfigIOProxy();

                _def.ID = ConvertToInt(txtLoader.GetCell(colNames[0], i));
                _def.TaskID = ConvertToInt(txtLoader.GetCell(colNames[1], i));
                _def.Desc = txtLoader.GetCell(colNames[2], i);
                // ConfigString holds the whole text of the named side file, decoded by
                // ConvertString.
                _def.ConfigString = ConvertString(GetSideFilePath(path, txtLoader.GetCell(colNames[3], i)));
                _def.ConfigKey = txtLoader.GetCell(colNames[4], i);
                _def.BusinessCategory = txtLoader.GetCell(colNames[5], i);
                temp.Config = _def;
                retConfigDefDic.Add(_def.ID, temp);
            }

            return retConfigDefDic;
        }

        /// <summary>
        /// Reads the whole named file as text and returns it. The name is used as given; inside
        /// this class it always comes from GetSideFilePath. FileMode.Open throws
        /// FileNotFoundException for a missing file rather than creating one.
        /// </summary>
        public static string ConvertString(string fileName)
        {
            String retstr = "";
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                // Encoding.Default is the platform's default encoding. This StreamReader
                // constructor also detects a byte order mark, so a file starting with a UTF-8 or
                // UTF-16 BOM is decoded by that encoding instead.
                using (StreamReader sr = new StreamReader(fs, Encoding.Default))
                {
                    retstr = sr.ReadToEnd();
                } 
            }
            return retstr;
        }

        /// <summary>
        /// Joins an export directory and a file name taken from a row, and rejects any name that
        /// resolves outside that directory. Example: path "C:\exp\" and name "a.txt" give
        /// "C:\exp\a.txt", which passes the check. The name "..\b.txt"
        /// resolves to "C:\b.txt" and throws ArgumentException.
        /// </summary>
        private static string GetSideFilePath(string path, string fileName)
        {
            // The directory already ends in a backslash (or is empty), so the name is appended
            // directly; a doubled separator named another file where a backslash is no separator.
            string combined = path + fileName;
            // Path.GetFullPath rejects an empty string, so an empty directory is replaced by "\",
            // which on Windows resolves to the root of the current drive. A bare name is then
            // resolved against the current directory and checked against that root.
            string baseFull = Path.GetFullPath(path.Length == 0 ? "\\" : path);
            // The trailing separator makes the prefix test match whole directory names. Without
            // it, base "C:\exp" would also accept "C:\export\a.txt".
            if (!baseFull.EndsWith("\\"))
            {
                baseFull += "\\";
            }
            // Resolves "." and ".." segments, so the check sees the directory the name really
            // points into.
            string full = Path.GetFullPath(combined);
            // Windows paths are not case-sensitive, so "c:\EXP\a.txt" must still match the base
            // "C:\exp\".
            if (!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("文件不在导入目录内: " + fileName);
            }
            // The joined string is returned rather than the resolved one. Once the check has
            // passed, both name the same file.
            return combined;
        }

        /// <summary>
        /// Null or empty text gives 0, so a blank ID, reference or enum cell becomes 0. Other text
        /// goes to int.Parse: "-7" gives -7 and "12 " gives 12, while "1.5" or "   " throws
        /// FormatException and "3000000000" throws OverflowException.
        /// </summary>
        private static int ConvertToInt(string str)
        {
            try
            {
                if (String.IsNullOrEmpty(str))
                {
                    return 0;
                }
                return int.Parse(str);
            }
            catch (Exception e)
            {
                // Rethrows the caught exception object, so callers still receive the
                // FormatException or OverflowException type.
                throw e;
            }
        }
    }
}
