/*
 * Builds and reloads a tree of entities for a web UI. It queries entity rows for a view, either by
 * version date or by period, and decides which node is selected and which ancestors are unfolded.
 * The result is published as an MSGResetEntityTree message for other models to consume. The many
 * Reload overloads forward to one of three full implementations, which share a sequence: copy the
 * query parameters into Provider, run the query, pick a selection, send the message, set DSLoaded,
 * then fill Provider.AllViews with the switchable views. The implementation that takes a show flag
 * also supports entity-group display and requires the chosen entity to have an operable form.
 * OnLoad performs the first load, ChangeView and RefreshTreeByShowId rebuild the tree when the
 * display mode changes, and Filter pages keyword matches into a companion list model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.DataAccess.EntityGroup;
using CaltaFen.ROL.BLL.EntityViewUtil;
using CaltaFen.ROL.BLL;
using com.miletra.expression.common;
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.EntityTree
{
    #region Model

    /// <summary>
    /// Model of the entity tree. It keeps no fields of its own beyond the page-size constant, so
    /// every value that must survive between calls (view id, task, period, area, version date as a
    /// binary long, display mode, load flag) is read from and written to Provider.
    /// </summary>
    [ModelAttribute()]
    public class EntityTreeModel : Model<IEntityTreeProvider>, IEntityTreeModel
    {
        /// <summary>
        /// 数据模型的名称（父控件名称 + ds）
        /// </summary>
        private string DSModel
        {
            get
            {
                // Derived by appending a fixed suffix to the parent control's base name, e.g.
                // ModelNameBase "Tree1" gives "Tree1DS"; it changes whenever ModelNameBase
                // changes.
                return Provider.ModelNameBase + "DS";
            }
        }

        /// <summary>
        /// 查找单位模型的名称
        /// </summary>
        private string SelectEnttiysDSModel
        {
            get
            {
                // Same derivation as DSModel with a different suffix, e.g. "Tree1" gives
                // "Tree1SelectEnttiysDS".
                return Provider.ModelNameBase + "SelectEnttiysDS";
            }
        }

        /// <summary>
        /// Page size of the keyword filter list; both the page count in Filter and the slice taken
        /// in __Filter depend on it, so changing it changes both consistently.
        /// </summary>
        private const int ItemCountOfPage = 20;

        /// <summary>
        /// Name and scope go straight to the base Model; the provider is supplied by the base class
        /// and is used by every method here.
        /// </summary>
        public EntityTreeModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        /// <summary>
        /// 多选所有的单位(从影响的单位中查看，没有设置辅助数据的单位才查看)
        /// </summary>
        public void SetectViewEntitys()
        {
            // Opens the entity selection control in a modal window sized 520 by 500; unlike
            // SelectEntitys it does not touch Domain.UserState first, so the control sees whatever
            // entitytype value was left there.
            WebWindowDefine window = new WebWindowDefine("选择单位", ResolveControlUrl("~/Modules/Entity/EntityTree/SelectEntitys.ascx"), true);
            window.Width = 520;
            window.Height = 500;
            SendMessage(new MSGWindowOpen(window));
        }

        /// <summary>
        /// 选择单位
        /// </summary>
        public void SelectEntitys()
        {
            // The "normal" entitytype is stored in the user state before the window opens, so the
            // same SelectEntitys control loaded at 820 by 500 can read which mode it was opened
            // in.
            Domain.UserState["entitytype"] = "normal";
            WebWindowDefine window = new WebWindowDefine("实体树选择", ResolveControlUrl("~/Modules/Entity/EntityTree/SelectEntitys.ascx"), true);
            window.Width = 820;
            window.Height = 500;
            SendMessage(new MSGWindowOpen(window));
        }

        /// <summary>
        /// Runs the keyword search and stores how many pages of ItemCountOfPage rows it yields;
        /// e.g. 45 matches give Ceiling(45 / 20.0) = 3 pages, and 0 matches give 0.
        /// </summary>
        public void Filter()
        {
            ICollection<IDataRow> dataRows = __Filter();
            Provider.FilterPageCount = (int)Math.Ceiling(dataRows.Count / (double)ItemCountOfPage);
        }

        /// <summary>
        /// Re-runs the search only to refill the list for the current Provider.FilterPageIndex; the
        /// page count from the last Filter call is kept as is.
        /// </summary>
        public void SetFilterPageIndex()
        {
            ICollection<IDataRow> dataRows = __Filter();
        }

        /// <summary>
        /// Searches the current view's rows for Provider.KeyWords, writes one page of results into
        /// the list model named ModelNameBase + "List", and returns all matches so the caller can
        /// count pages.
        /// </summary>
        private ICollection<IDataRow> __Filter()
        {
            // The query is built from Provider values only, so Reload must already have stored the
            // view, period, task, area and version date.
            EntityViewDefine viewDefine = EntityUtil.GetEntityViewDefine(Provider.EntityViewId);

            IEntityQuery query = null;
            // With no period the query is versioned by the stored date, decoded from the binary
            // long that Reload wrote; otherwise the period and task select the data and no row
            // filter is passed.
            if (string.IsNullOrEmpty(Provider.PeriodId))
            {
                query = EntityUtil.NewEntityQuery(Context, viewDefine, DateTime.FromBinary(Provider.QueryVersionDate));
            }
            else
            {
                query = EntityUtil.NewEntityQuery(Context, viewDefine, Provider.PeriodId, null, Provider.TaskId);
            }
            query.AuthorityOperations = Provider.AuthorityOperations;
            query.DataAreaCode = Provider.AreaCode;
            // The entity table is disposed when the using block ends, after all list items and
            // their child counts have been built from it.
            using (IEntityTable entityTable = query.ExecuteReader(Context))
            {
                //所有筛选出来的
                ICollection<IDataRow> foundDataRows = entityTable.SearchRows(Provider.KeyWords);

                //当前也目前需要显示的item
                int beginIndex = Provider.FilterPageIndex * ItemCountOfPage;
                // Worked example: 45 matches on page index 2 give beginIndex 40 and count Min(20,
                // 5) = 5, so the last page holds five items.
                int count = Math.Min(ItemCountOfPage, foundDataRows.Count - beginIndex);
                WebListItem[] items = new WebListItem[count];

                #region 组织数据
                for (int aa = 0; aa < count; aa++)
                {
                    // ElementAt walks the collection from the start unless it is indexable, so a
                    // deep page costs a scan of all earlier matches.
                    IDataRow row = foundDataRows.ElementAt(aa + beginIndex);
                    //要显示的
                    string id = row.EntityKeyData;
                    string name = row.RowCaption;
                    // The child count and ancestor path come from the full table, not from the
                    // filtered matches, so a matched row reports all its children even when they
                    // did not match.
                    int childCount = entityTable.GetChildRows(row.EntityKeyData).Count;
                    // The description packs the row's identity, selection info, child count and
                    // ancestor path into a serialized EntityData, plus the item's index within
                    // this page (aa) and the total number of matches.
                    string desc = new EntityData(Provider.EntityViewId, viewDefine.TableID, row.EntityKeyData, row.EntitySelectInfo, row.RowKeyData, childCount, entityTable.GetParentsEntityKeyDataPath(row), aa, foundDataRows.Count).ToString();

                    items[aa] = new WebListItem(id, name, desc);
                }
                #endregion

                // The list model is found by naming convention in the Domain; the cast assumes
                // that model's provider is a WebListProvider.
                WebListProvider ListProvider = (WebListProvider)Domain[Provider.ModelNameBase + "List"].Provider;
                ListProvider.Items = items;

                // With no matches the list is emptied (count is 0) and an alert message is set;
                // both branches return the same empty collection.
                if (foundDataRows.Count == 0)
                {
                    Provider.AlertMessage = "没有过滤数据";
                    return foundDataRows;
                }

                return foundDataRows;
            }
        }

        /// <summary>
        /// 树形重建
        /// </summary>
        public void ResetTree()
        {
            string keyWords = Provider.KeyWords;

            //打开重建的页面
            WebWindowDefine window = new WebWindowDefine("重建树形", ResolveControlUrl("~/Modules/Entity/EntityTree/SelectFields.ascx"), true);
            // Opens the SelectFields control in a 320 by 330 modal window; the read of
            // Provider.KeyWords above has no effect on it.
            window.Width = 320;
            window.Height = 330;
            this.SendMessage(new MSGWindowOpen(window));
        }

        /// <summary>
        /// 更换视图
        /// </summary>
        public void ChangeView()
        {
            //重构树
            MSGResetEntityTree rest =
                Provider.DisPlayViewMode == 1 ?
               Reload("showEntityGroup", Provider.EntityGroupId, Provider.EntityViewId,
                DateTime.FromBinary(Provider.QueryVersionDate), null, null, null, null, Provider.TaskId, Provider.PeriodId, Provider.AreaCode)
                :
                Reload("showEntityView", Provider.EntityGroupId, Provider.EntityViewId,
                DateTime.FromBinary(Provider.QueryVersionDate), null, null, null, null, Provider.TaskId, Provider.PeriodId, Provider.AreaCode);
            //如果允许切换视图，记录这次切换影响这次任务的数据
            if (Provider.CanChangeView)
            {
                // The tree has already been rebuilt at this point: DisPlayViewMode 1 reloads as an
                // entity group, any other value as a plain view. Only when view switching is
                // allowed is the choice saved as the user's display profile for this task,
                // together with the view stored against its table id.
                if (Provider.DisPlayViewMode == 1)
                    EntityDisplayProfileManager.SaveProfile(Context.GetRolContext().UserID,
                        Provider.TaskId,
                        EntityDisplayProfileDefine.CreateInstanceForEntityGroup(Provider.EntityGroupId));
                else
                    EntityDisplayProfileManager.SaveProfile(Context.GetRolContext().UserID,
                        Provider.TaskId,
                        EntityDisplayProfileDefine.CreateInstanceForEntityView(Provider.EntityViewId));


                //保存区分码
                EntityViewProfile.SetProfileEntityView((EntityUtil.GetEntityViewDefine(Provider.EntityViewId).TableID), Provider.EntityViewId, Context.GetRolContext().UserID);
            }
            // The reset message is wrapped in MSChangeView; it is null when Reload could find no
            // entity with an operable form, and it is sent regardless.
            SendMessage(new MSChangeView(this, rest));
        }
        /// <summary>
        /// 获取可用的实体显示模式
        /// 可用的实体显示模式+默认显示的实体显示模式
        /// </summary>
        public void GetShowStyleItems(int taskIdToFindView)
        {
            // Fills Provider.AllViews with one four-string entry per view and per entity group of
            // the task: id, title, show flag, and the view id to display. Plain views carry "-1"
            // in the last slot because their own id already names the view.
            IList<EntityViewDefine> Views = EntityViewUtil.GetAllEntittyViews(Context, taskIdToFindView);
            IList<EntityGroupDefine> Groups = EntityViewUtil.GetAllEntittyGroups(Context, taskIdToFindView);

            // Views come first and groups follow, e.g. two views and one group give three entries
            // with the group at index 2, so the client can rely on that order.
            string[][] result = new string[Views.Count + Groups.Count][];
            int currentIndex = 0;
            for (int i = 0; i < Views.Count; i++)
            {
                result[currentIndex] = new string[] { Views[i].ID.ToString(), Views[i].Title, "showEntityView", "-1" };
                currentIndex++;
            }

            for (int j = 0; j < Groups.Count; j++)
            {
                int actualViewId = Groups[j].EntityViewID;
                // A group with view id 0 is shown through the task's default display view, falling
                // back to the task's default entity view when there is none; this lookup is
                // repeated for each such group.
                if (actualViewId == 0)
                {
                    EntityViewDefine defDisplayView = EntityViewUtil.FindDefaultDisplayEntityViewWithoutProfile(Context, taskIdToFindView) ??
                                                      EntityUtil.GetDefaultEntityViewWithoutProfile(Context, taskIdToFindView);
                    actualViewId = defDisplayView.ID;
                }
                result[currentIndex] = new string[] { Groups[j].ID.ToString(), Groups[j].Title, "showEntityGroup", actualViewId.ToString() };
                currentIndex++;
            }
            Provider.AllViews = result;

        }
        /// <summary>
        /// 刷新树
        /// </summary>
        public void RefreshTreeByShowId()
        {
            // Saves the chosen show target as the user's display profile for the task, then
            // rebuilds the tree with it. A positive ShowEntityGroupId means group display;
            // otherwise the view id is used.
            EntityDisplayProfileDefine profile = null;
            if (Provider.ShowEntityGroupId > 0)
            {
                profile = EntityDisplayProfileDefine.CreateInstanceForEntityGroup(Provider.ShowEntityGroupId);
            }
            else
            {
                profile = EntityDisplayProfileDefine.CreateInstanceForEntityView(Provider.ShowEntityViewId);
            }

            EntityDisplayProfileManager.SaveProfile(Context.GetRolContext().UserID,
                Provider.TaskId,
                profile);
            //重构树
            MSGResetEntityTree rest = Reload(Provider.ShowFlag, Provider.ShowEntityGroupId,
                                               Provider.ShowEntityViewId,
                                               DateTime.FromBinary(Provider.QueryVersionDate), null, null, null, null, null, Provider.TaskId, Provider.PeriodId, Provider.AreaCode);
            // As in ChangeView, the message may be null when no operable entity exists.
            SendMessage(new MSChangeView(this, rest));
        }

        /// <summary>
        /// 重新加载树格数据
        /// </summary>
        /// <remarks>c#的构造函数中调用含可选参数的函数，导致JSSDK的构造函数中可选参数丢失，暂时通过编译好的SDK处理“重新加载树格数据”这种情况。</remarks>
        public MSGResetEntityTree Reload(int entityViewId, DateTime queryVersionDate)
        {
            // A task id of -1 and null period and area mean the query is versioned by date and no
            // task-specific form check runs, since the full form only checks forms when taskId is
            // positive.
            return Reload(entityViewId, queryVersionDate, -1, null, null);
        }

        /// <summary>
        /// 以实体分类的方式重新加载树格
        /// </summary>
        /// <param name="entityViewId">树格对应的视图ID</param>
        /// <param name="queryVersionDate">查询版本日期，在进行版本选择时使用</param>
        /// <param name="entityGroupId">实体分类的ID</param>
        public MSGResetEntityTree Reload(int entityViewId, DateTime queryVersionDate, int entityGroupId)
        {
            // Forwards to the form that carries the entity group id in the message; task id 0 and
            // a null period select a version-date query with no row filter.
            return Reload(entityViewId, queryVersionDate, null, null, null,
                null,null, 0, null, null, entityGroupId);
        }
        
        /// <summary>
        /// Passes no root, selected or unfolded keys, so the selection is chosen by the full form
        /// from the profile or the tree roots.
        /// </summary>
        public MSGResetEntityTree Reload(int entityViewId,
                                         DateTime queryVersionDate,
                                         int taskId, string periodId, string areaCode)
        {
            return Reload(entityViewId, queryVersionDate, null, null, null, null, taskId, periodId, areaCode);
        }

        /// <summary>
        /// Adds a null row filter and reaches the plain-view implementation, which has no
        /// entity-group handling.
        /// </summary>
        public MSGResetEntityTree Reload(int entityViewId,
                                         DateTime queryVersionDate,
                                         string[] rootKeys,
                                         Dictionary<string, string[]> selectedKeys,
                                         string[] unfoldKeys,
                                         string evalScript,
                                         int taskId, string periodId, string areaCode)
        {
            return Reload(entityViewId, queryVersionDate, rootKeys, selectedKeys, unfoldKeys, evalScript, null, taskId, periodId, areaCode);
        }
        /// <summary>
        /// Adds a null row filter and reaches the show-flag implementation, which supports group
        /// display and the operable-form check.
        /// </summary>
        public MSGResetEntityTree Reload(string showFlag, int entityGroupId, int entityViewId,
                                         DateTime queryVersionDate,
                                         string[] rootKeys,
                                         Dictionary<string, string[]> selectedKeys,
                                         string[] unfoldKeys,
                                         string evalScript,
                                         int taskId, string periodId, string areaCode)
        {
            return Reload(showFlag, entityGroupId, entityViewId, queryVersionDate, rootKeys, selectedKeys,
                unfoldKeys, evalScript, null, taskId, periodId, areaCode);
        }
        /// <summary>
        /// Full reload that also handles entity groups. It selects a default entity (from the
        /// caller or the profile), resolves it inside the group when showFlag is "showEntityGroup",
        /// and checks that the entity has an operable form when a task and period are given. If
        /// not, it searches breadth-first for one that does. It returns null and sends nothing when
        /// no such entity exists; the Provider fields set at the start stay changed in that case.
        /// </summary>
        public MSGResetEntityTree Reload(
                                        string showFlag,
                                        int entityGroupId,
                                        int entityViewId,
                                        DateTime queryVersionDate,
                                        string[] rootKeys,
                                        Dictionary<string, string[]> selectedKeys,
                                        string[] unfoldKeys,
                                        string evalScript,
                                        string rowFilter,
                                        int taskId, string periodId, string areaCode
            )
        {
            //处理问题。在被选中状态下需要展开当前选择的节点。也就是经过这个方法以后，无论是否存在默认的记录，都是需要加展开Key的。
            //但是已经在rootKeys中定义了展开Key的，这里就不用再次定义了
            if (unfoldKeys == null && selectedKeys != null && selectedKeys.Count > 0)
            {
                // Only the first dictionary entry is used; its value, the ancestor path, becomes
                // the unfold list.
                unfoldKeys = selectedKeys.ElementAt(0).Value;
            }

            // Provider stores everything needed to rebuild the query later; __Filter, ChangeView
            // and OnLoad read these values back.
            Provider.EntityViewId = entityViewId;
            //再次加载的时候，视图类型不会切换，所以需要设定好视图类型
            if (showFlag == "showEntityGroup")
            {
                Provider.EntityGroupId = entityGroupId;
                Provider.DisPlayViewMode = 1;
            }
            else
            {
                Provider.DisPlayViewMode = 0;
            }
            Provider.TaskId = taskId;
            Provider.PeriodId = periodId;
            Provider.AreaCode = areaCode;
            // The date is kept as a binary long and decoded with DateTime.FromBinary by the other
            // methods.
            Provider.QueryVersionDate = queryVersionDate.ToBinary();

            //决定使用什么视图
            EntityViewDefine viewDefine = EntityUtil.GetEntityViewDefine(Provider.EntityViewId);
            IDataRow defaultdataRow = null;
            IEntityQuery query = null;
            IEntityTable table = null;
            IList<IDataRow> rootDataRows = null;
            //实体分类的相关变量
            IEntityGroupQuery entityGroupQuery = null;
            EntityGroupDefine entityGroupDefine = null;
            IList<string> allEntityKeys = null;//实体分类下的实体的ID。必须输入正确才行，否则可能递归获取子元素时死循环。
            string defaultEntityKeys = string.Empty;

            // The branch tests Provider.PeriodId, which was just set from periodId. Only the
            // version-date query receives the row filter and default task through properties; the
            // period query gets them as arguments.
            if (string.IsNullOrEmpty(Provider.PeriodId))
            {
                query = EntityUtil.NewEntityQuery(Context, viewDefine, queryVersionDate);
                query.RowFilter = rowFilter;
                query.DefaultTaskId = taskId;
            }
            else
            {
                query = EntityUtil.NewEntityQuery(Context, viewDefine, Provider.PeriodId, rowFilter, taskId);
            }
            query.DataAreaCode = areaCode;
            query.AuthorityOperations = Provider.AuthorityOperations;//树格结构中，可根据该属性判断树格过滤条目所需操作的权限
            // The table is not disposed here because it is handed to the message as EntityTable
            // for the receivers to use.
            table = query.ExecuteReader(Context);
            rootDataRows = table.GetRootRows();

            //查询默认的数据
            if (selectedKeys == null && Provider.IsDefaultSelectLastEntity || 
                selectedKeys != null && selectedKeys.Keys.Count > 0)
            {
                // With caller keys, the first key is the default; otherwise the entity last used
                // by the user is read from the profile. FindByEntityKey may find nothing, leaving
                // defaultdataRow null.
                defaultEntityKeys = (selectedKeys == null) ?  DataInputEntityTreeModel.GetDefaultEntityFromProfile(Context) : selectedKeys.Keys.ElementAt(0);
                if (!string.IsNullOrEmpty(defaultEntityKeys))
                {
                    defaultdataRow = table.FindByEntityKey(defaultEntityKeys);
                }
            }
            // Counts every row of the view; group display replaces this with the number of
            // entities in the group, and the message reports it as AllEntityCount.
            int tempEntityCount = table.GetAllRows().Count;
            //如果是按实体分类显示
            if (showFlag == "showEntityGroup")
            {
                //暂时不依赖于默认单位重新设置树的视图
                defaultdataRow = null;
                //获取实体分类表的表头及其视图
                entityGroupQuery = EntityGroupFactory.GetEntityGroupQueryInstance();
                // When the factory returns no group query, the group variables stay null and the
                // tree falls back to the view's own root rows with no default row.
                if (entityGroupQuery != null)
                {
                    entityGroupQuery.Context = Context;
                    entityGroupQuery.EntityView = viewDefine;
                    entityGroupQuery.DefaultTaskId = taskId;
                    entityGroupQuery.FilterRowByAuthority = true;
                    entityGroupQuery.PeriodData = periodId;
                    entityGroupDefine = entityGroupQuery.QueryGroupByID(entityGroupId, Context.GetRolContext().UserID);
                    allEntityKeys = entityGroupQuery.QueryEntitysByGroupID(entityGroupId, Context, viewDefine, Context.GetRolContext().UserID);
                    // Roots and children in group mode come from the group query restricted to
                    // allEntityKeys, not from the view table's hierarchy.
                    tempEntityCount = allEntityKeys.Count;
                    //设置树形表格根节点信息
                    rootDataRows = entityGroupQuery.QueryRootEntitysByGroup(allEntityKeys, entityGroupDefine, Context, viewDefine, Context.GetRolContext().UserID);
                    //设置默认展开的节点信息
                    if (!string.IsNullOrEmpty(defaultEntityKeys))
                    {
                        // The default entity must be found again by walking the group's hierarchy,
                        // because its position there differs from the view table.
                        defaultdataRow = GetDefaultDataRowOnGroup(defaultEntityKeys, rootDataRows, entityGroupQuery, entityGroupDefine, viewDefine, allEntityKeys);
                    }

                }
            }

            // Both flags start true so that, without a task and period, no form check runs and the
            // chosen node is accepted as is.
            bool selectedDefaultNodeCanOper = true;
            bool defaultNodeCanOper = true;
            if (defaultdataRow != null)
            {
                if (taskId > 0 && !string.IsNullOrEmpty(periodId))
                {
                    //组织机构：选择实体之前有个机构加载提示框，用于加载机构的节点下的表单是否存在，所以此处始终检查机构节点l及其子节点全部可以重机构提示框的所有表单中选择一张可操作的表单
                    defaultNodeCanOper = this.CheckVisibleFormUnderEntity(defaultdataRow.EntityKeyData);
                }
                if (defaultNodeCanOper)
                {
                    // The selected entry maps the entity to its unfold path, e.g. entity C under A
                    // and B gives {C: [A, B]}, with the root key prepended when HasRootNode.
                    unfoldKeys = SetUnfoldKeys(defaultdataRow);
                    selectedKeys = new Dictionary<string, string[]>()
                    {
                        {defaultdataRow.EntityKeyData, unfoldKeys}
                    };
                }
            }
            else
            {
                //如果没有设置过，则选中根节点
                if (Provider.HasRootNode)
                {
                    // Whenever no default row was resolved, a caller-supplied selectedKeys is
                    // replaced by the first of these choices that applies: the root node key, the
                    // first root key given, or the first root row.
                    selectedKeys = new Dictionary<string, string[]>()
                    {
                        {"$root_0AZ$", new string[0]}
                    };
                }
                else if (rootKeys != null && rootKeys.Length > 0)
                {
                    selectedKeys = new Dictionary<string, string[]>()
                    {
                        {rootKeys[0], new string[0]}
                    };
                }
                else if (rootDataRows != null && rootDataRows.Count > 0)
                {
                    selectedKeys = new Dictionary<string, string[]>()
                    {
                        {rootDataRows[0].EntityKeyData, new string[0]}
                    };
                }
                //如果是选择节点加载的提示框，则检查节点下的表单（机构情况），否则不用检查（默认指定一个节点）
                if (selectedKeys != null && selectedKeys.Count > 0 && taskId > 0 && !string.IsNullOrEmpty(periodId))
                {
                    // The fallback selection is checked for an operable form only when a task and
                    // period are given; an empty selection skips the check.
                    selectedDefaultNodeCanOper = this.CheckVisibleFormUnderEntity(selectedKeys.Keys.ElementAt(0));
                }
            }
            // Either the resolved default entity or the fallback selection has no operable form,
            // so a breadth-first search for the nearest entity that has one replaces the
            // selection.
            if ((defaultdataRow != null && !defaultNodeCanOper) || !selectedDefaultNodeCanOper)
            {
                //设置一个可操作表单的单位，在表单加载之前设置
                IDataRow forceViewDataRow = null;
                if (showFlag == "showEntityView")
                {
                    forceViewDataRow = GetForceViewKeyOnView(rootDataRows, table);
                }
                else if (showFlag == "showEntityGroup")
                {
                    forceViewDataRow = GetForceViewKeyOnGroup(rootDataRows, entityGroupQuery, entityGroupDefine, viewDefine, allEntityKeys);
                }
                if (forceViewDataRow != null)
                {
                    unfoldKeys = SetUnfoldKeys(forceViewDataRow);
                    selectedKeys = new Dictionary<string, string[]>()
                    {
                        {forceViewDataRow.EntityKeyData, unfoldKeys}
                    };
                }
                else
                {
                    // Returning null here means no message is sent and DSLoaded stays as it was;
                    // ChangeView and RefreshTreeByShowId pass the null on.
                    return null;
                }
            }



            string forceViewKey = null;
            //先选择需要执行的actionKey,如果没有选择的，则根据不同的视图，要求不同的视图
            if (selectedKeys != null && selectedKeys.Count > 0)
            {
                // The force view key is the first unfold key when there is one, else the selected
                // key itself: {B: [A]} gives "A", {B: []} gives "B".
                string defaultKey = selectedKeys.Keys.ElementAt(0);
                string[] defaultSubKeys = selectedKeys[defaultKey];
                if (defaultSubKeys != null && defaultSubKeys.Length > 0)
                {
                    forceViewKey = defaultSubKeys[0];
                }
                else
                {
                    forceViewKey = defaultKey;
                }
            }
            // The message carries the query and the open table along with the keys, so receivers
            // can render from the same data without querying again.
            MSGResetEntityTree rest = new MSGResetEntityTree
                                                           {
                                                               EntityViewId =
                                                                   entityViewId,
                                                               QueryVersionDate =
                                                                   queryVersionDate.ToBinary(),
                                                               TaskId = taskId,
                                                               PeriodId = periodId,
                                                               AreaCode = areaCode,
                                                               RowFilter = rowFilter,
                                                               RootKeys = rootKeys,
                                                               SelectedKeys =
                                                                   selectedKeys,
                                                               UnfoldedKeys =
                                                                   unfoldKeys,
                                                               HasRootNode =
                                                                   Provider
                                                                   .HasRootNode,
                                                               EvalScript =
                                                                   evalScript ??
                                                                   new
                                                                       WebDataSet.
                                                                       Reload(),
                                                               ModelNameBase =
                                                                   Provider.
                                                                       ModelNameBase,
                                                               ForceViewKey = forceViewKey,
                                                               BindDS =
                                                                   Provider
                                                                   .BindDS,
                                                               EntityViewDefine
                                                                   = viewDefine,
                                                               EntityQuery = query,
                                                               AuthorityOperations = Provider.AuthorityOperations,
                                                               EntityTable =
                                                                    table,
                                                               AllEntityCount =
                                                                   tempEntityCount,
                                                           };
            // Group id is set only in group mode; AllEntityCount already holds the same group
            // count from the initializer.
            if (showFlag == "showEntityGroup")
            {
                rest.EntityGroupId = entityGroupId;
				rest.AllEntityCount = tempEntityCount;
            }
            SendMessage(rest);
            // Marks the data as loaded so OnLoad does not load it again.
            Provider.DSLoaded = true;
            //比较全面的显示方案
            TableDefine td = EntityUtil.GetTableDefine(viewDefine.TableID);
            // The list of switchable views is built only for entity tables when switching is
            // allowed. With a task, it lists the task's views and groups; without one, every view
            // on the table, each tagged "showEntityView". Otherwise switching is turned off
            // through SetCanChangeView.
            if (Provider.CanChangeView && (td.Kind == TableKind.EntityTable))
            {

                if (taskId > 0)
                {
                    GetShowStyleItems(taskId);
                }
                else
                {
                    List<EntityViewDefine> allView = EntityUtil.GetAllViewsByTableId(viewDefine.TableID);
                    string[][] tempArr = new string[allView.Count][];

                    for (int i = 0; i < allView.Count; i++)
                    {
                        tempArr[i] = new string[] { allView[i].ID.ToString(), allView[i].Title, "showEntityView", "-1" };
                    }


                    Provider.AllViews = tempArr;

                }

            }
            else
            {
                Provider.SetCanChangeView = "false";
            }
            return rest;
        }

        /// <summary>
        /// Returns the ancestor path of a row to unfold, e.g. path [A, B] with HasRootNode becomes
        /// [root key, A, B]; without a root node the row's own path array is returned.
        /// </summary>
        private string[] SetUnfoldKeys(IDataRow selectedDataRow)
        {
            string[] parentDataKeys = selectedDataRow.ParentsEntityKeyDataPath;
            //如果根节点的键值不为空
            if (Provider.HasRootNode)
            {
                string[] result = new string[parentDataKeys.Length + 1];
                result[0] = "$root_0AZ$";
                Array.Copy(parentDataKeys, 0, result, 1, parentDataKeys.Length);
                parentDataKeys = result;
            }
            return parentDataKeys;
        }

        /// <summary>
        /// 实体分类下获得默认的节点
        /// </summary>
        /// <param name="defaultEntityKeys">默认的实体ID</param>        
        /// <param name="rootDataRows">实体分类的根实体值</param>
        private IDataRow GetDefaultDataRowOnGroup(string defaultEntityKeys, IList<IDataRow> rootDataRows, 
                                                  IEntityGroupQuery groupQuery, EntityGroupDefine groupDefine,
                                                  EntityViewDefine viewDefine, IList<string> allEntityKeys)
        {
            // Any missing input yields null, which the caller treats as no default row.
            if (string.IsNullOrEmpty(defaultEntityKeys) || rootDataRows == null || groupQuery == null ||
                groupDefine == null || viewDefine == null || allEntityKeys == null)
            {
                return null;
            }
            IDataRow targetedRow = null;
            //根节点下，查找匹配的实体ID
            System.Collections.Queue q = new System.Collections.Queue();
            foreach (IDataRow drow in rootDataRows)
            {
                q.Enqueue(drow);
            }
            IDataRow curDataRow;
            IList<IDataRow> childDataRows;
            while (q.Count > 0)
            {
                curDataRow = (IDataRow)q.Peek();
                // Keys are compared with string.Equals, which is ordinal and case-sensitive.
                if (curDataRow.EntityKeyData.Equals(defaultEntityKeys))
                {
                    targetedRow = curDataRow;
                    break;
                }
                q.Dequeue();
                childDataRows = groupQuery.QueryChildEntitysInGroup(allEntityKeys, groupDefine, curDataRow.EntityKeyData, Context, viewDefine, Context.GetRolContext().UserID);
                foreach (IDataRow drow in childDataRows)
                {
                    q.Enqueue(drow);
                }
            }
            return targetedRow;
        }

        /// <summary>
        /// True when the entity has at least one operable form for the stored task, period and area
        /// under the active conditions. Ids at or below zero do not count, e.g. [-1, 0, 12] leaves
        /// [12] and returns true.
        /// </summary>
        private bool CheckVisibleFormUnderEntity(string entityKey)
        {
            int taskId = Provider.TaskId;
            string periodid = Provider.PeriodId;
            string areaCode = Provider.AreaCode;

            INameValueProvider masterKeys = DataInputCommon.CreateMasterKeys(Context, taskId, entityKey, periodid);
            NameValueSet keys = (NameValueSet)masterKeys;
            List<Int32> formIDList = DataInputCommon.GetCanOperFormsByActiveCond(Context, keys, areaCode, taskId, 0);
            //清除ID为负的表单
            for (int i = formIDList.Count - 1; i >= 0; i--)
            {
                if (formIDList[i] <= 0)
                {
                    formIDList.RemoveAt(i);
                }
            }
            if (formIDList.Count <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Breadth-first search from the roots for the first entity with an operable form. Children
        /// come from the view table or the group query depending on showFlag, and an unknown flag
        /// gives no children, so only the roots are tried.
        /// </summary>
        private IDataRow GetVisibleFormOfEntity(string showFlag, IList<IDataRow> rootDataRows, IEntityTable entityTable, IEntityGroupQuery entityGroupQuery, EntityGroupDefine entityGroup, EntityViewDefine entityViewDefine, IList<string> allEntityKeysInGroup)
        {
            if (rootDataRows == null || rootDataRows.Count <= 0 || string.IsNullOrEmpty(showFlag))
            {
                return null;
            }
            IDataRow targetedRow = null;
            //根节点下，查找匹配的实体ID
            System.Collections.Queue q = new System.Collections.Queue();
            foreach (IDataRow drow in rootDataRows)
            {
                q.Enqueue(drow);
            }
            IDataRow curDataRow;
            bool curVisible; 
            IList<IDataRow> childDataRows;
            while (q.Count > 0)
            {
                curDataRow = (IDataRow)q.Peek();
                // Each visited node runs a form query through CheckVisibleFormUnderEntity, so a
                // large tree with no operable form queries every node.
                curVisible = this.CheckVisibleFormUnderEntity(curDataRow.EntityKeyData);
                if (curVisible)
                {
                    targetedRow = curDataRow;
                    break;
                }
                q.Dequeue();
                childDataRows = new List<IDataRow>();
                switch (showFlag)
                {
                    case "showEntityView":
                        childDataRows = entityTable.GetChildRows(curDataRow.EntityKeyData);
                        break;
                    case "showEntityGroup":
                        childDataRows = entityGroupQuery.QueryChildEntitysInGroup(allEntityKeysInGroup, entityGroup, curDataRow.EntityKeyData, Context, entityViewDefine, Context.GetRolContext().UserID);
                        break;
                }
                foreach (IDataRow drow in childDataRows)
                {
                    q.Enqueue(drow);
                }
            }
            return targetedRow;
        }

        /// <summary>
        /// Returns null unless all group inputs are present, so a failed group query setup makes
        /// the show-flag Reload return null when a form check fails.
        /// </summary>
        private IDataRow GetForceViewKeyOnGroup(IList<IDataRow> rootDataRows, IEntityGroupQuery entityGroupQuery, EntityGroupDefine entityGroup, EntityViewDefine entityViewDefine, IList<string> allEntityKeysInGroup)
        {
            if (entityGroupQuery == null || entityGroup == null || entityViewDefine == null || allEntityKeysInGroup == null)
            {
                return null;
            }
            return this.GetVisibleFormOfEntity("showEntityGroup", rootDataRows, null, entityGroupQuery, entityGroup, entityViewDefine, allEntityKeysInGroup);
        }

        /// <summary>
        /// Plain-view variant: children are read from the already loaded entity table.
        /// </summary>
        private IDataRow GetForceViewKeyOnView(IList<IDataRow> rootDataRows, IEntityTable entityTable)
        {
            if (entityTable == null)
            {
                return null;
            }
            return this.GetVisibleFormOfEntity("showEntityView", rootDataRows, entityTable, null, null, null, null);
        }

        /// <summary>
        /// Plain-view reload without group display or form checks. Caller-supplied selectedKeys are
        /// always kept; the last-used entity is chosen only when none were given and it exists in
        /// the table. Otherwise the root node, the first root key or the first root row is
        /// selected. DisPlayViewMode and EntityGroupId on Provider are left as they were.
        /// </summary>
        public MSGResetEntityTree Reload(int entityViewId,
                                         DateTime queryVersionDate,
                                         string[] rootKeys,
                                         Dictionary<string, string[]> selectedKeys,
                                         string[] unfoldKeys,
                                         string evalScript,
                                         string rowFilter, int taskId,
                                         string periodId, string areaCode)
        {
            //已选中的节点需要展开
            if (unfoldKeys == null && selectedKeys != null && selectedKeys.Count > 0)
            {
                unfoldKeys = selectedKeys.ElementAt(0).Value;
            }

            Provider.EntityViewId = entityViewId;
            Provider.TaskId = taskId;
            Provider.PeriodId = periodId;
            Provider.AreaCode = areaCode;
            Provider.QueryVersionDate = queryVersionDate.ToBinary();

            EntityViewDefine currentView = EntityUtil.GetEntityViewDefine(Provider.EntityViewId);
            IEntityQuery entityQuery = null;
            if (string.IsNullOrEmpty(Provider.PeriodId))
            {
                entityQuery = EntityUtil.NewEntityQuery(Context, currentView, queryVersionDate);
                entityQuery.RowFilter = rowFilter;
                entityQuery.DefaultTaskId = taskId;
            }
            else
            {
                entityQuery = EntityUtil.NewEntityQuery(Context, currentView, Provider.PeriodId, rowFilter, taskId);
            }
            entityQuery.DataAreaCode = areaCode;
            entityQuery.AuthorityOperations = Provider.AuthorityOperations;
            // The table stays open because it travels in the message.
            IEntityTable entityTable = entityQuery.ExecuteReader(Context);

            //未指定选中节点时，选中上次使用的单位
            if (selectedKeys == null && Provider.IsDefaultSelectLastEntity)
            {
                string lastEntityKey = DataInputEntityTreeModel.GetDefaultEntityFromProfile(Context);
                if (!string.IsNullOrEmpty(lastEntityKey))
                {
                    IDataRow lastDataRow = entityTable.FindByEntityKey(lastEntityKey);
                    if (lastDataRow != null)
                    {
                        // Unfold path and selection are built the same way as in the group-aware
                        // form, with the root key prefixed when HasRootNode.
                        unfoldKeys = SetUnfoldKeys(lastDataRow);
                        selectedKeys = new Dictionary<string, string[]>()
                        {
                            {lastDataRow.EntityKeyData, unfoldKeys}
                        };
                    }
                }
            }

            if (selectedKeys == null)
            {
                if (Provider.HasRootNode)
                {
                    selectedKeys = new Dictionary<string, string[]>()
                    {
                        {"$root_0AZ$", new string[0]}
                    };
                }
                else if (rootKeys != null && rootKeys.Length > 0)
                {
                    selectedKeys = new Dictionary<string, string[]>()
                    {
                        {rootKeys[0], new string[0]}
                    };
                }
                else
                {
                    IList<IDataRow> topRows = entityTable.GetRootRows();
                    if (topRows.Count > 0)
                    {
                        selectedKeys = new Dictionary<string, string[]>()
                        {
                            {topRows[0].EntityKeyData, new string[0]}
                        };
                    }
                }
            }

            string viewKey = null;
            if (selectedKeys != null && selectedKeys.Count > 0)
            {
                string firstKey = selectedKeys.Keys.ElementAt(0);
                string[] subKeys = selectedKeys[firstKey];
                // Same rule as the other forms: the first unfold key when present, else the
                // selected key.
                viewKey = (subKeys != null && subKeys.Length > 0) ? subKeys[0] : firstKey;
            }

            MSGResetEntityTree message = new MSGResetEntityTree
            {
                EntityViewId = entityViewId,
                QueryVersionDate = queryVersionDate.ToBinary(),
                TaskId = taskId,
                PeriodId = periodId,
                AreaCode = areaCode,
                RowFilter = rowFilter,
                RootKeys = rootKeys,
                SelectedKeys = selectedKeys,
                UnfoldedKeys = unfoldKeys,
                HasRootNode = Provider.HasRootNode,
                EvalScript = evalScript ?? new WebDataSet.Reload(),
                ModelNameBase = Provider.ModelNameBase,
                ForceViewKey = viewKey,
                BindDS = Provider.BindDS,
                EntityViewDefine = currentView,
                EntityQuery = entityQuery,
                AuthorityOperations = Provider.AuthorityOperations,
                EntityTable = entityTable,
            };
            // Sending the message before setting DSLoaded means a receiver that fails does not
            // mark the tree as loaded.
            SendMessage(message);
            Provider.DSLoaded = true;

            TableDefine tableDefine = EntityUtil.GetTableDefine(currentView.TableID);
            // Same view list rule as the group-aware form.
            if (Provider.CanChangeView && (tableDefine.Kind == TableKind.EntityTable))
            {
                if (taskId > 0)
                {
                    GetShowStyleItems(taskId);
                }
                else
                {
                    List<EntityViewDefine> tableViews = EntityUtil.GetAllViewsByTableId(currentView.TableID);
                    string[][] viewItems = new string[tableViews.Count][];
                    for (int i = 0; i < tableViews.Count; i++)
                    {
                        viewItems[i] = new string[] { tableViews[i].ID.ToString(), tableViews[i].Title, "showEntityView", "-1" };
                    }
                    Provider.AllViews = viewItems;
                }
            }
            else
            {
                Provider.SetCanChangeView = "false";
            }
            return message;
        }

        /// <summary>
        /// Plain-view reload that also records entityGroupId in the message; the group id does not
        /// change which rows are queried or selected. The selection rules match the plain-view
        /// form, with the unfold path built inline instead of through SetUnfoldKeys.
        /// </summary>
        public MSGResetEntityTree Reload(int entityViewId,
                                        DateTime queryVersionDate,
                                        string[] rootKeys,
                                        Dictionary<string, string[]> selectedKeys,
                                        string[] unfoldKeys,
                                        string evalScript,
                                        string rowFilter, int taskId,
                                        string periodId, string areaCode, int entityGroupId)
        {
            //处理问题。在被选中状态下需要展开当前选择的节点。也就是经过这个方法以后，无论是否存在默认的记录，都是需要加展开Key的。但是已经在rootKeys中定义了展开Key的，这里就不用再次定义了
            if (unfoldKeys == null && selectedKeys != null && selectedKeys.Count > 0)
            {
                unfoldKeys = selectedKeys.ElementAt(0).Value;
            }

            Provider.EntityViewId = entityViewId;
            Provider.TaskId = taskId;
            Provider.PeriodId = periodId;
            Provider.AreaCode = areaCode;
            Provider.QueryVersionDate = queryVersionDate.ToBinary();
            //决定使用什么视图
            EntityViewDefine viewDefine = EntityUtil.GetEntityViewDefine(Provider.EntityViewId);
            IEntityQuery query = null;
            if (string.IsNullOrEmpty(Provider.PeriodId))
            {
                query = EntityUtil.NewEntityQuery(Context, viewDefine, queryVersionDate);
                query.RowFilter = rowFilter;
                query.DefaultTaskId = taskId;
            }
            else
            {
                query = EntityUtil.NewEntityQuery(Context, viewDefine, Provider.PeriodId, rowFilter, taskId);
            }
            query.AuthorityOperations = Provider.AuthorityOperations;
            query.DataAreaCode = areaCode;
            IEntityTable table = query.ExecuteReader(Context);

            //如果还没有选择默认节点，进行一次检查
            if (selectedKeys == null && Provider.IsDefaultSelectLastEntity)
            {
                string defaultKey = null;
                defaultKey = DataInputEntityTreeModel.GetDefaultEntityFromProfile(Context);
                if (!string.IsNullOrEmpty(defaultKey))
                {
                    IDataRow defaultdataRow = table.FindByEntityKey(defaultKey);
                    if (defaultdataRow != null)
                    {
                        // The same result as SetUnfoldKeys, e.g. path [A] with HasRootNode gives
                        // [root key, A].
                        unfoldKeys = defaultdataRow.ParentsEntityKeyDataPath;
                        //如果根节点的键值不为空
                        if (Provider.HasRootNode)
                        {
                            string[] result = new string[unfoldKeys.Length + 1];
                            result[0] = "$root_0AZ$";
                            Array.Copy(unfoldKeys, 0, result, 1, unfoldKeys.Length);
                            unfoldKeys = result;
                        }
                        selectedKeys = new Dictionary<string, string[]>()
                        {
                            {defaultdataRow.EntityKeyData, unfoldKeys}
                        };
                    }
                }
            }

            if (selectedKeys == null)
            {
                if (Provider.HasRootNode)
                {
                    selectedKeys = new Dictionary<string, string[]>()
                    {
                        {"$root_0AZ$", new string[0]}
                    };
                }
                else if (rootKeys != null && rootKeys.Length > 0)
                {
                    selectedKeys = new Dictionary<string, string[]>()
                    {
                        {rootKeys[0], new string[0]}
                    };
                }
                else
                {
                    IList<IDataRow> dataRows = table.GetRootRows();
                    if (dataRows.Count > 0)
                    {
                        selectedKeys = new Dictionary<string, string[]>()
                        {
                            {dataRows[0].EntityKeyData, new string[0]}
                        };
                    }
                }
            }

            string forceViewKey = null;
            //先选择需要执行的actionKey,如果没有选择的，则根据不同的视图，要求不同的视图
            if (selectedKeys != null && selectedKeys.Count > 0)
            {
                string defaultKey = selectedKeys.Keys.ElementAt(0);
                string[] defaultSubKeys = selectedKeys[defaultKey];
                if (defaultSubKeys != null && defaultSubKeys.Length > 0)
                {
                    forceViewKey = defaultSubKeys[0];
                }
                else
                {
                    forceViewKey = defaultKey;
                }
            }

            // Unlike the group-aware form, AllEntityCount is not set in this message.
            MSGResetEntityTree rest = new MSGResetEntityTree
                                                {
                                                    EntityGroupId = entityGroupId,
                                                    EntityViewId =
                                                        entityViewId,
                                                    QueryVersionDate =
                                                        queryVersionDate.
                                                        ToBinary(),
                                                    TaskId = taskId,
                                                    PeriodId = periodId,
                                                    AreaCode = areaCode,
                                                    RowFilter = rowFilter,
                                                    RootKeys = rootKeys,
                                                    SelectedKeys =
                                                        selectedKeys,
                                                    UnfoldedKeys =
                                                        unfoldKeys,
                                                    HasRootNode =
                                                        Provider.
                                                        HasRootNode,
                                                    EvalScript =
                                                        evalScript ??
                                                        new
                                                            WebDataSet.
                                                            Reload(),
                                                    ModelNameBase =
                                                        Provider.
                                                            ModelNameBase,
                                                    ForceViewKey = forceViewKey,
                                                    BindDS =
                                                        Provider.
                                                        BindDS,
                                                    EntityViewDefine
                                                        = viewDefine,
                                                    EntityQuery = query,
                                                    EntityTable =
                                                        table,
                                                };
            SendMessage(rest);
            Provider.DSLoaded = true;
            //比较全面的显示方案
            TableDefine td = EntityUtil.GetTableDefine(viewDefine.TableID);
            if (Provider.CanChangeView && (td.Kind == TableKind.EntityTable))
            {

                if (taskId > 0)
                {
                    GetShowStyleItems(taskId);
                }
                else
                {
                    List<EntityViewDefine> allView = EntityUtil.GetAllViewsByTableId(viewDefine.TableID);
                    string[][] tempArr = new string[allView.Count][];

                    for (int i = 0; i < allView.Count; i++)
                    {
                        tempArr[i] = new string[] { allView[i].ID.ToString(), allView[i].Title, "showEntityView", "-1" };
                    }


                    Provider.AllViews = tempArr;

                }

            }
            else
            {
                Provider.SetCanChangeView = "false";
            }
            return rest;
        }

        /// <summary>
        /// First load of the tree on a request that is not a postback, when a view is configured
        /// and nothing has been loaded yet. A configured DefaultEntityKey is selected and its
        /// ancestors unfolded when it exists in the view.
        /// </summary>
        public override void OnLoad(HttpContext context)
        {
            if (IsPostBack)
            {
                return;
            }

            if (Provider.EntityViewId <= 0)
            {
                return;
            }

            // DSLoaded is set by every Reload that sends a message, so any earlier reload in the
            // same model suppresses this one.
            if (Provider.DSLoaded == true)
            {
                return;
            }
            try
            {
                string[] unfoldKeys = null;
                if (Provider.EntityViewId > 0 && !string.IsNullOrEmpty(Provider.DefaultEntityKey))
                {
                    IDataRow defaultdataRow = null;
                    EntityViewDefine viewDefine = EntityUtil.GetEntityViewDefine(Provider.EntityViewId);
                    // This lookup always uses a version-date query, even when a period is stored,
                    // and only reads the default row's ancestor path.
                    IEntityQuery query = EntityUtil.NewEntityQuery(Context, viewDefine, DateTime.FromBinary(Provider.QueryVersionDate));
                    query.AuthorityOperations = Provider.AuthorityOperations;

                    query.DataAreaCode = Provider.AreaCode;

                    IEntityTable table = query.ExecuteReader(Context);
                    defaultdataRow = table.FindByEntityKey(Provider.DefaultEntityKey);
                    if (defaultdataRow != null)
                    {
                        // The path is used without the root key prefix that SetUnfoldKeys would
                        // add.
                        unfoldKeys = defaultdataRow.ParentsEntityKeyDataPath;
                    }
                }
                if (unfoldKeys == null)
                {
                    // Without a resolvable default key the reload chooses the selection itself.
                    this.Reload(Provider.EntityViewId, DateTime.FromBinary(Provider.QueryVersionDate), Provider.TaskId, Provider.PeriodId, Provider.AreaCode);
                }
                else
                {
                    Dictionary<string, string[]> selectedKeys = new Dictionary<string, string[]>();
                    selectedKeys.Add(Provider.DefaultEntityKey, unfoldKeys);
                    // The default key maps to its ancestor path and the same path is passed as
                    // unfold keys.
                    this.Reload(Provider.EntityViewId, DateTime.FromBinary(Provider.QueryVersionDate), null, selectedKeys, unfoldKeys, null, Provider.TaskId, Provider.PeriodId, Provider.AreaCode);
                }
            }
            catch (Exception e)
            {
                // Any failure is only written to the debug output; DSLoaded stays false if it
                // happened before the message was sent, so a later load attempt is not blocked.
                System.Diagnostics.Debug.WriteLine(e);
            }
        }          
    }

    #endregion
}
