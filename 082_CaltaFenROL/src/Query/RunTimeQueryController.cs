/*
 * Keeps query definitions in step across a set of DAOs and the shared QueryCacheFactory cache:
 * modal groups, modals, their blocks, drags, titles, level definitions, select items, condition
 * services and calibers. Groups, modals and calibers are written to the DAO first and then
 * mirrored into the cache, and most reads of them come from the cache. Blocks and everything under
 * them are read and written directly through the DAOs. A loaded block is filled in with its drags,
 * select items, levels and titles, and the select items of topic drags are rebuilt from survey
 * rules deserialized out of the block's binary data. A modal's condition drags are stored under
 * the negated modal id as their block id. Copy and delete walk the modal, block, drag and select
 * item or level tree, so each old id has to be read before a new one overwrites it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Query.DAO;

namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// 统计实现类
    /// </summary>
    public class RunTimeQueryController : IRunTimeQueryController
    {
        /// <summary>
        /// Each DAO below is created once in the constructor and kept for the controller's
        /// lifetime. Reads of groups, modals, single calibers and caliber items go to the shared
        /// cache instead, while blocks, drags, titles, levels, select items and services are read
        /// straight from these DAOs.
        /// </summary>
        private IQueryModalDAO m_QueryModalDAO;
        private IQueryModalGroupDAO m_QueryModalGroupDAO;
        private IQueryServiceDAO m_serviceDAO;
        private IQueryBlockDAO m_blockDAO;
        private IQueryDragDefineDAO m_dragDAO;
        private IQueryTitleDefineDAO m_titleDAO;
        private IQueryLevelDefineDAO m_levelDAO;
        private IQuerySelectItemDAO m_selectItemDAO;
        private ICaliberDAO m_caliberDAO;
        private ICaliberGroupDAO m_caliberGroupDAO;
        private ICaliberItemDAO m_caliberItemDAO;
        /// <summary>
        /// 构造函数
        /// </summary>
        public RunTimeQueryController()
        {
            // Every controller gets its own DAO instances from the factory, but the cache they are
            // paired with is the static QueryCacheFactory.QueryCaches, which all controllers
            // share.
            this.m_QueryModalDAO = QueryDAOFactory.NewQueryModalDAOInstance();
            this.m_QueryModalGroupDAO = QueryDAOFactory.NewQueryModalGroupDAOInstance();
            this.m_serviceDAO = QueryDAOFactory.NewQueryServiceDAOInstance();
            this.m_blockDAO = QueryDAOFactory.NewQueryBlockDAOInstance();
            this.m_dragDAO = QueryDAOFactory.NewQueryDragDefineDAOInstance();
            this.m_titleDAO = QueryDAOFactory.NewQueryTitleDefineDAOInstance();
            this.m_levelDAO = QueryDAOFactory.NewQueryLevelDefineDAOInstance();
            this.m_selectItemDAO = QueryDAOFactory.NewQuerySelectItemDAOInstance();
            this.m_caliberDAO = QueryDAOFactory.NewCaliberDAOInstance();
            this.m_caliberGroupDAO = QueryDAOFactory.NewCaliberGroupDAOInstance();
            this.m_caliberItemDAO = QueryDAOFactory.NewCaliberItemDAOInstance();
        }
        #region QueryModalGroup
        /// <summary>
        /// 插入群组对象
        /// </summary>
        /// <param name="modalGroup">插入的群组对象</param>
        /// <returns>问卷群组ID</returns>
        public int InsertQueryModalGroup(QueryModalGroup modalGroup)
        {

            // The DAO insert runs before the cache insert, so a DAO exception leaves the cache
            // unchanged. The id returned is the DAO's result.
            int Id = this.m_QueryModalGroupDAO.InsertQueryModalGroup(modalGroup);
            Query.DataAccess.Cache.QueryCacheFactory.QueryCaches.InsertQueryModalGroup(modalGroup);
            return Id;
        }

        /// <summary>
        /// 更新群组对象
        /// </summary>
        /// <param name="modalGroup">需update的群组对象</param>
        public void UpdateQueryModalGroup(QueryModalGroup modalGroup)
        {

            // Same write-through order as insert: the DAO is written first, then the cache, so
            // cached readers see the change only after it has been stored.
            this.m_QueryModalGroupDAO.UpdateQueryModalGroup(modalGroup);
            Query.DataAccess.Cache.QueryCacheFactory.QueryCaches.UpdateQueryModalGroup(modalGroup);
        }
        /// <summary>
        /// 删除指定的群组对象
        /// </summary>
        /// <param name="modalGroupId">要删除群组Id</param>
        public void DeleteQuerModalGroup(int modalGroupId)
        {

            // This method removes only the group row and its cache entry; it deletes no modals of
            // the group itself.
            this.m_QueryModalGroupDAO.DeleteQuerModalGroup(modalGroupId);
            Query.DataAccess.Cache.QueryCacheFactory.QueryCaches.DeleteQueyrModalGroup(modalGroupId);
        }
        /// <summary>
        /// 查询指定的群组对象
        /// </summary>
        /// <param name="modalGroupId">群组id</param>
        /// <returns>问卷群组对象</returns>
        public QueryModalGroup FindModalGroupById(int modalGroupId)
        {
            // Served from the cache alone, with no DAO fallback in this method.
            return Query.DataAccess.Cache.QueryCacheFactory.QueryCaches.FindModalGroupById(modalGroupId);
        }

        /// <summary>
        /// Finds, from the cache, the group that owns the given modal.
        /// </summary>
        public QueryModalGroup GetQuerylGroupByModal(int modalId)
        {
            return Query.DataAccess.Cache.QueryCacheFactory.QueryCaches.GetQuerylGroupByModal(modalId);
        }

        /// <summary>
        /// 所有根群组
        /// </summary>
        /// <returns>所有根群组列表</returns>
        public List<QueryModalGroup> GetRootQueryModalGroups(int funType)
        {
            return Query.DataAccess.Cache.QueryCacheFactory.QueryCaches.GetRootQueryModalGroups(funType);
        }

        /// <summary>
        /// 查询指定群组的所有子级群组
        /// </summary>
        /// <param name="modalGroupId">指定建群组的id</param>
        /// <returns>子级群组的List</returns>
        public List<QueryModalGroup> GetChildQueryModalGroups(int modalGroupId, int funType)
        {
            return Query.DataAccess.Cache.QueryCacheFactory.QueryCaches.GetChildQueryModalGroups(modalGroupId, funType);
        }

        /// <summary>
        /// 交换两群组的ord值 
        /// </summary>
        /// <param name="groupId1"></param>
        /// <param name="groupId2"></param>
        public void ExchangeQueryModalGroup(int groupId1, int groupId2)
        {
            // The swap is made in the cache first. Both groups are then re-read from the cache and
            // persisted through UpdateQueryModalGroup, which writes each one to the DAO and back
            // into the cache.
            Query.DataAccess.Cache.QueryCacheFactory.QueryCaches.ExchangeModalGroups(groupId1, groupId2);
            UpdateQueryModalGroup(Query.DataAccess.Cache.QueryCacheFactory.QueryCaches.FindModalGroupById(groupId1));
            UpdateQueryModalGroup(Query.DataAccess.Cache.QueryCacheFactory.QueryCaches.FindModalGroupById(groupId2));

        }
        /// <summary>
        /// Returns the next value of the modal-group sequence from QueryTableProvider; no row is
        /// inserted.
        /// </summary>
        public int GetSeqForNextByQueryModalGroup()
        {
          return QueryTableProvider.GetSeqValueForNextEx(QueryTableType.qt_QueryModalGroup);
        }
        #endregion

        #region QueryModalDefine
        /// <summary>
        /// 插入统计对象
        /// </summary>
        /// <param name="modalDefine">要插入的统计对象</param>
        /// <returns>新统计对象的modalId</returns>
        public int InsertQueryModalDefine(QueryModalDefine modalDefine)
        {
            // The DAO insert comes first, then the cache insert. QueryModalDefineCopyTo relies on
            // this path, so a copied modal shows up in cached reads.
            int modalId = this.m_QueryModalDAO.InsertQueryModalDefine(modalDefine);
            Query.DataAccess.Cache.QueryCacheFactory.QueryCaches.InsertQueryModalDefine(modalDefine);
            return modalId;
        }


        /// <summary>
        /// Deep-copies a modal into group newpid under newtitle and returns the new modal id. The
        /// passed object is itself changed and inserted, so after the call it describes the copy,
        /// not the source.
        /// </summary>
        public int QueryModalDefineCopyTo(QueryModalDefine modalDefine, int newpid,string newtitle)
        {
            // The source id has to be captured before ID is cleared, because every later lookup of
            // the service and the blocks uses it.
            int oldmid = modalDefine.ID;
            modalDefine.GroupId = newpid;
            // ID is set to 0 before the insert. The id the insert returns becomes the parent for
            // the copied service and blocks.
            modalDefine.ID = 0;
            modalDefine.Title = newtitle;

            int newmid = this.InsertQueryModalDefine(modalDefine);
            // Blocks are copied only when the source modal has a service record. With no service,
            // the copy consists of the modal row alone.
            IQueryInfo qi = m_serviceDAO.FindQueryServiceByModalID(oldmid);
            if (qi != null)
            {
                // The source service object is pointed at the new modal and inserted as a new
                // service row.
                qi.ModalId = newmid;
                this.m_serviceDAO.InsertQueryService(qi);
                List<IQueryBlock> blocklist= new List<IQueryBlock>();
                {
                    // This replaces the list created above with the DAO's result; the inner braces
                    // only scope these variables.
                    blocklist = m_blockDAO.QueryQueryBlockByModalID(oldmid);
                    int oldBlockID = 0;
                    int newBlockID1 = 0;
                    int oldDragId = 0;
                    int newDragId = 0;
                    foreach (IQueryBlock block in blocklist)
                    {
                        // The old block id is kept so the block's drags and titles can still be
                        // found after BlockId is reset. For example, block 7 of modal 12 might be
                        // inserted as block 91 of modal 40, and the drags and titles found under 7
                        // are then re-inserted under 91.
                        oldBlockID = block.BlockId;
                        block.ModalId = newmid;
                        block.BlockId = 0;
                        newBlockID1 = m_blockDAO.InsertQueryBlock(block);

                        // Drags are read by the old block id, and each one is re-inserted under
                        // the new block id together with its own children.
                        List<QueryDragDefine> blockDragList = m_dragDAO.QueryDragDefineByBlockID(oldBlockID);
                        foreach (QueryDragDefine drag in blockDragList)
                        {
                            // Same pattern one level down: the old drag id drives the select item
                            // and level lookups, and the id returned by the insert becomes their
                            // DragId.
                            oldDragId = drag.Id;
                            drag.BlockId = newBlockID1;
                            drag.Id = 0;
                            newDragId = m_dragDAO.InsertQueryDragDefine(drag);

                            IList<QuerySelectItem> selectlist = m_selectItemDAO.QuerySelectItemBydragId(oldDragId);
                            foreach (QuerySelectItem si in selectlist)
                            {
                                si.DragId = newDragId;
                                // Select items and levels get ID 0 before insert, just like the
                                // modal, block and drag above.
                                si.ID = 0;
                                m_selectItemDAO.InsertQuerySelectItem(si);
                            }

                            IList<QueryLevelDefine> querylevellist = m_levelDAO.GetQueryLevelDefineInDrag(oldDragId);
                            foreach (QueryLevelDefine qld in querylevellist)
                            {
                                qld.DragId = newDragId;
                                qld.ID = 0;
                                m_levelDAO.InserQueryLevelDefine(qld);
                            }
                        }

                        // Titles have no children, so each one is simply pointed at the new block
                        // and inserted.
                        List<QueryTitleDefine> blockTitlelist = m_titleDAO.FindQueryTitleDefineByBlockID(oldBlockID);
                        foreach (QueryTitleDefine item in blockTitlelist)
                        {
                            item.BlockId = newBlockID1;
                            item.Id = 0;
                            m_titleDAO.InsertQueryTitleDefine(item);
                        }
                    }
                }
            }
            // The id from InsertQueryModalDefine is returned even when no service or block was
            // copied.
            return newmid;
        }

        /// <summary>
        /// 更新对象
        /// </summary>
        /// <param name="modalDefine">要更新的统计对象</param>
        public void UpdateQueryModalDefine(QueryModalDefine modalDefine)
        {
            this.m_QueryModalDAO.UpdateQueryModalDefine(modalDefine);
            Query.DataAccess.Cache.QueryCacheFactory.QueryCaches.UpdateQueryModalDefine(modalDefine);
        }

        /// <summary>
        /// 删除指定的统计对象
        /// </summary>
        /// <param name="modalId">要删除的统计对象</param>
        public void DeleteQeuryModalDefine(int modalId)
        {
            // The modal row and its cache entry are removed first. The service and condition drags
            // follow, and each block with its drags and titles comes last.
            this.m_QueryModalDAO.DeleteQeuryModalDefine(modalId);
            Query.DataAccess.Cache.QueryCacheFactory.QueryCaches.DeleteQueryModalDefine(modalId);

            //删除用于条件服务的服务单元内容
            this.m_serviceDAO.DeleteQueryServiceByModalIDD(modalId);
            // A service's condition drags are stored with BlockId set to the negated modal id; for
            // example, modal 12 uses block id -12, the same key InsertQueryService and
            // UpdateQueryService write to. This call deletes those drag rows.
            this.m_dragDAO.DeleteQueryDragDefineByBlockID(modalId * -1);


            // Blocks come straight from the block DAO; a null or empty list means there is nothing
            // more to delete.
            List<IQueryBlock> list = this.m_blockDAO.QueryQueryBlockByModalID(modalId);
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    // DeleteQueryBlock removes select items only for drags the block object
                    // already carries in QueryDrags, then deletes the block's drags, titles and
                    // the block row.
                    this.DeleteQueryBlock(list[i] as IQueryBlock);
                }
            }
        }

        /// <summary>
        /// 查询指定的统计对象对象
        /// </summary>
        /// <param name="modalId">要查询的统计对象的modalId</param>
        /// <returns>查询到的统计对象对象,没有则返回null</returns>
        public QueryModalDefine FindQueryModalById(int modalId)
        {
            return Query.DataAccess.Cache.QueryCacheFactory.QueryCaches.FindQueryModalDefine(modalId);
        }

        /// <summary>
        /// 查询所有统计
        /// </summary>
        /// <returns>统计
        /// </returns>
        public List<QueryModalDefine> GetAllQueryModalDefines(int funType)
        {
            return Query.DataAccess.Cache.QueryCacheFactory.QueryCaches.GetAllQueryModalDefines(funType);
        }

        /// <summary>
        /// 查询指定群组的所有统计
        /// </summary>
        /// <param name="groupID">群组id</param>
        /// <returns>群
        /// 组的所有统计
        /// </returns>
        public List<QueryModalDefine> GetQueryModalByGroupID(int groupID, int funType)
        {
            return Query.DataAccess.Cache.QueryCacheFactory.QueryCaches.GetQueryModalsByGroupID(groupID, funType);
        }

        /// <summary>
        /// 交换两个QueryModalDefine的位置
        /// </summary>
        /// <param name="queryModal1">QueryModal的ID1</param>
        /// <param name="queryModal2">QueryModal的ID2</param>
        public void ExchangeQueryModal(int queryModal1, int queryModal2)
        {
            // Same order as ExchangeQueryModalGroup: swap in the cache, re-read both modals from
            // it, then persist each through UpdateQueryModalDefine.
            Query.DataAccess.Cache.QueryCacheFactory.QueryCaches.ExchangeModals(queryModal1, queryModal2);
            UpdateQueryModalDefine(Query.DataAccess.Cache.QueryCacheFactory.QueryCaches.FindQueryModalDefine(queryModal1));
            UpdateQueryModalDefine(Query.DataAccess.Cache.QueryCacheFactory.QueryCaches.FindQueryModalDefine(queryModal2));

        }

        /// <summary>
        /// 取得所有在root节点的Modal
        /// </summary>
        /// <returns></returns>
        public List<QueryModalDefine> GetRootQueryModals(int funType)
        {
            return Query.DataAccess.Cache.QueryCacheFactory.QueryCaches.GetRootQueryModals(funType);
        }

        /// <summary>
        /// The templates of the FunType the share type stands for that are set to be shared.
        /// </summary>
        public List<QueryModalDefine> QueryShareModal(QueryShareType shareType)
        {
            // The share type's numeric value is used directly as the funType, so a share type
            // whose value is 2 reads GetAllQueryModalDefines(2). FindAll returns a new list and
            // leaves the cached one untouched.
            return GetAllQueryModalDefines((int)shareType).FindAll(m => m.ShareType == QueryModalShareType.Yes);
        }


        public int GetSeqForNextByQueryModalDefine()
        {
            return QueryTableProvider.GetSeqValueForNextEx(QueryTableType.qt_QueryModalDefine);
        }
        #endregion
        #region QueryTitleDefine

        /// <summary>
        /// 插入一个QueryTitle
        /// </summary>
        /// <param name="queryTitle">对象</param>
        public int insertQueryTitleDefine(QueryTitleDefine queryTitle)
        {
            // Title, drag and block methods below talk to the DAOs only; no cache entry is added
            // or changed for them.
            return this.m_titleDAO.InsertQueryTitleDefine(queryTitle);
        }

        /// <summary>
        /// 删除指定BlockID所有QueryTitleDefine
        /// </summary>
        public void DeleteQueryTitleDefineByBlock(int BlockId)
        {
            this.m_titleDAO.DeleteQueryTitleDefineByBlockID(BlockId);
        }

        /// <summary>
        /// 查询指定BlockID所有QueryTitleDefine
        /// </summary>
        /// <returns></returns>
        public List<QueryTitleDefine> GetQueryTitleDefinesByBlock(int BlockId)
        {
            return this.m_titleDAO.FindQueryTitleDefineByBlockID(BlockId);
        }

        public int GetSeqForNextByQueryTitle()
        {
            return QueryTableProvider.GetSeqValueForNextEx(QueryTableType.qt_QueryTitleDefine);
        }

        #endregion
        #region QueryDragDefine

        /// <summary>
        /// 插入一个QueryDrag
        /// </summary>
        /// <param name="QueryDrag">对象</param>
        public int insertQueryDragDefine(QueryDragDefine QueryDrag)
        {
            return this.m_dragDAO.InsertQueryDragDefine(QueryDrag);
        }
        /// <summary>
        /// 删除指定BlockID所有QueryDragDefine
        /// </summary>
        public void DeleteQueryDragDefineByBlock(IQueryBlock block)
        {
            // Select items hang off drag ids, so they are removed first, one drag at a time, using
            // the drags already attached to the block. If QueryDrags is null, only the drag rows
            // are deleted.
            if (block.QueryDrags != null)
            {
                foreach (QueryDragDefine drag in block.QueryDrags)
                {
                    this.m_selectItemDAO.DeleteQuerySelectItemBydragId(drag.Id);
                }
            }
            // A single DAO call deletes every drag row that has this block id.
            this.m_dragDAO.DeleteQueryDragDefineByBlockID(block.BlockId);
        }
        /// <summary>
        /// 查询指定BlockID所有QueryDragDefine
        /// </summary>
        /// <returns></returns>
        public List<QueryDragDefine> GetQueryDragDefinesByBlock(int BlockId)
        {
            List<QueryDragDefine> result = this.m_dragDAO.QueryDragDefineByBlockID(BlockId);
            if (result != null)
            {
                foreach (QueryDragDefine item in result)
                {
                    // The DAO's list is converted to an array, which is already a
                    // QuerySelectItem[], so the as cast keeps it as it is.
                    item.SelectItems = this.m_selectItemDAO.QuerySelectItemBydragId(item.Id).ToArray() as QuerySelectItem[];
                    // HasSelectItem records whether any select item was found: 0 items gives
                    // false, and 1 or more gives true.
                    if (item.SelectItems.Length > 0)
                    {
                        item.HasSelectItem = true;
                    }
                    else
                    {
                        item.HasSelectItem = false;
                    }
                }
            }
            return result;
        }

        public void UpdateDragDefineByCaliber(int viewID, QueryDragType type, string title)
        {
            // After the DAO updates the drags tied to the caliber view, the whole query cache is
            // cleared instead of single entries being updated.
            this.m_dragDAO.UpdateQueryDragDefineByCaliber(viewID, type, title);
            Query.DataAccess.Cache.QueryCacheFactory.ClearCache();
        }
        public int GetSeqForNextByQueryDrag()
        {
            return QueryTableProvider.GetSeqValueForNextEx(QueryTableType.qt_QueryDragDefine);
        }
        #endregion
        /// <summary>
        /// Inserts a drag's select items only when the drag is unlocked, SelectItems is not null
        /// and HasSelectItem is true; otherwise nothing is written. Items are inserted as they are,
        /// so each DragId must already point at the drag.
        /// </summary>
        private void SaveDragSelectdata(IQueryBlock block, IQueryDrag drag)
        {
            if (!drag.LockSelectItem)
            {
                if (drag.SelectItems == null)
                {
                    return;
                }
                if (!drag.LockSelectItem && drag.HasSelectItem)
                {
                    foreach (var sl in drag.SelectItems)
                    {
                        this.m_selectItemDAO.InsertQuerySelectItem(sl);
                    }
                }
            }
        }
        /// <summary>
        /// Points each level at drag.Id, stores it, and writes the id the DAO returns back onto the
        /// level. A null EnumLevels writes nothing.
        /// </summary>
        private void SaveDragLeveldata(IQueryDrag drag)
        {
            if (drag.EnumLevels == null)
            {
                return;
            }
            foreach (var level in drag.EnumLevels)
            {
                // drag.Id is read as it is at call time. insertQueryBlock calls this before the
                // drag row is inserted, so the drag's id must be set beforehand;
                // InsertQueryService and UpdateQueryService call it after the insert.
                level.DragId = drag.Id;
                level.ID = this.m_levelDAO.InserQueryLevelDefine(level);
            }
        }
        /// <summary>
        /// 插入一个QueryBlock
        /// </summary>
        /// <param name="block">对象</param>
        public int insertQueryBlock(IQueryBlock block)
        {
            // Single blocks get no drags stored here; only their titles and the block row are
            // written.
            if (block.RelationType != BlockRelationType.Single)
            {
                foreach (QueryDragDefine drag in block.QueryDrags)
                {
                    // Select items and levels are written before the drag row itself, so the drag
                    // must already hold its id and its items their DragId.
                    SaveDragSelectdata(block,drag);
                    SaveDragLeveldata(drag);
                    this.m_dragDAO.InsertQueryDragDefine(drag);
                }
            }
            // Titles are inserted without their BlockId being set here, so the caller must set it.
            // Each returned id is written back onto its title.
            foreach (QueryTitleDefine title in block.QueryTitles)
            {
                title.Id= this.m_titleDAO.InsertQueryTitleDefine(title);
            }
            // The block row is inserted last and the DAO's return value is dropped; the method
            // returns block.BlockId as it is after the insert.
            this.m_blockDAO.InsertQueryBlock(block);
            return block.BlockId;
        }

        /// <summary>
        /// 删除指定的QueryBlock
        /// </summary>
        /// <param name="block">对象</param>
        public void DeleteQueryBlock(IQueryBlock block)
        {
            // Children go first: drag select items and drags, then titles, then the block row.
            this.DeleteQueryDragDefineByBlock(block);
            this.DeleteQueryTitleDefineByBlock(block.BlockId);
            this.m_blockDAO.DeleteQueryBlockByID(block.BlockId);
        }
        /// <summary>
        /// 根据ID查找,未查找到则为null
        /// </summary>
        /// <param name="blockid">id</param>
        /// <returns>对象</returns>
        public IQueryBlock FindOneQueryBlock(int blockid)
        {
            // A null from the DAO passes through SetQueryDragToBlock unchanged, so an unknown id
            // yields null.
            IQueryBlock result = this.m_blockDAO.QueryQueryBlockByID(blockid);
            result = SetQueryDragToBlock(result);
            return result;
        }

        /// <summary>
        /// Fills in a loaded block and returns the same object. For each drag it loads select items
        /// and levels and rebuilds topic-drag items from the block's survey rules; it then loads
        /// the block's titles.
        /// </summary>
        private IQueryBlock SetQueryDragToBlock(IQueryBlock block)
        {
            // Null and Single blocks return at once, so a Single block comes back without drags
            // and without titles loaded by this method.
            if (block == null || block.RelationType == BlockRelationType.Single )
            {
                return block;
            }
            // Drags are reloaded from the DAO, replacing whatever QueryDrags held before.
            block.QueryDrags = this.m_dragDAO.QueryDragDefineByBlockID(block.BlockId);
            if (block.QueryDrags != null)
            {
                for (int i = 0; i < block.QueryDrags.Count; i++)
                {
                    IQueryDrag sItem = block.QueryDrags[i] as IQueryDrag;
                    block.QueryDrags[i].SelectItems = this.m_selectItemDAO.QuerySelectItemBydragId(sItem.Id).ToArray() as QuerySelectItem[];
                    // SetTopicRule deserializes BinaryData again on every pass of this loop and
                    // also sets block.TopicRules. It yields null when the block has no binary data
                    // or no SURVEYINFO entry.
                    var rt = SetTopicRule(block);
                    // Only topic drags are rebuilt, and only when rules exist; other drags keep
                    // the plain items read from the DAO.
                    if (sItem.DragType == QueryDragType.TopicDrag && rt != null)
                    {
                        for (int j = 0; j < block.QueryDrags[i].SelectItems.Count(); j++)
                        {
                            QuerySelectItem item = block.QueryDrags[i].SelectItems[j];
                            var guid = item.Guid;
                            CaltaFen.ROL.Survey.Statistical.StatiscalBase stb;
                            // Items are matched to rules by Guid; an item with no rule, or with a
                            // null rule, keeps its plain item.
                            if (rt!=null&&rt.TryGetValue(guid, out stb) && stb != null)
                            {
                                // For a field rule, the new item takes the rule's Key as its ID
                                // and is flagged IsField. For example, a rule with Key 55 turns
                                // the item into a topic item with ID 55 that keeps the original
                                // Title and Code.
                                if (stb.IsField)
                                {
                                    QuerySelectItemOfTopic qotp = new QuerySelectItemOfTopic(stb.Guid);
                                    qotp.DragId = block.QueryDrags[i].Id;
                                    qotp.ID  = stb.Key;
                                    qotp.IsField = stb.IsField;
                                    qotp.Title=block.QueryDrags[i].SelectItems[j].Title;
                                    qotp.SurveyId = stb.SurveyId;
                                    qotp.Code = block.QueryDrags[i].SelectItems[j].Code;
                                    // ParentCode is the rule's SurveyCode formatted with the
                                    // invariant culture, so the text does not depend on the
                                    // thread's culture.
                                    qotp.ParentCode = stb.SurveyCode.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    // The array slot is overwritten, so the drag now holds the
                                    // topic item in place of the one read from the DAO.
                                    block.QueryDrags[i].SelectItems[j] = qotp;
                                }
                                else
                                {
                                    // For a non-field rule, the Key goes into TopicId instead, the
                                    // item gets a new ID from QueryResConst.NewId(), and the
                                    // rule's TopicType is stored as an int.
                                    QuerySelectItemOfTopic qotp = new QuerySelectItemOfTopic(stb.Guid);
                                    qotp.DragId = block.QueryDrags[i].Id;
                                    qotp.ID = QueryResConst.NewId();
                                    qotp.Title = block.QueryDrags[i].SelectItems[j].Title;
                                    qotp.TopicId = stb.Key;
                                    qotp.SurveyId = stb.SurveyId;
                                    qotp.Code = block.QueryDrags[i].SelectItems[j].Code;
                                    qotp.ParentCode = stb.SurveyCode.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    qotp.TopicType = (int)stb.TopicType;
                                    block.QueryDrags[i].SelectItems[j] = qotp;
                                }
                            }
                        }
                    }
                    // Set after any rebuild; rebuilding replaces items one for one, so the count
                    // does not change.
                    if (block.QueryDrags[i].SelectItems.Length > 0)
                    {
                        block.QueryDrags[i].HasSelectItem = true;
                    }
                    else
                    {
                        block.QueryDrags[i].HasSelectItem = false;
                    }

                    // Levels are read by the drag's id and stored on the drag as an array.
                    block.QueryDrags[i].EnumLevels = this.m_levelDAO.GetQueryLevelDefineInDrag(sItem.Id).ToArray() as QueryLevelDefine[];
                }
            }
            // Titles are loaded for every non-Single block, including one with no drags.
            block.QueryTitles = this.m_titleDAO.FindQueryTitleDefineByBlockID(block.BlockId);
            return block;
        }


        /// <summary>
        /// Reads BinaryData as a BinaryFormatter payload whose root is a Dictionary&lt;string,
        /// object&gt;. It takes the SURVEYINFO entry as the rule dictionary whose keys
        /// SetQueryDragToBlock matches against select item Guids, stores that on block.TopicRules
        /// and returns it.
        /// </summary>
        private Dictionary<string, CaltaFen.ROL.Survey.Statistical.StatiscalBase> SetTopicRule(IQueryBlock block)
        {
            System.IO.MemoryStream m = null;
            // With no BinaryData, no stream is created, nothing is deserialized, and TopicRules
            // ends up null.
            if (block.BinaryData != null)
            {
                m = new System.IO.MemoryStream(block.BinaryData);
                m.Flush();
            }
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf= new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // Type resolution during deserialization goes through QueryBlock.BinaryDataBinder.
            bf.Binder = new QueryBlock.BinaryDataBinder();
            object obj=null;
            if (m != null)
            {
                obj =bf.Deserialize(m);
            }
            if (m != null)
            {
                m.Close();
            }
            // The root must be a Dictionary<string, object> or null; any other type makes this
            // cast throw InvalidCastException.
            Dictionary<string, object> rt= (Dictionary<string, object>)obj;
            object rtObj = null;
            if (rt!=null)
            {
                // A missing SURVEYINFO key leaves rtObj null. A value that is present must be a
                // Dictionary<string, StatiscalBase>, or the casts below throw.
                rt.TryGetValue("SURVEYINFO", out rtObj);
            } 
            // TopicRules is overwritten on every call, with null as well.
            block.TopicRules = (Dictionary<string, CaltaFen.ROL.Survey.Statistical.StatiscalBase>)rtObj;
            return (Dictionary<string, CaltaFen.ROL.Survey.Statistical.StatiscalBase>)rtObj;
        }
        /// <summary>
        /// 根据modalid查找其下的所有Block
        /// </summary>
        /// <param name="modalid">modalid</param>
        /// <returns>泛型列表</returns>
        public List<IQueryBlock> FindQueryBlockByModal(int modalid)
        {
            // Each block in the DAO's list is filled in and written back into the same slot; a
            // null list is returned as null.
            List<IQueryBlock> result = this.m_blockDAO.QueryQueryBlockByModalID(modalid);
            if (result != null)
            {
                for (int i = 0; i < result.Count; i++)
                {
                    result[i] = SetQueryDragToBlock(result[i]);
                }
            }
            return result;
        }

        public int GetSeqForNextByQueryBlock()
        {
            return QueryTableProvider.GetSeqValueForNextEx(QueryTableType.qt_QueryBlock);
        }
      
      
        #region QueryModalInfo
        /// <summary>
        /// 创建QueryModalinfo
        /// 
        /// </summary>
        /// <param name="modalid"></param>
        /// <returns></returns>
        public IQueryInfo CreateQueryService(int modalid)
        {
            // Returns a newly constructed QueryInfo. Nothing is stored, and modalid is not set on
            // it.
            IQueryInfo queryinfo = new QueryInfo();
            return queryinfo;
        }

        /// <summary>
        /// 插入一个QueryModalInfo
        /// </summary>
        /// <param name="sevice">对象</param>
        public int InsertQueryService(IQueryInfo sevice)
        {
            // Condition drags live under block id -ModalId, for example -12 for modal 12. Every
            // drag stored there is deleted first, so the set stored afterwards is exactly
            // sevice.ConditionDrags.
            this.m_dragDAO.DeleteQueryDragDefineByBlockID(sevice.ModalId*-1);
            foreach (QueryDragDefine codrag in sevice.ConditionDrags)
            {
                codrag.BlockId = sevice.ModalId * -1;
                // Old select items and levels are deleted by the drag's incoming id. This must
                // happen before that id is replaced below.
                this.m_selectItemDAO.DeleteQuerySelectItemBydragId(codrag.Id);
                this.m_levelDAO.DeleteQueryLevelbyDrag(codrag.Id);
                // A new drag id from the sequence is stamped on the select items and levels, and
                // each of them also gets its own sequence id. For example, if the sequence yields
                // 300, every item and level of this drag gets DragId 300.
                codrag.Id = this.GetSeqForNextByQueryDrag();
                if (codrag.SelectItems != null)
                {
                    foreach (QuerySelectItem item in codrag.SelectItems)
                    {
                        item.DragId = codrag.Id;
                        item.ID =this.GetSeqForNextByQuerySelectItem();
                    }
                }
                if (codrag.EnumLevels != null)
                {
                    foreach (QueryLevelDefine item in codrag.EnumLevels)
                    {
                        item.DragId = codrag.Id;
                        item.ID =this.GetSeqForNextByQueryLevel();
                    }
                }
                // Id is then overwritten with the value the drag DAO returns. SaveDragLeveldata
                // points the levels at that value, while select items keep the DragId set above.
                codrag.Id = m_dragDAO.InsertQueryDragDefine(codrag);
                 
                // Children are stored after the drag row; select items are stored only when the
                // drag is unlocked and HasSelectItem is true.
                SaveDragSelectdata(null, codrag);
                SaveDragLeveldata(codrag);
            }
            // The service row is inserted last, and the service DAO's result is returned.
            return m_serviceDAO.InsertQueryService( sevice);
        }
        /// <summary>
        /// 更新一个QueryModalInfo
        /// </summary>
        /// <param name="sevice">对象</param>
        public void UpdateQueryService(IQueryInfo sevice)
        {
            // Same clear-and-reinsert as InsertQueryService but with no sequence ids assigned in
            // advance. The drag id comes from the DAO insert and SaveDragLeveldata points the
            // levels at it, while select items are inserted with the DragId they already carry.
            this.m_dragDAO.DeleteQueryDragDefineByBlockID(sevice.ModalId*-1 );
            foreach (QueryDragDefine codrag in sevice.ConditionDrags)
            {
                codrag.BlockId = sevice.ModalId * -1;
                this.m_selectItemDAO.DeleteQuerySelectItemBydragId(codrag.Id);
                this.m_levelDAO.DeleteQueryLevelbyDrag(codrag.Id);
                codrag.Id = m_dragDAO.InsertQueryDragDefine(codrag);
                SaveDragSelectdata(null, codrag);
                SaveDragLeveldata(codrag);
            }
            // The service row is updated only after all of its condition drags have been
            // rewritten.
            this.m_serviceDAO.UpdateQueryService(sevice);
        }

        /// <summary>
        /// 删除指定的QueryModalInfo
        /// 说明:根据modalID删除QueryModalInfo
        /// </summary>
        /// <param name="modalid">ID</param>
        public void DeleteQueryService(int modalid)
        {
            // Removes only the service row. Unlike DeleteQeuryModalDefine, this leaves the
            // condition drags under the negated modal id in place.
            this.m_serviceDAO.DeleteQueryServiceByModalIDD(modalid);
        }
        
        /// <summary>
        /// 根据ModalID查询一个QueryModalInfo
        /// </summary>
        /// <param name="modalid"></param>
        /// <returns></returns>
        public IQueryInfo FindOneQueryService(int modalid)
        {
            IQueryInfo i= this.m_serviceDAO.FindQueryServiceByModalID(modalid);
            return i;
        }
        /// <summary>
        /// 获取所有QueryService
        /// </summary>
        /// <returns></returns>
        public List<IQueryInfo> GetQueryServices()
        {
            return m_serviceDAO.GetQueryServices();
        }

        public int GetSeqForNextByQueryModalInfo()
        {
            return QueryTableProvider.GetSeqValueForNextEx(QueryTableType.qt_QueryService);
        }
        #endregion

        /// <summary>
        /// 插入一个EnumLevelDefine
        /// </summary>
        /// <param name="enumlevel">对象</param>
        public int InserQueryLevelDefine(QueryLevelDefine enumlevel)
        {
            // The level and select item methods below pass straight through to their DAOs, or to
            // QueryTableProvider for sequences, without touching the cache.
            return m_levelDAO.InserQueryLevelDefine(enumlevel);
        }
        public void DeleteQueryLevelbyDrag(int dragid)
        {
            this.m_levelDAO.DeleteQueryLevelbyDrag(dragid);
        }
        public IList<QueryLevelDefine> GetQueryLevelDefineInDrag(int dragid)
        {
            return this.m_levelDAO.GetQueryLevelDefineInDrag(dragid);
        }

        public int GetSeqForNextByQueryLevel()
        {
            return QueryTableProvider.GetSeqValueForNextEx(QueryTableType.qt_QueryLevel);
        }
        #region  QuerySelectItem
        /// <summary>
        /// 插入一个QuerySelectItem
        /// </summary>
        /// <param name="item">对象</param>
        public int InsertQuerySelectItem(QuerySelectItem item)
        {
            return this.m_selectItemDAO.InsertQuerySelectItem(item);
        }

        public IList<QuerySelectItem> QuerySelectItemBydragId(int dragid)
        {
            return this.m_selectItemDAO.QuerySelectItemBydragId(dragid);
        }

        public void DeleteQuerySelectItemBydragId(int dragid)
        {
            this.m_selectItemDAO.DeleteQuerySelectItemBydragId(dragid);
        }


        public int GetSeqForNextByQuerySelectItem()
        {
            return QueryTableProvider.GetSeqValueForNextEx(QueryTableType.qt_QuerySelectItem);
        }
        #endregion

        #region Caliber
        #region CaliberGroup
        #region IDB
        /// <summary>
        /// Caliber groups, calibers and caliber items all follow the write-through order: the DAO
        /// is written first, then the same object is applied to the shared cache.
        /// </summary>
        public int InsertCaliberGroup(Caliber.CaliberGroup caliberGroup)
        {
            int groupId = this.m_caliberGroupDAO.InsertCaliberGroup(caliberGroup);
            DataAccess.Cache.QueryCacheFactory.QueryCaches.InsertCaliberGroup(caliberGroup);
            return groupId;
        }
        public void UpdateCaliberGroup(Caliber.CaliberGroup caliberGroup)
        {
            this.m_caliberGroupDAO.UpdateCaliberGroup(caliberGroup);
            DataAccess.Cache.QueryCacheFactory.QueryCaches.UpdateCaliberGroup(caliberGroup);
        }
        public void DeleteCaliberGroupById(int caliberGroupId)
        {
            this.m_caliberGroupDAO.DeleteCaliberGroupById(caliberGroupId);
            DataAccess.Cache.QueryCacheFactory.QueryCaches.DeleteCaliberGroupById(caliberGroupId);
        }
        #endregion

        #region IDA
        public Caliber.CaliberGroup QueryCaliberGroupById(int caliberGroupId)
        {
            return DataAccess.Cache.QueryCacheFactory.QueryCaches.QueryCaliberGroupById(caliberGroupId);
        }
        /// <summary>
        /// Unlike the other caliber group reads, this one goes to the DAO, not the cache.
        /// </summary>
        public IList<Caliber.CaliberGroup> QueryAllCaliberGroups()
        {
            return this.m_caliberGroupDAO.QueryAllCaliberGroups();
        }
        public IList<Caliber.CaliberGroup> QueryCaliberGroupsByParentId(int parentId)
        {
            return DataAccess.Cache.QueryCacheFactory.QueryCaches.QueryCaliberGroupsByParentId(parentId);
        }
        public IList<Caliber.CaliberGroup> QueryRootCaliberGroups()
        {
            return DataAccess.Cache.QueryCacheFactory.QueryCaches.QueryRootCaliberGroups();
        }
        /// <summary>
        /// The swap is made in the cache; both groups are then re-read from it and persisted
        /// through UpdateCaliberGroup, which writes the DAO and the cache.
        /// </summary>
        public void ExchangeCaliberGroups(int groupId1, int groupId2)
        {
            DataAccess.Cache.QueryCacheFactory.QueryCaches.ExchangeCaliberGroups(groupId1, groupId2);
            UpdateCaliberGroup(DataAccess.Cache.QueryCacheFactory.QueryCaches.QueryCaliberGroupById(groupId1));
            UpdateCaliberGroup(DataAccess.Cache.QueryCacheFactory.QueryCaches.QueryCaliberGroupById(groupId2));
        }
        #endregion
        #endregion

        #region CaliberDefine

        #region IDB
        public int InsertCaliber(Caliber.CaliberDefine caliberDefine)
        {
            int defineId = this.m_caliberDAO.InsertCaliber(caliberDefine);
            DataAccess.Cache.QueryCacheFactory.QueryCaches.InsertCaliber(caliberDefine);
            return defineId;
        }
        public void UpdateCaliber(Caliber.CaliberDefine caliberDefine)
        {
            this.m_caliberDAO.UpdateCaliber(caliberDefine);
            DataAccess.Cache.QueryCacheFactory.QueryCaches.UpdateCaliber(caliberDefine);
        }
        public void DeleteCaliberById(int caliberDefineId)
        {
            // The caliber row is deleted first. Its items are then found through the cache and
            // deleted one by one through DeleteCaliberItemById, which covers DAO and cache, and
            // the caliber's own cache entry is removed last.
            this.m_caliberDAO.DeleteCaliberById(caliberDefineId);
            IList<Caliber.CaliberItem> items = this.QueryAllCaliberItemsByCaliberId(caliberDefineId);
            if (items != null)
            {
                foreach (Caliber.CaliberItem item in items)
                {
                    DeleteCaliberItemById(item.ID);
                }
            }
            DataAccess.Cache.QueryCacheFactory.QueryCaches.DeleteCaliberById(caliberDefineId);
        }
        #endregion


        #region IDA
        public Caliber.CaliberDefine QueryCaliberById(int caliberDefineId)
        {
            return DataAccess.Cache.QueryCacheFactory.QueryCaches.QueryCaliberById(caliberDefineId);
        }
        /// <summary>
        /// Read from the DAO rather than the cache, as with QueryAllCaliberGroups.
        /// </summary>
        public IList<Caliber.CaliberDefine> QueryAllCalibers()
        {
            return this.m_caliberDAO.QueryAllCalibers();
        }
        public IList<Caliber.CaliberDefine> QueryCalibersByGroupId(int groupId)
        {
            return DataAccess.Cache.QueryCacheFactory.QueryCaches.QueryCalibersByGroupId(groupId);
        }
        public IList<Caliber.CaliberDefine> QueryRootCalibers()
        {
            return DataAccess.Cache.QueryCacheFactory.QueryCaches.QueryRootCalibers();
        }
        /// <summary>
        /// Same order as ExchangeCaliberGroups: swap in the cache, re-read both, then persist each
        /// through UpdateCaliber.
        /// </summary>
        public void ExchangeCalibers(int caliberId1, int caliberId2)
        {
            DataAccess.Cache.QueryCacheFactory.QueryCaches.ExchangeCalibers(caliberId1, caliberId2);
            UpdateCaliber(DataAccess.Cache.QueryCacheFactory.QueryCaches.QueryCaliberById(caliberId1));
            UpdateCaliber(DataAccess.Cache.QueryCacheFactory.QueryCaches.QueryCaliberById(caliberId2));
        }
        #endregion
        #endregion

        #region CaliberItem
        #region IDB
        public int InsertCaliberItem(Caliber.CaliberItem caliberItem)
        {
            int itemId = this.m_caliberItemDAO.InsertCaliberItem(caliberItem);
            DataAccess.Cache.QueryCacheFactory.QueryCaches.InsertCaliberItem(caliberItem);
            return itemId;
        }
        public void UpdateCaliberItem(Caliber.CaliberItem caliberItem)
        {
            this.m_caliberItemDAO.UpdateCaliberItem(caliberItem);
            DataAccess.Cache.QueryCacheFactory.QueryCaches.UpdateCaliberItem(caliberItem);
        }
        /// <summary>
        /// Removes the item from both the DAO and the cache. DeleteCaliberById calls this for each
        /// item of a deleted caliber.
        /// </summary>
        public void DeleteCaliberItemById(int caliberItemId)
        {
            this.m_caliberItemDAO.DeleteCaliberItemById(caliberItemId);
            DataAccess.Cache.QueryCacheFactory.QueryCaches.DeleteCaliberItemById(caliberItemId);
        }
        #endregion

        #region IDA
        public Caliber.CaliberItem QueryCaliberItemById(int caliberItemId)
        {
            return DataAccess.Cache.QueryCacheFactory.QueryCaches.QueryCaliberItemById(caliberItemId);
        }
        /// <summary>
        /// Cache lookup by caliber id; DeleteCaliberById uses it to find the items it deletes.
        /// </summary>
        public IList<Caliber.CaliberItem> QueryAllCaliberItemsByCaliberId(int caliberId)
        {
            return DataAccess.Cache.QueryCacheFactory.QueryCaches.QueryAllCaliberItemsByCaliberId(caliberId);
        }
        #endregion
        #endregion
        #endregion
    }
}
