/*
 * Acts as the design-time facade for query definitions. Each public method either builds a new
 * definition object in memory or hands the call straight to one of four DAO objects, for modals,
 * modal groups, title definitions and drag definitions. The constructor obtains all four DAOs
 * through LateBindingManager and sets each one's ParamType to QP_Data, so every persistence call
 * made from this class goes through DAOs configured that way. The Create methods only construct
 * objects and touch no storage. Nothing is saved until the object is passed to the matching Insert
 * method.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Query.DAO;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.Query
{
    public partial class DesignTimeQueryController : IDesignTimeQueryController
    {
        /// <summary>
        /// The four DAO references are assigned in the constructor, so every method below can
        /// assume they are already created and configured.
        /// </summary>
        private IQueryModalDAO m_QueryModalDAO;
        private IQueryModalGroupDAO m_QueryModalGroupDAO;
        private IQueryTitleDefineDAO m_QueryTitleDefineDAO;
        private IQueryDragDefineDAO m_QueryDragDefineDAO;

        public DesignTimeQueryController()
        {
            m_QueryModalDAO = LateBindingManager.NewBindingInstance<IQueryModalDAO>();

            // ParamType is set immediately after each DAO is created, before any method below
            // reaches it. In QueryServiceDAO the same kind of value is what selects the table name
            // through QueryTableProvider.GetTableName.
            this.m_QueryModalDAO.ParamType = QueryParamType.QP_Data;

            this.m_QueryModalGroupDAO = LateBindingManager.NewBindingInstance<IQueryModalGroupDAO>();
            this.m_QueryModalGroupDAO.ParamType = QueryParamType.QP_Data;

            this.m_QueryTitleDefineDAO = LateBindingManager.NewBindingInstance<IQueryTitleDefineDAO>();
            this.m_QueryTitleDefineDAO.ParamType = QueryParamType.QP_Data;

            this.m_QueryDragDefineDAO = LateBindingManager.NewBindingInstance<IQueryDragDefineDAO>();
            this.m_QueryDragDefineDAO.ParamType = QueryParamType.QP_Data;
        }
        #region IDesignTimeQueryController 成员

        /// <summary>
        /// Only builds an in-memory definition stamped with funType. It gets no id from storage
        /// until it is handed to InsertQueryModalDefine.
        /// </summary>
        public QueryModalDefine CreateQueryModalDefine(int funType)
        {
            //创建对象
            QueryModalDefine modalDefine = new QueryModalDefine();
            modalDefine.FunType = funType;
            return modalDefine;
        }

        public int InsertQueryModalDefine(QueryModalDefine modalDefine,bool isGuide)
        {
            // Passes through unchanged the int that the DAO's insert returns.
            return m_QueryModalDAO.InsertQueryModalDefine(modalDefine);
        }

        public void UpdateQueryModalDefine(QueryModalDefine modalDefine)
        {
            //保存数据
            m_QueryModalDAO.UpdateQueryModalDefine(modalDefine);
        }

        public void DeleteQeuryModalDefine(int modalId)
        {
            //删除
            m_QueryModalDAO.DeleteQeuryModalDefine(modalId);
        }

        public QueryModalDefine FindQueryModalById(int modalId)
        {
            return m_QueryModalDAO.FindQueryModalById(modalId);
        }

        public List<QueryModalDefine> GetAllQueryModalDefines(int funType)
        {
            // The funType given here and to GetQueryModalByGroupID is the same kind of value that
            // CreateQueryModalDefine stamps on new definitions. It is passed to the DAO untouched.
            return m_QueryModalDAO.GetAllQueryModalDefines(funType);
        }

        public List<QueryModalDefine> GetQueryModalByGroupID(int groupID, int funType)
        {
            return m_QueryModalDAO.GetQueryModalByGroupID(groupID, funType);
        }


        public void ExchangeQueryModal(int queryModal1, int queryModal2)
        {
            // The whole exchange is left to the DAO. The two ids are forwarded in the order
            // received, and nothing here checks that they differ or exist.
            m_QueryModalDAO.ExchangeQueryModal(queryModal1, queryModal2);
        }
        #endregion


        /// <summary>
        /// 创建模块组
        /// </summary>
        /// <returns>返回默认构造的模块组</returns>
        public QueryModalGroup CreateQueryModalGroup(int funType)
        {
            // Like CreateQueryModalDefine, this sets only FunType and stores nothing;
            // InsertQueryModalGroup is what persists the group.
            QueryModalGroup modalGroup = new QueryModalGroup();
            modalGroup.FunType = funType;
            return modalGroup;
        }

        /// <summary>
        /// 插入模块组
        /// </summary>
        /// <param name="modalGroup"></param>
        public int InsertQueryModalGroup(QueryModalGroup modalGroup)
        {
            return m_QueryModalGroupDAO.InsertQueryModalGroup(modalGroup);
        }
        /// <summary>
        /// 修改模块组
        /// </summary>
        /// <param name="modalGroup"></param>
        public void UpdateQueryModalGroup(QueryModalGroup modalGroup)
        {
            m_QueryModalGroupDAO.UpdateQueryModalGroup(modalGroup);
        }
        /// <summary>
        /// 删除ModalGroup及其下面的所有ModalGroup
        /// </summary>
        /// <param name="modalGroupId"></param>
        public void DeleteQuerModalGroup(int modalGroupId)
        {
            // The deletion, including any descendant groups, is carried out entirely inside the
            // DAO; this class does no cascading of its own.
            m_QueryModalGroupDAO.DeleteQuerModalGroup(modalGroupId);
        }

        /// <summary>
        /// 根据模块组Id号，取得一个模块组
        /// </summary>
        /// <param name="modalGroupId"></param>
        /// <returns></returns>
        public QueryModalGroup QueryOneModalGroup(int modalGroupId)
        {
            return m_QueryModalGroupDAO.FindModalGroupById(modalGroupId);
        }

        /// <summary>
        /// 获取根ModalGroup列表
        /// </summary>
        /// <returns></returns>
        public List<QueryModalGroup> GetRootQueryModalGroups(int funType)
        {
            // Together with GetChildQueryModalGroups this lets a caller walk the group tree one
            // level at a time. Fetch the roots first, then request the children of each group id
            // with the same funType.
            return m_QueryModalGroupDAO.GetRootQueryModalGroups(funType);
        }
        /// <summary>
        /// 获取其子ModalGroup列表
        /// </summary>
        /// <param name="modalGroupId">模块组ID</param>
        /// <param name="funType"></param>
        /// <returns>返回模块组下的子模块组列表</returns>
        public List<QueryModalGroup> GetChildQueryModalGroups(int modalGroupId, int funType)
        {
            return m_QueryModalGroupDAO.GetChildQueryModalGroups(modalGroupId, funType);
        }

        /// <summary>
        /// 排序查询模块,交换到模块ModalID1和ModalID2的相对顺序以及相关属性
        /// </summary>
        /// <param name="ModalGroupID1"></param>
        /// <param name="ModalGroupID2"></param>
        public void ExchangeQueryModalGroup(int ModalGroupID1, int ModalGroupID2)
        {
            m_QueryModalGroupDAO.ExchangeQueryModalGroup(ModalGroupID1, ModalGroupID2);
        }

        public QueryTitleDefine CreateQueryTitleDefine()
        {
            // Title and drag definitions carry no funType, so their Create methods return
            // default-constructed objects.
            return new QueryTitleDefine();
        }

        public int insertQueryTitleDefine(QueryTitleDefine QueryTitle)
        {
            return this.m_QueryTitleDefineDAO.InsertQueryTitleDefine(QueryTitle);
        }

        public void UpdateQueryTitleDefine(QueryTitleDefine QueryTitle)
        {
        }

        public void DeleteQueryTitleDefine(int QueryTitleID)
        {
            
        }

        public void DeleteQueryTitleDefineByBlock(int BlockId)
        {
            // Removes every title definition of a block in one DAO call.
            // GetQueryTitleDefinesByBlock is the matching read for the same block id.
            this.m_QueryTitleDefineDAO.DeleteQueryTitleDefineByBlockID(BlockId);
        }

        public QueryTitleDefine FindOneQueryTitleDefine(int QueryTitleID)
        {
            return null;
        }

        public List<QueryTitleDefine> GetAllQueryTitleDefines()
        {
            return null;
        }

        public List<QueryTitleDefine> GetQueryTitleDefinesByBlock(int BlockId)
        {
            return this.m_QueryTitleDefineDAO.FindQueryTitleDefineByBlockID(BlockId);
        }

        public QueryDragDefine CreateQueryDragDefine()
        {
            return new QueryDragDefine();
        }

        public int insertQueryDragDefine(QueryDragDefine QueryDrag)
        {
            // Returns the int reported by the drag DAO's insert, unchanged.
            return this.m_QueryDragDefineDAO.InsertQueryDragDefine(QueryDrag);
        }

        public void UpdateQueryDragDefine(QueryDragDefine QueryDrag)
        {
            
        }

        public void DeleteQueryDragDefine(int QueryDragId)
        {
            
        }

        public void DeleteQueryDragDefineByBlock(int BlockId)
        {
            this.m_QueryDragDefineDAO.DeleteQueryDragDefineByBlockID(BlockId);
        }

        public QueryDragDefine FindOneQueryDragDefine(int QueryDragId)
        {
            return null;
        }

        public List<QueryDragDefine> GetAllQueryDragDefines()
        {
            return null;
        }

        public List<QueryDragDefine> GetQueryDragDefinesByBlock(int BlockId)
        {
            // The drag DAO's read method is named QueryDragDefineByBlockID, whereas the title DAO
            // uses FindQueryTitleDefineByBlockID.
            return this.m_QueryDragDefineDAO.QueryDragDefineByBlockID(BlockId);
        }
    }
}
