/*
 * Keeps a query panel's pending block changes and turns query block items into panel definitions
 * for the page provider. Added, updated and deleted panels collect in two dictionaries and a name
 * list, and each change republishes the whole collection to the provider as an array. When a panel
 * definition is built, the item is cloned, temporary drags are dropped, select items are moved
 * into a per-session cache keyed by block id and drag id, and the drag's own list is cleared.
 * Reading a block reverses this: the pending update wins over the provider's original panel, the
 * copy is cloned, and its select items are filled again from the cache or from entity, period and
 * caliber data. RefreshAllBlocks may first open a condition dialog and return; the dialog's reply
 * message stores the chosen values and runs the refresh again, which then writes them into the
 * drags. Each select item edit changes the cache, then passes the changed block copy to
 * UpdateQueryBlock.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;

using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.QueryPanel.Block;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.UI.QueryPanel.MSG;
using CaltaFen.ROL.UI.QueryPanel.Plugin;
using CaltaFen.ROL.Query.DataAccess.Common;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Impl;
using CaltaFen.ROL.Query.Caliber;
using CaltaFen.ROL.Query.DataAccess.Cache;
using CaltaFen.ROL.Query.QueryModal;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions.Formula.Variable;
using com.miletra.expression.nodes;

namespace CaltaFen.ROL.UI.QueryPanel.Workspace
{
    /// <summary>
    /// 查询面板的Model,实现IQueryWorkspace和IQueryWorkspacePlugin
    /// </summary>
    public class QueryWorkspace : Model<IQueryWorkspaceProvider>, IQueryWorkspace, IQueryWorkspacePlugin
    {
        #region 属性和变量

        private const int MaxAutoItems = 500;
        private const int MaxAutoDragCount = 1;

        /// <summary>
        /// 分割符
        /// </summary>
        public static readonly char SplitChar = ';';

        /// <summary>
        /// Decides whether CreatePanelDefine shows the setting and close buttons for a block.
        /// OnInit puts the default provider in place, so a replacement set after OnInit only
        /// affects panel definitions built after that point.
        /// </summary>
        public IPanelBtnsProvider PanelBtnsProvider
        {
            get;
            set;
        }

        /// <summary>
        /// The default button provider is set before base initialization so that it exists before
        /// any panel is built. The listener registration is what lets the condition dialog's reply
        /// reach OnQueryModelAfterConditionValueSetted.
        /// </summary>
        public override void OnInit(HttpContext context)
        {
            PanelBtnsProvider = new DefaultPanelBtnsProvider();
            base.OnInit(context);
            base.Register<MSGConditionValueSetting>(new MessageListener<MSGConditionValueSetting>(OnQueryModelAfterConditionValueSetted));
        }



        /// <summary>
        /// Copied from the dialog's reply message. When true, RefreshAllBlocks writes the dialog's
        /// values into the global and block condition drags instead of leaving their current
        /// defaults.
        /// </summary>
        private bool IsSetConditionByDialog
        {
            get;
            set;
        }

        /// <summary>
        /// Set to true when the first "RepeatQuery" reply arrives. Nothing in this class sets it
        /// back to false, so after that reply RefreshAllBlocks no longer opens the condition dialog
        /// for this instance.
        /// </summary>
        private bool IsBackByDialog
        {
            get;
            set;
        }

        /// <summary>
        /// Values chosen in the dialog, keyed by drag id. RefreshAllBlocks copies each value into
        /// the DefaultValue of the global or block drag that has the same id.
        /// </summary>
        private Dictionary<int, string> ConditionValueSetted
        {
            get;
            set;
        }

        /// <summary>
        /// Formula variable values returned by the dialog. When it holds any entries,
        /// RefreshAllBlocks passes it to SetVariablesValues for the first task id.
        /// </summary>
        private Dictionary<string, string> FormularVarDict
        {
            get;
            set;
        }

        /// <summary>
        /// Handles the condition dialog's reply. Messages whose OperateName is not "RepeatQuery"
        /// are ignored, so replies meant for other operations leave this state alone.
        /// </summary>
        private void OnQueryModelAfterConditionValueSetted(object sender, MSGConditionValueSetting msg)
        {
            if (msg.OperateName != "RepeatQuery")
            {
                return;
            }
            IsSetConditionByDialog = msg.IsSetConditionByDialog;
            IsBackByDialog = true;
            ConditionValueSetted = msg.ConditionValueDict;
            FormularVarDict = msg.FormularVarDict;
            // Runs the refresh again with isUpdate false. Because IsBackByDialog is now true, the
            // dialog branch does not open the window again, and execution goes on to apply the
            // stored values to the drags.
            RefreshAllBlocks(false);
        }

        #endregion

        #region 对外接口

        /// <summary>
        /// Adds the block with its title shown and not full screen.
        /// </summary>
        public void AddQueryBlock(QueryBlockItem blockItem)
        {
            this.AddQueryBlock(blockItem, true, false);
        }

        /// <summary>
        /// Gives the item a new Guid and builds a panel definition whose Name is the block id. The
        /// definition replaces any pending add with the same name. All pending adds are then sent
        /// to the provider, and Global.IsModifyed marks the workspace as changed.
        /// </summary>
        public void AddQueryBlock(QueryBlockItem blockItem, bool isTitleVisiable, bool isFullScreen)
        {
            // The Guid is written on the caller's object before CreatePanelDefine clones it, so
            // the caller and the stored Tag copy carry the same Guid.
            blockItem.Guid = Guid.NewGuid().ToString();

            PanelDefine panelDefine = CreatePanelDefine(blockItem, true);
            panelDefine.IsTitleVisible = isTitleVisiable;
            panelDefine.IsFullScreen = isFullScreen;
            if (!this.AddPanelDefines.ContainsKey(panelDefine.Name))
            {
                this.AddPanelDefines.Add(panelDefine.Name, panelDefine);
            }
            else
            {
                this.AddPanelDefines[panelDefine.Name] = panelDefine;
            }
            // The provider always receives every pending add, not only this one. This is why the
            // dictionary is kept across calls.
            base.Provider.AddPanelDefines = this.AddPanelDefines.Values.ToArray();
            Global.IsModifyed = true;
        }

        /// <summary>
        /// Works like AddQueryBlock for each item, with the title shown and not full screen, but
        /// publishes to the provider only once at the end. Because of the outer ContainsKey check,
        /// a block id that already has a pending add keeps its earlier definition and is not
        /// replaced.
        /// </summary>
        public void AddQueryBlocks(QueryBlockItem[] blockItems)
        {
            foreach (QueryBlockItem blockItem in blockItems)
            {
                blockItem.Guid = Guid.NewGuid().ToString();
                PanelDefine panelDefine = CreatePanelDefine(blockItem, true);
                panelDefine.IsTitleVisible = true;
                panelDefine.IsFullScreen = false;
                if (!this.AddPanelDefines.ContainsKey(panelDefine.Name))
                {
                    if (!this.AddPanelDefines.ContainsKey(panelDefine.Name))
                    {
                        this.AddPanelDefines.Add(panelDefine.Name, panelDefine);
                    }
                    else
                    {
                        this.AddPanelDefines[panelDefine.Name] = panelDefine;
                    }
                }
            }
            base.Provider.AddPanelDefines = this.AddPanelDefines.Values.ToArray();
            Global.IsModifyed = true;
        }

        /// <summary>
        /// Picks the layout for a plain update. If the workspace holds exactly one block model and
        /// the item's BlockId is -1, the block is shown full screen. In every other case the title
        /// is shown and the block is not full screen. In both cases the block executes afterwards.
        /// </summary>
        public void UpdateQueryBlock(QueryBlockItem blockItem)
        {
            List<IQueryBlockModel> blocks = this.QueryAllBlockModels();
            if (blocks != null && blocks.Count == 1 && blockItem.BlockId == -1)
            {
                UpdateQueryBlock(blockItem, true, true);
                return;
            }
            UpdateQueryBlock(blockItem, true, false);
        }

        /// <summary>
        /// Forwards to the full overload with callExecute true, so the updated block re-reads its
        /// data.
        /// </summary>
        public void UpdateQueryBlock(QueryBlockItem blockItem, bool isTitleVisiable, bool isFullScreen)
        {
            UpdateQueryBlock(blockItem, isTitleVisiable, isFullScreen, true);
        }

        /// <summary>
        /// Records an update to an existing block and publishes all pending updates. It gives the
        /// item a new Guid and clears the model's DigInfo definitions. For a Relating block it also
        /// re-registers and resets the owner. It then executes or resets the block's own model and
        /// broadcasts UpdateQueryBlockMsg. The item passed in is changed through its Guid;
        /// CreatePanelDefine works on a clone.
        /// </summary>
        public void UpdateQueryBlock(QueryBlockItem blockItem, bool isTitleVisiable, bool isFullScreen, bool callExecute)
        {
            blockItem.Guid = Guid.NewGuid().ToString();
            IQueryBlockModel model = GetBlockModel(blockItem.BlockId);
            // Empties the DigInfo.DigDefines array before the panel definition is rebuilt, so the
            // model does not keep these definitions across the update.
            if (model != null && model.BlockModelManager.Provider.DigInfo != null)
            {
                model.BlockModelManager.Provider.DigInfo.DigDefines = new CaltaFen.ROL.Query.DataAccess.Common.DigDefine[0];
            }
            PanelDefine panelDefine = CreatePanelDefine(blockItem, false);
            panelDefine.IsTitleVisible = isTitleVisiable;
            panelDefine.IsFullScreen = isFullScreen;

            // A Relating block depends on its owner. The owner's current BlockItem gets a new Guid
            // and its own pending update entry, built with isNew false, and the owner's model is
            // reset.
            if (blockItem.RelationType == BlockRelationType.Relating)
            {
                IQueryBlockModel ownerModel = GetBlockModel(blockItem.OwnerId);
                QueryBlockItem ownerItem = ownerModel.BlockModelManager.BlockItem;
                ownerItem.Guid = Guid.NewGuid().ToString();
                PanelDefine ownerPanelDefine = CreatePanelDefine(ownerItem, false);
                if (!this.UpdatePanelDefines.ContainsKey(ownerPanelDefine.Name))
                {
                    this.UpdatePanelDefines.Add(ownerPanelDefine.Name, ownerPanelDefine);
                }
                else
                {
                    this.UpdatePanelDefines[ownerPanelDefine.Name] = ownerPanelDefine;
                }
                ownerModel.BlockModelManager.Reset();
            }

            // Keyed by the block id string. A later update of the same block replaces the earlier
            // one, so only the newest definition per block is sent.
            if (!this.UpdatePanelDefines.ContainsKey(panelDefine.Name))
            {
                this.UpdatePanelDefines.Add(panelDefine.Name, panelDefine);
            }
            else
            {
                this.UpdatePanelDefines[panelDefine.Name] = panelDefine;
            }

            // The provider is given every pending update at once, including the owner entry added
            // above for Relating blocks.
            base.Provider.UpdatePanelDefines = this.UpdatePanelDefines.Values.ToArray();

            // The model is looked up again by block id. A block with no model in the domain skips
            // the execute or reset step but is still announced and marked as modified.
            IQueryBlockModel updateModel = GetBlockModel(blockItem.BlockId);
            if (updateModel != null)
            {
                if (callExecute)
                {
                    updateModel.BlockModelManager.CallExecute(true);
                }
                else
                {
                    updateModel.BlockModelManager.Reset();
                }
            }
            // Broadcasts the updated item, which keeps its new Guid, so other listeners in the
            // domain can react to the change.
            SendMessage(new UpdateQueryBlockMsg { BlockItem = blockItem });
            Global.IsModifyed = true;
        }

        /// <summary>
        /// The name is a panel Name, which is the block id as a string. It is appended without a
        /// duplicate check, and the full list of pending deletions is sent to the provider.
        /// </summary>
        public void DeleteQueryBlock(string blockName)
        {
            this.DeletePanelsName.Add(blockName);
            base.Provider.DeletePanelsName = this.DeletePanelsName.ToArray();
            Global.IsModifyed = true;
        }

        /// <summary>
        /// Replaces the pending delete list with the name of every panel the provider currently
        /// holds. Pending adds and updates stay in their dictionaries.
        /// </summary>
        public void ClearAll()
        {
            this.DeletePanelsName.Clear();
            for (int i = 0; i < base.Provider.AllPanelsDefine.Length; i++)
            {
                DeletePanelsName.Add(base.Provider.AllPanelsDefine[i].Name);
            }
            base.Provider.DeletePanelsName = this.DeletePanelsName.ToArray();
            Global.IsModifyed = true;
        }

        /// <summary>
        /// Removes the whole session cache entry. The cached select items of every block and drag
        /// in this session are dropped, not only those of one block.
        /// </summary>
        public void ClearQueryBlockCache()
        {
            QuerySelectItemCache.Clear();
        }

        /// <summary>
        /// Passes Global.IsAutoFillEmptyEntityDrag as the second argument.
        /// </summary>
        public QueryBlockItem FindQueryBlock(int blockId)
        {
            return FindQueryBlock(blockId, Global.IsAutoFillEmptyEntityDrag);
        }

        /// <summary>
        /// Returns an initialized Clone() of the stored item, or null when no panel has this id. A
        /// pending update takes priority over the provider's original panel definitions. Both are
        /// matched on the block id as a string, for example block 7 on the Name "7".
        /// </summary>
        public QueryBlockItem FindQueryBlock(int blockId, bool fillNullSelectItems)
        {
            QueryBlockItem queryBlockItem = null;
            // 优先从临时数据中拿
            if (this.UpdatePanelDefines.ContainsKey(blockId.ToString()) && UpdatePanelDefines.ContainsKey(blockId.ToString()))
            {
                QueryBlockItem item = (QueryBlockItem)this.UpdatePanelDefines[blockId.ToString()].Tag;
                queryBlockItem = item.Clone();
            }
            // 如果没拿到，则从初始数据中拿
            if (queryBlockItem == null)
            {
                // Linear scan of the provider's original panels. The first panel whose Name equals
                // the id string is used.
                for (int i = 0; i < base.Provider.AllPanelsDefine.Length; i++)
                {
                    if (base.Provider.AllPanelsDefine[i].Name == blockId.ToString())
                    {
                        PanelDefine panelDefine = base.Provider.AllPanelsDefine[i];
                        QueryBlockItem item = (QueryBlockItem)panelDefine.Tag;
                        queryBlockItem = item.Clone();
                        break;
                    }
                }
            }
            // Fills the clone's select items and relation data before it is returned; see
            // _InitBlockItem.
            if (queryBlockItem != null)
            {
                _InitBlockItem(queryBlockItem);
            }
            return queryBlockItem;
        }

        /// <summary>
        /// Prepares a cloned block item according to its relation type. Normal, Group and any other
        /// type load select items through InitSelectItems. Relating blocks instead copy their
        /// owner's drags. A Relating or Group block whose owner cannot be found is turned into a
        /// Normal block with OwnerId 0.
        /// </summary>
        void _InitBlockItem(QueryBlockItem blockItem)
        {
            switch (blockItem.RelationType)
            {
                case BlockRelationType.Normal:
                    InitSelectItems(blockItem);
                    break;
                case BlockRelationType.Relating:
                    IQueryBlockModel blockModel = GetBlockModel(blockItem.OwnerId);
                    if (blockModel == null)
                    {
                        // In this Relating fallback, the break also skips InitSelectItems, so the
                        // item keeps whatever drags and select items it already had.
                        blockItem.RelationType = BlockRelationType.Normal;
                        blockItem.OwnerId = 0;
                        break;
                    }

                    IQueryBlock queryBlock = blockModel.BlockModelManager.AccessBlock;
                    // The Relating block's own drags are replaced by copies of the drags the
                    // owner's access block currently holds.
                    blockItem.QueryDrags = new QueryDragDefine[queryBlock.QueryDrags.Count];
                    for (int i = 0; i < blockItem.QueryDrags.Length; i++)
                    {
                        QueryDragDefine dragDefine = queryBlock.QueryDrags[i].Clone();
                        // Marking the copies IsTemp makes CreatePanelDefine drop them, so drags
                        // borrowed from the owner are never stored in this block's panel
                        // definition.
                        dragDefine.IsTemp = true;
                        blockItem.QueryDrags[i] = dragDefine;
                        if (dragDefine.DragType == QueryDragType.Table)
                        {
                            dragDefine.IsTemp = true;
                            if (dragDefine.SelectItems != null)
                            {
                                List<QuerySelectItem> selectItemList = new List<QuerySelectItem>();
                                foreach (QuerySelectItem selectItem in dragDefine.SelectItems)
                                {
                                    if (blockItem.RelationOptions.ContainField(selectItem.ID))
                                    {
                                        selectItemList.Add(selectItem);
                                    }
                                }
                                // Table drags keep only the select items whose ID the relation
                                // options contain. If none match, the owner's full list stays.
                                // Example: owner items A, B, C with options containing B gives
                                // [B]; options containing none of them leaves A, B, C.
                                if (selectItemList.Count > 0)
                                {
                                    dragDefine.SelectItems = selectItemList.ToArray();
                                }
                                // HasSelectItem is derived from the resulting list length, so a
                                // copied table drag with an empty list reports no select items.
                                dragDefine.HasSelectItem = dragDefine.SelectItems.Length > 0;
                            }
                        }
                    }
                    break;
                case BlockRelationType.Group:
                    // Only used to check that the owner exists. FindQueryBlock also clones and
                    // initializes the owner, but that copy is discarded.
                    QueryBlockItem groupBlockItem = FindQueryBlock(blockItem.OwnerId);
                    if (groupBlockItem == null)
                    {
                        blockItem.RelationType = BlockRelationType.Normal;
                        blockItem.OwnerId = 0;
                    }
					InitSelectItems(blockItem);
                    break;
                default:
                    InitSelectItems(blockItem);
                    break;
            }
        }

        /// <summary>
        /// Merges pending updates with the provider's original panels into one array of initialized
        /// clones, keyed by block id. A pending update hides the original of the same block. The
        /// result is kept in _queryBlockItems.
        /// </summary>
        public QueryBlockItem[] GetAllQueryBlocks()
        {
            // The stored array is reused only while no update is pending. Once any update exists,
            // every call rebuilds and re-initializes all items.
            if (this.UpdatePanelDefines.Values.Count == 0 && this._queryBlockItems != null)
            {
                return this._queryBlockItems;
            }
            Dictionary<string, QueryBlockItem> dict = new Dictionary<string, QueryBlockItem>();
            foreach (PanelDefine current in this.UpdatePanelDefines.Values)
            {
                QueryBlockItem queryBlockItem = (QueryBlockItem)current.Tag;
                QueryBlockItem queryBlockItem2 = queryBlockItem.Clone();
                dict.Add(current.Name, queryBlockItem2);
            }
            for (int i = 0; i < base.Provider.AllPanelsDefine.Length; i++)
            {
                QueryBlockItem queryBlockItem3 = (QueryBlockItem)base.Provider.AllPanelsDefine[i].Tag;
                // Both kinds of key are the block id as a string, because CreatePanelDefine sets
                // Name to BlockId.ToString(). An original panel with an id that already has a
                // pending update is skipped.
                if (!dict.ContainsKey(queryBlockItem3.BlockId.ToString()))
                {
                    QueryBlockItem queryBlockItem2 = queryBlockItem3.Clone();
                    dict.Add(queryBlockItem2.BlockId.ToString(), queryBlockItem2);
                }
            }

            QueryBlockItem[] allBlockItems = new QueryBlockItem[dict.Count];
            for (int j = 0; j < allBlockItems.Length; j++)
            {
                // Each item is initialized here as well, so every element of the returned array
                // has its select items or Relating drags already filled.
                QueryBlockItem queryBlockItem2 = dict.Values.ElementAt(j);
                _InitBlockItem(queryBlockItem2);
                allBlockItems[j] = queryBlockItem2;
            }

            this._queryBlockItems = allBlockItems;
            return this._queryBlockItems;
        }
        /// <summary>
        /// Last array built by GetAllQueryBlocks. It is returned as is while UpdatePanelDefines is
        /// empty.
        /// </summary>
        private QueryBlockItem[] _queryBlockItems;

        /// <summary>
        /// Built on the first QueryAllBlockModels call and never cleared or rebuilt in this class.
        /// Blocks whose models appear in the domain later are not in it.
        /// </summary>
        private List<IQueryBlockModel> _AllBlockModels;

        public string SelectedName
        {
            get { return base.Provider.SelectedName; }
        }

        public string CommandPanelName
        {
            get { return base.Provider.CommandPanelName; }
        }
        #endregion

        #region 辅助方法

        /// <summary>
        /// Builds the panel definition that the provider shows, from a clone of the item. Temporary
        /// drags are removed. Select items are deduplicated and written to the session cache, or
        /// period items are generated. Each drag's select code and title are initialized, and then
        /// its SelectItems is set to null. As a result the Tag item carries no select lists;
        /// InitSelectItems reads them back from the cache by block id and drag id.
        /// </summary>
        private PanelDefine CreatePanelDefine(QueryBlockItem oItem, bool isNew)
        {
            QueryBlockItem item = oItem.Clone();
            // Null drag and title arrays become empty arrays, so the loop and later readers of the
            // Tag do not meet null arrays.
            if (item.QueryDrags == null)
            {
                item.QueryDrags = new QueryDragDefine[0];
            }
            if (item.QueryTitles == null)
            {
                item.QueryTitles = new QueryTitleDefine[0];
            }
            var dragDefines = new List<QueryDragDefine>(item.QueryDrags);
            // After RemoveAt, i-- keeps the index on the element that moved into the removed slot,
            // so no drag is skipped.
            for (int i = 0; i < dragDefines.Count; i++)
            {
                QueryDragDefine tempDrag = dragDefines[i];
                if (tempDrag.IsTemp || tempDrag.IsDigTemp)
                {
                    dragDefines.RemoveAt(i);
                    i--;
                    continue;
                }
                if (tempDrag.HasSelectItem)
                {
                    if (tempDrag.DragType == QueryDragType.Table)
                    {
                        var tempDict = new HashSet<int>();
                        var newList = new List<QuerySelectItem>();
                        if (tempDrag.SelectItems != null)
                        {
                            foreach (QuerySelectItem selectItem in tempDrag.SelectItems)
                            {
                                int code;
                                // Only codes that parse as integers are deduplicated, and the
                                // first occurrence wins. Example: codes "1","2","1","x","x" leave
                                // "1","2","x","x".
                                if (int.TryParse(selectItem.Code, out code))
                                {
                                    if (!tempDict.Contains(code))
                                    {
                                        newList.Add(selectItem);
                                        tempDict.Add(code);
                                    }
                                }
                                else
                                {
                                    newList.Add(selectItem);
                                }
                            }
                        }
                        // A table drag marked HasSelectItem with a null list ends up with an empty
                        // array here.
                        tempDrag.SelectItems = newList.ToArray();
                    }
                    // Saved under the item's BlockId and drag Id, the same keys InitSelectItems
                    // uses to read the list back.
                    QuerySelectItemCache.SaveToItems(item.BlockId, tempDrag.Id, tempDrag.SelectItems);
                }
                else
                {
                    // A drag without select items first loses any cached list, so a list left from
                    // an earlier edit does not come back on the next read.
                    QuerySelectItemCache.DeleteAll(item.BlockId, tempDrag.Id);
                    //时期维度指标
                    if (tempDrag.DragType == QueryDragType.Entity || tempDrag.DragType == QueryDragType.Index)
                    {
                        if (EntityUtil.IsPeriodView(base.Context, tempDrag.ViewId))
                        {
                            // Uses the first task id, so Global.TaskIds must hold at least one
                            // entry. Each period's Key becomes the item Code and its Value the
                            // Title, with a freshly generated ID.
                            var periods = QueryBlockItemService.GetPeriodsByLinkedTasks(Global.TaskIds[0], base.Context).ToArray();
                            var perList = new List<QuerySelectItem>();
                            foreach (var period in periods)
                            {
                                perList.Add(new QuerySelectItem()
                                {
                                    DragId = tempDrag.Id,
                                    Code = period.Key,
                                    ID = QueryResConst.NewId(),
                                    Title = period.Value
                                });
                            }
                            tempDrag.SelectItems = perList.ToArray();
                            // HasSelectItem only becomes true when at least one period exists, but
                            // the list is cached even when it is empty.
                            if (perList.Count > 0)
                            {
                                tempDrag.HasSelectItem = true;
                            }
                            QuerySelectItemCache.SaveToItems(item.BlockId, tempDrag.Id, tempDrag.SelectItems);
                        }
                    }
                }
                // Must run before SelectItems is cleared on the next line, because it is the last
                // step here that can read the drag's list.
                QueryBlockItemService.InitSelectCodeAndSelectTitle(tempDrag, base.Context, Global.TaskIds[0].ToString());
                // Clears the list on the drag stored in the Tag; the cache now holds it.
                tempDrag.SelectItems = null;
            }
            item.QueryDrags = dragDefines.ToArray();

            // Name is the block id string. The pending dictionaries use it as their key, and
            // QueryAllBlockModels builds "Block_" plus the same id.
            PanelDefine panelDefine = new PanelDefine
            {
                IsViewSettingButton = PanelBtnsProvider.IsViewSettingButton(item),
                IsViewCloseButton = PanelBtnsProvider.IsViewSettingButton(item),
                Left = item.PosX,
                Top = item.PosY,
                Height = item.Height,
                Width = item.Width,
                Name = item.BlockId.ToString(),
                Title = item.BlockTitle,
                Tag = item,
                Url = this.ResolveControlUrl(QueryBlockManagerService.GetBlockEditorType(item.BlockType).Url + "?BlockId=" + item.BlockId + "&Domains=['" + this.Domain.Id + "']", false)
            };
            return panelDefine;
        }

        public bool ReadOnly
        {
            get { return base.Provider.ReadOnly; }
            set { base.Provider.ReadOnly = value; }
        }

        /// <summary>
        /// Looks up, once per instance, the domain model for every block returned by
        /// GetAllQueryBlocks and returns the same list on later calls.
        /// </summary>
        public List<IQueryBlockModel> QueryAllBlockModels()
        {
            if (_AllBlockModels == null)
            {
                _AllBlockModels = new List<IQueryBlockModel>();
                QueryBlockItem[] blockItems = this.GetAllQueryBlocks();
                foreach (QueryBlockItem blockItem in blockItems)
                {
                    // Example: block 12 is looked up as "Block_12". Missing entries, and entries
                    // that are not IQueryBlockModel, are skipped.
                    string key = "Block_" + blockItem.BlockId;
                    IModel model = Domain[key];
                    if (model != null && model is IQueryBlockModel)
                    {
                        _AllBlockModels.Add((IQueryBlockModel)model);
                    }
                }
            }
            return _AllBlockModels;
        }

        /// <summary>
        /// 刷新所有模块，此方法方法会执行每个模块的数据读取并更新界面显示
        /// </summary>
        /// <param name="isUpdate">是否保存修改设置到详细设计</param>
        public void RefreshAllBlocks(bool isUpdate)
        {
            // Set both at the start and at the end. The UpdateQueryBlock calls below set
            // Global.IsModifyed to true, so the last assignment restores the value the caller
            // asked for.
            Global.IsModifyed = isUpdate;
            List<IQueryBlockModel> blockModels = this.QueryAllBlockModels();
            // The condition dialog is considered only when it is enabled, the panel is in query
            // mode, and this is not an update refresh.
            if (Global.IsShowConditionDialog && this.Global.IsQueryMode && !isUpdate)
            {
                QueryDragDefine[] drags = Global.GetConditionDrags();

                Dictionary<string, QueryFormularVarDefine> QueryFormularVarList = new Dictionary<string, QueryFormularVarDefine>();
                // Collects the formula variables referenced by the global condition expression,
                // keyed by VarCode. Codes with no variable definition for the first task are
                // skipped.
                if (!string.IsNullOrEmpty(Global.Condition))
                {
                    var checker = DefaultDataAccessProvider.NewFormulaSyntaxChecker(base.Context, Global.TaskIds[0], 0);
                    Expression expression = checker.GetParserExpression(Global.Condition);
                    if (expression != null && expression.VarCodes != null)
                    {
                        var varCodes = expression.VarCodes;
                        var formulaManager = FormulaVarManagerFactory.NewInstance().GetRuntimeController();
                        foreach (var varCode in varCodes)
                        {
                            var varDefine = formulaManager.GetVar(varCode, Global.TaskIds[0]);
                            if (varDefine != null)
                            {
                                QueryFormularVarList.Add(varDefine.VarCode,
                                    new QueryFormularVarDefine { ID = varDefine.ID, EnumIdNumber = varDefine.EnumIdNumber, InitVal = varDefine.InitVal, Title = varDefine.Title, VarCode = varDefine.VarCode, VarType = varDefine.VarType });
                            }
                        }
                    }
                }
                //从公式变量中获取设置常用公式
                foreach (IQueryBlockModel blockModel in blockModels)
                {
                    // Each block's FormularVarList is read after GetDataQuery(Global.DataArea) on
                    // the same access object. A variable is added only when its code is not
                    // already present, so a definition taken from the global condition wins over a
                    // block's.
                    var queryAccess = blockModel.BlockModelManager.QueryData.Access;
                    queryAccess.GetDataQuery(Global.DataArea);
                    var varList = queryAccess.FormularVarList;
                    foreach (var varItem in varList)
                    {
                        if (!QueryFormularVarList.ContainsKey(varItem.Key))
                        {
                            QueryFormularVarList.Add(varItem.Key, varItem.Value);
                        }
                    }
                }

                List<QueryBlockItem> blockItems = blockModels.Select(s => s.BlockModelManager.BlockItem).ToList();
                // The dialog is needed when a global or block drag is a visible CondListBox marked
                // IsShowDialog whose Prepose is not FilterResult, or when any formula variable was
                // found.
                if ((drags != null && drags.Length > 0 && drags.Any(m => m.LayoutType == QueryLayoutType.CondListBox && (!m.HideDrag) && m.IsShowDialog && !(m.Prepose == QueryPreposeType.FilterResult))) ||
                    blockItems.Any(s => s.QueryDrags.Count(m => m.LayoutType == QueryLayoutType.CondListBox && (!m.HideDrag) && m.IsShowDialog && !(m.Prepose == QueryPreposeType.FilterResult)) > 0) ||
                     QueryFormularVarList.Count > 0)
                {
                    // Before the first dialog reply, the inputs are handed to the dialog through
                    // Domain.UserState and the method returns without refreshing. The reply
                    // message later calls RefreshAllBlocks again.
                    if (!IsBackByDialog)
                    {
                        var url = ResolveControlUrl("~/Modules/Query/QueryPanel/Common/ConditionValueSetting.ascx");
                        this.Domain.UserState["TaskId"] = Global.TaskIds[0];
                        this.Domain.UserState["QueryModelId"] = Global.ModalId;
                        this.Domain.UserState["QueryBlockItems"] = blockItems;
                        this.Domain.UserState["OperateName"] = "RepeatQuery";
                        this.Domain.UserState["CommonConditions"] = drags;
                        // The dialog receives only the variable definitions, without their VarCode
                        // keys.
                        this.Domain.UserState["FormularVars"] = QueryFormularVarList.Select(s => s.Value).ToList();
                        // Opens a 500 by 300 window through a window-open message, titled
                        // "查询条件设置".
                        var window = new WebWindowDefine("查询条件设置", url, true);
                        window.Height = 300;
                        window.Width = 500;
                        SendMessage(new MSGWindowOpen(window));
                        return;
                    }
                }
                // Applies the dialog's values. Each drag whose id is in ConditionValueSetted gets
                // that value as DefaultValue, and its SelectCode is cleared.
                if (this.IsSetConditionByDialog)
                {
                    if (drags != null)
                    {
                        foreach (QueryDragDefine dragItem in drags)
                        {
                            if (this.ConditionValueSetted.ContainsKey(dragItem.Id))
                            {
                                dragItem.DefaultValue = this.ConditionValueSetted[dragItem.Id];
                                dragItem.SelectCode = null;
                            }
                        }
                        // Global drags are written back explicitly. Block drags are changed in
                        // place on each manager's BlockItem, which the loop below then passes to
                        // UpdateQueryBlock.
                        Global.UpdateConditionDrags(drags.ToArray());
                    }
                    if (blockItems != null)
                    {
                        foreach (QueryBlockItem blockItem in blockItems)
                        {
                            foreach (QueryDragDefine dragItem in blockItem.QueryDrags)
                            {
                                if (this.ConditionValueSetted.ContainsKey(dragItem.Id))
                                {
                                    dragItem.DefaultValue = this.ConditionValueSetted[dragItem.Id];
                                    dragItem.SelectCode = null;
                                }
                            }
                        }
                    }
                    if (FormularVarDict.Count > 0)
                    {
                        DefaultDataAccessProvider.NewFormulaVarAssist(Context).SetVariablesValues(Context, Global.TaskIds[0], FormularVarDict);
                    }
                }
            }

            // Every block goes back to its first page. Only non-relating blocks go through
            // UpdateQueryBlock here, which executes each of them.
            foreach (IQueryBlockModel model in blockModels)
            {
                model.BlockModelManager.PageIndex = 0;
                if (!model.BlockModelManager.IsRelating)
                {
                    this.UpdateQueryBlock(model.BlockModelManager.BlockItem);
                }
            }
            Global.IsModifyed = isUpdate;
        }

        /// <summary>
        /// Returns the models of Relating blocks whose OwnerId is the given block id, in the order
        /// of QueryAllBlockModels.
        /// </summary>
        public List<IQueryBlockModel> GetRelatingBlockModelList(int blockId)
        {
            List<IQueryBlockModel> models = new List<IQueryBlockModel>();
            List<IQueryBlockModel> blocks = QueryAllBlockModels();
            foreach (IQueryBlockModel model in blocks)
            {
                if (model.BlockModelManager.IsRelating && model.BlockModelManager.BlockItem.OwnerId == blockId)
                {
                    models.Add(model);
                }
            }
            return models;
        }

        /// <summary>
        /// Resolves the block through FindQueryBlock and returns the model of its OwnerId. For a
        /// block downgraded to OwnerId 0, this finds a model only if some block has id 0.
        /// </summary>
        public IQueryBlockModel GetRelatedBlockModel(int blockId)
        {
            QueryBlockItem item = this.FindQueryBlock(blockId);
            if (item != null)
            {
                return this.GetBlockModel(item.OwnerId);
            }
            return null;
        }

        /// <summary>
        /// Returns models whose BlockItem is of relation type Merge and whose OwnerId is this block
        /// id.
        /// </summary>
        public List<IQueryBlockModel> GetMergedBlockModelList(int blockId)
        {
            List<IQueryBlockModel> models = new List<IQueryBlockModel>();
            List<IQueryBlockModel> blocks = QueryAllBlockModels();
            foreach (IQueryBlockModel model in blocks)
            {
                if (model.BlockModelManager.BlockItem.OwnerId == blockId && model.BlockModelManager.BlockItem.RelationType == BlockRelationType.Merge)
                {
                    models.Add(model);
                }
            }
            return models;
        }

        /// <summary>
        /// Linear scan of the cached model list. The first model with this BlockId wins, and null
        /// is returned when none matches.
        /// </summary>
        public IQueryBlockModel GetBlockModel(int blockId)
        {
            List<IQueryBlockModel> blockModels = this.QueryAllBlockModels();
            foreach (IQueryBlockModel model in blockModels)
            {
                if (model.BlockId == blockId)
                {
                    return model;
                }
            }
            return null;
        }

        /// <summary>
        /// Scans the drags for the first Index drag on a period view whose Prepose is not
        /// FilterResult. The result is that drag's SelectCode, or an empty string when the block
        /// counts as a history query or no such drag exists. InitSelectItems passes it to
        /// NewEntityQuery.
        /// </summary>
        private string GetConditionSelectCode(QueryBlockItem blockItem)
        {
            string selectCode = string.Empty;
            foreach (QueryDragDefine dragItem in blockItem.QueryDrags)
            {
                if (dragItem.DragType == QueryDragType.Index && dragItem.Prepose != QueryPreposeType.FilterResult && EntityUtil.IsPeriodView(Context, dragItem.ViewId))
                {
                    IQueryBlock queryBlockTemp = QueryBlockItemService.ItemToBlock(blockItem);
                    queryBlockTemp.QueryInfo = Global.GetQueryInfo();
                    bool isHistoryQuery = queryBlockTemp.IsHistoryQuery(Context);
                    if (isHistoryQuery)
                    {
                        return "";
                    }
                    else
                    {
                        selectCode = dragItem.SelectCode;
                        break;
                    }
                }
            }
            return selectCode;
        }
        /// <summary>
        /// 初始化查询条件的被选项。若blockItem已经存在查询条件被选项，则从被选项缓存中获取；
        /// 若被选项缓存也不存在，则从数据源中获取。<br/>
        /// 此方法在整个请求只会调用一次
        /// </summary>
        /// <param name="blockItem"></param>
        /// <returns></returns>
        public bool InitSelectItems(QueryBlockItem blockItem)
        {
            int blockId = blockItem.BlockId;
            for (int i = 0; i < blockItem.QueryDrags.Length; i++)
            {
                QueryDragDefine dragItem = blockItem.QueryDrags[i];
                // For a Relating block the whole loop body is skipped, including the null-to-empty
                // step below. Their drags come from the owner in _InitBlockItem.
                if (blockItem.RelationType == BlockRelationType.Relating)
                {
                    continue;
                }

                // A drag that has select items reads them back from the session cache, where
                // CreatePanelDefine put them. If the cache was cleared, this yields null, which
                // becomes an empty array further down.
                if (dragItem.HasSelectItem)
                {
                    dragItem.SelectItems = QueryWorkspace.QuerySelectItems(blockId, dragItem.Id);
                }
                else
                {
                    // Lists are built from data only when auto-fill is enabled. Otherwise a drag
                    // without select items ends with an empty array.
                    if (Global.IsAutoFillEmptyEntityDrag)
                    {
                        if (dragItem.DragType == QueryDragType.Index)
                        {
                            EntityViewDefine dragEntityView = EntityUtil.GetEntityViewDefine(dragItem.ViewId);
                            // Example: if the profile lookup returns 0, the drag keeps the view it
                            // already had. A positive id replaces it with that view for the
                            // current user.
                            int profileEntityViewId = EntityViewProfile.GetProfileEntityView(dragEntityView.TableID, CaltaFen.Nep.Context.GetRolContext(Context).UserID);
                            int newViewId = profileEntityViewId > 0 ? profileEntityViewId : dragEntityView.ID;
                            dragItem.ViewId = newViewId;
                        }
                        // CondListBox drags load no list here. They only receive a default
                        // selection below.
                        if (dragItem.LayoutType != QueryLayoutType.CondListBox)
                        {
                            if (dragItem.DragType == QueryDragType.Index || dragItem.DragType == QueryDragType.Entity)
                            {
                                EntityViewDefine entityView = EntityUtil.GetEntityViewDefine(dragItem.ViewId);
                                // Period views get one item per period of the linked tasks,
                                // generated in the same way as in CreatePanelDefine.
                                if (EntityUtil.IsPeriodView(Context, dragItem.ViewId))
                                {
                                    var periods = QueryBlockItemService.GetPeriodsByLinkedTasks(Global.TaskIds[0], base.Context).ToArray();
                                    var perList = new List<QuerySelectItem>();
                                    foreach (var period in periods)
                                    {
                                        perList.Add(new QuerySelectItem()
                                        {
                                            DragId = dragItem.Id,
                                            Code = period.Key,
                                            ID = QueryResConst.NewId(),
                                            Title = period.Value
                                        });
                                    }
                                    dragItem.SelectItems = perList.ToArray();
                                }
                                else
                                {
                                    IEntityTable queryTable = null;
                                    // First tries the entity query with the block's conditions
                                    // applied. If any exception occurs, a plain query with only
                                    // the period select code filter is run instead.
                                    try
                                    {
                                        IEntityQuery queryTemp = EntityUtil.NewEntityQuery(Context, entityView, GetConditionSelectCode(blockItem), "", Global.TaskIds[0]);

                                        //时期列表是时间维度，不需要根据当前时期分条件进行过滤
                                        if (dragItem.DragType == QueryDragType.Index && !EntityUtil.IsPeriodView(Context, entityView.ID))
                                        {
                                            IQueryBlock queryBlockTemp = QueryBlockItemService.ItemToBlock(blockItem);
                                            queryBlockTemp.QueryInfo = Global.GetQueryInfo();
                                            // For a history query, the first period Index
                                            // condition drag is removed from the temporary block
                                            // before its conditions are applied to the entity
                                            // query.
                                            List<QueryDragDefine> dragItems = queryBlockTemp.GetContionDrags();
                                            foreach (QueryDragDefine drag in dragItems)
                                            {
                                                if (drag.DragType == QueryDragType.Index && EntityUtil.IsPeriodView(Context, drag.ViewId))
                                                {
                                                    bool isHistoryQuery = queryBlockTemp.IsHistoryQuery(Context);
                                                    if (isHistoryQuery)
                                                    {
                                                        queryBlockTemp.DeleteDragDefineById(drag.Id);
                                                        break;
                                                    }
                                                }
                                            }
                                            QueryAccess queryAccess = new QueryAccess(Context, queryBlockTemp);
                                            queryAccess.SetQueryCondition(queryTemp);
                                        }
                                        queryTable = queryTemp.ExecuteReader(Context);
                                    }
                                    catch (Exception)
                                    {
                                        IEntityQuery query = EntityUtil.NewEntityQuery(Context, entityView, GetConditionSelectCode(blockItem), "", Global.TaskIds[0]);
                                        queryTable = query.ExecuteReader(Context);
                                    }
                                    // Rows are turned into select items before the table is
                                    // disposed at the end of the using block.
                                    using (queryTable)
                                    {
                                        IList<IDataRow> rows = queryTable.GetAllRows();
                                        dragItem.SelectItems = QueryBlockItemService.CreateSelectItems(dragItem, rows);
                                    }
                                }
                            }
                            //基准口径树内的口径
                            else if (dragItem.DragType == QueryDragType.Caliber)
                            {
                                // For caliber drags, ViewId is passed as the caliber id, and all
                                // caliber items under it become select items.
                                var viewId = dragItem.ViewId;
                                var controler = QueryCacheFactory.GetAuthQueryController(Context);
                                IList<CaliberItem> caliberItems = controler.QueryAllCaliberItemsByCaliberId(viewId);
                                dragItem.SelectItems = QueryBlockItemService.CreateSelectItems(dragItem, caliberItems.ToArray());
                            }
                        }
                    }
                }
                // Ensures every drag leaves this loop with a non-null array, so later code can
                // read Length without a null check.
                if (dragItem.SelectItems == null)
                {
                    dragItem.SelectItems = new QuerySelectItem[0];
                }

                // A CondListBox with no selection gets a default one. It uses the first select
                // item if there is one; otherwise, for a Custom drag, the first sorted key of its
                // field data; otherwise the first row of the entity view.
                if (dragItem.LayoutType == QueryLayoutType.CondListBox && string.IsNullOrEmpty(dragItem.SelectCode))
                {
                    if (dragItem.SelectItems != null && dragItem.SelectItems.Length > 0)
                    {
                        dragItem.SelectCode = dragItem.SelectItems[0].Code;
                        dragItem.SelectTitle = dragItem.SelectItems[0].Title;
                    }
                    else if (dragItem.DragType == QueryDragType.Custom)
                    {
                        // Custom drags need SelectList[0] and SelectList[1]. Example: returned
                        // keys "B","A" sort to "A", whose value becomes the title.
                        if (!string.IsNullOrEmpty(dragItem.SelectList[0]))
                        {
                            var tempDict = QueryUtil.QueryCustomFieldData(dragItem.SelectList[0], dragItem.SelectList[1], base.Context, Global.TaskIds[0]);
                            var tempList = tempDict.Keys.ToList<string>();
                            tempList.Sort();
                            if (tempList.Count > 0)
                            {
                                dragItem.SelectCode = tempList[0];
                                dragItem.SelectTitle = tempDict[tempList[0]];
                            }
                        }
                    }
                    else
                    {
                        IEntityQuery query = EntityUtil.NewEntityQuery(Context, EntityUtil.GetEntityViewDefine(dragItem.ViewId), TableDefine.DateVersionForAll);
                        IEntityTable table = query.ExecuteReader(Context);
                        using (table)
                        {
                            IList<IDataRow> rows = table.GetAllRows();
                            if (rows.Count > 0)
                            {
                                dragItem.SelectCode = rows[0].EntityKeyData;
                                dragItem.SelectTitle = rows[0].RowCaption;
                            }
                        }
                    }
                }
            }
            // Returns true on every path that completes.
            return true;
        }

        /// <summary>
        /// Converts line breaks to HTML breaks and escapes single quotes. "\r\n" is replaced first
        /// so it becomes a single &lt;br /&gt; instead of a stray carriage return followed by one.
        /// Example: "a\r\nb's" becomes "a&lt;br /&gt;b\'s".
        /// </summary>
        public void ShowInfo(string info)
        {
            base.Provider.ShowInfo = info.Replace("\r\n", "<br />").Replace("\n\r", "<br />").Replace("\n", "<br />").Replace("'", "\\'");
        }
        #endregion

        #region 批量操作被选项

        /// <summary>
        /// Returns the drag with this id from a fresh initialized clone of the block, and the clone
        /// itself through the out parameter. It returns null when the block or the drag is missing.
        /// Callers change the drag on the clone and then pass the clone to UpdateQueryBlock.
        /// </summary>
        private QueryDragDefine _FindDragDefine(int blockId, int dragId, out QueryBlockItem queryBlockItem)
        {
            queryBlockItem = FindQueryBlock(blockId);
            QueryDragDefine queryDrag = null;
            if (queryBlockItem != null)
            {
                foreach (QueryDragDefine item in queryBlockItem.QueryDrags)
                {
                    if (item.Id == dragId)
                    {
                        queryDrag = item;
                        break;
                    }
                }
            }
            return queryDrag;
        }

        /// <summary>
        /// 从缓存获取拖拽的生成的可选择查询项数据
        /// </summary>
        /// <param name="blockId"></param>
        /// <param name="dragId"></param>
        /// <returns></returns>
        public static QuerySelectItem[] QuerySelectItems(int blockId, int dragId)
        {
            // Returns a new array holding the cached items, or null when nothing is cached.
            return QuerySelectItemCache.QuerySelectItems(blockId, dragId);
        }

        /// <summary>
        /// A null or empty list is treated as deleting all items. Otherwise the list is cached, set
        /// on the drag, and the block goes through UpdateQueryBlock. CreatePanelDefine then saves
        /// it again, deduplicating it first for Table drags.
        /// </summary>
        public void UpdateSelectItems(int blockId, int dragId, QuerySelectItem[] selectItems)
        {
            if (selectItems == null || selectItems.Length == 0)
            {
                this.DeleteAllSelectItems(blockId, dragId);
                return;
            }
            QueryBlockItem blockItem;
            QueryDragDefine queryDrag = this._FindDragDefine(blockId, dragId, out blockItem);
            if (queryDrag == null)
            {
                return;
            }
            QuerySelectItemCache.SaveToItems(blockItem.BlockId, queryDrag.Id, selectItems);
            queryDrag.SelectItems = selectItems;
            queryDrag.HasSelectItem = selectItems.Length > 0;
            blockItem.Guid = Guid.NewGuid().ToString();
            this.UpdateQueryBlock(blockItem);
        }

        public void AppandSelectItems(int blockId, int dragId, QuerySelectItem[] selectItems)
        {
            QueryBlockItem blockItem;
            QueryDragDefine queryDrag = this._FindDragDefine(blockId, dragId, out blockItem);
            if (queryDrag == null)
            {
                return;
            }
            // Appended without a duplicate check. When the drag had no entry, the cache keeps the
            // caller's array itself rather than a copy.
            selectItems = QuerySelectItemCache.AppendToItems(blockId, dragId, selectItems);
            queryDrag.SelectItems = selectItems;
            queryDrag.HasSelectItem = selectItems.Length > 0;
            blockItem.Guid = Guid.NewGuid().ToString();
            this.UpdateQueryBlock(blockItem);
        }

        /// <summary>
        /// Changes the Title of every cached item whose Code matches, then re-registers the block.
        /// The drag's SelectItems is left as FindQueryBlock loaded it.
        /// </summary>
        public void UpdateSelectItemTitle(int blockId, int dragId, string selectItemCode, string selectItemTitle)
        {
            QueryBlockItem blockItem;
            QueryDragDefine queryDrag = this._FindDragDefine(blockId, dragId, out blockItem);
            if (queryDrag == null)
            {
                return;
            }
            QuerySelectItemCache.UpdateTitle(blockId, dragId, selectItemCode, selectItemTitle);
            blockItem.Guid = Guid.NewGuid().ToString();
            this.UpdateQueryBlock(blockItem);
        }
        /// <summary>
        /// Drops the drag's cache entry and marks it as having no select items. CreatePanelDefine
        /// then treats it as empty, and it regenerates period items for period views.
        /// </summary>
        public void DeleteAllSelectItems(int blockId, int dragId)
        {
            QueryBlockItem blockItem;
            QueryDragDefine queryDrag = this._FindDragDefine(blockId, dragId, out blockItem);
            if (queryDrag == null)
            {
                return;
            }
            QuerySelectItemCache.DeleteAll(blockId, dragId);
            queryDrag.SelectItems = null;
            queryDrag.HasSelectItem = false;
            blockItem.Guid = Guid.NewGuid().ToString();
            this.UpdateQueryBlock(blockItem);
        }
        /// <summary>
        /// The strings are matched against each item's Code. When the drag has no cache entry, null
        /// is returned and the drag's list becomes null.
        /// </summary>
        public void DeleteSelectItems(int blockId, int dragId, string[] selectItemIds)
        {
            QueryBlockItem blockItem;
            QueryDragDefine queryDrag = this._FindDragDefine(blockId, dragId, out blockItem);
            if (queryDrag == null)
            {
                return;
            }
            QuerySelectItem[] selectItems = QuerySelectItemCache.DeleteRange(blockId, dragId, selectItemIds);
            queryDrag.SelectItems = selectItems;
            queryDrag.HasSelectItem = selectItems == null || selectItems.Length > 0;
            blockItem.Guid = Guid.NewGuid().ToString();
            this.UpdateQueryBlock(blockItem);
        }

        /// <summary>
        /// Returns false when the drag is missing or the cache rejects the move. Only a successful
        /// move re-reads the list and updates the block.
        /// </summary>
        public bool MoveUpOrDownSelectItems(int blockId, int dragId, int index, bool isUp)
        {
            QueryBlockItem blockItem;
            QueryDragDefine queryDrag = this._FindDragDefine(blockId, dragId, out blockItem);
            if (queryDrag == null)
            {
                return false;
            }
            bool isOk = QuerySelectItemCache.MoveUpOrDown(blockId, dragId, index, isUp);
            if (isOk)
            {
                queryDrag.SelectItems = QuerySelectItems(blockId, dragId);
                blockItem.Guid = Guid.NewGuid().ToString();
                this.UpdateQueryBlock(blockItem);
            }
            return isOk;
        }

        #region QuerySelectItemCache
        /// <summary>
        /// Per-session store of select items: block id to drag id to array, kept under the session
        /// key "QueryBlockDrags". It needs HttpContext.Current with session state. Reads and saves
        /// copy the array but not its items, so the item objects are shared with callers.
        /// </summary>
        public static class QuerySelectItemCache
        {
            /// <summary>
            /// Creates the top-level dictionary on first use in the session, so every caller gets a
            /// non-null dictionary.
            /// </summary>
            private static Dictionary<int, Dictionary<int, QuerySelectItem[]>> GetSelectItemsCach()
            {
                if (HttpContext.Current.Session["QueryBlockDrags"] == null)
                {
                    HttpContext.Current.Session["QueryBlockDrags"] = new Dictionary<int, Dictionary<int, QuerySelectItem[]>>();
                }
                return (Dictionary<int, Dictionary<int, QuerySelectItem[]>>)HttpContext.Current.Session["QueryBlockDrags"];
            }

            public static void Clear()
            {
                HttpContext.Current.Session.Remove("QueryBlockDrags");
            }

            /// <summary>
            /// Returns null when the block or drag has no entry, or when a null list was saved for
            /// the drag.
            /// </summary>
            public static QuerySelectItem[] QuerySelectItems(int blockId, int dragId)
            {
                if (GetSelectItemsCach().ContainsKey(blockId))
                {
                    Dictionary<int, QuerySelectItem[]> block = GetSelectItemsCach()[blockId];
                    if (block.ContainsKey(dragId))
                    {
                        QuerySelectItem[] srcArray = block[dragId];
                        QuerySelectItem[] targetArray = null;
                        if (srcArray != null)
                        {
                            targetArray = new QuerySelectItem[srcArray.Length];
                            for (int i = 0; i < srcArray.Length; i++)
                            {
                                targetArray[i] = srcArray[i];
                            }
                        }
                        return targetArray;
                    }
                }
                return null;
            }

            /// <summary>
            /// A null list is stored as an entry with a null value. Later reads then return null,
            /// which callers treat as not cached.
            /// </summary>
            public static void SaveToItems(int blockId, int dragId, QuerySelectItem[] selectItems)
            {
                if (!GetSelectItemsCach().ContainsKey(blockId))
                {
                    GetSelectItemsCach().Add(blockId, new Dictionary<int, QuerySelectItem[]>());
                }
                QuerySelectItem[] targetArray = null;
                if (selectItems != null)
                {
                    targetArray = new QuerySelectItem[selectItems.Length];
                    for (int i = 0; i < selectItems.Length; i++)
                    {
                        targetArray[i] = selectItems[i];
                    }
                }
                Dictionary<int, QuerySelectItem[]> block = GetSelectItemsCach()[blockId];
                if (!block.ContainsKey(dragId))
                {
                    block.Add(dragId, targetArray);
                }
                else
                {
                    block[dragId] = targetArray;
                }
            }

            /// <summary>
            /// Appends to the existing list. When the drag has no entry yet, the given list is
            /// stored as it is, without a copy.
            /// </summary>
            public static QuerySelectItem[] AppendToItems(int blockId, int dragId, QuerySelectItem[] selectItems)
            {
                if (!GetSelectItemsCach().ContainsKey(blockId))
                {
                    GetSelectItemsCach().Add(blockId, new Dictionary<int, QuerySelectItem[]>());
                }
                Dictionary<int, QuerySelectItem[]> block = GetSelectItemsCach()[blockId];
                if (!block.ContainsKey(dragId))
                {
                    block.Add(dragId, selectItems);
                    return selectItems;
                }
                else
                {
                    List<QuerySelectItem> oldSelectItems = new List<QuerySelectItem>(block[dragId]);
                    oldSelectItems.AddRange(selectItems);
                    block[dragId] = oldSelectItems.ToArray();
                    return block[dragId];
                }
            }

            public static void UpdateTitle(int blockId, int dragId, string selectItemCode, string selectItemTitle)
            {
                //根据SelectCode从列表中查找SelectItem，并更新它的Title属性
                QuerySelectItem[] items = QuerySelectItems(blockId, dragId);
                // Because QuerySelectItems copies only the array, setting Title on its elements
                // changes the objects held in the cache.
                if (items != null)
                {
                    foreach (QuerySelectItem item in items)
                    {
                        if (item.Code == selectItemCode)
                        {
                            item.Title = selectItemTitle;
                        }
                    }
                }
            }

            /// <summary>
            /// Removes only the drag's entry. The block's inner dictionary stays even when it
            /// becomes empty.
            /// </summary>
            public static void DeleteAll(int blockId, int dragId)
            {
                if (GetSelectItemsCach().ContainsKey(blockId))
                {
                    Dictionary<int, QuerySelectItem[]> dict = GetSelectItemsCach()[blockId];
                    if (dict.ContainsKey(dragId))
                    {
                        dict.Remove(dragId);
                    }
                }
            }

            /// <summary>
            /// Example: cached codes [a, b, c] and ids [b] leave [a, c], which is saved and
            /// returned. Without a cache entry it returns null and saves nothing.
            /// </summary>
            public static QuerySelectItem[] DeleteRange(int blockId, int dragId, string[] selectItemIds)
            {
                QuerySelectItem[] oldSelectItem = QuerySelectItems(blockId, dragId);
                if (oldSelectItem != null)
                {
                    List<QuerySelectItem> checkArray = new List<QuerySelectItem>();
                    foreach (QuerySelectItem item in oldSelectItem)
                    {
                        if (!selectItemIds.Contains(item.Code))
                        {
                            checkArray.Add(item);
                        }
                    }
                    oldSelectItem = checkArray.ToArray();
                    SaveToItems(blockId, dragId, oldSelectItem);
                    return oldSelectItem;
                }
                return null;
            }

            /// <summary>
            /// Example with three items: index 0 up or index 2 down returns false, while index 1 up
            /// swaps the items at 0 and 1. It also returns false when nothing is cached.
            /// </summary>
            public static bool MoveUpOrDown(int blockId, int dragId, int index, bool isUp)
            {
                QuerySelectItem[] oldSelectItem = QuerySelectItems(blockId, dragId);
                if (oldSelectItem != null)
                {
                    if (index == 0)
                    {
                        if (isUp)
                        {
                            return false;
                        }
                    }
                    if (index == oldSelectItem.Length - 1)
                    {
                        if (!isUp)
                        {
                            return false;
                        }
                    }
                    // This swap acts on the copy from QuerySelectItems, which is then saved back
                    // to the cache. An index
                    // outside the array, or any index on a one-item array, throws instead of
                    // returning false.
                    QuerySelectItem temp = oldSelectItem[index];
                    if (isUp)
                    {
                        oldSelectItem[index] = oldSelectItem[index - 1];
                        oldSelectItem[index - 1] = temp;
                    }
                    else
                    {
                        oldSelectItem[index] = oldSelectItem[index + 1];
                        oldSelectItem[index + 1] = temp;
                    }
                    SaveToItems(blockId, dragId, oldSelectItem);
                    return true;
                }
                return false;
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Shared query services registered in the domain under "Global". Every Global member used
        /// in this class is read through this cast.
        /// </summary>
        public IQueryServices Global
        {
            get
            {
                return (IQueryServices)this.Domain["Global"];
            }
        }

        /// <summary>
        /// Toolbar plugin registered in the domain under "Toolbar".
        /// </summary>
        public IQueryToolBarPlugin ToolBar
        {
            get
            {
                return (IQueryToolBarPlugin)this.Domain["Toolbar"];
            }
        }

        /// <summary>
        /// Pending added panels keyed by Name. Nothing in this class clears it, and AddQueryBlock
        /// or AddQueryBlocks sends all of its values each time.
        /// </summary>
        private Dictionary<string, PanelDefine> AddPanelDefines = new Dictionary<string, PanelDefine>();
        /// <summary>
        /// Pending panel names to delete. ClearAll replaces its contents, and each change sends the
        /// whole list to the provider.
        /// </summary>
        private List<string> DeletePanelsName = new List<string>();
        /// <summary>
        /// Pending updated panels keyed by Name. FindQueryBlock and GetAllQueryBlocks read these
        /// before the provider's original panel definitions.
        /// </summary>
        private Dictionary<string, PanelDefine> UpdatePanelDefines = new Dictionary<string, PanelDefine>();

    }

}
