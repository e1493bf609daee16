using CaltaFen.ROL.DataTransfer.Impl;
namespace CaltaFen.ROL.DataTransfer.CG
{
    /// <summary>
    /// 代表一个单位编码转换器
    /// </summary>
    public interface IDWZDMTrans
    {
        /// <summary>
        /// 服务器约束
        /// </summary>
        ServerEntityConstraint ServerConstraint { set; }
        /// <summary>
        /// 客户端约束
        /// </summary>
        ServerEntityConstraint ClientConstraint { set; }
        /// <summary>
        /// 客户端单位代码转换服务器单位代码
        /// </summary>
        /// <param name="clientDwzdm"></param>
        /// <returns></returns>
        string ReturnServerDwzdm(string clientDwzdm);
    } 
}
