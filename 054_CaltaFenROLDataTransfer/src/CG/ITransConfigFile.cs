using CaltaFen.ROL.DataTransfer.Interface;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataTransfer.CG
{
    /// <summary>
    /// 转换 xml文件接口
    /// </summary>
    public interface ITransConfigFile
    {
        /// <summary>
        /// 进行转换
        /// </summary>
        /// <param name="xmlString"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        string TransClientXml(string xmlString, out string errorMsg);

        /// <summary>
        /// 约束转换器
        /// </summary>
        IConstraintTransport ConstraintTransport { get; }

        /// <summary>
        /// 表格转表转换器
        /// </summary>
        IFormToTable FormToTable { set; }

        /// <summary>
        /// 实体转换期
        /// </summary>
        IEntityTrans EntityTrans { set; }

        /// <summary>
        /// 数据库链接
        /// </summary>
        IContext RolContext { set; }

        /// <summary>
        /// 附加信息，通常为CgConfig
        /// </summary>
        object Param { set; }
        
    }
}
