/*
 * Web-form provider contract tied to ResetGroupCacheProvider that pairs a write-only flag, handed
 * to onInitGroupItem, with a read-only selected group item returned by onGetGroupItem.
 */
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.EntityTree.EntityGroupManager
{
    [ModelProvider(typeof(ResetGroupCacheProvider))]
    public interface IResetGroupCacheProvider : CaltaFen.ROL.UI.Controls.IWebFormProvider
    {

        /// <summary>
        /// 初始化分组明细
        /// </summary>
        [ModelScriptSetter(
          "this.onInitGroupItem(value);")]
        bool InitGroupItem { set; }


        /// <summary>
        /// 设置当前选中的分组明细
        /// </summary>
        [ModelScriptGetter("return this.onGetGroupItem();")]
        string SelectedGroupItem { get; }
    }
}
