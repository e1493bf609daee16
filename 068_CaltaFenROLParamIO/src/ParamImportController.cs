/*
 * Reads a parameter package back into the design-time definitions. Import unzips the file and
 * builds a ParamSet from its text files, then Write passes each category to the matching
 * design-time controller. The synchronous ImportFromFile runs on the caller's thread with no job
 * and always overwrites. The two Guid-returning entry points go through StartJob, which registers
 * a MemJobState, runs Run in the background and returns the job's Guid at once for polling. A
 * task-bound import reads only tables, fields and configs and moves them onto the given task.
 * Every object passes through one insert/update/skip rule, and the counts become the result
 * message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.BusinessConfig;
using CaltaFen.ROL.ParamIO.Common;
using CaltaFen.ROL.ParamIO.TextManager;
using CaltaFen.ROL.ParamIO.XmlReader;

namespace CaltaFen.ROL.ParamIO
{
    /// <summary>
    /// 参数包导入：把参数包（ParamExportController 写的 zip）解压到 PathConst.unZipPath_Import，读出各文本文件
    /// （TxtController），写入设计时参数。已有同编号的对象，覆盖方式（recoverType）为真时更新，否则跳过；
    /// 没有的按包中的编号新增。带作业的导入在后台运行，其状态在 JobStateManager 中。
    /// 带实体数据（ImportEntityData）时，paramdef.xml 所列字典数据表的文本写入其设计时数据（DES_ 表）：
    /// 表中还没有数据时加入，已有数据时覆盖方式为真则以包中的替换，否则跳过。
    /// </summary>
    public class ParamImportController : IParamImportController
    {
        /// <summary>
        /// Owner module name recorded on every job this controller starts.
        /// </summary>
        private const string ModuleName = "ParamImport";

        /// <summary>
        /// Carries one import request from an entry point through StartJob and Run to Import;
        /// TaskId set means a task-bound import, and EntityData is read only on the full import
        /// path.
        /// </summary>
        private class ImportArgs
        {
            public string FileName;
            public bool RecoverType;
            public int? TaskId;
            public bool EntityData;
        }

        /// <summary>
        /// Runs on the calling thread with job null, so no progress is reported; errors from Import
        /// propagate to the caller, so true is returned only when the import completed.
        /// </summary>
        public bool ImportFromFile(string fileName)
        {
            Import(new ImportArgs { FileName = fileName, RecoverType = true }, null);
            return true;
        }

        /// <summary>
        /// Full background import of every category, optionally with dictionary data; the returned
        /// Guid identifies the job in JobStateManager.
        /// </summary>
        public Guid ImportFromFile(string fileName, bool recoverType, bool ImportEntityData)
        {
            return StartJob("参数包导入", new ImportArgs { FileName = fileName, RecoverType = recoverType, EntityData = ImportEntityData });
        }

        /// <summary>
        /// Task-bound background import: only tables, fields and configs are written, all
        /// re-pointed at taskID; entity data is never read on this path.
        /// </summary>
        public Guid ImportCheckRecordAndConfigFromFileToTask(string fileName, bool recoverType, int taskID)
        {
            return StartJob("检查记录表导入", new ImportArgs { FileName = fileName, RecoverType = recoverType, TaskId = taskID });
        }

        /// <summary>
        /// The job is added to JobStateManager before the async work starts, so the Guid can be
        /// looked up as soon as it is returned.
        /// </summary>
        private Guid StartJob(string title, ImportArgs args)
        {
            MemJobState job = new MemJobState(Guid.NewGuid(), title);
            job.SetOwnerInfo(0, ModuleName);
            JobStateManager.AddJobState(job);
            // AsyncDo hands args and job to Run on the background context; this method does not
            // wait for it.
            AppUtils.CurrentContext.AsyncDo(Run, args, job);
            return job.Guid;
        }

        /// <summary>
        /// Every outcome finishes the job: code 0 with Write's summary on success, code -1 with the
        /// message and exception on any failure, so a poller never sees a job left open by an
        /// exception.
        /// </summary>
        private void Run(IContext context, ImportArgs args, MemJobState job)
        {
            try
            {
                job.FinishJob(0, Import(args, job));
            }
            catch (Exception ex)
            {
                job.FinishJob(-1, "导入出错：" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 解压后的文本文件所在目录：ZipUtils.UnZipFromFile 在目标路径后补上的分隔符之后
        /// </summary>
        private static string Unzip(string fileName)
        {
            // The previous extraction directory is removed first so files left from an earlier
            // package cannot be read as part of this one.
            string dest = ParamExportController.MapPath(PathConst.unZipPath_Import);
            if (Directory.Exists(dest))
                Directory.Delete(dest, true);
            string error;
            // A failed unzip becomes an exception carrying ZipUtils' error text; in a job it ends
            // up in Run's catch with code -1.
            if (!ZipUtils.UnZipFromFile(fileName, dest, out error))
                throw new Exception(error);
            // Guarantees a trailing backslash so file names can be appended directly, e.g. dest
            // "D:\imp" yields "D:\imp\" and then "D:\imp\" plus the table-define file name.
            return dest.EndsWith("\\") ? dest : dest + "\\";
        }

        /// <summary>
        /// Tables, fields and configs are read on both paths; every other ParamSet list keeps its
        /// empty initializer unless the full path fills it, so Write loops over nothing for those
        /// categories.
        /// </summary>
        private static string Import(ImportArgs args, MemJobState job)
        {
            string dir = Unzip(args.FileName);
            ParamSet set = new ParamSet
            {
                Tables = TxtController.GetTableDefineFromTXT(dir + ColNameClass.ImputTableDefine, ColNameClass.getTableDefineCol()).Values.Select(t => t.TableDefine).ToList(),
                Fields = TxtController.GetFieldDefineFromTXT(dir + ColNameClass.ImputField, ColNameClass.getFieldCol()).Values.Select(f => f.FieldDefine).ToList(),
                Configs = TxtController.GetBusinessConfigFromTXT(dir + ColNameClass.InputConfig, ColNameClass.getConfigCol()).Values.Select(c => c.Config).ToList()
            };
            // Task-bound import: the package's own task ids are overwritten, e.g. TaskId 42 makes
            // every imported table and config belong to task 42, whatever task the package was
            // exported from.
            if (args.TaskId.HasValue)
            {
                set.Tables.ForEach(t => t.TaskId = args.TaskId.Value);
                set.Configs.ForEach(c => c.TaskID = args.TaskId.Value);
            }
            else
            {
                // Full import reads all remaining categories; group links come from a plain
                // sequence rather than a dictionary's Values.
                set.Tasks = TxtController.GetTaskDefineFromTXT(dir + ColNameClass.ImputTask, ColNameClass.getTaskDefineCol()).Values.Select(t => t.TaskDefine).ToList();
                set.TaskLinks = TxtController.GetTaskLinkDefineFromTXT(dir + ColNameClass.ImputTaskLink, ColNameClass.getTaskLinkDefineCol()).Values.ToList();
                set.FieldGroups = TxtController.GetFieldGroupTXT(dir + ColNameClass.ImputFieldGroup, ColNameClass.getFieldGroupCol()).Values.Select(g => g.FieldGroup).ToList();
                set.Views = TxtController.GetEntityViewFromTXT(dir + ColNameClass.ImputEntityView, ColNameClass.getEntityViewCol()).Values.Select(v => v.EntityViewDefine).ToList();
                set.Schemes = TxtController.GetFormulaSchemeFromTXT(dir + ColNameClass.ImputFormulaScheme, ColNameClass.getFormulaSchemeCol()).Values.Select(s => s.FormulaSchemeDefine).ToList();
                set.Formulas = TxtController.GetFormulaFromTXT(dir + ColNameClass.ImputFormula, ColNameClass.getFormulaCol()).Values.Select(f => f.FormulaDefine).ToList();
                set.Scripts = TxtController.GetFormulaScriptFromTXT(dir + ColNameClass.InputScript, ColNameClass.getScriptCol()).Values.Select(f => f.Script).ToList();
                set.FormGroups = TxtController.GetFormGroupFromTXT(dir + ColNameClass.ImputFormGroup, ColNameClass.getFormGroupCol()).Values.Select(g => g.FormGroup).ToList();
                set.Forms = TxtController.GetFormDefineFromTXT(dir + ColNameClass.ImputForm, ColNameClass.getFormCol()).Values.Select(f => f.FormDefine).ToList();
                set.FormGroupLinks = TxtController.GetFormGroupLinkFromTXT(dir + ColNameClass.ImputFormGroupLink, ColNameClass.getFormGroupLinkCol()).Select(l => l.GroupDefine).ToList();
                set.Regions = TxtController.GetDataRegionFromTXT(dir + ColNameClass.ImputDataRegion, ColNameClass.getDataRegionCol()).Values.Select(r => r.DataRegionDefine).ToList();
                set.Links = TxtController.GetDataLinkFromTXT(dir + ColNameClass.ImputDataLink, ColNameClass.getDataLinkCol()).Values.Select(l => l.DataLinkDefine).ToList();
                set.PrintGroups = TxtController.GetPrintTempletGroupFromTXT(dir + ColNameClass.ImputGRP, ColNameClass.getPrintGroupCol()).Values.Select(g => g.PrintTempletGroup).ToList();
                set.Prints = TxtController.GetPrintTempletFromTXT(dir + ColNameClass.ImputPrint, ColNameClass.getPrintCol()).Values.Select(p => p.PrintTemplet).ToList();
                // Entity data is read only when requested and the package holds the paramdef file;
                // only tables of type TT_DictData are taken, each from a file named after the
                // table plus ".TXT".
                if (args.EntityData && File.Exists(dir + ColNameClass.ImputXml))
                {
                    XmlTableReader xml = new XmlTableReader();
                    xml.LoadFromFile(dir + ColNameClass.ImputXml);
                    foreach (XmlTableDef table in xml.XmlTableDefList.Where(t => t.TableType == TableType.TT_DictData))
                    {
                        TextFileLoader rows = new TextFileLoader();
                        rows.LoadTextFile(dir + table.Name + ".TXT");
                        // The key drops the first StringUtil.TableFix.Length characters of the
                        // table name; Write later resolves that key with QueryTableDefinesByCode.
                        set.EntityData[table.Name.Substring(StringUtil.TableFix.Length)] = rows;
                    }
                }
            }
            return Write(set, args.RecoverType, job);
        }

        /// <summary>
        /// Gets every controller up front, then writes the categories in a fixed order, reporting
        /// one progress step per category; returns the summary text used as the job result.
        /// </summary>
        private static string Write(ParamSet set, bool recover, MemJobState job)
        {
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            IDataDefinitionsDesignController data = manager.GetDesignTimeController();
            IDesignTimeViewController view = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController();
            IEntityViewDesigntimeController views = manager.GetEntityViewDesignTimeController();
            ITaskLinkDesignController links = TaskLinkManagerFactory.NewInstance().GetDesignTimeController();
            IFormulaDefinitionsDesignController formulas = FormulaDefinitionsManagerFactory.NewInstance().getDesignTimeController();
            IBusinessConfigController configs = BusinessConfigManagerFactory.NewInstance().GetController();
            PrintTempletDesignController prints = new PrintTempletDesignController();

            // Shared tallies for the whole import, including one count per entity-data table;
            // form-group links are not counted.
            int added = 0, updated = 0, skipped = 0;
            // Single decision rule: a missing object is inserted; an existing one is updated only
            // when recover is true, otherwise skipped. With recover false, an ID already in the
            // database is left unchanged and counted as skipped.
            Action<bool, Action, Action> put = (exists, insert, update) =>
            {
                if (!exists) { insert(); added++; }
                else if (recover) { update(); updated++; }
                else skipped++;
            };
            // 17 matches the number of step calls below, so CurrentStep reaches TotalStepCount
            // after the last category.
            if (job != null)
                job.TotalStepCount = 17;
            // No-op for the synchronous import, where job is null.
            Action<string> step = message =>
            {
                if (job == null) return;
                job.CurrentMessage = message;
                job.CurrentStep++;
            };

            step("正在导入任务");
            // Each category looks up the existing object by its own ID through the controller that
            // owns it, so IDs in the package are kept rather than reassigned.
            set.Tasks.ForEach(t => put(view.QueryTaskDefine(t.ID) != null, () => view.InsertTaskDefine(t), () => view.UpdateTaskDefine(t)));
            step("正在导入指标分组");
            set.FieldGroups.ForEach(g => put(data.QueryFieldGroup(g.ID) != null, () => data.InsertFieldGroup(g), () => data.UpdateFieldGroup(g)));
            step("正在导入存储表");
            set.Tables.ForEach(t => put(data.QueryTableDefine(t.ID) != null, () => data.InsertTableDefine(t), () => data.UpdateTableDefine(t)));
            step("正在导入指标");
            set.Fields.ForEach(f => put(data.QueryFieldDefine(f.ID) != null, () => data.InsertFieldDefine(f), () => data.UpdateFieldDefine(f)));
            step("正在导入实体视图");
            set.Views.ForEach(v => put(views.QueryEntityView(v.ID) != null, () => views.InsertEntityView(v), () => views.UpdateEntityView(v)));
            // Entity data comes after tables and fields, because each table is resolved by code
            // and its columns listed through the data controller.
            step("正在导入实体数据");
            foreach (KeyValuePair<string, TextFileLoader> rows in set.EntityData)
            {
                TableDefine table = data.QueryTableDefinesByCode(rows.Key);
                // Builds one line per row (rows are 1-based), with cell values joined by a
                // backtick in the table's field order; for custom dictionaries, filter-user-data
                // fields are left out. E.g. two rows with fields CODE and NAME give "A`甲\nB`乙\n".
                string text = string.Concat(Enumerable.Range(1, rows.Value.GetRowCount()).Select(i => string.Join("`", data.GetAllFieldsInTable(table.ID)
                    .Where(f => table.Kind != TableKind.TableKind_CustomDict || f.ValueType != FieldValueType.FieldValueType_FilterUserData)
                    .Select(f => rows.Value.GetCell(f.FieldName, i))) + "\n"));
                // Here "exists" means the table already has enum data: an empty table just gets
                // the text, while an existing one, with recover true, is cleared first so the
                // package's rows replace the old ones rather than adding to them.
                put(data.GetEnumData(table.ID).Length > 0, () => data.UpdateTableDataForEnum(table.ID, text),
                    () => { data.ClearTableDataForEnum(table.ID); data.UpdateTableDataForEnum(table.ID, text); });
            }
            step("正在导入任务链接");
            set.TaskLinks.ForEach(l => put(links.QueryOneLinkById(l.Id) != null, () => links.InsertLink(l), () => links.UpdateLink(l)));
            step("正在导入表单分组");
            set.FormGroups.ForEach(g => put(view.QueryFormGroup(g.ID) != null, () => view.InsertFormGroup(g), () => view.UpdateFormGroup(g)));
            step("正在导入表单");
            set.Forms.ForEach(f => put(view.QueryFormById(f.ID) != null, () => view.InsertFormDefine(f), () => view.UpdateFormDefine(f)));
            // Adds a form to a group only when the form is not already in that group (a null group
            // list counts as empty), so repeated imports do not duplicate memberships; this runs
            // whether or not recover is set.
            foreach (GroupDefine link in set.FormGroupLinks.Where(l => (view.GetFormGroupsByFormId(l.ID) ?? new List<FormGroup>()).All(g => g.ID != l.ParentID)))
                view.AddFormToGroup(link.ID, link.ParentID);
            step("正在导入数据区域");
            set.Regions.ForEach(r => put(view.QueryDataRegionDefine(r.ID) != null, () => view.InsertDataRegionDefine(r), () => view.UpdateDataRegionDefine(r)));
            step("正在导入数据链接");
            set.Links.ForEach(l => put(view.QueryDataLinkDefine(l.ID) != null, () => view.InsertDataLinkDefine(l), () => view.UpdateDataLinkDefine(l)));
            step("正在导入公式方案");
            set.Schemes.ForEach(s => put(formulas.QueryFormulaSchemeDefine(s.ID) != null, () => formulas.InsertFormulaSchemeDefine(s), () => formulas.UpdateFormulaSchemeDefine(s)));
            step("正在导入公式");
            set.Formulas.ForEach(f => put(formulas.QueryFormulaDefine(f.ID) != null, () => formulas.InsertFormulaDefine(f), () => formulas.UpdateFormulaDefine(f)));
            step("正在导入公式脚本");
            // Scripts are matched by TaskId rather than by their own ID, so a task already holding
            // a script counts as existing.
            set.Scripts.ForEach(f => put(formulas.GetFormulaScriptDefineByTaskId(f.TaskId) != null, () => formulas.InsertFormulaScriptDefine(f), () => formulas.UpdateFormulaScriptDefine(f)));
            step("正在导入打印模板组");
            set.PrintGroups.ForEach(g => put(prints.QueryPrintTempletGroupById(g.ID) != null, () => prints.InsertPrintTempletGroup(g), () => prints.UpdatePrintTempletGroup(g)));
            step("正在导入打印模板");
            set.Prints.ForEach(p => put(prints.QueryPrintTempletById(p.ID) != null, () => prints.InsertPrintTemplet(p), () => prints.UpdatePrintTemplet(p)));
            step("正在导入业务配置");
            // Existence is checked by reading the config as a string with an identity converter;
            // only the null test matters.
            set.Configs.ForEach(c => put(configs.QueryConfigByID<string>(c.ID, text => text) != null, () => configs.InsertConfig(c), () => configs.UpdateConfig(c)));
            // E.g. 10 new, 3 existing and recover false gives "导入完成：新增10个，更新0个，跳过3个".
            return string.Format("导入完成：新增{0}个，更新{1}个，跳过{2}个", added, updated, skipped);
        }
    }
}
