/*
 * Carries the totals dialog's state between model and page: the built settings string and the
 * initial sum-only text go to the page, and the checkbox state comes back.
 */
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    /// <summary>
    /// 求总控件的提供器：初始化的求总配置、"只显示求总数据"的初值，以及页面上该选项的当前状态。
    /// </summary>
    public class DataInuptTotalProvider : WebFromProvider, IDataInuptTotalProvider
    {
        public string InitTotalSetting
        {
            get;
            set;
        }

        /// <summary>
        /// Null when no sum-only flag was stored in UserData.
        /// </summary>
        public string InitShowSumOnly
        {
            get;
            set;
        }

        public bool IsShowSumOnly
        {
            get;
            set;
        }
    }
}
