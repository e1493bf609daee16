using CaltaFen.Nep;
using CaltaFen.ROL.Query.Caliber;
namespace CaltaFen.ROL.Query {
    using System.Collections.Generic;

    /// <summary>
    /// Runtime storage for template groups, templates, query settings, blocks, titles, drags, enum
    /// levels, selection items, caliber groups, calibers and caliber items. Insert methods return
    /// an int, which the docs give as the new ID for groups and templates.
    /// </summary>
    public interface IRunTimeQueryController
    {
        #region QueryModalGroup

        /// <summary>
        /// 插入新的查询模板组；返回QueryModalGroup的ID
        /// </summary>
        int InsertQueryModalGroup(QueryModalGroup modalGroup);

        /// <summary>
        /// 修改查询模板组
        /// </summary>
        void UpdateQueryModalGroup(QueryModalGroup modalGroup);

        /// <summary>
        /// 删除查询模板组
        /// </summary>
        void DeleteQuerModalGroup(int modalGroupId);

        /// <summary>
        /// 根据指定的查询模板组唯一标识，返回查询模板组定义实体对象
        /// </summary>
        /// <param name="modalGroupId">查询模板组的ID</param>
        QueryModalGroup FindModalGroupById(int modalGroupId);
        /// <summary>
        /// 通过查询类型得到其根查询模板组
        /// </summary>
        List<QueryModalGroup> GetRootQueryModalGroups(int funType);
        /// <summary>
        /// 返回下级查询模板组列表
        /// </summary>
        /// <param name="modalGroupId">指定的查询模板组，返回该组的下级查询模板组列表</param>
        /// <param name="funType">下级模板组的类型允许错开</param>
        List<QueryModalGroup> GetChildQueryModalGroups(int modalGroupId, int funType);
       
        /// <summary>
        /// Returns the group that holds the given template.
        /// </summary>
        QueryModalGroup GetQuerylGroupByModal(int modalId);
        /// <summary>
        /// 交换查询模板组的模板顺序
        /// </summary>
        /// <param name="ModalGroupID1">查询模板组的模板ID</param>
        /// <param name="ModalGroupID2">查询模板组的模板ID</param>
        void ExchangeQueryModalGroup(int ModalGroupID1, int ModalGroupID2);

        #endregion

        #region QueryModalDefine

        /// <summary>
        /// 新增查询模板:返回查询模板的ID
        /// </summary>
        int InsertQueryModalDefine(QueryModalDefine modalDefine);

        /// <summary>
        /// 修改查询模板
        /// </summary>
        void UpdateQueryModalDefine(QueryModalDefine modalDefine);

        /// <summary>
        /// 删除查询模板
        /// </summary>
        /// <param name="modalId">查询模板ID</param>
        void DeleteQeuryModalDefine(int modalId);

        /// <summary>
        /// 根据指定的模板唯一标识，返回模板定义对象
        /// </summary>
        /// <param name="modalId">查询模板的ID</param>
        QueryModalDefine FindQueryModalById(int modalId);
        /// <summary>
        /// 根据查询类型返回该类型下的所有查询模板
        /// </summary>
        /// <param name="funType">查询类型</param>
        List<QueryModalDefine> GetAllQueryModalDefines(int funType);
        

        /// <summary>
        /// Copies modalDefine using newpid and newtitle for the copy, and returns an int like the
        /// insert methods.
        /// </summary>
        int QueryModalDefineCopyTo(QueryModalDefine modalDefine, int newpid, string newtitle);
        /// <summary>
        /// 通过查询类型和查询模板组
        /// </summary>
        List<QueryModalDefine> GetQueryModalByGroupID(int querygroupID, int funType);

        /// <summary>
        /// 交换指定查询模板的顺序
        /// </summary>
        void ExchangeQueryModal(int queryModal1, int queryModal2);
        /// <summary>
        /// Template counterpart of GetRootQueryModalGroups for one funType.
        /// </summary>
        List<QueryModalDefine> GetRootQueryModals(int funType);
        /// <summary>
        /// The shared templates listed for one share type.
        /// </summary>
        List<QueryModalDefine> QueryShareModal(QueryShareType shareType);
        #endregion

        #region QueryInfo
        /// <summary>
        /// Query settings are keyed by template id. Create, find and delete all take modalid, and
        /// find returns one IQueryInfo.
        /// </summary>
        IQueryInfo CreateQueryService(int modalid);
        int InsertQueryService(IQueryInfo sevice);
        void UpdateQueryService(IQueryInfo sevice);
        void DeleteQueryService(int modalid);
        IQueryInfo FindOneQueryService(int modalid);
        List<IQueryInfo> GetQueryServices();
        #endregion

        #region QueryBlock
        /// <summary>
        /// Blocks are deleted by object but found by block id or by template id.
        /// </summary>
        int insertQueryBlock(IQueryBlock block);
        void DeleteQueryBlock(IQueryBlock block);
        IQueryBlock FindOneQueryBlock(int blockid);
        List<IQueryBlock> FindQueryBlockByModal(int modalid);
        #endregion

        #region QueryTitle
        /// <summary>
        /// This interface has no update or single delete for titles. Changing them goes through
        /// DeleteQueryTitleDefineByBlock and then a fresh insert.
        /// </summary>
        int insertQueryTitleDefine(QueryTitleDefine QueryTitle);
        void DeleteQueryTitleDefineByBlock(int BlockId);
        List<QueryTitleDefine> GetQueryTitleDefinesByBlock(int BlockId);
        #endregion

