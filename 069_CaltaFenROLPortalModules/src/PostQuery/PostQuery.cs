/*
 * Builds a drill-through detail query block for a portal page from drag definitions that the
 * provider supplies, and puts it in the workspace on the first request. GetBlockItem takes one of
 * two paths. When Provider.ModalId is set, it reuses the first saved block for that modal and
 * fills that block's row, column and condition drags by position from Provider.Drags. When ModalId
 * is 0, it assembles a new grid block whose drags are numbered from 1000, and it appends an enum
 * drag. Field items take their type and decimal places from field definitions, while dimension
 * items are resolved to rows of the task's entity view, with each code expanded to its child rows.
 */
using System;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.DataAccess;
using System.Collections.Generic;
using System.Web;
using CaltaFen.ROL.UI.QueryPanel.Global;
using CaltaFen.ROL.UI.QueryPanel.Plugin;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.UI.EntityTree;
using System.Linq;
using CaltaFen.ROL.UI.DataInput.Static;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.QueryPanel.InputArray;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.UI.QueryPanel.Utils;
using CaltaFen.ROL.Query.DataAccess.Cache;

namespace CaltaFen.ROL.Portal.Modules.PostQuery
{
    /// <summary>
    /// Holds the page inputs that PostQueryGlobal reads through Provider: the task id, the drags
    /// grouped by layout key, and the link id for the enum caption.
    /// </summary>
    public class PostQueryGlobalProvider : QueryGlobalBaseProvider, IPostQueryGlobalProvider
    {
        public PostQueryGlobalProvider()
        {

        }
        #region IPostQueryGlobalProvider 成员
        /// <summary>
        /// Read as Provider.TaskId by OnLoad, by the view lookups and as DefaultTaskId on every
        /// entity query.
        /// </summary>
        public int TaskId
        {
            get;
            set;
        }
        /// <summary>
        /// Keys are layout names. The saved-modal path reads only "row", "column" and "condition",
        /// through TryGetValue. The new-block path walks every key and maps it with GetLayOut, so
        /// any other key gets the enum's default layout.
        /// </summary>
        public IDictionary<string, PostQueryDragDefine[]> Drags { get; set; }
        /// <summary>
        /// If this parses as an int, it is taken as a data link id whose field becomes the enum
        /// caption formula. Otherwise the text itself is appended to the formula after the padding
        /// literal.
        /// </summary>
        public string EnumTitleLinkId
        {
            get;
            set;
        }
        #endregion
    }

    /// <summary>
    /// Passes typeof(IPostQueryStudio) to the base constructor.
    /// </summary>
    public class PostQueryGlobal : QueryGlobalBase<IPostQueryGlobalProvider>, IPostQueryGlobal,IPostQueryStudio
    {
        public PostQueryGlobal()
            : base(typeof(IPostQueryStudio))
        {

        }
        #region 重写的方法
        /// <summary>
        /// Builds the workspace only on the first request, so a postback keeps whatever the
        /// workspace already holds.
        /// </summary>
        public override void OnLoad(HttpContext context)
        {
            if (!this.IsPostBack)
            {
                // Narrows TaskIds to the single configured task before the workspace is rebuilt.
                Provider.TaskIds = new int[] { Provider.TaskId };
                // Clearing first leaves the drill-through block, if any, as the only block in the
                // workspace.
                Workspace.ClearAll();
                QueryBlockItem block = GetBlockItem(null);
                // no drags (the caller's parameter refused) or no saved block: no block to show
                if (block != null)
                {
                    Workspace.AddQueryBlock(block, false,true);
                }
            }
        }
        public override void OnInit(HttpContext context)
        {
            base.OnInit(context);
        }
         #endregion
        #region IQueryStudio 成员

        public void Refresh()
        {

        }

        /// <summary>
        /// Delegates to the workspace's query block cache.
        /// </summary>
        public void ClearCache()
        {
            this.Workspace.ClearQueryBlockCache();
        }
        #endregion

        #region IPostQueryGlobal 成员

