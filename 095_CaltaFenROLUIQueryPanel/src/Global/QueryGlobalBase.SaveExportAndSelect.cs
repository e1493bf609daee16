/*
 * Saves templates and block data, runs calculation and checking over every block model, prints and
 * exports query blocks, and opens and answers the entity, period and caliber selection windows for
 * the query workspace. Printing and both exports use the same path: each item from
 * Workspace.GetAllQueryBlocks is turned into a block by QueryBlockItemService.ItemToBlock and
 * re-queried by GetBlockGridData. The resulting GridData is then sent to the printer, written as
 * an NPOI sheet or written as HTML for Word, and file exports finish in DownloadExport. Selection
 * is split into two halves: SelectEnttiy or SelectCaliber leaves default keys in UserState and
 * opens a child window. The window's answer arrives in OnPeriodChoose or OnEntityChoose, which
 * check the operation tag, rewrite a drag definition of the current block item and hand the item
 * back through Workspace.UpdateQueryBlock.
 */
using com.miletra.grid;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.Query.DataAccess.Authority;
using CaltaFen.ROL.Query.DataAccess.Cache;
using CaltaFen.ROL.Survey;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.QueryPanel.Block;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.UI.QueryPanel.MSG.Print;
using CaltaFen.ROL.UI.QueryPanel.Plugin;
using CaltaFen.ROL.UI.QueryPanel.Workspace;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.QueryPanel.MSG;
using CaltaFen.ROL.Query.DataAccess.Common;
using System;
using System.Collections.Generic;
using System.Text;
using CaltaFen.Nep;
using System.Data.Common;
using System.Data;
using System.Linq;
using CaltaFen.ROL.Survey.Statistical;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.Survey.Definition;
using CaltaFen.ROL.DataAccess;
using System.Web;

