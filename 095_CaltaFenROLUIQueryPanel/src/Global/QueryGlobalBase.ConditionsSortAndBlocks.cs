/*
 * Manages the query studio's condition drags, the sort and ranking settings of query blocks, and
 * the creation and copying of blocks. Condition drags are kept on the provider without their
 * select items: UpdateConditionDrags moves the items into the workspace select-item cache, keyed
 * by the negated modal id and the drag id, and GetConditionDrags clones the drags back with their
 * items restored. OnConditionDragsChanged, FindConditionDrag and GetQueryInfo all rely on that
 * round trip. Sorting and ranking share one dialog: PopSetSortLevelWindow passes field lists
 * through Domain.UserState, and onSortSeted handles the returned MSGSortSetted, storing it either
 * as the current block's SortFlag or as the provider's ranking values. Many methods read
 * TaskIds[0], so a task must be chosen first; for new templates that happens through NewModal,
 * OnTaskSelect and then OpenSelectFields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.UI.QueryPanel.Plugin;
using CaltaFen.ROL.UI.Common.Algorithm;
using CaltaFen.Framework;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common.Selector;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.EntityTree.TaskSelect;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.QueryPanel.Block;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.UI.QueryPanel.Workspace;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.UI.Common.SortFieldSetting;
using CaltaFen.ROL.Query.DataAccess.Cache;
using CaltaFen.ROL.Query.DataAccess;
using CaltaFen.Nep;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.UI.QueryPanel.Form;
using CaltaFen.ROL.Query.DataAccess.Impl.Utils;
using CaltaFen.ROL.UI.QueryPanel.OutputParam;
using CaltaFen.ROL.UI.Common.Export;
using System.Xml.Linq;
using CaltaFen.ROL.UI.QueryPanel.FPriceHistory;
using CaltaFen.ROL.UI.QueryPanel.Report;
using CaltaFen.ROL.UI.QueryPanel.ViewFilter;
using System.IO.Compression;
using CaltaFen.ROL.UI.QueryPanel.GUPPLEmailAlerter;
using CaltaFen.ROL.UI.QueryPanel.Reminder;
using CaltaFen.ROL.UI.Plugin.ExtendExport;
using CaltaFen.Framework.Runtime;
using CaltaFen.ROL.UI.QueryPanel.DataDealChange;
using CaltaFen.ROL.UI.QueryPanel.Plugin.QueryStudioServices;
using System.Globalization;

namespace CaltaFen.ROL.UI.QueryPanel.Global
{
    /// <summary>
    /// 查询向导的基类：
    /// <remarks>
    /// 实现基础的插件服务、插件工具条、菜单服务。
    /// </remarks>
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public partial class QueryGlobalBase<T> : StudioBase<T>, IQueryGlobalBase, IPluggableQueryStudio where T : class, IQueryGlobalBaseProvider
    {
        /// <summary>
        /// 重新建立条件数据源，并合并指标项缓存中的数据
        /// </summary>
        /// <param name="queryBlocks"></param>
        private void UpdateBlockConditionDrags(List<IQueryBlock> queryBlocks)
        {
            // A null list does nothing. Each block's drags are edited in place, so callers see the
            // pruned and rebuilt drags in the same objects they passed in.
            if (queryBlocks!=null)
            {
                //去掉没有保存条件固定项的临时指标
                foreach (var block in queryBlocks)
                {
                    //通过条件指标
                    for (int i = 0; i < block.QueryDrags.Count; i++)
                    {
                        var drag = block.QueryDrags[i];
                        //保存时去掉临时指标
                        if (drag.IsTemp || drag.IsDigTemp)
                        {
                            // Removing at i shifts the next drag into slot i, so i is stepped back
                            // before continuing; without that, the drag after each removed one
                            // would be skipped. Removed drags also skip the re-initialisation at
                            // the end of the loop.
                            block.QueryDrags.RemoveAt(i);
                            i--;
                            continue;
                        }

                        //条件项
                        if (drag.HasSelectItem)
                        {
                            // Only conditional drags are de-duplicated here; other drags that
                            // already have select items keep them as they are.
                            if (drag.DragType == QueryDragType.ConditionalDrag)
                            {
                                //指标坐标轴，做一个去重
                                HashSet<int> ids = new HashSet<int>();
                                List<QuerySelectItem> selectItems = new List<QuerySelectItem>();
                                if (drag.SelectItems!=null)
                                {
                                    foreach (var item in drag.SelectItems)
                                    {
                                        int id;
                                        // An item whose Code parses as an int is kept only on its
                                        // first occurrence, while non-numeric codes are always
                                        // kept, duplicates included. For example, codes
                                        // "5","5","x","x" leave "5","x","x".
                                        if (int.TryParse(item.Code, out id))
                                        {
                                            if (ids.Add(id))
                                            {
                                                selectItems.Add(item);
                                            }
                                        }
                                        else
                                        {
                                            selectItems.Add(item);
                                        }
                                    }
                                }
                                // When SelectItems was null, this assigns an empty array, so later
                                // code finds a non-null list.
                                drag.SelectItems = selectItems.ToArray();
                            }
                        }
                        else if(drag.DragType == QueryDragType.Standard || drag.DragType == QueryDragType.Normal)
                        {
                            //期间处理
                            if (EntityUtil.IsPeriodView(Context, drag.ViewId))
                            {
                                // This branch runs only for drags without select items. A period
                                // view gets its items rebuilt from the periods linked to the first
                                // task: each key becomes Code, each value becomes Title, and every
                                // item gets a fresh Id.
                                var items = QueryBlockItemService.GetPeriodsByLinkedTasks(TaskIds[0], Context).ToArray();
                                List<QuerySelectItem> selectItems = new List<QuerySelectItem>();
                                foreach (var item in items)
                                {
                                    selectItems.Add(new QuerySelectItem()
                                    {
                                        DragId = drag.Id,
                                        Code=item.Key,
                                        ID=QueryResConst.NewId(),
                                        Title=item.Value
                                    });
                                }
                                drag.SelectItems = selectItems.ToArray();
                                // HasSelectItem is raised only when at least one period was found.
                                // An empty result leaves the flag false and SelectItems as an
                                // empty array.
                                if (selectItems.Count>0)
                                {
                                    drag.HasSelectItem = true;
                                }
                            }
                        }
                        //重新初始化指标的数据
                        QueryBlockItemService.InitSelectCodeAndSelectTitle(drag, Context, TaskIds[0].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// 更新查询条件
        /// </summary>
        /// <param name="dragDefines"></param>
        public void UpdateConditionDrags(QueryDragDefine[] dragDefines)
        {
            //复制query中的定义，有可能触发缓存最终持久化类中的固定选项节点
            Provider.ConditionDrags = new QueryDragDefine[dragDefines.Length];

            // The provider array is rebuilt from scratch, with one entry per input definition in
            // the same order.
            for (int i = 0; i < dragDefines.Length; ++i)
            {
                QueryDragDefine d = dragDefines[i].Clone();
                //保存到缓存
                if (d.HasSelectItem)
                {
                    // Select items are moved into the workspace cache under the negated modal id
                    // and the drag id. For a drag without items, any earlier cached items are
                    // deleted, so stale items cannot come back on the next GetConditionDrags.
                    QueryWorkspace.QuerySelectItemCache.SaveToItems(-ModalId, d.Id, d.SelectItems);
                }
                else
                {
                    QueryWorkspace.QuerySelectItemCache.DeleteAll(-ModalId, d.Id);
                }
                //清空选项
                d.SelectItems = null;
                // Init runs with SelectItems null and the first task id. Provider.TaskIds must
                // therefore hold at least one id before this method is called, which is why
                // UpdateByInfo assigns TaskIds first.
                QueryBlockItemService.InitSelectCodeAndSelectTitle(d, Context, Provider.TaskIds[0].ToString());
                d.SelectItems = null;//重新设置，因为Init。。方法获取查询数据中包含了对条件指标设置最大/最小值
                Provider.ConditionDrags[i] = d;
            }
        }

        /// <summary>
        /// 获取查询条件
        /// </summary>
        /// <returns></returns>
        public QueryDragDefine[] GetConditionDrags()
        {
            // This reverses UpdateConditionDrags. Each stored definition is cloned and its items
            // are re-read from the cache under the same key, and drags without items get an empty
            // array rather than null. Every call reads the cache again, so the result reflects the
            // latest SaveToItems.
            QueryDragDefine[] drags = new QueryDragDefine[Provider.ConditionDrags.Length];
            for (int i = 0; i < Provider.ConditionDrags.Length; ++i)
            {
                QueryDragDefine d = Provider.ConditionDrags[i].Clone();
                //从缓存读取
                if (d.HasSelectItem)
                {
                    d.SelectItems = QueryWorkspace.QuerySelectItemCache.QuerySelectItems(-ModalId, d.Id);
                }
                else
                {
                    d.SelectItems = new QuerySelectItem[0];
                }
                drags[i] = d;
            }
            return drags;
        }

        /// <summary>
        /// 查找查询条件：
        /// </summary>
        /// <param name="dragId">条件指标对指标的Id</param>
        /// <returns></returns>
        public QueryDragDefine FindConditionDrag(int dragId)
        {
            // Builds the whole list through GetConditionDrags on each call and returns the first
            // drag whose Id matches, or null when none does. The returned drag carries its cached
            // select items.
            QueryDragDefine[] ds = this.GetConditionDrags();
            foreach (QueryDragDefine d in ds)
            {
                if (d.Id == dragId)
                {
                    return d;
                }
            }
            return null;
        }

        /// <summary>
        /// 查询条件更新时：
        /// </summary>
        public void OnConditionDragsChanged()
        {
            //更新查询条件
            this.UpdateConditionDrags(this.GetConditionDrags());

            //更新所有查询块
            this.Workspace.RefreshAllBlocks(true);
        }

        #region  实现IQueryGlobalBase接口

        /// <summary>
        /// 载入明次量值：
        /// </summary>
        public void LoadMingCiValue()
        {
            // The block is resolved by GetCurrentBlockItem: the selected block, or the first block
            // when nothing is selected.
            QueryBlockItem activity = GetCurrentBlockItem();//明细指标属于单一表
            if (activity.Tag != null)
            {
                // Tag must be a Dictionary holding an "ExtendSetting" dictionary; the casts and
                // the indexer throw otherwise. Only a "SortNoFlag" entry leads to InitMingCiValue.
                IDictionary<string, object> tag = (Dictionary<string, object>)activity.Tag;
                IDictionary<string, object> setting = (Dictionary<string, object>)tag["ExtendSetting"];
                if (setting.ContainsKey("SortNoFlag"))
                {
                    InitMingCiValue(setting["SortNoFlag"].ToString());
                }
            }
        }

        /// <summary>
        /// 初始明次量值：
        /// </summary>
        /// <param name="MingCiList"></param>
        private void InitMingCiValue(string MingCiList)
        {
            string SelCaption = "";
            // MingCiList is a ';'-separated list of item codes, each ending in '+' for ascending
            // or '-' for descending.
            string[] MingCiLists = MingCiList.Split(';');//取得选择情况
            QueryBlockItem activity = GetCurrentBlockItem();//明细指标属于单一表
            QueryDragDefine[] ds = activity.QueryDrags;
            for (int i = 0; i < MingCiLists.Length; i++)
            {
                // Trailing signs are stripped to get the bare code. Entries without a sign still
                // reach this point but are dropped by the EndsWith test below.
                string strMingCi = MingCiLists[i].TrimEnd('+');
                strMingCi = strMingCi.TrimEnd('-');
                for (int j = 0; j < ds.Length; j++)
                {
                    QuerySelectItem[] items = ds[j].SelectItems;
                    if (MingCiLists[i].EndsWith("+") || MingCiLists[i].EndsWith("-"))
                    {
                        // Within one drag, only the first item with a matching code is used. If
                        // several drags hold the same code, the caption gets one part per drag.
                        for (int k = 0; k < items.Length; k++)
                        {
                            if (strMingCi == items[k].Code.ToString())
                            {
                                // For example, "101+;102-" with item 101 titled A and item 102
                                // titled B gives "A-升序;B-降序" once the trailing ';' is trimmed.
                                SelCaption += (items[k].Title + "-" + (MingCiLists[i].EndsWith("+") == true ? "升序" : "降序") + ";");
                                break;
                            }
                        }
                    }
                }
            }
            SelCaption = SelCaption.TrimEnd(';');
            // Both the readable caption and the raw string go to the provider.
            // PopSetSortLevelWindow later reads Provider.GetMingCiValue as the ranking flag
            // string.
            Provider.SetMingCiClient = SelCaption;//绑定过来的
            Provider.SetMingCiValue = MingCiList;
        }

        /// <summary>
        /// 获取当前块的查询项：
        /// </summary>
        /// <returns></returns>
        public virtual QueryBlockItem GetCurrentBlockItem()
        {
            // With no selected name, the first block is returned, or null when the workspace has
            // none. Otherwise SelectedName must parse as an int block id, and int.Parse throws
            // when it does not.
            if (string.IsNullOrEmpty(this.Workspace.SelectedName))
            {
                var blocks = this.Workspace.GetAllQueryBlocks();
                if (blocks.Length > 0)
                {
                    return blocks[0];
                }
            }
            else
            {
                return this.Workspace.FindQueryBlock(int.Parse(this.Workspace.SelectedName));
            }
            return null;
        }

        #endregion

        /// <summary>
        /// 设置排序方式：
        /// </summary>
        public void SetSort()
        {
            // Sort and ranking share the same dialog. Passing true makes it start from the block's
            // SortFlag and list every condition item.
            PopSetSortLevelWindow(true);
        }

        /// <summary>
        /// 设置排名选项：
        /// </summary>
        public void SetLevels()
        {
            // Passing false switches the dialog to ranking: it starts from the provider's ranking
            // string and lists only numeric items.
            PopSetSortLevelWindow(false);
        }

        /// <summary>
        /// 接收排序设置的回传：
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void onSortSeted(object sender, MSGSortSetted msg)
        {
            string sortFlag = "";
            // Only a string containing ';' is parsed; a single entry such as "101+" leaves
            // sortFlag empty. The first segment is kept as it is, and later segments are kept only
            // when they end in '+' or '-'. For example, "101;5+;6;7-" becomes "101;5+;7-".
            if (msg.SortSettingString != null && msg.SortSettingString != "" && msg.SortSettingString.Contains(";"))
            {
                string[] flags = msg.SortSettingString.Split(';');
                sortFlag += flags[0];
                for (int i = 1; i < flags.Length; i++)
                {
                    if (flags[i].EndsWith("+") || flags[i].EndsWith("-"))
                    {
                        sortFlag = sortFlag + ";" + flags[i];
                    }
                }
            }
            // A true Flag sends the filtered string to the ranking caption and provider fields and
            // stops there. A false Flag stores it as the current block's SortFlag and pushes the
            // block back to the workspace.
            if (msg.Flag)
            {
                InitMingCiValue(sortFlag);
                return;
            }
            QueryBlockItem activity = GetCurrentBlockItem();
            activity.SortFlag = sortFlag;
            this.Workspace.UpdateQueryBlock(activity);
        }

        /// <summary>
        /// 设置关联指标：
        /// </summary>
        public void SetRelatedFields()
        {
            // SelectedName must hold a numeric block id here; a block that cannot be found leads
            // to no message at all.
            QueryBlockItem activity = this.Workspace.FindQueryBlock(int.Parse(this.Workspace.SelectedName));
            if (activity != null)
            {
                int blockId = activity.BlockId;
                ICommonQuery query = this.Workspace.GetBlockModel(blockId).BlockModelManager.QueryData.Access.GetDataQuery(DataArea);
                List<FieldDefine> fields = query.GetAllRelatedFields();
                // Related field ids are written with the invariant culture and de-duplicated. They
                // reach the relation page through Domain.UserState together with the first task
                // id, not through the query string.
                List<string> fieldIds = fields.Select(s => s.ID.ToString(CultureInfo.InvariantCulture)).Distinct().ToList();
                if (fieldIds.Count > 0)
                {
                    string url = this.ResolveControlUrl(string.Format("~/Modules/Configs/FieldRelation/FieldsRelation.ascx?queryPoint=1&Domains={0}", this.Domain.Id));
                    Domain.UserState["DefaultTaskId"] = TaskIds[0];
                    Domain.UserState["LinkedFieldsFlag"] = fieldIds.ToArray();
                    WebWindowDefine w = new WebWindowDefine("关联指标定义", url, true);
                    w.FullScreen = true;
                    w.Buttons = "close";
                    this.SendMessage(new MSGWindowOpen(w));
                    return;
                }
                // This is reached when the block's query returns no related fields.
                ClientMessageBox("没有选择指标，无法设置！");
            }
        }

        /// <summary>
        /// 设置查询条件：
        /// </summary>
        public void SetConditionItems()
        {
        }

        /// <summary>
        /// 弹出对话框进行排序
        /// </summary>
        /// <param name="isSort"></param>
        private void PopSetSortLevelWindow(bool isSort)
        {
            string strLevel = "排序方式";
            string sOption = "";
            IList<SortFieldInfo> sortFieldInfoList = new List<SortFieldInfo>();

            QueryBlockItem activity = GetCurrentBlockItem();//明细指标属于单一表
            if (activity == null)
            {
                return;
            }
            string sortFlag = activity.SortFlag;
            // In ranking mode, the provider's ranking string replaces the block's SortFlag, so
            // both the selection marks and the item signs come from the ranking setting.
            if (!isSort)
            {
                sortFlag = Provider.GetMingCiValue;
            }
            QueryDragDefine[] ds = activity.QueryDrags;
            for (int i = 0; i < ds.Length; i++)
            {
                QueryDragDefine qd = ds[i];
                // An option value is the drag Id, or "-" followed by the ViewId when the Id is 0.
                // GetSelectedDrag compares the flag against both the id form and the plain view
                // id.
                string iDragId = ds[i].Id != 0 ? ds[i].Id.ToString() : "-" + ds[i].ViewId;
                string strTitle = ds[i].Title;
                var GetSelectedFlag = GetSelectedDrag(sortFlag, iDragId, ds[i].ViewId.ToString());
                // Only visible, non-conditional drags laid out on rows (Row or Both) become
                // entries in the HTML option list shown by the dialog.
                if (qd.LayoutType == QueryLayoutType.Both || qd.LayoutType == QueryLayoutType.Row)
                {
                    if (!qd.HideDrag && qd.DragType != QueryDragType.ConditionalDrag)
                    {
                        sOption += "<option value='" + iDragId + "' " + GetSelectedFlag + " >" + strTitle + "</option>";
                    }
                }
                // The select items of each conditional drag become the sortable fields.
                if (ds[i].DragType == QueryDragType.ConditionalDrag)
                {
                    var instances = ds[i].SelectItems;
                    for (int j = 0; j < instances.Length; j++)
                    {
                        try
                        {
                            SortFieldInfo sfi = new SortFieldInfo();
                            string code = instances[j].Code;
                            sfi.RestrictValue = "";
                            sfi.FieldCode = instances[j].Code;
                            sfi.FieldTitle = instances[j].Title;
                            // A field type outside the "All" set is reported as Char. The value
                            // sent is the enum's integer written as a string.
                            sfi.FieldType = FieldTypeCheck(instances[j].FieldType, "All") ? Convert.ToInt32(instances[j].FieldType).ToString() : Convert.ToInt32(FieldType.Char).ToString();
                            // The sign comes from GetSortFlag: "+", "-", or "" when the code is
                            // absent or the flag string is empty.
                            sfi.SortType = string.IsNullOrEmpty(sortFlag) ? "" : GetSortFlag(sortFlag, code);
                            if (isSort)
                            {
                                // In sort mode, any "SettingFlag" left by an earlier ranking
                                // dialog is removed, checked once per item. In ranking mode, the
                                // flag is set to "P" only when a numeric item is found.
                                if (Domain.UserState.ContainsKey("SettingFlag"))
                                {
                                    Domain.UserState.Remove("SettingFlag");
                                }
                                sortFieldInfoList.Add(sfi);
                            }
                            else
                            {
                                // Ranking keeps only Decimal, Int and Float items, and the window
                                // title switches to the ranking title once such an item is found.
                                if (FieldTypeCheck(instances[j].FieldType, "Num"))//只有数值类型才有用
                                {
                                    sortFieldInfoList.Add(sfi);
                                    //对字段设敏次
                                    strLevel = "排名选项设置";
                                    Domain.UserState["SettingFlag"] = "P";
                                }
                            }
                        }
                        catch
                        {
                            // An item whose processing throws is left out of the list, and the
                            // loop moves on to the next item.
                            continue;
                        }
                    }
                }
            }

            // The field list and the option HTML travel through Domain.UserState. The dialog URL
            // carries only the domain id, UseUserState=1 and the first task id.
            if (sortFieldInfoList.Count > 0)//有排序指标被勾选
            {
                Domain.UserState["SortFieldInfoList"] = sortFieldInfoList;
                Domain.UserState["SortFieldDragList"] = sOption;
                //排序界面传入taskId
                WebWindowDefine wd = new WebWindowDefine(strLevel, this.ResolveControlUrl("~/Modules/Common/SortFieldSetting/SortSetting.ascx?Domains=['" + this.Domain.Id + "']&UseUserState=1&TaskId=" + TaskIds[0]), true);
                wd.Height = 520;
                wd.Width = 520;
                wd.Buttons = "close";
                wd.Name = "SortSet";
                this.SendMessage(new MSGWindowOpen(wd));
            }
            else
            {
                // When no items qualify, the message is shown only when the workspace has a
                // command panel name.
                if (Workspace.CommandPanelName != null)
                {
                    ClientMessageBox("请先选择指标！");
                }
            }

        }

        /// <summary>
        /// 选中项的标记：
        /// </summary>
        /// <param name="AllFlag">标记集合串; 如:101_1+;101_2-;102_2+</param>
        /// <param name="DragId">指标项的id</param>
        /// <param name="ViewId">指标项的视图</param>
        /// <returns>标记是否打勾</returns>
        private static string GetSelectedDrag(string AllFlag, string DragId, string ViewId)
        {
            string flag = "";
            // Only the first ';' segment is compared, against the drag id or the view id. An empty
            // flag string, or an empty first segment, marks every option as selected. For example,
            // "101;5+" selects the option for drag 101 and no other.
            if (AllFlag != null && AllFlag != "")
            {
                string sFirst = AllFlag.Split(';')[0];
                if ((sFirst == "" || sFirst == DragId || sFirst == ViewId))
                {
                    flag = "Selected";
                }
            }
            else
            {
                flag = "Selected";
            }
            return flag;
        }

        /// <summary>
        /// 指标类型检查：
        /// </summary>
        /// <param name="type"></param>
        /// <param name="chkScop">范围：All.全部，Num.数值字段</param>
        /// <returns></returns>
        private static bool FieldTypeCheck(FieldType type, string chkScop)
        {
            bool result = false;
            // For "All", the listed types pass. The second switch then runs for every scope, so
            // Decimal, Int and Float pass under any scope; for any scope other than "All", they
            // are the only types that pass.
            if (chkScop == "All")
            {
                switch (type)
                {
                    case FieldType.PriceHistory://价格历史
                    case FieldType.Multiple://选项组
                    case FieldType.Int:
                    case FieldType.Char:
                    case FieldType.Float:
                    case FieldType.Decimal:
                    case FieldType.Dictionary:
                    case FieldType.Date:
                    case FieldType.DateTime:
                        result = true;
                        break;
                    default:
                        break;
                }
            }
            switch (type)
            {
                case FieldType.Decimal:
                case FieldType.Int:
                case FieldType.Float:
                    result = true;
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// 接收指标公式编辑器中的条件公式回传：
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void onGetFormulas(object sender, MsgFormulaResultReturn msg)
        {
            // 接受删除条件项，传来的类
            if (msg.FormulaAccessList.IdentifyFlag == "FormulaUserDedefineManage_onGetFormulas")
            {
                // Only replies tagged with this handler's identify flag are used. Their
                // expressions are joined in list order with no separator and replace the previous
                // server condition.
                FormulaAccessList formulaAccessList = msg.FormulaAccessList;
                StringBuilder strCondition = new StringBuilder();
                foreach (FormulaAccess formulaAccess in formulaAccessList.FormulaList)
                {
                    strCondition.Append(formulaAccess.FormulaExpr);
                }
                Provider.SetServerCondition = strCondition.ToString();
            }
        }

        /// <summary>
        /// 标记：集合串
        /// </summary>
        /// <param name="AllFlag">标记集合串; 如:101;102;103;  可以带上'+'特殊符号</param>
        /// <param name="Code">指标项</param>
        /// <returns>标记是否打勾</returns>
        private static string GetSortFlag(string AllFlag, string Code)
        {
            string flag = "";
            if (AllFlag != null && AllFlag != "")
            {
                string[] temparray;
                temparray = AllFlag.Split(';');
                for (int i = 0; i < temparray.Length; i++)
                {
                    try
                    {
                        // An entry containing '+' or '-' has its last character dropped before it
                        // is compared with Code, and the first matching entry decides the result.
                        // For example, "101;5+;6-" with Code "6" gives "-".
                        string strCode = (temparray[i].Contains("+") || temparray[i].Contains("-")) ? temparray[i].Trim().Substring(0, temparray[i].Length - 1) : temparray[i].Trim();
                        if (strCode == Code)
                        {
                            if (temparray[i].Contains("+"))
                            {
                                flag = "+";
                            }
                            else if (temparray[i].Contains("-"))
                            {
                                flag = "-";
                            }
                            else
                            {
                                flag = "";
                            }
                            break;
                        }
                    }
                    catch
                    {
                        // If handling an entry throws, the scan stops and "" is returned, because
                        // a match would already have ended the loop.
                        break;
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// 检查类型：
        /// </summary>
        /// <param name="type"></param>
        /// <param name="chkScop">检查范围</param>
        /// <returns>检查是否通过</returns>
        private static bool checkFieldType(FieldType type, string chkScop)
        {
            // Applies the same rules as FieldTypeCheck: "All" admits the listed types, and
            // Decimal, Int and Float pass under any scope.
            bool result = false;
            if (chkScop == "All")
            {
                switch (type)
                {
                    case FieldType.PriceHistory://价格历史
                    case FieldType.Multiple://选项组
                    case FieldType.Int:
                    case FieldType.Char:
                    case FieldType.Float:
                    case FieldType.Decimal:
                    case FieldType.Dictionary:
                    case FieldType.Date:
                    case FieldType.DateTime:
                        result = true;
                        break;
                    default:
                        break;
                }
            }
            switch (type)
            {
                case FieldType.Decimal:
                case FieldType.Int:
                case FieldType.Float:
                    result = true;
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Copies a saved query's settings into the provider; a null info changes nothing. TaskIds
        /// are parsed from the Range string before UpdateConditionDrags runs, because that method
        /// reads TaskIds[0].
        /// </summary>
        public void UpdateByInfo(IQueryInfo info)
        {
            if (info == null)
                return;
            Provider.ModalId = info.ModalId;
            Provider.Setting = info.Setting;
            Provider.CanChangerange = info.CanChangerange;
            Provider.Condition = info.Condition;
            Provider.TaskIds = QueryInfo.toIntArray(info.Range);
            Provider.DataArea = info.DataArea;
            this.UpdateConditionDrags(info.ConditionDrags);
        }

        /// <summary>
        /// Mirrors UpdateByInfo. Range is the task ids joined with ';', and the condition drags
        /// come from GetConditionDrags with their cached select items restored.
        /// </summary>
        public IQueryInfo GetQueryInfo()
        {
            IQueryInfo info = new QueryInfo();
            info.ModalId = Provider.ModalId;
            info.Setting = Provider.Setting;
            info.CanChangerange = Provider.CanChangerange;
            info.Condition = Provider.Condition;
            info.Range = QueryInfo.joinIntArray(";", TaskIds);
            info.DataArea = Provider.DataArea;
            info.ConditionDrags = this.GetConditionDrags();
            return info;
        }

        /// <summary>
        /// 添加新的查询块：
        /// </summary>
        /// <param name="blockType"></param>
        public void AddNewBlock(string blockType)
        {
            // The "-empty" suffix is removed to look up the editor type. With the suffix, an empty
            // block is added directly; without it, a dialog opens to build the block.
            BlockEditorType type = QueryBlockManagerService.GetBlockEditorType(blockType.Replace("-empty", ""));
            if (blockType.IndexOf("-empty") > -1)
            {
                // 属性
                QueryBlockItem qbi = this.CreateBlockItem(type.Name, BlockRelationType.None, 0);
                int i = 1;
                // A title uses the type caption and a two-digit counter. The scan restarts after
                // each increment, so the final title differs from every existing block's title.
                // For example, with -01 and -02 taken, the new block gets -03; past 99 the number
                // simply widens, as in 100.
                qbi.BlockTitle = string.Format("空{0}块-{1}", type.Caption, string.Format("{0:d2}", i));
                // 对块名要进行判断，不能重复。
                QueryBlockItem[] blocks = this.Workspace.GetAllQueryBlocks();
                bool falg = true;
                while (falg)
                {
                    falg = false;
                    foreach (QueryBlockItem qqbi in blocks)
                    {
                        if (qqbi.BlockTitle == qbi.BlockTitle)
                        {
                            falg = true;
                            i++;
                            qbi.BlockTitle = string.Format("空{0}块-{1}", type.Caption, string.Format("{0:d2}", i));
                            break;
                        }
                    }
                }
                this.Workspace.AddQueryBlock(qbi);
            }
            else
            {
                WebWindowDefine w = new WebWindowDefine();
                w.Url = base.ResolveControlUrl("~/Modules/Query/FieldQuery/AddBlock.ascx?BlockType=" + blockType);
                w.Width = 250;
                w.Height = 160;
                w.Title = string.Format("添加{0}块", type.Caption);
                w.Name = "FieldQuery_AddBlock";
                this.SendMessage(new MSGWindowOpen(w));
            }
        }

        public void BlockCopyToNewBlock()
        {
            // Copies the current block model's item into a new block whose title gets "-副本"
            // appended. Every copied drag is re-pointed to the new BlockId.
            var block = CurrentBlockModal.BlockModelManager.BlockItem;
            var block2 = block.Clone();
            block2.BlockId = (int)DateTime.Now.ToBinary();//添加时再重排
            block2.BlockTitle += "-副本";
            foreach (var d in block2.QueryDrags)
            {
                d.BlockId = block2.BlockId;
            }
            var blocks = this.Workspace.GetAllQueryBlocks();

            // The copy is placed below all blocks. maxY holds the lowest bottom edge plus a gap of
            // 10 and changes only when a block's bottom exceeds it. For example, blocks spanning
            // 0–100 and 100–120 give 110 and then 130; with no blocks the copy goes to PosY 0.
            int maxY = 0;
            for (int i = 0; i < blocks.Length; i++)
            {
                var b = blocks[i];
                if ((b.PosY + b.Height) > maxY)
                {
                    maxY = b.PosY + b.Height + 10;
                }
            }
            block2.PosY = maxY;
            this.Workspace.AddQueryBlock(block2);
        }

        /// <summary>
        /// 保存模板
        /// </summary>
        public void SaveModal()
        {
            // With ModalId 0, the edit dialog opens with ModalId=0 and the FunType in its URL.
            // Otherwise the template is looked up in the authorised query cache and passed to the
            // SaveModal overload.
            if (this.ModalId == 0)
            {
                WebWindowDefine w = new WebWindowDefine();
                w.Url = base.ResolveControlUrl("~/Modules/Query/FieldQuery/ModalEdit_UserControl.axd?ModalId=" + 0 + "&PGroupId=0&FunType=" + FunType);
                w.Width = 250;
                w.Height = 160;
                w.Title = "修改模板";
                w.Name = "FieldQuery_SelectModel_ModalEdit";
                w.Modal = true;
                this.SendMessage(new MSGWindowOpen(w));
            }
            else
            {
                var CacheController = QueryCacheFactory.GetAuthQueryController(Context);
                SaveModal(CacheController.FindQueryModalById(this.ModalId));
            }

        }

        /// <summary>
        /// 新建模板
        /// </summary>
        public void NewModal()
        {
            IList<TaskDefine> tds = EntityUtil.GetAllTasks(Context);
            // More than one task opens the task picker. Exactly one task sends a TaskSelectMsg for
            // it directly, skipping the dialog. No tasks shows an error.
            if (tds.Count > 1)
            {
                //选择任务
                Dictionary<string, string> keys = new Dictionary<string, string>();
                keys.Add("IsOnLoad", "false");
                keys.Add("Domains", "['" + this.Domain.Id + "']");
                TaskSelectDlgManager.ForceOpenDialog(this, keys);
            }
            else if (tds.Count == 1)
            {
                TaskSelectMsg tm = new TaskSelectMsg();
                tm.TaskIds = new int[] { tds[0].ID };
                this.SendMessage(tm);
            }
            else
            {
                ClientMessageBox("错误：没有可用的任务");
            }
        }

        /// <summary>
        /// 触发任务选择的返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void OnTaskSelect(object sender, TaskSelectMsg msg)
        {
            // The ids from the message replace the provider's task ids, and the picker window is
            // closed by name. The first task then decides the default entity view that the field
            // selection opens with.
            Provider.TaskIds = msg.TaskIds;
            this.EvalScript("$.ui.window.close('FieldQuery_SelectModal_TaskSelect');");
            var defaultEntityView = EntityUtil.GetDefaultEntityView(Context, Provider.TaskIds[0]);
            MSGSelectEntitys msgSelectViews = new MSGSelectEntitys(defaultEntityView.ID, defaultEntityView.ID, false, new string[] { }, "selectmodal_selectunits");

            //支持多任务选择
            //新建模板：指标选择窗口，默认显示的视图设置
            Provider.SelectUnits = msgSelectViews;
            this.OpenSelectFields();
        }

        /// <summary>
        /// 打开指标选择框：
        /// </summary>
        private void OpenSelectFields()
        {
            // The FieldAccessArray starts empty for the first task, with all selected tasks in
            // TaskIdList. Converting it to a dictionary lets it be stored in Domain.UserState for
            // the field-chooser page.
            FieldAccessArray fieldAccessArray = new FieldAccessArray(new List<ROL.FormulaBuild.ModelDefine.Public.FieldAccess>(), Provider.TaskIds[0], "查询向导");
            fieldAccessArray.TaskIdList = new List<int>(Provider.TaskIds);
            fieldAccessArray.SetCanChooseAllItems(true);

            Domain.UserState["FieldResultParam"] = (Dictionary<string, object>)fieldAccessArray;
            //钩取页面地址
            string fieldChooseUrl = FieldAccessArray.GetFieldChooseUrl(Domain.Id);
            //载入指标选择的框
            WebWindowDefine w = new WebWindowDefine("指标选择", this.ResolveControlUrl(fieldChooseUrl), true);
            w.Height = 500;
            w.Width = 900;
            w.Name = "FieldQuery_SelectModal_FieldSelect";
            w.FullScreen = true;
            w.Modal = true;
            this.SendMessage(new MSGWindowOpen(w));
        }

        private IQueryBlock CreateQueryBlock(NewModelMessage msg)
        {
            var block = CreateBlock();
            // BlockId -1 is passed to CreateDefaultDrags as the block id. A ModalType of 0 turns
            // the boolean argument on. CreateDefaultDrags also receives the TopicRules value from
            // before the assignment below.
            block.BlockId = -1;
            block.QueryDrags = QueryBlockItemService.CreateDefaultDrags(msg.SelectEntitys, msg.FieldArray, block.BlockId, msg.ModalType == 0, msg.TaskIds[0], Context, block.TopicRules);

            // Only the first conditional drag's items seed the default topic rules.
            var topicDrags = block.QueryDrags.Where(t => t.DragType == QueryDragType.ConditionalDrag).ToList();
            if (topicDrags.Count > 0)
            {
                block.TopicRules = CreateDefaultTopicRules(topicDrags[0].SelectItems);//创建默认的话题规则对象
                foreach (var t in topicDrags[0].SelectItems)
                {
                    // The first topic item ends the scan. Unless the block is max-detail, it turns
                    // on both period increases, and its survey id sets the block's row filter.
                    if (t is QuerySelectItemOfTopic)
                    {
                        if (!block.IsMaxDetail(Context))
                        {
                            block.PreviousPeriodIncrease = true;//话题开启环期增量
                            block.SamePeriodIncrease = true;//话题开启同期增量
                        }
                        //话题调查问卷不能进入问卷转换/联结，因为联结后的对象，话题定义规则中的指标ID都不是调查问卷下的指标。
                        QuerySelectItemOfTopic topicItem = (QuerySelectItemOfTopic)t;
                        int surveyId = topicItem.SurveyId;
                        block.BlockCondition = Survey.Common.TopicUtils.GetQueryRowFilter(surveyId);
                        break;
                    }
                }
            }
            return block;
        }
    }
}
