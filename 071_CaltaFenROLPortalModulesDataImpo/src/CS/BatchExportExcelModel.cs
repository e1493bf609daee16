/*
 * Turns the user's batch-export choices held in Provider into a running export and a business log
 * entry. Submit reads the task, period and data area from TaskSelectInfo, resolves the selected
 * entities and forms, and settles the title and option flags. It then checks export permission for
 * the chosen file type and starts either an Excel export through ExportManager or a PDF export
 * through BatchExportCommon on the async handler. Both paths publish a Guid and timing details in
 * Provider["LogOtherInfo"]. After the export is started, the task, entity, form and option helpers
 * build the log text, which is written with LogInsideTransaction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.ExportManager;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Export;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.Portal.Modules.DataImportExport.Common;
using CaltaFen.ROL.UI.Common.Log;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model;

using CaltaFen.ROL.ModelDefine.CheckCal;



namespace CaltaFen.ROL.Portal.Modules.DataImportExport.CS
{
    /// <summary>
    /// 批量导出excel Model
    /// </summary>
    public class BatchExportExcelModel : CaltaFen.ROL.UI.Core.Model
    {
        /// <summary>
        /// Cast straight from Provider and used by Submit without a null check, so Provider must
        /// hold a TaskInfo before Submit runs.
        /// </summary>
        public DataInputEntityTreeModel.TaskInfo TaskSelectInfo
        {
            get
            {
                return (DataInputEntityTreeModel.TaskInfo)Provider["TaskSelectInfo"];
            }
        }

        /// <summary>
        /// Reads Provider["FileType"]: 0 is .xls, 1 is .xlsx, 2 is PDF. A missing or non-numeric
        /// value gives 0, so "abc" falls back to the .xls export.
        /// </summary>
        private int FileType
        {
            get
            {
                int result = 0;
                if (Provider["FileType"] != null)
                {
                    int.TryParse(Provider["FileType"].ToString(), out result);
                }
                return result;
            }
        }

        /// <summary>
        /// 任务操作入口
        /// </summary>
        /// <param name="name">Action类型.</param>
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
            string dataAreaCode = TaskSelectInfo.DataAreaCode;
            var taskId = Convert.ToInt32(TaskSelectInfo.TaskId);
            string periodEntityInfo = TaskSelectInfo.PeriodEntitySelectInfo;
            string period = TaskSelectInfo.PeriodKeyData;

            Dictionary<string, string> entityKeysAndTitles;

            //获取所选择的实体
            List<EntityInfo> entityInfos = GetEntityInfos(periodEntityInfo, out entityKeysAndTitles);

            List<string> formCodes;
            // formCodes comes back index-aligned with formInfos, and GetFormLog relies on that
            // pairing.
            List<FormInfo> formInfos = GetSelectedForms(taskId, out formCodes);

            string exportTitle = string.Empty;
            if (Provider["ExportTitle"] != null && !string.IsNullOrEmpty(Provider["ExportTitle"].ToString()))
            {
                exportTitle = Provider["ExportTitle"].ToString();
            }
            
            // An empty title becomes a default chosen by file type; for example, FileType 2 with
            // no title gives "批量导出Pdf". The raw exportTitle is kept separately for the option log.
            var defaultExportTitle = string.IsNullOrEmpty(exportTitle)
                                         ? (FileType == 2 ? "批量导出Pdf" : "批量导出Excel")
                                         : exportTitle;
            // Writes the settled title back so the view sees the name in use; ExportExcelFile
            // later overwrites it with the name ExportExcelParameter reports.
            Provider["ExportTitle"] = defaultExportTitle;
            //设置此次导出日志的参数
            ExportCondition expCondition = GetExportCondition();
            

            // Maps the file type to the category passed to CanExport: 0 gives "Excel2003", 1 gives
            // "Excel", 2 gives "Pdf".
            string fileExtension = FileType == 0 ? "Excel2003" : (FileType == 1 ? "Excel" : "Pdf");
            bool isCanExport = ExportPermissions.CanExport(fileExtension, taskId);
            // On refusal Submit returns before any export starts and before the business log is
            // written, leaving only the alert.
            if (!isCanExport)
            {
                Provider["AlertMessage"] = "当前任务被禁止导出此类文件，请与管理员联系。";
                return;
            }

            // FileType 1 exports .xlsx, 2 runs the PDF export, and 0 takes the default branch with
            // .xls.
            switch (this.FileType)
            {
                case 1:
                    ExportExcelFile(defaultExportTitle, expCondition, formInfos, entityInfos, taskId,
                                    period, dataAreaCode, false);
                    break;
                case 2:
                {
                    var pdfExp = new BatchExportCommon(defaultExportTitle, expCondition, dataAreaCode, taskId, entityInfos, formInfos);

                    DateTime beginTime = DateTime.Now;
                    
                    // The export state is registered before the async call starts, so the returned
                    // Guid can be queried through ExportState while BatchExportPDF runs.
                    Guid guid = pdfExp.RegisterExport();
                    ((CaltaFen.Nep.Async.IAsyncHandler)Context).AsyncDo(pdfExp.BatchExportPDF);
             
                    int logRefreshTime = LogWindowDefine.RefreshTimeSpan;
                    // Four fields joined by ';': Guid, refresh interval, start time and user name.
                    // ExportExcelFile fills the same key in the same layout.
                    Provider["LogOtherInfo"] = string.Join(";", new[] 
                    { 
                        guid.ToString(), logRefreshTime.ToString(), beginTime.ToString(),
                        CaltaFen.Nep.Context.GetRolContext(Context).UserName
                    });
                }
                    break;
                default:
                    ExportExcelFile(defaultExportTitle, expCondition, formInfos, entityInfos, taskId,
                                    period, dataAreaCode, true);
                    break;
            }

            // Each helper returns one section of the log, and '；' separates the sections.
            var logDetail = new StringBuilder();
            logDetail.Append(ConvertRolContext.ToString(Context, "批量导出", ""));
            logDetail.Append(" 选择信息如下：").Append(GetTaskLog(taskId, period, dataAreaCode)).Append("；");
            logDetail.Append(GetEntityLog(entityKeysAndTitles)).Append("；");
            logDetail.Append(GetFormLog(formInfos, formCodes)).Append("；");
            // Logs exportTitle as entered, so an export given no title logs an empty file name
            // instead of the default.
            logDetail.Append(GetExportOptionLog(expCondition, exportTitle));
            WriteLog(LogKind.Business, "数据批量导出详细信息", logDetail.ToString(),
                GetUserId(Context), "数据批量导出");
        }

        private static int GetUserId(IContext context)
        {
            return CaltaFen.Nep.Context.GetRolContext(context).UserID;
        }

        private void WriteLog(LogKind logKind, string desc, string detail, int userId, string moduleName)
        {
            Context.LogInsideTransaction(LogUtils.NewLogInfo(logKind, desc, detail, userId, moduleName));
        }
        /// <summary>
        /// 导出EXCEL文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="exportCondition"></param>
        /// <param name="formInfos"></param>
        /// <param name="entityInfos"></param>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="isXls"></param>
        private void ExportExcelFile(string fileName, ExportCondition exportCondition,
            List<FormInfo> formInfos, List<EntityInfo> entityInfos, int taskId, string period,
            string dataAreaCode, bool isXls)
        {
            // The manager is built from the option flags gathered in GetExportCondition; the Guid
            // returned by ExportAsyncExcels is what goes into LogOtherInfo.
            var exportManager = new ExportManager(exportCondition);
            var exportExcelParameter = new ExportExcelParameter(fileName, null, null);
            exportExcelParameter.ExcelType = isXls ? ExcelType.Xls : ExcelType.Xlsx;

            // Publishes FileName as ExportExcelParameter reports it, which replaces the title
            // Submit stored.
            Provider["ExportTitle"] = exportExcelParameter.FileName;

            DateTime beginTime = DateTime.Now;
            var guid = exportManager.ExportAsyncExcels(exportExcelParameter, formInfos, entityInfos, Context,
                dataAreaCode, taskId, period);
            int logRefreshTime = LogWindowDefine.RefreshTimeSpan;
            Provider["LogOtherInfo"] = string.Join(";", new[] 
            { 
                guid.ToString(), logRefreshTime.ToString(), beginTime.ToString(),
                CaltaFen.Nep.Context.GetRolContext(Context).UserName
            });
        }

        /// <summary>
        /// 获取选择的表单定义编号和表单名称
        /// </summary>
        /// <returns></returns>
        private List<FormInfo> GetSelectedForms(int taskId, out List<string> formCodes)
        {
            // Provider holds the selected form IDs. A null or empty list means nothing was chosen,
            // so every non-query form of the task is used and that list is stored back in
            // Provider.
            var formIds = (List<int>)Provider["FormSelectResult"];
            if (formIds == null || formIds.Count == 0)
            {
                formIds = GetDefaultForms(taskId);
                Provider["FormSelectResult"] = formIds;  
            }
            //实际化这个运行时视图控制器
            IRunTimeViewController runtimeViewController = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory
                .NewInstance()
                .GetRuntimeViewController();
            formCodes = new List<string>();
            var formInfos = new List<FormInfo>();
            foreach (var id in formIds)
            {
                // Each ID is looked up in the runtime view; its Title goes into FormInfo and its
                // Code into formCodes at the same index.
                FormDefine formDefine = runtimeViewController.QueryFormById(id);
                formInfos.Add(new FormInfo(id, formDefine.Title));
                formCodes.Add(formDefine.Code);

            }
            return formInfos;
        }

        /// <summary>
        /// 从界面上获取批量导出选项设定。
        /// </summary>
        /// <returns></returns>
        private ExportCondition GetExportCondition()
        {
            // Each flag defaults to false and stays false when its Provider value is missing or
            // not bool text; "True" parses to true, "yes" leaves false.
            bool isExportBackGround = false;
            bool isExportEnumTitle = false; //指标维是否按字段值导出
            bool isEmptyDataExport = false;
            bool isExportPrintLabel = false;
            if (Provider["IsExportBackColor"] != null)
            {
                bool.TryParse(Provider["IsExportBackColor"].ToString(), out isExportBackGround);
            }
            if (Provider["IsEmptyDataExport"] != null)
            {
                bool.TryParse(Provider["IsEmptyDataExport"].ToString(), out isEmptyDataExport);
            }
            if (Provider["IsFieldMeaning"] != null)
            {
                bool.TryParse(Provider["IsFieldMeaning"].ToString(), out isExportEnumTitle);
            }
            if (Provider["IsExportPrintLabel"] != null)
            {
                bool.TryParse(Provider["IsExportPrintLabel"].ToString(), out isExportPrintLabel);
            }
            // The Provider keys differ from the field names: IsExportBackColor feeds
            // IsExportBackGround, IsFieldMeaning feeds IsExportEnumTitle, and IsEmptyDataExport
            // feeds IsExportNullForm.
            return new ExportCondition
                {
                    IsExportBackGround = isExportBackGround,
                    IsExportEnumTitle = isExportEnumTitle,
                    IsExportNullForm = isEmptyDataExport,
                    IsExportPrintLabel = isExportPrintLabel
                };
        }

        private string GetTaskLog(int taskId, string period, string dataAreaCode)
        {
            var sb = new StringBuilder(200);
            // Produces, for example, 任务：Title【12】，时期：Title【period】，数据分区：默认数据分区 when no data area
            // code is given.
            sb.Append("任务：").Append(this.TaskSelectInfo.TaskTitle).Append("【").Append(taskId).Append("】，");
            sb.Append("时期：").Append(this.TaskSelectInfo.PeriodTitle).Append("【").Append(period).Append("】，");
            sb.Append("数据分区：").Append(string.IsNullOrEmpty(dataAreaCode) ? "默认数据分区" : dataAreaCode);
            return sb.ToString();
        }

        private string GetEntityLog(Dictionary<string, string> entityInfos)
        {
            var sb = new StringBuilder();
            sb.Append("实体：");
            foreach (KeyValuePair<string, string> kvPair in entityInfos)
            {
                // Each entry is written as 【key】title plus '、'; the trailing separator is cut off
                // after the loop.
                sb.Append("【").Append(kvPair.Key).Append("】").Append(kvPair.Value).Append("、");
            }
            sb.Length = sb.Length - "、".Length;
            return sb.ToString();
        }

        private string GetFormLog(IList<FormInfo> formInfos, IList<string> formCodes)
        {
            var sb = new StringBuilder();
            int nIndex = 0;
            sb.Append("表单：");
            // Walks formInfos and formCodes in step by index, writing code【title】、 for each form
            // and trimming the last '、'.
            foreach (FormInfo formInfo in formInfos)
            {
                sb.Append(formCodes[nIndex]).Append("【").Append(formInfo.Title).Append("】").Append("、");
                nIndex++;
            }
            sb.Length = sb.Length - "、".Length;
            return sb.ToString();
        }

        private string GetExportOptionLog(ExportCondition exportCondition, string fileName)
        {
            var sb = new StringBuilder(100);
            // Only the background-colour option and the file name are recorded; the other
            // condition flags are not logged.
            sb.Append(exportCondition.IsExportBackGround ? "" : "不").Append("导出背景色、");
            sb.Append("导出的文件名为：").Append(fileName);
            return sb.ToString();
        }

        /// <summary>
        /// 返回默认表单集合
        /// </summary>
        /// <returns></returns>
        public List<int> GetDefaultForms(int taskId)
        {
            // Forms come through the authority-aware controller for the current Context; a null or
            // empty result gives an empty list.
            IRunTimeViewCtlWithAuthority imController = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(this.Context);
            IList<FormDefine> forms = imController.GetAllFormByTask(taskId);
            var formIds = new List<int>();
            if (forms != null && forms.Count > 0)
            {
                foreach (FormDefine form in forms)
                {
                    //不包含查询表单
                    if (form.FormType != FormType.FORM_TYPE_SELECT)
                    {
                        formIds.Add(form.ID);
                    }
                }
            }
            return formIds;
        }

        /// <summary>
        /// 获取选择的实体
        /// </summary>
        /// <returns></returns>
        private List<EntityInfo> GetEntityInfos(string periodSelectInfo, out Dictionary<string, string> entityKeysAndTitles)
        {
            // Holds each distinct key that resolved to a row. A key selected twice gives two
            // EntityInfo entries but only one dictionary entry.
            entityKeysAndTitles = new Dictionary<string, string>();
            //获取主实体的信息
            int entityViewId = (int)this.Provider["EntityViewId"];
            // Both Provider values are cast directly; the list holds entity key strings that are
            // looked up row by row below.
            List<string> entitySelectKeyDatas = (List<string>)this.Provider["EntitySelectKeyDatas"];
            var runtimeViewController = DataDefinitionsManagerFactory
                .NewInstance()
                .GetEntityViewRuntimeController();
            EntityViewDefine entityViewDefine = runtimeViewController.QueryEntityView(entityViewId);
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(Context);
            // The query filters rows by the user's authority. A selected key the user cannot see
            // gives a null row and is left out.
            query.LoadMode = EntityLoadMode.CellsPaging;
            query.FilterRowByAuthority = true;
            query.EntityView = entityViewDefine;
            var entityInfos = new List<EntityInfo>();
            // The table is disposed when the block ends, so row captions and keys are read inside
            // it.
            using (IEntityTable entityTable = query.ExecuteReader(this.Context))
            {
                foreach (string key in entitySelectKeyDatas)
                {
                    var entityRow = entityTable.FindByEntityKey(key);
                    if (entityRow == null)
                    {
                        continue;
                    }
                    string entityTitle = entityRow.RowCaption;
                    com.miletra.expression.common.INameValueProvider entityNameValues = entityTable.FindByEntityKey(key).RowKeys;

                    // Each EntityInfo starts from the period selection string, and the row's key
                    // values are then copied in, so it carries both period and entity keys.
                    // BatchExportCommon later reads both out of EntityKeys by dimension name.
                    com.miletra.expression.common.NameValueSet entity = new com.miletra.expression.common.NameValueSet();
                    entity.ParseString(periodSelectInfo);
                    entity.CopyValues(entityNameValues, false, false);
                    entityInfos.Add(new EntityInfo(entity, entityTitle));
                    if (!entityKeysAndTitles.ContainsKey(key))
                    {
                        entityKeysAndTitles.Add(key, entityTitle);
                    }
                }
            }
            return entityInfos;
        }



    }
}
