/*
 * Converts query blocks between the panel's QueryBlockItem form and the stored IQueryBlock form,
 * saves whole sets of blocks under new ids, and builds drag items and their select items.
 * ItemToBlock packs the item's Tag dictionary into BinaryData with BinaryFormatter, and
 * BlockToItem unpacks it, so both directions must agree on what Tag holds. SaveAllBlocks takes new
 * sequence ids for blocks, titles, drags, levels and select items, rewrites every stored reference
 * to the old ids, and passes each item through ItemToBlock before inserting it. CreateDefaultDrags
 * and the CreateSelectItems overloads turn entity, field, survey-topic, formula, statistic and
 * caliber choices into select items with fresh ids. InitSelectCodeAndSelectTitle picks the current
 * code and title of a drag and reads period lists through GetPeriodsByLinkedTasks and
 * GetPeriodsByTask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Query.DataAccess.Cache;
using CaltaFen.Nep;
using CaltaFen.Nep.Special;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.QueryPanel.MSG;
using com.miletra.period;
using CaltaFen.ROL.UI.EntityTree;
using System.Data.Common;
using CaltaFen.ROL.UI.RunTime;
using CaltaFen.ROL.DataAccess.Impl;
using System.Security.Cryptography;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Query.Caliber;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.UI.Model.Types;
using System.IO;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.Survey;
using CaltaFen.ROL.Survey.Definition;
using CaltaFen.ROL.Survey.Statistical;
using CaltaFen.ROL.FormulaBuild.Model.FieldChoose;
using CaltaFen.ROL.Survey.Common;

namespace CaltaFen.ROL.UI.QueryPanel.Common
{
    /// <summary>
    /// 查询区块服务类
    /// </summary>
    public static class QueryBlockItemService
    {
        /// <summary>
        /// 问卷规则
        /// </summary>
        public const string Survey = "SURVEYINFO";

        #region 区块与资产的相互转换
        /// <summary>
        /// 查询项转化为ModellItem
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static IQueryBlock ItemToBlock(QueryBlockItem item)
        {
            // A null item gives a null block, so callers such as SaveAllBlocks must pass only
            // non-null items.
            if (item == null)
            {
                return null;
            }
            // Tag must be null or a Dictionary<string, object>; any other type makes this cast
            // throw InvalidCastException. Writing TopicRules under the SURVEYINFO key puts the
            // survey rules inside the serialized bytes, and the shared item's Tag is changed by
            // this call.
            var t = (Dictionary<string, object>)item.Tag;
            if (t != null)
            {
                t[Survey] = item.TopicRules;
            }

            // ms stays null when Tag is null or serialization throws, so BinaryData ends up null
            // and BlockToItem will later give such a block an empty JsonObject as its Tag.
            MemoryStream ms = null;
            if (item.Tag != null)
            {
                try
                {
                    // The whole Tag object graph is written in one Serialize call, so every object
                    // reachable from it must be serializable or the catch block drops all the
                    // binary data.
                    ms = new MemoryStream();
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    bf.Serialize(ms, item.Tag);
                    ms.Flush();
                }
                catch
                { ms = null; }
            }

            // Scalar fields are copied as they are. QueryTitles and QueryDrags are cloned element
            // by element into new lists, so later changes to the item's titles or drags do not
            // reach the block. PrintData, PrintLabels and IsCustTemplate are set only in this
            // direction, because BlockToItem does not copy them back.
            IQueryBlock block = new QueryBlock()
            {
                BlockId = item.BlockId,
                ModalId = item.ModalId,
                BlockTitle = item.BlockTitle,
                BlockName = item.BlockName,
                BlockCondition = item.BlockCondition,
                PosX = item.PosX,
                PosY = item.PosY,
                Width = item.Width,
                Height = item.Height,
                AutoMake = item.AutoMake,
                HorzAlign = item.HorzAlign,
                HorzIndent = item.HorzIndent,
                VertAlign = item.VertAlign,
                OwnerId = item.OwnerId,
                BlockType = item.BlockType,
                ConditionShow = item.ConditionShow,
                AutoRow = item.AutoRow,
                Distance = item.Distance,
                IsShowPage = item.IsShowPage,
                IsTemp = item.IsTemp,
                PageRowCount = item.PageRowCount,
                SortFlag = item.SortFlag,
                ViewRowCount = item.ViewRowCount,
                Guid = item.Guid,
                CellProps = item.CellProps,
                BinaryData = ms == null ? null : ms.GetBuffer(),
                QueryTitles = new List<QueryTitleDefine>(item.QueryTitles == null ? new QueryTitleDefine[] { } : QueryTitleClone(item.QueryTitles)),
                QueryDrags = new List<QueryDragDefine>(item.QueryDrags == null ? new QueryDragDefine[] { } : QueryDragClone(item.QueryDrags)),
                ShowSum = item.ShowSum,
                SumRange = item.SumRange,
                ShowZero = item.ShowZero,
                ShowList = item.ShowList,
                RelationType = item.RelationType,
                RelationOptions = item.RelationOptions,
                TopicRules = item.TopicRules,
                IsDialogView = item.IsDialogView,
                MergeDirection = item.MergeDirection,
                PrintData = item.PrintData,
                PrintLabels = item.PrintLabels,
                IsCustTemplate = item.IsCustTemplate
            };

            // GetBuffer handed the stream's backing array to the block, so closing the stream here
            // leaves BinaryData usable. That array can be longer than the bytes actually written.
            if (ms != null)
            {
                ms.Close();
            }

            // The returned block is a new object, and the only change made to the item is the
            // SURVEYINFO entry written into its Tag dictionary.
            return block;
        }


        /// <summary>
        /// 转换ModellItem为查询项
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        public static QueryBlockItem BlockToItem(this IQueryBlock block)
        {
            // A null block gives a null item, in the same way that ItemToBlock handles a null
            // item.
            if (block == null)
            {
                return null;
            }

            MemoryStream ms = null;
            // The stream reads BinaryData in place, and a single object graph is deserialized from
            // its start, which is the one ItemToBlock wrote.
            if (block.BinaryData != null)
            {
                ms = new MemoryStream(block.BinaryData);
                ms.Flush();
            }

            // Tag is a fresh empty JsonObject when there is no binary data. Otherwise it is the
            // deserialized object, with the binder from QueryBlock controlling how type names are
            // resolved. Titles and drags are cloned into new arrays, so the item and the block
            // share none of these objects.
            QueryBlockItem item = new QueryBlockItem()
            {
                BlockId = block.BlockId,
                ModalId = block.ModalId,
                BlockTitle = block.BlockTitle,
                BlockName = block.BlockName,
                BlockCondition = block.BlockCondition,
                PosX = block.PosX,
                PosY = block.PosY,
                Width = block.Width,
                Height = block.Height,
                AutoMake = block.AutoMake,
                HorzAlign = block.HorzAlign,
                HorzIndent = block.HorzIndent,
                VertAlign = block.VertAlign,
                OwnerId = block.OwnerId,
                ConditionShow = block.ConditionShow,
                AutoRow = block.AutoRow,
                IsShowPage = block.IsShowPage,
                IsTemp = block.IsTemp,
                PageRowCount = block.PageRowCount,
                Distance = block.Distance,
                BlockType = block.BlockType,
                SortFlag = block.SortFlag,
                ViewRowCount = block.ViewRowCount,
                Guid = block.Guid,
                CellProps = block.CellProps,
                Tag = ms == null ? new JsonObject() : (object)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new QueryBlock.BinaryDataBinder() }.Deserialize(ms),
                QueryTitles = block.QueryTitles == null ? new QueryTitleDefine[] { } : QueryTitleClone(block.QueryTitles.ToArray()),
                QueryDrags = block.QueryDrags == null ? new QueryDragDefine[] { } : QueryDragClone(block.QueryDrags.ToArray()),
                ShowSum = block.ShowSum,
                SumRange = block.SumRange,
                ShowZero = block.ShowZero,
                ShowList = block.ShowList,
                RelationType = block.RelationType,
                RelationOptions = block.RelationOptions,
                TopicRules = block.TopicRules,
                IsDialogView = block.IsDialogView,
                MergeDirection = block.MergeDirection
            };

            // When the block carries a GridField, its select items become the row drag's items and
            // the column drag is emptied. Both drags must be present on the item, because the
            // found objects are dereferenced without a null check.
            if (block.GridField != null)
            {
                // 从GridField里抽出两个拖放项。
                QueryDragDefine colDrag = item.FindGridFieldColDrag();
                // GetAllSelectItems overwrites whatever items the cloned row drag held, so for
                // grid blocks the GridField, not QueryDrags, decides the row items.
                QueryDragDefine rowDrag = item.FindGridFieldRowDrag();
                rowDrag.SelectItems = block.GridField.GetAllSelectItems();
                colDrag.SelectItems = new QuerySelectItem[0];
            }

            if (ms != null)
            {
                ms.Close();
            }

            return item;
        }

        /// <summary>
        /// 复制表头
        /// </summary>
        /// <param name="QueryTitles"></param>
        /// <returns></returns>
        public static QueryTitleDefine[] QueryTitleClone(QueryTitleDefine[] QueryTitles)
        {
            // Each title is cloned and collected in input order, so the result has the same length
            // and order as the input. A null array throws in foreach, which is why both callers
            // test for null first, and an empty array gives an empty array.
            QueryTitleDefine oldQueryTitle = new QueryTitleDefine();
            List<QueryTitleDefine> QueryTitles1 = new List<QueryTitleDefine>();
            foreach (QueryTitleDefine QueryTitle in QueryTitles)///表头复制
            {
                oldQueryTitle = QueryTitle.Clone();
                QueryTitles1.Add(oldQueryTitle);
            }
            return QueryTitles1.ToArray();
        }

        /// <summary>
        /// 复制拖拽项
        /// </summary>
        /// <param name="queryDrags"></param>
        /// <returns></returns>
        public static QueryDragDefine[] QueryDragClone(QueryDragDefine[] queryDrags)
        {
            // Works the same way as QueryTitleClone for drags: every drag is cloned in order, and
            // the input array itself is not changed.
            QueryDragDefine oldQueryDrag = new QueryDragDefine();
            List<QueryDragDefine> QueryDrags1 = new List<QueryDragDefine>();
            foreach (QueryDragDefine queryDrag in queryDrags)
            {
                oldQueryDrag = queryDrag.Clone();
                QueryDrags1.Add(oldQueryDrag);
            }
            return QueryDrags1.ToArray();
        }
        #endregion

        #region 保存方式
        /// <summary>
        /// 保存所有区块
        /// </summary>
        /// <param name="context"></param>
        /// <param name="modalid"></param>
        /// <param name="items"></param>
        /// <param name="deleteBefore"></param>
        public static void SaveAllBlocks(IContext context, int modalid, List<QueryBlockItem> items, bool deleteBefore)
        {
            // All reads, deletes, id sequences and inserts go through this authority-aware
            // controller for the context. The passed items are changed in place: their BlockId,
            // ModalId, OwnerId, ids, SortFlag, Tag and select items are rewritten before each item
            // is inserted as a new block.
            IRunTimeQueryController rtCtrl = QueryCacheFactory.GetAuthQueryController(context);

            // With deleteBefore set, every block already stored for the modal is deleted first,
            // each one through its own step-by-step worker taken from the context.
            if (deleteBefore)
            {
                List<IQueryBlock> blocks = rtCtrl.FindQueryBlockByModal(modalid);
                foreach (IQueryBlock oldBlock in blocks)
                {
                    IStepByStepWorker sbs = context.ForStepByStep();
                    sbs.DoStep(c => rtCtrl.DeleteQueryBlock(oldBlock));
                }
            }

            // blockIdMap maps old block id to new block id for the whole batch. dragIdMap and
            // selectItemMap are keyed by the new block id, and each value maps that block's old
            // drag ids or old select item ids to new ones. If two items share an old BlockId, the
            // Add on blockIdMap throws ArgumentException.
            Dictionary<int, int> blockIdMap = new Dictionary<int, int>();
            Dictionary<int, Dictionary<int, int>> dragIdMap = new Dictionary<int, Dictionary<int, int>>();
            Dictionary<int, Dictionary<int, int>> selectItemMap = new Dictionary<int, Dictionary<int, int>>();
            foreach (QueryBlockItem item in items)
            {
                int oldBlockId = item.BlockId;   //旧的区块id
                // The new block id comes from the QueryBlock table sequence through
                // QueryTableProvider, while child ids come from the controller's own sequence
                // methods.
                int newBlockId = QueryTableProvider.GetSeqValueForNext(QueryTableProvider.GetDAO(), QueryTableType.QueryBlock);

                blockIdMap.Add(oldBlockId, newBlockId);

                Dictionary<int, int> oldNewDragMap = new Dictionary<int, int>();
                Dictionary<int, int> oldNewSelectItemMap = new Dictionary<int, int>();
                // The empty inner maps are registered before they are filled, so later passes can
                // look them up by the new block id even for blocks whose drags are skipped below.
                dragIdMap.Add(newBlockId, oldNewDragMap);
                selectItemMap.Add(newBlockId, oldNewSelectItemMap);

                item.BlockId = newBlockId;
                item.ModalId = modalid;

                // Titles always get new ids and the new block id, whatever the relation type.
                // QueryTitles must not be null at this point.
                foreach (QueryTitleDefine title in item.QueryTitles)
                {

                    title.Id = rtCtrl.GetSeqForNextByQueryTitle();
                    title.BlockId = newBlockId;
                }

                // A block that references its owner keeps its drags untouched, and its inner maps
                // stay empty here. The owner-chain pass below replaces them with the owner's maps.
                if (item.RelationType != BlockRelationType.ReferenceOwnerBlock)
                {
                    foreach (QueryDragDefine drag in item.QueryDrags)
                    {
                        int oldDragId = drag.Id;
                        int newDragId = rtCtrl.GetSeqForNextByQueryDrag();
                        oldNewDragMap.Add(oldDragId, newDragId);

                        drag.Id = newDragId;
                        drag.BlockId = newBlockId;

                        // Every enumeration level gets a new id and is pointed at the drag's new
                        // id, which was assigned just above.
                        foreach (QueryLevelDefine level in drag.EnumLevels)
                        {
                            level.ID = rtCtrl.GetSeqForNextByQueryLevel();
                            level.DragId = drag.Id;
                        }

                        if (drag.HasSelectItem)
                        {
                            foreach (QuerySelectItem item2 in drag.SelectItems)
                            {
                                int oldSelectItemId = item2.ID;
                                int newSelectItemId = rtCtrl.GetSeqForNextByQuerySelectItem();

                                //QueryDragType.Field交叉表数据操作
                                if (drag.DragType == QueryDragType.Field)
                                {
                                    // Only select items of Field-type drags are recorded in the
                                    // old-to-new map. Select items of other drag types still get
                                    // new ids, but old references to them in the sort flag, the
                                    // tag text or the relation options are not rewritten.
                                    oldNewSelectItemMap.Add(oldSelectItemId, newSelectItemId);
                                }

                                item2.ID = newSelectItemId;
                                item2.DragId = drag.Id;
                            }
                        }
                    }
                }

                //处理合并的区块ID
                if (item.MergeDirection != null)
                {
                    // MergeDirection holds ';'-separated segments of ':'-separated parts. Any part
                    // equal to this item's own old id is swapped for its new id. For example, old
                    // 12 and new 305 turn "12:15;15:12" into "305:15;15:305". Ids of other blocks
                    // in the string stay as they were, and empty segments are kept.
                    if (item.MergeDirection.Split(';') != null)
                    {
                        List<string> mderect = item.MergeDirection.Split(';').ToList<string>();
                        for (int k = 0; k < mderect.Count; k++)
                        {
                            string d = mderect[k];
                            if (d != "")
                            {
                                string[] m1 = d.Split(':');
                                for (int i = 0; i < m1.Length; i++)
                                {
                                    m1[i] = (m1[i] == oldBlockId.ToString() ? newBlockId.ToString() : m1[i]);
                                }
                                mderect[k] = string.Join(":", m1);
                            }
                        }
                        item.MergeDirection = string.Join(";", mderect.ToArray());
                    }
                }
            }

            //处理OwnerId
            foreach (QueryBlockItem item in items)
            {
                // OwnerId still holds the old owner id here, so it is looked up in blockIdMap. For
                // example, owner 12 becomes 305. An id of 0, or an owner outside this batch,
                // detaches the block by clearing the owner, setting the relation to None and
                // resetting the options.
                if (item.OwnerId != 0 && blockIdMap.ContainsKey(item.OwnerId))
                {
                    //使用新的BlockId
                    item.OwnerId = blockIdMap[item.OwnerId];
                }
                else
                {
                    item.OwnerId = 0;
                    item.RelationType = BlockRelationType.None;
                    item.RelationOptions = new RelationOptions();
                }
            }

            //处理引用母体区块
            foreach (QueryBlockItem item in items)
            {
                // Follows ReferenceOwnerBlock links up to the first block that does not reference
                // its owner. The owner pass above has already reset every owner outside the batch,
                // so each step finds an item by its new BlockId. For example, if C references B
                // and B references A, then both C and B end up sharing A's drag and select item
                // maps.
                QueryBlockItem _item = item;
                while (_item.RelationType == BlockRelationType.ReferenceOwnerBlock)
                {
                    int ownerId = _item.OwnerId;
                    _item = items.Where(item2 => item2.BlockId == ownerId).ElementAt(0);
                }

                // These are the same dictionary instances as the root block's, not copies, so a
                // referencing block rewrites its ids with its root's mappings.
                dragIdMap[item.BlockId] = dragIdMap[_item.BlockId];
                selectItemMap[item.BlockId] = selectItemMap[_item.BlockId];
            }

            //顺序,行列等的替换
            foreach (QueryBlockItem item in items)
            {
                // Applies this block's old-to-new drag and select item maps as text replacements
                // to the sort flag and the serialized tag.
                var dragIds = dragIdMap[item.BlockId];
                var selectItemIds = selectItemMap[item.BlockId];

                string sortFlag = item.SortFlag;

                // A Tag that is a dictionary but not a JsonObject is wrapped in a new JsonObject.
                // ChartSetting is taken out before the tag is turned into text, so the id
                // replacements below never touch chart settings, and it is put back unchanged
                // afterwards.
                JsonObject tag = (item.Tag is JsonObject) ? (JsonObject)item.Tag : new JsonObject((IDictionary<string, object>)item.Tag);
                object chartSetting1 = tag["ChartSetting"];
                if (chartSetting1 != null)
                {
                    tag.Remove("ChartSetting");
                }
                string tag2 = (string)tag;
                // The replacements are plain substring replacements over the whole text, applied
                // in the order the dictionary enumerates. For example, with drag 101 mapped to
                // 2045, every "101" in the sort flag and the tag text becomes "2045". Drag ids are
                // replaced first, then select item ids.
                foreach (var vp in dragIds)
                {
                    if (!string.IsNullOrEmpty(sortFlag))
                    {
                        sortFlag = sortFlag.Replace(vp.Key.ToString(), vp.Value.ToString());
                    }
                    if (tag2 != null)
                    {
                        tag2 = tag2.Replace(vp.Key.ToString(), vp.Value.ToString());
                    }
                }

                foreach (var v in selectItemIds)
                {
                    if (!string.IsNullOrEmpty(sortFlag))
                    {
                        sortFlag = sortFlag.Replace(v.Key.ToString(), v.Value.ToString());
                    }
                    if (tag2 != null)
                    {
                        tag2 = tag2.Replace(v.Key.ToString(), v.Value.ToString());
                    }
                }

                item.SortFlag = sortFlag;
                // The rewritten text is turned back into a new JsonObject, which replaces the
                // item's Tag before ChartSetting is restored onto it.
                item.Tag = (JsonObject)tag2;
                // ChartSetting is put back as the very same object that was removed, untouched by
                // the text replacement.
                if (chartSetting1 != null)
                {
                    ((JsonObject)item.Tag)["ChartSetting"] = chartSetting1;
                }

                object querInnerHtmlControl = tag["QueryInnerHtml"];
                if (querInnerHtmlControl != null)
                {
                    ((JsonObject)item.Tag).Remove("QueryInnerHtml");
                    // QueryInnerHtml is read from the tag before text replacement, so its drag and
                    // select item ids are not rewritten. Only attributes of the exact form id="old
                    // block id" are changed to the new block id. For example, id="12" becomes
                    // id="305".
                    string querInnerHtml = (string)querInnerHtmlControl;
                    foreach (var vp in blockIdMap)
                    {
                        string orignTxt = "id=\"" + vp.Key + "\"";
                        string replaceTxt = "id=\"" + vp.Value + "\"";
                        querInnerHtml = querInnerHtml.Replace(orignTxt, replaceTxt);
                    }

                    ((JsonObject)item.Tag)["QueryInnerHtml"] = querInnerHtml;

                }

                // A block that still has an owner gets its relation options rewritten with the
                // owner's maps. For an owner that itself references another block, these are that
                // chain root's maps.
                if (item.OwnerId != 0)
                {
                    var dragIds1 = dragIdMap[item.OwnerId];
                    var selectItemIds1 = selectItemMap[item.OwnerId];
                    foreach (var o in dragIds1)
                    {
                        item.RelationOptions.ReplaceDrag(o.Key, o.Value);
                    }
                    foreach (var v in selectItemIds1)
                    {
                        item.RelationOptions.ReplaceField(v.Key, v.Value);
                    }
                }
                // Each select item is cloned before it is edited, so the edits do not reach select
                // item objects shared with other references. A hot-link is kept only when
                // HotRelatedBlock names an old block id from this batch, and it is then rewritten
                // to the new id. In every other case the link is cleared and IsHotZB is set to
                // false. A non-numeric HotRelatedBlock makes int.Parse throw FormatException.
                if (item.RelationType != BlockRelationType.ReferenceOwnerBlock)
                {
                    foreach (QueryDragDefine dragItem in item.QueryDrags)
                    {
                        if (dragItem.HasSelectItem)
                        {
                            for (int i = 0; i < dragItem.SelectItems.Length; i++)
                            {
                                QuerySelectItem selectItemOld = dragItem.SelectItems[i];
                                QuerySelectItem selectItem = selectItemOld.Clone();
                                dragItem.SelectItems[i] = selectItem;
                                if (selectItem.IsHotZB)
                                {
                                    if (selectItem.HotRelatedBlock != "" && selectItem.HotRelatedBlock != null)
                                    {
                                        if (blockIdMap.ContainsKey(int.Parse(selectItem.HotRelatedBlock)))
                                        {
                                            int newHotBlockId = blockIdMap[int.Parse(selectItem.HotRelatedBlock)];
                                            selectItem.HotRelatedBlock = newHotBlockId.ToString();
                                        }
                                        else
                                        {
                                            selectItem.HotRelatedBlock = "";
                                            selectItem.IsHotZB = false;
                                        }
                                    }
                                    else
                                    {
                                        selectItem.HotRelatedBlock = "";
                                        selectItem.IsHotZB = false;
                                    }
                                }
                                else
                                {
                                    selectItem.HotRelatedBlock = "";
                                    selectItem.IsHotZB = false;
                                }

                            }
                        }
                    }
                }

                // Blocks are inserted in list order through ItemToBlock, so an owner can be
                // inserted after the blocks that point to it. All ids were already fixed in the
                // earlier passes, so this order does not change them.
                rtCtrl.insertQueryBlock(ItemToBlock(item));
            }
        }


        /// <summary>
        /// 查询拖拽项
        /// </summary>
        /// <param name="layoutType"></param>
        /// <returns></returns>
        public static List<QueryDragDefine> FineQueryDrags(QueryLayoutType layoutType, QueryBlockItem queryBlockItem)
        {
            // Returns the item's own drag objects whose LayoutType matches, in their stored order,
            // not copies of them. The result is an empty list when none match, and a null
            // QueryDrags throws in the foreach.
            List<QueryDragDefine> queryDrags = new List<QueryDragDefine>();
            foreach (QueryDragDefine drag in queryBlockItem.QueryDrags)
            {
                if (drag.LayoutType == layoutType)
                {
                    queryDrags.Add(drag);
                }
            }
            return queryDrags;
        }


        /// <summary>
        /// 查找指定ID的拖拽项
        /// </summary>
        /// <param name="dragId"></param>
        public static QueryDragDefine FindQueryDrag(int dragId, QueryBlockItem queryBlockItem)
        {
            // Linear search that returns the first drag with the given id, or null when there is
            // none or QueryDrags is null.
            QueryDragDefine find = null;
            if (queryBlockItem.QueryDrags != null)
            {
                foreach (QueryDragDefine drag in queryBlockItem.QueryDrags)
                {
                    if (drag.Id == dragId)
                    {
                        find = drag;
                        break;
                    }
                }
            }
            return find;
        }

        /// <summary>
        /// 查找指定ID的行、列项
        /// </summary>
        /// <param name="selectItemId"></param>
        /// <param name="dragDefine"></param>
        /// <returns></returns>
        public static QuerySelectItem FindSelectItem(int selectItemId, QueryDragDefine dragDefine)
        {
            // Returns the first select item whose ID matches, or null when there is none or
            // SelectItems is null.
            if (dragDefine.SelectItems == null)
            {
                return null;
            }

            QuerySelectItem find = null;
            foreach (QuerySelectItem item in dragDefine.SelectItems)
            {
                if (item.ID == selectItemId)
                {
                    find = item;
                    break;
                }
            }
            return find;
        }

        #endregion

        #region 默认拖拽项
        /// <summary>
        /// 创建默认的拖拽项
        /// </summary>
        /// <returns></returns>
        public static List<QueryDragDefine> CreateDefaultDrags(MSGSelectEntitys selectEntitys, FieldAccessArray fieldAccessArray, int blockId, bool isHy, int taskId, IContext context, Dictionary<string, StatiscalBase> topicRules)
        {
            // Temporary drag ids count down from 100000000, so the entity drag gets 100000000, the
            // period drag 99999999 and the field drag the next one. Without entities, the field
            // drag gets 100000000. isHy swaps the layouts, which puts entities in columns and
            // fields in rows.
            List<QueryDragDefine> drags = new List<QueryDragDefine>();
            int newTempDragId = 100000000;
            if (selectEntitys != null)
            {
                QueryDragDefine rowDrag = new QueryDragDefine();
                rowDrag.Id = newTempDragId--;
                rowDrag.Title = "单位";
                rowDrag.BlockId = blockId;
                rowDrag.DragType = QueryDragType.Entity;
                rowDrag.LayoutType = isHy ? QueryLayoutType.Column : QueryLayoutType.Row;
                // The message's view id must be set before CreateSelectItems, because that call
                // loads the entity rows from dragDefine.ViewId. Afterwards the drag is re-pointed
                // at the task's default entity view.
                rowDrag.ViewId = selectEntitys.NewEntityViewId;
                rowDrag.SelectItems = CreateSelectItems(rowDrag, selectEntitys, taskId, context);
                rowDrag.HasSelectItem = rowDrag.SelectItems.Length > 0;

                var defineController = ViewDefinitionsManagerFactory.NewInstance();
                var runCtrl = defineController.GetRuntimeViewController();
                var task = EntityUtil.QueryTaskDefine(context, taskId);
                var entityView = EntityUtil.GetDefaultEntityView(context, taskId);
                // This overwrites the view id taken from the message, so the select items were
                // built from one view while the stored drag names the default view.
                rowDrag.ViewId = entityView.ID;
                drags.Add(rowDrag);
                // A period drag is added only when the task has a period entity view. It goes on
                // the Page layout and has no select items, and InitSelectCodeAndSelectTitle later
                // fills in its code.
                if (EntityUtil.GetPeriodEntityView(context, task) != null)
                {
                    QueryDragDefine rowDrag1 = new QueryDragDefine();
                    rowDrag1.Id = newTempDragId--;
                    rowDrag1.Title = "时期";
                    rowDrag1.BlockId = blockId;
                    var entityView1 = EntityUtil.GetPeriodEntityView(context, task);
                    rowDrag1.ViewId = entityView1.ID;
                    rowDrag1.DragType = QueryDragType.Entity;
                    rowDrag1.LayoutType = QueryLayoutType.Page;
                    drags.Add(rowDrag1);
                }
            }

            QueryDragDefine colDrag = new QueryDragDefine();
            colDrag.Id = newTempDragId--;
            colDrag.Title = "指标";
            colDrag.BlockId = blockId;
            colDrag.DragType = QueryDragType.Field;
            colDrag.LayoutType = isHy ? QueryLayoutType.Row : QueryLayoutType.Column;
            // Field select items come from the field access array, and topicRules is synchronised
            // with the survey-topic items as a side effect of this call.
            colDrag.SelectItems = CreateSelectItems(colDrag, fieldAccessArray, taskId, context, topicRules);
            colDrag.HasSelectItem = colDrag.SelectItems.Length > 0;
            drags.Add(colDrag);

            return drags;
        }

        /// <summary>
        /// 根据MSG创建默认的查询行项
        /// </summary>
        public static QuerySelectItem[] CreateSelectItems(QueryDragDefine dragDefine, MSGSelectEntitys msg, int taskId, IContext context)
        {

            // All rows of the drag's view are read across all date versions, and the task id is
            // set on the query, before the selection is examined.
            IEntityQuery query = EntityUtil.NewEntityQuery(context,
                EntityUtil.GetEntityViewDefine(dragDefine.ViewId), TableDefine.DateVersionForAll);
            query.DefaultTaskId = taskId;

            IEntityTable table = query.ExecuteReader(context);

            // A non-null but empty selection gives no items, even when IsAllChecked is set.
            if (msg.SelectedEntityKeyDatas != null && msg.SelectedEntityKeyDatas.Length == 0)
            {
                return new QuerySelectItem[0];
            }

            // With everything checked, every row of the table is used. Otherwise only the rows
            // found for the selected keys are used, in selection order, and each lookup result is
            // passed on as it is.
            if (msg.IsAllChecked)
            {
                IList<IDataRow> rows = table.GetAllRows();
                return CreateSelectItems(dragDefine, rows);
            }
            else
            {
                List<IDataRow> rows = new List<IDataRow>();
                foreach (string key in msg.SelectedEntityKeyDatas)
                {
                    rows.Add(table.FindByEntityKey(key));
                }
                return CreateSelectItems(dragDefine, rows);
            }

        }

        /// <summary>
        /// 获取行项
        /// </summary>
        /// <param name="dragDefine"></param>
        /// <param name="entityRows"></param>
        /// <returns></returns>
        public static QuerySelectItem[] CreateSelectItems(QueryDragDefine dragDefine, IList<IDataRow> entityRows)
        {
            // A view with a parent-pointer field is treated as a tree and emitted in depth-first
            // order with indented titles. Any other view yields one item per row, in input order
            // and including duplicates. Each item gets a new id from QueryResConst.NewId.
            List<QuerySelectItem> items = new List<QuerySelectItem>();

            bool hasTree = false;
            EntityViewDefine entityViewDefine =
                EntityUtil.GetEntityViewDefine(dragDefine.ViewId);
            if (entityViewDefine != null && entityViewDefine.ParentPointerFieldID != 0)
            {
                hasTree = true;
            }

            if (hasTree)
            {
                List<EntityNode> entityNodes = new List<EntityNode>();
                List<EntityNode> entityNodes2 = new List<EntityNode>();
                Dictionary<string, EntityNode> entityNodes3 = new Dictionary<string, EntityNode>();
                List<IDataRow> uniqueRows = new List<IDataRow>();

                // Rows are deduplicated by EntityKeyData, with the first occurrence winning.
                // entityNodes2 stays index-aligned with uniqueRows, and entityNodes3 gives key
                // lookup for the parent search.
                foreach (IDataRow dataRow in entityRows)
                {
                    if (entityNodes3.ContainsKey(dataRow.EntityKeyData))
                    {
                        continue;
                    }

                    var entityNode = new EntityNode
                    {
                        EntityKeyData = dataRow.EntityKeyData,
                        RowCaption = dataRow.RowCaption,
                        ChildNodes = new List<EntityNode>()
                    };

                    entityNodes2.Add(entityNode);
                    entityNodes3.Add(dataRow.EntityKeyData, entityNode);
                    uniqueRows.Add(dataRow);
                }

                // The parent path is read from its last element, the nearest parent, upward, and
                // the level counts the consecutive ancestors that are also among the rows. For
                // example, A with no parents, B with path [A] and C with path [A, B] get levels 0,
                // 1 and 2. If B is missing, C gets level 0 and becomes a root.
                for (int i = 0; i < uniqueRows.Count; i++)
                {
                    IDataRow dataRow = uniqueRows[i];
                    int parentCount = 0;
                    for (int j = dataRow.ParentsEntityKeyDataPath.Length - 1; j >= 0; j--)
                    {
                        if (!entityNodes3.ContainsKey(dataRow.ParentsEntityKeyDataPath[j]))
                        {
                            break;
                        }
                        parentCount += 1;
                    }
                    entityNodes2[i].Level = parentCount;
                    if (parentCount > 0)
                    {
                        // A node with at least one present ancestor is attached to its nearest
                        // parent, which must be present because it was the first ancestor counted.
                        // Children keep the input order.
                        entityNodes3[dataRow.ParentsEntityKeyDataPath[dataRow.ParentsEntityKeyDataPath.Length - 1]]
                            .ChildNodes.Add(entityNodes2[i]);
                    }
                    else
                    {
                        entityNodes.Add(entityNodes2[i]);
                    }
                }
                // Roots are emitted in input order, each followed by its descendants. Titles are
                // indented by two spaces per level, so in the example above C's title starts with
                // four spaces.
                for (int j = 0; j < entityNodes.Count; j++)
                {
                    EntityNode currentNode = entityNodes[j];
                    items.Add(new QuerySelectItem
                    {
                        DragId = dragDefine.Id,
                        Code = currentNode.EntityKeyData,
                        ID = QueryResConst.NewId(),
                        Title = "".PadLeft(currentNode.Level * 2, ' ') + currentNode.RowCaption
                    });
                    if (currentNode.ChildNodes.Count > 0)
                    {
                        CreateSelectItemsByEntityNodes(dragDefine, items, currentNode.ChildNodes);
                    }
                }
            }
            else
            {
                for (int i = 0; i < entityRows.Count; i++)
                {
                    IDataRow dataRow = entityRows[i];
                    items.Add(new QuerySelectItem
                    {
                        DragId = dragDefine.Id,
                        Code = dataRow.EntityKeyData,
                        ID = QueryResConst.NewId(),
                        Title = dataRow.RowCaption
                    });
                }
            }

            return items.ToArray();
        }

        /// <summary>
        /// Recursive step of the depth-first walk: it adds each node and then its children, using
        /// the same indentation and id rules as the roots.
        /// </summary>
        private static void CreateSelectItemsByEntityNodes(QueryDragDefine dragDefine, List<QuerySelectItem> items, List<EntityNode> entityNodes)
        {
            foreach (var entityNode in entityNodes)
            {
                items.Add(new QuerySelectItem
                {
                    DragId = dragDefine.Id,
                    Code = entityNode.EntityKeyData,
                    ID = QueryResConst.NewId(),
                    Title = "".PadLeft(entityNode.Level * 2, ' ') + entityNode.RowCaption
                });
                if (entityNode.ChildNodes.Count > 0)
                {
                    CreateSelectItemsByEntityNodes(dragDefine, items, entityNode.ChildNodes);
                }
            }
        }

        /// <summary>
        /// 创建值项
        /// </summary>
        /// <param name="dragDefine"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static QuerySelectItem[] CreateSelectItems(QueryDragDefine dragDefine, MsgFieldResultReturn msg, int taskId, IContext context, Dictionary<string, StatiscalBase> topicRules)
        {
            // Field-result messages carry a FieldAccessArray in result, so this simply forwards to
            // the field-access overload.
            return CreateSelectItems(dragDefine, msg.result, taskId, context, topicRules);
        }

        /// <summary>
        /// 根据公共对象构建值项
        /// </summary>
        /// <param name="dragDefine"></param>
        /// <param name="fieldAccessArray"></param>
        /// <returns></returns>
        public static QuerySelectItem[] CreateSelectItems(QueryDragDefine dragDefine, FieldAccessArray fieldAccessArray, int taskId, IContext context, Dictionary<string, StatiscalBase> topicRules)
        {
            // Each chosen entry is turned into one item according to its FieldSelectType: a plain
            // field, a survey topic, a formula, or any other kind, which is treated as a data
            // link. A null AllChooseItems is treated as zero entries.
            List<QuerySelectItem> items = new List<QuerySelectItem>();
            int fieldCount = fieldAccessArray.AllChooseItems == null ? 0 : fieldAccessArray.AllChooseItems.Count;
            for (int i = 0; i < fieldCount; i++)
            {
                FieldAccess chooseItem = fieldAccessArray.AllChooseItems[i];

                if (chooseItem.FieldSelectType == FieldSelectType.Field)
                {
                    FieldDefine fieldDefine = EntityUtil.GetFieldDefine(chooseItem.ID);
                    bool showCode = false;
                    QuerySelectItem findOld = new QuerySelectItem();
                    // A select item already on the drag with the same field-id code keeps its
                    // ShowCodeImp. Otherwise the first data link found for the field in this task
                    // supplies EnumStyle, and with no link the style falls back to Code.
                    if (dragDefine.SelectItems != null)
                    {
                        findOld = dragDefine.SelectItems.FirstOrDefault(m => m.Code == fieldDefine.ID.ToString());
                    }
                    else
                    {
                        findOld = null;
                    }
                    if (findOld != null)
                    {
                        object showCode1 = findOld.ShowCodeImp;//是否要显示代码
                        showCode = true;
                    }
                    var fieldDefines = new List<FieldDefine>();
                    fieldDefines.Add(fieldDefine);
                    var c = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetDataLinkByField(fieldDefines, taskId);
                    // Only the first link of the first entry returned by GetDataLinkByField is
                    // used, and an empty or null result gives no link.
                    DataLinkDefine d = (c != null && c.Count > 0) ? c.FirstOrDefault().Value.FirstOrDefault() : null;
                    items.Add(new QuerySelectItem()
                    {
                        SourceTag = chooseItem,
                        DragId = dragDefine.Id,
                        Code = fieldDefine.ID.ToString(),
                        ID = QueryResConst.NewId(),
                        Title = chooseItem.GetTitle(),
                        FieldType = fieldDefine.Type,
                        DotNum = fieldDefine.FractionDigits,
                        JECS = 1,
                        ShowCodeImp = showCode == true ? findOld.ShowCodeImp : d != null ? d.EnumStyle : DataLinkEnumStyle.Code
                    });
                }
                else if (chooseItem.FieldSelectType == FieldSelectType.SurveyTopic)
                {
                    var survey = chooseItem.GetChooseItem<SurveyTopicChooseItem>(FieldSelectType.SurveyTopic);
                    // A topic item keeps the survey's Guid when one is set, so existing topic
                    // rules stay matched to it. Otherwise the parameterless constructor is used.
                    var item = string.IsNullOrEmpty(survey.Guid) ?
                        new QuerySelectItemOfTopic() : new QuerySelectItemOfTopic(survey.Guid);

                    item.DragId = dragDefine.Id;
                    item.IsField = survey.IsField;
                    item.ID = QueryResConst.NewId();
                    item.Title = chooseItem.GetTitle();
                    item.TopicId = Convert.ToInt32(survey.Id);
                    item.SurveyId = survey.FormId;
                    item.Code = survey.Code;
                    item.ParentCode = survey.ParentCode;
                    item.TopicType = survey.TopicType;

                    items.Add(item);
                }
                else if (chooseItem.FieldSelectType == FieldSelectType.Formular)
                {
                    // A formula item keeps the chosen entry's own ID instead of a new one. Its
                    // type comes from evaluating the expression's result type for the task, with
                    // two decimal places and no aggregation.
                    DataAssistImpl da = new DataAssistImpl(context);
                    var item = new QuerySelectItem();
                    item.SourceTag = chooseItem;
                    item.ID = chooseItem.ID;
                    item.DragId = dragDefine.Id;
                    item.Title = chooseItem.GetTitle();
                    item.FieldType = (FieldType)(byte)da.JudegExpressionResultType(taskId, chooseItem.GetCode());
                    item.GatherType = QueryGatherType.NONE;
                    item.DotNum = 2;
                    item.JECS = 1;
                    item.Code = chooseItem.GetCode();
                    item.TaskId = taskId;
                    items.Add(item);
                }
                else
                {
                    // Any remaining entry is looked up as a data link. A link expression that
                    // parses as an integer is a field id, and that field gives the type and
                    // decimal places. For example, "123" reads field 123, while "A+B" is evaluated
                    // for its result type and keeps two decimal places.
                    var linkItem = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryDataLinkDefine(chooseItem.ID);
                    var da = new DataAssistImpl(context);

                    FieldType fieldType;
                    int dotNum = 2;
                    int fieldId;
                    if (int.TryParse(linkItem.LinkExpression, out fieldId))
                    {
                        var f = da.GetFieldByID(fieldId);
                        fieldType = f.Type;
                        dotNum = f.FractionDigits;
                    }
                    else
                    {
                        fieldType = (FieldType)(byte)da.JudegExpressionResultType(taskId, linkItem.LinkExpression);
                    }

                    var item = CreateFormulaSelectItem(linkItem.LinkExpression, chooseItem.GetTitle(), fieldType, dotNum, dragDefine.Id);
                    item.ShowCodeImp = linkItem.EnumStyle;
                    item.SourceTag = chooseItem;
                    items.Add(item);
                }
            }

            // Synchronises the caller's topicRules with the survey-topic items. Non-field topics
            // without a rule under their Guid get default rules built from the survey topic. Each
            // rule whose own Guid matches no topic item is then removed under that Guid. A null
            // topicRules skips this step.
            var surveyItems = items.Where(t => t is QuerySelectItemOfTopic).ToList();
            if (topicRules != null)
            {
                
                foreach(QuerySelectItemOfTopic item in surveyItems)
                {
                    if(!item.IsField && !topicRules.ContainsKey(item.Guid))
                    {
                        var survey = SurveyService.GetRunTimeCtrl().QuerySurvey(item.SurveyId);
                        var topic = survey.Topics.QueryTopicById(item.TopicId);
                        topicRules.Add(item.Guid, topic.CreateDefaultRules(item.SurveyId, survey.Code, item.Guid));
                    }
                }

                // The keys are copied first because the loop removes entries from the dictionary
                // while iterating.
                var topicRuleGuid = new List<string>(topicRules.Keys);
                foreach (var guid in topicRuleGuid)
                {
                    var serveyGuid = topicRules[guid].Guid;
                    bool contains = surveyItems.All(t => t.Guid != serveyGuid);
                    if (contains)
                    {
                        topicRules.Remove(serveyGuid);
                    }
                }
            }

            return items.ToArray();
        }

        public static QuerySelectItem[] CreateSelectItems(QueryDragDefine dragDefine, StatisticSelectMsg msg)
        {
            // Starts from the drag's current items, so SelectItems must not be null. The three
            // arrays are index-aligned, and index i pairs a statistic code with its title and its
            // flag from the message.
            List<QuerySelectItem> items = new List<QuerySelectItem>(dragDefine.SelectItems);
            string[] codes = new string[] { "statistic_lm", "statistic_ly", "statistic_yoy", "statistic_lrr", "statistic_p", "statistic_grtly", "statistic_cpn" };
            string[] titles = new string[] { "上月", "上年", "同比", "环比", "占比", "上年同期增长", "本期数" };
            bool[] showFlags = new bool[] { msg.LastMonth, msg.LastYear, msg.YearOnYear, msg.LinkRelativeRatio, msg.Proportion, msg.GrowthRateToLastYear, msg.CurrentPeriodNum };
            for (int i = 0; i < codes.Length; i++)
            {
                string statisticCode = codes[i];
                string title = titles[i];
                bool showFlag = showFlags[i];
                var oldItems = items.Where(selectItem => selectItem.Code == statisticCode);
                // A set flag appends the statistic once, if its code is absent. A cleared flag
                // removes the first item with that code, and other items are untouched. For
                // example, LastMonth true with no "statistic_lm" item adds one with the title at
                // index 0 and two decimal places.
                if (showFlag)
                {
                    if (oldItems.Count() == 0)
                    {
                        items.Add(new QuerySelectItem
                        {
                            Code = statisticCode,
                            DragId = dragDefine.Id,
                            Title = title,
                            DotNum = 2,
                            JECS = 1
                        });
                    }
                }
                else if (oldItems.Count() > 0)
                {

                    items.Remove(oldItems.ElementAt(0));
                }
            }

            // Every item, old and new, gets a fresh id, so ids held before this call no longer
            // match the returned items.
            for (int i = 0; i < items.Count; i++)
            {
                items[i].ID = QueryResConst.NewId();
            }

            return items.ToArray();
        }

        /// <summary>
        /// 根据公式汇总
        /// </summary>
        /// <param name="dragDefine"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static QuerySelectItem[] CreateSelectItems(QueryDragDefine dragDefine, MsgFormulaResultReturn msg,
            int taskId, IContext context)
        {
            // Only the first formula in the list is used, and its ErrorMsg serves as the title. An
            // empty list throws.
            FormulaAccessList reses = msg.FormulaAccessList;

            DataAssistImpl da = new DataAssistImpl(context);
            string formula = reses.FormulaList[0].FormulaExpr;
            var item = CreateFormulaSelectItem(formula, reses.FormulaList[0].ErrorMsg, (FieldType)(byte)da.JudegExpressionResultType(taskId, formula), dragDefine.Id);

            return new QuerySelectItem[] { item };
        }

        public static QuerySelectItem CreateFormulaSelectItem(string formula, string title, FieldType fieldType, int dragId)
        {
            // Uses two decimal places when the caller gives none.
            return CreateFormulaSelectItem(formula, title, fieldType, 2, dragId);
        }

        public static QuerySelectItem CreateFormulaSelectItem(string formula, string title, FieldType fieldType, int dotNum, int dragId)
        {
            return new QuerySelectItem
            {
                ID = QueryResConst.NewId(),
                DragId = dragId,
                Title = title,
                FieldType = fieldType,
                GatherType = QueryGatherType.NONE,
                DotNum = dotNum,
                JECS = 1,
                Code = formula
            };
        }

        public static QuerySelectItem CreateSelectItem(QueryDragDefine dragDefine, FormulaAccess formulaAccess, IContext context)
        {
            // Uses the formula's own task id, both for judging the result type and on the item.
            DataAssistImpl da = new DataAssistImpl(context);
            return new QuerySelectItem
            {
                ID = QueryResConst.NewId(),
                DragId = dragDefine.Id,
                Title = formulaAccess.ErrorMsg,
                FieldType = (FieldType)(byte)da.JudegExpressionResultType(formulaAccess.TaskId, formulaAccess.FormulaExpr),
                GatherType = QueryGatherType.NONE,
                DotNum = 2,
                JECS = 1,
                Code = formulaAccess.FormulaExpr,
                TaskId = formulaAccess.TaskId
            };
        }

        /// <summary>
        /// 创建多个口径项
        /// </summary>
        /// <param name="dragDefine"></param>
        /// <param name="caliberItems"></param>
        /// <returns></returns>
        public static QuerySelectItem[] CreateSelectItems(QueryDragDefine dragDefine, CaliberItem[] caliberItems)
        {
            // One item per caliber entry, in the same order. The code is the caliber item's id as
            // text, and there are no field type settings beyond two decimal places.
            QuerySelectItem[] items = new QuerySelectItem[caliberItems.Length];
            for (int i = 0; i < caliberItems.Length; i++)
            {
                CaliberItem caliberItem = caliberItems[i];
                items[i] = new QuerySelectItem
                {
                    ID = QueryResConst.NewId(),
                    DragId = dragDefine.Id,
                    Title = caliberItem.Title,
                    GatherType = QueryGatherType.NONE,
                    DotNum = 2,
                    JECS = 1,
                    Code = caliberItem.ID.ToString()
                };
            }
            return items;
        }

        #endregion



        #region 特殊方法

        /// <summary>
        /// 获取连接项的时期代码和名称，会更替掉默认项的时期，主要服务于查询区块的时期拖拽项。
        /// </summary>
        /// <param name="defaultTaskId"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetPeriodsByLinkedTasks(int defaultTaskId, IContext context)
        {
            // The default task's periods come first. Each linked task marked IsLinkPeriod only
            // adds period keys that are not there yet, so on a duplicate key the default task's
            // title is kept.
            Dictionary<string, string> periodMap = GetPeriodsByTask(defaultTaskId, context);

            ITaskLinkControllerManager manager = TaskLinkManagerFactory.NewInstance();
            ITaskLinkRuntimeController rtCtrl = manager.GetRuntimeController();
            IList<TaskLinkDefine> links = rtCtrl.QueryLinksByTask(defaultTaskId);
            foreach (TaskLinkDefine link in links)
            {
                if (link.IsLinkPeriod)
                {
                    Dictionary<string, string> map2 = GetPeriodsByTask(link.LinkTaskId, context);
                    foreach (KeyValuePair<string, string> kv in map2)
                    {
                        if (!periodMap.ContainsKey(kv.Key))
                        {
                            periodMap.Add(kv.Key, kv.Value);
                        }
                    }
                }
            }
            return periodMap;
        }

        private static Dictionary<string, string> GetPeriodsByTask(int taskId, IContext context)
        {
            // An unknown task gives an empty map. Otherwise only root rows of the task's period
            // view are considered.
            Dictionary<string, string> periodMap = new Dictionary<string, string>();
            IRunTimeViewCtlWithAuthority viewCtrl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            TaskDefine task = viewCtrl.QueryTaskDefine(taskId);
            if (task == null)
            {
                return periodMap;
            }

            EntityViewDefine entityView = EntityUtil.GetPeriodEntityView(context, task);
            IEntityQuery entityQuery = EntityUtil.NewEntityQuery(context, entityView, TableDefine.DateVersionForAll);

            entityQuery.DefaultTaskId = taskId;
            entityQuery.LoadMode = EntityLoadMode.Full;
            IEntityTable table = entityQuery.ExecuteReader(context);
            List<IDataRow> rows = table.GetRootRows().ToList();
            // A period is kept when its first date lies between the first dates of the task's
            // FromPeriod and ToPeriod, both ends included. Two root rows with the same
            // EntityKeyData make Add throw ArgumentException.
            DateTime fromDate = new PeriodWrapper(task.FromPeriod).GetFirstDate();
            DateTime toDate = new PeriodWrapper(task.ToPeriod).GetFirstDate();
            for (int i = 0; i < rows.Count; i++)
            {
                DateTime periodDate = new PeriodWrapper(rows[i].EntityKey.ToString()).GetFirstDate();
                if (periodDate >= fromDate && periodDate <= toDate)
                {
                    periodMap.Add(rows[i].EntityKeyData, rows[i].Title);
                }
            }
            return periodMap;
        }

        /// <summary>
        /// 初始化选择的Code和Title
        /// </summary>
        /// <param name="dragDefine"></param>
        /// <returns>有效没有错误</returns>
        public static bool InitSelectCodeAndSelectTitle(QueryDragDefine dragDefine, IContext context, string taskId)
        {
            // Field drags and drags preposed as SummaryEntityItemCode need no selection, so they
            // return true unchanged.
            if (dragDefine.DragType == QueryDragType.Field || dragDefine.Prepose ==
              QueryPreposeType.SummaryEntityItemCode
              )
            {
                return true;
            }

            if (dragDefine.DragType == QueryDragType.Entity || dragDefine.DragType == QueryDragType.DimensionSet)
            {
                //如果没有行项
                if (dragDefine.SelectItems == null || dragDefine.SelectItems.Length == 0)
                {
                    //如果Code还有效，则忽略
                    if (!string.IsNullOrEmpty(dragDefine.SelectCode))
                    {
                        // Entity and DimensionSet drags without select items keep a non-empty
                        // SelectCode as it is. Otherwise a code is derived from the period list or
                        // from the view's rows.
                        return true;
                    }

                    EntityViewDefine evd = EntityUtil.GetEntityViewDefine(dragDefine.ViewId);
                    if (EntityUtil.IsPeriodView(context, dragDefine.ViewId))
                    {
                        // A period view takes the periods of the task and its linked tasks. The
                        // first period is chosen, or the one whose code equals DefaultValue. The
                        // list itself is not stored on the drag, and no periods leave the code
                        // unset while still returning true.
                        var pairs = GetPeriodsByLinkedTasks(Convert.ToInt32(taskId), context).ToArray();
                        List<QuerySelectItem> selectItems = new List<QuerySelectItem>();
                        foreach (var pair in pairs)
                        {
                            selectItems.Add(new QuerySelectItem
                            {
                                DragId = dragDefine.Id,
                                Code = pair.Key,
                                ID = QueryResConst.NewId(),
                                Title = pair.Value
                            });
                        }

                        if (selectItems.Count > 0)
                        {
                            dragDefine.SelectCode = selectItems[0].Code;
                            dragDefine.SelectTitle = selectItems[0].Title;
                            if (!string.IsNullOrEmpty(dragDefine.DefaultValue))
                            {
                                var selectItems1 = selectItems.Where(s => (s.Code == dragDefine.DefaultValue)).ToList();
                                if (selectItems1.Count > 0)
                                {
                                    dragDefine.SelectCode = selectItems1[0].Code;
                                    dragDefine.SelectTitle = selectItems1[0].Title;
                                }
                            }

                        }
                    }
                    else
                    {
                        // The table is disposed after the choice is made. A view with no rows
                        // clears the code and title and returns false, which is one of only two
                        // ways this method reports failure.
                        using (IEntityTable table = EntityUtil.NewEntityQuery(context,
                      evd, TableDefine.DateVersionForAll).ExecuteReader(context))
                        {

                            IList<IDataRow> rows = table.GetAllRows();
                            if (rows.Count == 0)
                            {
                                dragDefine.SelectCode = null;
                                dragDefine.SelectTitle = null;
                                return false;
                            }

                            IDataRow find = null;
                            if (!string.IsNullOrEmpty(dragDefine.DefaultValue))
                            {
                                find = table.FindByEntityKey(dragDefine.DefaultValue);
                            }

                            // For an Entity drag on a period view with no DefaultValue match, the
                            // system option's default period is computed from the first row's
                            // period type, the task id and the current time, and a row with that
                            // key is chosen.
                            if (find == null && dragDefine.DragType == QueryDragType.Entity
                                && EntityUtil.IsPeriodView(context, dragDefine.ViewId))
                            {
                                string defaultPeriodDate =
                                    EntityTreeSystemOption.GetDefaultPeriod(new PeriodWrapper(rows.ElementAt(0).EntityKeyData).Type, taskId, DateTime.Now);

                                IEnumerable<IDataRow> finds =
                                    rows.Where(c => c.EntityKeyData == defaultPeriodDate);
                                if (finds.Count() > 0)
                                {
                                    find = finds.ElementAt(0);
                                }
                            }

                            // The first row is the last fallback, so any non-empty view always
                            // ends with a code and a title.
                            if (find == null)
                            {
                                find = rows[0];
                            }
                            dragDefine.SelectCode = find.EntityKeyData;
                            dragDefine.SelectTitle = find.RowCaption;

                        }
                    }
                }
                else
                {
                    // With select items present, a SelectCode that matches an item is kept. An
                    // empty SelectCode tries DefaultValue, and anything that finds no match falls
                    // back to the first item. For example, a stale SelectCode "X" with items A and
                    // B resets the drag to A.
                    QuerySelectItem matched = dragDefine.SelectItems[0];
                    if (string.IsNullOrEmpty(dragDefine.SelectCode))
                    {
                        if (!string.IsNullOrEmpty(dragDefine.DefaultValue))
                        {
                            var found = dragDefine.SelectItems.Where(c => c.Code == dragDefine.DefaultValue);
                            if (found.Count() > 0)
                            {
                                matched = found.ElementAt(0);
                            }
                        }
                    }
                    else
                    {
                        var found = dragDefine.SelectItems.Where(c => c.Code == dragDefine.SelectCode);
                        if (found.Count() > 0)
                        {
                            matched = found.ElementAt(0);
                        }
                    }

                    dragDefine.SelectCode = matched.Code;
                    dragDefine.SelectTitle = matched.Title;
                }
            }
            else if (dragDefine.DragType == QueryDragType.Caliber)
            {

                // A caliber drag without select items keeps a non-empty SelectCode. Otherwise it
                // loads all items of the caliber named by ViewId, and an empty caliber clears the
                // code and title and returns false.
                if (!dragDefine.HasSelectItem)
                {
                    if (!string.IsNullOrEmpty(dragDefine.SelectCode))
                    {
                        return true;
                    }

                    IRunTimeQueryController qCtrl = QueryDefinitionsManagerFactory.NewInstance().GetRuntimeQueryController();
                    IList<CaliberItem> caliberItems =
                        qCtrl.QueryAllCaliberItemsByCaliberId(dragDefine.ViewId);
                    if (caliberItems.Count == 0)
                    {
                        dragDefine.SelectCode = null;
                        dragDefine.SelectTitle = null;
                        return false;
                    }

                    CaliberItem find = null;
                    if (!string.IsNullOrEmpty(dragDefine.DefaultValue))
                    {
                        // DefaultValue is parsed as an integer caliber item id for each
                        // comparison, so a non-numeric DefaultValue throws FormatException.
                        // Without a match, the first caliber item is used.
                        IEnumerable<CaliberItem> finds = caliberItems.Where(
                            caliberItem => caliberItem.ID == int.Parse(dragDefine.DefaultValue));
                        if (finds.Count() > 0)
                        {
                            find = finds.ElementAt(0);
                        }
                    }
                    if (find == null)
                    {
                        find = caliberItems[0];
                    }
                    dragDefine.SelectCode = find.ID.ToString();
                    dragDefine.SelectTitle = find.Title;
                }
                else
                {
                    // Same matching order as for entity drags with items: the current SelectCode
                    // first, then DefaultValue when SelectCode is empty, and otherwise the first
                    // item.
                    QuerySelectItem matched = dragDefine.SelectItems[0];
                    if (string.IsNullOrEmpty(dragDefine.SelectCode))
                    {
                        if (!string.IsNullOrEmpty(dragDefine.DefaultValue))
                        {
                            var found = dragDefine.SelectItems.Where(s => (s.Code == dragDefine.DefaultValue));
                            if (found.Count() > 0)
                            {
                                matched = found.ElementAt(0);
                            }
                        }
                    }
                    else
                    {
                        var found = dragDefine.SelectItems.Where(s => (s.Code == dragDefine.SelectCode));
                        if (found.Count() > 0)
                        {
                            matched = found.ElementAt(0);
                        }
                    }
                    dragDefine.SelectCode = matched.Code;
                    dragDefine.SelectTitle = matched.Title;
                }
            }
            else if (dragDefine.DragType == QueryDragType.CustomOption)
            {
                // A custom-option drag keeps a non-empty SelectCode. Otherwise SelectList[0] names
                // the data source and SelectList[1] is passed with it to fetch code and title
                // pairs.
                if (!string.IsNullOrEmpty(dragDefine.SelectCode))
                {
                    return true;
                }

                if (string.IsNullOrEmpty(dragDefine.SelectList[0]))
                {
                    dragDefine.SelectCode = null;
                    dragDefine.SelectTitle = null;
                }
                else if (string.IsNullOrEmpty(dragDefine.SelectCode))
                {
                    Dictionary<string, string> codeMap = QueryUtil.QueryCustomFieldData(dragDefine.SelectList[0],
                      dragDefine.SelectList[1], context, Convert.ToInt32(taskId));
                    // Keys are sorted with the default string comparer and the smallest becomes
                    // the selection. An empty map leaves the code unset, and the method still
                    // returns true.
                    var sortedKeys = codeMap.Keys.ToList();
                    sortedKeys.Sort();
                    if (sortedKeys.Count > 0)
                    {
                        dragDefine.SelectCode = sortedKeys[0];
                        dragDefine.SelectTitle = codeMap[sortedKeys[0]];
                    }
                }
            }

            return true;
        }

        #endregion
    }
}
