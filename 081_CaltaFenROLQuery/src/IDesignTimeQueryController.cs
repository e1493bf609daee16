/*
 * Declares the design-time operations on query templates, template groups, block titles and block
 * drags. Each region pairs a Create factory with insert, update, delete, find-by-id and list
 * calls, and every insert returns an int. Titles and drags can also be listed or removed by block
 * id. Template groups are browsed from the root groups of a type down to the child groups of a
 * given group id.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Survey;
using CaltaFen.ROL.Survey.Statistical;
using CaltaFen.Nep ;
using CaltaFen.ROL.Query.Caliber;

namespace CaltaFen.ROL.Query
{
    public interface IDesignTimeQueryController
    {
        #region QueryModalDefine
        /// <summary>
        /// funType is the same type code that GetAllQueryModalDefines and the group listing calls
        /// take as a filter.
        /// </summary>
        QueryModalDefine CreateQueryModalDefine(int funType);
       
        /// <summary>
        /// Unlike the runtime controller's InsertQueryModalDefine, this one also takes isGuide.
        /// </summary>
        int InsertQueryModalDefine(QueryModalDefine modalDefine, bool isGuide);

        void UpdateQueryModalDefine(QueryModalDefine modalDefine);

        void DeleteQeuryModalDefine(int modalId);

        /// <summary>
        /// 根据指定的模板唯一标识，返回模板定义对象
        /// </summary>
        QueryModalDefine FindQueryModalById(int modalId);

        /// <summary>
        /// 根据要求得到查询模板列表。
        /// </summary>
        List<QueryModalDefine> GetAllQueryModalDefines(int funType);

       
        #endregion
		
		#region QueryModalGroup
        QueryModalGroup CreateQueryModalGroup(int funType);
        /// <summary>
        /// 插入新的查询模板组
        /// </summary>
        /// <param name="modalGroup">查询模板组</param>
        int InsertQueryModalGroup(QueryModalGroup modalGroup);
        
        void UpdateQueryModalGroup(QueryModalGroup modalGroup);

        /// <summary>
        /// 删除查询模板组
        /// </summary>
        void DeleteQuerModalGroup( int modalGroupId);

        /// <summary>
        /// 找到给定ID的查询模板组
        /// </summary>
       QueryModalGroup QueryOneModalGroup(int modalGroupId);

        /// <summary>
        /// 得到顶级查询模板组列表
        /// </summary>
        List<QueryModalGroup> GetRootQueryModalGroups(int funType);

        /// <summary>
        /// 得到子查询模板组
        /// </summary>
        List<QueryModalGroup> GetChildQueryModalGroups(int modalGroupId, int funType);
        #endregion
		
		#region QueryTitleDefine
        QueryTitleDefine CreateQueryTitleDefine();

        int insertQueryTitleDefine(QueryTitleDefine QueryTitle);

        void UpdateQueryTitleDefine(QueryTitleDefine QueryTitle);

        void DeleteQueryTitleDefine(int QueryTitleID);

        /// <summary>
        /// Removes titles by the id of the block that owns them rather than by title id, the same
        /// key GetQueryTitleDefinesByBlock uses.
        /// </summary>
        void DeleteQueryTitleDefineByBlock(int BlockId);

        QueryTitleDefine FindOneQueryTitleDefine(int QueryTitleID);

        List<QueryTitleDefine> GetAllQueryTitleDefines();

        List<QueryTitleDefine> GetQueryTitleDefinesByBlock(int BlockId);

        #endregion
		
		#region QueryDragDefine
        QueryDragDefine CreateQueryDragDefine();

        int insertQueryDragDefine(QueryDragDefine QueryDrag);

        void UpdateQueryDragDefine(QueryDragDefine QueryDrag);

        void DeleteQueryDragDefine(int QueryDragId);

        /// <summary>
        /// Drags are likewise removed and listed by the id of the block that owns them.
        /// </summary>
        void DeleteQueryDragDefineByBlock(int BlockId);

        QueryDragDefine FindOneQueryDragDefine(int QueryDragId);

        List<QueryDragDefine> GetAllQueryDragDefines();

        List<QueryDragDefine> GetQueryDragDefinesByBlock(int BlockId);
        #endregion

    }
}
