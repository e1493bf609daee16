/*
 * Declares two grid provider contracts for merging and splitting data areas, each bound to its
 * implementation. One adds a base URL, form type and operator type; the other adds a base URL,
 * merger type, a load flag and grouped duplicate records.
 */
using System.Collections.Generic;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit
{
    [ModelProvider(typeof(FormGridProvider))]
    public interface IFormGridProvider : IGridProvider
    {
        string BaseUrl { get; set; }
        int FormType { get; set; }
        int OperatorType { get; set; }
    }

    [ModelProvider(typeof(RecodeGridProvider))]
    public interface IRecodeGridProvider : IGridProvider
    {
        string BaseUrl { get; set; }
        int MergerType { get; set; }
        bool IsMsgLoad { get; set; }
        IList<IList<DuplicateDataDefine>> RecordDatas { get; set; }
    }
}