namespace CaltaFen.ROL.UI.QueryPanel.Global
{
    /// <summary>
    /// 多维查询工作区项目全局模型
    /// </summary>
    public partial class QueryGlobalBase<T> : StudioBase<T>,
        IPluggableQueryStudio, IQueryGlobalBase
        where T : class, IQueryGlobalBaseProvider
    {
        /// <summary>
        /// Maps each topic select item's Guid to a statistical rule. Field items become a Choice
        /// keyed by the item ID; other topic items get the topic's default rules, built from the
        /// runtime survey. Items that are not QuerySelectItemOfTopic are skipped, and a null list
        /// gives an empty map. Dictionary.Add throws if two items share a Guid.
        /// </summary>
        private Dictionary<string, StatiscalBase> CreateDefaultTopicRules(QuerySelectItem[] list)
        {
            Dictionary<string, StatiscalBase> result = new Dictionary<string, StatiscalBase>();
            if (list != null)
            {
                foreach (QuerySelectItem item in list)
                {
                    bool isTopic = item is QuerySelectItemOfTopic;
                    // The cast runs only after isTopic is true, because && stops early; isField is
                    // false for every non-topic item.
                    bool isField = isTopic && ((QuerySelectItemOfTopic) item).IsField;
                    if (isTopic)
                    {
                        QuerySelectItemOfTopic surveyItem = (QuerySelectItemOfTopic) item;
                        if (isField)
                        {
                            result.Add(item.Guid, new Choice()
                            {
                                Guid = item.Guid,
                                IsField = true,
                                SurveyCode = surveyItem.ParentCode,
                                SurveyId = surveyItem.SurveyId,
                                Key = surveyItem.ID
                            });
                        }
                        else
                        {                           
                            // Survey and topic are looked up again for each item by SurveyId and
                            // TopicId. The survey's Code becomes part of the created rules.
                            SurveyBase survey = SurveyService.GetRunTimeCtrl().QuerySurvey(surveyItem.SurveyId);
                            ITopicBase topic = survey.Topics.QueryTopicById(surveyItem.TopicId);
                            result.Add(surveyItem.Guid, topic.CreateDefaultRules(surveyItem.SurveyId, survey.Code, surveyItem.Guid));
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Returns a new grid block with fixed defaults: position (16,7), size 700 by 500, 20 rows
        /// per page, paging and list shown, sums and zeros hidden, condition hidden, and left
        /// alignment.
        /// </summary>
        private QueryBlock CreateBlock()
        {
            return new QueryBlock()
            {
                BlockTitle = "查询块1",
                ModalId = 0,
                BlockType = "grid",
                PosX = 16,
                PosY = 7,
                Width = 700,
                Height = 500,
                IsShowPage = true,
                AutoRow = false,
                ShowZero = false,
                ShowList = true,
                ShowSum = false,
                OwnerId = 0,
                BlockCondition = "",
                HorzAlign =  QueryHorzAlign.Left,
                ConditionShow = QueryConditionShowType.Hide,
                PageRowCount = 20
            };
        }

        /// <summary>
        /// 模板另存为
        /// </summary>
        public void SaveModalTo()
        {
            // ModalId and PGroupId are both sent as 0, so the dialog starts on a new template
            // rather than the loaded one. FunType is passed through in the query string.
            var surveyEditWindow = new WebWindowDefine()
            {

                Url =
                    ResolveControlUrl("~/Modules/Query/FieldQuery/ModalEdit_UserControl.axd" +
                                      "?ModalId=" + 0 +
                                      "&PGroupId=" + 0 +
                                      "&FunType="+this.FunType),
                Width = 250,
                Height = 160,
                Title = "模板另存为",
                Name = "FieldQuery_SelectModel_ModalEdit",
                Modal = true
            };
            // The window is opened by sending MSGWindowOpen; this method stores nothing itself.
            this.SendMessage(new MSGWindowOpen(surveyEditWindow));
        }

        /// <summary>
        /// 保存模板
        /// </summary>
        public void SaveModal(QueryModalDefine modal)
        {
            //保存模板权限检查
            if (QueryDataAuthority.CanReadWriteModal(Context, modal.ID, modal.FunType))
            {
                // Temporary blocks (IsTemp) are left out, so only persistent blocks are saved
                // under the template's ID.
                var items = Workspace.GetAllQueryBlocks().Where(t => !t.IsTemp);
                QueryBlockItemService.SaveAllBlocks(Context, modal.ID, new List<QueryBlockItem>(items), true);

                // Query settings for the template come through the authority-aware cache
                // controller. A null result means none are stored yet, so a fresh QueryInfo is
                // created and later inserted rather than updated.
                IQueryInfo queryInfo = QueryCacheFactory.GetAuthQueryController(Context).FindOneQueryService(modal.ID);
                bool isNew = false;
                if (queryInfo == null)
                {
                    queryInfo = new QueryInfo();
                    queryInfo.ModalId = modal.ID;
                    isNew = true;
                }

                // The current workspace condition, task IDs (joined with ";"), data area and
                // condition drags overwrite whatever was stored. Setting is set to true and
                // CanChangerange to false.
                queryInfo.Setting = true;
                queryInfo.CanChangerange = false;
                queryInfo.Condition = Condition;
                queryInfo.Range = QueryInfo.joinIntArray(";", TaskIds);
                queryInfo.DataArea = DataArea;
                queryInfo.ConditionDrags = this.ConditionDrags;


                if (isNew)
                {
                    QueryCacheFactory.GetAuthQueryController(Context).InsertQueryService(queryInfo);
                }
                else
                {
                    QueryCacheFactory.GetAuthQueryController(Context).UpdateQueryService(queryInfo);
                }
                // After the settings are stored, the "BlockItem" session entry is dropped and
                // IsModifyed is cleared, so the workspace counts as saved.
                HttpContext.Current.Session.Remove("BlockItem");
                IsModifyed = false;
                ClientMessageBox("保存模板成功");
            }
            else
            {
                // Without read-write rights nothing is saved and IsModifyed keeps its value.
                ClientMessageBox("您没有足够的权限修改该模板！");
            }
        }

        /// <summary>
        /// 保存所有数据
        /// </summary>
        public void SaveAllData()
        {
            // Outside query mode the call returns without saving and without any message.
            if (!IsQueryMode)
            {
                return;
            }
            try
            {
                // Blocks save one after another. The first exception stops the loop, so earlier
                // blocks stay saved and later ones do not. The error is then marked on the Context
                // and shown, and IsDataModifyed stays set.
                foreach (IQueryBlockModel queryBlockModel in Workspace.QueryAllBlockModels())
                {
                    queryBlockModel.SaveData();
                }
                

            }
            catch (Exception ex)
            {
                Context.MarkException(ex);
                ClientMessageBox(ex.Message);
                return;
            }
            ClientMessageBox("保存数据成功");
            IsDataModifyed = false;
        }

        private void OnModalEdit(object sender, ModalEditMsg msg)
        {
            // Clearing Provider.ModalId when a template is already loaded turns this save into a
            // save-as under the ID carried by the message.
            if (Provider.ModalId > 0)//原模板可另存为别的模板，保存模板时另存为
            {
                Provider.ModalId = 0;
            }
            // SaveModal checks rights and reports its own success or refusal. The lines after it
            // set ModalId, update the status title and reload the template tree in either case.
            SaveModal(msg.Modal);//判断权限,把模板定义存入模板定义表，存当前的任务id，数据域，条件
            ModalId = msg.Modal.ID;
            this.RefreshStatus("当前模板:" + msg.Modal.Title);
            InitModalTree();//加载模板树
        }

        /// <summary>
        /// 打印
        /// </summary>
        public void Prints()
        {
            // Each block is queried again instead of reusing the grid on screen, and is printed in
            // workspace order. A block whose query fails reaches PrintExcel as an empty GridData.
            foreach (QueryBlockItem item in Workspace.GetAllQueryBlocks())
            {
                IQueryBlock block = QueryBlockItemService.ItemToBlock(item);
                GridData gridData = GetBlockGridData(block);
                PrintExcel(gridData, block);
            }            
        }

        /// <summary>
        /// 导出excel：每个块重新查询（同打印），一块一页，块标题为页名，合并的单元格照样合并
        /// </summary>
        public void ExportsExcel()
        {
            // HSSFWorkbook writes the binary .xls format. Each block becomes one sheet, created in
            // workspace order.
            NPOI.HSSF.UserModel.HSSFWorkbook workbook = new NPOI.HSSF.UserModel.HSSFWorkbook();
            foreach (QueryBlockItem item in Workspace.GetAllQueryBlocks())
            {
                IQueryBlock block = QueryBlockItemService.ItemToBlock(item);
                GridData gridData = GetBlockGridData(block);
                // An untitled block is named "Sheet" plus the next sheet number; for example, the
                // third sheet becomes "Sheet3".
                string sheetName = string.IsNullOrEmpty(block.BlockTitle) ? "Sheet" + (workbook.NumberOfSheets + 1) : block.BlockTitle;
                // If a sheet with the same title already exists, "(n)" is appended, with n as the
                // next sheet number: two blocks titled "Sales" become "Sales" and "Sales(2)".
                // CreateSafeSheetName then replaces characters Excel forbids and shortens the name
                // to Excel's length limit.
                NPOI.SS.UserModel.ISheet sheet = workbook.CreateSheet(NPOI.SS.Util.WorkbookUtil.CreateSafeSheetName(sheetName + (workbook.GetSheet(sheetName) == null ? "" : "(" + (workbook.NumberOfSheets + 1) + ")")));
                // Row 0 and column 0 of GridData are not exported. Grid cell (col,row) lands at
                // sheet row row-1 and column col-1, so grid (1,1) becomes A1.
                for (int row = 1; row < gridData.RowCount; row++)
                {
                    NPOI.SS.UserModel.IRow sheetRow = sheet.CreateRow(row - 1);
                    for (int col = 1; col < gridData.ColCount; col++)
                    {
                        GridCell cell = gridData.getCell(col, row);
                        // Every position covered by a merged cell reports the merge's top-left
                        // corner in CellLeft and CellTop. Only that anchor is written; the covered
                        // positions are skipped.
                        if (cell.CellLeft != col || cell.CellTop != row)
                        {
                            continue;
                        }
                        sheetRow.CreateCell(col - 1).SetCellValue(cell.CellData ?? "");
                        // A cell reaching right or down becomes a merged region shifted by one.
                        // For example, an anchor at col 2, row 3 with CellRight 4 and CellBottom 3
                        // merges sheet row 2, columns 1 to 3.
                        if (cell.CellRight > col || cell.CellBottom > row)
                        {
                            sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(row - 1, cell.CellBottom - 1, col - 1, cell.CellRight - 1));
                        }
                    }
                }
            }
            // The workbook is written into the temporary file that DownloadExport creates and
            // closes.
            DownloadExport(".xls", stream => workbook.Write(stream));
        }

        /// <summary>
        /// 导出word：每个块重新查询（同打印），块标题与其表格依次写成一个 Word 可打开的 mht 文档
        /// </summary>
        public void ExportsWord()
        {
            // HtmlStructure collects one HTML fragment per block. CreateWord later turns it into
            // the bytes of the document.
            CaltaFen.ROL.UI.QueryPanel.ExporWord.HtmlStructure html = new CaltaFen.ROL.UI.QueryPanel.ExporWord.HtmlStructure("Query");
            foreach (QueryBlockItem item in Workspace.GetAllQueryBlocks())
            {
                IQueryBlock block = QueryBlockItemService.ItemToBlock(item);
                GridData gridData = GetBlockGridData(block);
                StringBuilder table = new StringBuilder();
                // The block title is HTML-encoded and placed in a paragraph above its bordered
                // table.
                table.Append("<p>").Append(HttpUtility.HtmlEncode(block.BlockTitle)).Append("</p><table border=\"1\" cellspacing=\"0\">");
                for (int row = 1; row < gridData.RowCount; row++)
                {
                    table.Append("<tr>");
                    for (int col = 1; col < gridData.ColCount; col++)
                    {
                        GridCell cell = gridData.getCell(col, row);
                        // Covered positions of a merge are skipped because the anchor's spans
                        // already fill those slots in the HTML table.
                        if (cell.CellLeft != col || cell.CellTop != row)
                        {
                            continue;
                        }
                        // Spans are computed from the anchor: CellRight 4 at col 2 gives colspan
                        // 3, and a plain cell gets colspan 1 and rowspan 1. Cell text is
                        // HTML-encoded, and null is written as empty.
                        table.Append("<td colspan=\"").Append(cell.CellRight - col + 1).Append("\" rowspan=\"").Append(cell.CellBottom - row + 1).Append("\">")
                            .Append(HttpUtility.HtmlEncode(cell.CellData ?? "")).Append("</td>");
                    }
                    table.Append("</tr>");
                }
                table.Append("</table>");
                html.AddHtml(table.ToString());
            }
            CaltaFen.ROL.UI.QueryPanel.ExporWord.CreateWord word = new CaltaFen.ROL.UI.QueryPanel.ExporWord.CreateWord(html);
            // The document bytes are built inside the callback, after every block has been added,
            // and are copied into the temporary file.
            DownloadExport(".doc", stream => { byte[] bytes = word.GetBytes(); stream.Write(bytes, 0, bytes.Length); });
        }

        /// <summary>
        /// 导出文件写到 Data/TmpFile 下，再由浏览器下载（同 ExportToTxt）
        /// </summary>
        private void DownloadExport(string extension, Action<System.IO.Stream> write)
        {
            // The file name is "QueryExport", then a string from OrderGenerator.NewStringOrder,
            // then the extension.
            string fileName = string.Concat("QueryExport", com.miletra.util.OrderGenerator.NewStringOrder(), extension);
            // Files go to Data/TmpFile under the application base directory. File.Create throws if
            // that folder is missing and overwrites a file of the same name.
            string tempDir = System.IO.Path.Combine(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"), "TmpFile");
            // The using block flushes and closes the file before the download URL is handed to the
            // client.
            using (System.IO.FileStream stream = System.IO.File.Create(System.IO.Path.Combine(tempDir, fileName)))
            {
                write(stream);
            }
            // AfterScript is replaced, not appended, with a download URL for the file, along with
            // the name "Query" plus the extension.
            Domain.AfterScript = CaltaFen.ROL.ModelDefine.CheckCal.CheckCalInfo.GetCheckResultDownloadUrl(System.Web.HttpContext.Current.Request, fileName, "Query" + extension);
        }

        /// <summary>
        /// 打印Excel
        /// </summary>
        private void PrintExcel(GridData gridData, IQueryBlock CurrBlock)
        {
            PrintAction.Load load;
            // The printer is a model found in the Domain. The grid is handed to it as a base64
            // string.
            IPrinter printer = Domain.FindModel<IPrinter>();
            string grid = GridData.gridToBase64(gridData);
            // A block without a saved print template is loaded with an empty one and then given
            // default page info. Its orientation is "1" for a rowBlock layout and "0" otherwise,
            // with fixed margins. A block with a template loads its saved PrintData, and the page
            // info is left unchanged.
            if (string.IsNullOrEmpty(CurrBlock.PrintData))
            {
                byte flag = 0;
                if (CurrBlock.GetFieldlayoutType() == QueryLayoutType.rowBlock)
                {
                    flag = 1;
                }
                string printData = "<?xml version=\"1.0\" encoding=\"GB2312\" ?><pageInfo paperType=\"9\" orientation=\"" + flag.ToString() + "\" margin=\"150,100,100,100\" paperWidth=\"0\" paperHeight=\"0\" useSysMargin=\"0\" />";
                load = new PrintAction.Load(grid, string.Empty);
                printer.Action(load);
                printer.Action(new PrintAction.UpdatePageInfo(printData));
            }
            else
            {
                load = new PrintAction.Load(grid, CurrBlock.PrintData);
                printer.Action(load);
            }

            // Saved label XML is used as it is. Only when it is empty are labels built from
            // QueryTitles, and with no titles no labels are sent.
            if (!string.IsNullOrEmpty(CurrBlock.PrintLabels))
            {
                printer.Action(new PrintAction.XMLToLables(CurrBlock.PrintLabels));
            }
            else
            {
                IList<QueryTitleDefine> list2 = CurrBlock.QueryTitles;
                StringBuilder labels = new StringBuilder();
                if ((list2 != null) && (list2.Count > 0))
                {
                    int i = 0;
                    labels.AppendLine("<?xml version=\"1.0\" encoding=\"GB2312\" ?><labels>");
                    foreach (QueryTitleDefine define2 in list2)
                    {
                        int position = 0;
                        // Title alignments map to printer position codes: upper 0–2, fill 3–5,
                        // lower 6–8 and alignLower 9–11, each left, center, right. Any other value
                        // stays 0.
                        switch (define2.Align)
                        {
                            case QueryTitleAlign.fillLeft:
                                position = 3;
                                break;

                            case QueryTitleAlign.fillCenter:
                                position = 4;
                                break;

                            case QueryTitleAlign.fillRight:
                                position = 5;
                                break;

                            case QueryTitleAlign.upperLeft:
                                position = 0;
                                break;

                            case QueryTitleAlign.upperCenter:
                                position = 1;
                                break;

                            case QueryTitleAlign.upperRight:
                                position = 2;
                                break;

                            case QueryTitleAlign.lowerLeft:
                                position = 6;
                                break;

                            case QueryTitleAlign.lowerCenter:
                                position = 7;
                                break;

                            case QueryTitleAlign.lowerRight:
                                position = 8;
                                break;
                            case QueryTitleAlign.alignLowerLeft:
                                position = 9;
                                break;

                            case QueryTitleAlign.alignLowerCenter:
                                position = 10;
                                break;

                            case QueryTitleAlign.alignLowerRight:
                                position = 11;
                                break;
                        }
                        // fontStyles is a comma list built in the order underline 2, strikeout 3,
                        // bold 0, italic 1. The leading comma is removed later, so underline plus
                        // bold gives ",2,0" and then "2,0".
                        string style = "";
                        if (define2.FontUnderline)
                        {
                            style = ",2";
                        }
                        if (define2.FontStrikeOut)
                        {
                            style = style + ",3";
                        }
                        if(define2.FontBold)
                        {
                            style = style + ",0";
                        }
                        if (define2.FontItalic)
                        {
                            style = style + ",1";
                        }

                        // Each label is named "q" plus the title's Id. Its index is the running
                        // counter i, starting at 0, and printScope is fixed at 0.
                        labels.AppendFormat("<label name=\"q{7}\" position=\"{1}\" font=\"{2}\" fontSize=\"{3}\" printScope=\"{4}\" index=\"{5}\" fontStyles=\"{6}\">{0}</label>",
                            new object[] { define2.Title, Convert.ToInt32(position), define2.FontName,
                            define2.FontSize.ToString(), 0, i, style == "" ? "" : style.Remove(0,1),define2.Id });
                        i++;
                    }
                    labels.Append("</labels>");
                    // The label update is wrapped in BeginUpdate and CommitUpdate so the printer
                    // applies it as one change.
                    printer.Action(new PrintAction.BeginUpdate());
                    printer.Action(new PrintAction.UpdateLabels(labels.ToString()));
                    printer.Action(new PrintAction.CommitUpdate());
                }
            }

            // Users allowed to read and write the block's template get Design mode. Its script,
            // when result is truthy, reloads the printer with its own saved template and passes
            // that template and printer.G() as printlabels to the block's client object through
            // upPrintdata. All other users get Preview only.
            if (QueryDataAuthority.CanReadWriteModal(Context, CurrBlock.ModalId, FunType))
            {
                printer.Action(new PrintAction.Design("if(result){printer.Load('',printer.SaveToStr());var args ={blockid:" + 
                CurrBlock.BlockId + "}; args['template']= printer.SaveToStr();args['printlabels'] =printer.G(); $.m('Block_" + CurrBlock.BlockId +
                "').upPrintdata(args);}"));
            }
            else
            {
                printer.Action(new PrintAction.Preview());
            }
        }

        /// <summary>
        /// 获取查询最大结果数
        /// </summary>
        /// <param name="block">当前block</param>
        /// <returns></returns>
        private int GetMaxCount(IQueryBlock block)
        {
            // The default limit is 65000 rows, and it is also used for a null block. Any time drag
            // laid out as rowBlock lowers the limit to 250, whatever its place in the list.
            int maxRow = 65000;
            if (block == null)
            {
                return maxRow;
            }

            if (block.QueryDrags.Count > 0)
            {
                foreach (QueryDragDefine dragDefine in block.QueryDrags)
                {
                    if (dragDefine.DragType == QueryDragType.time
                        && dragDefine.LayoutType == QueryLayoutType.rowBlock)
                        maxRow = 250;
                }
            }
            return maxRow;
        }

        /// <summary>
        /// 获得无查询条件固定表头agGrid
        /// </summary>
        private GridData GetBlockNoQueryGridData(IQueryBlock block)
        {
            GridData aggrid = new GridData();
            int maxRow = GetMaxCount(block);
            // The static grid is built for the page index that the current block model's manager
            // holds.
            IQueryServices queryServices = ((QueryWorkspace)Workspace).Global;
            try
            {
                QueryGridData queryGridData = new QueryGridData();
                aggrid = queryGridData.MakeStaicGrid(Context, block, maxRow, queryServices.CurrentBlockModal.BlockModelManager.PageIndex);
                // Page information for the same block and limit is written back to the manager
                // under the current page index.
                int[] pageInfo = queryGridData.GetStaticPageInfo(Context, block, maxRow);
                queryServices.CurrentBlockModal.BlockModelManager.SetPageData(queryServices.CurrentBlockModal.BlockModelManager.PageIndex, pageInfo[0], pageInfo[1]);

                // For survey blocks the grid is refilled and the cell widths are adjusted. The
                // first flag passed is true only when FunType is 2.
                if (SurveyGridCommon.IsSurveyQueryBlock(block, Context))
                {
                    // 纵表调查问卷特殊处理(第一维度为调查问卷时,将数据源为静态问题的,重新填充一次数据)
                    SurveyGridCommon.FixGridDataForSurvey(queryServices.FunType == 2,
                        queryServices.CurrentBlockModal.BlockModelManager.QueryData.Access, 
                        aggrid, Context);
                    SurveyGridCommon.UpdateGridCellWidth(queryServices.CurrentBlockModal.BlockModelManager.QueryData.Access, aggrid, Context);
                }

                if (aggrid != null)
                {
                    // This grid is returned with colors in stored order; exceptions from the steps
                    // above reach the caller.
                    aggrid.ReverseColorWhenGet = false;//不需要将颜色设置数组反转
                }
            }
            catch (Exception)
            {
                throw;
            }
            return aggrid;
        }

        /// <summary>
        /// Re-queries one block for printing or exporting. It sets the current query info and, for
        /// "grid" blocks only, runs a fresh QueryDig from page 0 with DigInfo.Empty, marked as an
        /// export grid. Every other block type returns the empty GridData created first.
        /// </summary>
        private GridData GetBlockGridData(IQueryBlock block)
        {
            GridData aggrid = new GridData();
            try
            {
                int maxRow = GetMaxCount(block);
                block.QueryInfo = GetQueryInfo();
               
                // 查询数据与加载窗口显示
                if (block.BlockType == "grid")
                {
                    // Each call gives the block a new Guid before it is queried.
                    block.Guid = Guid.NewGuid().ToString();
                    QueryData queryData = new QueryDig(Context, TaskIds, Provider.DataArea, block, maxRow, 0, DigInfo.Empty).QueryData;
                    queryData.IsExportGrid = true;
                    queryData.LoadData(Context, 0);
                    // Unlike GetBlockNoQueryGridData, the survey refill here always passes true
                    // and is applied without first checking whether the block is a survey block.
                    SurveyGridCommon.FixGridDataForSurvey(true, queryData.Access, queryData.GridData, Context);
                    SurveyGridCommon.UpdateGridCellWidth(queryData.Access, queryData.GridData, Context);
                    aggrid = queryData.GridData;
                }                

            }
            catch (Exception ex)
            {
                // Errors are not rethrown. The message is JavaScript-encoded and appended to
                // AfterScript as an alert, and the empty grid is returned, so printing or
                // exporting goes on with the next block.
                this.Domain.AfterScript += "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "');";
            }

            return aggrid;
        }
        /// <summary>
        /// 计算所有block
        /// </summary>
        public void CaculateAll()
        {
            try
            {
                // The first block that throws stops the loop, and its message is shown instead of
                // the completion message.
                foreach (IQueryBlockModel queryBlockModel in Workspace.QueryAllBlockModels())
                {
                    queryBlockModel.Calculate();
                }
                ClientMessageBox("运算已完成");
            }
            catch (Exception ex)
            {
                ClientMessageBox(ex.Message);
            }
        }

        /// <summary>
        /// 审核
        /// </summary>
        public void CheckAll()
        {
            try
            {
                foreach (IQueryBlockModel queryBlockModel in Workspace.QueryAllBlockModels())
                {
                    queryBlockModel.Check();
                }

            }
            catch (TooManyError)
            {
                // TooManyError shows its own message and then falls through to "审核已完成". Other
                // exceptions return right after showing their message.
                ClientMessageBox("错误太多");
            }
            catch (Exception ex)
            {
                ClientMessageBox(ex.Message);
                return;
            }
            ClientMessageBox("审核已完成");
        }


        /// <summary>
        /// 点击“请选择”按钮，打开单位选择窗口
        /// </summary>
        public void SelectUnit(QueryBlockItem blockItem, QueryDragDefine dragDefine)
        {
            // The tag "globalbase_selectunit" is what OnEntityChoose checks to accept the window's
            // answer.
            SelectEnttiy(blockItem, dragDefine, "globalbase_selectunit");
        }

        /// <summary>
        /// 点击“请选择”按钮，打开时期选择窗口
        /// </summary>
        public void SelectPeriod(QueryBlockItem blockItem, QueryDragDefine dragDefine)
        {
            // The tag "globalbase_selectperiod" is accepted by both OnPeriodChoose and
            // OnEntityChoose.
            SelectEnttiy(blockItem, dragDefine, "globalbase_selectperiod");
        }

        /// <summary>
        /// 点击“请选择”按钮，打开选择实体窗口
        /// </summary>
        /// <param name="operateName">操作名称 globalbase_selectunit表示点击单位选择 globalbase_selectperiod表示时期选择</param>
        public void SelectEnttiy(QueryBlockItem blockItem, QueryDragDefine dragDefine, string operateName)
        {
            int profileViewId = 0;// 实体视图方案
            // The user's profile view for the entity's table wins when it is positive; otherwise
            // the drag's own view is used.
            EntityViewDefine entityView = EntityUtil.GetEntityViewDefine(dragDefine.ViewId);// 实体视图
            int viewId = EntityViewProfile.GetProfileEntityView(entityView.TableID,
                CaltaFen.Nep.Context.GetRolContext(Context).UserID);// 方案实体视图
            if (viewId > 0)
            {
                profileViewId = viewId;
            }
            else
            {
                profileViewId = entityView.ID;
            }

            // The drag's current codes are stored as defaults for the selection window. When the
            // drag has no selection the key is removed, so keys from an earlier drag are not
            // carried over.
            if (dragDefine.HasSelectItem)
            {
                string[] keys = new string[dragDefine.SelectItems.Length];
                for (int i = 0; i < keys.Length; i++)
                {
                    keys[i] = dragDefine.SelectItems[i].Code;
                }

                if (UserState.ContainsKey("SelectEntitys_DefaultDatas"))
                {
                    UserState["SelectEntitys_DefaultDatas"] = keys;
                }
                else
                {
                    UserState.Add("SelectEntitys_DefaultDatas", keys);
                }
            }
            else if (UserState.ContainsKey("SelectEntitys_DefaultDatas"))
            {
                UserState.Remove("SelectEntitys_DefaultDatas");
            }

            // 时期
            if (EntityUtil.IsPeriodView(Context, dragDefine.ViewId))
            {

                if (!UserState.ContainsKey("TaskId"))
                {
                    UserState.Add("TaskId", TaskIds[0]);
                }
                else
                {
                    UserState["TaskId"] = TaskIds[0];
                }

                if (!UserState.ContainsKey("OperateName"))
                {
                    UserState.Add("OperateName", operateName);
                }
                else
                {
                    UserState["OperateName"] = operateName;
                }
                string url = ResolveControlUrl("~/Modules/Query/QueryPanel/Common/SelectPeriods.ascx");
                var surveyEditWindow = new WebWindowDefine()
                {
                    Url = url,
                    Width = 500,
                    Height = 400,
                    Title = "选择" + dragDefine.Title,
                    Modal = true,
                };
                this.SendMessage(new MSGWindowOpen(surveyEditWindow));
            }
            else
            {// 其他实体
                // The entity window is built from the profile view and the first task. It is
                // limited to this domain, allows changing view, queries the version date for all,
                // and carries the operation tag in its URL arguments.
                var args = SelectEntitysUrl.CreateInstanceForEntityView(profileViewId, TaskIds[0]);
                args.Domains = "['" + this.Domain.Id + "']";
                args.CanChangeView = true;
                args.QueryVersionDate = TableDefine.DateVersionForAll.ToBinary();
                args.OperateName = operateName;
                string url = ResolveControlUrl(args.GetSelectEntitysUrl());
                var surveyEditWindow = new WebWindowDefine()
                {
                    Url = url,
                    Width = 700,
                    Height = 500,
                    Title = "选择" + dragDefine.Title,
                    Name = "CustomDataInputSelectEntitys",
                    Modal = true,
                };
                this.SendMessage(new MSGWindowOpen(surveyEditWindow));
            }
        }

        /// <summary>
        /// 时期选择子窗口消息处理
        /// </summary>
        protected virtual void OnPeriodChoose(object sender, MSGSelectPeriods msg)
        {
            // Answers from windows opened for other operations are ignored.
            if (msg.OperateName != "globalbase_selectperiod")
            {
                return;
            }
            QueryBlockItem currentBlockItem = GetCurrentBlockItem();
            // 时期默认界面显示 - 任务时期
            EntityViewDefine periodView = EntityUtil.GetPeriodEntityView(Context, EntityUtil.QueryTaskDefine(Context, TaskIds[0]));
            QueryDragDefine newDragDefine = currentBlockItem.FindQueryDragByViewId(periodView.ID);
            newDragDefine.ViewId = periodView.ID;

            // The result stays true when the block has no time drag. When there are several, the
            // last one decides.
            bool oldBlockIsCrossTable = true;
            foreach (QueryDragDefine dragDefine in currentBlockItem.QueryDrags)
            {
                if (dragDefine.DragType == QueryDragType.time)
                {
                    oldBlockIsCrossTable = dragDefine.LayoutType == QueryLayoutType.crosstab;//纵表
                }
            }

            List<QuerySelectItem> selectItemList = new List<QuerySelectItem>();

            if (msg.SelectedEntityKeyDatas.Length == 0)
            {
                // An empty selection means every period of the linked tasks. Each pair's key
                // becomes the Code and its value the Title, and each gets a new ID.
                var list = QueryBlockItemService.GetPeriodsByLinkedTasks(TaskIds[0], Context).ToArray();

                foreach (var item in list)
                {
                    selectItemList.Add(new QuerySelectItem()
                    {
                        DragId = newDragDefine.Id,
                        Code = item.Key,
                        ID = QueryResConst.NewId(),
                        Title = item.Value
                    });
                }
            }
            else
            {
                // Keys and titles are paired by index, so SelectedEntityTitles needs at least as
                // many entries as SelectedEntityKeyDatas.
                for (int i = 0; i < msg.SelectedEntityKeyDatas.Length; i++)
                {
                    selectItemList.Add(new QuerySelectItem()
                    {
                        DragId = newDragDefine.Id,
                        Code = msg.SelectedEntityKeyDatas[i],
                        ID = QueryResConst.NewId(),
                        Title = msg.SelectedEntityTitles[i]
                    });
                }
            }

            newDragDefine.SelectItems = selectItemList.ToArray();
            newDragDefine.HasSelectItem = newDragDefine.SelectItems.Length > 0;
            // One period gives a field layout. Any other count on a field layout switches to
            // rowBlock when the old time drag was crosstab and to crosstab otherwise; for example,
            // three periods after a crosstab time drag give rowBlock.
            if (newDragDefine.SelectItems.Length == 1)
            {
                newDragDefine.LayoutType = QueryLayoutType.field;//单个平铺
            }
            else if (newDragDefine.LayoutType == QueryLayoutType.field)
            {
                newDragDefine.LayoutType = oldBlockIsCrossTable ? QueryLayoutType.rowBlock : QueryLayoutType.crosstab;
            }

            // The edited drag belongs to currentBlockItem, so passing the item back is what
            // applies the change to the workspace.
            this.Workspace.UpdateQueryBlock(currentBlockItem);
        }

        protected virtual void OnEntityChoose(object sender, MSGSelectEntitys msg)
        {
            if (msg.OperateName != "globalbase_selectunit"
                && msg.OperateName != "globalbase_selectperiod")
            {
                return;
            }
            // Both unit and period tags arrive here from the generic entity window; only the unit
            // tag skips the layout changes below.
            bool isSelectUnit = msg.OperateName == "globalbase_selectunit";
            QueryBlockItem currentBlockItem = GetCurrentBlockItem();

            // A positive NewEntityViewId means the user switched view in the window; otherwise the
            // first task's default entity view is used.
            EntityViewDefine newView = msg.NewEntityViewId > 0
                ? EntityUtil.GetEntityViewDefine(msg.NewEntityViewId)//实体视图
                : EntityUtil.GetDefaultEntityView(Context, TaskIds[0]);//默认实体视图

            QueryDragDefine newDragDefine = currentBlockItem.FindQueryDragByViewId(newView.ID);
            newDragDefine.ViewId = newView.ID;

            bool oldBlockIsCrossTable = true;
            foreach (QueryDragDefine dragDefine in currentBlockItem.QueryDrags)
            {
                if (dragDefine.DragType == QueryDragType.time)
                {
                    oldBlockIsCrossTable = dragDefine.LayoutType == QueryLayoutType.crosstab;//纵表
                }
            }
            //根据选中的节点确定查询项
            newDragDefine.SelectItems = QueryBlockItemService.CreateSelectItems(newDragDefine, msg, TaskIds[0], Context);
            newDragDefine.HasSelectItem = newDragDefine.SelectItems.Length > 0;
            if (!isSelectUnit)
            {
                // Unlike OnPeriodChoose, a single period here is folded into SelectCode and
                // SelectTitle. The item list is emptied and HasSelectItem is cleared.
                if (newDragDefine.SelectItems.Length == 1)
                {
                    newDragDefine.LayoutType = QueryLayoutType.field;
                    //根据卡片查询选中的查询项只剩一个的情况
                    newDragDefine.SelectCode = newDragDefine.SelectItems[0].Code;
                    newDragDefine.SelectTitle = newDragDefine.SelectItems[0].Title;
                    newDragDefine.SelectItems = new QuerySelectItem[0];
                    newDragDefine.HasSelectItem = false;
                }
                else if (newDragDefine.LayoutType == QueryLayoutType.field)
                {
                    newDragDefine.LayoutType = oldBlockIsCrossTable ? QueryLayoutType.rowBlock : QueryLayoutType.crosstab;
                }
            }

            Workspace.UpdateQueryBlock(currentBlockItem);
        }

        /// <summary>
        /// 点击“请选择”按钮，打开口径选择窗口
        /// </summary>
        public void SelectCaliber(QueryBlockItem blockItem, QueryDragDefine dragDefine, string operateName)
        {
            // Caliber codes are parsed as integers; a code that is not numeric makes int.Parse
            // throw before the window opens.
            if (dragDefine.HasSelectItem)
            {
                int[] keys = new int[dragDefine.SelectItems.Length];
                for (int i = 0; i < keys.Length; i++)
                {
                    keys[i] = int.Parse(dragDefine.SelectItems[i].Code);
                }
                if (UserState.ContainsKey("caliberselecteditemskey"))
                {
                    UserState["caliberselecteditemskey"] = keys;
                }
                else
                {
                    UserState.Add("caliberselecteditemskey", keys);
                }
            }
            else if (UserState.ContainsKey("caliberselecteditemskey"))
            {
                UserState.Remove("caliberselecteditemskey");
            }

            // The caliber ID comes from the drag's ViewId, and the operation tag goes in the query
            // string rather than UserState.
            string url = ResolveControlUrl(
                $"~/Modules/Query/QueryPanel/Common/SelectCaliber.ascx?CaliberId={dragDefine.ViewId}&OperateName={operateName}");
            var surveyEditWindow = new WebWindowDefine()
            {
                Url = url,
                Width = 700,
                Height = 500,
                Title = "选择" + dragDefine.Title,
                Name = "selectcaliber",
                Modal = true,
            };
            this.SendMessage(new MSGWindowOpen(surveyEditWindow));
        }

        /// <summary>
        /// 口径列表选择回调
        /// </summary>
        public void SetCaliberItems(QueryBlockItem blockItem, QueryDragDefine dragDefine, CaltaFen.ROL.Query.Caliber.CaliberItem[] caliberItems)
        {
            // Only the drag definition is rewritten in place; this method does not call
            // UpdateQueryBlock.
            dragDefine.SelectItems = QueryBlockItemService.CreateSelectItems(dragDefine, caliberItems);
            dragDefine.HasSelectItem = dragDefine.SelectItems.Length > 0;
        }




        /// <summary>
        /// 选择字段
        /// </summary>
        public void SelectField(QueryBlockItem blockItem, QueryDragDefine dragDefine)
        {
            // Forwards to the three-argument overload with the tag "globalbase_selectfield".
            SelectField(blockItem, dragDefine, "globalbase_selectfield");
        }
        
    }
}
