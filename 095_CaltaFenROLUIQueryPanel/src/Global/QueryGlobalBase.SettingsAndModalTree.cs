/*
 * Opens the query studio's setting dialogs, builds the drag-item lists for the query panel, and
 * selects the current template in the template tree. Each dialog method builds a control URL,
 * sizes a WebWindowDefine and sends it as an MSGWindowOpen message. HotFieldSetForm first checks
 * that the owning block has a measure drag with select items, then passes the block and drag ids
 * through Domain.UserState. GetAllItems and GetAllCalibers turn views and calibers from the
 * runtime controllers into QueryDragDefine entries and return them as a JSON string. InitModalTree
 * walks group parents with getPath to mark the template and its folders, and the explicit
 * IQueryServices members forward to the base studio.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.QueryPanel.Block;
using CaltaFen.Framework;

using CaltaFen.ROL.FormDataIO;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.QueryPanel.Plugin;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.Query.Caliber;
using CaltaFen.ROL.UI.EntityTree;
using FieldDefine = CaltaFen.ROL.Definitions.FieldDefine;
using TableDefine = CaltaFen.ROL.Definitions.TableDefine;
using CaltaFen.ROL.UI.Common.Utils;
using QueryParameter = System.Collections.Generic.Dictionary<string, CaltaFen.ROL.Query.QueryModal.QueryFormularVarDefine>;
using CaltaFen.ROL.Query.DataAccess.Cache;
using CaltaFen.ROL.UI.Model.DataBind;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.QueryPanel.Common;
using static CaltaFen.ROL.UI.Controls.Data.WebDataSet;
using CaltaFen.ROL.UI.QueryPanel.ControlServices;

namespace CaltaFen.ROL.UI.QueryPanel.Global
{
    public partial class QueryGlobalBase<T> : StudioBase<T>, IQueryGlobalBase, IPluggableQueryStudio, IStudio, IQueryServices, IPluginModel where T : class, IQueryGlobalBaseProvider
    {
        /// <summary>
        /// Opens the measure parameter dialog for the block named by Provider.OwnblockId. It does
        /// so only when that block exists, holds a MeasureField drag and the workspace returns a
        /// non-empty select-item array for it. A missing block or a missing measure drag returns
        /// without any message. A null or empty item array shows a message instead of the window.
        /// </summary>
        public void HotFieldSetForm()
        {
            int allowModiflag = 0;
            string ownblockId = "";
            String transBlockId = Provider.TransBlockId;
            Hashtable unValueList = new Hashtable();
            unValueList.Clear();
            unValueList.Add(QueryDragType.OneHier, QueryDragType.OneHier);
            unValueList.Add(QueryDragType.MeasureField, QueryDragType.MeasureField);
            unValueList.Add(QueryDragType.MeasureGroup, QueryDragType.MeasureGroup);

            ownblockId = Provider.OwnblockId;
            int blockId = 0, dragid = 0;
            String dragTitle = "";
            //根据并发前的块获取块对象
            QueryBlockItem tempBlcokInfo = Workspace.FindQueryBlock( int.Parse(ownblockId));
            if (tempBlcokInfo != null)
            {
                blockId = tempBlcokInfo.BlockId;
                // Only the first MeasureField drag is used; the break stops the scan, so any later
                // measure drags in the same block are ignored.
                foreach (QueryDragDefine dragDefin in tempBlcokInfo.QueryDrags)
                {
                    if (dragDefin.DragType == QueryDragType.MeasureField)
                    {
                        dragid = dragDefin.Id;
                        dragTitle = dragDefin.Title;
                        break;
                    }
                }
                // A dragid of 0 means no measure drag was found, and the method ends here without
                // telling the user.
                if (dragid != 0)
                {
                    //查询区实体MEASURE类型的SELECTITEM
                    QuerySelectItem[] itemList = CaltaFen.ROL.UI.QueryPanel.Workspace.QueryWorkspace.QuerySelectItems(blockId, dragid);
                    int totalWho = 0;
                    if (itemList != null)
                    {
                        // The loop leaves totalWho equal to itemList.Length, so an empty array
                        // reaches the message below.
                        for (int i = 0; i < itemList.Length; i++)
                        {
                            totalWho = totalWho + 1;
                        }
                        if (totalWho <= 0)
                        {
                            ClientMessageBox("不包含数值型指标，无法设置！");
                            return;
                        }
                        String ownerId = ownblockId;
                        string appPath = HttpContext.Request.ApplicationPath;
                        // The application path is dropped when it is the root. With appPath "/"
                        // the path starts at "/Modules", and with "/app" it becomes
                        // "/app/Modules/...". The trailing {0} receives the query string built
                        // next.
                        String formUrl = (appPath == "/" ? "" : appPath) + "/Modules/Query/QueryPanel/Common/QueryDragFieldSet.ascx{0}";
                        // Because allowModiflag stays 0, "&FromFlag=0" is always appended. An
                        // empty drag title falls back to the default label. OwnerId is left out
                        // when the owner id is "0". For example, owner "5" and title "A" give
                        // "?Title=A&FromFlag=0&SetMode=1&OwnerId=5&TransBlock=" followed by the
                        // trans block id.
                        formUrl = String.Format(formUrl, "?Title=" + System.Web.HttpUtility.UrlEncode(string.IsNullOrEmpty(dragTitle) ? "指标" : dragTitle) + (allowModiflag == 0 ? "&FromFlag=0" : "") + "&SetMode=1" + (ownerId == "0" ? "" : "&OwnerId=" + ownerId) + "&TransBlock=" + transBlockId);
                        int width = 700, height = 480;
                        // Stores the block and drag ids joined by an underscore, e.g. block 12 and
                        // drag 3 give "12_3". This is written to user state before the window is
                        // opened.
                        Domain.UserState["BlockDragID"] = blockId + "_" + dragid;
                        WebWindowDefine formWin = new WebWindowDefine("设置指标参数", ResolveControlUrl(formUrl));
                        formWin.Height = height;
                        formWin.Width = width;
                        formWin.Name = "editqueryglobal_FieldSetForm";
                        SendMessage(new MSGWindowOpen(formWin));
                    }
                    else
                    {
                        ClientMessageBox("没有选择指标，无法设置！");
                    }

                }
            }
        }

        /// <summary>
        /// 设置块的基础属性
        /// </summary>
        /// <param name="blockItem"></param>
        public void BlockBasicPropty(QueryBlockItem blockItem)
        {

            // The window title carries the block title, and the control receives the block id as
            // its BlockId query parameter.
            WebWindowDefine formWin = new WebWindowDefine("块设置--" + blockItem.BlockTitle,
                                                       ResolveControlUrl("~/Modules/Query/QueryPanel/Common/BasicPropty.ascx?BlockId=" + blockItem.BlockId));
            formWin.Width = 500;
            formWin.Height = 400;
            formWin.Name = "FieldQuery_BasicPropty";
            SendMessage(new MSGWindowOpen(formWin));

        }

        public void CreateChart()
        {
        }

        /// <summary>
        /// Marks the studio as modified before storing the new data area, then refreshes every
        /// block with the argument true so they pick up the change.
        /// </summary>
        public void ChangeDataArea(String dataArea)
        {
            IsModifyed = true;
            DataArea = dataArea;
            Workspace.RefreshAllBlocks(true);
        }

        /// <summary>
        /// Builds the full list of draggable items in a fixed order. First come the task group's
        /// entity views as OneHier. Then come four fixed entries: measure, measure group, user
        /// dimension and float detail. After those come entity and region enumerations as
        /// MulitHier, and last the public dimension views. repeatHash removes duplicates by ViewId
        /// across every loop, so the first occurrence keeps its type and position.
        /// </summary>
        public String GetAllItems()
        {
            JsonArray items = new JsonArray();//返回值为list
            Dictionary<int, QueryDragDefine> repeatHash = new Dictionary<int, QueryDragDefine>();//用于去重
            IQueryParaController controller = QueryDefinitionsManagerFactory.NewInstance().GetRuntimeParaController();
            // The task ids are joined with ";" into the range string that selects the task group.
            // Every later controller call reads from this one group.
            QTaskGroup taskGroup = controller.GetQTaskGroupByRange(QueryInfo.joinIntArray(";", TaskIds), true, Context);

            //添加任务组的实体视图
            IList<QEntityView> viewList = controller.GetEntityViewByQTaskGroup(taskGroup, Context);
            for (int i = 0; i < viewList.Count; i++)
            {
                QEntityView viewTree = viewList[i];
                //创建查询区的实体对象
                QueryDragDefine queryDrag = new QueryDragDefine();
                queryDrag.DragType = QueryDragType.OneHier;
                queryDrag.ViewId = viewTree.ID;
                queryDrag.Title = viewTree.Title;
                queryDrag.ShowCodeImp = DataLinkEnumStyle.Code;
                queryDrag.RefFields = viewTree.RefFields;
                // When the view has no RefFieldId, the first id in RefFields is used instead, e.g.
                // "15,16" gives 15. That first entry must parse as an integer.
                queryDrag.RefFieldId = viewTree.RefFieldId == 0 && !string.IsNullOrEmpty(viewTree.RefFields) ? int.Parse(viewTree.RefFields.Split(',')[0]) : viewTree.RefFieldId;
                // The select code and title are initialised against the first task id, so
                // Provider.TaskIds needs at least one entry.
                QueryBlockItemService.InitSelectCodeAndSelectTitle(queryDrag, Context, Provider.TaskIds[0].ToString());
                // Selected items are cleared after the initialisation call, so each listed drag
                // starts with none.
                queryDrag.SelectItems = null;
                if (repeatHash.ContainsKey(queryDrag.ViewId))
                {
                    QueryDragDefine existDrag = repeatHash[queryDrag.ViewId];
                    // Merges a duplicate view's reference fields into the one already listed, e.g.
                    // "3,4," plus "7" gives "3,4,7". An empty earlier RefFields is replaced as is,
                    // like the later loops.
                    existDrag.RefFields = string.IsNullOrEmpty(existDrag.RefFields)
                              ? queryDrag.RefFields
                              : existDrag.RefFields.TrimEnd(',') + ',' + queryDrag.RefFields;
                }
                else
                {
                    // The drag is kept in both the output list and repeatHash. Later merges change
                    // this same object, so the merged RefFields show up in the list entry too.
                    items.Add(queryDrag);
                    repeatHash.Add(queryDrag.ViewId, queryDrag);
                }
            }

            //重新添加指标
            QueryDragDefine measure = new QueryDragDefine();
            measure.DragType = QueryDragType.MeasureField;
            measure.ViewId = 0;
            measure.Title = "指标";
            measure.RefFields = "";
            measure.RefFieldId = 0;
            items.Add(measure);

            //重新添加指标分组
            QueryDragDefine measureGroup = new QueryDragDefine();
            measureGroup.DragType = QueryDragType.MeasureGroup;
            measureGroup.ViewId = 0;
            measureGroup.Title = "指标分组";
            measureGroup.RefFields = "";
            measureGroup.RefFieldId = 0;
            // The measure group entry is the only fixed entry given a DimItemCount, set to 2.
            measureGroup.DimItemCount = 2;
            items.Add(measureGroup);

            //重新添加用户自定义维度
            QueryDragDefine userDimDefine = new QueryDragDefine();
            userDimDefine.DragType = QueryDragType.UserDim;
            userDimDefine.ViewId = 0;
            userDimDefine.Title = "自定义维度";
            userDimDefine.RefFields = "";
            userDimDefine.RefFieldId = 0;
            items.Add(userDimDefine);

            //添加浮动明细
            QueryDragDefine floatDetailDrag = new QueryDragDefine();
            floatDetailDrag.DragType = QueryDragType.FloatDetail;
            floatDetailDrag.ViewId = 0;
            floatDetailDrag.Title = "浮动明细";
            floatDetailDrag.RefFields = "";
            floatDetailDrag.RefFieldId = 0;
            // The float detail entry gets a one-element select list holding an empty string, where
            // the other fixed entries leave it unset.
            floatDetailDrag.SelectList = new string[] { "" };
            items.Add(floatDetailDrag);

            //添加查询区的实体和补集实体
            IList<QEntityView> entityList = controller.GetEntityEnumByQTaskGroup(taskGroup, Context);
            // Both lists are fetched up front. Entity enumerations are added before region
            // enumerations, so on a shared ViewId the entity entry is kept and the region's
            // RefFields are merged into it.
            IList<QEntityView> zbjList = controller.GetRegionEnumByQTaskGroup(taskGroup, Context);
            for (int i = 0; i < entityList.Count; i++)
            {
                QEntityView viewTree = entityList[i];
                //创建查询区的实体对象
                QueryDragDefine queryDrag = new QueryDragDefine();
                queryDrag.DragType = QueryDragType.MulitHier;
                queryDrag.ViewId = viewTree.ID;
                queryDrag.Title = viewTree.Title;
                queryDrag.ShowCodeImp = DataLinkEnumStyle.Code;
                queryDrag.RefFields = viewTree.RefFields;
                queryDrag.RefFieldId = viewTree.RefFieldId == 0 && !string.IsNullOrEmpty(viewTree.RefFields) ? int.Parse(viewTree.RefFields.Split(',')[0]) : viewTree.RefFieldId;
                QueryBlockItemService.InitSelectCodeAndSelectTitle(queryDrag, Context, Provider.TaskIds[0].ToString());
                queryDrag.SelectItems = null;
                if (repeatHash.ContainsKey(queryDrag.ViewId))
                {
                    QueryDragDefine existDrag = repeatHash[queryDrag.ViewId];
                    // Same merge rule as the first loop. An empty existing list is replaced
                    // outright; otherwise trailing commas are trimmed before the new fields are
                    // appended.
                    existDrag.RefFields = string.IsNullOrEmpty(existDrag.RefFields)
                              ? queryDrag.RefFields
                              : existDrag.RefFields.TrimEnd(',') + ',' + queryDrag.RefFields;
                }
                else
                {
                    items.Add(queryDrag);
                    repeatHash.Add(queryDrag.ViewId, queryDrag);
                }

            }
            for (int i = 0; i < zbjList.Count; i++)
            {
                QEntityView viewTree = zbjList[i];
                //创建查询区的实体对象
                QueryDragDefine queryDrag = new QueryDragDefine();
                queryDrag.DragType = QueryDragType.MulitHier;
                queryDrag.ViewId = viewTree.ID;
                queryDrag.Title = viewTree.Title;
                queryDrag.ShowCodeImp = DataLinkEnumStyle.Code;
                queryDrag.RefFields = viewTree.RefFields;
                queryDrag.RefFieldId = viewTree.RefFieldId == 0 && !string.IsNullOrEmpty(viewTree.RefFields) ? int.Parse(viewTree.RefFields.Split(',')[0]) : viewTree.RefFieldId;
                QueryBlockItemService.InitSelectCodeAndSelectTitle(queryDrag, Context, Provider.TaskIds[0].ToString());
                queryDrag.SelectItems = null;
                if (repeatHash.ContainsKey(queryDrag.ViewId))
                {
                    QueryDragDefine existDrag = repeatHash[queryDrag.ViewId];
                    existDrag.RefFields = string.IsNullOrEmpty(existDrag.RefFields)
                              ? queryDrag.RefFields
                              : existDrag.RefFields.TrimEnd(',') + ',' + queryDrag.RefFields;

                }
                else
                {
                    items.Add(queryDrag);
                    repeatHash.Add(queryDrag.ViewId, queryDrag);
                }
            }

            //添加公共维度表
            IList<QEntityView> commpnDims = controller.GetEntityViewsOfPublicLogicTable(Context);
            for (int i = 0; i < commpnDims.Count; i++)
            {
                QEntityView view = commpnDims[i];
                //创建查询区的实体对象
                QueryDragDefine queryDrag = new QueryDragDefine();
                // The drag type is set only after the field and table lookups below, because it
                // depends on them.
                queryDrag.ViewId = view.ID;
                queryDrag.Title = view.Title;
                queryDrag.ShowCodeImp = DataLinkEnumStyle.Code;
                queryDrag.RefFields = view.RefFields;
                queryDrag.RefFieldId = view.RefFieldId == 0 && !string.IsNullOrEmpty(view.RefFields) ? int.Parse(view.RefFields.Split(',')[0]) : view.RefFieldId;
                FieldDefine fieldDefine = EntityUtil.GetFieldDefine(queryDrag.RefFieldId);
                TableDefine tableDefine = EntityUtil.GetTableDefine(fieldDefine.OwnerTableID);
                // A view whose reference field is one of its table's business key fields becomes
                // OneHier; any other becomes MulitHier. The field id 9 in a table with keys {9}
                // gives OneHier. The field and table lookups must both succeed, since their
                // results are used without a null check.
                queryDrag.DragType = tableDefine.BizKeyFieldsID.Contains(fieldDefine.ID) ? QueryDragType.OneHier : QueryDragType.MulitHier;
                QueryBlockItemService.InitSelectCodeAndSelectTitle(queryDrag, Context, Provider.TaskIds[0].ToString());
                queryDrag.SelectItems = null;
                if (repeatHash.ContainsKey(queryDrag.ViewId))
                {
                    QueryDragDefine existDrag = repeatHash[queryDrag.ViewId];
                    existDrag.RefFields = string.IsNullOrEmpty(existDrag.RefFields)
                              ? queryDrag.RefFields
                              : existDrag.RefFields.TrimEnd(',') + ',' + queryDrag.RefFields;
                }
                else
                {
                    items.Add(queryDrag);
                    repeatHash.Add(queryDrag.ViewId, queryDrag);
                }
            }
            // The explicit conversion defined by JsonArray turns the list into the string returned
            // to the caller.
            return (string)items;
        }

        /// <summary>
        /// 显示问卷题目设置窗口
        /// </summary>
        public void SurveyGridSetting()
        {
            int width = 550, height = 400;

            // The selected workspace name is parsed as the block id, so it must be numeric.
            QueryBlockItem blockInfo = this.Workspace.FindQueryBlock(int.Parse(Workspace.SelectedName));

            if (blockInfo != null)
            {
                // A block with a null or empty TopicRules collection shows a notice and opens
                // nothing.
                if (blockInfo.TopicRules == null || blockInfo.TopicRules.Count == 0)
                {
                    ClientMessageBox("提示", "当前查询块不包含问卷题目信息，无法设置。");
                    return;
                }

                string appPath = HttpContext.Request.ApplicationPath;
                string url = (appPath == "/" ? "" : appPath) + "/Modules/Query/QueryPanel/Common/SurveyGridSetting.ascx?BlockId=" + blockInfo.BlockId;
                WebWindowDefine formWin = new WebWindowDefine("问卷题目设置", ResolveControlUrl(url));
                formWin.Height = height;
                formWin.Width = width;
                // Unlike the other dialogs here, this window is given only a close button.
                formWin.Buttons = "close";
                formWin.Name = "editqueryglobal_SurveyGridSettingForm";
                SendMessage(new MSGWindowOpen(formWin));
            }
        }

        /// <summary>
        /// Lists every caliber from the authorised runtime controller as a MeasureCaliber drag
        /// whose ViewId is the caliber's ID. Derived studios can override it to supply a different
        /// set.
        /// </summary>
        public virtual String GetAllCalibers()
        {
            JsonArray items = new JsonArray();//返回值为list
            IRunTimeQueryController control = QueryCacheFactory.GetAuthQueryController(Context);//运行时的控制信息类

            //把口径默认放到口径的TAB下边
            IList<CaliberDefine> calibers = control.QueryAllCalibers();
            //将所有的口径信息增加到零碎
            foreach (CaliberDefine caliber in calibers)
            {
                QueryDragDefine dragDefine = new QueryDragDefine();
                dragDefine.DragType = QueryDragType.MeasureCaliber;
                dragDefine.ViewId = caliber.ID;
                dragDefine.Title = caliber.Title;
                dragDefine.RefFields = "";
                dragDefine.RefFieldId = 0;
                dragDefine.ShowCodeImp = DataLinkEnumStyle.Code;
                // Like the item list, the select code and title are initialised against the first
                // task id, and the select items are then cleared.
                QueryBlockItemService.InitSelectCodeAndSelectTitle(dragDefine, Context, Provider.TaskIds[0].ToString());
                dragDefine.SelectItems = null;
                items.Add(dragDefine);
            }
            return (string)items;

        }


        /// <summary>
        /// Returns the ancestor group keys of groupId from the root downward, leaving out groupId
        /// itself. If group 7 has parent 3, and 3 has parent 1 with ParentID 0, the result is
        /// ["g_1", "g_3"]. The recursion ends at a group with no usable parent.
        /// </summary>
        public static List<string> getPath(IRunTimeQueryController control, int groupId)
        {
            QueryModalGroup group = GetParentQuerylGroup(control, groupId);
            if (group == null)
                return new List<string>();
            List<string> list = getPath(control, group.ID);
            list.Add("g_" + group.ID.ToString());
            return list;
        }

        /// <summary>
        /// Returns null when the group is not found, when its ParentID is 0 or below, or when the
        /// parent id does not resolve. Each of these ends the walk in getPath.
        /// </summary>
        private static QueryModalGroup GetParentQuerylGroup(IRunTimeQueryController control, int groupId)
        {
            QueryModalGroup group = control.FindModalGroupById(groupId);
            if (group != null && group.ParentID > 0)
            {
                QueryModalGroup parentGroup = control.FindModalGroupById(group.ParentID);
                if (parentGroup != null)
                    return parentGroup;
            }
            return null;
        }

        /// <summary>
        /// A linear scan that returns the first drag with a matching Id, or null when none matches.
        /// The block's QueryDrags collection must not be null.
        /// </summary>
        public static QueryDragDefine FindDragDefine(QueryBlockItem blockItem, int dragId)
        {
            foreach (QueryDragDefine dragDefine in blockItem.QueryDrags)
            {
                if (dragDefine.Id == dragId)
                    return dragDefine;
            }
            return null;
        }

        /// <summary>
        /// A linear scan of the drag's select items that returns the first with a matching ID, or
        /// null. SelectItems must be non-null; the list builders above set it to null.
        /// </summary>
        public static QuerySelectItem FindSelectItem(QueryDragDefine dragDefine,
        int selectItemId)
        {
            foreach (QuerySelectItem selectItem in dragDefine.SelectItems)
            {
                if (selectItem.ID == selectItemId)
                    return selectItem;
            }
            return null;
        }


        /// <summary>
        /// 设置模板属性
        /// </summary>
        public void ModalPropertySet()
        {
            WebWindowDefine form = new WebWindowDefine("模板设置", ResolveControlUrl("~/Modules/Query/QueryPanel/Common/ModalSetting.ascx"));
            form.Height = 160;
            form.Width = 300;
            form.Name = "ModalSetting";
            // The window is modal, unlike the measure and block setting windows above.
            form.Modal = true;
            SendMessage(new MSGWindowOpen(form));
        }

        public void QueryModalGuide()
        {
        }

        /// <summary>
        /// Names under which the page registers the template tree and its data set in the domain.
        /// </summary>
        protected const string DefaultModalTreeModelName = "ModalTree";
        protected const string DefaultModalTreeDSModelName = "ModalTreeDS";

        /// <summary>
        /// 初始化模板树
        /// </summary>
        public void InitModalTree()
        {
            // Selection is set only for a saved template with a positive id and only when the tree
            // model is registered. The data set setup below runs in every case.
            if (ModalId > 0)
            {
                TreeModel treeModel = Domain[DefaultModalTreeModelName] as TreeModel;
                if (treeModel != null)
                {
                    IRunTimeQueryController control = QueryCacheFactory.GetAuthQueryController(Context);
                    QueryModalDefine queryModal = control.FindQueryModalById(Provider.ModalId);
                    if (queryModal == null)
                        return;
                    // Holds a single entry that maps the template key to its folder path. For
                    // template 42 in group 7 under groups 1 and 3, the entry is "m_42" to ["g_1",
                    // "g_3", "g_7"]. A template with no group maps to an empty path.
                    Dictionary<string, string[]> selectedKeys = new Dictionary<string, string[]>();
                    if (queryModal.GroupId > 0)
                    {
                        // getPath stops at the parent, so the template's own group is appended
                        // here to finish the path.
                        List<string> list = getPath(control, queryModal.GroupId);
                        list.Add("g_" + queryModal.GroupId.ToString());
                        selectedKeys.Add("m_" + queryModal.ID.ToString(), list.ToArray());
                    }
                    else
                        selectedKeys.Add("m_" + queryModal.ID.ToString(), new string[0]);

                    treeModel.Provider.SelectedKeys = (Dictionary<string, String[]>)selectedKeys;
                    // Since the dictionary holds exactly one entry, ElementAt(0) is that
                    // template's path. As a result, only the folders leading to the selected
                    // template are unfolded.
                    treeModel.Provider.UnfoldedKeys = new string[][] { selectedKeys.Values.ElementAt(0) };
                }
            }
            TreeDataSet treeDataSet = Domain[DefaultModalTreeDSModelName] as TreeDataSet;
            if (treeDataSet != null)
            {
                // The data set is tagged with the studio's function type. On a postback it also
                // receives a reload script, so the tree data is fetched again.
                treeDataSet.Provider.Tag = FunType;//标识自已所属的业务类型
                //添加重新加载脚本
                if (IsPostBack)
                    treeDataSet.Provider.EvalScript = new WebDataSet.Reload();
            }
        }

        /// <summary>
        /// 显示口径管理窗口
        /// </summary>
        public void CaliberManage()
        {
            string url = ResolveControlUrl("~/Modules/Query/QueryPanel/Common/CaliberManageDlg.ascx");
            // The dialog opens full screen and modal; the given width and height are set alongside
            // those flags.
            WebWindowDefine winDef = new WebWindowDefine()
            {
                Url = url,
                Width = 800,
                Height = 500,
                Title = "口径管理",
                Name = "CaliberManage",
                FullScreen = true,
                Modal = true
            };
            SendMessage(new MSGWindowOpen(winDef));
        }

        #region 导出
        /// <summary>
        /// 用于确定导出EXCEL中的 属性名数组
        /// </summary>
        public virtual string[] AttributeNames
        {
            // The private setter lets only this class assign the value. Because the property is
            // virtual, derived studios can override it to name the export attributes.
            get;
            private set;
        }

        /// <summary>
        /// 用于确定导出EXCEL中的 属性值
        /// </summary>
        /// <param name="blockModel">当前查询块</param>
        /// <param name="gridData">当前查询块呈现数据</param>
        /// <param name="rowNum">当前项行号</param>
        /// <param name="colNum">当前项列号</param>
        /// <param name="attrName">属性名</param>
        /// <param name="attrValue">属性值</param>
        /// <returns>true表示该属性值有效，否则无效</returns>
        public virtual bool GetAttrValue(IQueryBlockModel blockModel, com.miletra.grid.GridData gridData, int rowNum, int colNum, string attrName, out string attrValue)
        {
            // By default no attribute value is produced for any cell. Derived studios override
            // this to return true with a value.
            attrValue = null;
            return false;
        }


        /// <summary>
        /// 异步处理 用于延后尚未加载完成的脚本
        /// </summary>
        /// <param name="script"></param>
        public void WaitToEvalScript(String script)
        {
            // The script is placed inside a double-quoted string literal passed to setTimeout and
            // runs after 500 ms. It must therefore contain no unescaped double quotes.
            EvalScript("setTimeout(\"" + script + "\",500)");
        }
        #endregion


        /// <summary>
        /// 高级设置
        /// </summary>
        public void AdvancedSetting()
        {
            WebWindowDefine formWin = new WebWindowDefine("高级设置", ResolveControlUrl("~/Modules/Query/QueryPanel/Common/AdvancedSetting.ascx"));
            formWin.Height = 370;
            formWin.Width = 420;
            formWin.Name = "AdvancedSetting";
            formWin.Modal = true;
            SendMessage(new MSGWindowOpen(formWin));
        }


        /// <summary>
        /// These explicit IQueryServices members each forward to the same-named base studio member.
        /// They are reached only through an IQueryServices reference.
        /// </summary>
        string IQueryServices.ResolveUrl(string url)
        {
            return base.ResolveUrl(url);
        }

        IMessageHandler<T0> IQueryServices.Register<T0>(MessageListener<T0> listener)
        {
            return base.Register<T0>(listener);
        }

        void IQueryServices.SendMessage(object message)
        {
            base.SendMessage(message);
        }

        void IQueryServices.SendMessage(object message, bool waitScript)
        {
            base.SendMessage(message, waitScript);
        }

        CaltaFen.Nep.IContext IQueryServices.Context
        {
            get { return base.Context; }
        }

        ModelDomain IQueryServices.Domain
        {
            get { return base.Domain; }
        }

        string IQueryServices.ResolveControlUrl(string url)
        {
            return base.ResolveControlUrl(url);
        }
    }
}
