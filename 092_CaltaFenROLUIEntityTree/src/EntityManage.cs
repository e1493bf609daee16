/*
 * Backs an entity-maintenance page. OnInit registers message handlers, and toolbar commands either
 * open dialog windows or run an operation directly. Data can be edited in two modes: paged grid
 * input and single-record input. The current table and view ids come from Provider.EntityItem.Key
 * through TableId and EntityViewId. Most operations follow the same path: build an
 * EntityViewDefine, query an IEntityTable at the query version date, check DataAuthority, commit,
 * then refresh the tree with MSGRefreshVersionEntityTree. Some flows span several requests and
 * keep state in Domain.UserState or HttpContext.Session, so ImportDataSource must run before
 * Insert, and units must be selected before ExTime or ExEndTime.
 */
using SysRes = CaltaFen.ROL.UI.Res.Strings;
using CaltaFen.Framework.Exceptions;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Export;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Controls.RowChangeBar;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Service;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.EntityTree.StaticTree;
using CaltaFen.ROL.Security;
using CaltaFen.ROL.Workflow.Report;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.FormulaBuild;
using static com.miletra.authority.Integration;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 实体维护
    /// </summary>    
    [Model]
    public class EntityManage : Model<IEntityManageProvider>, IEntityManage
    {
        // 实体列表.
        private EntityManageGrid EntityManageGrid
        {
            // Looks up the model stored under GridModelName and casts it; the cast throws
            // InvalidCastException if that domain entry is not an EntityManageGrid.
            get { return (EntityManageGrid)this.Domain[EntityManage.GridModelName]; }
        }

        /// <summary>
        /// Page size for __ReloadData. Page n shows rows n*30 through n*30+29, and the page count
        /// is the row count divided by 30, rounded up; for example, 61 rows give 3 pages.
        /// </summary>
        private const int MaxRowsPerPage = 30;

        /// <summary>
        /// Key used to find the grid model in Domain; it must match the name the grid was
        /// registered under.
        /// </summary>
        private const string GridModelName = "EntityManageGrid";

        // 实体操作权限:修改
        private const int UpdateOperation = 2;

        // 实体操作权限:删除
        private const int DeleteOperation = 3;

        /// <summary>
        /// Filled only by __InitSingleView. Every method that uses it (SingleInput, LoadFields,
        /// Save, _AddNew) calls __InitSingleView first; otherwise it would still be null on a fresh
        /// request.
        /// </summary>
        private EntityEdit __EntityEdit;

        // 错误信息
        private string _mess = "";

        // 当前的表
        private int _TableId = -1;

        /// <summary>
        /// 当前的表格
        /// </summary>
        public int TableId
        {
            // Derives the table id from the entity item key. Keys starting with "3" carry a table
            // id and a view id joined by '_'; all other keys carry only the table id after their
            // first two characters.
            get
            {
                // The value is cached: it is recomputed only while _TableId is negative. Once a
                // real id has been parsed, it stays fixed for the life of this model instance,
                // while a missing key leaves -1 and is retried on the next read.
                if (_TableId < 0)
                    if (Provider == null || Provider.EntityItem == null || Provider.EntityItem.Key == null || Provider.EntityItem.Key.Substring(0, 1) != "3")
                    {
                        // A missing provider, entity item or key gives -1, which EntityViewId and
                        // other callers treat as "no table".
                        if (Provider == null || Provider.EntityItem == null || Provider.EntityItem.Key == null)
                        {
                            _TableId = -1;
                        }
                        else
                        {
                            // Drops the first two characters and parses the rest; for example, key
                            // "1_17" gives 17. Anything non-numeric in the rest makes int.Parse
                            // throw FormatException.
                            _TableId = int.Parse(Provider.EntityItem.Key.Substring(2));
                        }
                    }
                    else
                    {
                        if (Provider == null || Provider.EntityItem == null || Provider.EntityItem.Key == null)
                        {
                            _TableId = -1;
                        }
                        else
                        {
                            // Drops the first four characters and splits on '_'; for example,
                            // "3_V_12_45" gives ["12","45"], so TableId is 12 and EntityViewId is
                            // 45.
                            string[] ids = Provider.EntityItem.Key.Substring(4).Split('_');
                            // Keys with fewer than two '_' parts after the prefix give -1 rather
                            // than an index error.
                            if (ids == null || ids.Length < 2) _TableId = -1;
                            else _TableId = int.Parse(ids[0]);
                        }

                    }
                return _TableId;
            }
        }

        /// <summary>
        /// For "3"-prefixed keys the view id is read straight from the key. Otherwise it falls back
        /// to the table's default entity view, and -1 is returned when neither source yields one.
        /// </summary>
        private int EntityViewId
        {
            get
            {
                if (Provider != null && Provider.EntityItem != null && Provider.EntityItem.Key != null && Provider.EntityItem.Key.Substring(0, 1) == "3")
                {
                    // Same four-character prefix and '_' split as TableId, but it takes the second
                    // part.
                    if (Provider == null || Provider.EntityItem == null || Provider.EntityItem.Key == null) return -1;
                    string[] ids = Provider.EntityItem.Key.Substring(4).Split('_');
                    if (ids == null || ids.Length < 2) return -1;
                    // With "3_V_12_45", ids[1] is "45", so the view id is 45; a non-numeric part
                    // throws FormatException.
                    return int.Parse(ids[1]);
                }
                // Only positive table ids are looked up, so both 0 and the -1 "no table" value
                // fall through to -1.
                if (TableId > 0)
                {
                    IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
                    IEntityViewRuntimeController controller = manager.GetEntityViewRuntimeController();
                    // A table without a default view yields null here, and that becomes -1 below.
                    EntityViewDefine entityViewDefine = controller.GetDefaultEntityViewByTable(TableId);
                    if (entityViewDefine != null) return entityViewDefine.ID;
                    return -1;
                }
                return -1;
            }
        }

        /// <summary>
        /// 得到当前实体视图定义
        /// </summary>
        /// <returns></returns>
        private EntityViewDefine CreateEntityViewDefine()
        {
            // Resolves the view currently being edited: first the view from EntityViewId, then the
            // table's default view. It can still return null; only some callers check for that,
            // and the others dereference .ID directly.
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController controller = manager.GetEntityViewRuntimeController();
            EntityViewDefine entityViewDefine = controller.QueryEntityView(EntityViewId);
            if (entityViewDefine == null)
                entityViewDefine = controller.GetDefaultEntityViewByTable(TableId);
            return entityViewDefine;
        }

        /// <summary>
        /// Looks up an explicit view id, with no fallback to the default view; null comes back if
        /// the id is unknown.
        /// </summary>
        private EntityViewDefine CreateEntityViewDefine(int entityviewID)
        {
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController controller = manager.GetEntityViewRuntimeController();
            return controller.QueryEntityView(entityviewID);
        }

        /// <summary>
        /// 查询日期
        /// </summary>
        /// <returns></returns>
        private DateTime GetQueryVersionDate()
        {
            // Only tables that support dated versions use the client-supplied date. A missing or
            // unparsable date string is swallowed by the empty catch and falls through to
            // DateVersionForAll.
            if (Provider.SupportDatedVersion)
            {
                try
                {
                    return DateTime.Parse(Provider.QueryVersionDate);
                }
                catch (Exception)
                {

                }
            }
            // DateVersionForAll is the all-versions date, used whenever the table is not dated or
            // the date could not be parsed.
            return TableDefine.DateVersionForAll;
        }

        /// <summary>
        /// 数据IO的接口参数
        /// </summary>
        /// <returns></returns>
        private string GetVersionPeriod()
        {
            // Returns the period chosen on the page, or null when it is null or empty.
            // __ReloadData and GridInput use a non-null value to switch to period-based queries.
            if (!string.IsNullOrEmpty((string)Provider.VersionPeriod))
            {
                try
                {
                    return Provider.VersionPeriod;
                }
                catch (Exception)
                {

                }
            }
            return null;
        }

        /// <summary>
        /// Recomputes Provider.CanInsert. It starts true and becomes false as soon as one field in
        /// the first classification bucket (the fixed fields) is not writable for a new row. In
        /// that case the page is also pushed back to Current mode, and the loop stops at that first
        /// field.
        /// </summary>
        void _SetAuthority(
            EntityViewDefine entityViewDefine,
            IEntityTable entityTable,
            ICollection<FieldDefine> fieldDefines
          )
        {
            // Reset to true first so that a permission lost on an earlier view does not carry over
            // when the view changes.
            Provider.CanInsert = true;
            List<FieldDefine>[] results = FieldDefineHelper.GetClassifiedFieldDefines(entityViewDefine, entityTable, fieldDefines);
            List<FieldDefine> fixedFields = results[0];
            foreach (FieldDefine fieldDefine in fixedFields)
            {
                // The second argument true asks about writability for a new row, which is the case
                // insertion depends on.
                if (!entityTable.FieldsInfo.GetCanWrite(entityTable.FieldsInfo.IndexOf(fieldDefine), true))
                {
                    Provider.CanInsert = false;
                    Provider.Mode = (int)MyMode.Current;
                    return;
                }
            }
        }

        /// <summary>
        /// 重设实体树
        /// </summary>       
        private void ResetEntityTree(string selectKey, string[] unfoldKeys, string script)
        {
            // The unfold path must always begin with the root key. For example, null or [] become
            // [root], ["a","b"] becomes [root,"a","b"], and a path already starting with root is
            // left unchanged.
            if (unfoldKeys == null || unfoldKeys.Length == 0)
            {
                unfoldKeys = new string[] { "$root_0AZ$" };
            }
            else if (unfoldKeys[0] != "$root_0AZ$")
            {
                List<string> list = new List<string>();
                list.Add("$root_0AZ$");
                list.AddRange(unfoldKeys);
                unfoldKeys = list.ToArray();
            }

            // The refresh message carries the view id, a reload script, the key to select mapped
            // to its unfold path, and the same path as the keys to expand.
            MSGRefreshVersionEntityTree msg = new MSGRefreshVersionEntityTree ();
            // Uses the resolved current view; if CreateEntityViewDefine returns null, this line
            // throws NullReferenceException.
            msg.EntityVeiwId = CreateEntityViewDefine().ID;
            msg.EvalScript = new WebDataSet.Reload();
            msg.SelectedKeys = new Dictionary<string, string[]>() { { selectKey, unfoldKeys } };            
            msg.UnfoldedKeys = unfoldKeys;
            base.SendMessage(msg);
        }

        /// <summary>
        /// Same as the overload above, but the view id is given explicitly; SingleInput(int) uses
        /// it so the tree follows a view chosen by the user.
        /// </summary>
        private void ResetEntityTree(string selectKey, string[] unfoldKeys, string script, int entityviewid)
        {
            if (unfoldKeys == null || unfoldKeys.Length == 0)
            {
                unfoldKeys = new string[] { "$root_0AZ$" };
            }
            else if (unfoldKeys[0] != "$root_0AZ$")
            {
                List<string> list = new List<string>();
                list.Add("$root_0AZ$");
                list.AddRange(unfoldKeys);
                unfoldKeys = list.ToArray();
            }

            MSGRefreshVersionEntityTree msg = new MSGRefreshVersionEntityTree(); 
            msg.EntityVeiwId = entityviewid;
            msg.EvalScript = new WebDataSet.Reload();
            msg.SelectedKeys = new Dictionary<string, string[]>() { { selectKey, unfoldKeys } };    
            msg.UnfoldedKeys = unfoldKeys;
            base.SendMessage(msg);
        }

        /// <summary>
        /// 初始化处理
        /// </summary>
        public override void OnInit(HttpContext context)
        {
            // The base initialization runs first, then each message type is bound to its handler.
            // Plain string messages go to Insert, which receives the field mapping from the import
            // match window.
            base.OnInit(context);

            base.Register<MSGToolbarItemClicked>(OnToolbarItemClicked);
            base.Register<MSGOneEntitySelect>(OnOneEntitySelect);
            base.Register<MSGInsertBATGuide>(OnInsertBAGuide);
            base.Register<BatchDeleteEntityMsg>(OnEntityChoose);
            base.Register<string>(Insert);
            base.Register<MSGSelectEntitys>(OnSelectEntitys);
        }

        #region B/S插入处理
        /// <summary>
        /// Completes a reference insert chosen in the insert guide window. It builds a data source
        /// from the current table, the master view's table and the selected keys, then runs the
        /// batch insert. On success it refreshes the static tree cache and the current input mode,
        /// and shows the result in a log window.
        /// </summary>
        private void OnInsertBAGuide(object sender, MSGInsertBATGuide msg)
        {
            EntityViewDefine masterviewdefine = EntityUtil.GetEntityViewDefine(msg.EntityViewId);
            // The data source needs both table ids: the current table receives the rows, and the
            // master view's table supplies the selected source keys.
            IInsertEntityDataSource insertEntityDataSource = new VersionInsertEntityDataSource(base.Context, TableId, masterviewdefine.TableID, msg.SelectedEntityKeyDatas);
            // The using block disposes the insert even when an early return happens in the catch
            // blocks below.
            using (InsertEntityBAT insert = new InsertEntityBAT(base.Context, CreateEntityViewDefine().ID, GetQueryVersionDate(), insertEntityDataSource))
            {
                try
                {
                    insert.Execute();
                }
                //插入时可能会出现层级格式不对的异常
                catch (InvalidParentEntityValueException ex)
                {
                    // A parent-format error gets a fixed message, while every other exception
                    // shows its own message below.
                    base.Domain.AfterScript += "jAlert('请检查上级是否正确');";
                    Context.MarkException(ex);
                    return;
                }
                catch (Exception ex)
                {
                    // Single quotes are removed from the message because it is placed inside a
                    // single-quoted jAlert argument.
                    base.Domain.AfterScript += "jAlert('" + ex.Message.Replace("'", "") + "');";
                    Context.MarkException(ex);
                    return;
                }

                // The static tree cache for this table is cleared so that the newly inserted
                // entities show up in the tree.
                EntityUtil.ResetStaticEntityTreeCache(TableId);
                // The data is reloaded in whichever input mode is active, so the view keeps the
                // user's current layout.
                if (Provider.InputMode == (int)MyInputMode.Grid)
                {
                    GridInput();
                }
                else
                {
                    SingleInput();
                }
                // The execution info is split on "<br />": the first segment becomes the log
                // window description and the rest the body. For example, "3 rows<br />a<br />b"
                // gives the description "3 rows" and the content "a<br />b".
                string result = insert.GetExecuteInfo("<br />");
                LoginfoCacheManager cacheMgr = LoginfoCacheManager.CreateInstance();     //处理导入事件的日志
                ILoginfoCache loginfoCache = new LoginfoCache()
                {
                    LogInfoGuid = Guid.NewGuid(),
                    OutPutDownLoadFileOutPutName = "关联插入日志.txt",
                    ShowLogWindowTilte = "关联插入"
                };
                Regex regex = new Regex("<br />");
                string[] resultArray = regex.Split(result);
                if (resultArray.Length > 0) loginfoCache.ShowLogDescription = resultArray[0];
                if (resultArray.Length > 1) loginfoCache.LogContent = String.Join("<br />", resultArray, 1, resultArray.Length - 1);
                // The entry is added to the cache before the window message is sent, and the
                // window is built from that same loginfoCache object.
                cacheMgr.AddCache(loginfoCache);
                //获取该日志窗口定义
                base.SendMessage(new MSGWindowOpen(loginfoCache.GetWindowDefine(base.HttpContext, base.Domain.Id)));
                // The full execution info is also written to the operation log under the
                // batch-insert action.
                WriteLog("批量插入", result);
            }
        }
        #endregion

        #region 当Model注销时
        /// <summary>
        /// 当Model注销时
        /// </summary>
        public override void OnDestroy()
        {
            // The base cleanup runs first, then a toolbar refresh is sent so the toolbar no longer
            // reflects this model.
            base.OnDestroy();
            base.SendMessage(new MSGRefreshToolbar(base.Context, this));
        }
        #endregion

        #region 处理实体树批量删除选择的消息
        /// <summary>
        /// 处理实体树批量删除选择的消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        protected virtual void OnEntityChoose(object sender, BatchDeleteEntityMsg msg)
        {
            // Batch deletion from tree checkboxes works in two passes. First every selected key is
            // checked for delete permission, and a single failure aborts before anything is
            // deleted. Only then is each key removed through _DeleteOrLogoutOneRow. Any exception
            // is replaced by a generic retry message.
            try
            {
                // A null or empty selection skips all work and only shows the "nothing selected"
                // alert.
                if (msg.SelectedEntityKeys != null && msg.SelectedEntityKeys.Count > 0)
                {
                    //处理勾选操作
                    EntityViewDefine entityViewDefine = CreateEntityViewDefine();
                    // Without a resolvable view nothing can be queried, so the method returns
                    // silently.
                    if (entityViewDefine == null) return;
                    IEntityQuery query = EntityUtil.NewEntityQuery(Context, entityViewDefine, this.GetQueryVersionDate());
                    IEntityTable table = query.ExecuteReader(Context);
                    using (table)
                    {
                        foreach (object key in msg.SelectedEntityKeys)
                        {
                            // The literal 3 is the same value as DeleteOperation, the delete
                            // permission.
                            if (!(DataAuthority.CanOperateEntity(Context, entityViewDefine, table.DataAreaCode, key, 3, this.GetQueryVersionDate())))
                            {
                                // The row is looked up only to name it in the error message.
                                IDataRow dr = table.FindByEntityKey(key);
                                string error = "没有删除[" + dr.RowCaption + "]的权限！";
                                base.Provider.AlertMessage = error;
                                base.Context.MarkException(new Exception(error));
                                return;
                            }
                        }
                        foreach (object key in msg.SelectedEntityKeys)
                        {
                            // Each key is deleted in its own query and commit inside
                            // _DeleteOrLogoutOneRow, so an exception partway through leaves
                            // earlier deletions committed.
                            _DeleteOrLogoutOneRow(entityViewDefine, table.EntityTableDefine, table.FindByEntityKey(key), (int)DeleteType.Delete, msg.DeleteUserFlag);
                        }
                        base.Provider.AlertMessage = "删除成功！";
                        // After deletion the tree reloads from the root, because the selected
                        // nodes no longer exist.
                        ResetEntityTree("$root_0AZ$", null, new WebDataSet.Reload());
                    }
                }
                else
                {
                    //未选择中任何对象
                    base.Provider.AlertMessage = "未选择任何单位，请检查！";
                }
            }
            catch (Exception ex)
            {
                // The original exception is not recorded; a generic exception with the retry text
                // is marked on the context instead.
                string error = "删除失败，请重试！";
                base.Context.MarkException(new Exception(error));
                base.Provider.AlertMessage = "删除失败，请重试！";
            }
        }
        #endregion

        #region 处理按钮消息
        /// <summary>
        /// Dispatches toolbar commands by CommandName. Most branches open a dialog window, and the
        /// dialog's later message or call does the real work. Some branches act directly:
        /// input-mode toggle, move up/down, enum and form-style maintenance, close, and the
        /// all-unit version check or merge.
        /// </summary>
        private void OnToolbarItemClicked(object sender, MSGToolbarItemClicked msg)
        {
            //当数据被改变没有保存就要做页面切换此处应该弹出提示
            //切换时如果编辑框未修改则关闭
            base.Domain.AfterScript += "$.m('EntityEdit').isChangedVal = false;";
            // These scripts clear client-side dirty flags, so switching views does not trigger an
            // "unsaved changes" prompt.
            base.Domain.AfterScript += "this.formDataModified = false;";

            // Toggles between grid input and single input.
            if (msg.CommandName == "EntityManage_InputMode")
            {
                if (Provider.InputMode == (int)MyInputMode.Grid)
                {
                    SingleInput();
                }
                else
                {
                    GridInput();
                }
            }
            //插入
            else if (msg.CommandName == "EntityManage_Insert")
            {
                //判断当前实体是否有多版本引用实体，如果存在跳出多版本选择窗体选择要关联的
                //实体如果没有多版本引用的实体则直接进入新建单位实体
                VersionEntityWrapper wrapper = new VersionEntityWrapper(Context, TableId, GetQueryVersionDate());
                // A positive id means this table references a multi-version entity. In that case
                // the user must first pick a source entity in the selection window, and the pick
                // reaches this model as MSGOneEntitySelect, handled by OnOneEntitySelect and
                // NewVersionEntitys.
                int versionTableId = wrapper.FindVersionTableId();
                if (versionTableId > 0)
                {
                    //跳转到另一个窗口
                    string url = "~/" + UrlResources.MODULES_ENTITY_ENTITYTREE_ONEENTITYSELECT_ASCX;
                    url += "?" + UrlResources.DOMAINS + "=['EntityManage']";
                    url += "&" + UrlResources.ENTITYVIEWID + "=" + EntityUtil.GetDefaultView(versionTableId).ID;
                    // Dates are passed in the query string as DateTime.ToBinary longs; the
                    // all-versions date is used so every version can be chosen.
                    url += "&" + UrlResources.QUERYVERSIONDATE + "=" + TableDefine.DateVersionForAll.ToBinary();
                    url += "&" + UrlResources.OPERATENAME + "=NewEntity";
                    //窗口定义
                    WebWindowDefine win = new WebWindowDefine()
                    {
                        Url = base.ResolveControlUrl(url),
                        Width = 500,
                        Height = 500,
                        Title = SysRes.SELECTREFERMULTIVERENTITY
                    };
                    //发送弹出窗口消息
                    base.SendMessage(new MSGWindowOpen(win));
                    return;
                }
                // Without a versioned reference, a blank single-record form opens directly.
                AddNew();
                return;
            }
            //关联插入
            else if (msg.CommandName == "EntityManage_ReferInsert")
            {
                VersionEntityWrapper wrapper = new VersionEntityWrapper(Context, TableId, GetQueryVersionDate());
                int versionTableId = wrapper.FindVersionTableId();
                if (versionTableId > 0)
                {
                    // The reference insert is only offered for tables with a versioned reference
                    // table. The guide window's result returns as MSGInsertBATGuide and is handled
                    // by OnInsertBAGuide.
                    String Url = UrlResources.MODULES_ENTITY_ENTITYMANAGE_INSERTBATGUIDE_ASCX;
                    Url += "?" + UrlResources.ENTITYVIEWID + "=" + EntityUtil.GetDefaultView(versionTableId).ID;
                    Url += "&" + UrlResources.QUERYVERSIONDATE + "=" + TableDefine.DateVersionForAll.ToBinary();
                    Url += "&TaskId=" + Provider.TaskId;
                    Url += "&CanChangeView=TRUE";
                    Url += "&VersionPeriod=" + Provider.VersionPeriod;
                    // The current time in binary form makes each URL distinct, so every click
                    // loads a fresh window.
                    Url += "&time=" + DateTime.Now.ToBinary();
                    WebWindowDefine win = new WebWindowDefine()
                    {
                        Url = base.ResolveControlUrl(Url),
                        Width = 700,
                        Height = 490,
                        Title = SysRes.RELATION_INSERT,
                        Name = "EntityManage_ExportEntitys"
                    };

                    this.SendMessage(new MSGWindowOpen(win));
                    return;
                }
                base.Provider.AlertMessage = "当前实体不能使用关联插入";
                return;
            }
            //向上移动
            else if (msg.CommandName == "EntityManage_MoveUp")
            {
                // Both move commands share _MoveUpOrDown, which swaps order values with the
                // neighbouring node.
                _MoveUpOrDown((int)MoveUpOrDown.Up);
                return;
            }
            //向下移动
            else if (msg.CommandName == "EntityManage_MoveDown")
            {
                _MoveUpOrDown((int)MoveUpOrDown.Down);
                return;
            }
            //实体过滤
            else if (msg.CommandName == "EntityManage_Filter")
            {
                // Opens the filter dialog; this branch only opens the window.
                WebWindowDefine win = new WebWindowDefine()
                {
                    Url = base.ResolveControlUrl("~/" + UrlResources.MODULES_ENTITY_ENTITYMANAGE_FILTER_ASCX),
                    Width = 350,
                    Height = 150,
                    Title = SysRes.FILTRATION_ENTITY,
                    Name = "EntityManage_Filter"
                };

                base.SendMessage(new MSGWindowOpen(win));
                return;

            }
            //导入实体
            else if (msg.CommandName == "EntityManage_Import")
            {
                // Opens the upload dialog; after the upload, the page calls Import, which starts
                // the field-matching step.
                WebWindowDefine win = new WebWindowDefine()
                {
                    Url = base.ResolveControlUrl("~/" + UrlResources.MODULES_ENTITY_ENTITYMANAGE_IMPORTENTITYS_ASCX),
                    Width = 350,
                    Height = 150,
                    Title = SysRes.INPORTENTITY,
                    Name = "EntityManage_Import"
                };

                base.SendMessage(new MSGWindowOpen(win));
                return;
            }
            //导出实体
            else if (msg.CommandName == "EntityManage_Export")
            {
                // Export uses the current view id, the query version date, the task and the
                // period, so the exported data matches what the page shows.
                string Url = UrlResources.MODULES_ENTITY_ENTITYMANAGE_EXPORTENTITYS_ASCX + "?" + UrlResources.ENTITYVIEWID + "=" + EntityViewId;
                Url += "&" + UrlResources.QUERYVERSIONDATE + "=" + GetQueryVersionDate().ToBinary();
                Url += "&TaskId=" + Provider.TaskId;
                Url += "&Period=" + Provider.VersionPeriod;
                WebWindowDefine win = new WebWindowDefine()
                {
                    Url = base.ResolveControlUrl(Url),
                    Width = 700,
                    Height = 500,
                    Title = SysRes.EXPORTENTITY,
                    Name = "EntityManage_ExportEntitys"
                };

                base.SendMessage(new MSGWindowOpen(win));
                return;
            }
            //枚举维护
            else if (msg.CommandName == "EntityManage_EnumMaint")
            {
                EnumMaint();
                return;
            }
            //表样生成
            else if (msg.CommandName == "EntityManage_FormStyle")
            {
                FormStyle();
                return;
            }
            //枚举生成
            else if (msg.CommandName == "EntityManage_Current")
            {
                // This command is accepted but does nothing here.
                return;
            }
            //注销
            else if (msg.CommandName == "EntityManage_Logout")
            {
                // Opens the logout dialog; the dialog's choice is carried out by the LogoutSelf…
                // methods.
                string Url = UrlResources.MODULES_ENTITY_ENTITYMANAGE_LOGOUTDLG_ASCX;
                WebWindowDefine win = new WebWindowDefine()
                {
                    Url = base.ResolveControlUrl(Url),
                    Width = 350,
                    Height = 200,
                    Name = "EntityManage_LogoutDlg",
                    Title = SysRes.LOGOUTENTITY
                };
                base.SendMessage(new MSGWindowOpen(win));
                return;
            }
            //关闭页面
            else if (msg.CommandName == "EntityManage_Close")
            {
                // Builds a browser script for leaving the page. With sso=1 in the URL and a
                // returnurl present, it navigates only if the target starts with a single '/' not
                // followed by '/' or '\', or with this page's own protocol and host; otherwise it
                // closes the window. Without returnurl it runs the single-sign-on default-page
                // script, and without sso=1 it runs the plain default-page script.
                string Script = "var CurrentUrl=window.location.href;" +
                "if(CurrentUrl.toLowerCase().indexOf('sso=1')!=-1){" +
                    "if(CurrentUrl.toLowerCase().indexOf('returnurl=')!=-1){" +
                       "var jumpUrl=CurrentUrl.substring(CurrentUrl.toLowerCase().indexOf('returnurl=')+10);" +
                       "if(jumpUrl!=''&&((jumpUrl.charAt(0)=='/'&&jumpUrl.charAt(1)!='/'&&jumpUrl.charAt(1)!='\\\\')||jumpUrl.indexOf(window.location.protocol+'//'+window.location.host+'/')==0)){" +
                          "window.location.href=jumpUrl;" +
                       "}else{" +
                          "window.open('','_self','');" +
                          "window.close();" +
                       "}" +
                    "}else{" +
                        global::Portal.API.Config.SSOGetDefultPageUrl() +
                    "}" +
                "}else{" +
                    global::Portal.API.Config.GetDefultPageUrl() +
                "}";
                // The script is sent through EvalScript rather than AfterScript, so it does not
                // share the dirty-flag scripts appended above.
                base.Provider.EvalScript = Script;
                return;
            }
            //批量删除
            else if (msg.CommandName == "EntityManage_BatchDelete")
            {
                // An application hosted at the site root reports "/", which becomes "" so that the
                // built URL does not start with "//".
                string applicationPath = HttpContext.Current.Request.ApplicationPath != "/" ? HttpContext.Current.Request.ApplicationPath : "";
                // The table's own task id wins; only 0 falls back to the provider's task id.
                int taskID = EntityUtil.GetTableDefine(this.TableId).TaskId == 0 ? Provider.TaskId : EntityUtil.GetTableDefine(this.TableId).TaskId;
                TreeItem item = ((TreeProvider)this.Domain["EntityManage_FieldGroupTree"].Provider).SelectedItem;
                bool hideDelUserArea = true;
                // The user-deletion area is shown only when the system option is on and the table
                // name is DW in any letter case.
                if (EntityTreeSystemOption.DeleteUserWhenDeleteCompany && EntityUtil.GetTableDefine(TableId).TableName.ToUpper() == "DW")
                {
                    hideDelUserArea = false;
                }
                EntityViewDefine entityViewDefine = EntityUtil.GetDefaultView(TableId);
                if (entityViewDefine != null)
                {
                    // Dialog title and the hideDelUserArea flag depend on whether deleting users
                    // is offered. The view, task, date and period are passed so the dialog lists
                    // the same entities; its result returns as BatchDeleteEntityMsg to
                    // OnEntityChoose.
                    WebWindowDefine win = new WebWindowDefine(hideDelUserArea ? SysRes.CHEDY : SysRes.DWDY, base.ResolveControlUrl(String.Format(applicationPath + "/Modules/Entity/EntityManage/BatchDeleteEntity.ascx?View={0}&TaskId={1}&QueryVersionDate={2}&hideDelUserArea={3}&Period={4}", EntityViewId, taskID, GetQueryVersionDate().ToBinary(), hideDelUserArea.ToString().ToLower(), this.Provider.VersionPeriod)), true);
                    win.Height = 550;
                    win.Width = 710;
                    win.Name = "BatchDelete";
                    base.SendMessage(new MSGWindowOpen(win));
                    return;
                }
            }
            else if (msg.CommandName == "EntityManage_GroupManager")
            {
                //首先将缓存中的实体视图ID保存一下
                Domain.UserState["EntityViewId"] = EntityUtil.GetDefaultView(TableId).ID;
                // The default view id is stored in UserState and also passed in the URL, together
                // with this domain's id.
                WebWindowDefine win = new WebWindowDefine(SysRes.ENTITYCACHE, base.ResolveControlUrl(String.Format("~/Modules/Entity/EntityManage/EntityGroupManager.ascx?Domains={0}&EntityViewId={1}", Domain.Id, EntityUtil.GetDefaultView(TableId).ID)), true);
                win.Name = "EntityGroupManager";
                win.Width = 800;
                win.Height = 500;
                win.Buttons = "close";
                base.SendMessage(new MSGWindowOpen(win));
                return;
            }
            else if (msg.CommandName == "EntityManage_VersionMagager")
            {
                // Version management needs a selected entity. Note that this branch assigns
                // AfterScript rather than appending to it, which replaces the dirty-flag scripts
                // added at the top of this method.
                if (base.Provider.CurrentEntity == null)
                {
                    base.Domain.AfterScript = "jAlert(\"" + SysRes.PLEASESELECTEDANUNIT + "\")";
                    return;
                }
                // The entity id is URL-encoded because it goes into a query string.
                string currentEntityId = HttpUtility.UrlEncode(base.Provider.CurrentEntity.EntityId);
                string url = "~/Modules/Entity/EntityManage/DWVersionEditor.ascx?CurrentEntityID=" + currentEntityId + "&EntityViewId=" + base.Provider.CurrentEntity.EntityViewId;

                WebWindowDefine win = new WebWindowDefine()
                {
                    Url = base.ResolveControlUrl(url),
                    Width = 1000,
                    Height = 500,
                    Name = "EntityManage_VersionMagager",
                    Title = SysRes.UNITMULTIVERSIONMANAGESYSTEM
                };

                base.SendMessage(new MSGWindowOpen(win));
            }
            else if (msg.CommandName == "EntityManage_VersionCheck")
            {
                // Opens a unit-selection window for the current view with operation DWCheck; the
                // selection returns as MSGSelectEntitys to OnSelectEntitys, which runs
                // ShowCheckResult.
                SelectEntitysUrl urlInfo = SelectEntitysUrl.CreateInstanceForEntityView(EntityViewId);
                urlInfo.Domains = "['" + base.Domain.Id + "']";
                urlInfo.CanChangeView = false;
                urlInfo.OperateName = "DWCheck";
                string url = base.ResolveControlUrl(urlInfo.GetSelectEntitysUrl());
                WebWindowDefine win = new WebWindowDefine()
                {
                    Url = url,
                    Width = 700,
                    Height = 500,
                    Title = SysRes.SELECTUNIT,
                    Name = "DWCheckEntitiesSelect"
                };

                base.SendMessage(new MSGWindowOpen(win));
            }
            else if (msg.CommandName == "EntityManage_VersionExDate" || msg.CommandName == "EntityManage_VersionExEndDate")
            {
                // Both extension commands share one selection window; the operation name tells
                // OnSelectEntitys which extension window to open next.
                SelectEntitysUrl urlInfo = SelectEntitysUrl.CreateInstanceForEntityView(EntityViewId);
                urlInfo.Domains = "['" + base.Domain.Id + "']";
                urlInfo.CanChangeView = false;
                urlInfo.OperateName = msg.CommandName == "EntityManage_VersionExDate" ? "DWExTime" : "DWExEndTime";
                string url = base.ResolveControlUrl(urlInfo.GetSelectEntitysUrl());
                WebWindowDefine win = new WebWindowDefine()
                {
                    Url = url,
                    Width = 700,
                    Height = 500,
                    Title = SysRes.SELECTUNIT,
                    Name = "DWExTimeEntitiesSelect"
                };

                base.SendMessage(new MSGWindowOpen(win));
            }
            else if (msg.CommandName == "EntityManage_VersionAllCheck")
            {
                // The whole-set check skips the selection window and calls the handler directly
                // with IsAllChecked, so every unit of the view is checked.
                MSGSelectEntitys em = new MSGSelectEntitys() { EntityViewId = EntityViewId, IsAllChecked = true, OperateName = "DWCheck" };
                OnSelectEntitys(null, em);
            }
            else if (msg.CommandName == "EntityManage_MergeVersion")
            {
                // The merge runs over every unit of the current view through the same handler.
                MSGSelectEntitys em = new MSGSelectEntitys() { EntityViewId = EntityViewId, IsAllChecked = true, OperateName = "MergeVersion" };
                OnSelectEntitys(null, em);
            }
        }
        #endregion

        #region 处理单体选中时消息
        /// <summary>
        /// 处理单体选中时消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOneEntitySelect(object sender, MSGOneEntitySelect msg)
        {
            // A versioned source entity was picked, so a new entity is created from its reference
            // values and selection info.
            this.NewVersionEntitys(msg.CurrentEntityData.EntityId, msg.CurrentEntityData.EntitySelectInfo);
        }
        #endregion

        #region 处理实体树批量选择的消息
        /// <summary>
        /// 处理实体树批量选择的消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void OnSelectEntitys(object sender, MSGSelectEntitys msg)
        {
            //处理勾选操作
            string[] IDs;
            // With IsAllChecked, all entity keys of the view are read at the all-versions date. If
            // that query fails for any reason, the full unit code list from DWMVController is used
            // instead.
            if (msg.IsAllChecked)
            {
                try
                {
                    EntityViewDefine entityView = EntityUtil.GetEntityViewDefine(msg.EntityViewId);
                    IEntityQuery query = EntityUtil.NewEntityQuery(Context, entityView, TableDefine.DateVersionForAll);
                    IEntityTable table = query.ExecuteReader(Context);
                    // Only the key data of each row is kept; these keys are what the check,
                    // extension and merge operations accept.
                    IDs = table.GetAllRows().Select(n => { return n.EntityKeyData; }).ToArray();
                }
                catch
                {
                    IDs = DWMVController.GetInstance().QueryAlldwzdm(Context);
                }
            }
            else
            {

                IDs = msg.SelectedEntityKeyDatas;
            }
            // The operation name set by the toolbar or selection window picks the follow-up step.
            if (msg.OperateName == "DWCheck")
            {
                ShowCheckResult(IDs);
            }
            else if (msg.OperateName == "DWExTime" || msg.OperateName == "DWExEndTime")
            {
                // An empty selection is rejected before anything is stored or any window opens.
                if (IDs.Count() < 1)
                {
                    base.Provider.AlertMessage = "请选择单位！";
                    return;
                }
                // The ids are held in UserState under ExTime until the period window triggers
                // ExTime (Type=1) or ExEndTime (Type=2), both of which read and then remove this
                // entry.
                Domain.UserState["ExTime"] = IDs;
                string url = "~/Modules/Entity/EntityTree/PeriodSelect.ascx?ModelName=EntityManageModel";
                url += msg.OperateName == "DWExTime" ? "&Type=1" : "&Type=2";
                WebWindowDefine win = new WebWindowDefine()
                {
                    Url = base.ResolveControlUrl(url),
                    Width = 350,
                    Height = 150,
                    Title = msg.OperateName == "DWExTime" ? "版本开始时间扩展" : "版本结束时间扩展",
                    Name = "VersionExTime"
                };

                base.SendMessage(new MSGWindowOpen(win));
            }
            else if (msg.OperateName == "MergeVersion")
            {
                // The merge runs directly on the chosen ids for the current view, and a completion
                // alert follows.
                DWMVController.GetInstance().MergeVersionTime(IDs, EntityViewId, base.Context);
                base.Domain.AfterScript += "jAlert('单位多版本合并执行完成！');";
            }
        }

        /// <summary>
        /// Runs the version date check on the given units and shows the findings in a log window.
        /// Each finding line is turned into a link that calls ShowErrDetail with that unit's code,
        /// and the failing codes are kept in UserState as an EntitySelectData.
        /// </summary>
        private void ShowCheckResult(string[] dw)
        {
            // Each returned string describes one unit that failed the check; an empty list means
            // every unit passed.
            List<string> results = DWMVController.GetInstance().CheckDate(dw, base.Context);
            ArrayList arrys = new ArrayList(results.Count);
            for (int i = 0; i < results.Count; i++)
            {
                string[] strs = results[i].Split(new char[] { ' ', '|', ',' }, StringSplitOptions.RemoveEmptyEntries);
                // The unit code is the first token after splitting on space, '|' and ','. For
                // example, "A001|begin > end" gives "A001". A line made only of separators would
                // leave strs empty and throw here. In the next step the code is
                // JavaScript-string-encoded and then URI-escaped inside the link, while the
                // visible text is HTML-encoded.
                arrys.Add(strs[0]);
                //根据strs[0]产生路径ModeName为id
                results[i] = "<a href=\"javascript:$.m('EntityManageModel').ShowErrDetail(null,['" + Uri.EscapeDataString(HttpUtility.JavaScriptStringEncode(strs[0])) + "']);\">" + HttpUtility.HtmlEncode(results[i]) + "</a>";
            }
            // Saves the failing codes with the view id and the all-versions date, with operation
            // flags 0, for use by later pages of this domain.
            this.Domain.UserState["EntitySelectData"] = new EntitySelectData
            {
                EntityViewId = this.EntityViewId,
                QueryVersionDate = TableDefine.DateVersionForAll.ToBinary(),
                SelectEntitys = arrys,
                AuthorityOperations = 0
            };
            LoginfoCacheManager cacheMgr = LoginfoCacheManager.CreateInstance();     //处理导入事件的日志
            string desc;
            // The description depends only on whether any finding came back.
            if (results.Count == 0)
            {
                desc = "单位检查通过，没有错误";
            }
            else
            {
                desc = "单位版本检查未通过，存在错误单位：";
            }
            // The findings are joined with "<br />" so each appears on its own line in the log
            // window and the downloaded text file.
            ILoginfoCache loginfoCache = new LoginfoCache()
            {
                LogInfoGuid = Guid.NewGuid(),
                LogContent = String.Join("<br />", results.ToArray()),
                ShowLogDescription = desc,
                OutPutDownLoadFileOutPutName = "检查结果.txt",
                ShowLogWindowTilte = "检查结果"
            };
            // Cached before the log window message is sent; the window definition is built from
            // this same entry.
            cacheMgr.AddCache(loginfoCache);
            //获取该日志窗口定义
            base.SendMessage(new MSGWindowOpen(loginfoCache.GetWindowDefine(base.HttpContext, base.Domain.Id)));

        }
        #endregion

        //显示错误详细
        public void ShowErrDetail(string dwzdm)
        {
            // Opens the version editor in ErrorEdit mode for the unit code taken from a
            // check-result link, using the current view id.
            string url = "~/Modules/Entity/EntityManage/DWVersionEditor.ascx?CurrentEntityID=" + dwzdm + "&Mode=ErrorEdit&EntityViewId=" + EntityViewId;

            WebWindowDefine win = new WebWindowDefine()
            {
                Url = base.ResolveControlUrl(url),
                Width = 1000,
                Height = 500,
                Name = "EntityManage_VersionMagager",
                Title = "系统单位多版本错误管理"
            };

            base.SendMessage(new MSGWindowOpen(win));
        }
        //扩展开始时间
        public void ExTime()
        {
            // Extends the start time of the units stored by OnSelectEntitys to the period in
            // Provider.ExTimeString. It then clears the caches and permissions of those units,
            // logs the counts, and reports how many were not changed.
            string[] IDs;
            string periodString = Provider.ExTimeString;
            if (Domain.UserState["ExTime"] != null)
            {
                // Goes through IList so any stored list or array of strings is accepted; a missing
                // entry gives an empty array, and every count becomes 0.
                IDs = ((IList)Domain.UserState["ExTime"]).Cast<string>().ToArray();
            }
            else
            {
                IDs = new string[0];
            }
            // The controller returns how many units were updated.
            int success = DWMVController.GetInstance().ExBgTime(IDs, periodString, base.Context);

            //清除单位修改后相关缓存
            EntityUtil.ResstEntityCacheAndEntityAuthority(Context, "", IDs);

            //日志记录
            this.WriteLog("开始时期扩展", "涉及单位" + IDs.Length + "个，成功" + success + "个");
            // The selection is removed so a later call cannot reuse a stale unit list.
            Domain.UserState.Remove("ExTime");
            string message = "开始时期扩展<br />涉及单位" + IDs.Length + "个，成功" + success + "个";
            // Units not updated are reported as starting earlier than the chosen time. For
            // example, 10 ids with 7 successes add "3" such units to the message.
            if (success != IDs.Length)
            {
                message += "<br />" + (IDs.Length - success) + "个单位开始时间早于选定时间";
            }
            Domain.AfterScript = "jAlert('" + message + "')";
        }
        //扩展结束时间
        public void ExEndTime()
        {
            // Mirror of ExTime for the end time: UpdateEdTime returns the update count, and units
            // left unchanged are reported as ending later than the chosen time.
            string[] IDs;
            string periodString = Provider.ExTimeString;
            if (Domain.UserState["ExTime"] != null)
            {
                IDs = ((IList)Domain.UserState["ExTime"]).Cast<string>().ToArray();
            }
            else
            {
                IDs = new string[0];
            }
            int success = DWMVController.GetInstance().UpdateEdTime(IDs, periodString, base.Context);

            //清除单位修改后相关缓存
            EntityUtil.ResstEntityCacheAndEntityAuthority(Context, "", IDs);

            //日志记录
            this.WriteLog("结束时期扩展", "涉及单位" + IDs.Length + "个，成功" + success + "个");
            Domain.UserState.Remove("ExTime");
            string message = "结束时期扩展<br />涉及单位" + IDs.Length + "个，成功" + success + "个";
            if (success != IDs.Length)
            {
                message += "<br />" + (IDs.Length - success) + "个单位结束时间晚于选定时间";
            }
            Domain.AfterScript = "jAlert('" + message + "')";
        }
        #region 改变实体
        /// <summary>
        /// 改变实体
        /// </summary>
        public void ChangeEntity()
        {
            // After the user switches entities, this refreshes the dated-version flag and resets
            // input ordering. It then opens single input for Single-kind tables and grid input for
            // all others.
            TableDefine tableDefine = EntityUtil.GetTableDefine(TableId);
            Provider.SupportDatedVersion = tableDefine.SupportDatedVersion;
            // Reset to false here; SingleInput turns it back on only when the view has an integer
            // order field.
            Provider.SupportInputOrder = false;

            if (tableDefine.Kind == TableKind.Single)
            {
                SingleInput();
            }
            else
            {
                GridInput();
            }
        }
        #endregion

        #region 改变实体视图
        /// <summary>
        /// 改变实体视图
        /// 实体视图的改变只针对单例录入模式
        /// </summary>
        public void ChangeEntityView()
        {
            // Only Single-kind tables react to a view change; grid tables keep their current data.
            TableDefine tableDefine = EntityUtil.GetTableDefine(TableId);
            Provider.SupportDatedVersion = tableDefine.SupportDatedVersion;
            Provider.SupportInputOrder = false;

            if (tableDefine.Kind == TableKind.Single)
            {
                // The view comes from EntityViewId, so for "3"-prefixed keys it is the view named
                // in the key.
                SingleInput(EntityViewId);
            }
        }
        #endregion

        #region 导入
        /// <summary>
        /// 导入
        /// </summary>
        public void Import()
        {
            ImportDataSource();
        }

        /// <summary>
        /// First step of an import. It reads the first uploaded file section and builds the import
        /// data source. It then stores the source's column names, the table's "FieldName|Title"
        /// pairs and the data source itself in the session, and opens MatchField to map columns.
        /// The mapping later comes back as a string message handled by Insert.
        /// </summary>
        public void ImportDataSource()
        {
            ImportInsertEntityDataSource entityDataSource = null;
            try
            {
                // The upload control is looked up in Domain by name; its UploadContext holds the
                // streamed file.
                WebFileUpload webFileUpload = (WebFileUpload)base.Domain["EntityManage_InputFileUpload"];
                ModelUploadServiceHandler.UploadContext contect = webFileUpload.UploadContext;
                UploadFileStream.Section section = null; 
                // Without an upload stream, section stays null and is passed on as is; only an
                // existing stream with a missing or zero-size section is rejected here.
                if(contect.UploadFileStream != null)
                {
                    section = contect.UploadFileStream.NextSection();
                    // A null section or a size of zero or less is reported as an empty or
                    // timed-out file.
                    if (section == null || section.FileSize <= 0)
                    {
                        Provider.AlertMessage = "文件为空或超时!";
                        return;
                    }
                }
                TableDefine tableDefine = EntityUtil.GetTableDefine(TableId);
                // The data source parses the section and keeps the displace-mode flag and the
                // query version date for the later insert.
                entityDataSource = new ImportInsertEntityDataSource(tableDefine,  section, Provider.IsDisplaceMode, GetQueryVersionDate(), Context);

            }
            catch (Exception ex)
            {
                // Quotes are removed from the message because it sits inside a single-quoted
                // jAlert string.
                Domain.AfterScript += "jAlert('" + ex.Message.Replace("'", "") + "');";
                return;
            }

            //弹出字段匹配窗口
            ICollection<FieldDefine> allFieldDefines = EntityUtil.GetAllFieldsInTable(TableId);
            // Each system field is sent as "FieldName|Title", for example "CODE|Code", so the
            // match page can show titles while returning field names.
            String[] fieldsString = allFieldDefines.Select(s => s.FieldName + "|" + s.Title).ToArray();

            // The number of imported columns sizes the window below.
            int fieldCount = entityDataSource.Import.FieldNames.Length;

            // The height grows 30 pixels per column up to 15 columns: 4 columns give 80 + 120 =
            // 200, and 20 columns are capped at 80 + 450 = 530.
            WebWindowDefine win = new WebWindowDefine()
            {
                //加入随机数是为了每个界面弹出都独立
                Url = base.ResolveControlUrl("~/Modules/Entity/EntityManage/MatchField.ascx?ti=" + new com.miletra.expression.functions.date.Date()),
                Width = 430,
                Height = 80 + (fieldCount <= 15 ? fieldCount : 15) * 30,
                Title = "匹配选择",
                Name = "MatchField"
            };


            //呈现字段匹配窗口UI,字段匹配两组数组在MatchField.ascx里进行
            HttpContext.Session["excelFields"] = entityDataSource.Import.FieldNames;
            // Both arrays are read by MatchField.ascx, which pairs source columns with system
            // fields.
            HttpContext.Session["sysFields"] = fieldsString;
            // The window is opened before the data source is stored, but both happen in this same
            // request.
            base.SendMessage(new MSGWindowOpen(win));    //打开实体关键字段匹配的窗口
            // The parsed data source waits in the session until Insert takes it out.
            HttpContext.Session["why_EntityDataSource"] = entityDataSource;          
        }

        /// <summary>
        /// Second step of an import. msg holds "sourceColumn|systemField" pairs separated by
        /// commas, and each import column whose name matches a pair is renamed to that system
        /// field. The batch insert then runs, and the result or failure is shown in a log window.
        /// The session entry is removed immediately, so a repeated call finds null and throws on
        /// SetContext.
        /// </summary>
        public void Insert(object sender, string msg)
        {
            ImportInsertEntityDataSource entityDataSource = (ImportInsertEntityDataSource)HttpContext.Session["why_EntityDataSource"];
            entityDataSource.SetContext = this.Context;
            // Removed before any work starts, so a failure below does not leave the parsed file in
            // the session.
            HttpContext.Session.Remove("why_EntityDataSource");
            List<string> fieldsString = msg.Split(',').ToList();
            // Rename example: FieldNames ["编码","名称"] with msg "编码|CODE,名称|NAME" become
            // ["CODE","NAME"]. Columns without a matching pair, and pairs without a '|', are left
            // as they are.
            for (int i = 0; i < entityDataSource.Import.FieldNames.Length; i++)
            {
                foreach (string s in fieldsString)
                {
                    string[] ss = s.Split('|');
                    if (ss.Length > 1 && entityDataSource.Import.FieldNames[i] == ss[0])
                    {
                        entityDataSource.Import.FieldNames[i] = ss[1];
                        // Each matched pair is used once. The removal is followed immediately by
                        // break, so the foreach never continues over the changed list.
                        fieldsString.Remove(s);
                        break;
                    }

                }
            }

            LoginfoCacheManager cacheMgr = LoginfoCacheManager.CreateInstance();     //处理导入事件的日志
            ILoginfoCache loginfoCache = new LoginfoCache()
            {
                LogInfoGuid = Guid.NewGuid(),
                OutPutDownLoadFileOutPutName = "导入日志.txt",
                ShowLogWindowTilte = "导入日志"
            };
            try
            {
                //执行步骤
                TableDefine tableDefine = EntityUtil.GetTableDefine(TableId);
                // The first business key field of the table becomes the master field; a table with
                // no business key fields throws here, which the outer catch reports.
                entityDataSource.MasterFieldName = EntityUtil.GetFieldDefine(tableDefine.BizKeyFieldsID[0]).FieldName;
                var cacheslist = entityDataSource.Import.Rows;
                // The insert targets the current view at the query version date, and the using
                // block below disposes it on every path.
                InsertEntityBAT insert = new InsertEntityBAT(base.Context, CreateEntityViewDefine().ID, GetQueryVersionDate(), entityDataSource);
                using (insert)
                {
                    try
                    {
                        insert.Execute();
                    }
                    //插入时可能会出现层级格式不对的异常
                    catch (InvalidParentEntityValueException ex)
                    {
                        // A parent-format error gets a fixed message, and any other failure its
                        // own message with quotes removed. Both return early, yet the finally
                        // block still runs.
                        base.Domain.AfterScript += "jAlert('请检查上级是否正确');";
                        Context.MarkException(ex);
                        return;
                    }
                    catch (Exception ex)
                    {
                        base.Domain.AfterScript += "jAlert('" + ex.Message.Replace("'", "") + "');";
                        Context.MarkException(ex);
                        return;
                    }

                    // The view is refreshed in the active input mode before the result is
                    // reported.
                    if (Provider.InputMode == (int)MyInputMode.Grid)
                    {
                        GridInput();
                    }
                    else
                    {
                        SingleInput();
                    }
                    // Same description/content split as OnInsertBAGuide: the first "<br />"
                    // segment becomes the description and the rest the body.
                    string result = insert.GetExecuteInfo("<br />");

                    Regex regex = new Regex("<br />");
                    string[] resultArray = regex.Split(result);
                    if (resultArray.Length > 0) loginfoCache.ShowLogDescription = resultArray[0];
                    if (resultArray.Length > 1) loginfoCache.LogContent = String.Join("<br />", resultArray, 1, resultArray.Length - 1);
                    cacheMgr.AddCache(loginfoCache);
                    // Success is logged with the full execution info.
                    this.WriteLog("导入成功", result);
                    //获取该日志窗口定义
                    base.SendMessage(new MSGWindowOpen(loginfoCache.GetWindowDefine(base.HttpContext, base.Domain.Id)));
                }
            }
            catch (Exception ex)
            {
                // Failures outside the insert itself, such as the business key lookup, are shown
                // in the log window as "导入失败!" with the exception message and written as an
                // exception log.
                loginfoCache.LogContent = ex.Message;
                loginfoCache.ShowLogDescription = "导入失败!";
                cacheMgr.AddCache(loginfoCache);
                this.WriteExceptionLog("导入失败", ex.Message);
                //获取该日志窗口定义
                base.SendMessage(new MSGWindowOpen(loginfoCache.GetWindowDefine(base.HttpContext, base.Domain.Id)));
            }
            finally
            {
                // The finally block always closes the match window, hides the loading bar and
                // resets the entity cache, including after the early returns above.
                Domain.AfterScript += "$.ui.window.close('MatchField');$(document.body).hideloadingbar();";
                EntityUtil.ResetCache(base.Context);
            }
        }
        #endregion

        #region 枚举维护
        /// <summary>
        /// 枚举维护
        /// </summary>
        public void EnumMaint()
        {
            // Clears every static tree cache. On success it asks the user whether to reload the
            // page; on failure it only alerts.
            try
            {
                StaticTreeCacheManager.DelAllStaticTreeCahce();
            }
            catch (Exception ex)
            {
                Provider.AlertMessage = "枚举树生成失败！错误信息:" + ex.Message;
                return;
            }
            // jConfirm reloads the page only when the user accepts, so the rebuilt trees are then
            // fetched.
            Provider.EvalScript = "jConfirm('静态枚举树更新成功,是否刷新页面?','提示',function(result){if(result){window.location.href=window.location.href;}})";
        }
        #endregion

        #region 表样生成
        public void FormStyle()
        {
            try
            {
                string themesName = ThemeSetting.CurrentTheme.Name;
                // The folder comes from the FormStylePath app setting and defaults to
                // ~/Data/FormStyle/ when the setting is absent.
                string styleFolderPath = System.Configuration.ConfigurationManager.AppSettings["FormStylePath"] ?? "~/Data/FormStyle/";
                FormHtmlGenerator formHtmlGenerator = new FormHtmlGenerator();
                // Deletes all files under the mapped folder; the success message is shown once the
                // deletion returns without an exception.
                formHtmlGenerator.DeleteAllFiles(base.HttpContext.Server.MapPath(styleFolderPath));
                Provider.AlertMessage = "生成全部表样处理完毕。";
            }
            catch (Exception ex)
            {
                Provider.AlertMessage = "全部生成表样失败！错误信息:" + ex.Message;
            }
        }
        #endregion

        #region 枚举生成
        /// <summary>
        /// 枚举生成
        /// </summary>
        public void EnumCurrentByEntityID(int EntityID)
        {
            try
            {
                // The parameter is passed as an entity view id to rebuild that view's static tree;
                // on failure only an alert is shown and the reload prompt is skipped.
                StaticTreeCacheManager.GetStaticTreeInfoByEntityViewId(Context, EntityID, true, 0);
            }
            catch (Exception ex)
            {
                Provider.AlertMessage = "枚举树生成失败！错误信息:" + ex.Message;
                return;
            }
            Provider.EvalScript = "jConfirm('静态枚举树更新成功,是否刷新页面?','提示',function(result){if(result){window.location.href=window.location.href;}})";
        }
        #endregion

        #region SaveFormData
        /// <summary>
        /// SaveFormData
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns>
        public bool SaveFormData(FormData formData)
        {
            // Saves grid edits in one batch. Rows in region "00" are handled by state: deletions
            // need delete permission, new rows must stay within the entity count limit, and edits
            // need update permission. The table is committed once at the end. Data authority for
            // the new rows and the log entries are written only after the commit succeeds.
            try
            {
                bool useVersion = false;//是否使用实体版本
                VersionEntityWrapper wrapper = new VersionEntityWrapper(Context, TableId, TableDefine.DateVersionForAll);
                // A positive versioned reference table switches validation and commit to their
                // version-aware form.
                if (wrapper.FindVersionTableId() > 0)
                {
                    useVersion = true;
                }
                EntityViewDefine entityViewDefine = CreateEntityViewDefine();
                IEntityQuery query = EntityUtil.NewEntityQuery(Context, entityViewDefine, GetQueryVersionDate());
                EntityUtil.AddAllFields(query, false);
                // Authority filtering is off, so rows outside the user's data area are still
                // found; each change is checked individually with CanOperateEntity below.
                query.FilterRowByAuthority = false;
                IEntityTable table = query.ExecuteQuery(Context);
                // The update version date makes commits apply to the version the page is showing.
                table.UpdateVersion = GetQueryVersionDate();
                using (table)
                {
                    FormDataFload fload = (FormDataFload)formData.Fload;
                    // Only region "00" of the float data is processed; other regions are ignored.
                    FormDataFloadRegion region = (FormDataFloadRegion)fload["00"];
                    List<string[]> logInfo = new List<string[]>();
                    List<IDataRow> insertedRows = new List<IDataRow>();
                    for (int i = 0; i < region.Count; i++)
                    {
                        FormDataFloadRegionData regionData = (FormDataFloadRegionData)region[i];
                        FormDataFloadRegionData.StateCode state = (FormDataFloadRegionData.StateCode)regionData.State;
                        // Delete, New and UnMotified all end in continue. Only Modifiedey breaks
                        // out of the switch into the update code below, and unknown states are
                        // skipped.
                        switch (state)
                        {
                            case FormDataFloadRegionData.StateCode.Delete:
                                {
                                    IDataRow row = table.FindRow(regionData.Key);
                                    // A missing row or a lack of delete permission skips the row
                                    // without any message.
                                    if (row != null && DataAuthority.CanOperateEntity(Context, entityViewDefine, table.DataAreaCode, row.EntityKeyData, DeleteOperation, GetQueryVersionDate()))
                                    {
                                        string title = row.RowCaption;
                                        table.DeleteRow(regionData.Key);

                                        logInfo.Add(new string[] { "批量录入-删除", string.Format("（Key:{0},Title:{1}）", regionData.Key, title) });
                                        continue;
                                    }
                                }
                                continue;
                            case FormDataFloadRegionData.StateCode.New:
                                // Exceeding the entity count limit returns true without committing
                                // any of the earlier changes in this batch.
                                if (EntityCountConfig.Current.IsOverLimitedEntityCount(entityViewDefine.ID, Context))
                                {
                                    base.Provider.AlertMessage = "保存失败：您创建的最大实体个数已经超过" + EntityCountConfig.Current.EntityCount + "个";
                                    return true;
                                }
                                // The new row starts empty, and each posted field is set through
                                // the enum-aware helper.
                                IDataRow newRow = table.NewEmptyRow(true);
                                FieldDefineHelper helper = new FieldDefineHelper(Context, entityViewDefine, GetQueryVersionDate());
                                foreach (string key in regionData.DataLinks)
                                {
                                    // Passing true looks up fields writable for new rows; a code
                                    // with no writable field gives null, and it is passed on as
                                    // is.
                                    FieldDefine fieldDefine = FindFieldDefine(key, true, table);
                                    // Converts the posted display text into the stored enum value
                                    // for the field.
                                    string value = helper.GetEnumValue(fieldDefine, (string)regionData[key]);
                                    FieldDefineHelper.SetValue(newRow, table.EntityTableDefine, fieldDefine, value, GetQueryVersionDate(), true, Context);
                                }
                                // Validation runs before the row is queued, so a bad value throws
                                // and the whole batch is reported as failed.
                                newRow.ValidateAll(useVersion);
                                insertedRows.Add(newRow);
                                logInfo.Add(new string[] { "批量录入-新建", string.Format("（Key:{0},Title:{1}）", newRow.EntityKeyData, newRow.RowCaption) });
                                continue;
                            case FormDataFloadRegionData.StateCode.UnMotified:
                                continue;
                            case FormDataFloadRegionData.StateCode.Modifiedey:
                                break;
                            default:
                                continue;
                        }
                        // A modified key that is no longer in the table leaves row2 null, and the
                        // next line throws into the outer catch.
                        IDataRow row2 = table.FindRow(regionData.Key);
                        string title2 = row2.RowCaption;
                        // Edits without update permission are skipped silently, and no log entry
                        // is added for them.
                        if (DataAuthority.CanOperateEntity(Context, entityViewDefine, table.DataAreaCode, row2.EntityKeyData, UpdateOperation, GetQueryVersionDate()))
                        {
                            FieldDefineHelper helper2 = new FieldDefineHelper(Context, entityViewDefine, GetQueryVersionDate());
                            foreach (string key2 in regionData.DataLinks)
                            {
                                FieldDefine fieldDefine2 = FindFieldDefine(key2, false, table);
                                string value2 = helper2.GetEnumValue(fieldDefine2, (string)regionData[key2]);
                                FieldDefineHelper.SetValue(row2, table.EntityTableDefine, fieldDefine2, value2, GetQueryVersionDate(), false, Context);
                                // Validation runs after each field is set, so an invalid value
                                // stops the save at that field.
                                row2.ValidateAll(useVersion);
                            }
                            logInfo.Add(new string[] { "批量录入-编辑", string.Format("（Key:{0},Title:{1},NewTitle:{2}）", row2.EntityKeyData, title2, row2.RowCaption) });
                        }
                    }

                    // Single commit for all deletions, insertions and edits, with validation; a
                    // failure here means none of the queued log entries are written.
                    table.CommitChanges(useVersion, doValidateAll: true);
                    foreach (IDataRow row3 in insertedRows)
                    {
                        // Authority can be assigned only after the commit has given the new rows
                        // their key data.
                        EntityUtil.SetEntityTableDataAuthority(Context, entityViewDefine, table.DataAreaCode, row3.EntityKeyData);
                    }
                    base.Provider.AlertMessage = "保存成功";
                    foreach (string[] log in logInfo)
                    {
                        this.WriteLog(log[0], log[1]);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Validation errors show their own message; other errors get a "save failed"
                // prefix.
                if (ex is InvalidDataValueException)
                {
                    Provider.AlertMessage = ex.Message;
                }
                else
                {
                    Provider.AlertMessage = "保存失败,失败信息为:" + ex.Message;
                }
                this.WriteExceptionLog("保存", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns the first field whose Code matches and that is writable in the given mode (new
        /// row or existing row), or null when there is none. A field with the right code that is
        /// read-only in that mode is never returned.
        /// </summary>
        private static FieldDefine FindFieldDefine(string code, bool isnew, IReadonlyTable entityTale)
        {
            for (int i = 0; i < entityTale.FieldsInfo.FieldCount; i++)
            {
                if (entityTale.FieldsInfo.GetCanWrite(i, isnew))
                {
                    FieldDefine fieldDefine = entityTale.FieldsInfo.GetFieldDefine(i);
                    if (fieldDefine != null && fieldDefine.Code == code) return fieldDefine;
                }
            }
            return null;
        }
        #endregion



        #region GridInput
        /// <summary>
        /// GridInput
        /// </summary>
        public void GridInput()
        {
            // Switches to grid input. It points the tree data set at the current view, date and
            // period, then reloads the first page set. Any exception is swallowed here without a
            // message, but GridReloadData alerts its own failures.
            try
            {
                TableDefine tableDefine = EntityUtil.GetTableDefine(TableId);
                Provider.SupportDatedVersion = tableDefine.SupportDatedVersion;
                EntityViewDefine entityViewDefine = CreateEntityViewDefine();
                //改变数据源.
                TreeDataSet treeDataSet = (TreeDataSet)this.Domain["EntityManage_EntityTreeDS"];

                //为了字典类型字段被主实体树字段引用时，可以刷新这个字典类型实体视图的静态树
                EntityTreeData entityTreeData = new EntityTreeData()
                {
                    EntityViewId = entityViewDefine.ID,
                    HasRootNode = true,
                    QueryVersionDate = GetQueryVersionDate().ToBinary(),
                    PeriodId = GetVersionPeriod()
                };
                // The tree data set reads this Tag to decide which view, date and period it loads;
                // EntityManageCurrent later reads the view id back from it.
                treeDataSet.Provider.Tag = entityTreeData;

                Provider.InputMode = (int)MyInputMode.Grid;

                //单元数据改变.
                GridReloadData();
            }
            catch (Exception)
            {
            }

        }
        #endregion

        #region GridReloadData
        /// <summary>
        /// 给网格重新加载数据.
        /// </summary>
        public void GridReloadData()
        {
            // A full reload also recomputes the page count.
            try
            {
                __ReloadData(true);
            }
            catch (Exception ex)
            {
                Provider.AlertMessage = ex.Message;
            }
        }
        #endregion

        #region GridSetPageIndex
        /// <summary>
        /// 设置当前页,并刷新界面;
        /// </summary>
        public void GridSetPageIndex()
        {
            try
            {
                // Paging buttons reload only the rows of the requested page and leave the page
                // count unchanged.
                __ReloadData(false);
            }
            catch (Exception ex)
            {

                Provider.AlertMessage = ex.Message;
            }
        }
        #endregion

        //点击了首页,末页,上页,下页这4个按钮时，不重新计算页码，只刷新当前页面的数据。
        #region __ReloadData
        /// <summary>
        /// 刷新数据.
        /// </summary>
        /// <param name="updatePage">是否刷新页码.</param>
        private void __ReloadData(bool updatePage)
        {
            // Reads the paging and filter state posted by the page as JSON; a missing key throws,
            // and the GridReloadData or GridSetPageIndex catch shows it as an alert.
            int pageIndex = int.Parse(((JsonObject)Provider.PageData)["CurPageIndex"].ToString());
            int pageCount = int.Parse(((JsonObject)Provider.PageData)["PageCount"].ToString());
            string keyData = ((JsonObject)Provider.FilterData)["PEntityKeyData"].ToString();
            string filterKeyWords = ((JsonObject)Provider.FilterData)["FilterKeyWords"].ToString();//获取搜索框查询条件

            EntityViewDefine entityViewDefine = CreateEntityViewDefine();
            IEntityQuery query = null;
            // A chosen period takes precedence over the version date when the query is built.
            if (!string.IsNullOrEmpty(GetVersionPeriod())) query = EntityUtil.NewEntityQuery(Context, entityViewDefine, GetVersionPeriod(), null, 0);
            else query = EntityUtil.NewEntityQuery(Context, entityViewDefine, GetQueryVersionDate());
            // AddAllFields adds every field and returns a map of special field indexes, which the
            // grid needs to read values.
            Dictionary<string, int> specFieldIndexs = EntityUtil.AddAllFields(query, true);
            IEntityTable table = query.ExecuteQuery(Context);
            using (table)
            {
                IList<IDataRow> rows;
                // A non-empty keyword switches from all rows to a search over the view.
                if (!string.IsNullOrEmpty(filterKeyWords))//如果给定了查询关键字则检索实体视图关键字
                {
                    rows = table.SearchRows(filterKeyWords);
                }
                else
                {
                    rows = table.GetAllRows();
                }
               
                List<IDataRow> currentRows = new List<IDataRow>();

                //取当前行.
                int fromIndex = pageIndex * EntityManage.MaxRowsPerPage;
                // Slices one page. With 65 rows and page 2, fromIndex is 60 and count is min(30,
                // 5) = 5, giving rows 60–64. A page past the end gives a negative count, so no
                // rows are taken.
                int count = Math.Min(EntityManage.MaxRowsPerPage, rows.Count - fromIndex);
                for (int i = fromIndex; i < fromIndex + count; i++)
                    currentRows.Add(rows[i]);

                //设置权限.
                ICollection<FieldDefine> fieldDefines = EntityUtil.GetAllFieldsInTable(entityViewDefine.TableID);
                // Permissions are refreshed on every reload, so CanInsert follows the current view
                // and table.
                this._SetAuthority(entityViewDefine, table, fieldDefines);

                FieldDefineHelper helper = new FieldDefineHelper(Context, entityViewDefine, GetQueryVersionDate());
                // updatePage tells the grid whether the paging controls need rebuilding as well.
                EntityManageGrid.ReloadData(entityViewDefine, table, fieldDefines, specFieldIndexs, helper, currentRows, updatePage);
                if (updatePage)
                {
                    // Recomputes the page count from the filtered rows: 65 rows give ceil(2.17) =
                    // 3, and 0 rows give 0. The page index is written back unchanged.
                    pageCount = ((int)Math.Ceiling((double)rows.Count / EntityManage.MaxRowsPerPage));
                    Provider.PageData = (string)new JsonObject{
                         { "CurPageIndex", pageIndex },
                         { "PageCount", pageCount }
                    };
                }
                // The keyword is cleared after use, so the next reload shows all rows unless a new
                // search is entered.
                JsonObject filterJson = (JsonObject)(Provider.FilterData);
                filterJson["FilterKeyWords"] = "";//清除搜索条件
                Provider.FilterData = (string)filterJson;
            }
        }
        #endregion

        #region SingleInput
        /// <summary>
        /// 单例录入或者新建实体
        /// </summary>
        public void SingleInput()
        {
            // Switches to single input. The order matters: the tree data set and mode are set, the
            // tree is reset to the root, and __EntityEdit is initialised before RefreshDefine is
            // called on it. An empty query then supplies the field metadata that drives the
            // input-order flag and insert permission.
            try
            {
                EntityViewDefine entityViewDefine = CreateEntityViewDefine();

                //改变数据源.
                TreeDataSet treeDataSet = (TreeDataSet)this.Domain["EntityManage_EntityTreeDS"];
                //为了字典类型字段被主实体树字段引用时，可以刷新这个字典类型实体视图的静态树
                EntityTreeData entityTreeData = new EntityTreeData()
                {
                    EntityViewId = entityViewDefine.ID,
                    HasRootNode = true,
                    QueryVersionDate = GetQueryVersionDate().ToBinary()
                };
                // Unlike GridInput, no period is set in the Tag, so the tree in this mode is
                // driven by the version date only.
                treeDataSet.Provider.Tag = entityTreeData;
                Provider.InputMode = (int)MyInputMode.Single;

                //刷新实体树.
                this.ResetEntityTree("$root_0AZ$", new string[0], new WebDataSet.Reload());

                //初始化.
                this.__InitSingleView();
                IEntityQuery query1 = EntityUtil.NewEntityQuery(Context, entityViewDefine, GetQueryVersionDate());
                EntityUtil.AddAllFields(query1, false);
                // The filter "1=0" returns no rows; only the table's field information is needed.
                query1.RowFilter = "1=0";
                IEntityTable table1 = query1.ExecuteQuery(Context);
                using (table1)
                {
                    // Up/down moves are enabled only when the view has a single order field of
                    // integer type, because _MoveUpOrDown swaps those values.
                    if (table1.SingleOrderByFieldIndex >= 0 && table1.FieldsInfo.GetFieldDefine(table1.SingleOrderByFieldIndex).ValueType == FieldValueType.IntValue)
                        Provider.SupportInputOrder = true;

                    entityViewDefine = CreateEntityViewDefine();
                    // RefreshDefine rebuilds the edit form for the view and returns the field
                    // definitions that _SetAuthority classifies.
                    this._SetAuthority(entityViewDefine, table1, __EntityEdit.RefreshDefine(entityViewDefine, GetQueryVersionDate()));
                    Provider.Mode = (int)MyMode.Current;
                }
            }
            catch (Exception ex)
            {
                Provider.AlertMessage = ex.Message;
            }
        }

        /// <summary>
        /// Same as SingleInput but for an explicit view id; the tree refresh also uses that id, so
        /// the tree and form show the same view.
        /// </summary>
        public void SingleInput(int entityViewID)
        {
            try
            {
                EntityViewDefine entityViewDefine = CreateEntityViewDefine(entityViewID);

                //改变数据源.
                TreeDataSet treeDataSet = (TreeDataSet)this.Domain["EntityManage_EntityTreeDS"];
                //为了字典类型字段被主实体树字段引用时，可以刷新这个字典类型实体视图的静态树
                EntityTreeData entityTreeData = new EntityTreeData()
                {
                    EntityViewId = entityViewDefine.ID,
                    HasRootNode = true,
                    QueryVersionDate = GetQueryVersionDate().ToBinary()
                };
                treeDataSet.Provider.Tag = entityTreeData;
                Provider.InputMode = (int)MyInputMode.Single;

                //刷新实体树.
                this.ResetEntityTree("$root_0AZ$", new string[0], new WebDataSet.Reload(), entityViewID);

                //初始化.
                this.__InitSingleView();
                IEntityQuery query = EntityUtil.NewEntityQuery(Context, entityViewDefine, GetQueryVersionDate());
                EntityUtil.AddAllFields(query, false);
                query.RowFilter = "1=0";
                IEntityTable table = query.ExecuteQuery(Context);
                using (table)
                {
                    if (table.SingleOrderByFieldIndex >= 0 && table.FieldsInfo.GetFieldDefine(table.SingleOrderByFieldIndex).ValueType == FieldValueType.IntValue)
                        Provider.SupportInputOrder = true;

                    entityViewDefine = CreateEntityViewDefine(entityViewID);
                    this._SetAuthority(entityViewDefine, table, __EntityEdit.RefreshDefine(entityViewDefine, GetQueryVersionDate()));
                    Provider.Mode = (int)MyMode.Current;
                }
            }
            catch (Exception ex)
            {
                Provider.AlertMessage = ex.Message;
            }
        }
        #endregion

        #region LoadFields
        /// <summary>
        /// 装载字段.
        /// </summary>
        public void LoadFields()
        {
            // Fills the edit form with the selected entity's values and switches to Update mode.
            // Each field is read-only unless the user may update the entity and the field is
            // writable for existing rows. Nothing happens without a selection, and an entity that
            // no longer returns rows leaves the form as it is.
            if (Provider.CurrentEntity == null) return;
            try
            {
                this.__InitSingleView();
                EntityData currentEntity = Provider.CurrentEntity;
                EntityViewDefine entityViewDefine = CreateEntityViewDefine(EntityViewId);
                IEntityQuery query = EntityUtil.NewEntityQuery(Context, entityViewDefine, GetQueryVersionDate());
                // The query is narrowed to the selected entity by parsing its selection info into
                // the master keys.
                query.MasterKeys.ParseString(currentEntity.EntitySelectInfo);
                Dictionary<string, int> specFieldIndexs = EntityUtil.AddAllFields(query, true);
                IEntityTable table = query.ExecuteQuery(Context);
                using (table)
                {
                    //在批量插入结束后遍历树结点时可能取不到数据，此时直接返回
                    ICollection<IDataRow> rows = table.GetAllRows();
                    // No rows means the entity is no longer in this view at the query date, so the
                    // method returns without changing mode.
                    if (rows.Count == 0)
                        return;

                    FieldDefineHelper helper = new FieldDefineHelper(Context, entityViewDefine, GetQueryVersionDate());
                    IDataRow row = rows.ElementAt<IDataRow>(0);                    
                    JsonArray jsonArray = new JsonArray();

                    List<FieldDefine> fieldDefines = helper.AllFields;
                    for (int i = 0; i < fieldDefines.Count; i++)
                    {
                        FieldDefine fieldDefine = fieldDefines[i];
                        // GetValue returns a pair: [0] is the stored value and [1] its display
                        // title.
                        string[] values = helper.GetValue(fieldDefine, row, specFieldIndexs);
                        string val = values[0];
                        string title = values[1];
                        // The entity-level permission is checked for every field; only when it
                        // passes is field writability (false means existing row) checked.
                        bool can = DataAuthority.CanOperateEntity(Context, entityViewDefine, table.DataAreaCode, row.EntityKeyData, UpdateOperation, GetQueryVersionDate());
                        if (can)
                            can = FieldDefineHelper.CanWrite(table.FieldsInfo, table.FieldsInfo.IndexOf(fieldDefine), false);
                        jsonArray.Add(EntityEdit.CreateValue(fieldDefine, val, title, !can));
                    }
                    __EntityEdit.SetFieldsValue((string)jsonArray);
                    // The form now holds an existing entity, so Save will update it rather than
                    // insert it.
                    Provider.Mode = (int)MyMode.Update;
                }
            }
            catch (Exception ex)
            {
                Provider.AlertMessage = ex.Message;
            }
        }
        #endregion

        #region AddNew
        /// <summary>
        /// 添加新内容
        /// </summary>
        public void AddNew()
        {
            // Opens a blank form in Insert mode. Both branches end in _AddNew(null, null). When an
            // entity is selected, _AddNew pre-fills the parent pointer field from
            // Provider.CurrentEntity, so the new entity starts under it.
            if (Provider.CurrentEntity == null)
            {
                this._AddNew(null, null);
            }
            else
            {
                EntityViewDefine entityViewDefine = CreateEntityViewDefine();
                IEntityQuery query = EntityUtil.NewEntityQuery(Context, entityViewDefine, GetQueryVersionDate());
                Dictionary<string, int> specFieldIndexs = EntityUtil.AddAllFields(query, true);
                query.MasterKeys.ParseString(Provider.CurrentEntity.EntitySelectInfo);
                IEntityTable table = query.ExecuteQuery(Context);
                using (table)
                {
                    // Throws when the selected entity no longer returns rows; this method has no
                    // catch, so the exception leaves AddNew.
                    IDataRow row = table.GetAllRows()[0];
                    FieldDefineHelper helper = new FieldDefineHelper(Context, entityViewDefine, GetQueryVersionDate());
                    ICollection<FieldDefine> fieldDefines = helper.AllFields;
                    IDictionary<string, string[]> defaultValues = new Dictionary<string, string[]>();
                    foreach (FieldDefine fieldDefine in fieldDefines)
                    {
                        string val, title = null;
                        if (entityViewDefine.ParentPointerFieldID == fieldDefine.ID)
                        {
                            val = Provider.CurrentEntity.EntityId;
                            title = Provider.CurrentEntityTitle;
                        }
                        else
                        {
                            string[] values = helper.GetValue(fieldDefine, row, specFieldIndexs);
                            val = values[0];
                            title = values[1];
                        }
                        if (val != null)
                        {
                            defaultValues.Add(fieldDefine.Code, new string[] { val, title });
                        }
                    }
                    this._AddNew(null, null);
                }
            }
        }
        #endregion

        #region AddNewDiffForm
        /// <summary>
        /// 新建差额表
        /// </summary>
        public void AddNewDiffForm()
        {
            // Opens a new form with the BBLX field preset to value "1" and title "差额表". With no
            // select info, the preset applies to fields that are not writable master fields.
            this._AddNew(new Dictionary<string, string[]> { { EntityUtil.GetBBLXFieldCode(), new string[] { "1", "差额表" } } }, null);
        }
        #endregion
        #region NewVersionEntitys
        /// <summary>
        /// 多版本实体引用选择窗体引用选择一实体后新建单位
        /// </summary>
        public void NewVersionEntitys(string masterKey, string masterSelectInfo)
        {
            //选择一条引用实体之后首先判断当前单位树中是否具有该单位实体，如果有则提示不能插入，如果没有则执行插入操作
            EntityViewDefine entityViewDefine = CreateEntityViewDefine();
            // Checks the whole current tree for the chosen source key before creating anything.
            IEntityQuery query = EntityUtil.NewEntityQuery(Context, entityViewDefine, GetQueryVersionDate());
            IEntityTable table = query.ExecuteReader(Context);
            using (table)
            {
                IDataRow row = table.FindByEntityKey(masterKey);
                // An entity already in the tree is rejected with an alert instead of being
                // inserted twice.
                if (row != null) //如果在单位树中已经存在该实体则不能进行添加操作
                {
                    Provider.AlertMessage = "选中实体已经在实体树中";
                    return;
                }
                VersionEntityWrapper wrapper = new VersionEntityWrapper(Context, TableId, GetQueryVersionDate());
                // Reference values from the versioned source are keyed by field code as [value,
                // title]. Together with the select info, they make _AddNew append a row with those
                // dimension values and lock the preset fields.
                IDictionary<string, string[]> referValues = wrapper.GetReferValues(masterKey);
                this._AddNew(referValues, masterSelectInfo);
                // _AddNew already sets Insert mode; this sets it again after _AddNew returns.
                Provider.Mode = (int)MyMode.Insert;
            }
        }
        #endregion
        /// <summary>
        /// Returns true when the key is still in the current view at the query date. Otherwise it
        /// appends an alert and returns false. The alert text uses Provider.CurrentEntity.EntityId,
        /// which is the id every caller here passes in.
        /// </summary>
        public bool IsHaveEntity(string entityId)
        {
            //验证当前节点是否存在
            EntityViewDefine entityViewDefine = CreateEntityViewDefine();
            IEntityQuery query = EntityUtil.NewEntityQuery(Context, entityViewDefine, GetQueryVersionDate());
            IEntityTable table = query.ExecuteReader(Context);
            using (table)
            {
                IDataRow row = table.FindByEntityKey(entityId);
                if (row == null)
                {
                    Domain.AfterScript += "jAlert('操作失败，单位" + Provider.CurrentEntity.EntityId + "已经被删除');";
                    return false;
                }
            }
            return true;
        }
        #region SingleDelete
        /// <summary>
        /// 实体删除肯定是针对当前实体而言操作的
        /// 一经删除则界面切换到单例录入模式，清空数据
        /// 
        /// 删除有效数据和删除无效数据并没有什么不同，都是从数据表里删除，
        /// 唯一不同就是，删除无效数据，显示的数据为无效的数据，删除有效数据则显示有效的数据。
        /// 
        /// 删除时所有的数据都会被删除掉，包括同级别实体及下级实体
        /// </summary>
        public void SingleDelete()
        {
            // Only opens the delete confirmation dialog for the selected entity; the deletion
            // itself is done by the DeleteSelf… methods through _DeleteOrLogoutEntitys. Without a
            // selection it only alerts.
            if (Provider.CurrentEntity != null)
            {
                TreeItem item = ((TreeProvider)this.Domain["EntityManage_FieldGroupTree"].Provider).SelectedItem;
                bool hideDelUserArea = true;
                // The user-deletion option is offered only when the system option is on and the
                // table name is DW in any letter case.
                if (EntityTreeSystemOption.DeleteUserWhenDeleteCompany && EntityUtil.GetTableDefine(TableId).TableName.ToUpper() == "DW")
                {
                    hideDelUserArea = false;
                }
                // The dialog does not open for an entity that another user has already removed.
                if (!IsHaveEntity(Provider.CurrentEntity.EntityId))
                    return;
                // For a leaf entity the scope choice is hidden and a shorter window is used (250
                // instead of 370).
                WebWindowDefine win = new WebWindowDefine()
                {
                    Url = base.ResolveControlUrl("~/" + UrlResources.MODULES_ENTITY_ENTITYMANAGE_SINGLEDELETEDLG_ASCX + "?hideDelUserArea=" + hideDelUserArea.ToString() + "&hideSelect=" + (Provider.CurrentEntity.ChildrenCount == 0).ToString()),
                    Width = 380,
                    Height = Provider.CurrentEntity.ChildrenCount == 0 ? 250 : 370,
                    Name = "EntityManage_SingleDeleteDlg",
                    Title = SysRes.DELETEENTITY,
                    Modal = true
                };

                base.SendMessage(new MSGWindowOpen(win));
            }
            else
            {
                base.Provider.AlertMessage = SysRes.NOSELECTEDITEMS;//"没有选中任何结点"
            }
        }

        #region 删除实体树中的节点
        /// <summary>
        /// 删除节点自身
        /// </summary>
        public void DeleteSelf()
        {
            // Self leaves the row list empty in _DeleteOrLogoutEntitys, so only the selected
            // entity is deleted.
            _DeleteOrLogoutEntitys((int)SelectType.Self, (int)DeleteType.Delete, false);
        }

        /// <summary>
        /// 删除节点自身及其单位绑定的用户
        /// </summary>
        public void DeleteSelfAndUser()
        {
            _DeleteOrLogoutEntitys((int)SelectType.Self, (int)DeleteType.Delete, true);
        }

        /// <summary>
        /// 删除节点自身及其所有直接下级
        /// </summary>
        public void DeleteSelfAndDirectChildren()
        {
            // Direct children are deleted first, then the selected entity itself.
            _DeleteOrLogoutEntitys((int)SelectType.DirectChildren, (int)DeleteType.Delete, false);
        }

        /// <summary>
        /// 删除节点自身及其所有直接下级以及单位绑定的用户
        /// </summary>
        public void DeleteSelfAndDirectChildrenAndUser()
        {
            _DeleteOrLogoutEntitys((int)SelectType.DirectChildren, (int)DeleteType.Delete, true);
        }

        /// <summary>
        /// 删除节点自身及其所有下级
        /// </summary>
        public void DeleteSelfAndAllChildren()
        {
            // All descendants are deleted first, then the selected entity itself.
            _DeleteOrLogoutEntitys((int)SelectType.AllChildren, (int)DeleteType.Delete, false);
        }

        /// <summary>
        /// 删除节点自身及其所有下级以及单位绑定的用户
        /// </summary>
        public void DeleteSelfAndAllChildrenAndUser()
        {
            _DeleteOrLogoutEntitys((int)SelectType.AllChildren, (int)DeleteType.Delete, true);
        }
        #endregion
        #endregion

        #region SingleLogout
        #region 注销实体树中的节点
        /// <summary>
        /// 注销节点自身
        /// </summary>
        public void LogoutSelf()
        {
            // Logout revokes rows through RevokeRow instead of deleting them, and linked users are
            // never removed.
            _DeleteOrLogoutEntitys((int)SelectType.Self, (int)DeleteType.Logout, false);
        }

        /// <summary>
        /// 注销节点自身及其所有直接下级
        /// </summary>
        public void LogoutSelfAndDirectChildren()
        {
            _DeleteOrLogoutEntitys((int)SelectType.DirectChildren, (int)DeleteType.Logout,false);
        }

        /// <summary>
        /// 注销节点自身及其所有下级
        /// </summary>
        public void LogoutSelfAndAllChildren()
        {
            _DeleteOrLogoutEntitys((int)SelectType.AllChildren, (int)DeleteType.Logout, false);
        }
        #endregion
        #endregion

        #region EntityManageCurrent
        /// <summary>
        /// EntityManageCurrent
        /// </summary>
        public void EntityManageCurrent()
        {
            // Reads the view id from the tree data set's Tag, which GridInput or SingleInput set;
            // calling this before either has run fails on the cast or the null Tag.
            EntityTreeData EntityTreeData = (EntityTreeData)((WebDataSetProvider)(((TreeDataSet)this.Domain["EntityManage_EntityTreeDS"]).Provider)).Tag;
            string EntityViewId = EntityTreeData.EntityViewId.ToString();
            if (EntityViewId != null && EntityViewId != "")
            {
                int EntityID = int.Parse(EntityViewId);
                // Rebuilds the static enum tree for that view; the success text is set even when
                // EnumCurrentByEntityID only alerted a failure.
                EnumCurrentByEntityID(EntityID);
                Provider.EnumCurrentEvalScript = "生成成功!";
            }
            else
            {
                Provider.EnumCurrentEvalScript = "请选择要生成的实体对象!";
            }
        }
        #endregion

        #region Save
        /// <summary>
        /// save
        /// </summary>
        public void Save()
        {
            // Saves the single-record form. In Insert mode the entity count limit is checked; in
            // other modes the entity must still exist. The editor then saves the row, and a null
            // row means no permission while a null key means a bad parent. On success the tree is
            // reloaded with the saved row selected and its ancestors unfolded, the change is
            // logged, and the mode returns to Current.
            try
            {
                // The client dirty flag is cleared up front, so the page stops warning about
                // unsaved changes once a save is attempted.
                this.Domain.AfterScript += "$.m('EntityEdit').isChangedVal = false;";

                this.__InitSingleView();
                EntityViewDefine entityViewDefine = CreateEntityViewDefine();
                // The entity count limit applies only to new entities; updates are never blocked
                // by it.
                if (Provider.Mode == (int)MyMode.Insert && EntityCountConfig.Current.IsOverLimitedEntityCount(entityViewDefine.ID, Context))
                {
                    Provider.AlertMessage = "保存失败：您创建的最大实体个数已经超过" + EntityCountConfig.Current.EntityCount + "个";
                    return;
                }

                if (Provider.Mode != (int)MyMode.Insert && !this.IsHaveEntity(Provider.CurrentEntity.EntityId))
                {
                    return;
                }

                // New rows are saved at the query version date. Updates use the begin time of the
                // entity's current version, taken from DWMVController, so the edit lands on that
                // version.
                IDataRow row = __EntityEdit.Save(entityViewDefine.ID, Provider.Mode == (int)MyMode.Insert, Provider.CurrentEntity == null ? null : Provider.CurrentEntity.EntityId, Provider.Mode == (int)MyMode.Insert?GetQueryVersionDate():DWMVController.GetInstance().GetCurrentBeginTime(Provider.CurrentEntity.EntityId,GetQueryVersionDate(),Context));
                if (row == null)
                {
                    WriteErrorLog(Provider.Mode == (int)MyMode.Update ? "编辑" : "新建", string.Format("（Key:{0},Title:{1},Error:{2}）", Provider.CurrentEntity == null ? "根结点" : Provider.CurrentEntity.EntityId, Provider.CurrentEntityTitle, "操作失败，您无权进行此项操作！"));
                    Provider.AlertMessage = "操作失败！";
                    return;
                }
                if (row.EntityKey == null)
                {
                    Provider.AlertMessage = "上级单位错误！";
                    return;
                }
                // After an insert, the BBLX field is found by code and read; the value "9" sets a
                // prompt asking whether to create the difference form.
                if (Provider.Mode == (int)MyMode.Insert)
                {
                    string bbValue = null;
                    for (int i = 0; i < row.FieldsInfo.FieldCount; i++)
                    {
                        FieldDefine fd = row.FieldsInfo.GetFieldDefine(i);
                        if (fd != null && fd.Code == "BBLX")
                        {
                            bbValue = row.GetAsString(fd);
                            break;
                        }
                    }
                    if (bbValue == "9")//差额表
                    {
                        Provider.RequestAddDiffForm = "询问是否创建差额表";
                    }
                }
                
                EntityViewDefine entityView = CreateEntityViewDefine();
                IEntityQuery query = EntityUtil.NewEntityQuery(Context, entityView, GetQueryVersionDate());
                IEntityTable table = query.ExecuteReader(Context);
                using (table)
                {
                    // The saved row is read back from a fresh reader so that its parent path is
                    // available for unfolding the tree.
                    IDataRow row2 = table.FindByEntityKey(row.EntityKeyData);
                    this.ResetEntityTree(row2.EntityKeyData, row2.ParentsEntityKeyDataPath, new WebDataSet.Reload());
                    // The log action follows the mode that was active during the save, before it
                    // is reset to Current below.
                    if (Provider.Mode == (int)MyMode.Update)
                        WriteLog(EntityUtil.GetTableDefine(TableId), row, "编辑");
                    else
                        WriteLog(EntityUtil.GetTableDefine(TableId), row, "新建");

                    Provider.Mode = (int)MyMode.Current;
                    Provider.AlertMessage = "保存成功！";
                }
            }

            catch (Exception ex)
            {
                // Validation errors show their own message; others get a "save failed" prefix.
                // Either way an exception entry is logged for edit or create.
                if (ex is InvalidDataValueException)
                {
                    Provider.AlertMessage = ex.Message;
                }
                else
                {
                    Provider.AlertMessage = "保存失败,失败信息为:" + ex.Message;
                }

                if (Provider.Mode == (int)MyMode.Update)
                {
                    this.Context.LogInsideTransaction(LogUtils.NewLogInfo(
                        Definitions.LogKind.DataModifyException,
                        "单例录入-编辑",
                        string.Format("（Key:{0},Title:{1}）", Provider.CurrentEntity.EntityId, Provider.CurrentEntityTitle),
                        Nep.Context.GetRolContext(Context).UserID,
                        "实体管理"));
                }
                else
                {
                    this.Context.LogInsideTransaction(LogUtils.NewLogInfo(
                        Definitions.LogKind.DataModifyException,
                        "单例录入-新建",
                        "",
                        Nep.Context.GetRolContext(Context).UserID,
                        "实体管理"));
                }
            }

        }
        #endregion

        #region _DeleteOrLogoutEntitys
        #region 删除或者注销实体树中的节点
        /// <summary>
        /// 删除节点
        /// </summary>
        /// <param name="mode">
        /// mode 
        /// 0:删除节点自身
        /// 1:删除节点自身及其所有直接下级
        /// 2:删除节点自身及其所有下级
        /// </param>
        /// <param name="optType">
        /// optType 0:删除 1:注销
        /// </param>
        /// <param name="isDeleteUser">是否同时删除单位绑定的用户</param>
        private void _DeleteOrLogoutEntitys(int mode,int optType,bool isDeleteUser)
        {

            // Deletes or logs out the selected entity, its direct children or all its descendants.
            // With no selection, the scope becomes the root rows or every row. Every row in scope
            // is checked for delete permission before any is touched; the rows are then processed
            // one by one, and the selected entity last.
            try
            {
                this.__InitSingleView();
                EntityViewDefine entityViewDefine = CreateEntityViewDefine();

                // Without a resolvable view nothing is deleted, and no message is shown.
                if (entityViewDefine == null) return;

                IEntityQuery query = EntityUtil.NewEntityQuery(Context, entityViewDefine, GetQueryVersionDate());
                IEntityTable table = query.ExecuteReader(Context);
                using (table)
                {
                    IList<IDataRow> rows =  null;
                    
                    // Self matches neither branch, so rows stays null and only the selected entity
                    // itself is processed below.
                    if (mode == (int)SelectType.DirectChildren)//直接下级
                    {
                        if (Provider.CurrentEntity == null) //切换到单例录入界面时
                        {                             //会导致Provider.CurrentEntity为NULL
                            //实体没有选中则为删除根结点
                            rows = table.GetRootRows();
                        }
                        else
                        {
                            rows = table.GetChildRows(Provider.CurrentEntity.EntityId);
                        }
                    }
                    else if (mode == (int)SelectType.AllChildren)//可能是递归下级
                    {
                        //如果实体树中没有选中则就会认为删除的是根结点
                        if (Provider.CurrentEntity == null)//切换到单例录入界面时
                        {
                            rows = table.GetAllRows();
                        }
                        else
                        {
                            rows = table.GetAllChildRows(Provider.CurrentEntity.EntityId);
                        }
                    }
                    if (rows != null)
                    {
                        //遍历所有类节点找到不具有删除权限的单位实体节点并做消息提出
                        foreach (IDataRow row1 in rows)
                        {
                            // The permission scan finishes before the first deletion, so a single
                            // missing permission leaves the whole scope untouched.
                            if (!(DataAuthority.CanOperateEntity(Context, entityViewDefine, table.DataAreaCode, row1.EntityKeyData, DeleteOperation, GetQueryVersionDate())))
                            {
                                Provider.AlertMessage = "没有删除[" + row1.RowCaption + "]的权限！";
                                return;
                            }
                        }
                        foreach (IDataRow row2 in rows)
                        {
                            // Each row is committed separately; an exception midway leaves the
                            // earlier rows already removed.
                            _DeleteOrLogoutOneRow(entityViewDefine, table.EntityTableDefine, row2, optType, isDeleteUser);
                        }
                    }
                    if (Provider.CurrentEntity != null)
                    {
                        // Both the delete and the logout paths require the delete permission for
                        // the selected entity.
                        if (!DataAuthority.CanOperateEntity(Context, entityViewDefine, table.DataAreaCode, Provider.CurrentEntity.EntityId, DeleteOperation, GetQueryVersionDate()))
                        {
                            IDataRow row = table.FindByEntityKey(Provider.CurrentEntity.EntityId);
                            Provider.AlertMessage = "没有删除[" + row.RowCaption + "]的权限！";
                            return;
                        }
                        this._DeleteOrLogoutOneRow(entityViewDefine, table.EntityTableDefine, table.FindByEntityKey(Provider.CurrentEntity.EntityId), optType, isDeleteUser);
                    }
                    //单例录入
                    this.ResetEntityTree("$root_0AZ$", null, new WebDataSet.Reload());
                    // The removed entity can no longer be edited, so the form returns to Current
                    // mode.
                    Provider.Mode = (int)MyMode.Current;
                    // _mess carries the linked-user deletion outcome from the last processed row,
                    // which is appended to the success text.
                    Provider.AlertMessage = (optType == (int)DeleteType.Delete ? "删除实体成功！" : "注销成功！") + _mess;
                }
            }
            catch (Exception ex)
            {
                // The error is shown, marked on the context and logged as an exception with the
                // selected key or "根节点" when nothing was selected.
                Provider.AlertMessage = ex.Message;
                this.Context.MarkException(ex);
                this.Context.LogOutsideTransaction(LogUtils.NewLogInfo(
                    Definitions.LogKind.DataModifyException,
                    optType == (int)DeleteType.Delete ? "单例录入-删除" : "单例录入-注销",
                    string.Format("（Key:{0},Title:{1},Error:{2}）", Provider.CurrentEntity == null ? "根节点" : Provider.CurrentEntity.EntityId, Provider.CurrentEntityTitle, ex.Message),
                    Nep.Context.GetRolContext(Context).UserID,
                    "实体管理"));
            }
        }

        /// <summary>
        /// Deletes or revokes one entity in its own query and commit. For a deletion, it first
        /// clears upload data states and period master keys for every matching task. When
        /// isDeleteUser is true, the users linked to the entity are collected before the commit and
        /// deleted afterwards, one by one, each failure only changing _mess.
        /// </summary>
        private void _DeleteOrLogoutOneRow(EntityViewDefine entityViewDefine, TableDefine tableDefine, IDataRow aRow, int optType,bool isDeleteUser)
        {
            IEntityQuery query = EntityUtil.NewEntityQuery(Context, CreateEntityViewDefine(), GetQueryVersionDate());
            // The query is limited to this one entity through its selection info.
            query.MasterKeys.ParseString(aRow.EntitySelectInfo);
            IEntityTable table = query.ExecuteQuery(Context);
            using (table)
            {
                string key = aRow.EntityKeyData;
                string rowtitle = aRow.RowCaption;
                List<int> userkeys = new List<int>();
                if (isDeleteUser)//如果删除单位是要删除单位下的用户
                {
                    // Linked user keys are gathered before the row goes away.
                    com.miletra.authority.Integration.Default.UserEntityLinkManager.getEntityLinkedUsersKey(key, userkeys);
                }
                if (optType == (int)DeleteType.Delete)
                {
                    IList<TaskDefine> tasks = EntityUtil.GetAllTasks(Context);
                    foreach (TaskDefine task in tasks)
                    {
                        // Every task is matched when the table is DW; otherwise only tasks whose
                        // master entities include this view.
                        if (tableDefine.TableName == "DW" || task.MasterEntitiesID.Contains(entityViewDefine.ID))
                        {
                            DataUploadManager.Instance.DeleteDataState(task.ID, new List<String>() { key });//维护数据状态
                            IEntityQuery q1 = EntityUtil.NewEntityQuery(Context, EntityUtil.GetPeriodEntityView(Context, task), System.DateTime.Now);
                            IEntityTable t1 = q1.ExecuteReader(Context);
                            using (t1)
                            {
                            ICollection<IDataRow> ts1 = t1.GetAllRows();

                            for (int i = 0; i < ts1.Count; i++)
                            {
                                IDataRow item = ts1.ElementAt(i);
                                string mkeytemp = item.EntityKeyData;
                                // Period keys are compared as strings, so only keys between
                                // FromPeriod and ToPeriod in string order are handled; for
                                // example, "10" sorts before "9".
                                if (mkeytemp.CompareTo(task.FromPeriod) >= 0 && mkeytemp.CompareTo(task.ToPeriod) <= 0)
                                {
                                    EntityUtil.GetMasterKeys(task.ID, key, mkeytemp, Context);
                                }
                            }
                            }
                        }
                    } 

                    table.DeleteRow(key);

                }
                else
                {
                    // Logout revokes the row instead of deleting it; task data states are left
                    // untouched.
                    table.RevokeRow(key);
                }
                //删除时允许带入下级进行删除
                table.CheckParentExists = false;
                // The commit happens before users are deleted, so a user deletion failure cannot
                // undo the entity change.
                table.CommitChanges(false);
                // Each user is deleted under the current user's id. A failure is caught per user,
                // and only the message of the last attempt stays in _mess.
                if (userkeys.Count > 0)
                {
                    for (int i = 0; i < userkeys.Count; i++)
                    {
                        try
                        {
                            com.miletra.authority.Integration.Default.ActorManager.deleteUser(CaltaFen.Nep.Context.GetRolContext(Context).UserID, userkeys[i]);
                            Context.LogInsideTransaction(LogUtils.NewLogInfo(
                                Definitions.LogKind.DataModify,
                                "单例录入-删除单位下的用户",
                                string.Format("（实体主键:{0},单位名称:{1},用户ID:{2}）", key, rowtitle, userkeys[i]),
                                Nep.Context.GetRolContext(Context).UserID,
                                "实体管理"));
                            _mess = "此实体下的用户删除成功";
                        }
                        catch (Exception ex)
                        {
                            _mess = "此实体下的用户删除出错（没有权限）";
                        }
                    }
                }
                // One data-modify entry is logged per entity, naming the table title, key and
                // caption.
                this.Context.LogInsideTransaction(LogUtils.NewLogInfo(
                        Definitions.LogKind.DataModify,
                        "单例录入-" + (optType == (int)DeleteType.Delete ? "删除" : "注销"),
                        string.Format("【{0}】（Key:{1},Title:{2}）", tableDefine.Title, key, rowtitle),
                        Nep.Context.GetRolContext(Context).UserID,
                        "实体管理"));
            }

        }
        #endregion

   
        /// <summary>
        /// Every operation log here uses the DataModify kind, the current user id and the module
        /// name "实体管理".
        /// </summary>
        private void WriteLog(string action, string message)
        {
            this.Context.LogInsideTransaction(LogUtils.NewLogInfo(
                Definitions.LogKind.DataModify,
                action,
                message,
                Nep.Context.GetRolContext(Context).UserID,
                "实体管理"));
        }

        /// <summary>
        /// The log message includes the table id and title, the key and caption, and the parent's
        /// title looked up by code; it stays empty when the row has no parent.
        /// </summary>
        private void WriteLog(TableDefine tableDefine, IDataRow dataRow, string action)
        {
            this.WriteLog(action, string.Format("【{0}】【{1}】(Key:{2},Title:{3},Parent:{4})", tableDefine.ID, tableDefine.Title, dataRow.EntityKeyData, dataRow.RowCaption, dataRow.ParentEntityKey == null ? "" : DWMVController.GetInstance().QueryTitleByCode(dataRow.ParentEntityKey.ToString(), Context)));
        }


        /// <summary>
        /// Error entries are written outside the transaction with the DataModifyError kind.
        /// </summary>
        private void WriteErrorLog(TableDefine tableDefine, IDataRow dataRow, string action)
        {
            this.Context.LogOutsideTransaction(LogUtils.NewLogInfo(
                Definitions.LogKind.DataModifyError,
                action,
                string.Format("【{0}】【{1}】(Key:{2},Title:{3})", tableDefine.ID, tableDefine.Title, dataRow.EntityKeyData, dataRow.RowCaption),
                Nep.Context.GetRolContext(Context).UserID,
                "实体管理"));
        }

        /// <summary>
        /// Same as above, but the caller supplies the message text.
        /// </summary>
        private void WriteErrorLog(string action, string message)
        {
            this.Context.LogOutsideTransaction(LogUtils.NewLogInfo(
                Definitions.LogKind.DataModifyError,
                action,
                message,
                Nep.Context.GetRolContext(Context).UserID,
                "实体管理"));
        }

        /// <summary>
        /// Exception entries use the DataModifyException kind and are written outside the
        /// transaction.
        /// </summary>
        private void WriteExceptionLog(string action, string message)
        {
            this.Context.LogOutsideTransaction(LogUtils.NewLogInfo(
                Definitions.LogKind.DataModifyException,
                action,
                message,
                Nep.Context.GetRolContext(Context).UserID,
                "实体管理"));
        }
        #endregion

        #region _AddNew
        /// <summary>
        /// _AddNew
        /// </summary>
        private void _AddNew(IDictionary<string, string[]> defaultValues, string masterSelectInfo)
        {
            // Prepares the edit form for a new entity. It creates an empty row, or appends one
            // with the dimension values from masterSelectInfo. It then decides for each field
            // whether it is editable and what starts in it, sends all fields to the editor, and
            // switches to Insert mode.
            try
            {
                this.__InitSingleView();
                EntityViewDefine entityViewDefine = CreateEntityViewDefine();

                IEntityQuery query = EntityUtil.NewEntityQuery(Context, entityViewDefine, GetQueryVersionDate());
                EntityUtil.AddAllFields(query, false);

                // No existing rows are fetched; the table only supplies field information and the
                // new row.
                query.RowFilter = "1=0";
                IEntityTable table = query.ExecuteQuery(Context);
                using (table)
                {
                    ICollection<FieldDefine> fieldDefines = EntityUtil.GetAllFieldsInTable(entityViewDefine.TableID);
                    // Indexes of the master (key) fields, used below to leave writable key fields
                    // blank for the user.
                    int[] masterFieldIndexes = FieldDefineHelper.GetMasterFieldIndexdArray(table);
                    IDataRow row;
                    // Without select info a blank row is created; with it, the row is appended
                    // with the parsed dimension values of the chosen source entity.
                    if (string.IsNullOrEmpty(masterSelectInfo))
                    {
                        row = table.NewEmptyRow(true);
                    }
                    else
                    {
                        com.miletra.expression.common.NameValueSet nvSet = new com.miletra.expression.common.NameValueSet();
                        nvSet.ParseString(masterSelectInfo);
                        row = table.AppendRow(nvSet.ToDimValueSet());
                    }
                    JsonArray jsonArray = new JsonArray();
                    for (int i = 0; i < fieldDefines.Count; i++)
                    {
                        FieldDefine fieldDefine = fieldDefines.ElementAt(i);

                        //支持DWZDM修改.
                        int FieldIndex = table.FieldsInfo.IndexOf(fieldDefine); 
                        // The third argument is true only for a plain new row; a row built from
                        // select info is checked as an existing row.
                        bool can = FieldDefineHelper.CanWrite(table.FieldsInfo, FieldIndex, string.IsNullOrEmpty(masterSelectInfo));
                        if (can)//首先是新建
                        {
                            // With select info, fields supplied by the reference values become
                            // read-only so they keep the source entity's data.
                            if (masterSelectInfo != null && defaultValues != null && defaultValues.ContainsKey(fieldDefine.Code))
                            {
                                can = false;
                            }
                            // The parent pointer field is always made read-only, because the
                            // parent is fixed by the tree selection.
                            if (entityViewDefine.ParentPointerFieldID == fieldDefine.ID)
                            {
                                can = false;
                            }
                        }

                        string val = "";
                        string title = "";
                        //支持DWZDM修改
                        if (masterFieldIndexes == null || !System.Linq.Enumerable.Contains(masterFieldIndexes, FieldIndex) || !can)
                        {
                            if (defaultValues != null && defaultValues.ContainsKey(fieldDefine.Code))
                            {
                                val = defaultValues[fieldDefine.Code][0];
                                // A missing title is looked up from the referenced field using the
                                // value.
                                title = defaultValues[fieldDefine.Code][1] ?? EntityUtil.GetTitleByFieldDefine(this.Context,fieldDefine.ReferField,val);
                            }
                            else
                            {
                                // Without a preset, the row's own value is used; a reference field
                                // with a value gets its title looked up.
                                val = row.GetAsString(fieldDefine);
                                //新建实体带出默认选择的实体
                                if (fieldDefine.ReferField > 0)
                                    if (!string.IsNullOrEmpty(val))
                                    {
                                        title = EntityUtil.GetTitleByFieldDefine(this.Context, fieldDefine.ReferField, val);
                                    }
                                    else if (entityViewDefine.ParentPointerFieldID == fieldDefine.ID
                                        && Provider.CurrentEntity != null)
                                    {
                                        // An empty parent pointer is filled with the selected
                                        // entity, so a new entity starts under the node chosen in
                                        // the tree.
                                        val = Provider.CurrentEntity.EntityId;
                                        title = Provider.CurrentEntityTitle;
                                    }
                            }
                        }
                        // The last argument marks the field read-only, the inverse of can.
                        jsonArray.Add(EntityEdit.CreateValue(fieldDefine, val, title, !can));
                    }
                    __EntityEdit.SetFieldsValue((string)jsonArray);
                    // Insert mode makes Save create a row instead of updating the selected one.
                    Provider.Mode = (int)MyMode.Insert;
                }
            }
            catch (Exception ex)
            {
                Provider.AlertMessage = ex.Message;
            }
        }
        #endregion

        #region __InitSingleView
        /// <summary>
        /// __InitSingleView
        /// </summary>
        private void __InitSingleView()
        {
            // Caches the edit model from Domain; it must run before any use of __EntityEdit in a
            // request.
            __EntityEdit = (EntityEdit)(Domain["EntityEdit"]);
        }
        #endregion

        #region _MoveUpOrDown
        /// <summary>
        ///  _MoveUpOrDown
        /// </summary>
        /// <param name="mode"></param>
        private void _MoveUpOrDown(int mode)
        {
            // Moves the selected entity one place up or down among its siblings. The
            // SingleOrderByField values of the entity and its neighbour are swapped in two
            // separate commits, then the tree is reloaded with the entity still selected.
            try
            {
                if (Provider.CurrentEntity == null)
                {
                    Provider.AlertMessage = "没有选中实体";
                    return;
                }
                EntityData currentEntity = Provider.CurrentEntity;

                // Index and Count come from the client tree: Up on index 0 and Down on the last
                // index are refused.
                if (mode == (int)MoveUpOrDown.Up && currentEntity.Index == 0)
                {
                    Provider.AlertMessage = "已经是本级最前一个结点";
                    return;
                }
                if (mode == (int)MoveUpOrDown.Down && currentEntity.Index == currentEntity.Count - 1)
                {
                    Provider.AlertMessage = "已经是本级最后一个结点";
                    return;
                }

                this.__InitSingleView();
                EntityViewDefine entityViewDefine = CreateEntityViewDefine();
                if (entityViewDefine == null) return;
                // With a period set, the query is built from the period and the task; otherwise
                // the version date is used. All three queries here use the same rule.
                IEntityQuery query = string.IsNullOrEmpty(Provider.VersionPeriod) ? EntityUtil.NewEntityQuery(Context, entityViewDefine, GetQueryVersionDate()) : EntityUtil.NewEntityQuery(Context, entityViewDefine, Provider.VersionPeriod, null, Provider.TaskId);
                IEntityTable table = query.ExecuteReader(Context);
                using (table)
                {
                    //重新取前一个或者后一个
                    IList<IDataRow> rows = currentEntity.TreePath.Length == 0 ? table.GetRootRows() : table.GetChildRows(currentEntity.TreePath.Last());
                    // If the tree changed since the client loaded it, the row at that index is no
                    // longer the selected entity and the move is refused.
                    IDataRow currentRow = rows[currentEntity.Index];
                    if (currentRow.EntityKeyData != Provider.CurrentEntity.EntityId)
                    {
                        Provider.AlertMessage = "没有选中实体";
                        return;
                    }
                    IEntityQuery query2 = string.IsNullOrEmpty(Provider.VersionPeriod) ? EntityUtil.NewEntityQuery(Context, entityViewDefine, GetQueryVersionDate()) : EntityUtil.NewEntityQuery(Context, entityViewDefine, Provider.VersionPeriod, null, Provider.TaskId);
                    // A separate query per row gives each row its own table to commit.
                    query2.MasterKeys.ParseString(currentRow.EntitySelectInfo);
                    IEntityTable table2 = query2.ExecuteQuery(Context);
                    using (table2)
                    {
                        IDataRow row2 = table2.GetAllRows()[0];//得到当前值
                        IEntityQuery query3 = string.IsNullOrEmpty(Provider.VersionPeriod) ? EntityUtil.NewEntityQuery(Context, entityViewDefine, GetQueryVersionDate()) : EntityUtil.NewEntityQuery(Context, entityViewDefine, Provider.VersionPeriod, null, Provider.TaskId);
                        // The neighbour is the sibling one index before (Up) or after (Down) the
                        // current one.
                        query3.MasterKeys.ParseString(mode == (int)MoveUpOrDown.Up ? rows[currentEntity.Index - 1].EntitySelectInfo : rows[currentEntity.Index + 1].EntitySelectInfo);
                        IEntityTable table3 = query3.ExecuteQuery(Context);
                        using (table3)
                        {
                            IDataRow row3 = table3.GetAllRows()[0];
                            // Swap example: the current order is 5 and the neighbour's is 4;
                            // afterwards the current row holds 4 and the neighbour 5.
                            string val = row2.GetAsString(table2.SingleOrderByFieldIndex);
                            FieldDefineHelper.SetValue(row2, table2.EntityTableDefine, table2.SingleOrderByFieldIndex, row3.GetAsString(table3.SingleOrderByFieldIndex), GetQueryVersionDate(), false, Context);
                            FieldDefineHelper.SetValue(row3, table3.EntityTableDefine, table3.SingleOrderByFieldIndex, val, GetQueryVersionDate(), false, Context);
                            // Two independent commits: if the second fails, the first has already
                            // been written.
                            table2.CommitChanges(false);
                            table3.CommitChanges(false);

                            Provider.Mode = (int)MyMode.Update;

                            //变更当前树结点, 当前节点必须展开子节点.
                            EntityData data = Provider.CurrentEntity;

                            // The last TreePath entry is the parent key; it goes to the reload
                            // script, and an empty string is used for root-level nodes.
                            string val1 = "";
                            if (data.TreePath != null && data.TreePath.Length > 0)
                            {
                                val1 = data.TreePath[data.TreePath.Length - 1];
                            }
                            // The moved entity stays selected, with its ancestors unfolded.
                            ResetEntityTree(Provider.CurrentEntity.EntityId, currentRow.ParentsEntityKeyDataPath, new WebDataSet.Reload(val1));

                            Provider.AlertMessage = (mode == (int)MoveUpOrDown.Up ? "上移成功" : "下移成功");
                            this.Context.LogInsideTransaction(LogUtils.NewLogInfo(
                                Definitions.LogKind.DataModify,
                                string.Format("单例录入-{0}", (mode == (int)MoveUpOrDown.Up ? "上移" : "下移")),
                                string.Format("（Key:{0},Title:{1}）", Provider.CurrentEntity.EntityId, Provider.CurrentEntityTitle),
                                Nep.Context.GetRolContext(Context).UserID,
                                "实体管理"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Provider.AlertMessage = ex.Message;
                this.Context.MarkException(ex);
                // Failures are alerted, marked on the context and logged as an exception with the
                // current key and title.
                this.Context.LogOutsideTransaction(LogUtils.NewLogInfo(
                    Definitions.LogKind.DataModifyException,
                    string.Format("单例录入-{0}", (mode == (int)MoveUpOrDown.Up ? "上移" : "下移")),
                    string.Format("（Key:{0},Title:{1}）", Provider.CurrentEntity.EntityId, Provider.CurrentEntityTitle),
                    Nep.Context.GetRolContext(Context).UserID,
                    "实体管理"));
            }
        }
        #endregion
        #region AlertMessage
        /// <summary>
        /// 消息提出错误
        /// </summary>
        /// <param name="message"></param>
        private void AlertMessage(string message)
        {
            // Messages longer than 200 characters are cut to their first 200 characters before
            // being placed in the jAlert script.
            if (message.Length > 200) message = message.Substring(0, 200);
            base.Provider.EvalScript = "jAlert('" + message + "','提示');";
        }
        #endregion


    }
}
