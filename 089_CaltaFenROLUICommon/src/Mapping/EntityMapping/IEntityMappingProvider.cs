using CaltaFen.ROL.UI.Controls;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Common.Mapping.EntityMapping
{
    [ModelProvider(typeof(EntityMappingProvider))]
    public interface IEntityMappingProvider : IWebFormProvider
    {
        /// <summary>
        /// Write-only; this pushes paging information to the client.
        /// </summary>
        string PageInfo
        {
            set;
        }

        /// <summary>
        /// 删除单位选中行
        /// </summary>
        string DelEntitySelectInfo
        {
            set;
        }

        /// <summary>
        /// 发生错误时通过js方法alert提示用户错误信息
        /// </summary>
        string AlertMessage
        {
            set;
        }
    }

    /// <summary>
    /// 映射相关基本信息
    /// </summary>
    public interface IMappingInfo
    {
        /// <summary>
        /// 获取数据方案ID
        /// </summary>
        /// <returns></returns>
        int GetTaskId();

        /// <summary>
        /// 设置提示信息
        /// </summary>
        /// <param name="msg"></param>
        void AlertMessage(string msg);

    }
}
