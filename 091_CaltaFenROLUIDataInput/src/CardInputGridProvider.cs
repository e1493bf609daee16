/*
 * Defines the GridColorType values and the card-input grid provider interface. Its row keys, row
 * index and count, operate type, editable links, and saved and read-only flags are plain values
 * with no client script.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.DataInput
{
    /// <summary>
    /// gc_Cell and gc_Record take 0 and 1 implicitly. A member added after gc_Record without a
    /// value would also get 2 and share Key's value.
    /// </summary>
    public enum GridColorType 
    {
        gc_Cell,
        gc_Record,
        /// <summary>
        /// Key: the value FormGridEditorCtrl.GetRowKeyData uses.
        /// </summary>
        Key = 2,
    }

}

namespace CaltaFen.ROL.UI.DataInput.CardInput
{

    [ModelProvider(typeof(CardInputGridProvider))]
    public interface ICardInputGridProvider : IGridProvider
    {
        BasicParams BasicParams
        { get; set; }

        string PrevRowKey
        { get; set; }

        string CurRowKey
        { get; set; }

        string OperateType
        { get; set; }

        int DataRowCount 
        { set; }

        int CurRowIndex
        { get; set; }

        List<string> DataRowKeys
        { get; set; }

        Dictionary<string, object> DataLinkEditable
        { set; }

        bool IsDataSaved { get; set; }

        bool IsFormReadOnly { get; set; }
    }

}
