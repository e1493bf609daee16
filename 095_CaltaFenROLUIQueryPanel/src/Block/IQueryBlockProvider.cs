/*
 * Per-block state exchanged with the client: block id, page bar data, active dimension and dig
 * info.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Query.DataAccess.Common;

namespace CaltaFen.ROL.UI.QueryPanel.Block
{
    public interface IQueryBlockProvider
    {
        int BlockId { get; set; }

        /// <summary>
        /// The client setter runs only for a truthy value, so null or empty strings are skipped.
        /// </summary>
        [ModelScriptSetter("if(value){this.__setPageBarData(value);}")]
        [ModelScriptGetter("return this.__getPageBarData();")]
        string PageBarData
        {
            get;
            set;
        }

        ActiveDim ActiveDim { get; set; }
        DigInfo DigInfo { get; set; }
    }
}
