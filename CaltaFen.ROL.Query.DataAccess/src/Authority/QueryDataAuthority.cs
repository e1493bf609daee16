/*
 * Grants edit rights on a query template only when the user's authorised query controller finds it
 * with the same function type and CanEdit set; a missing template gives false.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.Query.DataAccess.Cache;

namespace CaltaFen.ROL.Query.DataAccess.Authority
{
    /// <summary>
    /// 查询模板的读写权限
    /// </summary>
    public class QueryDataAuthority
    {
        /// <summary>
        /// 用户可读写该模板：模板在用户的运行时控制器中可见，属于这一类功能（funType），且设为可编辑（qmd_canedit）
        /// </summary>
        public static bool CanReadWriteModal(IContext context, int modalId, int funType)
        {
            QueryModalDefine modal = QueryCacheFactory.GetAuthQueryController(context).FindQueryModalById(modalId);
            return modal != null && modal.FunType == funType && modal.CanEdit;
        }
    }
}
