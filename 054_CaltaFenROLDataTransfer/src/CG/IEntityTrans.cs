using System.Collections.Generic;
using CaltaFen.ROL.DataTransfer.Impl;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataTransfer.CG
{
    /// <summary>
    /// 实体信息转换器
    /// </summary>
    public interface IEntityTrans
    {
        /// <summary>
        /// 得到服务器实体信息集合
        /// </summary>
        /// <param name="entityInfos">客户端实体信息集合</param>
        /// <param name="rolContext">数据库链接</param>
        /// <param name="dwzdmTran">单位编码转换器</param>
        /// <returns></returns>
        List<ServerEntityInfo> GetServerEntityInfo(List<ClientEntityInfo> entityInfos, IContext rolContext, GeneralDWZDMTran dwzdmTran);
        /// <summary>
        /// 过滤后得到客户端实体信息集合
        /// </summary>
        List<ClientEntityInfo> FilteredEntityInfos { get; }
        /// <summary>
        /// 附加信息
        /// </summary>
        object Param { set; }
        /// <summary>
        /// 附加信息
        /// </summary>
        bool IsParamNull { get; }
    } 
}
