/*
 * Hosts a query panel: it routes panel messages to handlers, exposes settings stored on Provider
 * as properties, loads a query template into the workspace and sends client script and dialogs
 * back to the page. ChangeModalId is the central path. It clears the workspace, loads the template
 * named by Provider.ModalId or a new template left in the session, and applies condition values.
 * It collects formula variables and may open a condition dialog and stop there. When the dialog
 * answers with a "FirstQuery" message, OnQueryModelAfterConditionValueSetted stores the values and
 * runs ChangeModalId again, which then lays out the blocks. Domain.UserState, Domain.BeforeScript
 * and Domain.AfterScript carry data and script to the dialog and the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.UI.QueryPanel.Plugin;
using CaltaFen.ROL.UI.QueryPanel.MSG;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Query.DataAccess.Common.DimElementGetter;
using CaltaFen.ROL.UI.Common.SortFieldSetting;
using CaltaFen.ROL.Query.QueryModal.SortFieldDefine;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.FormDataIO;
using CaltaFen.ROL.Definitions.Formula.Variable;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Query.DataAccess.Common;
using CaltaFen.ROL.Query.DataAccess.Cache;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Query.QueryModal;
using CaltaFen.ROL.UI.QueryPanel.Global;
using com.miletra.expression.nodes;

namespace CaltaFen.ROL.UI.QueryPanel.Global
{
    public partial class QueryGlobalBase<T> : StudioBase<T>, IQueryGlobalBase where T : class, IQueryGlobalBaseProvider
    {
        #region --成员变量--
        /// <summary>
        /// Keys already passed to RegisterClientScript on this instance, so each script file is
        /// queued for loading once per instance however often it is registered.
        /// </summary>
        private readonly HashSet<string> _scriptKeys = new HashSet<string>();
        #endregion


        #region －－构造函数－－
        public QueryGlobalBase(Type studioType) : base(studioType) { }
        #endregion

        public override void OnInit(HttpContext context)
        {
            // The base initialisation runs before any handler is registered. Each Register call
            // binds one message type to the method that handles it.
            base.OnInit(context);

            Register<MSGSelectEntitys>(OnEntityChoose);
            Register<MSGSelectPeriods>(OnPeriodChoose);
            Register<MsgFieldResultReturn>(OnFieldChoose);
            Register<ModalEditMsg>(OnModalEdit);
            Register<MSGSortSetted>(onSortSeted);
            Register<MsgFormulaResultReturn>(onGetFormulas);
            Register<TaskSelectMsg>(OnTaskSelect);
            Register<MSGTaskSelect>(AfterTaskSelect);
            Register<MSGConditionValueSetting>(OnQueryModelAfterConditionValueSetted);
        }

        protected void AfterTaskSelect(object sender, MSGTaskSelect e)
        {
            // Turns the single TaskId of the incoming message into a one-element TaskIds array and
            // sends it on as a TaskSelectMsg.
            SendMessage(new TaskSelectMsg { TaskIds = new int[] { e.TaskId } }); //客户端接受的，清除定义的任务
        }


        /// <summary>
        /// 取得当前工作组件
        /// </summary>
        public IQueryWorkspacePlugin Workspace
        {
            // The plugin is looked up through FindPluginModel on every access and is not cached in
            // this class.
            get { return FindPluginModel<IQueryWorkspacePlugin>(); }
        }

        /// <summary>
        /// 取得当前工作工具栏
        /// </summary>
        public IQueryToolBarPlugin ToolBar
        {
            get { return FindPluginModel<IQueryToolBarPlugin>(); }
        }

        /// <summary>
        /// 功能类型(报表选择=1,返回查询对象=2,查询选择=0)
        /// </summary>
        public virtual int FunType
        {
            // Defaults to 0. When a subclass returns 1, ChangeModalId does not copy the template's
            // CanEdit flag onto this panel.
            get { return 0; }
        }

        /// <summary>
        /// 是否可以钻取
        /// </summary>
        public bool CanDig
        {
            // This and the plain properties below read and write Provider directly, so their
            // values are whatever Provider holds and nothing is stored in this class.
            get { return Provider.CanDig; }
            set { Provider.CanDig = value; }
        }

        /// <summary>
        /// 这个查询所属的模板的ID
        /// </summary>
        public int ModalId
        {
            get { return Provider.ModalId; }
            set { Provider.ModalId = value; }
        }


        /// <summary>
        /// 通用查询条件
        /// </summary>
        /// <remarks>该属性对应后台数据库ConditionAndWhere字段</remarks>
        public string Condition
        {
            set { Provider.Condition = value; }
            get { return Provider.Condition; }
        }


        /// <summary>
        ///  通用查询条件定义
        /// </summary>
        public QueryDragDefine[] ConditionDrags
        {
            // Unlike the neighbouring properties, reads and writes go through GetConditionDrags
            // and UpdateConditionDrags instead of a Provider field.
            get { return GetConditionDrags(); }
            set { UpdateConditionDrags(value); }
        }

        /// <summary>
        /// 报表对应的任务ID
        /// </summary>
        public int[] TaskIds
        {
            get { return Provider.TaskIds; }
            set { Provider.TaskIds = value; }
        }

        /// <summary>
        /// 是否是报表模式
        /// </summary>
        public bool IsQueryMode
        {
            get { return Provider.IsQueryMode; }
            set { Provider.IsQueryMode = value; }
        }


        /// <summary>
        /// 是否可编辑
        /// </summary>
        public bool CanEdit
        {
            get { return Provider.CanEdit; }
            set { Provider.CanEdit = value; }
        }


        /// <summary>
        /// 是否打开对话框
        /// </summary>
        public bool IsShowConditionDialog
        {
            get { return Provider.IsShowConditionDialog; }
            set { Provider.IsShowConditionDialog = value; }
        }


        /// <summary>
        /// 是否已经修改过
        /// </summary>
        public bool IsModifyed
        {
            set { Provider.IsModifyed = value; }
            get { return Provider.IsModifyed; }
        }

        /// <summary>
        /// 是否已经修改过数据
        /// </summary>
        public bool IsDataModifyed
        {
            set { Provider.IsDataModifyed = value; }
            get { return Provider.IsDataModifyed; }
        }

        /// <summary>
        /// 统计区域
        /// </summary>
        public string DataArea
        {
            get { return Provider.DataArea; }
            set { Provider.DataArea = value; }
        }

        /// <summary>
        /// 是否显示标题
        /// </summary>
        public virtual bool IsShowTitle
        {
            // Defaults to false. Its value is passed as the title flag to every AddQueryBlock call
            // in ChangeModalId.
            get { return false; }
        }




        /// <summary>
        /// 是否自动补齐自然维度为空的拖拽项
        /// </summary>
        public virtual bool IsAutoFillEmptyEntityDrag
        {
            get { return true; }
        }



        #region 处理弹出查询条件
        /// <summary>
        /// Copied from the dialog's answer message. When false on the dialog pass, ChangeModalId
        /// pushes the template's common drags unchanged instead of overwriting their values.
        /// </summary>
        private bool IsSetConditionByDialog { get; set; } //true 从模式窗体返回;false  弹出窗体后返回
        /// <summary>
        /// Set to true only by the dialog answer handler. While it is false, ChangeModalId may open
        /// the condition dialog; once it is true, the dialog is skipped and the returned values are
        /// applied.
        /// </summary>
        private bool IsBackByDialog { get; set; } //true 从模式窗体返回,false 没有

        /// <summary>
        /// Values returned by the dialog, keyed by drag Id. Each one replaces the DefaultValue of
        /// the common or block drag with the same Id.
        /// </summary>
        private Dictionary<int, string> ConditionValueSetted { get; set; }

        /// <summary>
        /// Formula variable values returned by the dialog. They are handed to SetVariablesValues
        /// for the first task when the dictionary is not empty.
        /// </summary>
        private Dictionary<string, string> FormularVarDict { get; set; }


        private void OnQueryModelAfterConditionValueSetted(object sender, MSGConditionValueSetting msg)
        {
            // Only answers tagged "FirstQuery" are handled. That is the OperateName ChangeModalId
            // puts into UserState when it opens the dialog.
            if (msg.OperateName != "FirstQuery") return;
            IsSetConditionByDialog = msg.IsSetConditionByDialog;
            IsBackByDialog = true;
            ConditionValueSetted = msg.ConditionValueDict;
            FormularVarDict = msg.FormularVarDict;
            // Reloads the template with IsBackByDialog now true, so the same pass applies the
            // chosen values and lays out the blocks instead of reopening the dialog.
            ChangeModalId();

        }

        public void ChangeModalId()
        {
            // The workspace is cleared first, so even an early return below leaves an empty panel
            // rather than blocks from the previous template.
            Workspace.ClearAll();

            List<IQueryBlock> blocks = null;

            // There are three cases. A positive ModalId loads a saved template. Otherwise, session
            // key "FieldQuery_Tasks" builds a new template from session data. If neither applies,
            // no blocks are loaded.
            if (Provider.ModalId > 0)
            {
                IRunTimeQueryController queryTime = QueryCacheFactory.GetAuthQueryController(Context);
                var model = queryTime.FindQueryModalById(Provider.ModalId);
                if (model == null)
                {
                    // An unknown template ID returns with the workspace empty, without calling
                    // OnModalChanged and without touching IsModifyed.
                    return;
                }
                RefreshStatus("当前模板:" + model.Title);
                if (FunType != 1)
                {
                    CanEdit = model.CanEdit;
                }
                blocks = queryTime.FindQueryBlockByModal(Provider.ModalId);
                // Common condition drags are stored under the negated template ID as the block ID;
                // for example, template 12 reads block -12.
                var baseDrags = queryTime.GetQueryDragDefinesByBlock(-Provider.ModalId);
                var paramDefine = queryTime.FindOneQueryService(Provider.ModalId);
                //如果模板有统计条件,赋值给页面;否则恢复默认值
                if (paramDefine != null)
                {
                    paramDefine.ConditionDrags = baseDrags.ToArray();
                    Provider.Condition = paramDefine.Condition ?? "";
                    Provider.DataArea = paramDefine.DataArea ?? "";
                    // A template with no task range stops here with IsModifyed false and a message
                    // box; no blocks are added.
                    if (string.IsNullOrEmpty(paramDefine.Range))
                    {
                        IsModifyed = false;
                        ClientMessageBox("当前模板没有绑定任务");
                        return;
                    }
                    // Range is turned into an int array; its first element is used below for the
                    // permission check and for every formula lookup.
                    Provider.TaskIds = QueryInfo.toIntArray(paramDefine.Range);

                    // A null task definition for the first task is treated as "no permission", and
                    // loading stops with a message box.
                    if (null == EntityUtil.QueryTaskDefine(Context, Provider.TaskIds[0])) //没有权限查看
                    {
                        IsModifyed = false;
                        ClientMessageBox("当前模板绑定任务没有权限");
                        return;
                    }
                }
                else
                {
                    Provider.Condition = "";
                    Provider.DataArea = "";
                    // Without a query service definition, condition and data area are reset to
                    // empty and the first task returned by GetAllTasks becomes the only task.
                    Provider.TaskIds = new int[] { EntityUtil.GetAllTasks(Context)[0].ID };
                    UpdateConditionDrags(new QueryDragDefine[0] { });
                }

                UpdateBlockConditionDrags(blocks);

                //将用户在UI中设置后的弹出条件设置到控件中
                if (!IsSetConditionByDialog && baseDrags != null)
                {
                    UpdateConditionDrags(baseDrags.ToArray());
                }
                else if (IsBackByDialog) //由弹出窗体后返回
                {
                    if (baseDrags != null)
                    {
                        foreach (var drag in baseDrags)
                        {
                            if (ConditionValueSetted.ContainsKey(drag.Id))
                            {
                                drag.DefaultValue = ConditionValueSetted[drag.Id];
                            }
                        }
                        UpdateConditionDrags(baseDrags.ToArray());
                    }

                    if (blocks != null)
                    {
                        foreach (var block in blocks)
                        {
                            foreach (var drag in block.QueryDrags)
                            {
                                if (ConditionValueSetted.ContainsKey(drag.Id))
                                {
                                    drag.DefaultValue = ConditionValueSetted[drag.Id];
                                }
                            }
                        }
                    }

                    if (FormularVarDict.Count > 0)//设置公式参数值
                        DefaultDataAccessProvider.NewFormulaVarAssist(Context).SetVariablesValues(Context, TaskIds[0], FormularVarDict);
                }

                // Gathers every formula variable referenced by the common condition or by any
                // block's data query, keyed by variable code. It decides whether the dialog is
                // needed and lists the variables shown in it.
                Dictionary<string, QueryFormularVarDefine> formulaVarDict = new Dictionary<string, QueryFormularVarDefine>();
                if(!string.IsNullOrEmpty(Condition))//通用查询条件中的公式参数
                {
                    // The condition text is parsed against the first task. Each variable code
                    // found is resolved for that task, and codes with no definition are skipped.
                    IFormulaSyntaxChecker analyser = DefaultDataAccessProvider.NewFormulaSyntaxChecker(Context, TaskIds[0], 0);
                    Expression exp = analyser.GetParserExpression(Condition);
                    if (exp != null && exp.VarCodes != null)
                    {
                        IList<string> varCodes = new List<string>(exp.VarCodes);
                        IFormulaVarRuntimeController managerV = FormulaVarManagerFactory.NewInstance().GetRuntimeController();
                        foreach (String varCode in varCodes)
                        {
                            FormulaVarDefine var = managerV.GetVar(varCode, TaskIds[0]);
                            if (var != null)
                                formulaVarDict.Add(var.VarCode, new QueryFormularVarDefine { ID = var.ID, EnumIdNumber = var.EnumIdNumber, InitVal = var.InitVal, Title = var.Title, VarCode = var.VarCode, VarType = var.VarType });
                        }
                    }
                }


                // Each block receives the template's query service definition and builds its query
                // data. Its formula variable list is read after GetDataQuery runs on the data
                // area. The first entry seen for a code is kept and later ones are ignored.
                foreach (var b in blocks)
                {
                    b.QueryInfo = paramDefine;
                    int numOfRow = GetMaxCount(b);
                    QueryData queryData = new QueryDig(Context, TaskIds, Provider.DataArea, b, numOfRow, 0, DigInfo.Empty).QueryData;
                    queryData.Access.GetDataQuery(DataArea);
                    var formulaVars = queryData.Access.FormularVarList;
                    foreach (var one in formulaVars)
                    {
                        if (!formulaVarDict.ContainsKey(one.Key))
                            formulaVarDict.Add(one.Key, one.Value);
                    }
                }

                // True when any common drag or any block drag is a UserEntities layout that is not
                // hidden, has IsShowDialog set and is not a UserVariable prepose. It is also true
                // when any formula variable was found. For example, a single visible UserEntities
                // common drag with IsShowDialog set is enough.
                var hasDrags = (baseDrags != null && baseDrags.Count > 0 && baseDrags.Exists(m => m.LayoutType == QueryLayoutType.UserEntities && !m.HideDrag && m.IsShowDialog && !(m.Prepose == QueryPreposeType.UserVariable))) || (blocks != null && blocks.Count > 0 && blocks.Exists(s => s.QueryDrags.Count(m => m.LayoutType == QueryLayoutType.UserEntities && !m.HideDrag && m.IsShowDialog && !(m.Prepose == QueryPreposeType.UserVariable)) > 0)) || formulaVarDict.Count > 0;


                // The dialog can open only on the first pass. After a dialog return,
                // IsBackByDialog is true and this is skipped.
                if (!IsBackByDialog)//判断是否读取查询条件设置参数
                {

                    if (hasDrags && IsShowConditionDialog)//显示设置框
                    {
                        IsModifyed = false;
                        var dialogUrl = ResolveControlUrl("~/Modules/Query/QueryPanel/Common/ConditionValueSetting.ascx");
                        // UserState is the hand-off to the dialog control: task, template, the
                        // "FirstQuery" tag checked by the answer handler, the blocks as items, the
                        // common drags and the formula variables.
                        Domain.UserState["TaskId"] = TaskIds[0];
                        Domain.UserState["QueryModelId"] = Provider.ModalId;
                        Domain.UserState["OperateName"] = "FirstQuery";

                        var blocksItems = blocks.Select(s => { return QueryBlockItemService.BlockToItem(s); }).ToList();
                        Domain.UserState["QueryBlockItems"] = blocksItems;
                        Domain.UserState["CommonConditions"] = baseDrags;
                        Domain.UserState["FormularVars"] = formulaVarDict.Select(s => s.Value).ToList();
                        var window = new WebWindowDefine("查询条件设置", dialogUrl, true);
                        window.Height = 300;
                        window.Width = 500;
                        SendMessage(new MSGWindowOpen(window));
                        // Returning here leaves the workspace empty and IsModifyed false until the
                        // dialog's answer message runs ChangeModalId again.
                        return;
                    }
                }

                // The same application of condition values runs again once the dialog decision is
                // made, over the same drag lists and formula values.
                if (!IsSetConditionByDialog && baseDrags != null)
                {
                    UpdateConditionDrags(baseDrags.ToArray());
                }
                else if (IsBackByDialog) //由弹出窗体后返回
                {
                    if (baseDrags != null)
                    {
                        foreach (var drag in baseDrags)
                        {
                            if (ConditionValueSetted.ContainsKey(drag.Id))
                            {
                                drag.DefaultValue = ConditionValueSetted[drag.Id];
                            }
                        }
                        UpdateConditionDrags(baseDrags.ToArray());
                    }

                    if (blocks != null)
                    {
                        foreach (var block in blocks)
                        {
                            foreach (var drag in block.QueryDrags)
                            {
                                if (ConditionValueSetted.ContainsKey(drag.Id))
                                {
                                    drag.DefaultValue = ConditionValueSetted[drag.Id];
                                }
                            }
                        }
                    }

                    if (FormularVarDict.Count > 0)//设置公式参数值
                        DefaultDataAccessProvider.NewFormulaVarAssist(Context).SetVariablesValues(Context, TaskIds[0], FormularVarDict);
                }


            }
            else if (HttpContext.Current.Session["FieldQuery_Tasks"] != null)
            {
                // Builds a new, unsaved template from session data left by a previous step.
                RefreshStatus("新建模板");

                blocks = new List<IQueryBlock>();
                // A missing "BlockItem" leaves the block list empty, so no block is added to the
                // workspace.
                IQueryBlock block = (IQueryBlock)HttpContext.Current.Session["BlockItem"];
                if (block != null)
                {
                    blocks.Add(block);
                }
                TaskIds = (int[])HttpContext.Current.Session["FieldQuery_Tasks"];
                UpdateConditionDrags(HttpContext.Current.Session["FieldQuery_ConditionDrags"] == null ? new QueryDragDefine[0] { } : (QueryDragDefine[])HttpContext.Current.Session["FieldQuery_ConditionDrags"]);
                // All three session keys are cleared after use, so a later call does not rebuild
                // the same new template from stale data.
                HttpContext.Current.Session["FieldQuery_Tasks"] = null;
                HttpContext.Current.Session["FieldQuery_ConditionDrags"] = null;
                HttpContext.Current.Session["BlockItem"] = null;
                Provider.Condition = "";
                Provider.DataArea = "";
                Provider.IsModifyed = true;
            }


            // Layout choice. When the only block's editor type asks for full screen, a chart gets
            // false as the last AddQueryBlock argument, a block with ID -1 gets true, and any
            // other block gets IsQueryMode.
            if (blocks != null && blocks.Count > 0)
            {
                if (blocks.Count == 1 && QueryBlockManagerService.GetBlockEditorType(blocks[0].BlockType).FullScreenWhenOnlySelf)
                {
                    //如果是小图模式 单独显示该图的时候执行以下操作
                    if (blocks[0].BlockType == "chart")
                    {
                        Workspace.AddQueryBlock(blocks[0].BlockToItem(), IsShowTitle, false);
                    }
                    else if (blocks[0] != null && blocks[0].BlockId == -1)
                    {
                        Workspace.AddQueryBlock(blocks[0].BlockToItem(), IsShowTitle, true);
                    }
                    else
                    {
                        Workspace.AddQueryBlock(blocks[0].BlockToItem(), IsShowTitle, IsQueryMode);
                    }
                }
                else
                {
                    // Blocks that are neither dialog views nor cross tables. When exactly one
                    // block qualifies, it gets IsQueryMode (false if it is a chart) and every
                    // other block gets false. For example, with two dialog-view blocks and one
                    // table block, only the table block gets IsQueryMode.
                    var hiddens = blocks.Where(t => !t.IsDialogView && t.RelationType != BlockRelationType.CrossTable);
                    foreach (var block in blocks)
                    {
                        if (hiddens.Count() == 1 && hiddens.Any(t => t.BlockId == block.BlockId))
                        {
                            //如果是小图模式 单独显示该图的时候执行以下操作
                            if (block.BlockType == "chart")
                            {
                                Workspace.AddQueryBlock(block.BlockToItem(), IsShowTitle, false);
                            }
                            else
                            {
                                Workspace.AddQueryBlock(block.BlockToItem(), IsShowTitle, IsQueryMode);
                            }
                        }
                        else
                        {
                            Workspace.AddQueryBlock(block.BlockToItem(), IsShowTitle, false);
                        }
                    }
                }
            }

            if (OnModalChanged != null)
            {
                // The callback receives the loaded template ID. Only when a callback is set is the
                // ShowSum checkbox on the page synced to the first block.
                OnModalChanged(Provider.ModalId);
                if (blocks != null && blocks.Count > 0 && blocks.First() != null)
                {
                    var showSum = blocks.First().ShowSum;
                    if (showSum)
                    {
                        // Appended to AfterScript; a later EvalScript or ClientMessageBox call
                        // assigns AfterScript and discards this script.
                        Domain.AfterScript += "$('#FieldQuery_BasicPropty_ShowSum').attr('checked','checked');";
                    }
                    else
                    {
                        Domain.AfterScript += "$('#FieldQuery_BasicPropty_ShowSum').removeAttr('checked');";
                    }
                }
            }


            // Template ID 0 marks the panel as modified; any other ID marks it as unmodified.
            if (Provider.ModalId == 0)
                IsModifyed = true;
            else
                IsModifyed = false;

        }


        /// <summary>
        /// Callback run by ChangeModalId after the blocks are laid out, with the current template
        /// ID.
        /// </summary>
        public OnModalChanged OnModalChanged { get; set; }

        #endregion

        /// <summary>
        /// 注册客户端脚本文件(同一个key只注册一次)
        /// </summary>
        /// <param name="key">脚本标识</param>
        /// <param name="scriptFile">脚本文件路径</param>
        public void RegisterClientScript(string key, string scriptFile)
        {
            // A key already seen is ignored even if a different script file is passed with it.
            if (!_scriptKeys.Contains(key))
            {
                if (Domain.BeforeScript == null)
                {
                    // A null BeforeScript is assigned the first load call; later calls append, so
                    // files load in registration order.
                    Domain.BeforeScript = "$.loadScript('" + ResolveUrl(scriptFile) + "');";
                }
                else
                {
                    Domain.BeforeScript += "$.loadScript('" + ResolveUrl(scriptFile) + "');";
                }
                _scriptKeys.Add(key);
            }
        }

        /// <summary>
        /// 执行客户端脚本
        /// </summary>
        /// <param name="script">脚本</param>
        public void EvalScript(string script)
        {
            // Assigns rather than appends, so only the last script passed before the response
            // reaches the client.
            Domain.AfterScript = script;
        }

        /// <summary>
        /// 是否已经初始化完成
        /// </summary>
        public bool Inited
        {
            get
            {
                // Reads PluginInited from Provider.
                return Provider.PluginInited;
            }
        }

        /// <summary>
        /// 弹出窗体(该方法由嵌入的窗体模式)
        /// </summary>
        /// <param name="window">窗体定义</param>
        public void OpenWindow(WebWindowDefine window)
        {
            // The window URL is resolved relative to this control before the open message is sent.
            window.Url = this.ResolveControlUrl(window.Url);
            SendMessage(new MSGWindowOpen(window));
        }

        /// <summary>
        /// 弹出对话框
        /// </summary>
        /// <param name="message">窗体定义</param>
        public void ClientMessageBox(string message)
        {
            // Uses a fixed default title.
            ClientMessageBox("提示", message);
        }


        /// <summary>
        /// 弹出对话框
        /// </summary>
        /// <param name="title">窗体名称</param>
        /// <param name="message">信息</param>
        public void ClientMessageBox(string title, string message)
        {
            // A null message shows nothing.
            if (message != null)
            {
                //截取字符串，提示框只取前200个字符
                if (message.Length > 200)
                {
                    // Truncation happens before escaping, so the added "<br />" tags and
                    // backslashes are never cut in half; a 250-character message keeps its first
                    // 200 characters.
                    message = message.Substring(0, 200);
                }
                // Line breaks become "<br />", and single quotes are escaped so the text stays
                // inside the single-quoted strings of the jAlert call.
                message = message.Replace("\r\n", "<br />").Replace("\n\r", "<br />").Replace("\n", "<br />").Replace("'", "\\'");
                title = title.Replace("\r\n", "<br />").Replace("\n\r", "<br />").Replace("\n", "<br />").Replace("'", "\\'");
                // Goes through EvalScript, so the alert replaces any AfterScript queued earlier in
                // the same request.
                EvalScript("jAlert('" + message + "','" + title + "');");
            }
        }

        /// <summary>
        /// 用户状态
        /// </summary>
        public Dictionary<string, object> UserState
        {
            // The same dictionary that ChangeModalId uses to pass data to the condition dialog.
            get { return Domain.UserState; }
        }


        /// <summary>
        /// 创建查询块对象
        /// </summary>
        public virtual QueryBlockItem CreateBlockItem(string blockType, BlockRelationType relationType, int ownerId)
        {
            // Builds a new block item. Its ID comes from the block sequence; it is 700 by 500,
            // shows paging at 20 rows per page, hides zeros and belongs to the current template.
            QueryBlockItem block = new QueryBlockItem();
            block.BlockId = QueryDefinitionsManagerFactory.NewInstance().GetRuntimeQueryController().GetSeqForNextByQueryBlock();
            block.BlockType = blockType;

            BlockEditorType bet = QueryBlockManagerService.GetBlockEditorType(blockType);
            block.BlockTitle = bet.Caption;
            block.Height = 500;
            block.Width = 700;
            block.PosX = 10;
            block.IsShowPage = true;
            block.PageRowCount = 20;
            block.ShowZero = false;
            block.ShowList = true;
            block.ModalId = ModalId;//新增-----如果其他地方也需要修改，一定要加上代码。

            QueryBlockItem[] blocks = Workspace.GetAllQueryBlocks();

            int titleCount = 0;
            // Matches titles made of the editor caption followed only by digits. The highest such
            // number plus one becomes the new suffix. For example, with caption "Grid" and
            // existing titles "Grid1", "Grid3" and "Grid summary", the new title is "Grid4"; with
            // no match it is "Grid1".
            Regex regex = new Regex("^" + block.BlockTitle + @"\d+$");
            for (int k = 0; k < blocks.Length; k++)
            {
                if (blocks[k].BlockTitle.Contains(block.BlockTitle))
                {
                    Match m = regex.Match(blocks[k].BlockTitle);
                    if (m.Success)
                    {
                        // Parsing strips every occurrence of the caption from the title. Only
                        // titles made of the caption followed by a number reach this point.
                        int currentNum = Convert.ToInt32(blocks[k].BlockTitle.Replace(block.BlockTitle, ""));
                        if (currentNum > titleCount)
                        {
                            titleCount = currentNum;
                        }
                    }
                }
            }
            block.BlockTitle = block.BlockTitle + (titleCount + 1);

            block.RelationType = relationType;

            // Places the block 10 pixels below the lowest existing block. For example, blocks at
            // PosY 0 with height 500 and at PosY 510 with height 300 give 510 and then 820. With
            // no blocks it stays at 0.
            int posY = 0;
            for (int blockIndex = 0; blockIndex < blocks.Length; blockIndex++)
            {
                QueryBlockItem tmpBlock = blocks[blockIndex];
                if ((tmpBlock.PosY + tmpBlock.Height) > posY)
                {
                    posY = tmpBlock.PosY + tmpBlock.Height + 10;
                }
            }


            if (relationType != BlockRelationType.None)
            {
                // OwnerId is set only for related blocks; with relation type None it keeps its
                // default.
                block.OwnerId = ownerId;
            }

            block.PosX = 10;
            block.PosY = posY;


            // The editor type's own settings are applied last, after every default and the
            // position have been assigned.
            bet.InitSetting(block);

            return block;

        }


        public CaltaFen.ROL.UI.QueryPanel.Block.IQueryBlockModel CurrentBlockModal
        {
            get
            {
                // With nothing selected, the model is returned only when the workspace holds
                // exactly one block model; otherwise the result is null.
                if (string.IsNullOrEmpty(Workspace.SelectedName))
                {
                    var models = Workspace.QueryAllBlockModels();
                    if (models.Count == 1)
                        return models[0];
                    return null;
                }
                else
                {
                    // The selected name is parsed as a block ID; a name that is not a number makes
                    // int.Parse throw a FormatException.
                    int id = int.Parse(Workspace.SelectedName);
                    var model = Workspace.GetBlockModel(id);
                    return model;
                }
            }
        }
    }
}
