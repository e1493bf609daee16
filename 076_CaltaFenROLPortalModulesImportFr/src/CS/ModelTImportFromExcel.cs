/*
 * Imports uploaded xls files into report forms. "Submit" reads a `TaskInfoItem`, refuses if the
 * period is not open for writing, then calls `Import`. `Import` finds the task's unit and period
 * entity views and loads the unit table filtered by authority. For each requested file/unit pair
 * it opens the file in the upload folder and maps each sheet to a form by its name. After
 * authority checks, each matched sheet is wrapped as an `ExcelFormDataProvider`. Every message,
 * failure or success, collects in `errorList`. `SaveFormDataBAT` writes the collected providers
 * only if no file-level error set `_hasError`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.DataAccess;
using com.miletra.expression.common;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.FormDataIO.ImportFromExcel;
using NPOI.HSSF.UserModel;
using System.IO;
using NPOI.SS.UserModel;
using CaltaFen.ROL.Workflow.Report.Workflow;
using CaltaFen.ROL.Workflow.Report;
using CaltaFen.Nep;
using CaltaFen.ROL.StaticNames;

namespace CaltaFen.ROL.Portal.Modules.ImportFromExcel.CS
{
    public class ModelTImportFromExcel : Model
    {
        /// <summary>
        /// This is a write-only property: assigning the list stores it as
        /// `Provider["AlertMessage"]`.
        /// </summary>
        private List<String> AlertMessage
        {
            set { Provider["AlertMessage"] = value; }
        }

        /// <summary>
        /// Only file-level failures set this flag: a missing file, a sheet that throws, or a
        /// provider that fails to initialise. Unit-level skips only add a message and do not block
        /// saving.
        /// </summary>
        private bool _hasError = false;
        /// <summary>
        /// The list is created lazily by `GetErrorInfo` and holds success lines as well as errors.
        /// </summary>
        List<String> errorList;
        public override void Action(string name)
        {
            switch (name)
            {
                case "Submit":
                    Submit();
                    break;
            }
        }
             
        private void Submit()
        {
            try
            {
                // The Provider entries must have the exact types cast here and below; a mismatch
                // throws into the catch and is reported as an import error.
                TaskInfoItem taskInfo = (TaskInfoItem)(Provider["TaskInfo"]);
                int taskId = Convert.ToInt32(taskInfo.TaskId);
                string periodKeyData = taskInfo.Period;

                var isOpen = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().IsCurrentPeriodCanWrite(taskId, periodKeyData);
                if (isOpen == false)
                {                    
                    GetErrorInfo("当前任务在此时期下填报功能关闭，不能进行Excel导入操作。");
                    Provider["HasError"] = true;
                    AlertMessage = errorList;
                    return;
                }

                // `EntityKeyData` pairs map a file name (Key) to a unit key (Value);
                // `SelectedForms` holds the IDs of the forms allowed to import.
                Import(taskInfo.TaskId, taskInfo.Period, taskInfo.DataAreaCode, (bool)Provider["IsAppendMode"], (List<KeyValue>)Provider["EntityKeyData"], (HashSet<int>)Provider["SelectedForms"]);

            }
            catch (Exception er)
            {
                GetErrorInfo("导入Excel出错，错误原因：" + er.Message);
                Provider["HasError"] = true;
                AlertMessage = errorList;
            }
        }

        private void GetErrorInfo(string info)
        {
            if (errorList == null)
                errorList = new List<string>();
            errorList.Add(info);
        }
        
        public void Import(int taskId, string periodKeyData, string dataAreaCode, bool isAppendMode, List<KeyValue> EntityKeyData, HashSet<int> selecteForms)
        {
            IContext env = this.Context;
            TaskDefine taskDefine = EntityUtil.QueryTaskDefine(Context, taskId);
            EntityViewDefine unitView = null;
            EntityViewDefine periodView = null;
            ISimpleAccess _simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(Context);

            // A view whose table is a period entity becomes `periodView`, and any other view
            // becomes `unitView`. The loop stops as soon as both are set.
            for (int i = 0; i < taskDefine.MasterEntitiesID.Length; i++)
            {
                int view_id = taskDefine.MasterEntitiesID[i];
                var entityViewDefine = EntityUtil.GetEntityViewDefine(view_id);
                if (!_simpleAccess.IsPeriodEntity(entityViewDefine.TableID))
                    unitView = entityViewDefine;
                else
                    periodView = entityViewDefine;
                if (unitView != null && periodView != null)
                    break;
            }
            if (unitView == null || periodView == null)
            {
                GetErrorInfo("所选任务找不到对应的实体表或者时期表");
                Provider["HasError"] = true;
                AlertMessage = errorList;
                return;
            }
            // The unit table is loaded once for the period and then searched for each requested
            // unit.
            IEntityTable _iet = getUnitTable(unitView, periodKeyData);
            string folderName = Provider["FolderName"] == null ? string.Empty : Provider["FolderName"].ToString();
            if (string.IsNullOrEmpty(folderName))
            {
                GetErrorInfo("获取文件夹信息出错。");
                Provider["HasError"] = true;
                AlertMessage = errorList;
                return;
            }
            FormAuthorityHelper authorityHelper = new FormAuthorityHelper(taskId, periodKeyData, dataAreaCode, Context);
            List<IFormDataProvider> formLists = new List<IFormDataProvider>();
            foreach (KeyValue kv in EntityKeyData)
            {
                IDataRow row = _iet.FindByEntityKey(kv.Value);
                if (row == null)
                {
                    GetErrorInfo(string.Format("找不到单位:{0}", kv.Value));
                    continue;
                }

                NameValueSet entityInfo = new NameValueSet();
                entityInfo.ParseString(row.EntitySelectInfo);

                // Both this unit check and the summary-unit check below skip only the unit,
                // leaving `_hasError` unchanged.
                BoolResult ba = authorityHelper.IsUnitCanWrite(row.EntityKeyData,
                       entityInfo);
                if (!ba)
                {
                    GetErrorInfo("单位【" + row.RowCaption + "】" + (ba.Message ?? "没有权限"));
                    continue;
                }

                if (DataInputCommon.Is7orHTable(Context, taskId, row.EntitySelectInfo, dataAreaCode))
                {
                    GetErrorInfo(string.Format("单位{0}为汇总单位", kv.Value));
                    continue;
                }

                // Copies the unit's entity info and adds the period under the same "时期" master key
                // that `getUnitTable` uses.
                NameValueSet entityInfoEx = entityInfo.Clone1();
                entityInfoEx["时期"] = periodKeyData;
                FileManage fileManage = new FileManage(folderName);
                // A null result means the name resolves outside the upload folder or to the folder
                // itself.
                string filePath = GetFilePathInFolder(fileManage.FullFolderPath, kv.Key);
                if (filePath == null)
                {
                    _hasError = true;
                    GetErrorInfo(string.Format("找不到文件:{0}", kv.Key));
                    continue;
                }
                // `FileShare.ReadWrite` allows the file to be opened while other handles have it
                // open for writing.
                HSSFWorkbook hssfworkbook1 = new HSSFWorkbook(new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                for (int i = 0; i < hssfworkbook1.NumberOfSheets; i++)
                {
                    try
                    {
                        string sheetName = hssfworkbook1.GetSheetName(i);
                        ISheet sheet = hssfworkbook1.GetSheetAt(i);
                        FormDefine fd = getFormDefineBySheetName(sheetName, taskDefine.ID);
                        if (fd != null)
                        {
                            // Sheets for forms that were not selected are skipped without a
                            // message.
                            if (!selecteForms.Contains(fd.ID))
                            {
                                continue;
                            }

                            var canWrite = authorityHelper.IsFormCanWrite(row.EntityKeyData, fd.ID);
                            if (!canWrite)
                            {
                                GetErrorInfo("单位【" + row.RowCaption + "】时期【" + periodKeyData + "】表单【"
                                    + fd.Code + "，" + fd.Title + "】" + (canWrite.Message ?? ("没有权限或者已经" + StaticName.Upload)) + "，不允许修改");
                                continue;
                            }
                            try
                            {
                                formLists.Add(new ExcelFormDataProvider(taskId, periodKeyData, dataAreaCode, row.EntityKeyData,
                                    entityInfoEx, fd, sheet, Context, kv.Key));
                                // Success lines go into the same list, so the final alert reports
                                // every form, whether it succeeded or failed.
                                this.GetErrorInfo("单位【" + row.RowCaption + "】时期【" + periodKeyData + "】表单【" + fd.Code + "，" + fd.Title + "】：成功");
                                continue;

                            }
                            catch (Exception er)
                            {
                                string temp = string.Format("单位【{0}】时期【" + periodKeyData + "】表单【{1}，{2}】对应表样初始化失败:{3}", row.RowCaption, fd.Code, fd.Title, er.Message);
                                _hasError = true;
                                GetErrorInfo(temp);
                                continue;
                            }

                        }
                        // Reached only when no form matched the sheet, because every branch inside
                        // the `if` ends with `continue`.
                        string tempError = string.Format("文件【{0}】页签【{1}】找不到对应表单", kv.Key, sheetName);
                        GetErrorInfo(tempError);
                        continue;
                    }
                    catch (Exception er)
                    {
                        _hasError = true;
                        GetErrorInfo(er.Message);
                        continue;
                    }
                }
            }
            // Any file-level error stops the import before anything is saved.
            if (_hasError)
            {
                Provider["HasError"] = true;
                AlertMessage = errorList;
                return;
            }

            // All collected providers are saved in one batch, with `isAppendMode` passed through
            // unchanged.
            SaveFormDataBAT importForm = new SaveFormDataBAT(Context);
            importForm.FormDataProviders = formLists;
            importForm.IsAppendMode = isAppendMode;
            importForm.ExecuteAll();
           
            if (!importForm.HasError)
            {
                Provider["HasError"] = false;
                AlertMessage = errorList;
            }
            else
            {
                Provider["HasError"] = true;

                // Without earlier file-level errors, the per-form messages are cleared so that
                // only the batch error message is shown.
                if (!_hasError)
                    errorList.Clear();
                errorList.Add(importForm.ErrorMessage);

                AlertMessage = errorList;
                Provider["ErrorMessage"] = "执行失败";
            }
        }

        /// <summary>
        /// Resolves `fileName` inside `folder` and returns null if the result falls outside the
        /// folder or equals it. A trailing separator is added first so that a sibling folder such
        /// as "up10" cannot pass a prefix test against "up1". The prefix check ignores case. For
        /// example, folder "base" with "a.xls" gives "base/a.xls", while "../x.xls" or an empty
        /// name gives null. The method does not check that the file exists.
        /// </summary>
        private static string GetFilePathInFolder(string folder, string fileName)
        {
            string baseFull = System.IO.Path.GetFullPath(folder);
            if (!baseFull.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                baseFull += System.IO.Path.DirectorySeparatorChar;
            string full = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseFull, fileName ?? string.Empty));
            if (!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase) || full.Length == baseFull.Length)
                return null;
            return full;
        }

        /// <summary>
        /// Takes the sheet name's text before the first space as a form code; for example "A01
        /// Balance" gives "A01". If no form in the task has that code, the first form whose title
        /// equals the same token is used. Returns null if neither lookup matches.
        /// </summary>
        private FormDefine getFormDefineBySheetName(string sheetName, int taskId)
        {
            IRunTimeViewCtlWithAuthority run = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
            var names = sheetName.Split(' ');
            string code = names[0];
            FormDefine formDefine = run.QueryFormByCodeInTask(taskId, code);
            if (formDefine == null)
            {
                IList<FormDefine> forms = run.GetAllFormByTask(taskId);
                foreach (FormDefine fd in forms)
                {
                    if (fd.Title == code)
                    {
                        formDefine = fd;
                        break;
                    }
                }
            }
            return formDefine;
        }
       
        /// <summary>
        /// Loads the current-dimension rows of the unit view, filtered to those the user may see.
        /// When a period is given, it is set as the "时期" master key.
        /// </summary>
        private IEntityTable getUnitTable(EntityViewDefine unitView, string period)
        {
            IEntityQuery _entityQuery = DefaultDataAccessProvider.NewEntityQuery(Context);
            _entityQuery.LoadMode = EntityLoadMode.CurrentDimension;
            _entityQuery.FilterRowByAuthority = true;
            _entityQuery.EntityView = unitView;
            if (!string.IsNullOrEmpty(period))
            {
                _entityQuery.MasterKeys = new NameValueSet();
                _entityQuery.MasterKeys["时期"] = period;
            }
            return _entityQuery.ExecuteReader(Context);
        }
    }


    /// <summary>
    /// Carries the chosen task, period and data area from the page into `Submit`.
    /// </summary>
    [Serializable]
    public class TaskInfoItem
    {
        public int TaskId { get; set; }
        public string Period { get; set; }
        public string DataAreaCode { get; set; }
    }

    /// <summary>
    /// Key/value pair whose `ToString` returns `Value`, so lists of it display the title or
    /// caption.
    /// </summary>
    [Serializable]
    public class KeyValue
    {
        public string Key
        {
            get;
            set;
        }
        public string Value
        {
            get;
            set;
        }
        public KeyValue(string key, string value)
        {
            Key = key;
            Value = value;
        }
        public override string ToString()
        {
            return Value;
        }
    }
}