        /// <summary>
        /// The methods in this class read Provider.TaskId, not this property.
        /// </summary>
        public int TaskId
        {
            get;
            set;
        }
        //单位，区划，系统项目 通过选择器选择后，在查询中间的处理
        private QuerySelectItem[] GetFieldItems(QuerySelectItem[] items)
        {
            // The output has the same length and order as items, which must not be null. An item
            // whose Code parses as a field id with a known definition gets FieldType, Selected =
            // true and DotNum. Any other item passes through as it is. For example, Code "123"
            // with FractionDigits 2 gives DotNum 2, and Code "abc" is left untouched.
            QuerySelectItem[] returnItems = new QuerySelectItem[items.Length];
            int index =0;
            foreach (QuerySelectItem item in items)
            {
                int itemCodeValue=0;
                QuerySelectItem i = item;
                if (int.TryParse(i.Code, out itemCodeValue))
                {
                    FieldDefine f = DataGetter.QueryFieldDefine(itemCodeValue);
                    if (f != null)
                    {
                        i.FieldType = f.Type;
                        i.Selected = true;
                        // FractionDigits is cast to int for the decimal place count shown.
                        i.DotNum = (int)f.FractionDigits;
                    }
                }
                returnItems[index] = i;
                index++;
            }
            return returnItems;
        }

