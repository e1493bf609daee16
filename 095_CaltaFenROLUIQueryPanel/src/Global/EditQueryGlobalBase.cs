/*
 * Drives the editing side of a query panel. Selection messages from field, entity, period,
 * formula, caliber and statistic dialogs are handled here: the chosen items are written into the
 * drag definition being edited, which is always Provider.CurrentDragDefine. That definition is
 * then saved through the workspace block that owns it, or, in several handlers, through the
 * condition drags when no block has its BlockId. SetSelectItems opens those dialogs with the
 * "global_select" operation name, and most handlers act only on that name. The current drag's
 * select items are shown 20 per page, with paging state kept as a JSON string in
 * Provider.PageBarData. GetSelectItems fills the visible page, and UpdatePageSelectItems takes the
 * edited page back, can move one item across a page boundary, and rewrites the whole list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.UI.QueryPanel.MSG;
using CaltaFen.ROL.UI.QueryPanel.Plugin;
using CaltaFen.ROL.UI.QueryPanel.Workspace;
using CaltaFen.ROL.UI.QueryPanel.Block;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.Query.Common;
using CaltaFen.ROL.Query.DataAccess.Cache;
using CaltaFen.ROL.Query.Caliber;
using CaltaFen.ROL.UI.Controls.Data;


namespace CaltaFen.ROL.UI.QueryPanel.Global
{
    /// <summary>
    /// T is the page provider; every piece of state this class reads or changes is held on Provider
    /// or in the Workspace, and the class keeps only the path field itself.
    /// </summary>
    public class EditQueryGlobalBase<T> : QueryGlobalBase<T>,IEditQueryGlobalBase
        where T : class, IEditQueryGlobalBaseProvider
    {
        /// <summary>
        /// Page size shared by GetSelectItems and UpdatePageSelectItems. Both compute the page
        /// start as PageIndex * PerPageCount, so changing this value keeps them in step.
        /// </summary>
        public const int PerPageCount = 20;
        
        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount
        {
            // Returns 0 while no paging data has been stored yet. PageIndex relies on this to
            // report page 0 before the first GetSelectItems call.
            get
            {
                if (Provider.PageBarData == null)
                {
                    return 0;
                }
                JsonObject obj = (JsonObject)Provider.PageBarData;
                return int.Parse(obj["PageCount"].ToString());
            }
            set
            {
                // Parses the stored JSON, replaces only this key and writes the whole object back
                // as a string, so PageIndex and ItemCount stored in the same object are kept.
                JsonObject obj = (JsonObject)Provider.PageBarData;
                obj["PageCount"] = value;
                Provider.PageBarData = (String)obj;
            }
        }
        /// <summary>
        /// 当前数
        /// </summary>
        public int PageIndex
        {
            get
            {
                // With no pages the stored index is ignored, so an empty list always shows page 0.
                if (PageCount == 0)
                {
                    return 0;
                }
                JsonObject obj = (JsonObject)Provider.PageBarData;
                int idx = int.Parse(obj["PageIndex"].ToString());
                // A negative stored index is read as 0, but that value is not written back.
                if (idx < 0)
                    idx = 0;
                // An index past the last page is pulled back and saved, for example a stored 5
                // with PageCount 3 becomes 2, so later reads and the next page slice agree.
                if (idx >= PageCount)
                {
                    idx = PageCount - 1;
                    PageIndex = idx;
                }

                return idx;
            }
            set
            {
                JsonObject obj = (JsonObject)Provider.PageBarData;
                obj["PageIndex"] = value;
                Provider.PageBarData = (String)obj;
            }
        }
        /// <summary>
        /// 记录条数
        /// </summary>
        public int ItemCount
        {
            get
            {
                
                // Total number of pageable items, as written by GetSelectItems (rows or columns
                // for grid drags, plain items otherwise).
                JsonObject obj = (JsonObject)Provider.PageBarData;
                return int.Parse(obj["ItemCount"].ToString());
            }
            set
            {
                JsonObject obj = (JsonObject)Provider.PageBarData;
                obj["ItemCount"] = value;
                Provider.PageBarData = (String)obj;
            }
        }
        /// <summary>
        /// Application root virtual path, or empty when the application sits at the site root, so
        /// that appending "/Modules/..." never yields a double slash. It is read from
        /// HttpContext.Current when the object is built, so a current request must exist then.
        /// </summary>
        private readonly string path = HttpContext.Current.Request.ApplicationPath != "/" ? HttpContext.Current.Request.ApplicationPath : "";
        public EditQueryGlobalBase(Type studioType)
            : base(studioType)
        { }
        
        /// <summary>
        /// Base initialisation runs first, then each dialog result message is bound to its handler.
        /// Those handlers only change anything while Provider.CurrentDragDefine names the drag
        /// being edited.
        /// </summary>
        public override void OnInit(HttpContext context)
        {
            base.OnInit(context);
            this.Register<MsgFieldResultReturn>(onFieldChoose);
            this.Register<MSGSelectEntitys>(onEntityChoose);
            this.Register<MSGSelectPeriods>(OnPeriodChoose);
            this.Register<MsgFormulaResultReturn>(onFormulaSelect);
            this.Register<UpdateQueryBlockMsg>(onUpdateQueryBlock);
            this.Register<CaliberSelectMsg>(onCaliberSelect);
            this.Register<StatisticSelectMsg>(onStatisticSelect);
        }

        /// <summary>
        /// Reloads the visible page after a block update. Grid cells are stored under the block's
        /// grid row drag (UpdatePageSelectItems writes them to rowDefine.SelectItems), so a grid
        /// column drag passes that drag's id. Passing 0 makes GetSelectItems use the current drag's
        /// own id.
        /// </summary>
        private void onUpdateQueryBlock(object sender, UpdateQueryBlockMsg msg)
        {
            if (Provider.CurrentDragDefine != null)
            {
                GetSelectItems(Provider.CurrentDragDefine.DragType == QueryDragType.GridCol ? msg.BlockItem.FindGridFieldRowDrag().Id : 0);
            }
        }

        /// <summary>
        /// Two callers are told apart by IdentifyFlag. The custom-field manager replaces the drag's
        /// custom fields with the whole formula list. "global_select" keeps only the first formula,
        /// storing its expression and error message as the two-element SelectList. Any other flag
        /// is ignored.
        /// </summary>
        private void onFormulaSelect(object sender, MsgFormulaResultReturn msg)
        {
            if (msg.FormulaAccessList.IdentifyFlag == "FormulaUserDedefineManage_onGetFormulas")
            {
                if (Provider.CurrentDragDefine != null)
                {
                    QueryBlockItem item = Workspace.FindQueryBlock(Provider.CurrentDragDefine.BlockId);
                    QueryDragDefine define = FindDragDefine(item, Provider.CurrentDragDefine.Id);

                    SetCustomFields(item, define, msg.FormulaAccessList.FormulaList);
                    Workspace.UpdateQueryBlock(item);
                }
            }
            else if (msg.FormulaAccessList.IdentifyFlag == "global_select")
            {
                if (Provider.CurrentDragDefine != null)
                {
                    QueryBlockItem item = Workspace.FindQueryBlock(Provider.CurrentDragDefine.BlockId);
                    QueryDragDefine define = FindDragDefine(item, Provider.CurrentDragDefine.Id);
                    // Only index 0 of FormulaList is read, so the reply must carry at least one
                    // formula.
                    define.SelectList = new string[] { msg.FormulaAccessList.FormulaList[0].FormulaExpr, msg.FormulaAccessList.FormulaList[0].ErrorMsg };
                    Workspace.UpdateQueryBlock(item);
                }
            }
        }

        /// <summary>
        /// Builds one select item per chosen period, pairing SelectedEntityKeyDatas[i] with
        /// SelectedEntityTitles[i] by index, so the titles array must be at least as long as the
        /// keys array. Every item gets a fresh id from QueryResConst.NewId, so choosing the same
        /// periods again yields new ids.
        /// </summary>
        protected virtual void OnPeriodChoose(object sender, MSGSelectPeriods msg)
        {
            if (msg.OperateName != "global_select")
            {
                return;
            }
            // Cleared as soon as the operation name matches, even when no drag is current.
            Provider.IsFirstSelect = false;
            if (Provider.CurrentDragDefine != null)
            {
                QueryBlockItem item = Workspace.FindQueryBlock(Provider.CurrentDragDefine.BlockId);
                if (item != null)
                {
                    QueryDragDefine define = FindDragDefine(item, Provider.CurrentDragDefine.Id);
                    List<QuerySelectItem> list = new List<QuerySelectItem>();
                    // Example: keys {K1, K2} with titles {T1, T2} give two items, (Code K1, Title
                    // T1) and (Code K2, Title T2), both tagged with this drag's id.
                    for (int i = 0; i < msg.SelectedEntityKeyDatas.Length; i++)
                    {
                        list.Add(new QuerySelectItem
                        {
                            DragId = (int)define.Id,
                            Code = msg.SelectedEntityKeyDatas[i],
                            ID = QueryResConst.NewId(),
                            Title = msg.SelectedEntityTitles[i]
                        });
                    }

                    // The new items replace any earlier ones rather than being merged. An empty
                    // selection leaves an empty array and HasSelectItem false.
                    define.SelectItems = list.ToArray();
                    define.HasSelectItem = define.SelectItems.Length > 0;
                    Workspace.UpdateQueryBlock(item);
                }
                else
                {
                    // No block with the drag's BlockId means the drag is a condition drag. The
                    // matching element is changed in place, and the whole array is then written
                    // back with UpdateConditionDrags. The loop has no break, so with duplicate ids
                    // the last match is the one used.
                    var drags = GetConditionDrags();
                    QueryDragDefine define = null;
                    foreach (var item2 in drags)
                    {
                        if (item2.Id == Provider.CurrentDragDefine.Id)
                        {
                            define = item2;
                        }
                    }
                    if(define!=null)
                    {
                        List<QuerySelectItem> list = new List<QuerySelectItem>();
                        for (int i = 0; i < msg.SelectedEntityKeyDatas.Length; i++)
                        {
                            list.Add(new QuerySelectItem
                            {
                                DragId = (int)define.Id,
                                Code = msg.SelectedEntityKeyDatas[i],
                                ID = QueryResConst.NewId(),
                                Title = msg.SelectedEntityTitles[i]
                            });
                        }

                        define.SelectItems = list.ToArray();
                        define.HasSelectItem = define.SelectItems.Length > 0;

                        UpdateConditionDrags(drags);
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same block-or-condition routing as OnPeriodChoose. Here the dialog's
        /// returned view id is stored on the drag first, and the items are built by
        /// QueryBlockItemService.CreateSelectItems from the message, the first task id and the
        /// context.
        /// </summary>
        private void onEntityChoose(object sender, MSGSelectEntitys msg)
        {
            if (msg.OperateName != "global_select")
            {
                return;
            }
            Provider.IsFirstSelect = false;
            if (Provider.CurrentDragDefine != null)
            {
                QueryBlockItem item = Workspace.FindQueryBlock(Provider.CurrentDragDefine.BlockId);
                if (item != null)
                {
                    QueryDragDefine define = FindDragDefine(item, Provider.CurrentDragDefine.Id);
                    define.ViewId = msg.NewEntityViewId;
                    // TaskIds[0] requires at least one task id to be present.
                    define.SelectItems = QueryBlockItemService.CreateSelectItems(define, msg, TaskIds[0], Context);
                    define.HasSelectItem = define.SelectItems.Length > 0;
                    Workspace.UpdateQueryBlock(item);
                }
                else
                {
                    var drags = GetConditionDrags();
                    QueryDragDefine define = null;
                    foreach (var item2 in drags)
                    {
                        if (item2.Id == Provider.CurrentDragDefine.Id)
                        {
                            define = item2;
                        }
                    }
                    if (define != null)
                    {
                        define.ViewId = msg.NewEntityViewId;
                        define.SelectItems = QueryBlockItemService.CreateSelectItems(define, msg, TaskIds[0], Context);
                        define.HasSelectItem = define.SelectItems.Length > 0;

                        UpdateConditionDrags(drags);
                    }
                }
            }
        }

        /// <summary>
        /// Reads CurrentDragDefine without a null check, so a drag must be current. The drag is
        /// looked up in the block's QueryDrags or, with no block, in the condition drags, and the
        /// first match wins. SetCaliberItems receives the block, which is null for a condition
        /// drag, and the result is saved to whichever source was searched.
        /// </summary>
        private void onCaliberSelect(object sender, CaliberSelectMsg msg)
        {
            if (msg.OperateName != "global_select")
            {
                return;
            }
            Provider.IsFirstSelect = false;
            QueryBlockItem item = Workspace.FindQueryBlock(Provider.CurrentDragDefine.BlockId);
            QueryDragDefine define = null;
            QueryDragDefine[] defines = item == null ? this.GetConditionDrags() : item.QueryDrags;
            foreach (QueryDragDefine item2 in defines)
            {
                if (item2.Id == Provider.CurrentDragDefine.Id)
                {
                    define = item2;
                    break;
                }
            }
            SetCaliberItems(item, define, msg.SelectItems);
            if (item == null)
                UpdateConditionDrags(defines);
            else
                Workspace.UpdateQueryBlock(item);
        }

        /// <summary>
        /// Uses the same lookup and save path as onCaliberSelect. The matching drag must exist in
        /// the searched array, because define is used without a null check. Its items are rebuilt
        /// from the message alone, with no task id.
        /// </summary>
        private void onStatisticSelect(object sender, StatisticSelectMsg msg)
        {
            if (msg.OperateName != "global_select")
            {
                return;
            }
            Provider.IsFirstSelect = false;
            QueryBlockItem item = Workspace.FindQueryBlock(Provider.CurrentDragDefine.BlockId);
            QueryDragDefine define = null;
            QueryDragDefine[] defines = item == null ? this.GetConditionDrags() : item.QueryDrags;
            foreach (QueryDragDefine item2 in defines)
            {
                if (item2.Id == Provider.CurrentDragDefine.Id)
                {
                    define = item2;
                    break;
                }
            }
            define.SelectItems = QueryBlockItemService.CreateSelectItems(define, msg);
            define.HasSelectItem = define.SelectItems.Length > 0;
            if (item == null)
                UpdateConditionDrags(defines);
            else
                Workspace.UpdateQueryBlock(item);
        }

        public void OnFieldTitleSet()
        {
            // The argument 1 is passed unchanged to the shared field-settings form.
            FieldSetForm(1);
        }


        /// <summary>
        /// Serialises the current drag with GetDragInfor, URL-encodes it into the ParamInfo query
        /// parameter of the level-settings control, and asks the client to open that control as a
        /// 450 by 470 window through MSGWindowOpen. Nothing happens when the serialised string is
        /// empty.
        /// </summary>
        public void OnDragTitleSet()
        {
            string infor = GetDragInfor();
            if (!string.IsNullOrEmpty(infor))
            {
                // Same root-path rule as the path field, but taken from the request of this call.
                string urlPath = HttpContext.Request.ApplicationPath;
                string strUrl = (urlPath != "/" ? urlPath : "") + "/Modules/Query/QueryPanel/Common/QueryDragLevel.ascx{0}";
                strUrl = string.Format(strUrl, "?ParamInfo=" + System.Web.HttpUtility.UrlEncode(infor));
                int nwidth, nheight;
                string[] split = infor.Split(QueryWorkspace.SplitChar);
                if (Convert.ToInt32(split[split.Length - 2]) == (int)QueryDragType.FilterField)
                {
                    nwidth = 450;
                    nheight = 470;
                }
                else
                {
                    nwidth = 450;
                    nheight = 470;
                }
                var definition = new WebWindowDefine("设置", ResolveControlUrl(strUrl), true);
                definition.Height = nheight;
                definition.Width = nwidth;
                definition.Name = "editqueryglobal_OnDragTitleSet";
                this.SendMessage(new MSGWindowOpen(definition));
            }
        }

        /// <summary>
        /// Joins twelve fields of the current drag with QueryWorkspace.SplitChar, in this fixed
        /// order: view id, drag id, title, level segment, ref fields, ref field id, order, layout
        /// type, block id, hidden flag, dialog flag, formula condition. The string is
        /// position-based, so inserting or reordering a field shifts every later one. A drag must
        /// be current.
        /// </summary>
        private string GetDragInfor()
        {
            StringBuilder infor = new StringBuilder();
            QueryDragDefine define = Provider.CurrentDragDefine;
            char vsplit = QueryWorkspace.SplitChar;

            // Commas in RefFields become '-' (or "0" when null), and booleans become "1" or "0". A
            // null Order is replaced by a new GUID in "N" form (32 hex digits), so a drag without
            // an order gets a different value on every call.
            infor.Append(
                define.ViewId.ToString()
                + vsplit.ToString()
                + define.Id.ToString()
                + vsplit.ToString()
                + define.Title
                + vsplit.ToString()
                + EnumLevels(define)
                + vsplit.ToString()
                + (define.RefFields != null ? define.RefFields.Replace(',', '-') : "0")
                + vsplit.ToString()
                + define.RefFieldId.ToString()
                + vsplit.ToString()
                + (define.Order ?? Guid.NewGuid().ToString("N"))
                + vsplit.ToString()
                + Convert.ToInt32(define.LayoutType).ToString()
                + vsplit.ToString()
                + define.BlockId.ToString()
                + vsplit.ToString()
                + (define.IsHidden ? "1" : "0")
                + vsplit.ToString()
                + (define.IsShowDialog ? "1" : "0")
                + vsplit.ToString()
                + (define.FormularCondition)
                );
            return infor.ToString();
        }

        /// <summary>
        /// 获取级次
        /// </summary>
        private string EnumLevels(QueryDragDefine dragDefine)
        {
            // Each level becomes Title*Visible*position*Level*FieldId with a 1-based position, and
            // levels are joined by '#'. For two levels L1 and L2 the list reads
            // "L1*...*1*...#L2*...*2*...", then the '-'-separated settings follow, with the level
            // count 2 in fifth place.
            string result = "";
            int EnumsCount = 0;
            if (dragDefine.EnumLevels != null)
            {
                // EnumsCount stays 0 when EnumLevels is null, and that 0 is what goes into the
                // count setting.
                EnumsCount = dragDefine.EnumLevels.Count();
                for (int i = 0; i < EnumsCount; i++)
                {
                    QueryLevelDefine queryLevelDefine = dragDefine.EnumLevels[i];
                    string strLevel = queryLevelDefine.Title + "*" + queryLevelDefine.Visible + "*" + Convert.ToString(i + 1)
                                      + "*" + queryLevelDefine.Level + "*" + queryLevelDefine.FieldId;
                    if (i == 0)
                    {
                        result = strLevel;
                    }
                    else
                    {
                        result = result + "#" + strLevel;
                    }
                }
            }
            // With no levels a fixed placeholder text stands in for the list, so the segment never
            // begins with the settings separator.
            if (result == "")
            {
                result = "暂无级次";
            }

            // The settings order is EnumSplit, Prepose and postpose as integers, level count,
            // ConditionLen, ShowSum, HideDrag, DefaultValue ("0" when null), LockSelectItem,
            // ForwardSum.
            result = result + "-" + dragDefine.EnumSplit.ToString() + "-" + Convert.ToInt32(dragDefine.Prepose).ToString()
                     + "-" + Convert.ToInt32(dragDefine.postpose).ToString() + "-" + EnumsCount + "-"
                     + dragDefine.ConditionLen + "-" + dragDefine.ShowSum.ToString() + "-" +
                     dragDefine.HideDrag.ToString() + "-" + (dragDefine.DefaultValue ?? "0") + "-" +
                     dragDefine.LockSelectItem.ToString() + "-" + dragDefine.ForwardSum.ToString();
            return result;
        }

        /// <summary>
        /// Filters on the result's Identify value rather than an operation name, then hands the
        /// block, drag and message to OnFieldChoose. There is no condition-drag fallback here, so
        /// the block passed on may be null.
        /// </summary>
        private void onFieldChoose(object sender, MsgFieldResultReturn msg)
        {
            if (msg.result.Identify != "global_select")
            {
                return;
            }
            Provider.IsFirstSelect = false;
            if (Provider.CurrentDragDefine != null)
            {
                QueryBlockItem item = Workspace.FindQueryBlock(Provider.CurrentDragDefine.BlockId);
                QueryDragDefine define = FindDragDefine(item, Provider.CurrentDragDefine.Id);
                OnFieldChoose(item, define, msg);
            }
        }

        /// <summary>
        /// Does nothing without a workspace. The modal-changed handler and plugins are attached on
        /// every load, postbacks included. Only a first load resets the modal id, selects root key
        /// "0" in the caliber group tree and reloads the caliber list.
        /// </summary>
        public override void OnLoad(HttpContext context)
        {
            if (Workspace == null)
                return;
            EditQueryGlobalBase<T> target = this;
            OnModalChanged += target.onModalChanged;
            PluginIn();
            if (IsPostBack) return;
            ChangeModalId();
            (Domain["FieldQuery_CaliberGroupTree"] as TreeModel).Provider.SelectedKeys = new Dictionary<string, string[]>() { { "0", new string[0] } };
            {
                // Group 0 matches the tree's selected key "0", so GetAllCalibers queries by group
                // 0; listing every caliber needs a negative group id.
                Provider.CaliberGroupId = 0;
                ReloadCaliberList();
            }
        }

        private void onModalChanged(Int32 modalid)
        {
            // Rebuilds the list of all items whenever the modal changes; ReloadSystemDimensionList
            // does the same on request.
            Provider.AllItems = GetAllItems();
        }

        public void ReloadSystemDimensionList()
        {
            Provider.AllItems = GetAllItems();
        }

        public IQueryBlockModel BlockModal
        {
            // Index 0 of the workspace's block models, so at least one block must exist.
            get { return Workspace.QueryAllBlockModels()[0]; }
        }

        public void QueryModalExport()
        {
            // Opens the template export control at 260 by 200, with its URL built from the root
            // path held in the path field.
            WebWindowDefine definition = new WebWindowDefine("模板导出", ResolveControlUrl(path + "/Modules/Query/QueryPanel/Common/QueryModalExport.ascx"), true);
            definition.Height = 200;
            definition.Width = 260;
            SendMessage(new MSGWindowOpen(definition));
        }

        /// <summary>
        /// Fills Provider.SetPageSelectItems with one page of the drag's items; memoryDragId 0
        /// means the current drag's own id. For grid drags the stored list holds every cell. The
        /// wrapper is given the dimension count only on the axis being paged and returns just that
        /// axis's title items, so paging runs over rows or columns rather than cells.
        /// </summary>
        public void GetSelectItems(int memoryDragId)
        {
            if (Provider.CurrentDragDefine != null)
            {
                QuerySelectItem[] list = QueryWorkspace.QuerySelectItems(Provider.CurrentDragDefine.BlockId, memoryDragId == 0 ? Provider.CurrentDragDefine.Id : memoryDragId);
                if (list != null)
                {
                    if (Provider.CurrentDragDefine.DragType == QueryDragType.GridRow)
                    {
                        var gridWrapper = new GridFieldWrapper(Provider.CurrentDragDefine.DimItemCount, 0, list);
                        list = gridWrapper.GetAllRowTitleSelectItems();
                    }
                    else if (Provider.CurrentDragDefine.DragType == QueryDragType.GridCol)
                    {
                        var gridWrapper = new GridFieldWrapper(0, Provider.CurrentDragDefine.DimItemCount, list);
                        list = gridWrapper.GetAllColTitleSelectItems();
                    }

                    // PageCount is set before PageIndex is read, so the clamp in PageIndex uses
                    // the new count. With 45 items: 3 pages (ceiling of 2.25) and ItemCount 45. At
                    // PageIndex 2 the page starts at 40 and holds min(20, 5) = 5 items. An empty
                    // list gives 0 pages and an empty page.
                    this.PageCount = (int)Math.Ceiling(list.Length / (double)PerPageCount);
                    this.ItemCount = list.Length;

                    var from = this.PageIndex * PerPageCount;
                    var num = Math.Min(PerPageCount, list.Length - from);
                    var ret = new string[num][];
                    for (int i = 0; i < num; i++)
                    {
                        var temp = list[i + from];
                        string hideType = "";
                        // HideType works as two flags, as GetHideType also produces them: 1 hides
                        // a row, 2 hides a column, 3 hides both. A grid row drag reports 1 or 3 as
                        // hidden, a grid column drag reports 2 or 3, and any other drag treats
                        // every nonzero value as hidden.
                        if (Provider.CurrentDragDefine.DragType == QueryDragType.GridRow)
                        {
                            hideType = temp.HideType == 1 || temp.HideType == 3 ? "1" : "0";
                        }
                        else if (Provider.CurrentDragDefine.DragType == QueryDragType.GridCol)
                        {
                            hideType = temp.HideType == 2 || temp.HideType == 3 ? "1" : "0";
                        }
                        else
                        {
                            hideType = temp.HideType == 0 ? "0" : "1";
                        }
                        // Each page row holds the id, title, code and a "1"/"0" hidden flag.
                        ret[i] = new string[] { temp.ID.ToString(), temp.Title, temp.Code, hideType };
                    }
                    Provider.SetPageSelectItems = ret;
                }
            }
        }

        /// <summary>
        /// Sets or clears the row bit (1) or the column bit (2) of curType and keeps the other bit.
        /// For example, curType 1 with isRow false and isHide true gives 3, and curType 3 with
        /// isRow true and isHide false gives 2. Values outside 0..3 return -1.
        /// </summary>
        private int GetHideType(bool isHide, int curType, bool isRow)
        {
            int hideType = -1;
            switch (curType)
            {
                case 0: hideType = isRow ? (isHide ? 1 : 0) : (isHide ? 2 : 0); break;
                case 1: hideType = isRow ? (isHide ? 1 : 0) : (isHide ? 3 : 1); break;
                case 2: hideType = isRow ? (isHide ? 3 : 2) : (isHide ? 2 : 0); break;
                case 3: hideType = isRow ? (isHide ? 3 : 2) : (isHide ? 3 : 1); break;
            }
            return hideType;
        }

        /// <summary>
        /// Reads the edited page from Provider.GetPageSelectItems, with column 0 as item id, 1 as
        /// title and 2 as hidden flag ("0" means shown). A type of "up" or "down" also swaps the
        /// page's first or last entry with its neighbour on the previous or next page and moves
        /// PageIndex with it. Any other type value only saves the page.
        /// </summary>
        public void UpdatePageSelectItems(string type)
        {
            if (Provider.CurrentDragDefine != null)
            {
                if (Provider.CurrentDragDefine.DragType == QueryDragType.GridRow ||
                    Provider.CurrentDragDefine.DragType == QueryDragType.GridCol)
                {
                    // Grid cells are all stored under the block's row drag, so both grid drags are
                    // looked up and the full cell list is read once. The wrapper is sized by both
                    // dimension counts.
                    QueryBlockItem item = Workspace.FindQueryBlock(Provider.CurrentDragDefine.BlockId);
                    QueryDragDefine rowDefine = item.FindGridFieldRowDrag();
                    QueryDragDefine colDefine = item.FindGridFieldColDrag();
                    var list = QueryWorkspace.QuerySelectItems(rowDefine.BlockId, rowDefine.Id);
                    if (list != null)
                    {
                        GridFieldWrapper wrapper = new GridFieldWrapper(rowDefine.DimItemCount, colDefine.DimItemCount, list);
                        if (Provider.CurrentDragDefine.DragType == QueryDragType.GridRow)
                        {
                            // The row index i is the position on the current page, so the page
                            // offset is added to get the absolute RowNum.
                            // First() throws if no cell with that RowNum and ColNum exists.
                            for (int i = 0; i < Provider.GetPageSelectItems.Length; i++)
                            {
                                var p = Provider.GetPageSelectItems[i];
                                var strs = p[2] == "0" ? false : true;
                                var l = list.Where(s => s.ColNum == 0 && s.RowNum == i + this.PageIndex * PerPageCount).First();
                                l.HideType = GetHideType(strs, l.HideType, true);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < Provider.GetPageSelectItems.Length; i++)
                            {
                                var p = Provider.GetPageSelectItems[i];
                                var strs = p[2] == "0" ? false : true;
                                var l = list.Where(s => s.ColNum == i + this.PageIndex * PerPageCount && s.RowNum == 0).First();
                                l.HideType = GetHideType(strs, l.HideType, false);
                            }
                        }
                        //设置标题
                        var count = Provider.CurrentDragDefine.DragType == QueryDragType.GridRow ? wrapper.RowCount : wrapper.ColCount;
                        // count is the number of rows or columns on the moved axis, sliced the
                        // same way as in GetSelectItems. For example, 25 rows on page 1 give from
                        // 20 and num 5.
                        var from = this.PageIndex * PerPageCount;
                        var num = Math.Min(PerPageCount, count - from);
                        var setpList = new List<QuerySelectItem[]>();
                        if (Provider.CurrentDragDefine.DragType == QueryDragType.GridRow)
                        {
                            // setpList holds one cell array per row or column, in the current
                            // order.
                            for (int i = 0; i < count; i++)
                            {
                                setpList.Add(wrapper.GetRowSelectItems(i));
                            }
                        }
                        else
                        {
                            for (int i = 0; i < count; i++)
                            {
                                setpList.Add(wrapper.GetColSelectItems(i));
                            }
                        }
                        // The list is split into groups before the page, on the page and after it.
                        // For 25 rows on page 1 the sizes are 20, 5 and 0.
                        var tmp1 = setpList.GetRange(0, from);
                        var tmp2 = setpList.GetRange(from, num);
                        var tmp3 = setpList.GetRange(from + num, count - (from + num));
                        var protoList = new List<QuerySelectItem[]>();
                        var rowTitles = wrapper.GetAllRowTitleSelectItems();
                        var colTitles = wrapper.GetAllColTitleSelectItems();
                        // For each posted row, the page group whose header cell (ColNum 0 for
                        // rows, RowNum 0 for columns) has that id is looked up. The posted order
                        // becomes the new page order, and page groups that match no posted id are
                        // not carried over. The edited title is stored at the group's old title
                        // index.
                        for (int i = 0; i < Provider.GetPageSelectItems.Length; i++)
                        {
                            var item1 = Provider.GetPageSelectItems[i];
                            var sel = getSelectItem(tmp2, int.Parse(item1[0]), Provider.CurrentDragDefine.DragType);
                            if (sel != null)
                            {
                                protoList.Add(sel);
                                //取每行最左边列标题，每列最上边列标题
                                if (Provider.CurrentDragDefine.DragType == QueryDragType.GridRow)
                                {
                                    rowTitles[sel[0].RowNum].Title = item1[1];
                                }
                                else
                                {
                                    colTitles[sel[0].ColNum].Title = item1[1];
                                }
                            }
                        }
                        setpList = new List<QuerySelectItem[]>();
                        //重新设置对象位置（１，设置了行列标题值）
                        if (type == "up")
                        {
                            // "up" expects at least one group before the page; swapping moves the
                            // item into the previous page, and PageIndex follows it there.
                            var p = protoList[0];
                            protoList[0] = tmp1[tmp1.Count - 1];
                            tmp1[tmp1.Count - 1] = p;

                            PageIndex -= 1;
                        }
                        else if (type == "down")
                        {
                            // "down" expects at least one group after the page; the swap moves the
                            // item into the next page, and PageIndex follows it.
                            var p = protoList[protoList.Count - 1];
                            protoList[protoList.Count - 1] = tmp3[0];
                            tmp3[0] = p;

                            PageIndex += 1;
                        }
                        // Joining the three parts restores the full order, which the renumbering
                        // below turns into cell positions.
                        setpList.AddRange(tmp1);
                        setpList.AddRange(protoList);
                        setpList.AddRange(tmp3);

                        //２，设置当前设置对象行列值
                        for (int i = 0; i < setpList.Count; i++)
                        {
                            // Cells on the moved axis get their new position, while the other axis
                            // keeps its numbers. When titles are rebuilt, the moved axis's title
                            // is found by the cell's ID because positions changed, and the fixed
                            // axis's title is taken by index.
                            var s = setpList[i];
                            foreach (var cell in s)
                            {
                                if (Provider.CurrentDragDefine.DragType == QueryDragType.GridRow)
                                {
                                    cell.RowNum = i;
                                }
                                else
                                {
                                    cell.ColNum = i;
                                }
                                //设置列标题组成
                                if (cell.RowNum == 0 && cell.ColNum == 0)
                                {
                                    if (Provider.CurrentDragDefine.DragType == QueryDragType.GridRow)
                                    {
                                        var rowTitle = getSelectItem(rowTitles, cell.ID);
                                        var colTitle = colTitles[cell.ColNum];
                                        cell.Title = string.Format("{0};{1}", rowTitle.Title, colTitle.Title);
                                    }
                                    else
                                    {
                                        var rowTitle = rowTitles[cell.RowNum];
                                        var colTitle = getSelectItem(colTitles, cell.ID);
                                        cell.Title = string.Format("{0};{1}", rowTitle.Title, colTitle.Title);
                                    }
                                }
                                else if (cell.RowNum == 0)
                                {
                                    if (Provider.CurrentDragDefine.DragType == QueryDragType.GridRow)
                                    {
                                        var colTitle = colTitles[cell.ColNum];
                                        cell.Title = colTitle.Title;
                                    }
                                    else
                                    {
                                        var colTitle = getSelectItem(colTitles, cell.ID);
                                        cell.Title = colTitle.Title;
                                    }
                                }
                                else if (cell.ColNum == 0)
                                {
                                    if (Provider.CurrentDragDefine.DragType == QueryDragType.GridRow)
                                    {
                                        var rowTitle = getSelectItem(rowTitles, cell.ID);
                                        cell.Title = rowTitle.Title;
                                    }
                                    else
                                    {
                                        var rowTitle = rowTitles[cell.RowNum];
                                        cell.Title = rowTitle.Title;
                                    }
                                }
                                else
                                {
                                    cell.Title = string.Empty;
                                }
                            }
                        }
                        // The moved axis's dimension count is updated on its grid drag and on the
                        // current drag. The flattened cells are then stored as the row drag's
                        // SelectItems, and the block is saved.
                        if (Provider.CurrentDragDefine.DragType == QueryDragType.GridRow)
                        {
                            rowDefine.DimItemCount = setpList.Count;
                        }
                        else
                        {
                            colDefine.DimItemCount = setpList.Count;
                        }
                        Provider.CurrentDragDefine.DimItemCount = setpList.Count;
                        var list1 = new List<QuerySelectItem>();
                        foreach (var ss in setpList)
                        {
                            list1.AddRange(ss);
                        }
                        rowDefine.SelectItems = list1.ToArray();
                        Workspace.UpdateQueryBlock(item);
                    }
                }
                else
                {
                    // For a flat list the page is sliced the same way. Posted titles and hidden
                    // flags (stored as 0 or 1) are written onto the matching items, swaps work as
                    // in the grid branch, and the result is saved with UpdateSelectItems. The page
                    // is then reloaded with GetSelectItems(0), which also recomputes the paging
                    // values.
                    QuerySelectItem[] defines = QueryWorkspace.QuerySelectItems(Provider.CurrentDragDefine.BlockId, Provider.CurrentDragDefine.Id);
                    if (defines != null)
                    {
                        var from = this.PageIndex * PerPageCount;
                        var num = Math.Min(PerPageCount, defines.Length - from);
                        var list = new List<QuerySelectItem>(defines);
                        var tmp1 = list.GetRange(0, from);
                        var tmp2 = list.GetRange(from, num);
                        var tmp3 = list.GetRange(from + num, defines.Length - (from + num));
                        var proto = new List<QuerySelectItem>();
                        for (int i = 0; i < Provider.GetPageSelectItems.Length; i++)
                        {
                            var item = Provider.GetPageSelectItems[i];
                            var tmp = getSelectItem(tmp2, int.Parse(item[0]));
                            if (tmp != null)
                            {
                                tmp.Title = item[1];
                                tmp.HideType = item[2] == "0" ? 0 : 1;
                                proto.Add(tmp);
                            }
                        }
                        list = new List<QuerySelectItem>();
                        if (type == "up")
                        {
                            var p = proto[0];
                            proto[0] = tmp1[tmp1.Count - 1];
                            tmp1[tmp1.Count - 1] = p;

                            PageIndex -= 1;
                        }
                        else if (type == "down")
                        {
                            var p = proto[proto.Count - 1];
                            proto[proto.Count - 1] = tmp3[0];
                            tmp3[0] = p;

                            PageIndex += 1;
                        }
                        list.AddRange(tmp1);
                        list.AddRange(proto);
                        list.AddRange(tmp3);
                        Workspace.UpdateSelectItems(Provider.CurrentDragDefine.BlockId, Provider.CurrentDragDefine.Id, list.ToArray());
                        GetSelectItems(0);
                    }
                }
            }
        }

        private QuerySelectItem getSelectItem(IEnumerable<QuerySelectItem> fromList, int id)
        {
            // Linear search by ID; returns null when no item matches.
            foreach (var item in fromList)
            {
                if (item.ID == id)
                {
                    return item;
                }
            }
            return null;
        }

        private QuerySelectItem[] getSelectItem(IEnumerable<QuerySelectItem[]> fromList, int id, QueryDragType dragType)
        {
            // Returns the row or column group whose header cell has the id. For drag types other
            // than grid row and grid column nothing ever matches, so the result is null.
            foreach (var item in fromList)
            {
                foreach (var s in item)
                {
                    if (dragType == QueryDragType.GridRow)
                    {
                        if (s.ColNum == 0 && s.ID == id)
                        {
                            return item;
                        }
                    }
                    else if (dragType == QueryDragType.GridCol)
                    {
                        if (s.RowNum == 0 && s.ID == id)
                        {
                            return item;
                        }
                    }
                }
            }
            return null;
        }

        public void DeleteAll()
        {
            // Clears every select item of the current drag through the workspace; a drag must be
            // current.
            Workspace.DeleteAllSelectItems(Provider.CurrentDragDefine.BlockId, Provider.CurrentDragDefine.Id);
        }

        /// <summary>
        /// Resolves the drag from the block or the condition drags, falling back to
        /// CurrentDragDefine itself when none matches. It then opens the dialog for the drag's type
        /// with "global_select", so the reply reaches the handlers registered in OnInit. Drag types
        /// not listed open nothing.
        /// </summary>
        public void SetSelectItems()
        {
            if (Provider.CurrentDragDefine != null)
            {
                QueryBlockItem item = Workspace.FindQueryBlock(Provider.CurrentDragDefine.BlockId);
                QueryDragDefine define = Provider.CurrentDragDefine;
                QueryDragDefine[] defines = item == null ? this.GetConditionDrags() : item.QueryDrags;
                foreach (QueryDragDefine item2 in defines)
                {
                    if (item2.Id == Provider.CurrentDragDefine.Id)
                    {
                        define = item2;
                        break;
                    }
                }
                if (Provider.CurrentDragDefine.DragType == QueryDragType.FilterField)
                {
                    SelectField(item, define, "global_select");
                }
                else if (Provider.CurrentDragDefine.DragType == QueryDragType.Dim1
                    || Provider.CurrentDragDefine.DragType == QueryDragType.Dim2)
                {
                    SelectEnttiy(item, define, "global_select");
                }
                else if (Provider.CurrentDragDefine.DragType == QueryDragType.BizCaliber)
                {
                    SelectCaliber(item, define, "global_select");
                }
                else if (Provider.CurrentDragDefine.DragType == QueryDragType.DetailFloat)
                {
                    SelectFloatDetail(item, define, "global_select");
                }
                else if (Provider.CurrentDragDefine.DragType == QueryDragType.DimItem)
                {
                    SelectStatistic(item, define, "global_select");
                }
                else if (Provider.CurrentDragDefine.DragType == QueryDragType.CustomFormula)
                {
                    SelectCustom(item, define, "global_select");
                }
                else if (Provider.CurrentDragDefine.DragType == QueryDragType.GridRow || Provider.CurrentDragDefine.DragType == QueryDragType.GridCol)
                {
                    SelectGridField(item, define, "global_select");
                }
            }
        }

        public void UpdateCustomFields()
        {
            // The block must exist here, since item.QueryDrags is read directly. The custom-field
            // manager is opened with its own operation name, "global_updatecustomfields".
            if (Provider.CurrentDragDefine != null)
            {
                QueryBlockItem item = Workspace.FindQueryBlock(Provider.CurrentDragDefine.BlockId);
                QueryDragDefine define = null;
                foreach (QueryDragDefine item2 in item.QueryDrags)
                {
                    if (item2.Id == Provider.CurrentDragDefine.Id)
                    {
                        define = item2;
                        break;
                    }
                }
                if (define != null)
                {
                    CustomFieldsManage(item, define, "global_updatecustomfields");
                }
            }
        }

        public void ReloadCaliberList()
        {
            // Rebuilds the caliber list for the current Provider.CaliberGroupId.
            Provider.AllCalibers = GetAllCalibers();
        }

        /// <summary>
        /// Repeats the first-load caliber reset and also sets the group tree's data set to its
        /// reload script, so the tree data is fetched again.
        /// </summary>
        public void ReloadCaliberGroupTree()
        {
            (Domain["FieldQuery_CaliberGroupTree"] as TreeModel).Provider.SelectedKeys = new Dictionary<string, string[]>() { { "0", new string[0] } };
            (Domain["FieldQuery_CaliberGroupTreeDS"] as TreeDataSet).Provider.EvalScript = (string)new WebDataSet.Reload();
            {
                Provider.CaliberGroupId = 0;
                ReloadCaliberList();
            }
        }

        /// <summary>
        /// A negative group id lists every caliber; any other value lists that group only. Each
        /// caliber becomes a BizCaliber drag template with the caliber's ID as ViewId, no ref
        /// fields and null SelectItems, and the list is returned as a JSON array string.
        /// </summary>
        public override string GetAllCalibers()
        {
            var ret = new JsonArray();
            var listAllCalibers = QueryCacheFactory.GetAuthQueryController(Context);
            IList<CaliberDefine> list = Provider.CaliberGroupId < 0 ? listAllCalibers.QueryAllCalibers()
                : listAllCalibers.QueryCalibersByGroupId(Provider.CaliberGroupId);
            foreach (var item in list)
            {
                var dragDefine = new QueryDragDefine();
                dragDefine.DragType = QueryDragType.BizCaliber;
                dragDefine.ViewId = item.ID;
                dragDefine.Title = item.Title;
                dragDefine.RefFields = "";
                dragDefine.RefFieldId = 0;
                // Default select code and title are filled from the first task id only when task
                // ids exist; otherwise the template keeps none.
                if (Provider.TaskIds != null && Provider.TaskIds.Length > 0)
                {
                    QueryBlockItemService.InitSelectCodeAndSelectTitle(dragDefine, Context, Convert.ToString(Provider.TaskIds[0]));
                }
                dragDefine.SelectItems = null;
                ret.Add(dragDefine);
            }

            return (string)ret;
        }


    }
}
