using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    /// <summary>
    /// 底稿类型
    /// </summary>
    public interface IManuscriptStyle
    {
        /// <summary>
        /// 通过集团方案ID获取所有底稿类型
        /// </summary>
        /// <param name="cldSystemId"></param>
        /// <returns> System.Collections.Generic.List<CaltaFen.ROL.CFS.Service.Entities.ManuscriptStyle> </returns>
        List<ManuscriptStyle> GetAllManuscriptStyles(int cldSystemId);

        /// <summary>
        /// 添加底稿类型
        /// </summary>
        /// <param name="model"></param>
        /// <returns> int </returns>
        int AddManuscriptStyle(ManuscriptStyle model);

        /// <summary>
        /// 修改底稿类型
        /// </summary>
        /// <param name="model"></param>
        /// <returns> int </returns>
        int UpdateManuscriptStyle(ManuscriptStyle model);

        /// <summary>
        /// 删除底稿类型
        /// </summary>
        /// <param name="id"></param>
        /// <returns> int </returns>
        int DeleteManuscriptStyle(int id);

        /// <summary>
        /// 获取集团方案所有底稿时关联方案的所有科目
        /// </summary>
        /// <param name="cldSystemId"></param>
        /// <param name="manuscriptStyleId"></param>
        /// <returns> System.Collections.Generic.List<CaltaFen.ROL.CFS.Service.Entities.SubjectItem> </returns>
        List<SubjectItem> GetSubjectIItems(int cldSystemId, int manuscriptStyleId);

        /// <summary>
        /// 获取具体底稿类型
        /// </summary>
        /// <param name="cldSystemId"></param>
        /// <param name="manuscriptStyleId"></param>
        /// <returns> CaltaFen.ROL.CFS.Service.Entities.ManuscriptStyle </returns>
         ManuscriptStyle GetManuscriptStyleById(int cldSystemId,int manuscriptStyleId);

        
    }
}