        //选择器 或 其他指标的选取
        private QuerySelectItem[] GetEntitySelectedItems(int viewId, QuerySelectItem[] items, QueryDragDefine drag)
        {
            // Opens the entity table of the view whose ID is viewId within the task's enum views,
            // then turns each incoming code into table rows. CreateSelectItems builds the items
            // against drag, which is the saved drag, not the incoming one.
            QEntityView view = GetQEntityView(Provider.TaskId, viewId);
            IEntityQuery query = EntityUtil.NewEntityQuery(Context, view, TableDefine.DateVersionForAll);
            // The entity query receives the task id as its default task.
            query.DefaultTaskId = Provider.TaskId; //实体查询中TaskID作为参数传递；
            //传入实体查询的EntityKeyData 可能有值班/ 值班@老年 ，因此需要遍历选中之前的结构；
            List<IDataRow> searchRows = new List<IDataRow>();
            // The table is disposed once every code has been looked up. Rows are appended in input
            // order, without de-duplication.
            using (IEntityTable table = query.ExecuteReader(Context))
            {
                foreach (QuerySelectItem i in items)
                {
                    // Surrounding single quotes are stripped, so "'0101'" is searched as 0101.
                    string searchKey = i.Code.Trim('\'');
                    // A code that has descendants is replaced by all of them. A code without
                    // descendants falls back to its own row, and a code that matches neither adds
                    // nothing.
                    IList<IDataRow> rows = table.GetAllChildRows(searchKey);
                    if (rows != null && rows.Count > 0)
                    {
                        searchRows.AddRange(rows);
                    }
                    else
                    {
                        IDataRow searchRow = table.FindByEntityKey(searchKey);
                        if (searchRow != null)
                        {
                            searchRows.Add(searchRow);
                        }
                    }
                }
            }
            return QueryBlockItemService.CreateSelectItems(drag, searchRows);
        }
        /***
         *  此页面路由 明细穿透的设置
         * **/
        public QueryBlockItem GetBlockItem(QueryDragDefine[] defaultPeriodDrag)
        {
            QueryBlockItem queryBlockItem = null;
            IQueryBlock block = null;
            // With no drags there is nothing to drill into, so null is returned before any lookup.
            if(Provider.Drags==null || Provider.Drags.Count==0)
            {
                return queryBlockItem;
            }
            try
            {
                // A nonzero ModalId means a saved layout exists, so only its select items are
                // replaced and its structure is kept.
                if (Provider.ModalId != 0)
                {
                    //作用是加已经保存的样式
                    IRunTimeQueryController queryCont = QueryCacheFactory.GetAuthQueryController(Context);
                    List<IQueryBlock> blocks = queryCont.FindQueryBlockByModal(Provider.ModalId);
                    // No saved block for this modal returns null, and OnLoad adds no block.
                    if (blocks.Count == 0)
                    {
                        return null;
                    }
                    // Only the first saved block of the modal is used.
                    block = blocks[0];
                    //判断是否有数据

                    if (Provider.Drags.Any())
                    {
                        // r, c and p are separate cursors, so the nth row-layout drag in the saved
                        // block takes the nth entry under "row", and likewise for columns and
                        // conditions. For example, saved drags [row, column, row] with a one-entry
                        // "row" array: the first row drag takes rows[0], and the second is left
                        // unchanged because r = 1 is not less than 1.
                        int r = 0;
                        int c = 0;
                        int p = 0;
                        PostQueryDragDefine[] rows = null;
                        PostQueryDragDefine[] columns = null;
                        PostQueryDragDefine[] condition = null;

                        // A missing key leaves its array null, and every saved drag of that layout
                        // keeps its saved select items.
                        Provider.Drags.TryGetValue("row", out rows);
                        Provider.Drags.TryGetValue("column", out columns);
                        Provider.Drags.TryGetValue("condition", out condition);

                        foreach (QueryDragDefine define in block.QueryDrags)
                        {
                            if (define.LayoutType == QueryLayoutType.行布局)
                            {
                                if (rows != null && r < rows.Count())
                                {
                                    QueryDragDefine drag = rows[r].DragDefine;
                                    if (drag != null)
                                    {
                                        // Type is compared with "wd" ignoring case. Every other
                                        // type, such as "dw", "sq" or "zb", gets the field
                                        // treatment.
                                        if (rows[r].Type.ToLower() != PostQueryKey.WD.ToLower())
                                        {
                                            define.SelectItems = GetFieldItems(drag.SelectItems);
                                        }
                                        else
                                        {
                                            define.SelectItems = GetEntitySelectedItems(define.ViewId, drag.SelectItems, define);
                                        }
                                    }
                                    // The cursor advances even when DragDefine is null, so a null
                                    // entry uses up its slot rather than shifting later entries
                                    // onto this drag.
                                    r++;
                                }
                            }
                            else if (define.LayoutType == QueryLayoutType.列布局)
                            {
                                // Same positional matching as rows, using cursor c over the
                                // "column" entries.
                                if (columns != null && c < columns.Count())
                                {
                                    QueryDragDefine drag = columns[c].DragDefine;
                                    if (drag != null)
                                    {
                                        if (columns[c].Type.ToLower() != PostQueryKey.WD.ToLower())
                                        {
                                            define.SelectItems = GetFieldItems(drag.SelectItems);
                                        }
                                        else
                                        {
                                            define.SelectItems = GetEntitySelectedItems(define.ViewId, drag.SelectItems, define);
                                        }
                                    }
                                    c++;
                                }
                            }
                            else if (define.LayoutType == QueryLayoutType.条件选择)
                            {
                                // Same positional matching, using cursor p over the "condition"
                                // entries.
                                if (condition != null && p < condition.Count())
                                {
                                    QueryDragDefine drag = condition[p].DragDefine;
                                    if (drag != null)
                                    {
                                        if (condition[p].Type.ToLower() != PostQueryKey.WD.ToLower())
                                        {
                                            define.SelectItems = GetFieldItems(drag.SelectItems);
                                        }
                                        else
                                        {
                                            define.SelectItems = GetEntitySelectedItems(define.ViewId, drag.SelectItems, define);
                                        }
                                    }
                                    p++;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Drag ids count up from 1000 in the order the dictionary yields its keys, and
                    // the enum drag takes the next id. For example, two row drags and one
                    // condition give 1000, 1001 and 1002, and the enum drag gets 1003.
                    int dragId = 1000;
                    block = new QueryBlock();
                    block.IsShowPage = true;
                    block.Guid = Guid.NewGuid().ToString();
                    block.BlockName = "明细查看";
                    block.BlockId = 1000;
                    IDictionary<string, PostQueryDragDefine[]> dict = Provider.Drags;
                    if (dict != null)
                    {
                        foreach (var key in dict.Keys)
                        {
                            PostQueryDragDefine[] defines = dict[key];
                            if (defines != null)
                            {
                                foreach (var item in defines)
                                {
                                    QueryDragDefine qd = item.DragDefine;
                                    // Each incoming drag is stamped with the next id, the block id
                                    // and the layout of its key.
                                    qd.Id = dragId++;
                                    qd.BlockId = block.BlockId;
                                    qd.LayoutType = GetLayOut(key);

                                    //穿透单位，区划 
                                    if (item.Type == PostQueryKey.DW || item.Type == PostQueryKey.SQ)
                                    {
                                        qd.DragType = QueryDragType.单位;
                                        block.QueryDrags.Add(qd);
                                    }
                                    //穿透维度
                                    else if (item.Type == PostQueryKey.WD)
                                    {
                                        qd.DragType = QueryDragType.维度;
                                        // On entry, RefFieldId holds a data link id. It is
                                        // replaced by the link's LinkExpression parsed as an int,
                                        // or by 0. For example, a LinkExpression of "57" gives
                                        // RefFieldId 57.
                                        DataLinkDefine element = ViewGetter.QueryDataLinkDefine(qd.RefFieldId);
                                        int refFieldId = 0;
                                        if (int.TryParse(element.LinkExpression, out refFieldId))
                                            qd.RefFieldId = refFieldId;
                                        else
                                            qd.RefFieldId = 0;

                                        // GetDimesionDrag sets row layout, so a dimension listed
                                        // under "column" or "condition" still ends up as a row
                                        // drag.
                                        qd = GetDimesionDrag(qd, element.SelectorViewID);
                                        block.QueryDrags.Add(qd);

                                    }
                                    //这里是默认，指标
                                    else
                                    {
                                        // The fallback for "zb" and any other unmatched type.
                                        qd.DragType = QueryDragType.指标;

                                        qd.SelectItems = GetFieldItems(qd.SelectItems);
                                        qd.Title = "指标";
                                        block.QueryDrags.Add(qd);
                                    }


                                }
                            }
                        }


                        //设置枚举
                        QueryDragDefine enumDrag = new QueryDragDefine();
                        enumDrag.BlockId = block.BlockId;
                        enumDrag.LayoutType = QueryLayoutType.行布局;
                        enumDrag.DragType = QueryDragType.枚举;
                        enumDrag.ViewId = 0;
                        enumDrag.Title = "";
                        enumDrag.RefFields = "";
                        enumDrag.RefFieldId = 0;
                        enumDrag.ForwardSum = true;
                        enumDrag.ShowSum = true;
                        enumDrag.Id = dragId++;
                        int linkId = 0;
                        // A numeric EnumTitleLinkId is resolved through its data link to a field.
                        // The formula is the padding literal followed by Table[Field], built from
                        // the owning table's code and the field code. If the link yields no field,
                        // the formula is empty.
                        if (int.TryParse(Provider.EnumTitleLinkId, out linkId))
                        {
                            FieldDefine item = GetFieldByLinkId(linkId);
                            if (item != null)
                            {
                                TableDefine t = DataGetter.QueryTableDefine(item.OwnerTableID);
                                string enumFormula = string.Format("\"             \"+{0}[{1}]", t.Code, item.Code);
                                enumDrag.SelectList = new string[] { enumFormula };
                            }
                            else
                                enumDrag.SelectList = new string[] { "" };
                        }
                        else
                        {
                            // An empty or null id gives an empty formula. Any other non-numeric
                            // text is appended as it is after the padding literal.
                            string enumCaptionFormula = string.IsNullOrEmpty(Provider.EnumTitleLinkId) ? "" : "\"             \"+" + Provider.EnumTitleLinkId;
                            enumDrag.SelectList = new string[] { enumCaptionFormula };
                        }

                        block.QueryDrags.Add(enumDrag);

                        // Zero rows are hidden, the block renders as a grid, and conditions use
                        // node selection.
                        block.ShowZero = false;
                        block.BlockType = "grid";
                        block.ConditionShow = QueryConditionShowType.结点选择;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is written to the user operation log outside any transaction and
                // is not rethrown. The method then passes whatever block it holds to BlockToItem.
                LogInfo info = LogUtils.NewLogInfo(LogKind.用户操作日志, "明细穿透", "明细查询错误" + ex.Message.ToString(), 1, "门户");
                AppUtils.LogOutsideTransaction(info);
            }
            return QueryBlockItemService.BlockToItem(block);
        }
        /// <summary>
        /// Matches "row", "column" and "condition" exactly and with case. Any other key yields
        /// default(QueryLayoutType), the enum's zero value.
        /// </summary>
        private QueryLayoutType GetLayOut(string type)
        {
            switch (type)
            {
                case PostQueryKey.Row:
                    {
                        return QueryLayoutType.行布局;
                    }
                case PostQueryKey.Column:
                    {
                        return QueryLayoutType.列布局;
                    }
                case PostQueryKey.Condition:
                    {
                        return QueryLayoutType.条件选择;
                    }
                default:
                    {
                        return default(QueryLayoutType);
                    }
            }
        }

        /// <summary>
        /// Resolves a data link id to a field: the link's LinkExpression is parsed as a field id.
        /// Returns null when the link is missing, when the expression is not numeric, or when it is
        /// 0.
        /// </summary>
        private FieldDefine GetFieldByLinkId(int id)
        {
            DataLinkDefine element = ViewGetter.QueryDataLinkDefine(id);
            int fieldId = 0;
            if (element != null)
            {
                if (int.TryParse(element.LinkExpression, out fieldId))
                {
                    if (fieldId != 0)
                    {
                        return DataGetter.QueryFieldDefine(fieldId);
                    }

                }
            }
            return null;
        }

        /// <summary>
        /// Loads the task groups for the task id and their enum entity views, then returns the view
        /// whose ID equals viewid. When several match, the last one wins because every match
        /// overwrites qv, and null is returned when none matches.
        /// </summary>
        private QEntityView GetQEntityView(int task, int viewid)
        {
            IQueryParaController queryController = QueryDefinitionsManagerFactory.NewInstance().GetRuntimeParaController();
            var queryGroups = queryController.GetQTaskGroupByRange(task.ToString(), true, Context);
            IList<QEntityView> list = null;
            QEntityView qv = null;
            list = queryController.GetRegionEnumByQTaskGroup(queryGroups, Context);
            Dictionary<int, QEntityView> enumViewDic = new Dictionary<int, QEntityView>();
            for (int i = 0; i < list.Count; i++)
            {
                QEntityView ev = list[i];
                //得到的视图会出现重复的视图
                enumViewDic[ev.ID] = ev;
                if (ev.ID == viewid)
                {
                    qv = ev;
                }
            }
            return qv;
        }

        //端点要整理成选择中可以识别的态势，需要翻译整理一遍
        private QueryDragDefine GetDimesionDrag(QueryDragDefine drag, int viewid)
        {
            // Turns a drag into a dimension drag on the row layout. It copies the view's id, title
            // and ref fields, lets InitSelectCodeAndSelectTitle fill the select items, adds enum
            // levels if any items exist, then replaces the items with the matching entity rows.
            QueryDragDefine define = drag;
            QueryDefinitionsManager manager = new QueryDefinitionsManager();
            define.LayoutType = QueryLayoutType.行布局;
            // If no view matches viewid, view is null and the next lines throw. GetBlockItem's
            // catch then logs the error.
            QEntityView view = GetQEntityView(Provider.TaskId, viewid);
            define.DragType = QueryDragType.维度;
            define.ViewId = view.ID;
            define.Title = view.Title;
            define.RefFields = view.RefFields;

            // The task id is formatted with the invariant culture.
            QueryBlockItemService.InitSelectCodeAndSelectTitle(define, Context, Provider.TaskId.ToString(System.Globalization.CultureInfo.InvariantCulture));

            //设置枚举
            if (define.SelectItems.Length > 0)
            {
                IList<int> fieldIds = manager.GetRuntimeParaController().GetEnumLevelsByEnityViewId(viewid);
                IList<int> levelffieldIds = manager.GetRuntimeParaController().GetEnumLevelFieldidsByEnityViewId(viewid);
                // The level count comes from the first list, while each FieldId is read from the
                // second list at the same index. For three levels, Level runs 0 to 2 and the
                // titles end in 1, 2 and 3.
                int cout = fieldIds.Count;
                define.EnumLevels = new QueryLevelDefine[cout];
                for (int i = 0; i < cout; i++)
                {
                    if (define.EnumLevels[i] == null)
                    {
                        define.EnumLevels[i] = new QueryLevelDefine();
                    }
                    define.EnumLevels[i].DragId = define.Id;
                    int fieldId = levelffieldIds[i];
                    define.EnumLevels[i].FieldId = fieldId;
                    define.EnumLevels[i].Level = i;
                    define.EnumLevels[i].Visible = true;
                    define.EnumLevels[i].Title = "级次" + (i + 1);
                }
                // Levels are split, with forward sums and totals shown.
                define.EnumSplit = true;
                define.ForwardSum = true;
                define.ShowSum = true;
            }

            IEntityQuery query = EntityUtil.NewEntityQuery(Context, view, TableDefine.DateVersionForAll);
            query.DefaultTaskId = Provider.TaskId; //实体查询中TaskID作为参数传递；
            //传入实体查询的EntityKeyData 可能有值班/ 值班@老年 ，因此需要遍历选中之前的结构；
            Dictionary<string, IDataRow> searchRowDic = new Dictionary<string, IDataRow>();
            using (IEntityTable table = query.ExecuteReader(Context))
            {
                foreach (QuerySelectItem i in define.SelectItems)
                {
                    string searchKey = i.Code.Trim('\'');
                    IList<IDataRow> rows = table.GetAllChildRows(searchKey);
                    if (rows != null && rows.Count > 0)
                    {
                        foreach (var row in rows)
                        {
                            string key = row.EntityKeyData;
                            if (!searchRowDic.ContainsKey(key))
                            {
                                searchRowDic.Add(key, row);
                            }
                        }
                    }
                    else
                    {
                        IDataRow searchRow = table.FindByEntityKey(searchKey);
                        if (searchRow != null)
                        {
                            string key = searchRow.EntityKeyData;
                            if (!searchRowDic.ContainsKey(key))
                            {
                                searchRowDic.Add(key, searchRow);
                            }
                        }
                    }
                }
            }
            // The collected rows become the drag's select items in place of the ones
            // InitSelectCodeAndSelectTitle produced.
            define.SelectItems = QueryBlockItemService.CreateSelectItems(define, searchRowDic.Values.ToList());

            // The first resolved item's code becomes SelectCode. With no rows, HasSelectItem and
            // SelectCode are left as they were.
            if (define.SelectItems.Count() > 0)
            {
                define.HasSelectItem = true;
                define.SelectCode = define.SelectItems[0].Code;
            }
            return define;
        }

        /// <summary>
        /// Does the same work as the two-argument overload. In addition, it builds
        /// enumCaptionFormula from the view's CaptionFieldsStr, which is split on ';'.
        /// </summary>
        private QueryDragDefine GetDimesionDrag(QueryDragDefine drag, int viewid, out string enumCaptionFormula)
        {
            char sp = ';';
            enumCaptionFormula = "";
            QueryDragDefine define = drag;
            QueryDefinitionsManager manager = new QueryDefinitionsManager();
            define.LayoutType = QueryLayoutType.行布局;
            QEntityView view = GetQEntityView(Provider.TaskId, viewid);
            // For example, "12;;34" skips the empty entry and gives A[x]+B[y], where A and B are
            // the owning tables' codes and x and y are the field codes of fields 12 and 34.
            if (!string.IsNullOrEmpty(view.CaptionFieldsStr))
            {
                string[] captionFieldIds = view.CaptionFieldsStr.Split(sp);
                foreach (string item in captionFieldIds)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        int fieldId = 0;
                        if (int.TryParse(item, out fieldId))
                        {
                            FieldDefine fieldDefine = DataGetter.QueryFieldDefine(fieldId);
                            // Entries that are not numeric, that have no field definition, or
                            // whose OwnerTableID is 0 are skipped.
                            if (fieldDefine != null && fieldDefine.OwnerTableID != 0)
                            {
                                int tableid = fieldDefine.OwnerTableID;
                                TableDefine table = DataGetter.QueryTableDefine(tableid);
                                string itemFormula = string.Format("{0}[{1}]", table.Code, fieldDefine.Code);//类似这样的：单位[名称]  
                                // '+' is inserted only between items, so a single field gives a
                                // formula with no plus sign.
                                enumCaptionFormula = string.Format("{0}{1}{2}", enumCaptionFormula, string.IsNullOrEmpty(enumCaptionFormula) ? "" : "+", itemFormula);//用加号连接
                            }
                        }
                    }
                }
            }
            define.DragType = QueryDragType.维度;
            define.ViewId = view.ID;
            define.Title = view.Title;
            define.RefFields = view.RefFields;

            QueryBlockItemService.InitSelectCodeAndSelectTitle(define, Context, Provider.TaskId.ToString(System.Globalization.CultureInfo.InvariantCulture));

            //设置枚举
            if (define.SelectItems.Length > 0)
            {
                IList<int> fieldIds = manager.GetRuntimeParaController().GetEnumLevelsByEnityViewId(viewid);
                IList<int> levelfieldIds = manager.GetRuntimeParaController().GetEnumLevelFieldidsByEnityViewId(viewid);
                int cout = fieldIds.Count;
                define.EnumLevels = new QueryLevelDefine[cout];
                for (int i = 0; i < cout; i++)
                {
                    if (define.EnumLevels[i] == null)
                    {
                        define.EnumLevels[i] = new QueryLevelDefine();
                    }
                    define.EnumLevels[i].DragId = define.Id;
                    int fieldId = levelfieldIds[i];
                    define.EnumLevels[i].FieldId = fieldId;
                    define.EnumLevels[i].Level = i;
                    define.EnumLevels[i].Visible = true;
                    define.EnumLevels[i].Title = "级次" + (i + 1);
                }
                define.EnumSplit = true;
                define.ForwardSum = true;
                define.ShowSum = true;
            }

            IEntityQuery query = EntityUtil.NewEntityQuery(Context, view, TableDefine.DateVersionForAll);
            query.DefaultTaskId = Provider.TaskId; //实体查询中TaskID作为参数传递；
            //传入实体查询的EntityKeyData 可能有值班/ 值班@老年 ，因此需要遍历选中之前的结构；
            Dictionary<string, IDataRow> searchRowDic = new Dictionary<string, IDataRow>();
            using (IEntityTable table = query.ExecuteReader(Context))
            {
                foreach (QuerySelectItem i in define.SelectItems)
                {
                    string searchKey = i.Code.Trim('\'');
                    IList<IDataRow> rows = table.GetAllChildRows(searchKey);
                    if (rows != null && rows.Count > 0)
                    {
                        foreach (var row in rows)
                        {
                            string key = row.EntityKeyData;
                            if (!searchRowDic.ContainsKey(key))
                            {
                                searchRowDic.Add(key, row);
                            }
                        }
                    }
                    else
                    {
                        IDataRow searchRow = table.FindByEntityKey(searchKey);
                        if (searchRow != null)
                        {
                            string key = searchRow.EntityKeyData;
                            if (!searchRowDic.ContainsKey(key))
                            {
                                searchRowDic.Add(key, searchRow);
                            }
                        }
                    }
                }
            }
            define.SelectItems = QueryBlockItemService.CreateSelectItems(define, searchRowDic.Values.ToList());

            if (define.SelectItems.Count() > 0)
            {
                define.HasSelectItem = true;
                define.SelectCode = define.SelectItems[0].Code;
            }
            return define;
        }

        #endregion
        #region

        public void Print()
        {
        }

        /// <summary>
        /// Each access asks the factory for a new runtime view controller.
        /// </summary>
        private IRunTimeViewController ViewGetter
        {
            get
            {
                return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            }
        }
        /// <summary>
        /// Each access asks the factory for a new data definitions runtime controller.
        /// </summary>
        private IDataDefinitionsRuntimeController DataGetter
        {
            get
            {
                return DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            }
        }
        #endregion

        #region IFormPrivider 成员

        /// <summary>
        /// The global object serves as its own query services.
        /// </summary>
        public IQueryServices Services
        {
            get
            {
                return this;
            }
        }

        #endregion
    }

    /// <summary>
    /// Pairs a drag with a type code from PostQueryKey, taken as a string.
    /// </summary>
    public class PostQueryDragDefine
    {
        /// <summary>
        /// Compared exactly on the new-block path, and against "wd" ignoring case on the saved
        /// path.
        /// </summary>
        public string Type { get; set; }

        public QueryDragDefine DragDefine { get; set; }
    }

    /// <summary>
    /// Row, Column and Condition are the drag dictionary keys. The remaining constants are type
    /// codes, and any type that is not dw, sq or wd falls into the indicator branch.
    /// </summary>
    public class PostQueryKey
    {
        public const string Row = "row";
        public const string Column = "column";
        public const string Condition = "condition";

        public const string DW = "dw";
        public const string SQ = "sq";
        public const string Feild = "zb";
        public const string WD = "wd";
    }
}
