using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    /// <summary>
    /// 选项设置
    /// </summary>
    public interface IOptions
    {
        /// <summary>
        /// 修改配置
        /// </summary>
        /// <param name="model"></param>
        /// <returns> bool </returns>
        bool ModifyOptions(Options model);

        /// <summary>
        /// 添加配置
        /// </summary>
        /// <param name="model"></param>
        /// <returns> bool </returns>
        bool AddOptions(Options model);

        /// <summary>
        /// 获取配置
        /// </summary>
        /// <param name="id"></param>
        /// <returns> CaltaFen.ROL.CFS.Service.Entities.Options </returns>
        Options GetOptionsById(int id);
    }
}
