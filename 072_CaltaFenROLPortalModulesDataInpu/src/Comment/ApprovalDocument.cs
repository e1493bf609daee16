/*
 * Builds an approval document for one task, entity and period. A query template, found by a
 * configured title, becomes the first Word page after its Exp(...) formulas are run as a query and
 * replaced by the results. Configured forms are then either appended as further Word sections or,
 * in attachment mode, exported to an Excel workbook that is zipped together with the Word file.
 * Settings come from FinalAccountsParasHelper.ParamForWordExport, read on construction and again
 * on each preview or export. Errors become a jAlert script on Domain.AfterScript when a
 * ModelDomain was given and are thrown as ExecuteException otherwise.
 */
using CaltaFen.Library.WordBuilder;
using CaltaFen.Library.WordBuilder.PageDef;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.FinalAccountsAudit;
using CaltaFen.ROL.BLL.FinalAccountsAudit.Service;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Export;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.Query.Common;
using CaltaFen.ROL.Query.DataAccess.Common;
using CaltaFen.ROL.UI.Common.DownLoad;
using DeleteType = CaltaFen.ROL.UI.Common.DownLoad.DeleteType;
using DownLoadConst = CaltaFen.ROL.UI.Common.DownLoad.DownLoadConst;
using DownloadUrlInfo = CaltaFen.ROL.UI.Common.DownLoad.DownloadUrlInfo;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.QueryPanel.Common;
using com.miletra.expression;
using com.miletra.expression.common;
using com.miletra.expression.executors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Web;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.Comment
{
    /// <summary>
    /// 生成批复文档类
    /// </summary>
    public class ApprovalDocument : IDocumentApproval
    {
        /// <summary>
        /// Set by PreviewWord; null when the export parameters or the template title are missing,
        /// in which case ExportWord returns an empty string.
        /// </summary>
        WordBuilder WordBuilder { get; set; }

        /// <summary>
        /// Holds the task id, the entity title and a NameValueSet of the entity and period keys
        /// built in InitApproval; the data queries below read their filters from it.
        /// </summary>
        BaseParam BaseParam { get; set; }

        IContext Context { get; set; }

        int TaskId { get; set; }

        String Period { get; set; }

        String EntityKey { get; set; }

        /// <summary>
        /// Assigned only by the constructor that takes a ModelDomain; otherwise it stays null and
        /// HadModelDomain is false.
        /// </summary>
        ModelDomain Domain { get; set; }
        
        /// <summary>
        /// True once the table code and both field codes were read in ReadPfhPara; false when a
        /// configuration key is missing.
        /// </summary>
        public bool CanEdit { get; set; }
        /// <summary>
        /// 是否有modelDomain
        /// </summary>
        bool HadModelDomain { get; set; }
        /// <summary>
        /// 回写数据集合
        /// </summary>
        readonly Dictionary<string, string> _writeBackDic = new Dictionary<string, string>();
        /// <summary>
        /// 批复函文号
        /// </summary>
        string _pfhWhCode = "";
        /// <summary>
        /// 批复意见
        /// </summary>
        string _pfhYjCode = "";
        /// <summary>
        /// 批复函+附表表名
        /// </summary>
        string _pfhTableCode = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        public ApprovalDocument(ModelDomain domain, IContext context, int taskid, string period, string eneityKeyDate)
        {
            // Domain and HadModelDomain are set before InitApproval because ReadPfhPara, called
            // from there, uses HadModelDomain to choose between alerting and throwing.
            this.Domain = domain;
            this.HadModelDomain = true;
            InitApproval(context, taskid, period, eneityKeyDate);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ApprovalDocument(IContext context, int taskid, string period, string eneityKeyDate)
        {
            // HadModelDomain still has its default false while InitApproval runs, so configuration
            // errors in ReadPfhPara throw out of this constructor.
            InitApproval(context, taskid, period, eneityKeyDate);
            this.HadModelDomain = false;
        }

        void InitApproval(IContext context, int taskid, string period, string eneityKeyDate)
        {
            this.Context = context;
            this.Period = period;
            this.TaskId = taskid;
            this.EntityKey = eneityKeyDate;
            NameValueSet nv = new NameValueSet();
            string entityTitle = DataInputCommon.GetEntityFieldKey(Context, taskid, false);
            string periodTitle = DataInputCommon.GetEntityFieldKey(Context, taskid, true);
            // With an entity field key "E", a period field key "P", entity "001" and period "P1",
            // the parsed string is E:"001",P:"P1".
            nv.ParseString(string.Format("{0}:\"{1}\",{2}:\"{3}\"", entityTitle, eneityKeyDate, periodTitle, period));

            this.BaseParam = new BaseParam()
            {
                EntityKey = nv,
                TaskId = taskid,
                EntityTitle = entityTitle

            };
            // The return value is not needed here; the call only fills the PFH codes and CanEdit,
            // or reports that the business is not started.
            ReadPfhPara();
        }

        static string AlertMessage(string message, bool isCloseCurrentWindow)
        {
            // With isCloseCurrentWindow, the confirmed alert destroys the pfeditor CKEditor
            // instance and closes the ItemName_WordPreview window; otherwise the alert has no
            // callback. The message is placed between double quotes as given.
            return !isCloseCurrentWindow
                ? "jAlert(\"" + message + "\", \"系统提示\", null);"
                : "jAlert(\"" + message + "\", \"系统提示\", function callback(result){" + "if(result){" + "CKEDITOR.instances.pfeditor.destroy();" + "$.ui.window.close('ItemName_WordPreview');" +
                       "}});";
        }

        /// <summary>
        /// 读取批复文档参数
        /// </summary>
        /// <returns>是否导出Word、Excel附件</returns>
        bool ReadPfhPara()
        {
            FinalAccountsParasHelper pfhHelper = FinalAccountsParasHelper.GetInstace();
            // In domain mode this reports and returns true with the PFH codes left empty and
            // CanEdit still false; without a domain it throws instead.
            if (FinalAccountsFactory.GetServiceForFinalAccounts().IsFinalAccountBusiness() == false || pfhHelper == null)
            {
                const  string error = "当前程序未启动决算业务！";
                if (this.HadModelDomain)
                {
                    Domain.AfterScript += AlertMessage(error, true);
                }else
                {
                    throw new ExecuteException(error);
                }
               
                return true;
            }
            try
            {
                _pfhTableCode = pfhHelper.ParamForWordExport["PFHTableCode"][0];
                // PFHFieldCode needs at least two entries: index 0 is the reply-number field and
                // index 1 the opinion field, later matched as table[field] keys in
                // ReplaceExpForBlock.
                List<string> list = pfhHelper.ParamForWordExport["PFHFieldCode"];//列表中第一个值为WH，第二个值为YJ
                _pfhWhCode = list[0];
                _pfhYjCode = list[1];
                this.CanEdit = true;
            }
            catch (KeyNotFoundException)
            {
                //简化业务可能不需要填写批复意见
                this.CanEdit = false;
            }
            // Reached both after a full read and after a missing key; a missing key is not treated
            // as an error, it only turns editing of reply values off.
            return false;
        }

        /// <summary>
        /// 导出决算批复文档
        /// </summary>
        /// <returns>导出Word的链接</returns>
        public string ExportWord(bool isAbsAddress)
        {
            //返回绝对路径   
            string relaPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            // The target is BaseDirectory/Data/WordData/<today>/<new GUID>/批复文档, so each call
            // writes into its own directory and parallel exports do not share files.
            relaPath = System.IO.Path.Combine(relaPath, "WordData");
            relaPath = System.IO.Path.Combine(relaPath, DateTime.Today.ToString("yyyy-MM-dd"));
            relaPath = System.IO.Path.Combine(relaPath, Guid.NewGuid().ToString("N"));
            // The GUID folder is kept so the archive can be written beside the folder being zipped
            // rather than inside it.
            string relaPathTemp = relaPath;//用于压缩
            relaPath = System.IO.Path.Combine(relaPath, "批复文档");
            if (!Directory.Exists(relaPath))
            {
                Directory.CreateDirectory(relaPath);
            }
            // PreviewWord(true) builds the export flavour of the document, with the plain table
            // style and filtered rows, and stores it in WordBuilder.
            PreviewWord(true);
            if (WordBuilder == null)
            {
                return string.Empty;
            }
            string docFileName = string.Format("{0}_{1}.doc", WordBuilder.DocTitle, DateTime.Now.ToString("yyyy_MM_dd_hhmmssffff"));
            string xlsFileName = string.Format("{0}_{1}.xlsx", WordBuilder.DocTitle, DateTime.Now.ToString("yyyy_MM_dd_hhmmssffff"));
            string zipFileName = WordBuilder.DocTitle + "批复文档.rar";
            string wordPath = Path.Combine(relaPath, docFileName);
            WordBuilder.SaveAsDoc(wordPath);
            // Absolute mode returns the saved .doc path at once, with no attachments and no
            // download link.
            if (isAbsAddress)
            {
                return wordPath;
            }
            string urlPath = wordPath;

            // In attachment mode the Word file holds only the template page, because
            // GetWordBuilder left the forms out; the same forms are exported here into one Excel
            // workbook.
            if (ExportWordAndExcel())
            {
                FinalAccountsParasHelper pfhHelper = FinalAccountsParasHelper.GetInstace();
                List<string> formCodes = pfhHelper.ParamForWordExport["FormCodesForWord"];
                IRunTimeViewController fvController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                var formName = new Dictionary<string, com.miletra.grid.GridData>();
                for (int formAmount = formCodes.Count, index = 0; index < formAmount; index++)
                {
                    String formCode = formCodes[index];
                    // A missing form is reported and skipped in domain mode, so the workbook holds
                    // only the forms that exist; without a domain the first missing form ends the
                    // export with an exception.
                    FormDefine formDefine = fvController.QueryFormByCodeInTask(BaseParam.TaskId, formCode);
                    if (formDefine == null)
                    {
                        String error = formCode + "对应的表单不存在，请检查决算配置文件！";
                        if (this.HadModelDomain)
                        {
                            Domain.AfterScript += AlertMessage(error, true);
                        }
                        else
                        {
                            throw new ExecuteException(error);
                        }
                        continue;
                    }
                    // Unlike the Word path, this grid data is built with print labels and without
                    // background colours.
                    FromDataToGridData fromDataToGridData = new FromDataToGridData(formDefine.ID, this.Context, BaseParam.EntityKey, false, true, "", BaseParam.TaskId) { ExpCondition = new ExportCondition() { IsExportBackGround = false, IsExportPrintLabel = true } };

                    Dictionary<int, String> exrTitles = new Dictionary<int, string>();
                    DataInputCommon.PrepareTotalInfo(fromDataToGridData.ExpCondition, this.Context, formDefine.ID, ref exrTitles);
                    fromDataToGridData.ExpCondition.IsFloatGroup = DataOptions.UseGroupingForNumber;
                    fromDataToGridData.ExpCondition.IsIntGroup = DataOptions.UseGroupingForNumber;
                    var gridData = fromDataToGridData.GetGridData();
                    // Keys are form titles, so two configured forms with the same title make
                    // Dictionary.Add throw ArgumentException.
                    formName.Add(formDefine.Title, gridData);
                }
                // The workbook is written into the same 批复文档 folder as the Word file so that both
                // end up in one archive.
                ExportExcelParameter para = new ExportExcelParameter("批复文档", ExcelType.Excel2013, Domain, relaPath);
                para.TaskId = BaseParam.TaskId;
                para.DataAreaCode = "";
                para.IsZip = false;
                para.Period = BaseParam.Period;

                var manager = new ExportManager(false);
                manager.ExpCondition.IsExportPrintLabel = true;
                byte[] stream = null;
                // ExportExcels fills stream by reference; the bytes are then saved as the .xlsx
                // next to the Word file.
                manager.ExportExcels(para, formName, ref stream);
                File.WriteAllBytes(relaPath + @"\" + xlsFileName, stream);
                string zipPath = relaPathTemp + @"\" + zipFileName;
                // The archive goes into the GUID folder one level up, so zipping 批复文档 does not
                // pick up the archive itself; its path is then switched to forward slashes for the
                // URL.
                ExportManager.SharpZipLibHelper.ZipFile(relaPath, zipPath);
                urlPath = zipPath.Replace(@"\", "/");
            }

            // The download link points at the archive in attachment mode and at the .doc
            // otherwise.
            string url = DownLoadConst.GetDownLoadUrl(new DownloadUrlInfo(urlPath, string.Empty, DeleteType.DeleteFile), HttpContext.Current);
            return ModelPage.ResolveUrl(url);

        }

        /// <summary>
        /// 预览批复文档
        /// </summary>
        public string PreviewWord(bool isForExport)
        {
            string pfhWhVal;
            // The template title coming back through the out parameter is not needed for preview
            // and is dropped.
            WordBuilder = GetWordBuilder(out pfhWhVal, isForExport);
            // Returns the document HTML for display, or an empty string when no builder could be
            // made.
            return WordBuilder == null ? string.Empty : WordBuilder.HtmlText;
        }
        /// <summary>
        /// 获取批复文档Model
        /// </summary>
        /// <param name="templateTitle">文件头模板</param>
        /// <returns>批复文档Model</returns>
        WordBuilder GetWordBuilder(out string templateTitle, bool isForExport)
        {
            List<String> formCodes;
            // Returns null when parameters are missing or the title is empty. PreviewWord and
            // ExportWord then return an empty string.
            if (!ReadWordExportParas(out templateTitle, out formCodes))
            {
                return null;
            }
            // An unknown or duplicated template yields empty text in domain mode, so the first
            // section is then empty rather than absent.
            string templateData = GetQueryTextByTitle(templateTitle);
            // The template page is page section 1 on A4; forms appended later take section numbers
            // from 2 upward.
            PageSectionDefinition pageDefinition = new PageSectionDefinition(new A4(), 1, false, false);
            PageSection pageSection01 = new PageSection(templateData, pageDefinition);
            WordBuilder wordBuilder = new WordBuilder(pageSection01, BaseParam.EntityTitle, false);
            // In attachment mode the forms and their style stay out of the Word document because
            // ExportWord puts the forms into Excel.
            if (!ExportWordAndExcel())
            {
                wordBuilder.AppendGlobalStyle(BuildGlobalStyle(isForExport));
                AppendFormByCodes(wordBuilder, formCodes, isForExport);
            }
            return wordBuilder;
        }
        /// <summary>
        /// 读取WordExport参数
        /// </summary>
        /// <returns>是否读取正常</returns>
        bool ReadWordExportParas(out string title, out List<String> formCodes)
        {
            try
            {
                FinalAccountsParasHelper pfhHelper = FinalAccountsParasHelper.GetInstace();
                if (pfhHelper == null)
                {
                    title = "";
                    formCodes = new List<string>();
                    String error = "当前程序未启动决算业务！";
                    if (this.HadModelDomain)
                    {
                        Domain.AfterScript += AlertMessage(error, true);
                    }
                    else
                    {
                        throw new ExecuteException(error);
                    }
                    return false;
                }
                // A missing TemplateTitleForWord or FormCodesForWord key lands in the catch below,
                // which names the configuration file and returns with formCodes set to null.
                title = pfhHelper.ParamForWordExport["TemplateTitleForWord"][0];
                formCodes = pfhHelper.ParamForWordExport["FormCodesForWord"];
                // A null list stored under FormCodesForWord is replaced by an empty one, so
                // AppendFormByCodes sees zero forms rather than null.
                if (formCodes == null)
                {
                    formCodes = new List<string>();
                }
            }
            catch (KeyNotFoundException)
            {
                String error = "请正确配置WordExport节点,在~/WebConfig/FinalAccountsAudit.xml。";
                if (this.HadModelDomain)
                {
                    Domain.AfterScript += AlertMessage(error, true);
                }
                else
                {
                    throw new ExecuteException(error);
                }
                title = "";
                formCodes = null;
                return false;
            }
            // An empty title returns false without any message, even though formCodes was read.
            if (string.IsNullOrEmpty(title))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 获取指定模板的查询模板文字
        /// </summary>
        /// <param name="templateTitle">模板名称</param>
        /// <returns>查询文本</returns>
        string GetQueryTextByTitle(string templateTitle)
        {
            // Only query templates the current context may read are listed, so a template without
            // read permission is reported as not existing.
            IRunTimeQueryController controller = CaltaFen.ROL.Query.DataAccess.Cache.QueryCacheFactory.GetAuthQueryController(Context);
            var allQueryModal = controller.GetAllQueryModalDefines(0);
            // Titles are compared exactly, including case.
            var queryModals = allQueryModal.Where(q => q.Title == templateTitle).ToList();
            if (!queryModals.Any())
            {

                string error = "“" + templateTitle + "”查询模板不存在，或当前用户对该模板没有读权限!";
                if (this.HadModelDomain)
                {
                    Domain.AfterScript += AlertMessage(error, true);
                }
                else
                {
                    throw new ExecuteException(error);
                }
                return string.Empty;
            }
            // Two or more templates with the same title are refused instead of one being picked.
            if (queryModals.Count() != 1)
            {
                string error = "“" + templateTitle + "”查询模板名称重复!";
                if (this.HadModelDomain)
                {
                    Domain.AfterScript += AlertMessage(error, true);
                }
                else
                {
                    throw new ExecuteException(error);
                }
                return string.Empty;
            }
            var queryModal = queryModals[0];
            // Only the first query block of the template is used; its QueryInnerHtml tag entry
            // holds the template HTML.
            IQueryBlock blockItem = controller.FindQueryBlockByModal(queryModal.ID)[0];
            QueryBlockItem blockItem01 = QueryBlockItemService.BlockToItem(blockItem);
            var textData = ((Dictionary<String, Object>)blockItem01.Tag)["QueryInnerHtml"].ToString();

            //添加查询模板公式
            bool hadExps = AddExpForBlockItem(blockItem, textData);

            // hadExps is false only when AddExpForBlockItem met a null block; the HTML is then
            // returned with its Exp(...) text as written.
            if (hadExps)
            {
                //替换查询模板公式
                textData = ReplaceExpForBlock(blockItem, textData);
            }

            return textData;
        }
        /// <summary>
        /// 判断是否为导出附件模式        
        /// </summary>
        /// <returns>true为导出附件模式，false为WORD模式</returns>
        bool ExportWordAndExcel()
        {
            bool isExportWordAndExcel;
            FinalAccountsParasHelper pfhHelper = FinalAccountsParasHelper.GetInstace();
            // The PFExportWordAndExcel key must exist, since a missing key is not caught here; its
            // first value selects the mode.
            string config = pfhHelper.ParamForWordExport["PFExportWordAndExcel"][0];
            if (config.Equals("1"))
            {
                isExportWordAndExcel = true;
            }
            else if (config.Equals("0"))
            {
                isExportWordAndExcel = false;
            }
            else
            {
                // Any value other than "1" or "0" is reported through Domain and handled as Word
                // mode.
                String error = "导出附件模式配置错误，请检查决算配置文件！";
                Domain.AfterScript += AlertMessage(error, true);
                return false;
            }
            return isExportWordAndExcel;
        }
        /// <summary>
        /// 添加查询模板公式
        /// </summary>
        /// <returns>true添加查询模板公式成功，false不含查询模板公式</returns>
        bool AddExpForBlockItem(IQueryBlock blockItem, string textData)
        {
            QueryDragDefine queryDragDefine;
            try
            {
                // The temporary drag with the fixed Id 200000000 carries one select item per
                // formula, so the formulas become part of the block's query.
                queryDragDefine = new QueryDragDefine
                {
                    Id = 200000000,
                    Title = "指标",
                    BlockId = blockItem.BlockId,
                    DragType = QueryDragType.SelectList,
                    LayoutType = QueryLayoutType.Single,
                    IsTemp = true
                };
            }
            catch (NullReferenceException)
            {
                // Reading BlockId from a null block throws inside the initializer; that case is
                // caught and reported as having no formulas.
                return false;
            }
            IList<QuerySelectItem> selectItems = new List<QuerySelectItem>();
            // The HTML is decoded first so formulas containing entities such as &gt; or &quot; are
            // parsed as plain text.
            string clearHtmlText = HttpUtility.HtmlDecode(textData);
            IList<string> queryFormulas = LoadFormulas(clearHtmlText);
            // LoadFormulas returns a list in every case, so the drag is added even with no select
            // items, and HasSelectItem is then false.
            if (queryFormulas != null)
            {
                AddExpVal(selectItems, queryFormulas, queryDragDefine.Id);
                queryDragDefine.SelectItems = selectItems.ToArray();
                queryDragDefine.HasSelectItem = queryDragDefine.SelectItems.Length > 0;
                blockItem.QueryDrags.Add(queryDragDefine);
            }
            return true;
        }
        /// <summary>
        /// 替换模板中的Exp和Expression
        /// </summary>
        string ReplaceExpForBlock(IQueryBlock block, string textData)
        {

            // GetQueryInfo also narrows the block's entity and period drags to this document's
            // entity and period before the query runs.
            block.QueryInfo = GetQueryInfo(block);
            int[] taskIds = new int[] { BaseParam.TaskId };
            // The query is limited to the current task id.
            QueryDig digInfo = new QueryDig(Context, taskIds, "", block, block.PageRowCount, 0, DigInfo.Empty);
            QueryData nvTable = digInfo.QueryData;
            nvTable.LoadData(Context, 0);
            // Execute maps each result column's FieldName to its first-row value, so later rows of
            // the result never reach the document.
            Dictionary<string, string> exeData = Execute(nvTable);
            foreach (KeyValuePair<string, string> keyValuePair in exeData)
            {
                String key = keyValuePair.Key;
                // Keys shaped table[field], for example A[B] when the PFH table code is A and the
                // reply-number field is B, are also stored for write-back.
                if (key.Equals(_pfhTableCode + "[" + _pfhWhCode + "]") || key.Equals(_pfhTableCode + "[" + _pfhYjCode + "]"))
                {
                    SetWriteBackDic(keyValuePair);
                }
                // A placeholder is replaced only when the text inside Exp(...) equals the column
                // FieldName exactly; every occurrence gets the same value.
                textData = textData.Replace(string.Format("Exp({0})", key), keyValuePair.Value);
            }
            return textData;

        }
        /// <summary>
        /// 根据FormCodes追加附表
        /// </summary>
        void AppendFormByCodes(WordBuilder wordBuilder, List<String> formCodes, bool isForExport)
        {
            IRunTimeViewController fvController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            // Each configured form becomes its own page section, in configuration order.
            for (int formAmount = formCodes.Count, index = 0; index < formAmount; index++)
            {
                String formCode = formCodes[index];
                // index + 1 numbers the attachment label, so the first form is headed 附件1.
                string formHtml = GetHtmlByFormCode(fvController, formCode, index + 1, isForExport);
                // A missing form yields null HTML, which FilterZeroRow turns into an empty string,
                // so an empty section is still appended.
                formHtml = FilterZeroRow(wordBuilder, formHtml, isForExport);
                // Section numbers start at 2 because section 1 is the template page.
                PageSectionDefinition pageDefinition = new PageSectionDefinition(new A4(), Convert.ToUInt32(index + 2), true, false);
                PageSection pageSection01 = new PageSection(formHtml, pageDefinition);
                wordBuilder.AppendSection(pageSection01);
            }
        }
        /// <summary>
        /// 构建Style
        /// </summary>
        string BuildGlobalStyle(bool isForExport)
        {
            string globalStyle;
            // For export only a fixed-layout, collapsed-border rule for grid tables is applied.
            if (isForExport)
            {
                globalStyle = @".ui-grid table
                                {
	                                table-layout: fixed;
	                                border-collapse: collapse;
                                }";
                return globalStyle;
            }
            globalStyle = Resource.formStyle;
            // Preview uses the shared form style with its two white background declarations
            // removed; other spellings of white stay in.
            string result = globalStyle.Replace("background-color: White;", "").Replace("background-color: #ffffff;", "");
            return result;
        }
        /// <summary>
        /// 导出Word用的Grid Html
        /// </summary>
        string GetHtmlByFormCode(IRunTimeViewController controller, string formCode, int formIndex, bool isForExport)
        {
            FormDefine gridDefine = controller.QueryFormByCodeInTask(BaseParam.TaskId, formCode);
            if (gridDefine == null)
            {

                string error = formCode + "对应的表单不存在，请检查决算配置文件！";
                if (this.HadModelDomain)
                {
                    Domain.AfterScript += AlertMessage(error, true);
                }
                else
                {
                    throw new ExecuteException(error);
                }
                return null;
            }

            // Preview keeps grid background colours while export turns them off; print labels are
            // off because AddFormLabel writes its own heading.
            FromDataToGridData fromDataToGridData = new FromDataToGridData(gridDefine.ID, this.Context, BaseParam.EntityKey, !isForExport, false, "", BaseParam.TaskId) { ExpCondition = new ExportCondition() { IsExportBackGround = !isForExport, IsExportPrintLabel = false } };

            Dictionary<int, String> exrTitles = new Dictionary<int, string>();
            DataInputCommon.PrepareTotalInfo(fromDataToGridData.ExpCondition, this.Context, gridDefine.ID, ref exrTitles);
            fromDataToGridData.ExpCondition.IsFloatGroup = DataOptions.UseGroupingForNumber;
            fromDataToGridData.ExpCondition.IsIntGroup = DataOptions.UseGroupingForNumber;
            var gridData = fromDataToGridData.GetGridData();
            List<com.miletra.grid.ITDAttributeAdapter> attrs = new List<com.miletra.grid.ITDAttributeAdapter>();
            com.miletra.grid.IGridDataSource source = new CaltaFen.ROL.BLL.GridDataDaoSource(gridDefine.ID);
            source.IsPermillage = DataOptions.UseGroupingForNumber;
            // The same data source is added once per attribute name, so the adapter array has one
            // entry per attribute, all of them this source.
            for (int amount = source.AttributeNames.Length, i = 0; i < amount; i++)
            {
                attrs.Add((com.miletra.grid.ITDAttributeAdapter)source);
            }
            var converter = new com.miletra.grid.GridHtmlConvertor(com.miletra.grid.GridHtmlConvertor.ModeCode.View, source.AttributeNames, attrs.ToArray(), isForExport)
            {
                GridData = gridData
            };

            StringBuilder formHtml = AddFormLabel(gridDefine, formIndex);
            formHtml.AppendLine("<div id='ui-grid' class='ui-grid' align='center'>");
            string formHtmlText = converter.ToString();
            // The hidden state input holding the scroll position is cut out of the converter
            // output; it is found by its opening text, ignoring case.
            int firstDiv = formHtmlText.IndexOf("<input type='hidden' class='hiddenSTATE' id='hiddenSTATE' ScrollTopCol=", StringComparison.InvariantCultureIgnoreCase);
            int secondDiv = -1;
            if (firstDiv >= 0)
            {
                // Adding 2 moves past the closing "/>" so the removed span includes it.
                secondDiv = formHtmlText.IndexOf("/>", firstDiv, StringComparison.InvariantCultureIgnoreCase) + 2;
            }
            // When the input is absent, firstDiv and secondDiv are both -1 and the HTML is kept as
            // is; otherwise Replace removes every copy of the found span.
            string formHtmlStr = secondDiv > firstDiv ? formHtmlText.Replace(formHtmlText.Substring(firstDiv, secondDiv - firstDiv), "") : formHtmlText;
            formHtml.AppendLine(formHtmlStr);
            formHtml.AppendLine("</div>");
            return formHtml.ToString();
        }
        /// <summary>
        /// 向附表添加附表名、单位等信息
        /// </summary>
        StringBuilder AddFormLabel(FormDefine formDefine, int formIndex)
        {
            // A null measure unit prints as nothing after 单位：.
            String measureUnit = formDefine.MeasureUnit ?? "";
            StringBuilder strBuilder = new StringBuilder(@"<div style=""font-size: 18.7px; font-family: 宋体;"">附件" + formIndex + @":</div>");
            strBuilder.AppendLine(@"<div style=""text-align:center;font-size: 20px; font-family: 仿宋; font-weight: bold;"">" + formDefine.Title + "</div>");
            strBuilder.AppendLine(@"<div style=""text-align:right;font-size:16px; font-family: 宋体; "">" + "单位：" + measureUnit + "</div>");
            return strBuilder;
        }
        /// <summary>
        /// 导出时过滤零行
        /// </summary>
        string FilterZeroRow(WordBuilder wordBuilder, string test, bool isForExport)
        {
            // Null or empty HTML, as from a missing form, becomes an empty string in both modes.
            if (string.IsNullOrEmpty(test))
            {
                return "";
            }
            string htmlResult = test;
            // Preview returns the HTML unchanged; for export it goes through four
            // FilterHiddenLabel calls, each taking the previous result, for rows and cells styled
            // as collapsed or not displayed.
            if (isForExport)
            {
                test = wordBuilder.FilterHiddenLabel(test, "tr", "height:1px;overflow:hidden;");
        
                test = wordBuilder.FilterHiddenLabel(test, "tr", "display:none;");

                test = wordBuilder.FilterHiddenLabel(test, "td", "display:none;");

                htmlResult = wordBuilder.FilterHiddenLabel(test, "td", "width:1px;overflow:hidden;");

            }
            return htmlResult;
        }

        /// <summary>
        /// 获取指定查询窗体queryInfo
        /// </summary>
        IQueryInfo GetQueryInfo(IQueryBlock block)
        {
            // Range and TaskIds both hold only the current task id; Range joins it with ";",
            // giving for example "12".
            return new QueryInfo
            {
                CanChangerange = false,
                Condition = "",
                ConditionDrags = GetQueryDragDefine(block.QueryDrags),
                DataArea = "",
                ModalId = block.ModalId,
                Range = QueryInfo.joinIntArray(";", new int[] { BaseParam.TaskId }),
                Setting = false,
                TaskIds = new int[] { BaseParam.TaskId }
            };
        }
        /// <summary>
        /// 获取查询面板DragDefines
        /// </summary>
        QueryDragDefine[] GetQueryDragDefine(List<QueryDragDefine> queryDragDefines)
        {
            int entityEntityViewId, periodEntityViewId;//实体实体视图和时期实体实体视图
            // The two view ids are found first, then every drag matching one of them is given the
            // current value.
            GetCurrentPeriodEntity(out entityEntityViewId, out periodEntityViewId);
            AddPeriodEntityForDragDefine(queryDragDefines, periodEntityViewId, entityEntityViewId);
            return queryDragDefines.ToArray();
        }
        /// <summary>
        /// 获取当前实体与时期实体定义
        /// </summary>
        void GetCurrentPeriodEntity(out int entityEntityViewId, out int periodEntityViewId)
        {
            // Both ids start at 0 and stay 0 when the task has no matching master entity.
            entityEntityViewId = periodEntityViewId = 0;
            TaskDefine currentTaskDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(BaseParam.TaskId);

            ISimpleAccess dao = DefaultDataAccessProvider.NewSimpleAccess(Context);
            IEntityViewRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            for (int i = 0, amount = currentTaskDefine.MasterEntitiyCount; i < amount; i++)
            {
                if ((entityEntityViewId & periodEntityViewId) != 0)//找到时退出
                {
                    return;
                }
                // Master entity views are checked in order: each one on a period table sets
                // periodEntityViewId, so later ones override earlier ones, and only the first
                // non-period view sets entityEntityViewId.
                EntityViewDefine define = controller.QueryEntityView(currentTaskDefine.MasterEntitiesID[i]);
                bool isPeriodEntity = dao.IsPeriodEntity(define.TableID);
                if (isPeriodEntity)
                {
                    periodEntityViewId = define.ID;
                }
                else if (entityEntityViewId == 0)
                {
                    entityEntityViewId = define.ID;
                }
            }
        }

        /// <summary>
        /// 给实体和时期DragDefine赋值
        /// </summary>
        void AddPeriodEntityForDragDefine(IEnumerable<QueryDragDefine> queryDragDefines, int periodEntityViewId, int entityEntityViewId)
        {
            foreach (QueryDragDefine queryDragDefine in queryDragDefines)
            {
                // The period test comes first, so when both ids are equal, for instance both 0, a
                // matching drag gets the period.
                if (queryDragDefine.ViewId == periodEntityViewId)
                {
                    // Each matching drag is reduced to a single select item so the query covers
                    // only the current period or entity.
                    queryDragDefine.SelectItems = new[] { new QuerySelectItem { Code = this.Period } };
                    queryDragDefine.SelectCode = Period;
                }
                else if (queryDragDefine.ViewId == entityEntityViewId)
                {
                    queryDragDefine.SelectItems = new[] { new QuerySelectItem { Code = this.EntityKey } };
                    queryDragDefine.SelectCode = EntityKey;
                }
            }
        }

        /// <summary>
        /// 设置回写Dic
        /// </summary>
        internal Dictionary<string, string> SetWriteBackDic(KeyValuePair<string, string> data)
        {
            string value = data.Value;
            // Null, empty or space-only values are ignored so a blank result never overwrites a
            // stored value; only ' ' is stripped, so a tab counts as content.
            if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(value.Replace(" ", "")))
            {
                String val;
                string key = data.Key;
                // An existing key takes the newer value, so the last non-blank value per key is
                // kept.
                if (_writeBackDic.TryGetValue(key, out val))
                {
                    _writeBackDic[key] = value;
                }
                else
                {
                    _writeBackDic.Add(data.Key, value);
                }
            }

            // The returned dictionary is the instance's own, not a copy.
            return this._writeBackDic;
        }
        
        void AddExpVal(IList<QuerySelectItem> selectItems, IList<string> queryFormulas, int dragDefineId)
        {
            int amount = queryFormulas.Count;
            // One data-assist object serves all formulas of this call.
            IDataAssist dao = DefaultDataAccessProvider.NewDataAssist(this.Context);
            for (int i = 0; i < amount; i++)
            {
                try
                {
                    String formula = queryFormulas[i];
                    // The result type comes back as a number, is narrowed to a byte and then cast
                    // to FieldType.
                    FieldType type =
                       (FieldType)(byte)dao.JudegExpressionResultType(BaseParam.TaskId, formula);
                    QuerySelectItem selectItem = QueryBlockItemService.CreateFormulaSelectItem(formula, formula, type, dragDefineId);
                    selectItems.Add(selectItem);
                }
                catch (Exception e)
                {
                    // A formula whose type cannot be determined is logged and skipped, so the
                    // remaining formulas still become select items; its Exp(...) text then gets no
                    // value.
                    var log = LogUtils.NewLogInfo(LogKind.IdeaError, "批复文档查询模板公式异常", "【formula】:"
                        + e.Message, Nep.Context.GetRolContext(Context).UserID, "导出批复文档");
                    Context.LogOutsideTransaction(log);
                }
            }
        }
        IList<string> LoadFormulas(string textData)
        {
            var queryFormulas = new List<string>();
            // Matching of "Exp(" ignores case; each match is parsed only up to the next match or
            // the end of the text.
            int n = textData.IndexOf("Exp(", 0, StringComparison.CurrentCultureIgnoreCase);
            while (n >= 0)
            {
                int start = n + 4;
                int next = textData.IndexOf("Exp(", start, StringComparison.CurrentCultureIgnoreCase);
                int end = next > 0 ? next : textData.Length;
                // level counts nested parentheses and a ')' that drops it below 0 closes the
                // formula: for "Exp(Sum(X)) Exp(Y)" the first pass collects "Sum(X)" and the
                // second "Y".
                int level = 0;
                string formula = "";
                for (int i = start; i < end; i++)
                {
                    char ch = textData[i];
                    if (ch.Equals('('))
                    {
                        level++;
                    }
                    else if (ch.Equals(')'))
                    {
                        level--;
                        if (level < 0)
                        {
                            // A formula with no closing parenthesis before the next Exp( is not
                            // added.
                            queryFormulas.Add(formula);
                            break;
                        }
                    }
                    formula += ch;
                }
                n = next;
            }
            return queryFormulas;
        }
        Dictionary<string, string> Execute(QueryData queryData)
        {
            var executor = new Dictionary<string, string>();

            // Keys are leaf column field names; with no rows every value is an empty string, and
            // for a repeated field name the first column wins.
            foreach (LevelNode destColNode in queryData.Access.Cols.GetLeafLevelNodes())
            {
                string data = string.Empty;
                if (queryData.QueryCount > 0)
                    data = queryData.GetValue(destColNode.NodeIndex, 0);
                if (!executor.Keys.Contains(destColNode.FieldName))
                    executor.Add(destColNode.FieldName, data);
            }
            return executor;
        }
        /// <summary>
        /// 获得打印批复文档连接
        /// </summary>
        static string GetPrintApproalUrl(string winName, int taskId,string entityKey, string period)
        {
            // The values are appended to the query string as given.
            StringBuilder viewPath = new StringBuilder(@"~/Modules/DataInput/DataInput/Plugins/FmlPlugin/Comment/PrintApproval.ascx?");
            viewPath.Append("taskid=").Append(taskId);
            viewPath.Append("&period=").Append(period);
            viewPath.Append("&entityKey=").Append(entityKey);
            viewPath.Append("&winname=").Append(winName);
            return viewPath.ToString();
        }
        static WebWindowDefine GetApprovalWin(int taskid, string entityKey, string period, bool isModel)
        {
            var random = new Random();
            // A random number makes the window name distinct, and the same name is passed to the
            // page as winname.
            var winName = string.Format("printapp{0}", random.Next().ToString());
            string url = GetPrintApproalUrl(winName, taskid, entityKey, period);
            if (isModel)
            {
                // Only the model path resolves the ~ path into a control URL; the services path
                // passes it unresolved.
                url = ModelPage.ResolveControlUrl(url);
            }
            //弹出自设计的Window
            WebWindowDefine webWindow = new WebWindowDefine("打印批复文档",
                                                            url,
                                                            true) { Name = winName, Width = 240, Height = 110 };
            return webWindow;
        }

        public void PrintWord(IPFSServices tbService)
        {
            // Opens the print window through the services interface for the task, entity and
            // period this document was built for.
            WebWindowDefine webWindow = GetApprovalWin(TaskId, EntityKey, Period, false);
            tbService.OpenWindow(webWindow);
        }

        public void PrintWord(CaltaFen.ROL.UI.Model.Common.Model model)
        {
            WebWindowDefine webWindow = GetApprovalWin(TaskId, EntityKey, Period, true);
            // Opens the same window by sending a window-open message through the model's domain
            // instead of a service call.
            model.Domain.SendMessage(model, new MSGWindowOpen(webWindow), true);
        }
    }
}
