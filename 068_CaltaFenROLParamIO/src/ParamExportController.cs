/*
 * Every public export picks a subset of the parameter definitions and passes it to Write, which
 * rebuilds the text folder, writes one file per collection and compresses the folder into the zip.
 * The full-set exports write ParamSet.Load as it is. The task, table/form and check-record exports
 * load with true and keep only the rows linked by id to the selection, then apply the server-code
 * filter. The byte-returning variants read the finished zip back from the same path, so the zip
 * must exist before they return. The text folder is deleted and recreated on every call and
 * remains beside the zip afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.BusinessConfig;
using CaltaFen.ROL.ParamCheck.Enum;
using CaltaFen.ROL.ParamCheck.ParamCheck;
using CaltaFen.ROL.ParamCheck.Relation;
using CaltaFen.ROL.ParamIO.Common;
using CaltaFen.ROL.ParamIO.TextManager;
using CaltaFen.ROL.ParamIO.XmlReader;

namespace CaltaFen.ROL.ParamIO
{
    /// <summary>
    /// 参数包导出：把任务、任务链接、指标分组、存储表、指标、实体视图、表单分组、表单（及其分组关联、数据区域、
    /// 数据链接）、公式方案、公式、公式脚本、打印模板组与打印模板（检查记录表另带任务的业务配置）各写成一个制表符分隔的文本文件（文件名与列名见 ColNameClass，首行为大写列名），大文本
    /// 写在同目录的附属文件中，打成 zip。文本目录是 zip 旁与之同名的文件夹，即导入时解压的默认位置。
    /// 带实体数据（exportEntityData）时，另有实体视图所读存储表的设计时数据，见 WriteEntityData。
    /// </summary>
    public class ParamExportController : IParamExportController
    {
        /// <summary>
        /// PathConst 的相对路径，相对于应用的根目录
        /// </summary>
        public static string MapPath(string relativePath)
        {
            // Backslashes are swapped for the platform separator so relative paths written with
            // '\' also resolve where the separator is '/'; for example "a\b.xml" becomes
            // BaseDirectory/a/b.xml there. Path.Combine returns relativePath alone if it is
            // rooted.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relativePath.Replace('\\', Path.DirectorySeparatorChar));
        }

        #region IParamExportController

        public Guid ExportToFile(string fileName, bool exportDesinTimeParam)
        {
            // A null xmlFile means no paramdef.xml is copied into the package.
            return ExportToFile(null, fileName, exportDesinTimeParam);
        }

        public Guid ExportToFile(string xmlFile, string xileName, bool exportDesinTimeParam)
        {
            // The loaded set is written without any filtering by task, table or server code.
            ParamSet set = ParamSet.Load(exportDesinTimeParam);
            Write(set, xileName, xmlFile);
            // The Guid is created after writing and is not passed to or stored by anything in this
            // class.
            return Guid.NewGuid();
        }

        public byte[] ExportToFileWithBytes(string xmlFile, string fileName, bool exportDesinTimeParam)
        {
            ExportToFile(xmlFile, fileName, exportDesinTimeParam);
            // The zip is read back from fileName, so fileName is both the write target and the
            // source of the returned bytes.
            return File.ReadAllBytes(fileName);
        }

        public byte[] ExportToFileWithBytes(string fileName, bool exportDesinTimeParam)
        {
            return ExportToFileWithBytes(null, fileName, exportDesinTimeParam);
        }

        public ExportReturnType ExportToFileWithBytesByAll(string fileName, bool exportDesinTimeParam)
        {
            // Object initializers run in order, so the export, and thus the zip, finishes before
            // ReadAllBytes opens it.
            return new ExportReturnType { guid = ExportToFile(fileName, exportDesinTimeParam), ExportData = File.ReadAllBytes(fileName) };
        }

        /// <summary>
        /// 所选任务及其任务链接、指标分组、存储表与指标、主实体视图（连同其存储表）、公式方案与公式
        /// </summary>
        public ExportReturnType ExportToFileWithBytes(List<TaskDefine> taskDefineList, string fileName, bool exportEntityData, List<string> serverCode)
        {
            // Selection follows the id links in order: tasks, then views from MasterEntitiesID,
            // then tables, then fields. For example, if task 1 owns tables 10 and 11 and its
            // master view 7 reads table 30, tableIds becomes {10, 11, 30} and the fields of all
            // three tables are kept.
            ParamSet all = ParamSet.Load(true);
            HashSet<int> taskIds = new HashSet<int>(taskDefineList.Select(t => t.ID));
            ParamSet set = new ParamSet();
            set.Tasks = all.Tasks.Where(t => taskIds.Contains(t.ID)).ToList();
            set.TaskLinks = all.TaskLinks.Where(l => taskIds.Contains(l.TaskId)).ToList();
            set.FieldGroups = all.FieldGroups.Where(g => taskIds.Contains(g.TaskId)).ToList();
            // A task whose MasterEntitiesID is null contributes no views.
            HashSet<int> viewIds = new HashSet<int>(set.Tasks.SelectMany(t => t.MasterEntitiesID ?? new int[0]));
            set.Views = all.Views.Where(v => viewIds.Contains(v.ID)).ToList();
            // View tables are added even when they belong to another task, so the package can
            // carry the structure each view reads.
            HashSet<int> tableIds = new HashSet<int>(all.Tables.Where(t => taskIds.Contains(t.TaskId)).Select(t => t.ID).Concat(set.Views.Select(v => v.TableID)));
            set.Tables = all.Tables.Where(t => tableIds.Contains(t.ID)).ToList();
            set.Fields = all.Fields.Where(f => tableIds.Contains(f.OwnerTableID)).ToList();
            set.Schemes = all.Schemes.Where(s => taskIds.Contains(s.TaskID)).ToList();
            HashSet<int> schemeIds = new HashSet<int>(set.Schemes.Select(s => s.ID));
            // Formulas are kept by scheme id, not task id, so only formulas of the selected tasks'
            // schemes go in.
            set.Formulas = all.Formulas.Where(f => schemeIds.Contains(f.SchemeID)).ToList();
            set.Scripts = all.Scripts.Where(s => taskIds.Contains(s.TaskId)).ToList();
            set.FormGroups = all.FormGroups.Where(g => taskIds.Contains(g.TaskId)).ToList();
            set.AddForms(all, new HashSet<int>(all.Forms.Where(f => taskIds.Contains(f.TaskId)).Select(f => f.ID)));
            set.PrintGroups = all.PrintGroups.Where(g => taskIds.Contains(g.TaskId)).ToList();
            HashSet<int> printGroupIds = new HashSet<int>(set.PrintGroups.Select(g => g.ID));
            // Print templates are reached through their group id, so a template whose group is not
            // in the selected tasks is left out.
            set.Prints = all.Prints.Where(p => printGroupIds.Contains(p.TempletGroupId)).ToList();
            // The server-code filter runs last, after every id link above has been resolved
            // against the full set.
            return WriteWithBytes(set.OfServers(serverCode), fileName, exportEntityData);
        }

        /// <summary>
        /// 所选存储表及其指标、所选表单及其数据区域与链接；带关联对象时，加上关系查找得到的引用指标、其所在存储表、实体视图与指标分组
        /// </summary>
        public ExportReturnType ExportToFileWithBytes(ParamCheckInfo objectContent, string fileName, bool exportEntityData, bool exportRelationData, List<string> serverCode)
        {
            // TablesOf loads its own full set, and a second one is loaded here for the forms.
            ParamSet set = TablesOf(objectContent, exportRelationData);
            ParamSet all = ParamSet.Load(true);
            // IsCheckAllForms takes every form in the store; otherwise a null CheckForms counts as
            // no forms.
            set.AddForms(all, new HashSet<int>(objectContent.IsCheckAllForms ? all.Forms.Select(f => f.ID)
                : (objectContent.CheckForms ?? new List<FormDefine>()).Select(f => f.ID)));
            return WriteWithBytes(set.OfServers(serverCode), fileName, exportEntityData);
        }

        /// <summary>
        /// 检查记录表（所选存储表及其指标）与其任务的业务配置
        /// </summary>
        public ExportReturnType ExportCheckRecordTableParam(ParamCheckInfo objectContent, string fileName, List<string> serverCode)
        {
            // OfServers runs before the configs are gathered, so configs come only from the tasks
            // of tables that pass the server filter.
            ParamSet set = TablesOf(objectContent, false).OfServers(serverCode);
            IBusinessConfigController configs = BusinessConfigManagerFactory.NewInstance().GetController();
            // Distinct queries each task once, and a null answer from the controller counts as no
            // configs.
            set.Configs = set.Tables.Select(t => t.TaskId).Distinct().SelectMany(id => configs.QueryConfigsByTaskID(id) ?? new List<BusinessConfigIOProxy>()).ToList();
            // No entity data is written for check-record exports, because exportEntityData keeps
            // its default of false.
            return WriteWithBytes(set, fileName);
        }

        #endregion

        private static ParamSet TablesOf(ParamCheckInfo objectContent, bool exportRelationData)
        {
            ParamSet all = ParamSet.Load(true);
            // IsCheckAllTables takes every table; otherwise a null CheckTables counts as none.
            HashSet<int> tableIds = new HashSet<int>(objectContent.IsCheckAllTables ? all.Tables.Select(t => t.ID)
                : (objectContent.CheckTables ?? new List<TableDefine>()).Select(t => t.ID));
            ParamSet set = new ParamSet();
            if (exportRelationData)
            {
                SearchConfig config = new SearchConfig
                {
                    TableSearchStrategy = TableSearchStrategy.ts_Self | TableSearchStrategy.ts_OwnField | TableSearchStrategy.ts_LookUpAllRefField
                        | TableSearchStrategy.ts_AllRefFieldOwnerTable | TableSearchStrategy.ts_Entity | TableSearchStrategy.ts_TableOwnerGroup
                };
                // The loop runs over a copy because UnionWith changes tableIds inside it, and
                // enumerating a HashSet while changing it throws. Tables that a search adds are
                // not searched again, so the search goes one level deep.
                foreach (int id in tableIds.ToList())
                {
                    // A new relationship object is created for each table, so no search results
                    // carry over between tables.
                    RelationShipBase relation = CaltaFen.ROL.ParamCheck.Data.DataDefinitionsManagerFactory.NewRelationShip();
                    relation.CreateRelationShipInstance(id, MasterEntityType.me_Table, config);
                    relation.SearchRelation();
                    tableIds.UnionWith(relation.RelationTables.Keys);
                    // Views and field groups are added only if their ID is not already in the set,
                    // so two tables that share a view add it once.
                    set.Views.AddRange(relation.RelationEntityViews.Values.Where(v => set.Views.All(o => o.ID != v.ID)));
                    set.FieldGroups.AddRange(relation.RelationFieldGroups.Values.Where(g => set.FieldGroups.All(o => o.ID != g.ID)));
                }
            }
            // Tables and fields are taken from the full set by the final ids, including those
            // added by the relation search.
            set.Tables = all.Tables.Where(t => tableIds.Contains(t.ID)).ToList();
            set.Fields = all.Fields.Where(f => tableIds.Contains(f.OwnerTableID)).ToList();
            return set;
        }

        private ExportReturnType WriteWithBytes(ParamSet set, string fileName, bool exportEntityData = false)
        {
            Write(set, fileName, null, exportEntityData);
            return new ExportReturnType { guid = Guid.NewGuid(), ExportData = File.ReadAllBytes(fileName) };
        }

        /// <summary>
        /// 文本目录：zip 旁与之同名的文件夹
        /// </summary>
        public static string TextDir(string zipFile)
        {
            // For example, "C:\out\pkg.zip" gives "C:\out\pkg\"; the trailing separator lets
            // callers write dir + name.
            return Path.Combine(Path.GetDirectoryName(zipFile), Path.GetFileNameWithoutExtension(zipFile)) + Path.DirectorySeparatorChar;
        }

        private static void Write(ParamSet set, string zipFile, string xmlFile, bool exportEntityData = false)
        {
            string dir = TextDir(zipFile);
            // Deleting first keeps files from an earlier export to the same zip name out of the
            // new package.
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            // The given xml goes into the folder under the ColNameClass.ImputXml name.
            if (!string.IsNullOrEmpty(xmlFile))
                File.Copy(xmlFile, dir + ColNameClass.ImputXml);

            // Each array must match its ColNameClass column list position by position. A null
            // entry writes an empty cell, and a SideFile entry writes the side file name in place
            // of the content.
            WriteTable(dir, ColNameClass.ImputTask, ColNameClass.getTaskDefineCol(), set.Tasks, t => new object[]
            {
                t.ID, t.Order, t.Title, t.Description, t.EntitiesID, t.FromPeriod, t.ToPeriod, (int)t.RunOptions, t.TaskFileFix, t.WorkingGuide,
                t.TaskSign, (int)t.SubmitCheckLevel, t.TaskPeriodOffset, t.ServerCode, null, t.GroupName, t.UseAnal, t.AnalSoureTaskId,
                SideFile(dir, "TSK_EXT_" + t.ID, t.TaskExtensionProperty), t.BigDataChanged
            });
            WriteTable(dir, ColNameClass.ImputTaskLink, ColNameClass.getTaskLinkDefineCol(), set.TaskLinks, l => new object[]
            {
                l.Id, l.Code, l.TaskId, l.LinkTaskId, l.DataArea, l.LinkDataArea, l.PeriodOffiset, l.CurrentFormula, l.LinkFormula, l.ServerCode, null,
                l.IsLinkPeriod, l.Description
            });
            WriteTable(dir, ColNameClass.ImputFieldGroup, ColNameClass.getFieldGroupCol(), set.FieldGroups, g => new object[]
            {
                g.ID, g.TaskId, g.ParentID, g.Order, g.Title, g.Description, g.ServerCode, null
            });
            WriteTable(dir, ColNameClass.ImputTableDefine, ColNameClass.getTableDefineCol(), set.Tables, t => new object[]
            {
                t.ID, t.TaskId, t.Title, t.Order, t.Code, t.Description, t.TableName, (int)t.Kind, t.UseDataAreas, t.AllowBalanceGather, t.HugeRecord,
                t.OwnerGroupID, (int)t.GatherType, t.RowIDFieldID, t.PeriodFieldID, t.BizKeyFieldsStr, t.VersionFlag, t.NeedSynchronize,
                t.DictTreeStruct, t.SupportDatedVersion, t.ServerCode, null, t.DimensionName, null
            });
            WriteTable(dir, ColNameClass.ImputField, ColNameClass.getFieldCol(), set.Fields, f => new object[]
            {
                f.ID, f.Title, f.Code, f.Description, (int)f.Type, f.Size, f.Nullable, f.FixedSize, f.GlobalUnique, f.Temporary, f.IsMoneyMeasure,
                f.NeedSynchronize, f.FractionDigits, (int)f.ValueType, (int)f.GatherType, f.AllowUndDeineCode, f.AllowMultSelect,
                f.AllowNotLeafNodeRefer, f.ShowFormat, f.DefaultValue, f.Verification, f.Calculation, f.OwnerTableID, f.ReferField, f.TableName,
                f.FieldName, f.Order, f.ServerCode, null
            });
            WriteTable(dir, ColNameClass.ImputEntityView, ColNameClass.getEntityViewCol(), set.Views, v => new object[]
            {
                v.ID, v.Order, v.Title, v.TableID, v.IsDefault, v.IconId, v.CaptionFieldsStr, v.ParentPointerFieldID, v.ParentPrefixCodeFieldID,
                v.SortFieldsList, v.RowFilterExpr, (int)v.CacheMode, v.AllowUserSigns, v.ServerCode, null
            });
            WriteTable(dir, ColNameClass.ImputFormulaScheme, ColNameClass.getFormulaSchemeCol(), set.Schemes, s => new object[]
            {
                s.ID, s.Order, s.Description, s.Title, s.TaskID, s.AutoExecute, s.UseCalculate, s.UseCheck, s.UseBalance, s.UseFinacialExtract,
                s.ListInMenu, s.ServerCode, null
            });
            WriteTable(dir, ColNameClass.ImputFormula, ColNameClass.getFormulaCol(), set.Formulas, f => new object[]
            {
                f.ID, f.Order, f.Title, f.SchemeID, f.FormID, f.Code, f.Expression, f.Description, f.DataItems, f.AdjustItems, f.AutoExecute,
                f.UseCalculate, (int)f.CheckType, f.UseBalance, f.ServerCode, null, f.FormulaLevelCode, (int)f.SubmitCheckStrategy
            });
            WriteTable(dir, ColNameClass.ImputFormGroup, ColNameClass.getFormGroupCol(), set.FormGroups, g => new object[]
            {
                g.ID, g.TaskId, g.ParentID, g.Order, g.Title, null, g.Description, g.ServerCode, null
            });
            // Which SideFile overload is used depends on the property's static type: a string
            // gives a .TXT side file, a byte[] gives a .BIN one.
            WriteTable(dir, ColNameClass.ImputForm, ColNameClass.getFormCol(), set.Forms, f => new object[]
            {
                SideFile(dir, "FM_BIN_" + f.ID, f.BinaryData), SideFile(dir, "FM_XLS_" + f.ID, f.XlsData), f.ID, f.TaskId, f.Title, f.Order, f.Code,
                f.SubTitle, f.Description, f.SerialNumber, f.MeasureUnit, f.ActiveCondition, f.FillingGuide, f.TextData, f.VersionFlag, (int)f.FormType,
                f.ServerCode, null, f.FetchCondition, SideFile(dir, "FM_ANAL_" + f.ID, f.AnalData), f.FormulaShare, f.BigDataChanged
            });
            // A form group link row holds only the parent id and the id.
            WriteTable(dir, ColNameClass.ImputFormGroupLink, ColNameClass.getFormGroupLinkCol(), set.FormGroupLinks, l => new object[] { l.ParentID, l.ID });
            WriteTable(dir, ColNameClass.ImputDataRegion, ColNameClass.getDataRegionCol(), set.Regions, r => new object[]
            {
                r.ID, r.Order, r.Title, r.FormID, (int)r.RegionKind, r.SingleTableID, r.FullDeleteByForm, r.FormHasDataProof, r.ListPageSize,
                r.RegionLeft, r.RegionTop, r.RegionRight, r.RegionBottom, r.BindingExpression, r.FilterCondition, r.InputOrderFieldID,
                r.SortFieldsList, r.RowsInFloatRegion, r.GatherFields, r.GetherSetting, r.ServerCode, null
            });
            WriteTable(dir, ColNameClass.ImputDataLink, ColNameClass.getDataLinkCol(), set.Links, l => new object[]
            {
                l.ID, l.Order, l.Title, l.DataRegionID, l.LinkExpression, l.BindingExpression, l.PosX, l.PosY, l.ColNum, l.RowNum, l.SelectorViewID,
                (int)l.EditMode, (int)l.EnumStyle, l.FormMaked, l.ServerCode, null, l.UseRowCond, l.UseColCond, l.FilterEnumItemByAuthority
            });
            WriteTable(dir, ColNameClass.ImputGRP, ColNameClass.getPrintGroupCol(), set.PrintGroups, g => new object[]
            {
                g.ID, g.Order, g.ParentID, g.Title, g.CurGroup, g.Description, g.Version, g.PrintData, g.ServerCode, null, g.ActiveCondition,
                g.BigDataChanged, SideFile(dir, "PG_COVER_" + g.ID, g.GatherCoverData), g.TaskId
            });
            WriteTable(dir, ColNameClass.ImputPrint, ColNameClass.getPrintCol(), set.Prints, p => new object[]
            {
                p.ID, p.Order, p.TempletGroupId, p.Title, p.FormId, SideFile(dir, "PT_DATA_" + p.ID, p.PrintData),
                SideFile(dir, "PT_LABELS_" + p.ID, p.PrintLabels), p.ServerCode, null, p.BigDataChanged
            });
            // The script side file is named by the task id, not by a script id.
            WriteTable(dir, ColNameClass.InputScript, ColNameClass.getScriptCol(), set.Scripts, f => new object[]
            {
                f.TaskId, SideFile(dir, "FSD_SCRIPT_" + f.TaskId, f.Script)
            });
            // Configs are filled only by ExportCheckRecordTableParam in this class. A set whose
            // Configs list is empty still gets a file with just the header row.
            WriteTable(dir, ColNameClass.InputConfig, ColNameClass.getConfigCol(), set.Configs, c => new object[]
            {
                c.ID, c.TaskID, c.Desc, SideFile(dir, "CFG_" + c.ID, c.ConfigString), c.ConfigKey, c.BusinessCategory
            });
            // Entity data is written after all parameter tables, and WriteEntityData saves its
            // table list to the ImputXml path in the same folder.
            if (exportEntityData)
                WriteEntityData(dir, set.Tables);

            // Any existing zip is deleted so that Compress writes a new file.
            if (File.Exists(zipFile))
                File.Delete(zipFile);
            ZipUtils.Compress(dir, zipFile);
        }

        /// <summary>
        /// 实体数据：包中实体视图所读的存储表，其设计时数据（DES_ 表，按 GetEnumData 读出）各写成一个文本文件，
        /// 文件名为加 TMP1_ 前缀的表代码（StringUtil.ProcessTalbeName），首行为大写的字段名；这些表在
        /// paramdef.xml（ColNameClass.ImputXml）中作为字典数据表（tt_DictData）列出，连同其字段
        /// </summary>
        private static void WriteEntityData(string dir, List<TableDefine> tables)
        {
            // Only tables that at least one entity view reads are written. Each table gets a text
            // file and an entry in a dictionary-table list that is saved once, after the loop.
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            IDataDefinitionsDesignController data = manager.GetDesignTimeController();
            IEntityViewDesigntimeController views = manager.GetEntityViewDesignTimeController();
            TxtTableManager dictTables = new TxtTableManager();
            foreach (TableDefine table in tables.Where(t => views.GetEntityViewByTable(t.ID).Count > 0))
            {
                TxtTableClass text = new TxtTableClass { Name = new StringUtil().ProcessTalbeName(table.Code), TableType = TextTableType.tt_DictData };
                // Temporary fields are left out. Every column is declared as a string sized to the
                // field's Size, whatever the field's own type.
                text.FieldList.xmlTableFieldList.AddRange(data.GetAllFieldsInTable(table.ID).Where(f => !f.Temporary)
                    .Select(f => new XmlTableField { Name = f.FieldName, DataType = XmlDataType.NdtString, DataSize = f.Size }));
                dictTables.AddTable(text);
                // GetEnumData returns one string with rows split by '\n' and cells split by '`'.
                // For example, "A`B\r\nC`D\n" gives rows [A, B\r] and [C, D]; Cell later removes
                // the "\r". Empty lines are dropped, and row lengths are not checked against the
                // column count.
                WriteTable(dir, text.Name + ".TXT", text.FieldList.xmlTableFieldList.Select(f => f.Name).ToList(),
                    data.GetEnumData(table.ID).Split('\n').Where(row => row.Length > 0).ToList(), row => row.Split('`'));
            }
            // The list is saved after every table has been added, so it names each data file
            // written above.
            dictTables.SaveToXml(dir + ColNameClass.ImputXml);
        }

        /// <summary>
        /// 大文本写入附属文件（按 TxtController.ConvertString 读取的编码），单元格中为其文件名
        /// </summary>
        private static string SideFile(string dir, string name, string content)
        {
            // Encoding.Default is the system ANSI code page on .NET Framework and UTF-8 on .NET
            // Core. A null content writes an empty file, so the named file always exists.
            string fileName = name + ".TXT";
            File.WriteAllText(dir + fileName, content ?? "", Encoding.Default);
            return fileName;
        }

        private static string SideFile(string dir, string name, byte[] content)
        {
            // A null byte array writes an empty .BIN file, so the cell never names a missing file.
            string fileName = name + ".BIN";
            File.WriteAllBytes(dir + fileName, content ?? new byte[0]);
            return fileName;
        }

        private static string Cell(object value)
        {
            // A null value becomes an empty cell, and a bool becomes "1" or "0".
            if (value == null)
                return "";
            if (value is bool)
                return (bool)value ? "1" : "0";
            // 制表符与换行会拆开记录或字段，去掉（同 TxtDataBlock.WriteValue）
            return value.ToString().Replace("\r", "").Replace("\n", "").Replace("\t", " ");
        }

        /// <summary>
        /// 首行为大写的列名（TextFileLoader.GetCell 以大写列名查找）
        /// </summary>
        private static void WriteTable<T>(string dir, string fileName, List<string> colNames, List<T> items, Func<T, object[]> cells)
        {
            // The header is made from the column names, while each data row is built by calling
            // cells on the item and passing every value through Cell. For example, "a\tb\r\nc"
            // becomes "a bc". Other values use ToString, so numbers and dates follow the current
            // culture.
            List<string> header = colNames.Select(c => c.ToUpper()).ToList();
            List<List<string>> rows = items.Select(item => cells(item).Select(Cell).ToList()).ToList();
            new TextFileLoader().SaveTextToFile(dir + fileName, rows, header);
        }
    }
}
