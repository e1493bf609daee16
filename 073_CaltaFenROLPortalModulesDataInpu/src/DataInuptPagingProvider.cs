/*
 * Holds the page size that the paging setting control reports, as plain text, through
 * IDataInuptPagingProvider.
 */
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    /// <summary>
    /// 分页设置控件的提供器：每页行数。
    /// </summary>
    public class DataInuptPagingProvider : WebFromProvider, IDataInuptPagingProvider
    {
        public string PageSize
        {
            get;
            set;
        }
    }
}
