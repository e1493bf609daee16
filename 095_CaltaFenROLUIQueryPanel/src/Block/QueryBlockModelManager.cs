/*
 * Manages one query block on a query panel page. It finds the block's item in the workspace,
 * builds an executable query block from it, loads its data using the drill-down and paging state
 * kept in the block's provider, and pushes refreshes to blocks that relate to or merge with it.
 * CallExecute is the entry point: it clears every cache, may open a condition dialog and return
 * early, and otherwise loads data, runs the block model and refreshes relating blocks. Most
 * properties are lazy caches over the workspace and the global query services in Model.Domain, so
 * Reset forces them to rebuild. Paging values live in Provider.PageBarData as a JSON object with
 * PageIndex, PageCount and ItemCount keys.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Formula.Variable;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.Query.DataAccess.Common;
using CaltaFen.ROL.Query.QueryModal;
using CaltaFen.ROL.QueryImpl;
using CaltaFen.ROL.UI.Common.Util;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.UI.QueryPanel.Global;
using CaltaFen.ROL.UI.QueryPanel.MSG;
using CaltaFen.ROL.UI.QueryPanel.Plugin;
using CaltaFen.ROL.UI.QueryPanel.Workspace;
using CaltaFen.Nep;
namespace CaltaFen.ROL.UI.QueryPanel.Block
{
    /// <summary>
    /// 查询块Model管理类
    /// </summary>
    public sealed class QueryBlockModelManager
    {
        #region 成员

        /// <summary>
        /// The block model this manager serves. Every other lookup (provider, domain, context,
        /// global services) is reached through it.
        /// </summary>
        private IQueryBlockModel _Model;

        private QueryBlockItem _OriginalBlockItem;

        /// <summary>
        /// Cached workspace item for Provider.BlockId. Reset clears it and BlockItem fetches it
        /// again on the next read.
        /// </summary>
        private QueryBlockItem _BlockItem;

        /// <summary>
        /// Executable block built from _BlockItem by the QueryBlock getter. Hidden logic-test drags
        /// with an empty first selection are removed from it, and relation data is attached to it.
        /// </summary>
        private IQueryBlock _QueryBlock;

        /// <summary>
        /// Resolved lazily from Model.Domain. Like _Global and _Information, Reset never clears it,
        /// so it lasts as long as the manager.
        /// </summary>
        private QueryWorkspace _Workspace;

        private IQueryServices _Global;

        private IInformationViewer _Information;

        /// <summary>
        /// Blocks that depend on this one, taken from the workspace by block id. Reset clears it.
        /// </summary>
        private List<IQueryBlockModel> _RelatingBlockModelList;

        /// <summary>
        /// Blocks merged into this one. Reset clears it.
        /// </summary>
        private List<IQueryBlockModel> _MergedBlockModelList;

        /// <summary>
        /// Model of the owner block named by BlockItem.OwnerId. It stays null for ALONE blocks.
        /// </summary>
        private IQueryBlockModel _RelatedBlockModel;

        /// <summary>
        /// Data built by QueryDig for the current block, page and drill state. It is null until
        /// QueryData is first read and is cleared by Reset.
        /// </summary>
        private QueryData _QueryData;

        /// <summary>
        /// 为了防止在‘查询执行’时重复查询数据，所以增加是否已经查询了数据的判断
        /// </summary>
        private bool _isQueryDataLoaded;

        /// <summary>
        /// Cell setter passed to the second constructor. It is handed to QueryData only while
        /// editing is enabled.
        /// </summary>
        private DelegateSetCell _SetCell;

        /// <summary>
        /// Edited cells loaded from the query data. _EditedCellDefinesDic indexes the same cells by
        /// a "row_col" key.
        /// </summary>
        private IList<CellDefine> _EditedCellDefines;

        private Dictionary<string, CellDefine> _EditedCellDefinesDic;

        /// <summary>
        /// Editor resolved once from the block type. Reset does not clear it, so a later change to
        /// BlockType is not picked up here.
        /// </summary>
        private BlockEditorType _EditorType;
        /// <summary>
        /// Picture cells cached by AllPicCellDefines until Reset.
        /// </summary>
        private IList<CellDefine> _PicCellDefines;

        #endregion
        #region 构造方法
        /// <summary>
        /// With this constructor _SetCell stays null, so QueryData never receives a SetCell
        /// delegate.
        /// </summary>
        public QueryBlockModelManager(IQueryBlockModel model)
        {
            _Model = model;
        }

        public QueryBlockModelManager(IQueryBlockModel model, DelegateSetCell setCell)
        {
            _Model = model;
            _SetCell = setCell;
        }
        #endregion

        #region 方法
        /// <summary>
        /// Prepares the block for the request. It seeds the pager when needed, subscribes to
        /// refresh and condition messages, and runs the block only on the first request.
        /// </summary>
        public void Init()
        {
            if (IsShowPage && (Provider.PageBarData == null))
            {
                // PageIndex -1 with PageCount 0 marks a pager with no pages. SetPageData writes
                // the same pair when it is given a page count of 0.
                JsonObject obj = new JsonObject();
                obj["PageIndex"] = -1;
                obj["PageCount"] = 0;
                Provider.PageBarData = obj;
            }
            //注册各类消息
            Model.Register<RefreshDataSourceMsg>(onRefreshDataSource);
            Model.Register<MSGConditionValueSetting>(OnQueryModelAfterConditionValueSetted);
            // Postbacks do not execute here. They rely on the refresh and condition messages
            // registered above to trigger CallExecute.
            if (!Model.IsPostBack)
            {
                CallExecute(false);
            }
        }

        /// <summary>
        /// These four values are filled from the dialog reply and read by the next CallExecute.
        /// Reset leaves them alone, so once IsBackByDialog is true it stays true for later runs of
        /// this manager.
        /// </summary>
        bool IsSetConditionByDialog { get; set; }
        bool IsBackByDialog { get; set; }
        Dictionary<int, string> ConditionValueSetted { get; set; }
        Dictionary<string, string> FormularVarDict { get; set; }

        /// <summary>
        /// Domain-wide dictionary. CallExecute writes the dialog inputs here, and LoadQueryData
        /// removes "FormularVars" afterwards, so that key is present only between opening the
        /// dialog and the next load.
        /// </summary>
        private Dictionary<string, object> UserState
        {
            get
            {
                return (Dictionary<string, object>)Model.Domain.UserState;
            }
        }

        /// <summary>
        /// 查询块 条件值设置后的消息接收
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void OnQueryModelAfterConditionValueSetted(object sender, MSGConditionValueSetting msg)
        {
            // Only replies tagged "BlockRefreshQuery" are handled. That is the OperateName
            // CallExecute stores before it opens the dialog.
            if (msg.OperateName != "BlockRefreshQuery")
            {
                return;
            }
            // Stores the dialog result and then re-runs with relating blocks. CallExecute reads
            // these values to skip reopening the dialog and to apply the chosen values.
            IsSetConditionByDialog = msg.IsSetConditionByDialog;
            IsBackByDialog = true;
            ConditionValueSetted = msg.ConditionValueDict;
            FormularVarDict = msg.FormularVarDict;
            CallExecute(true);
        }


        private void onRefreshDataSource(object sender, RefreshDataSourceMsg msg)
        {
            // The message reaches every block. Only the block whose id matches re-executes and
            // refreshes its relating blocks.
            if (msg.BlockId == Provider.BlockId)
            {
                CallExecute(true);
            }
        }

        /// <summary>
        /// 重新初始化BlockItem
        /// </summary>
        public void Reset()
        {
            // Clearing these caches makes the next reads of BlockItem, QueryBlock, QueryData and
            // the related lists rebuild from the workspace. After the four ActiveDim writes both
            // Col and Row are 0, so the next ActiveDim read sets them to 2, 2.
            _BlockItem = null;
            _QueryBlock = null;
            _QueryData = null;
            _EditedCellDefines = null;
            _EditedCellDefinesDic = null;
            _isQueryDataLoaded = false;
            ActiveDim.OldCol = 0;
            ActiveDim.OldRow = 0;
            ActiveDim.Row = 0;
            ActiveDim.Col = 0;
            _RelatingBlockModelList = null;
            _MergedBlockModelList = null;
            _RelatedBlockModel = null;
            _PicCellDefines = null;
        }

        /// <summary>
        /// 执行块
        /// </summary>
        /// <param name="callRelatingBlocks">是否调用关联块</param>
        public void CallExecute(bool callRelatingBlocks)
        {

            // Any exception raised during the run is shown to the user through
            // Global.ClientMessageBox instead of being rethrown.
            try
            {
                // Resetting first ensures everything below reads fresh workspace state rather than
                // data cached by an earlier run.
                Reset();

                // A merged block loads no data of its own. Its owner is executed instead, without
                // cascading to relating blocks, and this run ends.
                if (IsQueryMode && BlockItem.RelationType == BlockRelationType.Merged)
                {
                    RelatedBlockModel.BlockModelManager.CallExecute(false);
                    return;
                }
                if (IsQueryMode && BlockItem.RelationType == BlockRelationType.UserRelation && RelatedBlockModel != null)
                {
                    // 如果块是用户关联块，则先加载被关联块的数据
                    RelatedBlockModel.BlockModelManager.LoadQueryData();
                }
                // Conditions are handled only when the global settings ask for a condition dialog
                // and the panel is in query mode.
                if (Global.IsShowConditionDialog && Global.IsQueryMode)
                {
                    // 未设置过公式变量或从条件对话框返回时，处理条件设置
                    if (!UserState.ContainsKey("FormularVars") || IsBackByDialog)
                    {

                        // Condition drags shared by all blocks. The value may be null, and each
                        // use below checks for that.
                        var commonConditions = Global.GetConditionDrags();

                        // Formula variables keyed by VarCode. Those referenced by the global
                        // condition come first, then those reported by the data access that are
                        // not already present.
                        Dictionary<string, QueryFormularVarDefine> formularVars = new Dictionary<string, QueryFormularVarDefine>();

                        if (!string.IsNullOrEmpty(Global.Condition))
                        {
                            // The global condition is parsed against the first task id. Codes with
                            // no variable definition are skipped. If the expression yields two
                            // variables with the same VarCode, Add throws and the catch below
                            // shows the message.
                            var checker = DefaultDataAccessProvider.NewFormulaSyntaxChecker(Context, Global.TaskIds[0], 0);
                            var expression = checker.GetParserExpression(Global.Condition);
                            if (expression != null && expression.VarCodes != null)
                            {
                                var list = expression.VarCodes;
                                IFormulaVarRuntimeController FormulaVarControllr = FormulaVarManagerFactory.NewInstance().GetRuntimeController();
                                foreach (var item in list)
                                {
                                    FormulaVarDefine formular = FormulaVarControllr.GetVar(item, Global.TaskIds[0]);
                                    if (formular != null)
                                    {
                                        formularVars.Add(formular.VarCode, new QueryFormularVarDefine()
                                        {
                                            ID=formular.ID,
                                            EnumIdNumber=formular.EnumIdNumber,
                                            InitVal=formular.InitVal,
                                            Title=formular.Title,
                                            VarCode=formular.VarCode,
                                            VarType=formular.VarType
                                        });
                                    }
                                }
                            }
                        }


                        // GetDataQuery is called here so that FormularVarList is filled. Entries
                        // already taken from the condition expression keep their values.
                        QueryData.Access.GetDataQuery(Global.DataArea);
                        foreach (var formular in QueryData.Access.FormularVarList)
                        {
                            if (!formularVars.ContainsKey(formular.Key))
                            {
                                formularVars.Add(formular.Key, formular.Value);
                            }
                        }



                        // The dialog opens if any visible, dialog-enabled, non-WeekDay
                        // UnShowDialog drag exists in the global conditions or in this block, or
                        // if any formula variable was found, but never when this run comes back
                        // from the dialog. For example, one such block drag and no variables opens
                        // it.
                        if (((commonConditions != null && commonConditions.Length > 0 && commonConditions.Any(m => m.LayoutType == QueryLayoutType.UnShowDialog && !m.HideDrag && m.IsShowDialog && m.Prepose != QueryPreposeType.WeekDay))
                        || (QueryBlock.QueryDrags.Count(m => m.LayoutType == QueryLayoutType.UnShowDialog && !m.HideDrag && m.IsShowDialog && m.Prepose != QueryPreposeType.WeekDay) > 0 || formularVars.Count>0))
                        && !IsBackByDialog)
                        {
                            // Dialog inputs travel through UserState. OperateName always resolves
                            // to "BlockRefreshQuery", which the reply handler filters on.
                            // Returning here leaves the data unloaded until the reply message
                            // calls CallExecute again.
                            var url = Model.ResolveControlUrl("~/Modules/Query/QueryPanel/Common/ConditionValueSetting.ascx");
                            UserState["TaskId"] = Global.TaskIds[0];
                            UserState["QueryModelId"] = Global.ModalId;
                            UserState["QueryBlockItems"] = new List<QueryBlockItem>() { QueryBlockItemService.BlockToItem(QueryBlock) };
                            UserState["OperateName"] = "BlockRelationQuery" == null ? null : "BlockRefreshQuery";
                            UserState["CommonConditions"] = commonConditions;
                            UserState["FormularVars"] = formularVars.Select(s => s.Value).ToList(); ;
                            WebWindowDefine define = new WebWindowDefine("查询条件设置", url, true);
                            define.Height = 300;
                            define.Width = 500;
                            Model.SendMessage(new MSGWindowOpen(define));
                            return;
                        }


                        // When values came from the dialog, each drag whose Id has a value gets it
                        // as DefaultValue and SelectCode is cleared. The global drags are then
                        // written back through UpdateConditionDrags.
                        if (IsSetConditionByDialog)
                        {
                            if (commonConditions != null)
                            {
                                foreach (var Drag in commonConditions)
                                {
                                    if (ConditionValueSetted.ContainsKey(Drag.Id))
                                    {
                                        Drag.DefaultValue = ConditionValueSetted[Drag.Id];
                                        Drag.SelectCode = null;
                                    }
                                }
                                Global.UpdateConditionDrags(commonConditions.ToArray());
                            }
                            foreach (var Drag in QueryBlock.QueryDrags)
                            {
                                if (ConditionValueSetted.ContainsKey(Drag.Id))
                                {
                                    Drag.DefaultValue = ConditionValueSetted[Drag.Id];
                                    Drag.SelectCode = null;
                                }
                            }
                            // Variable values from the dialog are stored for the first task.
                            // LoadQueryData releases them after a successful load.
                            if(FormularVarDict.Count>0)
                            {
                                DefaultDataAccessProvider.NewFormulaVarAssist(Context).SetVariablesValues(Context, Global.TaskIds[0], FormularVarDict);
                            }
                        }
                    }
                }

                // 载入，执行查询块 
                LoadQueryData();
                // 载入模型数据 
                BlockModel.Execute();

                // 关联更新 
                if (callRelatingBlocks)
                {
                    // Relating blocks are refreshed with force, so in query mode each one gets a
                    // new Guid whether or not the active cell moved.
                    RefreshRelating(true);
                }
            }
            catch (Exception err)
            {
                Global.ClientMessageBox(err.Message);
            }
        }

        /// <summary>
        /// 刷新关联块
        /// </summary>
        /// <param name="forceRefresh">强制刷新</param>
        public void RefreshRelating(bool forceRefresh)
        {
            // In query mode each non-merged relating block is marked changed by giving its
            // workspace item a new Guid and updating it in the workspace. Outside query mode each
            // one is re-executed directly, with its own relating blocks.
            foreach (IQueryBlockModel relatingModel in RelatingBlockModelList)
            {
                if (IsQueryMode)
                {
                    if (relatingModel.BlockModelManager.RelationType != BlockRelationType.Merged)
                    {
                        // After the first load LoadQueryData returns at once, so calling it in
                        // every iteration loads only once. RelationChanged below needs the loaded
                        // QueryData.
                        LoadQueryData();
                        if (forceRefresh)
                        {
                            QueryBlockItem blockItem = relatingModel.BlockModelManager.BlockItem;
                            blockItem.Guid = Guid.NewGuid().ToString();
                            Workspace.UpdateQueryBlock(blockItem);
                            continue;
                        }
                        if (relatingModel.BlockModelManager.RelationType == BlockRelationType.UserRelation)
                        {
                            // Without force, a user-relation block is updated only when moving
                            // from the old active cell to the current one changes the relation
                            // values for its usable drags.
                            bool relationChanged = QueryData.RelationChanged(ActiveDim.Col, ActiveDim.Row, ActiveDim.OldCol, ActiveDim.OldRow, relatingModel.BlockModelManager.QueryBlock.RelationOptions.GetUsableDrags(QueryBlock));
                            if (relationChanged)
                            {
                                QueryBlockItem blockItem2 = relatingModel.BlockModelManager.BlockItem;
                                blockItem2.Guid = Guid.NewGuid().ToString();
                                Workspace.UpdateQueryBlock(blockItem2);
                            }
                            continue;
                        }
                        // Other relation types, such as Related, are updated every time.
                        QueryBlockItem blockItem3 = relatingModel.BlockModelManager.BlockItem;
                        blockItem3.Guid = Guid.NewGuid().ToString();
                        Workspace.UpdateQueryBlock(blockItem3);
                    }
                    continue;
                }
                relatingModel.BlockModelManager.CallExecute(true);
            }
            // The current cell becomes the old cell, so the next RelationChanged comparison
            // measures movement from here.
            ActiveDim.OldCol = ActiveDim.Col;
            ActiveDim.OldRow = ActiveDim.Row;
        }

        #endregion
        #region 属性

        public IContext Context
        {
            get { return Global.Context; }
        }

        public CaltaFen.ROL.UI.Model.Common.Model Model
        {
            get
            {
                // _Model must be the concrete Model class. Any other implementation makes this
                // cast throw InvalidCastException.
                return (CaltaFen.ROL.UI.Model.Common.Model)_Model;
            }
        }

        public IQueryBlockModel BlockModel
        {
            get
            {
                return _Model;
            }
        }

        public IQueryBlockProvider Provider
        {
            get
            {
                // The model's provider must implement IQueryBlockProvider. The block id, pager
                // data, drill info and active cell are all read from it.
                return (IQueryBlockProvider)(Model.Provider);
            }
        }

        /// <summary>
        /// 编辑器类型
        /// </summary>
        public BlockEditorType EditorType
        {
            get
            {
                if (_EditorType == null)
                {
                    // Resolved once per manager from the block type of the current item.
                    _EditorType = QueryBlockManagerService.GetBlockEditorType(BlockItem.BlockType);
                }
                return _EditorType;
            }
        }

        public IQueryServices Global
        {
            get
            {
                if (_Global == null)
                {
                    // Looked up under the "Global" key the first time it is needed, then kept for
                    // this manager.
                    _Global = (IQueryServices)(Model.Domain["Global"]);
                }
                return _Global;
            }
        }

        public QueryWorkspace Workspace
        {
            get
            {
                if (_Workspace == null)
                {
                    _Workspace = (QueryWorkspace)(Model.Domain["Workspace"]);
                }
                return _Workspace;
            }
        }

        public IInformationViewer InfoViewer
        {
            get
            {
                if (_Information == null)
                {
                    _Information = (IInformationViewer)(Model.Domain["InformationViewer"]);
                }
                return _Information;
            }
        }

        /// <summary>
        /// 查询块数据项
        /// </summary>
        public QueryBlockItem BlockItem
        {
            get
            {
                if (_BlockItem == null)
                {
                    // Looked up by the provider's block id. The result is cached until Reset.
                    _BlockItem = Workspace.FindQueryBlock(Provider.BlockId, true);
                }
                return _BlockItem;
            }
        }

        /// <summary>
        /// 查询块
        /// </summary>
        public IQueryBlock QueryBlock
        {
            get
            {
                if (_QueryBlock == null)
                {
                    _QueryBlock = QueryBlockItemService.ItemToBlock(BlockItem);

                    // The loop runs backwards so that RemoveAt does not shift entries not yet
                    // visited. Each drag tested reads SelectList[0], so it must have at least one
                    // selection entry.
                    for (int i = _QueryBlock.QueryDrags.Count - 1; i >= 0; i--)
                    {
                        if (_QueryBlock.QueryDrags[i].DragType == QueryDragType.LogicTestDrag &&
                            _QueryBlock.QueryDrags[i].LayoutType == QueryLayoutType.UnShowDialog &&
                            String.IsNullOrEmpty(_QueryBlock.QueryDrags[i].SelectList[0]))
                        {
                            _QueryBlock.QueryDrags.RemoveAt(i);
                        }
                    }

                    // The editor prepares the block before the query info and the relation data
                    // are attached.
                    EditorType.InitExecuteBlockItem(_QueryBlock, this);
                    _QueryBlock.QueryInfo = Global.GetQueryInfo();

                    // For a user-relation block the relation condition comes from the owner's data
                    // at the owner's active cell. If the owner is merged, the owner's own owner is
                    // used instead, because merged blocks load no data.
                    if (RelationType == BlockRelationType.UserRelation)
                    {
                        IQueryBlockModel RelateBlock = RelatedBlockModel;
                        if (RelateBlock != null)
                        {
                            if (RelateBlock.BlockModelManager.RelationType == BlockRelationType.Merged)
                            {
                                RelateBlock = RelateBlock.BlockModelManager.RelatedBlockModel;
                            }

                            RelateBlock.BlockModelManager.LoadQueryData();

                            // The cell values come from RelateBlock, while the usable drags are
                            // resolved against the AccessBlock of the direct owner
                            // RelatedBlockModel.
                            _QueryBlock.RelationCondition =
                                RelateBlock.BlockModelManager.QueryData.
                                    GetRelationCondition(RelateBlock.BlockModelManager.ActiveDim.Col,
                                        RelateBlock.BlockModelManager.ActiveDim.Row,
                                        BlockItem.RelationOptions.GetUsableDrags(
                                            RelatedBlockModel.BlockModelManager.AccessBlock));
                        }
                    }


                    // A Related block starts from its owner's merged blocks. Reading the owner's
                    // QueryBlock builds it if it has not been built yet.
                    if (_QueryBlock.RelationType == BlockRelationType.Related)
                    {
                        _QueryBlock.MergedRelatedblocks.AddRange(RelatedBlockModel.BlockModelManager.QueryBlock.MergedRelatedblocks);
                    }

                    // Reading each merged manager's QueryBlock builds that block if needed. Null
                    // results are skipped.
                    foreach (var m_RelatedBlockModel in MergedBlockModelList)
                    {
                        if (m_RelatedBlockModel.BlockModelManager.QueryBlock != null)
                        {
                            _QueryBlock.MergedRelatedblocks.Add(m_RelatedBlockModel.BlockModelManager.QueryBlock);
                        }
                    }
                    {
                        // Every workspace item is converted to a block and attached as _allBlocks,
                        // which costs one conversion per block each time this cache is rebuilt.
                        var allItems = Workspace.GetAllQueryBlocks();
                        List<IQueryBlock> allBlocks = new List<IQueryBlock>();
                        for (int i = 0; i < allItems.Count(); i++)
                        {
                            IQueryBlock block = QueryBlockItemService.ItemToBlock(allItems[i]);
                            allBlocks.Add(block);
                        }

                        _QueryBlock._allBlocks = allBlocks;
                    }
                }
                return _QueryBlock;
            }
        }

        public IQueryBlock AccessBlock
        {
            get
            {
                // Reading QueryData here can build the query and run QueryDig.
                return QueryData.Access.Block;
            }
        }

        public QueryData QueryData
        {
            get
            {
                try
                {
                    if (_QueryData == null)
                    {
                        // PageRowCount and PageIndex are read here, and for Related blocks they
                        // come from the owner's manager.
                        _QueryData = new QueryDig(Model.Context, Global.TaskIds, DataArea, QueryBlock, PageRowCount, PageIndex, Provider.DigInfo).QueryData;
                    }
                }
                catch (Exception err)
                {
                    // When a drill-down step fails, the error is shown and the last drill level is
                    // removed, so the next build returns to the previous level. For example, three
                    // levels become two. The exception is still rethrown.
                    if (Provider.DigInfo.LevelCount > 0)
                    {
                        ClientMessageBox(err.Message);
                        var level = new List<DigDefine>(Provider.DigInfo.DigDefines);
                        level.RemoveAt(level.Count - 1);
                        Provider.DigInfo.DigDefines = level.ToArray();
                    }
                    throw err;
                }

                if (_QueryData != null)
                {
                    // CanEdit is applied on every read, so a change to Global.CanEdit reaches data
                    // that is already cached. SetCell is attached only while editing is enabled.
                    _QueryData.CanEdit = CanEidt;
                    if (CanEidt && _SetCell != null)
                    {
                        _QueryData.SetCell = _SetCell;
                    }
                }
                return _QueryData;
            }
        }

        /// <summary>
        /// 活动维数
        /// </summary>
        public ActiveDim ActiveDim
        {
            get
            {
                //当行列值都为0时，表示是拖入，这时候需要初始化为2，这样查询块设计器的活动维度才会发生变化
                //由于数据量大而先清空了ActiveDim，如果直接拿，那这时必然是0,0所以最好要判断
                if (Provider.ActiveDim.Col == 0 && Provider.ActiveDim.Row == 0)
                {
                    Provider.ActiveDim.Col = 2;
                    Provider.ActiveDim.Row = 2;
                }
                return Provider.ActiveDim;
            }
        }

        public IList<CellDefine> AllPicCellDefines
        {
            get{
                // Data is loaded before the picture cells are read. The list is cached until
                // Reset.
                if (_PicCellDefines == null)
                {
                    LoadQueryData();
                    _PicCellDefines = QueryData.GetPicCells();
                }

                return _PicCellDefines;
            }
        }

        public CellDefine FindEditedCellDefine(int rowNum, int colNum)
        {
            // The index is built on the first call from AllEditedCellDefines. Row 4, column 7
            // gives the key "4_7". Two cells with the same position make Add throw. A position
            // with no edited cell returns null.
            if (_EditedCellDefinesDic == null)
            {
                _EditedCellDefinesDic = new Dictionary<string, CellDefine>();
                foreach (CellDefine define in AllEditedCellDefines)
                {
                    string findKey = define.Row + "_" + define.Col;
                    _EditedCellDefinesDic.Add(findKey, define);
                }
            }
            string key = rowNum + "_" + colNum;
            if (_EditedCellDefinesDic.ContainsKey(key))
            {
                return _EditedCellDefinesDic[key];
            }
            return null;
        }

        /// <summary>
        /// 获取所有被编辑的单元格信息
        /// </summary>
        public IList<CellDefine> AllEditedCellDefines
        {
            get
            {
                // Data is loaded first so that GetEditedCells sees the current page. The list is
                // cached until Reset.
                if (_EditedCellDefines == null)
                {
                    LoadQueryData();
                    _EditedCellDefines = QueryData.GetEditedCells();
                }

                return _EditedCellDefines;
            }
        }

        /// <summary>
        /// 查询数据是否已加载过
        /// </summary>
        public bool IsQueryDataLoaded
        {
            get
            {
                return _isQueryDataLoaded;
            }
        }

        public bool IsRelating
        {
            get
            {
                // Every relation type other than ALONE counts as relating, including Merged and
                // Related.
                return BlockItem.RelationType != BlockRelationType.ALONE;
            }
        }

        public bool IsQueryMode
        {
            get
            {
                return Global.IsQueryMode;
            }
        }

        public bool CanEidt
        {
            get
            {
                // This reads and writes Global.CanEdit, which every block sharing the global
                // services sees.
                return Global.CanEdit;
            }
            set
            {
                Global.CanEdit = value;
            }
        }

        public bool IsShowPage
        {
            get
            {
                // A Related block follows its owner's paging setting, and the owner may in turn
                // follow its own owner.
                if (RelationType == BlockRelationType.Related)
                {
                    return RelatedBlockModel.BlockModelManager.IsShowPage;
                }
                return BlockItem.IsShowPage;
            }
        }

        public int PageCount
        {
            get
            {
                // Returns 0 when the editor cannot page, paging is hidden or no pager data exists.
                // A Related block defers to its owner. Otherwise the stored value goes through
                // string concatenation and int.Parse, so a stored 5 becomes "5" and then 5.
                if (!EditorType.CanPage)
                {
                    return 0;
                }
                if (!IsShowPage)
                {
                    return 0;
                }
                if (RelationType == BlockRelationType.Related)
                {
                    return RelatedBlockModel.BlockModelManager.PageCount;
                }

                if (Provider.PageBarData == null)
                {
                    return 0;
                }

                var dic = (JsonObject)Provider.PageBarData;
                var count = int.Parse(dic["PageCount"] + "");
                return count;
            }
            set
            {
                // Writes are ignored when paging is unavailable or hidden, and for Related blocks,
                // whose pager belongs to the owner.
                if (!EditorType.CanPage)
                {
                    return;
                }
                if (!IsShowPage)
                {
                    return;
                }
                if (RelationType == BlockRelationType.Related)
                {
                    return;
                }


                var obj = (JsonObject)((Provider.PageBarData ?? (string)(new JsonObject())));
                obj["PageCount"] = value;
                Provider.PageBarData = obj;



            }
        }

        public int PageIndex
        {
            get
            {
                // The stored index is clamped to 0..PageCount-1. With 5 pages, a stored 7 becomes
                // 4 and is written back through the setter. A stored -1 becomes 0 but is not
                // written back.
                if (!EditorType.CanPage)
                {
                    return 0;
                }
                if (!IsShowPage)
                {
                    return 0;
                }
                if (RelationType == BlockRelationType.Related)
                {
                    return RelatedBlockModel.BlockModelManager.PageIndex;
                }
                if (!IsShowPage)
                {
                    return 0;
                }
                // With zero pages the stored index, usually -1, is never parsed and 0 is returned.
                if (PageCount == 0)
                {
                    return 0;
                }


                var dic = (JsonObject)(Provider.PageBarData);
                int value = int.Parse(dic["PageIndex"] + "");


                if (value < 0)
                {
                    value = 0;
                }
                if (value >= PageCount)
                {
                    value = PageCount - 1;
                    PageIndex = value;
                }
                return value;


            }
            set
            {
                // The setter writes into the existing PageBarData without a null check. Init seeds
                // that object when paging is shown.
                if (!EditorType.CanPage)
                {
                    return;
                }
                if (!IsShowPage)
                {
                    return;
                }
                if (RelationType == BlockRelationType.Related)
                {
                    return;
                }


                var obj = (JsonObject)(Provider.PageBarData);
                obj["PageIndex"] = value;
                Provider.PageBarData = obj;

            }
        }

        public int ItemCount
        {
            get
            {
                // Unlike the other paging getters, this one has no CanPage or IsShowPage check. It
                // reads the ItemCount key, which SetPageData writes.
                if (RelationType == BlockRelationType.Related)
                {
                    return RelatedBlockModel.BlockModelManager.ItemCount;
                }
                var dic = (JsonObject)(Provider.PageBarData);
                return int.Parse(dic["ItemCount"] + "");
            }
            set
            {
                if (!IsShowPage)
                {
                    return;
                }
                if (RelationType == BlockRelationType.Related)
                {
                    return;
                }


                var obj = (JsonObject)(Provider.PageBarData);
                obj["ItemCount"] = value;
                Provider.PageBarData = obj;
            }
        }

        public int PageRowCount
        {
            get
            {
                // Returns 0 when paging is unavailable or hidden. That value is passed to QueryDig
                // as the page row count.
                if (!EditorType.CanPage)
                {
                    return 0;
                }
                if (!IsShowPage)
                {
                    return 0;
                }
                if (RelationType == BlockRelationType.Related)
                {
                    return RelatedBlockModel.BlockModelManager.PageRowCount;
                }
                return (BlockItem.PageRowCount);
            }
        }

        public BlockRelationType RelationType
        {
            get
            {
                return BlockItem.RelationType;
            }
        }

        public string DataArea
        {
            get
            {
                return Global.DataArea;
            }
        }

        public IQueryBlockModel RelatedBlockModel
        {
            get
            {
                // Always null for ALONE blocks. Otherwise it is the workspace model of
                // BlockItem.OwnerId, cached until Reset.
                if (!IsRelating)
                {
                    return null;
                }
                if (_RelatedBlockModel == null)
                {
                    _RelatedBlockModel = Workspace.GetBlockModel(BlockItem.OwnerId);
                }
                return _RelatedBlockModel;
            }
        }

        /// <summary>
        /// 所有关联块
        /// </summary>
        public List<IQueryBlockModel> RelatingBlockModelList
        {
            get
            {
                if (_RelatingBlockModelList == null)
                {
                    // Blocks whose relation points at this block's id. RefreshRelating walks this
                    // list.
                    _RelatingBlockModelList = Workspace.GetRelatingBlockModelList(Provider.BlockId);
                }
                return _RelatingBlockModelList;
            }
        }

        public List<IQueryBlockModel> MergedBlockModelList
        {
            get
            {
                if (_MergedBlockModelList == null)
                {
                    _MergedBlockModelList = Workspace.GetMergedBlockModelList(Provider.BlockId);
                }
                return _MergedBlockModelList;
            }
        }
        #endregion

        #region 辅助方法



        /// <summary>
        /// 设置分页数据
        /// </summary>
        public void SetPageData(int pageIndex, int pageCount, int itemCount)
        {
            // PageCount is set first so that the clamp below reads the new count. A page count of
            // 0 forces the index to -1. With 4 pages, index 6 becomes 3. ItemCount is written
            // last.
            PageCount = pageCount;
            if (pageCount == 0) //分页数为0,表示无分页设置
            {
                pageIndex = -1;
            }
            else if (pageIndex >= PageCount)
            {
                pageIndex = PageCount - 1;
            }
            PageIndex = pageIndex;
            ItemCount = itemCount;
        }


        /// <summary>
        /// 加载查询数据
        /// </summary>
        public void LoadQueryData()
        {
            // Merged blocks never load data. Other blocks load at most once per Reset, and only in
            // query mode.
            if (BlockItem.RelationType == BlockRelationType.Merged)
            {
                return;
            }
            if (IsQueryDataLoaded)
                return;
            if (!IsQueryMode)
                return;

            // Reading QueryData builds the query before the try block. Its own handler strips the
            // failed drill level and rethrows.
            QueryData queryDate = QueryData;
            try
            {
                var stateProvider = (QueryGlobalBaseProvider)(((CaltaFen.ROL.UI.Model.Common.Model)Global).Provider);

                // Loads the page selected by PageIndex, which is already clamped to the available
                // pages.
                queryDate.LoadData(Context, PageIndex);

                // Formula variable values set for the first task are released once the data has
                // loaded.
                DefaultDataAccessProvider.NewFormulaVarAssist(Context).ReleaseVariableValues(Context, Global.TaskIds[0]);

                _isQueryDataLoaded = true;
            }
            catch (Exception err)
            {
                // The last drill level is removed on failure, as in the QueryData getter. The
                // specific "没有要查询的内容" message is swallowed, which leaves _isQueryDataLoaded false.
                if (queryDate != null && Provider.DigInfo.LevelCount > 0)
                {
                    var level = new List<DigDefine>(Provider.DigInfo.DigDefines);
                    level.RemoveAt(level.Count - 1);
                    Provider.DigInfo.DigDefines = level.ToArray();
                }
                if (err.Message != "没有要查询的内容")
                {
                    throw err;
                }
            }
            finally
            {
                // The pending marker is removed on success or failure. A later CallExecute without
                // the dialog flag therefore rebuilds the variables and may open the dialog again.
                if (UserState.ContainsKey("FormularVars"))
                {
                    UserState.Remove("FormularVars");
                }
            }
        }

        /// <summary>
        /// 刷新分页数据
        /// </summary>
        public void RefreshPageInfo()
        {
            // Hidden paging and Related blocks keep their pager unchanged, because a Related
            // block's pager belongs to its owner.
            if (!IsShowPage || RelationType == BlockRelationType.Related)
            {
                return;
            }

            if (IsQueryMode)
            {
                // In query mode the counts come from the loaded data. Otherwise the pager is
                // cleared to -1, 0, 0.
                SetPageData(QueryData.CurPageIndex, QueryData.GetQueryDataPageCount(Context, DataArea, QueryBlock, PageRowCount), QueryData.QueryCount);
            }
            else
            {
                SetPageData(-1, 0, 0);
            }
        }

        public void ClientMessageBox(string message)
        {
            Global.ClientMessageBox(message);
        }

        public void ShowInfo(string info)
        {
            Workspace.ShowInfo(info);
        }

        /// <summary>
        /// Mutates and returns the same item, swapping rows and columns in the header counts,
        /// merged-cell rectangles and cell positions, and swapping Row and Col drag layouts. Other
        /// layouts are unchanged. Merged cell names are set to null.
        /// </summary>
        public static QueryBlockItem Transpose(QueryBlockItem blockItem)
        {
            //表头行列数对调
            int headRow = blockItem.CellProps.Headinfo.HeadRowCount;
            int headAfter = blockItem.CellProps.Headinfo.InsertAfterRowCount;
            int headBefore = blockItem.CellProps.Headinfo.InsertBeforeRowCount;
            blockItem.CellProps.Headinfo.HeadRowCount = blockItem.CellProps.Headinfo.HeadColCount;
            blockItem.CellProps.Headinfo.InsertAfterRowCount = blockItem.CellProps.Headinfo.InsertAfterColCount;
            blockItem.CellProps.Headinfo.InsertBeforeRowCount = blockItem.CellProps.Headinfo.InsertBeforeColCount;
            blockItem.CellProps.Headinfo.HeadColCount = headRow;
            blockItem.CellProps.Headinfo.InsertAfterColCount = headAfter;
            blockItem.CellProps.Headinfo.InsertBeforeColCount = headBefore;


            //合并单元格
            foreach (QueryMergeCells cells in blockItem.CellProps.MergeCells.CellList)
            {
                int left = cells.Left;
                int top = cells.Top;
                int right = cells.Right;
                int bottom = cells.Bottom;
                // Each rectangle is mirrored across the diagonal. Left 1, Top 3, Right 2, Bottom 5
                // becomes Left 3, Top 1, Right 5, Bottom 2.
                cells.Left = top;
                cells.Top = left;
                cells.Right = bottom;
                cells.Bottom = right;
                foreach (QueryMergeCell cell in cells.Cells)
                {
                    int col = cell.Col;
                    int row = cell.Row;
                    cell.Row = col;
                    cell.Col = row;
                    // Names are cleared because each cell's position changes. Transposing twice
                    // restores the positions but not the names.
                    cell.Name = null;
                }

            }

            //查询条件布局
            foreach (QueryDragDefine define in blockItem.QueryDrags)
            {
                if (define.LayoutType == QueryLayoutType.Row)
                {
                    define.LayoutType = QueryLayoutType.Col;
                }
                else if (define.LayoutType == QueryLayoutType.Col)
                {
                    define.LayoutType = QueryLayoutType.Row;
                }
            }

            return blockItem;
        }


        #endregion
    }
}