        #region QueryDrag
        /// <summary>
        /// As with titles, drags have no update or single delete here and are replaced block by
        /// block.
        /// </summary>
        int insertQueryDragDefine(QueryDragDefine QueryDrag);
        List<QueryDragDefine> GetQueryDragDefinesByBlock(int BlockId);

        /// <summary>
        /// Takes the block object, whereas the design-time version takes a block id.
        /// </summary>
        void DeleteQueryDragDefineByBlock(IQueryBlock block);
        /// <summary>
        /// Selects drags by viewID and drag type rather than by drag id, and sets the given title
        /// on them.
        /// </summary>
        void UpdateDragDefineByCaliber(int viewID, QueryDragType type, string title);
        #endregion

        #region QueryLevel
        /// <summary>
        /// Enum levels and selection items belong to a drag: they are inserted one at a time, and
        /// read or deleted all at once by dragid.
        /// </summary>
        int InserQueryLevelDefine(QueryLevelDefine enumlevel);

        void DeleteQueryLevelbyDrag(int dragid);

        IList<QueryLevelDefine> GetQueryLevelDefineInDrag(int dragid);
        #endregion

        #region QuerySelectItem
        int InsertQuerySelectItem(QuerySelectItem item);

        void DeleteQuerySelectItemBydragId(int dragid);

        IList<QuerySelectItem> QuerySelectItemBydragId(int dragid);
        #endregion

        //下一个可用的序列号ID 
        int GetSeqForNextByQueryModalGroup();
        int GetSeqForNextByQueryModalDefine();
        int GetSeqForNextByQueryModalInfo();
        int GetSeqForNextByQueryBlock();
        int GetSeqForNextByQueryTitle();
        int GetSeqForNextByQueryLevel();
        int GetSeqForNextByQuerySelectItem(); 
        int GetSeqForNextByQueryDrag();

        #region CaliberGroup

        /// <summary> 插入CaliberGroup
        /// </summary>
        int InsertCaliberGroup(CaliberGroup caliberGroup);
        /// <summary>更新 CaliberGroup
        /// </summary>
        /// <param name="caliberGroup"> CaliberGroup实例</param>
        void UpdateCaliberGroup(CaliberGroup caliberGroup);
        /// <summary>删除 CaliberGroup
        /// </summary>
        void DeleteCaliberGroupById(int caliberGroupId);
        /// <summary>获取 CaliberGroup实例
        /// </summary>
        /// <param name="caliberGroupId"> CaliberGroup实例ID</param>
        CaliberGroup QueryCaliberGroupById(int caliberGroupId);
        /// <summary>
        /// 得到子级组
        /// </summary>
        IList<CaliberGroup> QueryCaliberGroupsByParentId(int parentId);
        /// <summary>
        /// Lists every caliber group regardless of parent, unlike the root and by-parent lists.
        /// </summary>
        IList<CaliberGroup> QueryAllCaliberGroups();
        /// <summary>
        /// 得到所有的顶级组
        /// </summary>
        IList<CaliberGroup> QueryRootCaliberGroups();
        /// <summary>
        /// 交换两个口径组顺序
        /// </summary>
        void ExchangeCaliberGroups(int groupId1, int groupId2);

        #endregion

        #region Caliber

        /// <summary>插入Caliber
        /// </summary>
        int InsertCaliber(CaliberDefine caliberDefine);
        /// <summary>更新 Caliber
        /// </summary>
        /// <param name="caliberDefine"> Caliber实例</param>
        void UpdateCaliber(CaliberDefine caliberDefine);
        /// <summary>删除 Caliber
        /// </summary>
        void DeleteCaliberById(int caliberDefineId);
        /// <summary>获取 Caliber实例
        /// </summary>
        /// <param name="caliberDefineId"> Caliber实例ID</param>
        CaliberDefine QueryCaliberById(int caliberDefineId);
        /// <summary>
        /// 返回所有的口径定义
        /// </summary>
        IList<CaliberDefine> QueryAllCalibers();
        /// <summary>
        /// 返回给定id组中的定义
        /// </summary>
        /// <param name="groupId">口径组Id</param>
        IList<CaliberDefine> QueryCalibersByGroupId(int groupId);
        /// <summary>
        /// 返回所有的口径包含在组中的
        /// </summary>
        IList<CaliberDefine> QueryRootCalibers();
        /// <summary>
        /// 交换口径定义顺序
        /// </summary>
        /// <param name="caliberId1">口径定义1</param>
        /// <param name="caliberId2">口径定义2</param>
        void ExchangeCalibers(int caliberId1, int caliberId2);

        #endregion

        #region CaliberItem

        /// <summary>插入CaliberItem
        /// </summary>
        int InsertCaliberItem(CaliberItem caliberItem);
        /// <summary>更新 CaliberItem
        /// </summary>
        /// <param name="caliberItem"> CaliberItem实例</param>
        void UpdateCaliberItem(CaliberItem caliberItem);
        /// <summary>删除 CaliberItem
        /// </summary>
        void DeleteCaliberItemById(int caliberItemId);
        /// <summary>获取 CaliberItem实例
        /// </summary>
        /// <param name="caliberItemId"> CaliberItem实例ID</param>
        CaliberItem QueryCaliberItemById(int caliberItemId);
        /// <summary>
        /// 根据口径ID查询口径项
        /// </summary>
        IList<CaliberItem> QueryAllCaliberItemsByCaliberId(int caliberId);

        #endregion
    }

}
