using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    /// <summary>
    /// 底稿类型明细
    /// </summary>
    public interface IManuscriptStyleDetail
    {
        /// <summary>
        /// 添加底稿类型的科目明细
        /// </summary>
        /// <param name="model"></param>
        /// <returns> int </returns>
        int AddManuscriptStyleDetail(ManuscriptStyleDetail model);

        /// <summary>
        ///删除底稿类型的科目明细
        /// </summary>
        /// <param name="id">科目明细ID</param>
        /// <returns> int </returns>
        int DeleteManuscriptStyleDetail(int id);

        /// <summary>
        /// 修改底稿类型的科目明细
        /// </summary>
        /// <param name="model"></param>
        /// <returns> int </returns>
        int UpdateManuscriptStyleDetail(ManuscriptStyleDetail model);

        /// <summary>
        /// 通过ID获取具体底稿类型下科目明细列表
        /// </summary>
        /// <param name="id">底稿ID</param>
        /// <returns> System.Collections.Generic.List<CaltaFen.ROL.CFS.Service.Entities.ManuscriptStyleDetail> </returns>
        List<ManuscriptStyleDetail> GetManuscriptStyleDetails(int id);
        /// <summary>
        /// Overload that also takes the group scheme id, so the detail list is scoped to one scheme
        /// as well as one worksheet style. The single-argument overload above takes only the
        /// worksheet id. The declared order is (cldSystemId, id), and the two arguments are both
        /// int, so swapping them still compiles but queries the wrong rows. ExistSubjectName
        /// returns a count, not a bool, and any nonzero value means the name is taken. UpDown takes
        /// two detail ids and swaps their positions.
        /// </summary>
        List<ManuscriptStyleDetail> GetManuscriptStyleDetails(int cldSystemId,int id);

        /// <summary>
        /// 判断名称是否已使用，返回值不为0则已使用
        /// </summary>
        /// <param name="manuscriptStyleId"></param>
        /// <param name="subjectTitle"></param>
        /// <returns> int </returns>
        int ExistSubjectName(int manuscriptStyleId, string subjectTitle);

        /// <summary>
        /// 根据科目明细Id获取科目明细
        /// </summary>
        /// <param name="id"></param>
        /// <returns> CaltaFen.ROL.CFS.Service.Entities.ManuscriptStyleDetail </returns>
        ManuscriptStyleDetail GetManuscriptStyleDetailById(int id);

        /// <summary>
        /// 删除底稿明细行
        /// </summary>
        /// <param name="manuscriptStyleId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        int DeleteManuscriptStyleDetail(int manuscriptStyleId, int type);

        /// <summary>
        /// 底稿公式校验
        /// </summary>
        /// <param name="exprType"></param>
        /// <param name="taskId"></param>
        /// <param name="formId"></param>
        /// <param name="mainExpression"></param>
        /// <param name="subExpression"></param>
        /// <returns></returns>
        string SyntaxCheck(ExprType exprType, int taskId, int formId, string mainExpression,
            string subExpression);

        /// <summary>
        /// 上下移动
        /// </summary>
        /// <param name="pre"></param>
        /// <param name="next"></param>
        void UpDown(int pre, int next);
    }
}
