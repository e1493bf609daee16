using System.Collections.Generic;
using CaltaFen.ROL.DataTransfer.Impl;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataTransfer.CG
{
    /// <summary>
    /// 表与客户端表格转换接口
    /// </summary>
    public interface IFormToTable
    {
        /// <summary>
        /// 服务器表信息
        /// </summary>
        /// <param name="formInfos">客户端表信息</param>
        /// <param name="rolContext">数据库链接</param>
        /// <returns></returns>
        List<ServerTableInfo> GetServerTableInfo(List<ClientFormInfo> formInfos, IContext rolContext);

        /// <summary>
        /// 客户端表信息
        /// </summary>
        /// <param name="formInfos">服务器表信息</param>
        /// <param name="rolContext">数据库链接</param>
        /// <returns></returns>
        List<ClientFormInfo> GetFormInfo(List<ClientFormInfo> formInfos, IContext rolContext);

        /// <summary>
        /// 附加信息
        /// </summary>
        object Param { set; }

        /// <summary>
        /// 附加信息
        /// </summary>
        bool IsParamNull { get; }

        /// <summary>
        /// 过滤后客户端表格信息集合
        /// </summary>
        List<ClientFormInfo> FilteredFormInfos { get; }
        /// <summary>
        /// 过滤后客户端字段信息集合
        /// </summary>
        List<ClientFieldInfoImpl> FilteredFieldInfos { get; }
    } 
}
