/*
 * Runs a batch PDF export in the background and tracks it through an ExportState. The constructor
 * sanitises the title, reserves a fresh folder under the application's Data/PdfData directory, and
 * keeps the options, entities and forms. RegisterExport publishes the state and its Guid.
 * BatchExportPDF then, for each entity, queries grid data for all forms at once and writes a PDF
 * for each form grid into a folder named after the entity. It zips the whole tree and records the
 * zip path. Progress steps and log lines go to the shared ExportState, and the log is written to
 * Log.txt in the export folder at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using ICSharpCode.SharpZipLib.Zip;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.ExportManager;
using CaltaFen.ROL.BLL.ExportManager.DataType;
using CaltaFen.ROL.BLL.FormOperation;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Export;
using CaltaFen.ROL.GridToPdf;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.EntityTree;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.Common
{
    public class BatchExportCommon
    {

        /// <summary>
        /// Relative to the application root returned by GetAppPath; both the reserved folder and
        /// the zip live below it.
        /// </summary>
        private const string PdfPath = "Data/PdfData/";

        //实际保存的路径
        private readonly string _pdfPath;


        private readonly ExportCondition _expCondition;

        private readonly string _dataArea;
        private readonly int _taskId;

        private readonly IList<EntityInfo> _entityInfos;

        private readonly IList<FormInfo> _forms;

        /// <summary>
        /// PDF文件名
        /// </summary>
        private readonly string _pdfName;

        /// <summary>
        /// Name of the folder reserved by GetPdfDicName: the sanitised title, with digits appended
        /// when that folder already exists.
        /// </summary>
        private readonly string _tempDicName; //临时文件名称

        /// <summary>
        /// Holds the step count, log lines and result path for this one export.
        /// </summary>
        private readonly ExportState _exportState;

        

        public BatchExportCommon(string pdfName, ExportCondition expCondition,
            string dataAreaCode, int taskId, IList<EntityInfo> entityInfos, IList<FormInfo> forms)
        {
            // The title is sanitised first so it can serve as both folder and zip name; a title of
            // "Q1/Q2" gives Data/PdfData/Q1_Q2/Q1_Q2 when that folder is free.
            pdfName = ToFileName(pdfName);
            _pdfName = pdfName;
            // GetPdfDicName creates the directory on disk, so constructing this object already
            // leaves a folder behind.
            _tempDicName = GetPdfDicName(pdfName);
            string pdfPath = Path.Combine(PdfPath, _tempDicName);
            pdfPath = Path.Combine(pdfPath, pdfName);
            this._pdfPath = pdfPath;
            this._expCondition = expCondition;
            this._dataArea = dataAreaCode;
            this._taskId = taskId;
            this._entityInfos = entityInfos;
            this._forms = forms;
            this._exportState = new ExportState();
        }

        /// <summary>
        /// 将名称转换为单一的文件名（替换路径分隔符等非法字符）
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns></returns>
        private static string ToFileName(string name)
        {
            // Null or empty is returned unchanged.
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            char[] invalidChars = Path.GetInvalidFileNameChars();
            var sb = new StringBuilder(name.Length);
            foreach (char c in name)
            {
                // Every char in Path.GetInvalidFileNameChars becomes '_'; for example, "a/b"
                // becomes "a_b".
                sb.Append(Array.IndexOf(invalidChars, c) >= 0 ? '_' : c);
            }
            string result = sb.ToString();
            // A name made only of dots, such as "..", would name the current or parent folder, so
            // its dots become underscores: ".." becomes "__".
            if (result.Trim('.').Length == 0)
            {
                result = result.Replace('.', '_');
            }
            return result;
        }

        /// <summary>
        /// 获得PDF文件名
        /// </summary>
        /// <param name="fileName">PDF压缩包名称</param>
        /// <returns></returns>
        private string GetPdfDicName(string fileName)
        {
            // Checks absolute paths under the application root, while the caller combines the
            // returned name with the relative PdfPath.
            string appPath = GetAppPath();
            var sb = new StringBuilder(appPath);
            sb.Append("Data").Append(Path.DirectorySeparatorChar).Append("PdfData").Append(Path.DirectorySeparatorChar);
            string fName = sb.ToString();
            // Up to 100 names are tried, each appending the counter to the previous candidate
            // rather than the base name; for "R" the tries are "R", "R1", "R12", "R123". The first
            // missing one is created and returned; if all exist, the last candidate is returned
            // without being created.
            for (int i = 0; i < 100; i++)
            {
                if (i > 0)
                {
                    fileName = fileName + i;
                }
                if (!Directory.Exists(fName + fileName))
                {
                    Directory.CreateDirectory(fName + fileName);
                    return fileName;
                }
            }
            return fileName;
        }

        /// <summary>
        /// 获得应用程序的物理地址
        /// </summary>
        /// <returns></returns>
        private string GetAppPath()
        {
            string appPath = string.Empty;
            if (HttpContext.Current == null) // Load by managed application.
            {
                appPath = AppDomain.CurrentDomain.BaseDirectory;
            }
            else // Load by web request.
            {
                appPath = HttpContext.Current.Request.PhysicalApplicationPath;
            }
            return appPath;
        }

        /// <summary>
        /// Runs on the async handler with the passed context; exceptions inside the try are
        /// recorded on the state instead of propagating.
        /// </summary>
        public void BatchExportPDF(CaltaFen.Nep.IContext rolContext)
        {
            string strErr = "";
            ExportState exportState = _exportState;
            // One step per entity-form pair plus one for zipping; 3 entities and 4 forms give 13
            // steps, and each form iteration finishes one step whether it is exported or skipped.
            _exportState.SetTotalStep((_entityInfos.Count * _forms.Count) + 1);
            // TaskRootPath is the absolute folder that receives the per-entity PDF folders and is
            // later zipped; Log.txt is written there too.
            exportState.TaskRootPath = Path.Combine(GetAppPath(), _pdfPath);

            try
            {
                var formDataExport = new FormDataExport
                {
                    ExpCondition = _expCondition,
                    DataAreaCode = _dataArea,
                    TaskId = _taskId
                };
                // Captured before the loop because the per-entity setup below sets
                // IsExportPrintLabel to false on the same condition object that formDataExport
                // shares.
                bool isExportPrintLabel = _expCondition != null && _expCondition.IsExportPrintLabel;
                int nEntitySheetNum = 0;

                CaltaFen.ROL.Definitions.IRunTimeViewController runtimeViewController = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory
                        .NewInstance()
                        .GetRuntimeViewController();
                        
                foreach (EntityInfo entity in _entityInfos)
                {
                    nEntitySheetNum++;
                    exportState.AddLogInfoForShow(ExportManager.GetLogStartExportEntity(nEntitySheetNum, entity.Title, _entityInfos.Count, _forms.Count));
                    // The entity title becomes a valid folder name, and every form PDF of this
                    // entity goes into that folder.
                    string sheetEntityTitle = ExportManager.CheckFileName(entity.Title, new FileType(""));
                    //pdf文件夹目录
                    string pdfPath = Path.Combine(_pdfPath, sheetEntityTitle);

                    int nSheetNum = 0;

                    System.Collections.Generic.Dictionary<int, bool> emptyForms = null;
                    // Empty forms are looked up only when they are to be left out; with
                    // IsExportNullForm true, or no condition at all, every form is exported.
                    if (this._expCondition != null && this._expCondition.IsExportNullForm == false)
                    {
                        emptyForms = ExportManager.GetEmptyForms(formDataExport.TaskId,
                             entity.EntityKeys, formDataExport.DataAreaCode, rolContext);
                    }

                    // One DataExportManager query per entity fetches grid data for all selected
                    // forms at once, keyed by form ID.
                    ExportParameter expParam = new ExportParameter();
                    for (int i = 0; i < _forms.Count; i++)
                    {
                        expParam.FormIds.Add(_forms[i].Id);
                    }
                    expParam.Context = rolContext;
                    expParam.TaskId = formDataExport.TaskId;

                    // Resolves which dimension names in EntityKeys hold the entity key and the
                    // period, so both come from the same EntityInfo.
                    string entityDimension = GetEntityDimensionStr(formDataExport.TaskId, rolContext, false);
                    string periodDimension = GetEntityDimensionStr(formDataExport.TaskId, rolContext, true);

                    expParam.EntityKey = entity.EntityKeys[entityDimension].ToString();
                    expParam.Period = entity.EntityKeys[periodDimension].ToString();
                    expParam.DataArea = formDataExport.DataAreaCode;
                    expParam.IsForPrint = false;
                    expParam.ExportCondition = formDataExport.ExpCondition;
                    // Turns labels off for the data query on the shared condition; each grid later
                    // gets its own flag set from the captured value.
                    expParam.ExportCondition.IsExportPrintLabel = false;
                    DataExportManager manager = new DataExportManager(expParam);
                    Dictionary<int, ExportData> dicGridData = manager.QueryGridDatas(ref strErr);
                    // Error text from the query aborts the whole export through the catch below,
                    // not just this entity.
                    if (!string.IsNullOrEmpty(strErr))
                    {
                        throw new Exception(strErr);
                    }

                    var nNum = 0;
                    foreach (FormInfo form in _forms)
                    {
                        nNum++;
                        DateTime now = DateTime.Now;
                        exportState.AddLogInfoForShow(ExportManager.GetLogStartExportEntitiyForm(nNum, form.Title));
          
                        // A form marked true in emptyForms has no data for this entity, so it is
                        // logged, counted as a step and skipped. A form absent from the map is
                        // exported.
                        if (emptyForms != null)
                        {
                            bool value = false;
                            if (emptyForms.TryGetValue(form.Id, out value))
                            {
                                if (value)
                                {
                                    exportState.AddLogInfoForShow(
                                        ExportManager.GetLogFormNoDataInEntity(entity.Title, form.Title));
                                    exportState.FinishOneStep();
                                    continue;
                                }
                            }
                        }
                        //获取表单数据
                        IList<KeyValuePair<string, com.miletra.grid.GridData>> gridDatas = new List<KeyValuePair<string, com.miletra.grid.GridData>>();
                        ExportData exportData;
                        // A form without grid data keeps the empty list, so no PDF is written for
                        // it, but its step still completes.
                        if (dicGridData.TryGetValue(form.Id, out exportData))
                        {
                            gridDatas = exportData.Grids;
                        }

                        #region PDF导出
                        DataRegionKind formTitlePosType = DataRegionKind.None;//表单的位置
                        FormDefine formDefine = runtimeViewController.QueryFormById(form.Id);

                        // Public forms get 0, so no title is shown; other forms ask
                        // FormOperationHelper for the title position and its region kind.
                        int nTitle = formDefine.FormType == FormType.FORM_TYPE_PUBLIC ? 0 : FormOperationHelper.CreateHepler().GetFormTitlePos(form.Id, out formTitlePosType);
                        GridToPdf.GridToPdf.PdfParameter pdfParameter = new GridToPdf.GridToPdf.PdfParameter();
                        pdfParameter.nTitle = nTitle;  //0：全部不显示；1：左上；2：中间；3：所有的；
                        pdfParameter.formDefineTitle = form.Title;
                        // The region kind picks the layout mode: free text gives fixFormMod and
                        // grid region gives floatFormMod. Anything else, including None for public
                        // forms, gives notFormMod.
                        switch (formTitlePosType)
                        {
                            case DataRegionKind.DataRegionFreeText:
                                pdfParameter.isFloat = GridToPdf.GridToPdf.isFloat.fixFormMod;  //isFloat枚举 0：表头 1：浮点 2：固定
                                break;
                            case DataRegionKind.GridDataRegion:
                                pdfParameter.isFloat = GridToPdf.GridToPdf.isFloat.floatFormMod;
                                break;
                            default:
                                pdfParameter.isFloat = GridToPdf.GridToPdf.isFloat.notFormMod;
                                break;
                        }
                        IParametersProvider parametersProvider = new ParametersProvider();
                        parametersProvider.ExpCondition = this._expCondition;
                        // Sets ExpLabelWidth on the condition shared with _expCondition, so the
                        // value stays set for later forms and entities.
                        formDataExport.ExpCondition.ExpLabelWidth = 840f;
                        var labelParam = new ExportManager.BaseParam
                        {
                            TaskId = formDataExport.TaskId,
                            DataArea = formDataExport.DataAreaCode,
                            RolContext = rolContext
                        };
                        foreach (KeyValuePair<string, com.miletra.grid.GridData> pair in gridDatas)
                        {
                            // A fresh ExportManager per grid carries only the background-colour
                            // flag; its print-label flag is then set from the value captured at
                            // the start.
                            IExportManager exportManager = new ExportManager(_expCondition != null && _expCondition.IsExportBackGround);
                            exportManager.ExpCondition.IsExportPrintLabel = isExportPrintLabel;
                            string xlsFile = string.Empty;
                            // When labels are on, SetLabelGrid builds a label grid from the entity
                            // keys, and GridToPdf prints it with the data; otherwise null is
                            // passed.
                            var labelGrid = isExportPrintLabel ? exportManager.SetLabelGrid(pair.Value, entity.EntityKeys, labelParam, form.Id, formDataExport.ExpCondition, ref xlsFile) : null;
                            IGridToPdf gridToPdf = new GridToPdf.GridToPdf();
                            // Every grid of a form is written under the same name, the sanitised
                            // form.Title + ".pdf", in the entity folder.
                            gridToPdf.ExportPdf(pair.Value, pdfPath, ToFileName(form.Title) + ".pdf", pdfParameter, isExportPrintLabel, labelGrid);

                            // Logs the time since this form started, so for a form with several
                            // grids each entry shows cumulative time.
                            exportState.AddLogInfoForShow(ExportManager.GetLogGenerateTempFileFinished(entity.Title, form.Title,
                               DateTime.Now - now, ResExportExcel.PdfFileType));
                        }
                        #endregion
                        exportState.FinishOneStep();
                        nSheetNum++;
                    }
                }
                #region 压缩文件，记录导出信息

                // Zips the title-named folder inside the reserved folder and writes the archive
                // next to it as <title>.zip. A failed zip gives an empty FilePath instead of an
                // exception.
                string zipFilePath = GetZipFile(PdfPath+_tempDicName, _pdfName);
                exportState.FilePath = zipFilePath;

                LogExportPdfFinished(DateTime.Now, exportState);
                // The final step is counted only after the zip path and the finish message are
                // recorded.
                exportState.FinishOneStep();

                #endregion
            }
            catch (Exception ex)
            {
                LogExportExcelWithEx(exportState, ex);
                exportState.FinishedByEx(ex);
            }
            finally
            {
                // Log.txt is written after zipping, so it sits in the export folder but not inside
                // the archive.
                exportState.LogToFile(Path.Combine(_exportState.TaskRootPath,"Log.txt"));
            }
        }





        private void LogExportPdfFinished(DateTime now, ExportState exportState)
        {
            // Shows the total time since exportState.StartTime in the UI.
            var logInfoForShow = new LogInfoForShow(LogKind.Information, ResExportExcel.ExportExcel,
                string.Format(ResExportExcel.ExportPdfFinished, LogInfoForShow.GetTimeSpanStr(now - exportState.StartTime)));
            logInfoForShow.IsShowInUi = true;
            exportState.AddLogInfoForShow(logInfoForShow);
        }

        // 获取压缩后的文件地址
        private string GetZipFile(string directoryAddress, string fName)
        {
            string downloadPath = null;
            // directoryAddress is relative, such as Data/PdfData/R, and fName is the title; for
            // title R the zip is <app>/Data/PdfData/R/R.zip.
            string directoryPath = GetAppPath() + directoryAddress;
            downloadPath = directoryPath + "/" + fName + ".zip";
            if (FastZipFile(directoryPath + "/" + fName, downloadPath))
            {
                return downloadPath;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 快速将文件夹压缩至指定文件
        /// </summary>
        /// <param name="sourFolderPath">待压缩文件夹</param>
        /// <param name="zipFileName">生成的压缩包名，含路径名、压缩包的后缀</param>
        /// <returns></returns>
        public bool FastZipFile(string sourFolderPath, string zipFileName)
        {
            try
            {
                var zip = new FastZip();
                // With recurse set to true, the folder and its subfolders are packed; a null file
                // filter takes all files.
                zip.CreateZip(zipFileName, sourFolderPath, true, null);

                return true;
            }
            catch (Exception)
            {
                // Any failure is reported only as false.
                return false;
            }
        }

        /// <summary>
        /// 获取任务的实体信息
        /// </summary>
        /// <param name="taskId"> 任务编号</param>
        /// <param name="rolContext">The rol context.</param>
        /// <param name="isPeriod">是否获得时期实体</param>
        /// <returns></returns>
        static string GetEntityDimensionStr(int taskId, CaltaFen.Nep.IContext rolContext, bool isPeriod)
        {
            IRunTimeViewCtlWithAuthority imController = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext);
            TaskDefine taskDefine = imController.QueryTaskDefine(taskId);
            if (taskDefine == null)
            {
                throw new System.NullReferenceException(
                    string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", CaltaFen.Nep.Context.GetRolContext(rolContext).UserID, taskId));
            }

            ISimpleAccess assist = DefaultDataAccessProvider.NewSimpleAccess(rolContext);

            //获取主实体
            int[] aryMasterEntitiesID = taskDefine.MasterEntitiesID;
            int nEntityViewId = 0;
            var dataDefinitionsManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityViewController = dataDefinitionsManager.GetEntityViewRuntimeController();
            EntityViewDefine entityViewDefine = null;
            // Takes the first master entity view whose table is a period entity, or is not one
            // when isPeriod is false.
            for (int i = 0; i < aryMasterEntitiesID.Length; i++)
            {
                entityViewDefine = entityViewController.QueryEntityView(aryMasterEntitiesID[i]);
                
                bool isPeriodEntity = assist.IsPeriodEntity(entityViewDefine.TableID);
                if (isPeriod)
                {
                    if (isPeriodEntity)
                    {
                        nEntityViewId = aryMasterEntitiesID[i];
                        break;
                    }
                }
                else
                {
                    if (!isPeriodEntity)
                    {
                        nEntityViewId = aryMasterEntitiesID[i];
                        break;
                    }
                }
            }
            // If no view matches, nEntityViewId stays 0 and the export fails with an
            // ApplicationException.
            if (nEntityViewId == 0 || entityViewDefine == null)
            {
                throw new System.ApplicationException("没有查找到实体视图！");
            }
            //获取数据区域的数据维度
            return assist.GetMasterDimensionName(entityViewDefine.ID);
        }

        private void LogExportExcelWithEx(ExportState exportState, System.Exception exception)
        {
            // Two entries are added: a short message shown in the UI and kept out of the database,
            // and a detailed one with the stack trace that is hidden from the UI.
            LogInfoForShow logInfoForShow = new LogInfoForShow(LogKind.Error, ResExportExcel.ExportExcel,
                string.Format(ResExportExcel.ExportExcelWithEx,
                exception.Message));
            logInfoForShow.IsShowInUi = true;
            logInfoForShow.IsLogToDb = false;
            exportState.AddLogInfoForShow(logInfoForShow);
            logInfoForShow = new LogInfoForShow(LogKind.Error,
                ResExportExcel.ExportExcel, string.Format(
                ResExportExcel.ExportExcelWithExDetail,
                exception.Message, exception.StackTrace));
            logInfoForShow.IsShowInUi = false;
            exportState.AddLogInfoForShow(logInfoForShow);
        }

        /// <summary>
        /// Must run before BatchExportPDF starts, so that the Guid resolves to this state through
        /// the static ExportState calls.
        /// </summary>
        public Guid RegisterExport()
        {
            ExportState.RegisterExport(_exportState);
            return _exportState.Guid;
        }
    }
}
