using CaltaFen.ROL.UI.Controls;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Common.Mapping
{
    /// <summary>
    /// Several members are write-only and only push values to the client. The getter-only ones read
    /// back values the client has posted.
    /// </summary>
    [ModelProvider(typeof(FieldMappingProvider))]
    public interface IFieldMappingProvider:IWebFormProvider
    {
        #region 控件属性
        /// <summary>
        /// 选中配置名称
        /// </summary>
        string SelectName
        {
            set;
        }

        /// <summary>
        /// 任务ID
        /// </summary>
        int TaskId { get; set; }

        /// <summary>
        /// 表格改变
        /// </summary>
        string FormChange { set; }

        /// <summary>
        /// 获得旧表格Id
        /// </summary>
        string GetOldFormId { get; }

        /// <summary>
        /// 设置表格Id
        /// </summary>
        string SetOldFormId { set; }

        /// <summary>
        /// 获得旧的TabPage的ID
        /// </summary>
        string OldTabIndex
        {
            // The tab that was active before the change, so the page can act on leaving it.
            get;
            set;
        }

        /// <summary>
        /// 发生错误时通过js方法alert提示用户错误信息
        /// </summary>
        string AlertMessage
        {
            set;
        }
        #endregion
    }
}
